/*
 * Declares vehicle list operations: loading, deleting, a bool delete check and favourite updates,
 * all as tasks.
 */
using Logbook.MAUI.Features.Vehicle.Models;

namespace Logbook.MAUI.Features.Vehicle.Services;

public interface IVehicleService
{
    Task<List<VehicleDTO>> GetVehiclesAsync();
    Task DeleteVehicleAsync(VehicleDTO vehicle);
    Task<bool> IsVehicleSafeToDelete(VehicleDTO vehicle);
    Task FavouriteVehicleAsync(VehicleDTO vehicle);
}
