namespace Logbook.MAUI.Features.Trip.Models;

/// <summary>
/// Asks the server to send the supervisor's validation email for a trip again. Trip is the trip
/// serialised as JSON.
/// </summary>
public class ResendEmailRequest
{
    public string Id { get; set; }
    public string DriverId { get; set; }
    public string Trip { get; set; }
}
