using Logbook.MAUI.Features.Common.Pages;

using System.Diagnostics.CodeAnalysis;

namespace Logbook.MAUI.Features.ForgotPassword.Pages;

[ExcludeFromCodeCoverage]
public partial class PasswordResetCodePage : BaseContentPage
{
	/// <summary>
	/// The view model is injected and passed to the base page as the bindings' source.
	/// </summary>
	public PasswordResetCodePage(PasswordResetCodePageViewModel viewModel) : base(viewModel)
	{
        InitializeComponent();
    }
}
