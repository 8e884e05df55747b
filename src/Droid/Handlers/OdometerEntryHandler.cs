/*
 * Replaces keyboard input with a dialog of six 0–9 digit wheels that opens when the entry gains
 * focus. On OK, the digits go as an int array to the OdometerEntry's SelectionChangedCommand. The
 * entry's PickerValueChanged event seeds the wheels from a six-character string. Both
 * subscriptions are removed in DisconnectHandler.
 */
using Android.Widget;
using AndroidX.AppCompat.Widget;
using Logbook.MAUI.UI.Controls;
using Microsoft.Maui.Handlers;
using View = Android.Views.View;

namespace Logbook.MAUI.Droid.Handlers;

public class OdometerEntryHandler : EntryHandler
{
    /// <summary>
    /// Starting digits for the wheels, leftmost first, all 0 at first. Only PickerValueChanged
    /// writes here; OK does not.
    /// </summary>
    int[] _selectedDigits = new int[6];

    protected override AppCompatEditText CreatePlatformView()
    {
        var entry = base.CreatePlatformView();
        entry.ShowSoftInputOnFocus = false;
        entry.FocusChange += OnEntryFocused;

        // The subscription is made only when the virtual view is an OdometerEntry, and
        // DisconnectHandler removes it under the same check.
        if (VirtualView is OdometerEntry odometerEntry)
        {
            odometerEntry.PickerValueChanged += PickerValueChanged;
        }
        return entry;
    }

    void ShowOdometerPicker()
    {
        // Create an alert dialog for the odometer picker
        var builder = new Android.App.AlertDialog.Builder(Context);
        var layout = new LinearLayout(Context) { Orientation = Orientation.Horizontal };

        // Create six NumberPickers for the odometer picker
        var numberPickers = new NumberPicker[6];

        for (int i = 0; i < 6; i++)
        {
            var numberPicker = new NumberPicker(Context)
            {
                MinValue = 0,
                MaxValue = 9,
                Value = _selectedDigits[i]
            };

            layout.AddView(numberPicker);
            numberPickers[i] = numberPicker;
        }

        builder.SetView(layout);
        builder.SetTitle((VirtualView as OdometerEntry)?.OdometerTitle);

        // Update the entry with the selected odometer value
        builder.SetPositiveButton("OK", (s, e) =>
        {
            // Digits follow the wheels from left to right, so wheels showing 0,1,2,3,4,5 give
            // {0,1,2,3,4,5}.
            int[] selectedDigits = numberPickers.Select(np => np.Value).ToArray();

            // Send the selected values to the SelectionChangedCommand
            var odometerEntry = VirtualView as OdometerEntry;
            // The command runs only if CanExecute accepts the digit array.
            if (odometerEntry != null && odometerEntry.SelectionChangedCommand.CanExecute(selectedDigits))
            {
                odometerEntry.SelectionChangedCommand.Execute(selectedDigits);
            }
            // Clearing focus lets the next tap raise a new focus gain and open the picker again.
            PlatformView.ClearFocus();
        });

        builder.SetNegativeButton("Cancel", (s, e) => { PlatformView.ClearFocus(); });

        builder.Show();
    }

    protected override void DisconnectHandler(AppCompatEditText platformView)
    {
        platformView.FocusChange -= OnEntryFocused;

        if (VirtualView is OdometerEntry odometerEntry)
        {
            odometerEntry.PickerValueChanged -= PickerValueChanged;
        }

        base.DisconnectHandler(platformView);
    }

    void OnEntryFocused(object sender, View.FocusChangeEventArgs e)
    {
        if (e.HasFocus)
        {
            ShowOdometerPicker();
        }
    }

    void PickerValueChanged(string odometerValue)
    {
        // Any value that is not exactly six characters is ignored and the previous digits stay.
        // For example, "12345" changes nothing.
        if (string.IsNullOrEmpty(odometerValue) || odometerValue.Length != 6)
        {
            return;
        }

        // Parsing and assigning values to the dialog
        for (int i = 0; i < 6; i++)
        {
            // A non-digit character makes int.Parse throw, after the earlier positions were
            // already written.
            int digit = int.Parse(odometerValue[i].ToString());
            _selectedDigits[i] = digit;
        }
    }
}
