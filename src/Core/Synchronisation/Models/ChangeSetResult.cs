namespace Logbook.MAUI.Core.Synchronisation.Models;

/// <summary>
/// One batch of local changes: Output is the compressed JSON change set, TotalChanges the number
/// of unsynced rows in it (TripValidation rows not counted).
/// </summary>
public class ChangeSetResult
{
    public int TotalChanges { get; set; }
    public string Output { get; set; }
}
