using System;
using System.Collections.Generic;
using System.Numerics;

namespace irdb
{
    /// <summary>
    /// Column slots of an InMemoryTable: adding columns (directly, or from query output into a fixed
    /// position), rebuilding the name lookup once all slots are filled, and building the output columns
    /// of compiled queries from generic value arrays, single values and COUNT DISTINCT bitmaps.
    /// </summary>
    public partial class InMemoryTable
    {
        // make sure slot colPos exists in the column arrays
        private void ensureColumnSlot(int colPos)
        {
            // Grows the arrays when either columns or columnNames cannot hold slot colPos.
            if (columns == null || colPos >= columns.Length || colPos >= columnNames.Length)
            {
                resizeTableArrays2(colPos);
            }
        }

        /// <summary>
        /// Adds a column to the table. position -1 appends after the last column; otherwise the column
        /// is put in that slot. The column can be found by name at once. A table without rows yet takes
        /// its row count from the column (callers that fill the columns later set rowCount themselves).
        /// </summary>
        public void addColumn(string columnName, string dataType, InMemoryColumnBase column, int position = -1)
        {
            // Shares addColumnLock with compileColumnLookup and the resize in addColumnFromQuery.
            lock (addColumnLock)
            {
                if (position < 0)
                {
                    position = columnCount;
                }
                ensureColumnSlot(position);

                // When a slot is replaced, the old name is removed only if it still maps to the
                // old column, so a column that has since taken that name keeps it.
                InMemoryColumnBase oldColumn = columns[position];
                string oldName = columnNames[position];

                columns[position] = column;
                columnNames[position] = columnName;
                datatypes[position] = dataType;
                datatype_enum[position] = convertDataTypeToEnum(dataType);
                column.setCachedColumnIndex(position);

                if (oldColumn != null && oldName != null)
                {
                    columnLookup.TryRemove(new KeyValuePair<string, InMemoryColumnBase>(oldName, oldColumn));
                }
                // Here the last column added under a name wins, whereas compileColumnLookup keeps
                // the first.
                columnLookup[columnName] = column;

                // Filling a slot past the end raises the count; any slots skipped in between stay
                // null.
                if (position >= columnCount)
                {
                    columnCount = position + 1;
                }
                // The first column added to an empty table fixes rowCount, and a later column does
                // not change it.
                if (rowCount == 0)
                {
                    rowCount = column.getRowCount();
                }
            }
        }

        /// <summary>
        /// Puts an output column of a query in slot colPos. Query output columns are filled in parallel,
        /// each in its own slot, so nothing shared is touched here: compileColumnLookup() must be called
        /// once all the columns are in.
        /// </summary>
        public void addColumnFromQuery(string columnName, string dataType, InMemoryColumnBase column, int colPos)
        {
            // Only growing the arrays takes the lock. ensureColumnSlot re-checks the size under
            // it, so a caller that finds the arrays already grown does not resize again.
            if (columns == null || colPos >= columns.Length)
            {
                lock (addColumnLock)
                {
                    ensureColumnSlot(colPos);
                }
            }
            // The name lookup is not touched here, so the column cannot be found by name until
            // compileColumnLookup runs.
            columnNames[colPos] = columnName;
            datatypes[colPos] = dataType;
            datatype_enum[colPos] = convertDataTypeToEnum(dataType);
            column.setCachedColumnIndex(colPos);
            columns[colPos] = column;
        }

        /// <summary>
        /// Rebuilds the column count, the name lookup and the row count from the column slots.
        /// Where two columns share a name the first one is found by name.
        /// </summary>
        public void compileColumnLookup()
        {
            lock (addColumnLock)
            {
                // The count is the last filled slot plus one: slots [A, null, B, null] give 3,
                // with the null gap kept.
                int count = 0;
                for (int i = 0; i < columns.Length; i++)
                {
                    if (columns[i] != null)
                    {
                        count = i + 1;
                    }
                }
                columnCount = count;

                // After clearing, TryAdd keeps the first column of each name and skips later ones.
                columnLookup.Clear();
                for (int i = 0; i < count; i++)
                {
                    if (columns[i] == null || columnNames[i] == null)
                    {
                        continue;
                    }
                    columns[i].setCachedColumnIndex(i);
                    columnLookup.TryAdd(columnNames[i], columns[i]);
                }

                // Row count comes from the first filled slot. All output columns are expected to
                // have the same length.
                for (int i = 0; i < count; i++)
                {
                    if (columns[i] != null)
                    {
                        rowCount = columns[i].getRowCount();
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Columns of an imported reader whose name was already taken (the lookup refused them) are
        /// renamed to the first free "name_n" so that every column can be found.
        /// </summary>
        private void processFailedColumns(List<InMemoryColumnBase> failedColumns)
        {
            if (failedColumns == null)
            {
                return;
            }
            foreach (InMemoryColumnBase column in failedColumns)
            {
                string originalName = column.getColumnName();
                int suffix = 1;
                string newName = originalName + "_" + suffix.ToString();
                // Tries suffixes from 1 upward: with "id" and "id_1" taken, the column becomes
                // "id_2".
                while (!columnLookup.TryAdd(newName, column))
                {
                    suffix++;
                    newName = originalName + "_" + suffix.ToString();
                }
                // A cached index outside the name array renames only the lookup entry and the
                // column itself.
                int position = column.getCachedColumnIndex();
                if (position >= 0 && position < columnNames.Length)
                {
                    columnNames[position] = newName;
                }
                column.setName(newName);
                ConLogger.WriteLine("Column " + originalName + " appears more than once in table " + tableName + ", renamed to " + newName);
            }
        }

        /// <summary>Single row (or no row, when hasRow is false) output column holding value.</summary>
        public void processOutputGen<T>(String outputName, T value, string outputDatatype, int colPos, bool isNull, bool compileResult, bool hasRow) where T : IComparable<T>, IEquatable<T>
        {
            InMemoryColumn<T> newCol = new InMemoryColumn<T>();
            newCol.setDataType(outputDatatype);
            // hasRow false gives a column with no rows. For a reference T, a null value is stored
            // as NULL.
            newCol.configureConstantColumn(value, isNull || value == null, hasRow ? 1 : 0, compileResult);
            newCol.setName(getTableName(), outputName);
            addColumnFromQuery(outputName, newCol.getDataType(), newCol, colPos);
        }

        /// <summary>Single row output of a nullable aggregate (e.g. SUM over nullable values): null is NULL.</summary>
        public void processOutputGen<T>(String outputName, T? value, string outputDatatype, int colPos, bool isNull, bool compileResult, bool hasRow) where T : struct, IComparable<T>, IEquatable<T>
        {
            // A missing value is stored as default(T), flagged NULL.
            processOutputGen<T>(outputName, value.GetValueOrDefault(), outputDatatype, colPos, isNull || !value.HasValue, compileResult, hasRow);
        }

        /// <summary>Output column from the first records values of a nullable aggregate array (null is NULL).</summary>
        public void processOutputGen<T>(String outputName, T?[] results, int records, string outputDatatype, int colPos, bool compileResult) where T : struct, IComparable<T>, IEquatable<T>
        {
            InMemoryColumn<T> newCol = new InMemoryColumn<T>();
            newCol.setDataType(outputDatatype);
            for (int i = 0; i < records; i++)
            {
                newCol.Add(results[i].GetValueOrDefault(), !results[i].HasValue);
            }
            newCol.setName(getTableName(), outputName);
            if (compileResult)
            {
                newCol.compile();
            }
            addColumnFromQuery(outputName, newCol.getDataType(), newCol, colPos);
        }

        /// <summary>Output column with one row per value of the list.</summary>
        public void processOutputGen<T>(String outputName, List<T> results, string outputDatatype, int colPos, bool compileResult) where T : IComparable<T>, IEquatable<T>
        {
            InMemoryColumn<T> newCol = new InMemoryColumn<T>();
            newCol.setDataType(outputDatatype);
            for (int i = 0; i < results.Count; i++)
            {
                // The null test can only be true for reference types. Value types are never NULL
                // here.
                newCol.Add(results[i], results[i] == null);
            }
            newCol.setName(getTableName(), outputName);
            if (compileResult)
            {
                newCol.compile();
            }
            addColumnFromQuery(outputName, newCol.getDataType(), newCol, colPos);
        }

        /// <summary>Output column from the first records values of an aggregate array (one value per group).</summary>
        public void processOutputGen<T>(String outputName, T[] results, int records, string outputDatatype, int colPos, bool compileResult) where T : IComparable<T>, IEquatable<T>
        {
            InMemoryColumn<T> newCol = new InMemoryColumn<T>();
            newCol.setDataType(outputDatatype);
            for (int i = 0; i < records; i++)
            {
                newCol.Add(results[i], results[i] == null);
            }
            newCol.setName(getTableName(), outputName);
            if (compileResult)
            {
                newCol.compile();
            }
            addColumnFromQuery(outputName, newCol.getDataType(), newCol, colPos);
        }

        /// <summary>
        /// Output column from a block array (16384 values per block). With blockSizes the blocks are
        /// only partly filled (blockNumber blocks, blockSizes[i] values each), else records values are read in order.
        /// </summary>
        public void processOutputGen2D<T>(String outputName, T[][] results, int records, string outputDatatype, int colPos, int[] blockSizes, int blockNumber, bool compileResult, bool isDuplicate) where T : IComparable<T>, IEquatable<T>
        {
            InMemoryColumn<T> newCol = new InMemoryColumn<T>();
            newCol.setDataType(outputDatatype);
            if (blockSizes == null)
            {
                T[] block = null;
                for (int i = 0; i < records; i++)
                {
                    // i & 16383 is the offset in a block and i >> 14 the block: i = 20000 reads
                    // block 1, offset 3616. The block is fetched at offset 0, so values are read
                    // from 0 without gaps.
                    int offset = i & 0b11111111111111; // 16383
                    if (offset == 0)
                    {
                        block = results[i >> 14];
                    }
                    newCol.Add(block[offset], block[offset] == null);
                }
            }
            else
            {
                for (int node = 0; node < blockNumber; node++)
                {
                    T[] block = results[node];
                    // Only the first blockSizes[node] values of each of the first blockNumber
                    // blocks are read. Later blocks are ignored.
                    int s = blockSizes[node];
                    for (int rl = 0; rl < s; rl++)
                    {
                        newCol.Add(block[rl], block[rl] == null);
                    }
                }
            }
            newCol.setName(getTableName(), outputName);
            if (compileResult)
            {
                newCol.compile();
            }
            addColumnFromQuery(outputName, newCol.getDataType(), newCol, colPos);
        }

        /// <summary>As processOutputGen2D for a nullable aggregate (null is NULL).</summary>
        public void processOutputGen2D<T>(String outputName, T?[][] results, int records, string outputDatatype, int colPos, int[] blockSizes, int blockNumber, bool compileResult, bool isDuplicate) where T : struct, IComparable<T>, IEquatable<T>
        {
            InMemoryColumn<T> newCol = new InMemoryColumn<T>();
            newCol.setDataType(outputDatatype);
            if (blockSizes == null)
            {
                T?[] block = null;
                for (int i = 0; i < records; i++)
                {
                    int offset = i & 0b11111111111111; // 16383
                    if (offset == 0)
                    {
                        block = results[i >> 14];
                    }
                    newCol.Add(block[offset].GetValueOrDefault(), !block[offset].HasValue);
                }
            }
            else
            {
                for (int node = 0; node < blockNumber; node++)
                {
                    T?[] block = results[node];
                    int s = blockSizes[node];
                    for (int rl = 0; rl < s; rl++)
                    {
                        newCol.Add(block[rl].GetValueOrDefault(), !block[rl].HasValue);
                    }
                }
            }
            newCol.setName(getTableName(), outputName);
            if (compileResult)
            {
                newCol.compile();
            }
            addColumnFromQuery(outputName, newCol.getDataType(), newCol, colPos);
        }

        /// <summary>Output column of records rows all holding the same (constant) value.</summary>
        public void processOutputConst<T>(String outputName, T value, int records, string outputDatatype, int colPos, bool isNull, bool compileResult) where T : IComparable<T>, IEquatable<T>
        {
            InMemoryColumn<T> newCol = new InMemoryColumn<T>();
            newCol.setDataType(outputDatatype);
            newCol.configureConstantColumn(value, isNull || value == null, records, compileResult);
            newCol.setName(getTableName(), outputName);
            addColumnFromQuery(outputName, newCol.getDataType(), newCol, colPos);
        }

        /// <summary>Single row output of a grouped column: valueIndex points into xref (its last entry is NULL).</summary>
        public void processOutput<T>(String outputName, int valueIndex, string outputDatatype, T[] xref, int colPos, bool isNull, bool compileResult, bool hasRow) where T : IComparable<T>, IEquatable<T>
        {
            // Indexes from xref.Length - 1 up mean NULL: with xref of length 5, indexes 0 to 3 are
            // values and 4 is NULL.
            bool valueIsNull = isNull || valueIndex >= xref.Length - 1;
            T value = valueIsNull ? default(T) : xref[valueIndex];
            processOutputGen<T>(outputName, value, outputDatatype, colPos, valueIsNull, compileResult, hasRow);
        }

        // number of set bits of a COUNT DISTINCT bitmap, for value ids below cdValues only (id cdValues is NULL)
        private static int countBitmapBits(int[] bitmap, int cdValues)
        {
            if (bitmap == null)
            {
                return 0;
            }
            // Whole 32-bit words below cdValues: for cdValues 70, words 0 and 1 cover ids 0 to 63,
            // and 70 & 31 = 6 bits of word 2 cover ids 64 to 69. Id 70 (NULL) is not counted.
            int fullWords = Math.Min(bitmap.Length, cdValues >> 5);
            int count = 0;
            for (int w = 0; w < fullWords; w++)
            {
                // Cast to uint because a word with bit 31 set is negative as an int.
                count += BitOperations.PopCount((uint)bitmap[w]);
            }
            int remainingBits = cdValues & 31;
            // A bitmap shorter than the id range has no partial word to count.
            if (remainingBits > 0 && fullWords < bitmap.Length)
            {
                uint mask = (1u << remainingBits) - 1;
                count += BitOperations.PopCount(((uint)bitmap[fullWords]) & mask);
            }
            return count;
        }

        // distinct value ids of a bitmap plus a pending id list (not yet moved into the bitmap)
        private static int countDistinct(int[] bitmap, int[] listIds, int listCount, int cdValues)
        {
            int count = countBitmapBits(bitmap, cdValues);
            if (listIds == null || listCount == 0)
            {
                return count;
            }
            // Sorted in place so that duplicate ids sit together and each is counted once.
            Array.Sort(listIds, 0, listCount);
            int previous = -1;
            for (int i = 0; i < listCount; i++)
            {
                int id = listIds[i];
                if (id == previous)
                {
                    continue;
                }
                previous = id;
                // Ids from cdValues up are NULL and are not counted.
                if (id >= cdValues)
                {
                    continue;
                }
                // An id already set in the bitmap was counted by countBitmapBits.
                if (bitmap != null && (id >> 5) < bitmap.Length && (bitmap[id >> 5] & (1 << (id & 31))) != 0)
                {
                    continue;
                }
                count++;
            }
            return count;
        }

        // the same with the pending ids as a list of byte, ushort or int ids
        private static int countDistinct<L>(int[] bitmap, List<L> list, int cdValues) where L : struct, IConvertible
        {
            if (list == null)
            {
                return countBitmapBits(bitmap, cdValues);
            }
            int[] ids = SDListSorter.ToIntArray(list);
            return countDistinct(bitmap, ids, ids.Length, cdValues);
        }

        private void addCountDistinctColumn(String outputName, int[] counts, int records, int colPos, bool compileResult)
        {
            InMemoryColumn<int> newCol = new InMemoryColumn<int>();
            newCol.setDataType("System.Int32");
            for (int i = 0; i < records; i++)
            {
                // Counts are never NULL: a group with no values gives 0.
                newCol.Add(counts[i], false);
            }
            newCol.setName(getTableName(), outputName);
            if (compileResult)
            {
                newCol.compile();
            }
            addColumnFromQuery(outputName, newCol.getDataType(), newCol, colPos);
        }

        /// <summary>Single row COUNT DISTINCT: the bits of the (already NULL-cleaned) value id bitmap.</summary>
        public void processOutputCD(String outputName, int[] bitmap, int colPos, bool compileResult, bool hasRow)
        {
            // The NULL bit is already cleared, so every set bit is counted, with no cdValues
            // limit.
            int count = bitmap == null ? 0 : BitCounter.CountBitsParallel(bitmap);
            processOutputGen<int>(outputName, count, "System.Int32", colPos, false, compileResult, hasRow);
        }

        // COUNT DISTINCT of each group row (array grouping): bitmap and/or pending id list of the row
        private static int[] countDistinctRows<L>(int[][] bitmaps, List<L>[] lists, int records, int cdValues) where L : struct, IConvertible
        {
            int[] counts = new int[records];
            for (int i = 0; i < records; i++)
            {
                counts[i] = countDistinct(bitmaps[i], lists == null ? null : lists[i], cdValues);
            }
            return counts;
        }

        // the same for hash grouping, whose rows are kept in blocks of 16384
        private static int[] countDistinctRows<L>(int[][][] bitmaps, List<L>[][] lists, int records, int cdValues) where L : struct, IConvertible
        {
            int[] counts = new int[records];
            for (int i = 0; i < records; i++)
            {
                // Block i >> 14, offset i & 16383. A missing list block means that group has no
                // pending ids.
                List<L>[] listBlock = lists == null ? null : lists[i >> 14];
                counts[i] = countDistinct(bitmaps[i >> 14][i & 16383], listBlock == null ? null : listBlock[i & 16383], cdValues);
            }
            return counts;
        }

        /// <summary>COUNT DISTINCT per group (array grouping): bitmap and/or pending id list of each group row.</summary>
        public void processOutputCD(String outputName, int[][] bitmaps, List<byte>[] lists, int records, int colPos, bool compileResult, int cdValues)
        {
            addCountDistinctColumn(outputName, countDistinctRows(bitmaps, lists, records, cdValues), records, colPos, compileResult);
        }

        public void processOutputCD(String outputName, int[][] bitmaps, List<ushort>[] lists, int records, int colPos, bool compileResult, int cdValues)
        {
            addCountDistinctColumn(outputName, countDistinctRows(bitmaps, lists, records, cdValues), records, colPos, compileResult);
        }

        public void processOutputCD(String outputName, int[][] bitmaps, List<int>[] lists, int records, int colPos, bool compileResult, int cdValues)
        {
            addCountDistinctColumn(outputName, countDistinctRows(bitmaps, lists, records, cdValues), records, colPos, compileResult);
        }

        /// <summary>COUNT DISTINCT per group (hash grouping): rows are kept in blocks of 16384.</summary>
        public void processOutputCD(String outputName, int[][][] bitmaps, List<byte>[][] lists, int records, int colPos, int cdValues, bool compileResult)
        {
            addCountDistinctColumn(outputName, countDistinctRows(bitmaps, lists, records, cdValues), records, colPos, compileResult);
        }

        public void processOutputCD(String outputName, int[][][] bitmaps, List<ushort>[][] lists, int records, int colPos, int cdValues, bool compileResult)
        {
            addCountDistinctColumn(outputName, countDistinctRows(bitmaps, lists, records, cdValues), records, colPos, compileResult);
        }

        public void processOutputCD(String outputName, int[][][] bitmaps, List<int>[][] lists, int records, int colPos, int cdValues, bool compileResult)
        {
            addCountDistinctColumn(outputName, countDistinctRows(bitmaps, lists, records, cdValues), records, colPos, compileResult);
        }

        // distinct values collected for a group; a NULL (for reference types) is not counted
        private static int countDistinctSet<T>(HashSet<T> set)
        {
            if (set == null)
            {
                return 0;
            }
            int count = set.Count;
            // default(T) == null holds only for reference and nullable types: the set {"a", null,
            // "b"} counts 2.
            if (default(T) == null && set.Contains(default(T)))
            {
                count--;
            }
            return count;
        }

        /// <summary>Single row COUNT DISTINCT of an expression: the size of the value set.</summary>
        public void processOutputCDC<T>(String outputName, HashSet<T> set, int colPos, bool compileResult, bool hasRow)
        {
            processOutputGen<int>(outputName, countDistinctSet(set), "System.Int32", colPos, false, compileResult, hasRow);
        }

        /// <summary>COUNT DISTINCT of an expression per group (array grouping).</summary>
        public void processOutputCDC<T>(String outputName, HashSet<T>[] sets, int records, int colPos, bool compileResult)
        {
            int[] counts = new int[records];
            for (int i = 0; i < records; i++)
            {
                counts[i] = countDistinctSet(sets[i]);
            }
            addCountDistinctColumn(outputName, counts, records, colPos, compileResult);
        }

        /// <summary>COUNT DISTINCT of an expression per group (hash grouping, blocks of 16384 rows).</summary>
        public void processOutputCDC<T>(String outputName, HashSet<T>[][] sets, int records, int colPos, bool compileResult)
        {
            int[] counts = new int[records];
            for (int i = 0; i < records; i++)
            {
                HashSet<T>[] block = sets[i >> 14];
                // A missing block gives a count of 0 for its groups.
                counts[i] = block == null ? 0 : countDistinctSet(block[i & 16383]);
            }
            addCountDistinctColumn(outputName, counts, records, colPos, compileResult);
        }
    }
}
