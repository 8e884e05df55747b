using SQLite;

namespace Logbook.MAUI.Core.Database.Models;

/// <summary>
/// A trip waiting for its supervisor's validation, removed once the trip is validated or rejected.
/// </summary>
public class TripValidation : ISyncable
{
    [PrimaryKey, AutoIncrement] public int Id { get; set; }
    public string ItemGuid { get; set; }
    public string TripItemGuid { get; set; }
    public string DriverItemGuid { get; set; }

    #region Sync Fields
    public bool HasSyncOccured { get; set; }
    public DateTime SyncDate { get; set; }
    #endregion
}
