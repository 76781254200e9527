/*
 * AddVariants registers ServiceVariantsProxy as a singleton, and ConfigureVariants adds a
 * configurator that loads the variants section into that proxy using override semantics.
 */
using Ace.Core.ApplicationBuilding;
using Ace.Variants.Configuration.Application;
using Ace.Variants.Services;
using Microsoft.Extensions.DependencyInjection;
using Strings;

namespace Ace.Variants
{
	public static class VariantsApplicationBuilderExtensions
	{
		public static IServiceCollection AddVariants(
			this IServiceCollection services)
		{
			services.AddSingleton(
				typeof(ServiceVariantsProxy),
				typeof(ServiceVariantsProxy));

			return services;
		}

		public static IApplicationConfigurator ConfigureVariants(
			this IApplicationConfigurator applicationConfigurator)
		{
			applicationConfigurator
				.AddConfigurator(ctx =>
				{
					var config = ctx.Configuration;
					var services = ctx.Services;

					var variants = config
						.GetSection<VariantConfiguration[]>(StringTable.GetVariantsSectionName());

					// A missing or empty section returns before the proxy is resolved.
					if (ArrayUtils.IsNullOrEmpty(variants))
					{
						return;
					}

					var proxy = services
						.GetRequiredServiceAsT<ServiceVariantsProxy>();
					// Entries are applied in array order, so a later entry with the same type and
					// name overlays an earlier one's non-null fields.
					proxy.AddOrOverrideVariants(variants);
				});

			return applicationConfigurator;
		}
	}
}
