namespace Logbook.MAUI.Features.Trip.Models;

/// <summary>
/// Row of an odometer query over trips; MaxOdometer is null when no trip matched.
/// </summary>
public class TripOdometerSummary
{
    public int? MaxOdometer { get; set; }
}
