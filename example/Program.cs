// Does the host's part of loading the variants library, with the host stand-in of stubs/, then builds
// one variant. Usage: dotnet run --project example -- SETTINGS.json TYPE NAME [PARENT]
using System;
using System.IO;
using System.Text.Json;
using Ace;
using Ace.Container;
using Ace.Core.ApplicationBuilding;
using Ace.Core.Configuration;
using Ace.Core.Disposable;
using Ace.Core.Lifetime;
using Ace.Libraries;
using Ace.Logging;
using Ace.PackageLoading;
using Ace.ResourceLoading;
using Ace.Variants;
using Ace.Variants.Configuration.Application;
using Ace.Variants.Factories;
using Ace.Variants.Services;
using Microsoft.Extensions.DependencyInjection;
using Strings;

// The manifest is built from the variants assembly's name, version and exported types. The
// initialiser is then looked up by its StringTable key and cast to the delegate type the host
// calls.
var library = typeof(ServiceVariantsProxy).Assembly;
var manifest = new ManifestBuilder(library.GetName().Name, library.GetName().Version.ToString(), library.GetExportedTypes()).Build();
var initialise = (Action<ILibraryContext>) manifest[StringTable.GetManifestInitialiserKey()];

// Made absolute so that its folder can be the package folder: packages are looked up as files
// beside the settings file.
var settingsFile = Path.GetFullPath(args[0]);
var availability = new ResourceAvailabilityProvider();
var services = new ServiceCollection();
services.AddSingleton<ILogger, ConsoleLogger>();
services.AddSingleton<IResourceAvailabilityProvider>(availability);
services.AddSingleton<IPackageLoader>(new FolderPackageLoader(Path.GetDirectoryName(settingsFile), StringTable.GetPackageAvailabilityKey(), availability));
// Each resolution under this alias gives a new ServiceConfiguration.
services.AddKeyedTransient<object>("ExampleService", (_, _) => new ServiceConfiguration());

// Order: the host services go in first, then the initialiser and AddVariants add to the same
// collection. Only then is the provider built and published, which must come before Configure
// below, since the configurators receive that provider.
initialise(new LibraryContext(services));
services.AddVariants();
ReadonlyContainer.Instance = services.BuildServiceProvider();

var settings = new ApplicationSettings();
// The settings file holds a JSON array of VariantConfiguration, stored under the variants section
// name.
settings.SetSection(StringTable.GetVariantsSectionName(), JsonSerializer.Deserialize<VariantConfiguration[]>(File.ReadAllText(settingsFile)));
var configurator = new ApplicationConfigurator();
configurator.ConfigureVariants();
configurator.Configure(settings, ReadonlyContainer.Instance);

var factory = ReadonlyContainer.Instance.GetRequiredService<IServiceVariantLifetimeManagerBuilderFactory>();
factory.CreateBuilder(new DisposableContainer()).Build(new ServiceVariantBuildModel
{
	OperationId = 1,
	VariantType = args[1],
	VariantName = args[2],
	ParentName = args.Length > 3 ? args[3] : null,
	AutoStartService = true,
	OnBuildComplete = (operationId, lifetimeManager) =>
	{
		// A null manager arrives when nothing was built, such as for an unknown variant or a
		// package that failed to load.
		if (lifetimeManager is not ServiceLifetimeManager manager)
		{
			Console.WriteLine("Operation {0}: nothing built", operationId);
			return;
		}

		// This cast relies on the variant's factory configuration being a ServiceConfiguration, as
		// the "ExampleService" registration gives.
		var configuration = (ServiceConfiguration) manager.Configuration;
		Console.WriteLine("Operation {0}: {1} in state {2}; parent {3}, customisation model {4}",
			operationId, manager.GetType().Name, manager.State, configuration.ParentName ?? "(none)", configuration.CustomisationModel ?? "(none)");
	}
});
