/*
 * Popup page built on the Mopups base class, with its layout defined in paired XAML.
 */
using System.Diagnostics.CodeAnalysis;

namespace Logbook.MAUI.Features.Popups.Pages;

[ExcludeFromCodeCoverage]
public partial class TargetReachedPopupPage : Mopups.Pages.PopupPage
{
    public TargetReachedPopupPage()
    {
        // Builds the controls declared in the XAML; without this call the popup shows nothing.
        InitializeComponent();
    }
}
