/*
 * Carries the inputs for building one variant plus two callbacks, one for configuration processing
 * and one for completion; every property only reads or writes its field.
 */
using Ace.Core.ApplicationBuilding;
using Ace.Variants.Services;

namespace Ace.Variants
{
	public class VariantBuildModel
	{
		private object operationId;
		private string variantType;
		private string variantName;
		private string parentName;
		private ConfigurationProcessingDelegate onProcessConfiguration;
		private VariantBuildCompleteDelegate onBuildComplete;

        public object OperationId
        {
            get => operationId;
            set => operationId = value;
        }

		public string VariantType
		{
			get => variantType;
			set => variantType = value;
		}

		public string VariantName
		{
			get => variantName;
			set => variantName = value;
		}

		public string ParentName
		{
			get => parentName;
			set => parentName = value;
		}

		public ConfigurationProcessingDelegate OnProcessConfiguration
		{
			get => onProcessConfiguration;
			set => onProcessConfiguration = value;
		}

		/// <summary>
		/// Same delegate type as AsyncVariantLifetimeManager.InternalCompletionDelegate, which
		/// takes an operation id and the built ILifetimeManager.
		/// </summary>
		public VariantBuildCompleteDelegate OnBuildComplete
		{
			get => onBuildComplete;
			set => onBuildComplete = value;
		}
    }
}
