namespace Logbook.MAUI.Features.Login.Models;

/// <summary>
/// LoginRequest which is sent to the api to be validated
/// </summary>
public class LoginRequest
{
    /// <summary>
    /// Login detail - username
    /// </summary>
    public required string EmailAddress { get; set; }

    /// <summary>
    /// Login Detail - password
    /// </summary>
    public required string Password { get; set; }
}
