namespace Logbook.MAUI.Core.Messenger.Messages;

/// <summary>
/// Asks for an incremental sync with the server.
/// </summary>
public class SyncMessage
{
}
