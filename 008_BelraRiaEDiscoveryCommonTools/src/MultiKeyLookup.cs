/*
 * Two-level lookup: the first key selects a MutableLookup created on demand, and the second key
 * selects that lookup's values.
 */
using System;
using System.Collections.Generic;

namespace BelraRia.EDiscovery.Common.Tools
{
	public class MultiKeyLookup<TK1, TK2, V> : Dictionary<TK1, ILookupEx<TK2, V>>
	{
		/// <summary>
		/// Throws ArgumentOutOfRangeException when either key is absent, unlike the inner lookup's
		/// indexer, which returns an empty sequence.
		/// </summary>
		public IEnumerable<V> this[TK1 key1, TK2 key2] => ContainsKey(key1) && this[key1].Contains(key2) ? this[key1][key2] : throw new ArgumentOutOfRangeException();

		public void Add(TK1 key1, TK2 key2, V value)
		{
			if (!ContainsKey(key1))
			{
				this[key1] = new MutableLookup<TK2, V>();
			}

			((MutableLookup<TK2, V>)this[key1]).Add(key2, value);
		}

		public bool ContainsKey(TK1 key1, TK2 key2) => ContainsKey(key1) && this[key1].Contains(key2);
	}
}
