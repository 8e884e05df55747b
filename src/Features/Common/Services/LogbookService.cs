/*
 * Decides whether the signed-in driver's logbook is locked, has reached its minute targets, or
 * should prompt for submission, and submits it. Each public method first reads the driver id from
 * secure storage under "user_id". Progress comes from SQL sums over validated trips, checked
 * against per-driver targets from a manual adjustment record or built-in defaults. A successful
 * submission marks the profile as submitted, creates or updates the driver's lock record, and
 * sends a profile refresh message. The target check also resets the submit reminder preference
 * when the targets are not met.
 */
using System;
using System.Threading.Tasks;
using Logbook.MAUI.Core.Api;
using Logbook.MAUI.Core.Database.Models;
using Logbook.MAUI.Core.Database.Repositories.Common;
using Logbook.MAUI.Core.Essentials;
using Logbook.MAUI.Core.Extensions;
using Logbook.MAUI.Core.Messenger;
using Logbook.MAUI.Core.Messenger.Messages;
using Logbook.MAUI.Core.Synchronisation.Services;
using Logbook.MAUI.Features.Dashboard.Models;

namespace Logbook.MAUI.Features.Common.Services;

public class LogbookService : ILogbookService
{
    private readonly ILogbookApi _logbookApi;
    private readonly ISyncService _syncService;
    private readonly ISecureStorageService _secureStorageService;
    /// <summary>
    /// Used here only for scalar SQL queries over the Trip table, filtered by the driver id.
    /// </summary>
    private readonly IDriverDependentRepository<Core.Database.Models.Trip> _tripRepository;
    private readonly IRepository<ManualAdjustment> _manualAdjustmentRepository;
    private readonly IRepository<Core.Database.Models.Profile> _profileRepository;
    private readonly IRepository<LogbookLock> _logbookLockRepository;
    private readonly IPreferenceService _preferenceService;
    private readonly IMessengerService _messengerService;

    public LogbookService(ILogbookApi logbookApi,
        ISyncService syncService,
        ISecureStorageService secureStorageService,
        IDriverDependentRepository<Core.Database.Models.Trip> tripRepository,
        IRepository<ManualAdjustment> manualAdjustmentRepository,
        IRepository<Core.Database.Models.Profile> profileRepository,
        IRepository<LogbookLock> logbookLockRepository,
        IPreferenceService preferenceService,
        IMessengerService messengerService)
    {
        _logbookApi = logbookApi;
        _syncService = syncService;
        _secureStorageService = secureStorageService;
        _tripRepository = tripRepository;
        _manualAdjustmentRepository = manualAdjustmentRepository;
        _profileRepository = profileRepository;
        _logbookLockRepository = logbookLockRepository;
        _preferenceService = preferenceService;
        _messengerService = messengerService;
    }

    /// <summary>
    /// Returns false when there is no stored user id or no matching profile.
    /// </summary>
    public async Task<bool> IsLogbookLocked()
    {
        var userId = await _secureStorageService.GetAsync("user_id");
	    if(string.IsNullOrEmpty(userId))
            return false;
        var currentUser = await _profileRepository.GetAsync(u => u.ItemGuid == userId);
	    if (currentUser == null)
            return false;
        var lockedSetting = await _logbookLockRepository.GetAsync(l => l.DriverItemGuid == userId);
        // A lock record takes priority over the profile flag, so a record with Locked false gives
        // false even when LogbookSubmitted is true.
        return lockedSetting?.Locked ?? currentUser.LogbookSubmitted;
    }

    /// <summary>
    /// The lock is checked only after the targets are reached, and HasReachedTarget may reset the
    /// reminder preference as a side effect.
    /// </summary>
    public async Task<bool> IsLogbookReadyForSubmission()
    {
        var result = await HasReachedTarget();
        if (result)
            result = !await IsLogbookLocked();
        return result;
    }

    /// <summary>
    /// True only when the total minutes meet the target, the night minutes fall short of theirs,
    /// and the logbook is not locked.
    /// </summary>
    public async Task<bool> IsTargetHoursMetButMissingNight()
    {
        var userId = await _secureStorageService.GetAsync("user_id");
        if(string.IsNullOrEmpty(userId))
            return false;
        var creditedMins = await _tripRepository.ScalarAsync(
            "SELECT ifnull(Sum(TotalCreditedMinutes),0) as Mins FROM Trip WHERE Validated = 1 AND DriverItemGuid = ?", userId);
        var normalMins = await _tripRepository.ScalarAsync(
            "SELECT ifnull(Sum(TotalDayMinutes),0) as Mins FROM Trip WHERE Validated = 1 AND DriverItemGuid = ?", userId);
        var nightMins = await _tripRepository.ScalarAsync(
            "SELECT ifnull(Sum(TotalDarkMinutes),0) as Mins FROM Trip WHERE Validated = 1 AND NightTravel = 1 AND DriverItemGuid = ?", userId);

        // Credited minutes count three times: 100 credited, 5000 day and 400 night give 300 + 5000
        // + 400 = 5700, short of the default 6000.
        var totalMins = creditedMins * 3 + normalMins + nightMins;
        var requiredMins = await GetRequiredMins(userId);
        return totalMins >= requiredMins && nightMins < await GetRequiredDarkMins(userId) && !await IsLogbookLocked();
    }

    public bool IsSubmitReadyPopUpViewReadyToShow()
    {
        // Shows the pop-up when the reminder is unset or reset (0 or below), or when the current
        // epoch time has reached the stored value.
        return (_preferenceService.SubmitLogbookReminder <= 0 || !(DateTime.Now.ToEpochTime() < _preferenceService.SubmitLogbookReminder));
    }

    /// <summary>
    /// Returns null when there is no user id or the next change set has empty output; otherwise it
    /// returns the API response.
    /// </summary>
    public async Task<SubmissionMessage?> SubmitLogbook()
    {
        var userId = await _secureStorageService.GetAsync("user_id");
        var changeSet = await _syncService.GetNextChangeSetAsync();
        if (string.IsNullOrEmpty(userId) || string.IsNullOrEmpty(changeSet?.Output))
            return null;
        var response = await _logbookApi.SubmitLogbook(new SubmitLogbookRequest() { ItemGuid = userId, Changeset = changeSet.Output });
        // A null response or one without Success is returned unchanged, and no local state is
        // touched.
        if (!(response?.Success ?? false))
            return response;
        // If the profile is missing, the successful response is still returned, but no flag or
        // lock is written and no refresh message is sent.
        var currentUser = await _profileRepository.GetAsync(p => p.ItemGuid == userId);
        if (currentUser != null)
        {
            currentUser.LogbookSubmitted = true;
            await _profileRepository.UpdateAsync(currentUser);
            // Creates or updates the driver's lock record, so IsLogbookLocked reports true from
            // the lock record afterwards.
            var lockedSetting = await _logbookLockRepository.GetAsync(l => l.DriverItemGuid == userId);
            if(lockedSetting != null)
            {
                lockedSetting.Locked = true;
                await _logbookLockRepository.UpdateAsync(lockedSetting);
            }
            else
                await _logbookLockRepository.AddAsync(new LogbookLock() { DriverItemGuid = userId , Locked = true});
            _messengerService.Send(new ProfilePageRefreshMessage());
        }
        return response;
    }

    /// <summary>
    /// Uses the same sums as IsTargetHoursMetButMissingNight, but here both the total and the night
    /// targets must be met.
    /// </summary>
    private async Task<bool> HasReachedTarget()
    {
        var userId = await _secureStorageService.GetAsync("user_id");

        var creditedMins = await _tripRepository.ScalarAsync(
            "SELECT ifnull(Sum(TotalCreditedMinutes),0) as Mins FROM Trip WHERE Validated = 1 AND DriverItemGuid = ?", userId);
        var normalMins = await _tripRepository.ScalarAsync(
            "SELECT ifnull(Sum(TotalDayMinutes),0) as Mins FROM Trip WHERE Validated = 1 AND DriverItemGuid = ?", userId);
        var nightMins = await _tripRepository.ScalarAsync(
            "SELECT ifnull(Sum(TotalDarkMinutes),0) as Mins FROM Trip WHERE Validated = 1 AND NightTravel = 1 AND DriverItemGuid = ?", userId);
        
        var totalMins = creditedMins * 3 + normalMins + nightMins;
        var requiredMins = await GetRequiredMins(userId);
        var requiredNightMins = await GetRequiredDarkMins(userId);

        var reached = totalMins >= requiredMins && nightMins >= requiredNightMins;
        // Setting the reminder to -1 when targets are missed makes
        // IsSubmitReadyPopUpViewReadyToShow return true on its next call.
        if (_preferenceService.SubmitLogbookReminder >= 0 && !reached)
            _preferenceService.SubmitLogbookReminder = -1;
        return reached;
    }

    private async Task<int> GetRequiredMins(string currentUserId)
    {
        var profileManualAdjustment = await _manualAdjustmentRepository.GetAsync(mj => mj.DriverItemGuid == currentUserId);
        // Falls back to 6000 minutes when the driver has no manual adjustment record.
        return profileManualAdjustment?.RequiredTotalMinutes ?? 6000;
    }

    private async Task<int> GetRequiredDarkMins(string currentUserId)
    {
        var profileManualAdjustment = await _manualAdjustmentRepository.GetAsync(mj => mj.DriverItemGuid == currentUserId);
        // Falls back to 600 dark minutes when the driver has no manual adjustment record.
        return profileManualAdjustment?.RequiredDarkMinutes ?? 600;
    }
}
