/*
 * Records a hand-entered adjustment of required total and dark minutes for one driver, with its
 * reason, comments and sync status.
 */
using SQLite;

namespace Logbook.MAUI.Core.Database.Models;

public class ManualAdjustment : ISyncable
{
    [PrimaryKey, AutoIncrement] public int Id { get; set; }
    public string ItemGuid { get; set; }
    public string DriverItemGuid { get; set; }
    /// <summary>
    /// Counts are whole minutes.
    /// </summary>
    public int RequiredTotalMinutes { get; set; }
    public int RequiredDarkMinutes { get; set; }
    public string Comments { get; set; }
    public string Reason { get; set; }

    #region Sync Fields
    public bool HasSyncOccured { get; set; }
    public DateTime SyncDate { get; set; }
    #endregion
}
