/*
 * Exposes two double bindable properties, hours and minutes, each defaulting to zero, so that a
 * parent page can bind values into this content view.
 */
using System.Diagnostics.CodeAnalysis;
using Logbook.MAUI.Features.Dashboard.Resources;
using Logbook.MAUI.UI;

namespace Logbook.MAUI.Features.Dashboard.Views.Gauge;

[ExcludeFromCodeCoverage]
public partial class GaugeBadgeView : ContentView
{
    /// <summary>
    /// The default is written as 0d because it must match the declared double type. OneWay means
    /// values flow only from the binding source into the view.
    /// </summary>
    public static readonly BindableProperty CurrentHoursProperty =
        BindableProperty.Create(
            nameof(CurrentHours), typeof(double), typeof(GaugeBadgeView), 0d, BindingMode.OneWay);

    public static readonly BindableProperty CurrentMinutesProperty =
        BindableProperty.Create(
            nameof(CurrentMinutes), typeof(double), typeof(GaugeBadgeView), 0d, BindingMode.OneWay);

    public double CurrentHours
    {
        // The direct cast holds because the property only stores doubles.
        get => (double)GetValue(CurrentHoursProperty);
        set => SetValue(CurrentHoursProperty, value);
    }

    public double CurrentMinutes
    {
        get => (double)GetValue(CurrentMinutesProperty);
        set => SetValue(CurrentMinutesProperty, value);
    }

    public GaugeBadgeView()
    {
        // Builds the view from its XAML markup.
        InitializeComponent();
    }
}
