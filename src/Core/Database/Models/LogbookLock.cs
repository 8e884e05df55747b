/*
 * Holds a lock flag for the driver named by DriverItemGuid.
 */
using SQLite;

namespace Logbook.MAUI.Core.Database.Models;

public class LogbookLock : IPersistable
{
    [PrimaryKey, AutoIncrement] public int Id { get; set; }
    public bool Locked { get; set; }
    public string DriverItemGuid { get; set; }
}
