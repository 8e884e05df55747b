using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;

namespace Logbook.MAUI.Features.Common.Views;

/// <summary>
/// The title bar for pages that hide the Shell nav bar: a back arrow that runs BackNavCommand and
/// the page title.
/// </summary>
[ExcludeFromCodeCoverage]
public partial class HeaderView : Grid
{
    public static readonly BindableProperty PageTitleProperty =
        BindableProperty.Create(nameof(PageTitle), typeof(string), typeof(HeaderView), string.Empty);

    public static readonly BindableProperty BackNavCommandProperty =
        BindableProperty.Create(nameof(BackNavCommand), typeof(ICommand), typeof(HeaderView));

    public HeaderView()
    {
        InitializeComponent();
    }

    public string PageTitle
    {
        get => (string)GetValue(PageTitleProperty);
        set => SetValue(PageTitleProperty, value);
    }

    public ICommand BackNavCommand
    {
        get => (ICommand)GetValue(BackNavCommandProperty);
        set => SetValue(BackNavCommandProperty, value);
    }
}
