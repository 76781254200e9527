// Stand-in for the host framework: notifications and the interfaces that send, handle and observe them.
using System;

namespace Ace.Core.Notifications
{
	public interface INotification
	{
		string Name { get; }

		object Body { get; }
	}

	public class Notification : INotification
	{
		public Notification(string name, object body, string type)
		{
			Name = name;
			Body = body;
			Type = type;
		}

		public string Name { get; }

		public object Body { get; }

		public string Type { get; }
	}

	public delegate void NotificationHandlerDelegate(INotification notification);

	public class NotificationHandlerEventArgs : EventArgs
	{
		public NotificationHandlerEventArgs(string notificationName)
		{
			NotificationName = notificationName;
		}

		public string NotificationName { get; }
	}

	public interface ISubscribableNotificationHandler
	{
		void AddNotification(string notificationName, NotificationHandlerDelegate notificationHandler);

		void RemoveNotification(string notificationName);

		string[] SubscribedNotifications { get; }
	}

	public interface IObservableNotificationHandler
	{
		event EventHandler<NotificationHandlerEventArgs> NotificationAdded;

		event EventHandler<NotificationHandlerEventArgs> NotificationRemoved;
	}

	public interface INotificationHandler
	{
		void HandleNotification(INotification notification);
	}

	public interface INotifier
	{
		void SendNotification(string notificationName, object notificationBody, string notificationContainerType);
	}
}
