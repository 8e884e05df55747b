using CommunityToolkit.Mvvm.Messaging.Messages;
using Logbook.MAUI.Features.Vehicle.Models;

namespace Logbook.MAUI.Core.Messenger.Messages;

/// <summary>
/// Carries a vehicle that was added, updated or deleted.
/// </summary>
public class VehicleRefreshMessage : ValueChangedMessage<VehicleDTO>
{
    public VehicleDTO Vehicle => Value;

    public VehicleCommandType CommandType { get; }

    public VehicleRefreshMessage(VehicleDTO value, VehicleCommandType commandType) : base(value)
    {
        CommandType = commandType;
    }
}
