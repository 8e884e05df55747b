using Logbook.MAUI.Features.Supervisor.Models;
using Logbook.MAUI.Features.Vehicle.Models;

namespace Logbook.MAUI.Features.Trip.Models;

/// <summary>
/// The timed trip in progress, saved so it can be resumed after the app restarts.
/// </summary>
public class TimedTripState
{
    /// <summary>
    /// The trip being timed; its StartTripTime is when timing began.
    /// </summary>
    public TripDTO TripItem { get; set; }

    public SupervisorDTO SelectedSupervisor { get; set; }

    public VehicleDTO SelectedVehicle { get; set; }

    /// <summary>
    /// Page the trip was started from, handed on so the trip pages can return there.
    /// </summary>
    public string LandingPage { get; set; }
}
