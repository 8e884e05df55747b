/*
 * Holds the user's personal and licence details, a logbook-submitted flag, an item guid and sync
 * status, keyed by an auto-incremented id.
 */
using SQLite;

namespace Logbook.MAUI.Core.Database.Models;

public class Profile : IPersistable
{
    [PrimaryKey, AutoIncrement] public int Id { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string Mobile { get; set; }
    public string LicenceNumber { get; set; }
    /// <summary>
    /// A DateTime, so any time component is stored with the date.
    /// </summary>
    public DateTime DOB { get; set; }
    public string Email { get; set; }
    public string PreferredContactMethod { get; set; }
    public bool LogbookSubmitted { get; set; }
    public string ItemGuid { get; set; }
    
    #region Sync Fields
    public bool HasSyncOccured { get; set; }
    public DateTime SyncDate { get; set; }
    #endregion
}
