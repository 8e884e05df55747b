/*
 * Backs one supervisor row in a list. Each time the bound supervisor changes, it asks the
 * supervisor service whether that record can be deleted and exposes the answer as CanDelete. The
 * Edit command either hands the supervisor back through the messenger and goes back, or opens
 * AddSupervisorPage for it. The Delete command checks deletability again, alerts if refused, and
 * deletes only after confirmation.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

using Logbook.MAUI.Core.Essentials;
using Logbook.MAUI.Core.Messenger;
using Logbook.MAUI.Core.Messenger.Messages;
using Logbook.MAUI.Core.Navigation;
using Logbook.MAUI.Features.Common.Resources;
using Logbook.MAUI.Features.Supervisor.Models;
using Logbook.MAUI.Features.Supervisor.Resources;
using Logbook.MAUI.Features.Supervisor.Services;

namespace Logbook.MAUI.Features.Common.Views;

public partial class SupervisorListItemViewModel : BaseContentViewModel
{
    private readonly IAlertService alertService;
    private readonly ISupervisorService supervisorService;
    private readonly IMessengerService messengerService;

    [ObservableProperty]
    private SupervisorDTO? supervisor;

    [ObservableProperty]
    private bool selectSupervisor;

    [ObservableProperty]
    private bool canDelete;

    [ObservableProperty]
    private bool isFavourite;

    public SupervisorListItemViewModel(INavigationService navigationService,
        IAlertService alertService,
        ISupervisorService supervisorService,
        IMessengerService messengerService)
        : base(navigationService)
    {
        this.alertService = alertService;
        this.supervisorService = supervisorService;
        this.messengerService = messengerService;
    }

    /// <summary>
    /// Generated hook that runs whenever Supervisor changes, including to null, so CanDelete
    /// follows the current record.
    /// </summary>
    partial void OnSupervisorChanged(SupervisorDTO? value)
        => CheckDelete(value);

    /// <summary>
    /// CanDelete keeps its previous value until the service call completes.
    /// </summary>
    private async void CheckDelete(SupervisorDTO? supervisor)
        => CanDelete = await supervisorService.CanDeleteSupervisor(supervisor);

    [RelayCommand]
    private async Task Edit()
    {
        if (Supervisor == null)
        {
            return;
        }

        // In selection mode the tapped row is the choice: the message carries it to any registered
        // recipient, then this page closes.
        if (SelectSupervisor)
        {
            messengerService.Send(new SupervisorSelectedMessage(Supervisor));
            await NavigationService.GoBackAsync(true);
            return;
        }

        // Reached only when SelectSupervisor is false, so the page always receives false for
        // selectSupervisor.
        await NavigationService.NavigateToAsync("AddSupervisorPage", true, new Dictionary<string, object>
        {
            { "supervisorGuid", Supervisor.ItemGuid },
            { "selectSupervisor", SelectSupervisor },
        });
    }

    [RelayCommand]
    private async Task Delete()
    {
        if (Supervisor == null)
        {
            return;
        }

        // Asked again rather than reading CanDelete, which may not yet be set.
        if (!await supervisorService.CanDeleteSupervisor(Supervisor))
        {
            await alertService.ShowAlertAsync(SupervisorResources.SupervisorCantDeleteAlertTitle,
                SupervisorResources.SupervisorCantDeleteAlertMessage, CommonResources.Ok);
            return;

        }

        if (await alertService.ShowConfirmationAsync(SupervisorResources.SupervisorDeleteConfirmationTitle,
            SupervisorResources.SupervisorDeleteMessage, CommonResources.Yes,
            CommonResources.No))
        {
            await supervisorService.DeleteSupervisorAsync(Supervisor);
        }
    }
}
