using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace irdb
{
    public class AggFields
    {
        /// <summary>
        /// Select columns in output order. A column's position in this list is the number appended
        /// to generated names such as total3 or dest_total3, and it is also the key into
        /// distinctListDict and statsListDict. Every loop below advances its counter even for
        /// skipped columns, so that numbering stays aligned.
        /// </summary>
        private List<SelectColumn> aggFields;
        private InMemoryQuery query;
        /// <summary>
        /// Size of the group key space given by the caller. A value of 1 selects the single-row
        /// scheme. In ARRAY mode it becomes groupFieldCount, the bound of the key loops in
        /// reduction and output. In HASH mode it decides whether the key fits in a uint.
        /// </summary>
        public long groupFieldCountL;
        /// <summary>
        /// Upper bound on result rows, starting at 2,130,000,000. The constructor lowers it to
        /// groupFieldCountL for aggregate queries with fewer groups. generateMainLoop lowers it to
        /// the table's row count for single-table detail queries.
        /// </summary>
        public int upperBoundRowLimit = 2130000000;
        /// <summary>
        /// Number of components in the group key. With 1 the key is a single integer. With more it
        /// is a generated struct named group&lt;N&gt;f, whose constructor receives one mixed-radix
        /// sum per component.
        /// </summary>
        public int groupIndexCount;
        public List<int> cd_sizes = new List<int>();
        /// <summary>
        /// Per-bucket allocation statements collected by getTotalSetupCode from each column
        /// initializer. They index the bucket through the generated variable vv.
        /// </summary>
        public StringBuilder arrayLoopCode = new StringBuilder("");
        private ParallelHelper parallelHelper;
        /// <summary>
        /// List-distinct helpers keyed by column position and filled by setupListDistinct. The
        /// generators index this dictionary directly, so a missing setup call surfaces as a
        /// KeyNotFoundException during generation.
        /// </summary>
        public Dictionary<int, SumDistinctList> distinctListDict = new Dictionary<int, SumDistinctList>();
        /// <summary>
        /// Stats-list descriptors keyed by column position and filled by setupStatsList. The
        /// generated output code passes statsListDict[i] to the processOutput calls by the same
        /// position.
        /// </summary>
        public Dictionary<int, StatsList> statsListDict = new Dictionary<int, StatsList>();
        /// <summary>
        /// C# type of the group key in generated code: "uint", "long", or "group&lt;N&gt;f" for
        /// multi-component keys.
        /// </summary>
        public string groupType;
        public ClusteredIndexHelper clusteredIndexHelper;
        /// <summary>
        /// Multipliers for group-key columns, created fresh by generateMainLoop and appended by
        /// getInnerLoopCode. Entry n is read by generated code as radixes[n] into a local named
        /// radix_n.
        /// </summary>
        public List<long> radixes;
        public List<QueryTable> rowMethodTables;
        public GroupAlg groupAlg;
        public bool applyAggLimitStop;

        public AggFields(InMemoryQuery p_query,
            List<SelectColumn> p_aggFields,
            long p_groupFieldCountL,
            int p_groupIndexCount,
            List<QueryTable> p_rowMethodTables)
        {

            this.query = p_query;
            this.aggFields = p_aggFields;
            this.groupFieldCountL = p_groupFieldCountL;
            this.groupIndexCount = p_groupIndexCount;
            this.applyAggLimitStop = p_query.applyAggLimitStop();
            this.rowMethodTables = p_rowMethodTables;
            // For aggregate queries the result cannot have more rows than there are group keys.
            // Example: a groupFieldCountL of 5000 lowers the bound to 5000, while a key space
            // above 2,130,000,000 leaves it unchanged.
            if (this.groupFieldCountL < upperBoundRowLimit && query.isAggregative())
            {
                upperBoundRowLimit = (int)this.groupFieldCountL;
            }
            // Picks how a group's slot is found. A single key uses one flag per bucket. Fewer than
            // 500000 keys use a directly indexed array. Larger spaces use a hash, unless there is
            // exactly one GROUP BY expression and no WHERE. Example: 300000 gives ARRAY, and
            // 600000 with one GROUP BY and no WHERE still gives ARRAY. The same 600000 with a
            // WHERE gives HASH. Non-aggregate queries leave groupAlg at its default value.
            if (p_query.isAggregative())
            {
                if (this.groupFieldCountL == 1)
                {
                    groupAlg = GroupAlg.SINGLE_ROW;
                }
                else if (this.groupFieldCountL < 500000)
                {
                    groupAlg = GroupAlg.ARRAY;
                }
                else
                {
                    if (p_query.getGroupBy().Count == 1 && p_query.getWhere() == null)
                    {
                        groupAlg = GroupAlg.ARRAY;
                    }
                    else
                    { groupAlg = GroupAlg.HASH; }
                }
            }
            // A single-component HASH key is a uint only while the key space is below
            // 4,000,000,000, under the uint maximum of 4,294,967,295. Otherwise it is a long.
            // Example: 3,000,000,000 gives uint, 5,000,000,000 gives long, and two key components
            // give "group2f" whatever the count.
            if (groupIndexCount == 1)
            {
                if (p_groupFieldCountL < 4000000000 && groupAlg == GroupAlg.HASH)
                {
                    groupType = "uint";
                }
                else
                {
                    groupType = "long";
                }
            }
            else
            {
                groupType = "group" + groupIndexCount.ToString() + "f";
            }


        }
        /// <summary>
        /// Returning false makes generateMainLoop bind each chunk to its bucket and declare the
        /// per-thread locals before the row loop. The true branch there instead emits the
        /// null-initialized setup before the loop and the binding inside the WHERE block.
        /// </summary>
        public bool assignInsideWhereClause()
        {
            return false;
        }

        /// <summary>
        /// Emits the per-chunk locals bound to bucket assigned_index. Each stored column gets its
        /// storage through constructParallelSetup with the "total" prefix, followed by the grouping
        /// state of the chosen scheme. Duplicate, constant and row-number-method columns get no
        /// storage, but j still advances so generated names match column positions.
        /// </summary>
        public StringBuilder getParallelLoopSetup(InMemoryDatabase db)
        {
            StringBuilder code = new StringBuilder("");
            code.Append("/*Aggfields - getParallelLoopSetup */;");
            if (isParallel())
            {
                int j = 0;
                string row_index = "assigned_index";
                // Detail queries index column storage by the current block number groupRowD1
                // instead of the bucket number.
                if (!query.isAggregative()) { row_index = "groupRowD1"; }
                foreach (SelectColumn sc2 in aggFields)
                {
                    if (!sc2.isDuplicate && !sc2.isConstant && !sc2.isRowNumberMethod())
                    {
                        code.Append(sc2.constructParallelSetup(db, query, this, j, "total", row_index, false, false, false));
                    }
                    j++;
                }
                // Detail queries also bind one row-number array per row-method table under the
                // "rownum" prefix, which getInnerLoopCode fills for every appended row.
                if (!query.isAggregative())
                {
                    j = 0;
                    foreach (QueryTable qtt in rowMethodTables)
                    {
                        code.Append(qtt.constructParallelSetup(db, query, this, j, "rownum", row_index, false, false, false));
                        j++;
                    }
                }

                if (query.isAggregative())
                {
                    // SINGLE_ROW copies the bucket's byte flag into a local, so
                    // getParallelLoopFinish must write it back. ARRAY binds the bucket's byte
                    // array itself, so updates land in place.
                    if (groupAlg == GroupAlg.SINGLE_ROW)
                    {
                        code.Append("byte groupRowExists =t_groupRowExists[assigned_index]; ");
                    }
                    else if (groupAlg == GroupAlg.ARRAY)
                    {
                        code.Append("byte [] groupRowExists = t_groupRowExists[assigned_index];");
                        code.Append(" int  rowIndex= 0;");

                    }
                    else
                    {
                        // HASH binds the bucket's dictionary and row count and declares the
                        // working variables that getInnerLoopCode assigns. lastRowIndex starts at
                        // -1 before any key has been cached.
                        code.Append(" DictionaryInt<" + groupType + ">  groupRowXref = t_groupRowXref[assigned_index];");
                        code.Append(" int groupRowCount=t_groupRowCount[assigned_index];");
                        code.Append(groupType + " rowIndex;");
                        code.Append("long lastRowIndex=-1;");
                        code.Append(" int groupRow=0;");
                        code.Append("int cd_counter=0;int cd_temp=0;");
                        code.Append(" int groupRowD1=0;");
                        code.Append(" int groupRowD2=0;");

                    }

                }
                // List-distinct columns add their own per-chunk row index setup after the grouping
                // state.
                foreach (var x in distinctListDict.Values)
                {
                    code.Append(x.getRowIndexSetup());
                }





            }
            return code;
        }
        /// <summary>
        /// Emits the same declarations as getParallelLoopSetup, but with null or zero values and
        /// the last constructParallelSetup flag set to true. The names then exist in scope before a
        /// bucket is known, and getParallelLoopSetupInsideWhere can assign them later. Unlike
        /// getParallelLoopSetup, it adds no list-distinct row index setup.
        /// </summary>
        public StringBuilder getParallelLoopSetupNull(InMemoryDatabase db)
        {
            StringBuilder code = new StringBuilder("");

            code.Append("/*Aggfields - getParallelLoopSetupNull */;");
            if (isParallel())
            {
                int j = 0;
                string row_index = "assigned_index";
                if (!query.isAggregative()) { row_index = "groupRowD1"; }
                foreach (SelectColumn sc2 in aggFields)
                {
                    if (!sc2.isDuplicate && !sc2.isConstant && !sc2.isRowNumberMethod())
                    {
                        code.Append(sc2.constructParallelSetup(db, query, this, j, "total", row_index, false, false, true));
                    }
                    j++;
                }
                if (!query.isAggregative())
                {
                    j = 0;
                    foreach (QueryTable qtt in rowMethodTables)
                    {
                        code.Append(qtt.constructParallelSetup(db, query, this, j, "rownum", row_index, false, false, true));
                        j++;
                    }
                }
                if (query.isAggregative())
                {
                    if (groupAlg == GroupAlg.SINGLE_ROW)
                    {
                        code.Append("byte groupRowExists =0; ");
                    }
                    else if (groupAlg == GroupAlg.ARRAY)
                    {
                        code.Append("byte [] groupRowExists = null;");
                        code.Append(" int  rowIndex= 0;");

                    }
                    else
                    {
                        code.Append(" DictionaryInt<" + groupType + ">  groupRowXref = null;");
                        code.Append(" int groupRowCount=0;");
                        code.Append(groupType + " rowIndex;");
                        code.Append("long lastRowIndex=-1;");
                        code.Append(" int groupRow=0;");
                        code.Append("int cd_counter=0;int cd_temp=0;");
                        code.Append(" int groupRowD1=0;");
                        code.Append(" int groupRowD2=0;");

                    }

                }
            }
            return code;
        }
        /// <summary>
        /// Rebinds already-declared locals to bucket assigned_index without declaring them. It only
        /// compiles after getParallelLoopSetupNull has been emitted in an enclosing scope.
        /// generateMainLoop wraps it in if (assigned_index==-1), so it runs once per chunk. Column
        /// setups pass true as the second extra flag. ARRAY does not reset rowIndex here, and HASH
        /// rebinds only the dictionary and its count.
        /// </summary>
        public StringBuilder getParallelLoopSetupInsideWhere(InMemoryDatabase db)
        {
            StringBuilder code = new StringBuilder("");
            code.Append("/*Aggfields - getParallelLoopSetupInsideWhere */;");
            if (isParallel())
            {
                int j = 0;
                string row_index = "assigned_index";
                if (!query.isAggregative()) { row_index = "groupRowD1"; }
                foreach (SelectColumn sc2 in aggFields)
                {
                    if (!sc2.isDuplicate && !sc2.isConstant && !sc2.isRowNumberMethod())
                    {
                        code.Append(sc2.constructParallelSetup(db, query, this, j, "total", row_index, false, true, false));
                    }
                    j++;
                }
                if (!query.isAggregative())
                {
                    j = 0;
                    foreach (QueryTable qtt in rowMethodTables)
                    {
                        code.Append(qtt.constructParallelSetup(db, query, this, j, "rownum", row_index, false, true, false));
                        j++;
                    }
                }
                if (query.isAggregative())
                {
                    if (groupAlg == GroupAlg.SINGLE_ROW)
                    {
                        code.Append(" groupRowExists =t_groupRowExists[assigned_index]; ");
                    }
                    else if (groupAlg == GroupAlg.ARRAY)
                    {
                        code.Append("groupRowExists = t_groupRowExists[assigned_index];");
                    }
                    else
                    {
                        code.Append(" groupRowXref = t_groupRowXref[assigned_index];");
                        code.Append(" groupRowCount=t_groupRowCount[assigned_index];");
                    }

                }
            }
            return code;
        }

        /// <summary>
        /// Emits the end-of-chunk code that hands the thread's state back to its bucket. The guard
        /// assigned_index&gt;=0 skips everything when no bucket was assigned. Each stored column
        /// runs its constructParallelFinish with the "total" prefix.
        /// </summary>
        public StringBuilder getParallelLoopFinish()
        {
            StringBuilder code = new StringBuilder("");
            code.Append("/*Aggfields - getParallelLoopFinish */;");
            code.Append("if (assigned_index>=0 ){ ");

            if (isParallel())
            {
                int j = 0;

                foreach (SelectColumn sc2 in aggFields)
                {
                    if (!sc2.isDuplicate && !sc2.isConstant)
                    {
                        code.Append(sc2.constructParallelFinish(query, this, j, "total", "assigned_index"));
                    }
                    j++;
                }

                if (query.isAggregative())
                {
                    // SINGLE_ROW and HASH hold value-typed state in locals (the flag and the row
                    // count), so these must be stored back or the reduction and output would read
                    // stale values. ARRAY mutated its bucket array in place.
                    if (groupAlg == GroupAlg.SINGLE_ROW)
                    {
                        code.Append(" t_groupRowExists[assigned_index]=groupRowExists; ");
                    }
                    else if (groupAlg == GroupAlg.HASH)
                    {
                        code.Append(" t_groupRowCount[assigned_index]=groupRowCount; ");
                    }

                }
                else
                {
                    // Detail queries record the thread's final row position in recordPointers.
                    // When the last block is only partly full, they also store its row count.
                    // Example: a groupRowCount of 20000 sets blockCounts[20000>>14 = 1] to
                    // 20000&16383 = 3616. Full blocks were already set to 16384 in
                    // getInnerLoopCode.
                    code.Append(" if (groupRowCount>0) {");
                    code.Append(" recordPointers[assigned_index]=groupRowCount; ");
                    code.Append(" if ((groupRowCount & 16383) != 0) { ");
                    code.Append(" blockCounts[groupRowCount>>14]=groupRowCount&16383;");
                    code.Append("  } ");
                    code.Append(" }");
                }

                // Clears the bucket's assigned flag under lock_obj only after all totals above
                // have been written back.
                code.Append("lock (lock_obj) {");
                code.Append("  assigned[assigned_index] = 0;");
                code.Append("}");

            }

            code.Append("} ");


            return code;
        }
        /// <summary>
        /// Emits the body that merges bucket bucketIndex into bucket destBucket and passes it to
        /// ParallelHelper.getParallelReductionHelper. Each group present in the source is either
        /// copied into a new destination group or combined with the existing one. MIN and MAX use
        /// getCodeFragmentMinMax, distinct and stats-list columns use their merge helpers, and SUM
        /// is added. Only aggregate queries get a body; otherwise the result holds just the
        /// cancellation check.
        /// </summary>
        public StringBuilder getParallelReduction(InMemoryDatabase db)
        {
            StringBuilder th = new StringBuilder("");
            th.Append("/*Aggfields - getParallelReduction */;");
            th.Append(" if ( token.IsCancellationRequested) { return null; }");
            if (isParallel() && query.isAggregative())
            {
                if (!InMemoryDatabase.DisableTimers)
                {
                    th.Append("irdb.Timer reductionTimer = new irdb.Timer();reductionTimer.start();");
                }
                StringBuilder code = new StringBuilder();

                code.Append(" int p1=0;");
                code.Append("bool newRow2=false;");


                string tindex1 = "";
                string tindex2 = "";
               
                if (groupAlg == GroupAlg.HASH)
                {
                    // Swaps the two bucket numbers so that the bucket with more groups becomes the
                    // destination and the smaller dictionary is the one walked. Example: with 10
                    // groups in destBucket and 900 in bucketIndex, the swap means 10 entries are
                    // looked up instead of 900.
                    code.Append("if (t_groupRowCount[destBucket]<t_groupRowCount[bucketIndex] ) { int t1=bucketIndex;bucketIndex=destBucket;destBucket=t1;}");
                    code.Append("int targetGroupRowCount=t_groupRowCount[destBucket];");
                    code.Append("int sourceGroupRow=0;");
                    code.Append("int destGroupRow=0;");
                    code.Append("DictionaryInt<" + groupType + "> targetGroupRowXref = t_groupRowXref[destBucket];");
                    tindex1 = "[sourceGroupRow]";
                    tindex2 = "[destGroupRow]";
                    code.Append(" int sourceGroupRowD1=0;");
                    code.Append(" int sourceGroupRowD2=0;");
                    code.Append(" int destGroupRowD1=0;");
                    code.Append(" int destGroupRowD2=0;");
                    // HASH storage has two levels: group row r lives at [r>>14][r&16383], so row
                    // 20000 is at [1][3616]. Source and destination each keep their own pair of
                    // block indexes.
                    tindex1 = "[sourceGroupRowD1][sourceGroupRowD2]";
                    tindex2 = "[destGroupRowD1][destGroupRowD2]";
                    

                }
                int j = 0;
                foreach (SelectColumn sc2 in aggFields)
                {
                    if (!sc2.isDuplicate && !sc2.isConstant && !sc2.isRowNumberMethod())
                    {
                        // Each stored column gets two bindings: dest_total<j> on destBucket and
                        // source_total<j> on bucketIndex. The first extra flag is true for the
                        // reduction.
                        code.Append(sc2.constructParallelSetup(db, query, this, j, "dest_total", "destBucket", true, false, false));
                        code.Append(sc2.constructParallelSetup(db, query, this, j, "source_total", "bucketIndex", true, false, false));
                    }
                    j++;
                }
                if (!query.isAggregative())
                {
                    j = 0;
                    foreach (QueryTable qtt in rowMethodTables)
                    {
                        code.Append(qtt.constructParallelSetup(db, query, this, j, "dest_rownum", "destBucket", true, false, false));
                        code.Append(qtt.constructParallelSetup(db, query, this, j, "source_rownum", "bucketIndex", true, false, false));
                        j++;
                    }

                }
                if (!query.isAggregative())
                {
                    j = 0;
                    foreach (QueryTable qtt in rowMethodTables)
                    {
                        code.Append(qtt.constructParallelSetup(db, query, this, j, "dest_rownum", "destBucket", true, false, false));
                        code.Append(qtt.constructParallelSetup(db, query, this, j, "source_rownum", "bucketIndex", true, false, false));
                        j++;
                    }
                }
                // ARRAY visits every key from 0 to groupFieldCount-1 and clears newRow2 on each
                // step. The same [rowIndex] index serves both sides because a key is its own
                // position.
                if (groupAlg == GroupAlg.ARRAY)
                {
                    code.Append(" for ( int rowIndex = 0 ; rowIndex <  groupFieldCount  ;rowIndex++ ,newRow2=false) { ");
                    tindex1 = "[rowIndex]";
                    tindex2 = tindex1;
                }
                // In the array schemes a group exists in the source when its flag is 1. If the
                // destination flag is still 0, the group is new there, so the flag is set and
                // newRow2 selects the copy path. For SINGLE_ROW tindex1 is empty, so the flags are
                // single bytes per bucket.
                if (groupAlg == GroupAlg.SINGLE_ROW || groupAlg == GroupAlg.ARRAY)
                {
                    code.Append(" if (t_groupRowExists[bucketIndex]" + tindex1 + "==1 ) { ");
                    code.Append(" if (t_groupRowExists[destBucket]" + tindex1 + "==0 ) {newRow2=true; ");
                    code.Append("t_groupRowExists[destBucket]" + tindex1 + "=1;");

                }
                else
                {

                    // Walks the source dictionary's entry array directly. Entries whose next field
                    // is -2 or lower are skipped. The walk stops once Count live entries have been
                    // taken, so slots after the last live entry are not read. An entry's position
                    // is the source group row, and its key is looked up or added in the
                    // destination dictionary.
                    code.Append("DictionaryInt <" + groupType + "> sourceGroupRowXref =  t_groupRowXref [bucketIndex];");
                    code.Append(groupType + " rowIndex ;");

                    code.Append("var sg_entries = sourceGroupRowXref._entries;");
                    code.Append("int ii_counter=0; int sg_count=sourceGroupRowXref.Count; ");

                    code.Append("while (sg_count>0) { ");
                    code.Append("var sg_entry = sg_entries[ii_counter]; ");
                    code.Append("if ( sg_entry.next> -2) { ");
                    code.Append("rowIndex = sg_entry.key;");
                    code.Append("sourceGroupRow=ii_counter;");
                    code.Append("sg_count--;");
                    code.Append("newRow2=false;");
                    code.Append("sourceGroupRowD1=sourceGroupRow>>14;");
                    code.Append("sourceGroupRowD2=sourceGroupRow&16383;");
                    // newRow2 from GetOrAddValueRef chooses copy or merge. A new destination group
                    // increments targetGroupRowCount and may start a new 16384-row block, which
                    // allocateNewD2RowReduced emits.
                    code.Append("destGroupRow=targetGroupRowXref.GetOrAddValueRef(rowIndex,out newRow2); ");
                    code.Append("if ( newRow2) {");
                    code.Append(" targetGroupRowCount++;");
                    code.Append(allocateNewD2RowReduced(db, query));
                }
                // On a new destination group, values are copied for non-aggregated, MIN, MAX,
                // distinct and stats-list columns. Other aggregates with no distinct or stats-list
                // form are skipped here. SUM is handled for both the new and the existing case by
                // the addition loop further down.
                j = 0;
                foreach (SelectColumn sc2 in aggFields)
                {
                    if (!sc2.isDuplicate && !sc2.isConstant)
                    {
                        var oo = sc2.getAggOp();
                        switch (oo)
                        {
                            case AggOp.NONE:
                                break;
                            case AggOp.MIN:
                                break;
                            case AggOp.MAX:
                                break;
                            default:
                                if (!sc2.isSimpleDistinct() && !sc2.isComplexDistinct() && !sc2.isListDistinct() && !sc2.isSimpleStatsList() && !sc2.isComplexStatsList())
                                { j++; continue; }
                                break;
                        }

                        code.Append("dest_total" + j.ToString() + tindex2 + "=source_total" + j.ToString() + tindex1 + ";");
                        // The companion totalb array exists only when there is more than one
                        // group, so it is copied only then.
                        if (sc2.isSimpleDistinct() && groupFieldCountL > 1)
                        {
                            code.Append("dest_totalb" + j.ToString() + tindex2 + "=source_totalb" + j.ToString() + tindex1 + ";");
                        }
                    }
                    j++;
                }

                code.Append("}");
                code.Append("else { ");
                // HASH must compute the destination block indexes on this path, because
                // allocateNewD2RowReduced sets them only for new groups.
                if (groupAlg == GroupAlg.HASH)
                {
                    code.Append("destGroupRowD1=destGroupRow>>14;");
                    code.Append("destGroupRowD2=destGroupRow&16383;");
                }
                j = 0;
                foreach (SelectColumn sc2 in aggFields)
                {
                    if (!sc2.isDuplicate && !sc2.isConstant)
                    {
                        var oo = sc2.getAggOp();
                        if (oo == AggOp.MIN || oo == AggOp.MAX)
                        {
                            code.Append(sc2.getCodeFragmentMinMax("dest_total" + j.ToString() + tindex2, "source_total" + j.ToString() + " " + tindex1, sc2.getValueCountFragment(db, query)));
                        }


                        // Simple distinct values merge differently per scheme. SINGLE_ROW uses
                        // getReduceCountDistinct. ARRAY calls CDMerge.SyncMerge, which takes the
                        // destination total by ref and cd_size<j>. HASH calls CDMerge.Merge, which
                        // writes both the total and the totalb slot through out parameters.
                        if (sc2.isSimpleDistinct())
                        {
                            if (groupAlg == GroupAlg.SINGLE_ROW)
                            {
                                code.Append(sc2.getReduceCountDistinct("dest_total" + j.ToString() + tindex2, "source_total" + j.ToString() + " " + tindex1, db, query, j));
                            }
                            else if (groupAlg == GroupAlg.ARRAY)
                            {
                                code.Append("CDMerge.SyncMerge (dest_total" + j.ToString() + ", ref dest_total" + j.ToString() + tindex2 +
                                    ",  dest_totalb" + j.ToString() + tindex2 + ",source_totalb" + j.ToString() + " " + tindex1
                                       + ",cd_size" + j.ToString() + ", out dest_totalb" + j.ToString() + tindex2 + "); ");
                            }
                            else
                            {
                                code.Append("CDMerge.Merge ( dest_total" + j.ToString() + tindex2 + ",source_total" + j.ToString() + " " + tindex1
                                    + ",  dest_totalb" + j.ToString() + tindex2 + ",source_totalb" + j.ToString() + " " + tindex1
                                    + ",cd_size" + j.ToString() + ", out dest_total" + j.ToString() + tindex2 + ", out dest_totalb" + j.ToString() + tindex2 + "); ");

                            }


                        }

                        if (sc2.isComplexDistinct())
                        {
                            code.Append(sc2.getReduceComplexCountDistinct("dest_total" + j.ToString() + tindex2, "source_total" + j.ToString() + " " + tindex1));
                        }
                        if (sc2.isListDistinct())
                        {
                            code.Append(sc2.getReduceListDistinct("dest_total" + j.ToString() + tindex2
                                , "source_total" + j.ToString() + " " + tindex1, distinctListDict[j]));
                        }
                        // Stats lists are merged only for aggregate queries, using the element
                        // type from getDataTypeStatsList.
                        if ((sc2.isSimpleStatsList() || sc2.isComplexStatsList()) && (query.isAggregative()))
                        {
                            code.Append(sc2.getReduceSimpleStatsList("dest_total" + j.ToString() + tindex2
                                , "source_total" + j.ToString() + " " + tindex1, sc2.getDataTypeStatsList(db, query)));
                        }
                    }
                    j++;
                }


                code.Append(" }");

                
                // SUM is applied after the copy-or-merge step for both new and existing groups; a
                // new slot holds its default value at that point. For nullable sums, a null
                // destination takes the source value as is, and otherwise the source is added with
                // null counted as 0. Example: null and 4 give 4, 4 and null give 4, 4 and 6 give
                // 10.
                j = 0;
                foreach (SelectColumn sc2 in aggFields)
                {
                    if (!sc2.isDuplicate && !sc2.isConstant)
                    {
                        if (sc2.getAggOp() == AggOp.SUM)
                        {
                            if (sc2.getExpData().isNullableNumericType())
                            {
                                code.Append("if ( dest_total" + j.ToString() + tindex2 + ".HasValue){");
                                code.Append("dest_total" + j.ToString() + tindex2 + " +=source_total" + j.ToString() + " " + tindex1 + "??0;");
                                code.Append("}else{");
                                code.Append("dest_total" + j.ToString() + tindex2 + " =source_total" + j.ToString() + " " + tindex1 + ";");
                                code.Append("}");
                            }
                            else
                            {
                                code.Append("dest_total" + j.ToString() + tindex2 + " +=source_total" + j.ToString() + " " + tindex1 + ";");
                            }
                        }
                    }
                    j++;
                }
               


                // Closes the exists test or the live-entry test. ARRAY also closes its key loop.
                // HASH advances ii_counter for every slot it visits, live or not, before closing
                // the while.
                code.Append("}");
                if (groupAlg == GroupAlg.ARRAY) { code.Append(" } "); }
                if (groupAlg == GroupAlg.HASH)
                {
                    code.Append("ii_counter++;");
                    code.Append("}");
                }



                j = 0;
                foreach (SelectColumn sc2 in aggFields)
                {
                    if (!sc2.isDuplicate && !sc2.isConstant)
                    {
                        // Writes the destination locals back to destBucket through each column's
                        // constructParallelFinish.
                        code.Append(sc2.constructParallelFinish(query, this, j, "dest_total", "destBucket"));
                    }
                    j++;
                }


                if (groupAlg == GroupAlg.HASH)
                {
                    // The merged group count is kept in a local during the walk and stored back
                    // only here.
                    code.Append(" t_groupRowCount[destBucket]=targetGroupRowCount ;");
                }
              
                th.Append(ParallelHelper.getParallelReductionHelper(code, this));
                if (!InMemoryDatabase.DisableTimers)
                {
                    th.Append("reductionTimer.stop();InMemoryDatabase.reductionTimer.addElapsed(reductionTimer);");
                }
            }
            return th;
        }
        /// <summary>
        /// Emits the declarations that precede the main loop: the parallel and detail-mode bucket
        /// setup, the limit flags, each stored column's per-bucket arrays, the row-number arrays
        /// and the grouping structures of the chosen scheme. Each column initializer returns two
        /// parts. Its declarations are appended directly, and its per-bucket allocations arrive
        /// through cs3 and are collected in arrayLoopCode.
        /// </summary>
        public StringBuilder getTotalSetupCode(InMemoryDatabase db)
        {
            StringBuilder code = new StringBuilder();
            code.Append("/*Aggfields - getTotalSetupCode */;");
            if (isParallel())
            {
                parallelHelper = new ParallelHelper(query, this);
                code.Append(parallelHelper.getParallelSetup());
            }
            if (!query.isAggregative())
            {
                // The detail setup uses the ParallelHelper created just above, so it depends on
                // isParallel having returned true.
                code.Append(parallelHelper.getParallelDetailSetup());
            }

            if (query.applyDetailLimitStop())
            {
                // The detail limit is loosened by one 16384-row block per bucket. allocateNewD2Row
                // compares each newly reserved block's first row against it. Example: an endLimit
                // of 100 with 4 buckets gives 65636.
                code.Append(@"int bucketEndLimit = endLimit+ buckets*16384;
                              bool limitReached=false;");
            }
            if (query.applyAggLimitStop())
            {
                code.Append("bool limitReachedAgg=false;");
            }
            int j = 0;


            code.Append(" int vv=0;");
            string cs3 = "";

            StringBuilder arrayLoopCode = new StringBuilder("");
            foreach (SelectColumn sc2 in aggFields)
            {
                if (!sc2.isDuplicate && !sc2.isConstant && !sc2.isRowNumberMethod())
                {
                    code.Append(sc2.constructInitalizerCodeFragment(db, query, this, j, out cs3));
                    arrayLoopCode.Append(cs3);
                }
                j++;
            }
            j = 0;
            foreach (QueryTable qt in rowMethodTables)
            {
                code.Append(qt.constructInitalizerCodeFragment(db, query, j));
                j++;
            }
            if (query.isAggregative())
            {
                if (groupAlg == GroupAlg.SINGLE_ROW)
                {
                    code.Append("byte [] t_groupRowExists= new byte [buckets]; ");
                }
                if (groupAlg == GroupAlg.ARRAY)
                {

                    // Each bucket's existence array has groupFieldCountL entries, but never fewer
                    // than 51. groupFieldCount keeps the real count for the key loops. Example: 12
                    // groups allocate 51 bytes per bucket while the loops stop at 12.
                    code.Append(@"int arraySizeToAllocate = (int) groupFieldCountL;
                                    int groupFieldCount = arraySizeToAllocate;
                                        if (arraySizeToAllocate < 51)   {  arraySizeToAllocate = 51;   } ");

                    code.Append("byte [][] t_groupRowExists = new byte [buckets][];");

                    arrayLoopCode.Append("t_groupRowExists[vv] = new byte [arraySizeToAllocate];");
                }
                if (groupAlg == GroupAlg.HASH)
                {
                    // HASH creates an empty dictionary for every bucket up front, along with a
                    // per-bucket group count that starts at 0.
                    code.Append("DictionaryInt<" + groupType + "> [] t_groupRowXref = new DictionaryInt<" + groupType + ">[buckets];");
                    code.Append("for ( int xx=0;xx<buckets;xx++) ");
                    code.Append("t_groupRowXref[xx] = new DictionaryInt<" + groupType + ">();");
                    code.Append("int [] t_groupRowCount=new int[buckets];");
                }



                // Aggregate queries keep the collected allocations and run them once with vv set
                // to 0. That allocates bucket 0 and marks it utilized.
                this.arrayLoopCode = arrayLoopCode;

                if (arrayLoopCode.Length > 0)
                {
                    code.Append("long [][] dummy_array = new long [buckets][];");
                    code.Append("vv=0;");
                    code.Append(arrayLoopCode);
                    code.Append("utilized[vv]=1;");
                }


            }

            return code;
        }
        /// <summary>
        /// Returns true whether or not the query aggregates.
        /// </summary>
        public bool isParallel()
        {
            if (query.isAggregative())
            {
                return true;
            }
            else
            {
                if (!query.isAggregative())
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Emits the body that runs for each joined row that passes the WHERE test. Aggregate
        /// queries compute the group key, find or create the group's slot, add SUMs, set a new
        /// group's starting values or update MIN/MAX of an existing one, and feed the distinct and
        /// stats-list containers. Detail queries append the row's values and row numbers to the
        /// current 16384-row block. Radix declarations the key needs are returned in radixSetup and
        /// recorded in radixes.
        /// </summary>
        public StringBuilder getInnerLoopCode(InMemoryDatabase db, List<long> radixes, out StringBuilder radixSetup)
        {
            StringBuilder code = new StringBuilder("");
            radixSetup = new StringBuilder("");
            code.Append("/*AggFields - getInnerLoopCode */;");
            int k = 0;
            List<Expression> group_by = query.getGroupBy();
            if (query.isAggregative())
            {
                k = 0;
                string gi = "";
                QueryField qf;
                InMemoryColumnBase col;
                string tc;
                string ty;
                string vv;
                int i;

                // With a single possible group the key is not computed. The thread's one flag
                // marks the first row as a new group.
                if (groupFieldCountL == 1)
                {
                    code.Append("if(groupRowExists==0) newRow=true;");
                    code.Append("groupRowExists=1;");
                }
                else if (groupFieldCountL > 1)
                {
                    code.Append("rowIndex=");
                    int prev = 0;
                    long radix = 1;
                    var t_groupIndexCount = groupIndexCount;
                    if (groupIndexCount >= 2)
                    {
                        // A multi-component key is built with the struct's constructor. A uint key
                        // wraps the sum in a cast so it is computed in the wider type and then
                        // narrowed.
                        code.Append("new " + groupType + "( ");
                    }
                    else if (groupType.CompareTo("uint") == 0)
                    {
                        code.Append("(uint)(");
                    }

                    // Holds one expression string per key component, indexed by groupIndex from 1
                    // to groupIndexCount. Slot 0 stays unused.
                    string[] grouping = new string[this.groupIndexCount + 1];

                    // Builds each key component as a mixed-radix number, walking GROUP BY
                    // expressions from last to first. The first column in a component has weight
                    // 1, and each later one is multiplied by the product of (1 + getValueCount())
                    // over the earlier ones. Example: b with 3 values, then a with 5, gives
                    // val_b[c] + radix_n * val_a[c] with radix 4, so keys run from 0 to 3 + 4*5 =
                    // 23. Expressions marked groupSkipable are left out.
                    for (i = group_by.Count - 1; i >= 0; i--)
                    {
                        if (!group_by[i].groupSkipable)
                        {
                            qf = group_by[i].getQueryField();
                            col = query.getColumn(qf);
                            tc = query.genTableCounter(qf);
                            ty = query.getUniqueName(qf);
                            vv = "val_" + ty;
                            // A new key component restarts the weighting, so each struct field is
                            // a separate mixed-radix sum.
                            if (t_groupIndexCount != group_by[i].groupIndex)
                            {
                                t_groupIndexCount = group_by[i].groupIndex;
                                radix = 1;
                                prev = 0;
                            }
                            if (prev == 0)
                            {
                                grouping[t_groupIndexCount] += vv + "[" + tc + "]";
                            }
                            else
                            {
                                // The multiplier is not inlined. It is declared as radix_<n> in
                                // radixSetup and loaded from radixes[n], where n is the list's
                                // current length, so names stay unique across calls that share the
                                // list. The array schemes cast it to int, while HASH keeps it
                                // long.
                                grouping[t_groupIndexCount] += "+radix_" + radixes.Count + " * " + vv + "[" + tc + "]";
                                if (groupAlg == GroupAlg.ARRAY || groupAlg == GroupAlg.SINGLE_ROW)
                                {
                                    radixSetup.Append("int radix_" + radixes.Count + "=(int)radixes["
                                        + radixes.Count + "];");
                                }
                                else
                                {
                                    radixSetup.Append("long radix_" + radixes.Count + "=radixes["
                                        + radixes.Count + "];");
                                }
                                radixes.Add(radix);
                            }
                            // The running weight for the next column is the product of value-count
                            // slots so far.
                            radix *= 1 + col.getValueCount();
                            prev++;
                        }


                    }
                    for (int iii = 1; iii <= groupIndexCount; iii++)
                    {
                        code.Append(grouping[iii]);
                        if (iii != groupIndexCount)
                        {
                            code.Append(",");

                        }

                    }
                    if (groupIndexCount >= 2)
                    {
                        code.Append(")");
                    }
                    else if (groupType.CompareTo("uint") == 0)
                    {
                        code.Append(")");
                    }

                    code.Append(";");


                    // The array schemes use a per-key existence flag. A 0 marks the first row of
                    // that group, and gi makes the totals below index [rowIndex].
                    if (groupAlg == default(GroupAlg) || groupAlg == GroupAlg.SINGLE_ROW || groupAlg == GroupAlg.ARRAY)
                    {
                        code.Append("if(groupRowExists[rowIndex]==0) newRow=true;");
                        code.Append("groupRowExists[rowIndex]=1;");
                        gi = "[rowIndex]";
                    }
                    else
                    {
                        // For a single-integer key, a row with the same key as the previous row
                        // skips the lookup and the new-group code and reuses groupRow from that
                        // row. Consecutive rows of one group then cost one comparison.
                        if (groupIndexCount == 1)
                        {
                            code.Append("if (rowIndex!=lastRowIndex) { ");
                            code.Append("lastRowIndex=rowIndex;");
                        }
                        // groupRow is the group's row number in this bucket's block storage.
                        // newRow tells whether the key was just added.
                        code.Append("groupRow =groupRowXref.GetOrAddValueRef(rowIndex,out newRow);");
                        code.Append("if ( newRow){");
                        // A new group first gets its block allocated if it starts one, and then
                        // its initial values at [groupRowD1][groupRowD2] as set by
                        // allocateNewD2Row.
                        code.Append(allocateNewD2Row(db, query));
                        k = 0;
                        // For a new HASH group, non-aggregated, MIN and MAX columns take the
                        // current row's value, and distinct and stats-list columns get new
                        // containers. Other aggregates are set to 0, except SUM, which writes
                        // nothing and starts from the new block's default. For simple distinct
                        // under HASH, only the companion totalb slot is written.
                        foreach (SelectColumn sc2 in aggFields)
                        {
                            if (!sc2.isDuplicate && !sc2.isConstant)
                            {
                                var oo = sc2.getAggOp();

                                string gg = "";
                                string gg1 = "";
                                switch (oo)
                                {
                                    case AggOp.NONE:
                                    case AggOp.MIN:
                                    case AggOp.MAX:
                                        gg = sc2.getCodeFragment(db, query);
                                        break;
                                    default:
                                        if (oo != AggOp.SUM)
                                        {
                                            if (sc2.isSimpleDistinct() == true)
                                            {
                                                gg = sc2.genCountDistinctSetup(db, query, k);
                                                if (groupAlg == GroupAlg.HASH)
                                                {
                                                    gg1 = sc2.genCountDistinctSetup2(db, query, k);
                                                }

                                            }
                                            else if (sc2.isComplexDistinct() == true)
                                            {
                                                gg = sc2.genComplexCountDistinctSetup(db, query, k);

                                            }
                                            else if (sc2.isListDistinct() == true)
                                            {
                                                gg = sc2.genListDistinctSetup(db, query, k, distinctListDict[k]);
                                            }
                                            else if (sc2.isSimpleStatsList() || sc2.isComplexStatsList())
                                            {
                                                gg = sc2.genStatsListSetup(db, query, k);
                                            }
                                            else
                                            {
                                                gg = "0";
                                            }
                                        }
                                        break;
                                }


                                if (this.groupAlg != GroupAlg.HASH || sc2.isSimpleDistinct() == false)
                                {
                                    if (gg.Length > 0)
                                    {
                                        code.Append(" total" + k.ToString() + "[groupRowD1][groupRowD2]=" + gg + ";");
                                    }
                                }
                                if (gg1.Length > 0)
                                {
                                    code.Append(" totalb" + k.ToString() + "[groupRowD1][groupRowD2]=" + gg1 + ";");

                                }
                            }
                            k++;


                        }
                        // groupRowCount is the next free row in the bucket, so allocateNewD2Row
                        // reads it to place the following new group.
                        code.Append(" groupRowCount++;");



                        code.Append("}");
                        if (groupIndexCount == 1)
                        {
                            code.Append("}");
                        }
                        // The block indexes are recomputed from groupRow rather than
                        // groupRowCount, because the row found may be an older group. Example: a
                        // groupRow of 16385 gives [1][1].
                        gi = "[groupRowD1][groupRowD2]";
                        code.Append("groupRowD1=groupRow>>14;");
                        code.Append("groupRowD2=groupRow&16383;");

                    }
                }
                k = 0;

                // SUM is added before the new-group test, so the first row of a group lands on a
                // slot holding the default value.
                foreach (SelectColumn sc2 in aggFields)
                {
                    if (!sc2.isDuplicate && !sc2.isConstant)
                    {
                        if (sc2.getAggOp() == AggOp.SUM)
                        {
                            if (sc2.getExpData().isNullableNumericType())
                            {
                                code.Append("\nif(total" + k.ToString() + gi + ".HasValue){");

                                // A clone with simplified nullable sum types is checked. If its
                                // expression is no longer nullable, its fragment is added
                                // directly. Otherwise the original fragment is wrapped as
                                // (...)??0.
                                var o10 = SelectColumn.Clone(sc2);
                                o10.simplifyNullableSumTypes();
                                if (o10.getExpData().isNullableType())
                                {

                                    code.Append("\ntotal" + k.ToString() + gi + "+= (" + sc2.getCodeFragment(db, query) + ")??0;");
                                }
                                else
                                {
                                    code.Append("\ntotal" + k.ToString() + gi + "+= " + o10.getCodeFragment(db, query) + ";");
                                }
                                // A null running total takes the row's value as is. The first
                                // non-null value therefore starts the sum, and a group that only
                                // sees nulls stays null.
                                code.Append("}else{");
                                code.Append("\ntotal" + k.ToString() + gi + "= " + sc2.getCodeFragment(db, query) + ";");
                                code.Append("}");
                            }
                            else
                            {
                                code.Append("\ntotal" + k.ToString() + gi + "+= " + sc2.getCodeFragment(db, query) + ";");
                            }

                        }

                    }
                    k++;
                }


                // For new groups in the array schemes, non-aggregated, MIN and MAX columns take
                // the current row's value here. HASH already did this in its allocation block.
                code.Append("if ( newRow ) {");
                k = 0;
                foreach (SelectColumn sc2 in aggFields)
                {
                    if (!sc2.isDuplicate && !sc2.isConstant)
                    {
                        var oo = sc2.getAggOp();
                        switch (oo)
                        {
                            case AggOp.NONE:
                            case AggOp.MIN:
                            case AggOp.MAX:
                                if (groupAlg == GroupAlg.SINGLE_ROW || groupAlg == GroupAlg.ARRAY)
                                {
                                    code.Append("\ntotal" + k.ToString() + gi + "= "
                                        + sc2.getCodeFragment(db, query) + ";");
                                    k++;
                                    continue;
                                }
                                break;
                            default:
                                break;
                        }


                        if (sc2.isSimpleDistinct())
                        {
                            if (groupAlg == GroupAlg.SINGLE_ROW || groupAlg == GroupAlg.ARRAY)
                            {
                                string ss = "";
                                string ss2 = "";
                                ss = "total" + k.ToString() + gi;
                                ss2 = "totalb" + k.ToString() + gi;

                                // With more than one group, a companion totalb container of the
                                // type from getDatatypeAgg2 is created when the group's total slot
                                // is null. A single group sets its total from
                                // genCountDistinctSetup.
                                if (this.groupFieldCountL > 1)
                                {

                                    code.Append("if (" + ss + "==null) {");
                                    string ss1 = sc2.getDatatypeAgg2(db, query);

                                    code.Append(ss2 + "= new " + ss1 + "();");
                                    code.Append("}");

                                }
                                else
                                {
                                    code.Append("\n" + ss + "=" + sc2.genCountDistinctSetup(db, query, k) + ";");
                                }



                            }
                        }
                        else if (sc2.isComplexDistinct() == true)
                        {
                            code.Append("\ntotal" + k.ToString() + gi + "= "
                                + sc2
                                .genComplexCountDistinctSetup(db, query, k) + ";");
                        }
                        else if (sc2.isListDistinct() == true)
                        {
                            code.Append("\ntotal" + k.ToString() + gi + "= "
                                + sc2.genListDistinctSetup(db, query, k, distinctListDict[k]) + ";");
                        }
                        else if (sc2.isSimpleStatsList() || sc2.isComplexStatsList())
                        {
                            code.Append("\ntotal" + k.ToString() + gi + "= "
                                + sc2.genStatsListSetup(db, query, k) + ";");
                        }
                    }
                    k++;

                }
                // With an aggregate limit and HASH grouping, creating a group beyond endLimit sets
                // limitReachedAgg and breaks out of the row loop. The flag is declared in
                // getTotalSetupCode outside the chunk loop, and generateMainLoop tests it at the
                // top of every row iteration.
                if (query.applyAggLimitStop() && groupAlg == GroupAlg.HASH)
                {
                    code.Append("if (groupRowCount>endLimit ||  limitReachedAgg ) { limitReachedAgg=true;break;}");
                }

                code.Append("} ");
                // An existing group only needs its MIN and MAX values compared with the current
                // row.
                code.Append("else{");
                k = 0;
                foreach (SelectColumn sc2 in aggFields)
                {
                    if (!sc2.isDuplicate && !sc2.isConstant)
                    {
                        var oo = sc2.getAggOp();
                        if (oo == AggOp.MAX || oo == AggOp.MIN)
                        {
                            code.Append(sc2.getCodeFragmentMinMax("total" + k.ToString() + gi, db, query));
                        }
                    }
                    k++;
                }
                code.Append("}");


                // Distinct and stats-list columns add the current row's value for new and existing
                // groups alike, after the containers above exist.
                k = 0;
                foreach (SelectColumn sc2 in aggFields)
                {
                    if (!sc2.isDuplicate && !sc2.isConstant)
                    {
                        var oo = sc2.getAggOp();
                        if (sc2.isSimpleDistinct())
                        {
                            if (groupAlg == GroupAlg.ARRAY)
                            {
                                code.Append(sc2.getCodeFragmentCountDistinct("t_total" + k.ToString() + "[0]" + gi, db, query, k, this.groupFieldCountL, "totalb" + k.ToString() + gi, this));
                            }
                            else
                            {
                                code.Append(sc2.getCodeFragmentCountDistinct("total" + k.ToString() + gi, db, query, k, this.groupFieldCountL, "totalb" + k.ToString() + gi, this));
                            }

                        }
                        else if (sc2.isComplexDistinct())
                        {

                            code.Append(sc2.getCodeFragmentComplexCountDistinct("total" + k.ToString() + gi, db, query, k, this.groupFieldCountL));
                        }
                        else if (sc2.isListDistinct())
                        {
                            // The list-distinct helper appends its own row index code, and any
                            // radix declarations it needs, before the column's fragment that uses
                            // them.
                            distinctListDict[k].getRowIndexCode(db, code, radixSetup, query);
                            code.Append(sc2.getCodeFragmentListDistinct("total" + k.ToString() + gi, db, query, k, this.groupFieldCountL));
                        }
                        else if (sc2.isSimpleStatsList())
                        {
                            code.Append(sc2.getCodeFragmentSimpleStatsList("total" + k.ToString() + gi, db, query, k, this.groupFieldCountL));
                        }
                        else if (sc2.isComplexStatsList())
                        {
                            code.Append(sc2.getCodeFragmentComplexStatsList("total" + k.ToString() + gi, db, query, k, this.groupFieldCountL));
                        }

                    }
                    k++;


                }
            }
            // Detail queries append every row. allocateNewD2Row first reserves a new block when
            // the current one is full or not yet started.
            if (!query.isAggregative())
            {
                code.Append(allocateNewD2Row(db, query));
                k = 0;
                foreach (SelectColumn sc2 in aggFields)
                {
                    // Row-number-method columns are not stored here. generateLowMemGenColumnOutput
                    // evaluates them at output time from the row numbers saved in rownum<k>.
                    if (!sc2.isDuplicate && !sc2.isConstant && !sc2.isRowNumberMethod())
                    {
                        string t = sc2.getDatatypeAgg(db, query);
                        code.Append(" total" + k.ToString() + "[groupRowD2]=" + sc2.getCodeFragment(db, query) + ";");
                    }
                    k++;

                }
                k = 0;
                foreach (QueryTable q in rowMethodTables)
                {
                    code.Append("rownum" + k.ToString() + "[groupRowD2]=" + q.getCodeFragment(db, query) + ";");
                    k++;
                }
                // When the count reaches a multiple of 16384, the current block is full and its
                // count is recorded as 16384. A partly filled last block is recorded by
                // getParallelLoopFinish.
                code.Append("groupRowCount++;");
                code.Append(@"if ((groupRowCount & 16383) == 0)
                                    {
                                    blockCounts[groupRowD1] = 16384;
                                    }");
            }

            return code;
        }
        /// <summary>
        /// Emits, for a new destination group during the reduction, the block indexes of
        /// destGroupRow. When that row starts a block (destGroupRowD2 is 0), it also creates a new
        /// 16384-entry array for each stored column. HASH first grows the outer array with
        /// Util.expandArray when the block number is past its end. Types ending in [] get a jagged
        /// block of 16384 inner arrays.
        /// </summary>
        public StringBuilder allocateNewD2RowReduced(InMemoryDatabase db, InMemoryQuery query)
        {
            StringBuilder code = new StringBuilder("");
            code.Append("/* AggField - allocateNewD2RowReduced */;");
            int k = 0;
            code.Append(" destGroupRowD1=destGroupRow>>14;");
            code.Append(" destGroupRowD2=destGroupRow&16383;");
            code.Append("if ( destGroupRowD2==0 ) { ");

            foreach (SelectColumn sc2 in aggFields)
            {
                if (!sc2.isDuplicate && !sc2.isConstant)
                {
                    if (groupAlg == GroupAlg.HASH)
                    {
                        code.Append("if (destGroupRowD1>=dest_total" + k.ToString() + ".Length ) { dest_total" + k.ToString() + "=Util.expandArray(  dest_total" + k.ToString() + ");}");
                    }
                    string dtr = sc2.getDatatypeAgg(db, query);
                    if (dtr.EndsWith("[]"))
                    {
                        code.Append(" dest_total" + k.ToString() + "[destGroupRowD1]=new " + dtr.Substring(0, dtr.Length - 2) + "[16384][];");
                    }
                    else
                    {
                        code.Append(" dest_total" + k.ToString() + "[destGroupRowD1]=new " + dtr + "[16384];");
                    }



                    if (groupAlg == GroupAlg.HASH)
                    {
                        if (sc2.isSimpleDistinct())
                        {
                            string dtr2 = sc2.getDatatypeAgg2(db, query);
                            code.Append("if (destGroupRowD1>=dest_totalb" + k.ToString() + ".Length  ) { dest_totalb" + k.ToString() + "=Util.expandArray(  dest_totalb" + k.ToString() + ");}");
                            code.Append(" dest_totalb" + k.ToString() + "[destGroupRowD1]=new " + dtr2 + "[16384];");
                        }

                    }


                }
                k++;



            }


            code.Append("};");

            return code;
        }
        /// <summary>
        /// Emits the block allocation that runs before row groupRowCount is written. When that row
        /// starts a block, each stored column gets a new 16384-entry array at index groupRowD1.
        /// Aggregate HASH buckets grow their outer arrays with Util.expandArray. Detail queries
        /// instead reserve a global block number under a lock, so threads write separate blocks of
        /// the shared t_total arrays, and then rebind total&lt;k&gt; to that block.
        /// </summary>
        public StringBuilder allocateNewD2Row(InMemoryDatabase db, InMemoryQuery query)
        {
            StringBuilder code = new StringBuilder("");
            code.Append("/* AggField - allocateNewD2Row */;");
            int k = 0;
            string fieldPre = "total";

            code.Append(" groupRowD1=groupRowCount>>14;");
            code.Append(" groupRowD2=groupRowCount&16383;");
            code.Append("if ( groupRowD2==0 ) { ");

            if (!query.isAggregative())
            {
                // Marks the thread's previous block full, then takes block nextRecordD1 under
                // lock_newBlockObject and moves groupRowCount to its first row. Example: block 3
                // starts at row 49152. The < 0 test covers a shift that overflows int, and
                // exceeding MAX_ROWS throws.
                code.Append(@" if (groupRowD1>0 ) {
                                    blockCounts[groupRowD1-1]=16384;
                               }                                   
                                lock (lock_newBlockObject ) {
                                    groupRowCount=nextRecordD1<<14;
                                    if ( groupRowCount>InMemoryDatabase.MAX_ROWS || groupRowCount<0 ) throw new Exception (""Row Limit of "" + InMemoryDatabase.MAX_ROWS+ "" exceeded."");");

                if (query.applyDetailLimitStop())
                {
                    // The limit check runs inside the lock. Its break leaves the row loop, and the
                    // lock statement releases the lock on the way out.
                    code.Append(@"if (groupRowCount>bucketEndLimit || limitReached) {
                                            limitReached=true;
                                            break;
                                            
                                        }");
                }
                code.Append(@" nextRecordD1++;
                                }
                                groupRowD1=groupRowCount>>14;
                    ");
                // Detail blocks live in the shared t_total arrays, and total<k> is rebound to the
                // current block below.
                fieldPre = "t_total";

            }
            int upper_bound = 16384;
            foreach (SelectColumn sc2 in aggFields)
            {
                if (!sc2.isDuplicate && !sc2.isConstant && !sc2.isRowNumberMethod())
                {
                    string dtr = sc2.getDatatypeAgg(db, query);
                    if (groupAlg == GroupAlg.HASH)
                    {
                        // HASH block lists start small and are grown on demand when a group's
                        // block number reaches their length.
                        code.Append("if ( groupRowD1>=" + fieldPre + k.ToString() + ".Length ) { " + fieldPre + k.ToString() + "=Util.expandArray(  " + fieldPre + k.ToString() + ");}");
                    }

                    if (dtr.EndsWith("[]"))
                    {
                        code.Append(fieldPre + k.ToString() + "[groupRowD1]=new " + dtr.Substring(0, dtr.Length - 2) + "[" + upper_bound.ToString() + "][];");
                    }
                    else
                    {
                        code.Append(fieldPre + k.ToString() + "[groupRowD1]=new " + dtr + "[" + upper_bound.ToString() + "];");
                    }

                    if (!query.isAggregative())
                    {
                        code.Append(" total" + k.ToString() + "=t_total" + k.ToString() + "[groupRowD1];");
                    }


                    if (query.isAggregative() == true && sc2.isSimpleDistinct() == true && groupAlg == GroupAlg.HASH)
                    {
                        string dtr2 = sc2.getDatatypeAgg2(db, query);
                        code.Append("if ( groupRowD1>=" + fieldPre + "b" + k.ToString() + ".Length ) { " + fieldPre + "b" + k.ToString() + "=Util.expandArray(  " + fieldPre + "b" + k.ToString() + ");}");
                        code.Append(fieldPre + "b" + k.ToString() + "[groupRowD1]=new " + dtr2 + "[" + upper_bound.ToString() + "];");
                    }
                }
                k++;



            }
            // Detail queries also give each row-method table a new int block for row numbers and
            // rebind rownum<k> to it.
            if (!query.isAggregative())
            {
                k = 0;
                string dtr = "int";
                string fp = "rownum";
                foreach (QueryTable q in rowMethodTables)
                {
                    code.Append("t_" + fp + k.ToString() + "[groupRowD1]=new " + dtr + "[" + upper_bound.ToString() + "];");
                    code.Append(fp + k.ToString() + "=t_" + fp + k.ToString() + "[groupRowD1];");
                    k++;
                }

            }
            code.Append("};");

            return code;
        }


        /// <summary>
        /// Emits the code that builds the result InMemoryTable from bucket finalBucket, or from all
        /// blocks for detail queries. The code runs one task per output column through
        /// genParallelTask. Each column's output name is appended to outputNames, which the
        /// generated code indexes by position. The layout is a single group, a compacted ARRAY
        /// bucket, or HASH/detail block storage, and each column picks a processOutput variant by
        /// its kind.
        /// </summary>
        public StringBuilder genProcessOutput(InMemoryDatabase db, List<string> outputNames, InMemoryQuery q)
        {
            int i = 0;
            int s = 0;

            StringBuilder pcode = new StringBuilder("/*Aggfields - genProcessOutput */;");
            pcode.Append("if (token.IsCancellationRequested) { return null; } ");
            List<string> tasks = new List<string>();



            foreach (SelectColumn sc3 in aggFields)
            {
                outputNames.Add(sc3.getOutputName());
            }


            // Marks columns whose expression text repeats, ignoring case. Both the first and the
            // repeated occurrence get 0 unless the text contains RANDOM(), and a 0 stops later
            // tasks from emitting the null assignment that releases t_total<s>. Example: SUM(x),
            // SUM(x), MAX(y) gives 0, 0, 1.
            Dictionary<string, int> seenBefore = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            i = 0;
            List<int> noRandoms = new List<int>();
            foreach (SelectColumn sc3 in aggFields)
            {
                string st = sc3.ExpString();
                int prev = -1;
                if (seenBefore.TryGetValue(st, out prev))
                {
                    if (st.IndexOf("RANDOM()") < 0)
                    {
                        noRandoms.Add(0);
                        noRandoms[prev] = 0;

                    }
                    else
                    {
                        noRandoms.Add(1);
                    }

                }
                else
                {
                    noRandoms.Add(1);
                    seenBefore.Add(st, i);
                }
                i++;
            }

            i = 0;



            pcode.Append("InMemoryTable tableResult = new InMemoryTable( " + outputNames.Count.ToString() + ");");
            // One possible group gives at most one result row.
            if (groupFieldCountL == 1 && query.isAggregative())
            {
                i = 0;
                string str1 = "";
                // Without GROUP BY the single row is always emitted ("true" means 1 row), even if
                // no input rows matched. With GROUP BY it is emitted only when the bucket's flag
                // shows the group occurred.
                if (query.getGroupBy().Count <= 0) { str1 = "true"; } else { str1 = "t_groupRowExists[finalBucket]==1"; }

                foreach (SelectColumn sc3 in aggFields)
                {
                    s = sc3.getSourceIndex(i);
                    string ds1 = sc3.getDatatypeAgg(db, query);
                    string dt = sc3.getDatatypeAggWithoutNullable(db, query);
                    string o = sc3.getDatatypeOutput();
                    string s1 = sc3.getSimpleCodeXrefColumn(db, query);
                    string s2 = sc3.getDataTypeXref(db, query);
                    string l0 = "t_total" + s.ToString() + "[finalBucket]";
                    if (sc3.isConstant)
                    {
                        tasks.Add("tableResult.processOutputConst<" + dt + ">( outputNames[" + i.ToString() + "], " + sc3.getCodeFragment(db, query)
                            + ", " + str1 + "?1:0,\"" + o + "\"," + i.ToString() + ", false,compileResults);");
                    }
                    else if (sc3.isSimpleStatsList())
                    {
                        string ts2 = sc3.getDataTypeStatsList(db, query);
                        string tempCode = "List<" + ts2 + "> [] tempArray" + i.ToString() + " = new List<" + ts2 + ">[1];";
                        tempCode += "tempArray" + i.ToString() + "[0] = t_total" + s.ToString() + "[finalBucket];";
                        tasks.Add(tempCode + "tableResult.processOutputSLS<" + s2 + ">( outputNames[" + i.ToString() + "], tempArray" + i.ToString() + "    ," + str1 + "?1:0,\"" + o + "\","
                            + s1 + "," + i.ToString() + ",compileResults,statsListDict[" + i.ToString() + "]);");
                    }
                    else if (sc3.isComplexStatsList())
                    {
                        string ts2 = sc3.getDataTypeStatsList(db, query);
                        string tempCode = "List<" + ts2 + "> [] tempArray" + i.ToString() + " = new List<" + ts2 + ">[1];";
                        tempCode += "tempArray" + i.ToString() + "[0] = t_total" + s.ToString() + "[finalBucket];";
                        tasks.Add(tempCode + "tableResult.processOutputCSL<" + ts2 + ">( outputNames[" + i.ToString() + "], tempArray" + i.ToString() + "    ," + str1 + "?1:0,\"" + o + "\","
                             + i.ToString() + ",compileResults,statsListDict[" + i.ToString() + "]);");
                    }
                    else if (sc3.isSimpleString() || sc3.isDBField())
                    {
                        tasks.Add("tableResult.processOutput<" + s2 + ">( outputNames[" + i.ToString() + "], " + l0 + "  ,\"" + o + "\","
                            + s1 + "," + i.ToString() + ", t_groupRowExists[finalBucket]==0,compileResults," + str1 + ");");
                    }
                    else if (sc3.isSimpleDistinct())
                    {
                        if (!sc3.isDuplicate)
                        {
                            // Non-duplicate simple distinct columns run their cleanup on the
                            // container before output, and are skipped when it is null.
                            pcode.Append("if ( " + l0 + "!=null)" + sc3.GenCountDistinctCleanup(l0, db, query, i));
                        }
                        if (sc3.isSimpleCountDistinct())
                        {
                            tasks.Add("tableResult.processOutputCD( outputNames[" + i.ToString()
                                + "] ," + l0 + "," + i.ToString() + ",compileResults," + str1 + ");");
                        }
                        else
                        {
                            tasks.Add("tableResult.processOutputSD( outputNames[" + i.ToString()
                            + "] ," + l0 + "," + i.ToString() + ",compileResults," + sc3.getCodeFragmentCountDistinctSDXref(db, q) + "," + str1 + ");");
                        }
                    }
                    else if (sc3.isComplexCountDistinct())
                    {
                        tasks.Add("tableResult.processOutputCDC<" + sc3.getExpression().expData.getDataTypeCSWithoutNullable() + ">( outputNames[" + i.ToString()
                            + "] ," + l0 + "," + i.ToString() + ",compileResults," + str1 + ");");
                    }
                    else if (sc3.isComplexSumDistinct())
                    {
                        tasks.Add("tableResult.processOutputSDC( outputNames[" + i.ToString()
                            + "] ," + l0 + "," + i.ToString() + ",compileResults," + str1 + ");");
                    }
                    else if (sc3.isListCountDistinct())
                    {
                        tasks.Add("tableResult.processOutputCDC<" + distinctListDict[i].groupType + ">( outputNames[" + i.ToString()
                            + "] ," + l0 + "," + i.ToString() + ",compileResults," + str1 + ");");
                    }
                    else if (sc3.isListSumDistinct())
                    {
                       
                        tasks.Add(distinctListDict[i].genProcessOutput1Row(sc3.getExpData().getDataTypeCSWithoutNullable(), l0, o, db,str1));
                    }
                    else
                    {
                        tasks.Add("tableResult.processOutputGen<" + dt + ">( outputNames[" + i.ToString() + "], " + l0
                            + ",\"" + o + "\"," + i.ToString() + " , t_groupRowExists[finalBucket]==0,compileResults," + str1 + ");");

                    }



                    i++;
                }



            }
            // Compacts the bucket's arrays in place, moving each existing group to the next free
            // position. rowCount never exceeds zz, so no unread slot is overwritten. Example:
            // flags 0,1,0,1 move keys 1 and 3 to rows 0 and 1, giving rowCount 2 in ascending key
            // order.
            if (groupAlg == GroupAlg.ARRAY && query.isAggregative())
            {
                pcode.Append("int rowCount=0;");
                pcode.Append("byte [] groupRowExists2 = t_groupRowExists[finalBucket];");
                pcode.Append("for (int zz=0; zz< groupFieldCount ;zz++ ) {");
                pcode.Append("if (groupRowExists2[zz]==1) { ");



                foreach (SelectColumn sc3 in aggFields)
                {
                    if (!sc3.isDuplicate && !sc3.isConstant)
                    {
                        pcode.Append("t_total" + i.ToString() + "[finalBucket][rowCount]=t_total" + i.ToString() + "[finalBucket][zz];");
                        if (sc3.isSimpleDistinct())
                        {
                            pcode.Append("t_totalb" + i.ToString() + "[finalBucket][rowCount]=t_totalb" + i.ToString() + "[finalBucket][zz];");
                        }

                    }
                    i++;
                }
                pcode.Append("rowCount++;");
                pcode.Append("}");
                pcode.Append("}");
                i = 0;
                foreach (SelectColumn sc3 in aggFields)
                {

                    s = sc3.getSourceIndex(i);
                    string ds1 = sc3.getDatatypeAgg(db, query);
                    string dt = sc3.getDatatypeAggWithoutNullable(db, query);
                    string o = sc3.getDatatypeOutput();
                    string s1 = sc3.getSimpleCodeXrefColumn(db, query);
                    string s2 = sc3.getDataTypeXref(db, query);
                    // Releases the column's t_total array after its output task unless another
                    // column's expression text matched it.
                    string null_check = noRandoms[s] == 1 ? "t_total" + s.ToString() + " = null;" : "";
                    if (sc3.isConstant)
                    {
                        tasks.Add("tableResult.processOutputConst<" + dt + ">( outputNames[" + i.ToString() + "], " + sc3.getCodeFragment(db, query) + ", rowCount,\"" + o + "\"," + i.ToString() + ", false,compileResults);");
                    }
                    else if (sc3.isSimpleStatsList())
                    {
                        tasks.Add("tableResult.processOutputSLS<" + s2 + ">( outputNames[" + i.ToString() + "],t_total" + s.ToString() + "[finalBucket],rowCount,\""
                            + o + "\"," + s1 + "," + i.ToString() + ",compileResults,statsListDict[" + i.ToString() + "]);" + null_check);
                    }
                    else if (sc3.isComplexStatsList())
                    {
                        string ts2 = sc3.getDataTypeStatsList(db, q);
                        tasks.Add("tableResult.processOutputCSL<" + ts2 + ">( outputNames[" + i.ToString() + "],t_total" + s.ToString() + "[finalBucket],rowCount,\""
                             + o + "\"," + i.ToString() + ",compileResults,statsListDict[" + i.ToString() + "]);" + null_check);
                    }
                    else if (sc3.isSimpleString() || sc3.isDBField())
                    {
                        tasks.Add("tableResult.processOutput <" + s2 + ">( outputNames[" + i.ToString() + "],t_total"
                            + s.ToString() + "[finalBucket],rowCount,\"" + o + "\"," + s1 + "," + i.ToString() + ",compileResults);" + null_check);
                    }
                    else if (sc3.isSimpleCountDistinct())
                    {
                        tasks.Add("tableResult.processOutputCD( outputNames[" + i.ToString() + "],t_total"
                            + s.ToString() + "[finalBucket],t_totalb" + s.ToString() + "[finalBucket],rowCount," + i.ToString() + ",compileResults , cd_values" + s.ToString() + ");" + null_check);
                    }
                    else if (sc3.isSimpleSumDistinct())
                    {

                        tasks.Add("tableResult.processOutputSD( outputNames[" + i.ToString() + "],t_total"
                            + s.ToString() + "[finalBucket],SDListSorter.ToIntArray(t_totalb" + s.ToString() + "[finalBucket],cd_values" + s.ToString() + ") ,cd_values" + s.ToString() + ",rowCount," + i.ToString() + ",compileResults,"
                            + sc3.getCodeFragmentCountDistinctSDXref(db, q) + ");" + null_check);
                    }
                    else if (sc3.isComplexCountDistinct())
                    {

                        tasks.Add("tableResult.processOutputCDC<" + sc3.getExpression().expData.getDataTypeCSWithoutNullable() + ">( outputNames[" + i.ToString()
                            + "],t_total" + s.ToString() + "[finalBucket],rowCount," + i.ToString() + ",compileResults);" + null_check);
                    }
                    else if (sc3.isComplexSumDistinct())
                    {

                        tasks.Add("tableResult.processOutputSDC( outputNames[" + i.ToString()
                            + "],t_total" + s.ToString() + "[finalBucket],rowCount," + i.ToString() + ",compileResults);" + null_check);
                    }

                    else if (sc3.isListCountDistinct())
                    {

                        tasks.Add("tableResult.processOutputCDC<" + distinctListDict[i].groupType + ">( outputNames[" + i.ToString()
                            + "],t_total" + s.ToString() + "[finalBucket],rowCount," + i.ToString() + ",compileResults);" + null_check);
                    }
                    else if (sc3.isListSumDistinct())
                    {
                        tasks.Add(distinctListDict[i].genProcessOutputArray(sc3.getExpData().getDataTypeCSWithoutNullable(),
                            "t_total" + s.ToString() + "[finalBucket]", o, db) + null_check);
                    }
                    else
                    {
                        tasks.Add("tableResult.processOutputGen<" + dt + ">( outputNames[" + i.ToString()
                            + "] ,t_total" + s.ToString() + "[finalBucket],rowCount,\"" + o + "\"," + i.ToString() + ",compileResults);" + null_check);
                    }
                    i++;
                }
            }
            // HASH groups and detail rows share one output path that reads the two-level block
            // storage.
            if (groupAlg == GroupAlg.HASH || !query.isAggregative())
            {
                if (!query.isAggregative())
                {
                    pcode.Append("int rowCount=0;");
                    // A detail row count is the sum of all reserved blocks' counts. Example:
                    // blocks of 16384, 16384 and 3616 give 36384.
                    pcode.Append("for ( int k9=0;k9<nextRecordD1;k9++) rowCount+=blockCounts[k9];");
                }
                else
                {
                    pcode.Append("int rowCount=t_groupRowCount[finalBucket];");
                }

                i = 0;
                // Maps each row-method table alias to its position, which names its
                // t_rownum<index> array.
                Dictionary<string, int> tableAliasLookup = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
                foreach (QueryTable qtr in rowMethodTables)
                {
                    if (qtr != null)
                    {
                        string alias = qtr.getAliasName();
                        if (alias != null)
                        {
                            tableAliasLookup.Add(alias, i);
                        }
                    }
                    i++;
                }

                i = 0;

                foreach (SelectColumn sc3 in aggFields)
                {
                    s = sc3.getSourceIndex(i);
                    string ds1 = sc3.getDatatypeAgg(db, query);
                    string dt = sc3.getDatatypeAggWithoutNullable(db, query);
                    string o = sc3.getDatatypeOutput();
                    string s1 = sc3.getSimpleCodeXrefColumn(db, query);
                    string s1a = sc3.getSimpleCodeCompiledVarArrColumn(db, query);
                    string s2 = sc3.getDataTypeXref(db, query);
                    string ttra = "";
                    string ttrb = "";
                    string depcode = "";
                    // "true" when the column reads storage under another column's index. It is
                    // passed as the last argument of the 2D output calls.
                    string nulls = s != i ? "true" : "false";
                    // Detail output passes the whole block array plus blockCounts and
                    // nextRecordD1. Aggregate output passes the bucket's arrays with null and 0 in
                    // those positions.
                    if (!query.isAggregative())
                    {
                        ttra = "t_total" + s.ToString();
                        depcode = ",blockCounts,nextRecordD1";
                    }
                    else
                    {
                        ttra = "t_total" + s.ToString() + "[finalBucket]";
                        ttrb = "t_totalb" + s.ToString() + "[finalBucket]";
                        depcode = ",null,0";

                    }
                    string null_check = noRandoms[s] == 1 ? "t_total" + s.ToString() + " = null;" : "";

                    if (sc3.isConstant)
                    {
                        tasks.Add("tableResult.processOutputConst<" + dt + ">( outputNames[" + i.ToString() + "], " + sc3.getCodeFragment(db, query) + ", rowCount,\"" + o + "\"," + i.ToString() + ", false,compileResults);");
                    }
                    else if (sc3.isSimpleStatsList() && query.isAggregative())
                    {

                        tasks.Add("tableResult.processOutputSLS2D<" + s2 + ">( outputNames[" + i.ToString() + "],"
                            + ttra + ",rowCount,\"" + o + "\"," + s1 + "," + i.ToString() + ",compileResults,statsListDict[" + i.ToString() + "]);" + null_check);
                    }
                    else if (sc3.isComplexStatsList() && query.isAggregative())
                    {
                        string ts2 = sc3.getDataTypeStatsList(db, query);
                        tasks.Add("tableResult.processOutputCSL2D<" + ts2 + ">( outputNames[" + i.ToString() + "],"
                            + ttra + ",rowCount,\"" + o + "\"," + i.ToString() + ",compileResults,statsListDict[" + i.ToString() + "]);"+ null_check);
                    }
                    else if (sc3.isSimpleString() || sc3.isDBField())
                    {
                        if (!sc3.isRowNumberMethod())
                        {
                            tasks.Add("tableResult.processOutput2D <" + s2 + ">( outputNames[" + i.ToString() + "],"
                                + ttra + ",rowCount,\"" + o + "\"," + s1 + "," + i.ToString() + depcode + ",compileResults," + nulls + ");" + null_check);
                        }
                        else
                        {
                            // A row-number-method database field is read from the row-number array
                            // of the table named by its alias. An alias with no row-method table
                            // throws during generation.
                            int index = -1;
                            QueryField qf = sc3.getDBFIeld();
                            if (qf != null)
                            {
                                string alias = qf.getTableAlias();
                                if (tableAliasLookup.ContainsKey(alias))
                                {
                                    index = tableAliasLookup[alias];
                                }
                            }
                            if (index == -1)
                            { throw new Exception("Could not find Row Method Table Alias Index in AggFIeld.genProcessOutput "); }
                            ttra = "t_rownum" + index.ToString();

                            tasks.Add("tableResult.processOutputRowNums <" + s2 + ">( outputNames[" + i.ToString() + "],"
                                + ttra + ",rowCount,\"" + o + "\"," + s1 + "," + s1a + "," + i.ToString() + depcode + ",compileResults," + nulls + ");");
                        }
                    }
                    else if (sc3.isSimpleCountDistinct())
                    {
                        tasks.Add("tableResult.processOutputCD( outputNames[" + i.ToString() + "],"
                            + ttra + "," + ttrb + ",rowCount," + i.ToString() + ", cd_values" + s.ToString() + ",compileResults);" + null_check);
                    }
                    else if (sc3.isSimpleSumDistinct())
                    {
                        tasks.Add("tableResult.processOutputSD( outputNames[" + i.ToString() + "],"
                            + ttra + "," + ttrb + ",rowCount," + i.ToString() + ", cd_values" + s.ToString() + ",compileResults," + sc3.getCodeFragmentCountDistinctSDXref(db, q) + ");" + null_check);
                    }
                    else if (sc3.isComplexCountDistinct())
                    {
                        tasks.Add("tableResult.processOutputCDC<" + sc3.getExpression().expData.getDataTypeCSWithoutNullable() + ">( outputNames[" + i.ToString() + "],"
                            + ttra + ",rowCount," + i.ToString() + ",compileResults);" + null_check);
                    }
                    else if (sc3.isComplexSumDistinct())
                    {
                        tasks.Add("tableResult.processOutputSDC( outputNames[" + i.ToString() + "],"
                            + ttra + ",rowCount," + i.ToString() + ",compileResults);" + null_check);
                    }
                    else if (sc3.isListCountDistinct())
                    {
                        tasks.Add("tableResult.processOutputCDC<" + distinctListDict[i].groupType + ">( outputNames[" + i.ToString() + "],"
                            + ttra + ",rowCount," + i.ToString() + ",compileResults);" + null_check);
                    }
                    else if (sc3.isListSumDistinct())
                    {
                        tasks.Add(distinctListDict[i].genProcessOutput2D(sc3.getExpData().getDataTypeCSWithoutNullable(),
                            ttra, o, db) + null_check);
                    }
                    else if (!query.isAggregative() && sc3.isRowNumberMethod())
                    {
                        tasks.Add(generateLowMemGenColumnOutput(db, query, sc3, o, i, tableAliasLookup, ds1, dt).ToString());
                    }
                    else
                    {
                        tasks.Add("tableResult.processOutputGen2D<" + dt + ">( outputNames[" + i.ToString()
                            + "] ," + ttra + ",rowCount,\"" + o + "\"," + i.ToString() + depcode + ",compileResults," + nulls + ");" + null_check);
                    }
                    i++;
                }
            }

            pcode.Append(genParallelTask(tasks));


            return pcode;
        }
        /// <summary>
        /// Wraps each task string in a lambda and passes them all to a single Parallel.Invoke with
        /// parallel_options. Output columns are therefore built concurrently, and all of them
        /// finish before the following statements run. Because Parallel.Invoke fixes no order,
        /// tasks must not rely on each other's effects. Afterwards the generated code returns null
        /// if cancellation was requested, and otherwise records compileResults on tableResult.
        /// </summary>
        public StringBuilder genParallelTask(List<string> tasks)
        {
            StringBuilder ptasks = new StringBuilder(@InMemoryDatabase.DisableTimers ? "" : @"irdb.Timer processTimer=new irdb.Timer();
                processTimer.start();
                InMemoryDatabase.processTimer.addElapsed(processTimer);");
            ptasks.Append("Parallel.Invoke( parallel_options,");
            int i = 0;
            foreach (string t1 in tasks)
            {
                ptasks.Append(" () => { " + t1 + " }");
                // Commas go between the lambdas but not after the last one.
                if (i != tasks.Count - 1) { ptasks.Append(","); }
                i++;
            }
            ptasks.Append(" );");
            if (!InMemoryDatabase.DisableTimers)
            {
                ptasks.Append("processTimer.stop();InMemoryDatabase.processTimer.addElapsed(processTimer);");
            }
            ptasks.Append("if (token.IsCancellationRequested) { return null; }");
            ptasks.Append("tableResult.isCompiled = compileResults;");
            return ptasks;

        }

        /// <summary>
        /// Builds a SumDistinctList for each list-distinct column through calculateCardinatlity and
        /// stores it under the column's position. It returns the first non-empty message, and
        /// columns after that one are left without an entry. Calling it twice for the same columns
        /// throws on the duplicate key.
        /// </summary>
        public string setupListDistinct(InMemoryDatabase db, InMemoryQuery query)
        {
            int i = 0;
            string msg = null;
            foreach (SelectColumn sc3 in aggFields)
            {
                if (sc3.isListDistinct() == true)
                {
                    SumDistinctList s3 = SumDistinctList.calculateCardinatlity(db, query, sc3, i, out msg);
                    if (msg.Length > 0)
                    {
                        return msg;
                    }
                    distinctListDict.Add(i, s3);
                }
                i++;

            }
            return "";
        }
        /// <summary>
        /// Stores each stats-list column's descriptor from setupStatsList under the column's
        /// position and returns an empty string. A second call throws on duplicate keys.
        /// </summary>
        public string setupStatsList(InMemoryDatabase db, InMemoryQuery query)
        {
            int i = 0;
            foreach (var sc3 in aggFields)
            {
                if (sc3.isSimpleStatsList() || sc3.isComplexStatsList())
                {
                    var s3 = sc3.setupStatsList(db, query, i);
                    statsListDict.Add(i, s3);
                }
                i++;

            }
            return "";
        }
        /// <summary>
        /// Emits code that recomputes a detail column at output time instead of reading stored
        /// values. For each reserved block and each row in it, the code restores the counter
        /// variable of every dependent table from the saved row numbers, evaluates the expression
        /// and adds the value to a new InMemoryColumn. It then names the column, compiles it if
        /// requested and adds it to tableResult at position kk.
        /// </summary>
        public StringBuilder generateLowMemGenColumnOutput(InMemoryDatabase db, InMemoryQuery query,
            SelectColumn aggField, string outputDatatype, int kk, Dictionary<string, int> rowMethodTableIndexLookup, string aggType, string aggTypeFinal)
        {
            StringBuilder code = new StringBuilder();
            var depTables = Expression.Clone(aggField.getExpression()).getDependentTableAliases();
            aggField.getExpData();
            // The aggregate type counts as nullable when it contains "?" after its first
            // character, as in "int?".
            bool isNullable = aggType.IndexOf("?") > 0;
            string expString = aggField.getCodeFragment(db, query);

            code.Append("InMemoryColumn<" + aggTypeFinal + "> column = new InMemoryColumn<" + aggTypeFinal + ">();                \r\n                column.setDataType(\"" + outputDatatype + "\");\r\n                " + aggTypeFinal + " defaultValue = default(" + aggTypeFinal + ");\r\n\r\n                for (int k1 = 0; k1 < nextRecordD1; k1++)\r\n                {");
            if (isNullable)
            {
                code.Append(aggTypeFinal + "? tempValue;");
            }
            else
            {
                code.Append(aggTypeFinal + "  tempValue;");
            }
            code.Append("    int blockSize = blockCounts[k1];");
            if (depTables != null)
            {
                foreach (string dd in depTables)
                {
                    // Each dependent table alias must belong to a row-method table. Otherwise the
                    // dictionary lookup throws during generation.
                    int ff = rowMethodTableIndexLookup[dd];
                    code.Append("int[] l_rownum" + ff.ToString() + "=t_rownum" + ff.ToString() + "[k1];");
                }
            }

            code.Append("for (int index2D = 0; index2D < blockSize; index2D++)\r\n                    {");
            if (depTables != null)
            {
                foreach (string dd in depTables)
                {
                    int ff = rowMethodTableIndexLookup[dd];
                    // Restores the table counter variable that the expression fragment reads, so
                    // the fragment evaluates as it would in the main loop.
                    code.Append("int " + query.genTableCounter(dd) + "=l_rownum" + ff.ToString() + "[index2D];");
                }
            }
            code.Append("tempValue = " + expString + ";");
            if (isNullable)
            {
                // Nulls are added as the type's default value with the null flag set. Strings are
                // flagged when the reference is null.
                code.Append(@"if (tempValue.HasValue)
                        {
                            column.Add(tempValue.Value, false);
                        }
                        else
                        {
                            column.Add(defaultValue, true);
                        }");
            }
            else if (String.Compare(aggType, "String", StringComparison.OrdinalIgnoreCase) == 0)
            {
                code.Append(@"column.Add(tempValue,  tempValue== null ? true : false);");
            }
            else
            {
                code.Append(@"column.Add(tempValue, false);");
            }
            code.Append(" }\r\n            }");
            code.Append("column.setName(tableResult.getTableName(), outputNames[" + kk.ToString() + "]);\r\n            if (compileResults)\r\n            {\r\n                column.compile();\r\n            }\r\n            tableResult.addColumnFromQuery(outputNames[" + kk.ToString() + "], column.getDataType(), column, " + kk.ToString() + ");\r\n            ");
            return code;
        }
        /// <summary>
        /// Appends the main scan over the start table to code. The scan covers clustered index
        /// setup, chunking for Parallel.For, per-chunk bucket setup, the nested join loops, partial
        /// and remaining WHERE tests, the per-row body from getInnerLoopCode, the chunk finish and,
        /// when isLastIteration is true, the bucket reduction. Errors from clustered index or join
        /// setup return early through errorsOutput, leaving code with only the text appended so
        /// far.
        /// </summary>
        public void generateMainLoop(StringBuilder code, InMemoryDatabase db, InMemoryQuery query, WhereExpression where,
           List<int> drivingTableIndexes,
           string joinLoopCode,
           JoinCodeGenerator joinCodeGenerator,
            int startIndex,
            bool isLastIteration, out string errorsOutput, out string debugText, System.Threading.CancellationToken token)
        {

            debugText = "";
            errorsOutput = "";
            code.Append("/*Aggfield - generateMainLoop start*/");
            code.Append("{");
            code.Append("if (token.IsCancellationRequested) { return null; }\n");
            Dictionary<int, int> exps = new Dictionary<int, int>();
            int drivingTable = query.getDrivingTables()[0];

            var qt = query.getTable(startIndex);

            string tableName = qt.getTableName();
            string table_alias = qt.getAliasName();
            string ts1 = "tab";
            string ts = ts1 + qt.getIndex();
            string f_vv2 = query.genTableCounter(table_alias);
            var mytable = query.getTableFromQueryDB(tableName);
            // A single-table detail query cannot return more rows than the table holds.
            if (!query.isAggregative() && query.getTables().Count == 1 && mytable.rowCount < upperBoundRowLimit)
            {
                upperBoundRowLimit = mytable.rowCount;
            }
            clusteredIndexHelper = new ClusteredIndexHelper();
            // The clustered index helper is configured and compiled only when the start table has
            // a clustered index and a WHERE exists. Otherwise it stays empty and still supplies
            // the loop header below.
            if (mytable.hasClusteredIndex() && where != null)
            {
                QueryField clusteredField = new QueryField();
                clusteredField.table_alias = table_alias;
                clusteredField.field = mytable.clusteredOn;
                clusteredIndexHelper.column = mytable.getClusteredColumn();
                clusteredIndexHelper.index = mytable.getClusteredIndex(db);
                clusteredIndexHelper.table_alias = table_alias;
                clusteredIndexHelper.queryField = clusteredField;


                where.compileClusteredIndexHelper(db, query, clusteredIndexHelper, out errorsOutput);
                if (errorsOutput.Length > 0)
                {
                    return;
                }
                qt.compileClusteredIndexJoinHelper(db, query, clusteredIndexHelper, out errorsOutput, out debugText, token);
                if (errorsOutput.Length > 0)
                {
                    return;
                }

            }
            // Starts a new multiplier list. getInnerLoopCode appends to it, and the generated code
            // reads it through the radix_<n> locals.
            this.radixes = new List<long>();

            // timer
            if (!InMemoryDatabase.DisableTimers)
            {
                code.Append("irdb.Timer mainLoopTimer = new irdb.Timer();mainLoopTimer.start();");
            }

            bool conditionSimplifiedToFalse = false;
            // A WHERE that simplifies to false wraps everything emitted from here in if (1==0).
            // The matching brace is appended after the loop.
            if (where != null && where.isFalseClause() == true)
            {
                code.Append("if (1==0){");
                conditionSimplifiedToFalse = true;

            }

            string afterCode = "";
            // When the scan starts from a table other than the first driving table, the passed
            // join loop code is discarded and rebuilt for each driving table. The original driving
            // table is rebuilt with startIndex in its place, and the other driving tables get new
            // nullCounts arrays.
            if (startIndex != drivingTable)
            {
                int[] nullCounts = new int[query.getTables().Count];
                code.Append(joinCodeGenerator.generateRJNullSetup(query, db, drivingTable, startIndex, nullCounts));
                joinLoopCode = "";
                foreach (int drivingTableIndex in drivingTableIndexes)
                {
                    string ijoinLoopCode = "";
                    errorsOutput = "";
                    int updatedDrivingTableIndex = drivingTableIndex;
                    if (drivingTableIndex != drivingTable)
                    {
                        nullCounts = new int[query.getTables().Count];
                    }
                    else
                    {
                        updatedDrivingTableIndex = startIndex;
                    }
                    joinCodeGenerator.GenerateJoinSetupCode(query, db, out ijoinLoopCode, out errorsOutput, updatedDrivingTableIndex, nullCounts, null);
                    if (errorsOutput.Length > 0)
                    {
                        return;
                    }
                    joinLoopCode += ijoinLoopCode;
                }

            }
            if (isParallel())
            {
                int processorCount = Environment.ProcessorCount;
                // The start table chooses the clustered loop header, and other start tables the
                // non-clustered one. Either way afterCode receives text that is appended after the
                // loop closes.
                if (startIndex == drivingTable)
                {
                    code.Append(clusteredIndexHelper.genClusteredIndexLoop(ts, out afterCode));
                }
                else
                {
                    code.Append(clusteredIndexHelper.genNonClusteredIndexLoop(ts, out afterCode));
                }
                if (clusteredIndexHelper.parallelInnerLoop)
                {
                    // Splits the rows into at most 1000 chunks, about one per 1000 rows. The
                    // processor count is read at generation time and fixed into the code. Above 8
                    // processors, the chunk count is rounded down to a multiple of it once it
                    // exceeds it. Example: 16 processors and 500,000 rows give 501, then 501 - 5 =
                    // 496. 7,000 rows give 8, which stays 8.
                    code.Append("int parallel_chunks=Math.Min(" + (1000).ToString() + ",1+mainLoopRows/1000);");
                    if (processorCount > 8)
                    {
                        code.Append("if ( parallel_chunks>" + processorCount.ToString() + " )");
                        code.Append("parallel_chunks-= parallel_chunks%" + processorCount.ToString() + ";");
                    }
                    code.Append("Parallel.For(0,parallel_chunks, parallel_options, (long k)=> {");
                    if (InMemoryDatabase.DEBUG_LOW_LEVEL_QUERY_STATS)
                    {
                        code.Append("Interlocked.Increment(ref threadCount);");
                        code.Append("ConLogger.WriteLine ( System.Environment.CurrentManagedThreadId +  \" Starting Chunk \" + k + \" \" + threadCount +\" \" + (Stopwatch.GetTimestamp()-startTS) );");
                    }
                }
                else
                {
                    // Without a parallel inner loop there is one chunk, k = 0, so the same body
                    // and row-range arithmetic work unchanged.
                    code.Append("int parallel_chunks=1;");
                    code.Append("for ( int k=0;k<1;k++){ ");

                }
                code.Append("int assigned_index = -1;");
                if (assignInsideWhereClause() == false)
                {
                    code.Append(ParallelHelper.genAllocateAssignedIndex(this));
                    if (!query.isAggregative()) { code.Append(ParallelHelper.genFurtherDetailLoopSetup(query)); }
                    code.Append(getParallelLoopSetup(db));
                }
                else
                {

                    code.Append(getParallelLoopSetupNull(db));
                    if (!query.isAggregative()) { code.Append(ParallelHelper.genFurtherDetailLoopSetupNull(query)); }
                }
                code.Append(" bool newRow=false;");
                code.Append(joinLoopCode);
                code.Append(joinCodeGenerator.generateRJRowUsed(query, db,
                    startIndex, JoinCodeGen.THREAD_SETUP, drivingTable));
                // Chunk bounds are computed in long, so rows times k cannot overflow int.
                // Consecutive chunks share their boundary, so every row is covered once. Example:
                // 10 rows in 3 chunks give ranges 0-3, 3-6 and 6-10, offset by mainLoopStart.
                code.Append(" int rowStart = mainLoopStart+(int)((long)mainLoopRows * k / parallel_chunks);");
                code.Append(" int rowEnd = mainLoopStart+(int)((long)mainLoopRows * (k+1) / parallel_chunks);");
                code.Append(" if (k==parallel_chunks ) rowEnd=mainLoopEnd;");
                code.Append("for (int " + f_vv2 + " = rowStart; "
                    + f_vv2 + " < rowEnd; " + f_vv2 + "++,newRow=false)  \t\t\t\t\t\t\t{");



            }
            else
            {
                code.Append(" bool newRow=false;");
                code.Append(joinLoopCode);
                code.Append(joinCodeGenerator.generateRJRowUsed(query, db,
                    startIndex, JoinCodeGen.THREAD_SETUP, drivingTable));

                code.Append("for (int " + f_vv2 + " = 0; "
                    + f_vv2 + " < " + ts + "_rowCount; " + f_vv2 + "++,newRow=false)  \t\t\t\t\t\t\t{");

            }
            if (InMemoryDatabase.GENERATE_CANCELLATION_TOKEN_CHECKS_INSIDE_LOOPS)
            {
                code.Append("if (token.IsCancellationRequested) { break; }");

            }
            // Rows stop as soon as another row has hit the aggregate limit, since the flag is
            // shared by all chunks.
            if (query.isAggregative() == true && query.applyAggLimitStop() && groupAlg == GroupAlg.HASH)
            {
                code.Append("if (limitReachedAgg) { break; }");
            }
            if (mytable.containsDeletedRows && !query.isIgnoreDeleted())
            {

                code.Append("if (" + ts + "_isRowDeleted[" + f_vv2 + "]>0) continue;");
            }
            if (startIndex != drivingTable)
            {
                // Skips start-table rows whose bit is set in the rj bitmap: bit (counter & 31) of
                // word counter >> 5. Example: row 70 reads bit 6 of word 2. Every capital N in the
                // template becomes the table's index.
                string ss = "if (  (rjN[tabN_counter>>5]&(1<<(tabN_counter&31)))!=0 ) continue;";
                ss = ss.Replace("N", qt.getIndex().ToString());
                code.Append(ss);
            }
            string endCode = "";
            // With several tables, the WHERE conjuncts that depend only on this table are tested
            // before any join work. The conjuncts applied are recorded in exps so they are not
            // tested again.
            if (where != null && query.getTables().Count > 1)
            {
                WhereExpression wherePartial = where.generatePartialWhere(table_alias);
                if (wherePartial != null)
                {
                    code.Append(" if " + wherePartial.getCodeFragment(db, query) + "{\n");
                    endCode = "}";
                    wherePartial.compileAppliedAndNodes(exps);
                }
            }
            // Each additional driving table gets a full nested scan with its own deleted-row check
            // and partial WHERE. Its join iterators are then emitted inside it.
            foreach (int drivingTableIndex in drivingTableIndexes)
            {
                string ccode = "";
                string finalEndCode = "";

                if (drivingTableIndex != drivingTable)
                {
                    var mt = query.getTable(drivingTableIndex);
                    string table_alias2 = mt.getAliasName();
                    string as1 = "tab";
                    string ts2 = as1 + mt.getIndex();
                    string f_vv3 = query.genTableCounter(table_alias2);
                    string tableName2 = mt.getTableName();
                    var mytable2 = query.getTableFromQueryDB(tableName2);
                    code.Append("for (int " + f_vv3 + " = 0; " + f_vv3 + " < " + ts2 + "_rowCount; " + f_vv3 + "++)  \t\t\t\t\t\t\t{");
                    if (InMemoryDatabase.GENERATE_CANCELLATION_TOKEN_CHECKS_INSIDE_LOOPS)
                    {
                        code.Append("if (token.IsCancellationRequested) { break; }\n");

                    }
                    if (mytable2.containsDeletedRows && !query.isIgnoreDeleted())
                    {
                        code.Append("if (" + ts2 + "_isRowDeleted[" + f_vv3 + "]>0) continue;");
                    }
                    if (where != null)
                    {
                        WhereExpression wherePartial = where.generatePartialWhere(table_alias2);
                        if (wherePartial != null && drivingTableIndex != drivingTable)
                        {
                            code.Append(" if " + wherePartial.getCodeFragment(db, query) + "{\n");
                            finalEndCode = "}";
                            wherePartial.compileAppliedAndNodes(exps);
                        }

                    }
                }
                // The original driving table is joined from the start table when the scan starts
                // elsewhere.
                int t_drivingTableIndex = drivingTableIndex == drivingTable ? startIndex : drivingTableIndex;

                int[] nullCounts = new int[query.getTables().Count];
                if (drivingTableIndex == drivingTable && startIndex != drivingTable)
                {
                    joinCodeGenerator.generateRJNullSetup(query, db, drivingTable, startIndex, nullCounts);
                }

                var codeDict = new Dictionary<int, JoinIterator>();
                joinCodeGenerator.GenerateJoinIteratorCode(query, db, t_drivingTableIndex, out ccode, nullCounts, t_drivingTableIndex, codeDict);

                nullCounts = new int[query.getTables().Count];
                if (drivingTableIndex == drivingTable && startIndex != drivingTable)
                {
                    joinCodeGenerator.assignRJNodes(query, db, drivingTable, startIndex, nullCounts);
                }
                // Emits the join iterators in the order findNextLowestIndex gives, opening each
                // start and prepending its end so the closings nest in reverse. Example: starts A
                // then B give ends B then A. The loop stops on a negative index or Int32.MaxValue,
                // and an index with no generated iterator throws.
                int nld = joinCodeGenerator.findNextLowestIndex(query, db, t_drivingTableIndex, nullCounts, t_drivingTableIndex);
                ccode = "";
                while (nld >= 0 && nld < Int32.MaxValue)
                {
                    if (!codeDict.ContainsKey(nld))
                    {
                        ConLogger.WriteLine("Cannot find code for join " + nld.ToString());
                        throw new Exception("Join code generation exception. Coult not find code segment");
                    }
                    JoinIterator g = codeDict[nld];
                    var code1 = g.start;
                    var code1e = g.end;
                    code.Append(code1);
                    ccode = code1e + ccode;
                    // Between steps, each entry with bit 0 set keeps only bit 1 (3 becomes 2, 1
                    // becomes 0). The emitted table is then set to 2 before the next index is
                    // requested.
                    for (int ii = 0; ii < nullCounts.Length; ii++)
                    {

                        if ((nullCounts[ii] & 1) == 1)
                        {
                            nullCounts[ii] &= 2;
                        }
                    }
                    nullCounts[nld] = 2;
                    nld = joinCodeGenerator.findNextLowestIndex(query, db, t_drivingTableIndex, nullCounts, t_drivingTableIndex);
                }
                // Closing text builds up innermost first: this driving table's join ends, the
                // brace of its extra scan and its partial WHERE brace, then the text already
                // collected for earlier tables.
                endCode = ccode + (drivingTableIndex != drivingTable ? "}" : "") + finalEndCode + endCode;
            }
            // Works on a clone, so the caller's WHERE keeps the conjuncts that the partial tests
            // already applied. A WHERE with nothing left becomes null and emits no test.
            if (where != null)
            {
                where = WhereExpression.Clone(where);
                where.removeAppliedAndNodes(exps);
                if (where.logic == ExpLogic.TRUE)
                {
                    where = null;
                }
            }

            bool skipRjAssign = false;
            // When a WHERE remains and the join has RJ nodes, a copy is run through
            // removeSpecificAlias(null, false). If its text is unchanged (case-insensitive), the
            // RJ INNER_ASSIGN code goes inside the WHERE block and only marks rows that pass. If
            // the text changed, it is emitted before the test and runs for every joined row.
            if (where != null && joinCodeGenerator.containsRJNodes() == true)
            {

                WhereExpression simpleWhereTemp = WhereExpression.Clone(where);
                simpleWhereTemp.removeSpecificAlias(null, false);

                if (String.Compare(simpleWhereTemp.ToString(), where.ToString(), StringComparison.OrdinalIgnoreCase) == 0)
                {
                    skipRjAssign = true;
                }
                if (skipRjAssign == false)
                {
                    code.Append(joinCodeGenerator.generateRJRowUsed(query, db,
                        startIndex, JoinCodeGen.INNER_ASSIGN, drivingTable));
                }
            }


            if (where != null)
            {
                code.Append(" if " + where.getCodeFragment(db, query) + "{\n");
            }

            if (skipRjAssign == true || where == null)
            {
                code.Append(joinCodeGenerator.generateRJRowUsed(query, db,
                    startIndex, JoinCodeGen.INNER_ASSIGN, drivingTable));
            }

            code.Append("newRow=false;");

            if (assignInsideWhereClause() == true)
            {
                code.Append("if (assigned_index==-1) {");
                code.Append(ParallelHelper.genAllocateAssignedIndex(this));
                if (!query.isAggregative())
                {
                    code.Append(ParallelHelper.genFurtherDetailLoopSetupInWhere(query));
                }
                code.Append(getParallelLoopSetupInsideWhere(db));
                code.Append("}");
            }
            // Substitutes the radix declarations collected while generating the row body for the
            // {radix_setup} placeholder in the text built so far. This places them ahead of the
            // loop that uses them.
            StringBuilder radixSetup = new StringBuilder();
            code.Append(getInnerLoopCode(db, radixes, out radixSetup));
            code.Replace("{radix_setup}", radixSetup.ToString());


            // Closes the remaining WHERE test, then the join iterators, extra driving-table loops
            // and partial WHERE blocks, innermost first.
            if (where != null) { code.Append(" }\n"); }
            code.Append(endCode);

            // Closes the row loop, writes the chunk back to its bucket, and then closes either the
            // Parallel.For lambda or the single-chunk for.
            if (isParallel())
            {
                code.Append("}\n");
                code.Append(getParallelLoopFinish());
                if (clusteredIndexHelper.parallelInnerLoop)
                {
                    if (InMemoryDatabase.DEBUG_LOW_LEVEL_QUERY_STATS)
                    {
                        code.Append("Interlocked.Decrement(ref threadCount);");
                        code.Append("ConLogger.WriteLine ( System.Environment.CurrentManagedThreadId +  \" Ending Chunk \" + k + \" \" + threadCount + \" \" + (Stopwatch.GetTimestamp()-startTS)  );");
                    }
                    code.Append("}); ");
                }
                else
                {
                    code.Append("} ");
                }


                if (conditionSimplifiedToFalse == true)
                {
                    code.Append("}");
                }
                code.Append(afterCode);
                if (!InMemoryDatabase.DisableTimers)
                {
                    code.Append("mainLoopTimer.stop();InMemoryDatabase.mainLoopTimer.addElapsed(mainLoopTimer);");
                }
                // The merge of thread buckets is emitted only after the last scan, so every pass
                // has filled the buckets before they are combined.
                if (isLastIteration)
                {
                    code.Append(getParallelReduction(db));
                }

            }
            else
            {
                code.Append("} \n");
                if (conditionSimplifiedToFalse == true)
                {
                    code.Append("}");
                }
                if (!InMemoryDatabase.DisableTimers)
                {
                    code.Append("mainLoopTimer.stop();InMemoryDatabase.mainLoopTimer.addElapsed(mainLoopTimer);");
                }
            }

            code.Append("/*Aggfield - generateMainLoop end*/");
            code.Append("}");

        }
    }
}
