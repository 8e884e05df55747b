using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Logbook.MAUI.Core.Essentials;
using Logbook.MAUI.Core.Messenger;
using Logbook.MAUI.Core.Navigation;
using Logbook.MAUI.Features.Common.Services;
using Logbook.MAUI.Features.Common.Views;
using Logbook.MAUI.Features.Vehicle.Services;

namespace Logbook.MAUI.Features.Common.Pages;

/// <summary>
/// Page view model for a list of vehicles, whose rows mark one favourite.
/// </summary>
public partial class BaseVehicleListViewModel : CommonPageViewModel
{
    private readonly IVehicleService _vehicleService;

    /// <summary>
    /// Null until first loaded, and again after logout.
    /// </summary>
    [ObservableProperty]
    private ObservableCollection<VehicleListItemViewModel> _vehicles;

    [ObservableProperty]
    private bool _hasVehicles;

    /// <summary>
    /// False while the list loads, so the empty state does not flash.
    /// </summary>
    [ObservableProperty]
    private bool _hasLoaded;

    public BaseVehicleListViewModel(IVehicleService vehicleService,
        INavigationService navigationService,
        ILogbookService logbookService,
        IMessengerService messengerService,
        IAlertService alertService)
        : base(navigationService, logbookService, messengerService, alertService)
    {
        _vehicleService = vehicleService;
    }

    /// <summary>
    /// Toggles the row's favourite; a new favourite takes the star from any other row, as the
    /// vehicle service keeps one favourite per driver.
    /// </summary>
    [RelayCommand]
    private async Task FavouriteVehicle(VehicleListItemViewModel item)
    {
        if (item?.Vehicle == null)
            return;

        var isFavourite = !item.IsFavourite;

        if (isFavourite && Vehicles != null)
        {
            foreach (var other in Vehicles.Where(v => v != item && v.IsFavourite))
            {
                other.IsFavourite = false;
                other.Vehicle.IsFavourite = false;
            }
        }

        item.IsFavourite = isFavourite;
        item.Vehicle.IsFavourite = isFavourite;

        await _vehicleService.FavouriteVehicleAsync(item.Vehicle);
    }
}
