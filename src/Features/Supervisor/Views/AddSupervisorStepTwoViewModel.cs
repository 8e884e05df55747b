using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Logbook.MAUI.Core.Navigation;
using Logbook.MAUI.Features.Common.Views;
using Logbook.MAUI.Features.Supervisor.Resources;
using Logbook.MAUI.Features.Supervisor.Services;

namespace Logbook.MAUI.Features.Supervisor.Views;

/// <summary>
/// Second step of the supervisor form: licence number and the state that issued it.
/// </summary>
public partial class AddSupervisorStepTwoViewModel : BaseContentViewModel
{
    private const int Step = 1;

    private readonly IAddSupervisorService _addSupervisorService;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsButtonEnabled), nameof(ValidationMessage), nameof(HasErrors))]
    private string _licenceNumber;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsButtonEnabled), nameof(ValidationMessage), nameof(HasErrors))]
    private string _placeOfIssue;

    public AddSupervisorStepTwoViewModel(INavigationService navigationService,
        IAddSupervisorService addSupervisorService)
        : base(navigationService)
    {
        _addSupervisorService = addSupervisorService;
        _addSupervisorService.CurrentTabChanged += OnCurrentTabChanged;
    }

    /// <summary>
    /// Asks the view to close its state picker when the form leaves this step.
    /// </summary>
    public event Action RefreshPickerRequested;

    /// <summary>
    /// The states and territories that issue Australian licences, offered for PlaceOfIssue.
    /// </summary>
    public List<string> States { get; } = ["ACT", "NSW", "NT", "QLD", "SA", "TAS", "VIC", "WA"];

    public bool IsButtonEnabled => !string.IsNullOrWhiteSpace(LicenceNumber) && !string.IsNullOrEmpty(PlaceOfIssue);

    /// <summary>
    /// Shown while the licence number or its state is missing.
    /// </summary>
    public string ValidationMessage => IsButtonEnabled ? null : SupervisorResources.ValidationLicenceMessage;

    public bool HasErrors => !IsButtonEnabled;

    /// <summary>
    /// Shows the current supervisor's values whenever this step is opened.
    /// </summary>
    private void OnCurrentTabChanged(object sender, int step)
    {
        if (step != Step)
        {
            RefreshPickerRequested?.Invoke();
            return;
        }

        var supervisor = _addSupervisorService.GetCurrentSupervisor();
        LicenceNumber = supervisor.LicenceNumber;
        PlaceOfIssue = supervisor.PlaceOfIssue;
    }

    [RelayCommand]
    private void Next()
    {
        var supervisor = _addSupervisorService.GetCurrentSupervisor();
        supervisor.LicenceNumber = LicenceNumber?.Trim();
        supervisor.PlaceOfIssue = PlaceOfIssue;

        _addSupervisorService.MoveNext(Step);
    }
}
