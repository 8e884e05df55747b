/*
 * Application object that forces the light theme, keeps the service provider in a static field,
 * installs an AppShell built with the provider and trip state storage, and resets a
 * dashboard-visited preference on each start. Private helpers find whether the shell is showing
 * TimedTripPage and fetch that page's view model.
 */
using Logbook.MAUI.Core.Essentials;
using Logbook.MAUI.Features.Trip.Helpers;
using Logbook.MAUI.Features.Trip.Pages;
using Logbook.MAUI.UI;
using Microsoft.Extensions.DependencyInjection;
using System.Diagnostics.CodeAnalysis;

namespace Logbook.MAUI;

[ExcludeFromCodeCoverage]
public partial class App : Microsoft.Maui.Controls.Application
{
    /// <summary>
    /// Set only by the two-argument constructor; OnStart resolves IPreferenceService through it.
    /// </summary>
    public static IServiceProvider ServiceProvider;

    public ITripStateStorage TripStateStorage;

    public static bool IsTryingToCompleteLogbook = false;

    public App()
    {
        InitializeComponent();
    }

    public App(IServiceProvider provider, ITripStateStorage tripStateStorage)
    {
        //Initial code to set light theme for all apps
        Current.UserAppTheme = AppTheme.Light;

        ServiceProvider = provider;

        TripStateStorage = tripStateStorage;

        InitializeComponent();

        MainPage = new AppShell(provider, tripStateStorage);
    }

    protected override void OnStart()
    {
        base.OnStart();
        // Cleared on every start, so the dashboard counts as unvisited in each new session.
        ServiceProvider.GetService<IPreferenceService>().VisitedDashboardBefore = false;
    }

    protected override void OnSleep()
    {
        base.OnSleep();
    }

    TimedTripPageViewModel GetTimedTripViewModel()
    {
        // Yields null when MainPage is not an AppShell, the current page is not a TimedTripPage,
        // or its BindingContext is another type.
        if (MainPage is AppShell appShell)
        {
            return (appShell.CurrentPage as TimedTripPage)?.BindingContext as TimedTripPageViewModel;
        }
        return null;
    }

    bool IsOnTimedTripPage()
    {
        // Check if on the timer page by route or page type
        var shell = Current?.MainPage as Shell;
        if (shell != null)
        {
            // Check if the current page in the shell is TimedTripPage
            if (shell.CurrentPage is TimedTripPage)
            {
                System.Console.WriteLine("Currently on TimedTripPage.");
                return true;
            }

            // Alternatively, check the current route if you are using Shell-based routing
            var route = shell.CurrentState?.Location?.ToString();
            // Substring match, so a location such as "//main/TimedTripPage" counts as being on the
            // page.
            if (!string.IsNullOrEmpty(route) && route.Contains("TimedTripPage"))
            {
                System.Console.WriteLine("Currently on TimedTripPage (via route).");
                return true;
            }
        }
        return false;
    }
}
