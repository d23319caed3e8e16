using System;
using System.Numerics;
using System.Threading;
using System.Threading.Tasks;

namespace irdb
{
	public static class BitCounter
	{
		private const int CHUNK = 1 << 16; // ints counted by one task

		// number of bits set in the bitmap (e.g. the unique values marked in a value bitmap)
		public static int CountBitsParallel(int[] bitmap)
		{
			// Up to one chunk is counted on the calling thread, with no task overhead.
			if (bitmap.Length <= CHUNK)
			{
				return countBits(bitmap, 0, bitmap.Length);
			}
			// Rounded up: 65537 ints make 2 chunks, the last holding one int.
			int chunks = (bitmap.Length + CHUNK - 1) / CHUNK;
			// Each task adds its subtotal once, from several threads, hence Interlocked.
			long total = 0;
			Parallel.For(0, chunks, ParallelHelper.getParallelOptions(), () => 0L,
				(chunk, state, subtotal) =>
				{
					int start = chunk * CHUNK;
					return subtotal + countBits(bitmap, start, Math.Min(bitmap.Length, start + CHUNK));
				},
				subtotal => Interlocked.Add(ref total, subtotal));
			return (int)total;
		}

		private static int countBits(int[] bitmap, int start, int end)
		{
			int count = 0;
			for (int i = start; i < end; i++)
			{
				// PopCount takes uint; the cast counts all 32 bits of negative ints.
				count += BitOperations.PopCount((uint)bitmap[i]);
			}
			return count;
		}
	}
}
