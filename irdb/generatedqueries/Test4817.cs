/*
 * Computes a one-row result from two tables. For each row in a clustered-index range of the first
 * table, it scans rows of the second table and adds an integer constant to a long sum for every
 * pair whose decoded double values differ. The scan runs as parallel chunks, and each chunk keeps
 * its running sum and a contributed flag in one of eight bucket slots that it claims under a lock.
 * The used slots are then folded pairwise into one slot. That slot's sum and flag are written as
 * the single output value.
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

public class Test4817 : ExecQuery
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
        var t_09770fb6 = (InMemoryColumn<int>)q.getColumnFromQueryDB(tableNames[0], fieldNames[0]);
        // Each row holds a byte code rather than a value; xref maps a code to the value it stands
        // for.
        var val_t_09770fb6_f_3198 = t_09770fb6.compiledValuesbyte;          //access to source rows (advanced)
        var xref_t_09770fb6_f_3198 = t_09770fb6.xref;
        var t_2b2a94f9 = (InMemoryColumn<int>)q.getColumnFromQueryDB(tableNames[1], fieldNames[1]);
        var val_t_2b2a94f9_f_1418 = t_2b2a94f9.compiledValuesbyte;          //access to source rows (advanced)
        var xref_t_2b2a94f9_f_1418 = t_2b2a94f9.xref;
        var t_978692cb = (InMemoryColumn<double>)q.getColumnFromQueryDB(tableNames[0], fieldNames[2]);
        // The double columns use ushort codes per row and are decoded through xref in the
        // comparison below.
        var val_t_978692cb_f_3199 = t_978692cb.compiledValuesushort;          //access to source rows (advanced)
        var xref_t_978692cb_f_3199 = t_978692cb.xref;
        var xrefDay_t_978692cb_f_3199 = t_978692cb.xref_day;
        var xrefMonth_t_978692cb_f_3199 = t_978692cb.xref_month;
        var xrefYear_t_978692cb_f_3199 = t_978692cb.xref_year;
        var t_41d5d7dd = (InMemoryColumn<double>)q.getColumnFromQueryDB(tableNames[1], fieldNames[3]);
        var val_t_41d5d7dd_f_3206 = t_41d5d7dd.compiledValuesushort;          //access to source rows (advanced)
        var xref_t_41d5d7dd_f_3206 = t_41d5d7dd.xref;
        var xrefDay_t_41d5d7dd_f_3206 = t_41d5d7dd.xref_day;
        var xrefMonth_t_41d5d7dd_f_3206 = t_41d5d7dd.xref_month;
        var xrefYear_t_41d5d7dd_f_3206 = t_41d5d7dd.xref_year;
        // Integer constant added to the sum once for each unequal pair.
        var c_af820dfe_0000 = constants[0].getIntConst();

        var lock_obj = new object();
        // In the slot arrays, assigned marks a slot held by a running chunk and utilized marks a
        // slot that has ever held data, so it must be merged later.
        var buckets = 8;
        var assigned = new int[buckets]; for (var bi = 0; bi < buckets; bi++) assigned[bi] = 0;
        var finalBucket = 0;
        var utilized = new int[buckets];

        if (token.IsCancellationRequested) return null;

        var pOptions = new ParallelOptions();
        pOptions.MaxDegreeOfParallelism = buckets;
        pOptions.CancellationToken = token;

        // Per-slot partial sums and flags; after the reduction, index finalBucket holds the
        // combined result.
        var t_total0 = new long[buckets];
        var t_groupRowExists = new byte[buckets];

        {
            var t = q.getTableFromQueryDB(tableNames[0]);

            var rowCount = t.rowCount;
            var containsDeleted = t.containsDeletedRows;
            var isRowDeleted = t.isRowDeleted;

            var t2 = q.getTableFromQueryDB(tableNames[1]);

            var rowCount2 = t2.rowCount;
            var containsDeleted2 = t2.containsDeletedRows;
            var isRowDeleted2 = t2.isRowDeleted;

            // otm_range_end, indexed by a first-table code, gives the last second-table row the
            // inner scan visits; childColumnSizes[0] is the position taken when a row skips the
            // scan.
            var idx = indexes[0];
            var t_index_757a710a_f_3211 = childColumnSizes[0];
            var t_index_757a710a_f_3212 = idx.otm_range_start;
            var t_index_757a710a_f_3213 = idx.otm_range_end;
            var t_index_757a710a_f_3214 = idx.otm_ranges;
            if (token.IsCancellationRequested) return null;

            {
                #region RangeStream

                if (token.IsCancellationRequested) return null;

                {
                    var timer = new Timer();
                    timer.start();
                    var mainLoopStart = clusteredIndexHelper.startRow;
                    // endRow is inclusive, hence the +1, and the range is clipped to the table's
                    // row count.
                    var mainLoopEnd = Math.Min(1 + clusteredIndexHelper.endRow, rowCount);
                    var mainLoopRows = mainLoopEnd - mainLoopStart;
                    // There is about one chunk per 1,000 rows, capped at 1,000. For example, 2,500
                    // rows give 3 chunks, which the proportional split below turns into offsets
                    // 0–833, 833–1666 and 1666–2500.
                    var parallel_chunks = Math.Min(1000, 1 + (mainLoopRows / 1000));
                    Parallel.For(0L, parallel_chunks, pOptions, (chunkIndex) =>
                    {

                        // Claim an empty bucket
                        var _temp_own = -1;
                        var _de_novo = false;
                        // Parallelism is limited to the bucket count, so a running chunk has a
                        // slot to take. A free slot that already holds a partial sum is preferred,
                        // so totals keep growing in place and fewer slots remain to merge. An
                        // unused slot is opened only when none is free.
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

                        // Resume from the slot's stored sum and flag, which an earlier chunk may
                        // have left nonzero; they are written back only when this chunk ends.
                        long acc0 = t_total0[_temp_own];
                        byte groupExists = t_groupRowExists[_temp_own];
                        var f_4077 = false;
                        var e = -1;
                        var a = -1;

                        // Bounds come from long arithmetic on chunkIndex, so neighbouring chunks
                        // share edges and the last chunk ends exactly at mainLoopEnd.
                        var lStartRow = mainLoopStart + (int)(mainLoopRows * chunkIndex / parallel_chunks);
                        var lEndRow = mainLoopStart + (int)(mainLoopRows * (chunkIndex + 1) / parallel_chunks);
                        if (chunkIndex == parallel_chunks) lEndRow = mainLoopEnd;
                        for (var s = lStartRow; s < lEndRow; s++)
                        {
                            if (token.IsCancellationRequested) break;

                            var f_4109 = t_index_757a710a_f_3213[val_t_09770fb6_f_3198[s]];
                            // Only rows whose first-table code is 0 take the inner scan; any other
                            // code sets e to childColumnSizes[0] and adds nothing.
                            a = val_t_09770fb6_f_3198[s] == 0 ? 0 : -1;
                            if (token.IsCancellationRequested) break;

                            if (a < 0)
                            {
                                e = t_index_757a710a_f_3211;
                            }
                            else
                            {
                                e = 0;
                                // The bound is inclusive: e runs from second-table row 0 through
                                // f_4109, so an end of 4 compares five rows.
                                while (e <= f_4109)
                                {
                                    // Both sides are decoded through their xref tables before
                                    // comparing. Each unequal pair adds the constant once, so a
                                    // row with k unequal partners adds k times the constant.
                                    if ((double)(xref_t_978692cb_f_3199[val_t_978692cb_f_3199[s]]) != (double)(xref_t_41d5d7dd_f_3206[val_t_41d5d7dd_f_3206[e]]))
                                    {
                                        f_4077 = false;
                                        if (groupExists == 0) f_4077 = true;
                                        // The flag records that at least one pair contributed, so
                                        // the output step can tell no contribution apart from a
                                        // sum that happens to be zero.
                                        groupExists = 1;
                                        acc0 += c_af820dfe_0000;
                                    }
                                    e++;
                                }
                            }
                            f_4077 = false;
                        }

                        // Partial results are stored before the slot is released, so the next
                        // chunk that claims it continues from them.
                        if (_temp_own >= 0)
                        {
                            t_total0[_temp_own] = acc0;
                            t_groupRowExists[_temp_own] = groupExists;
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
            {
                var timerb58e5ec47a2c4bb2858ce605f79a84be = new Timer();
                timerb58e5ec47a2c4bb2858ce605f79a84be.start();
                // Folds slot p2 into p1 and returns p1 as the survivor. p2's sum is added only
                // when its flag is set, and in that case p1's flag is raised.
                var m_mergeBuckets = new mergeArr(delegate (int2p parms)
                {
                    var v = parms.p1;
                    var other = parms.p2;
                    long acc0 = t_total0[v];
                    long t_acc0 = t_total0[other];
                    if (t_groupRowExists[other] == 1)
                    {
                        if (t_groupRowExists[v] == 0) t_groupRowExists[v] = 1;
                        acc0 += t_acc0;
                    }
                    t_total0[v] = acc0;

                    return v;
                });
                List<int> mergeList = new List<int>();
                for (var vn = 0; vn < buckets; vn++)
                {
                    // Slot 0 is always included, so a result slot exists even when no chunk ran.
                    if (vn == 0 || utilized[vn] == 1) mergeList.Add(vn);
                }
                // Pairwise tree reduction: adjacent entries merge in parallel and an odd leftover
                // is carried to the next round. For example, slots [0,1,2,3,4] shrink to three
                // survivors, then two, then one.
                while (mergeList.Count > 1)
                {
                    if (token.IsCancellationRequested) return null;

                    List<int> newMerge = new List<int>();
                    List<int2p> nextParams = new List<int2p>();
                    int pc = 0;
                    int pcs = 0;
                    int pcm = 1;
                    while (pc < (mergeList.Count / 2))
                    {
                        int2p p = new int2p();
                        p.p1 = mergeList[pcs];
                        p.p2 = mergeList[pcm];
                        nextParams.Add(p);
                        pc++;
                        pcs += 2;
                        pcm += 2;
                    }

                    Parallel.ForEach<int2p>(nextParams, pOptions, (nextParam) =>
                    {
                        int n = m_mergeBuckets(nextParam);
                        // Survivors arrive in completion order, so newMerge is appended under a
                        // lock and its order can differ between runs.
                        lock (newMerge) { newMerge.Add(n); }
                        return;
                    });
                    if (token.IsCancellationRequested) return null;

                    if (mergeList.Count % 2 == 1)
                    {
                        newMerge.Add(mergeList[mergeList.Count - 1]);
                    }
                    mergeList = newMerge;
                }
                // This slot now holds the total of every utilized slot.
                finalBucket = mergeList.Count > 0 ? mergeList[0] : 0;
                timerb58e5ec47a2c4bb2858ce605f79a84be.stop();
                InMemoryDatabase.reductionTimer.addElapsed(timerb58e5ec47a2c4bb2858ce605f79a84be);
            }
            // A cancellation during merging returns null instead of a partial total.
            if (token.IsCancellationRequested) return null;

        }
        ///output handling
        {
            if (token.IsCancellationRequested) return null;

            var tableResult = new InMemoryTable(1);

            var timer49abf147aa5243ddb371d600bd7d2b74 = new Timer();
            timer49abf147aa5243ddb371d600bd7d2b74.start();
            InMemoryDatabase.processTimer.addElapsed(timer49abf147aa5243ddb371d600bd7d2b74);

            Parallel.Invoke(pOptions, new Action[] {() =>{
// Writes the merged sum as the single long output value, together with a flag that is true when no
// pair ever contributed.
tableResult.processOutputGen<long>(outputNames[0],t_total0[finalBucket],"System.Int64",0,t_groupRowExists[finalBucket]==0,compileResults,true); return; } });
            timer49abf147aa5243ddb371d600bd7d2b74.stop();
            InMemoryDatabase.processTimer.addElapsed(timer49abf147aa5243ddb371d600bd7d2b74);

            if (token.IsCancellationRequested) return null;

            // The compiled flag is set from the caller's request before the column lookup is
            // built.
            tableResult.isCompiled = compileResults;
            tableResult.compileColumnLookup();
            return tableResult;
        }

    }
}
