/*
 * Filters one decimal column over a clustered-index row range and returns the surviving values as
 * a one-column table. For each row, the stored value plus an integer constant (or null when the
 * row's code marks a missing value) is tested against a real constant with NComp.NEQ. Rows that
 * NComp.NEQ reports as not unequal have their byte code copied into paged storage. Parallel chunks
 * claim one of eight bucket slots, and each slot keeps a record pointer into its own current page;
 * new page numbers come from a shared counter under a lock. Per-page fill counts let the output
 * step size the result and decode it through xref.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.Caching;
using System.Numerics;
using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using System.Data.SqlClient;
using System.Net.NetworkInformation;
using irdb;
using Timer = irdb.Timer;
using Expression = irdb.Expression;

public class Test8512 : ExecQuery
{
    public InMemoryTable ExecuteQuery(
        InMemoryDatabase db,
        List<Expression> constants,
        ClusteredIndexHelper clusteredIndexHelper,
        int upperBoundRowLimit,
        List<string> tableNames,
        List<string> fieldNames,
        List<string> outputNames,
        long groupFieldCountL,
        List<int> cd_sizes,
        List<InMemoryIndex> indexes,
        List<int> childColumnSizes,
        bool compileResults,
        List<InMemoryColumnBase> insubs,
        List<uint[]> insubsarr,
        List<long> radixes,
        int endLimit,
        Dictionary<int, SumDistinctList> distinctListDict,
        Dictionary<int, StatsList> statsListDict, InMemoryQuery q, CancellationToken token
    )
    {
        // Pages hold 16,384 = 2^14 entries, so a record pointer splits into a page number (pointer
        // >> 14) and a slot (pointer & 16383). The page table has 256 pages plus one per 16,384
        // rows of the bound, so a bound of 50,000 gives 256 + 3 = 259.
        var _pagingIncr = 16384;
        var _pageCount = 256 + (upperBoundRowLimit >> 14);
        var t_1f0982d0 = (InMemoryColumn<decimal>)q.getColumnFromQueryDB(tableNames[0], fieldNames[0]);
        var val_t_1f0982d0_f_4061 = t_1f0982d0.compiledValuesbyte;          //access to source rows (advanced)
        var xref_t_1f0982d0_f_4061 = t_1f0982d0.xref;
        var c_54a38618_0000 = constants[0].getIntConst();
        var c_754b0955_0000 = constants[1].getRealConst();
        // A code equal to the value count marks a row with no value, as the null branch below
        // shows.
        var vcs_t_1f0982d0_f_4061 = t_1f0982d0.getValueCount();

        var lock_obj = new object();
        var buckets = 8;
        var assigned = new int[buckets]; for (var bi = 0; bi < buckets; bi++) assigned[bi] = 0;
        var utilized = new int[buckets];

        if (token.IsCancellationRequested) return null;

        var pOptions = new ParallelOptions();
        pOptions.MaxDegreeOfParallelism = buckets;
        pOptions.CancellationToken = token;

        // Per-slot write position, kept across chunks so a slot's later chunk continues on the
        // same page; nextRecordD1 is the next unused page number, shared by all slots.
        var recordPointers = new int[buckets]; for (var bi = 0; bi < buckets; bi++) recordPointers[bi] = 0;
        var nextRecordD1 = 0;

        // Filled entries per page, summed when totalling the output rows.
        var blockCounts = new int[_pageCount];
        var lock_newBlockObject = new object();

        var t_total0 = new byte[_pageCount][];

        {
            var t = q.getTableFromQueryDB(tableNames[0]);

            var rowCount = t.rowCount;
            var containsDeleted = t.containsDeletedRows;
            var isRowDeleted = t.isRowDeleted;

            if (token.IsCancellationRequested) return null;

            {
                #region RangeStream

                if (token.IsCancellationRequested) return null;

                {
                    var timer = new Timer();
                    timer.start();
                    var mainLoopStart = clusteredIndexHelper.startRow;
                    var mainLoopEnd = Math.Min(1 + clusteredIndexHelper.endRow, rowCount);
                    var mainLoopRows = mainLoopEnd - mainLoopStart;
                    var parallel_chunks = Math.Min(1000, 1 + (mainLoopRows / 1000));
                    Parallel.For(0L, parallel_chunks, pOptions, (chunkIndex) =>
                    {
                        // Claim an empty bucket
                        var _temp_own = -1;
                        var _de_novo = false;
                        // A free slot that already owns a page is reused; an unused slot is opened
                        // only when none is free.
                        lock (lock_obj)
                        {
                            for (var _tbucket0 = 0; _tbucket0 < buckets; _tbucket0++)
                            {
                                if (assigned[_tbucket0] == 0 && utilized[_tbucket0] == 1)
                                {
                                    assigned[_tbucket0] = 1;
                                    _temp_own = _tbucket0;
                                    break;
                                }
                            }

                            if (_temp_own == -1)
                            {
                                for (var _tbucket0 = 0; _tbucket0 < buckets; _tbucket0++)
                                {
                                    if (assigned[_tbucket0] == 0)
                                    {
                                        assigned[_tbucket0] = 1;
                                        utilized[_tbucket0] = 1;
                                        _de_novo = true;
                                        _temp_own = _tbucket0;
                                        break;
                                    }
                                }
                            }
                        }

                        // Resume at the slot's saved pointer. For a fresh slot the pointer is 0,
                        // which reaches the new-page branch before any write, so the page read
                        // here is never written through.
                        int recordPointer = recordPointers[_temp_own];
                        var nextRecordBlock = recordPointer >> 14;
                        var nextRecordIndex = recordPointer & 16383;
                        var t_total0_f_4074 = t_total0[nextRecordBlock];


                        var lStartRow = mainLoopStart + (int)(mainLoopRows * chunkIndex / parallel_chunks);
                        var lEndRow = mainLoopStart + (int)(mainLoopRows * (chunkIndex + 1) / parallel_chunks);
                        if (chunkIndex == parallel_chunks) lEndRow = mainLoopEnd;
                        for (var c = lStartRow; c < lEndRow; c++)
                        {
                            if (token.IsCancellationRequested) break;

                            // The row's value plus the constant, or null when its code equals the
                            // value count.
                            var func_1_2419503_d5d15264 = ((Func<Decimal?>)(() =>
                            {
                                var const_2ff467fb = (decimal)c_54a38618_0000;
                                if (val_t_1f0982d0_f_4061[c] != vcs_t_1f0982d0_f_4061) return (const_2ff467fb + xref_t_1f0982d0_f_4061[val_t_1f0982d0_f_4061[c]]);
                                return (Decimal?)null;
                            }))();
                            // Rows are kept when NComp.NEQ returns false against the real
                            // constant.
                            if (!NComp.NEQ(func_1_2419503_d5d15264, c_754b0955_0000)
                            )
                            {
                                nextRecordBlock = (recordPointer >> 14);
                                nextRecordIndex = (recordPointer & 16383);
                                // A slot index of 0 means the current page is full or no page is
                                // held yet. The previous page is recorded as full and a fresh page
                                // number is taken.
                                if (nextRecordIndex == 0)
                                {
                                    if (nextRecordBlock > 0) blockCounts[nextRecordBlock - 1] = _pagingIncr;
                                    lock (lock_newBlockObject)
                                    {
                                        // The page number is shifted into pointer position. At
                                        // page 131,072 the shift reaches 2^31 and wraps negative,
                                        // so the check throws instead of writing.
                                        if (((recordPointer = nextRecordD1 << 14)) > 2147483646 || recordPointer < 0)
                                            throw new Exception("Row Limit of " + 2147483646 + " exceeded.");
                                        nextRecordD1++;
                                    }
                                    nextRecordBlock = (recordPointer >> 14);
                                    // The new page belongs to this slot alone, so its entries are
                                    // written without locking.
                                    t_total0[nextRecordBlock] = new byte[_pagingIncr];
                                    t_total0_f_4074 = t_total0[nextRecordBlock];
                                }
                                // The raw byte code is stored rather than the decimal; decoding
                                // happens at output through xref.
                                t_total0_f_4074[nextRecordIndex] = val_t_1f0982d0_f_4061[c];
                                recordPointer++;
                                // When the pointer crosses a page boundary, for example 16383 to
                                // 16384, the finished page is marked full here, because the next
                                // write moves to a new page.
                                if ((recordPointer & 16383) == 0)
                                {
                                    blockCounts[nextRecordBlock] = _pagingIncr;
                                }
                            }
                        }

                        if (_temp_own >= 0)
                        {
                            // A slot that never kept a row still has pointer 0 and records
                            // nothing. Otherwise its pointer is saved and a partly filled page
                            // gets its current count.
                            if (recordPointer > 0)
                            {
                                recordPointers[_temp_own] = recordPointer;
                                if ((recordPointer & 16383) != 0)
                                    blockCounts[recordPointer >> 14] = (recordPointer & 16383);
                            }
                            lock (lock_obj) { assigned[_temp_own] = 0; }
                        }

                        return;
                    });
                    timer.stop();
                    InMemoryDatabase.mainLoopTimer.addElapsed(timer);
                }
                if (token.IsCancellationRequested) return null;

                #endregion
            }

            if (token.IsCancellationRequested) return null;

        }
        ///output handling
        {
            if (token.IsCancellationRequested) return null;

            var tableResult = new InMemoryTable(1);
            var rowCount = 0;
            // Total rows are the fill counts summed over every page handed out; for example, two
            // full pages and one with 100 entries give 32,868.
            for (var d = 0; d < nextRecordD1; d++)
            {
                rowCount += blockCounts[d];
            }

            var timer4d8ae201b0bd4aa3a464ea494e5b8fc3 = new Timer();
            timer4d8ae201b0bd4aa3a464ea494e5b8fc3.start();
            InMemoryDatabase.processTimer.addElapsed(timer4d8ae201b0bd4aa3a464ea494e5b8fc3);

            Parallel.Invoke(pOptions, new Action[] {() =>{
// Rows follow page-number order, and pages are numbered in the order slots request them, so row
// order can differ between runs. The page array is released once the output column is built.
tableResult.processOutput2D<Decimal>(outputNames[0],t_total0,rowCount, "System.Decimal", xref_t_1f0982d0_f_4061, 0, blockCounts, nextRecordD1, compileResults, false); t_total0 = null;return; } });
            timer4d8ae201b0bd4aa3a464ea494e5b8fc3.stop();
            InMemoryDatabase.processTimer.addElapsed(timer4d8ae201b0bd4aa3a464ea494e5b8fc3);

            if (token.IsCancellationRequested) return null;

            tableResult.isCompiled = compileResults;
            tableResult.compileColumnLookup();
            // A cancellation after output processing returns null rather than this table.
            return tableResult;
        }

    }
}
