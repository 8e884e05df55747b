namespace Logbook.MAUI.Core.Messenger.Messages;

/// <summary>
/// Asks the dashboard to reload its hours.
/// </summary>
public class DashboardRefreshMessage
{
}
