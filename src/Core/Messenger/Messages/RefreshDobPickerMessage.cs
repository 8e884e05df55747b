namespace Logbook.MAUI.Core.Messenger.Messages;

/// <summary>
/// Asks the date of birth picker to reset itself.
/// </summary>
public class RefreshDobPickerMessage
{
}
