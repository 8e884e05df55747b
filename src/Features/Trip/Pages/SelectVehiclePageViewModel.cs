using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Logbook.MAUI.Core.Extensions;
using Logbook.MAUI.Core.Messenger;
using Logbook.MAUI.Core.Messenger.Messages;
using Logbook.MAUI.Core.Navigation;
using Logbook.MAUI.Features.Common.Pages;
using Logbook.MAUI.Features.Common.Services;
using Logbook.MAUI.Features.Common.Views;
using Logbook.MAUI.Features.Trip.Services;
using Logbook.MAUI.Features.Vehicle.Models;
using Logbook.MAUI.Features.Vehicle.Services;
using Logbook.MAUI.Core.Essentials;

namespace Logbook.MAUI.Features.Trip.Pages;

public partial class SelectVehiclePageViewModel : BaseVehicleListViewModel
{

    #region Fields

    private readonly IAddTripService _addTripService;
    private readonly IAlertService _alertService;
    private readonly IVehicleService _vehicleService;
    private readonly IMessengerService _messengerService;

    #endregion

    public SelectVehiclePageViewModel(INavigationService navigationService, IAddTripService addTripService,
        IAlertService alertService, IVehicleService vehicleService, IMessengerService messengerService,
        ILogbookService logbookService)
        : base(vehicleService, navigationService, logbookService, messengerService, alertService)
    {
        _addTripService = addTripService;
        _alertService = alertService;
        _vehicleService = vehicleService;
        _messengerService = messengerService;
    }

    #region Life Cycle

    /// <summary>
    /// Performs any actions when the view is appearing
    /// </summary>
    public override void OnAppearing()
    {
        base.OnAppearing();

        // OnAppearing cannot await, so loading runs without blocking the appearing call.
        InitData().Forget();
    }

    /// <summary>
    /// Called when navigated to the page
    /// </summary>
    public override void OnNavigatedTo()
    {
        base.OnNavigatedTo();

        RegisterMessages();
    }

    /// <summary>
    /// Called when navigating away from the page
    /// </summary>
    public override void OnNavigatedFrom()
    {
        // Handlers are removed before the base call, the reverse of the registration order.
        UnregisterMessages();

        base.OnNavigatedFrom();
    }

    #endregion

    #region Commands

    /// <summary>
    /// Navigates to the add vehicle  page
    /// </summary>
    [RelayCommand]
    private async Task NavigateToAddVehicle() => await NavigationService.NavigateToAsync("AddVehiclePage", true, new Dictionary<string, object>()
    {
        { "selectVehicle", true }
    });

    /// <summary>
    /// Navigates back to the previous page and sends VehicleSelectedMessage
    /// </summary>
    [RelayCommand]
    private async Task OnVehicleSelected(VehicleListItemViewModel selectedVehicleItem)
    {
        var vehicleItem = selectedVehicleItem?.Vehicle;
        if (vehicleItem is null)
            return;

        // The selection is sent before navigating back. A null item or vehicle sends nothing and
        // stays on this page.
        _messengerService.Send(new VehicleSelectedMessage(vehicleItem));

        await NavigationService.GoBackAsync();
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Initializes the page data
    /// </summary>
    private async Task InitData()
    {
        // A list that already has items is kept as is when the page reappears. Only an absent or
        // empty list triggers a reload.
        if (Vehicles?.Any() == true)
        {
            HasLoaded = true;
            return;
        }

        await RefreshList();
    }

    /// <summary>
    /// Refreshes the list of vehicles
    /// </summary>
    private async Task RefreshList()
    {
        var vehicles = await _addTripService.GetAllVehicles();
        // A null or empty result leaves Vehicles and HasVehicles unchanged and only marks loading
        // as finished.
        if (vehicles is null || vehicles.Any() is false)
        {
            HasLoaded = true;
            return;
        }

        var viewModels = new List<VehicleListItemViewModel>();
        foreach (var vehicleItem in vehicles)
            viewModels.Add(new VehicleListItemViewModel(_alertService, _vehicleService, _messengerService)
            {
                Vehicle = vehicleItem,
                IsFavourite = vehicleItem.IsFavourite
            });

        // The whole collection is swapped at once rather than filled item by item on the bound
        // collection.
        Vehicles = new ObservableCollection<VehicleListItemViewModel>(viewModels);

        HasVehicles = Vehicles.Count > 0;
        HasLoaded = true;
    }

    #endregion

    #region Messages

    /// <summary>
    /// Register for any VehicleRefreshMessage messages 
    /// </summary>
    private void RegisterMessages()
        => _messengerService.Register<VehicleRefreshMessage>(this, HandleMessage);

    /// <summary>
    /// Unregisters for any registered messages
    /// </summary>
    private void UnregisterMessages()
        => _messengerService.Unregister<VehicleRefreshMessage>(this);

    /// <summary>
    /// Handles any VehicleRefreshMessage messages
    /// </summary>
    private void HandleMessage(object recipient, VehicleRefreshMessage message)
    {
        // Get the passed vehicle and type of command to handle
        var vehicleItem = message?.Vehicle;
        var command = message?.CommandType;

        // Validate we have a vehicle and vehicles to work on
        if (Vehicles is null || vehicleItem is null)
            return;

        // Select the matching item
        var selectedItem = Vehicles.FirstOrDefault(i => i.Vehicle.ItemGuid == vehicleItem.ItemGuid);
        // With no match, only Add inserts. Delete or Update for an unknown vehicle is ignored.
        if (selectedItem is null)
        {
            // If the item was deleted, just ignore as it's already not in the list

            // If the item was added, then add that new item
            if (command is VehicleCommandType.Add)
            {
                // The new vehicle is appended at the end, with no re-sorting.
                Vehicles.Add(new VehicleListItemViewModel(_alertService, _vehicleService, _messengerService)
                {
                    Vehicle = vehicleItem,
                    IsFavourite = vehicleItem.IsFavourite
                });

                // Ensure the has vehicles flag is correct
                HasVehicles = true;
            }

            // Finished handling
            return;
        }

        // Get the index of the selected item, so we can work with it
        var index = Vehicles.IndexOf(selectedItem);
        // An Add for a vehicle already listed matches no case, so no duplicate is created.
        switch (command)
        {
            case VehicleCommandType.Delete:

                // Remove the item from the list
                Vehicles.RemoveAt(index);

                // Update the has vehicles flag
                HasVehicles = Vehicles.Count > 0;
                break;

            // The entry is replaced with a new item view model rather than edited in place, so the
            // collection raises a replace for that slot.
            case VehicleCommandType.Update:

                // Update the item's content
                Vehicles[index] = new VehicleListItemViewModel(_alertService, _vehicleService, _messengerService)
                {
                    Vehicle = vehicleItem,
                    IsFavourite = vehicleItem.IsFavourite
                };
                break;
        }
    }

    #endregion
}
