/*
 * Reads and changes the signed-in driver's vehicles in the local database and announces changes
 * through the messenger. The driver id is read from secure storage under "user_id" and scopes both
 * the vehicle list and the favourite lookup. Favourite changes mark each touched row as unsynced
 * with a fresh SyncDate, then send a SyncMessage so the edits get pushed.
 */
using AutoMapper;
using Logbook.MAUI.Core.Database.Models;
using Logbook.MAUI.Core.Database.Repositories.Common;
using Logbook.MAUI.Core.Essentials;
using Logbook.MAUI.Core.Messenger;
using Logbook.MAUI.Core.Messenger.Messages;
using Logbook.MAUI.Features.Vehicle.Models;

namespace Logbook.MAUI.Features.Vehicle.Services
{
    public class VehicleService : IVehicleService
    {
        private IDriverDependentRepository<Core.Database.Models.Vehicle> _vehicleRepository;
        private IDriverDependentRepository<Core.Database.Models.Trip> _tripRepository;
        private readonly IMapper _mapper;
        private readonly ISecureStorageService _secureStorageService;
        private readonly IMessengerService _messenger;

        public VehicleService(IDriverDependentRepository<Core.Database.Models.Vehicle> vehicleRepository,
            IDriverDependentRepository<Core.Database.Models.Trip> tripRepository,
            IMapper mapper,
            ISecureStorageService secureStorageService,
            IMessengerService messenger)
        {
            _vehicleRepository = vehicleRepository;
            _tripRepository = tripRepository;
            _mapper = mapper;
            _secureStorageService = secureStorageService;
            _messenger = messenger;
        }

        public async Task<List<VehicleDTO>> GetVehiclesAsync()
        {
            var userid = await _secureStorageService.GetAsync("user_id");

			// The left join keeps vehicles that have no trips. Count counts joined rows, so a
			// vehicle with 3 trips scores 3 while one with 1 trip and one with none both score 1.
			// Ties are then ordered by the latest TravelDate.
			string sql = "SELECT V.* FROM Vehicle V LEFT JOIN  Trip T ON V.ItemGuid = T.VehicleItemGuid WHERE V.DriverItemGuid = ? GROUP BY V.ItemGuid ORDER BY Count(V.ItemGuid) DESC, Max(T.TravelDate) DESC";

			// The driver id binds to the single ? placeholder.
			var vehicles = await _vehicleRepository.FindAsync(sql, userid);

            return _mapper.Map<List<VehicleDTO>>(vehicles);
        }

        public async Task DeleteVehicleAsync(VehicleDTO vehicle)
        {
            var localVehicle = await _vehicleRepository.GetAsync(v => v.ItemGuid == vehicle.ItemGuid);

            // A missing row is simply skipped, but the Delete message is sent either way so
            // listeners still refresh.
            if (localVehicle != null)
                await _vehicleRepository.DeleteAsync(localVehicle);

            _messenger.Send(new VehicleRefreshMessage(vehicle, VehicleCommandType.Delete));
        }

        public async Task<bool> IsVehicleSafeToDelete(VehicleDTO vehicle)
        {
            // The result is true only when no trip references the vehicle. DeleteVehicleAsync does
            // not call this, so running the check is up to the caller.
            var relatedTrip = await _tripRepository.GetAsync(t => t.VehicleItemGuid == vehicle.ItemGuid);
            return relatedTrip == null;
        }

        public async Task FavouriteVehicleAsync(VehicleDTO vehicle)
        {
            var userid = await _secureStorageService.GetAsync("user_id");

			Core.Database.Models.Vehicle? favouriteVehicle = await _vehicleRepository
                .GetAsync(v => v.IsFavourite == true && v.DriverItemGuid == userid);

            // Any other current favourite is cleared regardless of the incoming IsFavourite value.
            // For example, with A favourited, a call for B with IsFavourite false clears A as
            // well.
            if (favouriteVehicle is not null)
            {
                // When the current favourite is this same vehicle, it is left for the update
                // below.
                if (favouriteVehicle.ItemGuid != vehicle.ItemGuid)
                {
                    favouriteVehicle.IsFavourite = false;
					favouriteVehicle.HasSyncOccured = false;
					favouriteVehicle.SyncDate = DateTime.UtcNow;
					await _vehicleRepository.UpsertAsync(favouriteVehicle);
                }
            }

            var localVehicle = await _vehicleRepository
                .GetAsync(v => v.ItemGuid == vehicle.ItemGuid);

            if (localVehicle != null)
            {
				// The new value comes from the DTO, so the caller sets IsFavourite before calling.
				localVehicle.IsFavourite = vehicle.IsFavourite;
				localVehicle.HasSyncOccured = false;
				localVehicle.SyncDate = DateTime.UtcNow;
				await _vehicleRepository.UpsertAsync(localVehicle);
            }

			// The message is sent even when no row changed.
			_messenger.Send(new SyncMessage());
		}
    }
}
