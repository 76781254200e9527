/*
 * Builds a lifetime manager for a named variant. The variant's configuration is looked up through
 * the proxy a subclass assigns, and its package is loaded first if it is not yet available. The
 * factory configuration is then resolved from the service provider by alias and handed to a
 * subclass to produce the manager. Every path ends in NotifyBuildComplete with either the
 * registered manager or null, so callers learn the outcome through the build model's
 * OnBuildComplete callback. VariantsProxy must be set by a subclass before Build or BuildAsync
 * runs, because LoadConfiguration dereferences it without a check.
 */
namespace Ace.Variants.Builders
{
  using System;
  using Ace.Core.Lifetime;
  using Ace.Core.Lifetime.Builders;
  using Ace.Core.Services;
  using Ace.Container;
  using Ace.Core.Disposable;
  using Ace.Logging;
  using Ace.PackageLoading;
  using Ace.ResourceLoading;
  using Ace.Variants.Configuration.Application;
  using Ace.Variants.Lifetime;

  using Ace.Core.Configuration;
  using Bootstrap;
  using Strings;

  public abstract class AbstractVariantLifetimeManagerBuilder : AbstractLifetimeManagerBuilder, IVariantLifetimeManagerBuilder
  {
    #region Variables

    private readonly IServiceProvider serviceProvider;

    private readonly VariantWarningLogger loggingFacade;

    private readonly IResourceAvailabilityProvider resourceAvailabilityProvider;

    private readonly IPackageLoader packageLoader;

    /// <summary>
    /// Stays null until a derived constructor assigns it through the VariantsProxy property.
    /// </summary>
    private IAbstractVariantsProxy variantsProxy;

    protected IAbstractVariantsProxy VariantsProxy
    {
      get => this.variantsProxy;
      set => this.variantsProxy = value;
    }

    protected IServiceProvider ServiceProvider => this.serviceProvider;

    #endregion

    #region Constructors

    public AbstractVariantLifetimeManagerBuilder(IDisposableContainer disposableContainer)
                                      : base(disposableContainer)
    {
      // The logger, availability provider and package loader are resolved once here and kept for
      // the builder's whole life.
      this.serviceProvider = ReadonlyContainer.Instance;

      this.loggingFacade = new VariantWarningLogger(this.serviceProvider.GetRequiredServiceAsT<ILogger>());
      this.resourceAvailabilityProvider = this.serviceProvider.GetRequiredServiceAsT<IResourceAvailabilityProvider>();
      this.packageLoader = this.serviceProvider.GetRequiredServiceAsT<IPackageLoader>();
    }

    #endregion

    #region IVariantLifetimeManagerBuilder Implementation

    public void Build(VariantBuildModel variantBuildModel)
    {
      this.LoadConfiguration(variantBuildModel);
    }

    /// <summary>
    /// The caller's OnBuildComplete is moved onto the new manager as OnManagerAvailable, and the
    /// model's callback is replaced by the manager's internal delegate. The swap must happen before
    /// LoadConfiguration, because a variant whose package is already ready completes synchronously
    /// inside that call. The build model is left holding the internal delegate afterwards.
    /// </summary>
    public IAsyncVariantLifetimeManager BuildAsync(VariantBuildModel variantBuildModel)
    {
      AsyncVariantLifetimeManager lifetimeManager = new AsyncVariantLifetimeManager();

      lifetimeManager.OnManagerAvailable = variantBuildModel.OnBuildComplete;
      variantBuildModel.OnBuildComplete = lifetimeManager.InternalCompletionDelegate;

      this.LoadConfiguration(variantBuildModel);

      // The async wrapper is registered after the build has started. A synchronously built inner
      // manager has therefore already been registered on its own by LifetimeManagerAvailable.
      base.RegisterLifetimeManager(lifetimeManager);

      return lifetimeManager;
    }

    #endregion

    #region Members

    /// <summary>
    /// True only for a non-null model with non-empty VariantType and VariantName; for example, type
    /// "x" with an empty name gives false.
    /// </summary>
    protected virtual bool IsBuildModelValid(VariantBuildModel variantBuildModel)
    {
      return variantBuildModel != null &&
             !string.IsNullOrEmpty(variantBuildModel.VariantType) &&
             !string.IsNullOrEmpty(variantBuildModel.VariantName);
    }

    /// <summary>
    /// A missing configuration is logged and reported as a null manager, so the callback still
    /// fires once.
    /// </summary>
    protected virtual void LoadConfiguration(VariantBuildModel variantBuildModel)
    {
      var variantConfiguration = this.VariantsProxy.GetVariantConfiguration(variantBuildModel.VariantType, variantBuildModel.VariantName);
      if (variantConfiguration is null)
      {
        this.loggingFacade.WarnLocateConfiguration(variantBuildModel);

        this.NotifyBuildComplete(variantBuildModel, null);

        return;
      }

      this.LoadVariant(variantBuildModel, variantConfiguration);
    }

    /// <summary>
    /// A ready variant is built immediately; otherwise its package is loaded and the build
    /// continues from the loader's callback.
    /// </summary>
    protected virtual void LoadVariant(VariantBuildModel variantBuildModel, VariantConfiguration variantConfiguration)
    {
      if (this.IsReady(variantConfiguration))
      {
        this.BuildVariant(variantBuildModel, variantConfiguration);
      }
      else
      {
        this.LoadPackage(variantBuildModel, variantConfiguration);
      }
    }

    /// <summary>
    /// The same local handler is passed for both callback arguments, so whichever one the loader
    /// invokes leads into ConfigurationLoaded. An outcome that leaves the package unavailable
    /// surfaces there as the dependency warning.
    /// </summary>
    private void LoadPackage(VariantBuildModel variantBuildModel, VariantConfiguration variantConfiguration)
    {
      this.packageLoader.LoadPackage(variantConfiguration.Package,
                                     OnPackageLoaded,
                                     OnPackageLoaded);

      void OnPackageLoaded()
      {
        // The configuration is fetched again rather than reusing the captured one, so any change
        // made while the package loaded is picked up.
        variantConfiguration = this.VariantsProxy.GetVariantConfiguration(variantBuildModel.VariantType, variantBuildModel.VariantName);
        this.ConfigurationLoaded(variantBuildModel, variantConfiguration);
      }
    }

    /// <summary>
    /// If the configuration is null, or its package is still not available, this logs a warning and
    /// reports a null manager instead of building.
    /// </summary>
    private void ConfigurationLoaded(VariantBuildModel variantBuildModel, VariantConfiguration variantConfiguration)
    {
      if (!this.IsReady(variantConfiguration))
      {
        this.loggingFacade.WarnDependencies(variantBuildModel);
        this.LifetimeManagerAvailable(variantBuildModel);

        return;
      }


      this.BuildVariant(variantBuildModel, variantConfiguration);
    }

    /// <summary>
    /// A null configuration is never ready. An empty Package counts as ready without consulting the
    /// provider. Otherwise the availability provider is asked about the package under the
    /// StringTable key.
    /// </summary>
    private bool IsReady(VariantConfiguration variantConfiguration)
    {
      if (variantConfiguration == null)
      {
        return false;
      }

      if (string.IsNullOrEmpty(variantConfiguration.Package))
      {
        return true;
      }

      return this.resourceAvailabilityProvider.IsAvailable(StringTable.GetPackageAvailabilityKey(), variantConfiguration.Package);
    }


    /// <summary>
    /// The direct cast throws if the aliased service is not an IConfiguration. A null result
    /// reports a null manager without logging a warning.
    /// </summary>
    protected void BuildVariant(VariantBuildModel variantBuildModel, VariantConfiguration variantConfiguration)
    {
      var serviceConfiguration = (IConfiguration)this.serviceProvider.GetAliasedService(variantConfiguration.FactoryConfiguration);
      if (serviceConfiguration is null)
      {
        this.LifetimeManagerAvailable(variantBuildModel);

        return;
      }

      this.BuildLifetimeManager(variantBuildModel, variantConfiguration, serviceConfiguration);
    }

    /// <summary>
    /// Initialisation runs before the OnProcessConfiguration callback, so the caller sees an
    /// already initialised configuration before the manager is built from it.
    /// </summary>
    private void BuildLifetimeManager(VariantBuildModel variantBuildModel, VariantConfiguration variantConfiguration, IConfiguration serviceConfiguration)
    {
      this.InitialiseConfiguration(serviceConfiguration, variantBuildModel, variantConfiguration);
      this.PostProcessConfiguration(variantBuildModel, serviceConfiguration);

      var lifetimeManager = this.BuildLifetimeManager(variantBuildModel, serviceConfiguration);

      this.LifetimeManagerAvailable(variantBuildModel, lifetimeManager);
    }

    /// <summary>
    /// Returning null makes the base class log a warning and report a null manager.
    /// </summary>
    protected abstract ILifetimeManager BuildLifetimeManager(VariantBuildModel variantBuildModel, IConfiguration factoryConfiguration);

    protected virtual void InitialiseConfiguration(IConfiguration factoryConfiguration, VariantBuildModel variantBuildModel, VariantConfiguration variantConfiguration)
    {
    }

    /// <summary>
    /// OperationId is passed through so the caller can match this callback to its own request.
    /// </summary>
    protected virtual void PostProcessConfiguration(VariantBuildModel variantBuildModel, IConfiguration factoryConfiguration)
    {
      if (variantBuildModel.OnProcessConfiguration is null)
      {
        return;
      }

      variantBuildModel.OnProcessConfiguration.Invoke(variantBuildModel.OperationId, factoryConfiguration);
    }

    /// <summary>
    /// Only a non-null manager is registered, and registration happens before the caller is
    /// notified.
    /// </summary>
    private void LifetimeManagerAvailable(VariantBuildModel variantBuildModel, ILifetimeManager lifetimeManager)
    {
      if (lifetimeManager is null)
      {
        this.loggingFacade.WarnLifetimeManager(variantBuildModel);
        this.LifetimeManagerAvailable(variantBuildModel);

        return;
      }

      base.RegisterLifetimeManager(lifetimeManager);
      this.NotifyBuildComplete(variantBuildModel, lifetimeManager);
    }

    private void LifetimeManagerAvailable(VariantBuildModel variantBuildModel)
    {
      this.NotifyBuildComplete(variantBuildModel, null);
    }

    /// <summary>
    /// Without a callback the outcome is dropped silently; with one, OperationId is handed back
    /// together with the manager or null.
    /// </summary>
    private void NotifyBuildComplete(VariantBuildModel variantBuildModel, ILifetimeManager lifetimeManager)
    {
      if (variantBuildModel.OnBuildComplete is null)
      {
        return;
      }

      variantBuildModel.OnBuildComplete.Invoke(variantBuildModel.OperationId, lifetimeManager);
    }

    #endregion
  }
}
