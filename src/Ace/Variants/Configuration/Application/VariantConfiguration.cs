/*
 * Holds one variant's settings as plain read-write properties with no validation; Type and
 * VariantName identify it, and the other values are what a merge can replace.
 */
using System;

namespace Ace.Variants.Configuration.Application
{
	public class VariantConfiguration
    {
		private string type;
		private string variantName;
		private string factoryConfiguration;
		private object customisationModel;
		private string package;
		private string skin;
		private string variantId;

		[ScriptName(PreserveCase = true)]
		public string Type
		{
			get => type;
			set => type = value;
		}

		[ScriptName(PreserveCase = true)]
		public string VariantName
		{
			get => variantName;
			set => variantName = value;
		}

		[ScriptName(PreserveCase = true)]
		public string FactoryConfiguration
		{
			get => factoryConfiguration;
			set => factoryConfiguration = value;
		}

		[ScriptName(PreserveCase = true)]
		public object CustomisationModel
		{
			get => customisationModel;
			set => customisationModel = value;
		}

		[ScriptName(PreserveCase = true)]
		public string Package
		{
			get => package;
			set => package = value;
		}

		[ScriptName(PreserveCase = true)]
		public string Skin
		{
			get => skin;
			set => skin = value;
		}

		[ScriptName(PreserveCase = true)]
        public string VariantId
        {
            // Falls back to VariantName while no id is set, so VariantName "blue" with no
            // VariantId reads as "blue"; setting VariantId back to null restores that fallback.
            get => variantId ?? variantName;
            set => variantId = value;
        }
    }
}
