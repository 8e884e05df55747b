/*
 * Lists the add, delete and update actions for trip changes.
 */
namespace Logbook.MAUI.Core.Messenger.Messages;

public enum TripCommandType
{
    Add,
    Delete,
    Update
}
