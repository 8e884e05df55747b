/*
 * Loads the signed-in driver's profile from the local database, using the "user_id" kept in secure
 * storage as its key, and maps it for display. Account calls (profile update, password change,
 * progress email, deletion) go to the API. Only a profile update then writes its fields back
 * locally and refreshes the name and email in preferences. UpdateLogbookSettings and UnlockLogbook
 * work together: the first checks the lock and the hours target, and the second clears both the
 * lock row and the profile's submitted flag. Both then send refresh messages so open pages reload.
 */
using AutoMapper;
using Logbook.MAUI.Core.Api;
using Logbook.MAUI.Core.Database.Models;
using Logbook.MAUI.Core.Database.Repositories.Common;
using Logbook.MAUI.Core.Essentials;
using Logbook.MAUI.Core.Messenger;
using Logbook.MAUI.Core.Messenger.Messages;
using Logbook.MAUI.Features.Common.Services;
using Logbook.MAUI.Features.Dashboard.Services;
using Logbook.MAUI.Features.Profile.Models;

namespace Logbook.MAUI.Features.Profile.Services;

/// <summary>
/// The signed-in driver's profile, required hours and account calls. Account changes go to the
/// server first; the local copy follows only when the server accepts them.
/// </summary>
public class ProfileService : IProfileService
{
    private readonly ILogbookApi _logbookApi;
    private readonly ISecureStorageService _secureStorageService;
    private readonly IPreferenceService _preferenceService;
    private readonly IMessengerService _messengerService;
    private readonly ILogbookService _logbookService;
    private readonly IDashboardService _dashboardService;
    private readonly IRepository<Core.Database.Models.Profile> _profileRepository;
    private readonly IRepository<ManualAdjustment> _manualAdjustmentRepository;
    private readonly IRepository<LogbookLock> _logbookLockRepository;
    private readonly IMapper _mapper;

    public ProfileService(ILogbookApi logbookApi,
        ISecureStorageService secureStorageService,
        IPreferenceService preferenceService,
        IMessengerService messengerService,
        ILogbookService logbookService,
        IDashboardService dashboardService,
        IRepository<Core.Database.Models.Profile> profileRepository,
        IRepository<ManualAdjustment> manualAdjustmentRepository,
        IRepository<LogbookLock> logbookLockRepository,
        IMapper mapper)
    {
        _logbookApi = logbookApi;
        _secureStorageService = secureStorageService;
        _preferenceService = preferenceService;
        _messengerService = messengerService;
        _logbookService = logbookService;
        _dashboardService = dashboardService;
        _profileRepository = profileRepository;
        _manualAdjustmentRepository = manualAdjustmentRepository;
        _logbookLockRepository = logbookLockRepository;
        _mapper = mapper;
    }

    /// <summary>
    /// The mobile of the profile last read, grouped as 0412 345 678.
    /// </summary>
    public string PhoneFormatted { get; private set; }

    public async Task<ProfileDTO> GetCurrentUser()
    {
        // Null comes back both when no user id is stored and when no local row matches it.
        var profile = await GetProfileAsync();
        if (profile == null)
            return null;

        // Only spaces are stripped, so any other character still counts toward the length of ten.
        var digits = profile.Mobile?.Replace(" ", string.Empty);
        // "0412345678" and "0412 345 678" both give "0412 345 678", "+61412345678" (twelve
        // characters) is kept as stored, and a null mobile leaves PhoneFormatted null.
        PhoneFormatted = digits?.Length == 10 ? $"{digits[..4]} {digits[4..7]} {digits[7..]}" : profile.Mobile;
        // PhoneFormatted is set before this returns, so callers should read it only after awaiting
        // this method.
        return _mapper.Map<ProfileDTO>(profile);
    }

    /// <summary>
    /// Licence and date of birth go to the server only when asked for; the other details always do.
    /// </summary>
    public async Task<bool> UpdateCurrentUser(ProfileDTO profileToUpdate, bool updateLicence, bool updateDOB)
    {
        // When licence or date of birth is not requested, null is sent for that field.
        var response = await _logbookApi.UpdateProfileAsync(new ProfileUpdateRequest
        {
            ItemGuid = profileToUpdate.ItemGuid,
            FirstName = profileToUpdate.FirstName,
            LastName = profileToUpdate.LastName,
            Email = profileToUpdate.Email,
            Mobile = profileToUpdate.Mobile,
            Licence = updateLicence ? profileToUpdate.LicenceNumber : null,
            DOB = updateDOB ? profileToUpdate.DOB : null
        });
        // A null response and a false or null Success both stop here, leaving the local row,
        // preferences and header unchanged.
        if (response?.Success != true)
            return false;

        // The row is found by the DTO's ItemGuid, not by the stored user id.
        var profile = await _profileRepository.GetAsync(p => p.ItemGuid == profileToUpdate.ItemGuid);
        // With no local row, preferences and the header are still updated below.
        if (profile != null)
        {
            profile.FirstName = profileToUpdate.FirstName;
            profile.LastName = profileToUpdate.LastName;
            profile.Email = profileToUpdate.Email;
            profile.Mobile = profileToUpdate.Mobile;
            if (updateLicence)
                profile.LicenceNumber = profileToUpdate.LicenceNumber;
            if (updateDOB)
                profile.DOB = profileToUpdate.DOB;
            await _profileRepository.UpdateAsync(profile);
        }

        // Built from the DTO, so a null first name gives " Smith" with a leading space.
        _preferenceService.UserName = $"{profileToUpdate.FirstName} {profileToUpdate.LastName}";
        _preferenceService.EmailAddress = profileToUpdate.Email;
        // Sent after both preferences are written, so the header refresh sees the new name and
        // email.
        _messengerService.Send(new FlyoutHeaderRefreshMessage());
        return true;
    }

    public async Task<ManualAdjustment> GetManualAdjustment()
    {
        var userId = await _secureStorageService.GetAsync("user_id");
        // The adjustment is scoped to the signed-in driver by matching on the stored user id.
        return await _manualAdjustmentRepository.GetAsync(ma => ma.DriverItemGuid == userId);
    }

    public async Task UpsertManualAdjustment(ManualAdjustment adjustment)
        => await _manualAdjustmentRepository.UpsertAsync(adjustment);

    public async Task<bool> EmailProgress(string password)
    {
        var userId = await _secureStorageService.GetAsync("user_id");
        return await _logbookApi.EmailProgress(new EmailProgressRequest { UserId = userId, Password = password });
    }

    /// <summary>
    /// Run after the required hours change: a submitted logbook whose new target is not yet
    /// reached opens again, so the missing hours can be logged.
    /// </summary>
    public async Task UpdateLogbookSettings()
    {
        // Only a locked logbook can need reopening.
        if (!await _logbookService.IsLogbookLocked())
            return;

        var summary = await _dashboardService.GetHoursSummary();
        // Without a summary the lock is left as it is.
        if (summary == null)
            return;

        // A logbook whose target is already met stays locked.
        if (!summary.IsTargetReached)
            await UnlockLogbook();
    }

    public async Task<bool> UpdatePassword(string oldPassword, string newPassword)
    {
        // With no local profile, false is returned and the server is never called.
        var profile = await GetProfileAsync();
        if (profile == null)
            return false;

        return await _logbookApi.UpdatePassword(new ChangePasswordRequest
        {
            UserId = profile.ItemGuid,
            Email = profile.Email,
            OldPassword = oldPassword,
            NewPassword = newPassword
        });
    }

    /// <summary>
    /// True once the server has deleted the account; the caller signs out.
    /// </summary>
    public async Task<bool> DeleteAccount(string Reason, string Password)
    {
        var profile = await GetProfileAsync();
        if (profile == null)
            return false;

        var response = await _logbookApi.DeleteAccount(new DeleteAccountRequest
        {
            UserId = profile.ItemGuid,
            Email = profile.Email,
            Reason = Reason,
            Password = Password
        });
        // A null response counts as not deleted.
        return response?.Success ?? false;
    }

    /// <summary>
    /// Clears the local lock; the lock row outranks the profile's submitted flag, so it stays open
    /// after a resync.
    /// </summary>
    public async Task UnlockLogbook()
    {
        var userId = await _secureStorageService.GetAsync("user_id");

        // A missing row is created, so an explicit unlocked record exists afterwards.
        var lockedSetting = await _logbookLockRepository.GetAsync(l => l.DriverItemGuid == userId)
                            ?? new LogbookLock { DriverItemGuid = userId };
        lockedSetting.Locked = false;
        await _logbookLockRepository.UpsertAsync(lockedSetting);

        var profile = await GetProfileAsync();
        if (profile != null)
        {
            // Cleared as well, so the profile and the lock row agree.
            profile.LogbookSubmitted = false;
            await _profileRepository.UpdateAsync(profile);
        }

        // Both the profile and dashboard pages are told to reload, since each shows the lock
        // state.
        _messengerService.Send(new ProfilePageRefreshMessage());
        _messengerService.Send(new DashboardRefreshMessage());
    }

    private async Task<Core.Database.Models.Profile> GetProfileAsync()
    {
        var userId = await _secureStorageService.GetAsync("user_id");
        // A null or empty id skips the database query entirely.
        return string.IsNullOrEmpty(userId)
            ? null
            : await _profileRepository.GetAsync(p => p.ItemGuid == userId);
    }
}
