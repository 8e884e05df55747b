using CommunityToolkit.Mvvm.Input;
using Logbook.MAUI.Core.FileSystem;
using Logbook.MAUI.Core.Logging;
using Logbook.MAUI.Core.Navigation;
using Logbook.MAUI.Features.Common.Pages;
using System.Diagnostics.CodeAnalysis;

namespace Logbook.MAUI.Features.Dashboard.Pages;

public partial class DashboardSubmitWarningPageViewModel : BaseWebPageViewModel, IQueryAttributable
{
    private readonly INavigationService _navigationService;
    private string _pageToNavigateTo;

    public DashboardSubmitWarningPageViewModel(INavigationService navigationService,
        IFileSystemService fileSystemService, ILoggingService loggingService)
        : base(navigationService, fileSystemService, loggingService)
    {
        _navigationService = navigationService;
    }

    /// <summary>
    /// Called when the page appears.
    /// </summary>
    public override void OnAppearing()
    {
        base.OnAppearing();
        InitializeAsync();
    }

    /// <summary>
    ///     Loads the page's HTML content.
    /// </summary>
    private async Task InitializeAsync()
    {
        await LoadHtmlContent("submit.html");
    }

    /// <summary>
    /// Called when the user requests to continue from the page.
    /// </summary>
    [RelayCommand]
    private async Task Continue()
    {
        Dictionary<string, object> pageParameters = new()
        {
            { "ContinueSubmit", true }
        };

        // The "///" prefix makes this an absolute Shell route, returning to the landing page
        // rather than pushing onto this stack.
        string uri = $"///{_pageToNavigateTo}";

        await _navigationService.NavigateToAsync(uri, true, pageParameters);
    }

    /// <summary>
    /// Called when user requests to go back from the page.
    /// </summary>
    protected override Task ShellGoBackAsync()
    {
        // Going back cancels the pending completion.
        App.IsTryingToCompleteLogbook = false;

        return base.ShellGoBackAsync();
    }

    /// <summary>
    /// Triggered from the Shell, used to pass landing page from which the request to FlightLog came from.
    /// </summary>
    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (query.ContainsKey("LandingPage"))
        {
            string landingPage = query["LandingPage"] as string;
            // A missing, null or non-string value keeps the previous target.
            if (landingPage != null)
            {
                _pageToNavigateTo = landingPage;
            }
        }

        // Shell reapplies query attributes when navigating back to this page; clearing them stops
        // the landing page from being reapplied.
        query.Clear();
    }
}
