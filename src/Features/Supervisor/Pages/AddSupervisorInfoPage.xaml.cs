using System.Diagnostics.CodeAnalysis;
using Logbook.MAUI.Features.Common.Pages;

namespace Logbook.MAUI.Features.Supervisor.Pages;

[ExcludeFromCodeCoverage]
public partial class AddSupervisorInfoPage : BaseContentPage
{
    /// <summary>
    /// Explains who may supervise before the add supervisor form opens.
    /// </summary>
    public AddSupervisorInfoPage(AddSupervisorInfoPageViewModel viewModel) : base(viewModel)
    {
        InitializeComponent();
    }
}
