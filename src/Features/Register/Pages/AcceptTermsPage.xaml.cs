/*
 * Hosts the XAML-built terms page; a new-page navigation whose address starts with "https" is
 * opened in the system browser rather than inside the web view.
 */
#nullable disable
using System.Diagnostics.CodeAnalysis;
using Logbook.MAUI.Features.Common.Pages;

namespace Logbook.MAUI.Features.Register.Pages;

[ExcludeFromCodeCoverage]
public partial class AcceptTermsPage : BaseContentPage
{
    public AcceptTermsPage(AcceptTermsPageViewModel viewModel)
        : base(viewModel)
    {
        InitializeComponent();
    }

    void HtmlWebView_Navigating(object? sender, WebNavigatingEventArgs e)
    {
        if (e.NavigationEvent == WebNavigationEvent.NewPage &&
            e.Url.StartsWith("https"))
        {
            // Cancelling first keeps the web view on the terms content; other links load inline.
            e.Cancel = true;
            _ = Browser.OpenAsync(new Uri(e.Url));
        }
    }
}
