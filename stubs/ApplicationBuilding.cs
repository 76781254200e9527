// Stand-in for the host framework: application configurators, run against the settings and services
// that the host gives them.
using System;
using System.Collections.Generic;

namespace Ace.Core.ApplicationBuilding
{
	/// <summary>
	/// Settings that hold sections by name.
	/// </summary>
	public class ApplicationSettings
	{
		private readonly Dictionary<string, object> sections = new Dictionary<string, object>();

		public void SetSection(string name, object section)
		{
			sections[name] = section;
		}

		/// <summary>
		/// The section of that name, or the default for a missing one.
		/// </summary>
		public T GetSection<T>(string name)
		{
			return sections.TryGetValue(name, out var section) ? (T) section : default;
		}
	}

	public class ApplicationConfiguratorContext
	{
		public ApplicationConfiguratorContext(ApplicationSettings configuration, IServiceProvider services)
		{
			Configuration = configuration;
			Services = services;
		}

		public ApplicationSettings Configuration { get; }

		public IServiceProvider Services { get; }
	}

	public interface IApplicationConfigurator
	{
		void AddConfigurator(Action<ApplicationConfiguratorContext> configurator);
	}

	public class ApplicationConfigurator : IApplicationConfigurator
	{
		private readonly List<Action<ApplicationConfiguratorContext>> configurators = new List<Action<ApplicationConfiguratorContext>>();

		public void AddConfigurator(Action<ApplicationConfiguratorContext> configurator)
		{
			configurators.Add(configurator);
		}

		/// <summary>
		/// Runs each configurator added, in order, against these settings and services.
		/// </summary>
		public void Configure(ApplicationSettings configuration, IServiceProvider services)
		{
			var context = new ApplicationConfiguratorContext(configuration, services);

			foreach (var configurator in configurators)
			{
				configurator(context);
			}
		}
	}
}
