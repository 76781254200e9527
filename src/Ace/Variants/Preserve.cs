/*
 * Declares an empty public class with no members or behaviour.
 */
namespace Ace.Variants
{
	public class Preserve {}
}
