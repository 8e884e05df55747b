/*
 * Pairs an email address with a code it submits for validation.
 */
namespace Logbook.MAUI.Features.Register.Models;

public class ValidationCodeRequest
{
    public string? Email { get; set; }
    public string? Code { get; set; }
}
