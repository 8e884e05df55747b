/*
 * Declares trip checks that return a ValidationResult or a bool.
 */
using Logbook.MAUI.Features.Supervisor.Models;
using Logbook.MAUI.Features.Trip.Models;
using Logbook.MAUI.Features.Vehicle.Models;

namespace Logbook.MAUI.Features.Trip.Services;

public interface ITripValidationService
{
    /// <summary>
    /// Dates and times of day arrive as separate DateTime and TimeSpan arguments. The chosen
    /// supervisor, the vehicle and the night-time flag come with them.
    /// </summary>
    Task<ValidationResult> IsTripValid(TripDTO tripItem, DateTime startDate, DateTime endDate, TimeSpan startTime, TimeSpan endTime, SupervisorDTO selectedSupervisor, VehicleDTO selectedVehicle, bool nightTimeEnabled);
    Task<bool> IsStartOdometerValid(int startOdometer, string selectedVehicleId);
}
