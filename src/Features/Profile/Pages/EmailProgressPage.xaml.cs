/*
 * Page that passes its injected view model to BaseContentPage, then loads its XAML layout.
 */
using Logbook.MAUI.Features.Common.Pages;

namespace Logbook.MAUI.Features.Profile.Pages;

public partial class EmailProgressPage : BaseContentPage
{
    public EmailProgressPage(EmailProgressPageViewModel viewModel) : base(viewModel)
    {
        InitializeComponent();
    }
}
