/*
 * Holds deferred observer subscriptions in insertion order until AttachAll runs each one against a
 * manager and then empties the list, so each entry subscribes at most once.
 */
using System;
using System.Collections.Generic;
using Ace.Core.Lifetime;
using Ace.Core.Notifications;

namespace Bootstrap
{
    internal class NotificationHandlerList
	{
		private const int NotFound = -1;

		private readonly List<NotificationHandlerEntry> entries;
		
		public int Count()
		{
			return entries.Count;
		}

		public NotificationHandlerList()
		{
			entries = new List<NotificationHandlerEntry>();
		}

		public void Add(
			EventHandler<NotificationHandlerEventArgs> observer,
			Action<ILifetimeManager, EventHandler<NotificationHandlerEventArgs>> subscriber)
		{
			// An observer equal to one already stored is ignored, even if it comes with a
			// different subscriber; a null observer is never found, so it is always appended.
			int index = IndexOf(observer);

			if (index >= 0)
			{
				return;
			}

			var entry = new NotificationHandlerEntry(observer, subscriber);
			entries.Add(entry);
		}

		public void Remove(EventHandler<NotificationHandlerEventArgs> observer)
		{
			int index = IndexOf(observer);

			// Removal ignores which subscriber the entry holds, and a null or unknown observer
			// leaves the list unchanged.
			if (index <= NotFound)
			{
				return;
			}

			entries.RemoveAt(index);
		}
		
		public void AttachAll(ILifetimeManager manager)
		{
			for (int i = 0, l = entries.Count; i < l; i++)
			{
				var entry = entries[i];
				entry.Subscribe(manager);
			}

			Clear();
		}

		public void Clear()
		{
			entries.Clear();
		}

		private int IndexOf(EventHandler<NotificationHandlerEventArgs> observer)
		{
			if (observer == null)
			{
				return NotFound;
			}

			for (int i = 0, l = entries.Count; i < l; i++)
			{
				var entry = entries[i];

				if (entry.GetHandler() == observer)
				{
					return i;
				}
			}

			return NotFound;
		}
	}
}
