/*
 * Backs a page where the user picks a supervisor, with two tabs: all supervisors, and driver
 * trainers only. Arriving on the page subscribes to SupervisorRefreshMessage and starts a load.
 * Leaving the page unsubscribes. LoadData fetches every supervisor from the supervisor service,
 * filters by SelectedTabIndex, and replaces Supervisors with item view models flagged
 * SelectSupervisor. After that, refresh messages add, remove or replace single items in place
 * without a reload.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using CommunityToolkit.Mvvm.Messaging.Messages;
using Logbook.MAUI.Core.Essentials;
using Logbook.MAUI.Core.Extensions;
using Logbook.MAUI.Core.Messenger;
using Logbook.MAUI.Core.Messenger.Messages;
using Logbook.MAUI.Core.Navigation;
using Logbook.MAUI.Features.Common.Pages;
using Logbook.MAUI.Features.Common.Services;
using Logbook.MAUI.Features.Common.Views;
using Logbook.MAUI.Features.Supervisor.Resources;
using Logbook.MAUI.Features.Supervisor.Services;

namespace Logbook.MAUI.Features.Trip.Pages;

public partial class SelectSupervisorPageViewModel : BaseSupervisorListViewModel
{
    /// <summary>
    /// Index 1 shows only driver trainers; 0 or any other value falls to the branch that lists
    /// everyone.
    /// </summary>
    [ObservableProperty]
    private int _selectedTabIndex;

    private INavigationService _navigationService;

    private IAlertService _alertService;

    private ISupervisorService _supervisorService;

    private IMessengerService _messengerService;

    public SelectSupervisorPageViewModel(INavigationService navigationService, IAlertService alertService,
        ISupervisorService supervisorService, IMessengerService messengerService, ILogbookService logbookService)
        : base(supervisorService, navigationService, logbookService, messengerService, alertService)
    {
        _navigationService = navigationService;
        _alertService = alertService;
        _supervisorService = supervisorService;
        _messengerService = messengerService;
    }

    public List<string> TabItemTexts => [SupervisorResources.TabAllSupervisors,
                                         SupervisorResources.TabDriverTrainers];

    public override void OnNavigatedTo()
    {
        base.OnNavigatedTo();
        
        // Paired with UnregisterMessages in OnNavigatedFrom, so HandleMessage only runs while this
        // page is shown.
        RegisterMessages();

        // Not awaited, so navigation returns at once and the list fills in when the fetch
        // completes.
        LoadData().Forget();
    }

    public override void OnNavigatedFrom()
    {
        UnregisterMessages();

        base.OnNavigatedFrom();
    }

    [RelayCommand]
    private async Task NavigateToSupervisorInfo()
    {
        // The selectSupervisor route parameter tells AddSupervisorInfoPage it was opened from this
        // selection flow.
        await NavigationService.NavigateToAsync("AddSupervisorInfoPage", animate: true,
            routeParameters: new Dictionary<string, object> { { "selectSupervisor", true } });
    }

    [RelayCommand]
    private async Task TabChanged()
    {
        // Refetches from the service rather than filtering the current list, which may already
        // hold only trainers.
        await LoadData();
    }

    private async Task LoadData()
    {
        var supervisors = await _supervisorService.GetSupervisorsAsync();
        // On a null or empty result, Supervisors keeps its previous contents; only the flags
        // change, and HasLoaded is still set.
        if (supervisors is null || !supervisors.Any())
        {
            HasSupervisors = false;
            HasLoaded = true;
            return;
        }

        if (SelectedTabIndex == 1)
        {
            LoadDriverTrainers(supervisors);
        }
        else
        {
            LoadSupervisors(supervisors);
        }

        // A null Supervisors makes the comparison false, so HasSupervisors becomes false.
        HasSupervisors = Supervisors?.Count > 0;
        HasLoaded = true;
    }

    private void LoadSupervisors(IEnumerable<Supervisor.Models.SupervisorDTO> supervisors)
    {
        UpdateSupervisorList(supervisors);
    }

    private void LoadDriverTrainers(IEnumerable<Supervisor.Models.SupervisorDTO> supervisors)
    {
        // Given three supervisors of which one has IsDriverTrainer set, one item is listed.
        var driverTrainers = supervisors.Where(s => s.IsDriverTrainer).ToList();
        UpdateSupervisorList(driverTrainers);
    }

    private void UpdateSupervisorList(IEnumerable<Supervisor.Models.SupervisorDTO> supervisors)
    {
        // IsFavourite is copied from the DTO onto each item, and SelectSupervisor marks the item
        // as a pick target.
        var supervisorListItems = supervisors.Select(s => new SupervisorListItemViewModel(NavigationService, _alertService, _supervisorService, _messengerService)
        {
            Supervisor = s,
            IsFavourite = s.IsFavourite,
            SelectSupervisor = true,
        }).ToList();

        // The whole collection is swapped rather than cleared and refilled.
        Supervisors = [.. supervisorListItems];
        HasSupervisors = Supervisors.Count > 0;
    }

    private void RegisterMessages()
    {
        _messengerService.Register<SupervisorRefreshMessage>(this, HandleMessage);
    }

    private void UnregisterMessages()
    {
        _messengerService.Unregister<SupervisorRefreshMessage>(this);
    }

    private void HandleMessage(object recipient, SupervisorRefreshMessage message)
    {
        // A null message yields a null value, which returns below.
        var supervisorItem = message?.Value;
        var commandType = message?.CommandType;
        if (Supervisors is null || supervisorItem is null)
            return;

        // Items are matched by ItemGuid, not by reference, since the message carries a fresh DTO.
        var selectedSupervisor = Supervisors.FirstOrDefault(i => i.Supervisor?.ItemGuid == supervisorItem.ItemGuid);
        // Add only appends when no item with that ItemGuid is already listed, so duplicate Add
        // messages add nothing.
        if (selectedSupervisor is null && commandType == SupervisorCommandType.Add)
        {
            // Not a driver trainer and on driver trainers tab? Don't add
            if (!supervisorItem.IsDriverTrainer && SelectedTabIndex == 1)
                return;

            // Add supervisor
            Supervisors.Add(new SupervisorListItemViewModel(NavigationService, _alertService, _supervisorService, _messengerService)
            {
                Supervisor = supervisorItem,
                IsFavourite = supervisorItem.IsFavourite,
                SelectSupervisor = true,
            });
            HasSupervisors = true;
            return;
        }

        // A Delete or Update for a supervisor not listed, such as a non-trainer while the trainer
        // tab is shown, leaves the list as it is.
        if (selectedSupervisor is null)
            return;

        // The index is kept so an update replaces the item at the same position.
        var selectedIndex = Supervisors.IndexOf(selectedSupervisor);
        switch (commandType)
        {
            case SupervisorCommandType.Delete:
                Supervisors.RemoveAt(selectedIndex);
                HasSupervisors = Supervisors.Count > 0;
                break;
            case SupervisorCommandType.Update:
                // A new item view model is built from the incoming DTO so its IsFavourite reflects
                // the update.
                Supervisors[selectedIndex] = new SupervisorListItemViewModel(_navigationService, _alertService, _supervisorService, _messengerService)
                {
                    Supervisor = supervisorItem,
                    IsFavourite = supervisorItem.IsFavourite,
                    SelectSupervisor = true,
                };
                break;
        }
    }
}
