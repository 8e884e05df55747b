using Logbook.MAUI.Core.Navigation;
using Logbook.MAUI.Features.Common.Pages;

namespace Logbook.MAUI.Features.Tutorial.Pages;

/// <summary>
///     View model for the Tutorial page.
/// </summary>
public partial class TutorialPageViewModel(INavigationService navigationService)
    : BasePageViewModel(navigationService);
