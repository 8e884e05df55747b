/*
 * Holds one app message with its app name, title, body, and published and active flags.
 */
namespace Logbook.MAUI.Features.Dashboard.Models;

public class AppMessage
{
    public int Id { get; set; }

    public string? AppName { get; set; }

    public string? Platefomr { get; set; }

    public string? Title { get; set; }

    public string? MessageBody { get; set; }

    public bool IsPublished { get; set; }

    public bool IsActive { get; set; }
}
