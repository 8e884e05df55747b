namespace Logbook.MAUI.Core.Messenger.Messages;

/// <summary>
/// Sent when the user logs out.
/// </summary>
public class LogoutMessage
{
}
