using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using BelraRia.EDiscovery.Common.Tools.Extensions;
using Xunit;

namespace BelraRia.Tests.ToolsExtensions
{
	public class ToolsExtensionsTests
	{
		private static void AssertSmartEqual(object a, object b)
		{
			Assert.True(ObjectExtensions.SmartEquals(a, b));
			Assert.True(ObjectExtensions.SmartEquals(b, a));
			Assert.Equal(ObjectExtensions.SmartGetHashCode(a), ObjectExtensions.SmartGetHashCode(b));
		}

		[Fact]
		public void SmartEqualsIsLooseAndHashesAlike()
		{
			AssertSmartEqual("Abc", "aBC");
			AssertSmartEqual(5, 5L);
			AssertSmartEqual(new List<object> { 1, "x" }, new object[] { 1L, "X" });
			Assert.True(ObjectExtensions.SmartEquals(new[] { "A", "b" }, "a"));
			Assert.False(ObjectExtensions.SmartEquals(new[] { 1, 2 }, new[] { 2, 1 }));
			Assert.False(ObjectExtensions.SmartEquals("a", "b"));
			AssertSmartEqual(new DateTime(2020, 1, 1, 10, 0, 50), new DateTime(2020, 1, 1, 10, 1, 10));
			AssertSmartEqual(" ", null);
			Assert.False(ObjectExtensions.SmartEquals(6L, 5.5));
			Assert.False(ObjectExtensions.SmartEquals(5.5, 6L));
			Assert.False(ObjectExtensions.SmartEquals(5, new DateTime(2020, 1, 1)));
			Assert.False(ObjectExtensions.SmartEquals(1, long.MaxValue));
			// Numbers of different types that are equal hash alike.
			var smart = new LambdaComparer(ObjectExtensions.SmartEquals, ObjectExtensions.SmartGetHashCode);
			Assert.Equal(2, new object[] { 5, (short)5, 5.0, "A", "a" }.Distinct(smart).Count());
		}

		private class Base { public string Name { get; set; } }
		private class Derived : Base { public int Extra { get; set; } = 7; }

		[Fact]
		public void NullSafeAndWrappers()
		{
			Assert.Empty(((int[])null).NullSafe());
			Assert.Empty(((IEnumerable<int>)null).NullSafe());
			Assert.Equal("d", ((string)null).NullSafe("d"));
			Assert.NotNull(((List<int>)null).NullSafe());
			Assert.Empty(((string)null).Yield());
			Assert.Empty(((string)null).SingleAsEnumerable());
			Assert.Equal(new string[] { null }, ((string)null).AsArray());
			Assert.Equal(new[] { "a" }, "a".AsList());
			Assert.Equal(3, "abc".Convert(s => s.Length));
			var derived = new Base { Name = "n" }.MapToDerived<Derived, Base>();
			Assert.Equal("n", derived.Name);
			Assert.Equal(7, derived.Extra);
		}

		private class Holder
		{
			private readonly int secret = 42;
			public int Secret => secret;
		}

		private class SubHolder : Holder
		{
			[Description("d")]
			public string Label { get; set; } = "L";
			public Derived Child { get; set; } = new Derived { Name = "c" };
			public object Other { get; set; } = "not a Base";
		}

		[Fact]
		public void ReflectionHelpers()
		{
			var o = new SubHolder();
			Assert.Equal(42, o.GetFieldValue<int>("secret"));
			Assert.Equal("L", o.GetPropertyValue<string>("Label"));
			Assert.Equal("d", typeof(SubHolder).GetProperty("Label").GetAttribute<DescriptionAttribute>().Description);
			Assert.Throws<Exception>(() => o.GetFieldValue<int>("missing"));
		}

		[Fact]
		public void StringHelpers()
		{
			Assert.Equal("thisisastring", "This is a String".ToIdentifier());
			Assert.Equal("This_is_a_String", "This is a String".ToIdentifierEx());
			Assert.Equal("a b", StringExtensions.MakeSingleLine("a \r\n\n b\n"));
			Assert.Equal("abcdefg...", StringExtensions.ReduceWithElipsis("abcdefghijkl", 10, false));
			Assert.Equal("abc...jkl", StringExtensions.ReduceWithElipsis("abcdefghijkl", 9, true));
			Assert.Equal("a-ud800b", "a\ud800b".EscapeUnpairedSurrogates());
			Assert.Equal(new[] { "a", "b" }, " a ;; b ".SplitRemoveEmptyAndTrim(";"));
			Assert.Equal("Abc", "abc".Capitalize());
			Assert.Equal(new byte[] { 0x0A, 0x1B }, "0x0A1B".FromHexToByteArray());
			Assert.Equal(new byte[] { 0x0A, 0x1B }, " 0A1B ".ParseUIString());
		}

		[Fact]
		public async Task TaskHelpers()
		{
			Assert.True(BelraRia.EDiscovery.Common.Tools.Extensions.TaskExtensions.SuccessTask.IsCompleted);
			var log = new List<string>();
			await 20.ToCompletedTask()
				.ContinueWithSync(x => x + 1)
				.ContinueWithSync(x => log.Add("got " + x))
				.ContinueWithSync(() => log.Add("done"));
			Assert.Equal(new[] { "got 21", "done" }, log);

			var failed = Task.Run(() => { throw new InvalidOperationException(); });
			var skipped = failed.ContinueWithSync(() => log.Add("never"));
			await failed.DummyContinueWith();
			await Assert.ThrowsAsync<TaskCanceledException>(() => skipped);
			Assert.Equal(2, log.Count);
		}

		[Fact]
		public void TypeHelpers()
		{
			Assert.Equal(typeof(long), TypeCode.Int64.CreateTypeInstance());
			Assert.Null(TypeCode.Empty.CreateTypeInstance());
			Assert.Equal(0, typeof(int).GetDefaultValue());
			Assert.Null(typeof(string).GetDefaultValue());
		}

		[Fact]
		public void AddSpacesCamelHumpsKeepsLeadingWord()
		{
			Assert.Equal("camel Case", "camelCase".AddSpacesCamelHumps());
			Assert.Equal("My H T T P Value", "MyHTTPValue".AddSpacesCamelHumps());
		}

		[Fact]
		public void ToIdentifierExKeepsAccentsAndPunctuation()
		{
			Assert.Equal("résumé", "résumé".ToIdentifierEx());
			Assert.Equal("l'été,_déjà", " l'été, déjà ".ToIdentifierEx());
		}

		[Fact]
		public void HexParsing()
		{
			Assert.Equal(new byte[] { 0x0A }, "0A1".FromHexToByteArray());
			Assert.Equal(new byte[] { 0x0A, 0xBF }, "0abF".ParseUIString());
		}

		[Fact]
		public void PropertiesOfTypeTakesSubtypes()
		{
			var o = new SubHolder();
			Assert.Equal(new[] { "Child" }, o.GetPropertiesOfType<Base>().Select(p => p.Name));
			Assert.Equal("c", o.GetPropertiesValueOfType<Base>().Single().Name);
		}
	}
}
