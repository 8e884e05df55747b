/*
 * Adds to the generic repository a bulk delete of one driver's rows, run as raw SQL on the table
 * named after T.
 */
using Logbook.MAUI.Core.Logging;

namespace Logbook.MAUI.Core.Database.Repositories.Common;

/// <summary>
/// A repository for a table with a DriverItemGuid column.
/// </summary>
public class DriverDependentRepository<T> : Repository<T>, IDriverDependentRepository<T> where T : class, new()
{
    public DriverDependentRepository(ILogbookDatabase logbookDatabase, ILoggingService loggingService)
        : base(logbookDatabase, loggingService)
    {
    }

    public async Task DeleteDriverRecordsAsync(string driverItemGuid)
    {
        var connection = await _logbookDatabase.GetDbConnectionAsync();
        // The class name is the table name, as in LogbookDatabase. The GUID is a bound parameter,
        // so a null GUID matches no rows.
        await connection.ExecuteAsync($"DELETE FROM {typeof(T).Name} WHERE DriverItemGuid = ?", driverItemGuid);
    }
}
