using Logbook.MAUI.Core.Database.Models;

namespace Logbook.MAUI.Core.Synchronisation.Models;

/// <summary>
/// The driver's full record on the server, which replaces the local copy.
/// </summary>
public class ResyncResponse
{
    public Profile Profile { get; set; }
    public bool LogSubmitted { get; set; }
    public List<Trip> Trips { get; set; }
    public List<Supervisor> Supervisors { get; set; }
    public List<Vehicle> Vehicles { get; set; }

    /// <summary>
    /// ItemGuids of the trips still waiting for validation.
    /// </summary>
    public List<string> Validation { get; set; }

    public ManualAdjustment ManualAdjustment { get; set; }
}
