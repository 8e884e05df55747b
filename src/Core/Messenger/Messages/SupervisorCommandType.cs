/*
 * Lists the add, delete and update actions for supervisor changes.
 */
namespace Logbook.MAUI.Core.Messenger.Messages;

public enum SupervisorCommandType
{
    Add,
    Delete,
    Update
}
