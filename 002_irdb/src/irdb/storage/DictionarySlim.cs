using System;
using System.Collections;
using System.Collections.Generic;

namespace irdb.DictionarySlim
{
	// Small dictionary that hands out a reference to the value of a key (GetOrAddValueRef), so a new key's value
	// is set in place without a second lookup. Enumerates its keys and pairs in the order the keys were added.
	// (InMemoryColumn<T> uses it as DictionarySlim<int,int> to renumber the values of a column part.)
	public class DictionarySlim<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>> where TKey : IEquatable<TKey>
	{
		private struct Entry
		{
			public TKey key;
			public TValue value;
			public int next; // position of the next entry of the same bucket, -1 ends the chain
		}

		private Entry[] entries;
		private int[] buckets; // 1 + position of the first entry of each bucket, 0 for an empty bucket
		private int count;

		public DictionarySlim()
		{
			entries = new Entry[4];
			buckets = new int[4];
		}

		public int Count
		{
			get { return count; }
		}

		public IEnumerable<TKey> Keys
		{
			get
			{
				for (int i = 0; i < count; i++)
				{
					yield return entries[i].key;
				}
			}
		}

		public TValue this[TKey key]
		{
			set
			{
				bool addedKey;
				GetOrAddValueRef(key, out addedKey) = value;
			}
		}

		public bool ContainsKey(TKey key)
		{
			return find(key) >= 0;
		}

		public bool TryGetValue(TKey key, out TValue value)
		{
			int pos = find(key);
			if (pos < 0)
			{
				value = default(TValue);
				return false;
			}
			value = entries[pos].value;
			return true;
		}

		// reference to the value of key; a new key is added with default(TValue) and addedKey set
		public ref TValue GetOrAddValueRef(TKey key, out bool addedKey)
		{
			int bucket = bucketOf(key, buckets.Length);
			for (int i = buckets[bucket] - 1; i >= 0; i = entries[i].next)
			{
				if (EqualityComparer<TKey>.Default.Equals(entries[i].key, key))
				{
					addedKey = false;
					return ref entries[i].value;
				}
			}
			if (count == entries.Length)
			{
				grow();
				bucket = bucketOf(key, buckets.Length);
			}
			int pos = count;
			entries[pos].key = key;
			entries[pos].value = default(TValue);
			entries[pos].next = buckets[bucket] - 1;
			buckets[bucket] = pos + 1;
			count++;
			addedKey = true;
			return ref entries[pos].value;
		}

		public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
		{
			for (int i = 0; i < count; i++)
			{
				yield return new KeyValuePair<TKey, TValue>(entries[i].key, entries[i].value);
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		private static int bucketOf(TKey key, int bucketCount)
		{
			return (int)(((uint)EqualityComparer<TKey>.Default.GetHashCode(key) * 2654435769u) >> (32 - System.Numerics.BitOperations.Log2((uint)bucketCount)));
		}

		private int find(TKey key)
		{
			for (int i = buckets[bucketOf(key, buckets.Length)] - 1; i >= 0; i = entries[i].next)
			{
				if (EqualityComparer<TKey>.Default.Equals(entries[i].key, key))
				{
					return i;
				}
			}
			return -1;
		}

		private void grow()
		{
			int newSize = (int)Math.Min(entries.Length * 2L, Array.MaxLength);
			if (newSize <= count)
			{
				throw new InvalidOperationException("DictionarySlim cannot hold more than " + count + " keys.");
			}
			Entry[] newEntries = new Entry[newSize];
			Array.Copy(entries, newEntries, count);
			entries = newEntries;
			if (newSize <= (1 << 30))
			{
				buckets = new int[System.Numerics.BitOperations.RoundUpToPowerOf2((uint)newSize)];
				for (int i = 0; i < count; i++)
				{
					int bucket = bucketOf(entries[i].key, buckets.Length);
					entries[i].next = buckets[bucket] - 1;
					buckets[bucket] = i + 1;
				}
			}
		}
	}
}
