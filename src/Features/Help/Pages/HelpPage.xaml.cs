/*
 * Help page that passes its view model to the base page constructor.
 */
namespace Logbook.MAUI.Features.Help.Pages;

public partial class HelpPage : global::Logbook.MAUI.Features.Common.Pages.BaseContentPage
{
	public HelpPage(HelpPageViewModel viewModel) : base(viewModel)
	{
		// Builds the XAML-declared layout after the base constructor has run.
		InitializeComponent();
	}
}
