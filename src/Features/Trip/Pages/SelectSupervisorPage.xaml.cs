using System.Diagnostics.CodeAnalysis;
using Logbook.MAUI.Features.Common.Pages;

namespace Logbook.MAUI.Features.Trip.Pages;

[ExcludeFromCodeCoverage]
public partial class SelectSupervisorPage : BaseContentPage
{
    /// <summary>
    /// Lists the supervisors for a trip; a tap hands the supervisor back to the trip form.
    /// </summary>
    public SelectSupervisorPage(SelectSupervisorPageViewModel viewModel) : base(viewModel)
    {
        InitializeComponent();
    }
}
