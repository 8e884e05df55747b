/*
 * Shows an action sheet as a native list dialog and returns the text of the tapped row, or null on
 * cancel, failure or a concurrent request. A flag lets only one sheet be open at a time. A
 * TaskCompletionSource turns the dialog callbacks into the awaited result. The view is built on
 * the main thread from a custom layout. CustomAdapter colours the destructive rows, and dark theme
 * recolours the background and text.
 */
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Widget;
using Android.OS;
using Microsoft.Maui.ApplicationModel;
using MAUIApplication = Microsoft.Maui.Controls.Application;
using Logbook.MAUI.Core.Dialog;
using Android.Graphics;
using Logbook.MAUI.UI;
using Microsoft.Maui.Platform;
using AndroidX.Core.Content;
using Android.Views;
using AView = Android.Views.View;
using ListView = Android.Widget.ListView;
using Colors = Logbook.MAUI.UI.Colors;

namespace Logbook.MAUI.Droid.Services;

public class ActionSheetServiceDroid : IActionSheetService
{
    /// <summary>
    /// Set when a request starts and reset on each way it can end: cancel, selection, unusable
    /// activity, missing window token or exception.
    /// </summary>
    bool _isDialogActive = false;

    static bool IsActivityUsable(Activity a) => a != null && !a.IsFinishing && !a.IsDestroyed;
    /// <summary>
    /// When called off the main thread, this first waits for the main thread to run an empty
    /// action, then reads CurrentActivity.
    /// </summary>
    static async Task<Activity> GetActivityAsync()
    {
        if (!MainThread.IsMainThread)
        {
            await MainThread.InvokeOnMainThreadAsync(() => { });
        }
        return Platform.CurrentActivity;
    }

    bool IsDarkTheme => MAUIApplication.Current?.PlatformAppTheme == AppTheme.Dark;

    public async Task<string?> ShowNativeActionSheetAsync(
     string title,
     string message,
     string[] buttonTexts,
     int[] destructiveButtonIndexes,
     string? cancelButtonText)
    {
        // A second call while a sheet is open returns null at once and shows nothing.
        if (_isDialogActive)
        {
            // Dialog is already active, ignore this request
            return null;
        }

        _isDialogActive = true;

        // Completed from the button or row callbacks. TrySetResult means any later completion is
        // ignored.
        var tcs = new TaskCompletionSource<string?>();

        try
        {
            var activity = await GetActivityAsync();
            if (!IsActivityUsable(activity))
            {
                _isDialogActive = false; // Reset state if activity is not usable
                tcs.TrySetResult(null);
                return await tcs.Task;
            }

            await MainThread.InvokeOnMainThreadAsync(() =>
            {
                // The view is inflated with no parent, and the dialog's SetView attaches it.
                var dialogView = activity.LayoutInflater.Inflate(Resource.Layout.CustomActionSheetLayout, null);
                var listView = dialogView.FindViewById<ListView>(Resource.Id.buttonsListView);
                var titleView = dialogView.FindViewById<TextView>(Resource.Id.dialogTitle);
                var messageView = dialogView.FindViewById<TextView>(Resource.Id.dialogMessage);

                titleView.Text = title;
                messageView.Text = message;

                listView.Adapter = new CustomAdapter(activity, buttonTexts, destructiveButtonIndexes);

                var builder = new AlertDialog.Builder(activity)
                    .SetView(dialogView)
                    .SetCancelable(false)
                    .SetNegativeButton(cancelButtonText, (_, __) =>
                    {
                        _isDialogActive = false; // Reset state on cancel
                        tcs.TrySetResult(null);
                    });

                var dialog = builder.Create();

                listView.ItemClick += (_, args) =>
                {
                    _isDialogActive = false; // Reset state on selection
                    // Returns the row's text, not its index, so two rows with the same text give
                    // the same result.
                    tcs.TrySetResult(buttonTexts[args.Position]);
                    dialog?.Dismiss();
                };

                // A dialog can be shown only while the activity window is attached. If there is no
                // token, or the activity is finishing or destroyed, null is returned and nothing
                // is shown.
                if (activity.Window?.DecorView?.WindowToken == null || !IsActivityUsable(activity))
                {
                    _isDialogActive = false; // Reset state if window token is invalid
                    tcs.TrySetResult(null);
                    return;
                }

                dialog.Show();

                // Dark colours are applied after Show and only in dark theme; otherwise the
                // layout's own colours stay.
                if (IsDarkTheme)
                {
                    dialog.Window?.SetBackgroundDrawableResource(Resource.Color.dark_row_background_color);
                    var color = new Android.Graphics.Color(ContextCompat.GetColor(activity, Resource.Color.dark_accent));
                    titleView.SetTextColor(color);
                    messageView.SetTextColor(color);
                }
            });

            return await tcs.Task;
        }
        catch (Exception)
        {
            _isDialogActive = false; // Reset state on exception
            tcs.TrySetResult(null);
            return await tcs.Task;
        }
    }
    /// <summary>
    /// Shows each text in a simple one-line row and reuses convertView when Android supplies one.
    /// </summary>
    class CustomAdapter : BaseAdapter<string>
    {
        private readonly Context _context;
        private readonly string[] _items;
        private readonly int[] _redTextIndices;

        public CustomAdapter(Context context, string[] items, int[] redTextIndices)
        {
            _context = context;
            _items = items;
            _redTextIndices = redTextIndices;
        }

        public override string this[int position] => _items[position];
        public override int Count => _items.Length;
        public override long GetItemId(int position) => position;

        public override AView GetView(int position, AView convertView, ViewGroup parent)
        {
            AView view = convertView
                ?? LayoutInflater.From(_context).Inflate(Android.Resource.Layout.SimpleListItem1, parent, false);

            TextView textView = view.FindViewById<TextView>(Android.Resource.Id.Text1);
            textView.Text = _items[position];

            // Each row's index is looked up in the destructive list. With indices {2}, the third
            // row is red and the rest black.
            textView.SetTextColor(_redTextIndices.Contains(position)
                ? Colors.DeleteRedColour.ToPlatform()
                : Colors.Black.ToPlatform());

            return view;
        }
    }
}
