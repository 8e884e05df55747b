using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Logbook.MAUI.Core.Navigation;
using Logbook.MAUI.Features.Common.Pages;
using Logbook.MAUI.Features.Profile.Resources;
using Logbook.MAUI.Features.Profile.Views;

namespace Logbook.MAUI.Features.Profile.Pages;

/// <summary>
/// Two steps: 0 picks why the required hours change, 1 is the form for the new hours.
/// </summary>
public partial class ChangeHoursPageViewModel : BasePageViewModel
{
    [ObservableProperty]
    private int _activeIndex;

    public ChangeHoursReasonViewModel SelectReasonViewModel { get; }

    public ChangeHoursFormViewModel FormViewModel { get; }

    public ChangeHoursPageViewModel(INavigationService navigationService,
        ChangeHoursReasonViewModel selectReasonViewModel,
        ChangeHoursFormViewModel formViewModel)
        : base(navigationService)
    {
        SelectReasonViewModel = selectReasonViewModel;
        FormViewModel = formViewModel;
    }

    /// <summary>
    /// Extra and volunteer hours are added to the target; fewer hours replace it.
    /// </summary>
    [RelayCommand]
    private void ReasonSelected(string reason)
    {
        FormViewModel.Reason = reason;
        FormViewModel.IsExtraHoursForm = reason != ProfileResources.LessHoursReason;
        ActiveIndex = 1;
    }

    /// <summary>
    /// Back from the form returns to the reasons; back from the reasons leaves the page.
    /// </summary>
    protected override Task ShellGoBackAsync()
    {
        if (ActiveIndex == 0)
            return base.ShellGoBackAsync();

        ActiveIndex = 0;
        return Task.CompletedTask;
    }
}
