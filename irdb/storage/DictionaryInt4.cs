using System;
using System.Collections.Generic;

namespace irdb.DictionarySlim
{
	// The xref dictionary of an InMemoryColumn<T> (xrefDict): a DictionaryInt whose keys may be compared with
	// a given comparer (string columns use the collation of the database, InMemoryDatabase.sComparer).
	public class DictionaryInt4<TKey> : DictionaryInt<TKey> where TKey : IEquatable<TKey>
	{
		public DictionaryInt4(int capacity) : base(capacity)
		{
		}

		/// <summary>
		/// A null comparer means the default equality of TKey.
		/// </summary>
		public DictionaryInt4(int capacity, IEqualityComparer<TKey> comparer) : base(capacity, comparer)
		{
		}
	}
}
