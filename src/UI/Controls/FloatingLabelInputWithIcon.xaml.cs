/*
 * Declares the bindable properties of a labelled text input with an icon. Each CLR property reads
 * and writes its BindableProperty through GetValue and SetValue, so values from XAML, styles or
 * bindings all land in the same store. InitializeComponent builds the child views from the paired
 * XAML.
 */
using System.Diagnostics.CodeAnalysis;

namespace Logbook.MAUI.UI.Controls;

/// <summary>
/// A FloatingLabelInput with an icon to its left. Text flows both ways, as on the plain input.
/// </summary>
[ExcludeFromCodeCoverage]
public partial class FloatingLabelInputWithIcon : ContentView
{
    /// <summary>
    /// No default value is given, so Icon stays null until it is set, and the getter then returns
    /// null.
    /// </summary>
    public static readonly BindableProperty IconProperty =
        BindableProperty.Create(nameof(Icon), typeof(ImageSource), typeof(FloatingLabelInputWithIcon));

    /// <summary>
    /// -1 leaves the icon at its own size.
    /// </summary>
    public static readonly BindableProperty IconWidthProperty =
        BindableProperty.Create(nameof(IconWidth), typeof(double), typeof(FloatingLabelInputWithIcon), -1d);

    /// <summary>
    /// Has the same -1 default as IconWidth, but the two are set separately, so one side can be
    /// fixed while the other keeps -1.
    /// </summary>
    public static readonly BindableProperty IconHeightProperty =
        BindableProperty.Create(nameof(IconHeight), typeof(double), typeof(FloatingLabelInputWithIcon), -1d);

    public static readonly BindableProperty TitleProperty =
        BindableProperty.Create(nameof(Title), typeof(string), typeof(FloatingLabelInputWithIcon), string.Empty);

    /// <summary>
    /// This is the only property here created TwoWay, so a binding on Text with no explicit mode
    /// also carries edits back to its source. The others use the OneWay default.
    /// </summary>
    public static readonly BindableProperty TextProperty =
        BindableProperty.Create(nameof(Text), typeof(string), typeof(FloatingLabelInputWithIcon), string.Empty, BindingMode.TwoWay);

    public static readonly BindableProperty TextColorProperty =
        BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(FloatingLabelInputWithIcon), Colors.Black);

    public static readonly BindableProperty UnderlineColorProperty =
        BindableProperty.Create(nameof(UnderlineColor), typeof(Color), typeof(FloatingLabelInputWithIcon), Colors.Black);

    /// <summary>
    /// Defaults to Keyboard.Default. It has no change callback, so a new keyboard reaches the input
    /// only through what binds to this property.
    /// </summary>
    public static readonly BindableProperty KeyboardProperty =
        BindableProperty.Create(nameof(Keyboard), typeof(Keyboard), typeof(FloatingLabelInputWithIcon), Keyboard.Default);

    /// <summary>
    /// Off by default. Like every property here except Text, it is a plain stored value with no
    /// change handler.
    /// </summary>
    public static readonly BindableProperty TextInitCapProperty =
        BindableProperty.Create(nameof(TextInitCap), typeof(bool), typeof(FloatingLabelInputWithIcon), false);

    public FloatingLabelInputWithIcon()
    {
        // Builds the XAML-defined children. The constructor sets no properties, so each one starts
        // at its declared default.
        InitializeComponent();
    }

    public ImageSource Icon
    {
        get => (ImageSource)GetValue(IconProperty);
        set => SetValue(IconProperty, value);
    }

    public double IconWidth
    {
        get => (double)GetValue(IconWidthProperty);
        set => SetValue(IconWidthProperty, value);
    }

    public double IconHeight
    {
        get => (double)GetValue(IconHeightProperty);
        set => SetValue(IconHeightProperty, value);
    }

    public string Title
    {
        get => (string)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public string Text
    {
        get => (string)GetValue(TextProperty);
        set => SetValue(TextProperty, value);
    }

    public Color TextColor
    {
        get => (Color)GetValue(TextColorProperty);
        set => SetValue(TextColorProperty, value);
    }

    public Color UnderlineColor
    {
        get => (Color)GetValue(UnderlineColorProperty);
        set => SetValue(UnderlineColorProperty, value);
    }

    public Keyboard Keyboard
    {
        get => (Keyboard)GetValue(KeyboardProperty);
        set => SetValue(KeyboardProperty, value);
    }

    public bool TextInitCap
    {
        get => (bool)GetValue(TextInitCapProperty);
        set => SetValue(TextInitCapProperty, value);
    }
}
