/*
 * Offers alerts and yes/no confirmations in two forms: awaitable tasks, and fire-and-forget calls
 * where a confirmation's answer arrives through a callback.
 */
using System;
using System.Threading.Tasks;

namespace Logbook.MAUI.Core.Essentials;

public interface IAlertService
{
    Task ShowAlertAsync(string title, string message, string cancel);

    Task<bool> ShowConfirmationAsync(string title, string message, string accept,
        string cancel);

    void ShowAlert(string title, string message, string cancel);

    void ShowConfirmation(string title, string message, Action<bool> callback,
        string accept, string cancel);
}
