/*
 * Stands in for an ILifetimeManager that is built later, so callers can drive it before it exists.
 * Until InternalCompletionDelegate delivers the manager, lifecycle calls collapse into one pending
 * step, notifications are queued, and handlers and observers are stored. On delivery these are
 * replayed in a fixed order and OnManagerAvailable is raised. After that, calls forward straight
 * to the manager.
 */
using System;
using System.Collections.Generic;
using Ace.Core.Lifetime;
using Ace.Core.Notifications;
using Ace.Variants.Lifetime;
using Bootstrap;

namespace Ace.Variants.Lifetime
{
	public class AsyncVariantLifetimeManager
		: IAsyncVariantLifetimeManager
	{
		public bool IsAvailable
		{
			get { return lifetimeManager != null; }
		}

		public VariantBuildCompleteDelegate OnManagerAvailable
		{
			get => onManagerAvailable;
			set => SetOnManagerAvailable(value);
		}

		/// <summary>
		/// Setting the callback after the manager has arrived fires it at once with the stored
		/// operation id, so a late subscriber is not missed; before that it waits for
		/// OnLifetimeManagerBuilt.
		/// </summary>
		private void SetOnManagerAvailable(
			VariantBuildCompleteDelegate onAvailable)
		{
			onManagerAvailable = onAvailable;

			if (!IsAvailable)
			{
				return;
			}

			RaiseManagerAvailable();
		}

		/// <summary>
		/// Bound to OnLifetimeManagerBuilt in the constructor; that method is the only place
		/// lifetimeManager gets set.
		/// </summary>
		private readonly VariantBuildCompleteDelegate internalCompletionDelegate;
		private readonly List<INotification> pendingNotifications;
		private readonly NotificationHandlerList pendingObservers;
		/// <summary>
		/// Keyed by notification name, so a second AddNotification for the same name before the
		/// manager arrives replaces the first handler.
		/// </summary>
		private readonly Dictionary<string, NotificationHandlerDelegate> pendingHandlers;
		private VariantBuildCompleteDelegate onManagerAvailable;
		private ILifetimeManager lifetimeManager;
		/// <summary>
		/// The lifecycle step to replay once the manager arrives; it starts as Invalid, which means
		/// nothing to replay.
		/// </summary>
		private LifetimeManagerOperationEnum pendingOperation;
		private object operationId;


		public VariantBuildCompleteDelegate InternalCompletionDelegate
		{
			get => internalCompletionDelegate;
		}

		public AsyncVariantLifetimeManager()
		{
			pendingOperation = LifetimeManagerOperationEnum.Invalid;
			internalCompletionDelegate = OnLifetimeManagerBuilt;
			pendingNotifications = new List<INotification>();
			pendingObservers = new NotificationHandlerList();
			pendingHandlers = new Dictionary<string, NotificationHandlerDelegate>();
		}

		public void AddNotification(string notificationName, NotificationHandlerDelegate notificationHandler)
		{
			if (!IsAvailable)
			{
				pendingHandlers[notificationName] = notificationHandler;
				return;
			}

			((ISubscribableNotificationHandler) lifetimeManager).AddNotification(notificationName, notificationHandler);
		}

		public void RemoveNotification(string notificationName)
		{
			if (!IsAvailable)
			{
				pendingHandlers.Remove(notificationName);
				return;
			}

			((ISubscribableNotificationHandler) lifetimeManager).RemoveNotification(notificationName);
		}

		public string[] SubscribedNotifications
		{
			get
			{
				// Reports an empty array until the manager arrives, even when handlers are waiting
				// in pendingHandlers.
				if (!IsAvailable)
				{
					return (string[]) ArrayUtils.Empty();
				}

				return ((ISubscribableNotificationHandler) lifetimeManager).SubscribedNotifications;
			}
		}

		event EventHandler<NotificationHandlerEventArgs> IObservableNotificationHandler.NotificationAdded
		{
			add { AddObserver(value, SubscribeNotificationAdded); }
			remove { RemoveObserver(value, UnsubscribeNotificationAdded); }
		}

		event EventHandler<NotificationHandlerEventArgs> IObservableNotificationHandler.NotificationRemoved
		{
			add { AddObserver(value, SubscribeNotificationRemoved); }
			remove { RemoveObserver(value, UnsubscribeNotificationRemoved); }
		}

		public void HandleNotification(INotification notification)
		{
			// Unlike Notify, an incoming notification is dropped rather than queued while no
			// manager exists.
			if (lifetimeManager == null)
			{
				return;
			}

			((INotificationHandler) lifetimeManager).HandleNotification(notification);
		}

		public void Start()
		{
			RequestOperation(LifetimeManagerOperationEnum.Start, () => lifetimeManager.Start());
		}

		public void Create()
		{
			RequestOperation(LifetimeManagerOperationEnum.Create, () => lifetimeManager.Create());
		}

		/// <summary>
		/// Activate is recorded as a pending Start, so if it comes before the manager, the replay
		/// calls Start rather than Activate.
		/// </summary>
		public void Activate()
		{
			RequestOperation(LifetimeManagerOperationEnum.Start, () => lifetimeManager.Activate());
		}

		public void Deactivate()
		{
			// Before the manager exists, this lowers the pending step to at most Create; Destroy
			// lowers it to Invalid, which also drops queued notifications.
			RequestRevert(LifetimeManagerOperationEnum.Create, () => lifetimeManager.Deactivate());
		}

		public void Destroy()
		{
			RequestRevert(LifetimeManagerOperationEnum.Invalid, () => lifetimeManager.Destroy());
		}

		private void RequestOperation(LifetimeManagerOperationEnum newOp, Action fwd)
		{
			if (!IsAvailable)
			{
				// Keeps the larger of the new and pending steps by their enum integer values; with
				// Create below Start, a Create then a Start leaves Start pending, and a later
				// Create does not lower it.
				pendingOperation = (LifetimeManagerOperationEnum) (Math.Max((int) newOp, (int) pendingOperation));
				return;
			}

			fwd();
		}

		private void RequestRevert(LifetimeManagerOperationEnum newOp, Action fwd)
		{
			if (!IsAvailable)
			{
				// Takes the smaller step instead, so a revert can only lower what is pending; once
				// that reaches Invalid, ClearPendingIfInvalid discards the queued notifications.
				pendingOperation = (LifetimeManagerOperationEnum) (Math.Min((int) newOp, (int) pendingOperation));
				ClearPendingIfInvalid();
				return;
			}

			fwd();
		}

		private void ClearPendingIfInvalid()
		{
			if (pendingOperation != LifetimeManagerOperationEnum.Invalid)
			{
				return;
			}

			pendingNotifications.Clear();
		}

		public void Notify(string notificationName, object notificationBody)
		{
			if (lifetimeManager == null)
			{
				QueueNotification(notificationName, notificationBody);
				return;
			}

			((ILifetimeNotifier) lifetimeManager).Notify(notificationName, notificationBody);
		}

		private void QueueNotification(string notificationName, object notificationBody)
		{
			// Nothing is queued while the pending step is Invalid, as it is right after
			// construction and after Dispose.
			if (pendingOperation == LifetimeManagerOperationEnum.Invalid)
			{
				return;
			}

			// Only the latest body per name is kept: a queued entry with the same name is removed
			// and the new one goes to the end, so sending "a", "b", "a" queues "b", "a".
			RemoveQueuedNotification(notificationName);

			pendingNotifications.Add(new Notification(notificationName, notificationBody, null));
		}

		private void RemoveQueuedNotification(string notificationName)
		{
			for (int i = 0, l = pendingNotifications.Count; i < l; i++)
			{
				var notification = pendingNotifications[i];

				if (notification.Name == notificationName)
				{
					pendingNotifications.RemoveAt(i);
					return;
				}
			}
		}


			public void Dispose()
		{
			// Clears all pending state so nothing is replayed; the manager is disposed only if it
			// has already arrived.
			pendingOperation = LifetimeManagerOperationEnum.Invalid;
			pendingNotifications.Clear();
			pendingObservers.Clear();
			pendingHandlers.Clear();

			if (IsAvailable)
			{
				lifetimeManager.Dispose();
			}
		}

		private void OnLifetimeManagerBuilt(object operationId, ILifetimeManager variantLifetimeManager)
		{
			// Only the first delivered manager is used; a later call is ignored and does not raise
			// OnManagerAvailable again.
			if (IsAvailable)
			{
				return;
			}

			lifetimeManager = variantLifetimeManager;

			// The pending step runs before queued notifications, so they arrive after the
			// lifecycle call. Observers attach before pending handlers are added, so they are in
			// place for those additions.
			ApplyPendingOperation();
			FlushPendingNotifications();
			pendingObservers.AttachAll(lifetimeManager);
			FlushPendingHandlers();

			// Stored before raising the callback, so OnManagerAvailable receives this id now and
			// on any later assignment.
			this.operationId = operationId;

			RaiseManagerAvailable();
		}

		private void FlushPendingHandlers()
		{
			var enumerator = pendingHandlers.GetEnumerator();

			while (enumerator.MoveNext())
			{
				var pair = enumerator.Current;
				((ISubscribableNotificationHandler) lifetimeManager).AddNotification(pair.Key, pair.Value);
			}

			pendingHandlers.Clear();
		}

		private void ApplyPendingOperation()
		{
			if (!IsAvailable)
			{
				return;
			}

			// Only one call is replayed: a pending Start calls Start alone without a Create first,
			// and Invalid replays nothing.
			switch (pendingOperation)
			{
				case LifetimeManagerOperationEnum.Create:
					lifetimeManager.Create();
					break;
				case LifetimeManagerOperationEnum.Start:
					lifetimeManager.Start();
					break;
			}
		}

		private void FlushPendingNotifications()
		{
			if (!IsAvailable)
			{
				return;
			}

			for (int i = 0, l = pendingNotifications.Count; i < l; i++)
			{
				var notification = pendingNotifications[i];
				((ILifetimeNotifier) lifetimeManager).Notify(notification.Name, notification.Body);
			}

			pendingNotifications.Clear();
		}

		private void RaiseManagerAvailable()
		{
			if (onManagerAvailable == null)
			{
				return;
			}

			onManagerAvailable(operationId, lifetimeManager);
		}

		void INotifier.SendNotification(string notificationName, object notificationBody,
			string notificationContainerType)
		{
			Notify(notificationName, notificationBody);
		}

		private void AddObserver(
			EventHandler<NotificationHandlerEventArgs> observer,
			Action<ILifetimeManager, EventHandler<NotificationHandlerEventArgs>> subscriber)
		{
			if (lifetimeManager == null)
			{
				pendingObservers.Add(observer, subscriber);
				return;
			}

			subscriber(lifetimeManager, observer);
		}
		
		private void RemoveObserver(
			EventHandler<NotificationHandlerEventArgs> observer,
			Action<ILifetimeManager, EventHandler<NotificationHandlerEventArgs>> subscriber)
		{
			if (lifetimeManager == null)
			{
				pendingObservers.Remove(observer);
				return;
			}

			subscriber(lifetimeManager, observer);
		}

		private static void SubscribeNotificationAdded(ILifetimeManager manager, EventHandler<NotificationHandlerEventArgs> observer)
		{
			((IObservableNotificationHandler) manager).NotificationAdded += observer;
		}

		private static void UnsubscribeNotificationAdded(ILifetimeManager manager,
			EventHandler<NotificationHandlerEventArgs> observer)
		{
			((IObservableNotificationHandler) manager).NotificationAdded -= observer;
		}

		private static void SubscribeNotificationRemoved(ILifetimeManager manager,
			EventHandler<NotificationHandlerEventArgs> observer)
		{
			((IObservableNotificationHandler) manager).NotificationRemoved += observer;
		}

		private static void UnsubscribeNotificationRemoved(ILifetimeManager manager,
			EventHandler<NotificationHandlerEventArgs> observer)
		{
			((IObservableNotificationHandler) manager).NotificationRemoved -= observer;
		}
	}
}
