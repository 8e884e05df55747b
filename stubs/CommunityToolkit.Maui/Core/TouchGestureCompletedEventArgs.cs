// Stand-in for CommunityToolkit.Maui.Core.TouchGestureCompletedEventArgs.
namespace CommunityToolkit.Maui.Core;

/// <summary>
/// Raised by TouchBehavior once a tap has run.
/// </summary>
public class TouchGestureCompletedEventArgs : EventArgs
{
}
