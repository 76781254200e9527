/*
 * Contract for building a variant either with callback-only completion or with an asynchronously
 * completed manager.
 */
namespace Ace.Variants.Builders
{
  using Ace.Variants.Lifetime;
  
  public interface IVariantLifetimeManagerBuilder
  {
    void Build(VariantBuildModel variantBuildModel);

    IAsyncVariantLifetimeManager BuildAsync(VariantBuildModel variantBuildModel);
  }
}
