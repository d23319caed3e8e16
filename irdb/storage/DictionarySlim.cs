using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace irdb.DictionarySlim
{
	// Dictionary that hands out a reference to the value of a key (GetOrAddValueRef), so a new key's value
	// is set in place without a second lookup.
	// (InMemoryColumn<T> uses it as DictionarySlim<int,int> to renumber the values of a column part.)
	public class DictionarySlim<TKey, TValue> : Dictionary<TKey, TValue> where TKey : IEquatable<TKey>
	{
		// reference to the value of key; a new key is added with default(TValue) and addedKey set
		public ref TValue GetOrAddValueRef(TKey key, out bool addedKey)
		{
			bool exists;
			// The reference is valid only until the dictionary next changes. Adding another key
			// can move the stored values.
			ref TValue value = ref CollectionsMarshal.GetValueRefOrAddDefault(this, key, out exists);
			addedKey = !exists;
			return ref value;
		}
	}
}
