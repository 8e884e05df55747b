using SQLite;

namespace Logbook.MAUI.Core.Database.Models;

public class Vehicle : ISyncable
{
    [PrimaryKey, AutoIncrement] public int Id { get; set; }
    public string Name { get; set; }
    public string NumberPlate { get; set; }
    public string ItemGuid { get; set; }
    public string DriverItemGuid { get; set; }
    /// <summary>
    /// At most one favourite per driver; it is picked first for a new trip.
    /// </summary>
    public bool IsFavourite { get; set; }

    #region Sync Fields
    public bool HasSyncOccured { get; set; }
    public DateTime SyncDate { get; set; }
    #endregion
}
