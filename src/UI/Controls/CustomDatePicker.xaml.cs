using System;
using System.Diagnostics.CodeAnalysis;
#if ANDROID
using Android.App;
using Android.Content;
#endif
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Graphics;

namespace Logbook.MAUI.UI.Controls;

[ExcludeFromCodeCoverage]
public partial class CustomDatePicker : ContentView
{
    public static readonly BindableProperty TextProperty = BindableProperty.Create(
        nameof(Text),
        typeof(string),
        typeof(string),
        propertyChanged: OnTextChanged,
        defaultValue: string.Empty,
        defaultBindingMode: BindingMode.OneWay);

    public static readonly BindableProperty DateProperty = BindableProperty.Create(
        nameof(Date),
        typeof(DateTime),
        typeof(CustomDatePicker),
        DateTime.Now,
        BindingMode.OneWay,
        propertyChanged: null);

    public static readonly BindableProperty MinimumDateProperty = BindableProperty.Create(
        nameof(MinimumDate),
        typeof(DateTime),
        typeof(CustomDatePicker),
        DateTime.MinValue);

    public static readonly BindableProperty MaximumDateProperty = BindableProperty.Create(
        nameof(MaximumDate),
        typeof(DateTime),
        typeof(CustomDatePicker),
        DateTime.MaxValue);

    public static readonly BindableProperty TextColorProperty = BindableProperty.Create(
        nameof(TextColor),
        typeof(Color),
        typeof(Color),
        Colors.Black);

    public static readonly BindableProperty UnderlineColorProperty = BindableProperty.Create(
        nameof(UnderlineColor),
        typeof(Color),
        typeof(Color),
        Colors.Black);

    public static readonly BindableProperty BackgroundColorProperty = BindableProperty.Create(
        nameof(BackgroundColor),
        typeof(Color),
        typeof(Color),
        Colors.Black);

    public static readonly BindableProperty FormatProperty = BindableProperty.Create(
        nameof(Format),
        typeof(string),
        typeof(CustomDatePicker),
        "dd/MM/yyyy");

    public static readonly BindableProperty TextHiddenProperty = BindableProperty.Create(
        nameof(TextHidden),
        typeof(bool),
        typeof(CustomDatePicker),
        defaultValue: false,
        propertyChanged: OnTextHiddenChanged);

    private string _prevText;

    public CustomDatePicker()
    {
        InitializeComponent();

        var tapGesture = new TapGestureRecognizer();
        tapGesture.Tapped += OnLabelTapped;
        DateLabel.GestureRecognizers.Add(tapGesture);

        HiddenDatePicker.DateSelected += OnDateSelected;
        DateLabel.TextColor = Colors.PrimaryGARDANIAGray;
    }
    private void UpdateDate()
    {
        var format = Format;
	    if (string.IsNullOrEmpty(format))
	    {
	        // An empty or null Format falls back to the default pattern.
	        format = "dd/MM/yyyy";
	    }
	    // Formats with the current culture. A date of 5 March 2024 with the default format gives
	    // "05/03/2024".
	    Text = Date.ToString(format);
    }

    public DateTime Date
    {
        get => (DateTime)GetValue(DateProperty);
        // Bindings write through SetValue and never reach this setter, and DateProperty has no
        // change callback. So Text is refreshed here, in OnParentSet and in the Text and
        // TextHidden callbacks.
        set
        {
            SetValue(DateProperty, value);
            UpdateDate();
        }
    }

    public DateTime MinimumDate
    {
        get => (DateTime)GetValue(MinimumDateProperty);
        set => SetValue(MinimumDateProperty, value);
    }

    public DateTime MaximumDate
    {
        get => (DateTime)GetValue(MaximumDateProperty);
        set => SetValue(MaximumDateProperty, value);
    }

    public Color TextColor
    {
        get => (Color)GetValue(TextColorProperty);
        set => SetValue(TextColorProperty, value);
    }

    public bool TextHidden
    {
        get => (bool)GetValue(TextHiddenProperty);
        set => SetValue(TextHiddenProperty, value);
    }

    public Color UnderlineColor
    {
        get => (Color)GetValue(UnderlineColorProperty);
        set => SetValue(UnderlineColorProperty, value);
    }

    public Color BackgroundColor
    {
        get => (Color)GetValue(BackgroundColorProperty);
        set => SetValue(BackgroundColorProperty, value);
    }

    public string Text
    {
        get => (string)GetValue(TextProperty);
        set => SetValue(TextProperty, value);
    }

    public string Format
    {
        get => (string)GetValue(FormatProperty);
        set => SetValue(FormatProperty, value);
    }

    public event EventHandler<DateChangedEventArgs>? DateSelected;

    /// <summary>
    /// Reads the platform theme, not the app's requested theme. It is false when there is no
    /// current application.
    /// </summary>
    private bool IsDarkTheme => Microsoft.Maui.Controls.Application.Current?.PlatformAppTheme == AppTheme.Dark;

    private async void OnLabelTapped(object? sender, EventArgs e)
    {
#if ANDROID
        DatePickerDialog? datePickerDialog;
        Activity? activity = Platform.CurrentActivity;

        if (activity != null)
        {
            var date = Date;

            // Android months are zero-based, so March (3) is passed as 2. The empty callback means
            // the picked date is applied only through the positive button handler below.
            datePickerDialog = new DatePickerDialog(activity, 2131820831, (s, args) => { }, date.Year, date.Month - 1, date.Day);
            // The dialog keeps to the control's limits; the unset defaults leave the dialog's own.
            if (MinimumDate != DateTime.MinValue)
                datePickerDialog.DatePicker.MinDate = new DateTimeOffset(MinimumDate).ToUnixTimeMilliseconds();
            if (MaximumDate != DateTime.MaxValue)
                datePickerDialog.DatePicker.MaxDate = new DateTimeOffset(MaximumDate).ToUnixTimeMilliseconds();
            // The dialog creates its buttons when shown, so Show must come before GetButton.
            // Before that, GetButton returns null and no recolouring or click handler would
            // attach.
            datePickerDialog.Show();
            var useDarkTheme = IsDarkTheme;
            var buttonColor = Colors.PrimaryGARDANIANavBarColor.ToHex();
            var positiveButton = datePickerDialog.GetButton((int)DialogButtonType.Positive);
            var negativeButton = datePickerDialog.GetButton((int)DialogButtonType.Negative);

            if (positiveButton is not null)
            {
                positiveButton.Click += (s, clickArgs) =>
                {
                    // Assigning the hidden picker's Date raises its DateSelected event, which runs
                    // OnDateSelected. That event only fires when the new date differs from the
                    // current one.
                    HiddenDatePicker.Date = datePickerDialog.DatePicker.DateTime;
                    datePickerDialog.Dismiss();
                };
                positiveButton?.SetTextColor(Android.Graphics.Color.ParseColor(buttonColor));
            }
            if (negativeButton is not null)
            {
                negativeButton?.SetTextColor(Android.Graphics.Color.ParseColor(buttonColor));
            }
        }
        else
        {
            // With no current activity, the hidden picker's own native view is clicked so it opens
            // its own dialog.
            var datePickerHandler = HiddenDatePicker.Handler as IDatePickerHandler;
            datePickerHandler?.PlatformView.PerformClick();
        }
#endif
    }

    /// <summary>
    /// Only unfocuses when the picker actually holds focus.
    /// </summary>
    public void UnFocusPicker()
    {
        if (HiddenDatePicker.IsFocused)
        {
            HiddenDatePicker.Unfocus();
        }
    }
    /// <summary>
    /// Date is updated before the event is forwarded, so handlers read the new value.
    /// </summary>
    private void OnDateSelected(object sender, DateChangedEventArgs e)
    {
        Date = e.NewDate.Value;
        DateSelected?.Invoke(this, e);
    }

    protected override void OnParentSet()
    {
        base.OnParentSet();
        // Fills Text once the control is attached, so the default or bound Date shows before any
        // tap.
        UpdateDate();
    }

    private static void OnTextHiddenChanged(BindableObject bindable, object value, object newValue)
    {
        if (bindable is not CustomDatePicker datePicker)
            return;

        if ((bool)newValue)
        {
            // Masks character for character, so "05/03/2024" becomes ten dots.
            datePicker.Text = new string('•', datePicker.Text.Length);
        }
        else
        {
            // Unmasking rebuilds the text from Date rather than restoring a saved string.
            datePicker.UpdateDate();
        }
    }

    private static void OnTextChanged(BindableObject bindable, object value, object newValue)
    {
        if (bindable is not CustomDatePicker datePicker)
            return;

        // Setting Text from its own change callback stops recursing because an equal value raises
        // no further change. The masked string keeps the same length, and UpdateDate yields the
        // same text on its second run.
        if (datePicker.TextHidden)
        {
            datePicker.Text = new string('•', datePicker.Text.Length);
        }
        else
        {
            datePicker.UpdateDate();
        }
    }

}
