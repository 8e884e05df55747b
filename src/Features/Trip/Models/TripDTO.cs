namespace Logbook.MAUI.Features.Trip.Models;

/// <summary>
/// A driving trip as the pages and services see it; mapped to and from the Trip table.
/// </summary>
public class TripDTO : ICloneable
{
    public int Id { get; set; }

    /// <summary>
    /// Key used to match trips across pages, messages and the server.
    /// </summary>
    public string ItemGuid { get; set; }

    public string DriverItemGuid { get; set; }

    public string SupervisorItemGuid { get; set; }

    public string VehicleItemGuid { get; set; }

    public string StartLocation { get; set; }

    public string FinishLocation { get; set; }

    public int StartOdometer { get; set; }

    public int EndOdometer { get; set; }

    /// <summary>
    /// Local time; null until the trip has a start.
    /// </summary>
    public DateTime? StartTripTime { get; set; }

    public DateTime? EndTripTime { get; set; }

    public DateTime TravelDate { get; set; }

    public int TotalDayMinutes { get; set; }

    public int TotalDarkMinutes { get; set; }

    /// <summary>
    /// Minutes credited for driving with a driver trainer.
    /// </summary>
    public int TotalCreditedMinutes { get; set; }

    public bool NightTravel { get; set; }

    /// <summary>
    /// True when the trip was timed live rather than entered by hand.
    /// </summary>
    public bool RealTimeTrip { get; set; }

    public bool Completed { get; set; }

    public bool Validated { get; set; }

    public bool Rejected { get; set; }

    /// <summary>
    /// The supervisor's reason when the trip was rejected.
    /// </summary>
    public string SupervisorComment { get; set; }

    public bool ResendEmail { get; set; }

    public bool HasSyncOccured { get; set; }

    public DateTime SyncDate { get; set; }

    /// <summary>
    /// A shallow copy; every field is a value or a string, so edits to the copy never reach the
    /// original.
    /// </summary>
    public object Clone() => MemberwiseClone();
}
