/*
 * Keeps the entry focusable by touch, but once the handler connects the soft keyboard no longer
 * appears on focus.
 */
using AndroidX.AppCompat.Widget;
using Microsoft.Maui.Handlers;

namespace Logbook.MAUI.Droid.Handlers;

public class NoKeyboardEntryHandler : EntryHandler
{
    protected override void ConnectHandler(AppCompatEditText platformView)
    {
        base.ConnectHandler(platformView);

        platformView.ShowSoftInputOnFocus = false;
        platformView.Focusable = true;
        platformView.FocusableInTouchMode = true;
    }
}
