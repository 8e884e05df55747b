/*
 * Pairs a base view model that keeps a navigation service for derived view models with a base
 * ContentView that uses the view model it is given as its binding context.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Logbook.MAUI.Core.Navigation;

namespace Logbook.MAUI.Features.Common.Views;

public class BaseContentViewModel : ObservableObject
{
    protected INavigationService NavigationService;

    public BaseContentViewModel(INavigationService navigationService)
    {
        NavigationService = navigationService;
    }
}

[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
public class BaseContentView : ContentView
{
    private readonly BaseContentViewModel _viewModel;

    public BaseContentView(BaseContentViewModel viewModel)
    {
        _viewModel = viewModel;
        BindingContext = viewModel;
    }
}
