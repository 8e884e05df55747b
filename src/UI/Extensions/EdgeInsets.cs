using System.Diagnostics.CodeAnalysis;

namespace Logbook.MAUI.UI.Extensions;

/// <summary>
/// Builds a Thickness from named edges in XAML, for example {extensions:EdgeInsets Horizontal=16,
/// Top=8}. A side wins over Horizontal or Vertical, which win over All; edges left unset are 0.
/// </summary>
[ExcludeFromCodeCoverage]
[AcceptEmptyServiceProvider]
public class EdgeInsets : IMarkupExtension<Thickness>
{
    public double All { get; set; } = double.NaN;

    public double Horizontal { get; set; } = double.NaN;

    public double Vertical { get; set; } = double.NaN;

    public double Left { get; set; } = double.NaN;

    public double Top { get; set; } = double.NaN;

    public double Right { get; set; } = double.NaN;

    public double Bottom { get; set; } = double.NaN;

    public Thickness ProvideValue(IServiceProvider serviceProvider) =>
        new(Pick(Left, Horizontal), Pick(Top, Vertical), Pick(Right, Horizontal), Pick(Bottom, Vertical));

    object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);

    /// <summary>
    /// The first value that was set, side before axis before All.
    /// </summary>
    private double Pick(double side, double axis) =>
        !double.IsNaN(side) ? side : !double.IsNaN(axis) ? axis : !double.IsNaN(All) ? All : 0;
}
