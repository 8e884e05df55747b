/*
 * Shows a dialog with an optional status message and returns an IDisposable handle.
 */
using System;

namespace Logbook.MAUI.Core.Dialog;

public interface IDialogService
{
    IDisposable Show(string statusMessage = null);
}
