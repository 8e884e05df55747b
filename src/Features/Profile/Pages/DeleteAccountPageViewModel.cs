/*
 * Asks for confirmation, deletes the account through the profile service under a progress dialog,
 * then logs out and resets navigation to the login page. Reason and Password are bound fields;
 * only the password gates the button, and the reason is sent as it stands, even if empty. A false
 * result and any exception both show the same deletion error, except a connectivity failure, which
 * gets the connectivity message.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Logbook.MAUI.Core.Constants;
using Logbook.MAUI.Core.Dialog;
using Logbook.MAUI.Core.Essentials;
using Logbook.MAUI.Core.Exceptions;
using Logbook.MAUI.Core.Messenger;
using Logbook.MAUI.Core.Navigation;
using Logbook.MAUI.Features.Common.Pages;
using Logbook.MAUI.Features.Common.Resources;
using Logbook.MAUI.Features.Common.Services;
using Logbook.MAUI.Features.Login.Services;
using Logbook.MAUI.Features.Profile.Resources;
using Logbook.MAUI.Features.Profile.Services;

namespace Logbook.MAUI.Features.Profile.Pages;

/// <summary>
/// Deletes the driver's account on the server, with the reason given and the password as proof,
/// then signs out.
/// </summary>
public partial class DeleteAccountPageViewModel : CommonPageViewModel
{
    private readonly IProfileService _profileService;
    private readonly IAuthService _authService;
    private readonly IDialogService _dialogService;
    private readonly IAlertService _alertService;

    [ObservableProperty]
    private string _reason;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsButtonEnabled))]
    private string _password;

    /// <summary>
    /// Whitespace counts as a password here, since only null and empty are refused.
    /// </summary>
    public bool IsButtonEnabled => !string.IsNullOrEmpty(Password);

    public DeleteAccountPageViewModel(INavigationService navigationService, IProfileService profileService,
        IAuthService authService, IDialogService dialogService, IAlertService alertService,
        ILogbookService logbookService, IMessengerService messengerService)
        : base(navigationService, logbookService, messengerService, alertService)
    {
        _profileService = profileService;
        _authService = authService;
        _dialogService = dialogService;
        _alertService = alertService;
    }

    [RelayCommand]
    private async Task DeleteAccount()
    {
        // Declining sends nothing and leaves the form as it is.
        var confirmed = await _alertService.ShowConfirmationAsync(ProfileResources.DeleteAccountTitle,
            ProfileResources.DeleteAccountConfirmMessage, CommonResources.Yes, CommonResources.No);
        if (!confirmed)
            return;

        try
        {
            bool deleted;
            // The dialog is disposed when this block ends, so it is gone before any error alert,
            // logout or navigation.
            using (_dialogService.Show(ProfileResources.DeletingAccountMessage))
            {
                deleted = await _profileService.DeleteAccount(Reason, Password);
            }

            // A false result leaves the driver signed in on this page, so they can try again.
            if (!deleted)
            {
                await ShowExceptionError(ProfileResources.DeleteAccountErrorMessage);
                return;
            }

            // The account is gone, so its local data and sign-in go too.
            await _authService.LogoutAsync();
            // The triple-slash route is absolute in Shell, replacing the navigation stack so Back
            // cannot return to the deleted account's pages.
            await NavigationService.NavigateToAsync($"///{PageConstants.LoginPage}");
        }
        catch (NoConnectivityException)
        {
            // Caught before the general Exception handler, which would otherwise turn it into the
            // generic deletion error.
            await ShowConnectivityError();
        }
        catch (Exception)
        {
            await ShowExceptionError(ProfileResources.DeleteAccountErrorMessage);
        }
    }
}
