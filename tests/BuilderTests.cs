/*
 * Builds variants through the registered builder factory, using a fresh TestHost for each test. It
 * checks the manager that comes back, the order of callbacks and the warnings for ready, packaged,
 * failing and unknown variants. Build fills the shared model fields (operation 7, type "Service")
 * and records each callback in events. The field built keeps the manager passed to OnBuildComplete
 * and stays null when nothing is built.
 */
using System.Collections.Generic;
using Ace.Core.Configuration;
using Ace.Core.Lifetime;
using Ace.Variants.Services;
using Strings;
using Xunit;

namespace Ace.Variants.Tests
{
	public class BuilderTests
	{
		private readonly TestHost host = new TestHost();
		private readonly List<string> events = new List<string>();
		private ILifetimeManager built;

		private void Build(VariantBuildModel model, string name, string parent = null)
		{
			model.OperationId = 7;
			model.VariantType = "Service";
			model.VariantName = name;
			model.ParentName = parent;
			// Records the configuration's ParentName, so the events show the parent from the model
			// was set before this callback ran.
			model.OnProcessConfiguration = (id, configuration) => events.Add($"process {id} {((ServiceConfiguration) configuration).ParentName}");
			model.OnBuildComplete = (id, manager) =>
			{
				events.Add($"complete {id}");
				built = manager;
			};
			host.CreateBuilder().Build(model);
		}

		[Fact]
		public void ReadyVariantGivesAStartedRegisteredManager()
		{
			var customisation = new object();
			host.Configure(new[] { TestHost.Variant("Plain", customisationModel: customisation) });

			Build(new ServiceVariantBuildModel { AutoStartService = true }, "Plain", "Host");

			var manager = Assert.IsType<ServiceLifetimeManager>(built);
			// Configuration processing is reported before completion.
			Assert.Equal(new[] { "process 7 Host", "complete 7" }, events);
			Assert.Equal(LifetimeManagerOperationEnum.Start, manager.State);
			var configuration = Assert.IsType<ServiceConfiguration>(manager.Configuration);
			Assert.Equal(("Host", customisation), (configuration.ParentName, configuration.CustomisationModel));
			// Disposing the host's container returns the manager to Invalid, which shows the
			// builder registered it there.
			host.Disposables.Dispose();
			Assert.Equal(LifetimeManagerOperationEnum.Invalid, manager.State);
			Assert.Empty(host.Warnings);
		}

		[Fact]
		public void PlainBuildModelIsNotStarted()
		{
			host.Configure(new[] { TestHost.Variant("Plain") });

			// A plain VariantBuildModel has no AutoStartService, and the manager is left Invalid,
			// not even created.
			Build(new VariantBuildModel(), "Plain");

			Assert.Equal(LifetimeManagerOperationEnum.Invalid, Assert.IsType<ServiceLifetimeManager>(built).State);
		}

		[Fact]
		public void PackageIsLoadedThenTheVariantBuilt()
		{
			host.Configure(new[] { TestHost.Variant("Packaged", TestHost.ReadyPackage) });

			Build(new ServiceVariantBuildModel(), "Packaged");

			Assert.IsType<ServiceLifetimeManager>(built);
			// A successful load marks the package available under the package availability key.
			Assert.True(host.Availability.IsAvailable(StringTable.GetPackageAvailabilityKey(), TestHost.ReadyPackage));
		}

		[Fact]
		public void PackageThatFailsToLoadWarnsAndBuildsNothing()
		{
			host.Configure(new[] { TestHost.Variant("Unpackaged", "Missing.pkg") });

			Build(new ServiceVariantBuildModel(), "Unpackaged");

			// When the package load fails, OnProcessConfiguration never runs, but OnBuildComplete
			// still runs, with a null manager.
			Assert.Equal(new[] { "complete 7" }, events);
			Assert.Null(built);
			Assert.Equal(StringTable.GetLoggerCategory(), Assert.Single(host.Warnings).Category);
		}

		[Fact]
		public void UnknownVariantWarnsWithItsNameTypeAndParentAndBuildsNothing()
		{
			Build(new ServiceVariantBuildModel(), "Nope", "Host");

			Assert.Equal(new[] { "complete 7" }, events);
			Assert.Null(built);
			var warning = Assert.Single(host.Warnings);
			Assert.Equal(StringTable.GetLoggerCategory(), warning.Category);
			// The warning names the variant, its type and the requested parent.
			Assert.Contains("Variant: [Nope] of Type: [Service] for Parent: [Host]", warning.Text);
		}

		[Fact]
		public void UnknownAliasBuildsNothing()
		{
			host.Configure(new[] { TestHost.Variant("Unaliased", alias: "Unknown") });

			Build(new ServiceVariantBuildModel(), "Unaliased");

			Assert.Equal(new[] { "complete 7" }, events);
			Assert.Null(built);
			// An alias with no keyed service also builds nothing, but unlike the other failures it
			// logs no warning.
			Assert.Empty(host.Warnings);
		}
	}
}
