using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace irdb.sort
{
	// Parallel quicksort: partitions the array and sorts both sides as parallel tasks until the parts are small
	// (or deep enough to keep every core busy), which are then sorted with Array.Sort in their task.
	// QuicksortParallel(arr, left, right) sorts arr[left .. right-1], like Array.Sort(arr, left, right - left).
	// Values are ordered as Comparers.getComparer<T>() orders them (the collation for strings).
	public static class PQuickSort
	{
		internal const int SEQUENTIAL_THRESHOLD = 4096;

		public static void QuicksortParallel<T>(T[] arr) where T : IComparable<T>
		{
			QuicksortParallel(arr, 0, arr.Length);
		}

		public static void QuicksortParallel<T>(T[] arr, int left, int right) where T : IComparable<T>
		{
			// Fewer than two elements are already sorted.
			if (right - left < 2)
			{
				return;
			}
			IComparer<T> comparer = Comparers.getComparer<T>();
			// right - 1 because sort takes an inclusive upper bound.
			sort(arr, left, right - 1, comparer, ParallelHelper.getParallelOptions(), maxDepth());
		}

		// 2 tasks for every level: enough levels for a few tasks per core
		internal static int maxDepth()
		{
			// MaxDegreeOfParallelism is -1 when unlimited, which counts as 1 core here. 1 core
			// gives depth 3; 4 cores give depth 5, up to 32 leaf tasks.
			int cores = Math.Max(1, ParallelHelper.getParallelOptions().MaxDegreeOfParallelism);
			int depth = 2;
			while ((1 << depth) < cores * 8 && depth < 24)
			{
				depth++;
			}
			return depth;
		}

		// sorts arr[lo .. hi] (hi inclusive)
		private static void sort<T>(T[] arr, int lo, int hi, IComparer<T> comparer, ParallelOptions options, int depth)
		{
			// The depth limit bounds the recursion even when pivots split badly; Array.Sort then
			// finishes the part.
			if (hi - lo + 1 <= SEQUENTIAL_THRESHOLD || depth <= 0)
			{
				Array.Sort(arr, lo, hi - lo + 1, comparer);
				return;
			}
			// The left part includes split, so the halves are lo..split and split+1..hi; split - 1
			// would leave a value unsorted.
			int split = partition(arr, lo, hi, comparer);
			Parallel.Invoke(options,
				() => sort(arr, lo, split, comparer, options, depth - 1),
				() => sort(arr, split + 1, hi, comparer, options, depth - 1));
		}

		// Hoare partition around the median of the first, middle and last value:
		// afterwards arr[lo .. result] <= pivot <= arr[result + 1 .. hi]
		private static int partition<T>(T[] arr, int lo, int hi, IComparer<T> comparer)
		{
			// Written this way so lo + hi cannot overflow.
			int mid = lo + ((hi - lo) >> 1);
			if (comparer.Compare(arr[mid], arr[lo]) < 0)
			{
				swap(arr, lo, mid);
			}
			if (comparer.Compare(arr[hi], arr[lo]) < 0)
			{
				swap(arr, lo, hi);
			}
			if (comparer.Compare(arr[hi], arr[mid]) < 0)
			{
				swap(arr, mid, hi);
			}
			// Copied because the swaps below can move arr[mid]. With the pivot at the lower
			// middle, j ends below hi, so both halves are smaller than the range.
			T pivot = arr[mid];
			int i = lo - 1;
			int j = hi + 1;
			while (true)
			{
				do
				{
					i++;
				} while (comparer.Compare(arr[i], pivot) < 0);
				do
				{
					j--;
				} while (comparer.Compare(arr[j], pivot) > 0);
				if (i >= j)
				{
					return j;
				}
				swap(arr, i, j);
			}
		}

		private static void swap<T>(T[] arr, int a, int b)
		{
			T temp = arr[a];
			arr[a] = arr[b];
			arr[b] = temp;
		}
	}
}
