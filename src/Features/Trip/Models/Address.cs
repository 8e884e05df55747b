namespace Logbook.MAUI.Features.Trip.Models;

/// <summary>
/// A place found for a position; trips use its city as the location.
/// </summary>
public class Address
{
    public string City { get; set; }
}
