/*
 * Runs a four-step sign-up wizard: credentials, an emailed code check, then two detail steps, and
 * finally registration and hand-off to the dashboard. CurrentStepIndex (0 to 3) decides which
 * child view model is visible, and ActiveIndex holds the progress bar position, which stays at 0
 * through the email code step. GoToNextStep moves forward only when the current child reports
 * valid, and for the first two steps only after the server call succeeds under a busy dialog.
 * Going back sends steps 1 and 2 to step 0 and step 3 to step 2. A successful registration stores
 * the ids, resyncs, records terms acceptance and opens the dashboard.
 */
using System;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

using Logbook.MAUI.Core.Database.Models;
using Logbook.MAUI.Core.Database.Repositories.Common;
using Logbook.MAUI.Core.Dialog;
using Logbook.MAUI.Core.Device;
using Logbook.MAUI.Core.Essentials;
using Logbook.MAUI.Core.Exceptions;
using Logbook.MAUI.Core.Messenger;
using Logbook.MAUI.Core.Messenger.Messages;
using Logbook.MAUI.Core.Navigation;
using Logbook.MAUI.Core.Synchronisation.Services;
using Logbook.MAUI.Features.Common.Pages;
using Logbook.MAUI.Features.Common.Resources;
using Logbook.MAUI.Features.Common.Services;
using Logbook.MAUI.Features.Register.Models;
using Logbook.MAUI.Features.Register.Resources;
using Logbook.MAUI.Features.Register.Services;
using Logbook.MAUI.Features.Register.Views;

namespace Logbook.MAUI.Features.Register.Pages;

public partial class RegisterPageViewModel : CommonPageViewModel
{
    /// <summary>
    /// Services captured from the constructor; the base class gets navigation, logbook, messenger
    /// and alert services through its own constructor.
    /// </summary>
    private INavigationService _navigationService;
    private IRegisterService _registerService;
    private IAlertService _alertService;
    private IDialogService _dialogService;
    private IDeviceInfoService _deviceInfo;
    private ISecureStorageService _secureStorageService;
    private IPreferenceService _preferenceService;
    private ISyncService _syncService;
    private IMessengerService _messengerService;
    private IRepository<TermsAcceptance> _termsRepository;

    #region ObservableProperties

    [ObservableProperty]
    private string _pageTitle;

    [ObservableProperty]
    private string _emailAddress;

    [ObservableProperty]
    private string _password;

    [ObservableProperty]
    private string _emailCode;

    [ObservableProperty]
    private string _firstName;

    [ObservableProperty]
    private string _lastName;

    /// <summary>
    /// Stays default(DateTime) unless something assigns it, and is sent as the DOB in the register
    /// request.
    /// </summary>
    [ObservableProperty]
    private DateTime _dob;

    [ObservableProperty]
    private string _licenceNumber;

    [ObservableProperty]
    private string _mobileNumber;
    
    /// <summary>
    /// Progress bar position: 0 on steps 0 and 1, 1 on step 2 and 2 on step 3.
    /// </summary>
    [ObservableProperty]
    private int _activeIndex;

    [ObservableProperty]
    private bool _showProgressBar;

    /// <summary>
    /// Set only after a successful registration; AddTermsAcceptance uses it as the driver id.
    /// </summary>
    [ObservableProperty]
    private string _userId;

    #endregion

    /// <summary>
    /// Child view models are optional so they can be injected; each one left null is built from the
    /// same services passed here.
    /// </summary>
    public RegisterPageViewModel(
        INavigationService navigationService, 
        IRegisterService registerService,
        IAlertService alertService,
        IDialogService dialogService,
        IDeviceInfoService deviceInfo,
        ISecureStorageService secureStorageService,
        IPreferenceService preferenceService,
        IMessengerService messengerService,
        ILogbookService logbookService,
        ISyncService syncService,
        IRepository<TermsAcceptance> termsRepository,
        RegisterStepOneViewModel stepOneViewModel = null,
        RegisterEmailValidationViewModel emailValidationStepViewModel = null,
        RegisterStepTwoViewModel stepTwoViewModel = null,
        RegisterStepThreeViewModel stepThreeViewModel = null
    )
        : base(navigationService, logbookService, messengerService, alertService)
    {
        _navigationService = navigationService;
        _messengerService = messengerService;
        _registerService = registerService;
        _alertService = alertService;
        _dialogService = dialogService;
        _deviceInfo = deviceInfo;
        _secureStorageService = secureStorageService;
        _preferenceService = preferenceService;
        _termsRepository = termsRepository;
        _syncService = syncService;

        // Initialize child ViewModels
        StepOneViewModel = stepOneViewModel ?? new RegisterStepOneViewModel(navigationService);
        EmailValidationStepViewModel = emailValidationStepViewModel ?? new RegisterEmailValidationViewModel(navigationService);
        StepTwoViewModel = stepTwoViewModel ?? new RegisterStepTwoViewModel(navigationService, alertService, _messengerService);
        StepThreeViewModel = stepThreeViewModel ?? new RegisterStepThreeViewModel(navigationService);

        // Must run after all four children are assigned, because it hands each of them a
        // back-reference to this view model.
        InitializeStepViewModels();
    }

    private void InitializeStepViewModels()
    {
        StepOneViewModel.MainViewModel = this;
        EmailValidationStepViewModel.MainViewModel = this;
        StepTwoViewModel.MainViewModel = this;
        StepThreeViewModel.MainViewModel = this;
    }

    public RegisterStepOneViewModel StepOneViewModel { get; }
    public RegisterEmailValidationViewModel EmailValidationStepViewModel { get; }
    public RegisterStepTwoViewModel StepTwoViewModel { get; }
    public RegisterStepThreeViewModel StepThreeViewModel { get; }

    /// <summary>
    /// Both values are computed on every read from CurrentStepIndex; Next stays visible on every
    /// step the wizard can reach, 0 through 3.
    /// </summary>
    public bool IsNextVisible => CurrentStepIndex <= 3;
    public bool IsBackVisible => CurrentStepIndex > 0;

    /// <summary>
    /// Step indices: 0 credentials, 1 email code, 2 step two, 3 step three.
    /// </summary>
    public int CurrentStepIndex { get; set; } = 0;

    public override void OnNavigatedTo()
    {
        base.OnNavigatedTo();

        // Missing parameters become empty strings, so the Trim calls below don't run on null.
        EmailAddress = _navigationService.GetParameter<string>("emailAddress") ?? string.Empty;
        Password = _navigationService.GetParameter<string>("password") ?? string.Empty;

        // Only the child gets trimmed copies; EmailAddress and Password keep the values as
        // received, and those are what the server calls send.
        StepOneViewModel.EmailAddress = EmailAddress.Trim();
        StepOneViewModel.Password = Password.Trim();
        StepOneViewModel.IsVisible = true;
        ActiveIndex = 0;
        EmailValidationStepViewModel.IsVisible = false;
    }

    public override void OnAppearing()
    {
        base.OnAppearing();

        UpdatePage();
    }

    /// <summary>
    /// The email validation step hides the progress bar and has its own title; every other step
    /// shows the bar and the general title.
    /// </summary>
    public void UpdatePage()
    {
        if (EmailValidationStepViewModel.IsVisible)
        {
            ShowProgressBar = false;
            PageTitle = RegisterResources.PageEmailValidateTitle;
            return;
        }

        ShowProgressBar = true;
        PageTitle = RegisterResources.PageTitle;
    }

    /// <summary>
    /// Each branch needs the current child's IsValid; when it is false the index stays unchanged.
    /// Example: at index 0 with valid input and the email sent, the index becomes 1, step one hides
    /// and the email step shows.
    /// </summary>
    public async void GoToNextStep()
    {
        PageTitle = RegisterResources.PageTitle;

        if (CurrentStepIndex < 3)
        {
            if (CurrentStepIndex == 0 && StepOneViewModel.IsValid)
            {
                // The busy dialog is disposed when the using block ends, so it closes after the
                // awaited call, whatever the result.
                using (_dialogService.Show(RegisterResources.StepOneSendEmailMessage))
                {
                    if (await SendValidationEmail())
                    {
                        StepOneViewModel.IsVisible = false;
                        EmailValidationStepViewModel.IsVisible = true;
                        // The newline puts the address on its own line inside the formatted
                        // message.
                        EmailValidationStepViewModel.InfoMessage = string.Format(RegisterResources.StepEmailInfoMessage, "\n" + EmailAddress);
                        CurrentStepIndex++;
                        PageTitle = RegisterResources.PageEmailValidateTitle;
                    }
                }
            }
            else if (CurrentStepIndex == 1 && EmailValidationStepViewModel.IsValid)
            {
                using (_dialogService.Show(RegisterResources.StepEmailValidationSendCodeMessage))
                {
                    if (await ValidateEmailCode())
                    {
                        EmailValidationStepViewModel.IsVisible = false;
                        StepTwoViewModel.IsVisible = true;
                        // ActiveIndex goes from 0 to 1 here, because the email step shares its
                        // progress position with step one.
                        ActiveIndex = 1;
                        CurrentStepIndex++;
                    }
                }
            }
            else if (CurrentStepIndex == 2 && StepTwoViewModel.IsValid)
            {
                // The date picker refresh is sent whenever step two is left, both here and in
                // GoToPreviousStep.
                _messengerService.Send(new RefreshDobPickerMessage());
                StepTwoViewModel.IsVisible = false;
                StepThreeViewModel.IsVisible = true;
                ActiveIndex = 2;
                CurrentStepIndex++;
            }

            // After a failed call on step 1, the title reset above is undone here, because the
            // email step is still visible and UpdatePage restores its title.
            UpdatePage();
        }
        else if (CurrentStepIndex == 3 && StepThreeViewModel.IsValid)
        {
            // The last step only registers; CurrentStepIndex stays 3, so a failed attempt can be
            // retried.
            await CompleteRegistration();
        }
    }

    [RelayCommand]
    public void GoToPreviousStep()
    { 
        // Leaving step 1 or 2 returns to step 0, skipping the email step, so the email has to be
        // sent again; the entered code is cleared below.
        if (CurrentStepIndex == 1 || CurrentStepIndex == 2)
        {
            if (CurrentStepIndex == 2)
            {
                _messengerService.Send(new RefreshDobPickerMessage());
            }

            CurrentStepIndex = 0;
            ActiveIndex = 0;
        }
        else if (CurrentStepIndex == 3)
        {
            ActiveIndex = 1;
            CurrentStepIndex = 2;
        }

        // Visibility comes from the index, so exactly one child is shown. At index 0 the index is
        // unchanged and only the views are refreshed.
        StepOneViewModel.IsVisible = CurrentStepIndex == 0;

        EmailValidationStepViewModel.IsVisible = CurrentStepIndex == 1;
        EmailValidationStepViewModel.EmailValidationCode = string.Empty;

        StepTwoViewModel.IsVisible = CurrentStepIndex == 2;
        StepThreeViewModel.IsVisible = CurrentStepIndex == 3;

        UpdatePage();
    }

    /// <summary>
    /// The hardware or shell back action leaves for the login route only from the first step;
    /// otherwise it steps back inside the wizard.
    /// </summary>
    protected async override Task ShellGoBackAsync()
    {
        if (CurrentStepIndex == 0)
        {
            await _navigationService.NavigateToAsync("///LoginPage");
        }
        else
        {
            GoToPreviousStep();
        }
    }

    /// <summary>
    /// Returns true only when the response's Success is true. A null response counts as a failure
    /// with a null message, and DisplayError then shows no alert.
    /// </summary>
    private async Task<bool> SendValidationEmail()
    {
        bool isSent = false;
        string error = string.Empty;

        try
        {
            var response = await _registerService.SendValidationEmail(new ValidationEmailRequest
            {
                Email = EmailAddress
            });

            if (response?.Success == true)
            {
                isSent = true;
            }
            else
            {
                isSent = false;
                error = response?.Message;
            }

            if (!isSent)
            {
                DisplayError(error);
            }
        }
        catch (NoConnectivityException)
        {
            isSent = false;
            // Connectivity failures show the shared connectivity error instead of a message alert.
            await ShowConnectivityError();
        }
        catch (Exception e)
        {
            isSent = false;
            error = e.Message;

            DisplayError(error, e);
        }

        return isSent;
    }

    /// <summary>
    /// Has no separate connectivity catch; that exception falls into the general catch, where
    /// DisplayError replaces its message with NoInternetConnectionError.
    /// </summary>
    private async Task<bool> ValidateEmailCode()
    {
        bool isValid = false;
        string error = string.Empty;

        try
        {
            var response = await _registerService.ValidateEmailCodeAsync(new ValidationCodeRequest
            {
                Email = EmailAddress,
                Code = EmailCode
            });

            if (response?.Success == true)
            {
                isValid = true;
            }
            else
            {
                isValid = false;
                // Any unsuccessful reply shows the fixed invalid-code text, not the server's
                // message.
                error = RegisterResources.StepEmailValidationInvalidCode;
            }

            if (!isValid)
            {
                DisplayError(error);
            }
        }
        catch (Exception e)
        {
            isValid = false;
            error = e.Message;
            DisplayError(error, e);
        }

        return isValid;
    }

    private async Task<bool> RegisterUser()
    {
        bool isRegistered = false;
        string error = string.Empty;

        try
        {
            using (_dialogService.Show(RegisterResources.RegisterInfoMessage))
            {
                // The user id is generated on the client; it is sent as ItemGuid and kept as
                // UserId if registration succeeds.
                var userId = Guid.NewGuid().ToString();

                var request = new RegisterRequest
                {
                    ItemGuid = userId,
                    EmailAddress = EmailAddress,
                    Password = Password,
                    FirstName = FirstName,
                    LastName = LastName,
                    DOB = Dob,
                    Licence = LicenceNumber,
                    Mobile = MobileNumber,
                    OperatingSystem = _deviceInfo.GetOperatingSystem(),
                    Version = _deviceInfo.GetVersion()
                };

                var result = await _registerService.RegisterAsync(request);

                // Server key
                var serverKey = result?.ServerKey;

                // The server key is stored whenever one comes back, even before success is checked
                // below.
                if (!string.IsNullOrEmpty(serverKey))
                {
                    await _secureStorageService.SetAsync("server_key", serverKey);
                }

                // Parsed content
                var response = result?.Content;
                var success = response?.Success ?? false;

                // Success needs all three: a non-null result, a success HTTP status and the parsed
                // Success flag.
                if (result != null && result.IsSuccessStatusCode && success)
                {
                    isRegistered = true;
                    UserId = userId;
                    await _secureStorageService.SetAsync("user_id", userId);
                    _preferenceService.UserName = FirstName + " " + LastName;
                    _preferenceService.EmailAddress = EmailAddress;
                }
                else
                {
                    isRegistered = false;
                    // The fallback text makes sure an alert still appears when the body carries no
                    // message.
                    error = response?.Message ?? "Not successful";
                }
            }

            if (!isRegistered)
            {
                DisplayError(error);
            }
        }
        catch (NoConnectivityException)
        {
            // isRegistered is still false here, so the method returns false after the connectivity
            // error.
            await ShowConnectivityError();
        }
        catch (Exception e)
        {
            isRegistered = false;
            error = e.Message;
            DisplayError(error, e);
        }

        return isRegistered;
    }

    /// <summary>
    /// Runs only after RegisterUser returns true. A failed resync doesn't stop the rest:
    /// ResyncRequired is cleared only on success, connectivity failures show an error, and other
    /// exceptions are dropped.
    /// </summary>
    private async Task CompleteRegistration()
    {
        if (await RegisterUser())
        {
            try
            {
                await _syncService.ReSyncAsync();
                _preferenceService.ResyncRequired = false;
            }
            catch (Exception ex)
            {
                if (ex is NoConnectivityException)
                {
                    await ShowConnectivityError();
                }
            }

            AddTermsAcceptance();

            _preferenceService.UsedAppBefore = "yes";

            await _navigationService.NavigateToAsync("///DashboardPage");

            // Sent once the awaited navigation to the dashboard has finished.
            _messengerService.Send(new FlyoutHeaderRefreshMessage());
        }
    }

    /// <summary>
    /// Relies on UserId set by RegisterUser, so it has to run after a successful registration; it
    /// records acceptance at the current local time with Version 0.
    /// </summary>
    private void AddTermsAcceptance()
    {
        var item = new TermsAcceptance
        {
            ItemGuid = Guid.NewGuid().ToString(),
            DriverItemGuid = UserId,
            Accepted = true,
            AcceptedDate = DateTime.Now,
            Version = 0
        };

        _termsRepository.AddAsync(item);
    }

    /// <summary>
    /// A connectivity exception swaps the message for the no-internet text. A null or blank message
    /// shows nothing. The alert task is not awaited, so callers continue at once.
    /// </summary>
    protected virtual void DisplayError(string error, Exception ex = null)
    {
        if (ex != null && ex is NoConnectivityException)
        {
            error = RegisterResources.NoInternetConnectionError;
        }

        if (!string.IsNullOrWhiteSpace(error))
        {
            _alertService.ShowAlertAsync(CommonResources.Error, error, CommonResources.Ok);
        }
    }
}
