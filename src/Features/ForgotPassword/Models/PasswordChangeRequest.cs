/*
 * Carries a password reset code and the new password; the object initializer must set both.
 */
namespace Logbook.MAUI.Features.ForgotPassword.Models;

public class PasswordChangeRequest
{
    public required string code { get; set; }
    public required string newPassword { get; set; }
}
