/*
 * Shows the driver's supervisors as list item view models, rebuilt from the supervisor service on
 * each load. The rebuild happens on navigation, on a tab change, after a resync and on each
 * SupervisorRefreshMessage received while the page is shown. The selected tab decides whether
 * every supervisor or only driver trainers make it into the list.
 */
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
using Logbook.MAUI.Features.Supervisor.Resources;
using Logbook.MAUI.Features.Supervisor.Services;

namespace Logbook.MAUI.Features.Supervisor.Pages;

/// <summary>
/// The driver's supervisors, all of them or only the driver trainers; a tap opens one for editing.
/// </summary>
public partial class SupervisorListViewPageViewModel : BaseSupervisorListViewModel
{
    private readonly ISupervisorService _supervisorService;
    private readonly IMessengerService _messengerService;
    private readonly IAlertService _alertService;
    private readonly ISyncService _syncService;
    private readonly IDialogService _dialogService;

    /// <summary>
    /// 0 is the all supervisors tab and 1 is the driver trainers tab.
    /// </summary>
    [ObservableProperty]
    private int _selectedTabIndex;

    /// <summary>
    /// This order sets the tab indexes that LoadData filters on.
    /// </summary>
    public List<string> TabItemTexts => [SupervisorResources.TabAllSupervisors,
                                         SupervisorResources.TabDriverTrainers];

    public SupervisorListViewPageViewModel(INavigationService navigationService,
        ISupervisorService supervisorService,
        IMessengerService messengerService,
        IAlertService alertService,
        ISyncService syncService,
        IDialogService dialogService,
        ILogbookService logbookService)
        : base(supervisorService, navigationService, logbookService, messengerService, alertService)
    {
        _supervisorService = supervisorService;
        _messengerService = messengerService;
        _alertService = alertService;
        _syncService = syncService;
        _dialogService = dialogService;
    }

    /// <summary>
    /// The list is loaded again on every visit and follows refresh messages only while shown.
    /// </summary>
    public override void OnNavigatedTo()
    {
        base.OnNavigatedTo();

        // Registered on each arrival and removed in OnNavigatedFrom, so only one handler is live
        // at a time.
        _messengerService.Register<SupervisorRefreshMessage>(this, (_, _) => LoadData().Forget());
        LoadData().Forget();
    }

    public override void OnNavigatedFrom()
    {
        _messengerService.Unregister<SupervisorRefreshMessage>(this);

        base.OnNavigatedFrom();
    }

    [RelayCommand]
    private async Task NavigateToSupervisorInfo()
    {
        // The info page opens first; the add form itself is reached from there.
        await NavigationService.NavigateToAsync("AddSupervisorInfoPage", true);
    }

    [RelayCommand]
    private async Task TabChanged()
    {
        // The filter is applied when loading, so switching tabs must reload from the service.
        await LoadData();
    }

    [RelayCommand]
    private Task Resync() => ResyncAsync(_syncService, _dialogService, SupervisorResources.SyncMessage, LoadData, showOtherErrors: false);

    /// <summary>
    /// Replaces the whole list; index 1 is the driver trainers tab, matching TabItemTexts.
    /// </summary>
    private async Task LoadData()
    {
        // A null result is treated as an empty list.
        var supervisors = await _supervisorService.GetSupervisorsAsync() ?? [];

        // With three supervisors of whom one is a trainer, tab 0 yields three items and tab 1
        // yields one. The favourite flag is copied onto each item so it can be toggled there.
        Supervisors = [.. supervisors
            .Where(s => SelectedTabIndex != 1 || s.IsDriverTrainer)
            .Select(s => new SupervisorListItemViewModel(NavigationService, _alertService, _supervisorService, _messengerService)
            {
                Supervisor = s,
                IsFavourite = s.IsFavourite,
            })];

        // HasLoaded is set only after the first load completes, so an empty state can be told
        // apart from not loaded yet.
        HasSupervisors = Supervisors.Count > 0;
        HasLoaded = true;
    }
}
