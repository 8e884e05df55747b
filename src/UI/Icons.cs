/*
 * Central catalogue of font-glyph icons as ExtendedFontImageSource values. Each one fixes a glyph
 * code point, a font family alias, a colour taken from Colors, and separate iOS and Android font
 * sizes. Every field is a single static readonly instance, created when the class is first
 * initialised and shared by every place that uses it, so setting a property on one at runtime
 * changes it everywhere it is shown. The same code point often appears in several fields that
 * differ only in family, colour or size, and callers choose a variant by field name.
 * ExcludeFromCodeCoverage keeps this table out of coverage reports.
 */
using Logbook.MAUI.UI.Controls;
using System.Diagnostics.CodeAnalysis;

namespace Logbook.MAUI.UI
{
    [ExcludeFromCodeCoverage]
    public static class Icons
    {
        /// <summary>
        /// The glyph is looked up in the font named by FontFamily, so the same code point can draw
        /// differently in another family. This one is white, FASolid, and 20 on both platforms.
        /// </summary>
        public static readonly ExtendedFontImageSource BackWhiteIcon = new ExtendedFontImageSource
        {
            Glyph = "\uF104",
            FontFamily = "FASolid",
            Color = Colors.White,
            iOSFontSize = 20,
            AndroidFontSize = 20,
        };
        /// <summary>
        /// Styled exactly like BackWhiteIcon with only the code point changed, so restyling one
        /// leaves the other as it is.
        /// </summary>
        public static readonly ExtendedFontImageSource WhiteDownArrowIcon = new ExtendedFontImageSource
        {
            Glyph = "\uF107",
            FontFamily = "FASolid",
            Color = Colors.White,
            iOSFontSize = 20,
            AndroidFontSize = 20,
        };
        /// <summary>
        /// Same code point, family and colour as WhiteEllipsisVerticalIcon further down, but at 20
        /// rather than 18 on both platforms.
        /// </summary>
        public static readonly ExtendedFontImageSource WhiteVerticalEllipsis = new ExtendedFontImageSource
        {
            Glyph = "\uF142",
            FontFamily = "FASolid",
            Color = Colors.White,
            iOSFontSize = 20,
            AndroidFontSize = 20,
        };
        /// <summary>
        /// Its colour comes from YellowStarColour, so editing that field in Colors also recolours
        /// this star.
        /// </summary>
        public static readonly ExtendedFontImageSource YellowStarIcon = new ExtendedFontImageSource
        {
            Glyph = "\uE289",
            FontFamily = "FASolid",
            Color = Colors.YellowStarColour,
            iOSFontSize = 50,
            AndroidFontSize = 50,
        };
        /// <summary>
        /// Same code point as YellowStarIcon but in FALight and Gray, so swapping between the two
        /// changes both the font family and the colour.
        /// </summary>
        public static readonly ExtendedFontImageSource GrayStarIcon = new ExtendedFontImageSource
        {
            Glyph = "\uE289",
            FontFamily = "FALight",
            Color = Colors.Gray,
            iOSFontSize = 50,
            AndroidFontSize = 50,
        };
        /// <summary>
        /// Uses Colors.Gray rather than PrimaryGARDANIAGray, at 25 on both platforms.
        /// </summary>
        public static readonly ExtendedFontImageSource GrayArrowIcon = new ExtendedFontImageSource
        {
            Glyph = "\uF105",
            FontFamily = "FALight",
            Color = Colors.Gray,
            iOSFontSize = 25,
            AndroidFontSize = 25,
        };
        /// <summary>
        /// White at 14 on both platforms; the gray variant below shares the code point.
        /// </summary>
        public static readonly ExtendedFontImageSource EnvelopeIcon = new ExtendedFontImageSource
        {
            Glyph = "\uF0E0",
            FontFamily = "FASolid",
            Color = Colors.White,
            iOSFontSize = 14,
            AndroidFontSize = 14,
        };

        /// <summary>
        /// Sizes differ by platform here, 14 for iOS but 18 for Android, whereas DarkEnvelopeIcon
        /// has the same code point and colour at 14 on both.
        /// </summary>
        public static readonly ExtendedFontImageSource EnvelopeIconGray = new ExtendedFontImageSource
        {
            Glyph = "\uF0E0",
            FontFamily = "FASolid",
            Color = Colors.PrimaryGARDANIAGray,
            iOSFontSize = 14,
            AndroidFontSize = 18,
        };
        /// <summary>
        /// Same white 14/14 pattern as EnvelopeIcon, with LockKeyholeIconGray and
        /// DarkLockKeyholeIcon as its gray variants.
        /// </summary>
        public static readonly ExtendedFontImageSource LockKeyholeIcon = new ExtendedFontImageSource
        {
            Glyph = "\uF30D",
            FontFamily = "FASolid",
            Color = Colors.White,
            iOSFontSize = 14,
            AndroidFontSize = 14,
        };

        /// <summary>
        /// Like EnvelopeIconGray, Android gets 18 while iOS keeps 14.
        /// </summary>
        public static readonly ExtendedFontImageSource LockKeyholeIconGray = new ExtendedFontImageSource
        {
            Glyph = "\uF30D",
            FontFamily = "FASolid",
            Color = Colors.PrimaryGARDANIAGray,
            iOSFontSize = 14,
            AndroidFontSize = 18,
        };
        /// <summary>
        /// Its colour comes from WarningTextColour and, like the gray envelope and lock variants,
        /// it uses 14 on iOS and 18 on Android.
        /// </summary>
        public static readonly ExtendedFontImageSource AsteriskIcon = new ExtendedFontImageSource
        {
            Glyph = "\uF069",
            FontFamily = "FASolid",
            Color = Colors.WarningTextColour,
            iOSFontSize = 14,
            AndroidFontSize = 18,
        };
        /// <summary>
        /// From here through DarkCarIcon each field is FASolid, PrimaryGARDANIAGray and 14 on both
        /// platforms; only the code point varies.
        /// </summary>
        public static readonly ExtendedFontImageSource DarkUserIcon = new ExtendedFontImageSource
        {
            Glyph = "\uF007",
            FontFamily = "FASolid",
            Color = Colors.PrimaryGARDANIAGray,
            iOSFontSize = 14,
            AndroidFontSize = 14,
        };
        /// <summary>
        /// This code point is reused by LargeDarkUserGroupIcon at 50, DarkGroupIcon at 14,
        /// MediumDarkGroupIcon at 16 and FlyoutDarkPeople in black at 16.
        /// </summary>
        public static readonly ExtendedFontImageSource DarkUserGroupIcon = new ExtendedFontImageSource
        {
            Glyph = "\uF500",
            FontFamily = "FASolid",
            Color = Colors.PrimaryGARDANIAGray,
            iOSFontSize = 14,
            AndroidFontSize = 14,
        };
        public static readonly ExtendedFontImageSource DarkCodeIcon = new ExtendedFontImageSource
        {
            Glyph = "\uF121",
            FontFamily = "FASolid",
            Color = Colors.PrimaryGARDANIAGray,
            iOSFontSize = 14,
            AndroidFontSize = 14,
        };
        /// <summary>
        /// Matches EnvelopeIconGray except for the Android size, which is 14 here against 18 there.
        /// </summary>
        public static readonly ExtendedFontImageSource DarkEnvelopeIcon = new ExtendedFontImageSource
        {
            Glyph = "\uF0E0",
            FontFamily = "FASolid",
            Color = Colors.PrimaryGARDANIAGray,
            iOSFontSize = 14,
            AndroidFontSize = 14,
        };
        /// <summary>
        /// The 14/14 gray lock; its Gray-suffixed sibling above is 18 on Android.
        /// </summary>
        public static readonly ExtendedFontImageSource DarkLockKeyholeIcon = new ExtendedFontImageSource
        {
            Glyph = "\uF30D",
            FontFamily = "FASolid",
            Color = Colors.PrimaryGARDANIAGray,
            iOSFontSize = 14,
            AndroidFontSize = 14,
        };
        public static readonly ExtendedFontImageSource DarkCalendarIcon = new ExtendedFontImageSource
        {
            Glyph = "\uF133",
            FontFamily = "FASolid",
            Color = Colors.PrimaryGARDANIAGray,
            iOSFontSize = 14,
            AndroidFontSize = 14,
        };
        public static readonly ExtendedFontImageSource DarkMessageIcon = new ExtendedFontImageSource
        {
            Glyph = "\uF27A",
            FontFamily = "FASolid",
            Color = Colors.PrimaryGARDANIAGray,
            iOSFontSize = 14,
            AndroidFontSize = 14,
        };
        /// <summary>
        /// MediumDarkInfoIcon and the orange and green info icons use this code point in FARegular
        /// instead of FASolid.
        /// </summary>
        public static readonly ExtendedFontImageSource DarkInfoIcon = new ExtendedFontImageSource
        {
            Glyph = "\uF06A",
            FontFamily = "FASolid",
            Color = Colors.PrimaryGARDANIAGray,
            iOSFontSize = 14,
            AndroidFontSize = 14,
        };
        public static readonly ExtendedFontImageSource DarkLicenceIcon = new ExtendedFontImageSource
        {
            Glyph = "\uF2C2",
            FontFamily = "FASolid",
            Color = Colors.PrimaryGARDANIAGray,
            iOSFontSize = 14,
            AndroidFontSize = 14,
        };
        public static readonly ExtendedFontImageSource DarkPhoneIcon = new ExtendedFontImageSource
        {
            Glyph = "\uF095",
            FontFamily = "FASolid",
            Color = Colors.PrimaryGARDANIAGray,
            iOSFontSize = 14,
            AndroidFontSize = 14,
        };
        /// <summary>
        /// The same code point appears as LargeDarkCarIcon at 50, MediumDarkCarIcon at 18 and
        /// FlyoutDarkCar in black at 16.
        /// </summary>
        public static readonly ExtendedFontImageSource DarkCarIcon = new ExtendedFontImageSource
        {
            Glyph = "\uF1B9",
            FontFamily = "FASolid",
            Color = Colors.PrimaryGARDANIAGray,
            iOSFontSize = 14,
            AndroidFontSize = 14,
        };
        /// <summary>
        /// Each Large field repeats its 14-point counterpart at 50 on both platforms, the same size
        /// as the star icons.
        /// </summary>
        public static readonly ExtendedFontImageSource LargeDarkUserIcon = new ExtendedFontImageSource
        {
            Glyph = "\uF007",
            FontFamily = "FASolid",
            Color = Colors.PrimaryGARDANIAGray,
            iOSFontSize = 50,
            AndroidFontSize = 50,
        };
        /// <summary>
        /// Shares its code point, family and colour with DarkUserGroupIcon; only the size changes,
        /// to 50.
        /// </summary>
        public static readonly ExtendedFontImageSource LargeDarkUserGroupIcon = new ExtendedFontImageSource
        {
            Glyph = "\uF500",
            FontFamily = "FASolid",
            Color = Colors.PrimaryGARDANIAGray,
            iOSFontSize = 50,
            AndroidFontSize = 50,
        };
        public static readonly ExtendedFontImageSource LargeDarkCarIcon = new ExtendedFontImageSource
        {
            Glyph = "\uF1B9",
            FontFamily = "FASolid",
            Color = Colors.PrimaryGARDANIAGray,
            iOSFontSize = 50,
            AndroidFontSize = 50,
        };
        /// <summary>
        /// Colours this glyph with Colors.Gray rather than the PrimaryGARDANIAGray used by the
        /// surrounding Dark fields.
        /// </summary>
        public static readonly ExtendedFontImageSource DarkHistoryIcon = new ExtendedFontImageSource
        {
            Glyph = "\uF1DA",
            FontFamily = "FASolid",
            Color = Colors.Gray,
            iOSFontSize = 14,
            AndroidFontSize = 14,
        };
        /// <summary>
        /// Same code point and family as DarkHistoryIcon, coloured PrimaryGARDANIAGreen;
        /// TotalHoursIcon draws the code point in FARegular instead.
        /// </summary>
        public static readonly ExtendedFontImageSource GreenHistoryIcon = new ExtendedFontImageSource
        {
            Glyph = "\uF1DA",
            FontFamily = "FASolid",
            Color = Colors.PrimaryGARDANIAGreen,
            iOSFontSize = 14,
            AndroidFontSize = 14,
        };
        /// <summary>
        /// Every property here equals DarkUserGroupIcon's, but it is a separate instance, so
        /// changing one does not change the other.
        /// </summary>
        public static readonly ExtendedFontImageSource DarkGroupIcon = new ExtendedFontImageSource
        {
            Glyph = "\uF500",
            FontFamily = "FASolid",
            Color = Colors.PrimaryGARDANIAGray,
            iOSFontSize = 14,
            AndroidFontSize = 14,
        };
        /// <summary>
        /// The only white icon in FARegular; every other white one is FASolid.
        /// </summary>
        public static readonly ExtendedFontImageSource WhitePlusIcon = new ExtendedFontImageSource
        {
            Glyph = "\uF067",
            FontFamily = "FARegular",
            Color = Colors.White,
            iOSFontSize = 20,
            AndroidFontSize = 20,
        };
        /// <summary>
        /// At 30 on both platforms, the largest white icon in the set.
        /// </summary>
        public static readonly ExtendedFontImageSource WhiteSyncIcon = new ExtendedFontImageSource
        {
            Glyph = "\uF0EE",
            FontFamily = "FASolid",
            Color = Colors.White,
            iOSFontSize = 30,
            AndroidFontSize = 30,
        };
        /// <summary>
        /// FlyoutDarkTrip uses this code point in black at 16, and MediumDarkLocationIcon uses it
        /// at 18.
        /// </summary>
        public static readonly ExtendedFontImageSource DarkLocationIcon = new ExtendedFontImageSource
        {
            Glyph = "\uF3C5",
            FontFamily = "FASolid",
            Color = Colors.PrimaryGARDANIAGray,
            iOSFontSize = 14,
            AndroidFontSize = 14,
        };
        /// <summary>
        /// The Medium sizes are not uniform: the group icon is 16, the location and car icons are
        /// 18, and the info icon is 20.
        /// </summary>
        public static readonly ExtendedFontImageSource MediumDarkGroupIcon = new ExtendedFontImageSource
        {
            Glyph = "\uF500",
            FontFamily = "FASolid",
            Color = Colors.PrimaryGARDANIAGray,
            iOSFontSize = 16,
            AndroidFontSize = 16,
        };
        public static readonly ExtendedFontImageSource MediumDarkLocationIcon = new ExtendedFontImageSource
        {
            Glyph = "\uF3C5",
            FontFamily = "FASolid",
            Color = Colors.PrimaryGARDANIAGray,
            iOSFontSize = 18,
            AndroidFontSize = 18,
        };
        public static readonly ExtendedFontImageSource MediumDarkCarIcon = new ExtendedFontImageSource
        {
            Glyph = "\uF1B9",
            FontFamily = "FASolid",
            Color = Colors.PrimaryGARDANIAGray,
            iOSFontSize = 18,
            AndroidFontSize = 18,
        };
        /// <summary>
        /// DarkGaugeIcon and DarkArrowRightIcon switch to FARegular while keeping the gray 14/14
        /// styling.
        /// </summary>
        public static readonly ExtendedFontImageSource DarkGaugeIcon = new ExtendedFontImageSource
        {
            Glyph = "\uF624",
            FontFamily = "FARegular",
            Color = Colors.PrimaryGARDANIAGray,
            iOSFontSize = 14,
            AndroidFontSize = 14,
        };
        public static readonly ExtendedFontImageSource DarkArrowRightIcon = new ExtendedFontImageSource
        {
            Glyph = "\uF054",
            FontFamily = "FARegular",
            Color = Colors.PrimaryGARDANIAGray,
            iOSFontSize = 14,
            AndroidFontSize = 14,
        };
        public static readonly ExtendedFontImageSource DarkWorldIcon = new ExtendedFontImageSource
        {
            Glyph = "\uF57E",
            FontFamily = "FASolid",
            Color = Colors.PrimaryGARDANIAGray,
            iOSFontSize = 14,
            AndroidFontSize = 14,
        };
        /// <summary>
        /// iOS gets 25 and Android 20; GreenCheckIcon below uses the same split.
        /// </summary>
        public static readonly ExtendedFontImageSource RedXIcon = new ExtendedFontImageSource
        {
            Glyph = "\uF057",
            FontFamily = "FARegular",
            Color = Colors.DeleteRedColour,
            iOSFontSize = 25,
            AndroidFontSize = 20,
        };
        public static readonly ExtendedFontImageSource GreenCheckIcon = new ExtendedFontImageSource
        {
            Glyph = "\uF058",
            FontFamily = "FARegular",
            Color = Colors.PrimaryGARDANIAGreen,
            iOSFontSize = 25,
            AndroidFontSize = 20,
        };
        /// <summary>
        /// The three TripManual icons are 18 on both platforms, unlike the 20 to 25 sizes of the
        /// other info and status icons.
        /// </summary>
        public static readonly ExtendedFontImageSource TripManualOrangeInfoIcon = new ExtendedFontImageSource
        {
            Glyph = "\uF06A",
            FontFamily = "FARegular",
            Color = Colors.PrimaryGARDANIAOrange,
            iOSFontSize = 18,
            AndroidFontSize = 18,
        };
        /// <summary>
        /// Same code point and colour as RedXIcon, but without its platform size split.
        /// </summary>
        public static readonly ExtendedFontImageSource TripManualRedXIcon = new ExtendedFontImageSource
        {
            Glyph = "\uF057",
            FontFamily = "FARegular",
            Color = Colors.DeleteRedColour,
            iOSFontSize = 18,
            AndroidFontSize = 18,
        };
        /// <summary>
        /// Green counterpart of TripManualOrangeInfoIcon, differing only in colour.
        /// </summary>
        public static readonly ExtendedFontImageSource TripManualGreenInfoIcon = new ExtendedFontImageSource
        {
            Glyph = "\uF06A",
            FontFamily = "FARegular",
            Color = Colors.PrimaryGARDANIAGreen,
            iOSFontSize = 18,
            AndroidFontSize = 18,
        };

        /// <summary>
        /// Android is 5 below iOS here (25 against 20) and in LargeOrangeInfoIcon (30 against 25).
        /// </summary>
        public static readonly ExtendedFontImageSource OrangeInfoIcon = new ExtendedFontImageSource
        {
            Glyph = "\uF06A",
            FontFamily = "FARegular",
            Color = Colors.PrimaryGARDANIAOrange,
            iOSFontSize = 25,
            AndroidFontSize = 20,
        };

        public static readonly ExtendedFontImageSource LargeOrangeInfoIcon = new ExtendedFontImageSource
        {
            Glyph = "\uF06A",
            FontFamily = "FARegular",
            Color = Colors.PrimaryGARDANIAOrange,
            iOSFontSize = 30,
            AndroidFontSize = 25,
        };
        /// <summary>
        /// FARegular at 20, unlike DarkInfoIcon, which draws the same code point in FASolid at 14.
        /// </summary>
        public static readonly ExtendedFontImageSource MediumDarkInfoIcon = new ExtendedFontImageSource
        {
            Glyph = "\uF06A",
            FontFamily = "FARegular",
            Color = Colors.PrimaryGARDANIAGray,
            iOSFontSize = 20,
            AndroidFontSize = 20,
        };
        /// <summary>
        /// Same styling as MediumDarkInfoIcon apart from the PrimaryGARDANIAGreen colour.
        /// </summary>
        public static readonly ExtendedFontImageSource GreenInfoIcon = new ExtendedFontImageSource
        {
            Glyph = "\uF06A",
            FontFamily = "FARegular",
            Color = Colors.PrimaryGARDANIAGreen,
            iOSFontSize = 20,
            AndroidFontSize = 20,
        };
        public static readonly ExtendedFontImageSource DarkAlarmClockIcon = new ExtendedFontImageSource
        {
            Glyph = "\uF34E",
            FontFamily = "FARegular",
            Color = Colors.PrimaryGARDANIAGray,
            iOSFontSize = 14,
            AndroidFontSize = 14,
        };

        /// <summary>
        /// Larger than DarkAlarmClockIcon, at 18 on both platforms.
        /// </summary>
        public static readonly ExtendedFontImageSource DarkWatchIcon = new ExtendedFontImageSource
        {
            Glyph = "\uF2E1",
            FontFamily = "FARegular",
            Color = Colors.PrimaryGARDANIAGray,
            iOSFontSize = 18,
            AndroidFontSize = 18,
        };

        /// <summary>
        /// DarkHoursIcon reuses this code point and family, but in NightHoursColor at 20.
        /// </summary>
        public static readonly ExtendedFontImageSource DarkMoonIcon = new ExtendedFontImageSource
        {
            Glyph = "\uF186",
            FontFamily = "FASolid",
            Color = Colors.PrimaryGARDANIAGray,
            iOSFontSize = 14,
            AndroidFontSize = 14,
        };

        public static readonly ExtendedFontImageSource WhiteEllipsisVerticalIcon = new ExtendedFontImageSource
        {
            Glyph = "\uF142",
            FontFamily = "FASolid",
            Color = Colors.White,
            iOSFontSize = 18,
            AndroidFontSize = 18,
        };
        /// <summary>
        /// The three hours icons take their colours from TotalHoursColor, DayHoursColor and
        /// NightHoursColor, all at 20 on both platforms; the first two are FARegular and the night
        /// one is FASolid.
        /// </summary>
        public static readonly ExtendedFontImageSource TotalHoursIcon = new ExtendedFontImageSource
        {
            Glyph = "\uF1DA",
            FontFamily = "FARegular",
            Color = Colors.TotalHoursColor,
            iOSFontSize = 20,
            AndroidFontSize = 20,
        };
        public static readonly ExtendedFontImageSource DayHoursIcon = new ExtendedFontImageSource
        {
            Glyph = "\uF185",
            FontFamily = "FARegular",
            Color = Colors.DayHoursColor,
            iOSFontSize = 20,
            AndroidFontSize = 20,
        };
        public static readonly ExtendedFontImageSource DarkHoursIcon = new ExtendedFontImageSource
        {
            Glyph = "\uF186",
            FontFamily = "FASolid",
            Color = Colors.NightHoursColor,
            iOSFontSize = 20,
            AndroidFontSize = 20,
        };
        /// <summary>
        /// The Flyout icons are all Colors.Black, FASolid and 16 on both platforms; only the code
        /// point differs.
        /// </summary>
        public static readonly ExtendedFontImageSource FlyoutDarkUser = new ExtendedFontImageSource
        {
            Glyph = "\uF2BD",
            FontFamily = "FASolid",
            Color = Colors.Black,
            iOSFontSize = 16,
            AndroidFontSize = 16,
        };
        public static readonly ExtendedFontImageSource FlyoutDarkCar = new ExtendedFontImageSource
        {
            Glyph = "\uF1B9",
            FontFamily = "FASolid",
            Color = Colors.Black,
            iOSFontSize = 16,
            AndroidFontSize = 16,
        };
        public static readonly ExtendedFontImageSource FlyoutDarkHelp = new ExtendedFontImageSource
        {
            Glyph = "\uF059",
            FontFamily = "FASolid",
            Color = Colors.Black,
            iOSFontSize = 16,
            AndroidFontSize = 16,
        };
        public static readonly ExtendedFontImageSource FlyoutDarkTrip = new ExtendedFontImageSource
        {
            Glyph = "\uF3C5",
            FontFamily = "FASolid",
            Color = Colors.Black,
            iOSFontSize = 16,
            AndroidFontSize = 16,
        };
        /// <summary>
        /// Black version of the code point used by DarkUserGroupIcon and its size variants.
        /// </summary>
        public static readonly ExtendedFontImageSource FlyoutDarkPeople = new ExtendedFontImageSource
        {
            Glyph = "\uF500",
            FontFamily = "FASolid",
            Color = Colors.Black,
            iOSFontSize = 16,
            AndroidFontSize = 16,
        };
        /// <summary>
        /// FARegular at 16 in PrimaryGARDANIAGray: the same size as the Flyout icons, but gray
        /// rather than black.
        /// </summary>
        public static readonly ExtendedFontImageSource DarkMessageQuestion = new ExtendedFontImageSource
        {
            Glyph = "\uE1F1",
            FontFamily = "FARegular",
            Color = Colors.PrimaryGARDANIAGray,
            iOSFontSize = 16,
            AndroidFontSize = 16,
        };
    }
}
