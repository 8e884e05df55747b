/*
 * Displays the page content loaded from safety.html and stores the user's choice in a preference
 * flag. Continuing sets the flag and goes back, while the shell back action clears it, logs out
 * and returns to the login page.
 */
using CommunityToolkit.Mvvm.Input;
using Logbook.MAUI.Core.Database;
using Logbook.MAUI.Core.Essentials;
using Logbook.MAUI.Core.FileSystem;
using Logbook.MAUI.Core.Logging;
using Logbook.MAUI.Core.Navigation;
using Logbook.MAUI.Features.Common.Pages;
using Logbook.MAUI.Features.Login.Services;

namespace Logbook.MAUI.Features.Dashboard.Pages;

public partial class DashboardWarningPageViewModel : BaseWebPageViewModel
{
    private readonly IPreferenceService _preferenceService;
    private readonly IAuthService _authService;
    private bool hasAppeared;

    public DashboardWarningPageViewModel(INavigationService navigationService,
        IFileSystemService fileSystemService, IPreferenceService preferenceService,
        IAuthService authService, ILoggingService loggingService, ILogbookDatabase logbookDatabase) : 
        base(navigationService, fileSystemService, loggingService)
    {
        _preferenceService = preferenceService;
        _authService = authService;
    }

    public override void OnAppearing()
    {
        base.OnAppearing();
        InitializeAsync();
    }

    private async Task InitializeAsync()
    {
        await LoadHtmlContent("safety.html");
    }

    protected override async Task ShellGoBackAsync()
    {
        // The flag is cleared before logging out, so the next session starts with it unset.
        _preferenceService.VisitedDashboardBefore = false;
        await _authService.LogoutAsync();
        // The leading slashes make this an absolute Shell route, so the login page replaces the
        // current navigation stack.
        await NavigationService.NavigateToAsync("///LoginPage");
    }
    
    /// <summary>
    /// The toolkit generates a ContinueCommand property from this method for the view to bind.
    /// </summary>
    [RelayCommand]
    private async Task Continue()
    {
        _preferenceService.VisitedDashboardBefore = true;
        await NavigationService.GoBackAsync();
    }
}
