/*
 * Declares a view model with no members of its own, relying wholly on BaseContentViewModel.
 */
using Logbook.MAUI.Core.Navigation;
using Logbook.MAUI.Features.Common.Views;

namespace Logbook.MAUI.Features.Profile.Views;

public class ChangeHoursReasonViewModel : BaseContentViewModel
{
/// <summary>
/// Hands the navigation service straight to the base constructor and keeps no reference here.
/// </summary>
public ChangeHoursReasonViewModel(INavigationService navigationService) : base(navigationService)
{
}
}
