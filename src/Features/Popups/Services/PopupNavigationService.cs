using Mopups.Interfaces;
using Mopups.Pages;

namespace Logbook.MAUI.Features.Popups.Services;

/// <summary>
/// Wraps the Mopups popup stack; every call animates, and Hide removes only the topmost popup.
/// </summary>
public class PopupNavigationService : IPopupNavigationService
{
    IPopupNavigation cts;

    public PopupNavigationService(IPopupNavigation popupNavigation)
    {
        cts = popupNavigation;
    }

    public async Task Show(PopupPage page)
    {
        await cts.PushAsync(page, true);
    }

    public async Task Hide()
    {
        await cts.PopAsync(true);
    }

    public async Task HideAll()
    {
		await cts.PopAllAsync(true);
	}
}
