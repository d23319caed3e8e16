/*
 * Represents one source in a query's FROM clause: a plain table, a subquery, a stored function
 * call, a pivot, a dynamic table or an information-schema view, told apart by qtt. Preparing a
 * query turns most non-table kinds into TABLE. substituteVars resolves function calls and pivots,
 * and compileSubqueries materializes subqueries, information-schema views and dynamic tables into
 * temp tables, which it registers both in the database and in the query's own table set. Joins are
 * kept by the alias on the other side. The graph walks (compileInnerJoined, convertJoinConstant,
 * convertRemainder) share an int array indexed by each table's index so that each table is entered
 * once. Several paths record the temp tables they create through addTempTableToDrop, so that
 * dropTempTables can release them.
 */
using irdb;
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.SqlClient;
using System.Collections.Concurrent;
using System.Threading;
using System.ComponentModel.Design.Serialization;
using System.Threading.Tasks;

namespace irdb
{
    /// <summary>
    /// An instance changes its own kind, name and query list while a query is compiled, so each
    /// query needs its own instances; the two Clone methods produce them.
    /// </summary>
    public class QueryTable
    {
        /// <summary>
        /// qtt keeps the enum's default value and the name fields stay null until one of the
        /// setters runs; isCachable starts true through its initializer.
        /// </summary>
        public QueryTable()
        {
        }   

        /// <summary>
        /// Alias starts equal to the table name, so ToString prints just "[name]". Unlike
        /// setTableName, this constructor does not check for the dynamic-table prefix and leaves
        /// qtt unchanged.
        /// </summary>
        public QueryTable(string p_tableName)
        {
            tableName = p_tableName;
            aliasName = p_tableName;
        }

        /// <summary>
        /// Copies name, alias, kind and index, and deep-clones the query lists, function parameters
        /// and pivot. It leaves the joins empty and leaves partitioned, nullsFromJoin,
        /// drivingTable, parseError and the chain flag at their defaults, with isCachable back at
        /// true. The copy therefore carries no link to the other tables.
        /// </summary>
        public static QueryTable CloneDriving(QueryTable source)
        {
            if (source == null)
                return null;

            QueryTable table = new QueryTable();

            table.tableName = source.tableName;
            table.aliasName = source.aliasName;
            table.qtt = source.qtt;
            table.index = source.index;
            table.queryList = QueryList.Clone(source.queryList);
            table.origQueryList = QueryList.Clone(source.origQueryList);
            table.functionName = source.functionName;

            // A null parameter list stays null in the copy rather than becoming an empty list.
            if (source.functionParameters != null)
            {
                table.functionParameters = new List<Expression>();
                foreach (Expression exp in source.functionParameters)
                {
                    table.functionParameters.Add(Expression.Clone(exp));
                }
            }
            table.pivotTable = PivotTable.Clone(source.pivotTable);
            return table;
        }

        /// <summary>
        /// Full copy for use inside destQuery, with the join objects shared between partners. For
        /// example, A and B are joined and A is cloned first: destQuery has no B yet, so A gets a
        /// fresh clone of the join. When B is cloned next, its entry keyed "A" finds A's clone, and
        /// B takes A's join keyed "B", so both clones point at one QueryJoin object. This sharing
        /// only happens when the partner's clone is already reachable through
        /// destQuery.getQueryTableFromAlias.
        /// </summary>
        public static QueryTable Clone(QueryTable source, InMemoryQuery destQuery)
        {
            if (source == null)
                return null;

            QueryTable table = new QueryTable();

            table.tableName = source.tableName;
            table.aliasName = source.aliasName;
            table.qtt = source.qtt;
            table.partitioned = source.partitioned;
            table.index = source.index;
            table.nullsFromJoin = source.nullsFromJoin;
            table.drivingTable = source.drivingTable;
            table.isDrivingTableOrPartOfInnerJoinChain = source.isDrivingTableOrPartOfInnerJoinChain;
            table.isCachable = source.isCachable;

            foreach (string ke in source.joins.Keys)
            {
                // The key is the partner's alias. If the partner was already cloned, the join it
                // holds under this table's alias is reused.
                QueryTable qf = destQuery.getQueryTableFromAlias(ke);
                QueryJoin join = null;
                if (qf != null)
                    join = qf.getJoin(source.aliasName);

                // There is no partner clone yet, or it holds no matching join, so this table gets
                // its own copy.
                if (join == null)
                    join = QueryJoin.Clone(source.joins[ke]);

                table.joins.Add(ke, join);
            }

            table.parseError = source.parseError;
            table.queryList = QueryList.Clone(source.queryList);
            table.origQueryList = QueryList.Clone(source.origQueryList);
            table.functionName = source.functionName;

            if (source.functionParameters != null)
            {
                table.functionParameters = new List<Expression>();
                foreach (Expression exp in source.functionParameters)
                {
                    table.functionParameters.Add(Expression.Clone(exp));
                }
            }
            table.pivotTable = PivotTable.Clone(source.pivotTable);
            return table;
        }

        /// <summary>
        /// Marks the table as PIVOT. substituteVars later turns the pivot into a SUBQUERY through
        /// toQueryList, and compileExpFields refuses to run on a PIVOT that is still untransformed.
        /// </summary>
        public void setPivotTable(PivotTable pivotTable)
        {
            qtt = QueryTableType.PIVOT;
            this.pivotTable = pivotTable;
        }

        /// <summary>
        /// Returns the same field as getQueryTableType.
        /// </summary>
        public QueryTableType getType()
        {
            return qtt;
        }

        /// <summary>
        /// Delegates to the query list, so it only has a target while queryList is set. That holds
        /// for SUBQUERY tables before compileSubqueries materializes them.
        /// </summary>
        public InMemoryQuery getQuery0()
        {
            return queryList.getQuery0();
        }

        public bool isPartitioned()
        {
            return partitioned;
        }

        public QueryList getQueryList()
        {
            return queryList;
        }

        /// <summary>
        /// Makes this a derived table. The alias given here is the name the outer query uses for
        /// the subquery's columns.
        /// </summary>
        public void setQueryList(QueryList queryList, string aliasName)
        {
            qtt = QueryTableType.SUBQUERY;
            this.queryList = queryList;
            this.aliasName = aliasName;
        }

        /// <summary>
        /// Starts a fresh, empty parameter list, so it must run before addFunctionExp. Calling it
        /// again discards any parameters already added.
        /// </summary>
        public void setFunctionName(string functionName)
        {
            this.functionName = functionName;
            functionParameters = new List<Expression>();
            qtt = QueryTableType.STORED_FUNCTION;
        }

        public void setFunctionAlias(string aliasName)
        {
            this.aliasName = aliasName;
        }

        /// <summary>
        /// Parameters are appended in call order, and ToString and the stored-function binding use
        /// that order.
        /// </summary>
        public void addFunctionExp(Expression exp)
        {
            functionParameters.Add(exp);
        }

        /// <summary>
        /// Tests the lowercased result of Left(9) against "dyntable_". A name such as
        /// DynTable_Sales switches the kind to DYNAMIC_TABLE; any other name leaves qtt as it was.
        /// The alias is reset to the name.
        /// </summary>
        public void setTableName(string p_tableName)
        {
            if (p_tableName.Left(9).ToLower() == "dyntable_")
            {
                qtt = QueryTableType.DYNAMIC_TABLE;
            }
            this.tableName = p_tableName;
            this.aliasName = p_tableName;
        }

        /// <summary>
        /// Repoints the entry at a concrete table but keeps the alias, so expressions that use the
        /// alias still resolve. partitioned and queryList are cleared, while origQueryList and its
        /// temp-table drop list are kept.
        /// </summary>
        public void changeToTable(string p_tableName)
        {
            tableName = p_tableName;
            partitioned = false;
            queryList = null;
            qtt = QueryTableType.TABLE;
        }

        public void setInformationSchema(string p_tableName)
        {
            this.tableName = p_tableName;
            this.aliasName = p_tableName;
            qtt = QueryTableType.INFORMATION_SCHEMA;
        }

        public void setIndex(int index)
        {
            this.index = index;
        }

        public int getIndex()
        {
            return this.index;
        }

        public void setAliasName(string p_aliasName)
        {
            this.aliasName = p_aliasName;
        }

        public string getAliasName()
        {
            return aliasName;
        }

        public string getTableName()
        {
            return tableName;
        }

        public QueryTableType getQueryTableType()
        {
            return qtt;
        }

        /// <summary>
        /// Files the join under the alias of the side that is not this table. For example, this
        /// table has alias "o" and the join is ON o.id = c.oid: qf1's alias matches, so the join is
        /// stored under "c". If a join for that partner already exists, the new one is ignored. A
        /// missing alias or an alias that matches neither side only records parseError; nothing is
        /// thrown, and a later message overwrites an earlier one.
        /// </summary>
        public void addJoin(QueryJoin join)
        {
            // When there is no first field, addDummyIdentityJoin runs first, so that qf1 is set
            // before its alias is read.
            if (join.qf1 == null)
                join.addDummyIdentityJoin();

            string table1_alias = join.qf1.getTableAlias();
            if (table1_alias == null)
            {
                this.parseError = "No alias found in join for " +
                    join.qf1.ToString();
            }

            string table2_alias = join.qf2.getTableAlias();
            if (table2_alias == null)
            {
                this.parseError = "No alias found in join for " +
                    join.qf2.ToString();
            }

            // Comparison ignores case, matching the case-insensitive joins dictionary.
            if (string.Compare(table1_alias, this.aliasName, StringComparison.OrdinalIgnoreCase) == 0)
            {
                if (table2_alias != null && !joins.ContainsKey(table2_alias))
                    joins.Add(table2_alias, join);
            }
            else if (string.Compare(table2_alias, this.aliasName, StringComparison.OrdinalIgnoreCase) == 0)
            {
                if (table1_alias != null && !joins.ContainsKey(table1_alias))
                    joins.Add(table1_alias, join);
            }
            else
            {
                this.parseError = "Could not find table alias " +
                    this.aliasName + " in ON Clause";
            }
        }

        public Dictionary<string, QueryJoin> getJoins()
        {
            return this.joins;
        }

        /// <summary>
        /// Only TABLE kinds are checked. Tables already bound into this query are looked up before
        /// the database. Every other kind reports true, because it is resolved later, when it is
        /// compiled.
        /// </summary>
        public bool doesTableExist(InMemoryDatabase db, InMemoryQuery q)
        {
            if (qtt == QueryTableType.TABLE)
            {
                InMemoryTable table = q.getTableFromQueryDB(tableName);
                if (table == null)
                    table = db.getTable(tableName);

                return table != null;
            }
            return true;
        }

        /// <summary>
        /// Answers per kind. TABLE looks up the column in the query's tables, then the database.
        /// SUBQUERY asks for an output column. Information schema uses the static list. A dynamic
        /// table checks its schema table, and a missing schema table falls through to the final
        /// false. Stored functions ask the function's output columns. PIVOT and any other kind
        /// report false.
        /// </summary>
        public bool containsField(InMemoryDatabase db, InMemoryQuery q, QueryField field)
        {
            if (qtt == QueryTableType.TABLE)
            {
                InMemoryTable table = null;
                table = q.getTableFromQueryDB(tableName);
                if (table == null)
                    table = db.getTable(tableName);

                if (table != null)
                {
                    if (table.getColumn(field.field) == null)
                        return false;

                    return true;
                }
                return false;
            }
            else if (qtt == QueryTableType.SUBQUERY)
            {
                return queryList.containsOutputColumn(field.field);
            }
            else if (qtt == QueryTableType.INFORMATION_SCHEMA)
            {
                return InformationSchema.ContainsField(tableName, field.field);
            }
            else if(qtt == QueryTableType.DYNAMIC_TABLE)
            {
                DynamicTable dynTable = db.getDynamicTable(tableName);
                if (dynTable != null)
                {
                    InMemoryTable schemaTable = dynTable.schemaTable;
                    if (schemaTable != null)
                    {
                        if (schemaTable.getColumn(field.field) == null)
                            return false;

                        return true;
                    }
                }
                else
                {
                    return false;
                }
            }
            else if (qtt == QueryTableType.STORED_FUNCTION)
            {
                StoredFunction fun = db.getFunction(functionName);
                return fun.containsOutputColumn(field.field);
            }

            return false;
        }

        /// <summary>
        /// Function calls and pivots always count as no-cache. So does a TABLE whose name starts
        /// with "_#", while subqueries ask their own list. Information-schema and dynamic tables
        /// fall through to false here; compileSubqueries marks them non-cachable separately.
        /// </summary>
        public bool containsNoCacheQuery()
        {
            if (qtt == QueryTableType.SUBQUERY)
            {
                return queryList.containsNoCacheQuery();
            }
            else if (qtt == QueryTableType.STORED_FUNCTION || qtt == QueryTableType.PIVOT)
            {
                return true;
            }
            else if (qtt == QueryTableType.TABLE)
            {
                if (tableName != null && String.Equals(tableName.Left(2), "_#"))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Gathers the field names that any of the three maps reference under this table's alias;
        /// the set ignores case. Example: expFields holds s.a and t.b and this alias is "s", so the
        /// set is {a}. The subquery then prunes the output columns that are not in the set. Only
        /// expFields must be non-null, and nothing happens for tables without a query list.
        /// </summary>
        public void removeUnusedColumns(Dictionary<string, QueryField> expFields, 
            Dictionary<string, QueryField> havingExpFields,
            Dictionary<string, QueryField> correlatedExpFields)
        {
            HashSet<string> fieldsSet = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (QueryField qf in expFields.Values)
            {
                if (string.Compare(qf.table_alias, this.aliasName, 
                    StringComparison.OrdinalIgnoreCase) == 0)
                    fieldsSet.Add(qf.field);
            }

            if (havingExpFields != null)
            {
                foreach (QueryField qf in havingExpFields.Values)
                {
                    if (string.Compare(qf.table_alias, this.aliasName, 
                        StringComparison.OrdinalIgnoreCase) == 0)
                        fieldsSet.Add(qf.field);
                }
            }

            if (correlatedExpFields != null)
            {
                foreach (QueryField qf in correlatedExpFields.Values)
                {
                    if (string.Compare(qf.table_alias, this.aliasName, 
                        StringComparison.OrdinalIgnoreCase) == 0)
                        fieldsSet.Add(qf.field);
                }
            }

            if(queryList != null)
                queryList.removeUnusedColumns(fieldsSet); 
        }
     
        /// <summary>
        /// A TABLE whose name is a WITH table defined in the context is repointed at that WITH
        /// table's temp table. Subqueries pass the context down so nested references are replaced
        /// too.
        /// </summary>
        public void substituteWithTables(InMemoryProgramContext context)
        {
            if (qtt == QueryTableType.TABLE)
            {
                if (context.containsWithTable(tableName))
                {
                    tableName = context.getWithTempTable(tableName);
                }
            }
            else if (qtt == QueryTableType.SUBQUERY)
            {
                queryList.substituteWithTables(context);
            }
        }

        /// <summary>
        /// Expands a view reference into a cloned copy of the view's query list and turns this
        /// entry into a SUBQUERY that inherits the view's partitioned flag. The clone means later
        /// rewrites never touch the stored view.
        /// </summary>
        public void substituteViews(Dictionary<string, StoredView> views)
        {
            if (qtt == QueryTableType.TABLE)
            {
                if (views.ContainsKey(tableName))
                {
                    StoredView view = views[tableName];
                    queryList = QueryList.Clone(view.queryList);
                    qtt = QueryTableType.SUBQUERY;
                    partitioned = view.partitioned;

                    // The expanded view is removed from the dictionary handed to its own body, so
                    // a view that refers to itself, directly or through another view, is not
                    // expanded again, and the recursion ends. For example, expanding A removes A;
                    // expanding B inside it removes B; a reference back to A is then left as a
                    // plain table name. The copy uses a case-insensitive comparer.
                    Dictionary<string, StoredView> newViews = new Dictionary<string, StoredView>(views.Count, StringComparer.OrdinalIgnoreCase);
                    foreach (var kvp in views)
                    {
                        newViews.Add(kvp.Key, kvp.Value);
                    }

                    newViews.Remove(view.viewName);
                    queryList.substituteViews(newViews);
                }
            }
            else if (qtt == QueryTableType.SUBQUERY)
            {
                queryList.substituteViews(views);
            }
        }

        /// <summary>
        /// Marks, in innerJoined, every table reachable from this one through INNER joins with 1,
        /// and a partner reached through any other join type with 2 without continuing past it.
        /// Example: A INNER B and B LEFT C, starting at A, gives A=1, B=1, C=2.
        /// </summary>
        public void compileInnerJoined(
            InMemoryDatabase db,
            InMemoryQuery query,
            int[] innerJoined)
        {
            // Any nonzero mark stops the walk, so each table is expanded at most once, cycles end,
            // and a table already marked 2 is never walked from.
            if (innerJoined[this.index] >= 1)
                return;

            innerJoined[this.index] = 1;

            foreach (QueryJoin join in this.joins.Values)
            {
                string alternativeAlias = join.getAlternateTableAlias(this.aliasName);
                if (alternativeAlias != null)
                {
                    QueryTable qt = query.getQueryTableFromAlias(alternativeAlias);
                    if (qt != null)
                    {
                        if (join.getJoinType() == JoinType.INNER)
                        {
                            qt.compileInnerJoined(db, query, innerJoined);
                        }
                        else
                        {
                            innerJoined[qt.index] = 2; //can not skip row it comes from a left join
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Readies this table for execution and returns an error string, where "" means success.
        /// Subqueries, information-schema views and dynamic tables are materialized into temp
        /// tables and the entry becomes TABLE. Base tables are compiled if needed and bound into
        /// the query's own table set. recompileExpFields is set only when a volatile table was
        /// swapped for a private clone, because the query's field references were then renamed.
        /// </summary>
        public string compileSubqueries(InMemoryDatabase db, 
            InMemoryQuery query,
            out string debugText, 
            out bool recompileExpFields,
            CancellationToken token)
        {
            if (InMemoryDatabase.displayLowLevelSelectQueries)
            {
                ConLogger.WriteLine("Compiling Subquery" + query.ToString());
            }

            debugText = "";
            
            string errors;
            recompileExpFields = false;
            if (this.qtt == QueryTableType.SUBQUERY)
            {
                // Partitioned subqueries are not materialized here and leave the entry unchanged.
                if (this.partitioned)
                    return "";

                errors = "";
                errors += this.queryList.compileSubqueries(db, out debugText, token);
                if (errors.Length > 0)
                {
                    return errors;
                }

                // Non-cachability spreads upward: one non-cachable nested query makes this table
                // non-cachable as well.
                if (queryList.isCachable == false)
                    isCachable = false;

                string textQuery = queryList.ToString();
                debugText = debugText + textQuery + "/r/n";

                // The cache key is built from the query text's hash and the query-DB hash, so the
                // same subquery text over the same bound tables maps to the same temp name, and an
                // existing result is reused from the database.
                string tempTableName = "_tempx89_" + InMemoryDatabase.GenHashcodeFromString(textQuery) + "_" + queryList.getQueryDBHash().ToString();

                // A no-cache query gets a unique id appended, so its name never matches a previous
                // run and it is never reused.
                if (queryList.containsNoCacheQuery())
                {
                    tempTableName = tempTableName + "_" + db.getUniqueIDTable().ToString();
                }

                InMemoryTable tempTable = db.getTable(tempTableName);
                if (tempTable == null)
                {
                    InMemoryTable newTempTable = db.execute(queryList, textQuery, out errors,
                        out debugText, true, token);

                    if (errors.Length > 0)
                    {
                        return errors;
                    }

                    newTempTable.setTableName(tempTableName);

                    // A no-cache result is dropped after the query. A cachable one is instead
                    // registered as dependent on the query's tables.
                    if (queryList.containsNoCacheQuery())
                    {
                        queryList.addTempTableToDrop(tempTableName);
                    }

                    if (queryList.containsNoCacheQuery() == false)
                        queryList.addDependentTableToTablesinQueryDB(tempTableName);                   

                    db.add(tempTableName, newTempTable);
                    // Once materialized, the entry is a plain TABLE. The list moves to
                    // origQueryList, so that dropTempTables and resetTempTablesReferences still
                    // reach the temp tables it registered.
                    this.qtt = QueryTableType.TABLE;
                    this.origQueryList = this.queryList;
                    this.queryList = null;

                    query.addTableToQueryDB(tempTableName, newTempTable);
                }
                else
                {
                    // On a cache hit, lastActive is refreshed so the shared table counts as
                    // recently used, and the barrier orders that write before the table is bound.
                    // Only tableName changes after this branch; qtt and queryList keep their
                    // earlier values.
                    tempTable.lastActive = DateTime.UtcNow;
                    Thread.MemoryBarrier();
                    query.addTableToQueryDB(tempTableName, tempTable);
                }
                this.tableName = tempTableName;
            }
            else if (this.qtt == QueryTableType.INFORMATION_SCHEMA)
            {
                // Only these eleven view names are accepted, compared without case. Any other name
                // returns the "not found" message below.
                if (string.Compare(tableName, "tables", true) == 0 ||
                    string.Compare(tableName, "columns", true) == 0 ||
                    string.Compare(tableName, "updated", true) == 0 ||
                    string.Compare(tableName, "column_usage", true) == 0 ||
                    string.Compare(tableName, "table_usage", true) == 0 ||
                    string.Compare(tableName, "query_log", true) == 0 ||
                    string.Compare(tableName, "query_log_delta", true) == 0 ||
                    string.Compare(tableName, "routines", true) == 0 ||
                    string.Compare(tableName, "maxchar", true) == 0 ||
                    string.Compare(tableName, "indexes", true) == 0 ||
                    string.Compare(tableName, "foreign_keys", true) == 0)

                {
                    InMemoryTable infoTable = null;
                    if (string.Compare(tableName, "tables", true) == 0)
                    {
                        infoTable = InformationSchema.GetTables(db);
                    }
                    if (string.Compare(tableName, "columns", true) == 0)
                    {
                        infoTable = InformationSchema.GetColumns(db, token);
                    }
                    if (string.Compare(tableName, "updated", true) == 0)
                    {
                        infoTable = InformationSchema.GetUpdated(db);
                    }
                    if (string.Compare(tableName, "column_usage", true) == 0)
                    {
                        infoTable = InformationSchema.GetColumnUsage(db);
                    }
                    if (string.Compare(tableName, "table_usage", true) == 0)
                    {
                        infoTable = InformationSchema.GetTableUsage(db);
                    }
                    if (string.Compare(tableName, "query_log", true) == 0)
                    {
                        infoTable = InformationSchema.GetQueryLog(db, false);
                    }
                    if (string.Compare(tableName, "query_log_delta", true) == 0)
                    {
                        infoTable = InformationSchema.GetQueryLog(db, true);
                    }
                    if (string.Compare(tableName, "routines", true) == 0)
                    {
                        infoTable = InformationSchema.GetRoutines(db);
                    }
                    if (string.Compare(tableName, "maxchar", true) == 0)
                    {
                        infoTable = InformationSchema.GetMaxChar(db, token);
                    }
                    if (string.Compare(tableName, "indexes", true) == 0)
                    {
                        infoTable = InformationSchema.GetIndexes(db);
                    }
                    if (string.Compare(tableName, "foreign_keys", true) == 0)
                    {
                        infoTable = InformationSchema.GetForeignKeys(db);
                    }
                    // Each information-schema read gets a unique temp name and is marked temp and
                    // non-cachable, so its snapshot is never reused. It is scheduled for dropping
                    // through a fresh origQueryList.
                    string tempTableName = "_tempx89_" + db.getUniqueIDTable().ToString();
                    infoTable.setTableName(tempTableName);
                    this.qtt = QueryTableType.TABLE;
                    infoTable.isTempTable = true;
                    infoTable.cachable = false;
                    isCachable = false;
                    this.tableName = tempTableName;
                    this.origQueryList = new QueryList();
                    this.origQueryList.addTempTableToDrop(tempTableName);
                    db.add(tempTableName, infoTable);
                    query.addTableToQueryDB(tempTableName, infoTable);
                }
                else
                    return "Information Schema " + tableName + " not found.";
            }
            else if (this.qtt == QueryTableType.TABLE)
            {
                // A table already bound into this query is skipped entirely, apart from the "_#"
                // check at the end.
                if (query.getTableFromQueryDB(tableName) == null)
                {
                    InMemoryTable table = db.getTable(tableName);
                    if (table == null)
                        return "Could not find table " + tableName;
                    if (table.isVolatile)
                    {
                        //only concern is global temporary tables so far
                        //that are being set and queried at the same time.
                        lock (table.updateLock)
                        {
                            // The table is fetched again under its lock, because it may have been
                            // replaced or removed between the first getTable and taking the lock.
                            table = db.getTable(tableName);
                            if (table == null)
                                return "Could not find table " + tableName;

                            if (table.isCompiled == false)
                            {
                                table.compileTable();
                                table.setTableName(table.getTableName());
                            }

                            // The query reads a private clone under a unique name. The query's
                            // field references to this alias are renamed to the clone, and the
                            // clone is dropped after the query.
                            InMemoryTable clone = InMemoryTable.Clone(table);
                            string tempTableName = "_tempx89_" + db.getUniqueIDTable().ToString();
                            clone.setTableName(tempTableName);
                            this.qtt = QueryTableType.TABLE;
                            clone.isTempTable = true;
                            this.isCachable = false;
                            this.tableName = tempTableName;
                            query.substituteQFTable(this.aliasName, table.getTableName(), tempTableName);
                            query.addTempTableToDrop(tempTableName);
                            recompileExpFields = true;
                            db.add(tempTableName, clone);
                            query.addTableToQueryDB(tempTableName, clone);
                        }
                    }
                    else if (query.getTableFromQueryDB(tableName) == null)
                    {
                        // A non-volatile table is compiled at most once under its lock and bound
                        // under its own name; it is not copied.
                        lock (table.updateLock)
                        {
                            table = db.getTable(tableName);
                            if (table == null)
                                return "Could not find table " + tableName;
                            if (table.isCompiled == false)
                            {
                                table.compileTable();
                                table.setTableName(table.getTableName());
                            }

                            query.addTableToQueryDB(tableName, table);
                        }
                    }
                }

                // Names starting with "_#" make the table non-cachable, the same rule that
                // containsNoCacheQuery applies.
                if (String.Equals(tableName.Left(2), "_#"))
                {
                    this.isCachable = false;
                }

            }
            else if (this.qtt == QueryTableType.DYNAMIC_TABLE)
            {
                string error = "";
                DynamicTable table = db.getDynamicTable(tableName);
                if (table == null)
                    return "Dynamic Table " + tableName + " not Found.";

                // The parts of the parent WHERE that apply to this alias are passed, along with
                // the fields the query uses, so that the dynamic table can produce only what is
                // needed.
                WhereExpression whereExp =
                    getDynamicTableWhere(db, query, out error);

                if (error.Length > 0)
                    return error;

                List<QueryField> usedFields = query.getUsedQF(tableName);
                InMemoryTable dynamicTempTable = table.execute(db, null, out error, whereExp, query, usedFields);
                
                if (error.Length > 0)
                {
                    return error;
                }

                // A null result without an error message is still reported as a failure.
                if (dynamicTempTable == null)
                {
                    return "No Result Table return by Dynamic Table " + tableName;
                }

                dynamicTempTable.isTempTable = true;
                // The result is bound under a unique temp name and dropped through a fresh
                // origQueryList, as the information-schema path does.
                string tempTableName = "_tempx89_" + db.getUniqueIDTable().ToString();
                dynamicTempTable.setTableName(tempTableName);
                db.add(tempTableName, dynamicTempTable);
                this.qtt = QueryTableType.TABLE;
                this.origQueryList = new QueryList();
                this.origQueryList.addTempTableToDrop(tempTableName);

                query.addTableToQueryDB(tempTableName, dynamicTempTable);
                this.tableName = tempTableName;
            }
            return "";
        }

        /// <summary>
        /// Only subqueries hold parameters; every other kind contributes zero.
        /// </summary>
        public int countQueryParams()
        {
            int count = 0;

            if (this.qtt == QueryTableType.SUBQUERY)
            {
                count += this.queryList.countQueryParams();
            }

            return count;
        }

        public void setupMetadataOutput()
        {
            if (this.qtt == QueryTableType.SUBQUERY)
            {
                this.queryList.setupMetadataOutput();
            }
        }

        /// <summary>
        /// count is shared by reference, so parameter numbering carries on across tables and nested
        /// subqueries in the order they are visited.
        /// </summary>
        public void substituteParams(List<QueryParam> paramList, ref int count)
        {
            if (this.qtt == QueryTableType.SUBQUERY)
            {
                this.queryList.substituteParams(paramList, ref count);
            }
        }

        /// <summary>
        /// Rewrites only the ON conditions of the joins. A subquery's internal query list is not
        /// touched here.
        /// </summary>
        public void substituteQF(QueryField qf, Expression newExp)
        {
            foreach (QueryJoin join in joins.Values)
            {
                join.substituteQF(aliasName, qf, newExp);
            }
        }

        /// <summary>
        /// Substitutes variables into the subquery, the joins and the function arguments, then
        /// resolves the function call or pivot into a concrete table or subquery. It stops at the
        /// first failure, returning false with the message in error. SPLIT_TABLE and SP_DEBUG are
        /// handled here directly; any other name is looked up as a stored function.
        /// </summary>
        public bool substituteVars(InMemoryDatabase db, InMemoryProgramContext context,
            InMemoryQuery query,
            ConcurrentDictionary<string, ImpVar> vars, out string error)
        {
            error = "";
            if (queryList != null)
            {
                if (queryList.substituteVars(db, context, vars, out error) == false)
                {
                    return false;
                }
            }

            foreach (QueryJoin join in this.joins.Values)
            {
                if (join.substituteVars(db, context, vars, out error) == false)
                    return false;
            }

            if (functionParameters != null)
            {
                foreach (Expression exp in functionParameters)
                {
                    if (exp.substituteVars(db, context, vars, out error) == false)
                        return false;
                }

                // SPLIT_TABLE needs exactly three arguments: a subquery, a column given as a field
                // or a string, and a delimiter string of which only the first character is used.
                // For example, SPLIT_TABLE((select ...), 'tags', ',') becomes splitTable(result,
                // "tags", ',').
                if (string.Compare(functionName, "SPLIT_TABLE", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    if (functionParameters.Count != 3)
                    {
                        error = "Split Table require 3 parameters as input";
                        return false;
                    }

                    Expression table1 = functionParameters[0];
                    if (table1.getExpOp() != ExpOp.SUBQUERY)
                    {
                        error = "The first parameter to SPLIT_TABLE needs to be a query.";
                        return false;
                    }

                    string columnName = null;
                    if (functionParameters[1].getExpOp() == ExpOp.QUERYFIELD)
                    {
                        columnName = functionParameters[1].getQueryField().field;
                    }
                    else if (functionParameters[1].getExpOp() == ExpOp.STRINGCONST)
                    {
                        columnName = functionParameters[1].getStringConst();
                    }
                    else
                    {
                        error = functionParameters[1].ToString() + " is not supported as a parameter to SPLIT_TABLE.";
                        return false;
                    }

                    string delimiter = null;
                    if (functionParameters[2].getExpOp() == ExpOp.STRINGCONST)
                    {
                        delimiter = functionParameters[2].getStringConst();
                    }
                    else
                    {
                        error = functionParameters[2].ToString() + " is not supported as a parameter to SPLIT_TABLE.";
                        return false;
                    }

                    InMemoryQuery qq = table1.getQuery();
                    // The subquery runs as a separate statement with the same variables. A null
                    // result returns false with the error that execute reported.
                    InMemoryTable table = db.execute(qq.ToString(), vars, out error, context.token);
                    if (table == null)
                        return false;

                    InMemoryTable splitTable = InMemoryTable.splitTable(table, columnName, delimiter[0]);
                    if (splitTable == null)
                    {
                        error = "Error spliting Table.";
                        return false;
                    }

                    // The split result replaces the function call as a plain TABLE under a fresh
                    // temp name, and it is dropped when the query finishes.
                    string tempTableName = db.generateTempTableName();
                    splitTable.setTableName(tempTableName);
                    splitTable.isTempTable = true;

                    db.add(tempTableName, splitTable);

                    query.addTempTableToDrop(tempTableName);
                    this.qtt = QueryTableType.TABLE;
                    this.tableName = tempTableName;
                    this.functionParameters = null;
                    this.functionName = null;
                }
                else if (string.Compare(functionName, "SP_DEBUG", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    if (functionParameters.Count != 0)
                    {
                        error = "SP_Debug doesn't take any parameters";
                        return false;
                    }

                    InMemoryTable table = new InMemoryTable();
                    InMemoryColumn<string> nameColumn = new InMemoryColumn<string>();
                    nameColumn.setDataType("System.String");
                    nameColumn.setName("Name");
                    table.addColumn("Name", "System.String", nameColumn, 0);
                    InMemoryColumn<string> valueColumn = new InMemoryColumn<string>();
                    valueColumn.setDataType("System.String");
                    valueColumn.setName("Value");
                    table.addColumn("Value", "System.String", valueColumn, 1);
                    foreach (var v in vars)
                    {
                        nameColumn.Add(v.Key, false);
                        ImpVar iv = v.Value;
                        // A null variable is stored as an empty string with its null flag set, so
                        // it is still shown as null.
                        valueColumn.Add(iv.isNull() ? "" : iv.getValue().ToString(), iv.isNull());
                    }

                    if (context != null && context.previousStepTable != null)
                    {
                        InMemoryTable lstTable = context.previousStepTable;
                        string s = "Rows=" + lstTable.rowCount.ToString() + " ColumnCount="
                            + lstTable.getColumnCount().ToString() + " Compiled=" + lstTable.isCompiled.ToString();

                        foreach (InMemoryColumnBase c in lstTable.getColumns())
                        {
                            s += " " + c.getColumnName() + "," + c.getDataTypeCS() + "," + c.getValueCount().ToString();
                        }

                        nameColumn.Add("Last Result", false);
                        valueColumn.Add(s, false);
                        InMemoryColumnBase firstColumn = lstTable.getColumn(0);
                        if (firstColumn != null && lstTable.rowCount > 0)
                        {
                            object obj = firstColumn.getValueObj(0);
                            nameColumn.Add(firstColumn.getColumnName(), false);
                            valueColumn.Add((obj == null) ? "" : obj.ToString(), (obj == null));
                        }
                    }

                    if (context != null)
                    {
                        foreach (string ttd in context.tablesToDrop)
                        {
                            InMemoryTable t = db.getTable(ttd);
                            if (t != null)
                            {
                                string s = "Rows=" + t.rowCount.ToString() + " ColumnCount="
                                    + t.getColumnCount().ToString() + " Compiled=" + t.isCompiled.ToString();

                                foreach (InMemoryColumnBase c in t.getColumns())
                                {
                                    s += " " + c.getColumnName() + "," + c.getDataTypeCS() + "," + c.getValueCount().ToString();
                                }

                                nameColumn.Add(ttd, false);
                                valueColumn.Add(s, false);
                            }
                        }
                    }
                    

                    // The row count is taken from the Name column. Every Add above writes one row
                    // to both columns, so their counts match.
                    table.rowCount = nameColumn.getRowCount();
                    table.compileTable();
                    string tempTableName = db.generateTempTableName();
                    table.setTableName(tempTableName);
                    table.isTempTable = true;

                    db.add(tempTableName, table);

                    this.qtt = QueryTableType.TABLE;
                    this.tableName = tempTableName;
                    this.functionParameters = null;
                    this.functionName = null;
                } 
                else
                {
                    StoredFunction function = db.getFunction(functionName);

                    if (function == null)
                    {
                        error = "Could not find function " + functionName;
                        return false;
                    }

                    ConcurrentDictionary<string, ImpVar> functionVars = null;
                    // Binds the call's arguments into functionVars, the function's own variable
                    // set, which is used below instead of the caller's vars.
                    if (function.substituteVars(db, vars, functionParameters, out error, out functionVars, context.token) == false)
                    {
                        return false;
                    }
                    // An inline table function becomes a SUBQUERY over a clone of its body, with
                    // the bound arguments substituted. It is marked no-cache, so compileSubqueries
                    // gives it a unique temp name.
                    if (function.sft == StoredFunctionType.INLINE_TABLE_VALUE)
                    {
                        QueryList functionQueryList = QueryList.Clone(function.queryList);
                        if (functionQueryList.substituteVars(db, context, functionVars, out error) == false)
                        {
                            return false;
                        }
                        this.queryList = functionQueryList;
                        this.qtt = QueryTableType.SUBQUERY;
                        queryList.setNoCacheQuery();
                    }
                    else if (function.sft == StoredFunctionType.MULTILINE_TABLE)
                    {
                        // A multi-statement function runs in a context of its own, so its temp
                        // tables and program counter are kept apart from the caller's.
                        InMemoryProgramContext functionContext = new InMemoryProgramContext(db, context.token);
                        functionContext.token = context.token;

                        if (function.cacheWhileRunning)
                        {
                            CacheableFunctionRun cfc = function.getCacheableFunctionRun(functionVars);
                            CacheableFunctionResult cfr = null;
                            bool foundCachedCall = false;
                            lock (function)
                            {
                                foundCachedCall = db.cacheableFunctionRuns.TryGetValue(cfc, out cfr);
                                if(InMemoryDatabase.debugCacheableFunction)
                                {
                                    ConLogger.WriteLine("Found cacheable Function " + functionContext.programCounter.ToString() + " " + foundCachedCall.ToString());
                                }
                            }
                            
                            if (foundCachedCall && cfr.runningTask != null)
                            {
                                if (InMemoryDatabase.debugCacheableFunction)
                                {
                                    ConLogger.WriteLine("Waiting on Task " + functionContext.programCounter.ToString());
                                    ConLogger.WriteLine(DateTime.UtcNow.ToString() + " Started Wait For " + cfc.ToString());
                                }
                                // A matching run is in progress or finished. The caller waits up
                                // to functionTimeout seconds (the value times 1000 ms) or until
                                // cancellation, then reuses the result instead of running the body
                                // again.
                                cfr.runningTask.Wait(InMemoryDatabase.functionTimeout * 1000, context.token);
                                if (InMemoryDatabase.debugCacheableFunction)
                                {
                                    ConLogger.WriteLine("Finished Wait " + functionContext.programCounter.ToString());
                                    ConLogger.WriteLine(DateTime.UtcNow.ToString() + " Finished Wait For " + cfc.ToString());
                                }
                                if (cfr.runningTask.IsCompleted == false)
                                {
                                    error = "Call to cached function " + function.functionName + " timed out waiting for function to run.";
                                    return false;
                                }
                                else
                                {
                                    if (cfr.result != null)
                                    {
                                        // Moving startTime forward keeps the cached entry from
                                        // being evicted while it is still being used. Each caller
                                        // gets its own clone under a per-context name, which is
                                        // dropped with the query.
                                        cfr.startTime = DateTime.UtcNow; //reset startTime to keep it cached for a while
                                        InMemoryTable clone = InMemoryTable.Clone(cfr.result);
                                        clone.setTableName(functionContext.forceTransform(functionName));
                                        clone.isTempTable = true;

                                        query.addTempTableToDrop(clone.getTableName());
                                        db.add(clone.getTableName(), clone);
                                        this.qtt = QueryTableType.TABLE;
                                        this.tableName = clone.getTableName();
                                        this.functionParameters = null;
                                        this.functionName = null;
                                    }
                                    else
                                    {
                                        // A finished run without a result reports its stored
                                        // error, or a generic message if that error is empty.
                                        error = cfr.error;
                                        if (error == null || error.Length == 0)
                                            error = "Unknown error occurred during cached execution of function " + function.functionName;

                                        return false;
                                    }
                                }
                            }
                            else
                            {
                                if (InMemoryDatabase.debugCacheableFunction)
                                {
                                    ConLogger.WriteLine("Starting new Task " + functionContext.programCounter.ToString());
                                }
                                // The function's output table is cloned under a name made unique
                                // by forceTransform for this context. The body writes into that
                                // table, and it is dropped with the query.
                                InMemoryTable outputTable = InMemoryTable.Clone(function.table);
                                string specificOutputAlias = functionContext.forceTransform(function.outputTableName);
                                outputTable.setTableName(specificOutputAlias);
                                outputTable.isTempTable = true;

                                //drop temp tables as per normal
                                query.addTempTableToDrop(specificOutputAlias);

                                db.add(specificOutputAlias, outputTable);

                                bool tryAdd = false;
                                CacheableFunctionResult cacheableFunctionResult =
                                    new CacheableFunctionResult();
                                lock (function)
                                {
                                    // TryAdd fails if another entry for the same key already
                                    // exists. This run still goes ahead, but its result is not
                                    // shared through the cache.
                                    tryAdd = db.cacheableFunctionRuns.TryAdd(cfc, cacheableFunctionResult);
                                    
                                    // The task is only created inside the lock, not started, so no
                                    // function body runs while other callers are blocked on the
                                    // lock.
                                    Task runningTask = new Task(() =>
                                    {
                                        Timer functionTimer = new Timer("Function Timer");
                                        functionTimer.start();
                                        Timer functionTimer2 = new Timer("Function Timer2");
                                        functionTimer2.start();
                                        if (InMemoryDatabase.debugCacheableFunction)
                                        {
                                            ConLogger.WriteLine("Step 1 " + functionContext.programCounter.ToString());
                                            ConLogger.WriteLine(DateTime.UtcNow.ToString() + " started cached function task " + cfc.ToString());
                                        }
                                        InMemoryTable resultTable = null;

                                        string localError = "";
                                        functionTimer2.stop();
                                        functionTimer2.displayTimings();

                                       
                                        outputTable = db.execute(function.bodyText, functionVars, out localError,
                                        out string debugText, true, functionContext, functionContext.token);

                                        functionContext.dropTempTables(db);

                                        // A RETURN error from the body is treated as a normal
                                        // early exit, not a failure.
                                        if (localError.Length > 0 && string.Compare(localError, "RETURN", StringComparison.OrdinalIgnoreCase) == 0)
                                        {
                                            localError = "";
                                        }

                                        if (outputTable != null && localError.Length <= 0)
                                        {
                                            resultTable = db.getTable(specificOutputAlias);

                                            if (resultTable == null)
                                                localError = "Could not find output table from function " + functionName;
                                            else
                                            {
                                                if (resultTable.isCompiled == false)
                                                {
                                                    resultTable.compileTable();
                                                    resultTable.setTableName(specificOutputAlias);
                                                }
                                                if (InMemoryDatabase.debugCacheableFunction)
                                                {
                                                    ConLogger.WriteLine("The End " + functionContext.programCounter.ToString());
                                                    ConLogger.WriteLine(DateTime.UtcNow.ToString() + " Finished function task " + cfc.ToString());
                                                }
                                            }
                                        }
                                        // The error and a clone of the result are stored on the
                                        // shared entry. Shredding is suppressed on both, and the
                                        // barrier publishes them before waiting callers read the
                                        // entry.
                                        cacheableFunctionResult.error = localError;
                                        if (resultTable != null)
                                        {
                                            resultTable.suppressShredding();
                                        }
                                        cacheableFunctionResult.result = InMemoryTable.Clone(resultTable);
                                        if (cacheableFunctionResult.result != null)
                                            cacheableFunctionResult.result.suppressShredding();                        
                                        Thread.MemoryBarrier();
                                        functionTimer.stop();
                                        functionTimer.displayTimings();
                                    });

                                    cacheableFunctionResult.runningTask = runningTask;
                                }
                                //must run the task outside of the lock
                                cacheableFunctionResult.runningTask.RunSynchronously();

                                // If no background cleaner is running, a caller that added a new
                                // entry also evicts inactive cached runs, using functionTimeout.
                                if (tryAdd && InMemoryDBHost.backGroundGarbageCleanerIsRunning == false)
                                {
                                    db.unloadInactiveCachedFunctionCalls(DateTime.UtcNow, InMemoryDatabase.functionTimeout);
                                }

                                // A null result on the shared entry means the run failed, so its
                                // recorded error is returned.
                                if (cacheableFunctionResult.result == null)
                                {
                                    error = cacheableFunctionResult.error;
                                    return false;
                                }
                                else
                                {
                                    this.qtt = QueryTableType.TABLE;
                                    this.tableName = specificOutputAlias;
                                    this.functionParameters = null;
                                    this.functionName = null;
                                }
                            }
                        }
                        else
                        {
                            // Without caching, the same sequence runs inline: clone the output
                            // table, execute the body in the function context, drop the function's
                            // own temp tables, accept RETURN, then compile and bind the output
                            // table.
                            InMemoryTable outputTable = InMemoryTable.Clone(function.table);
                            string specificOutputAlias = functionContext.forceTransform(function.outputTableName);
                            outputTable.setTableName(specificOutputAlias);
                            outputTable.isTempTable = true;
                            //drop temp tables as per normal
                            query.addTempTableToDrop(specificOutputAlias);
                            db.add(specificOutputAlias, outputTable);

                            string debugText;
                            outputTable = db.execute(function.bodyText, functionVars, out error,
                                out debugText, true, functionContext, functionContext.token);

                            functionContext.dropTempTables(db);

                            if (error.Length > 0 && string.Compare(error, "RETURN", StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                error = "";
                            }

                            if (outputTable == null || error.Length > 0)
                            {
                                return false;
                            }
                            else
                            {
                                outputTable = db.getTable(specificOutputAlias);
                                if (outputTable == null)
                                {
                                    error = "Could not find output table from function " + functionName;
                                    return false;
                                }
                                else
                                {
                                    if (outputTable.isCompiled == false)
                                    {
                                        outputTable.compileTable();
                                        outputTable.setTableName(specificOutputAlias);
                                    }
                                }
                                this.qtt = QueryTableType.TABLE;
                                this.tableName = specificOutputAlias;
                                this.functionParameters = null;
                                this.functionName = null;
                            }
                        }
                    }
                    else
                    {
                        // Function kinds other than inline and multi-statement table functions are
                        // rejected in FROM position.
                        error = "These kind of functions cannot be used here";
                        return false;
                    }
                }
            }
            // This check sits outside the function block, so a pivot is rewritten into a no-cache
            // SUBQUERY whatever else happened above. Its query list then receives the same
            // variable substitution.
            if (qtt == QueryTableType.PIVOT)
            {
                this.queryList = this.pivotTable.toQueryList(db, out error);
                if (error.Length > 0)
                    return false;
                if (this.queryList.substituteVars(db, context, vars, out error) == false)
                    return false;
                this.qtt = QueryTableType.SUBQUERY;
                this.queryList.setNoCacheQuery();
            }
            return true;
        }

        /// <summary>
        /// Adds up each join's conversion count. The first join that reports an error makes the
        /// result 0, with that error returned.
        /// </summary>
        public int convertExpToField(InMemoryDatabase db, InMemoryQuery q, out string errors, CancellationToken token)
        {
            errors = "";
            int count = 0;
            foreach (QueryJoin join in this.joins.Values)
            {
                count += join.convertExpToField(db, q, out errors, token);
                if (errors.Length > 0)
                    return 0;
            }
            return count;
        }

        /// <summary>
        /// compileConstExp, resetIndexes, resetQFTable and compileConstFields each only forward to
        /// every join of this table.
        /// </summary>
        public void compileConstExp(DictionaryList constExp)
        {
            foreach (QueryJoin join in joins.Values)
            {
                join.compileConstExp(constExp);
            }
        }

        public void resetIndexes()
        {
            foreach (QueryJoin join in joins.Values)
            {
                join.resetIndexes();
            }
        }

        public void resetQFTable(string aliasToReset)
        {
            foreach (QueryJoin join in joins.Values)
            {
                join.resetQFTable(aliasToReset);
            }
        }

        public void compileConstFields(ConstantDictionaryList constants)
        {

            foreach (QueryJoin join in joins.Values)
            {
                join.compileConstFields(constants);
            }
        }

        /// <summary>
        /// Walks depth-first out from this table through its joins. Each partner is marked in
        /// convertedTables before the walk continues from it, so every table is reached once. A
        /// partner whose alias gives a negative index is skipped. The result sums
        /// join.convertJoinConstant for partners first reached from this table. Any error stops the
        /// walk and returns 0.
        /// </summary>
        public int convertJoinConstant(InMemoryDatabase db, InMemoryQuery q, 
            int[] convertedTables, out string errors)
        {
            errors = "";
            int count = 0;
            foreach (QueryJoin join in this.joins.Values)
            {
                string alternateAlias = join.getAlternateTableAlias(this.aliasName);
                int alternateIndex = q.getAliasIndex(alternateAlias);
                if (alternateIndex >= 0)
                {
                    if (convertedTables[alternateIndex] == 0)
                    {
                        convertedTables[alternateIndex] = 1;
                        QueryTable table = q.getTable(alternateIndex);

                        count += join.convertJoinConstant(db, q, table, convertedTables, out errors);
                        if (errors.Length > 0)
                            return 0;

                        table.convertJoinConstant(db, q, convertedTables, out errors);
                        if (errors.Length > 0)
                            return 0;
                    }
                }
            }
            return count;
        }

        /// <summary>
        /// Uses the same marked, depth-first walk as convertJoinConstant, but applies each join's
        /// remainder conversion.
        /// </summary>
        public int convertRemainder(InMemoryDatabase db, InMemoryQuery q, 
            int[] convertedTables, out string errors)
        {
            errors = "";
            int count = 0;
            foreach (QueryJoin join in this.joins.Values)
            {
                string alternateAlias = join.getAlternateTableAlias(this.aliasName);
                int alternateIndex = q.getAliasIndex(alternateAlias);
                if (alternateIndex >= 0)
                {
                    if (convertedTables[alternateIndex] == 0)
                    {
                        convertedTables[alternateIndex] = 1;
                        QueryTable table = q.getTable(alternateIndex);

                        count += join.convertRemainder(db, q, table, convertedTables, out errors);
                        if (errors.Length > 0)
                            return 0;

                        table.convertRemainder(db, q, convertedTables, out errors);
                        if (errors.Length > 0)
                            return 0;
                    }
                }
            }
            return count;
        }

        /// <summary>
        /// A PIVOT must already have been turned into a subquery by substituteVars, so reaching
        /// here with one is reported as an error. Function arguments are compiled before the joins,
        /// and the first error stops the pass.
        /// </summary>
        public void compileExpFields(InMemoryDatabase db, InMemoryQuery q, 
            Dictionary<string, QueryField> expfields, out string errors, bool validateQF, bool setQueryFieldIndexes)
        {
            errors = "";
            if (qtt == QueryTableType.PIVOT)
            {
                errors = "Called compileExpFields on a PIVOT. This should not happen, as the PIVOT operator should be transformed.";
                return;
            }

            if (qtt == QueryTableType.STORED_FUNCTION && functionParameters != null)
            {
                foreach (Expression exp in functionParameters)
                {
                    exp.compileExpFields(db, q, expfields, out errors, validateQF, setQueryFieldIndexes);
                    if (errors.Length > 0)
                        return;
                }
            }

            foreach (QueryJoin join in this.joins.Values)
            {
                join.compileExpFields(db, q, expfields, out errors, validateQF, setQueryFieldIndexes);
                if (errors.Length > 0)
                    return;
            }
        }

        /// <summary>
        /// Renders SQL-like text. A table "orders" with alias "o" becomes "[orders] as [o]". A
        /// function fn with arguments 1 and 2 and alias f becomes "[fn](1 , 2)  AS [f] ". Alias and
        /// name are compared case-sensitively here. Any kind not listed, including SUBQUERY, is
        /// printed as a parenthesized query list, which needs queryList to be set.
        /// </summary>
        public override string ToString()
        {
            if ((qtt == QueryTableType.TABLE) || (qtt == QueryTableType.DYNAMIC_TABLE))
            {
                if (aliasName == tableName)
                    return "[" + tableName + "]";
                else
                    return "[" + tableName + "] as [" + aliasName + "]";
            }
            else if (qtt == QueryTableType.INFORMATION_SCHEMA)
            {
                if (aliasName == tableName)
                    return "INFORMATION_SCHEMA.[" + tableName + "]";
                else
                    return "INFORMATION_SCHEMA.[" + tableName + "] as [" + aliasName + "]";
            }
            else if (qtt == QueryTableType.STORED_FUNCTION)
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("[");
                sb.Append(functionName);
                sb.Append("](");
                int count = 0;
                foreach (Expression exp in functionParameters)
                {
                    if (count > 0)
                        sb.Append(" , ");
                    sb.Append(exp.ToString());
                    count++;
                }
                sb.Append(") ");
                sb.Append(" AS ");
                sb.Append("[");
                sb.Append(aliasName);
                sb.Append("] ");
                return sb.ToString();
            }
            else if(qtt == QueryTableType.PIVOT)
            {
                return this.pivotTable.ToString();
            }
            else
            {
                return "(" + queryList.ToString() + ") as [" + aliasName + "]";
            }
        }

        /// <summary>
        /// Both lists are visited, because a materialized subquery keeps its drop registrations in
        /// origQueryList after queryList is cleared.
        /// </summary>
        public void dropTempTables(InMemoryDatabase db)
        {
            if(queryList != null)
                queryList.dropTempTables(db);
            if (origQueryList != null)
                origQueryList.dropTempTables(db);
        }

        public void resetTempTablesReferences()
        {
            if (queryList != null)
                queryList.resetTempTablesReferences();

            if (origQueryList != null)
                origQueryList.resetTempTablesReferences();
        }

        /// <summary>
        /// For a subquery table, this pushes conditions from the parent query into the subquery's
        /// WHERE. For a driving table, each join first adds its field equivalences, passed with the
        /// partner's alias. An empty result is passed on as null.
        /// </summary>
        public void generateWhereForSubquery(InMemoryDatabase db, InMemoryQuery parentQuery,
             out string errors)
        {
            errors = "";
            if (qtt == QueryTableType.SUBQUERY)
            {
                Dictionary<string, QFPair> equivFields = null;
                if (drivingTable)
                {
                    equivFields = new Dictionary<string, QFPair>(StringComparer.OrdinalIgnoreCase);
                    foreach (var kvp in joins)
                    {
                        kvp.Value.compileEquivalentFields(equivFields, aliasName, kvp.Key);
                    }

                    if (equivFields.Count == 0)
                        equivFields = null;
                }
                queryList.generateWhereForSubquery(db, parentQuery, this.aliasName, out errors,
                    equivFields);
            }
        }

        /// <summary>
        /// Builds a throwaway query, SELECT * FROM result001, against a scratch database holding a
        /// clone of the dynamic table's schema. The parent's WHERE then moves the conditions that
        /// apply to this alias into that query, and the WHERE it ends up with is returned. The
        /// result is null when the table is not dynamic, when the parent has no WHERE, or on error,
        /// with errors telling the error case apart.
        /// </summary>
        public WhereExpression getDynamicTableWhere(InMemoryDatabase db, InMemoryQuery parentQuery, out string errors)
        {
            errors = "";
            if (qtt == QueryTableType.DYNAMIC_TABLE)
            {
                InMemoryQuery derivedQuery = new InMemoryQuery();

                QueryTable table = new QueryTable();
                table.setTableName("result001");
                table.setAliasName("result001");
                derivedQuery.addTable(table);
                SelectColumn sc = new SelectColumn();
                Expression exp = new Expression();
                exp.setSelectAll();
                sc.setSimpleExpression(exp);
                derivedQuery.addColumn(sc);

                WhereExpression where = parentQuery.getWhere();
                if (where != null)
                {
                    DynamicTable dt = db.getDynamicTable(tableName);
                    if (dt == null)
                    {
                        errors = "Could not find dynamic table " + tableName;
                        return null;
                    }
                    InMemoryTable fakeResultTable = InMemoryTable.Clone(dt.schemaTable);
                    fakeResultTable.setTableName("result001");
                   
                    InMemoryDatabase newdb = new InMemoryDatabase();
                    newdb.add("result001", fakeResultTable);

                    derivedQuery.handleSelectAllNodes(newdb);

                    where.generateWhereForSubquery(newdb, aliasName, derivedQuery, out errors);

                    if (errors.Length > 0)
                        return null;

                    WhereExpression newWhere =
                        derivedQuery.getWhere();

                    return newWhere;
                }

                return null;
            }

            return null;
        }

        /// <summary>
        /// The lookup ignores case, following the dictionary's comparer, and returns null when this
        /// table has no join to that alias.
        /// </summary>
        public QueryJoin getJoin(string aliasName)
        {
            QueryJoin join = null;
            if (this.joins.ContainsKey(aliasName))
            {
                join = this.joins[aliasName];
            }
            return join;
        }

        /// <summary>
        /// True only when the query has at least one table, both this entry and the query's first
        /// table are plain TABLEs, and their names match ignoring case. For example, updating
        /// Orders FROM a query whose first table is orders passes.
        /// </summary>
        public bool validateUpdateFrom(InMemoryQuery query)
        {

            if (query.getTables().Count == 0)
                return false;

            QueryTable qt = query.getTable(0);
            if ((this.qtt != QueryTableType.TABLE) ||
                (qt.qtt != QueryTableType.TABLE))
                return false;

            if (string.Compare(tableName, qt.getTableName(), StringComparison.OrdinalIgnoreCase) != 0)
                return false;

            return true;
        }

        public string compileExpData(InMemoryDatabase db, InMemoryQuery q)
        {
            foreach (QueryJoin join in this.joins.Values)
            {
                string errors = join.compileExpData(db, q);
                if (errors.Length > 0)
                    return errors;
            }
            return "";
        }

        /// <summary>
        /// Tries to narrow a large clustered-index scan by looking up the matching keys through a
        /// small joined table. It gives up, leaving the helper unchanged, when ranges are already
        /// set, when the column has fewer than 100000 rows, or when any join is FULL OUTER or
        /// RIGHT. Only the first join that involves the index field is tried. Any failure returns
        /// quietly, though errors may hold execute's message.
        /// </summary>
        public void compileClusteredIndexJoinHelper(InMemoryDatabase db, InMemoryQuery query,
            ClusteredIndexHelper clusteredIndexHelper,
            out string errors,
            out string debugText,
            CancellationToken token)
        {
            errors = "";
            debugText = "";

            if (clusteredIndexHelper.ranges.Count > 0)
                return;                

            if (clusteredIndexHelper.column.getRowCount() < 100000)
                return;

            foreach (QueryJoin join in this.joins.Values)
            {
                if (join.getJoinType() == JoinType.FULL_OUTER ||
                    join.getJoinType() == JoinType.RIGHT)
                    return;
            }

            foreach (QueryJoin join in joins.Values)
            {
                if (join.containsClusteredIndex(clusteredIndexHelper))
                {
                    string alternateTableAlias = join.getAlternateTableAlias(clusteredIndexHelper.table_alias);
                    QueryField alternateqf = join.getAlternateQF(clusteredIndexHelper.queryField);

                    string joinTableName = query.getQueryTableFromAlias(alternateTableAlias).getTableName();
                    InMemoryTable joinedTable = db.getTable(joinTableName);

                    // The partner must have at most a quarter as many rows as the index column.
                    // For a 200000-row column, 60000 partner rows (240000) stops here and 40000
                    // rows (160000) continues. The 4L keeps the multiplication in 64 bits.
                    if (4L * (joinedTable.rowCount) > clusteredIndexHelper.column.getRowCount())
                        return;

                    InMemoryQuery joinQuery = query.generateClusteredJoinQuery(clusteredIndexHelper, 
                        alternateTableAlias, alternateqf);
                    if (joinQuery == null)
                        return;

                    InMemoryTable resultTable = db.execute(joinQuery.ToString(), (ConcurrentDictionary<string, ImpVar>)null, out errors, token);

                    if (errors.Length > 0 || resultTable == null)
                        return;

                    if (resultTable.rowCount > 0)
                    {
                        // A cross-reference of more than five million rows is not attached.
                        if (resultTable.rowCount > 5000000)
                            return;

                        resultTable.getColumn(0).addXrefToClusteredIndex(clusteredIndexHelper);
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Replaces the query list and sets the kind to SUBQUERY but keeps the alias; origQueryList
        /// is left as it was.
        /// </summary>
        public void resetQueryList(QueryList newQueryList)
        {
            this.qtt = QueryTableType.SUBQUERY;
            this.queryList = newQueryList;
        }

        /// <summary>
        /// Emits C# source text for non-aggregating queries only, and "" otherwise. For kk=2 it
        /// produces "int[][] t_rownum2 = new int[no2DArrayBuckets][];".
        /// </summary>
        public string constructInitalizerCodeFragment(InMemoryDatabase db, InMemoryQuery query, int kk)
        {
            string sb = "";

            string intString = "int";

            if (query.isAggregative() == false)
            {
                sb += intString + "[][] t_rownum" + kk.ToString() + " = new " + intString + "[no2DArrayBuckets][];";
            }
            return sb;
        }

        /// <summary>
        /// Emits one generated C# statement for non-aggregating queries. For stemName "rownum",
        /// kk=2 and indexVar "i" it gives "int  [] rownum2=t_rownum2[i];". assignOnly drops the
        /// "[]", giving "int  rownum2=...", and assignNull replaces the right side with "null;".
        /// </summary>
        public string constructParallelSetup(InMemoryDatabase db, InMemoryQuery query, AggFields aggFields, 
            int kk,
            string stemName,
            string indexVar, bool isReductionStep, bool assignOnly, bool assignNull)
        {
            string sb = "";

            string intString = "int";
            string arrayAndRowString = assignOnly ? " " : " [] ";
            if (query.isAggregative() == false)
            {
                sb += intString + " "+ arrayAndRowString + stemName + kk.ToString() + "=" +
                            (assignNull ? "null;" : "t_" + stemName + kk.ToString() + "[" + indexVar + "];");
            }
            return sb;
        }

        public string getCodeFragment(InMemoryDatabase db, InMemoryQuery q)
        {
            return q.genTableCounter(aliasName);
        }

        /// <summary>
        /// After compileSubqueries or substituteVars, this can be a generated temp-table name
        /// rather than the name written in the query.
        /// </summary>
        string tableName;
        string aliasName;
        bool partitioned;
        QueryTableType qtt;
        /// <summary>
        /// Position of this table within its query. compileInnerJoined uses it to index the
        /// innerJoined array.
        /// </summary>
        int index;
        public bool drivingTable;
        public bool nullsFromJoin;
        public bool isDrivingTableOrPartOfInnerJoinChain;
        /// <summary>
        /// Cleared by every path in compileSubqueries that produces a per-run or non-cachable
        /// table.
        /// </summary>
        public bool isCachable = true;
        
        string functionName;
        List<Expression> functionParameters;
        /// <summary>
        /// Null for TABLE entries after materialization. origQueryList keeps the old list or a
        /// fresh list that holds only the temp tables to drop.
        /// </summary>
        QueryList queryList;
        QueryList origQueryList;
        PivotTable pivotTable;
        /// <summary>
        /// Set by addJoin when an alias is missing or does not match, holding only the most recent
        /// message.
        /// </summary>
        public string parseError;

        //contains the actual token tables joined to
        Dictionary<string, QueryJoin> joins = new Dictionary<string, QueryJoin>(StringComparer.OrdinalIgnoreCase);
    }
}
