// Stand-in for CommunityToolkit.Maui.Converters.InvertedBoolConverter.
using System.Globalization;

namespace CommunityToolkit.Maui.Converters;

/// <summary>
/// Turns true into false and back. For a non-bool target, a parameter "a:b" gives a when the bound
/// value is true and b when it is false, so IsLogbookLocked with '0:1' drives Opacity.
/// </summary>
public class InvertedBoolConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        var result = !(value is true);
        if (parameter is string choices && choices.Contains(':') && targetType != typeof(bool) && targetType != typeof(object))
            return System.Convert.ChangeType(choices.Split(':')[result ? 1 : 0], targetType, CultureInfo.InvariantCulture);

        return result;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => !(value is true);
}
