namespace Logbook.MAUI.Core.Synchronisation.Models;

/// <summary>
/// Sent form-encoded: the driver's ItemGuid and any pending compressed change set.
/// </summary>
public class ResyncRequest
{
    public string Id { get; set; }
    public string ChangeSet { get; set; }
}
