using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace irdb
{
    /// <summary>
    /// The rewrites of the condition the query compiler asks for: the conjuncts of the top level
    /// AND chain that concern one table (partial wheres, applied early in the join loops and then
    /// removed from the full condition), equalities between two driving tables turned into inner
    /// joins, conjuncts pushed down into subqueries and dynamic tables, the row range of a clustered
    /// index scan, and the removal of the predicates on a field or table.
    /// </summary>
    public partial class WhereExpression
    {
        // the conjuncts of the top level AND chain (TRUE nodes restrict nothing and are left out)
        internal void collectConjuncts(List<WhereExpression> conjuncts)
        {
            // Nested ANDs are flattened; an OR, NOT or list below them counts as one conjunct.
            if (logic == ExpLogic.AND)
            {
                if (l1 != null)
                    l1.collectConjuncts(conjuncts);
                if (l2 != null)
                    l2.collectConjuncts(conjuncts);
            }
            else if (logic != ExpLogic.TRUE)
            {
                conjuncts.Add(this);
            }
        }

        // the database fields the condition refers to
        internal List<QueryField> getQueryFields()
        {
            List<QueryField> fields = new List<QueryField>();
            collectQueryFields(fields);
            return fields;
        }

        private void collectQueryFields(List<QueryField> fields)
        {
            Expression exp = getLeafPredicate();
            if (exp != null)
            {
                List<QueryField> expFields = exp.getDependantQueryFields();
                if (expFields != null)
                    fields.AddRange(expFields);
            }
            foreach (WhereExpression child in children())
                child.collectQueryFields(fields);
        }

        // refers to at least one field, and only to fields of the given table alias
        private bool referencesOnlyAlias(string tableAlias)
        {
            List<QueryField> fields = getQueryFields();
            // A conjunct without fields (a constant comparison) belongs to no table and is never a
            // partial where.
            if (fields.Count == 0)
                return false;
            foreach (QueryField qf in fields)
            {
                // An unqualified field could belong to any table, so its conjunct is kept out of
                // the partial where.
                if (qf == null || qf.table_alias == null ||
                    string.Compare(qf.table_alias, tableAlias, StringComparison.OrdinalIgnoreCase) != 0)
                    return false;
            }
            return true;
        }

        internal static WhereExpression andWith(WhereExpression left, WhereExpression right)
        {
            // The first conjunct starts the chain without an AND node around it.
            if (left == null)
                return right;
            WhereExpression combined = new WhereExpression();
            combined.setLogic(ExpLogic.AND, left, right);
            return combined;
        }

        /// <summary>
        /// The conjuncts of the condition that only refer to fields of the given table alias, ANDed
        /// (copies that keep the identity of the original conjuncts), or null when there are none.
        /// </summary>
        public WhereExpression generatePartialWhere(string tableAlias)
        {
            List<WhereExpression> conjuncts = new List<WhereExpression>();
            collectConjuncts(conjuncts);

            WhereExpression partial = null;
            foreach (WhereExpression conjunct in conjuncts)
            {
                if (conjunct.referencesOnlyAlias(tableAlias))
                {
                    // The clone keeps the conjunct's nodeId, so compileAppliedAndNodes on the
                    // partial condition records ids that removeAppliedAndNodes then finds in the
                    // full condition.
                    partial = andWith(partial, WhereExpression.Clone(conjunct));
                }
            }
            return partial;
        }

        /// <summary>
        /// Records the conjuncts of this (partial) condition as applied.
        /// </summary>
        public void compileAppliedAndNodes(Dictionary<int, int> appliedNodes)
        {
            List<WhereExpression> conjuncts = new List<WhereExpression>();
            collectConjuncts(conjuncts);
            foreach (WhereExpression conjunct in conjuncts)
            {
                // A conjunct id may come up again from another partial where; Dictionary.Add
                // throws on a duplicate key.
                if (!appliedNodes.ContainsKey(conjunct.nodeId))
                    appliedNodes.Add(conjunct.nodeId, conjunct.nodeId);
            }
        }

        /// <summary>
        /// Removes the recorded conjuncts from the top level AND chain. The node becomes TRUE when
        /// no conjunct is left.
        /// </summary>
        public void removeAppliedAndNodes(Dictionary<int, int> appliedNodes)
        {
            if (logic == ExpLogic.AND)
            {
                if (l1 != null)
                    l1.removeAppliedAndNodes(appliedNodes);
                if (l2 != null)
                    l2.removeAppliedAndNodes(appliedNodes);
                // The children are reduced first, so the AND folds the TRUE operands they have
                // just turned into.
                simplifyAnd();
            }
            else if (logic != ExpLogic.TRUE && appliedNodes.ContainsKey(nodeId))
            {
                setTrue();
            }
        }

        // AND with TRUE operands
        private void simplifyAnd()
        {
            // A missing operand counts as TRUE.
            bool true1 = (l1 == null || l1.logic == ExpLogic.TRUE);
            bool true2 = (l2 == null || l2.logic == ExpLogic.TRUE);

            if (true1 && true2)
                setTrue();
            else if (true1)
                copyFrom(l2);
            else if (true2)
                copyFrom(l1);
        }

        /// <summary>
        /// Removes the predicates that refer to the given field (matched by name, and by table alias
        /// when both sides have one). Removing loosens the condition: a removed predicate counts as
        /// TRUE (as FALSE under a NOT, so that the NOT loosens too). negated: the node sits under an
        /// odd number of NOTs; callers pass false.
        /// </summary>
        public void removeSpecificDBField(QueryField field, bool negated)
        {
            if (field == null)
                return;
            removePredicates(delegate (QueryField qf)
            {
                if (qf == null || qf.exp != null || qf.field == null)
                    return false;
                if (string.Compare(qf.field, field.field, StringComparison.OrdinalIgnoreCase) != 0)
                    return false;
                // A field without a table alias on either side matches on the name alone, so the
                // removal errs on the loose side.
                return qf.table_alias == null || field.table_alias == null ||
                    string.Compare(qf.table_alias, field.table_alias, StringComparison.OrdinalIgnoreCase) == 0;
            }, negated);
        }

        /// <summary>
        /// Removes the predicates that refer to a field of the given table alias (a null alias: to any
        /// database field), loosening the condition as removeSpecificDBField does.
        /// </summary>
        public void removeSpecificAlias(string tableAlias, bool negated)
        {
            removePredicates(delegate (QueryField qf)
            {
                if (qf == null)
                    return false;
                // A null alias removes every predicate that reads any database field.
                if (tableAlias == null)
                    return true;
                return string.Compare(qf.table_alias, tableAlias, StringComparison.OrdinalIgnoreCase) == 0;
            }, negated);
        }

        // returns true when a predicate was removed below this node
        private bool removePredicates(Predicate<QueryField> matches, bool negated)
        {
            switch (logic)
            {
                case ExpLogic.NONE:
                case ExpLogic.CONDITION:
                    if (predicate != null)
                    {
                        List<QueryField> fields = predicate.getDependantQueryFields();
                        if (fields != null && fields.Exists(matches))
                        {
                            // Under an odd number of NOTs the removed predicate becomes FALSE, so
                            // the NOT above it turns TRUE and the condition still loosens rather
                            // than tightens.
                            if (negated)
                                setFalse();
                            else
                                setTrue();
                            return true;
                        }
                    }
                    return false;

                case ExpLogic.AND:
                    {
                        bool changed1 = l1 != null && l1.removePredicates(matches, negated);
                        bool changed2 = l2 != null && l2.removePredicates(matches, negated);
                        if (!changed1 && !changed2)
                            return false;
                        // A removed predicate became FALSE only under a NOT; FALSE AND x is FALSE,
                        // so the AND takes over the FALSE operand before simplifyAnd is tried.
                        if (changed1 && l1.logic != ExpLogic.TRUE && l1.isFalseClause())
                            copyFrom(l1);
                        else if (changed2 && l2.logic != ExpLogic.TRUE && l2.isFalseClause())
                            copyFrom(l2);
                        else
                            simplifyAnd();
                        return true;
                    }

                case ExpLogic.OR:
                    {
                        bool changed1 = l1 != null && l1.removePredicates(matches, negated);
                        bool changed2 = l2 != null && l2.removePredicates(matches, negated);
                        if (!changed1 && !changed2)
                            return false;
                        // An operand turned TRUE makes the whole OR TRUE.
                        if ((l1 != null && l1.logic == ExpLogic.TRUE) || (l2 != null && l2.logic == ExpLogic.TRUE))
                            setTrue();
                        else if (changed1 && l2 != null && l1.isFalseClause())
                            copyFrom(l2);
                        else if (changed2 && l1 != null && l2.isFalseClause())
                            copyFrom(l1);
                        return true;
                    }

                case ExpLogic.NOT:
                    // The flag flips under each NOT, so removal below it still loosens the
                    // condition as a whole.
                    if (l1 != null && l1.removePredicates(matches, !negated))
                    {
                        // NOT TRUE is FALSE and NOT FALSE is TRUE, so the NOT node folds its
                        // operand away.
                        if (l1.logic == ExpLogic.TRUE)
                            setFalse();
                        else if (l1.isFalseClause())
                            setTrue();
                        return true;
                    }
                    return false;

                case ExpLogic.OR_LIST:
                    if (predicates != null)
                    {
                        bool changed = false;
                        List<WhereExpression> kept = new List<WhereExpression>();
                        foreach (WhereExpression member in predicates)
                        {
                            if (member == null)
                                continue;
                            bool memberChanged = member.removePredicates(matches, negated);
                            changed |= memberChanged;
                            // One TRUE member makes the whole list TRUE, so the members not yet
                            // visited need not be looked at.
                            if (memberChanged && member.logic == ExpLogic.TRUE)
                            {
                                setTrue();
                                return true;
                            }
                            // FALSE members add nothing to an OR and are dropped; unchanged
                            // members are kept as they are.
                            if (!memberChanged || !member.isFalseClause())
                                kept.Add(member);
                        }
                        if (!changed)
                            return false;
                        // An empty list is an OR of nothing, which is FALSE; a single member takes
                        // over the node.
                        if (kept.Count == 0)
                            setFalse();
                        else if (kept.Count == 1)
                            copyFrom(kept[0]);
                        else
                            predicates = kept;
                        return true;
                    }
                    return false;
            }
            return false;
        }

        /// <summary>
        /// Turns the conjuncts "a.x = b.y" between two driving tables of the FROM list (FROM a, b)
        /// into inner joins, b becoming a child of a. The ids of the conjuncts turned into joins are
        /// added to removedJoins; the caller recompiles the query's fields and removes them with
        /// removeAppliedAndNodes.
        /// </summary>
        public void removeInnerJoins(InMemoryDatabase db, InMemoryQuery q, Dictionary<int, int> removedJoins)
        {
            // With fewer than two driving tables there is no pair to join.
            if (q.getDrivingTables().Count < 2 || q.queryDB.Count == 0 || q.containsFullRightJoins())
                return;

            List<WhereExpression> conjuncts = new List<WhereExpression>();
            collectConjuncts(conjuncts);

            foreach (WhereExpression conjunct in conjuncts)
            {
                Expression exp = conjunct.getLeafPredicate();
                if (exp == null || exp.getExpOp() != ExpOp.COMP || exp.getExpComp() != ExpComp.EQ)
                    continue;

                Expression exp1 = exp.getP1();
                Expression exp2 = exp.getP2();
                if (exp1 == null || exp2 == null ||
                    exp1.getExpOp() != ExpOp.DBFIELD || exp2.getExpOp() != ExpOp.DBFIELD)
                    continue;

                QueryField field1 = exp1.getQueryField();
                QueryField field2 = exp2.getQueryField();
                if (field1 == null || field2 == null || field1.exp != null || field2.exp != null ||
                    field1.table_alias == null || field2.table_alias == null ||
                    string.Compare(field1.table_alias, field2.table_alias, StringComparison.OrdinalIgnoreCase) == 0)
                    continue;

                QueryTable table1 = q.getQueryTableFromAlias(field1.table_alias);
                QueryTable table2 = q.getQueryTableFromAlias(field2.table_alias);
                if (table1 == null || table2 == null || !table1.drivingTable || !table2.drivingTable)
                    continue;

                // the table that comes later in the FROM list becomes the child
                if (table2.getIndex() < table1.getIndex())
                {
                    QueryTable tempTable = table1;
                    table1 = table2;
                    table2 = tempTable;
                    QueryField tempField = field1;
                    field1 = field2;
                    field2 = tempField;
                }

                // the child must not be joined to anything yet
                if (table2.getJoins().Count > 0)
                    continue;

                QueryTable ignore;
                InMemoryColumnBase column1 = q.getColumn(field1, out ignore, false);
                InMemoryColumnBase column2 = q.getColumn(field2, out ignore, false);
                // The data type names must match exactly (ordinal comparison) for the equality to
                // become a join.
                if (column1 == null || column2 == null ||
                    string.Compare(column1.getDataType(), column2.getDataType(), StringComparison.Ordinal) != 0)
                    continue;

                QueryField parentField = new QueryField();
                parentField.table = table1.getTableName();
                parentField.table_alias = table1.getAliasName();
                parentField.field = field1.field;

                QueryField childField = new QueryField();
                childField.table = table2.getTableName();
                childField.table_alias = table2.getAliasName();
                childField.field = field2.field;

                QueryJoin join = new QueryJoin();
                join.setJoinType(JoinType.INNER);
                join.addJoinField(ExpComp.EQ, parentField, childField);
                q.addJoinBetweenExistingTables(table1.getAliasName(), join);

                // The caller removes the recorded conjuncts with removeAppliedAndNodes once the
                // join is in place.
                if (!removedJoins.ContainsKey(conjunct.nodeId))
                    removedJoins.Add(conjunct.nodeId, conjunct.nodeId);

                // Each join takes a table off the list of driving tables; with one left, no pair
                // remains.
                if (q.getDrivingTables().Count < 2)
                    break;
            }
        }

        /// <summary>
        /// Narrows the rows scanned on a table with a clustered index (sorted on the clustered column)
        /// from the conjuncts comparing the clustered column with a constant: the scan runs from
        /// clusteredIndexHelper.startRow to clusteredIndexHelper.endRow. The condition itself is still
        /// evaluated on every scanned row, so the range only has to hold all the rows that can match.
        /// </summary>
        public void compileClusteredIndexHelper(InMemoryDatabase db, InMemoryQuery q,
            ClusteredIndexHelper clusteredIndexHelper, out string errors)
        {
            errors = "";
            if (clusteredIndexHelper == null || clusteredIndexHelper.column == null ||
                clusteredIndexHelper.index == null || clusteredIndexHelper.queryField == null)
                return;

            InMemoryColumnBase column = clusteredIndexHelper.column;
            int[] rangeStart = clusteredIndexHelper.index.otm_range_start;
            int[] rangeEnd = clusteredIndexHelper.index.otm_range_end;
            int rowCount = column.getRowCount();
            int valueCount = column.getValueCount();
            // The range arrays must have an entry for every value index the lookup can return.
            if (rangeStart == null || rangeEnd == null || rowCount == 0 || valueCount == 0 ||
                rangeStart.Length < valueCount || rangeEnd.Length < valueCount)
                return;

            // strings are ordered by the database's string comparer, which the generated comparison
            // need not follow: only equality narrows the rows of a string column
            bool rangesFollowOrder = string.Compare(column.getDataType(), "System.String", StringComparison.Ordinal) != 0;

            // The range starts as every row; each conjunct can only shrink it.
            int startRow = 0;
            int endRow = rowCount - 1;
            bool narrowed = false;

            List<WhereExpression> conjuncts = new List<WhereExpression>();
            collectConjuncts(conjuncts);

            foreach (WhereExpression conjunct in conjuncts)
            {
                Expression exp = conjunct.getLeafPredicate();
                if (exp == null || exp.getExpOp() != ExpOp.COMP)
                    continue;

                ExpComp comp = exp.getExpComp();
                Expression fieldExp = exp.getP1();
                Expression constExp = exp.getP2();
                if (!isClusteredField(fieldExp, clusteredIndexHelper.queryField, q))
                {
                    // constant <op> field: read it as field <mirrored op> constant
                    Expression temp = fieldExp;
                    fieldExp = constExp;
                    constExp = temp;
                    comp = mirror(comp);
                }
                if (!isClusteredField(fieldExp, clusteredIndexHelper.queryField, q) ||
                    constExp == null || !constExp.isSimpleNonNullConstant())
                    continue;

                string findError;
                int found = column.findIndex(constExp, out findError);
                // A negative found other than int.MinValue is complemented below; ~int.MinValue
                // would be int.MaxValue, so that result is skipped like an error.
                if (findError.Length > 0 || found == int.MinValue)
                    continue;

                if (comp != ExpComp.EQ && !rangesFollowOrder)
                    continue;

                // value indexes follow the sort order; a constant that is not in the column would
                // sit at position ~found
                int position = found >= 0 ? found : ~found;

                switch (comp)
                {
                    case ExpComp.EQ:
                        // A constant missing from the column leaves the range as it is; the
                        // condition still rejects every row, so the wider scan stays correct.
                        if (found >= 0)
                        {
                            // Max and Min intersect this conjunct's rows with those of the
                            // conjuncts before it, so "x > 5 AND x < 9" keeps only the overlap.
                            startRow = Math.Max(startRow, rangeStart[found]);
                            endRow = Math.Min(endRow, rangeEnd[found]);
                            narrowed = true;
                        }
                        break;

                    case ExpComp.GT:
                    case ExpComp.GTE:
                        {
                            // With the values 10, 20, 30, "> 20" has found = 1 and starts at value
                            // 2 (30), while ">= 25" starts at position 2, the first value above
                            // 25.
                            int lowest = (comp == ExpComp.GT && found >= 0) ? found + 1 : position;
                            if (lowest >= valueCount)
                                startRow = rowCount;
                            else
                                startRow = Math.Max(startRow, rangeStart[lowest]);
                            narrowed = true;
                        }
                        break;

                    case ExpComp.LT:
                    case ExpComp.LTE:
                        {
                            // With the values 10, 20, 30, "< 20" has found = 1 and ends at value 0
                            // (10), while "<= 25" ends at position 2 - 1 = 1 (20), the last value
                            // below 25.
                            int highest = (comp == ExpComp.LTE && found >= 0) ? found : position - 1;
                            if (highest < 0)
                            {
                                // No value sorts below the constant: endRow = -1 leaves an empty
                                // scan.
                                endRow = -1;
                            }
                            else
                            {
                                if (highest >= valueCount)
                                    highest = valueCount - 1;
                                // a value without rows keeps an empty range: take the last value below it that has rows
                                while (highest > 0 && rangeEnd[highest] == 0)
                                    highest--;
                                endRow = Math.Min(endRow, rangeEnd[highest]);
                            }
                            narrowed = true;
                        }
                        break;
                }
            }

            // Without a usable conjunct the helper keeps the range it already had.
            if (narrowed)
            {
                clusteredIndexHelper.startRow = startRow;
                clusteredIndexHelper.endRow = endRow;
            }
        }

        private static bool isClusteredField(Expression exp, QueryField clusteredField, InMemoryQuery q)
        {
            if (exp == null || exp.getExpOp() != ExpOp.DBFIELD)
                return false;
            QueryField qf = exp.getQueryField();
            if (qf == null || qf.exp != null || qf.field == null)
                return false;
            if (string.Compare(qf.field, clusteredField.field, StringComparison.OrdinalIgnoreCase) != 0)
                return false;
            // a field written without its table: the table of the query that has the column
            string alias = (qf.table_alias == null && q != null && q.queryDB.Count > 0) ? q.getTableAlias(qf) : qf.table_alias;
            return string.Compare(alias, clusteredField.table_alias, StringComparison.OrdinalIgnoreCase) == 0;
        }

        private static ExpComp mirror(ExpComp comp)
        {
            switch (comp)
            {
                case ExpComp.LT: return ExpComp.GT;
                case ExpComp.LTE: return ExpComp.GTE;
                case ExpComp.GT: return ExpComp.LT;
                case ExpComp.GTE: return ExpComp.LTE;
            }
            // EQ reads the same either way round.
            return comp;
        }

        // a comparison of plain fields and non null constants: false whenever a field is NULL
        private bool isSimpleNullRejecting()
        {
            Expression exp = getLeafPredicate();
            if (exp == null || exp.getExpOp() != ExpOp.COMP)
                return false;

            int fields = 0;
            foreach (Expression side in new Expression[] { exp.getP1(), exp.getP2() })
            {
                if (side == null)
                    return false;
                if (side.getExpOp() == ExpOp.DBFIELD)
                {
                    QueryField qf = side.getQueryField();
                    if (qf == null || qf.exp != null)
                        return false;
                    fields++;
                }
                else if (!side.isSimpleNonNullConstant())
                {
                    return false;
                }
            }
            // A comparison of constants alone reads no field and has nothing to reject.
            return fields > 0;
        }

        /// <summary>
        /// Pushes the conjuncts on the dynamic table aliasName down into derivedQuery
        /// ( SELECT * FROM result001 over the dynamic table's schema ): the dynamic table then only
        /// needs to produce the rows that can match.
        /// </summary>
        public void generateWhereForSubquery(InMemoryDatabase db, string aliasName, InMemoryQuery derivedQuery, out string errors)
        {
            generateWhereForSubquery(db, aliasName, derivedQuery, out errors, derivedQuery, null, true);
        }

        /// <summary>
        /// Pushes the conjuncts on the subquery table aliasName down into subQuery (one query of the
        /// subquery's list; firstQuery, the first of the list, names the columns): each field of the
        /// alias is replaced by the expression of the subQuery column it names, and the conjunct is
        /// ANDed into subQuery's where. The full condition stays in the outer query, so this only
        /// makes the subquery smaller.
        /// equivalentFields: the fields of the tables joined to the subquery table on an equality
        /// (child field -> subquery table field); a comparison on such a field is pushed down on the
        /// subquery's field when useInnerJoinConjuncts. useInnerJoinConjuncts is false when the
        /// subquery table is on the outer side of a join: only comparisons that fail on NULL are
        /// pushed down then.
        /// </summary>
        public void generateWhereForSubquery(InMemoryDatabase db, string aliasName, InMemoryQuery subQuery, out string errors,
            InMemoryQuery firstQuery, Dictionary<string, QFPair> equivalentFields, bool useInnerJoinConjuncts)
        {
            errors = "";
            if (subQuery == null || aliasName == null)
                return;
            // Without a list, subQuery names its own columns.
            if (firstQuery == null)
                firstQuery = subQuery;

            // a filter changes what LIMIT, the aggregates and OVER ( ... ) see
            if (subQuery.containLimit() || subQuery.isAggregative() || subQuery.containsOver() || subQuery.isRecursive())
                return;

            List<SelectColumn> namingColumns = firstQuery.getColumns();
            List<SelectColumn> targetColumns = subQuery.getColumns();

            // The existing conjuncts are compared by their text, ignoring case.
            HashSet<string> existingConjuncts = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            if (subQuery.getWhere() != null)
            {
                List<WhereExpression> existing = new List<WhereExpression>();
                subQuery.getWhere().collectConjuncts(existing);
                foreach (WhereExpression conjunct in existing)
                    existingConjuncts.Add(conjunct.ToString());
            }

            List<WhereExpression> conjuncts = new List<WhereExpression>();
            collectConjuncts(conjuncts);

            foreach (WhereExpression conjunct in conjuncts)
            {
                List<QueryField> fields = conjunct.getQueryFields();
                if (fields.Count == 0)
                    continue;

                // field as written in the condition -> column name in the subquery
                Dictionary<string, QueryField> fieldsToMap = new Dictionary<string, QueryField>(StringComparer.OrdinalIgnoreCase);
                Dictionary<string, string> columnNames = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                bool pushable = true;
                bool throughJoin = false;
                foreach (QueryField qf in fields)
                {
                    // A computed or unqualified field makes the whole conjunct stay in the outer
                    // query.
                    if (qf == null || qf.exp != null || qf.field == null || qf.table_alias == null)
                    {
                        pushable = false;
                        break;
                    }
                    string key = qf.ToString();
                    // A field that appears twice in the conjunct is mapped once.
                    if (fieldsToMap.ContainsKey(key))
                        continue;

                    QFPair pair;
                    if (string.Compare(qf.table_alias, aliasName, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        columnNames.Add(key, qf.field);
                    }
                    else if (useInnerJoinConjuncts && equivalentFields != null &&
                        equivalentFields.TryGetValue(key, out pair) && pair.parent != null &&
                        string.Compare(pair.parent.table_alias, aliasName, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        columnNames.Add(key, pair.parent.field);
                        throughJoin = true;
                    }
                    else
                    {
                        pushable = false;
                        break;
                    }
                    fieldsToMap.Add(key, qf);
                }
                if (!pushable)
                    continue;
                // Through an equality join, or with the subquery table on the outer side of a
                // join, only a comparison that fails on NULL is pushed down.
                if ((throughJoin || !useInnerJoinConjuncts) && !conjunct.isSimpleNullRejecting())
                    continue;

                Dictionary<string, Expression> replacements = new Dictionary<string, Expression>(StringComparer.OrdinalIgnoreCase);
                foreach (KeyValuePair<string, string> columnName in columnNames)
                {
                    // The column is found by its position in the first query, so a later query of
                    // the list may name its columns differently.
                    Expression columnExp = getPushableColumnExpression(columnName.Value, namingColumns, targetColumns);
                    if (columnExp == null)
                    {
                        pushable = false;
                        break;
                    }
                    replacements.Add(columnName.Key, columnExp);
                }
                if (!pushable)
                    continue;

                // the fields are replaced one after the other: a column expression must not name
                // another field that is to be replaced (a table inside the subquery aliased like the
                // subquery itself)
                foreach (KeyValuePair<string, Expression> replacement in replacements)
                {
                    List<QueryField> innerFields = replacement.Value.getDependantQueryFields();
                    if (innerFields == null)
                        continue;
                    foreach (QueryField inner in innerFields)
                    {
                        string innerKey = inner == null ? null : inner.ToString();
                        if (innerKey != null && fieldsToMap.ContainsKey(innerKey) &&
                            string.Compare(innerKey, replacement.Key, StringComparison.OrdinalIgnoreCase) != 0)
                            pushable = false;
                    }
                }
                if (!pushable)
                    continue;

                // The clone is rewritten, so the outer condition keeps its own fields and is still
                // evaluated in full.
                WhereExpression pushed = WhereExpression.Clone(conjunct);
                foreach (KeyValuePair<string, Expression> replacement in replacements)
                {
                    pushed.substituteQF(fieldsToMap[replacement.Key], replacement.Value);
                }

                string pushedText = pushed.ToString();
                // The text comparison skips a conjunct the subquery already has, whether from its
                // own where or from an earlier push.
                if (existingConjuncts.Contains(pushedText))
                    continue;
                existingConjuncts.Add(pushedText);

                subQuery.combineWhere(pushed);
            }
        }

        private static readonly Regex nonRepeatableCall =
            new Regex(@"\b(RANDOM|RAND|NEWID|ROWCOUNTER)\s*\(", RegexOptions.IgnoreCase | RegexOptions.Compiled);

        // the expression of the subquery column named columnName (by its position in the first
        // query of the list), or null when a filter on it cannot be moved below the select list
        private static Expression getPushableColumnExpression(string columnName, List<SelectColumn> namingColumns,
            List<SelectColumn> targetColumns)
        {
            int position = -1;
            for (int i = 0; i < namingColumns.Count; i++)
            {
                string outputName = namingColumns[i].getOutputName();
                if (outputName != null && string.Compare(outputName, columnName, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    position = i;
                    break;
                }
            }
            // A name not found, or a position past the end of this query's columns, leaves the
            // conjunct in the outer query.
            if (position < 0 || position >= targetColumns.Count)
                return null;

            SelectColumn target = targetColumns[position];
            // Aggregates, *, OVER and variable assignments have no per row expression that a
            // filter could use in place of the column.
            if (target.getAggOp() != AggOp.NONE || target.isSelectAll() || target.containsOver() ||
                target.containsDestVariable())
                return null;

            Expression exp = target.getExpression();
            // A subquery column is never pushed into.
            if (exp == null || exp.getExpOp() == ExpOp.SUBQUERY)
                return null;

            // values that change from one evaluation (or row position) to the next
            if (nonRepeatableCall.IsMatch(exp.ToString()))
                return null;

            // The pushed condition gets its own copy, so the substitution leaves the subquery's
            // select expression as it is.
            return Expression.Clone(exp);
        }
    }
}
