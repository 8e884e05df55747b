namespace Logbook.MAUI.Features.Common.Pages;

/// <summary>
/// Base of every page: binds the view model and passes the page's life cycle and back button on
/// to it.
/// </summary>
public class BaseContentPage : ContentPage
{
    public static readonly BindableProperty HasNavBarProperty = BindableProperty.Create(
        nameof(HasNavBar), typeof(bool), typeof(BaseContentPage), true,
        propertyChanged: (bindable, _, newValue) => Shell.SetNavBarIsVisible(bindable, (bool)newValue));

    private readonly BasePageViewModel _viewModel;

    public BaseContentPage(BasePageViewModel viewModel)
    {
        _viewModel = viewModel;
        // Bindings in the page resolve against this view model.
        BindingContext = viewModel;
    }

    /// <summary>
    /// Whether the Shell shows its navigation bar over this page; pages with their own header set
    /// it to false.
    /// </summary>
    public bool HasNavBar
    {
        get => (bool)GetValue(HasNavBarProperty);
        set => SetValue(HasNavBarProperty, value);
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        _viewModel.OnAppearing();
    }

    protected override void OnNavigatedTo(NavigatedToEventArgs args)
    {
        base.OnNavigatedTo(args);
        _viewModel.OnNavigatedTo();
    }

    protected override void OnNavigatedFrom(NavigatedFromEventArgs args)
    {
        base.OnNavigatedFrom(args);
        _viewModel.OnNavigatedFrom();
    }

    /// <summary>
    /// The hardware back button does what the page's own back button does.
    /// </summary>
    protected override bool OnBackButtonPressed()
    {
        _viewModel.ShellGoBackCommand.Execute(null);
        return true;
    }
}
