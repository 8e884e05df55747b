namespace Logbook.MAUI.Core.Messenger.Messages;

/// <summary>
/// Sent when a full resync has finished.
/// </summary>
public class FullSyncCompletedMessage
{
}
