namespace Logbook.MAUI.Features.Trip.Models;

/// <summary>
/// A trip waiting for its supervisor's approval; sent with the next sync.
/// </summary>
public class TripValidationDTO
{
    public string ItemGuid { get; set; }

    public string TripItemGuid { get; set; }

    public string DriverItemGuid { get; set; }

    public DateTime SyncDate { get; set; }
}
