using CommunityToolkit.Mvvm.Messaging.Messages;
using Logbook.MAUI.Features.Supervisor.Models;

namespace Logbook.MAUI.Core.Messenger.Messages;

/// <summary>
/// Carries the supervisor picked on the select supervisor page.
/// </summary>
public class SupervisorSelectedMessage : ValueChangedMessage<SupervisorDTO>
{
    public SupervisorSelectedMessage(SupervisorDTO value) : base(value)
    {
    }
}
