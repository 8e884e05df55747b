using Logbook.MAUI.Features.Common.Pages;

using System.Diagnostics.CodeAnalysis;

namespace Logbook.MAUI.Features.ForgotPassword.Pages;

[ExcludeFromCodeCoverage]
#pragma warning disable CS0618 // Type or member is obsolete
public partial class PasswordResetPage : BaseContentPage
#pragma warning restore CS0618 // Type or member is obsolete
{
	/// <summary>
	/// The view model is injected and passed to the base page, which sets it as
	/// BindingContext.
	/// </summary>
	public PasswordResetPage(PasswordResetPageViewModel viewModel) : base(viewModel)
	{
        InitializeComponent();
    }
}
