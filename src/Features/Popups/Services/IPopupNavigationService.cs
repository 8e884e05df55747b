/*
 * Shows a Mopups popup page, and hides one popup or all of them.
 */
using Mopups.Pages;
using System.Threading.Tasks;

namespace Logbook.MAUI.Features.Popups.Services;

public interface IPopupNavigationService
{
    Task Show(PopupPage page);

    Task Hide();

    Task HideAll();
}
