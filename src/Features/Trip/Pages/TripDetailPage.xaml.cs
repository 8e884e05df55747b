using System.Diagnostics.CodeAnalysis;
using Logbook.MAUI.Features.Common.Pages;

namespace Logbook.MAUI.Features.Trip.Pages;

[ExcludeFromCodeCoverage]
public partial class TripDetailPage : BaseContentPage
{
    /// <summary>
    /// View model is handed to the base page, which takes it as its own.
    /// </summary>
    public TripDetailPage(TripDetailPageViewModel viewModel)
        : base(viewModel)
    {
        // Loads the XAML-defined layout; must run before any named element is used.
        InitializeComponent();
    }
}
