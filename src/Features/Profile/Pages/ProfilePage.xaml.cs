/*
 * Profile screen page that receives its view model through the constructor and passes it to the
 * shared base page.
 */
using Logbook.MAUI.Features.Common.Pages;
using Logbook.MAUI.Features.Profile.Resources;
using Logbook.MAUI.UI;
using Logbook.MAUI.UI.Font;

namespace Logbook.MAUI.Features.Profile.Pages;

public partial class ProfilePage : BaseContentPage
{
	public ProfilePage(ProfilePageViewModel viewModel)
		: base(viewModel)
	{
		// Builds the controls declared in this page's XAML markup.
		InitializeComponent();
	}
}
