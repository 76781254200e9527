/*
 * Stores one type's variant configurations keyed by VariantName and decides which side wins when a
 * name is added twice. Merge copies the base variant and lets each non-null field of the overlay
 * replace the copied value. OverrideVariant makes the incoming variant the overlay, and
 * ExtendVariant makes the stored one the overlay.
 */
using System;
using System.Collections.Generic;
using Ace.Variants.Configuration.Application;
using Strings;

namespace Ace.Variants
{
	public class VariantTypeModel
	{
		private readonly string name;
		private readonly Dictionary<string, VariantConfiguration> variants;

		public VariantTypeModel(
			string name)
		{
			this.name = name;
			variants = new Dictionary<string, VariantConfiguration>();
		}

		public void OverrideVariant(VariantConfiguration variant)
		{
			if (HasVariant(variant.VariantName))
			{
				var oldVariant = GetVariant(variant.VariantName);
				// Example: a stored Package "a" and Skin "x" with an incoming Package "b" and a
				// null Skin give Package "b" and Skin "x".
				variant = Merge(
					oldVariant,
					variant);
			}

			variants[variant.VariantName] = variant;
		}

		public void ExtendVariant(VariantConfiguration variant)
		{
			if (HasVariant(variant.VariantName))
			{
				var oldVariant = GetVariant(variant.VariantName);
				// With the same inputs, extending gives Package "a" and Skin "x": the incoming
				// variant only supplies fields that the stored one leaves null.
				variant = Merge(
					variant,
					oldVariant);
			}

			variants[variant.VariantName] = variant;
		}

		public VariantConfiguration GetVariant(string variantName)
		{
			if (!HasVariant(variantName))
			{
				return null;
			}

			return variants[variantName];
		}

		public Dictionary<string, VariantConfiguration> GetAllVariants()
		{
			return DictionaryUtils.ShallowClone(variants);
		}

		public bool HasVariant(string variantName)
		{
			return variants.ContainsKey(variantName);
		}

		private VariantConfiguration Clone(VariantConfiguration configuration)
		{
			var clone = new VariantConfiguration();
			clone.Type = configuration.Type;
			clone.VariantName = configuration.VariantName;
			clone.FactoryConfiguration = configuration.FactoryConfiguration;
			clone.CustomisationModel = configuration
				.CustomisationModel;
			clone.Package = configuration.Package;
			clone.Skin = configuration.Skin;
			return clone;
		}

		private VariantConfiguration Merge(VariantConfiguration variant, VariantConfiguration overlay)
		{
			// A mismatched Type or VariantName throws; the callers above look up the stored
			// variant by the incoming name, so from them only a Type difference can trigger this.
			if (variant.Type != overlay.Type)
			{
				throw new Exception(StringTable.GetTypeMismatchMessage());
			}

			if (variant.VariantName != overlay.VariantName)
			{
				throw new Exception(StringTable.GetNameMismatchMessage());
			}

			VariantConfiguration cloneVariant = Clone(variant);

			if (overlay.FactoryConfiguration != null)
			{
				cloneVariant.FactoryConfiguration = overlay.FactoryConfiguration;
			}

			if (overlay.CustomisationModel != null)
			{
				cloneVariant.CustomisationModel = overlay.CustomisationModel;
			}

			if (overlay.Package != null)
			{
				cloneVariant.Package = overlay.Package;
			}

			if (overlay.Skin != null)
			{
				cloneVariant.Skin = overlay.Skin;
			}

			return cloneVariant;
		}
	}
}
