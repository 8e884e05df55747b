/*
 * Declares the profile contract: current user reads and updates, manual adjustments, progress
 * email, password change, account deletion and logbook unlock, all as tasks except PhoneFormatted.
 */
using Logbook.MAUI.Core.Database.Models;
using Logbook.MAUI.Features.Profile.Models;

namespace Logbook.MAUI.Features.Profile.Services;

public interface IProfileService
{
    public string PhoneFormatted { get; }
    Task<ProfileDTO> GetCurrentUser();
    Task<bool> UpdateCurrentUser(ProfileDTO profileToUpdate, bool updateLicence, bool updateDOB);
    Task<ManualAdjustment> GetManualAdjustment();
    Task UpsertManualAdjustment(ManualAdjustment adjustment);
    Task<bool> EmailProgress(string password);
    Task UpdateLogbookSettings();
    Task<bool> UpdatePassword(string oldPassword, string newPassword);
    /// <summary>
    /// The parameter names are capitalized here, and named-argument calls made through the
    /// interface must use Reason and Password whatever an implementation calls them.
    /// </summary>
    Task<bool> DeleteAccount(string Reason, string Password);
    Task UnlockLogbook();
}
