using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Logbook.MAUI.Core.Essentials;
using Logbook.MAUI.Core.Messenger;
using Logbook.MAUI.Core.Navigation;
using Logbook.MAUI.Features.Common.Services;
using Logbook.MAUI.Features.Common.Views;
using Logbook.MAUI.Features.Supervisor.Services;

namespace Logbook.MAUI.Features.Common.Pages;

/// <summary>
/// Page view model for a list of supervisors, whose rows mark one favourite.
/// </summary>
public partial class BaseSupervisorListViewModel : CommonPageViewModel
{
    private readonly ISupervisorService _supervisorService;

    /// <summary>
    /// Null until first loaded.
    /// </summary>
    [ObservableProperty]
    private ObservableCollection<SupervisorListItemViewModel> _supervisors;

    [ObservableProperty]
    private bool _hasSupervisors;

    /// <summary>
    /// False while the list loads, so the empty state does not flash.
    /// </summary>
    [ObservableProperty]
    private bool _hasLoaded;

    public BaseSupervisorListViewModel(ISupervisorService supervisorService,
        INavigationService navigationService,
        ILogbookService logbookService,
        IMessengerService messengerService,
        IAlertService alertService)
        : base(navigationService, logbookService, messengerService, alertService)
    {
        _supervisorService = supervisorService;
    }

    /// <summary>
    /// Toggles the row's favourite; a new favourite takes the star from any other row, as only one
    /// supervisor is the favourite.
    /// </summary>
    [RelayCommand]
    private async Task UpdateFavourite(SupervisorListItemViewModel item)
    {
        if (item?.Supervisor == null)
            return;

        var isFavourite = !item.IsFavourite;

        if (isFavourite && Supervisors != null)
        {
            foreach (var other in Supervisors.Where(s => s != item && s.IsFavourite))
            {
                other.IsFavourite = false;
                other.Supervisor.IsFavourite = false;
            }
        }

        item.IsFavourite = isFavourite;
        item.Supervisor.IsFavourite = isFavourite;

        await _supervisorService.UpdateSupervisorFavourite(item.Supervisor);
    }
}
