/*
 * Backs the registration warning page. It takes the email address and password handed over by the
 * previous navigation and loads the warning HTML each time the page appears. When the user
 * continues, it passes the same two values on to the registration page. The values round-trip
 * through navigation parameters keyed emailAddress and password, so both sides must use identical
 * key names.
 */
using System.Diagnostics.CodeAnalysis;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Logbook.MAUI.Core.Extensions;
using Logbook.MAUI.Core.FileSystem;
using Logbook.MAUI.Core;
using Logbook.MAUI.Core.Logging;
using Logbook.MAUI.Core.Navigation;
using Logbook.MAUI.Features.Common.Pages;

namespace Logbook.MAUI.Features.Register.Pages;

public partial class RegisterWarningPageViewModel : BaseWebPageViewModel
{
    INavigationService _navigationService { get; }

    [ObservableProperty]
    string _emailAddress;

    [ObservableProperty]
    string _password;

    public RegisterWarningPageViewModel(INavigationService navigationService, IFileSystemService fileSystemService, ILoggingService loggingService)
        : base(navigationService, fileSystemService, loggingService)
    {
        _navigationService = navigationService;
        _emailAddress = string.Empty;
        _password = string.Empty;
    }

    public override async void OnNavigatedTo()
    {
        base.OnNavigatedTo();
        // Missing parameters fall back to empty strings, so the bound properties never hold null.
        EmailAddress = _navigationService.GetParameter<string>("emailAddress") ?? string.Empty;
        Password = _navigationService.GetParameter<string>("password") ?? string.Empty;    
    }

    public override void OnAppearing()
    {
        base.OnAppearing();
        // Loading is fire-and-forget, so OnAppearing returns without waiting for the HTML to
        // arrive.
        LoadHtmlContent("registerwarning.html").Forget();
    }

    [RelayCommand]
    async Task NavigateToRegister()
    {
        // The keys match those read in OnNavigatedTo, so the entered values carry through
        // unchanged.
        var parameters = new Dictionary<string, object>
        {
            { "emailAddress", EmailAddress},
            { "password", Password }
        };
        await NavigationService.NavigateToAsync("RegisterPage", true, parameters);
    }
}
