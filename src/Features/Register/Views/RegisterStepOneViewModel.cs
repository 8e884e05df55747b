using System;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Logbook.MAUI.Core.Helpers;
using Logbook.MAUI.Core.Navigation;
using Logbook.MAUI.Features.Register.Resources;

namespace Logbook.MAUI.Features.Register.Views
{
    /// <summary>
    /// View model for register step one.
    /// </summary>
    public partial class RegisterStepOneViewModel : BaseRegisterStepViewModel
    {
        #region Private/Protected Properties

        /// <summary>
        /// Gets or sets the email address.
        /// </summary>
        [ObservableProperty]
        private string _emailAddress;

        /// <summary>
        /// Gets or sets the repeat email address.
        /// </summary>
        [ObservableProperty]
        private string _repeatEmailAddress;

        /// <summary>
        /// Gets or sets the password.
        /// </summary>
        [ObservableProperty]
        private string _password;

        #endregion

        #region Constructor

        /// <summary>
        /// Instantiate a new register step one view model.
        /// </summary>
        /// <param name="navigationService">The navigation service.</param>
        public RegisterStepOneViewModel(INavigationService navigationService) : base(navigationService)
        {
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Stores the view data.
        /// </summary>
        public override void SaveData()
        {
            // The repeated address is not passed on; it serves only for the match check.
            MainViewModel.EmailAddress = EmailAddress;
            MainViewModel.Password = Password;
        }

        /// <summary>
        /// Checks the view data.
        /// </summary>
        public override bool CheckData()
        {
            // Only the first failing check sets the message, so the user sees one message at a
            // time: a blank or malformed address first, then a mismatch, then the password.
            bool allValid = true;
            string validationMessage = String.Empty;
            if (string.IsNullOrWhiteSpace(EmailAddress))
            {
                validationMessage = RegisterResources.StepOneValidationEmailMessage;
                allValid = false;
            }
            else if (!string.IsNullOrEmpty(EmailAddress))
            {
                // The format check uses the trimmed address, but the stored and compared values
                // keep their spaces.
                if (!ValidationHelper.IsEmailValid(EmailAddress.Trim()))
                {
                    validationMessage = RegisterResources.StepOneValidationEmailMessage;
                    allValid = false;
                }
                else if (!String.Equals(RepeatEmailAddress, EmailAddress, StringComparison.InvariantCultureIgnoreCase))
                {
                    validationMessage = RegisterResources.StepOneValidationNotMatchMessage;
                    allValid = false;
                }
            }
            if (allValid)
            {
                // The password is checked only once the address checks pass, so a weak password is
                // not reported while the address is wrong.
                if (!ValidationHelper.IsPasswordValid(Password))
                {
                    validationMessage = RegisterResources.StepOneValidationPasswordMessage;
                    allValid = false;
                }
            }
            // This runs on every check, including when all input is valid with an empty message,
            // so an earlier message is replaced.
            ValidationMessage = ValidationHelper.GetValidationMessage(validationMessage);
            return allValid;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Validates the data when the email address changes.
        /// </summary>
        partial void OnEmailAddressChanged(string value)
        {
            // A change to any of the three fields triggers a recheck.
            Validate();
        }

        /// <summary>
        /// Validates the data when the repeat email address changes.
        /// </summary>
        partial void OnRepeatEmailAddressChanged(string value)
        {
            Validate();
        }

        /// <summary>
        /// Validates the data when the password changes.
        /// </summary>
        partial void OnPasswordChanged(string value)
        {
            Validate();
        }
        #endregion
    }
}
