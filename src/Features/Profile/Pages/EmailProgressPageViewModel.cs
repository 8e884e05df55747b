/*
 * Emails the driver's progress once their password is entered, then returns to the profile page.
 * The profile service call runs under a progress dialog, and its result picks the path: true
 * navigates to the profile root, false shows the error alert. Connectivity failures show the
 * shared connectivity message; any other exception shows the same error as a false result.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Logbook.MAUI.Features.Common.Pages;
using Logbook.MAUI.Features.Common.Resources;
using Logbook.MAUI.Features.Profile.Resources;
using Logbook.MAUI.Features.Profile.Services;
using Logbook.MAUI.Core.Essentials;
using Logbook.MAUI.Core.Navigation;
using Logbook.MAUI.Core.Exceptions;
using Logbook.MAUI.Core.Dialog;
using Logbook.MAUI.Core.Messenger;
using Logbook.MAUI.Features.Common.Services;

namespace Logbook.MAUI.Features.Profile.Pages;

public partial class EmailProgressPageViewModel : CommonPageViewModel
{
    readonly INavigationService _navigationSvc;
    readonly IProfileService _profileSvc;
    readonly IDialogService _dialogSvc;
    readonly IAlertService _alertSvc;

    public EmailProgressPageViewModel(INavigationService navigationService, IProfileService profileService,
        IDialogService dialogService, IAlertService alertService, ILogbookService logbookService,
        IMessengerService messengerService)
        : base(navigationService, logbookService, messengerService, alertService)
    {
        _navigationSvc = navigationService;
        _profileSvc = profileService;
        _dialogSvc = dialogService;
        _alertSvc = alertService;
    }

    [ObservableProperty]
    string _password;

    [RelayCommand]
    public async Task EmailProgress()
    {
        try
        {
            // The navigation and the alert sit inside the dialog's using block, so the dialog is
            // disposed only after they finish.
            using (_dialogSvc.Show(ProfileResources.EmailProgressSendingMessage))
            {
                bool success = await _profileSvc.EmailProgress(Password);
                if (success)
                {
                    // The absolute route resets the stack to the profile page rather than popping
                    // just this page.
                    await _navigationSvc.NavigateToAsync("///ProfilePage");
                }
                else
                {
                    await _alertSvc.ShowAlertAsync(
                        CommonResources.Error,
                        ProfileResources.EmailProgressErrorMessage,
                        CommonResources.Ok);
                }
            }
        }
        catch (NoConnectivityException)
        {
            // Caught before the general Exception handler, so a lost connection gets its own
            // message instead of the email error.
            await ShowConnectivityError();
        }
        catch (Exception)
        {
            await _alertSvc.ShowAlertAsync(
                CommonResources.Error,
                ProfileResources.EmailProgressErrorMessage,
                CommonResources.Ok);
        }
    }
}
