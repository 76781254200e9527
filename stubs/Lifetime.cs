// Stand-in for the host framework: lifetime managers, the builder base that registers them, and the
// disposable container that holds them.
using System;
using System.Collections.Generic;
using System.Linq;
using Ace.Core.Configuration;
using Ace.Core.Disposable;
using Ace.Core.Notifications;

namespace Ace.Core.Lifetime
{
	/// <summary>
	/// The steps of a lifetime, in order: a later step includes the earlier ones.
	/// </summary>
	public enum LifetimeManagerOperationEnum
	{
		Invalid,
		Create,
		Start
	}

	public interface ILifetimeNotifier
	{
		void Notify(string notificationName, object notificationBody);
	}

	public interface ILifetimeManager
		: IDisposable,
		  ISubscribableNotificationHandler,
		  IObservableNotificationHandler,
		  INotificationHandler,
		  ILifetimeNotifier,
		  INotifier
	{
		void Create();

		void Start();

		void Activate();

		void Deactivate();

		void Destroy();
	}

	/// <summary>
	/// Manages one service: Create takes its configuration from the creation strategy, Start creates
	/// first where needed. Notifications reach the handler added under their name.
	/// </summary>
	public class ServiceLifetimeManager : ILifetimeManager
	{
		private readonly IConfigurationCreationStrategy creationStrategy;
		private readonly Dictionary<string, NotificationHandlerDelegate> handlers;

		public ServiceLifetimeManager(IConfigurationCreationStrategy creationStrategy)
		{
			this.creationStrategy = creationStrategy;
			handlers = new Dictionary<string, NotificationHandlerDelegate>();
		}

		public event EventHandler<NotificationHandlerEventArgs> NotificationAdded;

		public event EventHandler<NotificationHandlerEventArgs> NotificationRemoved;

		public LifetimeManagerOperationEnum State { get; private set; }

		public IConfiguration Configuration { get; private set; }

		public string[] SubscribedNotifications => handlers.Keys.ToArray();

		public void Create()
		{
			if (State != LifetimeManagerOperationEnum.Invalid)
			{
				return;
			}

			Configuration = creationStrategy.CreateConfiguration();
			State = LifetimeManagerOperationEnum.Create;
		}

		public void Start()
		{
			Create();
			State = LifetimeManagerOperationEnum.Start;
		}

		public void Activate()
		{
			Start();
		}

		public void Deactivate()
		{
			if (State == LifetimeManagerOperationEnum.Start)
			{
				State = LifetimeManagerOperationEnum.Create;
			}
		}

		public void Destroy()
		{
			Configuration = null;
			State = LifetimeManagerOperationEnum.Invalid;
		}

		public void Dispose()
		{
			Destroy();
			handlers.Clear();
		}

		public void AddNotification(string notificationName, NotificationHandlerDelegate notificationHandler)
		{
			handlers[notificationName] = notificationHandler;
			NotificationAdded?.Invoke(this, new NotificationHandlerEventArgs(notificationName));
		}

		public void RemoveNotification(string notificationName)
		{
			if (handlers.Remove(notificationName))
			{
				NotificationRemoved?.Invoke(this, new NotificationHandlerEventArgs(notificationName));
			}
		}

		public void HandleNotification(INotification notification)
		{
			if (handlers.TryGetValue(notification.Name, out var handler))
			{
				handler(notification);
			}
		}

		public void Notify(string notificationName, object notificationBody)
		{
			HandleNotification(new Notification(notificationName, notificationBody, null));
		}

		public void SendNotification(string notificationName, object notificationBody, string notificationContainerType)
		{
			HandleNotification(new Notification(notificationName, notificationBody, notificationContainerType));
		}
	}
}

namespace Ace.Core.Lifetime.Builders
{
	public abstract class AbstractLifetimeManagerBuilder
	{
		private readonly IDisposableContainer disposableContainer;

		protected AbstractLifetimeManagerBuilder(IDisposableContainer disposableContainer)
		{
			this.disposableContainer = disposableContainer;
		}

		protected void RegisterLifetimeManager(ILifetimeManager lifetimeManager)
		{
			disposableContainer.Add(lifetimeManager);
		}
	}
}

namespace Ace.Core.Disposable
{
	public interface IDisposableContainer
	{
		void Add(IDisposable disposable);
	}

	/// <summary>
	/// Disposes what it holds when it is disposed itself.
	/// </summary>
	public class DisposableContainer : IDisposableContainer, IDisposable
	{
		private readonly List<IDisposable> disposables = new List<IDisposable>();

		public void Add(IDisposable disposable)
		{
			disposables.Add(disposable);
		}

		public void Dispose()
		{
			foreach (var disposable in disposables)
			{
				disposable.Dispose();
			}

			disposables.Clear();
		}
	}
}
