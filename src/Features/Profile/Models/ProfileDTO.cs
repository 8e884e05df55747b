/*
 * Plain data holder for a user's profile. Name and contact fields are nullable strings, but DOB
 * and SyncDate are non-nullable DateTime values, so when they are never set they read as
 * DateTime.MinValue.
 */
namespace Logbook.MAUI.Features.Profile.Models;

public class ProfileDTO
{
    public int Id { get; set; }
    public string? FirstName { get; set; }
    public string? LastName { get; set; }
    public string? Mobile { get; set; }
    public string? LicenceNumber { get; set; }
    public DateTime DOB { get; set; }
    public string? Email { get; set; }
    public string? PreferredContactMethod { get; set; }
    public bool LogbookSubmitted { get; set; }
    public string? ItemGuid { get; set; }
    public bool HasSyncOccured { get; set; } 
    public DateTime SyncDate { get; set; }
}
