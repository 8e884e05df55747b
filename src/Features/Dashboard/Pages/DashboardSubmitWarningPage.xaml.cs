/*
 * Page code-behind that passes its view model to the base page and intercepts web view navigation,
 * so that https links open in the system browser.
 */
using Logbook.MAUI.Features.Common.Pages;

namespace Logbook.MAUI.Features.Dashboard.Pages;

[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
public partial class DashboardSubmitWarningPage : BaseContentPage
{
    public DashboardSubmitWarningPage(DashboardSubmitWarningPageViewModel viewModel) : base(viewModel)
    {
        InitializeComponent();
    }

    void HtmlWebView_Navigating(System.Object sender, Microsoft.Maui.Controls.WebNavigatingEventArgs e)
    {
        // Only new-page loads of https addresses are diverted; any other scheme, and back, forward
        // or reload events, load in the web view as usual.
        if (e.NavigationEvent == Microsoft.Maui.WebNavigationEvent.NewPage && e.Url.StartsWith("https"))
        {
            e.Cancel = true;
            Microsoft.Maui.ApplicationModel.Browser.OpenAsync(e.Url, Microsoft.Maui.ApplicationModel.BrowserLaunchMode.SystemPreferred);
        }
    }
}
