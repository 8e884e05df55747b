/*
 * A swipeable row that forwards a tap, with its parameter, to a command bound by its parent, but
 * ignores the tap while its swipe items are open.
 */
using Logbook.MAUI.Features.Common.Pages;
using Logbook.MAUI.UI;
using Logbook.MAUI.UI.Controls;
using Logbook.MAUI.UI.Extensions;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;
using Logbook.MAUI.Features.Vehicle.Resources;

namespace Logbook.MAUI.Features.Common.Views;

public partial class VehicleListItemView : SwipeView
{
    /// <summary>
    /// Null whenever BindingContext is not a VehicleListItemViewModel.
    /// </summary>
    private VehicleListItemViewModel _viewModel => BindingContext as VehicleListItemViewModel;

    [ExcludeFromCodeCoverage]
    public VehicleListItemView()
	{
		InitializeComponent();
	}

    public static readonly BindableProperty
        VehicleSelectedCommandProperty =
        BindableProperty.Create(
            nameof(VehicleSelectedCommand),
            typeof(ICommand),
            typeof(VehicleListItemView));

    public ICommand VehicleSelectedCommand
    {
        get => (ICommand)GetValue(VehicleSelectedCommandProperty);
        set => SetValue(VehicleSelectedCommandProperty, value);
    }

    public ICommand ItemTapped
    {
        get
        {
            // Each read of this property builds a new Command.
            return new Command((parameter) =>
            {
                // If VehicleSwipeView is null, the null-conditional yields false and the tap still
                // goes through.
                if (((ISwipeView)VehicleSwipeView)?.IsOpen ?? false)
                    return;
                VehicleSelectedCommand.Execute(parameter);
            });
        }
    }
}
