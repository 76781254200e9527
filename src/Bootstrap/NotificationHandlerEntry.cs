/*
 * Pairs an observer with the function that subscribes it, so the subscription can be made later
 * once a manager exists.
 */
using System;
using Ace.Core.Lifetime;
using Ace.Core.Notifications;

namespace Bootstrap
{
    internal struct NotificationHandlerEntry
	{
		private readonly EventHandler<NotificationHandlerEventArgs> handler;
		private readonly Action<ILifetimeManager, EventHandler<NotificationHandlerEventArgs>> subscriber;

		public EventHandler<NotificationHandlerEventArgs> GetHandler()
		{
			return handler;
		}

		public NotificationHandlerEntry(EventHandler<NotificationHandlerEventArgs> observer, Action<ILifetimeManager, EventHandler<NotificationHandlerEventArgs>> subscriber)
		{
			handler = observer;
			this.subscriber = subscriber;
		}

		public void Subscribe(
			ILifetimeManager manager)
		{
			// A default-constructed entry has a null subscriber, so Subscribe on it does nothing,
			// as it also does with a null manager.
			if (subscriber == null || manager == null)
			{
				return;
			}
			subscriber(manager, handler);
		}
	}
}
