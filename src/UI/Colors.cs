/*
 * Central palette of shared Microsoft.Maui.Graphics colours, created once as static readonly
 * values that the activity and the icon definitions read. The hex strings have six digits and no
 * alpha part, so those colours are fully opaque. The FromRgb values are 0–255 channel integers.
 * ExcludeFromCodeCoverage keeps this data-only class out of coverage reports.
 */
using Microsoft.Maui.Graphics;
using System.Diagnostics.CodeAnalysis;

namespace Logbook.MAUI.UI
{
    [ExcludeFromCodeCoverage]
    public static class Colors
    {
        public static readonly Color White = Color.FromArgb("#FFFFFF");
        public static readonly Color Black = Color.FromArgb("#000000");
        public static readonly Color Gray = Color.FromArgb("#A2AAAD");
        public static readonly Color BorderGray = Color.FromArgb("#D1D1D1");
        public static readonly Color SystemBlue = Color.FromArgb("007AFF");


        /// <summary>
        /// Also the colour MainActivity gives the status and navigation bars.
        /// </summary>
        public static readonly Color PrimaryAppBarColor = Color.FromRgb(0, 60, 106);
        /// <summary>
        /// The navbar, list item and segmented tint values are three separate, close shades
        /// (74,110,146 / 76,110,145 / 54,100,137); changing one leaves the others as they are.
        /// </summary>
        public static readonly Color PrimaryGARDANIANavBarColor = Color.FromRgb(74, 110, 146);
        public static readonly Color PrimaryGARDANIAListViewItemColor = Color.FromRgb(76, 110, 145);
        public static readonly Color SegmentedControlTintColor = Color.FromRgb(54, 100, 137);
        public static readonly Color PrimaryGARDANIAGreen = Color.FromRgb(141, 198, 67);
        /// <summary>
        /// Most gray icons in Icons take this 128,128,128 value; Gray above is a different, lighter
        /// colour.
        /// </summary>
        public static readonly Color PrimaryGARDANIAGray = Color.FromRgb(128, 128, 128);
        public static readonly Color PrimaryGARDANIAOrange = Color.FromRgb(238, 136, 0);
        /// <summary>
        /// Same hex as GARDANIAGreen80, but kept as a separate field so the switch colour can
        /// change on its own.
        /// </summary>
        public static readonly Color SwitchOnThumb = Color.FromArgb("#92C669");
        public static readonly Color SwitchOnBackground = Color.FromArgb("#306668");
        public static readonly Color WarningTextColour = Color.FromArgb("#ad292e");
        public static readonly Color YellowStarColour = Color.FromArgb("#fbc839");
        public static readonly Color DeleteRedColour = Color.FromArgb("#ff3b2f");
        public static readonly Color LightGray = Color.FromRgb(225, 225, 225);
        public static readonly Color SelectedColor = Color.FromArgb("#CBD8E2");
        public static readonly Color EntryPlaceholderColor = Color.FromArgb("#c7c7cd");
        /// <summary>
        /// GARDANIAGreen and the GARDANIAGreen40 to 100 steps are independent hex values; none is
        /// derived from another, so each must be edited directly.
        /// </summary>
        public static readonly Color GARDANIAGreen = Color.FromArgb("#00B41E");
        public static readonly Color GARDANIAGreen40 = Color.FromArgb("#C9E3B4");
        public static readonly Color GARDANIAGreen60 = Color.FromArgb("#ADD48E");
        public static readonly Color GARDANIAGreen80 = Color.FromArgb("#92C669");
        public static readonly Color GARDANIAGreen100 = Color.FromArgb("#7AB800");
        public static readonly Color FlyoutMenuGARDANIAGreen = Color.FromArgb("#b4d172");
        /// <summary>
        /// TotalHoursIcon, DayHoursIcon and DarkHoursIcon in Icons take their colours from these
        /// three fields.
        /// </summary>
        public static readonly Color TotalHoursColor = Color.FromRgb(173, 211, 102);
        public static readonly Color DayHoursColor = Color.FromRgb(248, 167, 85);
        public static readonly Color NightHoursColor = Color.FromRgb(132, 182, 255);
        public static readonly Color DashboardGaugeBgColor = Color.FromRgb(235, 234, 234);
        public static readonly Color DashboardGray = Color.FromRgb(49, 49, 49);
    }
}
