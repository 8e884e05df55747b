namespace Logbook.MAUI.Core.Messenger.Messages;

/// <summary>
/// Asks the flyout header to reload the driver's name and hours.
/// </summary>
public class FlyoutHeaderRefreshMessage
{
}
