/*
 * Lifetime manager returned by BuildAsync that becomes available once the variant build completes.
 */
namespace Ace.Variants.Lifetime
{
  using Ace.Core.Lifetime;

  public interface IAsyncVariantLifetimeManager : ILifetimeManager
  {
    bool IsAvailable { get; }

    VariantBuildCompleteDelegate OnManagerAvailable { get; set; }
  }
}
