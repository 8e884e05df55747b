using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Logbook.MAUI.Core.Navigation;

namespace Logbook.MAUI.Features.Common.Pages;

/// <summary>
/// Base of every page view model; BaseContentPage calls the life-cycle hooks.
/// </summary>
public partial class BasePageViewModel : ObservableObject
{
    /// <summary>
    /// Subclasses use this for screen navigation.
    /// </summary>
    protected INavigationService NavigationService;

    public BasePageViewModel(INavigationService navigationService)
    {
        NavigationService = navigationService;
    }

    /// <summary>
    /// Runs each time the page appears.
    /// </summary>
    public virtual void OnAppearing()
    {
    }

    /// <summary>
    /// Runs after navigation to the page, once the route parameters are set.
    /// </summary>
    public virtual void OnNavigatedTo()
    {
    }

    /// <summary>
    /// Runs after navigation away from the page.
    /// </summary>
    public virtual void OnNavigatedFrom()
    {
    }

    /// <summary>
    /// The header back button and the hardware back button both run this; by default it goes back
    /// one page.
    /// </summary>
    [RelayCommand]
    protected virtual Task ShellGoBackAsync()
        => NavigationService.GoBackAsync(true);
}
