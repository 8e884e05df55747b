using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Logbook.MAUI.Core.Dialog;
using Logbook.MAUI.Core.Essentials;
using Logbook.MAUI.Core.Extensions;
using Logbook.MAUI.Core.Messenger;
using Logbook.MAUI.Core.Messenger.Messages;
using Logbook.MAUI.Core.Navigation;
using Logbook.MAUI.Core.Synchronisation.Services;
using Logbook.MAUI.Features.Common.Pages;
using Logbook.MAUI.Features.Common.Services;
using Logbook.MAUI.Features.Common.Views;
using Logbook.MAUI.Features.Trip.Models;
using Logbook.MAUI.Features.Trip.Resources;
using Logbook.MAUI.Features.Trip.Services;

namespace Logbook.MAUI.Features.Trip.Pages;

/// <summary>
/// The driver's trips by approval state, one tab each: 0 rejected, 1 pending, 2 approved. Each
/// tab lists its trips newest first, grouped by month.
/// </summary>
public partial class TripListViewPageViewModel : CommonPageViewModel
{
    private readonly ITripService _tripService;
    private readonly IAddTripService _addTripService;
    private readonly ISyncService _syncService;
    private readonly IDialogService _dialogService;
    private readonly ILogbookService _logbookService;
    private readonly IMessengerService _messenger;
    private readonly IAlertService _alertService;

    /// <summary>
    /// Opens on pending trips, where newly logged trips land.
    /// </summary>
    [ObservableProperty]
    private int _selectedTabIndex = 1;

    [ObservableProperty]
    private bool _hasLoaded;

    [ObservableProperty]
    private bool _hasTrips;

    [ObservableProperty]
    private ObservableCollection<TripGrouped> _groupedItems;

    public List<string> TabItemTexts => [TripResources.TabRejected,
                                         TripResources.TabPending,
                                         TripResources.TabApproved];

    public TripListViewPageViewModel(INavigationService navigationService,
                                     ITripService tripService,
                                     IAddTripService addTripService,
                                     ISyncService syncService,
                                     IDialogService dialogService,
                                     ILogbookService logbookService,
                                     IMessengerService messenger,
                                     IAlertService alertService)
        : base(navigationService, logbookService, messenger, alertService)
    {
        _tripService = tripService;
        _addTripService = addTripService;
        _syncService = syncService;
        _dialogService = dialogService;
        _logbookService = logbookService;
        _messenger = messenger;
        _alertService = alertService;
    }

    public override void OnNavigatedTo()
    {
        base.OnNavigatedTo();
        // Any trip added, changed or deleted elsewhere, by sync too, reloads the shown tab.
        _messenger.Register<TripRefreshMessage>(this, (_, _) => LoadData().Forget());
        LoadData().Forget();
    }

    public override void OnNavigatedFrom()
    {
        _messenger.Unregister<TripRefreshMessage>(this);
        base.OnNavigatedFrom();
    }

    protected override void OnUserLogout(object sender, LogoutMessage message)
    {
        base.OnUserLogout(sender, message);
        _messenger.Unregister<TripRefreshMessage>(this);
        GroupedItems = null;
        HasTrips = false;
    }

    [RelayCommand]
    private async Task AddTrip()
    {
        if (IsLogbookLocked) return;
        await NavigationService.NavigateToAsync("AddTripPage", true);
    }

    [RelayCommand]
    private async Task TabChanged()
    {
        await LoadData();
    }

    [RelayCommand]
    private Task Resync() => ResyncAsync(_syncService, _dialogService, TripResources.SyncLoadingMessage, LoadData, showOtherErrors: true);

    /// <summary>
    /// Trips of a locked logbook can't be swiped to delete. A load overtaken by a tab change is
    /// dropped, so the list always matches the selected tab.
    /// </summary>
    private async Task LoadData()
    {
        var tabIndex = SelectedTabIndex;
        IsLogbookLocked = await _logbookService.IsLogbookLocked();
        var trips = tabIndex switch
        {
            0 => await _tripService.GetRejectedTrips(),
            2 => await _tripService.GetApprovedTrips(),
            _ => await _tripService.GetPendingTrips()
        };
        if (tabIndex != SelectedTabIndex)
            return;

        // The services give trips newest first, so months and the trips in them keep that order.
        var groups = (trips ?? []).GroupBy(t => t.StartTripTime?.ToString("MMMM yyyy") ?? string.Empty)
            .Select(g => new TripGrouped(g.Key, g.Select(trip =>
                new TripListItemViewModel(trip, NavigationService, _alertService, _addTripService) { CanSwipe = !IsLogbookLocked })));

        GroupedItems = new(groups);
        HasTrips = GroupedItems.Count > 0;
        HasLoaded = true;
    }
}
