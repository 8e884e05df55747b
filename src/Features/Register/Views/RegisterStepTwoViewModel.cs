using CommunityToolkit.Mvvm.ComponentModel;
using Logbook.MAUI.Core.Essentials;
using Logbook.MAUI.Core.Helpers;
using Logbook.MAUI.Core.Messenger;
using Logbook.MAUI.Core.Messenger.Messages;
using Logbook.MAUI.Core.Navigation;
using Logbook.MAUI.Features.Register.Resources;

namespace Logbook.MAUI.Features.Register.Views;

/// <summary>
/// Register step two: the driver's name and date of birth.
/// </summary>
public partial class RegisterStepTwoViewModel : BaseRegisterStepViewModel
{
    [ObservableProperty]
    private string _firstName;

    [ObservableProperty]
    private string _lastName;

    /// <summary>
    /// Starts at today, which counts as no date chosen yet.
    /// </summary>
    [ObservableProperty]
    private DateTime _selectedDate = DateTime.Today;

    /// <summary>
    /// Raised when the register page leaves this step, so the view closes its date pickers.
    /// </summary>
    public event Action RefreshPickerRequested;

    public RegisterStepTwoViewModel(INavigationService navigationService,
        IAlertService alertService,
        IMessengerService messengerService)
        : base(navigationService)
    {
        messengerService.Register<RefreshDobPickerMessage>(this, (_, _) => RefreshPickerRequested?.Invoke());
    }

    partial void OnFirstNameChanged(string value)
    {
        Validate();
    }

    partial void OnLastNameChanged(string value)
    {
        Validate();
    }

    /// <summary>
    /// Called by the view when any of the day, month or year pickers sets the date.
    /// </summary>
    public void OnDateSelection()
    {
        Validate();
    }

    public override void SaveData()
    {
        MainViewModel.FirstName = FirstName?.Trim();
        MainViewModel.LastName = LastName?.Trim();
        MainViewModel.Dob = SelectedDate.Date;
    }

    /// <summary>
    /// Names are checked before the date and only the first failure is reported.
    /// </summary>
    public override bool CheckData()
    {
        var message = string.Empty;
        var result = true;

        if (string.IsNullOrWhiteSpace(FirstName) || string.IsNullOrWhiteSpace(LastName))
        {
            message = RegisterResources.StepTwoValidationNameMessage;
            result = false;
        }
        else if (SelectedDate.Date >= DateTime.Today)
        {
            message = RegisterResources.StepTwoValidationDobMessage;
            result = false;
        }

        ValidationMessage = ValidationHelper.GetValidationMessage(message);
        return result;
    }
}
