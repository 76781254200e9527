// Stand-in for the host framework: factory configurations and the strategies that create them.
using System;

namespace Ace.Core.Configuration
{
	/// <summary>
	/// A factory configuration, from which a lifetime manager creates its service.
	/// </summary>
	public interface IConfiguration
	{
	}

	public interface IInitialisableServiceConfiguration : IConfiguration
	{
		string ParentName { get; set; }

		void Initialise(object customisationModel);
	}

	/// <summary>
	/// A plain service configuration that keeps the parent name and customisation model it is given.
	/// </summary>
	public class ServiceConfiguration : IInitialisableServiceConfiguration
	{
		public string ParentName { get; set; }

		public object CustomisationModel { get; private set; }

		public void Initialise(object customisationModel)
		{
			CustomisationModel = customisationModel;
		}
	}

	public interface IConfigurationCreationStrategy
	{
		IConfiguration CreateConfiguration();
	}

	public class DelegatedServiceCreationStrategy : IConfigurationCreationStrategy
	{
		private readonly Func<IConfiguration> createConfiguration;

		public DelegatedServiceCreationStrategy(Func<IConfiguration> createConfiguration)
		{
			this.createConfiguration = createConfiguration;
		}

		public IConfiguration CreateConfiguration()
		{
			return createConfiguration();
		}
	}
}
