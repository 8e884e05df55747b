using Logbook.MAUI.Features.Common.Pages;

namespace Logbook.MAUI.Features.Login.Pages;

/// <summary>
/// The Login Page.
/// </summary>
public partial class LoginPage : BaseContentPage
{
    /// <summary>
    /// Initializes a new instance of the <see cref="LoginPage"/> class.
    /// </summary>
    /// <param name="viewModel">The viewmodel for this page.</param>
    public LoginPage(LoginPageViewModel viewModel)
        : base(viewModel)
    {
        // Builds the XAML tree after the base constructor has received the view model, so the
        // page's bindings have a source once created.
        this.InitializeComponent();
    }
}
