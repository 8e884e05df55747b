using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Logbook.MAUI.Core.Dialog;
using Logbook.MAUI.Core.Essentials;
using Logbook.MAUI.Core.Exceptions;
using Logbook.MAUI.Core.Extensions;
using Logbook.MAUI.Core.Logging;
using Logbook.MAUI.Core.Messenger;
using Logbook.MAUI.Core.Messenger.Messages;
using Logbook.MAUI.Core.Navigation;
using Logbook.MAUI.Core.Synchronisation.Services;
using Logbook.MAUI.Features.Common.Pages;
using Logbook.MAUI.Features.Common.Resources;
using Logbook.MAUI.Features.Common.Services;
using Logbook.MAUI.Features.Common.Views;
using Logbook.MAUI.Features.Dashboard.Models;
using Logbook.MAUI.Features.Dashboard.Resources;
using Logbook.MAUI.Features.Dashboard.Services;
using Logbook.MAUI.Features.Popups.Pages;
using Logbook.MAUI.Features.Popups.Services;
using Logbook.MAUI.Features.Trip.Helpers;
using Logbook.MAUI.Features.Trip.Services;
using Logbook.MAUI.UI;
using Colors = Logbook.MAUI.UI.Colors;

namespace Logbook.MAUI.Features.Dashboard.Pages;

/// <summary>
/// The driver's hours against the target, one top-row total at a time: 0 total, 1 day, 2 night.
/// The total shows the status cells; day and night list the approved trips behind them.
/// </summary>
public partial class DashboardPageViewModel : CommonPageViewModel, IQueryAttributable
{
    private const string DashboardRoute = "DashboardPage";

    private readonly IDashboardService _dashboardService;
    private readonly ILogbookService _logbookService;
    private readonly ISyncService _syncService;
    private readonly IPreferenceService _preferenceService;
    private readonly IPopupNavigationService _popupNavigationService;
    private readonly IDialogService _dialogService;
    private readonly IActionSheetService _actionSheetService;
    private readonly IAlertService _alertService;
    private readonly IMessengerService _messengerService;
    private readonly ITripStateStorage _tripStateStorage;
    private readonly IAddTripService _addTripService;
    private readonly ILoggingService _loggingService;

    private HoursSummary _summary;
    private bool _isPopupShowing;
    private bool _isSubmitting;

    [ObservableProperty]
    private int _selectedIndex;

    [ObservableProperty]
    private IList<TopHoursModel> _topHoursModels;

    [ObservableProperty]
    private string _gaugeHeadingText;

    /// <summary>
    /// The gauge's scale: the total target, or the night target on the night total. Starts at the
    /// default targets, as the gauge does.
    /// </summary>
    [ObservableProperty]
    private double _requiredHours = 100;

    [ObservableProperty]
    private double _requiredNightHours = 10;

    /// <summary>
    /// Whole hours and leftover minutes of the selected total, shown inside the gauge.
    /// </summary>
    [ObservableProperty]
    private double _currentHours;

    [ObservableProperty]
    private double _currentMinutes;

    [ObservableProperty]
    private double _dayHours;

    [ObservableProperty]
    private double _nightHours;

    /// <summary>
    /// Empty when no trainer time is credited, which hides the caption.
    /// </summary>
    [ObservableProperty]
    private string _driverTrainerCreditedHours;

    [ObservableProperty]
    private bool _canShowBadge;

    [ObservableProperty]
    private bool _canSubmitLogbook;

    [ObservableProperty]
    private bool _hasOngoingTimedTrip;

    [ObservableProperty]
    private bool _completedTargetButNotNight;

    [ObservableProperty]
    private string _outstandingNightHoursMessage;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasUnValidatedTrips))]
    private int _unValidatedTrips;

    public bool HasUnValidatedTrips => UnValidatedTrips > 0;

    [ObservableProperty]
    private bool _haveRequiredHoursBeenAdjusted;

    [ObservableProperty]
    private string _requiredHoursDescription;

    [ObservableProperty]
    private string _lastSyncedMessage;

    [ObservableProperty]
    private int _totalSupervisors;

    [ObservableProperty]
    private int _totalTrips;

    [ObservableProperty]
    private int _totalVehicles;

    [ObservableProperty]
    private ObservableCollection<TripListItemViewModel> _approvedTripItems;

    /// <summary>
    /// The message the open popup shows.
    /// </summary>
    [ObservableProperty]
    private AppMessage _activeMessage;

    public DashboardPageViewModel(INavigationService navigationService,
        ILogbookService logbookService,
        IMessengerService messengerService,
        IAlertService alertService,
        IDashboardService dashboardService,
        ISyncService syncService,
        IPreferenceService preferenceService,
        IPopupNavigationService popupNavigationService,
        IDialogService dialogService,
        IActionSheetService actionSheetService,
        ITripStateStorage tripStateStorage,
        IAddTripService addTripService,
        ILoggingService loggingService)
        : base(navigationService, logbookService, messengerService, alertService)
    {
        _dashboardService = dashboardService;
        _logbookService = logbookService;
        _syncService = syncService;
        _preferenceService = preferenceService;
        _popupNavigationService = popupNavigationService;
        _dialogService = dialogService;
        _actionSheetService = actionSheetService;
        _alertService = alertService;
        _messengerService = messengerService;
        _tripStateStorage = tripStateStorage;
        _addTripService = addTripService;
        _loggingService = loggingService;
    }

    /// <summary>
    /// The safety notice comes first on each launch; the hours and popups load once it is accepted.
    /// </summary>
    public override void OnAppearing()
    {
        base.OnAppearing();
        // Sync and trip changes elsewhere reload the hours.
        _messengerService.Register<DashboardRefreshMessage>(this, (_, _) => LoadDataAsync().Forget());

        var state = _tripStateStorage.LoadState();
        HasOngoingTimedTrip = !string.IsNullOrEmpty(state?.TripItem?.ItemGuid);

        if (!_preferenceService.VisitedDashboardBefore)
        {
            NavigationService.NavigateToAsync(nameof(DashboardWarningPage)).Forget();
            return;
        }

        InitAsync().Forget();
    }

    private async Task InitAsync()
    {
        await LoadDataAsync();
        await ShowPopupsAsync();
    }

    /// <summary>
    /// ResetIndex returns to the total; ContinueSubmit comes back from the submit warning page
    /// once the driver has read it.
    /// </summary>
    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (query.TryGetValue("ResetIndex", out var reset) && reset is true)
            SelectedIndex = 0;

        if (query.TryGetValue("ContinueSubmit", out var submit) && submit is true && App.IsTryingToCompleteLogbook)
            SubmitLogbook(bool.TrueString).Forget();

        // Shell hands the same query again on a later return; cleared so it acts once.
        query.Clear();
    }

    protected override void OnUserLogout(object sender, LogoutMessage message)
    {
        base.OnUserLogout(sender, message);
        _messengerService.Unregister<DashboardRefreshMessage>(this);
        _summary = null;
        SelectedIndex = 0;
        ApprovedTripItems = null;
    }

    private async Task LoadDataAsync()
    {
        var summary = await _dashboardService.GetHoursSummary();
        if (summary == null)
            return;

        _summary = summary;
        IsLogbookLocked = await _logbookService.IsLogbookLocked();
        CanSubmitLogbook = await _logbookService.IsLogbookReadyForSubmission();
        CompletedTargetButNotNight = await _logbookService.IsTargetHoursMetButMissingNight();
        HaveRequiredHoursBeenAdjusted = await _dashboardService.GetManualAdjustedHours() != null;

        TotalSupervisors = summary.TotalSupervisors;
        TotalTrips = summary.TotalTrips;
        TotalVehicles = summary.TotalVehicles;
        UnValidatedTrips = summary.UnValidatedTrips;

        var nightText = string.Format(DashboardResources.NightHours,
            $"{summary.NightHours}/{summary.TotalRequiredDarkHours} {DashboardResources.Hours}");
        OutstandingNightHoursMessage = nightText;
        RequiredHoursDescription =
            $"{string.Format(DashboardResources.TotalHours, summary.TotalHours, summary.TotalRequiredHours)}, {nightText}";

        var lastSync = _preferenceService.LastSyncDate;
        LastSyncedMessage = lastSync == DateTime.MinValue
            ? DashboardResources.LastSyncedNoData
            : string.Format(DashboardResources.LastSyncedMessageFormat, lastSync.ToString("dd MMM yyyy hh:mm tt"));

        // A new list each time, as the top row redraws only when the list itself changes.
        TopHoursModels =
        [
            new TopHoursModel { Icon = Icons.TotalHoursIcon, TextColor = Colors.TotalHoursColor, Hours = summary.TotalHours, Postfix = DashboardResources.Total },
            new TopHoursModel { Icon = Icons.DayHoursIcon, TextColor = Colors.DayHoursColor, Hours = summary.DayHours, Postfix = DashboardResources.Day },
            new TopHoursModel { Icon = Icons.DarkHoursIcon, TextColor = Colors.NightHoursColor, Hours = summary.NightHours, Postfix = DashboardResources.Night }
        ];

        await ShowSelectedTotalAsync();
    }

    /// <summary>
    /// Fills the gauge for the selected total and lists its approved trips. The index is set
    /// before the values, as the gauge picks it up when its values change.
    /// </summary>
    private async Task ShowSelectedTotalAsync()
    {
        var summary = _summary;
        if (summary == null)
            return;

        var index = SelectedIndex;
        // Each credited trainer minute adds three minutes to the totals.
        var extraMinutes = summary.TotalCreditedMinutes * 3;

        RequiredNightHours = summary.TotalRequiredDarkHours;
        RequiredHours = index == 2 ? summary.TotalRequiredDarkHours : summary.TotalRequiredHours;
        DayHours = summary.DayMins / 60d;
        NightHours = summary.NightMins / 60d;
        CanShowBadge = index == 0 && summary.IsTargetReached;
        DriverTrainerCreditedHours = index != 2 && extraMinutes > 0
            ? string.Format(DashboardResources.CreditedDriverTrainerStringFormat, TimeSpan.FromMinutes(extraMinutes).ToFormattedDuration())
            : string.Empty;

        switch (index)
        {
            case 1:
                GaugeHeadingText = string.Format(DashboardResources.DayHours, summary.DayHours);
                CurrentHours = summary.DayHours;
                CurrentMinutes = summary.DayRemainingMins;
                break;
            case 2:
                GaugeHeadingText = string.Format(DashboardResources.NightHours, $"{summary.NightHours}/{summary.TotalRequiredDarkHours}");
                CurrentHours = summary.NightHours;
                CurrentMinutes = summary.NightRemainingMins;
                break;
            default:
                GaugeHeadingText = string.Format(DashboardResources.TotalHours, summary.TotalHours, summary.TotalRequiredHours);
                CurrentHours = summary.TotalHours;
                CurrentMinutes = summary.TotalRemainingMins;
                break;
        }

        var trips = index switch
        {
            1 => await _dashboardService.GetApprovedDayTrips(),
            2 => await _dashboardService.GetApprovedNightTrips(),
            _ => null
        };
        // A load overtaken by another tap is dropped, so the list matches the selected total.
        if (index != SelectedIndex)
            return;

        ApprovedTripItems = new((trips ?? []).Select(t =>
            new TripListItemViewModel(t, NavigationService, _alertService, _addTripService) { IsFromDashboard = true }));
    }

    /// <summary>
    /// App messages not yet seen come first, one at a time; then the target-reached popup, unless
    /// the driver asked to be reminded later.
    /// </summary>
    private async Task ShowPopupsAsync()
    {
        if (_isPopupShowing)
            return;

        try
        {
            var messages = await _dashboardService.GetAppMessages();
            if (messages?.Count > 0)
            {
                ActiveMessage = messages[0];
                await ShowPopupAsync(new AppMessagePopupPage());
                return;
            }
        }
        catch (Exception ex)
        {
            // Messages need the network; without it the dashboard carries on.
            _loggingService.LogException(ex, new Dictionary<string, string> { { "where", "Dashboard.ShowPopups" } });
        }

        if (CanSubmitLogbook && _logbookService.IsSubmitReadyPopUpViewReadyToShow())
        {
            ActiveMessage = new AppMessage { Title = DashboardResources.TargetHoursReached };
            await ShowPopupAsync(new TargetReachedPopupPage());
        }
    }

    private async Task ShowPopupAsync(Mopups.Pages.PopupPage popup)
    {
        // Nothing pops up over a submission the driver has just confirmed.
        if (_isSubmitting)
            return;

        _isPopupShowing = true;
        popup.BindingContext = this;
        // Also covers a popup closed by a tap on its background.
        popup.Disappearing += (_, _) => _isPopupShowing = false;
        await _popupNavigationService.Show(popup);
    }

    [RelayCommand]
    private Task Resync() => ResyncAsync(_syncService, _dialogService, null, LoadDataAsync, showOtherErrors: true);

    /// <summary>
    /// Adds a trip, supervisor or vehicle; each page returns to the dashboard when done.
    /// </summary>
    [RelayCommand]
    private async Task OpenMenu()
    {
        if (IsLogbookLocked)
            return;

        var choice = await _actionSheetService.ShowNativeActionSheetAsync(
            DashboardResources.DashboardAddActionTitle,
            DashboardResources.DashboardAddActionContent,
            [DashboardResources.AddTrip, DashboardResources.AddSupervisor, DashboardResources.AddVehicle],
            [],
            DashboardResources.Cancel);

        string route = null;
        if (choice == DashboardResources.AddTrip)
            route = "AddTripPage";
        else if (choice == DashboardResources.AddSupervisor)
            route = "AddSupervisorInfoPage";
        else if (choice == DashboardResources.AddVehicle)
            route = "AddVehiclePage";

        if (route != null)
            await NavigationService.NavigateToAsync(route, true,
                new Dictionary<string, object> { { "LandingPage", DashboardRoute } });
    }

    [RelayCommand]
    private async Task NavigateToHelp() => await NavigationService.NavigateToAsync("///HelpPage");

    [RelayCommand]
    private async Task NavigateToTrips() => await NavigationService.NavigateToAsync("///TripListViewPage");

    [RelayCommand]
    private async Task NavigateToChangeHours() => await NavigationService.NavigateToAsync("ChangeHoursPage", true);

    /// <summary>
    /// A tap on a top-row total: 0 total, 1 day, 2 night.
    /// </summary>
    [RelayCommand]
    private async Task ItemChanged(int index)
    {
        SelectedIndex = index;
        await ShowSelectedTotalAsync();
    }

    [RelayCommand]
    private Task SwitchToNightTab() => ItemChanged(2);

    [RelayCommand]
    private async Task ResumeTimedTrip()
    {
        // The trip may have ended since the button was shown.
        if (string.IsNullOrEmpty(_tripStateStorage.LoadState()?.TripItem?.ItemGuid))
        {
            HasOngoingTimedTrip = false;
            return;
        }

        await NavigationService.NavigateToAsync("TimedTripPage", true);
    }

    /// <summary>
    /// "False" opens the submit warning first, which comes back with ContinueSubmit; "True" asks
    /// for confirmation and submits.
    /// </summary>
    [RelayCommand]
    private async Task SubmitLogbook(string continueSubmit)
    {
        if (!bool.TryParse(continueSubmit, out var warningRead) || !warningRead)
        {
            App.IsTryingToCompleteLogbook = true;
            await NavigationService.NavigateToAsync("DashboardSubmitWarningPage", true,
                new Dictionary<string, object> { { "LandingPage", DashboardRoute } });
            return;
        }

        App.IsTryingToCompleteLogbook = false;
        _isSubmitting = true;

        var confirmed = await _alertService.ShowConfirmationAsync(
            DashboardResources.ConfirmSubmitTitle,
            string.Format(DashboardResources.ConfirmSubmitContentFormat, string.Empty),
            CommonResources.Yes,
            DashboardResources.Cancel);
        if (!confirmed)
        {
            _isSubmitting = false;
            return;
        }

        try
        {
            SubmissionMessage result;
            using (_dialogService.Show(DashboardResources.LogbookSubmitProgress))
            {
                result = await _logbookService.SubmitLogbook();
            }

            if (result?.Success == true)
                await _alertService.ShowAlertAsync(DashboardResources.SubmitLogbook, DashboardResources.LogbookSubmitSuccessMessage, CommonResources.Ok);
            else
                await ShowExceptionError(string.IsNullOrEmpty(result?.Message)
                    ? DashboardResources.LogbookSubmitErrorMessage
                    : string.Format(DashboardResources.SubmitLogbookWarningTitle, result.Message));
        }
        catch (NoConnectivityException)
        {
            await ShowConnectivityError();
        }
        catch (Exception)
        {
            await ShowExceptionError(DashboardResources.LogbookSubmitErrorMessage);
        }

        _isSubmitting = false;
        await LoadDataAsync();
    }

    /// <summary>
    /// Marks the app message as seen, closes it and shows whatever comes next.
    /// </summary>
    [RelayCommand]
    private async Task ClosePopupMessage()
    {
        await _dashboardService.ViewAppMessage(ActiveMessage);
        await _popupNavigationService.Hide();
        await ShowPopupsAsync();
    }

    [RelayCommand]
    private async Task HidePopupAndSubmitLogbook()
    {
        await _popupNavigationService.Hide();
        await SubmitLogbook(bool.FalseString);
    }

    /// <summary>
    /// Hides the target-reached popup for seven days.
    /// </summary>
    [RelayCommand]
    private async Task RemindMe()
    {
        _preferenceService.SubmitLogbookReminder = DateTime.Now.AddDays(7).ToEpochTime();
        await _popupNavigationService.Hide();
    }
}
