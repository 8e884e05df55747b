/*
 * Registration outcome: a success flag and an optional message.
 */
namespace Logbook.MAUI.Features.Register.Models;

public class RegisterResponse
{
    public bool Success { get; set; }
    public string? Message { get; set; }
}
