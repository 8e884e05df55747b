/*
 * Forwards a tap on a trip row to the bound view model's edit command, unless the row's swipe view
 * is open.
 */
using Logbook.MAUI.UI.Controls;
using Logbook.MAUI.UI.Extensions;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;

namespace Logbook.MAUI.Features.Common.Views;

public partial class TripListItemView
{
    public ICommand ItemTapped => new Command(parameter =>
    {
        // If TripItemView isn't an ISwipeView, the null result counts as closed and the tap still
        // edits.
        if ((TripItemView as ISwipeView)?.IsOpen == true)
        {
            return;
        }
        _viewModel.EditTripCommand.Execute(parameter);
    });

    private TripListItemViewModel? _viewModel => BindingContext as TripListItemViewModel;

    [ExcludeFromCodeCoverage]
    public TripListItemView()
	{
        InitializeComponent();
    }
}
