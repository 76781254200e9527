/*
 * Builds a library manifest dictionary. The constructor fills fixed, library and export entries
 * under StringTable keys, and Build adds the initialiser entry and returns that same dictionary
 * instance, not a copy.
 */
using System.Collections.Generic;
using Ace.Manifests;
using Bootstrap;
using Strings;

namespace Ace
{
    internal class ManifestBuilder
	{
		private readonly Dictionary<string, object> manifest;

		public ManifestBuilder(
			string name,
			string version,
			object exports)
		{
			manifest = new Dictionary<string, object>();

			manifest[StringTable.GetStringResource0()] = StringTable.GetStringResource1();
			manifest[StringTable.GetManifestLibraryKey()] = new LibraryManifestLibraryProperties(name, version);
			manifest[StringTable.GetManifestExportsKey()] = exports;
		}

		[ScriptName(PreserveCase=true)]
		public Dictionary<string, object> Build()
		{
			manifest[StringTable.GetManifestInitialiserKey()] = ManifestSection.CreateInitialiser();
			return manifest;
		}
	}
}
