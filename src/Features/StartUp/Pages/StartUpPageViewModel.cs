using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Logbook.MAUI.Core.Device;
using Logbook.MAUI.Core.Essentials;
using Logbook.MAUI.Core.Extensions;
using Logbook.MAUI.Core.Navigation;
using Logbook.MAUI.Features.Common.Pages;

namespace Logbook.MAUI.Features.StartUp.Pages;

/// <summary>
/// First page at launch: sends a remembered driver to the dashboard and a returning one to the
/// login page; a new driver chooses register or login here.
/// </summary>
public partial class StartUpPageViewModel : BasePageViewModel
{
    private readonly IPreferenceService _preferenceService;
    private readonly ISecureStorageService _secureStorageService;
    private readonly IDeviceInfoService _deviceInfoService;

    /// <summary>
    /// True until the launch check has decided to stay on this page, so the buttons never flash
    /// before a redirect.
    /// </summary>
    [ObservableProperty]
    private bool _isPageLoading = true;

    public StartUpPageViewModel(INavigationService navigationService,
        IPreferenceService preferenceService,
        ISecureStorageService secureStorageService,
        IDeviceInfoService deviceInfoService)
        : base(navigationService)
    {
        _preferenceService = preferenceService;
        _secureStorageService = secureStorageService;
        _deviceInfoService = deviceInfoService;
    }

    /// <summary>
    /// Background fit - set if the screen width is 375 or greater
    /// </summary>
    public bool BackgroundFit => _deviceInfoService.GetWidth() >= 375;

    public override void OnAppearing()
    {
        base.OnAppearing();
        CheckLaunchAsync().Forget();
    }

    private async Task CheckLaunchAsync()
    {
        var userId = await _secureStorageService.GetAsync("user_id");

        // "Keep me logged in" with a stored user skips sign-in altogether.
        if (_preferenceService.RememberUser && !string.IsNullOrEmpty(userId))
        {
            await NavigationService.NavigateToAsync("///DashboardPage");
        }
        // A driver who has used the app on this phone before goes straight to sign-in, which then
        // shows no back button.
        else if (_preferenceService.UsedAppBefore == "yes")
        {
            await NavigationService.NavigateToAsync("///LoginPage");
        }

        // Cleared after a redirect too, so the page shows if it is reached again later.
        IsPageLoading = false;
    }

    [RelayCommand]
    private async Task NavigateToAcceptTerms()
    {
        await NavigationService.NavigateToAsync("AcceptTermsPage", false, null);
    }

    /// <summary>
    /// Pushes the login page on top of this one (route StartUpPage/LoginPage), so back returns
    /// here.
    /// </summary>
    [RelayCommand]
    private async Task NavigateToLoginFromStartUp()
    {
        await NavigationService.NavigateToAsync("LoginPage", false, null);
    }

    [RelayCommand]
    private async Task NavigateToForgotPassword()
    {
        await NavigationService.NavigateToAsync("PasswordResetPage", false, null);
    }
}
