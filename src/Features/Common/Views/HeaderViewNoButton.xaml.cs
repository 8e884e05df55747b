using System.Diagnostics.CodeAnalysis;

namespace Logbook.MAUI.Features.Common.Views;

/// <summary>
/// The title bar of HeaderView without the back arrow, for pages with nowhere to go back to.
/// </summary>
[ExcludeFromCodeCoverage]
public partial class HeaderViewNoButton : Grid
{
    public static readonly BindableProperty PageTitleProperty =
        BindableProperty.Create(nameof(PageTitle), typeof(string), typeof(HeaderViewNoButton), string.Empty);

    public HeaderViewNoButton()
    {
        InitializeComponent();
    }

    public string PageTitle
    {
        get => (string)GetValue(PageTitleProperty);
        set => SetValue(PageTitleProperty, value);
    }
}
