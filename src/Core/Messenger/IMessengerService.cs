/*
 * Publishes and subscribes to messages by type through CommunityToolkit handlers; a subscriber
 * registers and unregisters for each message type.
 */
using CommunityToolkit.Mvvm.Messaging;

namespace Logbook.MAUI.Core.Messenger;

public interface IMessengerService
{
	void Register<TMessage>(object subscriber, MessageHandler<object, TMessage> handler) where TMessage : class;
	void Unregister<TMessage>(object subscriber) where TMessage: class;
	void Send<TMessage>(TMessage message) where TMessage : class;
}
