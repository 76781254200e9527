/*
 * Adds one flag, AutoStartService, to VariantBuildModel; it stays false until set.
 */
namespace Ace.Variants.Services
{
	public class ServiceVariantBuildModel : VariantBuildModel
	{
		private bool autoStartService;

        public bool AutoStartService
		{
			get => autoStartService;
			set => autoStartService = value;
		}
    }
}
