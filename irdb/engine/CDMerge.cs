using System;
using System.Collections.Generic;
using System.Threading;

namespace irdb
{
    /// <summary>
    /// Merging of COUNT DISTINCT partial results in compiled queries. Per group row the distinct value ids
    /// are held either in a bitmap (int[], bit id set) or, while there are few of them, in a list of ids
    /// (List of byte, ushort or int, depending on the value count) that turns into a bitmap once it holds
    /// cd_size ids. Bitmaps may be shared between worker threads, so the Sync methods set bits with
    /// compare-and-swap; Merge is for a destination owned by the caller.
    /// </summary>
    public static class CDMerge
    {
        /// <summary>
        /// Id conversions are created once and shared by all calls, so the generic helpers can read
        /// ids from any list element type.
        /// </summary>
        private static readonly Func<byte, int> fromByte = v => v;
        private static readonly Func<ushort, int> fromUShort = v => v;
        private static readonly Func<int, int> fromInt = v => v;

        // sets bit id in a bitmap other threads also write
        private static void setBitSync(int[] bitmap, int id)
        {
            // Bit id lives in word id / 32 at position id % 32, e.g. id 70 is bit 6 of word 2.
            int word = id >> 5;
            int bit = 1 << (id & 31);
            int prev = bitmap[word];
            // If the bit is already set, there is nothing to write and no interlocked operation is
            // needed.
            if ((prev & bit) != 0)
            {
                return;
            }
            SpinWait spin = default;
            // A failed exchange means another thread changed the word. Reread and retry, or stop
            // once that thread has set our bit.
            while (Interlocked.CompareExchange(ref bitmap[word], prev | bit, prev) != prev)
            {
                spin.SpinOnce();
                prev = bitmap[word];
                if ((prev & bit) != 0)
                {
                    return;
                }
            }
        }

        // ORs a whole bitmap into a bitmap other threads also write
        private static void orSync(int[] dest, int[] source)
        {
            // Only the words that both bitmaps have are ORed.
            int words = Math.Min(dest.Length, source.Length);
            for (int w = 0; w < words; w++)
            {
                int bits = source[w];
                if (bits == 0)
                {
                    continue;
                }
                int prev = dest[w];
                SpinWait spin = default;
                // Retries until the word holds all source bits, whether by our exchange or by
                // another thread's write.
                while ((prev | bits) != prev && Interlocked.CompareExchange(ref dest[w], prev | bits, prev) != prev)
                {
                    spin.SpinOnce();
                    prev = dest[w];
                }
            }
        }

        private static List<T> concat<T>(List<T> destList, List<T> sourceList)
        {
            // The result may be sourceList itself, or destList with the source appended in place.
            // The same list passed twice is not doubled.
            if (destList == null)
            {
                return sourceList;
            }
            if (sourceList != null && !ReferenceEquals(destList, sourceList))
            {
                destList.AddRange(sourceList);
            }
            return destList;
        }

        private static int[] toBitmap<T>(List<T> list, int cdSize, Func<T, int> toId)
        {
            // cdSize is both the list threshold and the bitmap's word count, so every id must be
            // below 32 * cdSize.
            int[] bitmap = new int[cdSize];
            foreach (T value in list)
            {
                int id = toId(value);
                bitmap[id >> 5] |= 1 << (id & 31);
            }
            return bitmap;
        }

        private static void syncMerge<T>(int[] bitmap, List<T> list, Func<T, int> toId)
        {
            if (bitmap == null || list == null)
            {
                return;
            }
            foreach (T value in list)
            {
                setBitSync(bitmap, toId(value));
            }
        }

        private static void syncMerge<T>(int[][] bitmaps, ref int[] destBitmap, List<T> destList, List<T> sourceList, int cdSize, out List<T> mergedList, Func<T, int> toId)
        {
            List<T> merged = concat(destList, sourceList);
            mergedList = null;
            if (merged == null)
            {
                return;
            }
            // Volatile read, so a bitmap published by another thread is seen. Once one exists, the
            // ids go into it and nothing stays pending.
            int[] current = Volatile.Read(ref destBitmap);
            if (current != null)
            {
                syncMerge(current, merged, toId);
                return;
            }
            // Fewer than cdSize ids stay pending as a list.
            if (merged.Count < cdSize)
            {
                mergedList = merged;
                return;
            }
            // Built privately, then published only if the row still has no bitmap. If another
            // thread published first, our bits are ORed into its bitmap with compare-and-swap,
            // since other threads set bits in it without this lock.
            int[] created = toBitmap(merged, cdSize, toId);
            lock (bitmaps)
            {
                int[] existing = Interlocked.CompareExchange(ref destBitmap, created, null);
                if (existing != null)
                {
                    orSync(existing, created);
                }
            }
        }

        private static void merge<T>(int[] destBitmap, int[] sourceBitmap, List<T> destList, List<T> sourceList, int cdSize, out int[] mergedBitmap, out List<T> mergedList, Func<T, int> toId)
        {
            // For a caller-owned destination: ORs in place into destBitmap, or takes sourceBitmap
            // itself when dest has none.
            int[] bitmap = destBitmap;
            if (sourceBitmap != null)
            {
                if (bitmap == null)
                {
                    bitmap = sourceBitmap;
                }
                else if (!ReferenceEquals(bitmap, sourceBitmap))
                {
                    int words = Math.Min(bitmap.Length, sourceBitmap.Length);
                    for (int w = 0; w < words; w++)
                    {
                        bitmap[w] |= sourceBitmap[w];
                    }
                }
            }
            List<T> list = concat(destList, sourceList);
            if (list != null)
            {
                // With a bitmap present, the list ids go into it and the list is dropped, so the
                // result never holds both a bitmap and a list.
                if (bitmap != null)
                {
                    foreach (T value in list)
                    {
                        int id = toId(value);
                        bitmap[id >> 5] |= 1 << (id & 31);
                    }
                    list = null;
                }
                else if (list.Count >= cdSize)
                {
                    bitmap = toBitmap(list, cdSize, toId);
                    list = null;
                }
            }
            mergedBitmap = bitmap;
            mergedList = list;
        }

        /// <summary>Adds the ids of a full pending list to a group's shared bitmap.</summary>
        public static void SyncMerge(int[] bitmap, List<byte> list) { syncMerge(bitmap, list, fromByte); }
        public static void SyncMerge(int[] bitmap, List<ushort> list) { syncMerge(bitmap, list, fromUShort); }
        public static void SyncMerge(int[] bitmap, List<int> list) { syncMerge(bitmap, list, fromInt); }

        /// <summary>
        /// Reduction of two buckets for one group row whose bitmaps live in the shared array bitmaps
        /// (destBitmap is its element): the pending lists are joined; with a bitmap present they go into it,
        /// else a list of cdSize ids or more becomes the row's bitmap. mergedList is what stays pending.
        /// </summary>
        public static void SyncMerge(int[][] bitmaps, ref int[] destBitmap, List<byte> destList, List<byte> sourceList, int cdSize, out List<byte> mergedList)
        { syncMerge(bitmaps, ref destBitmap, destList, sourceList, cdSize, out mergedList, fromByte); }
        public static void SyncMerge(int[][] bitmaps, ref int[] destBitmap, List<ushort> destList, List<ushort> sourceList, int cdSize, out List<ushort> mergedList)
        { syncMerge(bitmaps, ref destBitmap, destList, sourceList, cdSize, out mergedList, fromUShort); }
        public static void SyncMerge(int[][] bitmaps, ref int[] destBitmap, List<int> destList, List<int> sourceList, int cdSize, out List<int> mergedList)
        { syncMerge(bitmaps, ref destBitmap, destList, sourceList, cdSize, out mergedList, fromInt); }

        /// <summary>Reduction of two buckets for one group row (hash grouping): bitmaps ORed, lists joined.</summary>
        public static void Merge(int[] destBitmap, int[] sourceBitmap, List<byte> destList, List<byte> sourceList, int cdSize, out int[] mergedBitmap, out List<byte> mergedList)
        { merge(destBitmap, sourceBitmap, destList, sourceList, cdSize, out mergedBitmap, out mergedList, fromByte); }
        public static void Merge(int[] destBitmap, int[] sourceBitmap, List<ushort> destList, List<ushort> sourceList, int cdSize, out int[] mergedBitmap, out List<ushort> mergedList)
        { merge(destBitmap, sourceBitmap, destList, sourceList, cdSize, out mergedBitmap, out mergedList, fromUShort); }
        public static void Merge(int[] destBitmap, int[] sourceBitmap, List<int> destList, List<int> sourceList, int cdSize, out int[] mergedBitmap, out List<int> mergedList)
        { merge(destBitmap, sourceBitmap, destList, sourceList, cdSize, out mergedBitmap, out mergedList, fromInt); }
    }
}
