using CommunityToolkit.Mvvm.ComponentModel;
using Logbook.MAUI.Core.Dialog;
using Logbook.MAUI.Core.Essentials;
using Logbook.MAUI.Core.Exceptions;
using Logbook.MAUI.Core.Extensions;
using Logbook.MAUI.Core.Messenger;
using Logbook.MAUI.Core.Messenger.Messages;
using Logbook.MAUI.Core.Navigation;
using Logbook.MAUI.Core.Synchronisation.Services;
using Logbook.MAUI.Features.Common.Resources;
using Logbook.MAUI.Features.Common.Services;

namespace Logbook.MAUI.Features.Common.Pages;

/// <summary>
/// Page view model that knows whether the logbook is locked, shows the common error alerts and
/// hears the logout.
/// </summary>
public partial class CommonPageViewModel : BasePageViewModel
{
    private readonly ILogbookService _logbookService;
    private readonly IAlertService _alertService;

    /// <summary>
    /// True once the logbook is submitted; pages then disable editing.
    /// </summary>
    [ObservableProperty]
    private bool _isLogbookLocked;

    public CommonPageViewModel(INavigationService navigationService,
        ILogbookService logbookService,
        IMessengerService messengerService,
        IAlertService alertService)
        : base(navigationService)
    {
        _logbookService = logbookService;
        _alertService = alertService;

        messengerService.Register<LogoutMessage>(this, OnUserLogout);
    }

    /// <summary>
    /// The lock is read again on every appearing, since a submit or resync elsewhere may change it.
    /// </summary>
    public override void OnAppearing()
    {
        base.OnAppearing();
        RefreshLogbookLockAsync().Forget();
    }

    private async Task RefreshLogbookLockAsync()
        => IsLogbookLocked = await _logbookService.IsLogbookLocked();

    protected Task ShowConnectivityError()
        => _alertService.ShowAlertAsync(CommonResources.Error, CommonResources.InternetOutageMessage, CommonResources.Ok);

    protected Task ShowExceptionError(string message)
        => _alertService.ShowAlertAsync(CommonResources.Error, message, CommonResources.Ok);

    /// <summary>
    /// A page's resync: the server's rows come down behind the loading dialog, then the page
    /// reloads. A lost connection is always reported; other failures only with showOtherErrors,
    /// otherwise the page is left as it was.
    /// </summary>
    protected async Task ResyncAsync(ISyncService syncService, IDialogService dialogService, string loadingMessage,
        Func<Task> reload, bool showOtherErrors)
    {
        try
        {
            using (dialogService.Show(loadingMessage))
            {
                await syncService.ReSyncAsync();
                await reload();
            }
        }
        catch (Exception ex)
        {
            if (ex is NoConnectivityException)
                await ShowConnectivityError();
            else if (showOtherErrors)
                await ShowExceptionError(ex.Message);
        }
    }

    /// <summary>
    /// Runs when the user logs out; the next user starts unlocked until the lock is read again.
    /// </summary>
    protected virtual void OnUserLogout(object sender, LogoutMessage message)
    {
        IsLogbookLocked = false;
    }
}
