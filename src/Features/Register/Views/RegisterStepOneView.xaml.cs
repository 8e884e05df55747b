/*
 * Passes its view model to the base content view's constructor, then builds the controls declared
 * in the paired XAML markup.
 */
using System.Diagnostics.CodeAnalysis;
using Logbook.MAUI.Features.Common.Views;

namespace Logbook.MAUI.Features.Register.Views;

[ExcludeFromCodeCoverage]
public partial class RegisterStepOneView : BaseContentView
{
    public RegisterStepOneView(RegisterStepOneViewModel viewModel) : base(viewModel)
    {
        InitializeComponent();
    }
}
