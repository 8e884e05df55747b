// Stand-in for Mopups.Interfaces.IPopupNavigation.
using Mopups.Pages;

namespace Mopups.Interfaces;

/// <summary>
/// The stack of open popups; the last page is the one on top.
/// </summary>
public interface IPopupNavigation
{
    IReadOnlyList<PopupPage> PopupStack { get; }

    Task PushAsync(PopupPage page, bool animate = true);

    Task PopAsync(bool animate = true);

    Task PopAllAsync(bool animate = true);
}
