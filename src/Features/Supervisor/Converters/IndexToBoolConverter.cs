using System.Globalization;

namespace Logbook.MAUI.Features.Supervisor.Converters;

/// <summary>
/// True when the bound index equals ExpectedIndex; shows the one step view that matches the
/// current step.
/// </summary>
public class IndexToBoolConverter : IValueConverter
{
    public int ExpectedIndex { get; set; }

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        => value is int index && index == ExpectedIndex;

    /// <summary>
    /// One-way only: a visibility cannot be turned back into an index.
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        => throw new NotSupportedException();
}
