/*
 * Declares the variant configuration store that builders query, and the two callback signatures a
 * build model carries.
 */
namespace Ace.Variants
{
  using System.Collections.Generic;

  using Ace.Core.Configuration;
  using Ace.Core.Lifetime;
  using Ace.Variants.Configuration;
  using Ace.Variants.Configuration.Application;

  /// <summary>
  /// Called with the build's operation id and the factory configuration after initialisation and
  /// before the manager is built.
  /// </summary>
  public delegate void ConfigurationProcessingDelegate(object operationId, IConfiguration configuration);

  public interface IAbstractVariantsProxy
  {
    void AddOrOverrideVariant(VariantConfiguration variant);

    void AddOrExtendVariant(VariantConfiguration variant);

    void AddOrOverrideVariants(IEnumerable<VariantConfiguration> variants);

    void AddOrExtendVariants(IEnumerable<VariantConfiguration> variants);

    VariantConfiguration GetVariantConfiguration(string type, string variantName);
  }

  /// <summary>
  /// lifetimeManager is null whenever the build could not produce a manager.
  /// </summary>
  public delegate void VariantBuildCompleteDelegate(object operationId, ILifetimeManager lifetimeManager);
}
