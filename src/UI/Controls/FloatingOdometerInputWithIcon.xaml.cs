/*
 * Holds the same icon, title, text and colour properties as the plain labelled input, plus the
 * odometer wiring. When CurrentOdometer changes, its callback formats the reading as a zero-padded
 * six-digit string and hands it to the OdometerField entry through NotifyPickerValueChanged. That
 * call raises the entry's PickerValueChanged event. OdometerTitle and
 * OdometerSelectionChangedCommand have no change handlers here and are only stored. OdometerField
 * exists only after InitializeComponent has run in the constructor.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;

namespace Logbook.MAUI.UI.Controls;

/// <summary>
/// An odometer reading with an icon to its left, entered on OdometerEntry's digit wheels. A
/// reading always shows, so the title stays floated above it.
/// </summary>
[ExcludeFromCodeCoverage]
public partial class FloatingOdometerInputWithIcon : ContentView
{
    /// <summary>
    /// Icon, IconWidth and IconHeight match the plain input's properties, with null and -1
    /// defaults.
    /// </summary>
    public static readonly BindableProperty IconProperty =
        BindableProperty.Create(nameof(Icon), typeof(ImageSource), typeof(FloatingOdometerInputWithIcon));

    /// <summary>
    /// -1 leaves the icon at its own size.
    /// </summary>
    public static readonly BindableProperty IconWidthProperty =
        BindableProperty.Create(nameof(IconWidth), typeof(double), typeof(FloatingOdometerInputWithIcon), -1d);

    public static readonly BindableProperty IconHeightProperty =
        BindableProperty.Create(nameof(IconHeight), typeof(double), typeof(FloatingOdometerInputWithIcon), -1d);

    public static readonly BindableProperty TitleProperty =
        BindableProperty.Create(nameof(Title), typeof(string), typeof(FloatingOdometerInputWithIcon), string.Empty);

    /// <summary>
    /// TwoWay like the plain input's Text. The reading in CurrentOdometer is kept apart and is
    /// never written into Text by this class.
    /// </summary>
    public static readonly BindableProperty TextProperty =
        BindableProperty.Create(nameof(Text), typeof(string), typeof(FloatingOdometerInputWithIcon), string.Empty, BindingMode.TwoWay);

    public static readonly BindableProperty TextColorProperty =
        BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(FloatingOdometerInputWithIcon), Colors.Black);

    public static readonly BindableProperty UnderlineColorProperty =
        BindableProperty.Create(nameof(UnderlineColor), typeof(Color), typeof(FloatingOdometerInputWithIcon), Colors.Black);

    /// <summary>
    /// Has no change handler, so nothing in this class passes the title on to
    /// OdometerEntry.OdometerTitle. Any such link comes from a binding.
    /// </summary>
    public static readonly BindableProperty OdometerTitleProperty =
        BindableProperty.Create(nameof(OdometerTitle), typeof(string), typeof(FloatingOdometerInputWithIcon), string.Empty);

    /// <summary>
    /// The reading the digit wheels open on; each change goes to the entry as six digits, so 1205
    /// opens them on 0,0,1,2,0,5.
    /// </summary>
    public static readonly BindableProperty CurrentOdometerProperty =
        BindableProperty.Create(nameof(CurrentOdometer), typeof(int), typeof(FloatingOdometerInputWithIcon), 0,
            propertyChanged: (bindable, _, newValue) =>
                ((FloatingOdometerInputWithIcon)bindable).OdometerField.NotifyPickerValueChanged(((int)newValue).ToString("D6")));

    /// <summary>
    /// Receives the chosen digits as an int[6].
    /// </summary>
    public static readonly BindableProperty OdometerSelectionChangedCommandProperty =
        BindableProperty.Create(nameof(OdometerSelectionChangedCommand), typeof(ICommand), typeof(FloatingOdometerInputWithIcon));

    /// <summary>
    /// InitializeComponent creates OdometerField, which the CurrentOdometer callback dereferences.
    /// The callback cannot run before this, because setting the property needs a constructed
    /// instance.
    /// </summary>
    public FloatingOdometerInputWithIcon()
    {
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

    public string OdometerTitle
    {
        get => (string)GetValue(OdometerTitleProperty);
        set => SetValue(OdometerTitleProperty, value);
    }

    /// <summary>
    /// The callback fires only when the value really changes. The default is 0 and setting 0 raises
    /// nothing, so a first reading of 0 never sends "000000". Negative values format with a sign,
    /// so -5 becomes "-000005". Values above 999999 give more than six characters, so 1234567
    /// becomes "1234567".
    /// </summary>
    public int CurrentOdometer
    {
        get => (int)GetValue(CurrentOdometerProperty);
        // SetValue runs the change callback synchronously. If no one has subscribed to
        // PickerValueChanged yet, the string is dropped, because the entry raises the event with
        // ?.Invoke and does not store the value.
        set => SetValue(CurrentOdometerProperty, value);
    }

    /// <summary>
    /// Stored only, with a null default. Nothing in this class executes the command.
    /// </summary>
    public ICommand OdometerSelectionChangedCommand
    {
        get => (ICommand)GetValue(OdometerSelectionChangedCommandProperty);
        set => SetValue(OdometerSelectionChangedCommandProperty, value);
    }
}
