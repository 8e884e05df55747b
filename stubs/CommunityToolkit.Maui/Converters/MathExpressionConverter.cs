// Stand-in for CommunityToolkit.Maui.Converters.MathExpressionConverter.
using System.Globalization;

namespace CommunityToolkit.Maui.Converters;

/// <summary>
/// Works out the one expression form the app's XAML passes: 'x/n', the bound number x divided by
/// n (Width with 'x/2' gives a round button's CornerRadius).
/// </summary>
public class MathExpressionConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        var divisor = ((string)parameter).Split('/')[1];
        var result = System.Convert.ToDouble(value, CultureInfo.InvariantCulture) / double.Parse(divisor, CultureInfo.InvariantCulture);
        return targetType.IsPrimitive ? System.Convert.ChangeType(result, targetType, CultureInfo.InvariantCulture) : result;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
        throw new NotSupportedException();
}
