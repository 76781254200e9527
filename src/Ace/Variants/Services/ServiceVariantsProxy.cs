/*
 * Names the base proxy with the StringTable value, not with the NAME constant.
 */
using Strings;

namespace Ace.Variants.Services
{
	public class ServiceVariantsProxy 
		: AbstractVariantsProxy
	{
		public const string NAME = "ServiceVariantsProxy";

		public ServiceVariantsProxy() : base(StringTable.GetServiceVariantsProxyName())
		{
		}
	}
}
