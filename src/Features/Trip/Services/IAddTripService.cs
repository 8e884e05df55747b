/*
 * Declares the add or edit trip contract. It covers supervisor and vehicle lists and selection,
 * and odometer lookup by vehicle guid. It also covers trip get, upsert, delete and email resend,
 * validation records, and a change check between two trips.
 */
using Logbook.MAUI.Features.Supervisor.Models;
using Logbook.MAUI.Features.Trip.Models;
using Logbook.MAUI.Features.Vehicle.Models;

namespace Logbook.MAUI.Features.Trip.Services;

public interface IAddTripService
{
    Task<List<SupervisorDTO>> GetAllSupervisors();
    Task<List<VehicleDTO>> GetAllVehicles();
    /// <summary>
    /// The guid parameters here and in SelectVehicle default to null, so both methods can be called
    /// with no argument.
    /// </summary>
    Task<SupervisorDTO> SelectSupervisor(string supervisorGuid = null);
    Task<VehicleDTO> SelectVehicle(string vehicleGuid = null);
    Task<int> FindLatestOdometerFromVehicle(string vehicleItemGuid);
    Task<TripDTO> GetTripAsync(string tripGuid);
    Task UpsertTripAsync(TripDTO tripItem);
    Task DeleteTripAsync(string tripGuid);
    Task<bool> ResendEmailAsync(string tripGuid);
    Task<TripValidationDTO> GetTripValidationAsync(string tripGuid);
    Task AddTripValidationAsync(TripValidationDTO tripValidationItem);
    /// <summary>
    /// selectedDarkMinutes defaults to 0 when the caller omits it.
    /// </summary>
    Task AddOrUpdateTripAsync(TripDTO trip, int selectedDarkMinutes = 0);
    bool HasTripChanged(TripDTO existingTrip, TripDTO updatableTrip);
}
