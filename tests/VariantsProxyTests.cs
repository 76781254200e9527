/*
 * Checks how ServiceVariantsProxy and VariantTypeModel merge variant configurations. Override
 * replaces stored values with incoming non-null ones. Extend only fills values that are still
 * missing. Null entries are skipped, lookups of an unknown type or name give null, and a type
 * model refuses variants of another type.
 */
using System;
using Ace.Variants.Configuration.Application;
using Ace.Variants.Services;
using Strings;
using Xunit;

namespace Ace.Variants.Tests
{
	public class VariantsProxyTests
	{
		private static VariantConfiguration Variant(string skin, string package)
		{
			return new VariantConfiguration { Type = "Service", VariantName = "A", Skin = skin, Package = package };
		}

		[Fact]
		public void OverrideLetsIncomingValuesWinAndSkipsNullEntries()
		{
			var proxy = new ServiceVariantsProxy();

			proxy.AddOrOverrideVariants(new[] { Variant("a", "p"), null, Variant("b", null) });

			var merged = proxy.GetVariantConfiguration("Service", "A");
			// Trace: ("a","p") is stored first. ("b",null) then overrides it, so the skin becomes
			// "b" while the null package leaves "p".
			Assert.Equal(("b", "p"), (merged.Skin, merged.Package));
		}

		[Fact]
		public void ExtendKeepsStoredValuesAndFillsMissingOnes()
		{
			var proxy = new ServiceVariantsProxy();

			proxy.AddOrExtendVariants(new[] { Variant("a", null), null, Variant("b", "p") });

			var merged = proxy.GetVariantConfiguration("Service", "A");
			// Trace: ("a",null) is stored first. ("b","p") then extends it, so the stored skin "a"
			// stays and the missing package becomes "p".
			Assert.Equal(("a", "p"), (merged.Skin, merged.Package));
		}

		[Fact]
		public void UnknownTypeOrNameGivesNull()
		{
			var proxy = new ServiceVariantsProxy();
			proxy.AddOrOverrideVariant(Variant("a", null));

			Assert.Null(proxy.GetVariantConfiguration("Other", "A"));
			Assert.Null(proxy.GetVariantConfiguration("Service", "B"));
		}

		[Fact]
		public void TypeModelRefusesAVariantOfAnotherType()
		{
			var model = new VariantTypeModel("Service");
			model.OverrideVariant(Variant("a", null));

			// A type mismatch throws a plain Exception carrying the StringTable message.
			var error = Assert.Throws<Exception>(() => model.ExtendVariant(new VariantConfiguration { Type = "Other", VariantName = "A" }));

			Assert.Equal(StringTable.GetTypeMismatchMessage(), error.Message);
		}

		[Fact]
		public void AllVariantsIsACopy()
		{
			var model = new VariantTypeModel("Service");
			model.OverrideVariant(Variant("a", null));

			// Removing from the returned dictionary leaves the model's own variants unchanged.
			model.GetAllVariants().Remove("A");

			Assert.True(model.HasVariant("A"));
		}
	}
}
