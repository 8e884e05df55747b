/*
 * Backs the page where a driver starts a new trip. It fills in the start location, supervisor,
 * vehicle and starting odometer, checks them, and hands a newly built trip to either the trip
 * detail page or the timed trip page. OnAppearing registers the messenger handlers and starts
 * InitData, and picker pages send their choices back as messages. A change to any of the four
 * checked properties reruns Validate. A single-slot semaphore lets the resume command for a stored
 * timed trip run one at a time.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Logbook.MAUI.Core.Essentials;
using Logbook.MAUI.Core.Extensions;
using Logbook.MAUI.Core.Logging;
using Logbook.MAUI.Core.Messenger;
using Logbook.MAUI.Core.Messenger.Messages;
using Logbook.MAUI.Core.Navigation;
using Logbook.MAUI.Features.Common.Pages;
using Logbook.MAUI.Features.Common.Resources;
using Logbook.MAUI.Features.Supervisor.Models;
using Logbook.MAUI.Features.Trip.Helpers;
using Logbook.MAUI.Features.Trip.Models;
using Logbook.MAUI.Features.Trip.Resources;
using Logbook.MAUI.Features.Trip.Services;
using Logbook.MAUI.Features.Vehicle.Models;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Logbook.MAUI.Features.Trip.Pages
{
    public partial class AddTripPageViewModel : BasePageViewModel, IQueryAttributable
    {
        private readonly IAddTripService _addTripService;
        private readonly IGeoLocationService _geoLocationService;
        private readonly IMessengerService _messengerService;
        private readonly IPreferenceService _preferenceService;
        private readonly ISecureStorageService _secureStorageService;
        private readonly ITripValidationService _tripValidationService;
        /// <summary>
        /// InitData sets this to false only as its last step, so if InitData throws before then,
        /// the flag stays true and the next OnAppearing starts InitData again.
        /// </summary>
        private bool _pageLoading;
        /// <summary>
        /// Each Validate call increments this and keeps its own number. A call that finishes after
        /// a newer one has started sees a mismatch and drops its result: if run 1 is still waiting
        /// when run 2 starts, run 1 returns with 1 != 2.
        /// </summary>
        private int _validationRun;
        /// <summary>
        /// Set from the "LandingPage" query value and passed on to the next page in both new-trip
        /// navigations, but only when it is non-empty.
        /// </summary>
        private string _pageNavigated;
        private readonly ILoggingService _loggingService;
        private readonly IAlertService _alertService;
        private readonly ITripStateStorage _tripStateStorage;
        /// <summary>
        /// One permit, so a second tap on resume waits for the first to finish instead of running
        /// alongside it.
        /// </summary>
        private readonly SemaphoreSlim _resumeGate = new(1, 1);

        public AddTripPageViewModel(
            INavigationService navigationService,
            IAddTripService addTripService,
            IGeoLocationService geoLocationService,
            IMessengerService messengerService,
            IPreferenceService preferenceService,
            ISecureStorageService secureStorageService,
            ITripValidationService tripValidationService,
            ILoggingService loggingService,
            IAlertService alertService,
            ITripStateStorage tripStateStorage) : base(navigationService)
        {
            _addTripService = addTripService;
            _geoLocationService = geoLocationService;
            _messengerService = messengerService;
            _preferenceService = preferenceService;
            _secureStorageService = secureStorageService;
            _tripValidationService = tripValidationService;
            // This stays true until InitData has filled every field once. Validate reads it to
            // hold back error display.
            _pageLoading = true;
            _loggingService = loggingService;
            _alertService = alertService;
            _tripStateStorage = tripStateStorage;
        }

        /// <summary>
        /// A timed trip counts as running only when stored state exists, has a TripItem, and that
        /// item's ItemGuid is non-empty. A null state gives false through the null-conditional
        /// check.
        /// </summary>
        private bool IsTimedTripRunning()
        {
            var state = _tripStateStorage.LoadState();
            return state?.TripItem is not null && !string.IsNullOrEmpty(state.TripItem.ItemGuid);
        }


        /// <summary>
        /// Only the "LandingPage" key is read. A null or non-string value leaves the previous value
        /// in place.
        /// </summary>
        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            if (query.ContainsKey("LandingPage"))
            {
                var landingPage = query["LandingPage"] as string;
                if (landingPage != null)
                    _pageNavigated = landingPage;
            }
        }

        public override void OnAppearing()
        {
            base.OnAppearing();
            // The handlers are registered on every appearance, and OnLogout removes the four
            // selection and refresh handlers.
            RegisterMessages();

            // This is re-read on each appearance because a timed trip may have started or ended
            // while another page was showing.
            HasOngoingTimedTrip = IsTimedTripRunning();

            // set UseOdometerInput
            UseOdometerInput = _preferenceService.UseOdometerInput;

            // This is not awaited, so the page shows at once and fields fill in as location and
            // lookups finish. It runs until the first fill-in is done, so coming back from a
            // picker page keeps what the user entered.
            if (_pageLoading)
                InitData().Forget();
        }

        [RelayCommand]
        private async Task NavigateToSelectSupervisor()
        {
            await NavigationService.NavigateToAsync("SelectSupervisorPage");
        }

        [RelayCommand]
        private async Task NavigateToSelectVehicle()
        {
            await NavigationService.NavigateToAsync("SelectVehiclePage");
        }

        [RelayCommand]
        private async Task NavigateToTripDetail()
        {
            //generate
            var tripGuid = Guid.NewGuid().ToString();
            // The driver id comes from secure storage under the "user_id" key.
            var driverId = await _secureStorageService.GetAsync("user_id");
            // EndOdometer equals StartOdometer, so a new trip starts with zero distance. SyncDate
            // is taken in UTC, while StartTripTime and TravelDate use local time.
            var trip = new TripDTO()
            {
                ItemGuid = tripGuid,
                DriverItemGuid = driverId,
                SyncDate = DateTime.UtcNow,
                StartTripTime = DateTime.Now,
                SupervisorItemGuid = SelectedSupervisor?.ItemGuid,
                VehicleItemGuid = SelectedVehicle?.ItemGuid,
                StartOdometer = StartOdometer,
                EndOdometer = StartOdometer,
                TravelDate = DateTime.Now,
                StartLocation = StartLocation,
                RealTimeTrip = true
            };

            // Besides the trip itself, this passes its guid as its own entry and passes the full
            // supervisor and vehicle objects, with "newTrip" set to true.
            var navigation = new Dictionary<string, object>
            {
                { "tripItem", trip },
                { "tripGuid", tripGuid },
                { "selectedSupervisor", SelectedSupervisor },
                { "selectedVehicle", SelectedVehicle },
                { "newTrip", true }
            };
            if (!string.IsNullOrEmpty(_pageNavigated))
                navigation.Add("LandingPage", _pageNavigated);

            await NavigationService.NavigateToAsync("TripDetailPage", true, navigation);
        }
        
        [RelayCommand]
        private async Task ResumeTimedTrip()
        {
            await _resumeGate.WaitAsync();
            try
            {
                // The check is repeated inside the gate, so if the timed trip ended while this
                // call waited, nothing happens.
                if (!IsTimedTripRunning())
                    return;

                // The navigation runs through the application dispatcher.
                await Application.Current.Dispatcher.DispatchAsync(async () =>
                {
                    await NavigationService.NavigateToAsync("TimedTripPage");
                });
            }
            catch (Exception ex)
            {
                // A failure is logged with a "where" tag and shown to the user as an alert. The
                // finally block releases the gate either way, so later taps are not blocked.
                _loggingService.LogException(ex, new Dictionary<string, string> { { "where", "Dashboard.ResumeTimedTripCore" } });
                await _alertService.ShowAlertAsync("Resume Timed Trip", "Unable to resume the timed trip. Please try again.", CommonResources.Ok);
            }
            finally
            {
                _resumeGate.Release();
            }
        }


        /// <summary>
        /// Builds the same trip as NavigateToTripDetail, but the dictionary has no separate
        /// "tripGuid" entry.
        /// </summary>
        [RelayCommand]
        private async Task NavigateToTimedTrip()
        {
            //generate
            var tripGuid = Guid.NewGuid().ToString();
            var driverId = await _secureStorageService.GetAsync("user_id");
            var trip = new TripDTO()
            {
                ItemGuid = tripGuid,
                DriverItemGuid = driverId,
                SyncDate = DateTime.UtcNow,
                StartTripTime = DateTime.Now,
                SupervisorItemGuid = SelectedSupervisor?.ItemGuid,
                VehicleItemGuid = SelectedVehicle?.ItemGuid,
                StartOdometer = StartOdometer,
                EndOdometer = StartOdometer,
                TravelDate = DateTime.Now,
                StartLocation = StartLocation,
                RealTimeTrip = true
            };

            var navigation = new Dictionary<string, object>
            {
                { "tripItem", trip },
                { "selectedSupervisor", SelectedSupervisor },
                { "selectedVehicle", SelectedVehicle },
                { "newTrip", true }
            };

            if (!string.IsNullOrEmpty(_pageNavigated))
                navigation.Add("LandingPage", _pageNavigated);

            await NavigationService.NavigateToAsync("TimedTripPage", true, navigation);
        }

        [RelayCommand]
        private void OnOdometerChanged(object obj)
        {
            // set odometer value
            int[] odometerDigits = (int[])obj;
            // The digits are joined and parsed, so [0,1,2,3,4] becomes "01234", which gives 1234.
            // If parsing fails, for example on an empty array or a value too large for int,
            // TryParse yields 0 and the start odometer becomes 0.
            int.TryParse(string.Join("", odometerDigits), out int odometerValue);
            StartOdometer = odometerValue;
        }

        private async Task InitData()
        {
            // Only the City of the first address is used, passed through ToSubString(40). With no
            // addresses, StartLocation keeps its current value.
            var addresses = (await _geoLocationService.GetAddressesAsync())?.ToList();
            if (addresses != null && addresses.Any())
                StartLocation = addresses.First().City.ToSubString(40);

            // This only asks the service when nothing is selected yet. A supervisor chosen on the
            // picker page before InitData finishes is kept.
            SelectedSupervisor ??= await _addTripService.SelectSupervisor();

            // Like the supervisor, a vehicle already chosen on the picker page is kept.
            SelectedVehicle ??= await _addTripService.SelectVehicle();

            // This is always recomputed, even when no vehicle is selected, in which case a null
            // vehicle id goes to the service.
            StartOdometer = await CalculateOdometer(SelectedVehicle?.ItemGuid);

            // Generated setters skip the change hook when a value is unchanged, so this call makes
            // sure validation runs at least once. Because _pageLoading is still true here, this
            // run sets only IsButtonEnabled.
            Validate();

            _pageLoading = false;
        }

        #region Messenger
        private void RegisterMessages()
        {
            _messengerService.Register<SupervisorSelectedMessage>(this, OnSupervisorSelected);
            _messengerService.Register<VehicleSelectedMessage>(this, OnVehicleSelected);
            _messengerService.Register<SupervisorRefreshMessage>(this, OnSupervisorRefreshed);
            _messengerService.Register<VehicleRefreshMessage>(this, OnVehicleRefreshed);
            _messengerService.Register<LogoutMessage>(this, OnLogout);
        }

        private void OnLogout(object sender, LogoutMessage message)
        {
            UnregisterMessages();
        }

        private void UnregisterMessages()
        {
            _messengerService.Unregister<SupervisorSelectedMessage>(this);
            _messengerService.Unregister<VehicleSelectedMessage>(this);
            _messengerService.Unregister<SupervisorRefreshMessage>(this);
            _messengerService.Unregister<VehicleRefreshMessage>(this);
        }

        /// <summary>
        /// A null selection is ignored and the current supervisor stays.
        /// </summary>
        private void OnSupervisorSelected(object recipient, SupervisorSelectedMessage supervisorSelectedMessage)
        {
            if (supervisorSelectedMessage.Value == null)
                return;

            SelectedSupervisor = supervisorSelectedMessage.Value;
        }

        /// <summary>
        /// Must be async void to match the messenger handler. Setting the vehicle and then its
        /// odometer each trigger Validate, and the run counter keeps the later result.
        /// </summary>
        private async void OnVehicleSelected(object recipient, VehicleSelectedMessage vehicleSelectedMessage)
        {
            if (vehicleSelectedMessage.Value == null)
                return;

            SelectedVehicle = vehicleSelectedMessage.Value;
            StartOdometer = await CalculateOdometer(SelectedVehicle.ItemGuid);
        }

        private void OnSupervisorRefreshed(object recipient, SupervisorRefreshMessage supervisorRefreshMessage)
        {
            // Only a Delete for the supervisor that is currently selected clears it. Clearing it
            // triggers Validate, which then reports the missing supervisor.
            if (SelectedSupervisor == null || supervisorRefreshMessage.Value is null ||
                supervisorRefreshMessage.CommandType != SupervisorCommandType.Delete)
                return;

            var supervisor = supervisorRefreshMessage.Value;
            if (SelectedSupervisor.ItemGuid != supervisor.ItemGuid)
                return;
            SelectedSupervisor = null;
        }

        private void OnVehicleRefreshed(object recipient, VehicleRefreshMessage vehicleRefreshMessage)
        {
            if (SelectedVehicle == null || vehicleRefreshMessage.Value is null ||
                vehicleRefreshMessage.CommandType != VehicleCommandType.Delete)
                return;

            var vehicle = vehicleRefreshMessage.Value;
            if (SelectedVehicle.ItemGuid != vehicle.ItemGuid)
                return;
            SelectedVehicle = null;
            // The odometer is reset along with the vehicle because it came from that vehicle.
            StartOdometer = 0;
        }

        #endregion

        /// <summary>
        /// This is async void because it is called from the generated property-changed hooks.
        /// Several calls can run at once, and only the last one started sets the visible state.
        /// </summary>
        private async void Validate()
        {
            // The run number and the loading flag are both captured before the await, so the flag
            // reflects the state when this run started, not when it ended.
            var validationRun = ++_validationRun;
            var pageLoading = _pageLoading;
            var checkData = await CheckData();
            if (validationRun != _validationRun)
                return;
            IsButtonEnabled = checkData;
            if (pageLoading)
                return;
            // Errors are shown only when the check failed and left a non-empty message.
            HasErrors = checkData is false && !string.IsNullOrEmpty(ValidationMessage);
        }

        /// <summary>
        /// The checks run in a fixed order and stop at the first failure, which writes its message.
        /// With both the location and the supervisor missing, only the location message is set. The
        /// odometer is checked last and needs the service. A full pass clears the message.
        /// </summary>
        private async Task<bool> CheckData()
        {
            if (string.IsNullOrEmpty(StartLocation))
            {
                ValidationMessage = TripResources.StartLocationErrorMessage;
                return false;
            }
            if (SelectedSupervisor == null)
            {
                ValidationMessage = TripResources.SelectSupervisorErrorMessage;
                return false;
            }
            if (SelectedVehicle == null)
            {
                ValidationMessage = TripResources.SelectVehicleErrorMessage;
                return false;
            }
            if (!await _tripValidationService.IsStartOdometerValid(StartOdometer, SelectedVehicle?.ItemGuid))
            {
                ValidationMessage = TripResources.AddTripOdometerErrorMessage;
                return false;
            }

            ValidationMessage = string.Empty;
            return true;
        }

        private async Task<int> CalculateOdometer(string vehicleId)
        {
            // Delegates to the service, which looks up the latest odometer reading for the given
            // vehicle id.
            return await _addTripService.FindLatestOdometerFromVehicle(vehicleId);
        }

        #region Properties

        [ObservableProperty]
        private string _validationMessage;

        [ObservableProperty]
        public bool _isButtonEnabled;

        [ObservableProperty]
        private bool _hasErrors;

        [ObservableProperty]
        private string _startLocation;

        [ObservableProperty]
        private SupervisorDTO _selectedSupervisor;

        [ObservableProperty]
        private VehicleDTO _selectedVehicle;

        [ObservableProperty]
        private int _startOdometer;

        [ObservableProperty]
        private bool _useOdometerInput;

        [ObservableProperty]
        private bool _hasOngoingTimedTrip;

        /// <summary>
        /// Only these four properties rerun validation; UseOdometerInput and HasOngoingTimedTrip do
        /// not.
        /// </summary>
        partial void OnStartLocationChanged(string value)
        {
            Validate();
        }

        partial void OnSelectedSupervisorChanged(SupervisorDTO value)
        {
            Validate();
        }

        partial void OnSelectedVehicleChanged(VehicleDTO value)
        {
            Validate();
        }

        partial void OnStartOdometerChanged(int value)
        {
            Validate();
        }
        #endregion

    }
}
