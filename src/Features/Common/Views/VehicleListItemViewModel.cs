using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

using Logbook.MAUI.Core.Essentials;
using Logbook.MAUI.Core.Messenger;
using Logbook.MAUI.Core.Messenger.Messages;
using Logbook.MAUI.Features.Common.Resources;
using Logbook.MAUI.Features.Vehicle.Models;
using Logbook.MAUI.Features.Vehicle.Resources;
using Logbook.MAUI.Features.Vehicle.Services;

namespace Logbook.MAUI.Features.Common.Views;

/// <summary>
/// One row of a vehicle list; the list page handles taps and favourites, the row its deletion.
/// </summary>
public partial class VehicleListItemViewModel : ObservableObject
{
    private readonly IAlertService alertService;
    private readonly IVehicleService vehicleService;
    private readonly IMessengerService messengerService;

    [ObservableProperty]
    private VehicleDTO? vehicle;

    [ObservableProperty]
    private bool isFavourite;

    public VehicleListItemViewModel(IAlertService alertService,
        IVehicleService vehicleService,
        IMessengerService messengerService)
    {
        this.alertService = alertService;
        this.vehicleService = vehicleService;
        this.messengerService = messengerService;
    }

    [RelayCommand]
    private async Task DeleteVehicle()
    {
        if (Vehicle == null)
        {
            return;
        }

        // A vehicle used by a trip is kept, since the trip still refers to it.
        if (!await vehicleService.IsVehicleSafeToDelete(Vehicle))
        {
            await alertService.ShowAlertAsync(CommonResources.Error, VehicleResources.VehicleDeleteError,
                CommonResources.Ok);
            return;
        }

        // Deletion only happens on an explicit Yes; declining leaves the vehicle untouched.
        if (await alertService.ShowConfirmationAsync(VehicleResources.VehicleDeleteConfirmationTitle,
            VehicleResources.VehicleDeleteMessage, CommonResources.Yes, CommonResources.No))
        {
            await vehicleService.DeleteVehicleAsync(Vehicle);
            // The service sends the list refresh; the sync sends the deletion to the server.
            messengerService.Send(new SyncMessage());
        }
    }
}
