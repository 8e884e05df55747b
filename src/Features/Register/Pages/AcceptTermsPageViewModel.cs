/*
 * Carries the email address and password from the previous page through the terms page and on to
 * the warning page. After navigation, both values are read from navigation parameters. When the
 * page appears, the terms HTML is taken from the auth service if it holds any; otherwise it is
 * loaded from "accept.html" through the base class. The command forwards both values unchanged.
 */
#nullable disable
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Logbook.MAUI.Core.Extensions;
using Logbook.MAUI.Core.FileSystem;
using Logbook.MAUI.Core.Logging;
using Logbook.MAUI.Core.Navigation;
using Logbook.MAUI.Features.Common.Pages;
using Logbook.MAUI.Features.Login.Services;

namespace Logbook.MAUI.Features.Register.Pages;

public partial class AcceptTermsPageViewModel : BaseWebPageViewModel
{
    readonly IAuthService authService;

    [ObservableProperty]
    string? _emailAddress;

    [ObservableProperty]
    string? _password;

    public AcceptTermsPageViewModel(INavigationService navigationService,
                                    IFileSystemService fileSystemService,
                                    IAuthService authService,
                                    ILoggingService loggingService)
        : base(navigationService, fileSystemService, loggingService)
    {
        this.authService = authService;
        this._navigationService = navigationService;
        _emailAddress = string.Empty;
        _password = string.Empty;
    }

    INavigationService _navigationService { get; }

    public override void OnNavigatedTo()
    {
        base.OnNavigatedTo();
        // A missing parameter becomes an empty string, so neither property is null once navigation
        // has happened.
        EmailAddress = _navigationService.GetParameter<string>("emailAddress") ?? string.Empty;
        Password = _navigationService.GetParameter<string>("password") ?? string.Empty;
    }

    public override void OnAppearing()
    {
        base.OnAppearing();

        // The file load is not awaited, so HtmlContent is set later and does not hold up
        // appearing.
        if (!string.IsNullOrEmpty(authService.TermsCondition))
            HtmlContent = authService.TermsCondition;
        else
            LoadHtmlContent("accept.html").Forget(); // Fallback en caso de que no se tenga nada en memoria.
    }

    [RelayCommand]
    async Task NavigateToWarning()
    {
        // Passes both values under the same keys that OnNavigatedTo reads.
        await NavigationService.NavigateToAsync("RegisterWarningPage", true, new Dictionary<string, object>()
                  {
                      {"emailAddress", EmailAddress},
                      {"password", Password}
                  });
    }
}
