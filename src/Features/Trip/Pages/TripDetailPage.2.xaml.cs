using Logbook.MAUI.Features.Common.Pages;
using Logbook.MAUI.Features.Trip.ViewModels;
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Platform;
using System.Diagnostics.CodeAnalysis;

namespace Logbook.MAUI.Features.Trip.Pages;

[ExcludeFromCodeCoverage]
public partial class TripDetailPage : BaseContentPage
{
    /// <summary>
    /// The view model comes in through the constructor and goes to the base page, which holds the
    /// binding context.
    /// </summary>
    public TripDetailPage(TripDetailPageViewModel viewModel) : base(viewModel)
    {
        // Builds the controls defined in the page's XAML.
        InitializeComponent();
    }
}
