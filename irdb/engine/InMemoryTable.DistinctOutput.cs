using System;
using System.Collections.Generic;

namespace irdb
{
    /// <summary>
    /// Output columns of compiled queries for SUM(DISTINCT ...) and for grouped columns of more than 65534
    /// values (int value ids). SUM(DISTINCT field) keeps, per group, the distinct value ids of the field as a
    /// bitmap and/or a list of pending ids (as COUNT DISTINCT does); the sum adds up the field's values (xref)
    /// of those ids. SUM(DISTINCT expression) keeps a HashSet of the values. Integer values are summed as
    /// Int64, floating point ones as Double, decimals as Decimal; a group without values gives NULL.
    /// </summary>
    public partial class InMemoryTable
    {
        // adds to the matching accumulator; returns the output type of the sum of T values
        private static string sumOutputType<T>()
        {
            // Only float and double are summed as Double and only decimal as Decimal. Every other
            // T, such as int, short or byte, is summed as Int64, so Convert.ToInt64 must accept
            // its values.
            if (typeof(T) == typeof(double) || typeof(T) == typeof(float))
            {
                return "System.Double";
            }
            if (typeof(T) == typeof(decimal))
            {
                return "System.Decimal";
            }
            return "System.Int64";
        }

        // running sums of one output column, in the type given by sumOutputType
        private class DistinctSums
        {
            public string outputType;
            public long[] longSums;
            public double[] doubleSums;
            public decimal[] decimalSums;
            /// <summary>
            /// Marks rows that received at least one non-null value. A row never marked is output
            /// as NULL rather than 0.
            /// </summary>
            public bool[] found;

            /// <summary>
            /// Exactly one of the three sum arrays is allocated, chosen by outputType. add and
            /// addSumColumn tell the type by which array is non-null.
            /// </summary>
            public DistinctSums(string outputType, int records)
            {
                this.outputType = outputType;
                found = new bool[records];
                if (outputType == "System.Double")
                {
                    doubleSums = new double[records];
                }
                else if (outputType == "System.Decimal")
                {
                    decimalSums = new decimal[records];
                }
                else
                {
                    longSums = new long[records];
                }
            }

            public void add(int row, object value)
            {
                // Null values neither add nor set found, so a group holding only nulls stays NULL.
                if (value == null)
                {
                    return;
                }
                found[row] = true;
                if (doubleSums != null)
                {
                    doubleSums[row] += Convert.ToDouble(value);
                }
                else if (decimalSums != null)
                {
                    // Decimal addition throws OverflowException when the sum leaves the decimal
                    // range. Double sums become infinity instead.
                    decimalSums[row] += Convert.ToDecimal(value);
                }
                else
                {
                    // In the default unchecked context a long sum that overflows wraps around
                    // instead of throwing.
                    longSums[row] += Convert.ToInt64(value);
                }
            }
        }

        private void addSumColumn(String outputName, DistinctSums sums, int records, int colPos, bool compileResult)
        {
            InMemoryColumnBase column;
            if (sums.doubleSums != null)
            {
                InMemoryColumn<double> newCol = new InMemoryColumn<double>();
                newCol.setDataType(sums.outputType);
                for (int i = 0; i < records; i++)
                {
                    // The second argument is the null flag, so rows without values keep their 0
                    // but are marked NULL.
                    newCol.Add(sums.doubleSums[i], !sums.found[i]);
                }
                column = newCol;
            }
            else if (sums.decimalSums != null)
            {
                InMemoryColumn<decimal> newCol = new InMemoryColumn<decimal>();
                newCol.setDataType(sums.outputType);
                for (int i = 0; i < records; i++)
                {
                    newCol.Add(sums.decimalSums[i], !sums.found[i]);
                }
                column = newCol;
            }
            else
            {
                InMemoryColumn<long> newCol = new InMemoryColumn<long>();
                newCol.setDataType(sums.outputType);
                for (int i = 0; i < records; i++)
                {
                    newCol.Add(sums.longSums[i], !sums.found[i]);
                }
                column = newCol;
            }
            column.setName(getTableName(), outputName);
            if (compileResult)
            {
                column.compile();
            }
            addColumnFromQuery(outputName, column.getDataType(), column, colPos);
        }

        // adds the values of the ids set in bitmap (below cdValues) and of the pending ids not in it
        private static void sumIds<T>(DistinctSums sums, int row, int[] bitmap, int[] pendingIds, int cdValues, T[] xref)
        {
            // Ids at or above cdValues are dropped, and so is the last xref entry (the NULL
            // value). Example: xref of 11 entries and cdValues 12 give limit 10, so ids 0..9 are
            // summed.
            int limit = Math.Min(cdValues, xref.Length - 1);
            if (bitmap != null)
            {
                for (int w = 0; w < bitmap.Length; w++)
                {
                    // The cast to uint lets bit 31 be handled like the others. bits &= bits - 1
                    // clears the lowest set bit, e.g. 0b1010 yields bit 1, then 0b1000 yields bit
                    // 3.
                    uint bits = (uint)bitmap[w];
                    while (bits != 0)
                    {
                        int bit = System.Numerics.BitOperations.TrailingZeroCount(bits);
                        bits &= bits - 1;
                        // id = word * 32 + bit, e.g. word 2, bit 5 gives id 69.
                        int id = (w << 5) + bit;
                        if (id < limit)
                        {
                            sums.add(row, xref[id]);
                        }
                    }
                }
            }
            if (pendingIds != null)
            {
                int previous = -1;
                foreach (int id in pendingIds)
                {
                    // Pending ids must be sorted ascending. Only adjacent repeats are skipped, so
                    // an unsorted list could add a value twice.
                    if (id == previous || id >= limit)
                    {
                        continue;
                    }
                    previous = id;
                    // Ids already set in the bitmap were added by the loop above; skipping them
                    // keeps each distinct value counted once.
                    if (bitmap != null && (id >> 5) < bitmap.Length && (bitmap[id >> 5] & (1 << (id & 31))) != 0)
                    {
                        continue;
                    }
                    sums.add(row, xref[id]);
                }
            }
        }

        /// <summary>Single row SUM(DISTINCT field): bitmap of value ids (NULL id already cleared).</summary>
        public void processOutputSD<T>(String outputName, int[] bitmap, int colPos, bool compileResult, T[] xref, bool hasRow) where T : IComparable<T>, IEquatable<T>
        {
            // Without a row the column gets zero rows, not one NULL row.
            int records = hasRow ? 1 : 0;
            DistinctSums sums = new DistinctSums(sumOutputType<T>(), records);
            if (hasRow)
            {
                // cdValues is xref.Length - 1, so only the NULL entry is excluded.
                sumIds(sums, 0, bitmap, null, xref.Length - 1, xref);
            }
            addSumColumn(outputName, sums, records, colPos, compileResult);
        }

        /// <summary>SUM(DISTINCT field) per group (array grouping): bitmaps and sorted pending ids (SDListSorter).</summary>
        public void processOutputSD<T>(String outputName, int[][] bitmaps, int[][] pendingIds, int cdValues, int records, int colPos, bool compileResult, T[] xref) where T : IComparable<T>, IEquatable<T>
        {
            DistinctSums sums = new DistinctSums(sumOutputType<T>(), records);
            for (int i = 0; i < records; i++)
            {
                // pendingIds may be null as a whole or for a single row.
                sumIds(sums, i, bitmaps[i], pendingIds == null ? null : pendingIds[i], cdValues, xref);
            }
            addSumColumn(outputName, sums, records, colPos, compileResult);
        }

        /// <summary>SUM(DISTINCT field) per group (hash grouping, blocks of 16384 rows).</summary>
        public void processOutputSD<T, L>(String outputName, int[][][] bitmaps, List<L>[][] lists, int records, int colPos, int cdValues, bool compileResult, T[] xref)
            where T : IComparable<T>, IEquatable<T> where L : struct, IConvertible
        {
            DistinctSums sums = new DistinctSums(sumOutputType<T>(), records);
            for (int i = 0; i < records; i++)
            {
                int[] pending = null;
                // The row index splits into block and offset, e.g. row 20000 is block 1, offset
                // 3616. A missing lists array or block means no pending ids.
                List<L>[] listBlock = lists == null ? null : lists[i >> 14];
                List<L> list = listBlock == null ? null : listBlock[i & 16383];
                if (list != null)
                {
                    // The ids are sorted here because sumIds relies on repeats being adjacent. Ids
                    // at or above cdValues are left in; sumIds drops them.
                    pending = SDListSorter.ToIntArray(list);
                }
                // Unlike lists, every block of bitmaps must exist. Only the row's own bitmap may
                // be null.
                sumIds(sums, i, bitmaps[i >> 14][i & 16383], pending, cdValues, xref);
            }
            addSumColumn(outputName, sums, records, colPos, compileResult);
        }

        /// <summary>Single row SUM(DISTINCT expression): the sum of the value set.</summary>
        public void processOutputSDC<T>(String outputName, HashSet<T> set, int colPos, bool compileResult, bool hasRow)
        {
            int records = hasRow ? 1 : 0;
            DistinctSums sums = new DistinctSums(sumOutputType<T>(), records);
            // A row with a null set yields one NULL row.
            if (hasRow && set != null)
            {
                foreach (T value in set)
                {
                    sums.add(0, value);
                }
            }
            addSumColumn(outputName, sums, records, colPos, compileResult);
        }

        /// <summary>SUM(DISTINCT expression) per group (array grouping).</summary>
        public void processOutputSDC<T>(String outputName, HashSet<T>[] sets, int records, int colPos, bool compileResult)
        {
            DistinctSums sums = new DistinctSums(sumOutputType<T>(), records);
            for (int i = 0; i < records; i++)
            {
                // A null set leaves the row NULL.
                if (sets[i] == null)
                {
                    continue;
                }
                foreach (T value in sets[i])
                {
                    sums.add(i, value);
                }
            }
            addSumColumn(outputName, sums, records, colPos, compileResult);
        }

        /// <summary>SUM(DISTINCT expression) per group (hash grouping, blocks of 16384 rows).</summary>
        public void processOutputSDC<T>(String outputName, HashSet<T>[][] sets, int records, int colPos, bool compileResult)
        {
            DistinctSums sums = new DistinctSums(sumOutputType<T>(), records);
            for (int i = 0; i < records; i++)
            {
                HashSet<T>[] block = sets[i >> 14];
                // A null block leaves all 16384 of its rows NULL.
                HashSet<T> set = block == null ? null : block[i & 16383];
                if (set == null)
                {
                    continue;
                }
                foreach (T value in set)
                {
                    sums.add(i, value);
                }
            }
            addSumColumn(outputName, sums, records, colPos, compileResult);
        }

        /// <summary>
        /// Grouped column whose value ids need an int (more than 65534 values): results holds the id of each
        /// output row in blocks of 16384 (or blockNumber blocks of blockSizes[i] rows); xref's last entry is NULL.
        /// </summary>
        public void processOutput2D<T>(String outputName, int[][] results, int records, string outputDatatype, T[] xref, int colPos, int[] blockSizes, int blockNumber, bool compileResult, bool isDuplicate) where T : IComparable<T>, IEquatable<T>
        {
            InMemoryColumn<T> newCol = new InMemoryColumn<T>();
            newCol.setDataType(outputDatatype);
            // The last xref entry stands for NULL. Its row still receives xref[nullId] as the
            // value, flagged as null.
            int nullId = xref.Length - 1;
            if (blockSizes == null)
            {
                int[] block = null;
                for (int i = 0; i < records; i++)
                {
                    // The next block is fetched only when the offset wraps to 0. All blocks but
                    // the last must therefore hold 16384 rows.
                    int offset = i & 0b11111111111111; // 16383
                    if (offset == 0)
                    {
                        block = results[i >> 14];
                    }
                    int v = block[offset];
                    newCol.Add(xref[v], v == nullId);
                }
            }
            else
            {
                // With blockSizes, blocks may be partly filled and records is not used.
                for (int node = 0; node < blockNumber; node++)
                {
                    int[] block = results[node];
                    int s = blockSizes[node];
                    for (int rl = 0; rl < s; rl++)
                    {
                        int v = block[rl];
                        newCol.Add(xref[v], v == nullId);
                    }
                }
            }
            if (compileResult)
            {
                newCol.compile();
            }
            newCol.setName(getTableName(), outputName);
            addColumnFromQuery(outputName, newCol.getDataType(), newCol, colPos);
        }
    }

    /// <summary>
    /// Turns the pending id lists of SUM(DISTINCT field) (per group, ids not yet moved into a bitmap) into
    /// sorted int arrays for InMemoryTable.processOutputSD.
    /// </summary>
    public static class SDListSorter
    {
        public static int[] ToIntArray<L>(List<L> list) where L : struct, IConvertible
        {
            int[] ids = new int[list.Count];
            for (int i = 0; i < ids.Length; i++)
            {
                ids[i] = list[i].ToInt32(null);
            }
            // Sorting makes duplicate ids adjacent, which sumIds depends on.
            Array.Sort(ids);
            return ids;
        }

        /// <summary>The pending ids of each group row, sorted (cdValues = id of NULL, which is left out).</summary>
        public static int[][] ToIntArray<L>(List<L>[] lists, int cdValues) where L : struct, IConvertible
        {
            if (lists == null)
            {
                return null;
            }
            int[][] result = new int[lists.Length][];
            for (int i = 0; i < lists.Length; i++)
            {
                // A null list stays null in the result, meaning no pending ids.
                if (lists[i] == null)
                {
                    continue;
                }
                int[] ids = ToIntArray(lists[i]);
                int count = 0;
                // Because ids are sorted, everything after the first id at or above cdValues is
                // dropped too. Example: {2,5,7,7} with cdValues 7 gives {2,5}.
                while (count < ids.Length && ids[count] < cdValues)
                {
                    count++;
                }
                // The array is copied only when something was dropped.
                if (count < ids.Length)
                {
                    Array.Resize(ref ids, count);
                }
                result[i] = ids;
            }
            return result;
        }
    }
}
