/*
 * Opens a URI in a browser, with the MAUI launch mode choosing how it is shown.
 */
using Microsoft.Maui.ApplicationModel;
using System;
using System.Threading.Tasks;


namespace Logbook.MAUI.Core.Essentials;

public interface IBrowserService
{
    Task OpenUriAsync(Uri uri, BrowserLaunchMode browserLaunchMode);
}
