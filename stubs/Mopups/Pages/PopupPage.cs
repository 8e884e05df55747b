// Stand-in for Mopups.Pages.PopupPage.
namespace Mopups.Pages;

/// <summary>
/// A page shown over the current page through MopupService.
/// </summary>
public class PopupPage : ContentPage
{
    public static readonly BindableProperty CloseWhenBackgroundIsClickedProperty =
        BindableProperty.Create(nameof(CloseWhenBackgroundIsClicked), typeof(bool), typeof(PopupPage), true);

    public bool CloseWhenBackgroundIsClicked
    {
        get => (bool)GetValue(CloseWhenBackgroundIsClickedProperty);
        set => SetValue(CloseWhenBackgroundIsClickedProperty, value);
    }
}
