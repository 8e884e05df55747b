using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Logbook.MAUI.Core.Essentials;
using Logbook.MAUI.Core.Extensions;
using Logbook.MAUI.Core.Navigation;
using Logbook.MAUI.Core.Timer;
using Logbook.MAUI.Features.Common.Pages;
using Logbook.MAUI.Features.Common.Resources;
using Logbook.MAUI.Features.Supervisor.Models;
using Logbook.MAUI.Features.Trip.Helpers;
using Logbook.MAUI.Features.Trip.Models;
using Logbook.MAUI.Features.Trip.Resources;
using Logbook.MAUI.Features.Vehicle.Models;

namespace Logbook.MAUI.Features.Trip.Pages;

/// <summary>
/// Times a trip live. The trip in progress is kept in ITripStateStorage, so the same trip comes
/// back after a restart; one instance serves the app, so the shell can load it before opening
/// the page.
/// </summary>
public partial class TimedTripPageViewModel : BasePageViewModel, IQueryAttributable
{
    private readonly ITimerService _timerService;
    private readonly ITripStateStorage _tripStateStorage;
    private readonly IAlertService _alertService;
    private TimedTripState _state;
    private CancellationTokenSource _clockCts;

    /// <summary>
    /// Time since the trip started, as hours:minutes:seconds.
    /// </summary>
    [ObservableProperty]
    private string _formattedTime = FormatElapsed(TimeSpan.Zero);

    public TimedTripPageViewModel(
        INavigationService navigationService,
        ITimerService timerService,
        ITripStateStorage tripStateStorage,
        IAlertService alertService) : base(navigationService)
    {
        _timerService = timerService;
        _tripStateStorage = tripStateStorage;
        _alertService = alertService;
    }

    /// <summary>
    /// A trip from the add trip page replaces any saved one and is saved at once. Returning to the
    /// page passes nothing, or the same trip again, and the running trip is kept.
    /// </summary>
    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (!query.TryGetValue("tripItem", out var value) || value is not TripDTO trip ||
            trip.ItemGuid == _tripStateStorage.LoadState()?.TripItem?.ItemGuid)
            return;

        // The timer of an abandoned trip is reset so the new one starts from its own start time.
        if (_timerService.TimerRunning)
            _timerService.ClearTimer();

        _tripStateStorage.SaveState(new TimedTripState
        {
            TripItem = trip,
            SelectedSupervisor = query.TryGetValue("selectedSupervisor", out var supervisor) ? supervisor as SupervisorDTO : null,
            SelectedVehicle = query.TryGetValue("selectedVehicle", out var vehicle) ? vehicle as VehicleDTO : null,
            LandingPage = query.TryGetValue("LandingPage", out var page) ? page as string : null
        });
    }

    public override void OnAppearing()
    {
        base.OnAppearing();
        StartTimingAsync().Forget();
    }

    /// <summary>
    /// The clock only ticks while the page is shown; the timer itself keeps running.
    /// </summary>
    public override void OnNavigatedFrom()
    {
        StopClock();
        base.OnNavigatedFrom();
    }

    /// <summary>
    /// Loads the saved trip and starts the timer from the trip's own start, so time spent while
    /// the app was closed is counted. Nothing happens when no trip is saved.
    /// </summary>
    public async Task LoadSavedState()
    {
        _state = _tripStateStorage.LoadState();
        if (_state?.TripItem is null)
            return;

        if (!_timerService.TimerRunning)
            await _timerService.StartTimer(_state.TripItem.StartTripTime?.ToUniversalTime());

        UpdateFormattedTime();
    }

    /// <summary>
    /// The hardware back button and the header's back button both ask before the trip is thrown
    /// away; answering no keeps timing.
    /// </summary>
    public async Task HandleBackButtonAsync()
    {
        var cancelTrip = await _alertService.ShowConfirmationAsync(TripResources.CancelTripTitle,
            TripResources.CancelTripMessage, CommonResources.Yes, CommonResources.No);
        if (!cancelTrip)
            return;

        StopClock();
        _timerService.ClearTimer();
        _tripStateStorage.ClearState();
        _state = null;
        FormattedTime = FormatElapsed(TimeSpan.Zero);

        await NavigationService.GoBackAsync(true);
    }

    protected override Task ShellGoBackAsync() => HandleBackButtonAsync();

    /// <summary>
    /// Ends timing now and hands the trip, with its end time, to the finish page. The saved state
    /// stays until the trip is saved, so going back resumes it.
    /// </summary>
    [RelayCommand]
    private async Task Stop()
    {
        if (_state?.TripItem is null)
            return;

        StopClock();
        _timerService.StopTimer();

        var trip = (TripDTO)_state.TripItem.Clone();
        trip.EndTripTime = _timerService.Now;

        var navigation = new Dictionary<string, object>
        {
            { "tripItem", trip },
            { "tripGuid", trip.ItemGuid },
            { "selectedSupervisor", _state.SelectedSupervisor },
            { "selectedVehicle", _state.SelectedVehicle }
        };
        if (!string.IsNullOrEmpty(_state.LandingPage))
            navigation.Add("LandingPage", _state.LandingPage);

        await NavigationService.NavigateToAsync("FinishTripPage", true, navigation);
    }

    private async Task StartTimingAsync()
    {
        await LoadSavedState();
        if (_state?.TripItem is null)
            return;

        StopClock();
        _clockCts = new CancellationTokenSource();
        RunClockAsync(_clockCts.Token).Forget();
    }

    private async Task RunClockAsync(CancellationToken token)
    {
        while (!token.IsCancellationRequested)
        {
            UpdateFormattedTime();
            await Task.Delay(1000);
        }
    }

    private void StopClock() => _clockCts?.Cancel();

    private void UpdateFormattedTime()
    {
        if (_state?.TripItem?.StartTripTime is DateTime start)
            FormattedTime = FormatElapsed(_timerService.Now - start);
    }

    private static string FormatElapsed(TimeSpan elapsed)
        => $"{(int)elapsed.TotalHours:00}:{elapsed.Minutes:00}:{elapsed.Seconds:00}";
}
