/*
 * Test host that loads the variants library the way a host does and gives tests a builder, a proxy
 * and recorded warnings. Each instance writes Ready.pkg into a new temporary folder, so any other
 * package name fails to load. Each instance also builds its own provider and stores it in the
 * static ReadonlyContainer.Instance. That shared static is why the assembly attribute turns off
 * parallel test runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Ace;
using Ace.Container;
using Ace.Core.ApplicationBuilding;
using Ace.Core.Configuration;
using Ace.Core.Disposable;
using Ace.Libraries;
using Ace.Logging;
using Ace.PackageLoading;
using Ace.ResourceLoading;
using Ace.Variants;
using Ace.Variants.Builders;
using Ace.Variants.Configuration.Application;
using Ace.Variants.Factories;
using Ace.Variants.Services;
using Microsoft.Extensions.DependencyInjection;
using Strings;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Ace.Variants.Tests
{
	/// <summary>
	/// Loads the library as the host does: the initialiser from the manifest, the host's services in
	/// the core container, ReadonlyContainer set. Its package folder holds one package, Ready.pkg.
	/// </summary>
	internal sealed class TestHost
	{
		public const string Alias = "TestService";
		public const string ReadyPackage = "Ready.pkg";

		/// <summary>
		/// Each warning is kept as its category and the message with its arguments already filled
		/// in.
		/// </summary>
		public readonly List<(string Category, string Text)> Warnings = new List<(string, string)>();
		public readonly ResourceAvailabilityProvider Availability = new ResourceAvailabilityProvider();
		public readonly DisposableContainer Disposables = new DisposableContainer();
		public readonly IServiceCollection Services = new ServiceCollection();
		public readonly IServiceProvider Provider;

		public TestHost(Func<IPackageLoader, IPackageLoader> wrapLoader = null)
		{
			// A new temp folder for each host, so packages cannot leak between tests.
			var folder = Directory.CreateTempSubdirectory().FullName;
			File.WriteAllText(Path.Combine(folder, ReadyPackage), "");
			IPackageLoader loader = new FolderPackageLoader(folder, StringTable.GetPackageAvailabilityKey(), Availability);

			Services.AddSingleton<ILogger>(new RecordingLogger(Warnings));
			Services.AddSingleton<IResourceAvailabilityProvider>(Availability);
			// A test can swap the registered loader through wrapLoader. If there is no wrapper, or
			// it returns null, the folder loader itself is registered.
			Services.AddSingleton(wrapLoader?.Invoke(loader) ?? loader);
			// Variants made by Variant default to this alias, and each resolution gives a new
			// ServiceConfiguration.
			Services.AddKeyedTransient<object>(Alias, (_, _) => new ServiceConfiguration());

			// The name and version here are arbitrary, and exports is null.
			var manifest = new ManifestBuilder("Ace.Variants", "1.0.0", null).Build();
			((Action<ILibraryContext>) manifest[StringTable.GetManifestInitialiserKey()])(new LibraryContext(Services));
			Services.AddVariants();
			// Provider and the static container are the same object until the next TestHost
			// replaces the static.
			ReadonlyContainer.Instance = Provider = Services.BuildServiceProvider();
		}

		public ServiceVariantsProxy Proxy => Provider.GetRequiredService<ServiceVariantsProxy>();

		/// <summary>
		/// Each call uses new settings and a new configurator, but the same provider, so repeated
		/// calls act on the same proxy.
		/// </summary>
		public void Configure(VariantConfiguration[] variants)
		{
			var settings = new ApplicationSettings();
			settings.SetSection(StringTable.GetVariantsSectionName(), variants);
			var configurator = new ApplicationConfigurator();
			configurator.ConfigureVariants();
			configurator.Configure(settings, Provider);
		}

		/// <summary>
		/// Every builder registers its managers in the shared Disposables, which a test can dispose
		/// to tear them down.
		/// </summary>
		public IVariantLifetimeManagerBuilder CreateBuilder()
		{
			return Provider.GetRequiredService<IServiceVariantLifetimeManagerBuilderFactory>().CreateBuilder(Disposables);
		}

		/// <summary>
		/// Defaults: type "Service", the host's Alias as factory configuration, and no package, so
		/// the variant is ready at once.
		/// </summary>
		public static VariantConfiguration Variant(string name, string package = null, string alias = Alias, object customisationModel = null)
		{
			return new VariantConfiguration
			{
				Type = "Service", VariantName = name, FactoryConfiguration = alias, Package = package, CustomisationModel = customisationModel
			};
		}

		private sealed class RecordingLogger : ILogger
		{
			private readonly List<(string, string)> warnings;

			public RecordingLogger(List<(string, string)> warnings)
			{
				this.warnings = warnings;
			}

			public void Warn(string message, string category, params object[] args)
			{
				// string.Format fills in the arguments, so tests can match the final text.
				warnings.Add((category, string.Format(message, args)));
			}
		}
	}
}
