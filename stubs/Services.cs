// Stand-in for the host framework: its service lookups, container, logger, package loader and
// resource availability.
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Extensions.DependencyInjection;

namespace Ace.Core.Services
{
	public static class ServiceProviderExtensions
	{
		public static T GetRequiredServiceAsT<T>(this IServiceProvider serviceProvider)
		{
			return serviceProvider.GetRequiredService<T>();
		}

		/// <summary>
		/// The service registered under the alias as a keyed service, or null for an unknown alias.
		/// </summary>
		public static object GetAliasedService(this IServiceProvider serviceProvider, string alias)
		{
			return serviceProvider.GetKeyedService<object>(alias);
		}
	}
}

namespace Ace.Container
{
	public static class ReadonlyContainer
	{
		/// <summary>
		/// The provider the host builds from its core container.
		/// </summary>
		public static IServiceProvider Instance { get; set; }
	}
}

namespace Ace.Logging
{
	public interface ILogger
	{
		void Warn(string message, string category, params object[] args);
	}

	public class ConsoleLogger : ILogger
	{
		public void Warn(string message, string category, params object[] args)
		{
			Console.WriteLine("WARN [{0}] {1}", category, string.Format(message, args));
		}
	}
}

namespace Ace.ResourceLoading
{
	public interface IResourceAvailabilityProvider
	{
		bool IsAvailable(string key, string name);
	}

	/// <summary>
	/// Answers from the resources marked available as they are loaded.
	/// </summary>
	public class ResourceAvailabilityProvider : IResourceAvailabilityProvider
	{
		private readonly HashSet<(string, string)> available = new HashSet<(string, string)>();

		public void MarkAvailable(string key, string name)
		{
			available.Add((key, name));
		}

		public bool IsAvailable(string key, string name)
		{
			return available.Contains((key, name));
		}
	}
}

namespace Ace.PackageLoading
{
	using Ace.ResourceLoading;

	public interface IPackageLoader
	{
		void LoadPackage(string package, Action onLoaded, Action onFailed);
	}

	/// <summary>
	/// Loads a package from the file of that name in its folder and marks it available under the
	/// given key; a missing file fails.
	/// </summary>
	public class FolderPackageLoader : IPackageLoader
	{
		private readonly string folder;
		private readonly string availabilityKey;
		private readonly ResourceAvailabilityProvider availability;

		public FolderPackageLoader(string folder, string availabilityKey, ResourceAvailabilityProvider availability)
		{
			this.folder = folder;
			this.availabilityKey = availabilityKey;
			this.availability = availability;
		}

		public void LoadPackage(string package, Action onLoaded, Action onFailed)
		{
			if (!File.Exists(Path.Combine(folder, package)))
			{
				onFailed();
				return;
			}

			availability.MarkAvailable(availabilityKey, package);
			onLoaded();
		}
	}
}
