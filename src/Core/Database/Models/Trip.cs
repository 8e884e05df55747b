using SQLite;

namespace Logbook.MAUI.Core.Database.Models;

/// <summary>
/// One driving session. Minutes are whole minutes, split into day, dark and driver-trainer
/// credited time.
/// </summary>
public class Trip : ISyncable
{
    [PrimaryKey, AutoIncrement] public int Id { get; set; }
    public string ItemGuid { get; set; }
    public string DriverItemGuid { get; set; }
    public string SupervisorItemGuid { get; set; }
    public string VehicleItemGuid { get; set; }
    public string StartLocation { get; set; }
    public string FinishLocation { get; set; }
    public int StartOdometer { get; set; }
    public int EndOdometer { get; set; }
    public DateTime? StartTripTime { get; set; }
    public DateTime? EndTripTime { get; set; }
    public DateTime TravelDate { get; set; }
    public DateTime CreatedDate { get; set; }
    public int TotalDayMinutes { get; set; }
    public int TotalDarkMinutes { get; set; }
    public int TotalCreditedMinutes { get; set; }
    public bool NightTravel { get; set; }
    /// <summary>
    /// Recorded live with the trip timer rather than entered afterwards.
    /// </summary>
    public bool RealTimeTrip { get; set; }
    public bool Completed { get; set; }
    public bool Validated { get; set; }
    public bool Rejected { get; set; }
    public string SupervisorComment { get; set; }
    /// <summary>
    /// Asks the server to email the supervisor for validation on the next sync.
    /// </summary>
    public bool ResendEmail { get; set; }

    #region Sync Fields
    public bool HasSyncOccured { get; set; }
    public DateTime SyncDate { get; set; }
    #endregion
}
