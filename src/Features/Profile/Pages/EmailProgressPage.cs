using Logbook.MAUI.Features.Common.Pages;

namespace Logbook.MAUI.Features.Profile.Pages;

/// <summary>
/// Code-behind of EmailProgressPage.xaml; EmailProgressPage.xaml.cs holds its view model.
/// </summary>
public partial class EmailProgressPage : BaseContentPage
{
    public EmailProgressPage(EmailProgressPageViewModel viewModel) : base(viewModel)
    {
        InitializeComponent();
    }
}
