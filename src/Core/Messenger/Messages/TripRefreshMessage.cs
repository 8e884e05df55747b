using CommunityToolkit.Mvvm.Messaging.Messages;
using Logbook.MAUI.Features.Trip.Models;

namespace Logbook.MAUI.Core.Messenger.Messages;

/// <summary>
/// Carries a trip that was added, updated or deleted.
/// </summary>
public class TripRefreshMessage : ValueChangedMessage<TripDTO>
{
    public TripCommandType CommandType { get; }

    public TripRefreshMessage(TripDTO value, TripCommandType commandType) : base(value)
    {
        CommandType = commandType;
    }
}
