/*
 * Builds the registration page: each step view gets its matching step view model from the page's
 * view model and goes into a container declared in the page markup.
 */
using CommunityToolkit.Mvvm.Input;
using Logbook.MAUI.Features.Common.Pages;
using Logbook.MAUI.Features.Register.Views;

namespace Logbook.MAUI.Features.Register.Pages
{
    public partial class RegisterPage
    {
        private RegisterPageViewModel? _viewModel;

        public RegisterPage(RegisterPageViewModel viewModel) : base(viewModel)
        {
            // Must run before InitStepViews, since it creates the containers that method fills.
            InitializeComponent();

            _viewModel = viewModel;
            // Runs after the field is set, because InitStepViews reads the step view models
            // through it.
            InitStepViews();
        }

        /// <summary>
        /// Set and initialize register step instances.
        /// </summary>
        private void InitStepViews()
        {
            var stepOneView = new RegisterStepOneView(_viewModel!.StepOneViewModel!);
            var emailValidationView = new RegisterEmailValidationView(_viewModel.EmailValidationStepViewModel!);
            var stepTwoView = new RegisterStepTwoView(_viewModel.StepTwoViewModel!);
            var stepThreeView = new RegisterStepThreeView(_viewModel.StepThreeViewModel!);

            StepOneContainer.Content        = stepOneView;
            EmailValidationContainer.Content = emailValidationView;
            StepTwoContainer.Content        = stepTwoView;
            StepThreeContainer.Content      = stepThreeView;
        }
    }
}
