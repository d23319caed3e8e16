/*
 * Turns query result buffers into new InMemoryColumn<T> columns and attaches each one to the table
 * through addColumnFromQuery. The buffers hold either xref indices or row numbers that a
 * compiled-values array maps to xref indices. It also exports the table to a DataTable and sorts
 * it. The processOutput2D and processOutputRowNums methods share one flow: when compileResult is
 * set and the column is not sparse, they gather every index, call rebuildXref to shrink the xref
 * to the entries used plus its final slot, remap the indices and give the compiled array to the
 * column. Otherwise they add decoded values one by one and may compile afterwards. Every sortTable
 * overload and naturalSort end in the seven-argument sortTable.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace irdb
{
    public partial class InMemoryTable
    {
        /// <summary>
        /// Builds one output column from UInt16 xref indices held in the jagged results array and
        /// inserts it at colPos. With blockSizes null the buffers are read as fixed 16384-entry
        /// blocks: record 20000 reads block 20000 &gt;&gt; 14 = 1 at offset 20000 &amp; 16383 =
        /// 3616. Otherwise blockNumber blocks are read in order, each for blockSizes[node] entries.
        /// isDuplicate is not read here.
        /// </summary>
        public void processOutput2D<T>(String outputName, UInt16[][] results, int records, string outputDatatype, T[] xref, int colPos, int[] blockSizes, int blockNumber, bool compileResult, bool isDuplicate) where T : IComparable<T>, IEquatable<T>
        {
            InMemoryColumn<T> newCol = new InMemoryColumn<T>();
            newCol.setDataType(outputDatatype);
            UInt16 v = 0;
            int i = 0;
            int offset = 0;
            UInt16[] uintArray = null;
            // Sparse means an xref of more than 10000 entries with fewer than 4 records per 100
            // xref slots. For example, 30000 entries and 1000 records give 1000 / 30001 ≈ 0.033,
            // which is sparse, so the compiled path is skipped and compile runs after the values
            // are added.
            bool isSparseColumn = (xref.Length > 10000 && (double)records / (xref.Length + 1) < 0.04);
            // Only this dense path rebuilds the xref. A sparse column with compileResult set is
            // compiled later by newCol.compile, and with compileResult clear no compile happens at
            // all.
            if (compileResult && (!isSparseColumn))
            {
                // If the output is dense, we want to use an int value array, and create a column index and backing column.

                // Find what values are actually used to make a lean xref
                byte[] xrefAssigned = new byte[xref.Length];

                // Sized records + 1: the first records slots take the gathered indices and the
                // extra slot takes the compacted xref's last index after remapping.
                UInt16[] tempForCompile = new UInt16[records + 1];
                if (blockSizes == null)
                {
                    for (int k = 0; k < records; k++)
                    {
                        // Each block holds 16384 values, so block = k >> 14 and offset = k & 16383
                        offset = k & 0b11111111111111; // 16383
                        // The block array is fetched only when the offset wraps to 0, so k = 0
                        // always loads block 0 and that array serves the next 16383 records
                        // without another lookup.
                        if (offset == 0)
                        {
                            uintArray = results[k >> 14 ];
                        }
                        v = uintArray[offset];
                        // Marking the entry lets rebuildXref keep it. The raw old index is stored
                        // alongside and is only translated once the new xref exists.
                        xrefAssigned[v] = 1;
                        tempForCompile[k] = v;
                    }
                }
                else
                {
                    int s = 0;
                    int rl = 0;
                    // pos_tempForCompile keeps running across blocks, so variable-size blocks are
                    // packed end to end. Block sizes 3 and 2 fill slots 0 to 4. The remap loops
                    // below touch only the first records slots.
                    int pos_tempForCompile = 0;
                    for (int node = 0; node < blockNumber; node++)
                    {
                        uintArray = results[node];
                        s = blockSizes[node];
                        rl = 0;
                        for (; rl < s; rl++)
                        {
                            v = uintArray[rl];
                            xrefAssigned[v] = 1;
                            tempForCompile[pos_tempForCompile] = v;
                            pos_tempForCompile += 1;
                        }
                    }
                }
                int[] valueMap;
                Dictionary<int, int> valueDict;
                // rebuildXref replaces xref with the compacted array and sets exactly one of
                // valueMap and valueDict, leaving the other null, which the branch below tests.
                xref = rebuildXref(xref, xrefAssigned, out valueMap, out valueDict);

                // For each value in results, we want to find its index in the new xref, and set the value to that.
                if (valueDict == null)
                {
                    // Each value read was marked in xrefAssigned, and rebuildXref registers every
                    // marked index plus the last one, so both the array lookup and the dictionary
                    // lookup find an entry for every value.
                    for (i = 0; i < records; i++)
                        tempForCompile[i] = (UInt16)valueMap[tempForCompile[i]];
                }
                else
                {
                    for (i = 0; i < records; i++)
                        tempForCompile[i] = (UInt16)valueDict[tempForCompile[i]];
                }
                // Same index that rebuildXref assigned to the old last xref entry, namely the
                // final slot of the compacted xref.
                tempForCompile[records] = (UInt16)(xref.Length - 1);

                // The compiled indices point into this compacted xref, so it is set before the
                // array is passed on. postCompile and setupSupportsNull then run on the filled
                // column.
                newCol.setXref(xref);
                newCol.setCompiledValuedArrayushortAndReallocIfNeeded(tempForCompile, records);

                newCol.postCompile();
                newCol.setupSupportsNull();
            }
            else
            {
                // save faff and just add in the values, no xref compile
                if (blockSizes == null)
                {
                    // Unlike the dense path, this loop uses i, the same counter the records bound
                    // applies to, and decodes each index straight to its value.
                    for (i = 0; i < records; i++)
                    {
                        offset = i & 0b11111111111111; // 16383
                        if (offset == 0)
                        {
                            uintArray = results[i >> 14];
                        }
                        v = (UInt16)uintArray[offset];
                        // The second argument of Add is true only when the index is the last xref
                        // slot, the same slot the compiled path keeps at the end.
                        newCol.Add(xref[v], v == xref.Length - 1);
                    }
                }
                else
                {
                    int s = 0;
                    int rl = 0;
                    int pos = 0;
                    for (int node = 0; node < blockNumber; node++)
                    {
                        // Each variable-size block is read only up to blockSizes[node]; entries
                        // past that in the buffer are ignored.
                        uintArray = results[node];
                        s = blockSizes[node];
                        rl = 0;
                        for (; rl < s; rl++)
                        {
                            v = (UInt16)uintArray[rl];
                            newCol.Add(xref[v], v == xref.Length - 1);
                            pos += 1;
                        }
                    }
                }

                // The non-short-circuit & on two bools gives the same result as &&: compile only
                // when it was requested and the column is sparse, because the dense case was
                // compiled above.
                if (compileResult & isSparseColumn)
                {
                    newCol.compile();
                }
            }
            // The column is named under this table only after its data is in. addColumnFromQuery
            // then places it at colPos with the data type the column reports.
            newCol.setName(getTableName(), outputName);
            addColumnFromQuery(outputName, newCol.getDataType(), newCol, colPos);
        }
        /// <summary>
        /// Compacts xref to the entries flagged 1 in xrefAssigned, keeping their order, and reports
        /// how old indices map to new ones. The last xref index is never copied but always maps to
        /// xrefCount, the final slot of the result, which keeps default(T). Example: xref of 5
        /// entries with indices 1 and 3 flagged gives [xref[1], xref[3], default] and maps 1→0,
        /// 3→1, 4→2. Exactly one of valueMap and valueDict comes back non-null.
        /// </summary>
        public T[] rebuildXref<T>(T[] xref, byte[] xrefAssigned, out int[] valueMap, out Dictionary<int, int> valueDict) where T : IComparable<T>
        {
            int xrefCount = 0;
            valueMap = null;
            valueDict = null;
            T[] mini = null;
            // The last index is left out of the count even if it is flagged, because it always
            // gets its own slot at the end.
            for (int k = 0; k < xref.Length - 1; k++)
            {
                if (xrefAssigned[k] == 1)
                {
                    xrefCount += 1;
                }
            }

            mini = new T[xrefCount + 1];
            // The dictionary is chosen only for an xref longer than DEFAULT_MAX_COLUMNS with under
            // 3% of entries used. If that constant is below 200000, then 200000 entries with 5000
            // used (0.025) take the dictionary, and 7000 used (0.035) take the array.
            if (xref.Length > DEFAULT_MAX_COLUMNS && (double)xrefCount / xref.Length < 0.03)
            {
                // If the new xref is much smaller than the old one, let's use a dictionary to map the values.
                // Do this because perhaps there is one value in the union column, e.g. it is a big fact table
                // and the xref is 380000 long where the count of values used is probably 1000 or less.
                valueDict = new Dictionary<int, int>(xrefCount);
                int pos = 0;

                for (int k = 0; k < xref.Length - 1; k++)
                {
                    if (xrefAssigned[k] == 1)
                    {
                        // pos advances only on flagged entries, so the new index of each kept
                        // value equals the number of flagged entries before it.
                        mini[pos] = xref[k];
                        valueDict.Add(k, pos);
                        pos += 1;
                    }
                }
                // Added after the loop, so the last old index always maps to the final slot,
                // whether or not it was flagged.
                valueDict.Add(xref.Length - 1, xrefCount);
            }
            else
            {
                // One slot per old index. Unflagged indices keep 0 here, but no caller looks them
                // up, because only flagged values are remapped.
                valueMap = new int[xref.Length];
                int pos = 0;
                for (int k = 0; k < xref.Length - 1; k++)
                {
                    if (xrefAssigned[k] == 1)
                    {
                        mini[pos] = xref[k];
                        valueMap[k] = pos;
                        pos += 1;
                    }
                }
                // Same rule as the dictionary branch: the last old index maps to xrefCount, the
                // result's final slot.
                valueMap[xref.Length - 1] = xrefCount;
            }
            return mini;
        }

        /// <summary>
        /// Byte-index form of the UInt16 processOutput2D. The flow is the same, but indices, the
        /// gathered array and the remapped values are bytes, and the compiled array goes to
        /// setCompiledValuedArraybyteAndReallocIfNeeded. isDuplicate is not read.
        /// </summary>
        public void processOutput2D<T>(String outputName, byte[][] results, int records, string outputDatatype, T[] xref, int colPos, int[] blockSizes, int blockNumber, bool compileResult, bool isDuplicate) where T : IComparable<T>, IEquatable<T>
        {
            InMemoryColumn<T> newCol = new InMemoryColumn<T>();
            newCol.setDataType(outputDatatype);
            byte v = 0;
            int i = 0;
            int offset = 0;
            byte[] uintArray = null;
            // Same sparse rule as the UInt16 overload. For example, 300 records against an xref of
            // 12000 entries gives 300 / 12001 ≈ 0.025, so the column counts as sparse.
            bool isSparseColumn = (xref.Length > 10000 && (double)records / (xref.Length + 1) < 0.04);
            if (compileResult && (!isSparseColumn))
            {
                // If the output is dense, we want to use an int value array, and create a column index and backing column.

                // Find what values are actually used to make a lean xref
                byte[] xrefAssigned = new byte[xref.Length];

                // One extra slot past records receives the compacted last index after remapping.
                byte[] tempForCompile = new byte[records + 1];
                if (blockSizes == null)
                {
                    for (int k = 0; k < records; k++)
                    {
                        // Each block holds 16384 values, so block = k >> 14 and offset = k & 16383
                        offset = k & 0b11111111111111; // 16383
                        // The fixed-block layout is the same as the UInt16 overload: a new block
                        // loads each time the offset wraps to 0.
                        if (offset == 0)
                        {
                            uintArray = results[k >> 14 ];
                        }
                        v = uintArray[offset];
                        xrefAssigned[v] = 1;
                        tempForCompile[k] = v;
                    }
                }
                else
                {
                    int s = 0;
                    int rl = 0;
                    // The write position is carried across all blocks, so the blocks land
                    // contiguously in tempForCompile.
                    int pos_tempForCompile = 0;
                    for (int node = 0; node < blockNumber; node++)
                    {
                        uintArray = results[node];
                        s = blockSizes[node];
                        rl = 0;
                        for (; rl < s; rl++)
                        {
                            v = uintArray[rl];
                            xrefAssigned[v] = 1;
                            tempForCompile[pos_tempForCompile] = v;
                            pos_tempForCompile += 1;
                        }
                    }
                }
                int[] valueMap;
                Dictionary<int, int> valueDict;
                // After this call xref refers to the compacted array, and its last index is the
                // one written into the extra slot below.
                xref = rebuildXref(xref, xrefAssigned, out valueMap, out valueDict);

                // For each value in results, we want to find its index in the new xref, and set the value to that.
                if (valueDict == null)
                {
                    // New indices are cast back to byte to fit tempForCompile.
                    for (i = 0; i < records; i++)
                        tempForCompile[i] = (byte)valueMap[tempForCompile[i]];
                }
                else
                {
                    for (i = 0; i < records; i++)
                        tempForCompile[i] = (byte)valueDict[tempForCompile[i]];
                }
                tempForCompile[records] = (byte)(xref.Length - 1);

                newCol.setXref(xref);
                // Handed over only after setXref, so the byte indices resolve against the
                // compacted xref.
                newCol.setCompiledValuedArraybyteAndReallocIfNeeded(tempForCompile, records);

                newCol.postCompile();
                newCol.setupSupportsNull();
            }
            else
            {
                // save faff and just add in the values, no xref compile
                if (blockSizes == null)
                {
                    for (i = 0; i < records; i++)
                    {
                        offset = i & 0b11111111111111; // 16383
                        if (offset == 0)
                        {
                            uintArray = results[i >> 14];
                        }
                        v = (byte)uintArray[offset];
                        // Decodes each byte index directly. Add gets true only for the last xref
                        // index.
                        newCol.Add(xref[v], v == xref.Length - 1);
                    }
                }
                else
                {
                    int s = 0;
                    int rl = 0;
                    int pos = 0;
                    for (int node = 0; node < blockNumber; node++)
                    {
                        uintArray = results[node];
                        s = blockSizes[node];
                        rl = 0;
                        for (; rl < s; rl++)
                        {
                            v = (byte)uintArray[rl];
                            newCol.Add(xref[v], v == xref.Length - 1);
                            pos += 1;
                        }
                    }
                }

                // Reached only on the non-compiled path, so a sparse column is compiled here and a
                // dense one with compileResult set never gets here.
                if (compileResult & isSparseColumn)
                {
                    newCol.compile();
                }
            }
            // Registers the finished column under outputName at colPos.
            newCol.setName(getTableName(), outputName);
            addColumnFromQuery(outputName, newCol.getDataType(), newCol, colPos);
        }

        // Process compiled values for row numbers, but then we have the option to realign to the xref.
        public void processOutputRowNums<T>(String outputName, int[][] results, int records, string outputDatatype, T[] xref, int[] compiledValues, int colPos, int[] blockSizes, int blockNumber, bool compileResult, bool isDuplicate) where T : IComparable<T>, IEquatable<T>
        {
            // results holds row numbers in blockNumber blocks of blockSizes[node] entries, and
            // compiledValues turns each row number into an xref index. blockSizes is read without
            // a null check, so it must be supplied. isDuplicate is not read.
            InMemoryColumn<T> newCol = new InMemoryColumn<T>();
            newCol.setDataType(outputDatatype);
            int v = 0;
            int i = 0;
            int[] intArray = null;
            // Same sparse rule as processOutput2D, judged on records against the xref length.
            bool isSparseColumn = (xref.Length > 10000 && (double)records / (xref.Length + 1) < 0.04);
            if (compileResult && (!isSparseColumn))
            {
                // If the output is dense, we want to use an int value array, and create a column index and backing column.

                byte[] xrefAssigned = new byte[xref.Length];

                // Int indices need no cast when remapped. The extra slot takes the compacted last
                // index.
                int[] tempForCompile = new int[records + 1];
                int rl = 0;
                int pos_tempForCompile = 0;
                for (int node = 0; node < blockNumber; node++)
                {
                    intArray = results[node];
                    rl = blockSizes[node];
                    // pos_tempForCompile restarts at 0 in each block as the in-block position,
                    // while i carries the write position across blocks. Block sizes 3 and 2 fill
                    // tempForCompile[0] to [4].
                    pos_tempForCompile = 0;
                    for (; pos_tempForCompile < rl; pos_tempForCompile++)
                    {
                        // Two lookups: a row number to a compiled index, then that index is
                        // flagged in the xref. For example, intArray[0] = 7 and compiledValues[7]
                        // = 2 flags xref index 2.
                        v = compiledValues[intArray[pos_tempForCompile]];
                        xrefAssigned[v] = 1;
                        tempForCompile[i] = v;
                        i += 1;
                    }
                }
                int[] valueMap;
                Dictionary<int, int> valueDict;
                // Compacts the xref to the indices reached through the rows actually listed, not
                // to every index compiledValues holds.
                xref = rebuildXref(xref, xrefAssigned, out valueMap, out valueDict);

                // For each value in results, we want to find its index in the new xref, and set the value to that.
                if (valueDict == null)
                {
                    // i is reset, so the remap covers exactly indices 0 to records − 1 whatever
                    // count the gather loop reached.
                    for (i = 0; i < records; i++)
                        tempForCompile[i] = valueMap[tempForCompile[i]];
                }
                else
                {
                    for (i = 0; i < records; i++)
                        tempForCompile[i] = valueDict[tempForCompile[i]];
                }
                // The last slot holds the compacted xref's final index, the one rebuildXref maps
                // the old last entry to.
                tempForCompile[records] = (xref.Length - 1);

                newCol.setXref(xref);
                // The indices already point into the compacted xref set just above.
                newCol.setCompiledValuedArrayintAndReallocIfNeeded(tempForCompile, records);

                newCol.postCompile();
                newCol.setupSupportsNull();
            }
            else
            {
                // save faff and just add in the values, no xref compile
                int s = 0;
                int rl = 0;
                int pos_q = 0;
                for (int node = 0; node < blockNumber; node++)
                {
                    intArray = results[node];
                    s = blockSizes[node];
                    rl = 0;
                    for (; rl < s; rl++)
                    {
                        // Decodes through compiledValues and then xref. Add gets true when the
                        // compiled index is the last xref slot.
                        v = compiledValues[intArray[rl]];
                        newCol.Add(xref[v], v == xref.Length - 1);
                        pos_q += 1;
                    }
                }

                // Compiles only a sparse column with compileResult set; the dense compile case
                // took the branch above.
                if (compileResult & isSparseColumn)
                {
                    newCol.compile();
                }
            }
            // Names the new column and adds it to the table at colPos.
            newCol.setName(getTableName(), outputName);
            addColumnFromQuery(outputName, newCol.getDataType(), newCol, colPos);
        }

        // Process compiled values for row numbers, but then we have the option to realign to the xref.
        public void processOutputRowNums<T>(String outputName, int[][] results, int records, string outputDatatype, T[] xref, intn compiledValues, int colPos, int[] blockSizes, int blockNumber, bool compileResult, bool isDuplicate) where T : IComparable<T>, IEquatable<T>
        {
            // Same flow as the int[] overload, with compiledValues of type intn indexed by row
            // number in the same way. isDuplicate is not read.
            InMemoryColumn<T> newCol = new InMemoryColumn<T>();
            newCol.setDataType(outputDatatype);
            int v = 0;
            int i = 0;
            int[] intArray = null;
            // Sparse when the xref exceeds 10000 entries and records / (xref.Length + 1) is under
            // 0.04.
            bool isSparseColumn = (xref.Length > 10000 && (double)records / (xref.Length + 1) < 0.04);
            if (compileResult && (!isSparseColumn))
            {
                // If the output is dense, we want to use an int value array, and create a column index and backing column.

                byte[] xrefAssigned = new byte[xref.Length];

                int[] tempForCompile = new int[records + 1];
                int rl = 0;
                int pos_tempForCompile = 0;
                for (int node = 0; node < blockNumber; node++)
                {
                    intArray = results[node];
                    rl = blockSizes[node];
                    // The in-block counter restarts per block while i keeps advancing, packing all
                    // blocks into one array.
                    pos_tempForCompile = 0;
                    for (; pos_tempForCompile < rl; pos_tempForCompile++)
                    {
                        // A row number goes through compiledValues to an xref index, which is
                        // flagged and stored.
                        v = compiledValues[intArray[pos_tempForCompile]];
                        xrefAssigned[v] = 1;
                        tempForCompile[i] = v;
                        i += 1;
                    }
                }
                int[] valueMap;
                Dictionary<int, int> valueDict;
                // Returns the compacted xref and either valueMap or valueDict for translating the
                // stored indices.
                xref = rebuildXref(xref, xrefAssigned, out valueMap, out valueDict);

                // For each value in results, we want to find its index in the new xref, and set the value to that.
                if (valueDict == null)
                {
                    for (i = 0; i < records; i++)
                        tempForCompile[i] = valueMap[tempForCompile[i]];
                }
                else
                {
                    for (i = 0; i < records; i++)
                        tempForCompile[i] = valueDict[tempForCompile[i]];
                }
                // The extra slot gets the compacted xref's final index.
                tempForCompile[records] = (xref.Length - 1);

                newCol.setXref(xref);
                newCol.setCompiledValuedArrayintAndReallocIfNeeded(tempForCompile, records);

                newCol.postCompile();
                newCol.setupSupportsNull();
            }
            else
            {
                // save faff and just add in the values, no xref compile
                int s = 0;
                int rl = 0;
                int pos_q = 0;
                for (int node = 0; node < blockNumber; node++)
                {
                    intArray = results[node];
                    s = blockSizes[node];
                    rl = 0;
                    for (; rl < s; rl++)
                    {
                        // On this path each row is decoded through compiledValues and xref and
                        // added one value at a time.
                        v = compiledValues[intArray[rl]];
                        newCol.Add(xref[v], v == xref.Length - 1);
                        pos_q += 1;
                    }
                }

                if (compileResult & isSparseColumn)
                {
                    newCol.compile();
                }
            }
            newCol.setName(getTableName(), outputName);
            addColumnFromQuery(outputName, newCol.getDataType(), newCol, colPos);
        }

        // Process compiled values for row numbers, but then we have the option to realign to the xref.
        public void processOutputRowNums<T>(String outputName, int[][] results, int records, string outputDatatype, T[] xref, UInt16[] compiledValues, int colPos, int[] blockSizes, int blockNumber, bool compileResult, bool isDuplicate) where T : IComparable<T>, IEquatable<T>
        {
            // UInt16 compiled-index form. v and the gathered array are UInt16, and remapped
            // indices are cast back before setCompiledValuedArrayushortAndReallocIfNeeded.
            // isDuplicate is not read.
            InMemoryColumn<T> newCol = new InMemoryColumn<T>();
            newCol.setDataType(outputDatatype);
            UInt16 v = 0;
            int i = 0;
            int[] intArray = null;
            // Same sparse rule as the other output builders.
            bool isSparseColumn = (xref.Length > 10000 && (double)records / (xref.Length + 1) < 0.04);
            if (compileResult && (!isSparseColumn))
            {
                // If the output is dense, we want to use an int value array, and create a column index and backing column.

                byte[] xrefAssigned = new byte[xref.Length];

                UInt16[] tempForCompile = new UInt16[records + 1];
                int rl = 0;
                int pos_tempForCompile = 0;
                for (int node = 0; node < blockNumber; node++)
                {
                    intArray = results[node];
                    rl = blockSizes[node];
                    pos_tempForCompile = 0;
                    // The in-block position resets per block; i is the running write position.
                    for (; pos_tempForCompile < rl; pos_tempForCompile++)
                    {
                        // compiledValues maps the row number to a UInt16 xref index.
                        v = compiledValues[intArray[pos_tempForCompile]];
                        xrefAssigned[v] = 1;
                        tempForCompile[i] = v;
                        i += 1;
                    }
                }
                int[] valueMap;
                Dictionary<int, int> valueDict;
                xref = rebuildXref(xref, xrefAssigned, out valueMap, out valueDict);

                // For each value in results, we want to find its index in the new xref, and set the value to that.
                if (valueDict == null)
                {
                    // Old indices are widened to int for the lookup, and the new index is cast
                    // back to UInt16.
                    for (i = 0; i < records; i++)
                        tempForCompile[i] = (UInt16)valueMap[tempForCompile[i]];
                }
                else
                {
                    for (i = 0; i < records; i++)
                        tempForCompile[i] = (UInt16)valueDict[tempForCompile[i]];
                }
                // The extra slot gets the compacted last index, cast to UInt16.
                tempForCompile[records] = (UInt16)(xref.Length - 1);

                newCol.setXref(xref);
                newCol.setCompiledValuedArrayushortAndReallocIfNeeded(tempForCompile, records);

                newCol.postCompile();
                newCol.setupSupportsNull();
            }
            else
            {
                // save faff and just add in the values, no xref compile
                int s = 0;
                int rl = 0;
                int pos_q = 0;
                for (int node = 0; node < blockNumber; node++)
                {
                    intArray = results[node];
                    s = blockSizes[node];
                    rl = 0;
                    for (; rl < s; rl++)
                    {
                        // Decodes the row's UInt16 compiled index to its xref value.
                        v = compiledValues[intArray[rl]];
                        newCol.Add(xref[v], v == xref.Length - 1);
                        pos_q += 1;
                    }
                }

                if (compileResult & isSparseColumn)
                {
                    newCol.compile();
                }
            }
            newCol.setName(getTableName(), outputName);
            addColumnFromQuery(outputName, newCol.getDataType(), newCol, colPos);
        }

        // Process compiled values for row numbers, but then we have the option to realign to the xref.
        public void processOutputRowNums<T>(String outputName, int[][] results, int records, string outputDatatype, T[] xref, ushortn compiledValues, int colPos, int[] blockSizes, int blockNumber, bool compileResult, bool isDuplicate) where T : IComparable<T>, IEquatable<T>
        {
            // Same as the UInt16[] overload, with compiledValues of type ushortn indexed by row
            // number the same way. isDuplicate is not read.
            InMemoryColumn<T> newCol = new InMemoryColumn<T>();
            newCol.setDataType(outputDatatype);
            UInt16 v = 0;
            int i = 0;
            int[] intArray = null;
            // Same sparse rule: over 10000 xref entries and under 4 records per 100 entries.
            bool isSparseColumn = (xref.Length > 10000 && (double)records / (xref.Length + 1) < 0.04);
            if (compileResult && (!isSparseColumn))
            {
                // If the output is dense, we want to use an int value array, and create a column index and backing column.

                byte[] xrefAssigned = new byte[xref.Length];

                UInt16[] tempForCompile = new UInt16[records + 1];
                int rl = 0;
                int pos_tempForCompile = 0;
                for (int node = 0; node < blockNumber; node++)
                {
                    intArray = results[node];
                    rl = blockSizes[node];
                    pos_tempForCompile = 0;
                    for (; pos_tempForCompile < rl; pos_tempForCompile++)
                    {
                        // The row number is looked up in compiledValues, and the result is flagged
                        // and stored.
                        v = compiledValues[intArray[pos_tempForCompile]];
                        xrefAssigned[v] = 1;
                        tempForCompile[i] = v;
                        i += 1;
                    }
                }
                int[] valueMap;
                Dictionary<int, int> valueDict;
                // Compacts the xref to the indices reached by the listed rows.
                xref = rebuildXref(xref, xrefAssigned, out valueMap, out valueDict);

                // For each value in results, we want to find its index in the new xref, and set the value to that.
                if (valueDict == null)
                {
                    for (i = 0; i < records; i++)
                        tempForCompile[i] = (UInt16)valueMap[tempForCompile[i]];
                }
                else
                {
                    for (i = 0; i < records; i++)
                        tempForCompile[i] = (UInt16)valueDict[tempForCompile[i]];
                }
                // The trailing slot holds the compacted xref's final index.
                tempForCompile[records] = (UInt16)(xref.Length - 1);

                newCol.setXref(xref);
                newCol.setCompiledValuedArrayushortAndReallocIfNeeded(tempForCompile, records);

                newCol.postCompile();
                newCol.setupSupportsNull();
            }
            else
            {
                // save faff and just add in the values, no xref compile
                int s = 0;
                int rl = 0;
                int pos_q = 0;
                for (int node = 0; node < blockNumber; node++)
                {
                    intArray = results[node];
                    s = blockSizes[node];
                    rl = 0;
                    for (; rl < s; rl++)
                    {
                        // Non-compiled path: each row is decoded to its xref value and added
                        // directly.
                        v = compiledValues[intArray[rl]];
                        newCol.Add(xref[v], v == xref.Length - 1);
                        pos_q += 1;
                    }
                }

                if (compileResult & isSparseColumn)
                {
                    newCol.compile();
                }
            }
            newCol.setName(getTableName(), outputName);
            addColumnFromQuery(outputName, newCol.getDataType(), newCol, colPos);
        }
        
        // Process compiled values for row numbers, but then we have the option to realign to the xref.
        public void processOutputRowNums<T>(String outputName, int[][] results, int records, string outputDatatype, T[] xref, byte[] compiledValues, int colPos, int[] blockSizes, int blockNumber, bool compileResult, bool isDuplicate) where T : IComparable<T>, IEquatable<T>
        {
            // Byte compiled-index form. Indices stay bytes throughout, and the compiled array goes
            // to setCompiledValuedArraybyteAndReallocIfNeeded. isDuplicate is not read.
            InMemoryColumn<T> newCol = new InMemoryColumn<T>();
            newCol.setDataType(outputDatatype);
            byte v = 0;
            int i = 0;
            int[] intArray = null;
            // Same sparse rule as the other builders.
            bool isSparseColumn = (xref.Length > 10000 && (double)records / (xref.Length + 1) < 0.04);
            if (compileResult && (!isSparseColumn))
            {
                // If the output is dense, we want to use an int value array, and create a column index and backing column.

                byte[] xrefAssigned = new byte[xref.Length];

                byte[] tempForCompile = new byte[records + 1];
                int rl = 0;
                int pos_tempForCompile = 0;
                for (int node = 0; node < blockNumber; node++)
                {
                    intArray = results[node];
                    rl = blockSizes[node];
                    pos_tempForCompile = 0;
                    for (; pos_tempForCompile < rl; pos_tempForCompile++)
                    {
                        // A row number maps through compiledValues to a byte xref index.
                        v = compiledValues[intArray[pos_tempForCompile]];
                        xrefAssigned[v] = 1;
                        tempForCompile[i] = v;
                        i += 1;
                    }
                }
                int[] valueMap;
                Dictionary<int, int> valueDict;
                // Afterwards exactly one of valueMap and valueDict is non-null.
                xref = rebuildXref(xref, xrefAssigned, out valueMap, out valueDict);

                // For each value in results, we want to find its index in the new xref, and set the value to that.
                if (valueDict == null)
                {
                    for (i = 0; i < records; i++)
                        tempForCompile[i] = (byte)valueMap[tempForCompile[i]];
                }
                else
                {
                    for (i = 0; i < records; i++)
                        tempForCompile[i] = (byte)valueDict[tempForCompile[i]];
                }
                // Extra slot: the compacted xref's last index, cast to byte.
                tempForCompile[records] = (byte)(xref.Length - 1);

                newCol.setXref(xref);
                newCol.setCompiledValuedArraybyteAndReallocIfNeeded(tempForCompile, records);

                newCol.postCompile();
                newCol.setupSupportsNull();
            }
            else
            {
                // save faff and just add in the values, no xref compile
                int s = 0;
                int rl = 0;
                int pos_q = 0;
                for (int node = 0; node < blockNumber; node++)
                {
                    intArray = results[node];
                    s = blockSizes[node];
                    rl = 0;
                    for (; rl < s; rl++)
                    {
                        // Decodes each listed row through compiledValues and xref.
                        v = compiledValues[intArray[rl]];
                        newCol.Add(xref[v], v == xref.Length - 1);
                        pos_q += 1;
                    }
                }

                if (compileResult & isSparseColumn)
                {
                    newCol.compile();
                }
            }
            newCol.setName(getTableName(), outputName);
            addColumnFromQuery(outputName, newCol.getDataType(), newCol, colPos);
        }

        // Process compiled values for row numbers, but then we have the option to realign to the xref.
        public void processOutputRowNums<T>(String outputName, int[][] results, int records, string outputDatatype, T[] xref, byten compiledValues, int colPos, int[] blockSizes, int blockNumber, bool compileResult, bool isDuplicate) where T : IComparable<T>, IEquatable<T>
        {
            // Same as the byte[] overload, with compiledValues of type byten indexed by row number
            // in the same way. isDuplicate is not read.
            InMemoryColumn<T> newCol = new InMemoryColumn<T>();
            newCol.setDataType(outputDatatype);
            byte v = 0;
            int i = 0;
            int[] intArray = null;
            // Same sparse rule as the other builders.
            bool isSparseColumn = (xref.Length > 10000 && (double)records / (xref.Length + 1) < 0.04);
            if (compileResult && (!isSparseColumn))
            {
                // If the output is dense, we want to use an int value array, and create a column index and backing column.

                byte[] xrefAssigned = new byte[xref.Length];

                byte[] tempForCompile = new byte[records + 1];
                int rl = 0;
                int pos_tempForCompile = 0;
                for (int node = 0; node < blockNumber; node++)
                {
                    intArray = results[node];
                    rl = blockSizes[node];
                    pos_tempForCompile = 0;
                    for (; pos_tempForCompile < rl; pos_tempForCompile++)
                    {
                        // Row number to byte xref index; the index is flagged for the rebuild and
                        // kept for remapping.
                        v = compiledValues[intArray[pos_tempForCompile]];
                        xrefAssigned[v] = 1;
                        tempForCompile[i] = v;
                        i += 1;
                    }
                }
                int[] valueMap;
                Dictionary<int, int> valueDict;
                // Compacts the xref to the used indices plus the final slot.
                xref = rebuildXref(xref, xrefAssigned, out valueMap, out valueDict);

                // For each value in results, we want to find its index in the new xref, and set the value to that.
                if (valueDict == null)
                {
                    for (i = 0; i < records; i++)
                        tempForCompile[i] = (byte)valueMap[tempForCompile[i]];
                }
                else
                {
                    for (i = 0; i < records; i++)
                        tempForCompile[i] = (byte)valueDict[tempForCompile[i]];
                }
                // The trailing slot receives the compacted last index.
                tempForCompile[records] = (byte)(xref.Length - 1);

                newCol.setXref(xref);
                newCol.setCompiledValuedArraybyteAndReallocIfNeeded(tempForCompile, records);

                newCol.postCompile();
                newCol.setupSupportsNull();
            }
            else
            {
                // save faff and just add in the values, no xref compile
                int s = 0;
                int rl = 0;
                int pos_q = 0;
                for (int node = 0; node < blockNumber; node++)
                {
                    intArray = results[node];
                    s = blockSizes[node];
                    rl = 0;
                    for (; rl < s; rl++)
                    {
                        // Decodes each row and adds its value, flagging the last xref index.
                        v = compiledValues[intArray[rl]];
                        newCol.Add(xref[v], v == xref.Length - 1);
                        pos_q += 1;
                    }
                }

                if (compileResult & isSparseColumn)
                {
                    newCol.compile();
                }
            }
            newCol.setName(getTableName(), outputName);
            addColumnFromQuery(outputName, newCol.getDataType(), newCol, colPos);
        }

        /// <summary>
        /// Flat-array form: each of the first records entries of results is an xref index decoded
        /// straight into the column. There is no xref rebuild, and compile runs on the whole column
        /// when compileResult is set, with no sparse test.
        /// </summary>
        public void processOutput<T>(String outputName, int[] results, int records, string outputDatatype, T[] xref, int colPos, bool compileResult) where T : IComparable<T>, IEquatable<T>
        {
            InMemoryColumn<T> newCol = new InMemoryColumn<T>();
            newCol.setDataType(outputDatatype);
            // Add receives true only for the last xref index.
            for (int i = 0; i < records; i++)
                newCol.Add(xref[results[i]], results[i] == xref.Length - 1);
            newCol.setName(getTableName(), outputName);
            // Unlike the 2D and row-number builders, the column is named before compiling.
            if (compileResult)
            {
                newCol.compile();
            }
            addColumnFromQuery(outputName, newCol.getDataType(), newCol, colPos);
        }

        /// <summary>
        /// UInt16-index form of the flat builder, with the same decode, optional compile and insert
        /// at colPos.
        /// </summary>
        public void processOutput<T>(String outputName, UInt16[] results, int records, string outputDatatype, T[] xref, int colPos, bool compileResult) where T : IComparable<T>, IEquatable<T>
        {
            InMemoryColumn<T> newCol = new InMemoryColumn<T>();
            newCol.setDataType(outputDatatype);
            // Each UInt16 index selects an xref entry; the last index is flagged to Add.
            for (int i = 0; i < records; i++)
                newCol.Add(xref[results[i]], results[i] == xref.Length - 1);
            newCol.setName(getTableName(), outputName);
            if (compileResult)
            {
                newCol.compile();
            }
            addColumnFromQuery(outputName, newCol.getDataType(), newCol, colPos);
        }

        /// <summary>
        /// Byte-index form of the flat builder, with the same decode, optional compile and insert
        /// at colPos.
        /// </summary>
        public void processOutput<T>(String outputName, byte[] results, int records, string outputDatatype, T[] xref, int colPos, bool compileResult) where T : IComparable<T>, IEquatable<T>
        {
            InMemoryColumn<T> newCol = new InMemoryColumn<T>();
            newCol.setDataType(outputDatatype);
            // Each byte index selects an xref entry; the last index is flagged to Add.
            for (int i = 0; i < records; i++)
                newCol.Add(xref[results[i]], results[i] == xref.Length - 1);
            newCol.setName(getTableName(), outputName);
            if (compileResult)
            {
                newCol.compile();
            }
            addColumnFromQuery(outputName, newCol.getDataType(), newCol, colPos);
        }

        /// <summary>
        /// Creates a DataTable from the contents of the in-memory table.
        /// </summary>
        /// <returns>A DataTable containing all visible columns and rows from this in-memory table.</returns>
        public DataTable toDataTable()
        {
            DataTable dataTable = new DataTable();

            // Get visible columns
            List<InMemoryColumnBase> visibleColumns = new List<InMemoryColumnBase>();
            List<DataTypes> visibleDataTypes = new List<DataTypes>();

            // Hidden columns are skipped, so DataTable column c is the c-th visible column, not
            // this.columns[c]. The two parallel lists keep the column and its type at that shifted
            // position.
            for (int c = 0; c < this.columnCount; c++)
            {
                string datatype = this.datatypes[c];
                InMemoryColumnBase col = this.columns[c];

                if (!col.isHidden())
                {
                    // The stored datatype string is resolved with Type.GetType to set the
                    // DataTable column's type.
                    dataTable.Columns.Add(this.columnNames[c], Type.GetType(datatype));
                    visibleColumns.Add(col);
                    visibleDataTypes.Add(this.datatype_enum[c]);
                }
            }

            // Convert to arrays for faster access in hot path
            int numVisibleColumns = visibleColumns.Count;
            // Index c in these arrays matches index c in the DataRow.
            InMemoryColumnBase[] columnsArray = visibleColumns.ToArray();
            DataTypes[] typesArray = visibleDataTypes.ToArray();

            // Populate rows using direct typed access for better performance
            for (int r = 0; r < this.rowCount; r++)
            {
                DataRow dr = dataTable.NewRow();

                for (int c = 0; c < numVisibleColumns; c++)
                {
                    InMemoryColumnBase col = columnsArray[c];
                    // Null cells are left unset, so they keep the new row's default, DBNull.
                    if (!col.isRowNull(r))
                    {
                        DataTypes dt = typesArray[c];
                        // Direct cast based on datatype (avoids IConvertible overhead)
                        switch (dt)
                        {
                            // Each cast must match the column's actual T. If datatype_enum
                            // disagrees with the column's type, the cast throws
                            // InvalidCastException.
                            case DataTypes.STRING:
                                dr[c] = ((InMemoryColumn<string>)col).getValue(r);
                                break;
                            case DataTypes.INT16:
                                dr[c] = ((InMemoryColumn<Int16>)col).getValue(r);
                                break;
                            case DataTypes.INT32:
                                dr[c] = ((InMemoryColumn<Int32>)col).getValue(r);
                                break;
                            case DataTypes.INT64:
                               dr[c] = ((InMemoryColumn<Int64>)col).getValue(r);
                                break;
                            case DataTypes.BOOLEAN:
                                dr[c] = ((InMemoryColumn<bool>)col).getValue(r);
                                break;
                            case DataTypes.BYTE:
                                dr[c] = ((InMemoryColumn<Byte>)col).getValue(r);
                                break;
                            case DataTypes.BYTE_ARRAY:
                                {
                                    ByteArray arr = ((InMemoryColumn<ByteArray>)col).getValue(r);
                                    // ByteArray and VectorFloat wrappers are unwrapped to their
                                    // raw arrays, and a null wrapper gives null.
                                    dr[c] = arr == null ? null : arr.bytes;
                                }
                                break;
                            case DataTypes.VECTOR_FLOAT:
                                {
                                    VectorFloat vec = ((InMemoryColumn<VectorFloat>)col).getValue(r);
                                    dr[c] = vec == null ? null : vec.floats;
                                }
                                break;
                            case DataTypes.ROW_VERSION:
                                // ROW_VERSION values sit in an Int64 column.
                                dr[c] = ((InMemoryColumn<Int64>)col).getValue(r);
                                break;
                            case DataTypes.FLOAT:
                                // FLOAT and SINGLE both read a float column.
                                dr[c] = (float)((InMemoryColumn<float>)col).getValue(r);
                                break;
                            case DataTypes.SINGLE:
                                dr[c] = (float)((InMemoryColumn<float>)col).getValue(r);
                                break;
                            case DataTypes.DATETIME:
                                // Dates are stored as OLE Automation doubles: the whole part
                                // counts days and the fraction is the time of day, so .5 is noon.
                                dr[c] = DateTime.FromOADate(((InMemoryColumn<double>)col).getValue(r));
                                break;
                            case DataTypes.DECIMAL:
                                dr[c] = ((InMemoryColumn<decimal>)col).getValue(r);
                                break;
                            case DataTypes.GUID:
                                dr[c] = ((InMemoryColumn<Guid>)col).getValue(r);
                                break;
                            default:
                                // DOUBLE and any other types
                                dr[c] = ((InMemoryColumn<double>)col).getValue(r);
                                break;
                        }
                    }
                }

                // The row is added only after all visible columns are filled.
                dataTable.Rows.Add(dr);
            }

            return dataTable;
        }

        // Breaks any shared column references, giving each column its own unique instance,
        // preventing unintended data sharing when a table that shared columns is modified later.
        public void deClone()
        {
            // Declone all columns
            foreach (InMemoryColumnBase col in this.columnLookup.Values)
            {
                // Each column does its own decloning. Only the columns held in columnLookup are
                // visited.
                col.deClone();
            }
        }

        /// <summary>
        /// Sort the table based on the ORDER BY clause in the query.
        /// </summary>
        public void sortTable(InMemoryQuery query, out String errorsText, out String debugText)
        {
            // Forwards with nullsLast false, so nulls sort first.
            sortTable(query, out errorsText, out debugText, false);
        }

        public void sortTable(InMemoryQuery query, out String errorsText, out String debugText, bool nullsLast)
        {
            Timer sortTimer = new Timer();
            // Timing runs only when InMemoryDatabase.DisableTimers is clear. The elapsed time is
            // added to the shared InMemoryDatabase.sortTimer.
            if (!InMemoryDatabase.DisableTimers)
                sortTimer.start();
            Object discard;
            Double discardD;
            // Sorts by query.getOrderBy(), with the second argument fixed at false. The Object and
            // Double outputs of the core overload are discarded.
            sortTable(query.getOrderBy(), false, out discard, out discardD, out errorsText, out debugText, nullsLast);
            if (!InMemoryDatabase.DisableTimers)
            {
                sortTimer.stop();
                InMemoryDatabase.sortTimer.addElapsed(sortTimer);
            }
        }

        /// <summary>
        /// Sort the table based on the provided orderList.
        /// </summary>
        public void sortTable(List<OrderField> orderList)
        {
            // Defaults to nulls first.
            sortTable(orderList, false);
        }

        public void sortTable(List<OrderField> orderList, bool nullsLast)
        {
            Object discard;
            Double discardD;
            String error = null, warning = null;
            // The text outputs are caught in locals and dropped, so callers of this overload get
            // no error or debug text.
            sortTable(orderList, false, out discard, out discardD, out warning, out error, nullsLast);
        }

        /// <summary>
        /// Sorts the table based on the provided order list, optionally placing nulls last.
        /// The order list defines the sort fields and directions (ascending/descending).
        /// Errors and debug messages from the sort are returned through errorsText and debugText.
        /// </summary>
        public void sortTable(List<OrderField> orderList, out String errorsText, out String debugText, bool nullsLast)
        {
            Object discard;
            Double discardD;
            // Same core call with false as the second argument. Only the two text outputs reach
            // the caller.
            sortTable(orderList, false, out discard, out discardD, out errorsText, out debugText, nullsLast);
        }

        /// <summary>
        /// Sorts by every column ascending, leftmost first, nulls first. It builds one OrderField
        /// per column that names the column by table and column name.
        /// </summary>
        public void naturalSort(out String errorsText, out String debugText)
        {
            List<OrderField> orderList = new List<OrderField>();

            // Every position below columnCount becomes a sort key, including hidden columns, since
            // no isHidden check is made.
            for (int i = 0; i < this.columnCount; i++)
            {

                OrderField orderField = new OrderField();

                // The key carries both the column's position and its name, so the core sort can
                // use either.
                orderField.colPosition = i;
                orderField.dir = OrderDir.ASC;

                QueryField queryField = new QueryField();
                queryField.field = this.columnNames[i];
                queryField.table = this.tableName;
                Expression field = new Expression();

                // The field is wrapped as a simple expression inside a SelectColumn, the form
                // OrderField.field holds.
                field.setDBField(queryField);
                SelectColumn selField = new SelectColumn();
                selField.setSimpleExpression(field);
                orderField.field = selField;

                orderList.Add(orderField);
            }
            // Errors and debug text from the sort pass back to the caller.
            sortTable(orderList, out errorsText, out debugText, false);
        }


    }
}
