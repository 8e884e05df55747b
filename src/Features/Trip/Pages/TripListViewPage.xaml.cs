/*
 * Page code-behind that passes its view model to the base page constructor, then loads its
 * markup-defined controls.
 */
using System.Diagnostics.CodeAnalysis;
using Logbook.MAUI.Features.Common.Pages;

namespace Logbook.MAUI.Features.Trip.Pages;

[ExcludeFromCodeCoverage]
public partial class TripListViewPage : BaseContentPage
{
    public TripListViewPage(TripListViewPageViewModel viewModel) : base(viewModel)
    {
        this.InitializeComponent();
    }
}
