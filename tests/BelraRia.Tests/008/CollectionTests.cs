using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using BelraRia.EDiscovery.Common.Tools;
using BelraRia.EDiscovery.Common.Tools.Hierarchy;
using Xunit;

namespace BelraRia.Tests.Tools
{
	public class CollectionTests
	{
		[Fact]
		public void LookupsGrowAndAnswer()
		{
			var lookup = new MultiKeyLookup<string, int, string>();
			lookup.Add("a", 1, "x");
			lookup.Add("a", 1, "y");
			lookup.Add("a", 2, "z");
			Assert.Equal(new[] { "x", "y" }, lookup["a", 1]);
			Assert.True(lookup.ContainsKey("a", 2) && !lookup.ContainsKey("b", 1));
			Assert.Throws<ArgumentOutOfRangeException>(() => lookup["a", 3]);
			var inner = (MutableLookup<int, string>)lookup["a"];
			Assert.Equal((2, 3), (inner.Count, inner.ValueCount));
			Assert.Equal(new[] { 1, 1 }, inner.Transform(v => v.Length)[1]);
			Assert.Empty(inner[9]);
		}

		[Fact]
		public void GeneratorsEnumerateEveryCase()
		{
			var permutations = new List<string>();
			new[] { 'a', 'b', 'c' }.ForAllPermutations(p => permutations.Add(new string(p.ToArray())));
			Assert.Equal(new[] { "abc", "acb", "bac", "bca", "cab", "cba" }, permutations);
			Assert.Equal(new[] { "", "b", "a", "ab" }, SubSetGenerator.GetSubsets(new[] { 'a', 'b' }).Select(s => new string(s.ToArray())));
			var sorted = new[] { new byte[] { 2 }, null, new byte[] { 1, 255 }, new byte[] { 1 } }.OrderBy(b => b, NaturalOrderByteArrayComparer.Instance);
			Assert.Equal(new[] { null, "01", "01FF", "02" }, sorted.Select(b => b == null ? null : BitConverter.ToString(b).Replace("-", "")));
		}

		[Fact]
		public void ByteBlockStreamPrefixesLengthsAndCancelsOnClose()
		{
			var source = new CancellationTokenSource();
			var stream = new EnumerableByteArrayStream(new[] { new byte[] { 7, 8 }, null, new byte[0] }, source);
			var read = new MemoryStream();
			stream.CopyTo(read);
			Assert.Equal(BitConverter.GetBytes(2).Concat(new byte[] { 7, 8 }).Concat(BitConverter.GetBytes(0)), read.ToArray());
			stream.Close();
			Assert.True(source.IsCancellationRequested);

			var released = false;
			IEnumerable<byte[]> Blocks()
			{
				try { yield return new byte[] { 1 }; yield return new byte[] { 2 }; }
				finally { released = true; }
			}
			var partlyRead = new EnumerableByteArrayStream(Blocks(), new CancellationTokenSource());
			partlyRead.ReadByte();
			partlyRead.Close();
			Assert.True(released);
		}

		[Fact]
		public void HierarchyIsBuiltAndFiltered()
		{
			var records = new[] { (Id: 1, Parent: 1), (Id: 2, Parent: 1), (Id: 3, Parent: 2), (Id: 4, Parent: 1) };
			var root = HierarchyNode<(int Id, int Parent)>.BuildHierarchy(records, r => r.Id, r => r.Parent);
			Assert.Equal(new[] { 2, 4 }, root.Children.Select(c => c.Value.Id));
			Assert.Equal(2, root.Children[0].Children.Single().Parent.Value.Id);
			var filtered = HierarchyNode<(int Id, int Parent)>.Filter(new List<HierarchyNode<(int, int)>> { root }, r => r.Id != 1 && r.Id != 2);
			Assert.Equal(new[] { 3, 4 }, filtered.Select(n => n.Value.Id));
		}

		[Fact]
		public void HierarchyUsesTheGivenIdComparer()
		{
			var records = new[] { ("Root", "root"), ("child", "ROOT") };
			var root = HierarchyNode<(string, string)>.BuildHierarchy(records, r => r.Item1, r => r.Item2, true, StringComparer.OrdinalIgnoreCase);
			Assert.Equal("child", root.Children.Single().Value.Item1);
		}
	}
}
