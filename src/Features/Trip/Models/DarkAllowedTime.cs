namespace Logbook.MAUI.Features.Trip.Models;

/// <summary>
/// Hours and minutes of dark driving picked in the night-time picker.
/// </summary>
public class DarkAllowedTime
{
    public int Hours { get; set; }

    public int Minutes { get; set; }
}
