/*
 * Code-behind for the last supervisor form step: builds the layout and passes its view model to
 * the base view.
 */
using System.Diagnostics.CodeAnalysis;
using Logbook.MAUI.Features.Common.Views;

namespace Logbook.MAUI.Features.Supervisor.Views;

[ExcludeFromCodeCoverage]
public partial class AddSupervisorStepThreeView : BaseContentView
{
    public AddSupervisorStepThreeView(AddSupervisorStepThreeViewModel viewModel) : base(viewModel)
    {
        InitializeComponent();
    }
}
