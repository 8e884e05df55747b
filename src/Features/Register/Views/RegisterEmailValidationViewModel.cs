/*
 * Handles the registration step where the user enters the code sent to their email. Each change to
 * the code calls the base Validate, SaveData copies the code to the shared MainViewModel, and
 * CheckData checks the address stored there before the code, reporting one message.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Logbook.MAUI.Core.Navigation;
using Logbook.MAUI.Features.Register.Resources;

namespace Logbook.MAUI.Features.Register.Views;

public partial class RegisterEmailValidationViewModel : BaseRegisterStepViewModel
{
    [ObservableProperty]
    private string _emailValidationCode = null!;

    public RegisterEmailValidationViewModel(INavigationService navigationService)
        : base(navigationService)
    {
    }

    partial void OnEmailValidationCodeChanged(string value)
    {
        Validate();
    }

    public override void SaveData()
    {
        // Copies the code as it is, with no check of its own.
        MainViewModel.EmailCode = EmailValidationCode;
    }

    public override bool CheckData()
    {
        bool allValid = true;
        string validationMessage = string.Empty;
        // A null MainViewModel and an empty address both take the else branch and fail with the
        // email message.
        if (!string.IsNullOrEmpty(MainViewModel?.EmailAddress))
        {
            if (!MAUI.Core.Helpers.ValidationHelper.IsEmailValid(MainViewModel.EmailAddress.Trim()))
            {
                validationMessage = RegisterResources.StepEmailValidationEmailMessage;
                allValid = false;
            }
        }
        else
        {
            validationMessage = RegisterResources.StepEmailValidationEmailMessage;
            allValid = false;
        }
        // The code is checked only after the email passes, so an invalid address with an empty
        // code reports the email message, not the code message.
        if (allValid)
        {
            if (string.IsNullOrEmpty(EmailValidationCode))
            {
                validationMessage = RegisterResources.StepEmailValidationCodeMessage;
                allValid = false;
            }
        }
        // validationMessage is still empty when both checks pass.
        ValidationMessage = MAUI.Core.Helpers.ValidationHelper.GetValidationMessage(validationMessage);
        return allValid;
    }
}
