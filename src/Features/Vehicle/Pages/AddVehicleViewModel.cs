/*
 * Backs a form that either adds a new vehicle or edits an existing one. Each time the page appears
 * it reads an optional "vehicle" navigation parameter and, if present, fills Name and Plate from
 * it. Query attributes decide where to go after saving. The save command upserts the vehicle to
 * the local database, navigates, then sends a refresh message and a sync message. The save button
 * is enabled only while a plate is entered.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Logbook.MAUI.Core.Essentials;
using Logbook.MAUI.Core.Messenger;
using Logbook.MAUI.Core.Messenger.Messages;
using Logbook.MAUI.Core.Navigation;
using Logbook.MAUI.Features.Common.Models;
using Logbook.MAUI.Features.Common.Pages;
using Logbook.MAUI.Features.Common.Services;
using Logbook.MAUI.Features.Vehicle.Models;
using Logbook.MAUI.Features.Vehicle.Services;
using Microsoft.Maui.Controls;

namespace Logbook.MAUI.Features.Vehicle.Pages;

public partial class AddVehicleViewModel : CommonPageViewModel, IQueryAttributable
{
    private readonly INavigationService _navigationService;
    private readonly IAddVehicleService _addVehicleService;
    private readonly ISecureStorageService _secureStorageService;
    private readonly IMessengerService _messengerService;
    /// <summary>
    /// Set from the "selectVehicle" query key; when true, saving goes back to the previous page
    /// instead of routing to a landing page.
    /// </summary>
    private bool _isSelectVehicle;

    /// <summary>
    /// Landing route name taken from "LandingPage"; if it is null or empty, saving falls back to
    /// "VehicleListPage".
    /// </summary>
    private string _pageToNavigate;

    public AddVehicleViewModel(INavigationService navigationService, IAddVehicleService addVehicleService,
        ISecureStorageService secureStorageService, IMessengerService messengerService,
        ILogbookService logbookService, IAlertService alertService)
        : base(navigationService, logbookService, messengerService, alertService)
    {
        _navigationService = navigationService;
        _addVehicleService = addVehicleService;
        _secureStorageService = secureStorageService;
        _messengerService = messengerService;
    }

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsButtonEnabled))]
    private string _name;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsButtonEnabled))]
    private string _plate;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(UpdateText))]
    private VehicleDTO _vehicleToUpdate;

    /// <summary>
    /// True in edit mode; it is re-raised whenever VehicleToUpdate changes.
    /// </summary>
    public bool UpdateText => VehicleToUpdate is not null;
    public bool IsButtonEnabled => IsValid();

    /// <summary>
    /// Only the plate is required, because saving uses the plate as the name when Name is empty.
    /// </summary>
    private bool IsValid()
    {
        return !string.IsNullOrEmpty(Plate);
    }

    public override void OnAppearing()
    {
        base.OnAppearing();

        // Runs on every appearance, so edit state is reloaded each time; a null parameter leaves
        // Name and Plate unchanged.
        VehicleToUpdate = _navigationService.GetParameter<VehicleDTO>("vehicle");
        if (VehicleToUpdate is not null)
        {
            Name = VehicleToUpdate.Name;
            Plate = VehicleToUpdate.NumberPlate;
        }
    }

    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (query.ContainsKey("selectVehicle"))
        {
            var isSelect = query["selectVehicle"];
            // Values that are not bool are ignored, so the previous setting is kept.
            if (isSelect is bool b)
            {
                _isSelectVehicle = b;
            }
        }

        if (query.ContainsKey("LandingPage"))
        {
            var pageName = query["LandingPage"] as string;
            if (pageName is not null)
            {
                _pageToNavigate = pageName;
            }
        }
    }

    [RelayCommand]
    private async Task AddOrUpdateVehicle()
    {
        // Example: with Name "" and Plate "AB123", the vehicle is saved with the name "AB123".
        var name = string.IsNullOrEmpty(Name) ? Plate : Name;
        VehicleRefreshMessage message;
        if (VehicleToUpdate != null)
        {
            // In edit mode the passed DTO is changed in place before it is upserted.
            VehicleToUpdate.NumberPlate = Plate;
            VehicleToUpdate.Name = name;
            await _addVehicleService.UpsertVehicleToLocalDbAsync(VehicleToUpdate);
            message = new VehicleRefreshMessage(VehicleToUpdate, VehicleCommandType.Update);
        }
        else
        {
            var userId = await _secureStorageService.GetAsync("user_id");
            // A new vehicle gets a fresh GUID, the stored user id as its driver, and the local
            // time as its sync date.
            var vehicle = new VehicleDTO
            {
                DriverItemGuid = userId,
                ItemGuid = Guid.NewGuid().ToString(),
                Name = name,
                NumberPlate = Plate,
                SyncDate = DateTime.Now
            };
            await _addVehicleService.UpsertVehicleToLocalDbAsync(vehicle);
            message = new VehicleRefreshMessage(vehicle, VehicleCommandType.Add);
        }

        // Navigation is awaited before any message is sent, so listeners receive the messages
        // after the page change.
        if (_isSelectVehicle)
        {
            await NavigationService.GoBackAsync(true);
        }
        else
        {
            var page = string.IsNullOrEmpty(_pageToNavigate) ? "VehicleListPage" : _pageToNavigate;
            await NavigationService.NavigateToAsync($"///{page}", true, null);
        }

        // The refresh message carries Add or Update so receivers can tell a new vehicle from an
        // edited one; the sync message is sent after it.
        _messengerService.Send(message);
        _messengerService.Send(new SyncMessage());
    }
}
