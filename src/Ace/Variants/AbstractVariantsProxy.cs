/*
 * Keeps variant configurations grouped by their Type string, with one VariantTypeModel per type
 * created on first use. In the override paths an incoming variant's non-null fields replace the
 * stored ones, while the extend paths keep stored values and only fill gaps; the per-type model
 * does the merging. Null variants are skipped silently.
 */
using System;
using System.Collections.Generic;
using Ace.Core.ApplicationBuilding;
using Ace.Core.Notifications;
using Ace.Core.Proxies;
using Ace.Variants.Configuration.Application;
using Ace.Variants.Services;

namespace Ace.Variants
{
	public class AbstractVariantsProxy
		: Proxy, 
		  IAbstractVariantsProxy
	{
		/// <summary>
		/// Keyed by the variant Type string; entries are only ever added here, never removed.
		/// </summary>
		private Dictionary<string, VariantTypeModel> variantTypes;

		public AbstractVariantsProxy(string proxyName)
			: base(proxyName, null)
		{
			variantTypes = new Dictionary<string, VariantTypeModel>();
		}

		public void AddOrOverrideVariants(IEnumerable<VariantConfiguration> variants) 
        {
			foreach (var variant in variants)
			{
				AddOrOverrideVariant(variant);
			}
        }

		public void AddOrExtendVariants(IEnumerable<VariantConfiguration> variants) 
        {
			foreach (var variant in variants)
			{
				AddOrExtendVariant(variant);
			}
        }
		
		public void AddOrOverrideVariant(VariantConfiguration variant)
		{
			if (variant == null)
			{
				return;
			}

			var variantTypeModel = GetOrCreateTypeModel(variant.Type);
			variantTypeModel.OverrideVariant(variant);
		}

		public void AddOrExtendVariant(VariantConfiguration variant)
		{
			if (variant == null)
			{
				return;
			}

			var variantTypeModel = GetOrCreateTypeModel(variant.Type);
			variantTypeModel.ExtendVariant(variant);
		}

		private VariantTypeModel GetOrCreateTypeModel(string type)
		{
			if (!HasType(type))
			{
				variantTypes[type] = new VariantTypeModel(type);
			}

			return variantTypes[type];
		}

		private bool HasType(string type)
		{
			return variantTypes.ContainsKey(type);
		}

		/// <summary>
		/// Returns null for an unknown type without creating an empty model for it; otherwise the
		/// type model answers, also with null for an unknown name.
		/// </summary>
		public VariantConfiguration GetVariantConfiguration(string type, string variantName)
		{
			if (!HasType(type))
			{
				return null;
			}

			var variantTypeModel = GetOrCreateTypeModel(type);
			return variantTypeModel.GetVariant(variantName);
		}
    }
}
