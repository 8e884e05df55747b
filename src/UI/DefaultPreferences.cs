using System.Diagnostics.CodeAnalysis;

namespace Logbook.MAUI.UI;

/// <summary>
/// Shared spacing steps for margins, paddings and column spacing, from XAML through x:Static.
/// </summary>
[ExcludeFromCodeCoverage]
public static class DefaultPreferences
{
    public static readonly double SmallDoubleSize = 12;

    public static readonly double XXXSmallDoubleSize = 4;

    public static readonly double XXXXSmallDoubleSize = 2;
}
