namespace Logbook.MAUI.Features.Login.Models;

/// <summary>
/// The account details the server returns for a successful login, with the current terms version
/// and, when they changed, the updated terms text.
/// </summary>
public class LoginResponse
{
    public string UserId { get; set; }
    public string Firstname { get; set; }
    public string Lastname { get; set; }
    public string Email { get; set; }
    public string Phone { get; set; }
    public int CurrentTermVersion { get; set; }
    public string UpdatedTerms { get; set; }
}
