/*
 * Hosts the registration warning page and binds it to its view model. Links that would open a new
 * page inside the embedded web view are sent to the system browser instead.
 */
using System.Diagnostics.CodeAnalysis;
using Logbook.MAUI.Features.Common.Pages;
using Logbook.MAUI.Features.Register.Resources;

namespace Logbook.MAUI.Features.Register.Pages;

[ExcludeFromCodeCoverage]
public partial class RegisterWarningPage : BaseContentPage
{
    RegisterWarningPageViewModel? _viewModel;

    public RegisterWarningPage(RegisterWarningPageViewModel viewModel)
        : base(viewModel)
    {
        InitializeComponent();
        _viewModel = viewModel;
    }

    private void HtmlWebView_Navigating(object sender, WebNavigatingEventArgs e)
    {
        if (e.NavigationEvent == WebNavigationEvent.NewPage && e.Url.StartsWith("https"))
        {
            // Cancelling keeps the web view on the warning content. Only https links that start a
            // new page are redirected; any other navigation goes ahead in the web view.
            e.Cancel = true;
            Browser.OpenAsync(new Uri(e.Url), BrowserLaunchMode.SystemPreferred);
        }
    }
}
