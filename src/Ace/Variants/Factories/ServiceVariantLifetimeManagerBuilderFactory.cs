/*
 * Hands out a new ServiceVariantLifetimeManagerBuilder on each CreateBuilder call, passing the
 * given disposable container straight through.
 */
using Ace.Core.Disposable;
using Ace.Variants.Builders;
using Ace.Variants.Lifetime;

namespace Ace.Variants.Factories
{
	public class ServiceVariantLifetimeManagerBuilderFactory
		: IServiceVariantLifetimeManagerBuilderFactory
	{
		public IVariantLifetimeManagerBuilder CreateBuilder(
			IDisposableContainer disposableContainer)
		{
			return new ServiceVariantLifetimeManagerBuilder(disposableContainer);
		}
    }
}
