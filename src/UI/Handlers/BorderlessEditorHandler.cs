/*
 * Makes the Android view behind every MAUI Editor transparent through a mapping appended under the
 * key SetUpEditor, which hides the platform's default underline.
 */
using Android.Graphics;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Platform;

namespace Logbook.MAUI.UI.Handlers
{
    static class BorderlessEditorHandler
    {
        public static void RemoveBorders()
        {
            EditorHandler.Mapper.AppendToMapping("SetUpEditor", (handler, view) => {
                handler.PlatformView.BackgroundTintList = Android.Content.Res.ColorStateList.ValueOf(Android.Graphics.Color.Transparent);
            });
        }
    }
}
