using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace irdb.DictionarySlim
{
	// Dictionary from a key to a dense int: the n-th key added gets the value n + Delta and keeps it.
	// The keys sit in _entries in the order they were added, so the position of a key in _entries is its value
	// less Delta. Generated group-by code walks _entries directly (entry.key, entry.next > -2 for a used entry),
	// the combined-column constructors use it to number unique values, InMemoryColumn<T> (as DictionaryInt4,
	// Delta = 1 so 0 stays free for null) to build the xref of a column.
	public class DictionaryInt<TKey> : IDictionaryInt<TKey> where TKey : IEquatable<TKey>
	{
		/// <summary>
		/// Entries sit in _entries in insertion order. An entry's index there is its value minus
		/// Delta.
		/// </summary>
		public struct Entry
		{
			public TKey key;
			public int next; // position of the next entry of the same bucket, -1 ends the chain
		}

		public Entry[] _entries;
		private int[] buckets; // 1 + position of the first entry of each bucket, 0 for an empty bucket
		/// <summary>
		/// This is 32 minus the number of bucket bits. bucketOf keeps only the top bits of the hash
		/// product.
		/// </summary>
		private int bucketShift;
		private int count;
		/// <summary>
		/// Added to every position. With Delta 1 the first key gets the value 1.
		/// </summary>
		private int delta;
		/// <summary>
		/// When null, the default equality of TKey is used.
		/// </summary>
		private readonly IEqualityComparer<TKey> comparer;

		public DictionaryInt() : this(0)
		{
		}

		public DictionaryInt(int capacity) : this(capacity, null)
		{
		}

		protected DictionaryInt(int capacity, IEqualityComparer<TKey> comparer)
		{
			if (capacity < 0)
			{
				throw new ArgumentOutOfRangeException("capacity");
			}
			this.comparer = comparer;
			_entries = new Entry[capacity];
			setupBuckets(capacity);
		}

		public int Count
		{
			get { return count; }
		}

		public int Delta
		{
			get { return delta; }
			set { delta = value; }
		}

		public IEnumerable<TKey> Keys
		{
			get
			{
				for (int i = 0; i < count; i++)
				{
					yield return _entries[i].key;
				}
			}
		}

		public int this[TKey key]
		{
			get
			{
				// Throws for a missing key, whereas TryGetValue returns false and 0.
				int pos = find(key);
				if (pos < 0)
				{
					throw new KeyNotFoundException("Key " + key + " not found.");
				}
				return pos + delta;
			}
		}

		public bool ContainsKey(TKey key)
		{
			return find(key) >= 0;
		}

		public bool TryGetValue(TKey key, out int value)
		{
			int pos = find(key);
			if (pos < 0)
			{
				value = 0;
				return false;
			}
			value = pos + delta;
			return true;
		}

		// returns the value of key, adding key with the next free value if it is new
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public int GetOrAddValueRef(TKey key, out bool addedKey)
		{
			int bucket = bucketOf(hashOf(key));
			Entry[] entries = _entries;
			// An empty bucket reads 0, so the walk starts at -1 and ends at once.
			for (int i = buckets[bucket] - 1; i >= 0; i = entries[i].next)
			{
				if (equal(entries[i].key, key))
				{
					addedKey = false;
					return i + delta;
				}
			}

			// The entries are full. Grow first, then recompute the bucket, because grow may
			// rebuild the buckets with a new shift.
			if (count == entries.Length)
			{
				grow();
				entries = _entries;
				bucket = bucketOf(hashOf(key));
			}
			int pos = count;
			entries[pos].key = key;
			// The new entry goes to the front of its bucket's chain.
			entries[pos].next = buckets[bucket] - 1;
			buckets[bucket] = pos + 1;
			count++;
			addedKey = true;
			return pos + delta;
		}

		public void Clear()
		{
			// Only the used entries are cleared. The capacity is kept.
			Array.Clear(_entries, 0, count);
			Array.Clear(buckets, 0, buckets.Length);
			count = 0;
		}

		// copies every key of this dictionary, with its value, into the (emptied) dictionary given
		public void Clone(IDictionaryInt<TKey> targetDict)
		{
			targetDict.Clear();
			// Delta is set first, so each key re-added in order gets the same value it has here.
			targetDict.Delta = delta;
			bool added;
			for (int i = 0; i < count; i++)
			{
				targetDict.GetOrAddValueRef(_entries[i].key, out added);
			}
		}

		// xrefArr[value] = key, i.e. xrefArr[0 .. Delta-1] are left as they are (the null entry)
		public void copyToXrefArrDeltaBased(TKey[] xrefArr)
		{
			for (int i = 0; i < count; i++)
			{
				// xrefArr needs Count + Delta entries.
				xrefArr[i + delta] = _entries[i].key;
			}
		}

		// xrefArr[value - Delta] = key
		public void copyToXrefArrNoDelta(TKey[] xrefArr)
		{
			for (int i = 0; i < count; i++)
			{
				xrefArr[i] = _entries[i].key;
			}
		}

		public TKey findKey(int valueIndex, out bool found)
		{
			// Values outside Delta .. Delta + Count - 1 return found = false and default(TKey).
			int pos = valueIndex - delta;
			if (pos >= 0 && pos < count)
			{
				found = true;
				return _entries[pos].key;
			}
			found = false;
			return default(TKey);
		}

		// adds the keys of xrefToAppendGen and returns the mapping from its values to the values in this dictionary
		// (mapping[value in xrefToAppendGen] = value here; the positions below its Delta, the null entry, map to 0)
		public int[] bulkAdd(IDictionaryInt<TKey> xrefToAppendGen, out int valuesAdded)
		{
			int appendDelta = xrefToAppendGen.Delta;
			int appendCount = xrefToAppendGen.Count;
			// Entries below appendDelta stay 0, so a null code in the appended dictionary maps to
			// null here.
			int[] mapping = new int[appendCount + appendDelta];
			valuesAdded = 0;
			bool found;
			bool added;
			for (int i = 0; i < appendCount; i++)
			{
				TKey key = xrefToAppendGen.findKey(i + appendDelta, out found);
				if (!found)
				{
					throw new Exception("Cannot find index " + (i + appendDelta) + " in dictionary to append.");
				}
				// An existing key keeps its value here. Only new keys count towards valuesAdded.
				mapping[i + appendDelta] = GetOrAddValueRef(key, out added);
				if (added)
				{
					valuesAdded++;
				}
			}
			return mapping;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private int hashOf(TKey key)
		{
			return comparer == null ? EqualityComparer<TKey>.Default.GetHashCode(key) : comparer.GetHashCode(key);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private bool equal(TKey a, TKey b)
		{
			return comparer == null ? EqualityComparer<TKey>.Default.Equals(a, b) : comparer.Equals(a, b);
		}

		// Fibonacci hashing: spreads keys that differ only in their high or low bits over all buckets
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private int bucketOf(int hash)
		{
			// bucketShift keeps the top bits of the product. With 8 buckets (3 bits) the shift is
			// 29.
			return (int)(((uint)hash * 2654435769u) >> bucketShift);
		}

		private int find(TKey key)
		{
			Entry[] entries = _entries;
			for (int i = buckets[bucketOf(hashOf(key))] - 1; i >= 0; i = entries[i].next)
			{
				if (equal(entries[i].key, key))
				{
					return i;
				}
			}
			return -1;
		}

		private void setupBuckets(int size)
		{
			int bits = 1;
			// Gives at least 2 buckets and at most 2^30. A size of 5 gives 3 bits, 8 buckets and a
			// shift of 29.
			while (bits < 30 && (1 << bits) < size)
			{
				bits++;
			}
			buckets = new int[1 << bits];
			bucketShift = 32 - bits;
		}

		private void grow()
		{
			// The size starts at 4 and then doubles, capped at Array.MaxLength. The next line
			// throws when the cap leaves no room.
			int newSize = _entries.Length < 4 ? 4 : (int)Math.Min(_entries.Length * 2L, Array.MaxLength);
			if (newSize <= count)
			{
				throw new InvalidOperationException("DictionaryInt cannot hold more than " + count + " keys.");
			}
			Entry[] entries = new Entry[newSize];
			Array.Copy(_entries, entries, count);
			_entries = entries;

			// Buckets are rebuilt only while they are fewer than the entries and below 2^30; past
			// that, chains just get longer. Every entry is relinked, because its next pointer
			// follows the old bucket layout.
			if (buckets.Length < newSize && buckets.Length < (1 << 30))
			{
				setupBuckets(newSize);
				for (int i = 0; i < count; i++)
				{
					int bucket = bucketOf(hashOf(entries[i].key));
					entries[i].next = buckets[bucket] - 1;
					buckets[bucket] = i + 1;
				}
			}
		}
	}
}
