/*
 * Holds shared font family names and font sizes as compile-time constants for one consistent set
 * of text styles.
 */
namespace Logbook.MAUI.UI.Font;

public static class FontFamily
{
    /// <summary>
    /// nameof sets each value to the constant's own name, so renaming a constant changes its string
    /// too.
    /// </summary>
    public const string FontRegular = nameof(FontRegular);
    public const string FontMedium = nameof(FontMedium);
    public const string FontBold = nameof(FontBold);

    public const string FARegular = nameof(FARegular);
    public const string FASolid = nameof(FASolid);
    public const string FAThin = nameof(FAThin);
    public const string FALight = nameof(FALight);
}

public static class FontSize
{
    public const double Heading1 = 66.0;
    public const double Heading2 = 48.0;
    public const double Heading3 = 40.0;
    public const double Heading4 = 25.0;
    public const double Heading5 = 20.0;
    public const double Heading6 = 15.0;
    /// <summary>
    /// Equals Heading5 (20.0), but the two are separate constants and can be changed independently.
    /// </summary>
    public const double Large = 20.0;
    public const double Mid = 18.0;
    public const double NormalMid = 16.0;
    public const double Normal = 14.0;
    public const double Small = 12.0;
}
