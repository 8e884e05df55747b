using SQLite;

namespace Logbook.MAUI.Core.Database.Models;

/// <summary>
/// A driver's acceptance of one version of the terms and conditions.
/// </summary>
public class TermsAcceptance : ISyncable
{
    [PrimaryKey, AutoIncrement] public int Id { get; set; }
    public string ItemGuid { get; set; }
    public string DriverItemGuid { get; set; }
    public bool Accepted { get; set; }
    public DateTime AcceptedDate { get; set; }
    public int Version { get; set; }

    #region Sync Fields
    public bool HasSyncOccured { get; set; }
    public DateTime SyncDate { get; set; }
    #endregion
}
