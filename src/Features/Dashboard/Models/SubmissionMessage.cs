/*
 * Reports whether a submission succeeded, with an optional message.
 */
namespace Logbook.MAUI.Features.Dashboard.Models;

public class SubmissionMessage
{
    public bool Success { get; set; }
    public string? Message { get; set; }
}
