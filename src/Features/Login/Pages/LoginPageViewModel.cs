using Logbook.MAUI.Core.Database.Repositories.Common;
using Logbook.MAUI.Core.Device;
using Logbook.MAUI.Core.Exceptions;
using Logbook.MAUI.Core.Messenger;
using Logbook.MAUI.Core.Navigation;
using Logbook.MAUI.Features.Common.Pages;
using Logbook.MAUI.Features.Login.Resources;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Logbook.MAUI.Core.Database.Models;
using Logbook.MAUI.Core.Dialog;
using Logbook.MAUI.Core.Essentials;
using Logbook.MAUI.Core.Messenger.Messages;
using Logbook.MAUI.Core.Synchronisation.Services;
using Logbook.MAUI.Features.Common.Resources;
using Logbook.MAUI.Features.Common.Services;
using Logbook.MAUI.Features.Login.Models;
using Logbook.MAUI.Features.Login.Services;
using Refit;

namespace Logbook.MAUI.Features.Login.Pages;

/// <summary>
/// LoginPageViewModel - viewmodel associated with LoginPage, used to perform login functionality along with Accepting terms and forgot password.
/// </summary>
public partial class LoginPageViewModel(
    INavigationService navigationService,
    ILogbookService logbookService,
    IAlertService alertService,
    IPreferenceService preferenceService,
    IAuthService authService,
    IDialogService dialogService,
    IDeviceInfoService deviceInfoService,
    ISecureStorageService secureStorageService,
    ISyncService syncService,
    IMessengerService messengerService,
    IRepository<Core.Database.Models.Profile> profileRepository,
    IRepository<TermsAcceptance> termsAcceptanceRepository
    )
    : CommonPageViewModel(navigationService, logbookService, messengerService, alertService)
{
    /// <summary>
    /// Gets a value indicating whether this instance is login form valid.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is login form valid; otherwise, <c>false</c>.
    /// </value>
    public bool IsLoginFormValid => !string.IsNullOrEmpty(UserName) && !string.IsNullOrEmpty(Password);

    /// <summary>
    /// Gets or sets the name of the user.
    /// </summary>
    /// <value>
    /// The name of the user.
    /// </value>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsLoginFormValid))]
    private string _userName;

    /// <summary>
    /// Gets or sets the password.
    /// </summary>
    /// <value>
    /// The password.
    /// </value>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsLoginFormValid))]
    private string _password;

    /// <summary>
    /// Gets or sets a value indicating whether this instance is password.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is password; otherwise, <c>false</c>.
    /// </value>
    [ObservableProperty]
    private bool _isPassword;

    /// <summary>
    /// Gets or sets a value indicating whether  [hide back button].
    /// </summary>
    /// <value>
    ///   <c>true</c> if [hide back button]; otherwise, <c>false</c>.
    /// </value>
    [ObservableProperty]
    private bool _hideBackButton;

    /// <summary>
    /// Gets or sets a value indicating whether [keep me logged in].
    /// </summary>
    /// <value>
    ///   <c>true</c> if [keep me logged in]; otherwise, <c>false</c>.
    /// </value>
    [ObservableProperty]
    private bool _keepMeLoggedIn;

    /// <summary>
    /// Background fit - set if the screen width is 375 or greater
    /// </summary>
    public bool BackgroundFit => CheckDisplay();

    private bool CheckDisplay()
    {
        // Widths of 375 and up give true. The value is computed on every read and raises no change
        // notification.
        if (deviceInfoService.GetWidth() >= 375)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Called when appearing.
    /// </summary>
    public override void OnAppearing()
    {
        base.OnAppearing();
        HideBackButton = preferenceService.UsedAppBefore == "yes";
    }

    /// <summary>
    /// Navigates to forgot password.
    /// </summary>
    [RelayCommand]
    private async Task NavigateToForgotPassword()
    {
        await NavigationService.NavigateToAsync("PasswordResetPage", false, null);
    }

    /// <summary>
    /// Navigates to accept terms.
    /// </summary>
    [RelayCommand]
    private async Task NavigateToAcceptTerms()
    {
        // Passes the fields as they currently stand. After a successful login, Password has
        // already been cleared to empty.
        await NavigationService.NavigateToAsync("AcceptTermsPage", false, new Dictionary<string, object>()
        {
            { "emailAddress", UserName },
            { "password", Password }
        });
    }

    /// <summary>
    /// Navigates to startup.
    /// </summary>
    [RelayCommand]
    private async Task NavigateToStartup()
    {
        await NavigationService.NavigateToAsync("///StartUpPage", true, null);
    }

    /// <summary>
    /// Logins this instance.
    /// </summary>
    [RelayCommand]
    private async Task Login()
    {
        try
        {
            // Disposing the dialog closes it on return or on an exception, so it is gone before
            // the catch block shows an alert. The failed-login alert inside the block appears
            // while it is still open.
            using (dialogService.Show(LoginResources.LoadingText))
            {
                //CALL THE API AND GET THE LOGIN DETAILS
                var apiResponse = await authService.LoginAsync(new LoginRequest
                {
                    EmailAddress = UserName,
                    Password = Password,
                });

                var loginResponse = apiResponse?.Content;
                // A response with an empty UserId counts as a failed login and gets the same
                // message as an ApiException.
                if (loginResponse == null || string.IsNullOrEmpty(loginResponse.UserId))
                {
                    await alertService.ShowAlertAsync(CommonResources.Error, LoginResources.ValidationErrorText,
                        CommonResources.Ok);
                    return;
                }

                if (apiResponse != null)
                {
                    var serverKey = apiResponse.ServerKey;
                    if (!string.IsNullOrEmpty(serverKey))
                    {
                        // The key is written only when it is non-empty, so any key stored earlier
                        // stays in place otherwise.
                        await secureStorageService.SetAsync("server_key", serverKey);
                    }
                }

                //Save values in sharedpref
                await secureStorageService.SetAsync("user_id", loginResponse.UserId);
                preferenceService.RememberUser = KeepMeLoggedIn;
                // On the next appearance, HideBackButton compares against this exact literal.
                preferenceService.UsedAppBefore = "yes";

                //Reset the password so if they logout, login back in and select remember me it wont remember the old password
                Password = string.Empty;

                //Store user details
                preferenceService.UserName = loginResponse.Firstname + " " + loginResponse.Lastname;
                preferenceService.EmailAddress = loginResponse.Email;

                // An existing profile is left unchanged. The returned name, email and phone are
                // used only for a profile created here.
                var userProfile = await profileRepository.GetAsync(p => p.ItemGuid == loginResponse.UserId);

                if (userProfile == null)
                {
                    await profileRepository.AddAsync(new Core.Database.Models.Profile()
                    {
                        ItemGuid = loginResponse.UserId,
                        FirstName = loginResponse.Firstname,
                        LastName = loginResponse.Lastname,
                        Email = loginResponse.Email,
                        Mobile = loginResponse.Phone,
                        HasSyncOccured = true,
                        SyncDate = DateTime.UtcNow
                    });
                }

                // Do a resync
                await Resync();

                // Check if terms need to be updated
                var termsAcceptance = (await termsAcceptanceRepository.FindAsync(t => t.DriverItemGuid == loginResponse.UserId))?.OrderByDescending(t => t.Version).FirstOrDefault();
                // With no stored acceptance, or a stored version lower than CurrentTermVersion,
                // the updated terms are set.
                if (termsAcceptance == null || loginResponse.CurrentTermVersion > termsAcceptance.Version)
                {
                    authService.SetTermsCondition(loginResponse.UpdatedTerms);
                }

                // A route starting with "///" is absolute in Shell and replaces the navigation
                // stack, so going back does not return to the login page.
                await NavigationService.NavigateToAsync("///DashboardPage", false, null);

                // Sent only after the preferences hold the new name and email.
                messengerService.Send(new FlyoutHeaderRefreshMessage());
            }
        }
        catch (Exception ex)
        {
            // Connectivity loss gets its own message; any other non-API error shows its exception
            // text.
            if (ex is NoConnectivityException)
            {
                await ShowConnectivityError();
            }
            else if (ex is ApiException)
            {
                await alertService.ShowAlertAsync(CommonResources.Error, LoginResources.ValidationErrorText,
                    CommonResources.Ok);
            }
            else
            {
                await ShowExceptionError(ex.Message);
            }
        }
    }

    /// <summary>
    /// Toggles the password.
    /// </summary>
    [RelayCommand]
    private void TogglePassword()
    {
        IsPassword = !IsPassword;
    }

    /// <summary>
    /// Resyncs this instance.
    /// </summary>
    private async Task Resync()
    {
        // Only loss of connectivity is reported. Any other sync failure is swallowed. In both
        // cases login goes on to the terms check and the dashboard.
        try
        {
            await syncService.ReSyncAsync();
        }
        catch (NoConnectivityException)
        {
            await ShowConnectivityError();

        }
        catch (Exception)
        {
            //Left blank intentionally
        }
    }
}
