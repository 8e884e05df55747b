/*
 * Request body for registering an account, carrying personal details, credentials and client
 * platform information. Each property maps to a short JSON name, so the C# name and the wire name
 * can differ.
 */
using System.Text.Json.Serialization;

namespace Logbook.MAUI.Features.Register.Models;

public class RegisterRequest
{
    [JsonPropertyName("itemGuid")]
    public string? ItemGuid { get; set; }

    [JsonPropertyName("firstName")]
    public string? FirstName { get; set; }

    [JsonPropertyName("lastName")]
    public string? LastName { get; set; }

    [JsonPropertyName("email")]
    public string? EmailAddress { get; set; }

    /// <summary>
    /// DOB is a non-nullable DateTime, so when it is left unset it is still sent, as
    /// DateTime.MinValue.
    /// </summary>
    [JsonPropertyName("dob")]
    public DateTime DOB { get; set; }

    [JsonPropertyName("licence")]
    public string? Licence { get; set; }

    [JsonPropertyName("mobile")]
    public string? Mobile { get; set; }

    [JsonPropertyName("password")]
    public string? Password { get; set; }

    [JsonPropertyName("os")]
    public string? OperatingSystem { get; set; }

    [JsonPropertyName("ver")]
    public string? Version { get; set; }
}
