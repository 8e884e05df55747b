/*
 * Shows alerts and yes/no confirmations on the page of the first window. The awaitable forms
 * finish when the user answers; the void forms return before that.
 */
using Microsoft.Maui.Controls;

namespace Logbook.MAUI.Core.Essentials;

/// <summary>
/// Shows alerts on the page of the app's window.
/// </summary>
public class AlertService : IAlertService
{
    /// <summary>
    /// This is read on every call, so it follows the page the first window shows now. It is null
    /// when there is no app or window.
    /// </summary>
    private static Page CurrentPage => Application.Current?.Windows.FirstOrDefault()?.Page;

    public Task ShowAlertAsync(string title, string message, string cancel)
        => CurrentPage.DisplayAlertAsync(title, message, cancel);

    public Task<bool> ShowConfirmationAsync(string title, string message, string accept, string cancel)
        => CurrentPage.DisplayAlertAsync(title, message, accept, cancel);

    /// <summary>
    /// The returned task is dropped, so this returns before the alert is closed.
    /// </summary>
    public void ShowAlert(string title, string message, string cancel)
        => ShowAlertAsync(title, message, cancel);

    /// <summary>
    /// The callback gets the answer after the user taps. A null callback still shows the alert.
    /// </summary>
    public async void ShowConfirmation(string title, string message, Action<bool> callback, string accept, string cancel)
        => callback?.Invoke(await ShowConfirmationAsync(title, message, accept, cancel));
}
