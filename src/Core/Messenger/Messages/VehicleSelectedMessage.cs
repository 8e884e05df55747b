using CommunityToolkit.Mvvm.Messaging.Messages;
using Logbook.MAUI.Features.Vehicle.Models;

namespace Logbook.MAUI.Core.Messenger.Messages;

/// <summary>
/// Carries the vehicle picked on the select vehicle page.
/// </summary>
public class VehicleSelectedMessage : ValueChangedMessage<VehicleDTO>
{
    public VehicleSelectedMessage(VehicleDTO value) : base(value)
    {
    }
}
