using AutoMapper;
using Logbook.MAUI.Core.Database.Models;
using Logbook.MAUI.Core.Database.Repositories.Common;
using Logbook.MAUI.Core.Messenger.Messages;
using Logbook.MAUI.Features.Vehicle.Models;

namespace Logbook.MAUI.Features.Vehicle.Services
{
    /// <summary>
    /// Writes a vehicle into the local database, inserting it when no local row has its ItemGuid
    /// and otherwise updating it.
    /// </summary>
    public class AddVehicleService : IAddVehicleService
    {
        private IDriverDependentRepository<Core.Database.Models.Vehicle> _vehicleRepository;
        private readonly IMapper _mapper;

        public AddVehicleService(IDriverDependentRepository<Core.Database.Models.Vehicle> vehicleRepository,
            IMapper mapper)
        {
            _vehicleRepository = vehicleRepository;
            _mapper = mapper;
        }

        public async Task UpsertVehicleToLocalDbAsync(VehicleDTO vehicle)
        {
            var localVehicle = await _vehicleRepository.GetAsync(v => v.ItemGuid == vehicle.ItemGuid);

            // When a vehicle is new, every mapped field is taken from the DTO.
            if (localVehicle == null)
                localVehicle = _mapper.Map<Core.Database.Models.Vehicle>(vehicle);
            else
            {
                // For an existing vehicle only the plate and name are overwritten, so the favourite
                // already stored is kept; the row is marked unsynced so the edit is sent.
                localVehicle.NumberPlate = vehicle.NumberPlate;
                localVehicle.Name = vehicle.Name;
                localVehicle.HasSyncOccured = false;
            }

            await _vehicleRepository.UpsertAsync(localVehicle);
        }
    }
}
