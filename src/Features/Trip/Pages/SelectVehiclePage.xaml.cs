using System.Diagnostics.CodeAnalysis;
using Logbook.MAUI.Features.Common.Pages;

namespace Logbook.MAUI.Features.Trip.Pages;

[ExcludeFromCodeCoverage]
public partial class SelectVehiclePage : BaseContentPage
{
    /// <summary>
    /// Lists the vehicles for a trip; a tap hands the vehicle back to the trip form.
    /// </summary>
    public SelectVehiclePage(SelectVehiclePageViewModel viewModel) : base(viewModel)
    {
        InitializeComponent();
    }
}
