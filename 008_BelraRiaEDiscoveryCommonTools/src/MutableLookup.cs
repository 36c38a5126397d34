/*
 * Maps each key to a list of values in insertion order, filled by Add and AddRange and enumerable
 * as ILookup groupings.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BelraRia.EDiscovery.Common.Tools
{
	public sealed class MutableLookup<TKey, TValue> : ILookupEx<TKey, TValue>
	{
		/// <summary>
		/// True even for a key whose list is empty, as after AddRange with an empty sequence.
		/// </summary>
		public bool Contains(TKey key) => dictionary.ContainsKey(key);

		public void Add(TKey key, TValue value)
		{
			if (!dictionary.TryGetValue(key, out var list))
			{
				dictionary[key] = list = new List<TValue>();
			}

			list.Add(value);
		}

		public void AddRange(TKey key, IEnumerable<TValue> value)
		{
			if (!dictionary.TryGetValue(key, out var list))
			{
				dictionary[key] = list = new List<TValue>();
			}

			list.AddRange(value);
		}

		public int Count => dictionary.Count;

		public int ValueCount => dictionary.Values.Sum(v => v.Count);

		public ICollection<TKey> Keys => dictionary.Keys;

		public ILookup<TKey, TNewValue> Transform<TNewValue>(Func<TValue, TNewValue> converter)
		{
			var transformation = new MutableLookup<TKey, TNewValue>();
			foreach (var k in dictionary)
			{
				// List.AddRange enumerates the Select at once, so converter runs on every value
				// here rather than lazily later.
				transformation.AddRange(k.Key, k.Value.Select(converter));
			}
			return transformation;
		}

		public IEnumerable<TValue> this[TKey key] => dictionary.TryGetValue(key, out var list) ? list : Array.Empty<TValue>();

		public IReadOnlyDictionary<TKey, List<TValue>> Dictionary => dictionary;

		/// <summary>
		/// Each non-empty list becomes one grouping under its key, and a key with an empty list
		/// yields none; for example, {a: [1, 2], b: []} enumerates only a → {1, 2}.
		/// </summary>
		public IEnumerator<IGrouping<TKey, TValue>> GetEnumerator() => dictionary.SelectMany(kvp => kvp.Value.GroupBy(_ => kvp.Key)).GetEnumerator();

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
		
		private readonly Dictionary<TKey, List<TValue>> dictionary = new Dictionary<TKey, List<TValue>>();
	}
}
