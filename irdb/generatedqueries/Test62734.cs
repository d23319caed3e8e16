/*
 * Selects the rows of one int column whose compiled byte code equals the code of a query constant,
 * then builds a one-column result table from them. The row range from the clustered index helper
 * is cut into up to 1000 chunks, and at most 8 chunk bodies run at once. Each body borrows one of
 * 8 buckets, whose saved record pointer lets it keep filling its own 16384-byte block across
 * chunks. Every match writes a zero byte into that bucket's current block, and new block numbers
 * come from a counter shared under a lock. Afterwards the per-block fill counts are summed and
 * handed, with the blocks and the column's xref, to processOutput2D.
 */
using System;
using System.Collections.Generic;
using irdb;

public class Test62734 : ExecQuery
{
    public InMemoryTable ExecuteQuery(InMemoryDatabase db, List<Expression> constants, ClusteredIndexHelper clusteredIndexHelper, int upperBoundRowLimit, System.Collections.Generic.List<string> tableNames, System.Collections.Generic.List<string> fieldNames, System.Collections.Generic.List<string> outputNames, long groupFieldCountL, System.Collections.Generic.List<int> cd_sizes, System.Collections.Generic.List<InMemoryIndex> indexes, List<int> childColumnSizes, bool compileResults, List<InMemoryColumnBase> insubs, List<uint[]> insubsarr, List<long> radixes, int endLimit, System.Collections.Generic.Dictionary<int, SumDistinctList> distinctListDict, System.Collections.Generic.Dictionary<int, StatsList> statsListDict)
    {
        // Sizes the block tables at one slot per 16384 rows of the upper bound, plus 256 spare;
        // e.g. upperBoundRowLimit 100000 gives 256 + 6 = 262 slots.
        int useThreads = 256 + (upperBoundRowLimit >> 14);
        var helper_limit = 8192;
        helper_limit = Math.Min(helper_limit, 1 + (upperBoundRowLimit >> 14));
        var c_16_n_1671 = (InMemoryColumn<int>)db.getColumn((System.String)tableNames[0], (System.String)fieldNames[0]);
        byte[] val_t1_c1 = c_16_n_1671.compiledValuesbyte;
        int[] xref_t1_c1 = c_16_n_1671.xref;
        var const_0_540 = (System.Int32)constants[0].getIntConst();
        // Compiled code of the constant in this column; rows are matched by comparing their
        // compiled byte against it, not by decoding values.
        var const_0_t1_c1 = c_16_n_1671.findIndex(const_0_540);

        object lock_obj = new object();
        var buckets = 8;
        // assigned marks buckets held by a running chunk; utilized marks buckets that have ever
        // been handed out and so may hold a partly filled block.
        var assigned = new Int32[buckets];
        for (int i = 0; i < buckets; i++)
        {
            assigned[i] = 0;
        }
        var utilized = new Int32[buckets];
        var op = new System.Threading.Tasks.ParallelOptions();
        // Capping parallelism at the bucket count keeps no more chunk bodies running at once than
        // there are buckets to hand out.
        op.MaxDegreeOfParallelism = buckets;
        var recordPointers = new int[buckets]; // block pointer inside each bucket
        for (int i = 0; i < buckets; i++)
        {
            recordPointers[i] = 0;
        }
        // Next free block number, shared by all buckets and advanced only under
        // lock_newBlockObject; after the loop it equals the number of blocks in use.
        var nextRecordD1 = 0;
        var lock_newBlockObject = new object();
        var blockCounts = new int[useThreads];
        var t_total0 = new byte[useThreads][];
        {
            InMemoryTable table = db.getTable((System.String)tableNames[0]);
            int rowCount = table.rowCount;
            var containsDeletedRows = table.containsDeletedRows;
            var isRowDeleted = table.isRowDeleted;
            var sw = new Timer();
            sw.start();
            var mainLoopStart = clusteredIndexHelper.startRow;
            // endRow is inclusive, hence the +1, and the end is clipped to the table's row count.
            var mainLoopEnd = Math.Min(1 + clusteredIndexHelper.endRow, rowCount);
            var mainLoopRows = mainLoopEnd - mainLoopStart;

            // HASH ROUND_0
            {
                // One chunk per 1000 rows, at least 1 and at most 1000; e.g. 2500 rows give 1 + 2
                // = 3 chunks.
                var parallel_chunks = Math.Min(1000, 1 + mainLoopRows / 1000);
                System.Threading.Tasks.Parallel.For(0L, parallel_chunks, op, (k) =>
                {
                    bool bucketAssignedToThisThreadExecution = false;
                    var k1 = -1;
                    bool lockTaken = false;
                    try
                    {
                        System.Threading.Monitor.Enter(lock_obj, ref lockTaken);
                        for (int j = 0; j < buckets; j++)
                        {
                            // Prefer a bucket that was used before and is free now, so its partly
                            // filled block is continued instead of a new one being started.
                            if (assigned[j] == 0 && utilized[j] == 1)
                            {
                                assigned[j] = 1;
                                k1 = j;
                                break;
                            }
                        }
                        if (k1 == -1)
                        {
                            // Otherwise take a bucket that has never been used.
                            for (int j = 0; j < buckets; j++)
                            {
                                if (assigned[j] == 0)
                                {
                                    assigned[j] = 1;
                                    utilized[j] = 1;
                                    bucketAssignedToThisThreadExecution = true;
                                    k1 = j;
                                    break;
                                }
                            }
                        }
                    }
                    finally
                    {
                        if (lockTaken)
                        {
                            System.Threading.Monitor.Exit(lock_obj);
                        }
                    }
                    // i6 packs the block number in the bits above 14 and the offset inside the
                    // 16384-byte block in the low 14 bits.
                    int i6 = recordPointers[k1];
                    var i6_n = i6 >> 14;
                    var i6_mod = i6 & 16383;
                    byte[] currentBlock = t_total0[i6_n];
                    // Chunk bounds scale with k; the product is computed as long because k is
                    // long. With 2500 rows and 3 chunks the ranges are 0-833, 833-1666 and
                    // 1666-2500.
                    var r1 = mainLoopStart + (int)((mainLoopRows * (k + 0)) / parallel_chunks);
                    var r2 = mainLoopStart + (int)((mainLoopRows * (k + 1)) / parallel_chunks);
                    if (k == parallel_chunks) { r2 = mainLoopEnd; }
                    for (int r1a = r1; r1a < r2; r1a++)
                    {
                        if (val_t1_c1[r1a] == const_0_t1_c1)
                        {
                            i6_n = i6 >> 14;
                            i6_mod = i6 & 16383;

                            // Offset 0 means the bucket has no room: either it has never written
                            // or its last block just filled, so a fresh block number is taken.
                            if (i6_mod == 0)
                            {
                                // Marks the block just filled as full; i6_n is already one past it
                                // here.
                                if (i6_n > 0) { blockCounts[i6_n - 1] = 1 << 14; }

                                bool lockTaken2 = false;
                                try
                                {
                                    System.Threading.Monitor.Enter(lock_newBlockObject, ref lockTaken2);
                                    // Block numbers come from the shared counter, so blocks of
                                    // different buckets interleave in t_total0.
                                    i6 = nextRecordD1 << 14;
                                    nextRecordD1++;
                                }
                                finally
                                {
                                    if (lockTaken2)
                                    {
                                        System.Threading.Monitor.Exit(lock_newBlockObject);
                                    }
                                }

                                i6_n = i6 >> 14;

                                t_total0[i6_n] = new byte[1 << 14];
                                currentBlock = t_total0[i6_n];
                            }

                            // Each match stores a zero byte; only the number of stored entries
                            // varies.
                            currentBlock[i6_mod] = (byte)0;
                            i6++;

                            // Crossing a block boundary leaves i6 at offset 0 of the next block
                            // number, which forces a new allocation at the next match.
                            if ((i6 & 16383) == 0)
                            {
                                blockCounts[i6_n] = 1 << 14;
                            } // this block is complete - fill it up fully, so the count is accurate.
                        }
                    }

                    if (k1 >= 0)
                    {
                        if (i6 > 0)
                        {
                            // Saving the pointer lets the next chunk given this bucket resume in
                            // the same block.
                            recordPointers[k1] = i6;

                            if ((i6 & 16383) != 0)
                            {
                                // A later chunk that continues this block overwrites this count
                                // with a larger one.
                                blockCounts[i6 >> 14] = i6 & 16383;
                            } // this block is incomplete - only those items - the count is accurate.
                        }

                        var lock_bucket_release = false;
                        try
                        {
                            System.Threading.Monitor.Enter(lock_obj, ref lock_bucket_release);
                            // Frees the bucket but leaves utilized set, so later chunks prefer it.
                            assigned[k1] = 0;
                        }
                        finally
                        {
                            if (lock_bucket_release)
                            {
                                System.Threading.Monitor.Exit(lock_obj);
                            }
                        }
                    }// End of Hashing
                });
            }

            sw.stop();

            InMemoryDatabase.mainLoopTimer.addElapsed(sw);

            // TOTAL TABLE COUNTS
            InMemoryTable tableResult = new InMemoryTable(1);
            int rowCount31 = 0;
            {
                {
                    // SUM BLOCK COUNTS
                    for (int i7 = 0; i7 < nextRecordD1; i7++)
                    {
                        // Only blocks 0 to nextRecordD1-1 were handed out, so their counts add up
                        // to the number of matched rows.
                        rowCount31 += blockCounts[i7];
                    }
                }

                var sw3 = new Timer();
                sw3.start();
                InMemoryDatabase.processTimer.addElapsed(sw3);
                // Builds the int output column from the byte blocks, passing xref, the per-block
                // counts and the number of blocks so the blocks can be walked.
                System.Threading.Tasks.Parallel.Invoke(() => tableResult.processOutput2D<int>(outputNames[0], t_total0, rowCount31, "System.Int32", xref_t1_c1, 0, blockCounts, nextRecordD1, compileResults, false));
                sw3.stop();
                InMemoryDatabase.processTimer.addElapsed(sw3);
            }

            tableResult.isCompiled = compileResults;
            tableResult.compileColumnLookup();

            return tableResult;
        }
    }
}
