/*
 * Declares the bindable properties of a gauge view: day, night and total hour figures, the colours
 * for the day and night parts and for the track, the track thickness, and separate upper limits
 * for the total and night scales. Each CLR property only wraps GetValue/SetValue on its
 * BindableProperty, so values set from code and from bindings share one store. Every property is
 * registered TwoWay, so a change on the control is pushed back to a bound source. The alias makes
 * Colors mean the app's own UI palette, which supplies the default colours.
 */
using Colors = Logbook.MAUI.UI.Colors;

namespace Logbook.MAUI.Features.Dashboard.Controls;

public partial class GaugeControlView
{
    public GaugeControlView()
    {
        // InitializeComponent builds the content declared in the matching XAML, so it has to run
        // before any element from that markup is used.
        InitializeComponent();
    }

    /// <summary>
    /// The default is written as 0.0 because a BindableProperty's default must match its declared
    /// type; a plain 0 would be an int and not a double.
    /// </summary>
    public static readonly BindableProperty CurrentHoursProperty =
        BindableProperty.Create(
            nameof(CurrentHours),
            typeof(double),
            typeof(GaugeControlView),
            0.0,
            BindingMode.TwoWay);

    public static readonly BindableProperty NightHoursProperty =
        BindableProperty.Create(
            nameof(NightHours),
            typeof(double),
            typeof(GaugeControlView),
            0.0,
            BindingMode.TwoWay);

    public static readonly BindableProperty DayHoursProperty =
        BindableProperty.Create(
            nameof(DayHours),
            typeof(double),
            typeof(GaugeControlView),
            0.0,
            BindingMode.TwoWay);

    public static readonly BindableProperty DayHoursColorProperty =
        BindableProperty.Create(
            nameof(DayHoursColor),
            typeof(Color),
            typeof(GaugeControlView),
            Colors.DayHoursColor,
            BindingMode.TwoWay);

    public static readonly BindableProperty NightHoursColorProperty =
        BindableProperty.Create(
            nameof(NightHoursColor),
            typeof(Color),
            typeof(GaugeControlView),
            Colors.NightHoursColor,
            BindingMode.TwoWay);

    public static readonly BindableProperty GaugeBreadthColorProperty =
        BindableProperty.Create(
            nameof(GaugeBreadthColor),
            typeof(Color),
            typeof(GaugeControlView),
            Colors.DashboardGaugeBgColor,
            BindingMode.TwoWay);


    /// <summary>
    /// The thickness is a float, so its default needs the f suffix, for the same type-matching
    /// reason as the 0.0 defaults.
    /// </summary>
    public static readonly BindableProperty GaugeThicknessProperty =
       BindableProperty.Create(
           nameof(GaugeThickness),
           typeof(float),
           typeof(GaugeControlView),
           80f,
           BindingMode.TwoWay);

    /// <summary>
    /// MaxHours (100) and NightMaxHours (10) are independent limits, and nothing here clamps the
    /// hour values to them, so a value above its limit is stored unchanged.
    /// </summary>
    public static readonly BindableProperty MaxHoursProperty =
        BindableProperty.Create(
            nameof(MaxHours),
            typeof(double),
            typeof(GaugeControlView),
            100d,
            BindingMode.TwoWay);

    public static readonly BindableProperty NightMaxHoursProperty =
        BindableProperty.Create(
            nameof(NightMaxHours),
            typeof(double),
            typeof(GaugeControlView),
            10d,
            BindingMode.TwoWay);


    public static readonly BindableProperty CurrentIndexProperty =
        BindableProperty.Create(
            nameof(CurrentIndex),
            typeof(int),
            typeof(GaugeControlView),
            defaultValue: null,
            defaultBindingMode: BindingMode.TwoWay);


    /// <summary>
    /// Credited trainer hours are kept as a string, not a number, and default to null, so anything
    /// that reads the value must handle null.
    /// </summary>
    public static readonly BindableProperty CreditedTrainerHoursProperty =
        BindableProperty.Create(
            nameof(CreditedTrainerHours),
            typeof(string),
            typeof(GaugeControlView),
            defaultValue: null,
            defaultBindingMode: BindingMode.TwoWay);


    public double CurrentHours
    {
        // No propertyChanged callbacks are registered, so setting a value only stores it and
        // raises the usual change notification used by bindings.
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

    public Color NightHoursColor
    {
        get => (Color)GetValue(NightHoursColorProperty);
        set => SetValue(NightHoursColorProperty, value);
    }

    public Color DayHoursColor
    {
        get => (Color)GetValue(DayHoursColorProperty);
        set => SetValue(DayHoursColorProperty, value);
    }

    public Color GaugeBreadthColor
    {
        get => (Color)GetValue(GaugeBreadthColorProperty);
        set => SetValue(GaugeBreadthColorProperty, value);
    }

    public float GaugeThickness
    {
        get => (float)GetValue(GaugeThicknessProperty);
        set => SetValue(GaugeThicknessProperty, value);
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

    public int CurrentIndex
    {
        get => (int)GetValue(CurrentIndexProperty);
        set => SetValue(CurrentIndexProperty, value);
    }

    public string CreditedTrainerHours
    {
        get => (string)GetValue(CreditedTrainerHoursProperty);
        set => SetValue(CreditedTrainerHoursProperty, value);
    }
}
