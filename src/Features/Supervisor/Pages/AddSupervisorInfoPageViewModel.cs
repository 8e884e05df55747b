/*
 * Shows an HTML info page when the view appears and, on command, leaves it for the page that adds
 * a supervisor. Navigation query values for selection mode and landing page are stored in
 * ApplyQueryAttributes and forwarded unchanged to that next page.
 */
using CommunityToolkit.Mvvm.Input;
using Logbook.MAUI.Core.Extensions;
using Logbook.MAUI.Core.FileSystem;
using Logbook.MAUI.Core.Logging;
using Logbook.MAUI.Core.Navigation;
using Logbook.MAUI.Features.Common.Pages;

namespace Logbook.MAUI.Features.Supervisor.Pages;

public partial class AddSupervisorInfoPageViewModel : BaseWebPageViewModel, IQueryAttributable
{
    private bool _selectSupervisor;
    private string? _pageNavigated;

    public AddSupervisorInfoPageViewModel(INavigationService navigationService, IFileSystemService fileSystemService,
        ILoggingService loggingService)
        : base(navigationService, fileSystemService, loggingService)
    {
    }

    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        // A missing key or a value of another type leaves the field as it was, so selection mode
        // stays false unless a bool arrives.
        if (query.ContainsKey("selectSupervisor") && query["selectSupervisor"] is bool selectSupervisor)
        {
            _selectSupervisor = selectSupervisor;
        }

        if (query.ContainsKey("LandingPage") && query["LandingPage"] is string pageNavigated)
        {
            _pageNavigated = pageNavigated;
        }
    }

    public override void OnAppearing()
    {
        base.OnAppearing();
        LoadHtmlContent("addsupervisor.html").Forget();
    }

    [RelayCommand]
    private async Task NavigateToAddSupervisor()
    {
        var navParams = new Dictionary<string, object>
        {
            { "selectSupervisor", _selectSupervisor }
        };
        // LandingPage is forwarded only when a non-empty value was received, while
        // selectSupervisor is always sent.
        if (!string.IsNullOrEmpty(_pageNavigated))
        {
            navParams.Add("LandingPage", _pageNavigated);
        }

        // Going back runs before the next navigation starts, because the second call is awaited
        // only after the first completes.
        await NavigationService.GoBackAsync(false);
        await NavigationService.NavigateToAsync("AddSupervisorPage", true, navParams);
    }
}
