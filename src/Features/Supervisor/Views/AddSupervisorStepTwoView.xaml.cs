using System.Diagnostics.CodeAnalysis;
using Logbook.MAUI.Features.Common.Views;

namespace Logbook.MAUI.Features.Supervisor.Views;

[ExcludeFromCodeCoverage]
public partial class AddSupervisorStepTwoView : BaseContentView
{
    public AddSupervisorStepTwoView(AddSupervisorStepTwoViewModel viewModel) : base(viewModel)
    {
        InitializeComponent();
    }

    /// <summary>
    /// Closes the state picker, so it is not left open over another step.
    /// </summary>
    public void ResetPicker()
    {
        StatePicker.Unfocus();
    }
}
