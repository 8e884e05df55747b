// Stand-in for Mopups.Pages.PopupPage.
using Mopups.Services;

namespace Mopups.Pages;

/// <summary>
/// A page shown over the current page through MopupService. A click on its background closes it
/// when CloseWhenBackgroundIsClicked is true.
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

    /// <summary>
    /// What the platform calls when the dimmed background around the content is clicked.
    /// </summary>
    public async Task SendBackgroundClick()
    {
        if (CloseWhenBackgroundIsClicked)
            await MopupService.Instance.RemovePageAsync(this);
    }
}
