/*
 * Page code-behind that hands its view model to the base page constructor.
 */
using Logbook.MAUI.Features.Common.Pages;

namespace Logbook.MAUI.Features.Trip.Pages;

public partial class AddTripPage : BaseContentPage
{
    public AddTripPage(AddTripPageViewModel viewModel) : base(viewModel)
    {
        // Builds the controls declared in this page's XAML markup.
        InitializeComponent();
    }
}
