/*
 * Carries only the email address for a validation email request.
 */
namespace Logbook.MAUI.Features.Register.Models;

public class ValidationEmailRequest
{
    public string? Email { get; set; }
}
