/*
 * Sends taps on a supervisor list item to the bound view model's edit command, unless the item's
 * swipe view is open.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;

namespace Logbook.MAUI.Features.Common.Views;

public partial class SupervisorListItemView
{
    private SupervisorListItemViewModel _viewModel => BindingContext as SupervisorListItemViewModel;

	[ExcludeFromCodeCoverage]
	public SupervisorListItemView()
	{
		InitializeComponent();
    }

    public ICommand ItemTapped
    {
        get
        {
            // Each read of this property builds a new Command.
            return new Command(async (object parameter) =>
            {
                // A tap while the swipe actions are open does not start an edit.
                if (((ISwipeView)SupervisorSwipeView)?.IsOpen == true)
                    return;

                await _viewModel.EditCommand.ExecuteAsync(parameter);
            });
        }
    }
}
