using System.Diagnostics.CodeAnalysis;
using Logbook.MAUI.Features.Common.Pages;

namespace Logbook.MAUI.Features.Trip.Pages;

[ExcludeFromCodeCoverage]
public partial class TripDetailPage : BaseContentPage
{
    private readonly TripDetailPageViewModel _viewModel;

    /// <summary>
    /// View model is handed to the base page, which takes it as its own and holds the binding
    /// context.
    /// </summary>
    public TripDetailPage(TripDetailPageViewModel viewModel)
        : base(viewModel)
    {
        _viewModel = viewModel;
        // Loads the XAML-defined layout; must run before any named element is used.
        InitializeComponent();
    }

    /// <summary>
    /// The bound date is already updated when the picker reports it; the view model then works out
    /// the duration and the night-time limit again. The pickers also report the values bound while
    /// the page is built, before any trip is loaded; those are skipped.
    /// </summary>
    private void OnDateSelected(object sender, DateChangedEventArgs e)
    {
        if (_viewModel.TripItem != null)
            _viewModel.DateChangedCommand.Execute(e.NewDate);
    }

    private void OnTimeSelected(object sender, TimeChangedEventArgs e)
    {
        if (_viewModel.TripItem != null)
            _viewModel.TimeChangedCommand.Execute(e.NewTime);
    }
}
