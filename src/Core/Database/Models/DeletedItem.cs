/*
 * Records a deleted item by its guid and type, with fields noting whether and when it synced.
 */
using SQLite;

namespace Logbook.MAUI.Core.Database.Models;

public class DeletedItem : ISyncable
{
    [PrimaryKey, AutoIncrement] public int Id { get; set; }
    public string ItemGuid { get; set; }
    public string ItemType { get; set; }

    #region Sync Fields
    public bool HasSyncOccured { get; set; }
    public DateTime SyncDate { get; set; }
    #endregion
}
