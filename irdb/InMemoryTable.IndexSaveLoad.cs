/*
 * Sorts a table's rows by one or more ORDER BY fields, manages a clustered index on one column,
 * and moves a table to and from a binary stream, CSV text and an ADODB recordset. Sorting packs
 * each row's per-column sort positions into one numeric key, sorts the keys together with an
 * identity array of row positions, then hands that permutation to every column's remap. A
 * clustered index is just the column name in clusteredOn plus an InMemoryIndex built on that
 * column; save writes the name and loadInMemoryTable rebuilds the index without re-sorting. The
 * binary layout is table name, visible column count, clustered column name or an empty string,
 * then each visible column in table order, and the loader reads those fields back in the same
 * order.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.Caching;
using System.Text;
using Antlr4.Runtime.Misc;
using irdb.io;
using irdb.sort;

namespace irdb
{
    public partial class InMemoryTable
    {
        /// <summary>
        /// With calculateRowValuesOnly set, only the composite keys are built and returned in
        /// outputRowValues, and the table is left unsorted; otherwise the rows are reordered in
        /// place. Returns at once when orderList is empty, leaving outputs at null, 0 and empty
        /// strings. Fields whose colPosition lies outside 0..columnCount-1 are dropped from
        /// sortColumns. A non-empty errorText on return means the sort stopped early.
        /// </summary>
        public void sortTable(List<OrderField> orderList, bool calculateRowValuesOnly, out object outputRowValues, out double outputMultiplicity, out string errorText, out string debugText, bool nullsLast = false)
        {
            debugText = "";
            errorText = "";
            outputRowValues = null;
            outputMultiplicity = 0;
            if (orderList.Count == 0)
                return;

            if (!calculateRowValuesOnly)
                deClone(); //ensure we have our own columns so table sorting doesn't attempt to create new columns.

            // Per accepted field: the column, its direction, the key group it falls in and its
            // collation name; only the first loop_end entries get filled.
            InMemoryColumnBase[] sortColumns = new InMemoryColumnBase[orderList.Count];
            OrderDir[] sortDirs = new OrderDir[orderList.Count];
            int[] grouping = new int[orderList.Count];
            string[] collation = new string[orderList.Count]; 
            // Group number used by BigSort; a new group starts whenever the running product of
            // column radixes would pass 9E18, so each group's key fits in a long.
            int groupings = 1;

            // Running product of (1 + valueCount) inside the current group only; it restarts when
            // a new group begins.
            double maxValue = 1; 
            // Upper bound on the work of the BigInteger path, rows times (fields + 1); computed in
            // long so a large table cannot overflow int. For example 10000 rows and 3 fields give
            // 40000, which takes the BigInteger path if the key is too wide for long.
            long maxSumValues = (long)rowCount * (long) (orderList.Count + 1);

            int loop_end = 0;
            // Product of every column's radix across all fields, so it bounds the largest
            // composite key. With two columns whose value counts are 3 and 5 it is 4 * 6 = 24.
            double add_multiplicity = 1; 

            foreach (OrderField field in orderList)
            {
                // Out-of-range positions are skipped silently, so loop_end counts only the fields
                // that were kept.
                if (field.colPosition >= 0 && field.colPosition < columnCount)
                {
                    sortColumns[loop_end] = getColumn(field.colPosition);
                    sortDirs[loop_end] = field.dir;
                    // Radix 1 + valueCount leaves room for one digit per distinct value plus one
                    // more, so a column with 3 values contributes digits 0..3.
                    add_multiplicity *= 1 + sortColumns[loop_end].getValueCount();

                    grouping[loop_end] = groupings;
                    collation[loop_end] = field.collation;

                    maxValue = maxValue * (1 + sortColumns[loop_end].getValueCount());
                    // Example: two columns of 1E10 values each; after the first maxValue is about
                    // 1E10 and stays in group 1, after the second it would be about 1E20, so group
                    // 2 starts with maxValue reset to that column's radix alone.
                    if (maxValue > 9E18)
                    {
                        groupings++;
                        maxValue = (1 + sortColumns[loop_end].getValueCount());
                        grouping[loop_end] = groupings;
                    }
                    loop_end++;
                }
            }

            //handle string collations.
            for (int i = 0; i < loop_end; i++)
            {
                // Collated string columns are re-sorted before any key is built, because the keys
                // come from each column's sort index.
                if (collation[i] != null)
                {
                    // A false return clears the collation so the restore loop at the end skips
                    // this column.
                    if (!sortColumns[i].resortStringColumns(collation[i], out errorText))
                        collation[i] = null;

                    // Leaves before the table has been touched, so a collation error does not
                    // leave rows half sorted.
                    if (errorText.Length > 0)
                        return;
                }
            }

            // Reported even when the sort returns early further on, so callers can see which key
            // width was chosen.
            outputMultiplicity = add_multiplicity;
            Timer setupTime = new Timer("Sort_Setup");
            Timer sortTime = new Timer("Sort_Array");
            Timer remapTime = new Timer("Sort_Remap");
            // Starts as the identity 0..rowCount-1 and is sorted alongside the keys, so afterwards
            // entry k holds the original row index that now belongs at position k.
            int[] currentPos = new int[rowCount];

            if (!InMemoryDatabase.DisableTimers)
                setupTime.start();

            // Key width is chosen from the bound: below 4E9 the key fits in a uint, whose maximum
            // is about 4.29E9. The 24 of the two-column example takes this path.
            if (add_multiplicity < 4E9)
            {
                // One key per row, all starting at zero; only indexes 0..rowCount-1 are sorted.
                uint[] rowValues = new uint[rowCount + 1];

                // Rows are split into 100 contiguous, disjoint ranges, so parallel tasks never
                // write the same key or currentPos slot.
                int parallel_chunks = 100;
                int mainLoopStart = 0;
                int mainLoopEnd = rowCount;

                System.Threading.Tasks.Parallel.For(0, parallel_chunks, ParallelHelper.getParallelOptions(), (i) =>
                {
                    // The multiply is done in long so rowCount * i cannot overflow int. With 250
                    // rows, chunk 0 covers 0..1, chunk 1 covers 2..4 and chunk 99 covers 247..249,
                    // ending exactly at rowCount.
                    int loop_start = mainLoopStart + (int)(rowCount * ((long)i) / parallel_chunks);
                    int loop_end = mainLoopStart + (int)(rowCount * ((long)i + 1) / parallel_chunks);
                    if (i == parallel_chunks)
                        loop_end = mainLoopEnd;

                    // Builds a mixed-radix number, most significant field first: add this field's
                    // digit, then multiply by the next field's radix. With value counts 3 and 5, a
                    // row with indexes 2 and 4 gets (2 * 6) + 4 = 16, and one with indexes 1 and 5
                    // gets 6 + 5 = 11, so it sorts first.
                    for (int iSort = 0; iSort < orderList.Count; iSort++)
                    {
                        OrderDir localSortDir = sortDirs[iSort];
                        InMemoryColumnBase localColumn = sortColumns[iSort];
                        uint iSort1Values = 0;
                        // The last field gets no multiplier, so it becomes the lowest digit.
                        if (iSort < orderList.Count - 1)
                            iSort1Values = (uint)(1 + sortColumns[iSort + 1].getValueCount());

                        int localvalueCount = localColumn.getValueCount();

                        //sum the values onto every row in sort order
                        for (int iRow = loop_start; iRow < loop_end; iRow++)
                        {
                            // nullsLast chooses a different per-column index so that nulls land
                            // after the other values.
                            if (nullsLast)
                            {
                                // Descending order flips the digit to valueCount - index, so with
                                // 3 values an index of 2 becomes 1 and the largest value gets the
                                // smallest digit.
                                if (localSortDir == OrderDir.DESC)
                                    rowValues[iRow] += (uint)(localvalueCount - localColumn.getSortIndexNullLast(iRow));//descending order
                                else
                                    rowValues[iRow] += (uint)localColumn.getSortIndexNullLast(iRow);
                            }
                            else
                            {
                                if (localSortDir == OrderDir.DESC)
                                    rowValues[iRow] += (uint)(localvalueCount - localColumn.getSortIndex(iRow));//descending order
                                else
                                    rowValues[iRow] += (uint)localColumn.getSortIndex(iRow);
                            }

                            // Because multiplication comes after every field except the last,
                            // earlier fields outweigh any combination of later ones.
                            if (iSort < orderList.Count - 1)
                                rowValues[iRow] = rowValues[iRow] * iSort1Values;
                        }
                    }

                    //create a unique array "pointing" to the original array position
                    for (int iRow = loop_start; iRow < loop_end; ++iRow)
                        currentPos[iRow] = iRow;
                });

                if (!InMemoryDatabase.DisableTimers)
                    setupTime.stop();

                // The key array is published before sorting, so in row-values-only mode the caller
                // gets keys in original row order.
                outputRowValues = rowValues;
                // Returns before any sorting or remapping, which is why deClone was skipped at the
                // top in this mode.
                if (calculateRowValuesOnly)
                    return;

                //we can finally sort it (and the pointer array with it!) using the sum of values 
                if (!InMemoryDatabase.DisableTimers)
                    sortTime.start();

                // Both calls sort keys and currentPos over the same range, so the permutation
                // follows the keys; machines with fewer than four processors use the
                // single-threaded Array.Sort.
                if (Environment.ProcessorCount < 4)
                    Array.Sort(rowValues, currentPos, 0, rowCount);
                else
                    PQuickSortKV.QuicksortParallel(rowValues, currentPos, 0, rowCount);

                if (!InMemoryDatabase.DisableTimers)
                    sortTime.stop(); 
            }
            else if (add_multiplicity < 9E18)
            {
                // Bound between 4E9 and 9E18: the same key building as the uint path, but in long,
                // whose maximum is about 9.22E18.
                long[] rowValues = new long[rowCount + 1];
                int parallel_chunks = 100;
                int mainLoopStart = 0;
                int mainLoopEnd = rowCount;

                System.Threading.Tasks.Parallel.For(0, parallel_chunks, ParallelHelper.getParallelOptions(), (i) =>
                {
                    int loop_start = mainLoopStart + (int)(rowCount * ((long)i) / parallel_chunks);
                    int loop_end = mainLoopStart + (int)(rowCount * ((long)i + 1) / parallel_chunks);
                    if (i == parallel_chunks)
                        loop_end = mainLoopEnd;

                    for (int iSort = 0; iSort < orderList.Count; iSort++)
                    {
                        OrderDir localSortDir = sortDirs[iSort];
                        InMemoryColumnBase localColumn = sortColumns[iSort];
                        // The next field's radix is kept in a long here, so the multiply below
                        // runs in 64 bits.
                        long iSort1Values = 0;
                        if (iSort < orderList.Count - 1)
                            iSort1Values = (uint)(1 + sortColumns[iSort + 1].getValueCount());

                        int localvalueCount = localColumn.getValueCount();

                        //sum the values onto every row in sort order
                        for (int iRow = loop_start; iRow < loop_end; iRow++)
                        {
                            if (nullsLast)
                            {
                                if (localSortDir == OrderDir.DESC)
                                    rowValues[iRow] += (localvalueCount - localColumn.getSortIndexNullLast(iRow));//descending order
                                else
                                    rowValues[iRow] += localColumn.getSortIndexNullLast(iRow);
                            }
                            else
                            {
                                if (localSortDir == OrderDir.DESC)
                                    rowValues[iRow] += (localvalueCount - localColumn.getSortIndex(iRow));//descending order
                                else
                                    rowValues[iRow] += localColumn.getSortIndex(iRow);
                            }

                            if (iSort < orderList.Count - 1)
                                rowValues[iRow] = rowValues[iRow] * iSort1Values;
                        }
                    }

                    //create a unique array "pointing" to the original array position
                    for (int iRow = loop_start; iRow < loop_end; ++iRow)
                        currentPos[iRow] = iRow;
                });

                if (!InMemoryDatabase.DisableTimers)
                    setupTime.stop();

                outputRowValues = rowValues;
                if (calculateRowValuesOnly)
                    return;

                //we can finally sort it (and the pointer array with it!) using the sum of values 
                if (!InMemoryDatabase.DisableTimers)
                    sortTime.start();

                if (Environment.ProcessorCount < 4)
                    Array.Sort(rowValues, currentPos, 0, rowCount);
                else
                    PQuickSortKV.QuicksortParallel(rowValues, currentPos, 0, rowCount);

                if (!InMemoryDatabase.DisableTimers)
                    sortTime.stop();
            }
            else if (maxSumValues < 200000)
            {
                // Key too wide for long but the table is small enough (maxSumValues under 200000)
                // for arbitrary-precision keys; the key building is the same, done in BigInteger.
                System.Numerics.BigInteger[] rowValues = new System.Numerics.BigInteger[rowCount+1];
                int parallel_chunks = 100;
                int mainLoopStart = 0;
                int mainLoopEnd = rowCount;

                System.Threading.Tasks.Parallel.For(0, parallel_chunks, ParallelHelper.getParallelOptions(), (i) =>
                {
                    int loop_start = mainLoopStart + (int)(rowCount * ((long)i) / parallel_chunks);
                    int loop_end = mainLoopStart + (int)(rowCount * ((long)i + 1) / parallel_chunks);
                    if (i == parallel_chunks)
                        loop_end = mainLoopEnd;

                    for (int iSort = 0; iSort < orderList.Count; iSort++)
                    {
                        OrderDir localSortDir = sortDirs[iSort];
                        InMemoryColumnBase localColumn = sortColumns[iSort];
                        long iSort1Values = 0;
                        if (iSort < orderList.Count - 1)
                            iSort1Values = (uint)(1 + sortColumns[iSort + 1].getValueCount());

                        int localvalueCount = localColumn.getValueCount();

                        //sum the values onto every row in sort order
                        for (int iRow = loop_start; iRow < loop_end; iRow++)
                        {
                            if (nullsLast)
                            {
                                if (localSortDir == OrderDir.DESC)
                                    rowValues[iRow] += (System.Numerics.BigInteger)(localvalueCount - localColumn.getSortIndexNullLast(iRow));//descending order
                                else
                                    rowValues[iRow] += (System.Numerics.BigInteger)localColumn.getSortIndexNullLast(iRow);
                            }
                            else
                            {
                                if (localSortDir == OrderDir.DESC)
                                    rowValues[iRow] += (System.Numerics.BigInteger)(localvalueCount - localColumn.getSortIndex(iRow));//descending order
                                else
                                    rowValues[iRow] += (System.Numerics.BigInteger)localColumn.getSortIndex(iRow);
                            }

                            if (iSort < orderList.Count - 1)
                                rowValues[iRow] = rowValues[iRow] * (System.Numerics.BigInteger)iSort1Values;
                        }
                    }

                    //create a unique array "pointing" to the original array position
                    for (int iRow = loop_start; iRow < loop_end; ++iRow)
                        currentPos[iRow] = iRow;
                });

                if (!InMemoryDatabase.DisableTimers)
                    setupTime.stop();

                outputRowValues = rowValues;
                if (calculateRowValuesOnly)
                    return;

                //we can finally sort it (and the pointer array with it!) using the sum of values 
                if (!InMemoryDatabase.DisableTimers)
                    sortTime.start();

                if (Environment.ProcessorCount < 4)
                    Array.Sort(rowValues, currentPos, 0, rowCount);
                else
                    PQuickSortKV.QuicksortParallel(rowValues, currentPos, 0, rowCount);

                if (!InMemoryDatabase.DisableTimers)
                    sortTime.stop();
            }
            else //need to do bigsort
            {
                //now sort. 
                BigSort bs = new BigSort(groupings,sortColumns,sortDirs,grouping,orderList.Count, rowCount, setupTime, sortTime, calculateRowValuesOnly, currentPos, nullsLast);
                // BigSort gets the per-field groups and the currentPos array and does the sort
                // itself; a null result or any errorText ends the method before columns are
                // remapped.
                object outputRowValuesBig = bs.compileAndExecute(bs, out errorText, out debugText);
                if (outputRowValuesBig == null || errorText.Length > 0)
                {
                    return;
                }
                else if (outputRowValuesBig != null)
                {
                    // In row-values-only mode the object BigSort returned is handed back and the
                    // method ends before remapping.
                    outputRowValues = outputRowValuesBig;
                    if (calculateRowValuesOnly)
                        return;
                }

            }

            if (!InMemoryDatabase.DisableTimers)
                remapTime.start();

            // Every column, including ones that were not sort fields, is given the same
            // permutation so rows stay aligned across columns; columns are independent, so they
            // are remapped in parallel.
            System.Threading.Tasks.Parallel.For(0, columnCount, ParallelHelper.getParallelOptions(), (c) =>
            {
                columns[c].remap(currentPos);
            });

            if (!InMemoryDatabase.DisableTimers)
            { 
                remapTime.stop();
                // Timings are printed only when host logging and the column sort timing flag are
                // both on.
                if (InMemoryDBHost.LogTimings && InMemoryDatabase.DISPLAY_COLUMN_SORT_TIMINGS)
                {
                    setupTime.displayTimings();
                    sortTime.displayTimings();
                    remapTime.displayTimings();
                }
            }

            // After the remap, each column whose collation re-sort succeeded gets the
            // argument-less resortStringColumns call, matching the collated call made before the
            // keys were built.
            for (int i = 0; i < loop_end; i++)
            {
                if (collation[i] != null)
                {
                    sortColumns[i].resortStringColumns();
                    if (errorText.Length > 0)
                        return;
                }
            }
        }

        /// <summary>
        /// Public entry point: always sorts the table on the column before building the index.
        /// </summary>
        public void createClusteredIndex(String columnName)
        {
            createClusteredIndex(columnName, true);
        }

        /// <summary>
        /// Throws if the column name is unknown. Any existing clustered index is dropped before the
        /// new one is set up. needToSortTable is false when loading from disk, where rows were
        /// saved already in clustered order.
        /// </summary>
        private void createClusteredIndex(String columnName, bool needToSortTable)
        {
            int columnPos = getColumnIndex(columnName);
            if (columnPos < 0)
                throw new Exception("Column " + columnName + " not found in Table. Could not create Clustered Index ");

            if (clusteredOn != null)
            {
                clusteredOn = null;
                clusteredIndex = null;
            }

            // Builds one ascending field on the clustered column and passes it to the sortTable
            // overload that takes an order list and a flag.
            if (needToSortTable)
            {
                List<OrderField> ordList = new List<OrderField>();
                OrderField ordField = new OrderField();
                ordField.colPosition = columnPos;
                ordField.dir = OrderDir.ASC;
                ordList.Add(ordField);
                sortTable(ordList, true);
            }

            clusteredOn = columnName;
            //the index is dependent on the clusteredOn being set. 
            InMemoryIndex tmpIndex = new InMemoryIndex(getColumn(columnName));
            clusteredIndex = tmpIndex;
        }

        /// <summary>
        /// True whenever a clustered column name is set, even if the index object itself has not
        /// been built yet.
        /// </summary>
        public bool hasClusteredIndex()
        {
            if (clusteredOn != null)
                return true;
            return false;
        }

        /// <summary>
        /// Builds the index lazily when only the clustered column name is known, loading that
        /// column through db first if it is not in memory yet.
        /// </summary>
        public InMemoryIndex getClusteredIndex(InMemoryDatabase db)
        {
            if (clusteredIndex == null && clusteredOn != null)
            {
                InMemoryColumnBase localClusteredColumn = getColumn(clusteredOn);

                if (localClusteredColumn == null)
                    throw new Exception("Could not find clustered column " + clusteredOn + " in table");
                
                // The column load happens outside the lock, so several threads may ask db to load
                // the same column.
                if (!localClusteredColumn.isLoaded())
                    db.loadColumn(localClusteredColumn);

                // Checked a second time under the lock so that racing threads keep the first index
                // built and do not replace it.
                lock (this)
                {
                    if (clusteredIndex == null) //multiple threads could be calling this, just allow the first one to create the index. 
                        clusteredIndex = new InMemoryIndex(localClusteredColumn);
                }
            }

            return clusteredIndex;
        }

        /// <summary>
        /// Goes through getColumn with clusteredOn as it stands, including when it is null.
        /// </summary>
        public InMemoryColumnBase getClusteredColumn()
        {
            return getColumn(clusteredOn); 
        }

        /// <summary>
        /// Takes over the clustered column name and index from a table with the same row count;
        /// throws if the counts differ or this table has no column of that name. Afterwards both
        /// tables refer to the same index object.
        /// </summary>
        public void reuseClusteredIndex(InMemoryTable previousTable)
        {
            if (previousTable.clusteredOn != null)
            {
                if (previousTable.rowCount != rowCount || getColumn(previousTable.clusteredOn) == null)
                    throw new Exception("Clustered Index cannot be reused in table " + previousTable.getTableName());

                clusteredOn = previousTable.clusteredOn;
                clusteredIndex = previousTable.clusteredIndex;
            }
        }

        /// <summary>
        /// Fills the tables once, guarded by bitMasksSetup: entry n has the low n bits set, so
        /// bitMasks[3] is 7 and bitMasks[0] is 0. bitMasks covers 0..30 in int and bitMasksL covers
        /// 0..62 in ulong.
        /// </summary>
        public void setupBitmasks()
        {
            if (!bitMasksSetup)
            {
                bitMasks = new int[31]; bitMasks[0] = 0; for (int iMask = 1; iMask < 31; iMask++) bitMasks[iMask] = (bitMasks[iMask - 1] << 1) + 1;
                bitMasksL = new ulong[63]; bitMasksL[0] = 0; for (int iMask = 1; iMask < 63; iMask++) bitMasksL[iMask] = (bitMasksL[iMask - 1] << 1) + 1;
                bitMasksSetup = true;
            }
        }

        /// <summary>
        /// Full save of the table structure and column data.
        /// </summary>
        public bool save(BinaryWriterArray writer)
        {
            return save(writer, false);
        }

        /// <summary>
        /// Writes the same header and column entries but with metaDataOnly set for each column
        /// writer.
        /// </summary>
        public bool saveMetaData(BinaryWriterArray writer)
        {
            return save(writer, true);
        }

        /// <summary>
        /// Hidden columns are not counted; save writes this count and the loader reads exactly that
        /// many columns back.
        /// </summary>
        public int getPermanentColumnCount()
        {
            int permCount = 0; 
            for (int i = 0; i < columnCount; i++)
            {
                if (!columns[i].isHidden())
                    permCount++; 
            }
            return permCount; 
        }

        /// <summary>
        /// Writes the header, then each visible column through ColumnWriter. Returns true in every
        /// case shown here.
        /// </summary>
        private bool save(BinaryWriterArray writer, bool metaDataOnly)
        {
            BlockTable blockTable = null;

            TableTimers timers = null;

            // Timers exist only when both conditions hold, and the same test guards stopping them
            // below.
            if (!InMemoryDatabase.DisableTimers && TRACK_IO_TIMINGS)
            {
                timers = new TableTimers(tableName);
                timers.total.start();
            }

            // The name is printed only when the writer has no columnStarts.
            if (InMemoryDatabase.DisplayTableNamesToConsoleWhenWriting && writer.columnStarts == null)
                ConLogger.WriteLine("Writing Table " + tableName);

            if (DEBUG_IO)
                ConLogger.WriteLine(writer.BaseStream.Position); 

            // A full save compiles the table first if needed; a metadata save skips compiling.
            if (!metaDataOnly)
            {
                if (!isCompiled)
                    compileTable();
            }

            // The header order written here must match the reads in loadInMemoryTable: name,
            // column count, clustered name.
            writer.Write(tableName); 
       
            int permanentColumns = getPermanentColumnCount();
            writer.Write(permanentColumns);

            // An empty string stands for no clustered index; the loader turns it back into null.
            if (clusteredOn == null)
                writer.Write("");
            else
                writer.Write(clusteredOn);

            // When block statistics are collected, each column's stream position is recorded just
            // before that column is written, so its start in the output can be located later.
            if (writer.blockStats != null)
            {
                blockTable = new BlockTable(tableName, permanentColumns, clusteredOn == null ? "" : clusteredOn, rowCount); 
                writer.blockStats.addTable(blockTable);
            }

            for (int i = 0; i < columnCount; i++)
            {
                InMemoryColumnBase localColumn = columns[i];
                if (!localColumn.isHidden()) //hidden columns are non-perm columns that accidentally get attached to table
                {
                    if (blockTable != null)
                    {
                        BlockColumn blockColumn = new BlockColumn(tableName,
                            localColumn.getColumnName(),
                            localColumn.getDataType(),
                            writer.BaseStream.Position,
                            localColumn.getProperties());
                        blockTable.add(blockColumn);
                    }
                    // The visibility filter here matches getPermanentColumnCount, so the count in
                    // the header equals the number of columns written.
                    ColumnWriter.writeColumn(tableName, localColumn, writer, metaDataOnly, timers);
                }
            }

            if (!InMemoryDatabase.DisableTimers && TRACK_IO_TIMINGS)
            {
                timers.total.stop();
                InMemoryDatabase.saveTimers.addElapsed(timers);
                if (DISPLAY_IO_TIMINGS)
                    timers.displayTimings();
            }

            return true;
        }

        /// <summary>
        /// Does nothing when statsText is null. Hidden columns are skipped and visible ones are
        /// numbered from 1, so the numbers can differ from column positions.
        /// </summary>
        public void genStatsText(StringBuilder statsText)
        {
            int localCount = 1;
            if (statsText != null)
            {
                for (int c = 0; c < columnCount; c++)
                {

                    InMemoryColumnBase localColumn = columns[c];
                    if (!localColumn.isHidden())
                    {
                        statsText.AppendLine("Column " + localCount + " " + localColumn.getColumnName() + " with datatype " + datatype_enum[c].ToString2());
                        localCount++;
                    }
                }
            }
        }

        /// <summary>
        /// Prints every column, hidden ones included, as CSV to the console log: header names in
        /// double quotes with embedded quotes doubled, then one line per row.
        /// </summary>
        public void displayCSV()
        {            
            for (int iColumn = 0; iColumn < columnCount; iColumn++)
            {
                if (iColumn > 0)
                    ConLogger.Write(",");
                InMemoryColumnBase localColumn = columns[iColumn];
                ConLogger.Write("\""); 
                ConLogger.Write(localColumn.getColumnName().Replace("\"", "\"\""));
                ConLogger.Write("\"");
            }
            ConLogger.Write("\r\n");
            for (int r = 0; r < rowCount; r++)
            {
                for (int iColumn = 0; iColumn < columnCount; iColumn++)
                {
                    if (iColumn > 0)
                        ConLogger.Write(",");
                    InMemoryColumnBase localColumn = columns[iColumn];                    
                    // A null cell is written as nothing between the commas.
                    if (!localColumn.isRowNull(r))
                    {
                        // Strings are always quoted, with embedded quotes doubled so the field can
                        // be read back.
                        if (datatype_enum[iColumn] == DataTypes.STRING)
                        { 
                            String value = ((InMemoryColumn<String>)localColumn).getValue(r);
                            ConLogger.Write("\"");
                            ConLogger.Write(value.Replace("\"", "\"\"")); 
                            ConLogger.Write("\"");
                        } 
                        else if (datatype_enum[iColumn] == DataTypes.DATETIME)
                        { 
                            double dateValue = ((InMemoryColumn<double>)localColumn).getValue(r);
                            // Date-times are stored as OLE Automation doubles; a whole value such
                            // as 2.0 prints as a date only, while 2.5 also prints a time of day.
                            if (dateValue == ((int)dateValue))
                                ConLogger.Write(DateTime.FromOADate(dateValue).ToShortDateString());
                            else
                                ConLogger.Write(DateTime.FromOADate(dateValue));
                        }
                        else
                            ConLogger.Write(localColumn.getValueObj(r).ToString());
                    }
                }
                ConLogger.Write("\r\n");
            }           
        }

        /// <summary>
        /// Writes the same layout as displayCSV to sw, but formats dates and numbers with the
        /// database's culture and quotes numeric text that contains a comma.
        /// </summary>
        public void saveCSV(System.IO.StreamWriter sw)
        {
            // Use the database's default culture so the output does not depend on the host machine's locale.
            var culture = InMemoryDatabase.defaultCulture;

            for (int iColumn = 0; iColumn < columnCount; iColumn++)
            {
                if (iColumn > 0)
                    sw.Write(",");
                InMemoryColumnBase localColumn = columns[iColumn];
                sw.Write("\"");
                sw.Write(localColumn.getColumnName().Replace("\"", "\"\""));
                sw.Write("\"");
            }
            sw.Write("\r\n");
            for (int r = 0; r < rowCount; r++)
            {
                for (int iColumn = 0; iColumn < columnCount; iColumn++)
                {
                    if (iColumn > 0)
                        sw.Write(",");
                    InMemoryColumnBase localColumn = columns[iColumn];                    
                    if (!localColumn.isRowNull(r))
                    {
                        var localDataType = datatype_enum[iColumn];
                        switch (localDataType)
                        {
                            case DataTypes.STRING:
                                {
                                    String value = ((InMemoryColumn<String>)localColumn).getValue(r);
                                    sw.Write("\"");
                                    sw.Write(value.Replace("\"", "\"\""));
                                    sw.Write("\"");                                
                                    break;
                                }
                            // Same whole-number test as displayCSV: the short date pattern "d"
                            // when there is no time part, otherwise the culture's full date and
                            // time.
                            case DataTypes.DATETIME:
                                {
                                    double dateValue = ((InMemoryColumn<double>)localColumn).getValue(r);
                                    if (dateValue == ((int)dateValue))
                                        sw.Write(DateTime.FromOADate(dateValue).ToString("d", culture));
                                    else
                                        sw.Write(DateTime.FromOADate(dateValue).ToString(culture));
                                    break;
                                }
                            case DataTypes.DOUBLE:
                                {
                                    double value = ((InMemoryColumn<double>)localColumn).getValue(r);                                    
                                    // A culture whose decimal or group separator is a comma, which
                                    // would give text such as 1,5, would split the field, so such
                                    // text is wrapped in quotes.
                                    string formatted = value.ToString(culture);
                                    if (formatted.IndexOf(',') >= 0)
                                    {
                                        sw.Write("\"");
                                        sw.Write(formatted);
                                        sw.Write("\"");
                                    }
                                    else
                                        sw.Write(formatted);
                                    break;
                                }
                            case DataTypes.DECIMAL:
                                {
                                    decimal value = ((InMemoryColumn<decimal>)localColumn).getValue(r);
                                    string formatted = value.ToString(culture);
                                    if (formatted.IndexOf(',') >= 0)
                                    {
                                        sw.Write("\"");
                                        sw.Write(formatted);
                                        sw.Write("\"");
                                    }
                                    else
                                        sw.Write(formatted);                                    
                                    break;
                                }
                            case DataTypes.FLOAT:
                                {
                                    float value = ((InMemoryColumn<float>)localColumn).getValue(r);
                                    string formatted = value.ToString(culture);
                                    if (formatted.IndexOf(',') >= 0)
                                    {
                                        sw.Write("\"");
                                        sw.Write(formatted);
                                        sw.Write("\"");
                                    }
                                    else
                                        sw.Write(formatted);                                    
                                    break;
                                }
                            case DataTypes.INT64:
                                {
                                    Int64 value = ((InMemoryColumn<Int64>)localColumn).getValue(r);
                                    string formatted = value.ToString(culture);
                                    if (formatted.IndexOf(',') >= 0)
                                    {
                                        sw.Write("\"");
                                        sw.Write(formatted);
                                        sw.Write("\"");
                                    }
                                    else
                                        sw.Write(formatted);
                                    break;
                                }
                            case DataTypes.INT32:
                                {
                                    Int32 value = ((InMemoryColumn<Int32>)localColumn).getValue(r);
                                    string formatted = value.ToString(culture);
                                    if (formatted.IndexOf(',') >= 0)
                                    {
                                        sw.Write("\"");
                                        sw.Write(formatted);
                                        sw.Write("\"");
                                    }
                                    else
                                        sw.Write(formatted);
                                    break;
                                }
                            case DataTypes.INT16:
                                {
                                    Int16 value = ((InMemoryColumn<Int16>)localColumn).getValue(r);
                                    string formatted = value.ToString(culture);
                                    if (formatted.IndexOf(',') >= 0)
                                    {
                                        sw.Write("\"");
                                        sw.Write(formatted);
                                        sw.Write("\"");
                                    }
                                    else
                                        sw.Write(formatted);
                                    break;
                                }
                            case DataTypes.BYTE:
                                {
                                    Byte value = ((InMemoryColumn<Byte>)localColumn).getValue(r);
                                    string formatted = value.ToString(culture);
                                    if (formatted.IndexOf(',') >= 0)
                                    {
                                        sw.Write("\"");
                                        sw.Write(formatted);
                                        sw.Write("\"");
                                    }
                                    else
                                        sw.Write(formatted);
                                    break;
                                }
                            default:
                                {
                                    // Types without their own case fall back to getValueObj and
                                    // ToString without the culture, quoted with quotes doubled
                                    // only when the text contains a comma.
                                    object rawValue = localColumn.getValueObj(r);
                                    string text = rawValue.ToString();
                                    if (text != null && text.IndexOf(',') >= 0)
                                    {
                                        sw.Write("\"");
                                        sw.Write(text.Replace("\"", "\"\""));
                                        sw.Write("\"");
                                    }
                                    else
                                        sw.Write(text);
                                    break;
                                }
                        }
                    }
                }
                // Rows end with CRLF no matter what the platform's newline is.
                sw.Write("\r\n");
            }
        }

        /// <summary>
        /// Builds a full table, columns and data, from a stream laid out by save.
        /// </summary>
        public InMemoryTable(BinaryReaderArray reader)
        {
            loadInMemoryTable(reader, false);
        }

        /// <summary>
        /// With metaDataOnly set, column metadata is read and the per-column data fix-ups are
        /// skipped.
        /// </summary>
        public InMemoryTable(BinaryReaderArray reader, bool metaDataOnly)
        {
            loadInMemoryTable(reader, metaDataOnly);
        }

        /// <summary>
        /// Reads the header in the order save writes it, checking each field against
        /// ColumnSanityChecks and throwing InMemoryColumnIOException when a check fails, then loads
        /// each column. Columns with no values share one indexer array, and the clustered index is
        /// rebuilt at the end without sorting.
        /// </summary>
        private void loadInMemoryTable(BinaryReaderArray reader, bool metaDataOnly)
        {
            tableName = reader.ReadString();

            // Checked straight after reading, so a corrupt length fails before any arrays are
            // sized from the stream.
            if (tableName.Length > ColumnSanityChecks.TableNameLength)
                throw new InMemoryColumnIOException("TableName longer than " + ColumnSanityChecks.TableNameLength);

            // Created whenever timers are enabled, since the column reader is passed them.
            TableTimers timers = null;
            if (!InMemoryDatabase.DisableTimers) 
                timers = new TableTimers(tableName);

            isCompiled = true; //assume the table is compiled until we hit a denormalised column which isn't.

            if (!InMemoryDatabase.DisableTimers && DISPLAY_IO_TIMINGS && TRACK_IO_TIMINGS)
                ConLogger.WriteLine("Reading Table" + tableName);
            if (DEBUG_IO)
            {
                ConLogger.WriteLine("Reading Table" + tableName);
                ConLogger.WriteLine(reader.BaseStream.Position);
            }
            // Both bounds are checked before the count is used to size the arrays below.
            columnCount = reader.ReadInt32();
            
            if (columnCount > ColumnSanityChecks.MaxColumns)
                throw new InMemoryColumnIOException("No of columns in table greater than " + ColumnSanityChecks.MaxColumns);
            if (columnCount < 0)
                throw new InMemoryColumnIOException("Negative number of columns detected");

            clusteredOn = reader.ReadString();

            if (clusteredOn.Length > ColumnSanityChecks.ClusteredOnLength)
                throw new InMemoryColumnIOException("Clustered on length greater than " + ColumnSanityChecks.ClusteredOnLength);

            isMetaData = metaDataOnly;
            
            // save writes an empty string for no clustered index, so it is mapped back to null
            // here; hasClusteredIndex depends on that.
            if (clusteredOn.Length == 0)
                clusteredOn = null;

            // The bit mask tables are set up before any column is loaded.
            setupBitmasks();

            columnNames = new string[columnCount];
            datatypes = new string[columnCount];
            datatype_enum = new DataTypes[columnCount];
            columns = new InMemoryColumnBase[columnCount];

            Timer t = null;
            if (!InMemoryDatabase.DisableTimers && TRACK_IO_TIMINGS)
            { 
                t = new Timer("Table " + tableName);
                t.start();
            }

            byte[] compressedBytes = null;
            byten compressedBitpackedPointers = null; 

            bool compressedIsBitPacked = false; 
            InMemoryColumnBase compressedIndexer = null; 

            // rowCount is passed into each column load and then replaced by that column's own
            // count, so each column sees the previous column's count; the last argument is false
            // only for the first column when rowCount is still 0.
            for (int i = 0; i < columnCount; i++)
            {
                //load the column, either metaData or Column. 
                InMemoryColumnBase localColumn = ColumnReader.loadInMemoryColumn(reader, metaDataOnly, timers, tableName, true, rowCount, rowCount > 0 || (rowCount == 0 && i > 0));
                // The negative-zero fix-up applies only when real data was loaded.
                if (!metaDataOnly)
                    FixNegZero.fixNegZero(localColumn); 
                columns[i] = localColumn;
                columnNames[i] = localColumn.getColumnName();

                // TryAdd keeps the first column for a duplicate name, though the column array
                // still holds both.
                columnLookup.TryAdd(columnNames[i], localColumn);
                // The column learns its position in the table.
                localColumn.setCachedColumnIndex(i); 

                String dataType = localColumn.getDataType();
                datatypes[i] = dataType;
                datatype_enum[i] = convertDataTypeToEnum(dataType);

                //copy row_count from the loaded column into the table.
                //a column cannot access this value normally because the row_count is implicit in the length of the array.
                rowCount = localColumn.getRowCount();
                #region Optimize Column Indexers as necessary to save memory
                // Columns with a value count of 0 share one indexer: the first one's arrays are
                // kept, and each later one is pointed at the same arrays.
                if (localColumn.getValueCount() == 0)
                {
                    //compressed bitpacked columns need to be set in a seperate variable in case they aren't at column[0]
                    if (compressedIndexer == null)
                    { 
                        //hang on to the first indexer 
                        compressedBytes = localColumn.getCompiledValuedArraybyte();
                        // Both array forms are taken from the first column, and
                        // compressedIsBitPacked picks which one later columns receive.
                        compressedBitpackedPointers = localColumn.getCompiledValuedArraybyten();
                        compressedIsBitPacked = localColumn.isBitPacked(); 
                        compressedIndexer = localColumn;
                    }
                    else
                    {
                        if (compressedIsBitPacked)
                            localColumn.setCompiledValuedArraybyten(compressedBitpackedPointers);
                        else
                            localColumn.setCompiledValuedArraybyte(compressedBytes);

                        // Both columns are marked cloned because they now share one array.
                        localColumn.setCloned();
                        compressedIndexer.setCloned();
                    }
                
                }
                #endregion

            }

            Timer t2 = new Timer();
            if (!InMemoryDatabase.DisableTimers && TRACK_IO_TIMINGS)
                timers.nullsetup.start();

            // Null support is set up only when data was loaded, in parallel when rowCount exceeds
            // DEFAULT_MAX_COLUMNS and one column after another otherwise.
            if (!metaDataOnly)
            {
                if (rowCount > DEFAULT_MAX_COLUMNS)
                    System.Threading.Tasks.Parallel.For(0, columnCount, ParallelHelper.getParallelOptions(), (int c) => { columns[c].setupSupportsNull(); });
                else
                    for (int c = 0; c < columnCount; c++)
                        columns[c].setupSupportsNull(); 
            }

            if (!InMemoryDatabase.DisableTimers && TRACK_IO_TIMINGS)
                timers.nullsetup.stop();

            // Passes false so no re-sort happens; the index is built right away on the loaded
            // clustered column.
            if (clusteredOn!=null)
                createClusteredIndex(clusteredOn, false); 

            if (!InMemoryDatabase.DisableTimers && TRACK_IO_TIMINGS)
            { 
                // The per-table timer is stopped, added to the table totals and then to the
                // database-wide load timers.
                t.stop();
                t.displayTimings();
                timers.total.addElapsed(t);
                timers.displayTimings();
                InMemoryDatabase.loadTimers.addElapsed(timers);
            }
        }

        /// <summary>
        /// Fills a client-side, disconnected ADODB recordset: one field per column typed from the
        /// stored type name, then one added record per row. Null cells become DBNull.
        /// </summary>
        public void ConvertToRecordset(ADODB.Recordset result)
        {
            result.CursorLocation = ADODB.CursorLocationEnum.adUseClient;

            ADODB.Fields oFields = result.Fields;

            // Each column's name and type string is logged, then its type is resolved with
            // Type.GetType and mapped through TranslateType; every field has defined size 255 and
            // may be null.
            for (int c = 0; c < columnCount; c++)
            {
                ConLogger.WriteLine(columnNames[c] + " " + datatypes[c]);
                oFields.Append(columnNames[c], TranslateType(Type.GetType(datatypes[c])), 255, ADODB.FieldAttributeEnum.adFldIsNullable | ADODB.FieldAttributeEnum.adFldMayBeNull, null); 
                // Decimal fields get precision 29 and scale 6, so decimal values are stored to six
                // places.
                if (oFields[c].Type == ADODB.DataTypeEnum.adDecimal)
                {
                    oFields[c].Precision = 29;
                    oFields[c].NumericScale = 6;
                }
            }

            // Opening with no source and no connection makes a static recordset that is updated
            // only in memory.
            result.Open(System.Reflection.Missing.Value,
                        System.Reflection.Missing.Value,
                        ADODB.CursorTypeEnum.adOpenStatic,
                        ADODB.LockTypeEnum.adLockOptimistic,
                        0);

            InMemoryColumnBase localColumn = null;
            double doubleValue = 0;
            for (int r = 0; r < rowCount; r++)
            {                
                // Each row starts a new record, and its fields are set in the column order used to
                // build oFields.
                result.AddNew(Type.Missing, Type.Missing);

                for (int c = 0; c < columnCount; c++)
                {
                    localColumn = columns[c];
                    if (!localColumn.isRowNull(r))
                    {
                        DataTypes dataType = datatype_enum[c];
                        switch (dataType)
                        {
                            case DataTypes.STRING:
                                oFields[c].Value = ((InMemoryColumn<String>)localColumn).getValue(r);
                                break;
                            case DataTypes.GUID:
                                oFields[c].Value = ((InMemoryColumn<Guid>)localColumn).getValue(r);
                                break;
                            case DataTypes.INT16:
                                oFields[c].Value = ((InMemoryColumn<Int16>)localColumn).getValue(r);
                                break;
                            case DataTypes.INT32:
                                oFields[c].Value = ((InMemoryColumn<Int32>)localColumn).getValue(r);
                                break;
                            case DataTypes.BOOLEAN:
                                oFields[c].Value = ((InMemoryColumn<Boolean>)localColumn).getValue(r);
                                break;
                            case DataTypes.BYTE:
                                oFields[c].Value = ((InMemoryColumn<Byte>)localColumn).getValue(r);
                                break;
                            case DataTypes.BYTE_ARRAY:
                                ByteArray byteArray = ((InMemoryColumn<ByteArray>)localColumn).getValue(r);
                                oFields[c].Value = (byteArray == null) ? null : byteArray.bytes;
                                break;
                            case DataTypes.INT64:
                            case DataTypes.ROW_VERSION:
                                oFields[c].Value = ((InMemoryColumn<Int64>)localColumn).getValue(r);
                                break;
                            case DataTypes.FLOAT:
                                oFields[c].Value = ((InMemoryColumn<float>)localColumn).getValue(r);
                                break;
                            case DataTypes.SINGLE:
                                oFields[c].Value = ((InMemoryColumn<Single>)localColumn).getValue(r);
                                break;
                            case DataTypes.DATETIME:
                                doubleValue = ((InMemoryColumn<double>)localColumn).getValue(r);
                                // A stored date of 0 is left unassigned, so that field stays as
                                // AddNew created it rather than getting the OA base date.
                                if (doubleValue != 0)
                                    oFields[c].Value = DateTime.FromOADate(doubleValue);
                                break;
                            case DataTypes.DECIMAL:
                                oFields[c].Value = ((InMemoryColumn<decimal>)localColumn).getValue(r);
                                break;
                            case DataTypes.VECTOR_FLOAT:
                                VectorFloat floatList = ((InMemoryColumn<VectorFloat>)localColumn).getValue(r);
                                oFields[c].Value = (floatList == null) ? null : floatList.floats; 
                                break;                                
                            // Any type without its own case is read as a double column.
                            default:
                                oFields[c].Value = ((InMemoryColumn<double>)localColumn).getValue(r);
                                break;
                        }
                    }
                    else
                        oFields[c].Value = System.DBNull.Value;
                }
            }
        }

        /// <summary>
        /// Maps a CLR type name to the ADO field type; any name not listed, such as System.String,
        /// becomes adVarWChar.
        /// </summary>
        private static ADODB.DataTypeEnum TranslateType(Type columnType)
        {
            switch (columnType.UnderlyingSystemType.ToString())
            {
                case "System.Boolean":
                    return ADODB.DataTypeEnum.adBoolean;

                case "System.Byte":
                    return ADODB.DataTypeEnum.adUnsignedTinyInt;

                case "System.Byte[]":
                    return ADODB.DataTypeEnum.adBinary;

                case "System.Char":
                    return ADODB.DataTypeEnum.adChar;

                case "System.DateTime":
                    return ADODB.DataTypeEnum.adDate;

                case "System.Decimal":
                    return ADODB.DataTypeEnum.adDecimal;

                case "System.Guid":
                    return ADODB.DataTypeEnum.adGUID;

                case "System.Double":
                    return ADODB.DataTypeEnum.adDouble;

                case "System.Int16":
                    return ADODB.DataTypeEnum.adSmallInt;

                case "System.Int32":
                    return ADODB.DataTypeEnum.adInteger;

                case "System.Int64":
                    return ADODB.DataTypeEnum.adBigInt;

                case "System.SByte":
                    return ADODB.DataTypeEnum.adTinyInt;

                case "System.Single":
                    return ADODB.DataTypeEnum.adSingle;

                case "System.UInt16":
                    return ADODB.DataTypeEnum.adUnsignedSmallInt;

                case "System.UInt32":
                    return ADODB.DataTypeEnum.adUnsignedInt;

                case "System.UInt64":
                    return ADODB.DataTypeEnum.adUnsignedBigInt;

                default:
                    return ADODB.DataTypeEnum.adVarWChar;
            }
        }

        /// <summary>
        /// Passes db to each column's dropForeignKeys, skipping empty slots in the column array.
        /// </summary>
        public void dropForeignKeys(InMemoryDatabase db)
        { 
            for (int c = 0; c < columnCount; c++)
            {
                if (columns[c] != null)
                    columns[c].dropForeignKeys(db); 
            }
        }

    }
}
