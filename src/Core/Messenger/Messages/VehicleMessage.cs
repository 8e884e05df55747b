/*
 * Sends a Vehicle through the messenger as a value-changed message, tagged with an optional add,
 * delete or update command.
 */
using Logbook.MAUI.Core.Database.Models;

using CommunityToolkit.Mvvm.Messaging.Messages;

namespace Logbook.MAUI.Core.Messenger.Messages;

public enum VehicleCommandType
{
    Add,
    Delete,
    Update
}

public class VehicleMessage : ValueChangedMessage<Vehicle>
{
    public VehicleCommandType? CommandType { get; set; }

    public VehicleMessage(Vehicle value) : base(value)
    {
        
    }
}
