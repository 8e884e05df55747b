/*
 * Shows the account-deletion form, built by InitializeComponent, over the injected view model.
 */
using Logbook.MAUI.Features.Common.Pages;

namespace Logbook.MAUI.Features.Profile.Pages;

public partial class DeleteAccountPage : BaseContentPage
{
    public DeleteAccountPage(DeleteAccountPageViewModel viewModel) : base(viewModel)
    {
        InitializeComponent();
    }
}
