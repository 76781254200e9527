/*
 * Specialises the variant builder for services. Its constructor supplies the ServiceVariantsProxy,
 * and configurations that support initialisation receive the parent name and the customisation
 * model. Each manager it builds is a ServiceLifetimeManager whose creation strategy returns the
 * already prepared configuration. The service is started at once only when the build model is a
 * ServiceVariantBuildModel with AutoStartService set.
 */
namespace Ace.Variants.Builders
{
  using Ace.Core.Services;
  using Ace.Container;
  using Ace.Core.Disposable;
  using Ace.Variants.Configuration.Application;
  using Ace.Variants.Services;
  using Ace.Core.Configuration;
  using Ace.Core.Lifetime;

  public class ServiceVariantLifetimeManagerBuilder : AbstractVariantLifetimeManagerBuilder
  {
    #region Constructors

    public ServiceVariantLifetimeManagerBuilder(IDisposableContainer disposableContainer)
                                      : base(disposableContainer)
    {
      // Must be assigned here, since the base class's LoadConfiguration uses VariantsProxy on
      // every build.
      base.VariantsProxy = base.ServiceProvider.GetRequiredServiceAsT<ServiceVariantsProxy>();
    }

    #endregion

    #region Members

    protected override void InitialiseConfiguration(IConfiguration factoryConfiguration, VariantBuildModel variantBuildModel, VariantConfiguration variantConfiguration)
    {
      // Configurations that do not implement IInitialisableServiceConfiguration are passed on
      // unchanged.
      if (!(factoryConfiguration is IInitialisableServiceConfiguration initialisableServiceConfiguration))
      {
        return;
      }

      initialisableServiceConfiguration.ParentName = variantBuildModel.ParentName;
      initialisableServiceConfiguration.Initialise(variantConfiguration.CustomisationModel);
    }

    protected override ILifetimeManager BuildLifetimeManager(VariantBuildModel variantBuildModel, IConfiguration factoryConfiguration)
    {
      var creationStrategy = this.BuildCreationStrategy(factoryConfiguration);

      var serviceLifetimeManager = new ServiceLifetimeManager(creationStrategy);
      this.StartIfAutoStartService(variantBuildModel, serviceLifetimeManager);

      return serviceLifetimeManager;
    }

    private IConfigurationCreationStrategy BuildCreationStrategy(IConfiguration factoryConfiguration)
    {
      // The lambda captures this one configuration instance, so the strategy yields the same
      // object on every call.
      return new DelegatedServiceCreationStrategy(() => factoryConfiguration);
    }

    /// <summary>
    /// A plain VariantBuildModel never auto-starts. Start runs before the base class registers the
    /// manager or notifies the caller.
    /// </summary>
    private void StartIfAutoStartService(VariantBuildModel variantBuildModel, ILifetimeManager serviceLifetimeManager)
    {
      var serviceVariantBuildModel = this.GetBuildModel(variantBuildModel);
      if (serviceVariantBuildModel is null ||
          serviceLifetimeManager is null ||
          !serviceVariantBuildModel.AutoStartService)
      {
        return;
      }

      serviceLifetimeManager.Start();
    }

    private ServiceVariantBuildModel GetBuildModel(VariantBuildModel variantBuildModel)
    {
      return variantBuildModel as ServiceVariantBuildModel;
    }


    #endregion
  }
}
