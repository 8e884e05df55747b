/*
 * Handles the password reset step where the user enters the reset code and a new password. Reading
 * IsValid checks both inputs and rewrites ValidationMessage, which ShowValidationMessage is
 * derived from. ValidateCode sends both values to the API, goes to the login page if the code is
 * accepted, and shows an alert for a rejected code or any failure.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Logbook.MAUI.Core.Api;
using Logbook.MAUI.Core.Dialog;
using Logbook.MAUI.Core.Essentials;
using Logbook.MAUI.Core.Exceptions;
using Logbook.MAUI.Core.Helpers;
using Logbook.MAUI.Core.Navigation;
using Logbook.MAUI.Features.Common.Pages;
using Logbook.MAUI.Features.Common.Resources;
using Logbook.MAUI.Features.ForgotPassword.Models;
using Logbook.MAUI.Features.ForgotPassword.Resources;
using ILogbookApi = Logbook.MAUI.Core.Api.ILogbookApi;

namespace Logbook.MAUI.Features.ForgotPassword.Pages
{
    public partial class PasswordResetCodePageViewModel : BasePageViewModel
    {
        #region Fields

        private readonly IDialogService _dialogService;
        private readonly IAlertService _alertService;
        private readonly ILogbookApi _api;

        /// <summary>
        /// Each change raises notifications for IsValid and ShowValidationMessage, so bound views
        /// re-read IsValid, and that read refreshes ValidationMessage.
        /// </summary>
        [ObservableProperty, NotifyPropertyChangedFor(nameof(IsValid)), NotifyPropertyChangedFor(nameof(ShowValidationMessage))]
        private string _code;

        [ObservableProperty, NotifyPropertyChangedFor(nameof(IsValid)), NotifyPropertyChangedFor(nameof(ShowValidationMessage))]
        private string _newPassword;

        [ObservableProperty]
        private string _validationMessage;

        #endregion

        #region Constructor

        public PasswordResetCodePageViewModel
       (IDialogService dialogService, IAlertService alertService, INavigationService navigationService, ILogbookApi logbookApi)
         : base(navigationService)
        {
            _dialogService = dialogService;
            _alertService = alertService;
            _api = logbookApi;
        }

        #endregion

        #region Properties 

        /// <summary>
        /// This is only current after IsValid has been read, because the getter is what sets
        /// ValidationMessage.
        /// </summary>
        public bool ShowValidationMessage => !string.IsNullOrEmpty(ValidationMessage);

        public bool IsValid
        {
            get
            {
                // The getter has a side effect: it clears the message first, then lets later
                // checks overwrite it. The code check runs last, so its message wins; with an
                // empty code and a weak password, the result is false with CodeRequestMessage.
                ValidationMessage = string.Empty;
                bool isValid = true;

                if (!ValidationHelper.IsPasswordValid(NewPassword))
                {
                    ValidationMessage = ForgotPasswordResources.PasswordRulesMessage;
                    isValid = false;
                }
                if (string.IsNullOrEmpty(Code))
                {
                    ValidationMessage = ForgotPasswordResources.CodeRequestMessage;
                    isValid = false;
                }

                return isValid;
            }
        }

        #endregion

        #region Command

        [RelayCommand] 
        public async Task ValidateCode()
        {
            try
            {
                // The using block disposes the busy dialog before any catch runs, so it is closed
                // before an error alert appears.
                using (_dialogService.Show(null))
                {
                    // True means the server accepted the code and changed the password; false
                    // means the code was rejected.
                    bool validCode = await _api.RequestPasswordChangeAsync(new PasswordChangeRequest
                    {
                        code = Code, newPassword=NewPassword

                    });

                    if (validCode)
                    {
                        // The success alert is awaited only after navigation to the login page
                        // completes.
                        await NavigationService.NavigateToAsync("///LoginPage", true, null);
                        await _alertService.ShowAlertAsync(ForgotPasswordResources.Success, ForgotPasswordResources.PasswordChangedMessage, CommonResources.Ok);
                    }
                    else
                        await _alertService.ShowAlertAsync(CommonResources.Error, ForgotPasswordResources.IncorrectCodeMessage, CommonResources.Ok);
                }
            }
            catch (NoConnectivityException)
            {
                // This handler sits before the general one so that a lost connection gets the
                // outage text rather than the exception's message.
                await _alertService.ShowAlertAsync(CommonResources.Error, CommonResources.InternetOutageMessage, CommonResources.Ok);
            }
            catch (Exception ex)
            {
                // Any other failure, such as a server error, is reported with its own message.
                await _alertService.ShowAlertAsync(CommonResources.Error, ex.Message, CommonResources.Ok);
            }
        }

        #endregion
    }
}
