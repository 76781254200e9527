using System.Runtime.CompilerServices;

namespace Ace.Variants.Ace.Variants
{
	/// <summary>
	/// Empty type marked ScriptImport; holds no members.
	/// </summary>
	[ScriptImport]
	public class Preserve {}
}
