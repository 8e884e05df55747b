using CommunityToolkit.Mvvm.Messaging;

namespace Logbook.MAUI.Core.Messenger;

/// <summary>
/// Wraps a WeakReferenceMessenger. Registering a subscriber again for the same message type
/// replaces its handler, as pages register on every appearing.
/// </summary>
public class MessengerService : IMessengerService
{
	private readonly WeakReferenceMessenger _messenger = new();

	public void Register<TMessage>(object subscriber, MessageHandler<object, TMessage> handler) where TMessage : class
	{
		if (_messenger.IsRegistered<TMessage>(subscriber))
			_messenger.Unregister<TMessage>(subscriber);

		_messenger.Register(subscriber, handler);
	}

	public void Unregister<TMessage>(object subscriber) where TMessage : class
		=> _messenger.Unregister<TMessage>(subscriber);

	public void Send<TMessage>(TMessage message) where TMessage : class
		=> _messenger.Send(message);
}
