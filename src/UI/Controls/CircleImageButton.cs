using System.Diagnostics.CodeAnalysis;

namespace Logbook.MAUI.UI.Controls;

/// <summary>
/// A round image button, ButtonWidth across, on the nav bar colour. Command comes from ImageButton.
/// </summary>
[ExcludeFromCodeCoverage]
public class CircleImageButton : ImageButton
{
    public static readonly BindableProperty ImageSourceProperty =
        BindableProperty.Create(nameof(ImageSource), typeof(ImageSource), typeof(CircleImageButton),
            propertyChanged: (bindable, _, newValue) => ((CircleImageButton)bindable).Source = (ImageSource)newValue);

    /// <summary>
    /// Width and height both; the corner radius is half of it, which makes the circle.
    /// </summary>
    public static readonly BindableProperty ButtonWidthProperty =
        BindableProperty.Create(nameof(ButtonWidth), typeof(double), typeof(CircleImageButton), 56d,
            propertyChanged: (bindable, _, _) => ((CircleImageButton)bindable).ApplyWidth());

    public CircleImageButton()
    {
        BackgroundColor = Colors.PrimaryGARDANIANavBarColor;
        Padding = 12;
        ApplyWidth();
    }

    public ImageSource ImageSource
    {
        get => (ImageSource)GetValue(ImageSourceProperty);
        set => SetValue(ImageSourceProperty, value);
    }

    public double ButtonWidth
    {
        get => (double)GetValue(ButtonWidthProperty);
        set => SetValue(ButtonWidthProperty, value);
    }

    private void ApplyWidth()
    {
        WidthRequest = HeightRequest = ButtonWidth;
        CornerRadius = (int)(ButtonWidth / 2);
    }
}
