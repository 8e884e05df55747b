/*
 * Code-behind for a Mopups popup page that only loads its XAML-defined layout.
 */
using System.Diagnostics.CodeAnalysis;
using Logbook.MAUI.Features.Dashboard.Pages;
using Mopups.Pages;

namespace Logbook.MAUI.Features.Popups.Pages;

[ExcludeFromCodeCoverage]
public partial class AppMessagePopupPage : PopupPage
{
	public AppMessagePopupPage()
	{
		// Builds the controls declared in the paired XAML markup.
		InitializeComponent();
	}
}
