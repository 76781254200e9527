/*
 * Runs ContainerSetup on the core container, then registers
 * ServiceVariantLifetimeManagerBuilderFactory as the singleton for its interface; ManifestSection
 * hands this method out as the initialiser.
 */
using Ace;
using Ace.Libraries;
using Ace.Library.Build.CompilerServices.Attributes;
using Ace.Variants;
using Ace.Variants.Factories;
using Microsoft.Extensions.DependencyInjection;

namespace Bootstrap
{
    internal class LibraryInitialiser
	{
		[RegisterLibraryInitialiser]
		public static void Initialise(ILibraryContext libraryContext)
		{
			ContainerSetup.ConfigureContainer(libraryContext.CoreContext.Container);

			libraryContext.CoreContext.Container.AddSingleton(
				typeof(IServiceVariantLifetimeManagerBuilderFactory),
				typeof(ServiceVariantLifetimeManagerBuilderFactory));
		}
	}
}
