/*
 * Runs one statement made of several subqueries joined by a set operator and returns a single
 * result table. When there is more than one subquery, execute first checks that their column
 * counts match and merges each column's data type across them. NONE, UNION and
 * UNION_ALL_NOLASTNULL append each later subquery's rows to the first subquery's table, and UNION
 * then runs a distinct pass over that table. Any other operator sorts the first two results and
 * applies an intersect bitmap. isCachable is cleared by any subquery that cannot be cached, and
 * execute copies it onto the returned table.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO.Compression;
using System.Threading;


namespace irdb
{
    public class QueryList
    {
        /// <summary>
        /// Subqueries in statement order. Index 0 is the base query: the list's output columns,
        /// INTO table and destination variables are read from it alone.
        /// </summary>
        private List<InMemoryQuery> queries = new List<InMemoryQuery>();
        /// <summary>
        /// Extra temp table names that dropTempTables removes from the database. Only
        /// resetTempTablesReferences clears this list.
        /// </summary>
        private List<string> tempTablesToDrop = new List<string>();

        /// <summary>
        /// Set by setupMetadataOutput and copied by Clone and getNonRecursiveQueryList.
        /// </summary>
        public bool metadataQuery;
        /// <summary>
        /// Selects the execute path and the keyword ToString places between subqueries.
        /// </summary>
        public SetOperation setOp;
        /// <summary>
        /// Starts true and is only ever cleared, by compileSubqueries or execute. Clone does not
        /// copy it, so a clone starts at true.
        /// </summary>
        public bool isCachable = true;

        public void addQuery(InMemoryQuery query)
        {
            queries.Add(query);
        }

        public void setSetOp(SetOperation setOp)
        {
            this.setOp = setOp;
        }

        public bool isUnion()
        {
            return setOp == SetOperation.UNION;
        }

        /// <summary>
        /// Each query is copied through InMemoryQuery.Clone into new lists, so adding to or
        /// removing from the clone's lists leaves the source unchanged. A null source gives null.
        /// </summary>
        public static QueryList Clone(QueryList source)
        {
            if (source == null)
            {
                return null;
            }

            QueryList target = new QueryList();
            foreach (InMemoryQuery qry in source.queries)
            {
                target.queries.Add(InMemoryQuery.Clone(qry));
            }
            foreach (string str in source.tempTablesToDrop)
            {
                target.tempTablesToDrop.Add(str);
            }
            target.metadataQuery = source.metadataQuery;
            target.setOp = source.setOp;
            return target;
        }

        /// <summary>
        /// Returns the live list, so changes a caller makes to it change this QueryList.
        /// </summary>
        public List<InMemoryQuery> getQueries()
        {
            return queries;
        }

        /// <summary>
        /// A null return means failure, with the reason left in errorsOutput. On success the
        /// table's cachable flag reflects every subquery that was run.
        /// </summary>
        public InMemoryTable execute(InMemoryDatabase db, out string errorsOutput, out string debugText, string sql, bool compileResult, CancellationToken token)
        {
            errorsOutput = "";
            debugText = "";
            InMemoryTable result = null;

            // Type checking only happens for two or more subqueries. Each select expression is
            // compiled so its type is known, and errors from all subqueries are gathered before
            // returning.
            if (queries.Count > 1)
            {
                foreach (InMemoryQuery qry in queries)
                {
                    foreach (SelectColumn col in qry.getSelectFields())
                    {
                        errorsOutput += col.compileExpData(db, qry);
                    }
                }
                if (errorsOutput.Length > 0)
                {
                    return null;
                }

                int cols = queries[0].getColumnCount();
                for (int i = 1; i < queries.Count; i++)
                {
                    if (queries[i].getColumnCount() != cols)
                    {
                        errorsOutput = "Mismatched in number of columns in union of 2 subqueries ";
                        return null;
                    }
                }
                // Each column position's type is folded left to right through canCombine and
                // combine. The merged type is then written back to that column in every subquery,
                // so all the tables appended later agree on it.
                for (int i = 0; i < cols; i++)
                {
                    ExpData datatype = queries[0].getColumn(i).getExpData();
                    for (int j = 1; j < queries.Count; j++)
                    {
                        ExpData datatype1 = queries[j].getColumn(i).getExpData();
                        if (!(datatype.canCombine(datatype1)))
                        {
                            // Positions are reported 1-based, so i = 0 is reported as column 1.
                            errorsOutput = "Cannot combine datatypes in column " + (1 + i);
                            return null;
                        }
                        datatype = datatype.combine(datatype1);
                    }
                    foreach (InMemoryQuery qry in queries)
                    {
                        qry.getColumn(i).updateDataType(datatype);
                    }
                }
            }


            switch (setOp)
            {
                case SetOperation.NONE:
                case SetOperation.UNION:
                case SetOperation.UNION_ALL_NOLASTNULL:
                    int count1 = 0;
                    foreach (InMemoryQuery qry in queries)
                    {
                        // Only the last subquery compiles its table, and only when compileResult
                        // is true. For example, with three subqueries and compileResult true, only
                        // count1 == 2 compiles.
                        bool compileThis = count1 == queries.Count - 1;
                        if (!compileResult)
                        {
                            compileThis = false;
                        }
                        // The first subquery's table becomes the accumulator that later subqueries
                        // append to, and it also supplies the column names.
                        if (count1 == 0) {
                            result = db.execute(qry, out errorsOutput, out debugText, qry.ToString(), compileThis, token);
                            if (result == null)
                            {
                                return null;
                            }
                            result.setColumnVisibility(qry, db);
                            result.cachable = !qry.isNoCache();
                            if (result.cachable && !qry.isCachable)
                            {
                                result.cachable = false;
                            }
                            if (!result.cachable)
                            {
                                isCachable = false;
                            }
                        }
                        else
                        {
                            // If the accumulator is still empty when the last subquery is reached,
                            // the last subquery's own table is returned with the first subquery's
                            // column names. In that case no distinct pass follows, even for UNION.
                            if (count1 == queries.Count - 1 && result.rowCount == 0)
                            {
                                // empty result set, so use last query to pass back columns
                                InMemoryTable parsingQuery = db.execute(qry, out errorsOutput, out debugText, qry.ToString(), compileThis, token);
                                if (parsingQuery == null)
                                {
                                    return null;
                                }
                                if (!(parsingQuery.cachable && qry.isCachable && (!qry.isNoCache())))
                                {
                                    isCachable = false;
                                }
                                parsingQuery.setColumnVisibility(qry, db);
                                if (!parsingQuery.rebuildColumnNames(result))
                                {
                                    errorsOutput = "Error trying to rename table columns";
                                    return null;
                                }
                                return parsingQuery;
                            }
                            else if (compileThis || !qry.isSimpleConstantsOnly(db))
                            {
                                // union result from query into existing resutl table
                                InMemoryTable subQueryResult = db.execute(qry, out errorsOutput, out debugText, qry.ToString(), false, token);
                                if (subQueryResult == null)
                                {
                                    return null;
                                }
                                if (!(subQueryResult.cachable && qry.isCachable && (!qry.isNoCache())))
                                {
                                    isCachable = false;
                                }
                                subQueryResult.setColumnVisibility(qry, db);
                                // Only the append is timed, and its time is added to the shared
                                // unionAllAppendTimer unless timers are disabled.
                                Timer timer = new Timer();
                                if (!InMemoryDatabase.DisableTimers)
                                { 
                                  timer.start(); 
                                }
                                bool appended = result.appendTable(subQueryResult, compileThis, out errorsOutput);
                                if (!InMemoryDatabase.DisableTimers)
                                {  
                                  timer.stop(); 
                                  InMemoryDatabase.unionAllAppendTimer.addElapsed(timer); 
                                }
                                if (!appended)
                                {
                                    return null;
                                }
                            }
                            else
                            {
                                // A subquery made only of simple constants has its values appended
                                // straight into the accumulator without going through db.execute.
                                if (!result.appendSimpleConstantQuery(qry, out errorsOutput))
                                {
                                    return null;
                                }
                            }
                        }
                        // With UNION_ALL_NOLASTNULL, processing stops once the accumulator has no
                        // rows after any subquery, including the first, so the remaining
                        // subqueries never run.
                        if (setOp == SetOperation.UNION_ALL_NOLASTNULL && result.rowCount == 0)
                        {
                            if (compileResult && !result.isCompiled) result.compileTable();
                            return result;
                        }
                        count1++;
                    }
                    // UNION removes duplicates by putting the compiled accumulator into a new
                    // database as result001 and running select distinct over it. The distinct
                    // table is returned, not the accumulator.
                    if (isUnion() && result != null)
                    {
                        result.setTableName("result001");
                        InMemoryDatabase queryDB = new InMemoryDatabase();
                        if (!result.isCompiled) result.compileTable();
                        queryDB.add("result001", result);
                        sql = "select distinct * from result001";
                        // The null is cast so that the overload taking a ConcurrentDictionary of
                        // variables is chosen.
                        InMemoryTable finalResult = queryDB.execute(sql, (ConcurrentDictionary<string, ImpVar>)null, out errorsOutput, compileResult, token);
                        if (finalResult == null)
                        {
                            return null;
                        }
                        finalResult.cachable = isCachable;
                        return finalResult;
                    }
                    result.cachable = isCachable;
                    return result;

                case SetOperation.INTERSECT:
                case SetOperation.EXCEPT:
                default:
                    // Only queries[0] and queries[1] are executed on this path, and any further
                    // subqueries are not run. Both are compiled whatever compileResult says.
                    InMemoryQuery qry0 = queries[0];
                    InMemoryTable T1 = db.execute(qry0, out errorsOutput, out debugText, qry0.ToString(), true, token); // must compile for intersect
                    if (T1 == null)
                    {
                        return null;
                    }
                    if (!(T1.cachable && qry0.isCachable && (!qry0.isNoCache())))
                    {
                        isCachable = false;
                    }
                    T1.setColumnVisibility(qry0, db);

                    qry0 = queries[1];
                    InMemoryTable T2 = db.execute(qry0, out errorsOutput, out debugText, qry0.ToString(), true, token); // must compile for intersect
                    if (T2 == null)
                    {
                        return null;
                    }
                    if (!(T2.cachable && qry0.isCachable && (!qry0.isNoCache())))
                    {
                        isCachable = false;
                    }
                    T2.setColumnVisibility(qry0, db);

                    // Intersect is created before sorting so that its sortTimer covers both
                    // naturalSort calls.
                    Intersect ix = new Intersect(T1, T2);
                    if (!InMemoryDatabase.DisableTimers) ix.sortTimer.start();
                    string T1sortDebug = null;
                    string T2sortDebug = null;
                    // Each sort's debug text is kept separately. It is returned alone on a sort
                    // error, or appended after the bitmap step's debugText.
                    T1.naturalSort(out errorsOutput, out T1sortDebug);
                    if (errorsOutput.Length > 0)
                    {
                        debugText = T1sortDebug;
                        return null;
                    }
                    T2.naturalSort(out errorsOutput, out T2sortDebug);
                    if (errorsOutput.Length > 0)
                    {
                        debugText = T2sortDebug;
                        return null;
                    }
                    if (!InMemoryDatabase.DisableTimers) ix.sortTimer.stop();

                    // The bitmap from compileAndExecute is applied to T1 by processSetOperation
                    // according to setOp. T1 is then loaded into a temporary database so that
                    // purgeDeletedRows can remove its deleted rows.
                    byte[] resultBitMap = ix.compileAndExecute(db, out errorsOutput, out debugText);
                    if (resultBitMap == null)
                    {
                        return null;
                    }

                    T1.processSetOperation(resultBitMap, setOp);

                    T1.setTableName("Result001");
                    if (T1sortDebug.Length > 0) debugText += T1sortDebug;
                    if (T2sortDebug.Length > 0) debugText += T2sortDebug;
                    InMemoryDatabase tempDB = new InMemoryDatabase();
                    tempDB.add("Result001", T1);
                    if (!tempDB.purgeDeletedRows("Result001", token))
                    {
                        errorsOutput = "Failed to purge deleted rows during INTERSECT/EXCEPT operation";
                        return null;
                    }
                    result = tempDB.getTable("Result001");
                    if (result == null)
                    {
                        errorsOutput = "Could not retrieve ouput during INTERSECT/EXCEPT operation";
                        return null;
                    }
                    if (!compileResult)
                    {
                        InMemoryTable decompiledResult = InMemoryTable.decompileTable(result, token);
                        if (decompiledResult == null)
                        {
                            errorsOutput = "Error decompiling table.";
                            return null;
                        }
                        decompiledResult.cachable = isCachable;
                        return decompiledResult;
                    }
                    result.cachable = isCachable;
                    return result;
            }
        }

        public void substituteWithTables(InMemoryProgramContext context)
        {
            // in the provided subquery, find all Expressions of the type QUERYFIELD
            //   if and reference to these we do a lookup in the table
            //   context, if the WITH name matches the table alias/tablename
            if (context.withContext.Count == 0)
            {
                // With no WITH entries in the context there is nothing to substitute, so the
                // subqueries are left untouched.
                return;
            }
            foreach (InMemoryQuery qry in queries)
            {
                qry.substituteWithTables(context);
            }
        }

        public void substituteViews(ConcurrentDictionary<string, StoredView> views)
        {
            if (views.Count == 0)
            {
                return;
            }
            // Copying into a case-insensitive dictionary makes view lookups ignore case, so a view
            // stored as Sales matches SALES. Two keys that differ only in case make Add throw.
            Dictionary<String, StoredView> temp = new Dictionary<String, StoredView>(views.Count, StringComparer.OrdinalIgnoreCase);
            foreach (KeyValuePair<string, StoredView> kvp in views)
            {
                temp.Add(kvp.Key, kvp.Value);
            }
            foreach (InMemoryQuery qry in queries)
            {
                qry.substituteViews(temp);
            }
        }

        /// <summary>
        /// The dictionary is passed on as it is, so its own comparer decides how names match.
        /// </summary>
        public void substituteViews(Dictionary<string, StoredView> views)
        {
            if (views.Count == 0)
            {
                return;
            }
            foreach (InMemoryQuery qry in queries)
            {
                qry.substituteViews(views);
            }
        }

        /// <summary>
        /// Stops at the first subquery that reports an error and returns that text. Success returns
        /// an empty string. debugText ends with only the last subquery's output, because each call
        /// overwrites it.
        /// </summary>
        public string compileSubqueries(InMemoryDatabase db, out string debugText, CancellationToken token)
        {
            debugText = "";
            string error = "";
            foreach (InMemoryQuery qry in queries)
            {
                error += qry.compileSubqueries(db, out debugText, token);
                if (error.Length > 0)
                {
                    return error;
                }
                if (!qry.isCachable)
                {
                    isCachable = false;
                }
            }
            return "";
        }

        public int countQueryParams()
        {
            int countVal = 0;
            foreach (InMemoryQuery qry in queries)
            {
                countVal += qry.countQueryParams();
            }
            return countVal;
        }

        /// <summary>
        /// count is passed by ref through the subqueries in order, so each one continues from the
        /// value the previous one left.
        /// </summary>
        public void substituteParams(List<QueryParam> paramList, ref int count)
        {
            foreach (InMemoryQuery qry in queries)
            {
                qry.substituteParams(paramList, ref count);
            }
        }
        
        /// <summary>
        /// Each subquery's temp tables are dropped first, then this list's own. The name list is
        /// not cleared here.
        /// </summary>
        public void dropTempTables(InMemoryDatabase db)
        {
            foreach (InMemoryQuery qry in queries)
            {
                qry.dropTempTables(db);
            }
            foreach (string tempTableName in tempTablesToDrop)
            {
                db.dropTable(tempTableName);
            }
        }

        public void resetTempTablesReferences()
        {
            tempTablesToDrop.Clear();
            foreach (InMemoryQuery qry in queries)
            {
                qry.resetTempTablesReferences();
            }
        }

        /// <summary>
        /// Joins the subqueries' text with the operator keyword, so two subqueries with UNION give
        /// A UNION B. A single subquery never reaches the switch. Two or more subqueries with NONE,
        /// or with any operator not listed, throw.
        /// </summary>
        public override string ToString()
        {
            string result = "";
            int count = 0;
            foreach (InMemoryQuery qry in queries)
            {
                if (count > 0)
                {
                    switch (setOp)
                    {
                        case SetOperation.UNION_ALL:
                            result += " UNION ALL ";
                            break;
                        case SetOperation.UNION_ALL_NOLASTNULL:
                            result += " UNION ALL NOLASTNULL ";
                            break;
                        case SetOperation.UNION:
                            result += " UNION ";
                            break;
                        case SetOperation.INTERSECT:
                            result += " INTERSECT ";
                            break;
                        case SetOperation.EXCEPT:
                            result += " EXCEPT ";
                            break;
                        default:
                            throw new Exception("Unimplemented Set Operation");
                    }
                }
                result += qry.ToString();
                count++;
            }
            return result;
        }

        public bool containsNoCacheQuery()
        {
            foreach (InMemoryQuery qry in queries)
            {
                if (qry.isNoCache())
                {
                    return true;
                }
            }
            return false;
        }

        public void setNoCacheQuery()
        {
            foreach (InMemoryQuery qry in queries)
            {
                qry.setNoCache();
            }
        }

        // this only works for the base query (ie queries[0]) in a querylist
        public bool containsOutputColumn(string columnName)
        {
            return queries[0].containsOutputColumn(columnName);
        }

        /// <summary>
        /// Nothing is removed when any subquery is DISTINCT or the operator is UNION, because
        /// duplicate detection depends on every column. Otherwise the first subquery fills isUnused
        /// from parentFields, and each later subquery drops the same positions so the columns stay
        /// aligned.
        /// </summary>
        public void removeUnusedColumns(HashSet<string> parentFields)
        {
            List<bool> isUnused = new List<bool>();
            if (queries.Count >= 1)
            {
                bool anyDistinct = false;
                for (int i = 0; i < queries.Count; i++)
                {
                    if (queries[i].isDistinct())
                    {
                        anyDistinct = true;
                    }
                }
                if (isUnion())
                {
                    anyDistinct = true;
                }
                if (anyDistinct)
                {
                    return;
                }
                queries[0].removeUnusedColumnsQuery0(parentFields, isUnused);
                for (int i = 1; i < queries.Count; i++) // queries after first one in union, intersect, or except
                {
                    queries[i].removeUnusedColumnsQueryNon0(isUnused);
                }
            }
        }

        public void addTempTableToDrop(string tempTableName)
        {
            tempTablesToDrop.Add(tempTableName);
        }

        public string getIntoTable()
        {
            // Only a null first entry is handled here. An empty list throws from the indexer.
            if (queries[0] != null)
            {
                return queries[0].intoTable;
            }
            return null;
        }

        /// <summary>
        /// firstQuery is always queries[0], captured before the aggregate check, so later
        /// subqueries receive it even when the first is skipped. Aggregative subqueries get no
        /// generated WHERE. The method stops at the first error.
        /// </summary>
        public void generateWhereForSubquery(InMemoryDatabase db, InMemoryQuery parentQuery, string aliasName, out string errors, Dictionary<string, QFPair> equivalentFields)
        {
            errors = "";
            InMemoryQuery firstQuery = null;
            int count = 0;
            foreach (InMemoryQuery qry in queries)
            {
                if (count == 0)
                {
                    firstQuery = qry;
                    count++;
                }
                if (qry.isAggregative())
                {
                    continue;
                }
                WhereExpression where = parentQuery.getWhere();
                if (where != null)
                {
                    bool useInnerJoinConjuncts = false;
                    QueryTable parentTable = parentQuery.getQueryTableFromAlias(aliasName);
                    if (parentTable != null && parentTable.isDrivingTableOrPartOfInnerJoinChain)
                    {
                        // since this table is one of the driving tables or a child of a driving table we can ...
                        useInnerJoinConjuncts = true;
                    }
                    where.generateWhereForSubquery(db, aliasName, qry, out errors, firstQuery, equivalentFields, useInnerJoinConjuncts);
                    if (errors.Length > 0)
                    {
                        return;
                    }
                }
            }
        }


        public void handleSelectAllNodes(InMemoryDatabase db)
        {
            foreach (InMemoryQuery qry in queries)
            {
                qry.handleSelectAllNodes(db);
            }
        }

        public void setupMetadataOutput()
        {
            metadataQuery = true;
            foreach (InMemoryQuery qry in queries)
            {
                qry.setupMetadataOutput();
            }
        }

        public void prepareColumnNames()
        {
            foreach (InMemoryQuery qry in queries)
            {
                qry.prepareColumnNames();
            }
        }

        public InMemoryQuery getQuery0()
        {
            return queries[0];
        }

        public bool containsDestVariables()
        {
            return queries[0].containsDestVariable();
        }

        public int setDestVariables(InMemoryTable result, ConcurrentDictionary<string, ImpVar> vars, out string error)
        {
            return queries[0].setDestVariables(result, vars, out error);
        }

        public List<ColumnProperties> determineColumnProperties(InMemoryDatabase db)
        {
            // Merges per-column properties into the first subquery's list. String widths take the
            // larger value, so widths 10 and 25 give 25. When both types are numeric, the larger
            // ExpData value wins. Each later list needs at least as many entries as the first.
            List<ColumnProperties> result = queries[0].determineColumnProperties(db);
            for (int i = 1; i < queries.Count; i++)
            {
                List<ColumnProperties> next = queries[i].determineColumnProperties(db);
                for (int j = 0; j < result.Count; j++)
                {
                    if (result[j].datatype == ExpData.STRING)
                    {
                        result[j].columnWidth = Math.Max(result[j].columnWidth, next[j].columnWidth);
                    }
                    if (next[j].datatype.IsNumeric() && result[j].datatype.IsNumeric())
                    {
                        if (next[j].datatype > result[j].datatype)
                        {
                            result[j].datatype = next[j].datatype;
                        }
                    }
                }
            }
            return result;
        }

        public void addRecursiveQueries(QueryList template)
        {
            foreach (InMemoryQuery qry in template.queries)
            {
                // Only the template's recursive subqueries are cloned, and they are added after
                // the existing ones.
                if (qry.isRecursive())
                {
                    queries.Add(InMemoryQuery.Clone(qry));
                }
            }
        }

        /// <summary>
        /// Copies clones of the non-recursive subqueries and the metadataQuery flag. setOp, temp
        /// table names and isCachable are not carried over.
        /// </summary>
        public QueryList getNonRecursiveQueryList()
        {
            QueryList result = new QueryList();
            foreach (InMemoryQuery qry in queries)
            {
                if (!qry.isRecursive())
                {
                    result.queries.Add(InMemoryQuery.Clone(qry));
                }
            }
            result.metadataQuery = metadataQuery;
            return result;
        }

        public int getQueryCount()
        {
            return queries.Count;
        }

        public bool substituteVars(InMemoryDatabase db, InMemoryProgramContext context, ConcurrentDictionary<string, ImpVar> vars, out string error)
        {
            error = "";
            foreach (InMemoryQuery qry in queries)
            {
                // Stops at the first subquery that fails and returns its error.
                if (!qry.substituteVars(db, context, vars, out error))
                {
                    return false;
                }
            }
            return true;
        }

        public long getQueryDBHash()
        {
            // Folds the subquery hashes in order as hash*31 + next, wrapping on overflow. Hashes 5
            // and 7 give (1*31+5)*31+7 = 1123. Swapping the subqueries changes the result.
            long hashCode = 1;
            foreach (InMemoryQuery qry in queries)
            {
                unchecked
                {
                    hashCode = hashCode * 31 + qry.getQueryDBHash();
                }
            }
            return hashCode;
        }

        public void addDependentTableToTablesinQueryDB(string tableName)
        {
            foreach (InMemoryQuery qry in queries)
            {
                qry.addDependentTableToTablesinQueryDB(tableName);
            }
        }

        // returns an empty table that has the columns set to how the table is partitioned
        public InMemoryTable generatePAQOutputFormat(InMemoryDatabase db, out string errors)
        {
            if (queries.Count == 0)
            {
                errors = "No table found in Partitioned View.";
                return null;
            }
            // Works on a clone, so prepareColumnNames and handleSelectAllNodes leave the stored
            // query unchanged. The query must read exactly one plain table.
            InMemoryQuery query0 = InMemoryQuery.Clone(queries[0]);
            query0.prepareColumnNames();
            if (query0.tables.Count != 1)
            {
                errors = "Only one table is current supported in Partitioned View.";
                return null;
            }
            QueryTable qt = query0.getTable(0);
            if (qt.getQueryTableType() != QueryTableType.TABLE)
            {
                errors = "Only direct tables are supported in Partitioned Views.";
                return null;
            }
            string tableName = qt.getTableName();
            InMemoryTable table = db.getTable(tableName);
            if (table == null)
            {
                errors = "Could not find table " + tableName + " in partitioned view.";
                return null;
            }
            query0.handleSelectAllNodes(db);
            InMemoryTable result = new InMemoryTable();
            List<SelectColumn> selectColumns = query0.getColumns();
            // Each output column must be a plain field of that table. It gets an empty column
            // copied from the parent, renamed to the output name, so the returned table has zero
            // rows, is compiled, and has the parent's types.
            foreach (SelectColumn column in selectColumns)
            {
                string outputName = column.getOutputName();
                Expression expression = column.getExpression();
                QueryField qf = expression.getQueryField();
                if (qf == null)
                {
                    errors = expression.ToString() + " is not expected in a partitioned view.";
                    return null;
                }
                string field = qf.field;
                InMemoryColumnBase parentColumn = table.getColumn(field);
                if (parentColumn == null)
                {
                    errors = "Could not find column " + field + " in partitioned view.";
                    return null;
                }
                InMemoryColumnBase newColumn = parentColumn.createEmptyColumnFromParent();
                newColumn.setTableName("Results001");
                newColumn.setName(outputName);
                result.addColumn(outputName, newColumn.getDataType(), newColumn, -1);
            }
            result.rowCount = 0;
            result.isCompiled = true;
            result.setTableName("Results001");
            errors = "";
            return result;
        }
    }
}
