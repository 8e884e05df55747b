using CommunityToolkit.Mvvm.Messaging.Messages;
using Logbook.MAUI.Features.Supervisor.Models;

namespace Logbook.MAUI.Core.Messenger.Messages;

/// <summary>
/// Carries a supervisor that was added, updated or deleted.
/// </summary>
public class SupervisorRefreshMessage : ValueChangedMessage<SupervisorDTO>
{
    public SupervisorCommandType CommandType { get; }

    public SupervisorRefreshMessage(SupervisorDTO value, SupervisorCommandType commandType) : base(value)
    {
        CommandType = commandType;
    }
}
