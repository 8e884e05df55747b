/*
 * Shows a native action sheet; destructive buttons are marked by their index in buttonTexts.
 */
using System.Threading.Tasks;

namespace Logbook.MAUI.Core.Dialog;

public interface IActionSheetService
{
    Task<string> ShowNativeActionSheetAsync(
        string title,
        string message,
        string[] buttonTexts,
        int[] destructiveButtonIndexes,
        string cancelButtonText
    );
}
