/*
 * Adds a sync flag, a sync date and a GUID to a persisted model's Id.
 */
namespace Logbook.MAUI.Core.Database.Models;

public interface ISyncable : IPersistable
{
    int Id { get; set; }
    bool HasSyncOccured { get; set; }
    DateTime SyncDate { get; set; }
    string ItemGuid { get; set; }
}
