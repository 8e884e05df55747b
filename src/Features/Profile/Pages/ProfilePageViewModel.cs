/*
 * Loads the signed-in driver's profile into editable fields each time the page appears, validates
 * them on every change, and sends an updated copy to the profile service. The fields and _profile
 * are shared state: _profile is the baseline that decides whether licence and date of birth count
 * as changed, and it is replaced after a successful update. A messenger registration reloads the
 * profile on request, and logging out drops it and clears the loaded state. The options menu maps
 * the chosen entry to a page route.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Logbook.MAUI.Core.Dialog;
using Logbook.MAUI.Core.Essentials;
using Logbook.MAUI.Core.Exceptions;
using Logbook.MAUI.Core.Extensions;
using Logbook.MAUI.Core.Helpers;
using Logbook.MAUI.Core.Messenger;
using Logbook.MAUI.Core.Messenger.Messages;
using Logbook.MAUI.Core.Navigation;
using Logbook.MAUI.Features.Common.Pages;
using Logbook.MAUI.Features.Common.Resources;
using Logbook.MAUI.Features.Common.Services;
using Logbook.MAUI.Features.Profile.Models;
using Logbook.MAUI.Features.Profile.Resources;
using Logbook.MAUI.Features.Profile.Services;

namespace Logbook.MAUI.Features.Profile.Pages;

/// <summary>
/// The driver's personal details, sent to the server on update, and the options menu for the
/// account pages.
/// </summary>
public partial class ProfilePageViewModel : CommonPageViewModel
{
    private readonly IProfileService _profileService;
    private readonly IPreferenceService _preferenceService;
    private readonly IActionSheetService _actionSheetService;
    private readonly IDialogService _dialogService;
    private readonly IAlertService _alertService;
    private readonly IMessengerService _messengerService;

    /// <summary>
    /// The profile as last loaded; licence and date of birth are sent only when they differ from it.
    /// </summary>
    private ProfileDTO _profile;

    /// <summary>
    /// Set only after a successful load and cleared on logout.
    /// </summary>
    [ObservableProperty]
    private bool _hasLoaded;

    /// <summary>
    /// Each text field notifies IsButtonEnabled and ShowValidationMessage, so editing any of them
    /// revalidates the whole form.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsButtonEnabled), nameof(ShowValidationMessage))]
    private string _firstName;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsButtonEnabled), nameof(ShowValidationMessage))]
    private string _lastName;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsButtonEnabled), nameof(ShowValidationMessage))]
    private string _email;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsButtonEnabled), nameof(ShowValidationMessage))]
    private string _reEnterEmail;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsButtonEnabled), nameof(ShowValidationMessage))]
    private string _phone;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsButtonEnabled), nameof(ShowValidationMessage))]
    private string _licence;

    /// <summary>
    /// Starts at today; LoadProfile replaces it with the stored date of birth when there is one.
    /// </summary>
    [ObservableProperty]
    private DateTime _selectedDate = DateTime.Today;

    /// <summary>
    /// True while no date of birth is known, so the pickers show blanks rather than today.
    /// </summary>
    [ObservableProperty]
    private bool _hideDate;

    /// <summary>
    /// Loaded from the device preference, and written straight back through
    /// OnUseOdometerInputChanged.
    /// </summary>
    [ObservableProperty]
    private bool _useOdometerInput;

    [ObservableProperty]
    private string _validationMessage;

    /// <summary>
    /// Every read runs IsValid, which sets ValidationMessage.
    /// </summary>
    public bool IsButtonEnabled => IsValid();

    /// <summary>
    /// Reading this calls IsValid again through IsButtonEnabled, so it always agrees with the
    /// message just written.
    /// </summary>
    public bool ShowValidationMessage => !IsButtonEnabled;

    public ProfilePageViewModel(INavigationService navigationService,
        ILogbookService logbookService,
        IMessengerService messengerService,
        IAlertService alertService,
        IProfileService profileService,
        IPreferenceService preferenceService,
        IActionSheetService actionSheetService,
        IDialogService dialogService)
        : base(navigationService, logbookService, messengerService, alertService)
    {
        _profileService = profileService;
        _preferenceService = preferenceService;
        _actionSheetService = actionSheetService;
        _dialogService = dialogService;
        _alertService = alertService;
        _messengerService = messengerService;
    }

    /// <summary>
    /// Loads on every appearance, not only the first, so details changed elsewhere show when the
    /// driver returns.
    /// </summary>
    public override void OnAppearing()
    {
        base.OnAppearing();
        // A submitted logbook or a sync elsewhere reloads the details.
        _messengerService.Register<ProfilePageRefreshMessage>(this, (_, _) => LoadProfile().Forget());
        // OnAppearing is void, so the load runs unawaited and the fields fill in when the service
        // replies.
        LoadProfile().Forget();
    }

    /// <summary>
    /// Unregistering stops refresh messages from loading data into this instance after logout, and
    /// clearing _profile makes UpdateProfile return early until a new load.
    /// </summary>
    protected override void OnUserLogout(object sender, LogoutMessage message)
    {
        base.OnUserLogout(sender, message);
        _messengerService.Unregister<ProfilePageRefreshMessage>(this);
        _profile = null;
        HasLoaded = false;
    }

    private async Task LoadProfile()
    {
        // A null result leaves the fields and _profile as they were.
        var profile = await _profileService.GetCurrentUser();
        if (profile == null)
            return;

        _profile = profile;
        FirstName = profile.FirstName;
        LastName = profile.LastName;
        Email = profile.Email;
        ReEnterEmail = profile.Email;
        Phone = profile.Mobile;
        Licence = profile.LicenceNumber;
        // DateTime.MinValue marks a missing date of birth; the picker then holds today while
        // HideDate blanks it.
        SelectedDate = profile.DOB == DateTime.MinValue ? DateTime.Today : profile.DOB;
        // Must come after SelectedDate is set, because changing SelectedDate runs
        // OnSelectedDateChanged, which would clear HideDate again.
        HideDate = profile.DOB == DateTime.MinValue;
        UseOdometerInput = _preferenceService.UseOdometerInput;
        HasLoaded = true;
    }

    /// <summary>
    /// A picked date is shown from then on.
    /// </summary>
    partial void OnSelectedDateChanged(DateTime value) => HideDate = false;

    /// <summary>
    /// The odometer picker setting is kept on the device, not sent with the profile.
    /// </summary>
    partial void OnUseOdometerInputChanged(bool value) => _preferenceService.UseOdometerInput = value;

    /// <summary>
    /// The licence is checked and sent only when changed, as the stored profile may not hold one.
    /// </summary>
    private bool IsLicenceChanged => (Licence ?? string.Empty) != (_profile?.LicenceNumber ?? string.Empty);

    /// <summary>
    /// Checks run in order and the first failure wins, so ValidationMessage names one problem at a
    /// time; a valid email with a mismatched re-entry gives the match message even if the phone is
    /// also wrong. An empty message means valid.
    /// </summary>
    private bool IsValid()
    {
        var message = string.Empty;
        if (string.IsNullOrWhiteSpace(FirstName))
            message = ProfileResources.FirstNameValidation;
        else if (string.IsNullOrWhiteSpace(LastName))
            message = ProfileResources.LastNameValidation;
        else if (!ValidationHelper.IsEmailValid(Email))
            message = ProfileResources.EmailValidation;
        else if (Email != ReEnterEmail)
            message = ProfileResources.EmailMatchValidation;
        else if (!ValidationHelper.IsMobileValid(Phone))
            message = ProfileResources.MobileValidation;
        else if (IsLicenceChanged && !ValidationHelper.IsLicenceValid(Licence))
            message = ProfileResources.LicenceValidation;

        ValidationMessage = message;
        return string.IsNullOrEmpty(message);
    }

    [RelayCommand]
    private async Task UpdateProfile()
    {
        // Validation is repeated so the command itself refuses invalid input, not only the button;
        // with no loaded profile there is no Id or baseline to use.
        if (_profile == null || !IsValid())
            return;

        var updateLicence = IsLicenceChanged;
        // A hidden date is never sent; otherwise only the date parts are compared, so a stored
        // value with a time of day still matches the same picked day.
        var updateDob = !HideDate && SelectedDate.Date != _profile.DOB.Date;
        // Unchanged licence and date of birth keep their stored values while the flags tell the
        // service whether to send them; the other text fields are trimmed.
        var profile = new ProfileDTO
        {
            Id = _profile.Id,
            ItemGuid = _profile.ItemGuid,
            FirstName = FirstName.Trim(),
            LastName = LastName.Trim(),
            Email = Email.Trim(),
            Mobile = Phone.Trim(),
            LicenceNumber = updateLicence ? Licence.Trim() : _profile.LicenceNumber,
            DOB = updateDob ? SelectedDate.Date : _profile.DOB,
            PreferredContactMethod = _profile.PreferredContactMethod,
            LogbookSubmitted = _profile.LogbookSubmitted
        };

        try
        {
            bool updated;
            // The dialog closes when the using block ends, before any alert is shown.
            using (_dialogService.Show())
            {
                updated = await _profileService.UpdateCurrentUser(profile, updateLicence, updateDob);
            }

            if (updated)
            {
                // The sent copy becomes the new baseline, so a second save with no edits treats
                // licence and date of birth as unchanged.
                _profile = profile;
                await _alertService.ShowAlertAsync(ProfileResources.ProfileUpdatedTitle, ProfileResources.ProfileUpdatedMessage, CommonResources.Ok);
            }
            else
            {
                await ShowExceptionError(ProfileResources.ProfileUpdateErrorMessage);
            }
        }
        catch (NoConnectivityException)
        {
            // Connectivity failures get their own message; any other exception falls through to
            // the generic update error below.
            await ShowConnectivityError();
        }
        catch (Exception)
        {
            await ShowExceptionError(ProfileResources.ProfileUpdateErrorMessage);
        }
    }

    [RelayCommand]
    private async Task ShowActionSheet()
    {
        // The [3] is an index into the option list and selects the fourth entry, delete account.
        var choice = await _actionSheetService.ShowNativeActionSheetAsync(
            ProfileResources.ActionSheetTitle,
            string.Empty,
            [ProfileResources.ActionSheetChangeHours, ProfileResources.ActionSheetChangePassword,
             ProfileResources.ActionSheetEmailProgress, ProfileResources.ActionSheetDeleteAccount],
            [3],
            ProfileResources.ActionSheetCancel);

        // Cancel, or any text that matches no option, leaves route null, so nothing opens.
        string route = null;
        if (choice == ProfileResources.ActionSheetChangeHours)
            route = nameof(ChangeHoursPage);
        else if (choice == ProfileResources.ActionSheetChangePassword)
            route = nameof(ProfileChangePasswordPage);
        else if (choice == ProfileResources.ActionSheetEmailProgress)
            route = nameof(EmailProgressPage);
        else if (choice == ProfileResources.ActionSheetDeleteAccount)
            route = nameof(DeleteAccountPage);

        // Each route is the page class name taken through nameof, so it follows a rename of the
        // class.
        if (route != null)
            await NavigationService.NavigateToAsync(route, true);
    }
}
