/*
 * Collects a comment and whole-hour counts for a manual logbook adjustment, validates them for the
 * submit button, and saves them as a ManualAdjustment through the profile service. Submit loads
 * the stored adjustment. On the extra-hours form it adds the hours, converted to minutes, to the
 * stored values; otherwise it replaces them. If nothing is stored, it creates a new record. After
 * saving, it refreshes logbook settings, navigates to Profile and then to Dashboard, and shows an
 * alert that matches the form mode.
 */
using Logbook.MAUI.Core.Database.Models;
using Logbook.MAUI.Core.Essentials;
using Logbook.MAUI.Core.Navigation;
using Logbook.MAUI.Features.Common.Resources;
using Logbook.MAUI.Features.Common.Views;
using Logbook.MAUI.Features.Profile.Resources;
using Logbook.MAUI.Features.Profile.Services;
using System;
using System.Collections.Generic;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using System.Threading.Tasks;

namespace Logbook.MAUI.Features.Profile.Views;

public partial class ChangeHoursFormViewModel : BaseContentViewModel
{
    #region services

    private readonly INavigationService _navigationService;
    private readonly ISecureStorageService _secureStorageService;
    private readonly IProfileService _profileService;
    private readonly IAlertService _alertService;

    #endregion

    public ChangeHoursFormViewModel(INavigationService navigationService, ISecureStorageService secureStorageService,
        IProfileService profileService, IAlertService alertService)
        : base(navigationService)
    {
        _navigationService = navigationService;
        _secureStorageService = secureStorageService;
        _profileService = profileService;
        _alertService = alertService;
    }

    #region observables

    /// <summary>
    /// Changing Comments, TotalHours or NightHours raises a change for IsButtonEnabled, so a bound
    /// button re-runs validation.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsButtonEnabled))]
    private string _comments;

    [ObservableProperty]
    private bool _isExtraHoursForm;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsButtonEnabled))]
    private int _totalHours;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsButtonEnabled))]
    private int _nightHours;

    [ObservableProperty]
    private string _validationMessage;

    #endregion

    /// <summary>
    /// Evaluated on every read, and each read can also set ValidationMessage as a side effect of
    /// IsValid.
    /// </summary>
    public bool IsButtonEnabled => IsValid();

    /// <summary>
    /// Plain field with no change notification; Submit copies its current value onto the
    /// adjustment.
    /// </summary>
    public string Reason;

    /// <summary>
    /// The checks run in order, so an empty comment reports its message before any hours problem;
    /// on success ValidationMessage keeps whatever it last held.
    /// </summary>
    private bool IsValid()
    {
        if (string.IsNullOrEmpty(Comments)) 
        { 
            ValidationMessage = ProfileResources.EmptyReasonValidationMessage;
            return false; 
        }

        // Night hours may equal total hours but not exceed them; for example, 5 total with 6 night
        // fails.
        if (TotalHours < NightHours)
        {
            ValidationMessage = IsExtraHoursForm ? ProfileResources.ExtraHoursValidationMessage : ProfileResources.ChangeHoursValidationMessage;
            return false;
        }

        return true;
    }

    [RelayCommand]
    public async Task Submit()
    {
        // The stored user id is used only when a new record has to be created.
        var userid = await _secureStorageService.GetAsync("user_id");

        var manualAdjustment = await _profileService.GetManualAdjustment();

        if (manualAdjustment != null)
        {
            manualAdjustment.Comments = Comments;
            // Extra-hours mode accumulates; for example, 300 stored minutes plus TotalHours 2
            // gives 420. The other mode overwrites with the new totals.
            if (IsExtraHoursForm)
            {
                manualAdjustment.RequiredTotalMinutes += TotalHours * 60;
                manualAdjustment.RequiredDarkMinutes += NightHours * 60;
            }
            else
            {
                manualAdjustment.RequiredTotalMinutes = TotalHours * 60;
                manualAdjustment.RequiredDarkMinutes = NightHours * 60;
            }
            manualAdjustment.Reason = Reason;

            // A fresh sync date with HasSyncOccured cleared flags the record as changed locally.
            manualAdjustment.SyncDate = DateTime.UtcNow;
            manualAdjustment.HasSyncOccured = false;

            await this._profileService.UpsertManualAdjustment(manualAdjustment);
        }
        else
        {
            // A new record in extra-hours mode starts from 6000 total and 600 dark minutes; for
            // example, TotalHours 10 yields 6600.
            var newManualAdjustment = new ManualAdjustment
            {
                DriverItemGuid = userid,
                Comments = Comments,
                RequiredTotalMinutes = IsExtraHoursForm ? 6000 + (TotalHours * 60) : (TotalHours * 60),
                RequiredDarkMinutes = IsExtraHoursForm ? 600 + (NightHours * 60) : (NightHours * 60),
                Reason = Reason,
                ItemGuid = Guid.NewGuid().ToString(),
                SyncDate = DateTime.UtcNow,
                HasSyncOccured = false
            };

            await this._profileService.UpsertManualAdjustment(newManualAdjustment);
        }

        // Settings are refreshed only after the upsert has completed, in either branch.
        await this._profileService.UpdateLogbookSettings();
        // Navigates to the profile route first and then to the dashboard with ResetIndex set to
        // true, and only then shows the alert.
        await this._navigationService.NavigateToAsync("///ProfilePage", false, null);

        await this._navigationService.NavigateToAsync("///DashboardPage", false, new Dictionary<string, object>() {
                { "ResetIndex", true }});
        if (IsExtraHoursForm)
        {
            await this._alertService.ShowAlertAsync(ProfileResources.ExtraHoursAddedTitle, ProfileResources.ExtraHoursAddedMessage, CommonResources.Ok);
        }
        else
        {
            await this._alertService.ShowAlertAsync(ProfileResources.HoursChangedTitle, ProfileResources.HoursChangedMessage, CommonResources.Ok);
        }

    }

}
