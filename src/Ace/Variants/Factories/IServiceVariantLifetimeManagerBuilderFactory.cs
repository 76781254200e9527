namespace Ace.Variants.Factories
{
  /// <summary>
  /// The builder factory for service variants, as the library initialiser registers it.
  /// </summary>
  public interface IServiceVariantLifetimeManagerBuilderFactory : IVariantLifetimeManagerBuilderFactory
  {
  }
}
