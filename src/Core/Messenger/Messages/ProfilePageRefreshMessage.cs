namespace Logbook.MAUI.Core.Messenger.Messages;

/// <summary>
/// Asks the profile page to reload the profile.
/// </summary>
public class ProfilePageRefreshMessage
{
}
