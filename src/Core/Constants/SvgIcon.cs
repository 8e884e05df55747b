namespace Logbook.MAUI.Core.Constants;

/// <summary>
/// Image files drawn from SVG art, shared by the flyout and the pages.
/// </summary>
public static class SvgIcon
{
    public static readonly ImageSource Summary = "icon_summary.png";
    public static readonly ImageSource TotalHours = "icon_total_hours.png";
    public static readonly ImageSource RegoIcon = "icon_rego.png";
}
