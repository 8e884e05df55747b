/*
 * Carries the email address for a password reset code request, which must be set on creation.
 */
namespace Logbook.MAUI.Features.ForgotPassword.Models;

public class PasswordCodeRequest
{
    public required  string EmailAddress { get; set; }
}
