/*
 * Trip data access per driver, plus deleting every record tied to one driver's item GUID.
 */
using Logbook.MAUI.Core.Database.Models;
using Logbook.MAUI.Core.Database.Repositories.Common;

namespace Logbook.MAUI.Core.Database.Repositories.Trip;

public interface ITripRepository : IDriverDependentRepository<Models.Trip>
{
    Task DeleteDriverRecordsAsync(string driverItemGuid);
}
