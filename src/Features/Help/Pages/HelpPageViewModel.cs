using CommunityToolkit.Mvvm.Input;
using Logbook.MAUI.Core.Essentials;
using Logbook.MAUI.Core.Navigation;
using Logbook.MAUI.Features.Common.Pages;
using Logbook.MAUI.Features.Common.Resources;
using Logbook.MAUI.Features.Help.Resources;

namespace Logbook.MAUI.Features.Help.Pages;

/// <summary>
/// The help menu: the tutorial, and the app's version.
/// </summary>
public partial class HelpPageViewModel : BasePageViewModel
{
    private readonly IAlertService _alertService;
    private readonly IAppInfoService _appInfoService;

    public HelpPageViewModel(INavigationService navigationService,
        IAlertService alertService,
        IAppInfoService appInfoService)
        : base(navigationService)
    {
        _alertService = alertService;
        _appInfoService = appInfoService;
    }

    /// <summary>
    /// Each text is both the row shown and the value OptionSelected receives.
    /// </summary>
    public List<string> OptionList => [HelpResources.TutorialOption, HelpResources.AboutOption];

    [RelayCommand]
    private async Task OptionSelected(string option)
    {
        if (option == HelpResources.TutorialOption)
        {
            await NavigationService.NavigateToAsync("TutorialPage", true);
        }
        else if (option == HelpResources.AboutOption)
        {
            // For version 2.1 build 40 this reads "Version 2.1 (40)".
            await _alertService.ShowAlertAsync(CommonResources.AppName,
                string.Format(HelpResources.AboutMessage, _appInfoService.GetVersion(), _appInfoService.GetBuild()),
                CommonResources.Ok);
        }
    }
}
