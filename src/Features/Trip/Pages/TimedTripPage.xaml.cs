/*
 * Hosts the timed-trip screen and hands the hardware back button to its view model, so the view
 * model decides whether and how to leave.
 */
using System.Diagnostics.CodeAnalysis;
using Logbook.MAUI.Core.Extensions;
using Logbook.MAUI.Features.Common.Pages;
using Logbook.MAUI.Features.Trip.Pages;
using Logbook.MAUI.Features.Trip.Resources;
using Logbook.MAUI.UI;
using Logbook.MAUI.UI.Extensions;
using Logbook.MAUI.UI.Font;

namespace Logbook.MAUI.Features.Trip.Pages;

[ExcludeFromCodeCoverage]
public partial class TimedTripPage : BaseContentPage
{
    public TimedTripPage(TimedTripPageViewModel viewModel) : base(viewModel)
    {
        InitializeComponent();
    }

    protected override bool OnBackButtonPressed()
    {
        if (BindingContext is TimedTripPageViewModel vm)
        {
            // This is not awaited because the override must return its bool at once.
            vm.HandleBackButtonAsync().Forget();
            // True marks the press as handled, so MAUI does not pop the page itself.
            return true;
        }

        // Any other binding context falls back to the default back navigation.
        return base.OnBackButtonPressed();
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
    }
}
