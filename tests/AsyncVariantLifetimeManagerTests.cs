/*
 * Checks how AsyncVariantLifetimeManager stands in for a lifetime manager that has not arrived
 * yet. Calls, subscriptions and notifications made before arrival are held, then applied to the
 * real manager once the completion delegate hands it over. The first test makes a real build
 * asynchronous by holding the host's package load. The other tests skip the builder and call
 * InternalCompletionDelegate directly with a plain ServiceLifetimeManager.
 */
using System;
using System.Collections.Generic;
using Ace.Core.Configuration;
using Ace.Core.Lifetime;
using Ace.Core.Notifications;
using Ace.PackageLoading;
using Ace.Variants.Lifetime;
using Xunit;

namespace Ace.Variants.Tests
{
	public class AsyncVariantLifetimeManagerTests
	{
		/// <summary>
		/// Holds a package load until Complete, so that the manager arrives after BuildAsync returns.
		/// </summary>
		private sealed class DeferredPackageLoader : IPackageLoader
		{
			/// <summary>
			/// The host's folder loader, which Complete forwards to.
			/// </summary>
			private readonly IPackageLoader loader;
			/// <summary>
			/// Null until LoadPackage runs; after that, calling it does the real load with the
			/// callbacks the builder passed in.
			/// </summary>
			public Action Complete;

			public DeferredPackageLoader(IPackageLoader loader)
			{
				this.loader = loader;
			}

			public void LoadPackage(string package, Action onLoaded, Action onFailed)
			{
				// Only stores the call, so onLoaded, and with it the build, waits until the test
				// calls Complete.
				Complete = () => loader.LoadPackage(package, onLoaded, onFailed);
			}
		}

		private static ServiceLifetimeManager NewManager()
		{
			return new ServiceLifetimeManager(new DelegatedServiceCreationStrategy(() => new ServiceConfiguration()));
		}

		[Fact]
		public void WhatWasAskedBeforeTheManagerArrivesReachesIt()
		{
			DeferredPackageLoader loader = null;
			// TestHost hands its folder loader to this wrapper and registers what it returns, so
			// loader captures the instance the builder will use.
			var host = new TestHost(l => loader = new DeferredPackageLoader(l));
			host.Configure(new[] { TestHost.Variant("Packaged", TestHost.ReadyPackage) });
			var heard = new List<string>();
			ILifetimeManager available = null;
			EventHandler<NotificationHandlerEventArgs> observer = (_, e) => heard.Add("added " + e.NotificationName);

			var asyncManager = host.CreateBuilder().BuildAsync(new VariantBuildModel
			{
				OperationId = 3, VariantType = "Service", VariantName = "Packaged",
				OnBuildComplete = (id, manager) => { heard.Add($"available {id}"); available = manager; }
			});
			asyncManager.Start();
			asyncManager.AddNotification("ping", n => heard.Add("ping " + n.Body));
			asyncManager.NotificationAdded += observer;
			// The observer is attached twice, yet the expected list further down holds "added
			// ping" only once.
			asyncManager.NotificationAdded += observer;
			// Until the manager arrives, the queued subscription is not reported.
			Assert.Empty(asyncManager.SubscribedNotifications);
			Assert.False(asyncManager.IsAvailable);

			loader.Complete();
			asyncManager.Notify("ping", 5);

			Assert.True(asyncManager.IsAvailable);
			// The Start requested before arrival has been applied to the manager that arrived.
			Assert.Equal(LifetimeManagerOperationEnum.Start, Assert.IsType<ServiceLifetimeManager>(available).State);
			Assert.Equal(new[] { "ping" }, asyncManager.SubscribedNotifications);
			// Order matters here: the replayed subscription raises NotificationAdded before
			// OnBuildComplete runs, and the ping sent after arrival reaches the handler with body
			// 5.
			Assert.Equal(new[] { "added ping", "available 3", "ping 5" }, heard);
		}

		[Fact]
		public void QueuedNotificationsKeepTheLatestBodyPerNameOnceAnOperationIsPending()
		{
			var asyncManager = new AsyncVariantLifetimeManager();
			var manager = NewManager();
			var received = new List<string>();
			manager.AddNotification("a", n => received.Add("a" + n.Body));
			manager.AddNotification("b", n => received.Add("b" + n.Body));

			asyncManager.Notify("a", 1);
			asyncManager.Create();
			asyncManager.Notify("a", 2);
			asyncManager.Notify("b", 3);
			asyncManager.Notify("a", 4);
			// Trace: "a"/1 comes before any operation and is dropped. After Create, "a"/2 is
			// replaced by "a"/4, and "a" is delivered after "b" because it was sent last, giving
			// b3 then a4.
			asyncManager.InternalCompletionDelegate(null, manager);

			Assert.Equal(new[] { "b3", "a4" }, received);
			// Only the pending Create is applied, so the manager is created but not started.
			Assert.Equal(LifetimeManagerOperationEnum.Create, manager.State);
		}

		[Theory]
		[InlineData("Start Create", LifetimeManagerOperationEnum.Start)]
		[InlineData("Activate", LifetimeManagerOperationEnum.Start)]
		[InlineData("Start Deactivate", LifetimeManagerOperationEnum.Create)]
		[InlineData("Start Destroy", LifetimeManagerOperationEnum.Invalid)]
		public void PendingOperationKeepsTheFurthestStepUntilReverted(string operations, LifetimeManagerOperationEnum expected)
		{
			var asyncManager = new AsyncVariantLifetimeManager();
			var manager = NewManager();
			var received = new List<object>();
			manager.AddNotification("n", n => received.Add(n.Body));

			foreach (var operation in operations.Split(' '))
			{
				// Calls the named public operation by reflection, then sends a notification whose
				// body is that name.
				typeof(AsyncVariantLifetimeManager).GetMethod(operation).Invoke(asyncManager, null);
				asyncManager.Notify("n", operation);
			}
			asyncManager.InternalCompletionDelegate(null, manager);

			Assert.Equal(expected, manager.State);
			// Notifications are delivered in every case except when Destroy reverted the pending
			// step to Invalid. In "Start Create", the earlier step does not lower Start; in "Start
			// Deactivate", the step falls back to Create.
			Assert.Equal(expected == LifetimeManagerOperationEnum.Invalid, received.Count == 0);
		}
	}
}
