/*
 * Creates a variant lifetime manager builder bound to the given disposable container.
 */
namespace Ace.Variants.Factories
{
  using Ace.Variants.Builders;
  using Ace.Core.Disposable;
  
  public interface IVariantLifetimeManagerBuilderFactory
  {
    IVariantLifetimeManagerBuilder CreateBuilder(IDisposableContainer disposableContainer);
  }
}
