// Stand-in for CommunityToolkit.Maui.Core.TouchGestureCompletedEventArgs.
namespace CommunityToolkit.Maui.Core;

/// <summary>
/// Raised by TouchBehavior once a tap has run; carries the behaviour's CommandParameter.
/// </summary>
public class TouchGestureCompletedEventArgs(object touchCommandParameter) : EventArgs
{
    public object TouchCommandParameter { get; } = touchCommandParameter;
}
