using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Logbook.MAUI.Core.Navigation;
using Logbook.MAUI.Features.Common.Views;
using Logbook.MAUI.Features.Register.Pages;

namespace Logbook.MAUI.Features.Register.Views;

/// <summary>
/// One step of the register flow: checks its own fields, then hands them to the register page,
/// which moves on.
/// </summary>
public abstract partial class BaseRegisterStepViewModel : BaseContentViewModel
{
    /// <summary>
    /// Set by the register page once all steps exist.
    /// </summary>
    public RegisterPageViewModel MainViewModel { get; set; }

    [ObservableProperty]
    private bool _isVisible;

    [ObservableProperty]
    private string _validationMessage;

    [ObservableProperty]
    private bool _hasErrors;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsButtonEnabled))]
    private bool _isValid;

    public bool IsButtonEnabled => IsValid;

    [ObservableProperty]
    private string _infoMessage;

    protected BaseRegisterStepViewModel(INavigationService navigationService)
        : base(navigationService)
    {
    }

    /// <summary>
    /// Copies this step's fields into MainViewModel.
    /// </summary>
    public abstract void SaveData();

    /// <summary>
    /// True when every field passes; sets ValidationMessage to the first failure.
    /// </summary>
    public abstract bool CheckData();

    /// <summary>
    /// Runs the checks; the button follows the result and an error shows only when a check left a
    /// message.
    /// </summary>
    public void Validate()
    {
        IsValid = CheckData();
        HasErrors = !IsValid && !string.IsNullOrEmpty(ValidationMessage);
    }

    [RelayCommand]
    private void ValidateAndProceed()
    {
        Validate();
        if (!IsValid)
            return;

        SaveData();
        MainViewModel.GoToNextStep();
    }
}
