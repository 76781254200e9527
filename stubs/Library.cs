// Stand-in for the host framework: its compiler attributes, manifest, library context, proxy base
// and collection helpers, as the variants library uses them.
using System;
using System.Collections.Generic;
using Microsoft.Extensions.DependencyInjection;

namespace Ace
{
	[AttributeUsage(AttributeTargets.All)]
	public class ScriptNameAttribute : Attribute
	{
		public bool PreserveCase { get; set; }
	}

	public static class ArrayUtils
	{
		public static bool IsNullOrEmpty<T>(T[] array)
		{
			return array == null || array.Length == 0;
		}

		/// <summary>
		/// A string array typed as object[], so that callers may cast it back to string[].
		/// </summary>
		public static object[] Empty()
		{
			return Array.Empty<string>();
		}
	}

	public static class DictionaryUtils
	{
		public static Dictionary<TKey, TValue> ShallowClone<TKey, TValue>(Dictionary<TKey, TValue> dictionary)
		{
			return new Dictionary<TKey, TValue>(dictionary);
		}
	}
}

namespace Ace.Library.Build.CompilerServices.Attributes
{
	[AttributeUsage(AttributeTargets.Method)]
	public class RegisterLibraryInitialiserAttribute : Attribute
	{
	}
}

namespace Ace.Library.Build.CompilerServices.Attributes.Manifest
{
	[AttributeUsage(AttributeTargets.Method)]
	public class ManifestSectionBuilderAttribute : Attribute
	{
		public ManifestSectionBuilderAttribute(string sectionName)
		{
			SectionName = sectionName;
		}

		public string SectionName { get; }
	}
}

namespace Ace.Manifests
{
	public class LibraryManifestLibraryProperties
	{
		public LibraryManifestLibraryProperties(string name, string version)
		{
			Name = name;
			Version = version;
		}

		public string Name { get; }

		public string Version { get; }
	}
}

namespace Ace.Libraries
{
	public interface ICoreContext
	{
		/// <summary>
		/// The host's core container, into which a library registers its services.
		/// </summary>
		IServiceCollection Container { get; }
	}

	public interface ILibraryContext
	{
		ICoreContext CoreContext { get; }
	}

	/// <summary>
	/// What the host hands to a library initialiser.
	/// </summary>
	public class LibraryContext : ILibraryContext, ICoreContext
	{
		public LibraryContext(IServiceCollection container)
		{
			Container = container;
		}

		public ICoreContext CoreContext => this;

		public IServiceCollection Container { get; }
	}
}

namespace Ace.Core.Proxies
{
	public class Proxy
	{
		public Proxy(string proxyName, object data)
		{
			ProxyName = proxyName;
			Data = data;
		}

		public string ProxyName { get; }

		public object Data { get; }
	}
}
