/*
 * Checks the host-facing side of loading the library: the manifest ManifestBuilder produces, what
 * its initialiser registers, and how variants in the settings reach the proxy through the
 * configurator.
 */
using System;
using Ace.Libraries;
using Ace.Manifests;
using Ace.Variants.Builders;
using Ace.Variants.Factories;
using Bootstrap;
using Microsoft.Extensions.DependencyInjection;
using Strings;
using Xunit;

namespace Ace.Variants.Tests
{
	public class LibraryLoadingTests
	{
		[Fact]
		public void ManifestHoldsItsFourEntriesWithTheInitialiser()
		{
			var exports = new object[0];

			var manifest = new ManifestBuilder("Ace.Variants", "1.2.3", exports).Build();

			// The manifest has four entries, each under a StringTable key; the exports entry keeps
			// the same reference that was passed in.
			Assert.Equal(4, manifest.Count);
			Assert.Equal(StringTable.GetStringResource1(), manifest[StringTable.GetStringResource0()]);
			var properties = Assert.IsType<LibraryManifestLibraryProperties>(manifest[StringTable.GetManifestLibraryKey()]);
			Assert.Equal(("Ace.Variants", "1.2.3"), (properties.Name, properties.Version));
			Assert.Same(exports, manifest[StringTable.GetManifestExportsKey()]);
			var initialiser = Assert.IsType<Action<ILibraryContext>>(manifest[StringTable.GetManifestInitialiserKey()]);
			// The initialiser delegate is bound to LibraryInitialiser.Initialise.
			Assert.Equal(typeof(LibraryInitialiser).GetMethod(nameof(LibraryInitialiser.Initialise)), initialiser.Method);
		}

		[Fact]
		public void InitialiserRegistersTheBuilderFactoryAsASingleton()
		{
			var host = new TestHost();

			var registration = Assert.Single(host.Services, s => s.ServiceType == typeof(IServiceVariantLifetimeManagerBuilderFactory));
			Assert.Equal(ServiceLifetime.Singleton, registration.Lifetime);
			var factory = host.Provider.GetRequiredService<IServiceVariantLifetimeManagerBuilderFactory>();
			// Two resolutions give the same instance, as the singleton registration implies.
			Assert.Same(factory, host.Provider.GetRequiredService<IServiceVariantLifetimeManagerBuilderFactory>());
			Assert.IsType<ServiceVariantLifetimeManagerBuilder>(factory.CreateBuilder(host.Disposables));
		}

		[Fact]
		public void SettingsVariantsReachTheProxyAndAMissingOrEmptySectionLeavesIt()
		{
			var host = new TestHost();
			var variant = TestHost.Variant("Plain");

			host.Configure(new[] { variant });
			// A null section and an empty array both leave the stored variant in place.
			host.Configure(null);
			host.Configure(new Configuration.Application.VariantConfiguration[0]);

			// Assert.Same shows the proxy keeps the instance it was given on first add, not a
			// copy.
			Assert.Same(variant, host.Proxy.GetVariantConfiguration("Service", "Plain"));
		}
	}
}
