using System.Diagnostics.CodeAnalysis;
using Colors = Logbook.MAUI.UI.Colors;

namespace Logbook.MAUI.Features.Dashboard.Views;

/// <summary>
/// One total in the dashboard's top row: icon, whole hours and a short postfix in the item's
/// colour. Position is the item's column, sent as the selected index when it is tapped.
/// </summary>
[ExcludeFromCodeCoverage]
public partial class DashboardHoursView : ContentView
{
    public static readonly BindableProperty TextColorProperty =
        BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(DashboardHoursView), Colors.White);

    public static readonly BindableProperty IconProperty =
        BindableProperty.Create(nameof(Icon), typeof(ImageSource), typeof(DashboardHoursView));

    public static readonly BindableProperty HoursProperty =
        BindableProperty.Create(nameof(Hours), typeof(int), typeof(DashboardHoursView), 0);

    public static readonly BindableProperty PostfixProperty =
        BindableProperty.Create(nameof(Postfix), typeof(string), typeof(DashboardHoursView), string.Empty);

    public DashboardHoursView()
    {
        InitializeComponent();
    }

    public Color TextColor
    {
        get => (Color)GetValue(TextColorProperty);
        set => SetValue(TextColorProperty, value);
    }

    public ImageSource Icon
    {
        get => (ImageSource)GetValue(IconProperty);
        set => SetValue(IconProperty, value);
    }

    public int Hours
    {
        get => (int)GetValue(HoursProperty);
        set => SetValue(HoursProperty, value);
    }

    public string Postfix
    {
        get => (string)GetValue(PostfixProperty);
        set => SetValue(PostfixProperty, value);
    }

    public int Position { get; set; }
}
