/*
 * Backs the page where a user asks for a password reset code by email. UserName is bound from the
 * page, and each change also refreshes IsUsernameValid. RequestCode sends the address to the API
 * while a dialog stays open. On success it moves to the code entry page and then shows a success
 * alert. A false result or any exception gives an error alert, and lost connectivity gets its own
 * message.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Logbook.MAUI.Core.Api;
using Logbook.MAUI.Core.Dialog;
using Logbook.MAUI.Core.Exceptions;
using Logbook.MAUI.Core.Essentials;
using Logbook.MAUI.Core.Helpers;
using Logbook.MAUI.Core.Navigation;
using Logbook.MAUI.Features.Common.Pages;
using Logbook.MAUI.Features.ForgotPassword.Models;
using Logbook.MAUI.Features.ForgotPassword.Resources;
using Logbook.MAUI.Features.Common.Resources;

namespace Logbook.MAUI.Features.ForgotPassword.Pages;

public partial class PasswordResetPageViewModel : BasePageViewModel
    {
        #region Private Properties

        private readonly IDialogService _dialogService;
        private readonly IAlertService _alertService;
        private readonly ILogbookApi _logbookApi;

        #endregion Private Properties



        #region Public Properties


        /// <summary>
        /// The toolkit generates a public UserName property from this field, and setting it also
        /// raises a change notification for IsUsernameValid.
        /// </summary>
        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(IsUsernameValid))]
        private string _userName;
 

        public bool IsUsernameValid => ValidationHelper.IsEmailValid(UserName);


        #endregion Public Properties

        #region Ctor

        public PasswordResetPageViewModel(IDialogService dialogService, IAlertService alertService,INavigationService navigationService, ILogbookApi logbookApi)
            : base(navigationService)
        {
            _dialogService = dialogService;
            _alertService = alertService;
            _logbookApi = logbookApi;
            // Starts as empty, not null, so UserName has a string value before the user types.
            _userName = string.Empty;
        }

        #endregion Ctor

        #region Commands

        /// <summary>
        /// The toolkit generates an async RequestCodeCommand from this method for the page to bind.
        /// </summary>
        [RelayCommand]
        private async Task RequestCode()
        {
           
            try
            {
                // Disposing the dialog handle at the end of this block closes it even when the
                // call throws, so the dialog is gone before either catch shows its alert.
                using (_dialogService.Show())
                {
                    var isSuccess = await _logbookApi.RequestPasswordCodeAsync(new PasswordCodeRequest { EmailAddress = UserName });
                    if (isSuccess)
                    {
                        // Navigation comes first, so the success alert appears over the code entry
                        // page.
                        await NavigationService.NavigateToAsync("PasswordResetCodePage");
                        await _alertService.ShowAlertAsync(ForgotPasswordResources.Success, ForgotPasswordResources.SuccessMessage, CommonResources.Ok);
                    }
                    else
                    {
                        await _alertService.ShowAlertAsync(CommonResources.Error, ForgotPasswordResources.ValidationErrorText, CommonResources.Ok);
                    }
                }

            }
            catch (NoConnectivityException)
            {
                // This handler comes before the general one, so lost connectivity gets the outage
                // message instead of the validation text.
                await _alertService.ShowAlertAsync(CommonResources.Error, CommonResources.InternetOutageMessage, CommonResources.Ok);
            }
            catch (Exception)
            {
                // Any other failure shows the same message as a false API result.
                await _alertService.ShowAlertAsync(CommonResources.Error, ForgotPasswordResources.ValidationErrorText, CommonResources.Ok);
            }

        }
        /// <summary>
        /// Opens the code entry page directly, without asking the API for a code.
        /// </summary>
        [RelayCommand]
        private async Task NavigateToEnterCode()
        {

            await NavigationService.NavigateToAsync("PasswordResetCodePage");
        }


        #endregion Commands










    }
