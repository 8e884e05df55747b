/*
 * Backs the page where a logged drive is created or edited. The navigation query supplies or
 * fetches the trip, copies its values into bindable properties and completes _tripLoaded.
 * OnNavigatedTo registers messenger handlers and, once that signal fires, fills in odometer,
 * supervisor and vehicle defaults. Every edit to a bound field runs a short debounced validation
 * that copies the fields into TripItem, compares them with a clone taken at load, and sets the
 * save button and error text. Saving or deleting goes through the trip service, clears the timer
 * and stored trip state, then returns to the dashboard.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Logbook.MAUI.Core.Dialog;
using Logbook.MAUI.Core.Essentials;
using Logbook.MAUI.Core.Exceptions;
using Logbook.MAUI.Core.Extensions;
using Logbook.MAUI.Core.Messenger;
using Logbook.MAUI.Core.Messenger.Messages;
using Logbook.MAUI.Core.Navigation;
using Logbook.MAUI.Core.Timer;
using Logbook.MAUI.Features.Common.Pages;
using Logbook.MAUI.Features.Common.Resources;
using Logbook.MAUI.Features.Common.Services;
using Logbook.MAUI.Features.Supervisor.Models;
using Logbook.MAUI.Features.Trip.Helpers;
using Logbook.MAUI.Features.Trip.Models;
using Logbook.MAUI.Features.Trip.Resources;
using Logbook.MAUI.Features.Trip.Services;
using Logbook.MAUI.Features.Vehicle.Models;
using Logbook.MAUI.Mappings;
namespace Logbook.MAUI.Features.Trip.Pages
{
    public partial class TripDetailPageViewModel : CommonPageViewModel, IQueryAttributable
    {
        private readonly IAddTripService _addTripService;
        private readonly IPreferenceService _preferenceService;
        private readonly IActionSheetService _actionSheetService;
        private readonly IDialogService _dialogService;
        private readonly IAlertService _alertService;
        private readonly IMessengerService _messengerService;
        private readonly ITripValidationService _tripValidationService;
        private readonly ITimerService _timerService;
        private readonly ITripStateStorage _tripStateStorage;
        /// <summary>
        /// Gates HandleTripValidation: it is false while InitData fills in defaults and is set true
        /// at its end. EmailSupervisorAsync and DeleteTripAsync reset it, and later edits are then
        /// not validated.
        /// </summary>
        private bool _tripInitialised = false;
        /// <summary>
        /// Holds the pending debounce wait of HandleTripValidation, so each new call can cancel the
        /// one before it.
        /// </summary>
        private CancellationTokenSource? _validationCts;
        private string _pageToNavigate = string.Empty;
        /// <summary>
        /// A clone of the trip as loaded. HasTripChanged compares against it, so an existing trip
        /// with no edits keeps the save button disabled.
        /// </summary>
        private TripDTO _existingTrip;
        /// <summary>
        /// Completed by ApplyQueryAttributes and awaited by InitData, which may start before a
        /// fetched trip arrives. RunContinuationsAsynchronously queues InitData's continuation
        /// instead of running it inside the TrySetResult call.
        /// </summary>
        private readonly TaskCompletionSource _tripLoaded = new(TaskCreationOptions.RunContinuationsAsynchronously);

        public TripDetailPageViewModel(
            INavigationService navigationService,
            ILogbookService logbookService,
            IMessengerService messengerService,
            IAlertService alertService,
            IAddTripService addTripService,
            IPreferenceService preferenceService,
            IActionSheetService actionSheetService,
            IDialogService dialogService,
            ITripValidationService tripValidationService,
            ITimerService timerService,
            ITripStateStorage tripStateStorage) : base(navigationService, logbookService, messengerService, alertService)
        {
            _addTripService = addTripService;
            _preferenceService = preferenceService;
            _actionSheetService = actionSheetService;
            _dialogService = dialogService;
            _alertService = alertService;
            _messengerService = messengerService;
            _tripValidationService = tripValidationService;
            _timerService = timerService;
            _tripStateStorage = tripStateStorage;
        }

        [ObservableProperty]
        private TripDTO _tripItem;
        /// <summary>
        /// RequiresNightConfirmation reads this value, so changes here also notify that property.
        /// </summary>
        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(RequiresNightConfirmation))]
        private SupervisorDTO _selectedSupervisor;
        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(RequiresNightConfirmation))]
        private int _selectedDarkHours = 0;
        [ObservableProperty]
        private VehicleDTO _selectedVehicle;
        [ObservableProperty]
        private string _startLocation;
        [ObservableProperty]
        private string _endLocation;
        [ObservableProperty]
        private int _startOdometer;
        [ObservableProperty]
        private int _endOdometer;
        [ObservableProperty]
        private DateTime _startDate;
        [ObservableProperty]
        private DateTime _endDate;
        [ObservableProperty]
        private TimeSpan _startTime;
        [ObservableProperty]
        private TimeSpan _endTime;
        [ObservableProperty]
        private bool _useOdometerInput;
        [ObservableProperty]
        private string? _tripDuration;
        /// <summary>
        /// The upper bound DarkTimeChanged clamps to. It is only recomputed when dark travel is
        /// found, so otherwise it keeps its last value.
        /// </summary>
        [ObservableProperty]
        private int _maxDarkMinutesAllowed = 0;
        [ObservableProperty]
        private bool _nightTravel = false;
        [ObservableProperty]
        private bool _isApproved;
        [ObservableProperty]
        private bool _isRejected;
        /// <summary>
        /// True when the query's newTrip flag is false. It decides whether new-trip date defaults
        /// are applied, whether start fields are written on save, and whether email is offered.
        /// </summary>
        [ObservableProperty]
        private bool _isUpdating;
        /// <summary>
        /// Set only by HandleTripValidation.
        /// </summary>
        [ObservableProperty]
        private bool _isButtonEnabled;
        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(RequiresNightConfirmation))]
        private int _selectedDarkMinutes;
        [ObservableProperty]
        private bool _requireEmailSend;
        [ObservableProperty]
        private string? _formattedSelectedDarkHours;
        [ObservableProperty]
        private bool _anyDarkTravel;
        [ObservableProperty]
        private string? _rejectedReason;
        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(HasErrors))]
        private string _errorMessage = string.Empty;

        public bool HasErrors => !string.IsNullOrEmpty(ErrorMessage);
        /// <summary>
        /// A null supervisor gives false, because the null-conditional yields null, which is not
        /// equal to true.
        /// </summary>
        public bool RequiresNightConfirmation => SelectedDarkMinutes > 0 && SelectedSupervisor?.IsDriverTrainer == true;

        /// <summary>
        /// Runs only once: after TripItem is set, later query updates are ignored, so edits survive
        /// a return from the selection pages. The tripGuid key must be present, because the indexer
        /// throws KeyNotFoundException when it is missing.
        /// </summary>
        public async void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            if (TripItem != null) return;

            if (query["tripGuid"] is not string tripGuid) return;

            // A trip passed in the query wins over a fetch by guid.
            var foundTrip = query.TryGetValue("tripItem", out var rawTrip) && rawTrip is TripDTO tripItem
                ? tripItem
                : await _addTripService.GetTripAsync(tripGuid);

            // Returning here leaves _tripLoaded incomplete, so InitData keeps waiting.
            if (foundTrip == null) return;

            if (query.ContainsKey("selectedSupervisor") && query["selectedSupervisor"] is SupervisorDTO supervisorItem)
            {
                SelectedSupervisor = supervisorItem;
            }

            if (query.ContainsKey("selectedVehicle") && query["selectedVehicle"] is VehicleDTO vehicleItem)
            {
                SelectedVehicle = vehicleItem;
            }

            if (query.ContainsKey("LandingPage") && query["LandingPage"] is string page)
            {
                _pageToNavigate = page;
            }

            TripItem = foundTrip;
            // The clone is taken before any field below is edited, so it reflects the trip as
            // loaded.
            _existingTrip = (TripDTO)TripItem.Clone();

            if (query.ContainsKey("newTrip") && query["newTrip"] is bool newTrip)
            {
                // Without a newTrip key, IsUpdating stays false and the trip is treated as new.
                IsUpdating = !newTrip;
            }

            StartLocation = TripItem.StartLocation;
            EndLocation = TripItem.FinishLocation;

            TripItem.FinishLocation = EndLocation;

            // A null or DateTime.MinValue date falls back to now, including the current time of
            // day.
            StartDate = TripItem.StartTripTime is not null && TripItem.StartTripTime.Value != DateTime.MinValue ? TripItem.StartTripTime.Value : DateTime.Now;
            EndDate = TripItem.EndTripTime is not null && TripItem.EndTripTime.Value != DateTime.MinValue ? TripItem.EndTripTime.Value : DateTime.Now;

            // A stored time of exactly midnight is treated as unset and replaced with the current
            // time.
            StartTime = TripItem.StartTripTime is not null && TripItem.StartTripTime.Value.TimeOfDay != TimeSpan.Zero ? TripItem.StartTripTime.Value.TimeOfDay : DateTime.Now.TimeOfDay;
            EndTime = TripItem.EndTripTime is not null && TripItem.EndTripTime.Value.TimeOfDay != TimeSpan.Zero ? TripItem.EndTripTime.Value.TimeOfDay : DateTime.Now.TimeOfDay;

            IsApproved = TripItem.Validated;
            IsRejected = TripItem.Rejected;
            RejectedReason = TripItem.SupervisorComment;

            // Duration and the dark-minutes limit must exist before the dark minutes are restored
            // below.
            RaiseDateTimeDependentPropertyChanged();

            NightTravel = TripItem.NightTravel;
            if (TripItem.TotalDarkMinutes > 0)
            {
                // Restoring saved dark minutes lets RequiresNightConfirmation and the formatted
                // label show the stored value.
                SelectedDarkMinutes = foundTrip.TotalDarkMinutes;
                FormattedSelectedDarkHours = TripItem.TotalDarkMinutes.ToFormattedDarkHours();
            }

            // Setup email trip event display
            RequireEmailSend = TripItem.Completed && (TripItem.Rejected || TripItem.Validated);
            // Signals InitData before the new-trip defaults below are written. The continuation is
            // queued, so these lines still run first.
            _tripLoaded.TrySetResult();

            // Only setup dates and times for 'new' unsaved trips
            if (IsUpdating) return;

            // Missing start or end times on a new trip take the page defaults, which carry the
            // current time when they were defaulted.
            if (TripItem.StartTripTime == null || TripItem.StartTripTime == DateTime.MinValue)
                TripItem.StartTripTime = StartDate;
            if (TripItem.EndTripTime == null || TripItem.EndTripTime == DateTime.MinValue)
                TripItem.EndTripTime = EndDate;
        }

        /// <summary>
        /// Registers messages on each visit. InitData is started without awaiting, so the page
        /// appears while it waits for the trip.
        /// </summary>
        public override void OnNavigatedTo()
        {
            base.OnNavigatedTo();
            RegisterMessages();
            InitData().Forget();
        }

        [RelayCommand]
        private async Task NavigateToSelectSupervisor()
        {
            // A locked logbook blocks changing the supervisor or vehicle.
            if (IsLogbookLocked) return;
            await NavigationService.NavigateToAsync("SelectSupervisorPage");
        }

        [RelayCommand]
        private async Task NavigateToSelectVehicle()
        {
            if (IsLogbookLocked) return;
            await NavigationService.NavigateToAsync("SelectVehiclePage");
        }

        /// <summary>
        /// Distinct from the generated OnStartOdometerChanged(int) hook. The argument must be an
        /// int array of digits, otherwise the cast throws. For example, [0,4,5,2] joins to "0452"
        /// and parses to 452; an empty array gives "" and leaves 0.
        /// </summary>
        [RelayCommand]
        private void OnStartOdometerChanged(object obj)
        {
            var values = (int[])obj;
            int.TryParse(string.Join("", values), out var result);
            // This assignment fires the generated hook and so runs validation.
            StartOdometer = result;
        }

        [RelayCommand]
        private void OnEndOdometerChanged(object obj)
        {
            // Same digit-joining rule as the start odometer; for example, [1,2,0] gives 120.
            var values = (int[])obj;
            int.TryParse(string.Join("", values), out var result);
            EndOdometer = result;
        }

        [RelayCommand]
        private void DarkTimeChanged(DarkAllowedTime timeAllowed)
        {
            // The picker's hours and minutes are folded into minutes and capped at the limit found
            // by RaiseDateTimeDependentPropertyChanged. For example, 1 h 30 min gives 90, and
            // with a limit of 45 it is stored as 45.
            var darkMinutes = (timeAllowed.Hours * 60) + timeAllowed.Minutes;
            if (darkMinutes > MaxDarkMinutesAllowed)
                darkMinutes = MaxDarkMinutesAllowed;

            // Stores the picker's raw hours even when the minutes were clamped, so 1 h 30 min
            // capped at 45 still leaves 1 here.
            SelectedDarkHours = timeAllowed.Hours;
            SelectedDarkMinutes = darkMinutes;
            TripItem.TotalDarkMinutes = darkMinutes;
            // Setting the label fires OnFormattedSelectedDarkHoursChanged, which revalidates.
            FormattedSelectedDarkHours = darkMinutes.ToFormattedDarkHours();
        }

        /// <summary>
        /// The picker value is ignored; the duration is recomputed from the bound date and time
        /// properties.
        /// </summary>
        [RelayCommand]
        private void DateChanged(DateTime date)
        {
            RaiseDateTimeDependentPropertyChanged();
        }

        [RelayCommand]
        private void TimeChanged(TimeSpan time)
        {
            RaiseDateTimeDependentPropertyChanged();
        }

        [RelayCommand]
        private async Task ShowActionSheet()
        {
            // Email is offered only for an existing trip that is not yet validated. A null
            // TripItem counts as not validated.
            var displayApproval = IsUpdating && TripItem?.Validated != true;

            string[] buttons = displayApproval
                ? [TripResources.ActionSheetSendEmail, TripResources.ActionSheetDeleteTrip]
                : [TripResources.ActionSheetDeleteTrip];

            var actionSheet = await _actionSheetService.ShowNativeActionSheetAsync(
                TripResources.ActionSheetTitle,
                TripResources.ActionSheetMessage,
                buttons,
                [displayApproval ? 1 : 0], // Icon indices [Email, Delete]
                TripResources.ActionSheetCancel);

            // The chosen button is matched by its text. Cancel or dismissing the sheet matches
            // neither branch.
            if (actionSheet == TripResources.ActionSheetSendEmail)
            {
                await EmailSupervisorAsync();
            }
            else if (actionSheet == TripResources.ActionSheetDeleteTrip)
            {
                await DeleteTripAsync();
            }
        }

        [RelayCommand]
        private async Task AddOrUpdateTrip()
        {
            // The save stops when the confirmation returns true, which is the Yes button; No goes
            // on to save.
            if (RequiresNightConfirmation)
            {
                var nightWarningMessage = $"{TripResources.NightTravelWarningContent1}\n\n{TripResources.NightTravelWarningContent2}";
                var nightWarning = await _alertService.ShowConfirmationAsync(TripResources.NightTravelWarningTitle, nightWarningMessage, CommonResources.Yes, CommonResources.No);
                if (nightWarning) return;
            }

            // When the trip is already completed and reviewed, saving needs consent for the
            // supervisor email; No cancels the save.
            if (RequireEmailSend)
            {
                var confirmEmailSend = await _alertService.ShowConfirmationAsync(
                    TripResources.SupervisorConfirmTitle,
                    TripResources.SupervisorConfirmContent,
                    CommonResources.Yes,
                    CommonResources.No);

                if (!confirmEmailSend) return;
            }

            // Existing trips skip this block. Their start location and odometer are whatever
            // EnsureTripItemIsLatest last copied into TripItem.
            if (IsUpdating == false)
            {
                TripItem.SyncDate = DateTime.UtcNow;
                TripItem.StartLocation = StartLocation;
                TripItem.StartOdometer = StartOdometer;
                TripItem.RealTimeTrip = false;
            }

            // Seconds are dropped here, so 14:07:45 is saved as 14:07:00, unlike
            // EnsureTripItemIsLatest, which keeps them.
            TripItem.StartTripTime = new DateTime(StartDate.Year, StartDate.Month, StartDate.Day, StartTime.Hours, StartTime.Minutes, 0);
            TripItem.EndTripTime = new DateTime(EndDate.Year, EndDate.Month, EndDate.Day, EndTime.Hours, EndTime.Minutes, 0);
            TripItem.EndOdometer = EndOdometer;
            TripItem.FinishLocation = EndLocation;
            // The cast cannot fail because StartTripTime was assigned just above.
            TripItem.TravelDate = (DateTime)TripItem.StartTripTime;
            // Both selections must be non-null here, or dereferencing ItemGuid throws.
            TripItem.SupervisorItemGuid = SelectedSupervisor.ItemGuid;
            TripItem.VehicleItemGuid = SelectedVehicle.ItemGuid;

            await _addTripService.AddOrUpdateTripAsync(TripItem, SelectedDarkMinutes);

            // Only a running timer is cleared, so a trip driven live does not keep timing after it
            // is saved.
            if (_timerService.TimerRunning)
                _timerService.ClearTimer();

            _tripStateStorage.ClearState();

            // The "///" prefix is an absolute Shell route, which replaces the navigation stack
            // instead of pushing onto it.
            await NavigationService.NavigateToAsync("///DashboardPage");
        }

        /// <summary>
        /// Stops receiving selection messages after logout.
        /// </summary>
        protected override void OnUserLogout(object sender, LogoutMessage message)
        {
            base.OnUserLogout(sender, message);
            UnregisterMessages();
        }

        private async Task InitData()
        {
            // A trip loaded by guid arrives after the page is shown; the fields below need it.
            await _tripLoaded.Task;
            // Reads the odometer input mode from stored preferences.
            UseOdometerInput = _preferenceService.UseOdometerInput;

            // For older trips saved as zero
            StartOdometer = StartOdometer <= 0 ? TripItem.StartOdometer : StartOdometer;
            // A non-zero value already set, for example by a vehicle message, is kept.
            EndOdometer = EndOdometer <= 0 ? TripItem.EndOdometer : EndOdometer;

            // Looks up the trip's stored supervisor only when the query did not supply one. The
            // guid may be null.
            if (SelectedSupervisor == null)
            {
                SelectedSupervisor = await _addTripService.SelectSupervisor(TripItem?.SupervisorItemGuid);
            }

            if (SelectedVehicle == null)
            {
                SelectedVehicle = await _addTripService.SelectVehicle(TripItem?.VehicleItemGuid);
            }

            // Enabled last, so the assignments above hit the guard in HandleTripValidation;
            // nothing is validated until the next edit.
            _tripInitialised = true;
        }

        private async Task EmailSupervisorAsync()
        {
            try
            {
                // The progress dialog is disposed when the using block exits, including on the
                // early return after a failed send.
                using (_dialogService.Show(TripResources.ResendingEmail))
                {
                    var result = await _addTripService.ResendEmailAsync(TripItem?.ItemGuid);
                    if (result == false)
                    {
                        await _alertService.ShowAlertAsync(CommonResources.Error, TripResources.SupervisorEmailSentError, CommonResources.Ok);
                        return;
                    }

                    // After a successful resend, later edits no longer trigger validation.
                    _tripInitialised = false;
                }
            }
            catch (Exception ex)
            {
                // A NoConnectivityException gets the connectivity message; any other error shows
                // its own message.
                if (ex is NoConnectivityException)
                    await ShowConnectivityError();
                else
                    await ShowExceptionError(ex.Message);
            }
        }

        private async Task DeleteTripAsync()
        {
            var deleteTrip = await _alertService.ShowConfirmationAsync(TripResources.ActionSheetDeleteTrip, TripResources.DeleteTripWarning, CommonResources.Yes, CommonResources.No);
            if (deleteTrip == false) return;

            if (_timerService.TimerRunning)
                _timerService.ClearTimer();

            // The trip is deleted before the stored trip state is cleared and the page leaves for
            // the dashboard.
            await _addTripService.DeleteTripAsync(TripItem?.ItemGuid);
            _tripStateStorage.ClearState();
            _tripInitialised = false;

            await NavigationService.NavigateToAsync("///DashboardPage");
        }

        /// <summary>
        /// Recomputes the duration and the dark-minute limit from the four bound fields. Seconds
        /// are ignored, so 20:00 to 21:30 is a 90-minute span. An end earlier than the start gives
        /// a negative span.
        /// </summary>
        private void RaiseDateTimeDependentPropertyChanged()
        {
            var startDateTime = new DateTime(StartDate.Year, StartDate.Month, StartDate.Day, StartTime.Hours, StartTime.Minutes, 0);
            var endDateTime = new DateTime(EndDate.Year, EndDate.Month, EndDate.Day, EndTime.Hours, EndTime.Minutes, 0);

            TripDuration = (endDateTime - startDateTime).ToFormattedDuration();
            // Dark travel counts as found if the trip is flagged for night travel or the time
            // range includes dark time.
            AnyDarkTravel = TripItem?.NightTravel == true || StartTime.AnyDarkTravelFound(EndTime);

            // With no dark travel, MaxDarkMinutesAllowed keeps its previous value.
            if (!AnyDarkTravel) return;

            // Determine the maximum number of minutes
            MaxDarkMinutesAllowed = startDateTime.ToMaxNightMinutesAllowed(endDateTime);
        }

        private void RegisterMessages()
        {
            _messengerService.Register<SupervisorSelectedMessage>(this, OnSupervisorSelected);
            _messengerService.Register<VehicleSelectedMessage>(this, OnVehicleSelected);
            _messengerService.Register<SupervisorRefreshMessage>(this, OnSupervisorRefreshed);
            _messengerService.Register<VehicleRefreshMessage>(this, OnVehicleRefreshed);
        }

        private void UnregisterMessages()
        {
            _messengerService.Unregister<SupervisorSelectedMessage>(this);
            _messengerService.Unregister<VehicleSelectedMessage>(this);
            _messengerService.Unregister<SupervisorRefreshMessage>(this);
            _messengerService.Unregister<VehicleRefreshMessage>(this);
        }

        /// <summary>
        /// A null value, for example from a cancelled pick, keeps the current supervisor.
        /// </summary>
        public void OnSupervisorSelected(object recipient, SupervisorSelectedMessage supervisorSelectedMessage)
        {
            if (supervisorSelectedMessage.Value == null)
                return;

            SelectedSupervisor = supervisorSelectedMessage.Value;
        }

        /// <summary>
        /// async void so it can serve as a message handler. Both odometers are set to the vehicle's
        /// latest reading, and each assignment triggers validation.
        /// </summary>
        public async void OnVehicleSelected(object recipient, VehicleSelectedMessage vehicleSelectedMessage)
        {
            if (vehicleSelectedMessage.Value == null)
                return;

            SelectedVehicle = vehicleSelectedMessage.Value;

            // Calculate odometer based on selected vehicle
            var odometer = await this.CalculateOdometer(SelectedVehicle.ItemGuid);
            StartOdometer = odometer;
            EndOdometer = odometer;
        }

        /// <summary>
        /// Only a Delete of the currently selected supervisor, matched by ItemGuid, clears the
        /// selection; edits and other supervisors are ignored.
        /// </summary>
        private void OnSupervisorRefreshed(object recipient, SupervisorRefreshMessage supervisorRefreshMessage)
        {
            if (SelectedSupervisor == null || supervisorRefreshMessage.Value == null || supervisorRefreshMessage.CommandType != SupervisorCommandType.Delete)
                return;

            var supervisorItem = supervisorRefreshMessage.Value;
            if (SelectedSupervisor.ItemGuid != supervisorItem.ItemGuid)
                return;

            SelectedSupervisor = null;
        }

        private void OnVehicleRefreshed(object recipient, VehicleRefreshMessage vehicleRefreshMessage)
        {
            if (SelectedVehicle == null || vehicleRefreshMessage.Value == null || vehicleRefreshMessage.CommandType != VehicleCommandType.Delete)
                return;

            var vehicleItem = vehicleRefreshMessage.Value;
            if (SelectedVehicle.ItemGuid != vehicleItem.ItemGuid)
                return;

            // Odometers are zeroed along with the deleted vehicle, because they came from it.
            SelectedVehicle = null;
            StartOdometer = 0;
            EndOdometer = 0;
        }

        /// <summary>
        /// Debounces validation. Each call cancels the previous 100 ms wait; the cancelled
        /// Task.Delay throws and lands in the catch. For example, three edits within 100 ms cause
        /// only the last to validate.
        /// </summary>
        private async void HandleTripValidation(TripDTO? tripItem)
        {
            // Skips validation until initialisation is done and while any date or time is still at
            // its default; a start or end time of exactly midnight also skips it.
            if (StartDate == DateTime.MinValue || EndDate == DateTime.MinValue ||
                StartTime == TimeSpan.Zero || EndTime == TimeSpan.Zero || !_tripInitialised)
                return;

            _validationCts?.Cancel();
            _validationCts = new CancellationTokenSource();

            try
            {
                await Task.Delay(100, _validationCts.Token);
                EnsureTripItemIsLatest();

                // New trips are always validated. An existing trip with no edits clears the error
                // and disables saving.
                if (!_addTripService.HasTripChanged(_existingTrip, TripItem) && IsUpdating)
                {
                    ErrorMessage = string.Empty;
                    IsButtonEnabled = false;
                    return;
                }

                var validationResult = await _tripValidationService.IsTripValid(
                    tripItem,
                    StartDate,
                    EndDate,
                    StartTime,
                    EndTime,
                    SelectedSupervisor,
                    SelectedVehicle,
                    NightTravel);

                IsButtonEnabled = validationResult.IsValid;
                ErrorMessage = validationResult.ValidationMessage;
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Copies the bound fields into TripItem so that HasTripChanged and validation see the
        /// current edits. Seconds are kept here, and null selections write null guids.
        /// </summary>
        private void EnsureTripItemIsLatest()
        {
            if (TripItem == null) return;

            TripItem.StartLocation = StartLocation;
            TripItem.FinishLocation = EndLocation;
            TripItem.StartOdometer = StartOdometer;
            TripItem.EndOdometer = EndOdometer;

            TripItem.StartTripTime = new DateTime(StartDate.Year, StartDate.Month, StartDate.Day,
                                                  StartTime.Hours, StartTime.Minutes, StartTime.Seconds);
            TripItem.EndTripTime = new DateTime(EndDate.Year, EndDate.Month, EndDate.Day,
                                                EndTime.Hours, EndTime.Minutes, EndTime.Seconds);

            TripItem.SupervisorItemGuid = SelectedSupervisor?.ItemGuid;
            TripItem.VehicleItemGuid = SelectedVehicle?.ItemGuid;
        }

        /// <summary>
        /// Returns the service's latest odometer reading for the vehicle.
        /// </summary>
        private async Task<int> CalculateOdometer(string? vehicleId)
        {
            return await _addTripService.FindLatestOdometerFromVehicle(vehicleId);
        }

        /// <summary>
        /// Each generated change hook for an editable field runs the debounced validation.
        /// </summary>
        partial void OnSelectedSupervisorChanged(SupervisorDTO value) => HandleTripValidation(TripItem);
        partial void OnSelectedVehicleChanged(VehicleDTO value) => HandleTripValidation(TripItem);
        partial void OnStartLocationChanged(string value) => HandleTripValidation(TripItem);
        partial void OnEndLocationChanged(string value) => HandleTripValidation(TripItem);
        partial void OnStartOdometerChanged(int value) => HandleTripValidation(TripItem);
        partial void OnEndOdometerChanged(int value) => HandleTripValidation(TripItem);

        /// <summary>
        /// A start date before today pulls the end date to the same day; for example, start
        /// yesterday gives end yesterday, while a start of today leaves the end as it is.
        /// </summary>
        partial void OnStartDateChanged(DateTime value)
        {
            if (value.Date < DateTime.Now.Date)
                EndDate = value.Date;

            // Setting EndDate above already queued a validation; the debounce reduces the two
            // calls to one.
            HandleTripValidation(TripItem);
        }

        partial void OnEndDateChanged(DateTime value) => HandleTripValidation(TripItem);
        partial void OnStartTimeChanged(TimeSpan value) => HandleTripValidation(TripItem);
        partial void OnEndTimeChanged(TimeSpan value) => HandleTripValidation(TripItem);

        /// <summary>
        /// Turning night travel off clears every dark-time value. TripItem must already be set,
        /// which ApplyQueryAttributes does before it assigns NightTravel.
        /// </summary>
        partial void OnNightTravelChanged(bool value)
        {
            if (!value)
            {
                SelectedDarkHours = 0;
                SelectedDarkMinutes = 0;
                TripItem.TotalDarkMinutes = 0;
                FormattedSelectedDarkHours = "0min";
            }

            HandleTripValidation(TripItem);
        }

        /// <summary>
        /// A change to the dark-time label, whether from the picker or from night travel being
        /// turned off, revalidates the trip.
        /// </summary>
        partial void OnFormattedSelectedDarkHoursChanged(string? value) => HandleTripValidation(TripItem);
    }
}
