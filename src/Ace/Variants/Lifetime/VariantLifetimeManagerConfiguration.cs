/*
 * Plain holder for a lifetime manager's Type and Name strings; both start null and are set without
 * checks.
 */
using System;

namespace Ace.Variants.Lifetime
{
	public class VariantLifetimeManagerConfiguration
    {
		private string type;
		private string name;

		[ScriptName(PreserveCase = true)]
		public string Type
		{
			get => type;
			set => type = value;
		}

		[ScriptName(PreserveCase = true)]
		public string Name
		{
			get => name;
			set => name = value;
		}
    }
}
