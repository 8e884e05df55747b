/*
 * Backs the vehicle list page. On navigation it loads vehicles from the vehicle service only while
 * no list is held, and wraps each in a VehicleListItemViewModel. It then subscribes to
 * VehicleRefreshMessage, so adds, updates and deletes sent from elsewhere are applied to the shown
 * list by ItemGuid without refetching. Vehicles and HasVehicles are the state every path updates.
 * A logout clears both and drops the subscription, so the next visit reloads from the service.
 * Selecting or adding a vehicle opens AddVehiclePage, and a resync ends by running the full load
 * again.
 */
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
using Logbook.MAUI.Features.Vehicle.Resources;
using Logbook.MAUI.Features.Vehicle.Services;
using Microsoft.Maui.Controls.Shapes;

namespace Logbook.MAUI.Features.Vehicle.Pages;

public partial class VehicleListPageViewModel : BaseVehicleListViewModel
{
    private readonly IVehicleService _vehicleService;
    private readonly IMessengerService _messenger;
    private readonly IAlertService _alertService;
    private readonly ISyncService _syncService;
    private readonly IDialogService _dialogService;

    public VehicleListPageViewModel(INavigationService navigationService,
                                    IVehicleService vehicleService,
                                    IMessengerService messenger,
                                    IAlertService alertService,
                                    ISyncService syncService,
                                    IDialogService dialogService,
                                    ILogbookService logbookService)
        : base(vehicleService, navigationService, logbookService, messenger, alertService)
    {
        _vehicleService = vehicleService;
        _messenger = messenger;
        _alertService = alertService;
        _syncService = syncService;
        _dialogService = dialogService;
    }

    public override void OnNavigatedTo()
    {
        // Cleared before anything else so the page shows its loading state until InitData sets it
        // back to true.
        HasLoaded = false;

        base.OnNavigatedTo();

        // Started without awaiting, so message registration below happens at once and the refresh
        // handler may run before loading finishes, while Vehicles is still null.
        InitData().Forget();

        RegisterMessages();
    }

    private async Task InitData()
    {
        // An existing list is kept because refresh messages have already kept it current; only the
        // first visit or a visit after logout reaches the service.
        if (Vehicles != null)
        {
            HasLoaded = true;
            return;
        }

        await RefreshList();

        HasLoaded = true;
    }

    /// <summary>
    /// Builds a new collection and assigns it as a whole. A null result from the service gives an
    /// empty list and HasVehicles false.
    /// </summary>
    private async Task RefreshList()
    {
        var vehicleList = await _vehicleService.GetVehiclesAsync();

        // Map to VehicleListItemViewModel
        var vehicleItemList = new List<VehicleListItemViewModel>();
        if (vehicleList != null)
        {
            foreach (var item in vehicleList)
            {
                vehicleItemList.Add(new VehicleListItemViewModel(_alertService, _vehicleService, _messenger)
                {
                    IsFavourite = item.IsFavourite,
                    Vehicle = item
                });
            }
        }

        Vehicles = new(vehicleItemList);
        HasVehicles = Vehicles.Count > 0;
    }

    [RelayCommand]
    public async Task OnVehicleSelected(VehicleListItemViewModel selectedItem)
    {
        // Taps on an empty row or on an item without a vehicle are ignored.
        var vehicle = selectedItem?.Vehicle;
        if (vehicle == null)
        {
            return;
        }

        // AddVehiclePage receives the vehicle under the "vehicle" key, which is what separates
        // editing from the parameterless add path below.
        await NavigationService.NavigateToAsync(
            $"{nameof(AddVehiclePage)}",
            true,
            new Dictionary<string, object> { { "vehicle", vehicle } });
    }

    private void RegisterMessages()
    {
        _messenger.Register<VehicleRefreshMessage>(this, (_, message) => HandleMessage(_, message));
    }

    protected override void OnUserLogout(object sender, LogoutMessage message)
    {
        base.OnUserLogout(sender, message);
        UnRegisterMessages();
        // Setting the list to null makes the next InitData fetch again instead of reusing the
        // previous user's vehicles.
        Vehicles = null;
        HasVehicles = false;
    }

    private void UnRegisterMessages()
    {
        _messenger.Unregister<VehicleRefreshMessage>(this);
    }

    [RelayCommand]
    private async Task NavigateToAddVehicle()
    {
        // No parameters are passed, so AddVehiclePage opens without an existing vehicle.
        await NavigationService.NavigateToAsync($"{nameof(AddVehiclePage)}", true, null);
    }

    [RelayCommand]
    private Task Resync() => ResyncAsync(_syncService, _dialogService, VehicleResources.SyncMessage, RefreshList, showOtherErrors: false);

    /// <summary>
    /// Applies one change to the held list, matching on ItemGuid. If the GUID is unknown, only Add
    /// inserts an item; an Update or Delete for it is ignored. If the GUID is already listed, an
    /// Add matches no case in the switch and changes nothing.
    /// </summary>
    private void HandleMessage(object recipient, VehicleRefreshMessage message)
    {
        var vehicleItem = message?.Vehicle;
        var commandType = message?.CommandType;

        if (Vehicles == null || vehicleItem == null)
        {
            return;
        }

        var vehicleListItem = Vehicles.FirstOrDefault(i => i.Vehicle.ItemGuid == vehicleItem.ItemGuid);
        if (vehicleListItem == null)
        {
            if (commandType == VehicleCommandType.Add)
            {
                Vehicles.Add(new VehicleListItemViewModel(_alertService, _vehicleService, _messenger)
                {
                    IsFavourite = vehicleItem.IsFavourite,
                    Vehicle = vehicleItem
                });

                HasVehicles = true;
            }

            return;
        }

        var index = Vehicles.IndexOf(vehicleListItem);

        switch (commandType)
        {
            case VehicleCommandType.Delete:
                Vehicles.RemoveAt(index);
                HasVehicles = Vehicles.Count > 0;
                break;
            case VehicleCommandType.Update:
                // The item is swapped for a new view model rather than changed in place, so the
                // collection reports a replacement at that index.
                Vehicles[index] = new VehicleListItemViewModel(_alertService, _vehicleService, _messenger) { Vehicle = vehicleItem, IsFavourite = vehicleItem.IsFavourite };
                break;
        }
    }
}
