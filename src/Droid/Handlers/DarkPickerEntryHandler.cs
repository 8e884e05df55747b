/*
 * Turns an entry into a duration picker: the soft keyboard is suppressed, and gaining focus opens
 * a dialog with an hours wheel and a minutes wheel bounded by the virtual view's MaxMinutes. On
 * OK, the choice goes to the DarkPickerEntry, its time-changed notification is raised, and the
 * choice is kept as the starting point for the next opening. Both buttons clear focus, so the next
 * tap produces a fresh focus gain and opens the dialog again.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using Logbook.MAUI.Features.Trip.Models;
using Logbook.MAUI.Features.Trip.Resources;
using Logbook.MAUI.UI.Controls;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Platform;
using View = Android.Views.View;

namespace Logbook.MAUI.Droid.Handlers;

public class DarkPickerEntryHandler : EntryHandler
{
    /// <summary>
    /// Recreated each time the dialog opens; the OK callback reads their current values.
    /// </summary>
    NumberPicker _hoursPicker;
    NumberPicker _minutesPicker;
    TextView _hoursLabel;
    TextView _minutesLabel;

    /// <summary>
    /// Last confirmed selection. Both start at 0 and change only on OK, so Cancel keeps the
    /// previous values.
    /// </summary>
    int _selectedHours;
    int _selectedMinutes;

    protected override AppCompatEditText CreatePlatformView()
    {
        var entry = base.CreatePlatformView();
        entry.ShowSoftInputOnFocus = false;
        entry.FocusChange += OnEntryFocused;
        return entry;
    }

    void OnEntryFocused(object sender, View.FocusChangeEventArgs e)
    {
        if (e.HasFocus)
        {
            ShowTimePickerDialog();
        }
    }

    void ShowTimePickerDialog()
    {
        var builder = new AndroidX.AppCompat.App.AlertDialog.Builder(Context);

        // Create a container for both pickers and labels
        var container = new LinearLayout(Context)
        {
            Orientation = Orientation.Horizontal
        };
        container.SetGravity(GravityFlags.Center);

        int maxMinutes = 0;

        // If the virtual view is not a DarkPickerEntry, maxMinutes stays 0 and the only choice is
        // 0 hours 0 minutes.
        if (VirtualView is DarkPickerEntry entry)
        {
            maxMinutes = entry.MaxMinutes;
        }

        // Example: 150 gives hours 0 to 2 and minutes 0 to 59, but 0 to 30 on the last hour; 45
        // gives hours 0 to 0 and minutes 0 to 45.
        var maxHours = (maxMinutes < 60) ? 0 : (maxMinutes / 60);
        var maxMins = (maxMinutes < 60) ? maxMinutes : 59;

        // A negative MaxMinutes is clamped here and in MinutesLimit, which leaves 0:00 as the only
        // value. For 120, the last hour's limit is 120 - 2*60 = 0, so hour 2 allows only 0
        // minutes.
        maxMins = (maxMins < 0 ? 0 : maxMins);
        int MinutesLimit(int hours) => hours < maxHours ? maxMins : Math.Max(0, maxMinutes - maxHours * 60);

        // Create hour and minute pickers
        _hoursPicker = new NumberPicker(Context)
        {
            MinValue = 0,
            MaxValue = maxHours,
            Value = _selectedHours
        };

        // Each initializer sets the range before Value, so the remembered selection is applied
        // within the limits for the remembered hour.
        _minutesPicker = new NumberPicker(Context)
        {
            MinValue = 0,
            MaxValue = MinutesLimit(_hoursPicker.Value),
            Value = _selectedMinutes
        };
        // Keeps the minute range in step with the hour wheel. For 150, moving to hour 2 cuts the
        // minute maximum to 30.
        _hoursPicker.ValueChanged += (s, e) => _minutesPicker.MaxValue = MinutesLimit(e.NewVal);

        // Create labels for the pickers
        _hoursLabel = new TextView(Context)
        {
            Text = "hours",
            Gravity = GravityFlags.CenterVertical
        };

        _minutesLabel = new TextView(Context)
        {
            Text = "minutes",
            Gravity = GravityFlags.CenterVertical
        };


        // Define layout parameters
        var pickerLayoutParams = new LinearLayout.LayoutParams(0, LinearLayout.LayoutParams.WrapContent)
        {
            Weight = 1, // Ensures proportional sizing
            Gravity = GravityFlags.Center
        };

        // The pickers use zero width with weight 1, so they share the width left after the
        // wrap-content labels and their 20-pixel margins. One params object serves both pickers.
        var labelLayoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent,
            LinearLayout.LayoutParams.WrapContent)
        {
            Gravity = GravityFlags.CenterVertical,
            LeftMargin = 20,
            RightMargin = 20
        };

        // Add views to the container
        container.AddView(_hoursPicker, pickerLayoutParams);
        container.AddView(_hoursLabel, labelLayoutParams);
        container.AddView(_minutesPicker, pickerLayoutParams);
        container.AddView(_minutesLabel, labelLayoutParams);

        builder.SetView(container);
        builder.SetTitle(TripResources.NightTime);

        builder.SetPositiveButton("OK", (s, e) =>
        {
            // The wheel values are written to the entry before it is notified.
            var entry = (DarkPickerEntry)VirtualView;

            entry.Hours = _hoursPicker.Value;
            entry.Minutes = _minutesPicker.Value;

            entry.NotifyTimeChanged(
                new DarkAllowedTime
                {
                    Hours = _hoursPicker.Value,
                    Minutes = _minutesPicker.Value
                });

            PlatformView.ClearFocus();
            _selectedHours = _hoursPicker.Value;
            _selectedMinutes = _minutesPicker.Value;
        });

        // Cancel leaves the entry and the remembered selection unchanged.
        builder.SetNegativeButton("Cancel", (s, e) =>
        {
            PlatformView.ClearFocus();
        });

        var dialog = builder.Create();
        dialog.Show();
    }
}
