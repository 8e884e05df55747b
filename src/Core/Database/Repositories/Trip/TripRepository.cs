/*
 * Saves trips as an upsert keyed on ItemGuid, building on a driver-dependent base repository. A
 * trip whose guid already exists overwrites that row; otherwise a new row is inserted. Any
 * exception is passed to TrackException and the caller gets null instead.
 */
using System.Linq.Expressions;
using Logbook.MAUI.Core.Database.Models;
using Logbook.MAUI.Core.Database.Repositories.Common;
using Logbook.MAUI.Core.Logging;

namespace Logbook.MAUI.Core.Database.Repositories.Trip
{
    public class TripRepository : DriverDependentRepository<Models.Trip>, ITripRepository
    {
        private ILogbookDatabase _database;

        public TripRepository(ILogbookDatabase database, ILoggingService loggingService)
            : base(database, loggingService)
        {
            _database = database;
        }

        public override async Task<Models.Trip> AddAsync(Models.Trip tripItem)
        {
            try
            {
                var dbConnection = await _database.GetDbConnectionAsync();
                // Stamped in device local time; an update keeps the first creation time below.
                tripItem.CreatedDate = DateTime.Now;

                // FindAsync returns the first match or null, so a null here means the guid is new.
                var existingItem = await dbConnection.FindAsync<Models.Trip>(t => t.ItemGuid == tripItem.ItemGuid);
                if (existingItem == null)
                {
                    await dbConnection.InsertAsync(tripItem);
                }
                else
                {
                    // UpdateAsync matches on the primary key, so the stored Id must replace
                    // whatever Id the caller's object carries.
                    tripItem.Id = existingItem.Id;
                    tripItem.CreatedDate = existingItem.CreatedDate;
                    await dbConnection.UpdateAsync(tripItem);
                }

                return tripItem;
            }
            catch (Exception ex)
            {
                TrackException(nameof(AddAsync), ex);
                return null;
            }
        }
    }
}
