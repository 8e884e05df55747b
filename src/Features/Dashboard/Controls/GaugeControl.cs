/*
 * Draws a gauge through a GaugeDrawable. The drawable gets getter lambdas for the hour values,
 * maxima, colors and thickness, so it reads the current property values each time it draws.
 * CurrentIndex is the exception: it is passed as a value. Only CurrentHours and MaxHours have a
 * change callback. That callback invalidates the view, runs an animation toward DayHours plus
 * NightHours, and then builds a new drawable. Changes to the other properties reach the screen
 * only when something else triggers a redraw.
 */
using System.Diagnostics.CodeAnalysis;
using Microsoft.Maui.Graphics;

namespace Logbook.MAUI.Features.Dashboard.Controls;

[ExcludeFromCodeCoverage]
public class GaugeControl : Microsoft.Maui.Controls.GraphicsView
{
    private double _animatedHours;
    /// <summary>
    /// Duration in milliseconds; it is cast to uint when passed to Animate.
    /// </summary>
    public double AnimationDuration { get; set; } = 1000; // Default: 1 second

    /// <summary>
    /// CurrentHours and MaxHours are the only properties wired to OnGaugePropertyChanged.
    /// </summary>
    public static readonly BindableProperty CurrentHoursProperty =
    BindableProperty.Create(nameof(CurrentHours), typeof(double), typeof(GaugeControl), 0.0, propertyChanged: OnGaugePropertyChanged);

    /// <summary>
    /// There is no change callback here. The drawable reads this value through its lambda at draw
    /// time.
    /// </summary>
    public static readonly BindableProperty NightHoursProperty =
    BindableProperty.Create(nameof(NightHours), typeof(double), typeof(GaugeControl), 0.0);

    public static readonly BindableProperty DayHoursProperty =
        BindableProperty.Create(nameof(DayHours), typeof(double), typeof(GaugeControl), 0.0);

    public static readonly BindableProperty DayHoursColorProperty =
        BindableProperty.Create(nameof(DayHoursColor), typeof(Color), typeof(GaugeControl), Logbook.MAUI.UI.Colors.DayHoursColor);

    public static readonly BindableProperty NightHoursColorProperty =
    BindableProperty.Create(nameof(NightHoursColor), typeof(Color), typeof(GaugeControl), Logbook.MAUI.UI.Colors.NightHoursColor);

    public static readonly BindableProperty GaugeBreadthColorProperty =
    BindableProperty.Create(nameof(GaugeBreadthColor), typeof(Color), typeof(GaugeControl), Logbook.MAUI.UI.Colors.DashboardGaugeBgColor);

    /// <summary>
    /// The default thickness of 80 reaches the drawable through the GaugeThickness lambda.
    /// </summary>
    public static readonly BindableProperty GaugeThicknessProperty =
        BindableProperty.Create(nameof(GaugeThickness), typeof(float), typeof(GaugeControl), 80f);

    public static readonly BindableProperty MaxHoursProperty =
    BindableProperty.Create(nameof(MaxHours), typeof(double), typeof(GaugeControl), 100.0, propertyChanged: OnGaugePropertyChanged);

    public static readonly BindableProperty NightMaxHoursProperty =
BindableProperty.Create(nameof(NightMaxHours), typeof(double), typeof(GaugeControl), 10.0);

    /// <summary>
    /// There is no change callback here. The drawable receives this value once when it is built, so
    /// a new index affects drawing only after DrawGauge builds a fresh drawable.
    /// </summary>
    public static readonly BindableProperty CurrentIndexProperty =
    BindableProperty.Create(nameof(CurrentIndex), typeof(int), typeof(GaugeControl), null);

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

    public GaugeControl()
    {
        // The lambdas read live property values. CurrentIndex is evaluated once, so this drawable
        // keeps whatever value the property held during construction.
        Drawable = new GaugeDrawable(
            () => CurrentHours,       // Dynamically track CurrentHours
            () => DayHours,           // Dynamically track DayHours
            () => NightHours,         // Dynamically track NightHours
            () => MaxHours,           // Dynamically track MaxHours
            () => NightMaxHours,           // Dynamically track NightMaxHours
            () => DayHoursColor,      // Dynamically track DayHoursColor
            () => NightHoursColor,    // Dynamically track NightHoursColor
            () => GaugeBreadthColor,  // Dynamically track GaugeBreadthColor
            () => GaugeThickness,     // Dynamically track GaugeThickness
            CurrentIndex); // Current value of CurrentIndex
    }

    private static void OnGaugePropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {

        if (bindable is not GaugeControl gauge)
        {
            return;
        }

        // Invalidate redraws with the current values right away. The animation target is DayHours
        // plus NightHours, not CurrentHours: with Day 12 and Night 3 the target is 15.
        gauge.Invalidate(); // Redraw when properties change

        // Animate the arc
        gauge.AnimateGauge(gauge.DayHours + gauge.NightHours);

        // Builds a new drawable so that the current CurrentIndex is captured again.
        gauge.DrawGauge();
    }

    public void AnimateGauge(double targetHours)
    {
        // Runs once for AnimationDuration milliseconds at 16 ms ticks, so the 1000 ms default
        // gives about 62 ticks. It invalidates when finished.
        this.Animate("GaugeAnimation",
            (progress) =>
            {
                // Every tick stores the final target whatever the progress, so there are no
                // in-between values; at progress 0.5 toward 15, the stored value is still 15.
                _animatedHours = targetHours; // Update hours
                return;
            },
            16, // ~60 FPS
            (uint)AnimationDuration, // Animation duration
            Easing.Linear, // Animation curve
            (v, c) => Invalidate(), // Redraw the control when animation is done
            () => false); // No repeat
    }

    private void DrawGauge()
    {
        // Uses the same lambdas as the constructor. The only effect of rebuilding is that
        // CurrentIndex is read again now.
        Drawable = new GaugeDrawable(
            () => CurrentHours,       // Dynamically track CurrentHours
            () => DayHours,           // Dynamically track DayHours
            () => NightHours,         // Dynamically track NightHours
            () => MaxHours,           // Dynamically track MaxHours
            () => NightMaxHours,           // Dynamically track NightMaxHours
            () => DayHoursColor,      // Dynamically track DayHoursColor
            () => NightHoursColor,    // Dynamically track NightHoursColor
            () => GaugeBreadthColor,  // Dynamically track GaugeBreadthColor
            () => GaugeThickness,     // Dynamically track GaugeThickness
            CurrentIndex); // Current value of CurrentIndex
    }
}
