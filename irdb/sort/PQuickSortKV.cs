using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace irdb.sort
{
	// Parallel quicksort of a key array together with a value array: values[i] moves with keys[i],
	// like Array.Sort(keys, values, ...). QuicksortParallel(keys, values, left, right) sorts keys[left .. right-1].
	// Unless a comparer is given the keys are ordered as Comparers.getComparer<TK>() orders them.
	public static class PQuickSortKV
	{
		public static void QuicksortParallel<TK, TV>(TK[] keys, TV[] values) where TK : IComparable<TK>
		{
			// values must have at least keys.Length elements; each values[i] moves with keys[i].
			sortRange(keys, values, 0, keys.Length, Comparers.getComparer<TK>());
		}

		public static void QuicksortParallel<TK>(TK[] keys, int[] values, int left, int right) where TK : IComparable<TK>
		{
			sortRange(keys, values, left, right, Comparers.getComparer<TK>());
		}

		// sorts with the given (non generic) comparer, e.g. the StringComparer of a column's own collation
		public static void QuicksortParallel<TK>(TK[] keys, int[] values, int left, int right, IComparer comparer)
		{
			// null falls back to the default order. The wrapper calls the non generic Compare,
			// which boxes value type keys on every comparison.
			sortRange(keys, values, left, right, comparer == null ? Comparers.getComparer<TK>() : Comparer<TK>.Create((a, b) => comparer.Compare(a, b)));
		}

		private static void sortRange<TK, TV>(TK[] keys, TV[] values, int left, int right, IComparer<TK> comparer)
		{
			if (right - left < 2)
			{
				return;
			}
			// Same threshold and depth limit as PQuickSort, so both sorts split work alike.
			sort(keys, values, left, right - 1, comparer, ParallelHelper.getParallelOptions(), PQuickSort.maxDepth());
		}

		// sorts keys[lo .. hi] (hi inclusive) with their values
		private static void sort<TK, TV>(TK[] keys, TV[] values, int lo, int hi, IComparer<TK> comparer, ParallelOptions options, int depth)
		{
			if (hi - lo + 1 <= PQuickSort.SEQUENTIAL_THRESHOLD || depth <= 0)
			{
				// Array.Sort is not stable: values of equal keys may end in any order.
				Array.Sort(keys, values, lo, hi - lo + 1, comparer);
				return;
			}
			int split = partition(keys, values, lo, hi, comparer);
			Parallel.Invoke(options,
				() => sort(keys, values, lo, split, comparer, options, depth - 1),
				() => sort(keys, values, split + 1, hi, comparer, options, depth - 1));
		}

		// Hoare partition around the median of the first, middle and last key:
		// afterwards keys[lo .. result] <= pivot <= keys[result + 1 .. hi]
		private static int partition<TK, TV>(TK[] keys, TV[] values, int lo, int hi, IComparer<TK> comparer)
		{
			// After the three swaps keys[lo] <= keys[mid] <= keys[hi], so both scans stop inside
			// lo..hi.
			int mid = lo + ((hi - lo) >> 1);
			if (comparer.Compare(keys[mid], keys[lo]) < 0)
			{
				swap(keys, values, lo, mid);
			}
			if (comparer.Compare(keys[hi], keys[lo]) < 0)
			{
				swap(keys, values, lo, hi);
			}
			if (comparer.Compare(keys[hi], keys[mid]) < 0)
			{
				swap(keys, values, mid, hi);
			}
			// Copied because swaps can move keys[mid]; the lower middle pick keeps j below hi, so
			// each half shrinks.
			TK pivot = keys[mid];
			int i = lo - 1;
			int j = hi + 1;
			while (true)
			{
				do
				{
					i++;
				} while (comparer.Compare(keys[i], pivot) < 0);
				do
				{
					j--;
				} while (comparer.Compare(keys[j], pivot) > 0);
				if (i >= j)
				{
					return j;
				}
				swap(keys, values, i, j);
			}
		}

		/// <summary>
		/// Keys and values are swapped at the same indexes; swapping only keys would separate the
		/// pairs.
		/// </summary>
		private static void swap<TK, TV>(TK[] keys, TV[] values, int a, int b)
		{
			TK tempKey = keys[a];
			keys[a] = keys[b];
			keys[b] = tempKey;
			TV tempValue = values[a];
			values[a] = values[b];
			values[b] = tempValue;
		}
	}
}
