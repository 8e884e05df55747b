using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Logbook.MAUI.Core.Essentials;
using Logbook.MAUI.Core.Extensions;
using Logbook.MAUI.Core.Navigation;
using Logbook.MAUI.Core.Timer;
using Logbook.MAUI.Features.Common.Pages;
using Logbook.MAUI.Features.Supervisor.Models;
using Logbook.MAUI.Features.Trip.Helpers;
using Logbook.MAUI.Features.Trip.Models;
using Logbook.MAUI.Features.Trip.Services;
using Logbook.MAUI.Features.Vehicle.Models;

namespace Logbook.MAUI.Features.Trip.Pages;

/// <summary>
/// Closes a timed trip: the driver adds where it ended and the end odometer, then saves it with
/// its timed start and end, or opens the full trip details to change more.
/// </summary>
public partial class FinishTripPageViewModel : BasePageViewModel, IQueryAttributable
{
    private readonly IAddTripService _addTripService;
    private readonly ITripValidationService _tripValidationService;
    private readonly IGeoLocationService _geoLocationService;
    private readonly IPreferenceService _preferenceService;
    private readonly ITimerService _timerService;
    private readonly ITripStateStorage _tripStateStorage;
    private SupervisorDTO _selectedSupervisor;
    private VehicleDTO _selectedVehicle;
    private string _landingPage;

    [ObservableProperty]
    private TripDTO _tripItem;

    [ObservableProperty]
    private string _tripDuration;

    [ObservableProperty]
    private string _endLocation;

    [ObservableProperty]
    private int _endOdometer;

    [ObservableProperty]
    private bool _useOdometerInput;

    [ObservableProperty]
    private bool _isButtonEnabled;

    [ObservableProperty]
    private string _validationMessage;

    [ObservableProperty]
    private bool _hasErrors;

    public FinishTripPageViewModel(
        INavigationService navigationService,
        IAddTripService addTripService,
        ITripValidationService tripValidationService,
        IGeoLocationService geoLocationService,
        IPreferenceService preferenceService,
        ITimerService timerService,
        ITripStateStorage tripStateStorage) : base(navigationService)
    {
        _addTripService = addTripService;
        _tripValidationService = tripValidationService;
        _geoLocationService = geoLocationService;
        _preferenceService = preferenceService;
        _timerService = timerService;
        _tripStateStorage = tripStateStorage;
    }

    /// <summary>
    /// The trip arrives from the timed trip page with its start and end already set.
    /// </summary>
    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (!query.TryGetValue("tripItem", out var value) || value is not TripDTO trip)
            return;

        _selectedSupervisor = query.TryGetValue("selectedSupervisor", out var supervisor) ? supervisor as SupervisorDTO : null;
        _selectedVehicle = query.TryGetValue("selectedVehicle", out var vehicle) ? vehicle as VehicleDTO : null;
        _landingPage = query.TryGetValue("LandingPage", out var page) ? page as string : null;

        TripItem = trip;
        TripDuration = (trip.EndTripTime.Value - trip.StartTripTime.Value).ToFormattedDuration();
        EndLocation = trip.FinishLocation;
        EndOdometer = trip.EndOdometer;
    }

    public override void OnAppearing()
    {
        base.OnAppearing();
        UseOdometerInput = _preferenceService.UseOdometerInput;
        InitData().Forget();
    }

    [RelayCommand]
    private void OnEndOdometerChanged(object obj)
    {
        // The odometer control sends one int per digit, e.g. [0,1,2,0,5] gives 1205.
        int.TryParse(string.Join("", (int[])obj), out var result);
        EndOdometer = result;
    }

    /// <summary>
    /// Saves the trip with its timed start and end. Night time is the driver's own selection, made
    /// through Change Details, so Finish saves day driving. The timer and the saved state end with it.
    /// </summary>
    [RelayCommand]
    private async Task Finish()
    {
        ApplyFields();
        await _addTripService.AddOrUpdateTripAsync(TripItem);

        _timerService.ClearTimer();
        _tripStateStorage.ClearState();

        await NavigationService.NavigateToAsync("///DashboardPage");
    }

    /// <summary>
    /// Opens the trip as a new, unsaved trip on the detail page, which saves it.
    /// </summary>
    [RelayCommand]
    private async Task ChangeDetails()
    {
        ApplyFields();
        var navigation = new Dictionary<string, object>
        {
            { "tripItem", TripItem },
            { "tripGuid", TripItem.ItemGuid },
            { "selectedSupervisor", _selectedSupervisor },
            { "selectedVehicle", _selectedVehicle },
            { "newTrip", true }
        };
        if (!string.IsNullOrEmpty(_landingPage))
            navigation.Add("LandingPage", _landingPage);

        await NavigationService.NavigateToAsync("TripDetailPage", true, navigation);
    }

    /// <summary>
    /// Fills the end location from the device's position when none is entered yet.
    /// </summary>
    private async Task InitData()
    {
        if (string.IsNullOrEmpty(EndLocation))
        {
            var addresses = (await _geoLocationService.GetAddressesAsync())?.ToList();
            if (addresses != null && addresses.Any())
                EndLocation = addresses.First().City.ToSubString(40);
        }

        Validate();
    }

    private void ApplyFields()
    {
        TripItem.FinishLocation = EndLocation;
        TripItem.EndOdometer = EndOdometer;
        TripItem.TravelDate = TripItem.StartTripTime.Value;
    }

    /// <summary>
    /// Runs the same checks as the trip detail page; the first failure's message is shown.
    /// </summary>
    private async void Validate()
    {
        if (TripItem == null)
            return;

        ApplyFields();
        var start = TripItem.StartTripTime.Value;
        var end = TripItem.EndTripTime.Value;
        var result = await _tripValidationService.IsTripValid(TripItem, start.Date, end.Date, start.TimeOfDay,
            end.TimeOfDay, _selectedSupervisor, _selectedVehicle, false);

        IsButtonEnabled = result.IsValid;
        ValidationMessage = result.ValidationMessage;
        HasErrors = !result.IsValid && !string.IsNullOrEmpty(ValidationMessage);
    }

    partial void OnEndLocationChanged(string value) => Validate();

    partial void OnEndOdometerChanged(int value) => Validate();
}
