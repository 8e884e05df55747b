/*
 * Backs the app shell's flyout header and logout command. The header shows a display name and a
 * status line, read first from preferences and otherwise fetched from the profile and dashboard
 * services, then written back to preferences. The constructor subscribes to flyout-header refresh
 * messages and to connectivity changes, which keep the header current and the online flag up to
 * date. InitApp loads the header and navigates to the start-up page only once. Closing the flyout
 * while the dashboard or trip list page is showing starts a sync.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Logbook.MAUI.Core.Constants;
using Logbook.MAUI.Core.Essentials;
using Logbook.MAUI.Core.Messenger;
using Logbook.MAUI.Core.Messenger.Messages;
using Logbook.MAUI.Core.Navigation;
using Logbook.MAUI.Core.Synchronisation.Services;
using Logbook.MAUI.Features.Common.Pages;
using Logbook.MAUI.Features.Common.Resources;
using Logbook.MAUI.Features.Dashboard.Pages;
using Logbook.MAUI.Features.Dashboard.Services;
using Logbook.MAUI.Features.Login.Services;
using Logbook.MAUI.Features.Profile.Services;
using Logbook.MAUI.Features.Trip.Pages;

namespace Logbook.MAUI;

public partial class AppShellViewModel : BasePageViewModel
{
    private readonly IAlertService _alertService;
    private readonly IDashboardService _dashboardService;
    private readonly IProfileService _profileService;
    private readonly INavigationService _navigationService;
    private readonly IPreferenceService _preferenceService;
    private readonly IAuthService _authService;
    private readonly ISyncService _syncService;

    [ObservableProperty] private string _userName;
    [ObservableProperty] private string _statusText;
    [ObservableProperty] private bool _networkConnected;
    [ObservableProperty] private bool _flyoutMenuPresented;

    /// <summary>
    /// Starts true so that the first InitApp call runs. It is cleared afterwards, so later calls
    /// return without refreshing or navigating again.
    /// </summary>
    private bool refreshinitapp = true;

    public AppShellViewModel(
        IConnectivityService connectivityService,
        IAlertService alertService,
        IDashboardService dashboardService,
        IProfileService profileService,
        INavigationService navigationService,
        IPreferenceService preferenceService,
        IMessengerService messengerService,
        IAuthService authService,
        ISyncService syncService) : base(navigationService)
    {
        _alertService = alertService;
        _dashboardService = dashboardService;
        _profileService = profileService;
        _navigationService = navigationService;
        _preferenceService = preferenceService;
        _authService = authService;
        _syncService = syncService;

        // Any FlyoutHeaderRefreshMessage reruns RefreshData. Because RefreshData is async void,
        // the handler does not wait for it.
        messengerService.Register<FlyoutHeaderRefreshMessage>(this, (obj, message) => { RefreshData(); });

        connectivityService.NetworkStatusChanged += ConnectivityServiceOnNetworkStatusChanged;
        // Seeds the flag with the current state, because the event only reports later changes.
        NetworkConnected = connectivityService.IsConnected;
    }

    public async Task InitApp()
    {
        if (!refreshinitapp)
            return;

        RefreshData();

        refreshinitapp = false;

        await _navigationService.NavigateToAsync($"///{PageConstants.StartUpPage}");
    }

    /// <summary>
    /// Cached preference values are used first, and a service is called only when its value is
    /// empty. Fetched values are stored back, so later refreshes skip the call. Because it is async
    /// void, callers cannot await it or catch its exceptions.
    /// </summary>
    public async void RefreshData()
    {
        // DriverName is used only when the stored UserName is null or empty.
        UserName = string.IsNullOrEmpty(_preferenceService.UserName)
            ? _preferenceService.DriverName
            : _preferenceService.UserName;

        StatusText = _preferenceService.StatusText;

        if (string.IsNullOrEmpty(UserName))
        {
            var user = await _profileService.GetCurrentUser();
            if (user != null)
            {
                // Stored as first name, one space, then last name.
                _preferenceService.UserName = user?.FirstName + " " + user?.LastName;
                UserName = _preferenceService.UserName;
            }
        }

        // A cached status text skips the hours summary request entirely.
        if (!string.IsNullOrEmpty(StatusText))
            return;

        var hoursSummary = await _dashboardService.GetHoursSummary();

        if (hoursSummary == null)
            return;

        // TotalHours fills the first placeholder of the resource format string.
        _preferenceService.StatusText =
            string.Format(CommonResources.FlyoutTotalHoursText, hoursSummary.TotalHours);
        StatusText = _preferenceService.StatusText;
    }

    [RelayCommand]
    private async Task Logout()
    {
        // When offline, only a warning is shown and the session stays in place.
        if (!NetworkConnected)
        {
            var bodyText = $"{CommonResources.LogoutWarningContent1}" +
                           $"\n\n{CommonResources.LogoutWarningContent2}" +
                           $"\n\n{CommonResources.LogoutWarningContent3}" +
                           $"\n{CommonResources.LogoutWarningContent4}";

            await _alertService.ShowAlertAsync(
                CommonResources.NoInternetWarningHeading,
                bodyText,
                CommonResources.Ok);

            return;
        }
        
        // Navigation waits for logout to finish. The "///" prefix makes it an absolute Shell
        // route.
        await _authService.LogoutAsync();

        var navigationRoute = $"///{PageConstants.LoginPage}";
        await _navigationService.NavigateToAsync(navigationRoute);
    }

    private void ConnectivityServiceOnNetworkStatusChanged(object sender, bool isConnected)
        => NetworkConnected = isConnected;

    /// <summary>
    /// Called by the generated FlyoutMenuPresented setter. A sync runs only when the flyout closes,
    /// not when it opens.
    /// </summary>
    async partial void OnFlyoutMenuPresentedChanged(bool isPresented)
    {
        if (false == isPresented)
        {
            var page = Shell.Current.CurrentPage;
            if (page is DashboardPage || page is TripListViewPage)
                await _syncService.PerformSyncAsync(true);
        }
    }
}
