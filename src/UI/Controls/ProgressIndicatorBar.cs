/*
 * Draws a strip of fixed-size BoxView marks and colours them from ActiveIndex. Changing
 * NumberOfIndicators runs BuildIndicators, which recreates every mark and then recolours them.
 * Changing ActiveIndex only recolours the existing marks through ShowProgress.
 */
using System.Diagnostics.CodeAnalysis;

namespace Logbook.MAUI.UI.Controls;

/// <summary>
/// A row of step marks for multi-step forms. Marks up to and including ActiveIndex (0-based) show
/// as done, the rest as still to come.
/// </summary>
[ExcludeFromCodeCoverage]
public class ProgressIndicatorBar : HorizontalStackLayout
{
    public static readonly BindableProperty ActiveIndexProperty =
        BindableProperty.Create(nameof(ActiveIndex), typeof(int), typeof(ProgressIndicatorBar), 0,
            propertyChanged: (bindable, _, _) => ((ProgressIndicatorBar)bindable).ShowProgress());

    /// <summary>
    /// A count of 0 or less leaves the bar empty, because the loop then adds nothing.
    /// </summary>
    public static readonly BindableProperty NumberOfIndicatorsProperty =
        BindableProperty.Create(nameof(NumberOfIndicators), typeof(int), typeof(ProgressIndicatorBar), 3,
            propertyChanged: (bindable, _, _) => ((ProgressIndicatorBar)bindable).BuildIndicators());

    public ProgressIndicatorBar()
    {
        Spacing = 6;
        // Builds the default three marks here because property callbacks do not fire for default
        // values. Without this call the bar would start empty.
        BuildIndicators();
    }

    public int ActiveIndex
    {
        get => (int)GetValue(ActiveIndexProperty);
        set => SetValue(ActiveIndexProperty, value);
    }

    public int NumberOfIndicators
    {
        get => (int)GetValue(NumberOfIndicatorsProperty);
        set => SetValue(NumberOfIndicatorsProperty, value);
    }

    private void BuildIndicators()
    {
        Clear();
        for (var i = 0; i < NumberOfIndicators; i++)
            Add(new BoxView { WidthRequest = 32, HeightRequest = 4, CornerRadius = 2 });

        ShowProgress();
    }

    private void ShowProgress()
    {
        // For example, with 4 marks and ActiveIndex 1, marks 0 and 1 get GARDANIAGreen100 and
        // marks 2 and 3 get BorderGray. A negative index leaves every mark BorderGray.
        for (var i = 0; i < Count; i++)
            ((BoxView)this[i]).Color = i <= ActiveIndex ? Colors.GARDANIAGreen100 : Colors.BorderGray;
    }
}
