/*
 * Builds the shell's view model from services resolved out of the container, registers the routes
 * for pushed pages, and restores a saved timed trip the first time the shell appears. Restoring
 * waits on a one-shot signal that OnNavigated sets when the dashboard becomes the current page.
 * Only then does the trip view model load its saved state, and the shell navigates to the trip
 * page on the dispatcher.
 */
using Logbook.MAUI.Core.Essentials;
using Logbook.MAUI.Core.Extensions;
using Logbook.MAUI.Core.Messenger;
using Logbook.MAUI.Core.Navigation;
using Logbook.MAUI.Features.Dashboard.Pages;
using Logbook.MAUI.Features.Dashboard.Services;
using Logbook.MAUI.Features.ForgotPassword.Pages;
using Logbook.MAUI.Features.Help.Pages;
using Logbook.MAUI.Features.Login.Pages;
using Logbook.MAUI.Features.Login.Services;
using Logbook.MAUI.Features.Profile.Pages;
using Logbook.MAUI.Features.Profile.Services;
using Logbook.MAUI.Features.Register.Pages;
using Logbook.MAUI.Features.StartUp.Pages;
using Logbook.MAUI.Features.Supervisor.Pages;
using Logbook.MAUI.Features.Trip.Helpers;
using Logbook.MAUI.Features.Trip.Pages;
using Logbook.MAUI.Features.Tutorial.Pages;
using Logbook.MAUI.Features.Vehicle.Pages;
using Logbook.MAUI.Core.Synchronisation.Services;
using Logbook.MAUI.UI;
using Logbook.MAUI.UI.Controls;
using Microsoft.Extensions.DependencyInjection;
using Logbook.MAUI.Features.Common.Resources;
using Logbook.MAUI.Features.Menu.Views;
using Logbook.MAUI.Features.Dashboard.Resources;
using Logbook.MAUI.Features.Supervisor.Resources;
using Logbook.MAUI.Features.Vehicle.Resources;
using Logbook.MAUI.Features.Trip.Resources;
using Logbook.MAUI.Features.Profile.Resources;
using Logbook.MAUI.Features.Help.Resources;
using Logbook.MAUI.Features.Login.Resources;

namespace Logbook.MAUI;

[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
public partial class AppShell : Shell
{
    private readonly AppShellViewModel _viewModel;
    private readonly IServiceProvider _provider;
    private readonly ITripStateStorage _tripStateStorage;
    /// <summary>
    /// When true, RestoreTimedTripIfNeeded returns before it reads storage.
    /// </summary>
    private bool _suppressTripRestore;
    private bool _alreadyRedirectingToDashboard;
    /// <summary>
    /// OnAppearing can run more than once, so this flag makes sure a restore starts at most once
    /// per shell.
    /// </summary>
    private bool _tripRestoredOnce;
    /// <summary>
    /// Completes the first time the dashboard is the current page. Later completions are ignored,
    /// and anything that awaits it after that continues at once.
    /// </summary>
    private readonly TaskCompletionSource _dashboardReached = new();

    public AppShell(
        IServiceProvider provider,
        ITripStateStorage tripStateStorage)
    {
        _provider = provider;
        _tripStateStorage = tripStateStorage;

        // The null-forgiving operators only silence warnings; GetService returns null for a
        // service that is not registered, and that null is passed through.
        _viewModel = new AppShellViewModel(
            provider.GetService<IConnectivityService>()!,
            provider.GetService<IAlertService>()!,
            provider.GetService<IDashboardService>()!,
            provider.GetService<IProfileService>()!,
            provider.GetService<INavigationService>()!,
            provider.GetService<IPreferenceService>()!,
            provider.GetService<IMessengerService>()!,
            provider.GetService<IAuthService>()!,
            provider.GetService<ISyncService>()!);

        // The binding context is set before InitializeComponent, so XAML bindings resolve against
        // the view model as they are created.
        BindingContext = _viewModel;
        InitializeComponent();
        RegisterRoutes();
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        // InitApp finishes before any restore starts.
        await _viewModel.InitApp();

        if (!_tripRestoredOnce)
        {
            _tripRestoredOnce = true;
            // The restore is started without being awaited, so OnAppearing returns while the
            // restore may still be waiting for the dashboard.
            RestoreTimedTripIfNeeded().Forget();
        }
    }

    private async Task RestoreTimedTripIfNeeded()
    {
        if (_suppressTripRestore) return;

        var saved = _tripStateStorage.LoadState();
        // There is nothing to restore when no state was saved or the saved trip item has no GUID.
        if (saved is null || string.IsNullOrEmpty(saved.TripItem?.ItemGuid))
            return;

        // The start-up page routes on to the dashboard (or sign-in) by itself, which would replace a
        // page pushed before it; the trip opens once the dashboard is on screen (after the safety
        // notice).
        await _dashboardReached.Task;

        var tripVm = _provider.GetService<TimedTripPageViewModel>();
        // If the trip view model is not registered, the restore stops quietly.
        if (tripVm is null) return;

        // The saved state is loaded into the resolved view model before navigating to the trip
        // page.
        await tripVm.LoadSavedState();

        // The continuation after the awaits above may not be on the UI thread, so the navigation
        // is run through the dispatcher.
        await Dispatcher.DispatchAsync(async () =>
        {
            await GoToAsync(nameof(TimedTripPage));
        });
    }

    protected override void OnNavigated(ShellNavigatedEventArgs args)
    {
        base.OnNavigated(args);
        // Runs after every navigation; only reaching the dashboard releases a waiting restore.
        if (CurrentPage is DashboardPage)
            _dashboardReached.TrySetResult();
    }

    void RegisterRoutes()
    {
        // The login page is registered under a two-segment route, while every other page uses its
        // type name, so GoToAsync(nameof(Page)) matches it.
        Dictionary<string, Type> routes = new()
        {
            {"StartUpPage/LoginPage", typeof(LoginPage)},
            {nameof(PasswordResetPage), typeof(PasswordResetPage)},
            {nameof(PasswordResetCodePage), typeof(PasswordResetCodePage)},
            {nameof(AcceptTermsPage), typeof(AcceptTermsPage)},
            {nameof(RegisterWarningPage), typeof(RegisterWarningPage)},
            {nameof(RegisterPage), typeof(RegisterPage)},
            {nameof(TutorialPage), typeof(TutorialPage)},
            {nameof(AddVehiclePage), typeof(AddVehiclePage)},
            {nameof(AddSupervisorInfoPage), typeof(AddSupervisorInfoPage)},
            {nameof(AddSupervisorPage), typeof(AddSupervisorPage)},
            {nameof(AddTripPage), typeof(AddTripPage)},
            {nameof(TripDetailPage), typeof(TripDetailPage)},
            {nameof(TimedTripPage), typeof(TimedTripPage)},
            {nameof(FinishTripPage), typeof(FinishTripPage)},
            {nameof(SelectSupervisorPage), typeof(SelectSupervisorPage)},
            {nameof(SelectVehiclePage), typeof(SelectVehiclePage)},
            {nameof(ProfileChangePasswordPage), typeof(ProfileChangePasswordPage)},
            {nameof(EmailProgressPage), typeof(EmailProgressPage)},
            {nameof(ChangeHoursPage), typeof(ChangeHoursPage)},
            {nameof(DeleteAccountPage), typeof(DeleteAccountPage)},
            {nameof(DashboardWarningPage), typeof(DashboardWarningPage)},
            {nameof(DashboardSubmitWarningPage), typeof(DashboardSubmitWarningPage)},
            {nameof(DashboardPage), typeof(DashboardPage)},
            {nameof(TripListViewPage), typeof(TripListViewPage)},
        };
        foreach (var route in routes)
        {
            Routing.RegisterRoute(route.Key, route.Value);
        }
    }
}
