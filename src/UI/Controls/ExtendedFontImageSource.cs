using System.Diagnostics.CodeAnalysis;

namespace Logbook.MAUI.UI.Controls;

/// <summary>
/// A font glyph image with a size for each platform. The app runs on Android, so Size follows
/// AndroidFontSize; iOSFontSize is kept for the iOS build.
/// </summary>
[ExcludeFromCodeCoverage]
public class ExtendedFontImageSource : FontImageSource
{
    public double iOSFontSize { get; set; }

    public double AndroidFontSize
    {
        get => Size;
        set => Size = value;
    }
}
