/*
 * Code-behind for the finish-trip page: builds the layout and passes its view model to the base
 * page.
 */
using System.Diagnostics.CodeAnalysis;
using Logbook.MAUI.Features.Common.Pages;

namespace Logbook.MAUI.Features.Trip.Pages;

[ExcludeFromCodeCoverage]
public partial class FinishTripPage : BaseContentPage
{
    public FinishTripPage(FinishTripPageViewModel viewModel) : base(viewModel)
    {
        InitializeComponent();
    }
}
