using System.Text.Json.Serialization;

namespace Logbook.MAUI.Features.Profile.Models;

/// <summary>
/// Wire keys match RegisterRequest. Licence and DOB are left null when they are not being
/// changed, and null values are not sent.
/// </summary>
public class ProfileUpdateRequest
{
    [JsonPropertyName("itemGuid")]
    public string? ItemGuid { get; set; }

    [JsonPropertyName("firstName")]
    public string? FirstName { get; set; }

    [JsonPropertyName("lastName")]
    public string? LastName { get; set; }

    [JsonPropertyName("email")]
    public string? Email { get; set; }

    [JsonPropertyName("mobile")]
    public string? Mobile { get; set; }

    [JsonPropertyName("licence")]
    public string? Licence { get; set; }

    [JsonPropertyName("dob")]
    public DateTime? DOB { get; set; }
}
