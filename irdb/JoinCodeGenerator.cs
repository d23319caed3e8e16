/*
 * Builds join indexes and emits pieces of generated C# source that walk a query's join tree. Each
 * QueryTable's joins lead to child tables, and an int array marks which table positions a
 * depth-first walk has already visited. GenerateJoinSetupCode must run before
 * GenerateJoinIteratorCode on the same instance: it fills indexDict, indexes and childColumnSizes,
 * which the iterator pass reads back, and the setup text it emits refers to those lists by
 * position. Large index builds go through per-column task entries, so concurrent callers wait on
 * one shared build. Further walks find right and full outer joins, keep the ones that cannot be
 * bypassed in drivingRJNodes, and emit bit-set code that records which right-side rows were
 * matched.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace irdb
{
    /// <summary>
    /// The index lists below only grow as joins are processed, and their positions are baked into
    /// the emitted setup text, so one instance serves one generated query.
    /// </summary>
    public class JoinCodeGenerator
    {
        //contains the name of var (before the _cN suffix for columns)
        //e.g. lineitem_1 as key, varibable stem as value
        Dictionary<string, int> codeVarNameIndex = new Dictionary<string, int>();
        /// <summary>
        /// Appended in the same order as codeVarNameIndex. The emitted setup text reads
        /// indexes[stem], so entries here must keep their positions.
        /// </summary>
        public List<InMemoryIndex> indexes = new List<InMemoryIndex>();

        /// <summary>
        /// Holds the indexes found or built during setup, keyed by parent combo name, underscore
        /// and child combo name, with case ignored. The iterator pass rebuilds this key from the
        /// columns and throws if the entry is missing.
        /// </summary>
        Dictionary<string, InMemoryIndex> indexDict = new Dictionary<string, InMemoryIndex>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Holds the child column row count for each stem, read by generated code as joinN_nv. That
        /// value is one past the last child row, and it is written into a child counter when an
        /// outer join finds no match.
        /// </summary>
        public List<int> childColumnSizes = new List<int>();

        /// <summary>
        /// Returns the stem for an index and child table position, registering it on first sight.
        /// Example: if 'a_c1' and 'b_c2' are already known, a new name gets 2, and its index and
        /// row count are appended at position 2. Asking again for 'a_c1' returns 0 and adds
        /// nothing. childColumn is only read on first registration.
        /// </summary>
        private int getJoinVarStem(InMemoryIndex im_index, InMemoryColumnBase childColumn, int childIndex)
        {
            int var_index = -1;
            // The child table position is part of the key, so the same index reached through two
            // aliases gets two stems.
            string uniqueName = im_index.getCodeVarName() + "_c" + childIndex;
            if (!codeVarNameIndex.TryGetValue(uniqueName, out var_index))
            {
                // The count before Add is the next free stem, which keeps stems dense and equal to
                // list positions.
                var_index = codeVarNameIndex.Count;
                codeVarNameIndex.Add(uniqueName, var_index);
                indexes.Add(im_index);
                childColumnSizes.Add(childColumn.getRowCount());
            }
            return var_index;
        }

        //Code is from old index constructor. 
        //I really don't want to break something that was working before!



        public InMemoryIndex indexConstructorHelper(InMemoryColumnBase parentColumn, InMemoryColumnBase childColumn, InMemoryTable parentTable, InMemoryTable childTable, out string errorsOutput)
        {

            //Figure out if we need a full task or not
            //If we don't, just create the index then output it and proceed on this thread
            //if we do, then we have to do the multi-threading thing
            InMemoryIndex index = null;
            // indexName is the key for both parentColumn.getIndex and the column's shared task
            // dictionary. On every return, errorsOutput is empty when an index is returned and
            // holds a message when null comes back from a failed or timed-out build.
            string indexName = childColumn.getComboName(childTable.versionID);
            // The build is coordinated through a task only when either column has more rows than
            // IndexCreationTaskRowCutoff. Smaller joins are built directly below on the calling
            // thread.
            if (parentColumn.getRowCount() > InMemoryDatabase.IndexCreationTaskRowCutoff || childColumn.getRowCount() > InMemoryDatabase.IndexCreationTaskRowCutoff)
            {
                // This dictionary is shared by all callers on this parent column. An entry means
                // some caller has registered a build for indexName that has not yet removed
                // itself.
                ConcurrentDictionary<string, IndexTaskCreationResult> indexCreationTasks = parentColumn.getIndexCreationTasks();
                bool retried = false;
                IndexTaskCreationResult newTask = null;
                Task indexTaskCreation = null;
                // Each pass first looks for a finished index, then for a registered task, and
                // otherwise tries to register its own. The loop repeats only after a lost
                // registration race, and retried limits that to one repeat.
                while (true)
                {

                    index = parentColumn.getIndex(indexName);
                    if (index != null)
                    {
                        errorsOutput = "";
                        return index;
                    }

                    IndexTaskCreationResult indexTaskCreationResult;
                    // The entry can vanish between ContainsKey and TryGetValue. TryGetValue then
                    // reports false, and this pass falls to the else branch to register a build.
                    if (indexCreationTasks.ContainsKey(indexName) && indexCreationTasks.TryGetValue(indexName, out indexTaskCreationResult))
                    {
                        Task task = indexTaskCreationResult.indexTaskCreation;
                        if (InMemoryDatabase.debugIndexCreationTask)
                        {
                            ConLogger.WriteLine("Found an existing task for index " + indexName + " in column " + parentColumn.getColumnName());
                        }
                        // A task that has ended has already filled its result object, so its index
                        // and message are returned without waiting.
                        if (task.IsCanceled || task.IsCompleted || task.IsFaulted)
                        {
                            index = indexTaskCreationResult.index;
                            errorsOutput = indexTaskCreationResult.errorOutput;
                            return index;
                        }
                        else
                        {
                            if (InMemoryDatabase.debugIndexCreationTask)
                            {
                                ConLogger.WriteLine("Started wait for index task for " + indexName + " in column " + parentColumn.getColumnName());
                            }

                            // Task.Wait takes milliseconds, so the setting is in seconds: a
                            // setting of 30 waits up to 30000 ms. Wait returns false when the time
                            // runs out.
                            bool result = task.Wait(InMemoryDatabase.IndexCreationTimeout * 1000);
                            if (InMemoryDatabase.debugIndexCreationTask)
                            {
                                ConLogger.WriteLine("Finished wait for index task for " + indexName + " in column " + parentColumn.getColumnName());
                            }
                            if (!result)
                            {
                                // On timeout the result object may still be incomplete, so only
                                // its message, if present, is appended, and null is returned.
                                errorsOutput = "Timed out waiting for index creation task.";
                                if (indexTaskCreationResult.errorOutput != null)
                                {
                                    errorsOutput = errorsOutput + " " + indexTaskCreationResult.errorOutput;
                                }
                                index = null;
                                return index;
                            }
                            index = indexTaskCreationResult.index;
                            errorsOutput = indexTaskCreationResult.errorOutput;
                            return index;
                        }
                    }
                    else
                    {
                        // The result object is created before the task so that the lambda can
                        // write into it and the creator can read it after RunSynchronously.
                        newTask = new IndexTaskCreationResult();
                        //Task not there, so create it and return it to the user.
                        indexTaskCreation = new Task(() =>
                        {
                            if (InMemoryDatabase.debugIndexCreationTask)
                            {
                                ConLogger.WriteLine("Started new Index Creation Task for index " + indexName + " in column " + parentColumn.getColumnName());
                            }
                            // Another caller may have produced the index since registration, so it
                            // is checked once more before building. This also writes the captured
                            // local index.
                            index = parentColumn.getIndex(indexName);
                            IndexTaskCreationResult unused;
                            if (index != null)
                            {
                                newTask.index = index;
                                newTask.errorOutput = "";
                            }
                            else
                            {
                                // An index whose type is ERROR is reported as an unsupported type
                                // combination, and the result holds a null index.
                                InMemoryIndex newIndex = new InMemoryIndex(parentColumn, childColumn, parentTable.versionID, childTable.versionID);
                                if (newIndex.getIndexType() == InMemoryIndexType.ERROR || newIndex == null)
                                {

                                    newTask.errorOutput = "Error trying to create foreign index from column " + parentColumn.ToString() + " to column " + childColumn.ToString() + ". This may be because the combination of joining on these types is not supported.";
                                    newTask.index = null;
                                }
                                else
                                {
                                    newTask.index = newIndex;
                                    newTask.errorOutput = "";
                                }

                            }
                            // The entry is removed once the result is filled, so later callers no
                            // longer find a task and either get the index from getIndex or start a
                            // new build. The full memory barrier keeps the result writes from
                            // being reordered past it.
                            indexCreationTasks.TryRemove(indexName, out unused);
                            Thread.MemoryBarrier();
                            if (InMemoryDatabase.debugIndexCreationTask)
                            {
                                ConLogger.WriteLine("Finished new Index Creation Task for index " + indexName + " in column " + parentColumn.getColumnName());
                            }

                        });
                        // Registration happens under a lock on the dictionary, so two callers of
                        // this method cannot both pass the ContainsKey check and add different
                        // tasks for the same name.
                        lock (indexCreationTasks)
                        {
                            index = parentColumn.getIndex(indexName);
                            if (index != null)
                            {
                                errorsOutput = "";
                                return index;
                            }
                            // The winner stores its task into the result before adding it, so
                            // anyone who finds the entry can wait on it. The break leaves the loop
                            // to run the build.
                            if (!indexCreationTasks.ContainsKey(indexName))
                            {
                                newTask.indexTaskCreation = indexTaskCreation;
                                indexCreationTasks.TryAdd(indexName, newTask);
                                break;
                            }
                            else
                            {
                                index = parentColumn.getIndex(indexName);
                                if (index != null)
                                {
                                    errorsOutput = "";
                                    return index;
                                }
                                // Losing the race once loops back to wait on the winner's task.
                                // Losing it a second time breaks out and runs this caller's own
                                // unregistered build.
                                if (retried)
                                {
                                    break;
                                }
                                retried = true;
                                if (InMemoryDatabase.debugIndexCreationTask)
                                {
                                    ConLogger.WriteLine("Trying to find again index creation task for index " + indexName + " in column " + parentColumn.getColumnName());
                                }

                                continue;
                            }
                        }
                        //otherwise just loop around again

                    }
                }
                // The build runs on the calling thread. The entry is then removed again, and the
                // result object's index and message are returned.
                indexTaskCreation.RunSynchronously();
                IndexTaskCreationResult unusedTask;
                indexCreationTasks.TryRemove(indexName, out unusedTask);
                errorsOutput = newTask.errorOutput;
                index = newTask.index;
                return index;
            }

            //regular column creation below:
            InMemoryIndex newSmallIndex = new InMemoryIndex(parentColumn, childColumn, parentTable.versionID, childTable.versionID);
            if (newSmallIndex.getIndexType() == InMemoryIndexType.ERROR || newSmallIndex == null)
            {

                errorsOutput = "Error trying to create foreign index from column " + parentColumn.ToString() + " to column " + childColumn.ToString() + ". This may be because the combination of joining on these types is not supported.";
                return null;
            }
            else
            {
                index = newSmallIndex;
                errorsOutput = "";
                return index;
            }
            
        }
        /// <summary>
        /// Walks depth-first over the joins of the table at parentIndex and finds or builds an
        /// index for each unvisited child. It records the index for the iterator pass and returns
        /// setup text declaring the index arrays, while joinLoopCode receives counter declarations.
        /// On any failure it sets errorsOutput and returns null, and a child's failure aborts every
        /// caller up the recursion.
        /// </summary>
        public string GenerateJoinSetupCode(InMemoryQuery query, InMemoryDatabase db, out string joinLoopCode, out string errorsOutput, int parentIndex, int[] joinedTables, Dictionary<string, QueryList> filteredTables)
        {
            errorsOutput = "";
            // Both outputs start with a marker comment ending in ';', so the text is a valid empty
            // statement even when no joins follow.
            joinLoopCode = "/*JoinCodeGenerator - GenerateJoinSetupCode - joinLoopCode*/;";
            string ret_val = "/*JoinCodeGenerator - GenerateJoinSetupCode*/;";
            QueryTable parentQT = query.getTables()[parentIndex];
            string parentTableName = parentQT.getTableName();
            // Marking the table before the loop stops a child whose join list points back to this
            // table from recursing into it.
            joinedTables[parentIndex] = 1;
            Dictionary<string, QueryJoin> childJoins = parentQT.getJoins();
            foreach (string alias in childJoins.Keys)
            {
                QueryJoin qj = childJoins[alias];
                string childTableName = qj.getTableFromAlias(alias);
                int childIndex = query.getAliasIndex(alias);
                // This is the alias on the parent side of the join, used below to pick the
                // parent's column.
                string parentTableAlias = qj.getAlternateTableAlias(alias);
                if (joinedTables[childIndex] != 1)
                {
                    int fieldCount = qj.getFieldCount();
                    InMemoryColumnBase parentColumn = null;
                    InMemoryColumnBase childColumn = null;
                    if (fieldCount == 1)
                    {
                        parentColumn = qj.getColumnFromTableName(parentTableName, parentTableAlias, query);
                        childColumn = qj.getColumnFromTableName(childTableName, alias, query);
                    }
                    else
                    {
                        parentColumn = qj.getColumnFromTableName(parentTableName, parentTableAlias, query);
                        childColumn = qj.getColumnFromTableName(childTableName, alias, query);

                    }
                    if (parentColumn == null)
                    {
                        errorsOutput = "Error trying to find parent column with alias " + parentTableAlias + " in  " + qj.ToString() + " . This is inside the code that generates the index for this join, and there was an error trying to find a column, or combining its columns.";
                        return null;
                    }
                    if (childColumn == null)
                    {
                        errorsOutput = "Error trying to find child column with alias " + alias + " in  " + qj.ToString() + " . This is inside the code that generates the index for this join, and there was an error trying to find this column, or combining its columns.";
                        return null;
                    }
                    InMemoryTable parentTable = query.getTableFromQueryDB(parentColumn.getTableName());
                    InMemoryTable childTable = query.getTableFromQueryDB(childColumn.getTableName());

                    // Compilation is checked before the null checks. A missing table skips this
                    // test and fails with the not-found message below.
                    if (parentTable != null && !parentTable.isCompiled)
                    {
                        errorsOutput = "Parent table " + parentColumn.getTableName() + " in  " + qj.ToString() + " is not compiled. Cannot create index to do join.";
                        return null;
                    }

                    if (childTable != null && !childTable.isCompiled)
                    {
                        errorsOutput = "Child table " + childColumn.getTableName() + " in  " + qj.ToString() + " is not compiled. Cannot create index to do join.";
                        return null;
                    }

                    if (parentTable == null)
                    {
                        errorsOutput = "Error trying to find parent table " + parentColumn.getTableName() + " in  " + qj.ToString() + " . This is inside the code that generates the index for this join, and there was an error trying to find this column, or combining its columns.";
                        return null;
                    }
                    if (childTable == null)
                    {
                        errorsOutput = "Error trying to find child table " + childColumn.getTableName() + " in  " + qj.ToString() + " . This is inside the code that generates the index for this join, and there was an error trying to find this column, or combining its columns.";
                        return null;
                    }
                    // The index is keyed on the parent column by the child column's combo name for
                    // the child table's version, the same key that indexConstructorHelper uses.
                    string indexComboName = childColumn.getComboName(childTable.versionID);
                    InMemoryIndex im_index = parentColumn.getIndex(indexComboName);
                    if (im_index == null)
                    {
                        im_index = indexConstructorHelper(parentColumn,childColumn,parentTable,childTable,out errorsOutput);
                        // Any non-empty message counts as failure even when an index came back. A
                        // null index with no message gets a generic message.
                        if (im_index == null || errorsOutput.Length>0)
                        {
                            if (errorsOutput.Length == 0)
                            {
                                errorsOutput = "Failed to create Index for join. ";
                            }

                            return null;
                        }

                    }
                    if (im_index != null)
                    {
                        if (InMemoryDatabase.FILTERED_SUBTABLES_DEBUG)
                        {
                            ConLogger.WriteLine("Parent Column RowCount=" + parentColumn.getRowCount());
                            ConLogger.WriteLine("Child Column RowCount=" + childColumn.getRowCount());
                            ConLogger.WriteLine("Parent Column ValueCount=" + parentColumn.getValueCount());
                            ConLogger.WriteLine("Child Column ValueCount=" + childColumn.getValueCount());
                            ConLogger.WriteLine((object)im_index.indexType);
                        }
                        // Filtered subtables are tried only when all of these hold: the index is
                        // one-to-many, the parent has more than five times the child's rows, the
                        // child averages more than two rows per distinct value, and the child is
                        // under filtered_subtables_rowcutoff. Example: 1000 child rows with 99
                        // values gives 1000/100 = 10 > 2, and the parent needs over 5000 rows. The
                        // long cast keeps 5 × rows from overflowing int.
                        long filtered_child_est = (long)5 * childColumn.getRowCount();
                        //added a check so that we only try the following if the index is a one to many index type.
                        if (im_index.indexType == InMemoryIndexType.ONE_TO_MANY && filteredTables != null && filtered_child_est < parentColumn.getRowCount()
                            //Cost to create OTM list is 1 per child row, cost to run query over filtered lis
                            && ((double)childColumn.getRowCount() / (double)(1.0 + childColumn.getValueCount())) > 2.0
                            && childColumn.getRowCount() < InMemoryDatabase.filtered_subtables_rowcutoff)
                        {

                            if (InMemoryDatabase.FILTERED_SUBTABLES_DEBUG)
                            {
                                ConLogger.WriteLine(im_index.otm_ranges.Length);
                                //just needed so we can set breakpoint.
                            }
                            WhereExpression whereExpr = query.getWhere();
                            if (whereExpr != null)
                            {
                                // A filtered query for the child table is added to filteredTables
                                // only when the WHERE clause has a part that applies to this
                                // alias.
                                WhereExpression pwhere = whereExpr.generatePartialWhere(alias);
                                if (pwhere != null)
                                {
                                    if (InMemoryDatabase.FILTERED_SUBTABLES_DEBUG)
                                    {
                                        ConLogger.WriteLine("Found Partial Where:" + pwhere?.ToString());
                                    }
                                    query.generateFilteredQuery(childTableName, alias, childTable, filteredTables);

                                }
                            }
                        }


                        // The first index stored under a key is kept; a later index with the same
                        // key does not replace it.
                        string index_combo_name = im_index.getParentComboName() + "_" + im_index.getChildComboName();
                        if (!this.indexDict.ContainsKey(index_combo_name))
                        {
                            this.indexDict.Add(index_combo_name, im_index);
                        }

                        // For stem 0 this appends 'InMemoryIndex join0_index = indexes[0];int
                        // join0_nv=childColumnSizes[ 0];', binding generated names to the entries
                        // registered by getJoinVarStem.
                        int var_stem = this.getJoinVarStem(im_index, childColumn, childIndex);
                        string varName = "join" + var_stem;
                        ret_val = ret_val+ "InMemoryIndex " + varName + "_index = indexes[" + var_stem + "];";
                        ret_val = ret_val + "int " + varName + "_nv=childColumnSizes[ " + var_stem + "];";
                            if (
                                im_index.getIndexType() == InMemoryIndexType.ONE_TO_ONE)
                        {

                            // A one-to-one join needs only the direct lookup array. Its child
                            // counter is declared at -1 in the loop declarations.
                            ret_val = ret_val + " int [] " + varName + "_oto = " + varName + "_index.oto_index;";
                            string tabcounter = query.genTableCounter(alias);

                            joinLoopCode = joinLoopCode + " int " + tabcounter + "=-1;";
                        }
                        else if (im_index.getIndexType() == InMemoryIndexType.ONE_TO_MANY)
                        {
                            // A one-to-many join needs start, end and range arrays. It also needs
                            // an _iterator variable, which becomes the loop variable of the for
                            // statement emitted by GenerateJoinIteratorCode.
                            ret_val = ret_val + " int [] " + varName + "_otm_rs = " + varName + "_index.otm_range_start;";
                            ret_val = ret_val + " int [] " + varName + "_otm_re = " + varName + "_index.otm_range_end;";
                            ret_val = ret_val + " int [] " + varName + "_otm_ranges = " + varName + "_index.otm_ranges;";
                            string tabcounter = query.genTableCounter(alias);
                            joinLoopCode = joinLoopCode + " int " + tabcounter + "=-1;";
                            joinLoopCode = joinLoopCode + " int " + tabcounter + "_iterator=-1;";
                        }
                        bool alreadyNullFromJoin = parentQT.nullsFromJoin;
                        QueryTable childQT = query.getTables()[childIndex];
                        if (childQT == null)
                        {
                            throw new Exception("Child Query Table is Null.");
                        }
                        if (qj.getJoinType()==JoinType.RIGHT || qj.getJoinType() == JoinType.FULL_OUTER)
                        {
                            // Right and full outer children get a bit set with one bit per child
                            // row, 32 per int: 100 rows gives 1 + (100 >> 5) = 4 ints, or 128
                            // bits. generateRJRowUsed emits the code that sets these bits.
                            ret_val = ret_val + "int [] rj" + childQT.getIndex() + "= new int[1+(tab" + childQT.getIndex() + "_rowCount>>5)];";
                            
                        }

                        // A parent that may already be null passes that to the child. From a
                        // non-null parent, inner and right joins leave the child unchanged. Left
                        // and full outer joins mark the child unless the index reports no
                        // unmatched children and there is no remainder condition.
                        if (alreadyNullFromJoin == false && qj.getJoinType() == JoinType.INNER) { } else if (alreadyNullFromJoin == false && qj.getJoinType() == JoinType.RIGHT) { }
                        else if (alreadyNullFromJoin == false && (qj.getJoinType() == JoinType.LEFT || qj.getJoinType() == JoinType.FULL_OUTER))
                        {
                            if (im_index.containsUnmatchedChildren == false && qj.remainderWhere == null)
                            {

                            }
                            else
                            {
                                //==outer to inner can happen here if remainder where is false or possibly containsUnmatchedChildren = false.
                                childQT.nullsFromJoin = true;
                            }
                        }
                        else if (alreadyNullFromJoin)
                        {
                            childQT.nullsFromJoin = true;
                        }
                        // A join limited to one row per parent rejects a one-to-many index with an
                        // error. The nullsFromJoin updates made just above stay in place.
                        if (im_index.indexType == InMemoryIndexType.ONE_TO_MANY && qj.restrictTo1To1)
                        {
                            errorsOutput = "You have a correlated subquery that returns more than 1 value. They can only return 1 unique value.";
                            return null;
                        }
                    }
                                        string new_join_loop="";
                    // Recursion appends the child's setup text and loop declarations after this
                    // child's own, so the output follows depth-first order.
                    ret_val += GenerateJoinSetupCode(query, db, out new_join_loop, out errorsOutput, childIndex, joinedTables,filteredTables);
                        if (errorsOutput.Length>0)
                        {
                            return null;
                        }
                        joinLoopCode = joinLoopCode + new_join_loop;
                    

                }

            }
            return ret_val ;
        }

        public List<int> drivingRJNodes = new List<int>();
        /// <summary>
        /// GenerateDrivingRJNodes always puts the driving table first, so a count above one means
        /// at least one right or full outer join node survived filtering.
        /// </summary>
        public bool containsRJNodes()
        {
            if (drivingRJNodes.Count > 1) return true;
            return false;
        }
        //Recursive DFS search 
        //if an ancestor is left rj, then you are in rj subtree
        public static bool containsRJNodes(InMemoryQuery query, InMemoryDatabase db, int parentIndex, int[] joinedTables)
        {
            // Static walk that returns true at the first unvisited join edge that is right or full
            // outer. joinedTables is marked 1 along the way and stays partly marked on an early
            // return.
            QueryTable parentQT = query.getTables()[parentIndex];
            joinedTables[parentIndex] = 1;
            Dictionary<string, QueryJoin> childJoins = parentQT.getJoins();
            foreach (string alias in childJoins.Keys)
            {
                QueryJoin qj = childJoins[alias];
                string childTableName = qj.getTableFromAlias(alias);
                int childIndex = query.getAliasIndex(alias);
                if (joinedTables[childIndex] != 1)
                {

                    JoinType joinType = qj.getJoinType();
                    if (joinType == JoinType.RIGHT || joinType == JoinType.FULL_OUTER)
                    {
                        return true;
                    }
                    if (containsRJNodes(query, db, childIndex, joinedTables))
                    {
                        //children recursive call
                        return true;
                    }
                }
            }
            return false;
            
        }

        public int getLastRJNode()
        {
            // Requires GenerateDrivingRJNodes to have run. After its sort this is the highest
            // table position among the surviving right join nodes, or the driving table when none
            // survived.
            return drivingRJNodes[drivingRJNodes.Count - 1];
        }
        public string generateRJNullSetup(InMemoryQuery query, InMemoryDatabase db, int parentIndex, int rjIndex, int[] joinedTables)
        {
            // For each unmarked table reachable from parentIndex without entering rjIndex, this
            // emits a counter set to the row count, e.g. 'int tab4_counter=tab4_rowCount;'. That
            // is the same one-past-last position used by joinN_nv.
            string retVal = "";
            QueryTable parentQT = query.getTables()[parentIndex];
            if (joinedTables[parentIndex] == 0 && parentIndex != rjIndex)
            {
                retVal = "int tabN_counter=tabN_rowCount;";
                // Replace swaps every capital N in the template, and N appears there only in the
                // placeholders.
                retVal = retVal.Replace("N", parentQT.getIndex() + "");
            }
            joinedTables[parentIndex] = 1;
            Dictionary<string, QueryJoin> childJoins = parentQT.getJoins();
            foreach (string alias in childJoins.Keys)
            {
                QueryJoin qj = childJoins[alias];
                string childTableName = qj.getTableFromAlias(alias);
                int childIndex = query.getAliasIndex(alias);

                if (joinedTables[childIndex] != 1 && childIndex != rjIndex)
                {
                    JoinType joinType = qj.getJoinType();
                    
                    // Tables inside the rjIndex subtree are never visited, so they stay unmarked
                    // for any walk that follows.
                    retVal = retVal+generateRJNullSetup(query, db, childIndex, rjIndex, joinedTables);

                }
            }
            return retVal;
        }
        public bool bypassableRJNode(InMemoryQuery query, InMemoryDatabase db, int parentIndex, int rjIndex, int[] joinedTables)
        {
            // Returns true if the walk from parentIndex, never entering rjIndex, meets an inner or
            // right join to a child whose table position is greater than rjIndex. retVal is never
            // changed, so finding no such edge means false. Example: with rjIndex 2, an inner join
            // reaching table 3 gives true, and GenerateDrivingRJNodes drops node 2.
            bool retVal = false;
            QueryTable parentQT = query.getTables()[parentIndex];
           
            joinedTables[parentIndex] = 1;
            Dictionary<string, QueryJoin> childJoins = parentQT.getJoins();
            foreach (string alias in childJoins.Keys)
            {
                QueryJoin qj = childJoins[alias];
                string childTableName = qj.getTableFromAlias(alias);
                int childIndex = query.getAliasIndex(alias);

                if (joinedTables[childIndex] != 1 && childIndex != rjIndex)
                {
                    JoinType joinType = qj.getJoinType();
                    if (joinType == JoinType.INNER || joinType == JoinType.RIGHT)
                    {
                        if (childIndex > rjIndex)
                        {
                            return true;
                        }
                    }
                    if (bypassableRJNode(query, db, childIndex, rjIndex, joinedTables))
                    {
                        //children recursive call
                        //e.g. R right outer join (A as inner, B left outer, or C left outer)
                        //e.g. R right outer join (A as inner join B as left outer, this is bypassable as well)
                        return true;
                    }
                }
            }
            return retVal;
        }
        public void assignRJNodes(InMemoryQuery query, InMemoryDatabase db, int parentIndex, int rjIndex, int[] joinedTables)
        {
            QueryTable parentQT = query.getTables()[parentIndex];
           
            // The walk uses 2 rather than 1 as its visited mark, so tables marked 1 by another
            // walk are still entered, and it overwrites those marks. The rjIndex subtree is
            // excluded. findNextLowestIndex treats bit 2 as permission to descend.
            joinedTables[parentIndex] = 2;//now we are tracking RJ alone regardless if we have been here before or not
            Dictionary<string, QueryJoin> childJoins = parentQT.getJoins();
            foreach (string alias in childJoins.Keys)
            {
                QueryJoin qj = childJoins[alias];
                string childTableName = qj.getTableFromAlias(alias);
                int childIndex = query.getAliasIndex(alias);

                if (joinedTables[childIndex] != 2 && childIndex != rjIndex)
                {
                        assignRJNodes(query, db, childIndex, rjIndex, joinedTables);
                    
                }
            }
            
        }

        //can be used to mark which tables need to be null
        //e.g. select * from a left outer join (b right outer join c) as bLOJ on something
        //"bLOJ" needs to be marked as may be null so that we can properly set c.rj lists 
        //we can make this code ignore the outer tables though.
        //So maybe we should just return early if we hit an unmarked left outer join.
        public static void SetRJQueryTableToMightBeNull(InMemoryQuery query, InMemoryDatabase db, int parentIndex, int[] joinedTables)
        {
            // Marks the starting table and every table reachable through unvisited joins as
            // possibly null, regardless of join type.
            QueryTable parentQT = query.getTables()[parentIndex];

            joinedTables[parentIndex] = 1;
            parentQT.nullsFromJoin = true;
            Dictionary<string, QueryJoin> childJoins = parentQT.getJoins();
            foreach (string alias in childJoins.Keys)
            {
                QueryJoin qj = childJoins[alias];
                string childTableName = qj.getTableFromAlias(alias);
                int childIndex = query.getAliasIndex(alias);

                if (joinedTables[childIndex] != 1)
                {

                    JoinType joinType = qj.getJoinType();

                   SetRJQueryTableToMightBeNull(query, db, childIndex, joinedTables);
                    
                }
            }

            
        }

        //Note that driving index and outermostRJIndex are different here
        //If you have a subquery,
        //e.g. 
        //select *
        //from customer
        //where not exists (select * from orders right outer join shipping)
        //with this query, outermost RJ index = orders Alias index, and the driving index is customers
        public void GenerateDrivingRJNodes(InMemoryQuery query, InMemoryDatabase db, int parentIndex, int[] joinedTables)
        {
            // Position 0 always holds parentIndex; the later steps sort and filter only the
            // entries after it.
            drivingRJNodes.Add(parentIndex);//add outermost to the driving nodes, in order to verify bypassable tags
            // With a dummy WHERE, no right join nodes are collected, and only the driving table
            // stays in the list.
            if (query.containsDummyWhere() == false)
            {
                GenerateDrivingRJNodesNonParent(query, db, parentIndex, joinedTables);
                
                // Sort(1, Count - 1, ...) orders positions 1 onward in ascending order: [3, 5, 2]
                // becomes [3, 2, 5], with the driving 3 left in place.
                drivingRJNodes.Sort(1, drivingRJNodes.Count - 1, Comparer<int>.Default);//Sort every element EXCEPT for the first (which should be the driver
                if (drivingRJNodes.Count > 1)//Note driving Node will always be index 0
                {
                    List<int> newDrivingNodes = new List<int>();
                    for (int i = 0; i < drivingRJNodes.Count; i++)
                    {
                        if (i == 0)
                        {
                            newDrivingNodes.Add(drivingRJNodes[i]);
                            continue;
                        }
                        int rjIndex = drivingRJNodes[i];

                        // Each candidate gets a fresh zeroed array, so every bypass check walks
                        // the whole tree independently of the others and of joinedTables.
                        int[] subJointables = new int[joinedTables.Length];
                        if (bypassableRJNode(query, db, parentIndex, rjIndex, subJointables) == false)
                        {
                            newDrivingNodes.Add(rjIndex);
                        }
                    }
                    drivingRJNodes = newDrivingNodes;
                }
            }
        }

        private void GenerateDrivingRJNodesNonParent(InMemoryQuery query, InMemoryDatabase db, int parentIndex, int[] joinedTables)
        {
            // Appends each child reached through a right or full outer join, then recurses into
            // every unvisited child regardless of join type, so nested right joins are all
            // collected.
            QueryTable parentQT = query.getTables()[parentIndex];
           
            joinedTables[parentIndex] = 1;
            Dictionary<string, QueryJoin> childJoins = parentQT.getJoins();
            foreach (string alias in childJoins.Keys)
            {
                QueryJoin qj = childJoins[alias];
                string childTableName = qj.getTableFromAlias(alias);
                int childIndex = query.getAliasIndex(alias);

                if (joinedTables[childIndex] != 1)
                {
                    JoinType joinType = qj.getJoinType();
                    if (joinType == JoinType.RIGHT || joinType == JoinType.FULL_OUTER)
                    {
                        drivingRJNodes.Add(childIndex);
                    }
                    GenerateDrivingRJNodesNonParent(query, db, childIndex, joinedTables);
                }
            }
        }

        public string generateRJRowUsed(InMemoryQuery query, InMemoryDatabase db, int parentIndex, JoinCodeGen joinCodeGen, int drivingTableIndex)
        {
            string inner_cs = "/*GenerateJoinIteratorCode - generateRJRowUsed */; ";
            int[] joinedTables = new int[query.tables.Count];
            // When parentIndex is not the driving table, generateRJNullSetup runs only for its
            // marks. It flags every table reachable from the driving table outside the parentIndex
            // subtree, and its text is discarded, so the walk below covers only that subtree.
            if (parentIndex != drivingTableIndex)//JoinCodeGen mode then
            {
                generateRJNullSetup(query, db, drivingTableIndex, parentIndex, joinedTables);
                
            }
            string rj_flag = generateRJRowUsed(query, db, parentIndex, joinedTables, joinCodeGen);

            // With no right or full outer join below, no code is returned at all, not even the
            // marker comment.
            if (rj_flag.Length == 0)
            {
                return "";
            }
            return inner_cs+rj_flag;
        }
        public string generateRJRowUsed(InMemoryQuery query, InMemoryDatabase db, int parentIndex, int[] joinedTables, JoinCodeGen joinCodeGen)
        {
            // For every unvisited right or full outer join edge, this emits code chosen by
            // joinCodeGen. THREAD_SETUP declares the helper variables, INNER_ASSIGN emits the
            // bit-setting code, and any other mode emits nothing for the edge. Recursion continues
            // in every mode.
            string output = "";
            List<QueryTable> qtables = query.getTables();
            QueryTable parentQT = qtables[parentIndex];
            
            joinedTables[parentIndex] = 1;
            Dictionary<string, QueryJoin> childJoins = parentQT.getJoins();
            foreach (string alias in childJoins.Keys)
            {
                QueryJoin qj = childJoins[alias];
                string childTableName = qj.getTableFromAlias(alias);
                int childIndex = query.getAliasIndex(alias);

                if (joinedTables[childIndex] != 1)
                {

                    QueryTable childQT = qtables[childIndex];
                    
                    JoinType joinType = qj.getJoinType();
                    if (joinType == JoinType.RIGHT || joinType == JoinType.FULL_OUTER)
                    {
                        if (joinCodeGen != JoinCodeGen.THREAD_SETUP)
                        {
                            if (joinCodeGen == JoinCodeGen.INNER_ASSIGN)
                            {
                                // Sets bit (counter & 31) of word counter >> 5 in rjN through a
                                // compare-and-swap retry loop, so threads marking rows in the same
                                // word do not lose each other's bits. SpinWait backs off between
                                // retries. Example: counter 37 sets bit 5 of word 1.
                                string rowUsedCode = @"
                            rj_valueN = rjN[tabN_counter >> 5];
                            rj_calcN = rj_valueN | (1 << (tabN_counter & 31));
                            if (Interlocked.CompareExchange(ref rjN[tabN_counter >> 5],  rj_calcN, rj_valueN) != rj_valueN) do
                            {
    	                        rj_spinN.SpinOnce();
                                    rj_valueN = rjN[tabN_counter >> 5];
                                    rj_calcN = rj_valueN | (1 << (tabN_counter & 31));
                            } while (Interlocked.CompareExchange(ref rjN[tabN_counter >> 5],rj_calcN ,rj_valueN) != rj_valueN );";
                                output = output + rowUsedCode.Replace("N", childQT.getIndex() + "");
                            }
                        }
                        else
                        {
                            // These per-thread declarations are the variables the INNER_ASSIGN
                            // template reuses. N becomes the child's table position.
                            string rowUsedVariableSetUp = @"
                            int rj_valueN =0;
                            int rj_calcN = 0;
                            SpinWait rj_spinN = new SpinWait();";
                            output = output + rowUsedVariableSetUp.Replace("N", childQT.getIndex() + "");
                        }
                    }

                    output = output + generateRJRowUsed(query, db, childIndex, joinedTables , joinCodeGen);

                }
            }
            return output;
        }

        public int findNextLowestIndex(InMemoryQuery query, InMemoryDatabase db, int parentIndex, int[] joinedTables, int startIndex)
        {
            // Returns the lowest table position among children directly joined to parentIndex that
            // are still 0, descending through children that carry bit 2 from assignRJNodes. Bit 1
            // is the visited flag, and children with it set are skipped. Example: children 4
            // (value 0) and 6 (value 2, whose child 3 is 0) give 3. Int32.MaxValue means nothing
            // was found.
            int retVal = Int32.MaxValue;
            QueryTable parentQT = query.getTables()[parentIndex];

            string parentAlias = parentQT.getAliasName();
            query.genTableCounter(parentAlias);

            string parentTableName = parentQT.getTableName();
            if ((joinedTables[parentIndex] & 1 )==0)
            {
                joinedTables[parentIndex] |= 1;
            }
            Dictionary<string, QueryJoin> childJoins = parentQT.getJoins();
            foreach (string alias in childJoins.Keys)
            {
                QueryJoin qj = childJoins[alias];
                string childTableName = qj.getTableFromAlias(alias);
                qj.getColumnFromTableName(parentTableName, parentAlias, query);
                qj.getColumnFromTableName(childTableName, alias, query);
                query.getTableFromQueryDB(childTableName);
                qj.getQFFromTableName(parentTableName, parentAlias, db);

                int childIndex = query.getAliasIndex(alias);

                if ((joinedTables[childIndex] & 1) != 1)
                {
                    if (joinedTables[childIndex] == 0 )
                    {
                        if (childIndex < retVal)
                        {
                            retVal = childIndex;
                        }
                    }
                    else if ((joinedTables[childIndex] & 2) == 2 )
                    {
                        int intermediate_retVal = findNextLowestIndex(query, db, childIndex, joinedTables, startIndex);
                        if (intermediate_retVal < retVal)
                        {
                            retVal = intermediate_retVal;
                        }
                    }
                }
            }
            return retVal;
        }
        public void GenerateJoinIteratorCode(InMemoryQuery query, InMemoryDatabase db, int parentIndex, out string joinEndCode, int[] joinedTables,int startIndex, Dictionary<int, JoinIterator> codeSnippets)
        {
            // For each unvisited child, this builds opening text that moves the child counter to
            // its matching row or rows, plus the closing braces, stores both in codeSnippets under
            // the child's table position, and recurses. It needs GenerateJoinSetupCode to have run
            // on this instance for the same query, since the index and stem come from indexDict
            // and codeVarNameIndex.
            string inner_cs = "/*GenerateJoinIteratorCode - GenerateJoinIteratorCode */; ";
            QueryTable parentQT = query.getTables()[parentIndex];
            string parentAlias = parentQT.getAliasName();
            string parentTableCounter = query.genTableCounter(parentAlias);

            string parentTableName = parentQT.getTableName();
            InMemoryTable parentTable = query.getTableFromQueryDB(parentTableName);
            joinedTables[parentIndex] = 1;
            Dictionary<string, QueryJoin> childJoins = parentQT.getJoins();
            joinEndCode = "/*GenerateJoinIteratorCode - GenerateJoinIteratorCode - joinEndCode*/;";
            string join_loop = "";
            WhereExpression pwhere = query.getWhere();
            foreach (string alias in childJoins.Keys)
            {
                // Both snippets are reset for each child, so each entry holds only that child's
                // code. The out joinEndCode ends up as the last child's closing text.
                inner_cs = "/*GenerateJoinIteratorCode - GenerateJoinIteratorCode */; ";
                joinEndCode = "/*GenerateJoinIteratorCode - GenerateJoinIteratorCode - joinEndCode*/;";
                join_loop = "";
                QueryJoin qj = childJoins[alias];
                string childTableName = qj.getTableFromAlias(alias);
                InMemoryColumnBase parentColumn = qj.getColumnFromTableName(parentTableName, parentAlias, query);
                InMemoryColumnBase childColumn = qj.getColumnFromTableName(childTableName, alias, query);
                InMemoryTable childTable = query.getTableFromQueryDB(childTableName);
                bool childContainsDeletedRows = childTable.containsDeletedRows;
                string childDbColumnAccess = query.getTableAliasToken(alias) + "_isRowDeleted";
                
                QueryField child_QF = qj.getQFFromTableName(parentTableName, parentAlias, db);
                string parent_alias_counter = parentTableCounter;
                string tabcounter = query.genTableCounter(alias);
                string str_bool = "b" + tabcounter;
                // restrictOutput is the generated expression val_<name>[<parent counter>], the
                // parent's join key on its current row. It indexes the oto and otm arrays.
                string restrictOutput = "val_" + query.getUniqueName(child_QF) + "[" + parent_alias_counter + "]";

                int childIndex = query.getAliasIndex(alias);
                if (joinedTables[childIndex] != 1)
                {
                    // This key must equal the one built from the index's own combo names in
                    // GenerateJoinSetupCode, or the lookup fails and the exception below is
                    // thrown.
                    string combo_name = parentColumn.getComboName(parentTable.versionID) + "_" + childColumn.getComboName(childTable.versionID);
                    InMemoryIndex im_index = null;
                    if (this.indexDict.ContainsKey(combo_name))
                    {
                        im_index = this.indexDict[combo_name];
                    }
                    if (im_index == null)
                    {
                        throw new Exception("Internal Consistency error. Null Index Found in GenerateJoinIteratorCode. This should not be null.");
                    }
                    if (im_index != null)
                    {
                        // Called with the same index and child position as during setup, so this
                        // returns the existing stem and registers nothing.
                        string var_name = "join" + this.getJoinVarStem(im_index, childColumn, childIndex);
                        if (im_index.getIndexType() == InMemoryIndexType.ONE_TO_ONE)
                        {
                            // One-to-one text sets counter = joinN_oto[key]. If there is no match
                            // (negative), the row is deleted, or the remainder condition fails,
                            // inner and right joins skip the parent row with continue. Left and
                            // full outer joins instead point the counter at joinN_nv.
                            inner_cs = inner_cs + tabcounter + " = " + var_name + "_oto[" + restrictOutput + "];";
                            inner_cs = inner_cs + "if ( " + tabcounter + " < 0";
                            if (childContainsDeletedRows)
                            inner_cs = inner_cs + " || " + childDbColumnAccess + "[" + tabcounter + "]>0";
                            if (qj.remainderWhere != null)
                            {
                                inner_cs= inner_cs+ " || !( " + qj.remainderWhere.getCodeFragment(db, query) + " ) ";
                            }
                            inner_cs += ")";
                            if (qj.getJoinType() == JoinType.INNER || qj.getJoinType() == JoinType.RIGHT)
                            {
                                inner_cs += " continue;";
                            }
                            else
                            {
                                inner_cs = inner_cs + tabcounter + "=" + var_name + "_nv;";
                            }
                        }
                        if (im_index.getIndexType() == InMemoryIndexType.ONE_TO_MANY)
                        {
                            // The flag records whether this parent row has produced a child row
                            // yet. It is declared only for outer joins that can filter rows out.
                            if (childContainsDeletedRows || qj.remainderWhere != null) { 
                            if (qj.getJoinType() == JoinType.LEFT || qj.getJoinType() == JoinType.FULL_OUTER)
                            {
                                join_loop = join_loop + "bool " + str_bool + "=false;";
                            }
                            }
                            string itstr = tabcounter + "_iterator";
                            string itend = tabcounter + "_itend";
                            // The range is inclusive: start 10 and end 12 visit 10, 11 and 12. A
                            // negative iterator means no match: inner and right joins break out,
                            // and outer joins take the joinN_nv position.
                            join_loop = join_loop + "int " + itend + "=" + var_name + "_otm_re[" + restrictOutput + "];";
                            join_loop = join_loop + "for ( " + itstr + "=" + var_name + "_otm_rs[" + restrictOutput + "];" + itstr + "<=" + itend + ";" + itstr + "++){";
                            if (InMemoryDatabase.GENERATE_CANCELLATION_TOKEN_CHECKS_INSIDE_LOOPS)
                            {
                                // The generated code needs a variable named token in scope for
                                // this check.
                                join_loop += "if (token.IsCancellationRequested) { break; }\n";
                            }
                            join_loop = join_loop + "if ( " + itstr + " < 0 ) {";
                            if (qj.getJoinType() == JoinType.INNER || qj.getJoinType() == JoinType.RIGHT)
                            {
                                join_loop += " break;";
                            }
                            else
                            {
                                join_loop = join_loop + tabcounter + "=" + var_name + "_nv;";
                            }
                            join_loop += "} else {";
                            // With oneToManyTableScan the iterator is already the child row;
                            // otherwise otm_ranges maps it to the child row.
                            if (!im_index.oneToManyTableScan)
                            {
                                join_loop = join_loop + tabcounter + " = " + var_name + "_otm_ranges[" + itstr + "];";
                            }
                            else
                            {
                                join_loop = join_loop + tabcounter + " = " + itstr + ";";
                            }
                            if (childContainsDeletedRows || qj.remainderWhere != null)
                            {
                                string rem_where_str = "";
                                if (qj.remainderWhere != null)
                                {
                                    rem_where_str = "!( " + qj.remainderWhere.getCodeFragment(db, query) + " ) ";
                                }
                                
                                string run_filter_str = "";
                                if (childContainsDeletedRows)
                                {
                                    //if we are in restrict to 1 to 1 mode, we want the database to route this into a void, we don't want it to be read, there should be only 1
                                    //or 0 rows at this point from the outer query if the subquery cannot return anything
                                    run_filter_str = childDbColumnAccess + "[" + tabcounter + "]>0";
                                }

                                // Builds 'if (deleted || !(remainder))', keeping only the parts
                                // that apply and joining them with || when both are present.
                                join_loop += "  if (";

                                if (run_filter_str.Length > 0)
                                {

                                    join_loop += run_filter_str;
                                }
                                if (run_filter_str.Length > 0 && rem_where_str.Length > 0) { join_loop += " || "; }
                                if (rem_where_str.Length > 0)
                                {
                                    join_loop += rem_where_str;

                                }
                                join_loop += ")";


                                // Inner and right joins skip a rejected child row. Outer joins
                                // skip it too, unless it is the last in the range and no row has
                                // been accepted, in which case the counter becomes joinN_nv so the
                                // parent row still appears once.
                                if (qj.getJoinType() == JoinType.INNER || qj.getJoinType() == JoinType.RIGHT)
                                {
                                    join_loop += " continue;";
                                }
                                else
                                {

                                    join_loop = join_loop + "{if(" + itstr + "== " + itend + " &&  !" + str_bool + "){";
                                    join_loop = join_loop + tabcounter + "=" + var_name + "_nv;";
                                    join_loop += "}else { continue;}";

                                }
                            }

                            //this is one to many, and nulls did not leak from the index below as nulls though!
                            join_loop += "}";
                            // The brace just appended closes the else branch for inner or
                            // unfiltered joins. For filtered outer joins it closes the filter
                            // block instead, and the text here sets the flag and closes the else
                            // branch.
                            if (childContainsDeletedRows || qj.remainderWhere != null)
                            {
                                if (qj.getJoinType() == JoinType.LEFT || qj.getJoinType() == JoinType.FULL_OUTER)
                                {
                                    //queryjoin equijoin nullable so that we always enter the otm loop 1x (and set tab_count=-1 for outer joins)
                                    join_loop = join_loop + " if (!" + str_bool + ") ";
                                    join_loop = join_loop + str_bool + "=true;}";
                                }
                            }

                            // Closes the generated for loop. One-to-one joins open no loop and add
                            // no brace.
                            joinEndCode = joinEndCode + "}";
                        }
                        inner_cs = inner_cs + join_loop;
                        if (pwhere != null)
                        {
                            // The part of the WHERE clause that touches only this alias is tested
                            // right after the child row is chosen, and the end code gets a
                            // matching brace. The fragment must supply its own enclosing
                            // parentheses to form a valid if.
                            WhereExpression qpwhere = pwhere.generatePartialWhere(alias);
                            if (qpwhere != null)
                            {
                                inner_cs = inner_cs + " if " + qpwhere.getCodeFragment(db, query) + "{\n";
                                joinEndCode = joinEndCode + "}";


                            }
                        }
                        join_loop = "";
                    }
                    string iteratorCode = "";
                    // The child's own children get their snippets first through this recursion;
                    // the out text from that call is not used here.
                    GenerateJoinIteratorCode( query, db, childIndex, out iteratorCode , joinedTables, startIndex, codeSnippets);
                    JoinIterator snippet = new JoinIterator();
                    snippet.start = inner_cs;
                    snippet.end = joinEndCode;
                    // Dictionary.Add throws on a repeated key. The visited marks keep each child
                    // position from being reached twice.
                    codeSnippets.Add(childIndex, snippet);
                    
                }

            }

        }

        /// <summary>
        /// Describes which tables to include when doing parallel join path generation
        /// Returns an array of table indexes, with each element referring to their driving table index

        /// if a table index doesn't return a driving table, then we assume it was not used in the query
        /// </summary>
        /// <param name="query"></param>
        /// <param name="innerJoinsOnly"></param>
        /// <returns></returns>
        public static int[] PartitionQueryTables(InMemoryQuery query, InMemoryDatabase db, bool innerJoinsOnly)
        {
            // Every position starts at -1, and positions reached from no driving table keep it.
            // Example: five tables, driving tables 0 and 3, 0 inner-joined to 1 and 3 left-joined
            // to 4. With innerJoinsOnly true this gives [0, 0, -1, 3, -1].
            int[] retVal = new int[query.getTables().Count()];
            for (int i = 0; i < retVal.Length; i++) { retVal[i] = -1; }
            List<int> drivingTables = query.getDrivingTables();
            foreach (int drivingTableIndex in drivingTables)
            {
                MarkJoinPartition(query, db, drivingTableIndex, drivingTableIndex, retVal, innerJoinsOnly);
                
            }
            return retVal;
        }
        public static void MarkJoinPartition(InMemoryQuery query, InMemoryDatabase db, int parentIndex, int drivingIndex, int[] drivingTablePartition, bool innerJoinsOnly)
        {
            QueryTable parentQT = query.getTables()[parentIndex];
            string parentTableName = parentQT.getTableName();

            // Set before the loop, so a join back to this table finds it assigned and does not
            // recurse into it.
            drivingTablePartition[parentIndex] = drivingIndex;

            Dictionary<string, QueryJoin> childJoins = parentQT.getJoins();
            foreach (string alias in childJoins.Keys)
            {
                QueryJoin qj = childJoins[alias];
                // With innerJoinsOnly, only inner and right joins extend the partition; otherwise
                // every join does.
                if(qj.getJoinType() == JoinType.INNER || qj.getJoinType()== JoinType.RIGHT || !innerJoinsOnly)
                { 
                    string childTableName = qj.getTableFromAlias(alias);
                    int childIndex = query.getAliasIndex(alias);
                    // A child already claimed by an earlier driving table keeps that owner.
                    if (drivingTablePartition[childIndex]<0)
                    {
                        MarkJoinPartition(query, db, childIndex, drivingIndex, drivingTablePartition, innerJoinsOnly);
                    }
                }
            }
        }
        
    }
}
