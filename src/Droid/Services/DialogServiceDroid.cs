/*
 * Shows the shared AndHUD progress overlay on the current activity, with the message when one is
 * given. The handler itself is returned, so disposing it dismisses the overlay.
 */
using AndroidHUD;
using Logbook.MAUI.Core.Dialog;
using Microsoft.Maui.ApplicationModel;

namespace Logbook.MAUI.Droid.Services;

public class DialogServiceDroid : IDialogService, IDisposable
{
    /// <inheritdoc/>
    public IDisposable Show(string? statusMessage = null)
    {
        if (!string.IsNullOrEmpty(statusMessage))
        {
            AndHUD.Shared.Show(Platform.CurrentActivity, statusMessage);
        }
        else
        {
            AndHUD.Shared.Show(Platform.CurrentActivity);
        }
        return this;
    }
    public void Dispose()
    {
        AndHUD.Shared.Dismiss();
    }

}
