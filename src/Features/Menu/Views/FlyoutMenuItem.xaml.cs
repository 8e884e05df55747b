using Logbook.MAUI.UI;

namespace Logbook.MAUI.Features.Menu.Views;

[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
public partial class FlyoutMenuItem : Grid
{
    public FlyoutMenuItem()
    {
        InitializeComponent();

        GestureRecognizers.Add(new TapGestureRecognizer
        {
            Command = new Command(OnMenuTapped)
        });
    }

    /// <summary>
    /// An exception escaping this async void handler would not reach the command, so navigation
    /// failures are caught inside.
    /// </summary>
    private async void OnMenuTapped()
    {
        // Taps are ignored unless the item's binding context is a ShellItem, which supplies the
        // route.
        if (BindingContext is ShellItem flyoutItem)
        {
            var route = flyoutItem.Route;
            // The flyout is closed before navigating, so it stays closed even when navigation
            // throws.
            Shell.Current.FlyoutIsPresented = false;

            try
            {
                switch (route)
                {
                    case "TripListViewPage":
                        // Root-level pages should always navigate with the leading '//' so
                        // they are treated as per-route root detail pages and do not insert
                        // into the Dashboard tab's own navigation stack. This avoids stacking
                        // the page on top of Dashboard and losing Flyout behavior.
                        await Shell.Current.GoToAsync("///TripListViewPage");
                        break;

                    case "DashboardPage":
                        await Shell.Current.GoToAsync("///DashboardPage");
                        break;

                    default:
                        // Default to route-based navigation for top-level routes so that
                        // they return to the expected root and behave correctly.
                        await Shell.Current.GoToAsync($"//{route}");
                        break;
                }
            }
            catch (Exception)
            {
                // Ignore transient navigation exceptions (e.g. transition already in progress).
            }
        }
    }
}
