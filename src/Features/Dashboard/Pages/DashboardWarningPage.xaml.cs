/*
 * Code-behind for a page that passes its view model to the base page and opens tapped new-page
 * HTTPS links in the system browser instead of its web view.
 */
using Logbook.MAUI.Features.Common.Pages;
using System.Diagnostics.CodeAnalysis;

namespace Logbook.MAUI.Features.Dashboard.Pages;

[ExcludeFromCodeCoverage]
public partial class DashboardWarningPage : BaseContentPage
{
	public DashboardWarningPage(DashboardWarningPageViewModel viewModel)
		: base(viewModel)
	{
        InitializeComponent();
    }

    private void HtmlWebView_Navigating(object sender, WebNavigatingEventArgs e)
    {
        if (e.NavigationEvent == WebNavigationEvent.NewPage && e.Url.StartsWith("https"))
        {
            // Cancelling keeps the web view on its current content; other URLs and navigation
            // types are not cancelled.
            e.Cancel = true;
            Browser.OpenAsync(new Uri(e.Url), BrowserLaunchMode.SystemPreferred);
        }
    }
}
