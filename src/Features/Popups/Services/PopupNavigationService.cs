/*
 * Wraps the Mopups popup stack behind IPopupNavigationService. Show pushes a page on top, Hide
 * pops the topmost popup, and HideAll clears the stack. Each call awaits the injected navigator,
 * with animation turned on.
 */
using Mopups.Interfaces;
using Mopups.Pages;

namespace Logbook.MAUI.Features.Popups.Services;

public class PopupNavigationService : IPopupNavigationService
{
    IPopupNavigation _popupNavigation;

    public PopupNavigationService(IPopupNavigation popupNavigation)
    {
        _popupNavigation = popupNavigation;
    }

    public async Task Show(PopupPage page)
    {
        await _popupNavigation.PushAsync(page, true);
    }

    public async Task Hide()
    {
        await _popupNavigation.PopAsync(true);
    }

    public async Task HideAll()
    {
		await _popupNavigation.PopAllAsync(true);
	}
}
