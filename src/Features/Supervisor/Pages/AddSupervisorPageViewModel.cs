using CommunityToolkit.Mvvm.ComponentModel;
using Logbook.MAUI.Core.Essentials;
using Logbook.MAUI.Core.Extensions;
using Logbook.MAUI.Core.Messenger;
using Logbook.MAUI.Core.Navigation;
using Logbook.MAUI.Features.Common.Pages;
using Logbook.MAUI.Features.Common.Services;
using Logbook.MAUI.Features.Supervisor.Resources;
using Logbook.MAUI.Features.Supervisor.Services;
using Logbook.MAUI.Features.Supervisor.Views;

namespace Logbook.MAUI.Features.Supervisor.Pages;

/// <summary>
/// Three-step form that adds a supervisor, or edits the one whose supervisorGuid it is given.
/// </summary>
public partial class AddSupervisorPageViewModel : CommonPageViewModel, IQueryAttributable
{
    private readonly IAddSupervisorService _addSupervisorService;
    private string _supervisorGuid;

    [ObservableProperty]
    private string _pageHeading;

    /// <summary>
    /// The step shown, kept in step with the add supervisor service.
    /// </summary>
    [ObservableProperty]
    private int _activeIndex;

    public AddSupervisorPageViewModel(INavigationService navigationService,
        IAddSupervisorService addSupervisorService,
        ILogbookService logbookService,
        IMessengerService messengerService,
        IAlertService alertService)
        : base(navigationService, logbookService, messengerService, alertService)
    {
        _addSupervisorService = addSupervisorService;

        // The steps share this page's service, so they work on the same supervisor.
        AddSupervisorStepOneViewModel = new AddSupervisorStepOneViewModel(navigationService, addSupervisorService);
        AddSupervisorStepTwoViewModel = new AddSupervisorStepTwoViewModel(navigationService, addSupervisorService);
        AddSupervisorStepThreeViewModel = new AddSupervisorStepThreeViewModel(navigationService, addSupervisorService, messengerService);

        _addSupervisorService.CurrentTabChanged += (_, step) => ActiveIndex = step;
    }

    public AddSupervisorStepOneViewModel AddSupervisorStepOneViewModel { get; }
    public AddSupervisorStepTwoViewModel AddSupervisorStepTwoViewModel { get; }
    public AddSupervisorStepThreeViewModel AddSupervisorStepThreeViewModel { get; }

    /// <summary>
    /// A missing key means its default: no supervisorGuid adds a new supervisor.
    /// </summary>
    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        _supervisorGuid = query.TryGetValue("supervisorGuid", out var guid) ? guid as string : null;
        AddSupervisorStepThreeViewModel.SelectSupervisor = query.TryGetValue("selectSupervisor", out var select) && select is true;
        AddSupervisorStepThreeViewModel.LandingPage = query.TryGetValue("LandingPage", out var page) ? page as string : null;
    }

    public override void OnNavigatedTo()
    {
        base.OnNavigatedTo();

        // Not awaited, so the page shows while an edited supervisor loads.
        InitData().Forget();
    }

    /// <summary>
    /// Starts on the first step, filled with the stored supervisor when one is edited.
    /// </summary>
    private async Task InitData()
    {
        var isEdit = !string.IsNullOrEmpty(_supervisorGuid);
        PageHeading = isEdit ? SupervisorResources.SupervisorDetailsPageTitle : SupervisorResources.AddSupervisorPageTitle;

        _addSupervisorService.Reset();
        if (!isEdit)
            return;

        var supervisor = await _addSupervisorService.GetSupervisorFromLocalDbAsync(_supervisorGuid);
        if (supervisor is null)
            return;

        _addSupervisorService.SetCurrentSupervisor(supervisor);
        _addSupervisorService.MoveToStep(0);
    }

    /// <summary>
    /// Back goes to the previous step; on the first step it leaves the form.
    /// </summary>
    protected override Task ShellGoBackAsync()
    {
        if (ActiveIndex == 0)
            return base.ShellGoBackAsync();

        _addSupervisorService.MovePrevious();
        return Task.CompletedTask;
    }
}
