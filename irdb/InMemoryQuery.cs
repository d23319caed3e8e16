/*
 * Holds one parsed SQL statement and rewrites it in place before it runs: the select list, the
 * tables and their joins, WHERE, GROUP BY or grouping sets, HAVING, ORDER BY, LIMIT and the cache
 * flags. Callers fill it through the add and set methods, substitute views, parameters and
 * variables, and then call compileSubqueries, which resolves joins, expands SELECT *, compiles the
 * fields each clause uses into expfields and compiles nested subqueries. The partitioned, group-by
 * and balance refactorings run further helper queries through the database and can replace the
 * table list with a single wrapper subquery whose results the outer query aggregates again. The
 * queryDB map from table name to InMemoryTable is state shared by nearly every lookup, and
 * getColumn throws while it is empty, so it must be filled before compilation. GenHashSql turns
 * the current state back into SQL text, which is used both for logging and for executing the
 * helper queries.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Collections.Concurrent;
using System.Linq;
using System.Text;
using System.Threading;
using irdb.DictionarySlim;

namespace irdb
{
    /// <summary>
    /// A mutable query tree whose lists and clauses are changed in place by the compile and
    /// refactor methods, so the state after compileSubqueries differs from the parsed state.
    /// </summary>
    public class InMemoryQuery
    {
        /// <summary>
        /// Copies a query so that a refactoring can change the copy while keeping the source.
        /// Tables, select columns, group-by expressions, grouping sets, order fields, WHERE and
        /// HAVING go through each type's own Clone, and scalar flags are assigned. groupComplexity
        /// and volatileColumns are not copied, so the copy starts UNCOMPILED and recomputes its
        /// group complexity on the first getGroupComplexity call. A null source gives null.
        /// </summary>
        public static InMemoryQuery Clone(InMemoryQuery source)
        {
            if (source == null)
            {
                return null;
            }

            InMemoryQuery instance = new InMemoryQuery();
            foreach (QueryTable table in source.tables)
            {
                // Each table is cloned with the new instance passed as the owning query, so the
                // cloned table is tied to the copy.
                instance.tables.Add(QueryTable.Clone(table, instance));
            }

            foreach (SelectColumn column in source.columns)
            {
                instance.columns.Add(SelectColumn.Clone(column));
            }

            foreach (Expression expression in source.groupby)
            {
                instance.groupby.Add(Expression.Clone(expression));
            }

            // Grouping sets are cloned whole; the withGroupingSets flag that says whether they are
            // used is copied further down.
            instance.groupingSets = GroupingSets.Clone(source.groupingSets);

            foreach (OrderField orderField in source.orderby)
            {
                instance.orderby.Add(OrderField.Clone(orderField));
            }

            instance.where = WhereExpression.Clone(source.where);
            instance.having = WhereExpression.Clone(source.having);

            // Flags and limits are plain value copies; queryCreatedTime is copied too, so lazily
            // loaded columns touched by the copy get the same access stamp as the source.
            instance.noCache = source.noCache;
            instance.cacheSetExplicitly = source.cacheSetExplicitly;
            instance.isCachable = source.isCachable;
            instance.startRowLimit = source.startRowLimit;
            instance.endRowLimit = source.endRowLimit;
            instance.inSubQueryCount = source.inSubQueryCount;
            instance.statementType = source.statementType;
            instance.intoTable = source.intoTable;
            instance.isAgg_setup = source.isAgg_setup;
            instance.isAgg = source.isAgg;
            instance.canApplyLimitOptimToAggQueries = source.canApplyLimitOptimToAggQueries;
            instance.distinct = source.distinct;
            instance.metadataQuery = source.metadataQuery;
            instance.recursive = source.recursive;
            instance.withRollup = source.withRollup;
            instance.withGroupingSets = source.withGroupingSets;
            instance.queryCreatedTime = source.queryCreatedTime;

            instance.ignoreDeleted = source.ignoreDeleted;
            instance.preserveTemp = source.preserveTemp;

            foreach (string tempTableToDrop in source.tempTablesToDrop)
            {
                instance.tempTablesToDrop.Add(tempTableToDrop);
            }

            foreach (string extraConstant in source.extraConstants)
            {
                instance.extraConstants.Add(extraConstant);
            }

            // Only the keys of xrefConstSetup are registered again through GetOrAddValueRef;
            // whatever the source holds against each key is not read, and the out flag is ignored.
            foreach (string val in source.xrefConstSetup.Keys)
            {
                bool ignore;
                instance.xrefConstSetup.GetOrAddValueRef(val, out ignore);
            }

            // Each compiled field is cloned under the same key, so the copy can rewrite its fields
            // without touching the source's expfields.
            foreach (string expKey in source.expfields.Keys)
            {
                instance.expfields.Add(expKey, QueryField.Clone(source.expfields[expKey]));
            }

            foreach (string oldKey in source.oldExpFieldNames.Keys)
            {
                instance.oldExpFieldNames.Add(oldKey, source.oldExpFieldNames[oldKey]);
            }

            // queryDB entries are copied by reference: the copy gets a new dictionary but points
            // at the same InMemoryTable objects as the source.
            foreach (KeyValuePair<string, InMemoryTable> pair in source.queryDB)
            {
                instance.queryDB.Add(pair.Key, pair.Value);
            }

            return instance;            
        }


        /// <summary>
        /// Table order matters: getDrivingTables, getAliasIndex and FromClauseToString work on
        /// positions in this list, while addTable also stores Count after the add (a 1-based
        /// number) as each table's own index.
        /// </summary>
        public List<QueryTable> tables = new List<QueryTable>();
        private List<SelectColumn> columns = new List<SelectColumn>();
        private List<Expression> groupby = new List<Expression>();
        /// <summary>
        /// Used only while withGroupingSets is true; GenHashSql then prints these sets instead of
        /// the plain groupby list.
        /// </summary>
        private GroupingSets groupingSets = new GroupingSets();
        /// <summary>
        /// Cached result of compileGroupComplexity; UNCOMPILED means getGroupComplexity must
        /// compute it again, which is why permuteSimpleDistinct resets it after changing GROUP BY.
        /// </summary>
        private GroupComplexity groupComplexity = GroupComplexity.UNCOMPILED; 
        private List<OrderField> orderby = new List<OrderField>();
        private WhereExpression where = null;
        private WhereExpression having = null;
        /// <summary>
        /// Starts from the database-wide default, then each add or set method turns it on when the
        /// added part holds a query that is not cachable.
        /// </summary>
        private bool noCache = InMemoryDatabase.defaultQueriesToNoCache;
        /// <summary>
        /// True only after setNoCacheExplicitly or setCacheExplicitly; GenHashSql prints CACHE or
        /// NOCACHE only when it is set.
        /// </summary>
        public bool cacheSetExplicitly = false; 
        public bool isCachable = true;
        /// <summary>
        /// startRowLimit is 1-based and endRowLimit of -1 means no limit; GenHashSql prints "LIMIT
        /// start-1,end", so start 11 and end 10 give " LIMIT 10,10".
        /// </summary>
        private int startRowLimit = 1;
        private int endRowLimit = -1;
        /// <summary>
        /// Stamped on every already loaded column the query reads when lazy readers are active, so
        /// load-time bookkeeping uses the query's creation time rather than the time of
        /// compilation.
        /// </summary>
        public DateTime queryCreatedTime = DateTime.UtcNow;
        private bool recursive = false;
        public int inSubQueryCount = 0;

        /// <summary>
        /// Anything other than SELECT is printed by GenHashSql as DELETE.
        /// </summary>
        public StatementType statementType = StatementType.SELECT;
        public string intoTable = null;

        /// <summary>
        /// Keyed by constant setup code text through addExtraConstant, so two variable names with
        /// identical setup code share one entry.
        /// </summary>
        public DictionaryInt4<string> xrefConstSetup = new DictionaryInt4<string>(2);
        /// <summary>
        /// Variable names already registered through addExtraConstant, used to reject a second
        /// registration of the same name.
        /// </summary>
        private HashSet<string> extraConstants = new HashSet<string>();

        /// <summary>
        /// Every field the clauses use once compiled, keyed case-insensitively by
        /// QueryField.ToString(); compileExpFields fills it and setAliasInExpFields rebuilds it
        /// under aliased names.
        /// </summary>
        Dictionary<string, QueryField> expfields = new Dictionary<string, QueryField>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Maps a field's ToString() before setAliasInExpFields gave it a table alias to its
        /// ToString() afterwards, so lookups by the unaliased name in getColumnIndexFromQF and
        /// getUniqueName still find the compiled field.
        /// </summary>
        Dictionary<string, string> oldExpFieldNames = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

	    /// <summary>
	    /// Tables this query reads, keyed case-insensitively by table name; clones share the
	    /// InMemoryTable objects, and addTableToQueryDB keeps the first table registered under a
	    /// name.
	    /// </summary>
	    public Dictionary<string, InMemoryTable> queryDB
                                        = new Dictionary<string, InMemoryTable>(StringComparer.OrdinalIgnoreCase);
	    /// <summary>
	    /// Temp tables dropped by dropTempTables unless the query preserves temp tables.
	    /// </summary>
	    public List<string> tempTablesToDrop = new List<string>();

        /// <summary>
        /// Columns released by dropTempTables back to their table's free volatile list; each entry
        /// is a clone of the field passed in.
        /// </summary>
        public List<QueryField> volatileColumns = new List<QueryField>();

        /// <summary>
        /// isAggregative computes isAgg once and sets isAgg_setup so later calls return the cached
        /// answer.
        /// </summary>
        private bool isAgg_setup; 
        private bool isAgg;
        private bool distinct = false;
        /// <summary>
        /// Set only inside isAggregative, and only on its first computation; applyAggLimitStop
        /// reports it.
        /// </summary>
        private bool canApplyLimitOptimToAggQueries = false;

        private bool ignoreDeleted = false;
        private bool preserveTemp = false;

        private bool metadataQuery = false;
        public bool withRollup = false;
        public bool withGroupingSets = false;

        public InMemoryQuery()
        {
        }

        /// <summary>
        /// Returns the live list, not a copy, so callers that add or remove columns change this
        /// query directly; getColumns returns the same list.
        /// </summary>
        public List<SelectColumn> getSelectFields()
        {
            return this.columns;
        }

        public Dictionary<string, QueryField> getExpFields()
        {
            return this.expfields;
        }

        public List<SelectColumn> getColumns()
        {
            return this.columns;
        }

        public int getColumnCount()
        {
            return this.columns.Count;
        }

        /// <summary>
        /// Collects only the bare field name of each compiled field, dropping any alias, so fields
        /// with the same name from two tables appear twice.
        /// </summary>
        public List<string> getExpFieldsAsListString()
        {
            List<string> list = new List<string>();
            foreach (QueryField field in this.expfields.Values)
            {
                list.Add(field.field);
            }
            return list;
        }

        public List<OrderField> getOrderBy()
        {
            return this.orderby;
        }

        public void setEndLimit(int p_Endlimit)
        {
            this.endRowLimit = p_Endlimit;
        }

        public int getEndLimit()
        {
            return this.endRowLimit;
        }

        /// <summary>
        /// The -1 sentinel alone decides this, so a stored end of 0 still counts as a limit.
        /// </summary>
        public bool containLimit()
        {
            return this.endRowLimit != -1;
        }

        public void setStartLimit(int p_Startlimit)
        {
            this.startRowLimit = p_Startlimit;
        }

        public int getStartLimit()
        {
            return this.startRowLimit;
        }
	
        public List<Expression> getGroupBy()
        {
            return this.groupby;
        }

        public bool isDistinct()
        {
            return this.distinct;
        }

        public List<QueryTable> getTables()
        {
            return this.tables;
        }

        /// <summary>
        /// Assigns a new empty list instead of clearing, so anyone holding the old list, such as a
        /// query that received it through setTables, keeps its tables.
        /// </summary>
        public void clearTables()
        {
            this.tables = new List<QueryTable>();
        }

        public List<string> getTablesAsStringList()
        {
            List<string> list = new List<string>();
            foreach (QueryTable table in this.tables)
            {
                list.Add(table.getTableName());
            }
            return list;
        }

        /// <summary>
        /// Matches on table name, not alias, and returns the first hit, so with a self-join the
        /// first occurrence of the table is returned; null when no table has that name.
        /// </summary>
        public QueryTable getQueryTable(string tableName)
        {
            foreach (QueryTable table in this.tables)
            {
                if (string.Compare(table.getTableName(), tableName, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return table;
                }
            }
            return null;
        }

        /// <summary>
        /// expfields is emptied before compiling so fields dropped by an earlier rewrite do not
        /// stay; oldExpFieldNames is kept, so lookups by old unaliased names keep working.
        /// </summary>
        public void recompileExpFields(InMemoryDatabase db, out string errors, bool validateQF)
        {
            this.expfields = new Dictionary<string, QueryField>(StringComparer.OrdinalIgnoreCase);
            this.compileExpFields(db, out errors, validateQF);
            int length = errors.Length;
        }

        public bool isNoCache()
        {
            return this.noCache;
        }

        /// <summary>
        /// Only the WHERE clause is searched for correlated fields in this second pass; the select
        /// list is not visited here.
        /// </summary>
        public void compileCorrelatedExpFieldsL2(InMemoryDatabase db, InMemoryQuery parentQ, Dictionary<string, QueryField> correlatedExpfields)
        {
            if (this.where != null)
            {
                this.where.compileCorrelatedExpFieldsL2(db, this, parentQ, correlatedExpfields);
            }
        }

        /// <summary>
        /// Default overload; it lets the compiled fields have their indexes set.
        /// </summary>
        public void compileExpFields(InMemoryDatabase db, out string errors, bool validateQF)
        {
            this.compileExpFields(db, out errors, validateQF, true);
        }

        /// <summary>
        /// Compiles the select list, WHERE, GROUP BY, table joins, ORDER BY and grouping sets in
        /// that order into expfields, stopping at the first part that reports an error. The output
        /// names of the select list are gathered on the way so that ORDER BY can fall back to them.
        /// </summary>
        public void compileExpFields(InMemoryDatabase db, out string errors, bool validateQF, bool setQueryFieldIndexes)
        {
            errors = "";
            // Output name to first select column with that name; later duplicates are ignored, so
            // an ORDER BY alias binds to the first column.
            Dictionary<string, SelectColumn> dictionary = new Dictionary<string, SelectColumn>(StringComparer.OrdinalIgnoreCase);
            foreach (SelectColumn column in this.columns)
            {
                column.compileExpFields(db, this, this.expfields, out errors, validateQF, setQueryFieldIndexes);
                if (errors.Length > 0)
                {
                    return;
                }
                string key = column.getOutputName();
                if (key != null && !dictionary.ContainsKey(key))
                {
                    dictionary.Add(key, column);
                }
            }
            if (this.where != null)
            {
                this.where.compileExpFields(db, this, this.expfields, out errors, validateQF, setQueryFieldIndexes);
                if (errors.Length > 0)
                {
                    return;
                }
            }
            foreach (Expression expression in this.groupby)
            {
                expression.compileExpFields(db, this, this.expfields, out errors, validateQF, setQueryFieldIndexes);
                if (errors.Length > 0)
                {
                    return;
                }
            }
            foreach (QueryTable table in this.tables)
            {
                table.compileExpFields(db, this, this.expfields, out errors, validateQF, setQueryFieldIndexes);
                if (errors.Length > 0)
                {
                    return;
                }
            }
            // If an ORDER BY term fails to compile, is a plain unaggregated field without a table
            // alias and matches a select output name, it is replaced by a clone of that select
            // column and the error is cleared. Example: SELECT a+b AS total FROM t ORDER BY total
            // fails to find a table field total, so the order term becomes a copy of a+b AS total
            // and compilation goes on.
            foreach (OrderField field in this.orderby)
            {
                field.compileExpFields(db, this, this.expfields, out errors, validateQF, setQueryFieldIndexes);
                if (errors.Length > 0)
                {
                    SelectColumn column2 = field.field;
                    if (column2.getAggOp() == AggOp.NONE && column2.isDBField())
                    {
                        QueryField dBFIeld = column2.getDBFIeld();
                        if ((dBFIeld.table_alias == null) && dictionary.ContainsKey(dBFIeld.field))
                        {
                            field.field = SelectColumn.Clone(dictionary[dBFIeld.field]);
                            errors = "";
                        }
                    }
                    if (errors.Length > 0)
                    {
                        return;
                    }
                }
            }
            // Grouping sets compile last, and any error they give is left in the out parameter for
            // the caller.
            this.groupingSets.compileExpFields(db, this, this.expfields, out errors, validateQF, setQueryFieldIndexes);
            if (errors.Length > 0)
            {
            }
        }

        /// <summary>
        /// Gives every plain field without an alias the alias of the single table that has it. A
        /// field found in no table, or in more than one, ends the method with an error and leaves
        /// expfields as it was. The new name is recorded in oldExpFieldNames, and expfields is
        /// rebuilt keyed by the aliased names; duplicates that now share a name collapse into one,
        /// and fields that carry an expression are not copied into the new dictionary.
        /// </summary>
        public void setAliasInExpFields(InMemoryDatabase db, out string errors)
        {
            errors = "";
            Dictionary<string, QueryField> dictionary = new Dictionary<string, QueryField>(StringComparer.OrdinalIgnoreCase);
            foreach (QueryField field3 in this.expfields.Values)
            {
                if (field3.exp == null)
                {
                    if (field3.table_alias == null)
                    {
                        bool flag = false;
                        string table_alias = null;
                        // Every table is checked instead of stopping at the first match, because a
                        // second match is what makes the reference ambiguous.
                        foreach (QueryTable table in this.tables)
                        {
                            if (table.containsField(db, this, field3))
                            {
                                if (flag)
                                {
                                    errors = "Ambiguous Column " + field3.field + " in Query";
                                    return;
                                }
                                flag = true;
                                table_alias = table.getAliasName();
                            }
                        }
                        if (!flag)
                        {
                            errors = "Could not find column " + field3.field + " in list of tables";
                            return;
                        }
                        // The name is taken before and after setting the alias so both forms can
                        // be paired in oldExpFieldNames.
                        string str3 = field3.ToString();
                        field3.table_alias = table_alias;
                        this.oldExpFieldNames.Add(str3, field3.ToString());
                    }
                    string fieldName = field3.ToString();
                    if (!dictionary.ContainsKey(fieldName))
                    {
                        dictionary.Add(fieldName, field3);
                    }
                }
            }
            // Replaces the whole dictionary, so fields dropped above are no longer compiled fields
            // of this query.
            this.expfields = dictionary;
        }

        /// <summary>
        /// The added column can turn on noCache. The guard skips this only when NOCACHE was already
        /// set explicitly; an explicit CACHE (noCache false, cacheSetExplicitly true) is still
        /// overridden by a column holding an uncachable query. The same rule is used by the other
        /// add and set methods.
        /// </summary>
        public void addColumn(SelectColumn column)
        {
            this.columns.Add(column);
            if ((column != null) && column.containsNoCacheQuery() && (!noCache || !cacheSetExplicitly))
            {
                this.setNoCache();
            }
        }

        /// <summary>
        /// Hidden columns are evaluated like any other column; setupOrderByPositions and the HAVING
        /// and OVER setups use them to carry values the visible select list lacks.
        /// </summary>
        public void addHiddenColumn(SelectColumn column)
        {
            column.setHidden();
            this.addColumn(column);
        }

        /// <summary>
        /// Variant used when the query has ROLLUP or grouping sets, through setHiddenCA instead of
        /// setHidden.
        /// </summary>
        public void addHiddenColumnCA(SelectColumn column)
        {
            column.setHiddenCA();
            this.addColumn(column);
        }

        /// <summary>
        /// The stored index is Count after the add, so the first table gets 1; getTableAliasToken
        /// and the table counter names are built from that number. A table added here starts as a
        /// driving table until addJoinBetweenExistingTables says otherwise.
        /// </summary>
        public void addTable(QueryTable table)
        {
            this.tables.Add(table);
            table.setIndex(this.tables.Count);
            table.drivingTable = true;
            if ((table != null) && table.containsNoCacheQuery() && (!noCache || !cacheSetExplicitly))
            {
                this.setNoCache();
            }
        }

        /// <summary>
        /// Returns 0-based positions in the table list, unlike getIndex, which is 1-based for
        /// tables added through addTable.
        /// </summary>
        public List<int> getDrivingTables()
        {
            int index = 0;
            List<int> list = new List<int>();
            foreach (QueryTable table in this.tables)
            {
                if (table.drivingTable)
                {
                    list.Add(index);
                }
                index++;
            }
            return list;
        }

        /// <summary>
        /// True only when a WHERE exists and reports itself as the false clause, which
        /// setupMetadataOutput installs to get columns without rows.
        /// </summary>
        public bool containsDummyWhere()
        {   
            if (where == null )
            {
                return false;
            }

            return where.isFalseClause();
        }
        public void setTables(List<QueryTable> tables)
        {
            this.tables = tables;
        }

        /// <summary>
        /// Adds a table reached through a join. It does not set drivingTable, and the join is
        /// stored on both the new table and on the table at its other end, found through
        /// getAlternateTableAlias. That two-sided storage is what FromClauseToString and
        /// getConnectedAliases walk.
        /// </summary>
        public void addTable(QueryTable table, QueryJoin join)
        {
            this.tables.Add(table);
            if ((table != null) && table.containsNoCacheQuery() && (!noCache || !cacheSetExplicitly))
            {
                this.setNoCache();
            }
            table.addJoin(join);
            table.setIndex(this.tables.Count);
            QueryTable queryTableFromAlias = this.getQueryTableFromAlias(join.getAlternateTableAlias(table.getAliasName()));
            if (queryTableFromAlias != null)
            {
                queryTableFromAlias.addJoin(join);
            }
        }

        /// <summary>
        /// Joins two tables already in the list; the parent alias must exist, since its table is
        /// used without a null check. The other table stops being a driving table because it is now
        /// reached through this join, so FROM clause printing and the compile passes start only
        /// from the parent side.
        /// </summary>
        public void addJoinBetweenExistingTables(string parentTableAlias, QueryJoin join)
        {
            this.getQueryTableFromAlias(parentTableAlias).addJoin(join);
            QueryTable queryTableFromAlias = this.getQueryTableFromAlias(join.getAlternateTableAlias(parentTableAlias));
            if (queryTableFromAlias != null)
            {
                queryTableFromAlias.addJoin(join);
                queryTableFromAlias.drivingTable = false;
            }
        }

        /// <summary>
        /// Setting withGroupingSets makes GenHashSql print GROUPING SETS and isCompoundAggregate
        /// return true, which makes setupOrderByPositions use addHiddenColumnCA.
        /// </summary>
        public void addGroupingSet(List<Expression> newGroupingSet)
        {   
            this.groupingSets.addGroupingSet(newGroupingSet);
            this.withGroupingSets = true;
        }

        /// <summary>
        /// Skips expressions whose text matches one already present, compared without case, so
        /// GROUP BY a, A keeps one entry. The no-cache check runs only when the expression is
        /// actually added.
        /// </summary>
        public void addGroupField(Expression newGroup)
        {
            string newExpStr = newGroup.ToString();
            foreach (Expression expression in this.groupby)
            {
                if (string.Compare(newExpStr, expression.ToString(), StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return;
                }
            }
            this.groupby.Add(newGroup);
            if ((newGroup != null) && newGroup.containsNoCacheQuery() && (!noCache || !cacheSetExplicitly))
            {
                this.setNoCache();
            }
        }

        /// <summary>
        /// Compares expression text case-insensitively (the true argument ignores case) and returns
        /// the 0-based select position, or -1 when no column has that expression.
        /// </summary>
        public int getColumnIndex(Expression exp)
        {
            string expStr = exp.ToString();

            for (int i = 0; i < this.columns.Count; i++)
            {
                if (string.Compare(this.columns[i].ExpString(), expStr, true) == 0)
                {
                    return i;
                }
            }

            return -1;
        }

        public bool containsDestVariable()
        {
            foreach (SelectColumn column in columns)
            {
                if (column.containsDestVariable())
                {
                    return true;
                }
            }

            return false;
        }

        public bool isRecursive()
        {
            return this.recursive;
        }

        public void setRecursive()
        {
            this.recursive = true;
        }

        public void setWithRollup()
        {
            this.withRollup = true;
        }

        /// <summary>
        /// True for ROLLUP or grouping sets, the two forms where one query gives rows at several
        /// grouping levels.
        /// </summary>
        public bool isCompoundAggregate()
        {
            return this.withRollup || this.withGroupingSets;
        }

        /// <summary>
        /// The field is stored as given, not cloned, so later changes to that select column also
        /// change the ORDER BY term.
        /// </summary>
        public void addOrderField(SelectColumn fieldName, OrderDir dir, string collation)
        {
            OrderField field = new OrderField();
            field.field = fieldName;
            field.dir = dir;
            field.collation = collation;
            this.orderby.Add(field);
            if ((fieldName != null) && fieldName.containsNoCacheQuery() && (!noCache || !cacheSetExplicitly))
            {
                this.setNoCache();
            }
        }

        /// <summary>
        /// Gives each ORDER BY term the select-list position it sorts on. It first looks for a
        /// column with the same expression text, then for one whose output name equals that text,
        /// and otherwise appends the term as a hidden column. Example: SELECT a, b FROM t ORDER BY
        /// c finds no match, so c is appended hidden and gets position 2. The returned string is
        /// empty on every path.
        /// </summary>
        public System.String setupOrderByPositions()
        {
            // for every field in orderby list find the position of it in the select list.
            // if there is no position create a hidden field.
            string err = "";
            foreach (OrderField field2 in this.orderby)
            {
                string expStr = field2.field.ExpString();
                int index = 0;
                bool flag = false;
                foreach (SelectColumn column in this.columns)
                {
                    if (string.Compare(column.ExpString(), expStr, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        field2.colPosition = index;
                        flag = true;
                        break;
                    }
                    index++;
                }
                if (!flag)
                {
                    // index is counted again over the whole list in this second search, so if
                    // nothing matches it equals the column count, which is exactly the position of
                    // the hidden column added next.
                    index = 0;
                    foreach (SelectColumn column2 in this.columns)
                    {
                        if (string.Compare(column2.getOutputName(), expStr, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            field2.colPosition = index;
                            flag = true;
                            break;
                        }
                        index++;
                    }
                    if (!flag)
                    {
                        if (isCompoundAggregate())
                        {
                            this.addHiddenColumnCA(field2.field);
                        }
                        else
                        {
                            this.addHiddenColumn(field2.field);
                        }
                        field2.colPosition = index;
                        flag = true;
                    }
                }
            }
            return err;
        }

        /// <summary>
        /// Makes every aggregate used in HAVING available as a select output and rewrites HAVING to
        /// use those outputs. An aggregate whose text matches a select column maps to that column's
        /// output name; any other one is added as a hidden column named __having__1, __having__2
        /// and so on, and recompileExpFields is set because the select list grew. Example: HAVING
        /// SUM(x) &gt; 10 with SELECT g, SUM(x) AS s maps SUM(x) to s, while HAVING COUNT(*) &gt; 1
        /// with no such column adds __having__1.
        /// </summary>
        public string setupHavingAggExpressions(InMemoryDatabase db, out bool recompileExpFields)
        {
            // make sure all agg expressions from having are present in select fields
            string err = "";
            recompileExpFields = false;
            if (having != null)
            {
                Dictionary<string, AggExpression> aggExps = new Dictionary<string, AggExpression>();
                Dictionary<string, string> havingAgg2SelectAgg = new Dictionary<string, string>();
                having.compileAggExpressions(db, this, aggExps, out err);
                if (err.Length > 0) return err;
                // The counter starts at 1 on each call, so the hidden names are unique only within
                // one call.
                int counter = 1;
                foreach (string havingExpressionString in aggExps.Keys)
                {
                    bool advance = false;
                    foreach (SelectColumn select in columns)
                    {
                        if (string.Compare(select.ExpString(), havingExpressionString, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            havingAgg2SelectAgg.Add(havingExpressionString, select.getOutputName());
                            advance = true;
                            break;
                        }
                    }

                    if (!advance)
                    {
                        SelectColumn tempSC = new SelectColumn();
                        tempSC.setAggExpression(aggExps[havingExpressionString]);
                        tempSC.setOutputName("__having__" + counter);
                        counter++;
                        recompileExpFields = true;
                        this.addHiddenColumn(tempSC);

                        havingAgg2SelectAgg.Add(havingExpressionString, tempSC.getOutputName());
                    }
                }
                // The rewrite is applied only after every aggregate has an output name, so HAVING
                // is changed in one step.
                if (havingAgg2SelectAgg.Count > 0)
                {
                    having.substituteAggExpressions(havingAgg2SelectAgg);
                }               
            }

            return err;            
        }

        /// <summary>
        /// Gathers the aggregate expressions used inside OVER clauses of the select list and adds a
        /// hidden __over__N column for each one that no select column already computes, setting
        /// recompileExpFieldsOver when it adds any. The returned string is empty on every path.
        /// </summary>
        public string setupOverAggExpressions(out bool recompileExpFieldsOver)
        {
            // make sure all agg expressions from over clauses are present in select fields
            string err = "";
            recompileExpFieldsOver = false;
            Dictionary<string, AggExpression> aggExps = new Dictionary<string, AggExpression>();
            Dictionary<string, string> overAgg2SelectAgg = new Dictionary<string, string>();

            foreach (SelectColumn inSelect in columns)
            {
                inSelect.compileOverAggExpressions(aggExps);
            }

            int counter = 1;
            foreach (string overExpressionString in aggExps.Keys)
            {
                bool advance = false;
                foreach (SelectColumn inSelect in columns)
                {
                    if (string.Compare(inSelect.ExpString(), overExpressionString, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        overAgg2SelectAgg.Add(overExpressionString, inSelect.getOutputName());
                        advance = true;
                        break;
                    }
                }

                if (!advance)
                {
                    SelectColumn tempSC = new SelectColumn();
                    tempSC.setAggExpression(aggExps[overExpressionString]);
                    tempSC.setOutputName("__over__" + counter);
                    counter++;
                    recompileExpFieldsOver = true;
                    this.addHiddenColumn(tempSC);

                    overAgg2SelectAgg.Add(overExpressionString, tempSC.getOutputName());
                }
            }


            return err;
        }

        /// <summary>
        /// Gives every select column a unique output name. Unnamed columns get Expr1, Expr2 and so
        /// on, and a name already taken is replaced by the next ExprN, with one counter shared by
        /// both cases. Example: columns named Expr1 and then one with no name: the first keeps
        /// Expr1, the second tries Expr1, finds it taken and becomes Expr2.
        /// </summary>
        public void prepareColumnNames()
        {
            int counter = 1;
            Dictionary<String, int> names = new Dictionary<String, int>(StringComparer.OrdinalIgnoreCase);
            foreach (SelectColumn select in this.getSelectFields())
            {
                string outputName = select.getOutputName();

                if (outputName == null)
                {
                    outputName = "Expr" + (counter);
                    select.setOutputName(outputName);
                    counter++;
                }
                // A loop rather than one rename, because the generated ExprN may itself already be
                // used by an explicit alias.
                while (names.ContainsKey(outputName))
                {
                    // there is already a column with this name
                    outputName = "Expr" + (counter);
                    select.setOutputName(outputName);
                    counter++;
                }
                select.setOutputName(outputName);
                names.Add(outputName, 1);
            }
        }

        /// <summary>
        /// Takes a 0-based list position, unlike getTableIndexFromAlias, which returns the table's
        /// stored index.
        /// </summary>
        public QueryTable getTable(int index)
        {
            return tables[index];
        }

        public QueryTable getQueryTableFromAlias(string aliasName)
        {
            foreach (QueryTable table in this.tables)
            {
                if (string.Compare(table.getAliasName(), aliasName, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return table;
                }
            }
            return null;
        }

        /// <summary>
        /// Builds "tab" plus the table's stored index, so the first added table gives tab1; an
        /// unknown alias makes the lookup null and the call throws.
        /// </summary>
        public string getTableAliasToken(string aliasName)
        {
            QueryTable queryTableFromAlias = this.getQueryTableFromAlias(aliasName);
            return ("tab" + queryTableFromAlias.getIndex());
        }

        /// <summary>
        /// Sets the field directly instead of calling setNoCache, under the same explicit-NOCACHE
        /// guard as the add methods.
        /// </summary>
        public void setWhere(WhereExpression exp)
        {
            this.where = exp;
            if ((this.where != null) && this.where.containsNoCacheQuery() && (!noCache || !cacheSetExplicitly))
            {
                this.noCache = true;
            }
        }

        public void setHaving(WhereExpression exp)
        {
            this.having = exp;
            if ((this.having != null) && this.having.containsNoCacheQuery() && (!noCache || !cacheSetExplicitly))
            {
                this.noCache = true;
            }
        }

        public WhereExpression getHaving()
        {
            return having;
        }

        public WhereExpression getWhere()
        {
            return where;
        }

        /// <summary>
        /// Short form used where ORDER BY and LIMIT are printed only when both are present.
        /// </summary>
        public string GenHashSql()
        {
            return GenHashSql(false);
        }


        /// <summary>
        /// Prints the query as SQL text. With generateFullSql false, ORDER BY and LIMIT are printed
        /// only when a LIMIT and at least one ORDER BY term are both present, so two queries that
        /// differ only in ORDER BY without a limit give the same text. INTO targets and
        /// hidden-column markers are not printed, and any statement type other than SELECT becomes
        /// DELETE.
        /// </summary>
        public string GenHashSql(bool generateFullSql)
        {
            StringBuilder orderStr = null;
            StringBuilder limitStr = null;
            StringBuilder whereSql = new StringBuilder();

            if (this.statementType == StatementType.SELECT)
            {
                whereSql.Append("SELECT ");
                if (this.isPreserveTemp())
                {
                    whereSql.Append(" PRESERVETEMP ");
                }
                if (this.isIgnoreDeleted())
                {
                    whereSql.Append(" IGNOREDELETED ");
                }
                if (cacheSetExplicitly)
                {
                    if (this.noCache)
                    {
                        whereSql.Append(" NOCACHE ");
                    }
                    else
                    {
                        whereSql.Append(" CACHE ");
                    }
                }

                if (this.isDistinct())
                {
                    whereSql.Append(" DISTINCT ");
                }
                int columnCounter = 0;
                foreach (SelectColumn column in this.columns)
                {
                    if (columnCounter >= 1)
                    {
                        whereSql.Append(",");
                    }
                    whereSql.Append(column.ToString());
                    columnCounter++;
                }
            }
            else
            {
                whereSql.Append("DELETE");
            }

            // One FROM entry per driving table, each printed with its whole join tree; a fresh
            // visited array is used per driving table, so a table reached from two driving tables
            // is printed under both.
            if (this.tables.Count > 0)
            {
                whereSql.Append(" FROM ");
                List<int> tables = this.getDrivingTables();

                int parentCounter = 0;
                foreach (int drivingTable in tables)
                {
                    if (parentCounter > 0)
                    {
                        whereSql.Append(",");
                    }

                    whereSql.Append(this.FromClauseToString(drivingTable, new int[this.tables.Count], true));


                    parentCounter++;

                }
            }


            if (this.where != null)
            {
                whereSql.Append(" WHERE ");
                whereSql.Append(this.where.ToString());
            }

            if (this.withGroupingSets)
            {
                whereSql.Append(" GROUP BY GROUPING SETS (");
                int counter_1 = 0;
                foreach (List<Expression> groupingSets in this.groupingSets.groupingSets)
                {
                    whereSql.Append(" ( ");
                    if (counter_1 > 0)
                    {
                        whereSql.Append(",");
                    }
                    int counter = 0;
                    foreach (Expression expression in groupingSets)
                    {
                        if (counter >= 1)
                        {
                            whereSql.Append(",");
                        }
                        whereSql.Append(expression.ToString());
                        counter++;
                    }
                    whereSql.Append(" ) ");
                    counter_1++;
                }
                whereSql.Append(")");
            }
            else
            {
                if (groupby.Count > 0)
                {
                    whereSql.Append(" GROUP BY ");
                    int counter = 0;
                    foreach (Expression expression in groupby)
                    {
                        if (counter >= 1)
                        {
                            whereSql.Append(",");
                        }
                        whereSql.Append(expression.ToString());
                        counter++;
                    }
                    if (withRollup)
                    {
                        whereSql.Append(" WITH ROLLUP ");
                    }
                }

            }



            if (this.getHaving() != null)
            {
                whereSql.Append(" HAVING ");
                whereSql.Append(this.having.ToString());
            }


            // && binds tighter than ||, so this reads (limit and order by) or full SQL; ToString
            // passes true to get every clause.
            if (this.containLimit() && this.orderby.Count > 0 || generateFullSql)
            {
                if (this.orderby.Count > 0)
                {
                    orderStr = new StringBuilder();
                    orderStr.Append(" ORDER BY ");

                    int counter = 0;
                    foreach (OrderField field2 in this.orderby)
                    {
                        if (counter >= 1)
                        {
                            orderStr.Append(",");
                        }
                        orderStr.Append(field2.ToString());
                        counter++;
                    }
                }
                if (this.containLimit())
                {
                    limitStr = new StringBuilder();
                    limitStr.Append(" LIMIT ");
                    // An offset is printed only when the start is past the first row, as start-1
                    // followed by the end value; with start 1 and end 5 the text is " LIMIT 5".
                    if (this.getStartLimit() > 1 && this.getEndLimit() > 0)
                    {
                        limitStr.Append(this.getStartLimit() - 1);
                        limitStr.Append(",");
                        limitStr.Append(this.getEndLimit());
                    }
                    else if (this.getEndLimit() > 0)
                    {
                        limitStr.Append(this.getEndLimit());
                    }
                }
            }

            if (orderStr != null)
            {
                whereSql.Append(orderStr);
            }

            if (limitStr != null)
            {
                whereSql.Append(limitStr);
            }

            return whereSql.ToString();
        }

        /// <summary>
        /// Full text including ORDER BY and LIMIT; compileSubqueries logs it and the refactorings
        /// execute it when they run helper queries as SQL.
        /// </summary>
        public override string ToString()
        {
            return GenHashSql(true);
        }

        /// <summary>
        /// Case-insensitive output-name test over visible and hidden columns alike.
        /// </summary>
        public bool containsOutputColumn(string columnName)
        {
            foreach (SelectColumn column in columns)
            {
                if (string.Compare(column.getOutputName(), columnName, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        public bool containsSelectAllNode()
        {
            foreach (SelectColumn column in this.columns)
            {
                if (column.isSelectAll())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True when any select column has a window (OVER) clause.
        /// </summary>
        public bool containsOver()
        {
            foreach (SelectColumn column in this.columns)
            {
                if (column.containsOver())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Replaces each * or alias.* column with one column per field of the matching tables, in
        /// table order, keeping other columns where they were. Subquery tables are expanded first
        /// so their output names exist when a * reads them. Example: SELECT x, * FROM t where t has
        /// a and b gives x, t.a, t.b, and prepareColumnNames then settles the names.
        /// </summary>
        public void handleSelectAllNodes(InMemoryDatabase db)
        {
            //expand select all nodes in tables within table list
            foreach (QueryTable table in tables)
            {
                // Expanding nested queries first is needed because the SUBQUERY branch below
                // copies their output names.
                if (table.getType() == QueryTableType.SUBQUERY)
                {
                    QueryList subquery = table.getQueryList();
                    if (subquery != null)
                    {
                        subquery.handleSelectAllNodes(db);
                        subquery.prepareColumnNames();
                    }
                }

            }

            // create an expanded select fields list in
            List<SelectColumn> new_select_fields = new List<SelectColumn>();

            foreach (SelectColumn select in columns)
            {
                if (select.isSelectAll())
                {
                    // A null alias means a bare *, which takes columns from every table.
                    string tableName = select.getSelectAllAlias(); // could be null
                    foreach (QueryTable table in tables)
                    {
                        if ((tableName == null) || string.Compare(tableName, table.getAliasName(), StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            if (table.getType() == QueryTableType.TABLE)
                            {
                                // The queryDB copy wins over the database so the table version the
                                // query already saw is used; a table loaded from the database here
                                // is also stored in queryDB.
                                InMemoryTable tableIM = getTableFromQueryDB(table.getTableName());
                                if (tableIM == null)
                                {
                                    tableIM = db.getTable(table.getTableName());
                                    addTableToQueryDB(table.getTableName(), tableIM);
                                }
                                if (tableIM != null)
                                {
                                    // Column lists are read only after the table is compiled, and
                                    // compilation runs under the table's updateLock so concurrent
                                    // queries do not compile it at the same time.
                                    if (!tableIM.isCompiled)
                                    {
                                        lock(tableIM.updateLock)
                                        { 
                                            tableIM.compileTable();
                                        }
                                    }
                                    foreach (InMemoryColumnBase resultColumn in tableIM.getColumns())
                                    {
                                        // Hidden table columns are left out of * expansion.
                                        if ((resultColumn != null) && !resultColumn.isHidden())
                                        {
                                            new_select_fields.Add(new SelectColumn(resultColumn, table.getAliasName()));
                                        }
                                    }
                                }
                            }
                            else if (table.getType() == QueryTableType.SUBQUERY)
                            {
                                // Only the first query of the subquery list supplies the column
                                // names.
                                InMemoryQuery subquery = table.getQuery0();
                                if (subquery != null)
                                {
                                    foreach (SelectColumn column in subquery.columns)
                                    {
                                        new_select_fields.Add(new SelectColumn(column.getOutputName(), table.getAliasName()));
                                    }
                                }
                            }
                            else if (table.getType() == QueryTableType.INFORMATION_SCHEMA)
                            {
                                // Information schema tables list their field names from
                                // InformationSchema.GetFields instead of a stored table.
                                foreach (string fieldName in InformationSchema.GetFields(table.getTableName()))
                                {
                                    new_select_fields.Add(new SelectColumn(fieldName, table.getAliasName()));
                                }
                            }

                            else if (table.getType() == QueryTableType.DYNAMIC_TABLE)
                            {
                                string name = table.getTableName();

                                // Dynamic tables contribute the visible columns of their
                                // schemaTable; an unknown name or a missing schema contributes
                                // nothing.
                                DynamicTable dynamicTable = db.getDynamicTable(name);

                                if (dynamicTable != null)
                                {
                                    InMemoryTable value = dynamicTable.schemaTable; 
                                    if (value != null)
                                    {
                                        foreach (InMemoryColumnBase column in value.getColumns())
                                        {
                                            if (!column.isHidden())
                                            {
                                                new_select_fields.Add(new SelectColumn(column.getColumnName(), table.getAliasName()));
                                            }
                                        }

                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    new_select_fields.Add(select);
                }
            }
            // The expanded list replaces the old one, so any reference held to the previous list
            // no longer sees this query's columns.
            columns = new_select_fields;
            prepareColumnNames();
        }


        /// <summary>
        /// Checks that the query can run against queryDB and returns the collected errors, or an
        /// empty string. Stored functions and PIVOT tables are rejected at once. A first pass
        /// gathers parse errors and missing tables before anything is compiled; a second pass
        /// compiles tables not yet compiled and validates each join's fields. Partitioned tables
        /// are skipped in both passes.
        /// </summary>
        public string validateTables(InMemoryDatabase db, out string debugText)
        {
            string error = "";
            debugText = "";

            int driving = 0;

            foreach (QueryTable table in this.tables)
            {
                if (table.getType() == QueryTableType.STORED_FUNCTION)
                {
                    return "Stored Function detected in a place where it should be gone.";
                }
                if (table.getType() == QueryTableType.PIVOT)
                {
                    return "PIVOT Function detected in a place where it should be gone.";
                }
                if (!table.isPartitioned())
                {
                    InMemoryTable tableIM = this.getTableFromQueryDB(table.getTableName());
                    if (table.parseError != null)
                    {
                        error += table.parseError;
                    }
                    if (tableIM == null)
                    {
                        error += "Cannot Find Table " + table.getTableName();
                    }
                }
            }

            // Nothing is compiled when any table is missing or has a parse error, so the second
            // pass runs only against a complete set of tables.
            if (error.Length > 0)
            {
                return error;
            }

            foreach (QueryTable table in this.tables)
            {
                if (!table.isPartitioned())
                {
                    InMemoryTable tableIM = this.getTableFromQueryDB(table.getTableName());
                    if (table.parseError != null)
                    {
                        error += table.parseError;
                    }
                    if (tableIM == null)
                    {
                        error += "Cannot Find Table " + table.getTableName();
                    }
                    else
                    {
                        if (!tableIM.isCompiled)
                        {
                            tableIM.compileTable();
                            tableIM.setTableName(tableIM.getTableName()); 
                        }

                        if (table.getJoins().Count() == 0)
                        {
                            driving++;
                        }

                        foreach (QueryJoin join in table.getJoins().Values)                        
                        {
                            string err = null;
                            join.validateTableFields(db, this, out err, out debugText);
                            error += err;
                        }
                    }
                    // Checked after each table, so errors from later tables are not reported once
                    // one table fails.
                    if (error.Length > 0) return error;
                }
            }

            // If any column assigns to a variable, every visible column must; hidden columns added
            // by the rewrite steps are exempt.
            if (containsDestVariable())
            {
                foreach (SelectColumn column in columns)
                {
                    if (!column.isHiddenColumn() && column.getDestVariable() == null)
                    {
                        return "Column " + column.ToString() + " does not contain a variable assignment, when other columns do in query.";
                    }
                }
            }

            return error;
        }

        /// <summary>
        /// A DISTINCT query that is not already aggregating can become a GROUP BY when each
        /// column's expression uses fields of at most one table alias; any column spanning several
        /// aliases blocks it.
        /// </summary>
        public bool canPermuteSimpleDistinct()
        {
            if (distinct && !isAggregative())
            {
                bool canpermute = true;

                foreach (SelectColumn column in columns)
                {

                    if (column.getExpression().countExpFieldsTableAliases() > 1)
                    {
                        canpermute = false;
                        break;
                    }
                }
                return canpermute;
            }

            return false;
        }

        /// <summary>
        /// Turns SELECT DISTINCT a, b into SELECT a, b GROUP BY a, b. Columns without fields, such
        /// as constants, are not grouped, distinct is cleared, and the cached group complexity is
        /// reset. isAgg_setup is cleared so the limit-stop flag is computed again on the next
        /// isAggregative call, while isAgg stays true because isAggregative only ever sets it.
        /// </summary>
        public void permuteSimpleDistinct()
        {
            if (canPermuteSimpleDistinct())
            {

                foreach (SelectColumn column in columns)
                {
                    Expression columnExp = Expression.Clone(column.getExpression());
                    if (column.CountExpFields() > 0)
                    {
                        // dont add constants to group by
                        addGroupField(columnExp);
                    }
                    this.groupComplexity = GroupComplexity.UNCOMPILED;
                }

                distinct = false;
                isAgg = true;
                isAgg_setup = false;
            }
        }

        /// <summary>
        /// Returns the 0-based list position of the first table with that name, or -1.
        /// </summary>
        public int getTableIndex(string tableName)
        {
            int counter = 0;
            foreach (QueryTable table in this.tables)
            {
                if (string.Compare(table.getTableName(), tableName, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return counter;
                }
                counter++;
            }
            return -1;
        }

        /// <summary>
        /// Returns the 0-based list position of the alias, or -1; getTableIndexFromAlias instead
        /// returns the stored index and 0 on a miss.
        /// </summary>
        public int getAliasIndex(string aliasName)
        {
            int counter = 0;
            foreach (QueryTable table in this.tables)
            {
                if (string.Compare(table.getAliasName(), aliasName, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return counter;
                }
                counter++;
            }
            return -1;
        }

        /// <summary>
        /// Keeps only the columns whose output names the parent query uses, and appends one flag
        /// per original column to keptColumns. removeUnusedColumnsQueryNon0 can then drop the same
        /// positions from another query by using that mask.
        /// </summary>
        public void removeUnusedColumnsQuery0(HashSet<string> parentFields, List<bool> keptColumns)
        {
            List<SelectColumn> new_columns = new List<SelectColumn>();
            foreach (SelectColumn column in columns)
            {
                if (parentFields.Contains(column.getOutputName()))
                {
                    new_columns.Add(column);
                    keptColumns.Add(true);
                }
                else
                {
                    keptColumns.Add(false);
                }
            }

            // A query needs at least one column, so when none is used the first one is kept and
            // its flag turned on; this assumes the list was not empty to begin with.
            if (new_columns.Count == 0)
            {
                // we HAVE to have some columns
                new_columns.Add(columns[0]);
                keptColumns[0] = true;
            }

            columns = new_columns;
        }

        /// <summary>
        /// Applies a mask from removeUnusedColumnsQuery0 by position. Columns past the end of the
        /// mask are dropped. Example: mask [true, false] on three columns keeps only the first.
        /// </summary>
        public void removeUnusedColumnsQueryNon0(List<bool> keptColumns)
        {
            List<SelectColumn> new_columns = new List<SelectColumn>();
            int i = 0;

            foreach (SelectColumn column in columns)
            {
                if (i < keptColumns.Count)
                {

                    if (keptColumns[i])
                    {
                        new_columns.Add(column);
                    }
                }
                i++;
            }

            columns = new_columns;
        }

        /// <summary>
        /// Visits tables, select list, WHERE and HAVING; GROUP BY and ORDER BY are not visited.
        /// </summary>
        public void substituteWithTables(InMemoryProgramContext context)
        {
            // Create real tables for all statements in expression
            foreach (QueryTable qt in this.tables)
            {
                qt.substituteWithTables(context);
            }

            foreach (SelectColumn sc in this.columns)
            {
                sc.substituteWithTables(context);
            }

            if (where != null)
            {
                where.substituteWithTables(context);
            }
            if (having != null)
            {
                having.substituteWithTables(context);
            }
        }

        /// <summary>
        /// Copies the concurrent map into a case-insensitive snapshot once, so the whole query is
        /// rewritten against one fixed set of views even if the shared map changes meanwhile.
        /// </summary>
        public void substituteViews(ConcurrentDictionary<string, StoredView> views)
        {
            if (views.Count == 0) return;
            Dictionary<string, StoredView> copyViews = new Dictionary<string, StoredView>(views.Count, StringComparer.OrdinalIgnoreCase);
            foreach (KeyValuePair<string, StoredView> kvp in views)
            {
                copyViews.Add(kvp.Key, kvp.Value);
            }

            substituteViews(copyViews);
        }

        /// <summary>
        /// True when the first driving table is partitioned; refactorPartitionedAggQuery and
        /// compileSubqueries use this to choose the partitioned rewrite.
        /// </summary>
        public bool isPartitionableAggQuery()
        {
            List<int> listDrivingTables = getDrivingTables();

            if (listDrivingTables.Count > 0)
            {
                int drivingIndex = listDrivingTables[0];
                return tables[drivingIndex].isPartitioned();
            }

            return false;
        }

        /// <summary>
        /// Searches the joins stored on every table; because joins are stored on both ends, one
        /// join can be seen twice without changing the result.
        /// </summary>
        public bool containsFullRightJoins()
        {
            foreach (QueryTable table in tables)
            {
                var joins = table.getJoins();
                if (joins != null)
                {
                    foreach (QueryJoin join in joins.Values)
                    {
                        JoinType joinType = join.getJoinType();
                        if (joinType == JoinType.FULL_OUTER || joinType == JoinType.RIGHT)            
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        public void clearOverClauses()
        {
            foreach (SelectColumn column in columns)
            {
                column.setOverClause(null);
            }
        }

        /// <summary>
        /// Rewrites an aggregate query over a partitioned driving table into two levels. The
        /// driving table must be a subquery whose queries each read one TABLE; for each of them a
        /// copy of this query is made that targets that table without HAVING, LIMIT, grouping sets,
        /// OVER or ORDER BY. This query then reads their union through the wrapper alias
        /// __wrapper_query and aggregates again, keeping HAVING, LIMIT, OVER and ORDER BY. Returns
        /// false with an empty error when the rewrite does not apply, and false with an error for
        /// full or right joins and unsupported aggregates.
        /// </summary>
        public bool refactorPartitionedAggQuery(InMemoryDatabase db, out string errors)
        {
            errors = "";

            if (!isPartitionableAggQuery())
            {
                return false;
            }

            if (containsFullRightJoins())
            {
                errors = "Query with Partitioned View contains Full or Right joins, which is currently not supported."; 
                return false; 
            }

            // Computed before the select list is changed, because the hidden columns added below
            // do not change whether the outer query must group.
            bool isAggregative = this.isAggregative();

            // for every field in orderby list find the position of it in the select list.
            // if there is no position create a hidden field.
            errors = setupOrderByPositions();

            // ORDER BY positions are fixed before cloning so the hidden columns they need are part
            // of every partition query and the outer ORDER BY can be rebuilt from the same
            // positions.
            if (errors.Length > 0)
            {
                return false;
            }

            if (containsSelectAllNode())
            {
                handleSelectAllNodes(db);
            }

            prepareColumnNames();

            List<OrderField> originalOrderby = orderby;
            List<Expression> originalGroupby = groupby;

            // Each GROUP BY expression that is not already a plain select column is added as a
            // hidden __pag_group_N column, so the partitions return the grouping value and the
            // outer query can group on it.
            int counter = 1;
            // remove group by stuff - which will be evaluated in the partitioned query
            foreach (Expression expression in originalGroupby)
            {
                bool found = false;
                foreach (SelectColumn column in columns)
                {
                    if (column.getAggOp() == AggOp.NONE && String.Compare(column.ExpString(), expression.ToString(), StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        found = true;
                        break;
                    }
                }

                if (!found) // Add a hidden column for it in the select list
                {
                    SelectColumn groupClause = new SelectColumn();
                    groupClause.setSimpleExpression(Expression.Clone(expression));
                    groupClause.setOutputName("__pag_group_" + counter);
                    groupClause.setHidden();
                    this.addColumn(groupClause);
                    counter++;
                }
            }

            // make sure all agg expressions from having are present in select fields
            bool recompileExpFields;
            // HAVING and OVER aggregates must also be outputs of the partitions, since the outer
            // query evaluates HAVING and window functions over their results.
            errors = setupHavingAggExpressions(db, out recompileExpFields);
            if (errors.Length > 0)
            {
                return false;
            }

            bool recompileExpFieldsOver;
            errors = errors + setupOverAggExpressions(out recompileExpFieldsOver);
            if (errors.Length > 0)
            {
                return false;
            }


            HashSet<string> chunkQueryColumnNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            // The template for every partition query. Clauses that must see all partitions
            // together are removed from it and stay on the outer query.
            InMemoryQuery newQuery = InMemoryQuery.Clone(this);
            newQuery.setHaving(null);
            newQuery.clearLimit();
            newQuery.clearGroupingSets();
            newQuery.clearOverClauses();
            newQuery.clearOrderBy();

            // When hidden columns were added, the partition copies make all their columns visible
            // so the wrapper subquery exposes them to the outer query.
            if ((recompileExpFields || orderby.Count > 0) | recompileExpFieldsOver || (counter > 1))
            {
                newQuery.makeAllColumnsVisible();
            }

            int drivingTableIndex = getDrivingTables()[0];
            QueryTable table = tables[drivingTableIndex];
            if (table.getQueryTableType() != QueryTableType.SUBQUERY)
            {
                return false;
            }

            QueryList originalQL = table.getQueryList();

            QueryList pagQueryList = new QueryList();

            // One copy per partition, each with its driving table switched to that partition's
            // table; a partition whose first table is not a plain TABLE stops the rewrite.
            foreach (InMemoryQuery pagQ in originalQL.getQueries())
            {
                QueryTable table2 = pagQ.getTable(0);
                if (table2.getQueryTableType() != QueryTableType.TABLE)
                {
                    return false;
                }
                string tableName = table2.getTableName();

                InMemoryQuery tempQ = InMemoryQuery.Clone(newQuery);
                tempQ.changeDrivingTable0(tableName);
                pagQueryList.addQuery(tempQ);
            }

            where = null;
            // The outer query keeps only the wrapper table; WHERE was cleared because each
            // partition applies it.
            tables = new List<QueryTable>();
            QueryTable wrapperTable = new QueryTable();
            wrapperTable.setQueryList(pagQueryList, "__wrapper_query");
            this.addTable(wrapperTable);

            List<SelectColumn> oldColumns = this.getColumns();

            groupby = new List<Expression>();
            columns = new List<SelectColumn>();
            // Outer columns keyed by the old expression text, so substPAG can point OVER clauses
            // at the new wrapper columns.
            Dictionary<string, SelectColumn> expandedOldColumns = new Dictionary<string, SelectColumn>(columns.Count, StringComparer.OrdinalIgnoreCase);

            // merge aggregates in the partitioned results
            foreach (SelectColumn column in oldColumns)
            {
                // Each old column becomes a reference to its output name in the wrapper, with the
                // hidden flag kept. Plain columns become group keys when the original query
                // aggregated; COUNT, SUM, MIN and MAX are rebuilt with the same operation over the
                // partial results, and DISTINCT aggregates stop the rewrite.
                SelectColumn newSelect = new SelectColumn();
                Expression exp = new Expression();

                string columnName = column.getOutputName();
                QueryField wrapperField = new QueryField();
                wrapperField.table_alias = "__wrapper_query";
                wrapperField.field = columnName;
                exp.setDBField(wrapperField);

                newSelect.setOutputName(columnName);
                newSelect.setHidden(column.isHiddenColumn());
                switch (column.getAggOp())
                {
                    case AggOp.NONE:

                        newSelect.setSimpleExpression(exp);
                        if (isAggregative) groupby.Add(Expression.Clone(exp)); 

                        break;

                    case AggOp.COUNT_DISTINCT:
                        errors = "Count Distinct on a Partitioned View is not currently supported.";
                        return false;

                    case AggOp.COUNT:

                        AggExpression aggC = new AggExpression();
                        aggC.setAggExpression(AggOp.COUNT, exp);
                        newSelect.setAggExpression(aggC);

                        break;

                    case AggOp.SUM_DISTINCT:

                        errors = "Sum Distinct on a Partitioned View is not currently supported.";
                        return false;

                    case AggOp.SUM:

                        AggExpression aggS = new AggExpression();
                        aggS.setAggExpression(AggOp.SUM, exp);
                        newSelect.setAggExpression(aggS);

                        break;

                    case AggOp.MIN:
                        AggExpression aggMin = new AggExpression();
                        aggMin.setAggExpression(AggOp.MIN, exp);
                        newSelect.setAggExpression(aggMin);

                        break;

                    case AggOp.MAX:
                        AggExpression aggMax = new AggExpression();
                        aggMax.setAggExpression(AggOp.MAX, exp);
                        newSelect.setAggExpression(aggMax);

                        break;
                    default:
                        errors = "refactorPartitionedQuery - " + column.getAggOp().ToString() + " is currently an Unhandled Agg Type";
                        return false;

                }

                expandedOldColumns.Add(column.ExpString(), newSelect);
                columns.Add(newSelect);
            }

            // The new columns were added in the same order as the old ones, so counter indexes
            // both lists while the OVER clauses move across.
            counter = 0;
            // Over clauses must be in OuterQuery; so merge and replace any old QueryFields with new.
            foreach (SelectColumn column in oldColumns)
            {
                OverClause overClause = column.getOverClause();
                if (overClause != null)
                {
                    OverClause newOverClause = OverClause.Clone(overClause);
                    if (!newOverClause.substPAG(expandedOldColumns))
                    {
                        errors = "refactorPartitionedQuery -  Unable to refactor Over Clause " + newOverClause.ToString();
                        return false;
                    }

                    columns[counter].setOverClause(newOverClause);
                }

                counter++;
            }

            // process order by - needs to have the positions recalculated based on new select order, direction is preserved
            orderby = new List<OrderField>();

            // ORDER BY is rebuilt from the stored positions, which still line up because the outer
            // select list keeps the old order.
            foreach (OrderField pair in originalOrderby)
            {
                this.addOrderField(columns[pair.colPosition], pair.dir, pair.collation);
            }

            return true;
        }

        /// <summary>
        /// Retargets only the first driving table; the partitioned rewrite uses it to point each
        /// copy at one partition.
        /// </summary>
        public void changeDrivingTable0(string newTableName)
        {
            int driving = getDrivingTables()[0];
            tables[driving].changeToTable(newTableName);
        }

        /// <summary>
        /// Visits tables, select list, WHERE and HAVING, and returns early when there are no views.
        /// </summary>
        public void substituteViews(Dictionary<string, StoredView> views)
        {
            if (views.Count == 0) return;

            foreach (QueryTable qt in this.tables)
                { qt.substituteViews(views); }

            foreach (SelectColumn sc in this.columns)
                { sc.substituteViews(views); }

            if ( where != null ) 
                { where.substituteViews(views); }
 
            if ( having != null ) 
                { having.substituteViews(views); }
        }

        /// <summary>
        /// Compiles the query for execution, returning an error text or an empty string. In order:
        /// optional partitioned rewrite; inner-join chains and join conversions for each driving
        /// table; SELECT * expansion and field compilation; lazy column loading; column pruning and
        /// WHERE push-down into uncachable subquery tables; table subqueries; then subqueries in
        /// GROUP BY, the select list, WHERE and HAVING. Later steps rely on expfields from the
        /// earlier ones.
        /// </summary>
        public string compileSubqueries(InMemoryDatabase db, out string debugText,  System.Threading.CancellationToken token)
        {
            string err = "";

            debugText = "";

            // Complex aggregates are not rewritten for partitions; only the error text of the
            // rewrite is checked, not its result.
            if (isPartitionableAggQuery() && !containsComplexAgg())
            {
                ConLogger.WriteLine("PAG: Before ");
                ConLogger.WriteLine(this.ToString());

                refactorPartitionedAggQuery(db, out err);

                if (err.Length > 0)
                {
                    return err;
                }

                ConLogger.WriteLine("PAG: After ");
                ConLogger.WriteLine(this.ToString());
            }

            List<int> drivingTables = getDrivingTables();
            // Sized one larger than the table count at each end, because entry i describes the
            // table at list position i-1; compileInnerJoined marks a table by setting its entry to
            // 1.
            int[] simpleDrivingTables = new int[1 + this.getTables().Count + 1];	
					
            foreach (int index in drivingTables)								
                { tables[index].compileInnerJoined(db, this, simpleDrivingTables); }


            for (int i = 1; i < simpleDrivingTables.Length; ++i)
            {
                if (simpleDrivingTables[i] == 1) tables[i-1].isDrivingTableOrPartOfInnerJoinChain = true; 
            }


            int count = 0;

            // The array gathers the driving tables as they are visited, so each
            // convertJoinConstant call sees the driving tables handled before it.
            int[] useDrivingTables = new int[this.getTables().Count];
			foreach (int index in drivingTables)
			{
				useDrivingTables[index] = 1;
				QueryTable table = tables[index];	
				count += table.convertJoinConstant(db, this, useDrivingTables, out err);
				if (err.Length > 0)
				{
					return err;
				}
			}

            // A fresh array for the second pass, so every join holding a constant is converted for
            // all driving tables before any remainder is.
            useDrivingTables = new int[this.getTables().Count];
            foreach (int index in drivingTables)
            {
                useDrivingTables[index] = 1;
                QueryTable table = tables[index];
                count += table.convertRemainder(db, this, useDrivingTables, out err);
                if (err.Length > 0)
                {
                    return err;
                }
            }


            //now compile select fields
            bool containsSelectAll = containsSelectAllNode();
            handleSelectAllNodes(db);
            this.compileExpFields(db, out err, false);

            if (err.Length > 0)
            {
                return err;
            }

            // Fields that correlated subqueries in the select list and WHERE need from this query;
            // they are passed to column pruning so such columns are not removed.
            Dictionary<string, QueryField> expFieldsFoundInCorrelatedSubqueries = new Dictionary<string, QueryField>(StringComparer.OrdinalIgnoreCase);
            foreach (SelectColumn column in columns)
            {
                column.compileCorrelatedExpFields(db, this, expFieldsFoundInCorrelatedSubqueries);
            }
            if (where != null)
            {
                where.compileCorrelatedExpFields(db, this, expFieldsFoundInCorrelatedSubqueries);
            }


            // Apply lazyloading optimization
            if (db.lazyReaders != null)
            {
                // Columns the query needs but that are not loaded yet are gathered and loaded in
                // one call at the end; already loaded ones are stamped with queryCreatedTime.
                List<InMemoryColumnBase> loadQueue = new List<InMemoryColumnBase>();

                foreach (QueryField qf in expfields.Values)
                {
                    // IndexOf("||") <= 0 keeps names without "||" (result -1) and those where it
                    // is at the very start (result 0).
                    if (qf.field != null && qf.field.IndexOf("||") <= 0)
                    {
                        QueryTable table = null;
                        InMemoryColumnBase col = db.getColumnLazyLoad(this, qf, out table, false);
                        if (col != null)
                        {
                            if (!col.isLoaded())
                            {
                                loadQueue.Add(col);
                            }
                            else
                            {
                                col.setLastAccessedTime(queryCreatedTime);
                            }
                        }
                    }
                }

                Dictionary<string, QueryField> havingExpFields = null; 

                if (having != null)
                {
                    // HAVING is compiled on a clone into its own dictionary, so the real HAVING
                    // and expfields stay unchanged; only fields missing from expfields are added
                    // to the load queue.
                    WhereExpression havingTempForCompile = WhereExpression.Clone(having);
                    havingExpFields = new Dictionary<string, QueryField>(StringComparer.OrdinalIgnoreCase);
                    string havingErrors;
                    havingTempForCompile.compileExpFields(db, this, havingExpFields, out havingErrors, false, false);
                    foreach (QueryField qf in havingExpFields.Values)
                    {
                        if (qf.field != null && qf.field.IndexOf("||") <= 0)
                        {
                            QueryTable table = null;
                            if (!expfields.ContainsKey(qf.ToString()))
                            {
                                InMemoryColumnBase col = db.getColumnLazyLoad(this, qf, out table, false);
                                if (col != null)
                                {
                                    if (!col.isLoaded())
                                    {
                                        loadQueue.Add(col);
                                    }
                                    else
                                    {
                                        col.setLastAccessedTime(queryCreatedTime);
                                    }
                                }
                            }
                        }
                    }
                }



                if (loadQueue.Count > 0)
                {
                    db.loadColumns(loadQueue);
                }
            }


            // some sub queries are not cachable
            // Change parent's caching status and re compile exp fields after again
            foreach (QueryTable table in this.tables)
            {
                // If any table holds an uncachable query, the fields are given aliases and
                // compiled again once before the tables are pruned; break stops after the first
                // such table.
                if (table.containsNoCacheQuery())
                {
                    this.setAliasInExpFields(db, out err);
                    if (err.Length > 0)
                    {
                        return err;
                    }

                    this.recompileExpFields(db, out err, false);
                    if (err.Length > 0)
                    {
                        return err;
                    }
                    break;
                }
            }

            Dictionary<string, QueryField> havingExpfields = null;
            bool ignoreQueriesInIsNull = false;

            // compile sub queries under the tables in the table list
            // if a subquery is part of a non-cachable parent - dont bother caching the subquery
            foreach (QueryTable table in this.tables)
            {
                // Pruning removes subquery columns this query does not read; it is skipped when
                // the query had a * because every column is then used, and HAVING fields are
                // compiled on a clone at most once.
                if (!containsSelectAll && table.containsNoCacheQuery())
                {
                    if (having != null && havingExpfields == null)
                    {
                        havingExpfields = new Dictionary<string, QueryField>(StringComparer.OrdinalIgnoreCase);
                        string havingCompileErrors = "";
                        WhereExpression havingTempForCompile = WhereExpression.Clone(having);
                        havingTempForCompile.compileExpFields(db, this, havingExpfields, out havingCompileErrors, false, false);
                    }

                    table.removeUnusedColumns(expfields, havingExpfields, expFieldsFoundInCorrelatedSubqueries);
                }

                // A WHERE is generated inside the uncachable subquery only if every aggregate in
                // the select list and ORDER BY supports a partial WHERE; one aggregate that does
                // not blocks it.
                if (table.containsNoCacheQuery())
                {
                    bool ignoreOneQueries = false;

                    Dictionary<string, AggExpression> aggExps = new Dictionary<string, AggExpression>(StringComparer.OrdinalIgnoreCase);
                    compileAggExpressions(db, aggExps, out err);
                    if (err.Length > 0)
                    {
                        return err;
                    }

                    foreach (AggExpression aggExp in aggExps.Values)
                    {
                        if (!aggExp.aggSupportsPartialWhere())
                            ignoreOneQueries = true;
                    }

                    if (!ignoreOneQueries)
                    {
                        table.generateWhereForSubquery(db, this, out err);
                        if (err.Length > 0)
                        {
                            return err;
                        }
                    }

                }

                err += table.compileSubqueries(db, this, out debugText,out ignoreQueriesInIsNull, token);

                if (err.Length > 0)
                {
                    return err;
                }

                // One uncachable table makes the whole query uncachable.
                if (!table.isCachable)
                {
                    isCachable = false; 
                }
            }


            //find sub queries in select fields, also compile unresolved tableexpfields
            count = 0;
            // Conversions done by convertExpToField, or the flag from table compilation, trigger a
            // second round of alias assignment and field compilation.
            if (ignoreQueriesInIsNull)
            {
                count++;
            }

            foreach (QueryTable table in this.tables)
                { count += table.convertExpToField(db, this, out err, token); 
                if (err.Length > 0)
                {
                    return err;
                }
                }
            if (count > 0)
            {
                this.setAliasInExpFields(db, out err);
                if (err.Length > 0)
                {
                    return err;
                }

                this.recompileExpFields(db, out err, false);
                if (err.Length > 0)
                {
                    return err;
                }

            }

            Dictionary<string, Expression> expressionOrigOrder = null;

            //find sub queries in group fields, also compile unresolved tableexpfields
            foreach (Expression exp in groupby)
            {
                // Text before and after compiling shows whether the GROUP BY expression was
                // rewritten.
                string strBefore = exp.ToString();

                err += exp.compileSubqueries(db, this, out debugText, token);
                

                if (err.Length > 0)
                {
                    return err;
                }

                string strAfter = exp.ToString();

                if (string.Compare(strBefore, strAfter, StringComparison.OrdinalIgnoreCase) != 0)
                {
                    if (expressionOrigOrder == null)
                    {
                        expressionOrigOrder = new Dictionary<string, Expression>(StringComparer.OrdinalIgnoreCase);
                    }

                    expressionOrigOrder.Add(strBefore, exp);
                }
            }

            // Select columns whose text equals a GROUP BY expression before it was rewritten are
            // pointed at that rewritten expression, so the select list and GROUP BY stay textually
            // equal. Example: GROUP BY (SELECT ...) repeated in the select list.
            if (expressionOrigOrder != null)
            {
                foreach (SelectColumn select in columns)
                {
                    string currentExpression = select.ExpString();
                    if (expressionOrigOrder.ContainsKey(currentExpression))
                    {
                        select.resetExpression(expressionOrigOrder[currentExpression]);
                    }
                }
            }

            //find sub queries in select fields, also compile unresolved tableexpfields
            foreach (SelectColumn select in columns)
            {
                err += select.compileSubqueries(db, this, out debugText, token);
                if (err.Length > 0)
                {
                    return err;
                }
            }

            if (where != null)
            {
                err += where.compileSubqueries(db, this, out debugText, token);
                if (err.Length > 0)
                {
                    return err;
                }
            }

            // repeat above for the having clause subqueries.
            if (having != null)
            {
                err += having.compileSubqueries(db, this, out debugText, token);
                if (err.Length > 0)
                {
                    return err;
                }
            }
            // An empty string is the success result; each error branch above returns the error
            // text instead.
            return "";
        }

        /// <summary>
        /// Counts placeholders in the select list, tables, WHERE and HAVING; GROUP BY and ORDER BY
        /// are not counted.
        /// </summary>
        public int countQueryParams()
        {
            int count = 0;
            foreach (SelectColumn select in this.columns)
            {
                count += select.countQueryParams();
            }
            foreach (QueryTable table in this.tables)
            {
                count += table.countQueryParams();
            }
            if (where != null)
            {
                count += where.countQueryParams();
            }

            if (this.having != null)
                { count += this.having.countQueryParams(); }

            return count;
        }

        /// <summary>
        /// count is a running position in paramList; the parts are visited in the same order as
        /// countQueryParams so each placeholder takes the value meant for it.
        /// </summary>
        public void substituteParams(List<QueryParam> paramList, ref int count)
        {
            foreach (SelectColumn select in this.columns)
            {
                select.substituteParams(paramList, ref count);
            }
            foreach (QueryTable table in this.tables)
            {
                table.substituteParams(paramList, ref count);
            }
            if (where != null)
            {
                where.substituteParams(paramList, ref count);
            }

            if (having != null )
                { having.substituteParams(paramList, ref count); }
        }
		
        /// <summary>
        /// Replaces a field with an expression in the select list, tables, GROUP BY, WHERE and
        /// HAVING; ORDER BY is not changed.
        /// </summary>
        public void substituteQF(QueryField qf, Expression newExp)
        {
            foreach (SelectColumn select in this.columns)
                { select.substituteQF(qf, newExp); }
            foreach (QueryTable table in this.tables)
                { table.substituteQF(qf, newExp); }
            foreach (Expression exp in this.groupby)
                { exp.substituteQF(qf, newExp); } 

            if (where != null)
                { where.substituteQF(qf, newExp); }

            if (having != null)
                { having.substituteQF(qf, newExp); }
        }

        /// <summary>
        /// Renames a table in field references of the select list, GROUP BY, WHERE and HAVING;
        /// tables and ORDER BY are left as they are.
        /// </summary>
        public void substituteQFTable(string aliasName, string oldTableName, string newTableName)
        {
            foreach (SelectColumn select in this.columns)
            {
                select.substituteQFTable(aliasName, oldTableName, newTableName);
            }

            foreach (Expression exp in groupby)
            {
                exp.substituteQFTable(aliasName, oldTableName, newTableName);
            }

            if (where != null)
            {
                where.substituteQFTable(aliasName, oldTableName, newTableName);
            }

            if (having != null)
            {
                having.substituteQFTable(aliasName, oldTableName, newTableName);
            }
        }


        /// <summary>
        /// Only the select list and WHERE are searched for IN subqueries.
        /// </summary>
        public void compileInSubQueries(InMemoryDatabase db, InSubqueryCodeGenerator inSubqueryCodeGenerator)
        {
            //find sub queries in select fields, also compile unresolved tableexpfields
            foreach (SelectColumn select in this.columns)
            {
                select.compileInSubQueries(db, inSubqueryCodeGenerator);
            }

            if (where != null)
            {
                where.compileInSubQueries(db, inSubqueryCodeGenerator);
            }
        }

        /// <summary>
        /// Computes the group complexity lazily and caches it until something resets it to
        /// UNCOMPILED.
        /// </summary>
        public GroupComplexity getGroupComplexity(InMemoryDatabase db)
        {
            if (groupComplexity == GroupComplexity.UNCOMPILED)
                { compileGroupComplexity(db);  }
           
            return groupComplexity;
        }

        /// <summary>
        /// Classifies GROUP BY and may shorten it. Plain fields give DBFIELD. An expression whose
        /// fields are all plain GROUP BY fields is redundant; one whose fields are not grouped
        /// gives EXP_1P; an expression spanning several table aliases gives COMPLEX_EXP and returns
        /// at once without changes. Example: GROUP BY a, upper(a), 1 gives DBFIELD and is reduced
        /// to GROUP BY a; GROUP BY upper(a) alone gives EXP_1P and is kept.
        /// </summary>
        public void compileGroupComplexity(InMemoryDatabase db)
        {
            // case 1: if the GROUP BY clause contains DBFIELDS only use the simple implementation
            // Scan the GROUP BY clause to find all DBFIELDs
            GroupComplexity overallGroupComplexity = GroupComplexity.NONE;
            // Builds the reduced GROUP BY: plain fields and expressions over ungrouped fields
            // stay, redundant and field-free expressions are dropped.
            List<Expression> groupbyNoDBField = new List<Expression>();
            Dictionary<string, QueryField> dbFieldsinGroupBy = new Dictionary<string, QueryField>(StringComparer.OrdinalIgnoreCase);

            // When groupby is null nothing is assigned, so the cached value stays UNCOMPILED.
            if (groupby != null)
            { 
                foreach (Expression expression in groupby)
                {
                    if (expression.getExpOp() == ExpOp.DBFIELD)
                    {
                        // Only NONE is raised to DBFIELD, so a DBFIELD result never hides an
                        // EXP_1P one.
                        if (overallGroupComplexity == GroupComplexity.NONE)
                        {
                            overallGroupComplexity = GroupComplexity.DBFIELD;
                        }
                        QueryField qField = expression.getQueryField();
                        string qFieldStr = qField.ToString();
                        if (!dbFieldsinGroupBy.ContainsKey(qFieldStr))
                        {
                            dbFieldsinGroupBy.Add(qFieldStr, qField);
                        }
                    }
                }

                bool foundNonSimpleFunction = false;

                // Now iterate to each expression in the GROUP BY clause and also find out how many DB functions they have
                foreach (Expression expression in groupby)
                {
                    if (expression.getExpOp() == ExpOp.DBFIELD)
                    {
                        groupbyNoDBField.Add(expression);
                    }
                    else
                    {
                        Dictionary<string, QueryField> expDBFields = new Dictionary<string, QueryField>(StringComparer.OrdinalIgnoreCase);
                        int dbfields = expression.countExpFields(expDBFields);
                        if (dbfields > 1)
                        {
                            // WARNING!!! if the expression has more than 1 DBfield the DB fields MUST be from the same table
                            //    functions over multiple tables are forbidden in the GROUP BY.
                            int counter2 = 0;
                            // All fields of a multi-field expression must share one alias; the
                            // first alias is the reference.
                            string tableName = null;
                            foreach (QueryField field in expDBFields.Values)
                            {
                                if (counter2 == 0)
                                {
                     
                                    tableName = field.getTableAlias();
                                    counter2++;
                                }
                                else if (string.Compare(tableName, field.getTableAlias(), StringComparison.OrdinalIgnoreCase) != 0)
                                {
                                    groupComplexity = GroupComplexity.COMPLEX_EXP;
                                    return;
                                }
                            }

                            bool allDBFieldsInGroupBy = true;

                            // all fields of the expression must be in group by 
                            // to ensure resulting values are in the group by already.
                            foreach (string expField in expDBFields.Keys)
                            {
                                // If any field of the expression is not itself grouped, the
                                // expression gives values the grouped fields do not fix, so it
                                // must stay in GROUP BY.
                                if (!dbFieldsinGroupBy.ContainsKey(expField))
                                {
                                    allDBFieldsInGroupBy = false;
                                }
                            }

                            if (!allDBFieldsInGroupBy)
                            {
                                groupbyNoDBField.Add(expression);
                                overallGroupComplexity = GroupComplexity.EXP_1P;
                            }
                            else 
                            {
                                foundNonSimpleFunction = true;
                                if (overallGroupComplexity == GroupComplexity.NONE)
                                {
                                    overallGroupComplexity = GroupComplexity.DBFIELD;
                                }
                            }
                        }
                        else if (dbfields == 1)
                        {
                            // if the field is not present in the `group by` then this is 1parameter function in a group by
                            bool fieldFoundInGroupBy = false;

                            foreach (string expField in expDBFields.Keys)
                            {
                                if (dbFieldsinGroupBy.ContainsKey(expField))
                                {
                                    fieldFoundInGroupBy = true;
                                }
                            }

                            if (!fieldFoundInGroupBy)
                            {
                                // this is a 1:1 function (such as upper(a) ) so we do not *have* to group by it. 
                                groupbyNoDBField.Add(expression);
                                // Set without checking the current value, so one such expression
                                // makes the whole result EXP_1P.
                                overallGroupComplexity = GroupComplexity.EXP_1P;
                            }
                            else 
                            {
                                foundNonSimpleFunction = true;
                            }
                        }
                        else
                        {
                            foundNonSimpleFunction = true;
                        }

                    }
                } // for loop through group by

                // optimize the group by fields
                if (foundNonSimpleFunction)
                {
                    // The list is replaced only when something was found to drop.
                    groupby = groupbyNoDBField; 
                }

                if (overallGroupComplexity == GroupComplexity.DBFIELD ||
                    overallGroupComplexity == GroupComplexity.EXP_1P)
                {
                    // Multi Parameter or 1 Parameter Expressions and/or FieldOps
                    new GroupbySimplifier(db, this);
                }

                // Stored last; only the COMPLEX_EXP case returns earlier and stores its value
                // directly.
                groupComplexity = overallGroupComplexity;
            }
        }
        /// <summary>
        /// For EXP_1P group complexity, replaces each GROUP BY expression that is not a plain field
        /// with a field computed in advance, then recompiles the fields. It returns true only when
        /// building the temp table fails or the final recompile reports errors; every other exit,
        /// including success, returns false, so callers should read the errors text.
        /// </summary>
        public bool refactorGroupByWith1P(InMemoryDatabase db, out string errors, out string debugText, System.Threading.CancellationToken token)
        {
            errors = "";            
            debugText = "";

            if (getGroupComplexity(db) != GroupComplexity.EXP_1P)
            {
                return false;
            }

            foreach (Expression expToReplace in groupby)
            {
                if (expToReplace.getQueryField() == null)
                {
                    // Complex memory field: it has 1 DB field and is part of an expression.

                    List<QueryField> dependantFields = expToReplace.getDependantQueryFields();

                    // Each expression handled here must depend on at least one table field; none
                    // is an error.
                    if (dependantFields == null || dependantFields.Count == 0)
                    {
                        errors = "Error trying to find a database field in group by expression when one is expected.";
                        return false;
                    }

                    bool runOriginalQuery = true;
                    bool outerJoinRequired = false;
                    bool approximateResult = false;

                    // Every dependent field in this copy is replaced by a type conversion of NULL,
                    // and the copy is run as "SELECT expr" to learn what the expression gives for
                    // a null input.
                    Expression resultExpression = Expression.Clone(expToReplace);

                    // PART#1 Compute Reference Values and Column Expressions

                    foreach (QueryField field in dependantFields)
                    {
                        Expression temp = new Expression();
                        temp.setNull();
                        InMemoryColumnBase column = getColumn(field);

                        if (column == null)
                        {
                            errors = "Column " + field.ToString() + " could not be found.";
                            return false;
                        }

                        Expression valueExpressionExported = new Expression();
                        valueExpressionExported.setFuncOp_1P(
                            Extensions.getConversionFunction(column.getBaseExpData()), temp);

                        resultExpression.substituteQF(field, valueExpressionExported);
                    }

                    SelectColumn col1 = new SelectColumn();

                    col1.setSimpleExpression(resultExpression);
                    InMemoryQuery query1 = new InMemoryQuery();
                    query1.addColumn(col1);

                    query1.setPreserveTemp();

                    // Run as text on the main database with PRESERVETEMP set, so no temp tables
                    // are dropped while the probe runs.
                    InMemoryTable res1 = db.execute(query1.ToString(), null, out errors, out debugText, token);

                    if (res1 == null || errors.Length > 0)
                    {
                        return false;
                    }

                    if (dependantFields.Count == 1)
                    {
                        QueryField dependantField = dependantFields[0];

                        string groupByExpression = expToReplace.ToString();

                        // The column and its table must still be in queryDB; the table's versionID
                        // is part of the temp table name, so a changed table gives a new name.
                        InMemoryColumnBase dependantColumn = this.getColumnFromQueryDB(dependantField);
                        if (dependantColumn == null)
                        {
                            errors = "Column " + dependantField.field + " no longer exists in table " + (dependantField != null ? dependantField.table : "");
                            return false;
                        }

                        long version = -1; 
                        InMemoryTable tableForColumn = this.getTableFromQueryDB(dependantColumn.getTableName()); 
                        if (tableForColumn == null)
                        {
                            errors = "Table " + dependantColumn.getTableName() + " no longer exists. "; 
                            return false; 
                        }
                        else
                        {
                            version = tableForColumn.versionID;
                        }
                        
                        // For a nullable field, a NULL result from the probe means a temp table
                        // joined through a LEFT join, so rows with a null field keep their group;
                        // a non-null result means the original route with approximateResult set.
                        // For a non-nullable field, a NULL result means the temp table with an
                        // inner join.
                        if (dependantColumn.doesSupportsNulls() == 1)
                        {
                            // if any value computed by complex contains NULL, then do alternate
                            // i.e must contain no nulls to perform faster 
                            if (res1.getColumn(0).isRowNull(0))
                            {
                                runOriginalQuery = false;
                                outerJoinRequired = true;
                            }
                            else
                            {
                                approximateResult = true;
                                runOriginalQuery = true;
                            }
                        }
                        else
                        {
                            // if the field does not support NULLS, make sure
                            // no items are found at all
                            // else run the original query
                            if (res1.getColumn(0).isRowNull(0))
                            {
                                runOriginalQuery = false;
                            }
                            else
                            {
                                approximateResult = true;
                                runOriginalQuery = true;
                            }
                        }

                        if (!runOriginalQuery)
                        {
                            // The temp table name joins hashes of field plus expression, of the
                            // field alone, and of the expression, all in hex, with the table
                            // version, so the same expression over the same table version finds
                            // the same table again.
                            int hashCombined = (dependantField.genTableFieldName() + groupByExpression).GetHashCode();
                            int hashField = dependantField.genTableFieldName().GetHashCode();
                            int hashExpression = groupByExpression.GetHashCode();

                            string tempTableName = "__tempx89" + hashCombined.ToString("X") + hashField.ToString("X")
                                                      + hashExpression.ToString("X") + "_" + version.ToString();

                            // An existing table of that name is reused and not built again.
                            InMemoryTable tempTable = db.getTable(tempTableName);
                            if (tempTable == null)
                            {
                                // generate this temp table
                                Expression intoTableExpression = new Expression();
                                SelectColumn keyClause = new SelectColumn();

                                // SELECT dependantField FROM 
                                intoTableExpression.setDBField(
                                    dependantField);
                                keyClause.setSimpleExpression(intoTableExpression);

                                InMemoryTable intoTempTable = new InMemoryTable(
                                    keyClause, null, this, db, true);

                                string tbname = dependantColumn.getTableName();

                                // A private database holding only the single-column table under
                                // the source table's name, so the helper query reads that table
                                // instead of the full one.
                                InMemoryDatabase tempDB = new InMemoryDatabase();
                                intoTempTable.setTableName(tbname);
                                tempDB.add(tbname, intoTempTable);

                                // The helper query returns each field value as temp_key and the
                                // expression result as temp_value, keeping the field's alias so
                                // the copied expression still compiles.
                                InMemoryQuery tempQueryNew = new InMemoryQuery();

                                keyClause.setOutputName("temp_key");
                                tempQueryNew.addColumn(keyClause);

                                SelectColumn valueClause = new SelectColumn();
                                valueClause.setSimpleExpression(expToReplace);
                                valueClause.setOutputName("temp_value");
                                tempQueryNew.addColumn(valueClause);

                                QueryTable fromTable = new QueryTable(tbname);
                                if (dependantField.table_alias != null)
                                {
                                    fromTable.setAliasName(dependantField.table_alias);
                                }

                                tempQueryNew.addTable(fromTable);
                                tempQueryNew.addTableToQueryDB(tbname, intoTempTable);

                                tempQueryNew.compileExpFields(db, out errors, false);
                                if (errors.Length > 0)
                                {
                                    return true;
                                }

                                tempTable = tempDB.execute(tempQueryNew, out errors, out debugText, tempQueryNew.ToString(), true, token);
                                if (tempTable == null || errors.Length > 0)
                                {
                                    return true;
                                }

                                // The result is kept as a temp table that depends on the source
                                // table, registered on the main database so later queries can find
                                // it by name.
                                tempTable.setTableName(tempTableName);
                                tempTable.isTempTable = true;
                                tempTable.isDependentOnForeignTable = true;
                                db.add(tempTableName, tempTable);

                                db.addDependentTempTable(tbname, tempTableName);
                            }

                            // Joins the temp table on temp_key = the field in this query's table
                            // with that name; LEFT only in the nullable case.
                            QueryTable table2 = new QueryTable(tempTableName);
                            QueryJoin joinT = new QueryJoin();

                            if (outerJoinRequired)
                            {
                                joinT.setJoinType(JoinType.LEFT);
                            }

                            QueryField dbTableField = new QueryField();
                            QueryTable table3 = this.getQueryTable(dependantColumn.getTableName());

                            dbTableField.table_alias = table3.getAliasName();
                            dbTableField.field = dependantField.field;

                            QueryField temporaryTable = new QueryField();

                            temporaryTable.table_alias = tempTableName;
                            temporaryTable.field = "temp_key";

                            joinT.addJoinField(ExpComp.EQ, dbTableField, temporaryTable);
                            this.addTable(table2, joinT);

                            this.addTableToQueryDB(tempTableName, tempTable);

                            QueryField tempTableValueField = new QueryField();
                            tempTableValueField.table_alias = tempTableName;
                            tempTableValueField.field = "temp_value";

                            // The GROUP BY expression now reads temp_value directly, and
                            // simplifyQuery rewrites select and order terms that used the same
                            // expression text.
                            expToReplace.resetDBField(tempTableValueField);

                            simplifyQuery(groupByExpression, tempTableValueField);
                        }
                    }
                    else
                    {
                        // multiple fields, all have to be null to grab results faster.
                        if (!res1.getColumn(0).isRowNull(0))
                        {
                            // With several fields only a non-null probe result changes anything:
                            // it sets approximateResult for the conversion below.
                            approximateResult = true; 
                        }
                    }

                    if (runOriginalQuery)
                    {
                        bool highLevelRemainder = false;
                        string expString2 = expToReplace.ToString();
                        // A match means the expression already reads a temp table from this
                        // rewrite; the case-insensitive search also matches the "__tempx89"
                        // prefix.
                        if (expString2.IndexOf("_tempx89", StringComparison.OrdinalIgnoreCase) >= 0)
                        {
                            highLevelRemainder = true;
                        }

                        // The expression is turned into a field by convertExpToField, and both
                        // GROUP BY and the select list then use that field.
                        QueryField tempResultField = new QueryField();
                        tempResultField.setExpression(Expression.Clone(expToReplace));
                        tempResultField.convertExpToField(db, this, out errors, true, approximateResult, token, highLevelRemainder);
                        if (errors.Length > 0)
                        {
                            return false;
                        }

                        expToReplace.resetDBField(tempResultField);

                        simplifyQuery(expString2, tempResultField);
                    }
                }
            }

            // After every expression was replaced the query groups only by fields, so the cached
            // complexity is set to DBFIELD.
            groupComplexity = GroupComplexity.DBFIELD;
            this.recompileExpFields(db, out errors, false);

            if (errors.Length > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Replaces matches of an expression text with the new field in the select list and ORDER
        /// BY only.
        /// </summary>
        public void simplifyQuery(string expToSimplify, QueryField newQF)
        {
            foreach (SelectColumn select in columns)
            {
                select.SimplifyQueryHelper(expToSimplify, newQF);
            }
            foreach (OrderField order in orderby)
            {
                order.field.SimplifyQueryHelper(expToSimplify, newQF);
            }
        }

        /// <summary>
        /// Prints the join tree below one table depth first. joinedTables marks visited positions
        /// so a join stored on both of its ends is printed once and cycles end. Only the starting
        /// table prints its own name; each unvisited joined table adds " &lt;type&gt; JOIN
        /// &lt;table&gt; &lt;join&gt;" followed by its own subtree. Example: a joined to b and b to
        /// c gives a, then the b join, then the c join nested under b.
        /// </summary>
        public string FromClauseToString(int parentIndex, int[] joinedTables, bool isParent)
        {
            string joinStr = "";

            QueryTable parentTable = this.getTables()[parentIndex];

            string parentTableNameToken = parentTable.ToString();

            string parentAliasName = parentTable.getAliasName();

            joinedTables[parentIndex] = 1;

            Dictionary<string, QueryJoin> joins = parentTable.getJoins();


            if (isParent)
            {

                joinStr = parentTableNameToken;
            }

            foreach (string keyAliasName in joins.Keys)
            {
                // Join keys are aliases, so the target's position comes from getAliasIndex; an
                // alias not in the list gives -1 and fails the array access.
                int index = this.getAliasIndex(keyAliasName);

                if (joinedTables[index] != 1)
                {
                    QueryJoin join = null;
                    joins.TryGetValue(keyAliasName, out join);

                    if (join != null)
                    {

                        string aliasNameToken = this.getTables()[index].ToString();

                        // Join types other than these four add no keyword, only the table and
                        // condition.
                        switch (join.getJoinType())
                        {
                            case JoinType.INNER:
                                joinStr += " INNER JOIN ";
                                break;
                            case JoinType.LEFT:
                                joinStr += " LEFT JOIN ";
                                break;
                            case JoinType.RIGHT:
                                joinStr += " RIGHT JOIN ";
                                break;
                            case JoinType.FULL_OUTER:
                                joinStr += " FULL OUTER JOIN ";
                                break;
                        }


                        joinStr += aliasNameToken + " " + join.ToString();

                        joinStr += this.FromClauseToString(index, joinedTables, false);

                    }
                }
            }

            return joinStr;
        }

        /// <summary>
        /// Builds the query that applies HAVING to grouped rows already stored in a temp table:
        /// SELECT * FROM that table WHERE &lt;having&gt;, ordered by the output names of the
        /// original ORDER BY positions, with the same limits. The HAVING object is shared with this
        /// query, not cloned.
        /// </summary>
        public InMemoryQuery generateHavingQuery(string havingTempTableName)
        {
            InMemoryQuery havingQuery = new InMemoryQuery();
            SelectColumn havingSelect = new SelectColumn();

            Expression havingExp = new Expression();
            havingExp.setSelectAll();
            havingSelect.setSimpleExpression(havingExp);
            havingQuery.addColumn(havingSelect);

            QueryTable havingTable = new QueryTable();
            havingTable.setTableName(havingTempTableName);
            havingQuery.addTable(havingTable);

            havingQuery.setWhere(this.getHaving());

            // Order terms use output names because the temp table's columns are named after the
            // original select outputs.
            foreach (OrderField order in orderby)
            {
                SelectColumn temp = new SelectColumn();

                Expression tempExp = new Expression();
                QueryField tempQF = new QueryField();
                tempQF.field = this.columns[order.colPosition].getOutputName();

                tempExp.setDBField(tempQF);

                temp.setSimpleExpression(tempExp);

                havingQuery.addOrderField(temp, order.dir, order.collation);
            }

            havingQuery.startRowLimit = this.startRowLimit;
            havingQuery.endRowLimit = this.endRowLimit;

            return havingQuery;
        }

        /// <summary>
        /// Collects aggregate expressions from the select list and ORDER BY, stopping at the first
        /// error; HAVING is not included.
        /// </summary>
        public void compileAggExpressions(InMemoryDatabase db, Dictionary<string, AggExpression> aggExps, out string errors)
        {
            errors = "";

            foreach (SelectColumn column in columns)
            {
                column.compileAggExpressions(db, this, aggExps, out errors);
                if (errors.Length > 0) return;
            }

            foreach (OrderField order in orderby)
            {
                order.compileAggExpressions(db, this, aggExps, out errors);
                if (errors.Length > 0) return;
            }


        }

        public bool containsComplexAgg()
        {
            foreach (SelectColumn column in columns)
            {
                if (column.containsComplexAgg())
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Splits a query with compound aggregates into two. query1 computes each distinct
        /// aggregate as _agg1, _agg2 and so on, followed by the non-aggregate columns, over the
        /// original tables, WHERE and GROUP BY. query2 reads tempAggTableName, rebuilds each
        /// aggregate column through GenerateSimplifiedAgg and applies HAVING, ORDER BY and limits.
        /// Example: SELECT g, SUM(a)/COUNT(b) FROM t GROUP BY g gives query1 columns _agg1 =
        /// SUM(a), _agg2 = COUNT(b), g.
        /// </summary>
        public void generateComplexAggQueries(InMemoryDatabase db, out InMemoryQuery query1, out InMemoryQuery query2, string tempAggTableName)
        {
            Dictionary<string, AggExpression> aggExps = new Dictionary<string, AggExpression>();
            Dictionary<string, int> aggExpOrder = new Dictionary<string, int>();
            string[] oldSelects = new string[columns.Count];
            string errors = "";

            this.compileAggExpressions(db, aggExps, out errors);

            query1 = new InMemoryQuery();
            query2 = new InMemoryQuery();

            query1.ignoreDeleted = this.ignoreDeleted;
            query2.ignoreDeleted = this.ignoreDeleted;

            int counter = 0;
            foreach (string aggExpression in aggExps.Keys)
            {
                AggExpression agg = aggExps[aggExpression];
                counter++;
                SelectColumn childSelect = new SelectColumn();
                childSelect.setAggExpression(agg);
                childSelect.setOutputName("_agg" + counter);
                query1.addColumn(childSelect);
                aggExpOrder.Add(aggExpression, counter);
            }

            Dictionary<string, Expression> oldSelectsToqf = new Dictionary<string, Expression>(StringComparer.OrdinalIgnoreCase);
            // Non-aggregate columns of query2, queued in select order and dequeued in the same
            // order below, so each keeps its position.
            Queue<SelectColumn> prev2select = new Queue<SelectColumn>();

            int selectCounter = 0;
            foreach (SelectColumn select in this.columns)
            {
                string expString = select.ExpString();
                oldSelects[selectCounter] = expString;
                if (!select.containsAgg())
                {
                    query1.addColumn(select);
                    SelectColumn tempParentExp = new SelectColumn();
                    Expression tempParentExpExp = new Expression();
                    QueryField tempQFExp = new QueryField();
                    // query2 reads non-aggregate values by their output names in the temp table.
                    tempQFExp.field = select.getOutputName();
                    tempParentExpExp.setDBField(tempQFExp);
                    tempParentExp.setSimpleExpression(tempParentExpExp);
                    tempParentExp.setOutputName(select.getOutputName());
                    if (!oldSelectsToqf.ContainsKey(expString))
                    {
                        oldSelectsToqf.Add(expString, Expression.Clone(tempParentExpExp));
                    }
                    prev2select.Enqueue(tempParentExp);
                }
                selectCounter++;
            }

            // group by may be complex agg
            foreach (Expression groupExp in this.groupby)
            {
                string groupExpStr = groupExp.ToString();
                if (!oldSelectsToqf.ContainsKey(groupExpStr))
                {
                    selectCounter = 0;
                    foreach (SelectColumn select in this.columns)
                    {
                        if (select.containsComplexAgg() && oldSelects[selectCounter].IndexOf(groupExpStr) >= 0)
                        {
                            // the complex agg select contains the group by expression somewhere -
                            // we must add it to the inner select and split the select

                            if (!aggExpOrder.ContainsKey(groupExpStr))
                            {
                                int aggCounter = aggExpOrder.Count + 1;
                                aggExpOrder.Add(groupExpStr, aggCounter);

                                AggExpression childAgg = new AggExpression();
                                childAgg.setAggExpression(AggOp.NONE, Expression.Clone(groupExp));
                                aggExps.Add(groupExpStr, childAgg);

                                SelectColumn childSelect = new SelectColumn();
                                childSelect.setAggExpression(childAgg);
                                childSelect.setOutputName("_agg" + aggCounter);
                                query1.addColumn(childSelect);
                            }
                        }

                        selectCounter++;
                    }
                }

            }

            // Maps every aggregate and added group expression to its _aggN field so
            // GenerateSimplifiedAgg can replace each occurrence.
            foreach (string exp in aggExpOrder.Keys)
            {
                int index = aggExpOrder[exp];
                QueryField tempParentExpQF = new QueryField();
                tempParentExpQF.field = "_agg" + index;

                Expression tempParentExp = new Expression();
                tempParentExp.setDBField(tempParentExpQF);

                if (!oldSelectsToqf.ContainsKey(exp))
                {
                    oldSelectsToqf.Add(exp, Expression.Clone(tempParentExp));
                }
            }

            foreach (SelectColumn select in this.columns)
            {
                if (select.containsAgg())
                {
                    SelectColumn newSelect = select.GenerateSimplifiedAgg(aggExpOrder, oldSelectsToqf);
                    query2.addColumn(newSelect);
                }
                else
                {
                    query2.addColumn(prev2select.Dequeue());
                }
            }

            query1.setWhere(this.where);
            foreach (Expression exp in this.groupby)
            {
                query1.addGroupField(exp);
            }

            // query1 uses this query's table list and queryDB entries, not copies, so changes to
            // those tables are seen by both.
            query1.setTables(this.tables);
            query1.setQueryDB(this.queryDB);

            QueryTable aggQT = new QueryTable();
            aggQT.setTableName(tempAggTableName);
            query2.addTable(aggQT);

            query2.setHaving(this.getHaving());

            foreach (OrderField order in orderby)
            {
                // query2 has exactly one column per original column in the original order, so the
                // stored ORDER BY positions still point at the right columns.
                query2.addOrderField(query2.columns[order.colPosition], order.dir, order.collation);
            }

            query2.startRowLimit = this.startRowLimit;
            query2.endRowLimit = this.endRowLimit;

            // A false WHERE is copied to both queries so neither returns rows.
            if (where != null && where.isFalseClause())
            {
                query1.where = WhereExpression.generateFalseClause();
                query2.where = WhereExpression.generateFalseClause();
            }
        }

        /// <summary>
        /// Returns the table's stored index, which is 1-based for tables added through addTable, or
        /// 0 when no alias matches.
        /// </summary>
        public int getTableIndexFromAlias(string aliasName)
        {
            foreach (QueryTable table in this.tables)
            {
                if (string.Compare(table.getAliasName(), aliasName, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return table.getIndex();
                }
            }
            return 0;
        }

        /// <summary>
        /// Looks the field up by its current name and otherwise through oldExpFieldNames; a field
        /// missing from both maps throws KeyNotFoundException.
        /// </summary>
        public int getColumnIndexFromQF(QueryField qf)
        {
            string fieldName = qf.ToString();
            QueryField expField = null;
            if (!this.expfields.TryGetValue(fieldName, out expField))
            {
                fieldName = this.oldExpFieldNames[fieldName];
                expField = this.expfields[fieldName];
            }
            return expField.getIndex();
        }

        /// <summary>
        /// Builds an identifier from table index and field index. Example: field index 5 in table
        /// index 2 gives "t2_c5"; an unaliased field takes its alias from the compiled field it was
        /// renamed to.
        /// </summary>
        public string getUniqueName(QueryField qf)
        {
            string tableAlias = qf.table_alias;
            if (qf.table_alias == null)
            {
                string oldName = qf.ToString();
                string newName = "";
                if (this.oldExpFieldNames.TryGetValue(oldName, out newName) && this.expfields.ContainsKey(newName))
                {
                    tableAlias = this.expfields[newName].table_alias;
                }
            }
            return "t" + getTableIndexFromAlias(tableAlias) + "_c" + getColumnIndexFromQF(qf);
        }

        /// <summary>
        /// Marks each later column whose expression text repeats an earlier one as a duplicate of
        /// the first position. Example: SELECT a, b, a marks the third column as a duplicate of
        /// position 0. Texts containing "RANDOM()" are not marked (a case-sensitive test) because
        /// each such column needs its own values.
        /// </summary>
        public void applyDuplicateColumns()
        {
            Dictionary<string, int> firstPositions = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            int index = 0;
            foreach (SelectColumn column in this.columns)
            {
                string expString = column.ExpString();
                int firstIndex = -1;
                if (firstPositions.TryGetValue(expString, out firstIndex))
                {
                    // random values must be evaluated for every column
                    if (expString.IndexOf("RANDOM()") < 0)
                    {
                        column.setDuplicate(firstIndex);
                    }
                }
                else
                {
                    firstPositions.Add(expString, index);
                }
                index++;
            }
        }

        public List<ColumnProperties> determineColumnProperties(InMemoryDatabase db)
        {
            List<ColumnProperties> properties = new List<ColumnProperties>();
            foreach (SelectColumn column in this.columns)
            {
                properties.Add(column.determineColumnProperties(db, this));
            }
            return properties;
        }

        /// <summary>
        /// A false WHERE gives the column layout with no rows; the tables get the same setup.
        /// </summary>
        public void setupMetadataOutput()
        {
            this.where = WhereExpression.generateFalseClause();
            this.having = null;
            this.metadataQuery = true;
            foreach (QueryTable table in this.tables)
            {
                table.setupMetadataOutput();
            }
        }

        /// <summary>
        /// Same values as clearLimit: start at row 1 and -1 for no limit.
        /// </summary>
        private void resetLimits()
        {
            startRowLimit = 1;
            endRowLimit = -1;
        }

        /// <summary>
        /// Lists the aliases at the far end of this alias's joins that use the given field. The
        /// field must carry an alias of a table in this query, since the lookup result is used
        /// without a null check.
        /// </summary>
        public Dictionary<string, string> getConnectedAliases(QueryField qf)
        {
            Dictionary<string, string> connectedAliases = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            string tableAlias = qf.table_alias;

            foreach (QueryJoin join in getQueryTableFromAlias(tableAlias).getJoins().Values)
            {
                if (join.containsQF(qf))
                {
                    string alternate = join.getAlternateTableAlias(tableAlias);
                    if (!connectedAliases.ContainsKey(alternate)) connectedAliases.Add(alternate, alternate); 
                }
            }

            return connectedAliases;
        }

        /// <summary>
        /// Aliases are compared without case; fields without an alias go through getTableAlias,
        /// which is defined on QueryField.
        /// </summary>
        public List<QueryField> getUsedQF(string tableAlias)
        {
            List<QueryField> qfs = new List<QueryField>();
            foreach (QueryField qf in this.expfields.Values)
            {
                if (string.Compare(qf.getTableAlias(), tableAlias, true) == 0)
                {
                    qfs.Add(qf);
                }
            }
            return qfs;
        }

        /// <summary>
        /// True when the query has no WHERE, LIMIT, GROUP BY or DISTINCT, at most one table, and
        /// every select column is a simple constant. A lone table counts only when it has exactly
        /// one row and no deleted rows; with no tables the query is treated as one row. The table
        /// must be in queryDB, since its entry is used without a null check.
        /// </summary>
        public bool isSimpleConstantsOnly(InMemoryDatabase db)
        {
            // must not contain 
            // where
            // join
            // group by
            // distinct
            // limit offset

            // must contain fields, numbers, constants
            if (where == null && !containLimit() && groupby.Count() == 0 && !distinct && tables.Count() <= 1)
            {
                bool foundTable = false;
                if (tables.Count == 0) // e.g. select current_timestamp; special hidden dummy table 
                {
                    foundTable = true;
                }
                else
                {
                    string tableName = getTable(0).getTableName();

                    InMemoryTable im = getTableFromQueryDB(tableName);


                    if (im.rowCount == 1 && !im.containsDeletedRows)
                    {
                        foundTable = true;
                    }

                }

                if (foundTable)
                {

                    foreach (SelectColumn select in columns)
                    {
                        if (!select.isSimpleConstant())
                        {
                            return false;
                        }
                    }
                    return true;
                }

            }

            return false;
        }

        /// <summary>
        /// True for exactly one table, no WHERE, GROUP BY or DISTINCT, at least one unaggregated
        /// table field, and every other column a constant without an OVER clause; LIMIT is allowed
        /// here.
        /// </summary>
        public bool hasDBFieldsConstantsOnly(InMemoryDatabase db)
        {
            if (where == null && groupby.Count() == 0 && !distinct && tables.Count() == 1)
            {
                bool foundDb = false;
                foreach (SelectColumn select in columns)
                {
                    if (select.isDBFieldNonAgg())
                    {
                        foundDb = true;
                    }
                    else if (!(select.isConstant && select.overClause == null))
                    {
                        return false;
                    }
                }
                if (!foundDb)
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Computed once and cached. A query aggregates when it has GROUP BY, HAVING with a
        /// compound aggregate, or any aggregate select column. The same call decides the early-stop
        /// flag: GROUP BY with no HAVING, no ORDER BY, a positive limit and no aggregate column.
        /// Example: SELECT a, b FROM t GROUP BY a, b LIMIT 10 meets all four.
        /// </summary>
        public bool isAggregative()
        {
            if ( this.isAgg_setup )
            {
                return this.isAgg; 
            }

            if ( this.groupby.Count >= 1 || (this.having != null && this.having.ContainsComplexAgg()) )
                { this.isAgg = true; }
            else
            {
                foreach (SelectColumn select in this.columns)
	            {
                    if ( select.containsAgg() )
                    { 
                        this.isAgg = true; 
                        break; 
                    }
	            }
            }

            if ( this.groupby.Count >= 1 && having == null && this.orderby.Count == 0 && this.getEndLimit() > 0 )
            {
                bool check = true; 
                foreach (SelectColumn select in this.columns)
                {
                    if (select.containsAgg())
                    {
                        check = false;
                        break;
                    }
                }
                if ( check ) 
                {
                    this.canApplyLimitOptimToAggQueries = true;
                }
            }
            this.isAgg_setup = true;

            return this.isAgg;
        }


        public bool applyAggLimitStop()
        {
            return this.canApplyLimitOptimToAggQueries;
        }

        /// <summary>
        /// Early stopping for plain row queries needs no aggregation, no ORDER BY and a positive
        /// limit, since rows are not sorted and extra rows are not needed.
        /// </summary>
        public bool applyDetailLimitStop()
        {
            // limit stop optimization only valid for detail queries without order by
            if (!isAggregative() && this.orderby.Count == 0 && this.getEndLimit() > 0)
            {
                return true;
            }
            return false;
        }


        public void setDistinct()
        {
            this.distinct = true;
        }
        public bool isIgnoreDeleted()
        {
            return this.ignoreDeleted;
        }

        public void setIgnoreDeleted()
        {
            this.ignoreDeleted = true;
        }

        public bool isPreserveTemp()
        {
            return this.preserveTemp;
        }

        public void setPreserveTemp()
        {
            this.preserveTemp = true;
        }

        /// <summary>
        /// setNoCache and setCache leave cacheSetExplicitly as it is; only the explicit versions
        /// set it.
        /// </summary>
        public void setNoCache()
        {
            this.noCache = true;
        }
        public void setCache()
        {
            this.noCache = false;
        }

        public void setNoCacheExplicitly()
        {
            this.noCache = true;
            cacheSetExplicitly = true;
        }

        public void setCacheExplicitly()
        {
            this.noCache = false;
            cacheSetExplicitly = true;
        }

        public void setInto(string tableName)
        {
            this.intoTable = tableName;
        }

        public void addTempTableToDrop(string tempTableName)
        {
            this.tempTablesToDrop.Add(tempTableName);
        }

        /// <summary>
        /// Cloned so later changes to the caller's field do not change which column is released.
        /// </summary>
        public void addVolatileColumnToDrop(QueryField volatileColumn)
        {
            // clone query field
            this.volatileColumns.Add(QueryField.Clone(volatileColumn));
        }

        public void convertToNull(InMemoryDatabase db, Expression element, string expString)
        {
            foreach (SelectColumn column in this.columns)
            {
                column.convertToNull(db, element, expString);
            }
        }

        public void simplifyGroupingFunction(InMemoryDatabase db)
        {
            foreach (SelectColumn column in this.columns)
            {
                column.simplifyGroupingFunction(db, this);
            }
        }

        public GroupingSets getGroupingSets()
        {
            return this.groupingSets;
        }

        /// <summary>
        /// Clears the flag and the stored sets together, so GenHashSql falls back to the plain
        /// GROUP BY list.
        /// </summary>
        public void clearGroupingSets()
        {
            this.withGroupingSets = false;
            this.groupingSets.clear();
        }

          /// <summary>
          /// Matches on expression text without case.
          /// </summary>
          public bool containedInGroupby(Expression expression)
        {
            string expStr = expression.ToString(); 
            foreach (Expression gexp in groupby)
            {
                if (string.Compare(gexp.ToString(), expStr, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return true; 
                }
            }

            return false;
        }
        public void clearOrderBy()
        {
            this.orderby = new List<OrderField>(); 
        }

        public void clearLimit()
        {
            startRowLimit = 1;
            endRowLimit = -1;       
        }

        /// <summary>
        /// Returns the first column with that output name, or null.
        /// </summary>
        public SelectColumn getColumn(string outputName)
        {
            foreach (SelectColumn column in columns)
            {
                if (string.Compare(column.getOutputName(), outputName, StringComparison.OrdinalIgnoreCase) == 0)
                { 
                    return column;
                }
            }
            return null;
        }

        public int getColumnIndexFromOutputName(string outputName)
        {
            int index = 0;

            foreach (SelectColumn column in columns)
            {
                if (string.Compare(column.getOutputName(), outputName, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return index;
                }
                index++;
            }

            return -1;
        }

        public SelectColumn getColumn(int columnIndex)
        {
            return this.columns[columnIndex];
        }

        /// <summary>
        /// With no WHERE the new clause is used as it is; otherwise both are combined with AND, the
        /// new one first.
        /// </summary>
        public void combineWhere(WhereExpression newWhere)
        {
            if (this.where == null)
            {
                this.where = newWhere;
                return;
            }

            WhereExpression combinedWhere = new WhereExpression();
            combinedWhere.setLogic(ExpLogic.AND, newWhere, this.where);
            this.where = combinedWhere;
        }

        /// <summary>
        /// Registration is keyed on the variable name; a repeated name is ignored even if its setup
        /// code differs.
        /// </summary>
        public void addExtraConstant(string constantVarName, string constantSetupCode)
        {
            if (!this.extraConstants.Contains(constantVarName))
            {
                this.extraConstants.Add(constantVarName);
                bool ignore;
                this.xrefConstSetup.GetOrAddValueRef(constantSetupCode, out ignore);
            }
        }

        /// <summary>
        /// Nothing is released when PRESERVETEMP is set. Otherwise volatile columns go back to
        /// their table's free list under its updateLock, the listed temp tables are dropped, and
        /// each table releases its own temp tables.
        /// </summary>
        public void dropTempTables(InMemoryDatabase db)
        {
            if (!isPreserveTemp())
            {
                foreach (QueryField volatileColumn in this.volatileColumns)
                {
                    // A volatile column's table may be known only to the database and not to
                    // queryDB, so both are tried.
                    InMemoryTable tableIM = getTableFromQueryDB(volatileColumn.table);
                    if (tableIM == null)
                    {
                        tableIM = db.getTable(volatileColumn.table);
                    }
                    if (tableIM != null)
                    {
                        InMemoryColumnBase column = tableIM.getColumn(volatileColumn.field);
                        // Only columns still volatile are released.
                        if (column != null && column.isVolatile())
                        {
                            lock (tableIM.updateLock)
                            {
                                column.setVolatile(ColumnVolatility.VOLATILE_PEND_REUSE);
                                tableIM.addFreeVolatileColumn(column.getColumnName());
                            }
                        }
                    }
                }

                foreach (string tempTableName in this.tempTablesToDrop)
                {
                    db.dropTable(tempTableName);
                }

                foreach (QueryTable table in this.tables)
                {
                    table.dropTempTables(db);
                }
            }
        }

        /// <summary>
        /// Clears this query's drop list and that of its tables; clones made by
        /// refactorBalanceQuery call it so their dropTempTables does not drop names copied from the
        /// source.
        /// </summary>
        public void resetTempTablesReferences()
        {
            this.tempTablesToDrop.Clear();
            foreach (QueryTable table in this.tables)
            {
                table.resetTempTablesReferences();
            }
        }

        /// <summary>
        /// Substitutes variables in the select list, tables, GROUP BY, ORDER BY, WHERE and HAVING,
        /// and stops at the first failure with its error text.
        /// </summary>
        public bool substituteVars(InMemoryDatabase db, InMemoryProgramContext context,  ConcurrentDictionary<string, ImpVar> vars, out string error)
        {
            error = "";


            foreach (SelectColumn column in columns)
            {
                bool success = column.substituteVars(db, context, vars, out error);

                if (!success)
                {
                    return false;
                }
            }

            foreach (QueryTable table in tables)
            {
                bool success = table.substituteVars(db, context, this, vars, out error);

                if (!success)
                {
                    return false;
                }
            }

            foreach (Expression expression in groupby)
            {
                bool success = expression.substituteVars(db, context, vars, out error);

                if (!success)
                {
                    return false;
                }
            }
            foreach (OrderField order in orderby)
            {
                bool success = order.substituteVars(db, context, vars, out error);

                if (!success)
                {
                    return false;
                }
            }

            if (where != null)
            {
                bool success = where.substituteVars(db, context, vars, out error);

                if (!success)
                {
                    return false;
                }
            }

            if (having != null)
            {
                bool success = having.substituteVars(db, context, vars, out error);

                if (!success)
                {
                    return false;
                }
            }

            foreach (QueryTable table in tables)
            {
                bool success = table.substituteVars(db, context, this, vars, out error);

                if (!success)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Assigns each visible column's value from the last result row to its destination variable
        /// and returns how many were set to a value. Example: three result rows use row index 2.
        /// With no rows every target variable is set to null; an unknown variable returns -1 with
        /// an error.
        /// </summary>
        public int setDestVariables(InMemoryTable resultTable, ConcurrentDictionary<string, ImpVar> vars, out string error)
        {
            error = "";
            int setCount = 0;

            // the last row of the result sets the variables
            int lastRowIndex = resultTable.rowCount - 1;


            foreach (SelectColumn column in columns)
            {

                if (!column.isHiddenColumn())
                {
                    // if the query did not produce an output
                    // try setting the @variable, if it fails
                    // that is ok, invalidate it.
                    string destVar = column.getDestVariable();

                    // Checked before any row is read, so a bad variable name fails even on an
                    // empty result.
                    if (!vars.ContainsKey(destVar))
                    {
                        error = "Variable " + destVar + " not found in SELECT statement. Cannot set the variable.";
                        return -1;
                    }

                    ImpVar var = vars[destVar];


                    if (lastRowIndex < 0)
                    {
                        var.setNull(true);
                    }
                    else
                    {
                        // Result columns are found by output name, and a null value turns the
                        // variable null without counting it.
                        InMemoryColumnBase resultColumn = resultTable.getColumn(column.getOutputName());
                        if (resultColumn.isRowNull(lastRowIndex))
                        {
                            var.setNull(true);
                        }
                        else
                        {

                            bool myRes = SetStatement.setValue(var, out error,
                               resultColumn.getBaseExpData(), resultColumn.getValueObj(lastRowIndex));

                            // A failed assignment ends the method with -1; variables set before it
                            // keep their new values.
                            if (!myRes || error.Length > 0)
                            {
                                return -1;
                            }
                            setCount++;
                        }

                    }
                }
            }

            return setCount;
        }


        public InMemoryQuery instance()
        {
            return this;
        }

        /// <summary>
        /// Builds SELECT DISTINCT &lt;field&gt; AS UniqueValues FROM &lt;other table&gt; WHERE
        /// &lt;part of this WHERE about that table&gt;. Returns null when WHERE has no part for
        /// that alias. The field is cloned with its expression cleared so it is read as a plain
        /// table field.
        /// </summary>
        public InMemoryQuery generateClusteredJoinQuery(
            ClusteredIndexHelper clusteredIndexHelper, string otherAlias, QueryField alternateQF)
        {
            InMemoryQuery returnQuery = new InMemoryQuery();

            // copy part of the where clause

            WhereExpression onlyTableWhere = WhereExpression.Clone(where);
            // generatePartialWhere runs on a clone, so this query's WHERE is not changed.
            onlyTableWhere = onlyTableWhere.generatePartialWhere(otherAlias);
            if (onlyTableWhere == null)
            {
                return null;
            }

            returnQuery.where = onlyTableWhere;

            QueryField targetField = QueryField.Clone(alternateQF);
            targetField.exp = null;

            Expression column = new Expression();

            column.setDBField(targetField);

            SelectColumn columnSC = new SelectColumn();
            columnSC.setSimpleExpression(column);
            columnSC.setOutputName("UniqueValues");


            returnQuery.addColumn(columnSC);
            returnQuery.setDistinct();
            QueryTable targetTable = QueryTable.CloneDriving(getQueryTableFromAlias(otherAlias));

            returnQuery.addTable(targetTable);
            // Indexes are reset because the cloned table and WHERE came from another query.
            returnQuery.resetIndexes();

            return returnQuery;
        }

        /// <summary>
        /// The first table registered under a name is kept; a later call with the same name is
        /// ignored, and updateTableInQueryDB is used to replace it.
        /// </summary>
        public void addTableToQueryDB(string tableName, InMemoryTable table)
        {
            if (!this.queryDB.ContainsKey(tableName))
            {
                this.queryDB.Add(tableName, table);
            }
        }
        /// <summary>
        /// Only replaces an existing entry; an unknown name is ignored.
        /// </summary>
        public void updateTableInQueryDB(string tableName, InMemoryTable table)
        {
            if (this.queryDB.ContainsKey(tableName))
            {
                this.queryDB[tableName] = table;
            }
        }
        

        public InMemoryTable getTableFromQueryDB(string tableName)
        {
            if (this.queryDB.ContainsKey(tableName))
            {
                return this.queryDB[tableName];
            }
            return null;
        }

        public InMemoryColumnBase getColumnFromQueryDB(string tableName, string columnName)
        {
            InMemoryTable tableIM = getTableFromQueryDB(tableName);
            if (tableIM == null)
            {
                return null;
            }

            return tableIM.getColumn(columnName);
        }

        /// <summary>
        /// Uses the field's table name, not its alias, so the field must have its table name set,
        /// as getColumn does for aliased fields.
        /// </summary>
        InMemoryColumnBase getColumnFromQueryDB(QueryField qf)
        {
            InMemoryTable tableIM = getTableFromQueryDB(qf.table);
            if (tableIM == null)
            {
                return null;
            }

            return tableIM.getColumn(qf.field);
        }


        /// <summary>
        /// An unaliased field takes the index of the first table in list order whose queryDB table
        /// has that column name, or 0 when none has it.
        /// </summary>
        public int getTableAliasIndex(QueryField qf)
        {
            if (qf.table_alias == null)
            {
                foreach (QueryTable table in this.getTables())
                {
                    InMemoryColumnBase column = getColumnFromQueryDB(table.getTableName(), qf.field);
                    if (column != null)
                    {
                        return table.getIndex();
                    }
                }

                return 0; 
            }
            return this.getTableIndexFromAlias(qf.table_alias);
        }

        /// <summary>
        /// Example: a field in the table with stored index 2 gives "tab2_counter".
        /// </summary>
        public string genTableCounter(QueryField qf)
        {
            return "tab" + getTableAliasIndex(qf) + "_counter";
        }

        public string genTableCounter(string tableAliasName)
        {
            return "tab" + getTableIndexFromAlias(tableAliasName) + "_counter";
        }

        /// <summary>
        /// An unaliased field takes the alias of the first table having that column name, or null
        /// when none has it.
        /// </summary>
        public string getTableAlias(QueryField qf)
        {
            if (qf.table_alias == null)
            {
                foreach (QueryTable table in this.getTables())
                {
                    InMemoryColumnBase column = getColumnFromQueryDB(table.getTableName(), qf.field);
                    if (column != null)
                    {
                        return table.getAliasName();
                    }
                }

                return null;
            }
            else
            {
                return qf.table_alias; 
            }
        }

        public InMemoryColumnBase getColumn(QueryField qf)
        {
            QueryTable qTable = null; 
            return getColumn(qf, out qTable, true);
        }
        /// <summary>
        /// Finds the stored column for a field. An empty queryDB throws because no table could be
        /// found. An unaliased field takes the first table with that column name. An aliased field
        /// without a table name takes the table of that alias; the flag decides whether the table
        /// name is written into the field itself or only into a clone. queryTable returns the
        /// matching table where one was found.
        /// </summary>
        public InMemoryColumnBase getColumn(QueryField qf, out QueryTable queryTable, bool updateNullTablesinQF)
        {
            if (this.queryDB.Count == 0)
            {
                throw new Exception("QueryDB is not compiled");
            }
            queryTable = null;

            if (qf == null) return null; 

            if (qf.table_alias == null)
            {
                InMemoryColumnBase column = null;
                foreach (QueryTable table in this.getTables())
                {
                    column = getColumnFromQueryDB(table.getTableName(), qf.field);
                    if (column != null)
                    {
                        queryTable = table; 
                        break;
                    }
                }
                return column;
            }
            if (qf.table == null)
            {
                foreach (QueryTable table in this.getTables())
                {
                    if (string.Compare(table.getAliasName(), qf.table_alias, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        queryTable = table; 
                        if (updateNullTablesinQF)
                        {
                            qf.table = table.getTableName();
                            return getColumnFromQueryDB(qf);
                        }
                        else
                        {
                            QueryField clone = QueryField.Clone(qf);
                            clone.table = table.getTableName();
                            return getColumnFromQueryDB(clone);
                        }
                    }
                }
                return null;
            }
            queryTable = getQueryTableFromAlias(qf.table_alias); 
            return getColumnFromQueryDB(qf);
        }

        /// <summary>
        /// Uses Dictionary.Add, so a table name already in queryDB makes this throw instead of
        /// being skipped.
        /// </summary>
        public void setQueryDB(Dictionary<string, InMemoryTable> queryDB)
        {
            foreach (KeyValuePair<string, InMemoryTable> key in queryDB)
            {
                this.queryDB.Add(key.Key, key.Value);
            }
        }

        /// <summary>
        /// Builds a single number from every table name in queryDB and its versionID, so the value
        /// changes when any table's version changes. Names are lowercased and sorted together with
        /// their versions, making the result independent of dictionary order. Each step multiplies
        /// by 31 and adds the name and version hashes shifted left by 29, plus the version; the
        /// long arithmetic wraps on overflow under C#'s default unchecked context.
        /// </summary>
        public long getQueryDBHash()
        {
            string[] names = new string[this.queryDB.Count];
            long[] hashes = new long[this.queryDB.Count];
            int counter = 0;

            foreach (KeyValuePair<string, InMemoryTable> pair in this.queryDB)
            {
                names[counter] = pair.Key.ToLower();
                hashes[counter] = pair.Value.versionID;
                counter++;
            }

            Array.Sort(names, hashes);

            long bigHash = 1;
            for (counter = 0; counter < names.Length; counter++)
            {
                bigHash = bigHash * 31 + ((((long)names[counter].GetHashCode()) + (long)hashes[counter].GetHashCode()) << 29) + hashes[counter];
            }

            return bigHash;
        }

        /// <summary>
        /// Tells every table the query reads that the named temp table depends on it.
        /// </summary>
        public void addDependentTableToTablesinQueryDB(string tableName)
        {
            foreach (InMemoryTable table in this.queryDB.Values)
            {
                table.addDependentTempTable(tableName);
            }
        }

        /// <summary>
        /// For a driving plain table with more than one row whose alias has its own part of WHERE,
        /// adds a query for that table to filteredTables under its alias; a null map means the
        /// caller does not collect filters.
        /// </summary>
        public void applyFilterToNonPrimaryDrivingTable(int drivingIndex, Dictionary<string, QueryList> filteredTables)
        {
            if (filteredTables == null)
            {
                return;
            }

            QueryTable drivingTable = this.getTable(drivingIndex);
            if (drivingTable != null && drivingTable.drivingTable && drivingTable.getType() == QueryTableType.TABLE && this.where != null)
            {
                WhereExpression tablePartialWhere = this.where.generatePartialWhere(drivingTable.getAliasName());

                if (tablePartialWhere != null)
                {
                    InMemoryTable tableIM = this.getTableFromQueryDB(drivingTable.getTableName());

                    if (tableIM != null && tableIM.rowCount > 1)
                    {

                        if (InMemoryDatabase.FILTERED_SUBTABLES_DEBUG)
                        {
                            ConLogger.WriteLine("Found Partial Where for Driving Table:" + tablePartialWhere);
                        }


                        generateFilteredQuery(drivingTable.getTableName(), drivingTable.getAliasName(), tableIM, filteredTables);
                    }
                }


            }
        }


        /// <summary>
        /// Joins are stored on both tables they connect, so the set removes the second reference.
        /// </summary>
        public HashSet<QueryJoin> getQueryJoins()
        {
            HashSet<QueryJoin> joins = new HashSet<QueryJoin>();

            foreach (QueryTable table in tables)
            {
                foreach (QueryJoin join in table.getJoins().Values)
                {
                    if (!joins.Contains(join))
                    {
                        joins.Add(join);
                    }
                }
            }
            return joins; 
        }

        /// <summary>
        /// Builds a no-cache SELECT of every non-combined column of the table under the given alias
        /// and stores it in a query list keyed by that alias. An alias already present keeps its
        /// first query.
        /// </summary>
        public void generateFilteredQuery(string tableName, string tableAlias, InMemoryTable tableIM,
            Dictionary<string, QueryList> filteredTables)
        {

            InMemoryQuery query1 = new InMemoryQuery();
            QueryTable queryTable = new QueryTable();
            queryTable.setTableName(tableName);
            queryTable.setAliasName(tableAlias);
            query1.addTable(queryTable);
            query1.setNoCache();
            query1.addTableToQueryDB(tableName, tableIM);

            foreach (InMemoryColumnBase column in tableIM.getColumns())
            {
                if (!column.isCombinedColumn())
                {
                    QueryField qf = new QueryField();
                    qf.table = tableName;
                    qf.table_alias = tableAlias;
                    qf.field = column.getColumnName();

                    Expression e = new Expression();
                    e.setDBField(qf);

                    SelectColumn selectColumn = new SelectColumn();
                    selectColumn.setSimpleExpression(e);
                    query1.addColumn(selectColumn);
                }
            }

            QueryList ql = new QueryList();
            ql.addQuery(query1);

            if (!filteredTables.ContainsKey(tableAlias))
            {
                filteredTables.Add(tableAlias, ql);
            }

        }

        /// <summary>
        /// Used by refactorings so clones expose hidden columns as real outputs to the wrapper
        /// query.
        /// </summary>
        public void makeAllColumnsVisible()
        {
            foreach(SelectColumn column in this.columns)
            {
                column.setHidden(false);
            }
        }

        /// <summary>
        /// A query with no FROM reads a shared temp table named _temp_dummy_one_row_table, created
        /// on first use and registered with the database, so the execution path always has a table
        /// to read.
        /// </summary>
        public void checkForNoTables(InMemoryDatabase db)
        {
            if (this.getTables().Count == 0)
            {
                InMemoryTable oneRowTable = db.getTable("_temp_dummy_one_row_table");
                if ( oneRowTable == null )
                {
                    oneRowTable = new InMemoryTable("dummy_column_name", 100, true);
                    oneRowTable.isTempTable = true; 
                    oneRowTable.setTableName("_temp_dummy_one_row_table");
                    db.add("_temp_dummy_one_row_table", oneRowTable);
                }

                QueryTable queryTable = new QueryTable();

                queryTable.setTableName("_temp_dummy_one_row_table");
                this.addTable(queryTable);
                this.addTableToQueryDB("_temp_dummy_one_row_table", oneRowTable);
            }
        }

        /// <summary>
        /// Visits select list, WHERE and tables; GROUP BY, HAVING and ORDER BY are not visited.
        /// </summary>
        public void compileConstFields(ConstantDictionaryList constants)
        {
            // Call compile for select fields
            foreach (SelectColumn column in this.getSelectFields())
            {
                column.compileConstFields(constants);
            }

            //  call compile for expressions in where clause
            if (this.where != null)
            {
                this.where.compileConstFields(constants);
            }

            foreach (QueryTable qt in this.tables)
            {
                qt.compileConstFields(constants);
            }
        }

        /// <summary>
        /// Collects constant expressions from the select list, WHERE and tables into a new list.
        /// </summary>
        public DictionaryList compileConstExp()
        {
            DictionaryList constants = new DictionaryList();

            // Call compile for select fields
            foreach (SelectColumn column in this.getSelectFields())
            {
                column.compileConstExp(constants);
            }

            //  call compile for expressions in where clause
            if (this.where != null)
            {
                this.where.compileConstExp(constants);
            }

            foreach (QueryTable qt in this.tables)
            {
                qt.compileConstExp(constants);
            }
            return constants; 
        }

        /// <summary>
        /// Resets fields of the given alias in every clause and in the tables.
        /// </summary>
        public void resetQFTable(string aliasToReset)
        {
            foreach (SelectColumn select in this.getSelectFields())
            {
                select.resetQFTable(aliasToReset);
            }

            if (where != null)
            {
                where.resetQFTable(aliasToReset);
            }


            if (groupby != null)
            {
                foreach (Expression exp in groupby)
                {
                    exp.resetQFTable(aliasToReset);
                }
            }

            if (having != null)
            {
                having.resetQFTable(aliasToReset); 
            }
            if (orderby != null)
            {
                foreach (OrderField order in orderby)
                {
                    order.resetQFTable(aliasToReset); 
                }
            }

            foreach (QueryTable qt in this.tables)
            {
                qt.resetQFTable(aliasToReset);
            }
        }

        public void resetIndexes()
        {
            foreach (SelectColumn select in this.getSelectFields())
            {
                select.resetIndexes();
            }

            if (where != null)
            {
                where.resetIndexes();
            }

            foreach (QueryTable qt in this.tables)
            {
                qt.resetIndexes();
            }
        }

        /// <summary>
        /// Fills missing aliases in the select list and then WHERE, stopping at the first failure
        /// with its error.
        /// </summary>
        public bool populateNullAlias(InMemoryDatabase db, out string error)
        {
            error = ""; 
            foreach (SelectColumn select in this.getSelectFields())
            {
                if (!select.populateNullAlias(db, this, out error))
                {
                    return false; 
                }
            }

            if (where != null)
            {
                if (!where.populateNullAlias(db, this, out error))
                {

                    return false; 
                }
            }

            return true; 
        }

        /// <summary>
        /// Wraps an expression as a scalar subquery over clones of this query's tables and WHERE,
        /// with no grouping, so it is evaluated over all rows this query filters.
        /// </summary>
        public Expression createBalanceExp(InMemoryDatabase db, Expression expression)
        {
            InMemoryQuery subQuery = new InMemoryQuery(); 
            foreach (QueryTable table in this.tables)
            {
                subQuery.tables.Add(QueryTable.Clone(table, subQuery));
            }
            subQuery.where = WhereExpression.Clone(this.where);


            SelectColumn column = new SelectColumn();
            column.setSimpleExpression(expression);
            subQuery.addColumn(column);

            Expression returnExp = new Expression();
            returnExp.setSubquery(subQuery);
            return returnExp;
        }

        /// <summary>
        /// Runs the helper query from BalanceV2Helper and returns its first value as a constant
        /// expression, so the cut-off is fixed before the balance queries run. Returns null with an
        /// error when compiling or running fails or when no row comes back.
        /// </summary>
        public Expression createBalanceCutOff(InMemoryDatabase db, Expression cutoffExpression, QueryField dbField, out string errors, System.Threading.CancellationToken token)
        {
            string debugText = null;
            InMemoryQuery maxClause = BalanceV2Helper.generateCutoffMaxQuery(db, this, dbField, cutoffExpression);
            errors = maxClause.compileSubqueries(db, out debugText, token);
            if (errors.Length > 0)
            {
                return null; 
            }

            maxClause.compileExpFields(db, out errors, false);
            if (errors.Length > 0)
            {
                return null;
            }

            InMemoryTable tempTable = db.execute(maxClause, out errors, out debugText, maxClause.ToString(), true, token);

            if (errors.Length > 0)
            {
                return null;
            }

            if (tempTable.rowCount > 0)
            {
                InMemoryColumnBase resultColumn = tempTable.getColumn(0);
                Expression returnExp = new Expression();
                returnExp.setAtConst(resultColumn.getImpVar(0));
                return returnExp;
            }

            errors = "Could not determine cutoff for balance expression"; 
            return null;
        }

        /// <summary>
        /// Balance rewriting applies only to aggregating queries with at least one balance, time
        /// shift, last child, last price or group-by-having column.
        /// </summary>
        public bool isBalanceQuery()
        {
            if (!isAggregative())
            {
                return false; 
            }

            foreach (SelectColumn column in columns)
            {
                if (column.isBalanceColumn() || column.isTimeShiftColumn() 
                    || column.isLastChildColumn() || column.isLastPriceColumn() || column.isLastPriceColumnWithZeroes() 
                    || column.isGroupByHavingColumn())
                {
                    return true;                    
                }
            }
            return false; 
        }

        /// <summary>
        /// For each GROUP BY expression, asks every select and order column to drop a MAX over that
        /// exact expression text, since the value is already fixed within each group.
        /// </summary>
        public void removeUnnecessaryMax()
        {
            if (isAggregative())
            {
                foreach (Expression expression in groupby)
                {
                    // for each group by expression find the expressions which are equivalent to remove the MAX aggregation.

                    String groupByExpression = expression.ToString(); 

                    foreach(SelectColumn column in columns)
                    {
                        column.removeUnnecessaryMax(groupByExpression); 
                    }

                    foreach(OrderField order in orderby)
                    {
                        order.field.removeUnnecessaryMax(groupByExpression);
                    }

                }
            }
        }

        /// <summary>
        /// Turns an aggregate query with balance-type columns into several queries whose results go
        /// through one wrapper. Stage 1 runs a copy with those columns nulled, keeping the plain
        /// group keys and aggregates, and stores it as a temp table. Further queries are added for
        /// time shift, group-by-having, last child and last price columns, and for balance columns.
        /// This query is then rebuilt to aggregate the union again, grouping by plain columns;
        /// ORDER BY is rebuilt from the saved positions.
        /// </summary>
        public void refactorBalanceQuery(InMemoryDatabase db, out string errors, System.Threading.CancellationToken token)
        {
            this.removeUnnecessaryMax();

            errors = "";
            this.inSubQueryCount = 0;
            bool timeshift = false;
            bool lastchild = false;
            bool laststock = false;
            bool laststockWithZeroes = false;
            bool groupByHaving = false;

            // Duplicate marks are cleared because copies change columns one by one, and a
            // duplicate would not get its own rewrite.
            foreach (SelectColumn sc in this.columns)
            {
                sc.isDuplicate = false; 
            }

            // stage 1 - run a query to compute all group by fields + basic (non balance aggregates)
            List<OrderField> originalOrderby = this.orderby;
            // Stage 1 copy without HAVING, ORDER BY and limits, with every column visible, so it
            // yields all group keys and plain aggregates for the final aggregation.
            InMemoryQuery stage1Query = InMemoryQuery.Clone(this);
            stage1Query.makeAllColumnsVisible();
            stage1Query.resetTempTablesReferences();

            // Unchanged visible copy kept for later lookups of the original GROUP BY, select
            // positions and joined tables.
            InMemoryQuery originalQueryNoInnerJoinsOrderByClause = InMemoryQuery.Clone(this);
            originalQueryNoInnerJoinsOrderByClause.makeAllColumnsVisible();
            originalQueryNoInnerJoinsOrderByClause.resetTempTablesReferences();

            stage1Query.having = null;
            stage1Query.orderby = new List<OrderField>();
            stage1Query.resetLimits();
            stage1Query.setNoCache();

            foreach (SelectColumn column in stage1Query.columns)
            {
                // Opening balance columns are turned into negative opening balance expressions;
                // the other balance-type columns become null placeholders and set the flags for
                // the extra queries built below.
                if (column.isOpenBalColumn())
                {
                    column.convertToNegOpenBalExpression(db);
                }
                else if (column.isBalanceColumn() || column.isTimeShiftColumn()
                    || column.isLastChildColumn() || column.isLastPriceColumn() || column.isLastPriceColumnWithZeroes() 
                    || column.isGroupByHavingColumn())
                {

                    if (column.isTimeShiftColumn())
                    {
                        timeshift = true; 
                    }

                    if (column.isLastChildColumn())
                    {
                        lastchild = true;
                    }

                    if (column.isLastPriceColumn())
                    {
                        laststock = true;
                    }

                    if (column.isLastPriceColumnWithZeroes())
                    {
                        laststockWithZeroes = true;
                    }

                    if (column.isGroupByHavingColumn())
                    {
                        groupByHaving = true;
                    }

                    column.convertToNullBalanceExpression(db, stage1Query);
                }
            }


            string debugText;
            errors = stage1Query.compileSubqueries(db, out debugText, token);
            if (errors.Length > 0)
            {
                return;
            }
            stage1Query.compileExpFields(db, out errors, false);
            if (errors.Length > 0)
            {
                return;
            }

            // Executed right away and kept in the database under a generated temp name; its
            // columns are read by name in stage 2, and it is dropped with this query's temp
            // tables.
            InMemoryTable stage1InMemoryTable = db.execute(stage1Query, out errors, out debugText, stage1Query.ToString(), true, token);

            if (errors.Length > 0 || stage1InMemoryTable == null)
            {
                return;
            }

            stage1InMemoryTable.isTempTable = true;
            stage1InMemoryTable.setTableName(db.generateTempTableName());

            string tempTable = stage1InMemoryTable.getTableName();
            db.add(tempTable, stage1InMemoryTable);

            InMemoryQuery stage2SelectQuery = new InMemoryQuery();
            stage2SelectQuery.setNoCache();
 

            // Stage 2 base query: selects every stage 1 output by name from the temp table, the
            // first member of the union.
            foreach (SelectColumn select in stage1Query.columns)
            {
                QueryField stage1table2 = new QueryField();
                stage1table2.table_alias = tempTable; 
                stage1table2.field = select.getOutputName();
                Expression stage1table2Exp = new Expression();
                stage1table2Exp.setDBField(stage1table2);

                SelectColumn stage2P3WSelectClause = new SelectColumn();
                stage2P3WSelectClause.setOutputName(select.getOutputName()); 
                stage2P3WSelectClause.setSimpleExpression(stage1table2Exp); 
                stage2SelectQuery.addColumn(stage2P3WSelectClause); 
            }

            QueryTable stage2NoWhereClauseQueryTable = new QueryTable();
            stage2NoWhereClauseQueryTable.setTableName(tempTable); 
            stage2SelectQuery.addTable(stage2NoWhereClauseQueryTable); 

            // stage 2 - union all queries

            QueryList queryList = new QueryList();

            // Every query added to this list becomes part of the wrapper subquery, so each must
            // give the same output names in the same order.
            queryList.addQuery(stage2SelectQuery); 

            if (timeshift || lastchild || laststock || laststockWithZeroes || groupByHaving)
            {
                // we are dealing with a (time shift), (last child) or last stock value.
                // repeat the start of stage1.

                InMemoryQuery finalBalanceSubqueryInMem = InMemoryQuery.Clone(this);
                // Base for the extra queries: all balance-type columns are nulled, so each extra
                // query fills in only the column it is built for.
                finalBalanceSubqueryInMem.makeAllColumnsVisible();
                finalBalanceSubqueryInMem.resetTempTablesReferences();

                finalBalanceSubqueryInMem.having = null;
                finalBalanceSubqueryInMem.orderby = new List<OrderField>();
                finalBalanceSubqueryInMem.resetLimits();
                finalBalanceSubqueryInMem.setNoCache();

                foreach (SelectColumn column in finalBalanceSubqueryInMem.columns)
                {
                    // dont need to work with open bal separately, since it is simpler not to
                    column.convertToNullBalanceExpression(db, finalBalanceSubqueryInMem);
                }


                {
                    // counterTS follows the position in the original select list, and
                    // getColumn(counterTS) on a copy finds the matching column because copies keep
                    // column order.
                    int counterTS = 0;

                    foreach (SelectColumn column in columns)
                    {
                        if (column.isTimeShiftColumn())
                        {
                            // For a time shift column, parameter 1 is summed in its own column,
                            // and parameter 2, a table field, is replaced everywhere by the shift
                            // expression in parameter 3, so the copy sums values from the shifted
                            // rows.
                            Expression columnExp = column.getExpression();

                            Expression originalCol2 = Expression.Clone(columnExp.getP1());
                            QueryField diffField = QueryField.Clone(Expression.Clone(columnExp.getP2()).getQueryField());
                            Expression diffExp = Expression.Clone(columnExp.getP3());


                            InMemoryQuery temp = InMemoryQuery.Clone(finalBalanceSubqueryInMem);

                            SelectColumn b = temp.getColumn(counterTS);
                            b.resetExpression(originalCol2);
                            b.changeAggExpression(AggOp.SUM);
                            
                            temp.substituteQF(diffField, diffExp);
                           
                            queryList.addQuery(temp);
                        }

                        if (column.isGroupByHavingColumn())
                        {
                            // A group-by-having column carries its own GROUP BY, HAVING and WHERE.
                            // The copy takes these on, turns COUNT DISTINCT into a plain value
                            // that the final step counts distinctly, and is wrapped as
                            // __last_groupbyhaving_wrapperN so its outputs are read back by name.
                            Expression groupByColExp = Expression.Clone(column.getExpression());

                            Expression originalColGroupBy = Expression.Clone(column.getExpression());

                            originalColGroupBy.resetGroupByHaving();

                            InMemoryQuery temp = InMemoryQuery.Clone(finalBalanceSubqueryInMem);

                            SelectColumn b = temp.getColumn(counterTS);
                            b.resetExpression(originalColGroupBy);
                            AggOp selectFunc = column.getAggOp();

                            if (selectFunc == AggOp.COUNT_DISTINCT)
                            {
                                b.changeAggExpression(AggOp.NONE);
                            }
                            else
                            {
                                b.changeAggExpression(selectFunc);
                            }

                            List<Expression> groupByExtractGroupBy = groupByColExp.getGroupBy();
                            if (groupByExtractGroupBy != null)
                            {
                                foreach (Expression exp in groupByExtractGroupBy)
                                {
                                    temp.addGroupField(Expression.Clone(exp));
                                }
                            }

                            // The copy's HAVING is cleared before the column's own one is set, so
                            // only the column's HAVING applies.
                            temp.having = null;

                            WhereExpression groupByExtractHaving = groupByColExp.getHaving();
                            if (groupByExtractHaving != null)
                            {
                                temp.setHaving(WhereExpression.Clone(groupByExtractHaving));
                            }

                            WhereExpression groupByExtractWhere = groupByColExp.getWhere();
                            if (groupByExtractWhere != null)
                            {
                                groupByExtractWhere = WhereExpression.Clone(groupByExtractWhere);
                                temp.combineWhere(groupByExtractWhere);
                            }

                            temp.setNoCache(); 

                            InMemoryQuery temp2 = new InMemoryQuery();


                            QueryList groupByQueryList = new QueryList();

                            groupByQueryList.addQuery(temp); 
                            QueryTable groupByQueryListQT = new QueryTable();

                            string wrapperTableName = "__last_groupbyhaving_wrapper" + counterTS;

                            groupByQueryListQT.setQueryList(groupByQueryList, wrapperTableName);

                            temp2.addTable(groupByQueryListQT);

                            // add the constants in manually, other columns are ignored

                            foreach (SelectColumn select in columns)
                            {
                                string selectOutputName = select.getOutputName();

                                QueryField stageClosingFinalTableQf = new QueryField();
                                stageClosingFinalTableQf.table_alias = wrapperTableName;
                                stageClosingFinalTableQf.field = selectOutputName;

                                Expression stageClosingFinalTableExp = new Expression();
                                stageClosingFinalTableExp.setDBField(stageClosingFinalTableQf);

                                SelectColumn stageClosingSelect = new SelectColumn();
                                stageClosingSelect.setSimpleExpression(stageClosingFinalTableExp);
                                stageClosingSelect.setOutputName(selectOutputName);

                                temp2.addColumn(stageClosingSelect);
                            }

                            temp2.setNoCache();
                            queryList.addQuery(temp2);
                        }

                        // Last child and last price: parameter 1 is summed, the copy also groups
                        // by parameter 2, and a RANK over the original groups ordered by parameter
                        // 2 descending is added. The wrapper then keeps rank 1. Example: monthly
                        // rows for January to March per account keep only the March sums.
                        if (column.isLastChildColumn() || column.isLastPriceColumn() || column.isLastPriceColumnWithZeroes())
                        {
                            Expression columnExp = column.getExpression();

                            Expression originalCol2 = Expression.Clone(columnExp.getP1());
                            Expression originalCol3 = Expression.Clone(columnExp.getP2());

                            InMemoryQuery temp = InMemoryQuery.Clone(finalBalanceSubqueryInMem);

                            SelectColumn b = temp.getColumn(counterTS);
                            b.resetExpression(originalCol2);
                            b.changeAggExpression(AggOp.SUM);

                            SelectColumn b2 = new SelectColumn();


                            Expression lastDayExp = new Expression();


                            lastDayExp.setIntConst(1);
                            b2.setSimpleExpression(lastDayExp);
                            OverClause overClause = new OverClause();
                            overClause.setOverOp(OverOp.RANK);

                            foreach (Expression groupByAgg in originalQueryNoInnerJoinsOrderByClause.groupby)
                            {
                                overClause.addPartitionField(Expression.Clone(groupByAgg));
                            }

                            
                            SelectColumn partitionOrderByExp = new SelectColumn();
                            partitionOrderByExp.setSimpleExpression(Expression.Clone(originalCol3)); 
                            overClause.addOrderField(partitionOrderByExp, OrderDir.DESC);

                            b2.setOverClause(overClause);

                            b2.setOutputName("___therank__23123djdja");
                            temp.addColumn(b2);
                            temp.addGroupField(Expression.Clone(originalCol3));
                            temp.setNoCache();

                            InMemoryQuery temp2 = new InMemoryQuery();

                            QueryField stageClosingFinalTableQfd = new QueryField();
                            stageClosingFinalTableQfd.field = "___therank__23123djdja";


                            Expression stageClosingFinalTableExpq1 = new Expression();
                            stageClosingFinalTableExpq1.setDBField(stageClosingFinalTableQfd);

                            Expression stageClosingFinalTableExpq2 = new Expression();
                            stageClosingFinalTableExpq2.setIntConst(1);

                            Expression stageClosingFinalTableComp = new Expression();

                            stageClosingFinalTableComp.setComp(ExpComp.EQ, stageClosingFinalTableExpq1,
                                stageClosingFinalTableExpq2);

                            WhereExpression whereExpressionFinalComp = 
                                new WhereExpression();

                            whereExpressionFinalComp.setPredicate(stageClosingFinalTableComp);

                            temp2.setWhere(whereExpressionFinalComp);

                            QueryList lastChildPartitionQueryList = 
                                new QueryList();               

                            lastChildPartitionQueryList.addQuery(temp);

                            QueryTable lastChildPartitionQueryListQT = 
                                new QueryTable();

                            string wrapperTableName = "__last_child_wrapper"+counterTS;

                            lastChildPartitionQueryListQT.setQueryList(
                                lastChildPartitionQueryList,
                                wrapperTableName);

                            temp2.addTable(
                                lastChildPartitionQueryListQT
                                );

                            foreach (SelectColumn select in columns)
                                {
                                    string selectOutputName = select.getOutputName();

                                    QueryField stageClosingFinalTableQf = new QueryField();
                                    stageClosingFinalTableQf.table_alias = wrapperTableName;
                                    stageClosingFinalTableQf.field = selectOutputName;

                                    Expression stageClosingFinalTableExp = new Expression();
                                    stageClosingFinalTableExp.setDBField(stageClosingFinalTableQf);

                                    SelectColumn stageClosingSelect = new SelectColumn();
                                    stageClosingSelect.setSimpleExpression(stageClosingFinalTableExp);
                                    stageClosingSelect.setOutputName(selectOutputName);

                                    temp2.addColumn(stageClosingSelect);
                                }

                            temp2.setNoCache();

                            if (column.isLastPriceColumn() || column.isLastPriceColumnWithZeroes())
                            {
                                InMemoryQuery lastPriceQuery = InMemoryQuery.Clone(originalQueryNoInnerJoinsOrderByClause);

                                // Last price needs parameter 2 to be a plain table field, because
                                // its alias decides which GROUP BY keys count as lookup keys.
                                if (originalCol3.getExpOp() != ExpOp.DBFIELD)
                                {
                                    errors = "LastPrice function requires a Table field as its second parameter.";
                                    return;
                                }

                                QueryField qf = originalCol3.getQueryField();
                                Dictionary<string, string> connectedAliases = lastPriceQuery.getConnectedAliases(qf);

                                // work out the primary key fields used in the exp2 and contained in groupby clause.
                                Dictionary<string, Expression> beforePrimaryKeys = new Dictionary<string, Expression>(StringComparer.OrdinalIgnoreCase);
                                Dictionary<string, Expression> afterPrimaryKeys = new Dictionary<string, Expression>(StringComparer.OrdinalIgnoreCase);

                                Dictionary<string, int> primaryKeyPos = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

                                bool foundWhereClauseQuery = false;

                                int[] primaryKeyPositions = new int[originalQueryNoInnerJoinsOrderByClause.groupby.Count];

                                // Splits the original GROUP BY expressions: those using the price
                                // field or an alias joined to it become afterPrimaryKeys (lookup
                                // keys), the rest beforePrimaryKeys (group keys). Each must also
                                // be a select column, whose position is kept for sorting.
                                int j = 0;
                                foreach (Expression ele in originalQueryNoInnerJoinsOrderByClause.groupby)
                                {
                                    bool contains = false;
                                    foundWhereClauseQuery = false; 
                                    Dictionary<string, QueryField> groupByFields = new Dictionary<string, QueryField>(StringComparer.OrdinalIgnoreCase);
                                    
                                    ele.compileExpFields(db, lastPriceQuery, groupByFields, out errors, false, false); 

                                    if ( errors.Length > 0 )
                                    {
                                        return; 
                                    }

                                    if (groupByFields.ContainsKey(qf.ToString()))
                                    {
                                        foundWhereClauseQuery = true;
                                        contains = true;
                                    }

                                    if (groupByFields.Count >= 1 && !foundWhereClauseQuery)
                                    {
                                        foreach (QueryField field in groupByFields.Values)
                                        {
                                            if (connectedAliases.ContainsKey(field.table_alias))
                                            {
                                                foundWhereClauseQuery = true;
                                                contains = true;
                                            }
                                        }  
                                    }

                                    if (ele.getExpOp() == ExpOp.DBFIELD && String.Compare(ele.getQueryField().ToString(), qf.ToString(), StringComparison.OrdinalIgnoreCase) == 0  )
                                    {
                                        contains = true;
                                    }

                                    if ( contains )
                                    {
                                        if (!afterPrimaryKeys.ContainsKey(ele.ToString()))
                                        {
                                            afterPrimaryKeys.Add(ele.ToString(), Expression.Clone(ele));
                                        }
                                    }
                                    else if (!beforePrimaryKeys.ContainsKey(ele.ToString()))
                                    {
                                        beforePrimaryKeys.Add(ele.ToString(), Expression.Clone(ele));
                                    }


                                    primaryKeyPositions[j] = originalQueryNoInnerJoinsOrderByClause.getColumnIndex(ele); 

                                    if (primaryKeyPositions[j] == -1)
                                    {
                                        errors = "Could not find grouped expression " + ele.ToString() + " in query select list, in LastPrice function.";
                                        return; 
                                    }


                                    primaryKeyPos.Add(ele.ToString(), primaryKeyPositions[j]); 

                                    j++; 
                                }

                                bool lastPriceWithZeroes = false; 

                                if (afterPrimaryKeys.Count>0 && beforePrimaryKeys.Count == 0 && column.isLastPriceColumnWithZeroes())
                                {
                                    lastPriceWithZeroes = true;
                                }
                                
                                // With no lookup keys, or no group keys in the plain last price
                                // case, the rank query is enough and goes into the union as it is.
                                if (afterPrimaryKeys.Count == 0 || (beforePrimaryKeys.Count == 0 && !column.isLastPriceColumnWithZeroes()))
                                {
                                    queryList.addQuery(temp2);
                                }
                                else
                                {
                                    errors = temp2.compileSubqueries(db, out debugText, token);
                                    if (errors.Length > 0)
                                    {
                                        return;
                                    }
                                    temp2.compileExpFields(db, out errors, false);
                                    if (errors.Length > 0)
                                    {
                                        return; 
                                    }

                                    // The rank result becomes table1 and the helper's
                                    // earlier-price query table2, both kept in a private database
                                    // used only for the union.
                                    InMemoryTable temp2InMemoryTable = db.execute(temp2, out errors, out debugText, temp2.ToString(), true, token);

                                    if (errors.Length > 0)
                                    {
                                        return;
                                    }

                                    temp2InMemoryTable.setTableName("table1");
                                    temp2InMemoryTable.isTempTable = true; 

                                    InMemoryQuery temp28 = 
                                        BalanceV2Helper.constructLastPriceBeforeWrapperQuery(db, finalBalanceSubqueryInMem, 
                                            originalQueryNoInnerJoinsOrderByClause, column, counterTS, beforePrimaryKeys, afterPrimaryKeys, connectedAliases); 
                                    errors = temp28.compileSubqueries(db, out debugText, token); 
                                    if (errors.Length > 0)
                                    {
                                        return;
                                    }
                                    temp28.compileExpFields(db, out errors, false);
                                    if (errors.Length > 0)
                                    {
                                        return;
                                    }
                                    InMemoryTable incompleteTable = db.execute(temp28, out errors, out debugText, temp2.ToString(),true, token);
                                    if (errors.Length > 0)
                                    {
                                        return;
                                    }
                                    incompleteTable.setTableName("table2");
                                    incompleteTable.isTempTable = true;

                                    InMemoryDatabase unionDB = new InMemoryDatabase();
                                    unionDB.add("table1", temp2InMemoryTable);
                                    unionDB.add("table2", incompleteTable);

                                    // The constant column is added only when there are no group
                                    // keys and zero filling applies, so it can be sorted on in
                                    // place of group keys.
                                    String dummy = lastPriceWithZeroes ? ",101123 as lp_zzffasdasd_dummy" : "";

                                    // Every row gets a source tag, 1 for the rank result, 2 for
                                    // the helper result and 3 for the dates table, read back when
                                    // rows are removed.
                                    String unionTables = "select * ,1 as lp_zzffasdasd_source " + dummy + " from table1 union all select * ,2 as lp_zzffasdasd_source " + dummy + " from table2";

                                    // The zero-filling variant adds a third table of dates from
                                    // another helper query, tagged 3, with a null dummy.
                                    if (column.isLastPriceColumnWithZeroes())
                                    {
                                        InMemoryQuery lastPriceDatesQuery = BalanceV2Helper.constructLastPriceWithZeroesDatesWrapperQuery(db, finalBalanceSubqueryInMem,
                                            originalQueryNoInnerJoinsOrderByClause, column, counterTS, beforePrimaryKeys, afterPrimaryKeys, connectedAliases);
                                        ConLogger.WriteLine(lastPriceDatesQuery.ToString());
                                        errors = lastPriceDatesQuery.compileSubqueries(db, out debugText, token);
                                        if (errors.Length > 0)
                                        {
                                            return;
                                        }
                                        lastPriceDatesQuery.compileExpFields(db, out errors, false);
                                        if (errors.Length > 0)
                                        {
                                            return;
                                        }
                                        InMemoryTable table3 = db.execute(lastPriceDatesQuery, out errors, out debugText, lastPriceDatesQuery.ToString(), true, token);
                                        if (errors.Length > 0)
                                        {
                                            return;
                                        }
                                        table3.setTableName("table3");
                                        table3.isTempTable = true;
                                        unionDB.add("table3", table3);

                                        dummy = lastPriceWithZeroes ? ",null as lp_zzffasdasd_dummy" : ""; 

                                        unionTables += " union all select *,3 as lp_zzffasdasd_source " + dummy + " from table3"; 
                                    }


                                    InMemoryTable resultTable = unionDB.execute(unionTables, token);

                                    if (resultTable == null)
                                    {
                                        errors = "Error combining wrapped and initial value tables.";
                                        return;
                                    }

                                    // The combined rows go into a named temp table on the main
                                    // database so the final query can read them.
                                    resultTable.isTempTable = true;
                                    resultTable.setTableName(db.generateTempTableName());
                                    string resultsBefore = resultTable.getTableName();
                                    db.add(resultsBefore, resultTable);
                                    addTempTableToDrop(resultsBefore); 
                                    addTempTableToDrop(resultsBefore); 

                                    // Sort by the primary keys in the group by
                                    List<OrderField> orderByLastPrice = new List<OrderField>();
                                    // Sort order is group keys first, then lookup keys, so each
                                    // group's rows are contiguous and ordered by lookup value for
                                    // the fill pass.
                                    List<int> orderByColumns = new List<int>();
                                    List<int> lookupColumns = new List<int>();
                               
                                    j = 0;
                                    foreach (Expression ele in originalQueryNoInnerJoinsOrderByClause.groupby)
                                    {
                                        if (beforePrimaryKeys.ContainsKey(ele.ToString()))
                                        {
                                            OrderField gbField = new OrderField();
                                            gbField.colPosition = primaryKeyPositions[j];
                                            orderByLastPrice.Add(gbField);
                                            orderByColumns.Add(primaryKeyPositions[j]);
                                        }
                                        j++;
                                    }

                                    // With no group keys, the constant dummy column is the only
                                    // sort key and group column.
                                    if ( lastPriceWithZeroes && orderByColumns.Count == 0)
                                    {
                                        // add this odd column to the group by (its a constant int so it does not hurt)
                                        int dummyIndex = resultTable.getColumnIndex("lp_zzffasdasd_dummy");
                                        orderByColumns.Add(dummyIndex); 
                                        OrderField orderField = new OrderField();
                                        orderField.colPosition = dummyIndex; 
                                        orderByLastPrice.Add(orderField); 
                                    }

                                    j = 0;
                                    foreach (Expression ele in originalQueryNoInnerJoinsOrderByClause.groupby)
                                    {
                                        if (afterPrimaryKeys.ContainsKey(ele.ToString()))
                                        {
                                            OrderField gbField = new OrderField();
                                            gbField.colPosition = primaryKeyPositions[j];
                                            orderByLastPrice.Add(gbField);
                                            lookupColumns.Add(primaryKeyPositions[j]);
                                        }
                                        j++;
                                    }

                                    resultTable.sortTable(orderByLastPrice, false);

                                    // Combined compiled values: cvListB numbers each row's
                                    // lookup-key combination and cvListBT its group-key
                                    // combination, in sorted order.
                                    InMemoryColumnBase groupByP2s = resultTable.getCombinedColumn(lookupColumns);

                                    int[] cvListB = groupByP2s.getCompiledValues();

                                    InMemoryColumnBase groupByP2Ts = resultTable.getCombinedColumn(orderByColumns);

                                    int[] cvListBT= groupByP2Ts.getCompiledValues();

                                    int rowCountB = resultTable.rowCount;
                                    
                                    int valueCount = groupByP2Ts.getValueCount();
                                    int valueCountB = groupByP2s.getValueCount();

                                    // For each lookup combination, remembers the sort index of
                                    // each lookup column at its first row, so added rows reuse
                                    // existing key values.
                                    int [] addIndex = new int [ (valueCountB+1) * lookupColumns.Count]; 

                                    bool[] valueIncrement = new bool[valueCountB+1];

                                    InMemoryColumnBase[] lookupColumnsA = resultTable.getColumnArray(lookupColumns);

                                    InMemoryColumnBase[] lookupColumnsExcluding = resultTable.getColumnsExcluding(lookupColumns);

                                    List<int> rowsToDelete = new List<int>();

                                    // Records lookup values only from the first row seen with each
                                    // lookup combination.
                                    for (int i = 0; i < rowCountB; i++)
                                    {
                                        int thisRowValue = cvListB[i];
                                        if (!valueIncrement[thisRowValue])
                                        {
                                            
                                            int foundIndex = thisRowValue * lookupColumns.Count;
                                            for (int counterTSL = 0; counterTSL < lookupColumns.Count; counterTSL++)
                                            {
                                                addIndex[foundIndex + counterTSL] = lookupColumnsA[counterTSL].getSortIndexNullLast(i);
                                            }
                                            
                                            valueIncrement[thisRowValue] = true; 
                                        }
                                    }

                                    // fill in the missing lookup values for every group
                                    int counterTSL2 = 0;

                                    // For each group, walks lookup values from the group's first
                                    // one up to the last. A missing value gets a row that copies
                                    // the previous row's other columns and the lookup key values
                                    // from addIndex. Example: a group has lookup values 0 and 2 of
                                    // 3; 0 matches, 1 gets a copy of the row for 0, and 2 matches.
                                    for (int groupValue = 0; groupValue < valueCount; groupValue++)
                                    {
                                        // Rows from earlier groups and rows whose group value
                                        // equals valueCount are skipped.
                                        while (cvListBT[counterTSL2] < groupValue || cvListBT[counterTSL2] == valueCount)
                                        {
                                            counterTSL2++;
                                        }

                                        for (int lookupValue = cvListB[counterTSL2] == valueCountB ? -1 : cvListB[counterTSL2]; lookupValue < valueCountB; lookupValue++)
                                        {
                                            // A row whose lookup value equals valueCountB gives -1
                                            // here and is deleted.
                                            if (lookupValue == -1)
                                            {
                                                rowsToDelete.Add(counterTSL2);
                                                counterTSL2++;
                                            }
                                            else if (cvListBT[counterTSL2] > groupValue)
                                            {
                                                foreach (InMemoryColumnBase otherColumn in lookupColumnsExcluding)
                                                {
                                                    otherColumn.addAdditionalByRow(counterTSL2 - 1);
                                                }

                                                int addPosition = lookupValue * lookupColumnsA.Length;
                                                foreach (InMemoryColumnBase lookupColumn in lookupColumnsA)
                                                {
                                                    lookupColumn.addAdditional(addIndex[addPosition]);
                                                    addPosition++;
                                                }
                                            }
                                            else if (cvListB[counterTSL2] == lookupValue)
                                            {
                                                counterTSL2++;
                                            }
                                            else if (lookupValue < cvListB[counterTSL2])
                                            {
                                                foreach (InMemoryColumnBase otherColumn in lookupColumnsExcluding)
                                                {
                                                    otherColumn.addAdditionalByRow(counterTSL2 - 1);
                                                }

                                                int addPosition = lookupValue * lookupColumnsA.Length;
                                                foreach (InMemoryColumnBase lookupColumn in lookupColumnsA)
                                                {
                                                    lookupColumn.addAdditional(addIndex[addPosition]);
                                                    addPosition++;
                                                }
                                            }
                                        }
                                    }

                                    // Rows tagged 2 or 3 whose group value equals valueCount are
                                    // deleted, keeping only rows that belong to a group. The tag
                                    // is read through xref from the byte or bit-packed storage,
                                    // depending on bitPacked.
                                    InMemoryColumn<int> sourceColumn = (InMemoryColumn<int>)resultTable.getColumn("lp_zzffasdasd_source");


                                    if (sourceColumn != null)
                                    {
                                        int[] xref = sourceColumn.xref;
                                        byte[] compiledBytes = sourceColumn.compiledValuesbyte;
                                        byten compiledShorts = sourceColumn.compiledValuesbyten;
                                        bool usesShorts = sourceColumn.bitPacked;

                                        for (counterTSL2 = 0; counterTSL2 < rowCountB; counterTSL2++)
                                        {
                                            int sourceX = usesShorts ? xref[compiledShorts[counterTSL2]] : xref[compiledBytes[counterTSL2]];
                                            if (cvListBT[counterTSL2] == valueCount && (sourceX == 2 || sourceX == 3))
                                            {
                                                rowsToDelete.Add(counterTSL2);
                                            }
                                        }
                                    }

                                    // Applied after rows are appended and before any are deleted,
                                    // so the delete positions refer to the rows as sorted.
                                    resultTable.compileAdditionalInts();

                                    if (rowsToDelete.Count > 0)
                                    {
                                        // Deleted rows are then purged from the stored table, and
                                        // a failed purge stops the rewrite with an error.
                                        resultTable.deleteRows(rowsToDelete.ToArray());
                                        if (!db.purgeDeletedRows(resultsBefore, token))
                                        {
                                            errors = "Error purging deleted rows";
                                            return;
                                        }
                                    }

                                    // Final last price query: reads every original output name
                                    // from the filled table under the alias __last_price_wrapperN.
                                    InMemoryQuery temp23 = new InMemoryQuery();

                                    QueryTable resultLPQueryTable = new QueryTable();
                                    resultLPQueryTable.setTableName(resultsBefore);

                                    string lastPriceWrapper = "__last_price_wrapper" + counterTS;


                                    resultLPQueryTable.setAliasName(lastPriceWrapper);

                                    temp23.addTable(resultLPQueryTable);

                                    foreach (SelectColumn select in columns)
                                    {
                                        string outputName = select.getOutputName();

                                        QueryField stageClosingFinalTableQf = new QueryField();
                                        stageClosingFinalTableQf.table_alias = lastPriceWrapper;
                                        stageClosingFinalTableQf.field = outputName;

                                        Expression stageClosingFinalTableExp = new Expression();
                                        stageClosingFinalTableExp.setDBField(stageClosingFinalTableQf);

                                        SelectColumn stageClosingSelect = new SelectColumn();
                                        stageClosingSelect.setSimpleExpression(stageClosingFinalTableExp);
                                        stageClosingSelect.setOutputName(outputName);

                                        temp23.addColumn(stageClosingSelect);
                                    }

                                    temp23.setNoCache();

                                    queryList.addQuery(temp23); 
                                }
                            } 
                            else
                            {
                                // ordinary LastChild function - add to the main body of the query as before
                                queryList.addQuery(temp2); 
                            }
                        }
                        counterTS++; 
                    }
                }
            }

            // clean up all temp tables from stage 1 ;
            addTempTableToDrop(tempTable);

            // The balance block runs whatever the stage 1 row count is.
            if (stage1InMemoryTable.rowCount > 0 || stage1InMemoryTable.rowCount == 0)
            {
                // Base for balance queries: a visible copy without HAVING, ORDER BY and limits,
                // with every balance-type column nulled.
                InMemoryQuery balanceStage2Query = InMemoryQuery.Clone(this);
                balanceStage2Query.makeAllColumnsVisible();
                balanceStage2Query.resetTempTablesReferences();

                balanceStage2Query.having = null;
                balanceStage2Query.orderby = new List<OrderField>();
                balanceStage2Query.resetLimits();
                balanceStage2Query.setNoCache();

                foreach (SelectColumn column in balanceStage2Query.columns)
                {
                    // dont need to work with open bal separately, since it is simpler not to
                    column.convertToNullBalanceExpression(db, balanceStage2Query);
                }

                int counter = 0;

                // counter tracks the position in the original select list, and the same position
                // is used in each copy and in the closing query.
                foreach (SelectColumn column in columns)
                {
                    if (column.isBalanceColumn())
                    {
                        // Balance parameters: 1 is the value summed, 2 the balance field, and 3
                        // the expression giving the cut-off; the comparison comes from the column
                        // itself.
                        Expression columnExp = column.getExpression();

                        Expression originalCol = Expression.Clone(columnExp.getP1()); 
                        Expression balanceCol = Expression.Clone(columnExp.getP2());
                        QueryField balQf = QueryField.Clone(balanceCol.getQueryField());
                        string balQfTableAlias = balQf.table_alias;

                        Expression diffExp = Expression.Clone(columnExp.getP3());

                        InMemoryQuery temp = InMemoryQuery.Clone(balanceStage2Query);

                        InMemoryQuery temp23 = null;

                        Dictionary<string, string> connectedAliases = temp.getConnectedAliases(balQf);

                        SelectColumn b = temp.getColumn(counter);
                        b.resetExpression(originalCol);
                        b.changeAggExpression(AggOp.SUM);

                        // The cut-off is computed once as a constant, so the balance WHERE is a
                        // simple comparison between the field and that value.
                        Expression maxBalanceExp = createBalanceCutOff(db, diffExp, balQf, out errors, token);
                        if (errors.Length > 0)
                            return;

                        Expression stage1Table2a = new Expression();
                        stage1Table2a.setComp(columnExp.getComp(), balanceCol, maxBalanceExp);

                        WhereExpression stage2WhereExpression = new WhereExpression();
                        stage2WhereExpression.setPredicate(stage1Table2a);

                        // Parts of the existing WHERE on the balance field or on aliases joined to
                        // it are removed; a WHERE that becomes empty is dropped, and the cut-off
                        // comparison is joined with AND to what is left.
                        WhereExpression existingWhere = temp.getWhere();

                        if (existingWhere != null)
                        {
                            existingWhere.removeSpecificDBField(balQf, false);
                            if (existingWhere.isUnknown())
                            {
                                existingWhere = null;
                            }

                            if (existingWhere != null)
                            {
                                foreach (string connectedQfs in connectedAliases.Keys)
                                {
                                    existingWhere.removeSpecificAlias(connectedQfs, false);
                                }
                                if (existingWhere.isUnknown())
                                {
                                    existingWhere = null;
                                }
                            }
                        }

                        WhereExpression finalStage2WhereExpression = null;
                        if (existingWhere != null)
                        {
                            finalStage2WhereExpression = new WhereExpression();
                            finalStage2WhereExpression.setLogic(ExpLogic.AND, 
                                existingWhere, stage2WhereExpression);
                        }
                        else
                        {
                            finalStage2WhereExpression = stage2WhereExpression;
                        }

                        temp.setWhere(finalStage2WhereExpression);

                        bool aliasFoundInGroupBy = false; 

                        bool pureColumnReference = false;
                        Dictionary<string, Expression> originalGroupByExps = new Dictionary<string, Expression>(StringComparer.OrdinalIgnoreCase);
                        Dictionary<string, Expression> originalGroupByExpsFound = new Dictionary<string, Expression>(StringComparer.OrdinalIgnoreCase);

                        // GROUP BY expressions using the balance field or a joined alias go into
                        // originalGroupByExpsFound, the rest into originalGroupByExps. A GROUP BY
                        // term that is the balance field itself sets pureColumnReference.
                        foreach (Expression ele in temp.groupby)
                        {
                            bool add2FoundGroupBys = false; 
                            bool found = false;

                            Dictionary<string, QueryField> groupByFields = new Dictionary<string, QueryField>(StringComparer.OrdinalIgnoreCase);
                            
                            ele.compileExpFields(db, temp, groupByFields, out errors, false, false); 

                            if ( errors.Length > 0 )
                            {
                                return; 
                            }

                            if (groupByFields.ContainsKey(balQf.ToString()))
                            {
                                aliasFoundInGroupBy = true;
                                found = true;
                                add2FoundGroupBys = true;
                            }

                            if (groupByFields.Count >= 1 && !add2FoundGroupBys)
                            {
                                foreach (QueryField field in groupByFields.Values)
                                {
                                    if (connectedAliases.ContainsKey(field.table_alias))
                                    {
                                        aliasFoundInGroupBy = true;
                                        found = true;
                                        add2FoundGroupBys = true; 
                                    }
                                }
                            }

                            if (ele.getExpOp() == ExpOp.DBFIELD && String.Compare(ele.getQueryField().ToString(), balQf.ToString(), StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                // there is an unqualified field reference in group by and select
                                pureColumnReference = true;
                                found = true;
                            }

                            if (found)
                            {
                                if (!originalGroupByExpsFound.ContainsKey(ele.ToString()))
                                {
                                    originalGroupByExpsFound.Add(ele.ToString(), Expression.Clone(ele));
                                }
                            }
                            else if (!originalGroupByExps.ContainsKey(ele.ToString()))
                            {
                                originalGroupByExps.Add(ele.ToString(), Expression.Clone(ele));
                            }                            
                        }

                        // When the groups do not involve the balance field, the cut-off query
                        // alone gives one balance per group and is added directly.
                        if (!aliasFoundInGroupBy )
                        {
                            queryList.addQuery(temp);
                        }
                        else
                        {
                            // Otherwise values must run forward across balance field values: the
                            // field is grouped when not already, and returned as the hidden output
                            // __balance_dbfield_xyz.
                            if (!pureColumnReference)
                            {
                                temp.addGroupField(Expression.Clone(balanceCol));
                                if (!originalGroupByExpsFound.ContainsKey(balanceCol.ToString()))
                                {
                                    originalGroupByExpsFound.Add(balanceCol.ToString(), Expression.Clone(balanceCol));
                                }
                            }
                            SelectColumn tempSelectColumn = new SelectColumn();
                            tempSelectColumn.setSimpleExpression(Expression.Clone(balanceCol));
                            tempSelectColumn.setOutputName("__balance_dbfield_xyz");
                            temp.addColumn(tempSelectColumn);

                            List<SelectColumn> projection = new List<SelectColumn>();

                            Dictionary<string, string> tableFieldsNeeded = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

                            // temp23 keeps the original WHERE parts about the balance field; it is
                            // used for the zero-filling step.
                            temp23 = InMemoryQuery.Clone(temp);
                            temp23.where = WhereExpression.Clone(balanceStage2Query.where);

                            BalanceV2Helper.keepRelatedBalancedQFWhereParts(temp23, balanceStage2Query, balQf);

                            string lookupTable3InMem = stage1InMemoryTable.getTableName();
                            string temp234 = "";

                            // Collects plain select columns that read the balance field or a
                            // joined alias; these are recomputed below, and the aliases they use
                            // are recorded for the UPDATE joins.
                            foreach (SelectColumn selectClause in temp.columns)
                            {
                                Dictionary<string, QueryField> expTables = new Dictionary<string, QueryField>(StringComparer.OrdinalIgnoreCase);
                                selectClause.compileExpFields(db, temp, expTables, out errors, false, false);
                                if (errors.Length > 0)
                                {
                                    return;
                                }

                                if (selectClause.getAggOp() == AggOp.NONE)
                                {
                                    if (expTables.ContainsKey(balQf.ToString()))
                                    {
                                        projection.Add(SelectColumn.Clone(selectClause));
                                    }
                                    foreach (QueryField expTable in expTables.Values)
                                    {
                                        if (connectedAliases.ContainsKey(expTable.table_alias))
                                        {
                                            projection.Add(SelectColumn.Clone(selectClause));
                                            if (!tableFieldsNeeded.ContainsKey(expTable.table_alias))
                                            {
                                                tableFieldsNeeded.Add(expTable.table_alias, expTable.table_alias);
                                            }
                                        }
                                    }

                                    Expression selectClauseExpression = selectClause.getExpression();

                                    if ( pureColumnReference && selectClauseExpression.getExpOp() == ExpOp.DBFIELD && temp234.Length == 0 && 
                                        string.Compare(selectClauseExpression.getQueryField().ToString(), balQf.ToString(), StringComparison.OrdinalIgnoreCase) == 0)
                                    {
                                        temp234 = selectClause.getOutputName();
                                    }
                                }
                            }

                            // create based on n2, but modified temp table
                            errors = temp.compileSubqueries(db, out debugText, token);
                            // The grouped cut-off query is run at once and stored as a temp table
                            // that this query will drop.
                            if (errors.Length > 0)
                            {
                                return;
                            }
                            temp.compileExpFields(db, out errors, false);
                            if (errors.Length > 0)
                            {
                                return;
                            }
                            InMemoryTable table1InMemoryTable2 = db.execute(temp, out errors, out debugText, temp.ToString(), true, token);
                            if (errors.Length > 0)
                            {
                                return;
                            }
                            table1InMemoryTable2.setTableName(db.generateTempTableName());
                            table1InMemoryTable2.isTempTable = true;
                            string table3InMem = table1InMemoryTable2.getTableName();
                            db.add(table3InMem, table1InMemoryTable2);
                            addTempTableToDrop(table3InMem);

                            // stage 3 - balance with zeroes: fill in missing balanced values
                            if (originalGroupByExpsFound.Count > 0 && column.isBalanceWithZeroesColumn())
                            {
                                // Zero filling: stage3AP2 gets the distinct balance-related keys
                                // from temp23, stage3AP1 the distinct other keys from the executed
                                // table, and stage3AP3 lists both tables with no join so every key
                                // pair appears, with other columns null. The union with the
                                // existing rows replaces the temp table under the same name.
                                InMemoryQuery stage3AP1 = new InMemoryQuery();
                                stage3AP1.setDistinct();
                                stage3AP1.setNoCache();

                                InMemoryQuery stage3AP2 = new InMemoryQuery();
                                stage3AP2.setDistinct();
                                stage3AP2.setNoCache();

                                InMemoryQuery stage3AP3 = new InMemoryQuery();

                                foreach (SelectColumn select in temp.columns)
                                {
                                    string outSelect = select.ExpString();

                                    bool found = false;

                                    QueryField sc = new QueryField();
                                    sc.field = select.getOutputName();
                                    SelectColumn clonedSelect = new SelectColumn();
                                    Expression clonedSelectExp1 = new Expression();
                                    clonedSelectExp1.setDBField(sc);
                                    clonedSelect.setSimpleExpression(clonedSelectExp1);

                                    QueryField sc2 = new QueryField();

                                    Expression clonedSelectExp2 = new Expression();


                                    if (originalGroupByExpsFound.ContainsKey(outSelect))
                                    {
                                        stage3AP2.addColumn(clonedSelect);
                                        found = true;
                                        sc2.table_alias = "balanced";
                                    }
                                    if (originalGroupByExps.ContainsKey(outSelect))
                                    {
                                        stage3AP1.addColumn(clonedSelect);
                                        found = true;
                                        sc2.table_alias = "nonbalanced";
                                    }

                                    if (found)
                                    {
                                        sc2.field = select.getOutputName();
                                        clonedSelectExp2.setDBField(sc2);
                                    }
                                    else
                                    {
                                        clonedSelectExp2.setNull();
                                    }

                                    SelectColumn finalSelect = new SelectColumn();
                                    finalSelect.setOutputName(select.getOutputName());
                                    finalSelect.setSimpleExpression(clonedSelectExp2);
                                    stage3AP3.addColumn(finalSelect);                                   
                                }
                                stage3AP3.setNoCache();

                                QueryTable qtStage3 = new QueryTable();

                                QueryList queryList2 = new QueryList();

                                queryList2.addQuery(temp23);

                                qtStage3.setQueryList(queryList2, "inner_balanced_query");
                                stage3AP2.addTable(qtStage3);

                                QueryTable stage3b = new QueryTable();
                                stage3b.setTableName(table3InMem);
                                stage3AP1.addTable(stage3b);

                                QueryTable stage3b3 = new QueryTable();
                                QueryList stage3b2 = new QueryList();
                                stage3b2.addQuery(stage3AP2);
                                stage3b3.setQueryList(stage3b2, "balanced");

                                QueryTable stage3b4 = new QueryTable();
                                QueryList stage3b5 = new QueryList();

                                stage3b5.addQuery(stage3AP1);
                                stage3b4.setQueryList(stage3b5, "nonbalanced");

                                if (originalGroupByExps.Count > 0)
                                {
                                    stage3AP3.addTable(stage3b4);
                                }

                                stage3AP3.addTable(stage3b3);



                                QueryList finalL = new QueryList();
                                InMemoryQuery finalQ = new InMemoryQuery();

                                Expression finalSelExp = new Expression();
                                finalSelExp.setSelectAll();

                                SelectColumn finalSel = new SelectColumn();
                                finalSel.setSimpleExpression(finalSelExp);
                                finalQ.addColumn(finalSel);

                                QueryTable finalQTab = new QueryTable();
                                finalQTab.setTableName(table3InMem);
                                finalQ.addTable(finalQTab);
                                finalL.addQuery(finalQ);
                                finalQ.setNoCache();


                                finalL.addQuery(stage3AP3);

                                finalL.resetTempTablesReferences();

                                errors = finalL.compileSubqueries(db, out debugText, token);
                                if (errors.Length > 0)
                                {
                                    return;
                                }


                                // merge with original table on the non-bal fields
                                InMemoryTable resultTable3BALCLOSING = db.execute(finalL,
                                    finalL.ToString(), out errors, out debugText, true, token);

                                if (errors.Length > 0)
                                {
                                    return;
                                }

                                db.dropTable(table3InMem);
                                table1InMemoryTable2 = resultTable3BALCLOSING;
                                table1InMemoryTable2.isTempTable = true;
                                table1InMemoryTable2.setTableName(table3InMem);
                                db.add(table3InMem, table1InMemoryTable2);
                            }

                            // distinct values of the balance field within the original query
                            InMemoryQuery distinctQuery = new InMemoryQuery();
                            // Distinct balance field values over the original tables and the
                            // related WHERE parts; these are the targets the balance values are
                            // mapped onto.
                            SelectColumn distinctSelect = new SelectColumn();
                            distinctSelect.setSimpleExpression(Expression.Clone(balanceCol));
                            distinctSelect.setOutputName("__distinct_field");
                            distinctQuery.addColumn(distinctSelect);

                            foreach (QueryTable table in this.tables)
                            {
                                distinctQuery.tables.Add(QueryTable.Clone(table, distinctQuery));
                            }
                            distinctQuery.where = WhereExpression.Clone(this.where);
                            distinctQuery.setDistinct();
                            BalanceV2Helper.keepRelatedBalancedQFWhereParts(distinctQuery, this, QueryField.Clone(balQf));

                            errors = distinctQuery.compileSubqueries(db, out debugText, token);
                            if (errors.Length > 0)
                            {
                                return;
                            }
                            distinctQuery.compileExpFields(db, out errors, false);
                            if (errors.Length > 0)
                            {
                                return;
                            }

                            InMemoryTable distinctTable = db.execute(distinctQuery, out errors, out debugText, distinctQuery.ToString(), true, token);
                            if (errors.Length > 0)
                            {
                                return;
                            }
                            distinctTable.isTempTable = true;
                            distinctTable.setTableName(db.generateTempTableName());
                            db.add(distinctTable.getTableName(), distinctTable);

                            lookupTable3InMem = distinctTable.getTableName();
                            temp234 = "__distinct_field";

                            string updateSQL = null;
                            // stage 4 - Give the BALANCE column a (non null) value
                            updateSQL = "select __balanceTable.__balance_dbfield_xyz as xref_old, "
                            + "min ( __distinct_table.__distinct_field ) as xref_new "
                            + "from (select nocache distinct __balance_dbfield_xyz from ["
                            + table1InMemoryTable2.getTableName() + "] ) as __balanceTable , ";
                            // Maps each stored balance value to the smallest distinct value that
                            // meets the column's comparison. Example: comparison <= with stored
                            // value 5 and distinct values 3, 5, 7 keeps 5 and 7, and the minimum 5
                            // becomes the new value.
                            updateSQL += " (select nocache distinct [" + temp234 + "] as __distinct_field from ";
                            updateSQL += "[" + lookupTable3InMem + "] ) as __distinct_table ";

                            updateSQL += " where  __balanceTable.__balance_dbfield_xyz " + columnExp.getExpCompString() + " __distinct_table.__distinct_field "
                                      + " group by __balanceTable.__balance_dbfield_xyz   ";

                                InMemoryTable q4 = db.execute(updateSQL, null, out errors, 
                                    out debugText, true, token);

                            if (errors.Length > 0)
                            {
                                return;
                            }

                            q4.isTempTable = true;

                            q4.setTableName(db.generateTempTableName());
                            db.add(q4.getTableName(), q4);



                            // Updates the temp table in place: it joins the mapping and any
                            // recorded tables to it, and rewrites the projected columns with the
                            // balance field replaced by the mapped value.
                            updateSQL = "UPDATE [" + table3InMem + "] ";
                            updateSQL += "INNER JOIN [" + q4.getTableName() + "] on [" + table3InMem + "].__balance_dbfield_xyz = [" + q4.getTableName() + "].xref_old ";
                            foreach (string alias in tableFieldsNeeded.Keys)
                            {
                                QueryTable joinTableOld = originalQueryNoInnerJoinsOrderByClause.getQueryTableFromAlias(alias);

                                updateSQL += "inner join ";

                                if (joinTableOld.getType() == QueryTableType.TABLE)
                                {
                                    updateSQL += "[" + joinTableOld.getTableName() + "] ";
                                }
                                else
                                {
                                    QueryList multiLevel = QueryList.Clone(joinTableOld.getQueryList());
                                    multiLevel.getQuery0().setNoCache();
                                    updateSQL += "(" + multiLevel.ToString() + " ) ";
                                }

                                updateSQL += "as [" + joinTableOld.getAliasName() + "] on ";
                                updateSQL += "[" + q4.getTableName() + "].xref_new = [" + joinTableOld.getAliasName() + "].";

                                QueryField qf3 = joinTableOld.getJoin(balQfTableAlias).getAlternateQF(balQf);
                                updateSQL += qf3.field;
                            }
                            updateSQL += " SET ";

                            QueryField lookupTable = new QueryField();

                            lookupTable.table_alias = q4.getTableName();
                            lookupTable.field = "xref_new";

                            int subSelects = 0; 

                            foreach (SelectColumn select in projection)
                            {
                                if (subSelects > 0)
                                {
                                    updateSQL += ",";
                                }

                                select.SimplifyQueryHelper(balQf.ToString(), lookupTable);           
                                updateSQL += " [" + select.getOutputName() + "]=" + select.getExpression().ToString(); 
                                subSelects++;
                            }

                            InMemoryProgramContext readonlyContext = null;
                            // A read-only database executes the UPDATE through a context that
                            // allows writing to this temp table only.
                            if (db.isReadOnly())
                            {
                                readonlyContext = new InMemoryProgramContext(db, token);
                                readonlyContext.addUpdateableTable(table3InMem);
                            }
                           
                            InMemoryTable newTable = db.execute(updateSQL, null, out errors, out debugText, 
                                true, readonlyContext, token);

                            if (errors.Length > 0 || newTable == null)
                            {
                                return;
                            }

                            InMemoryQuery stage3BalClosing = new InMemoryQuery();
                            stage3BalClosing.setNoCache();

                            // Closing query over the temp table: plain columns are grouped; SUM,
                            // COUNT and COUNT DISTINCT are summed, because the stored values are
                            // already per group counts or sums; MIN and MAX keep their operation.
                            foreach (SelectColumn selectClause in columns)
                            {
                                QueryField closingField = new QueryField();
                                closingField.table_alias = table3InMem;
                                closingField.field = selectClause.getOutputName();
                                Expression stage3ClosingTab1FieldA = new Expression();
                                stage3ClosingTab1FieldA.setDBField(closingField);

                                SelectColumn nextClosing = new SelectColumn();
                                nextClosing.setOutputName(selectClause.getOutputName());


                                AggOp aggOp1 = selectClause.getAggOp();

                                switch (aggOp1)
                                {

                                    case AggOp.NONE:
                                        nextClosing.setSimpleExpression(stage3ClosingTab1FieldA);
                                        stage3BalClosing.addGroupField(Expression.Clone(stage3ClosingTab1FieldA));
                                        break;
                                    case AggOp.SUM:
                                    case AggOp.COUNT:
                                    case AggOp.COUNT_DISTINCT:                                    
                                        AggExpression nextClosingAgg = new AggExpression();
                                        nextClosingAgg.setAggExpression(AggOp.SUM, stage3ClosingTab1FieldA);
                                        nextClosing.setAggExpression(nextClosingAgg);
                                        break;
                                    case AggOp.MIN:
                                        AggExpression nextClosingAgg3 = new AggExpression();
                                        nextClosingAgg3.setAggExpression(AggOp.MIN, stage3ClosingTab1FieldA);
                                        nextClosing.setAggExpression(nextClosingAgg3);
                                        break;
                                    case AggOp.MAX:
                                        AggExpression nextClosingAgg4 = new AggExpression();
                                        nextClosingAgg4.setAggExpression(AggOp.MAX, stage3ClosingTab1FieldA);
                                        nextClosing.setAggExpression(nextClosingAgg4);
                                        break;


                                }

                                


                                stage3BalClosing.addColumn(nextClosing);

                            }

                            int subSelects2 = 0; 
                            // Only the balance column at the current position gets the SUM OVER
                            // clause from constructBalanceOverClause, which turns its grouped sums
                            // into running totals.
                            foreach (SelectColumn select in columns)
                            {
                                if (select.isBalanceColumn() && counter == subSelects2)
                                {
                                    OverClause overClause = OverClause.constructBalanceOverClause(
                                        db, originalQueryNoInnerJoinsOrderByClause, stage3BalClosing, select.getExpression().getP2().getQueryField(), connectedAliases, out errors);
                                    if (errors.Length > 0)
                                    {
                                        return; 
                                    }

                                    if (overClause != null)
                                    {
                                        overClause.setOverOp(OverOp.SUM);

                                        stage3BalClosing.columns[subSelects2].setOverClause(overClause);
                                    }
                                }
                                subSelects2++;
                            }

                            QueryTable stage3BalClosingNoWhereClauseQT = new QueryTable();
                            stage3BalClosingNoWhereClauseQT.setTableName(table3InMem);
                            stage3BalClosing.addTable(stage3BalClosingNoWhereClauseQT);

                            queryList.addQuery(stage3BalClosing);
                        }
                    }
                    counter++;
                }
            }

            // stage 2 - reconstitute the stage1 columns
            where = null;
            // The query now reads only the union wrapper; WHERE is cleared because every member
            // query applied it.
            tables = new List<QueryTable>();
            QueryTable wrapperTable = new QueryTable();
            wrapperTable.setQueryList(queryList, "__wrapper_query");
            this.addTable(wrapperTable);

            List<SelectColumn> oldColumns = this.getColumns();
            groupby = new List<Expression>();
            columns = new List<SelectColumn>();

            // Rebuilds each column over __wrapper_query by output name, keeping hidden flags.
            // Plain columns are always grouped. SUM, MIN and MAX keep their operation, and COUNT
            // is counted. COUNT DISTINCT and SUM DISTINCT stay distinct for group-by-having
            // columns and are otherwise summed. Any other aggregate type throws.
            foreach (SelectColumn column in oldColumns)
            {
                SelectColumn newSelect = new SelectColumn();
                Expression exp = new Expression();

                string columnName = column.getOutputName();
                QueryField wrapperField = new QueryField();
                wrapperField.table_alias = "__wrapper_query";
                wrapperField.field = columnName;
                exp.setDBField(wrapperField);

                newSelect.setOutputName(columnName);
                newSelect.setHidden(column.isHiddenColumn());
                switch (column.getAggOp())
                {
                    case AggOp.NONE:

                        newSelect.setSimpleExpression(exp);
                        groupby.Add(Expression.Clone(exp));

                        break;

                    case AggOp.COUNT_DISTINCT:

                        if (column.isGroupByHavingColumn())
                        {
                            AggExpression aggC2 = new AggExpression();
                            aggC2.setAggExpression(AggOp.COUNT_DISTINCT, exp);
                            exp.setDistinct(true); 
                            newSelect.setAggExpression(aggC2);
                        }
                        else
                        {
                            AggExpression aggC2 = new AggExpression();
                            aggC2.setAggExpression(AggOp.SUM, exp);
                            newSelect.setAggExpression(aggC2);
                        }

                        break;

                    case AggOp.COUNT:

                        AggExpression aggC = new AggExpression();
                        aggC.setAggExpression(AggOp.COUNT, exp);
                        newSelect.setAggExpression(aggC);

                        break;

                    case AggOp.SUM_DISTINCT:

                        if (column.isGroupByHavingColumn())
                        {
                            AggExpression aggS3 = new AggExpression();
                            aggS3.setAggExpression(AggOp.SUM_DISTINCT, exp);
                            exp.setDistinct(true);
                            newSelect.setAggExpression(aggS3);
                        }
                        else
                        {
                            AggExpression aggS2 = new AggExpression();
                            aggS2.setAggExpression(AggOp.SUM, exp);
                            newSelect.setAggExpression(aggS2);
                        }

                        break;

                    case AggOp.SUM:

                        AggExpression aggS = new AggExpression();
                        aggS.setAggExpression(AggOp.SUM, exp);
                        newSelect.setAggExpression(aggS);

                        break;

                    case AggOp.MIN:
                        AggExpression aggMin = new AggExpression();
                        aggMin.setAggExpression(AggOp.MIN, exp);
                        newSelect.setAggExpression(aggMin);

                        break;

                    case AggOp.MAX:
                        AggExpression aggMax = new AggExpression();
                        aggMax.setAggExpression(AggOp.MAX, exp);
                        newSelect.setAggExpression(aggMax);

                        break;
                    default:
                        throw new Exception("refactorBalanceQuery - Unhandled Agg Type");
                }

                columns.Add(newSelect);
            }

            // process order by - needs to have the positions recalculated based on new select order, direction is preserved
            orderby = new List<OrderField>();

            // ORDER BY is rebuilt from saved positions, which still line up because the new list
            // keeps the original order.
            foreach (OrderField pair in originalOrderby)
            {
                this.addOrderField(columns[pair.colPosition], pair.dir, pair.collation);
            }

        }
    }
}
