// Stand-in for Mopups.Services.MopupService and its PopupNavigation.
using Mopups.Interfaces;
using Mopups.Pages;

namespace Mopups.Services;

/// <summary>
/// The app-wide popup stack.
/// </summary>
public static class MopupService
{
    public static IPopupNavigation Instance { get; } = new PopupNavigation();
}

/// <summary>
/// Keeps the open popups in order. A pushed page joins the app's window, so app resources reach
/// it and MAUI lets it appear, and gets its appearing call; a removed page gets its disappearing
/// call and leaves the window. With no platform to draw on, the stack is what is shown.
/// </summary>
public class PopupNavigation : IPopupNavigation
{
    readonly List<PopupPage> _popupStack = [];

    public IReadOnlyList<PopupPage> PopupStack => _popupStack;

    public Task PushAsync(PopupPage page, bool animate = true)
    {
        if (_popupStack.Contains(page))
            throw new InvalidOperationException("The page has already been pushed.");

        page.Parent = Application.Current?.Windows.FirstOrDefault();
        _popupStack.Add(page);
        ((IPageController)page).SendAppearing();
        return Task.CompletedTask;
    }

    public Task PopAsync(bool animate = true)
    {
        if (_popupStack.Count == 0)
            throw new InvalidOperationException("PopupStack is empty.");

        var page = _popupStack[^1];
        _popupStack.RemoveAt(_popupStack.Count - 1);
        ((IPageController)page).SendDisappearing();
        page.Parent = null;
        return Task.CompletedTask;
    }

    public async Task PopAllAsync(bool animate = true)
    {
        while (_popupStack.Count > 0)
            await PopAsync(animate);
    }
}
