/*
 * Backs a change-password page by holding the current and new password typed by the user, checking
 * them whenever either changes and sending them to the profile service on submit. Reading
 * IsButtonEnabled runs the check, which also writes the ValidationMessage shown to the user.
 * Submit keeps a dialog open during the update, then either returns to the profile page with a
 * success alert or shows an error alert.
 */
#nullable enable
namespace Logbook.MAUI.Features.Profile.Pages
{
    using CommunityToolkit.Mvvm.ComponentModel;
    using CommunityToolkit.Mvvm.Input;
    using Core.Dialog;
    using Core.Essentials;
    using Core.Exceptions;
    using Core.Helpers;
    using Core.Messenger;
    using Core.Navigation;
    using Logbook.MAUI.Features.Common.Pages;
    using Logbook.MAUI.Features.Common.Services;
    using Microsoft.Maui.Graphics;
    using Services;

    public partial class ProfileChangePasswordPageViewModel : CommonPageViewModel
    {
        private readonly INavigationService _navigationService;
        private readonly IProfileService _profileService;
        private readonly IAlertService _alertService;
        private readonly IDialogService _dialogService;

        /// <summary>
        /// Only the alert service goes to both the base class and a field; the base also receives
        /// the logbook and messenger services.
        /// </summary>
        public ProfileChangePasswordPageViewModel(INavigationService navigationService, IProfileService profileService,
            IAlertService alertService, IDialogService dialogService, ILogbookService logbookService,
            IMessengerService messengerService)
            : base(navigationService, logbookService, messengerService, alertService)
        {
            _navigationService = navigationService;
            _profileService = profileService;
            _alertService = alertService;
            _dialogService = dialogService;
        }

        /// <summary>
        /// Changing either password raises a change for IsButtonEnabled, so bound controls read it
        /// again and the check runs again.
        /// </summary>
        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(IsButtonEnabled))]
        private string? _oldPassword;

        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(IsButtonEnabled))]
        private string? _newPassword;

        [ObservableProperty]
        private string? _validationMessage;

        /// <summary>
        /// A getter with a side effect: every read can overwrite ValidationMessage.
        /// </summary>
        public bool IsButtonEnabled => IsValid();

        private bool IsValid()
        {
            // The current-password check comes first, so with both fields empty the user sees only
            // the current-password message.
            if (string.IsNullOrEmpty(this.OldPassword))
            {
                this.ValidationMessage = Resources.ProfileResources.EnterCurrentPwdValidation;
                return false;
            }

            // Validity rules for the new password come from ValidationHelper; a null new password
            // is passed through to it unchanged.
            if (!ValidationHelper.IsPasswordValid(this.NewPassword))
            {
                this.ValidationMessage = Resources.ProfileResources.InvalidPasswordValidation;
                return false;
            }

            return true;
        }

        #region SubmitCommand

        [RelayCommand]
        public async Task Submit()
        {
            try
            {
                // The using block disposes the dialog when it exits, on success or on a thrown
                // exception, so any catch alert appears after it closes.
                using (_dialogService.Show())
                {
                    //Update Password
                    var isSuccess = await _profileService.UpdatePassword(this.OldPassword, this.NewPassword);

                    if (isSuccess)
                    {
                        //Pop to Profile Page
                        await _navigationService.NavigateToAsync("///" + nameof(ProfilePage), animate: false);
                        //Show Success Alert
                        await _alertService.ShowAlertAsync(
                            Resources.ProfileResources.ChangePasswordSuccessTitle,
                            Resources.ProfileResources.ChangePasswordSuccessMessage,
                            Features.Common.Resources.CommonResources.Ok);
                    }
                    else
                    {
                        await _alertService.ShowAlertAsync(
                            Features.Common.Resources.CommonResources.Error,
                            Resources.ProfileResources.ChangePasswordErrorMessage,
                            Features.Common.Resources.CommonResources.Ok);
                    }
                }
            }
            catch (NoConnectivityException)
            {
                // Connectivity failures get the base class's shared message instead of the
                // password error.
                await this.ShowConnectivityError();
            }
            catch (Exception)
            {
                // Any other exception shows the same alert as a failed update result.
                await _alertService.ShowAlertAsync(
                            Features.Common.Resources.CommonResources.Error,
                            Resources.ProfileResources.ChangePasswordErrorMessage,
        Features.Common.Resources.CommonResources.Ok);


            }
        }


        #endregion
    }
}
#nullable disable
