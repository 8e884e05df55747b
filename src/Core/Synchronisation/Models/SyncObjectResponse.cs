namespace Logbook.MAUI.Core.Synchronisation.Models;

/// <summary>
/// The server's reply to a sync, sent compressed.
/// </summary>
public class SyncObjectResponse
{
    /// <summary>
    /// Class name to the accepted rows, ItemGuid to the SyncDate the server received. The extra key
    /// "ValidatedTrips" lists the trips a supervisor has validated.
    /// </summary>
    public Dictionary<string, Dictionary<string, DateTime>> Response { get; set; }

    /// <summary>
    /// Rejected trip ItemGuid to the supervisor's comment.
    /// </summary>
    public Dictionary<string, string> Rejections { get; set; }
}
