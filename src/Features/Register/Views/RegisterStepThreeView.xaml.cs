/*
 * Code-behind for the third registration step view; hands its view model to the shared base view,
 * then loads its XAML.
 */
using System.Diagnostics.CodeAnalysis;
using Logbook.MAUI.Features.Common.Views;

namespace Logbook.MAUI.Features.Register.Views;

[ExcludeFromCodeCoverage]
public partial class RegisterStepThreeView : BaseContentView
{
    public RegisterStepThreeView(RegisterStepThreeViewModel viewModel)
        : base(viewModel)
    {
        // Builds the controls declared in the XAML, so named elements are null until it runs.
        InitializeComponent();
    }
}
