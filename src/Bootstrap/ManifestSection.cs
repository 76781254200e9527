/*
 * Returns LibraryInitialiser.Initialise as a delegate, which ManifestBuilder.Build stores under
 * the initialiser key.
 */
using System;
using Ace.Libraries;
using Ace.Library.Build.CompilerServices.Attributes.Manifest;

namespace Bootstrap
{
    internal static class ManifestSection
	{
		[ManifestSectionBuilder("Initialiser")]
		internal static Action<ILibraryContext> CreateInitialiser()
		{
			return LibraryInitialiser.Initialise;
		}
	}
}
