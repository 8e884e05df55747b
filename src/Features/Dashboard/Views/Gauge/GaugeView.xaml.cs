/*
 * Holds the dashboard gauge's inputs as bindable properties, so a page can bind its view model to
 * them and the view's XAML can bind its parts to the same values. Nothing is computed here: each
 * CLR property only reads or writes its BindableProperty, and every change raises the
 * property-changed notification that updates whatever is bound. Hour values are doubles, so
 * fractions of an hour reach the gauge unrounded.
 */
using System.Diagnostics.CodeAnalysis;

namespace Logbook.MAUI.Features.Dashboard.Views.Gauge;

/// <summary>
/// The dashboard gauge with its heading. The reading in the middle shows hours and minutes, or
/// the target-reached badge when ShowBadge is set. Every value passes straight on to
/// GaugeControlView and GaugeBadgeView.
/// </summary>
[ExcludeFromCodeCoverage]
public partial class GaugeView : ContentView
{
    /// <summary>
    /// Defaults to an empty string, so an unbound heading shows no text rather than null.
    /// </summary>
    public static readonly BindableProperty HeadingTextProperty =
        BindableProperty.Create(nameof(HeadingText), typeof(string), typeof(GaugeView), string.Empty);

    /// <summary>
    /// Full scale of the gauge when no limit is bound, 100 hours.
    /// </summary>
    public static readonly BindableProperty MaxHoursProperty =
        BindableProperty.Create(nameof(MaxHours), typeof(double), typeof(GaugeView), 100d);

    /// <summary>
    /// Night hours have their own, smaller scale, 10 by default, so 5 night hours fill half of it
    /// while 5 of the 100 total hours fill a twentieth.
    /// </summary>
    public static readonly BindableProperty NightMaxHoursProperty =
        BindableProperty.Create(nameof(NightMaxHours), typeof(double), typeof(GaugeView), 10d);

    /// <summary>
    /// Hours and minutes arrive as separate values; nothing here derives one from the other, so the
    /// bound source must keep them consistent.
    /// </summary>
    public static readonly BindableProperty CurrentHoursProperty =
        BindableProperty.Create(nameof(CurrentHours), typeof(double), typeof(GaugeView), 0d);

    /// <summary>
    /// Day and night hours are held separately from the total so that either can be shown against
    /// its own maximum.
    /// </summary>
    public static readonly BindableProperty DayHoursProperty =
        BindableProperty.Create(nameof(DayHours), typeof(double), typeof(GaugeView), 0d);

    public static readonly BindableProperty NightHoursProperty =
        BindableProperty.Create(nameof(NightHours), typeof(double), typeof(GaugeView), 0d);

    public static readonly BindableProperty CurrentMinutesProperty =
        BindableProperty.Create(nameof(CurrentMinutes), typeof(double), typeof(GaugeView), 0d);

    /// <summary>
    /// Display text; an empty string hides the credited trainer caption.
    /// </summary>
    public static readonly BindableProperty CreditedTrainerHoursProperty =
        BindableProperty.Create(nameof(CreditedTrainerHours), typeof(string), typeof(GaugeView), string.Empty);

    /// <summary>
    /// False by default, so the hours reading shows until a binding turns the badge on.
    /// </summary>
    public static readonly BindableProperty ShowBadgeProperty =
        BindableProperty.Create(nameof(ShowBadge), typeof(bool), typeof(GaugeView), false);

    /// <summary>
    /// The selected top-row total (total, day or night), which the gauge draws.
    /// </summary>
    public static readonly BindableProperty CurrentIndexProperty =
        BindableProperty.Create(nameof(CurrentIndex), typeof(int), typeof(GaugeView), 0);

    /// <summary>
    /// InitializeComponent loads the XAML layout and its bindings; the bound parts do not exist
    /// before it runs.
    /// </summary>
    public GaugeView()
    {
        InitializeComponent();
    }

    public string HeadingText
    {
        get => (string)GetValue(HeadingTextProperty);
        set => SetValue(HeadingTextProperty, value);
    }

    public double MaxHours
    {
        get => (double)GetValue(MaxHoursProperty);
        set => SetValue(MaxHoursProperty, value);
    }

    public double NightMaxHours
    {
        get => (double)GetValue(NightMaxHoursProperty);
        set => SetValue(NightMaxHoursProperty, value);
    }

    public double CurrentHours
    {
        get => (double)GetValue(CurrentHoursProperty);
        set => SetValue(CurrentHoursProperty, value);
    }

    public double DayHours
    {
        get => (double)GetValue(DayHoursProperty);
        set => SetValue(DayHoursProperty, value);
    }

    public double NightHours
    {
        get => (double)GetValue(NightHoursProperty);
        set => SetValue(NightHoursProperty, value);
    }

    public double CurrentMinutes
    {
        get => (double)GetValue(CurrentMinutesProperty);
        set => SetValue(CurrentMinutesProperty, value);
    }

    public string CreditedTrainerHours
    {
        get => (string)GetValue(CreditedTrainerHoursProperty);
        set => SetValue(CreditedTrainerHoursProperty, value);
    }

    public bool ShowBadge
    {
        get => (bool)GetValue(ShowBadgeProperty);
        set => SetValue(ShowBadgeProperty, value);
    }

    /// <summary>
    /// Defaults to 0, the first top-row item.
    /// </summary>
    public int CurrentIndex
    {
        get => (int)GetValue(CurrentIndexProperty);
        set => SetValue(CurrentIndexProperty, value);
    }
}
