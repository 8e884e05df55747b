/*
 * Tutorial page code-behind: passes its view model to the base page, then loads its XAML.
 */
using Logbook.MAUI.Features.Common.Pages;

namespace Logbook.MAUI.Features.Tutorial.Pages;

/// <summary>
///     The TutorialPage.
/// </summary>
public partial class TutorialPage : BaseContentPage
{
    public TutorialPage(TutorialPageViewModel viewModel) : base(viewModel)
    {
        InitializeComponent();
    }
}
