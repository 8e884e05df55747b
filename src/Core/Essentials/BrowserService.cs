using Microsoft.Maui.ApplicationModel;

namespace Logbook.MAUI.Core.Essentials;

/// <summary>
/// Opens links through the device browser.
/// </summary>
public class BrowserService : IBrowserService
{
    private readonly IBrowser _browser;

    public BrowserService(IBrowser browser)
    {
        _browser = browser;
    }

    public Task OpenUriAsync(Uri uri, BrowserLaunchMode browserLaunchMode)
        => _browser.OpenAsync(uri, browserLaunchMode);
}
