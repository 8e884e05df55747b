namespace Logbook.MAUI.Core.Database.Repositories.Common;

/// <summary>
/// Storage for rows that belong to one driver through DriverItemGuid.
/// </summary>
public interface IDriverDependentRepository<T> : IRepository<T> where T : class, new()
{
    /// <summary>
    /// Removes every row of the driver with this ItemGuid, without recording deletions to sync.
    /// </summary>
    Task DeleteDriverRecordsAsync(string driverItemGuid);
}
