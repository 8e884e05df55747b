/*
 * An Entry that keeps an hours and minutes value in bindable properties and shows them as text
 * only when NotifyTimeChanged is called. That call raises TimeChanged with the given time, then
 * replaces Text with the formatted hours and minutes. Setting Hours or Minutes alone leaves Text
 * unchanged.
 */
using System.Diagnostics.CodeAnalysis;
using Logbook.MAUI.Features.Trip.Models;

namespace Logbook.MAUI.UI.Controls;

[ExcludeFromCodeCoverage]
public class DarkPickerEntry : Entry
{
    /// <summary>
    /// Each of the three properties defaults to 0 and binds one way, from the bound source into the
    /// control.
    /// </summary>
    public static readonly BindableProperty HoursProperty =
        BindableProperty.Create(
            nameof(Hours),
            typeof(int),
            typeof(DarkPickerEntry),
            defaultValue: 0,
            defaultBindingMode: BindingMode.OneWay);

    public static readonly BindableProperty MinutesProperty =
        BindableProperty.Create(
            nameof(Minutes),
            typeof(int),
            typeof(DarkPickerEntry),
            defaultValue: 0,
            defaultBindingMode: BindingMode.OneWay);
    
    public static readonly BindableProperty MaxMinutesProperty =
        BindableProperty.Create(
            nameof(MaxMinutes),
            typeof(int),
            typeof(DarkPickerEntry),
            defaultValue: 0,
            defaultBindingMode: BindingMode.OneWay);


    public int Hours
    {
        get => (int) GetValue(HoursProperty);
        set => SetValue(HoursProperty, value);
    }
    
    public int Minutes
    {
        get => (int) GetValue(MinutesProperty);
        set => SetValue(MinutesProperty, value);
    }
    
    public int MaxMinutes
    {
        get => (int) GetValue(MaxMinutesProperty);
        set => SetValue(MaxMinutesProperty, value);
    }

    public string TimeText
    {
        // Hours 2 and Minutes 30 give "2 hours 30 minutes".
        get => $"{Hours} hours {Minutes} minutes";
    }
    
    public event Action<DarkAllowedTime>? TimeChanged;

    public void NotifyTimeChanged(DarkAllowedTime timeAllowed)
    {
        TimeChanged?.Invoke(timeAllowed);
        // Text is set after the handlers run, so any Hours or Minutes they change show up in the
        // new text.
        Text = TimeText;
    }
}
