using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;

namespace Logbook.MAUI.UI.Controls;

/// <summary>
/// An entry for odometer readings. On Android its handler opens six digit wheels instead of the
/// keyboard and sends the chosen digits, left to right, as an int[6] to SelectionChangedCommand.
/// </summary>
[ExcludeFromCodeCoverage]
public class OdometerEntry : Entry
{
    public static readonly BindableProperty OdometerTitleProperty =
        BindableProperty.Create(nameof(OdometerTitle), typeof(string), typeof(OdometerEntry), string.Empty);

    public static readonly BindableProperty SelectionChangedCommandProperty =
        BindableProperty.Create(nameof(SelectionChangedCommand), typeof(ICommand), typeof(OdometerEntry));

    /// <summary>
    /// The title of the digit wheel dialog.
    /// </summary>
    public string OdometerTitle
    {
        get => (string)GetValue(OdometerTitleProperty);
        set => SetValue(OdometerTitleProperty, value);
    }

    public ICommand SelectionChangedCommand
    {
        get => (ICommand)GetValue(SelectionChangedCommandProperty);
        set => SetValue(SelectionChangedCommandProperty, value);
    }

    /// <summary>
    /// Carries the current reading as six digits, so the wheels open on it.
    /// </summary>
    public event Action<string> PickerValueChanged;

    public void NotifyPickerValueChanged(string odometerValue)
    {
        PickerValueChanged?.Invoke(odometerValue);
    }
}
