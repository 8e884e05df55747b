namespace Logbook.MAUI.Features.Trip.Models;

/// <summary>
/// Outcome of a trip check; the message says what failed and is empty when valid.
/// </summary>
public class ValidationResult
{
    public bool IsValid { get; set; }

    public string ValidationMessage { get; set; } = string.Empty;
}
