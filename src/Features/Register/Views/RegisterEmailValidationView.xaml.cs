/*
 * Builds the registration email validation page, handing the view model to the base view
 * constructor, then loading its XAML.
 */
using System.Diagnostics.CodeAnalysis;
using Logbook.MAUI.Features.Common.Views;

namespace Logbook.MAUI.Features.Register.Views;

[ExcludeFromCodeCoverage]
public partial class RegisterEmailValidationView
{
    public RegisterEmailValidationView(RegisterEmailValidationViewModel viewModel)
        : base(viewModel)
    {
        // Creates the controls declared in the matching XAML markup.
        this.InitializeComponent();
    }
}
