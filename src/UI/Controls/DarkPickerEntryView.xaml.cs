using CommunityToolkit.Maui.Behaviors;
using Logbook.MAUI.Features.Trip.Models;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;

namespace Logbook.MAUI.UI.Controls;

/// <summary>
/// class <c>DarkPickerEntryView</c> represents a bindable UserControl for Dark hours entry.
/// </summary>
[ExcludeFromCodeCoverage]
public partial class DarkPickerEntryView : StackLayout
{
    /// <summary>
    /// Represents the properties of the <see cref="DarkPickerEntryView"/>
    /// </summary>
    public static readonly BindableProperty FormattedSelectedDarkHoursProperty =
        BindableProperty.Create(nameof(FormattedSelectedDarkHours), typeof(string), typeof(DarkPickerEntryView),
        propertyChanged: FormattedDarkTextChanged, defaultValue: string.Empty,defaultBindingMode: BindingMode.TwoWay);

    /// <summary>
    /// Represents the selected hours in <see cref="DarkPickerEntryView"/>
    /// </summary>
    public static readonly BindableProperty HoursProperty =
        BindableProperty.Create(nameof(Hours), typeof(int), typeof(DarkPickerEntryView), defaultValue: 0,
            defaultBindingMode: BindingMode.TwoWay);

    /// <summary>
    /// Represents the selected minutes in <see cref="DarkPickerEntryView"/>
    /// </summary>
    public static readonly BindableProperty MinutesProperty =
        BindableProperty.Create(nameof(Minutes), typeof(int), typeof(DarkPickerEntryView), defaultValue: 0,
            defaultBindingMode: BindingMode.TwoWay);

    /// <summary>
    /// Daily cap in minutes, passed through to the inner picker by binding. It defaults to 0 until
    /// the page sets it.
    /// </summary>
    public static readonly BindableProperty MaxMinutesProperty =
        BindableProperty.Create(nameof(MaxMinutes), typeof(int), typeof(DarkPickerEntryView), defaultValue: 0,
            defaultBindingMode: BindingMode.TwoWay);

    /// <summary>
    /// Receives a DarkAllowedTime each time the picker reports a change.
    /// </summary>
    public static readonly BindableProperty TimeChangedCommandProperty =
        BindableProperty.Create(nameof(TimeChangedCommand), typeof(ICommand), typeof(DarkPickerEntryView), defaultValue: null,
            defaultBindingMode: BindingMode.TwoWay);

    public DarkPickerEntryView()
    {
        // Must run before any property callback touches DarkPickerEntry. The default value raises
        // no change callback, so construction does not reach it.
        InitializeComponent();
    }

    /// <summary>
    /// Formatted selected dark hours.
    /// </summary>
    public string FormattedSelectedDarkHours
    {
        get => (string)GetValue(FormattedSelectedDarkHoursProperty);
        set => SetValue(FormattedSelectedDarkHoursProperty, value);
    }

    /// <summary>
    /// Selected hours in <see cref="DarkPickerEntryView"/>
    /// </summary>
    public int Hours
    {
        get => (int)GetValue(HoursProperty);
        set => SetValue(HoursProperty, value);
    }

    /// <summary>
    /// Selected minutes in <see cref="DarkPickerEntryView"/>
    /// </summary>
    public int Minutes
    {
        get => (int)GetValue(MinutesProperty);
        set => SetValue(MinutesProperty, value);
    }

    /// <summary>
    /// Gets or sets the max minutes per day in <see cref="DarkPickerEntryView"/>
    /// </summary>
    /// <value>The max minutes of the view.</value>
    public int MaxMinutes
    {
        get => (int)GetValue(MaxMinutesProperty);
        set => SetValue(MaxMinutesProperty, value);
    }

    public ICommand TimeChangedCommand
    {
        get => (ICommand)GetValue(TimeChangedCommandProperty);
        set => SetValue(TimeChangedCommandProperty, value);
    }

    /// <summary>
    /// Captures the changes in the FormattedSelectedDarkHours BindableProperty and shows them in the entry.
    /// </summary>
    /// <param name="bindable">The <see cref="DarkPickerEntryView"/>.</param>
    /// <param name="oldvalue">Old value of the FormattedSelectedDarkHours BindableProperty.</param>
    /// <param name="newvalue">New value of the FormattedSelectedDarkHours BindableProperty.</param>
    private static void FormattedDarkTextChanged(BindableObject bindable, object oldvalue, object newvalue)
    {
        // After this guard the cast below cannot yield null.
        if (bindable is not DarkPickerEntryView)
        {
            return;
        }

        var control = bindable as DarkPickerEntryView;

        if (newvalue is string text)
        {
            // A null new value is ignored, so the entry keeps its previous text.
            control.DarkPickerEntry.Text = text;
        }
    }

    /// <summary>
    /// Executes the TimeChangedCommand.
    /// </summary>
    /// <param name="selectedTime">The selected time.</param>
    private void DarkPicker_OnTimeChanged(DarkAllowedTime selectedTime)
    {
        // Forwards the picker's chosen time to the page. With no command bound, the change is not
        // reported.
        TimeChangedCommand?.Execute(selectedTime);
    }

    /// <summary>
    /// Set EntryField to display the time correctly
    /// </summary>
    /// <param name="sender">The entry control.</param>
    /// <param name="e">The event arguments.</param>
    private void DarkPickerEntry_OnTextChanged(object sender, TextChangedEventArgs e)
    {
        // Any typed text is replaced with the bound formatted value, so the entry shows only what
        // the page sets. Assigning text equal to the current value raises no further TextChanged,
        // so this does not loop.
        DarkPickerEntry.Text = FormattedSelectedDarkHours;
    }
}
