using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Logbook.MAUI.Core.Navigation;
using Logbook.MAUI.Features.Common.Views;
using Logbook.MAUI.Features.Supervisor.Resources;
using Logbook.MAUI.Features.Supervisor.Services;

namespace Logbook.MAUI.Features.Supervisor.Views;

/// <summary>
/// First step of the supervisor form: names and whether the supervisor is a driver trainer.
/// </summary>
public partial class AddSupervisorStepOneViewModel : BaseContentViewModel
{
    private const int Step = 0;

    private readonly IAddSupervisorService _addSupervisorService;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsButtonEnabled), nameof(ValidationMessage), nameof(HasErrors))]
    private string _firstName;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsButtonEnabled), nameof(ValidationMessage), nameof(HasErrors))]
    private string _lastName;

    [ObservableProperty]
    private string _alias;

    [ObservableProperty]
    private bool _isDriverTrainer;

    public AddSupervisorStepOneViewModel(INavigationService navigationService,
        IAddSupervisorService addSupervisorService)
        : base(navigationService)
    {
        _addSupervisorService = addSupervisorService;
        _addSupervisorService.CurrentTabChanged += OnCurrentTabChanged;
    }

    /// <summary>
    /// Both names are required; the alias is optional.
    /// </summary>
    public bool IsButtonEnabled => !string.IsNullOrWhiteSpace(FirstName) && !string.IsNullOrWhiteSpace(LastName);

    /// <summary>
    /// Shown while a name is missing.
    /// </summary>
    public string ValidationMessage => IsButtonEnabled ? null : SupervisorResources.ValidationNameMessage;

    public bool HasErrors => !IsButtonEnabled;

    /// <summary>
    /// Shows the current supervisor's values whenever this step is opened.
    /// </summary>
    private void OnCurrentTabChanged(object sender, int step)
    {
        if (step != Step)
            return;

        var supervisor = _addSupervisorService.GetCurrentSupervisor();
        FirstName = supervisor.FirstName;
        LastName = supervisor.LastName;
        Alias = supervisor.Alias;
        IsDriverTrainer = supervisor.IsDriverTrainer;
    }

    [RelayCommand]
    private void Next()
    {
        var supervisor = _addSupervisorService.GetCurrentSupervisor();
        supervisor.FirstName = FirstName?.Trim();
        supervisor.LastName = LastName?.Trim();
        // Without an alias the supervisor is shown by full name, e.g. "Ann Lee".
        supervisor.Alias = string.IsNullOrWhiteSpace(Alias) ? $"{supervisor.FirstName} {supervisor.LastName}" : Alias.Trim();
        supervisor.IsDriverTrainer = IsDriverTrainer;

        _addSupervisorService.MoveNext(Step);
    }
}
