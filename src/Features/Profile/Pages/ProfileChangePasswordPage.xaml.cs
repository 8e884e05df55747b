/*
 * Page code-behind that hands its injected view model to the base page, then builds its
 * XAML-defined controls.
 */
using Logbook.MAUI.Features.Common.Pages;
using Logbook.MAUI.UI;

namespace Logbook.MAUI.Features.Profile.Pages
{
    public partial class ProfileChangePasswordPage : BaseContentPage
    {
        public ProfileChangePasswordPage(ProfileChangePasswordPageViewModel viewModel) : base(viewModel)
        {
            // Runs after the base constructor has received the view model.
            InitializeComponent();
        }
    }
}
