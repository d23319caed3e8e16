/*
 * Holds the ON clause of one join between two table aliases. Equality terms are stored as two
 * parallel lists, qfl1 and qfl2, where the entries at the same index form one "left = right" pair;
 * qf1 and qf2 are a representative pair taken from the first equality. Every other condition is
 * ANDed into the remainderWhere tree. While parsing, the parser calls addJoinField for each
 * comparison and then addDummyIdentityJoin. Later passes move pairs out of the lists
 * (convertJoinConstant, convertRemainder, processRemainingExpAsWhere). After that,
 * compileExpFields registers the fields and may collapse a multi-field join into one combined
 * column name on qf1 and qf2, which validateTableFields and getColumnFromTableName then resolve
 * against real tables.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Threading;

namespace irdb
{
    /// <summary>
    /// Every add or remove in this class touches qfl1 and qfl2 together at the same index, so both
    /// lists keep the same length; getAlternateQF and every indexed loop rely on that.
    /// </summary>
    public class QueryJoin
    {
        /// <summary>
        /// Left operands of the equality pairs, in the order they were added; qfl1[kk] pairs with
        /// qfl2[kk].
        /// </summary>
        public List<QueryField> qfl1 = new List<QueryField>();
        public List<QueryField> qfl2 = new List<QueryField>();

        /// <summary>
        /// qf1 and qf2 are assigned only by the first equality passed to addJoinField and by Clone.
        /// Most methods read them without a null check and use them as the join's representative
        /// fields for alias lookups.
        /// </summary>
        public QueryField qf1;
        public QueryField qf2;

        /// <summary>
        /// Conjunction of the join conditions that are not kept as equality pairs; each new
        /// predicate becomes the right child of a new AND node.
        /// </summary>
        public WhereExpression remainderWhere;
        /// <summary>
        /// Set by restrictTo1And1Joins and copied by Clone; nothing else in this class reads it.
        /// </summary>
        public bool restrictTo1To1;
        /// <summary>
        /// Cloned operands of a non-equality comparison seen while no equality pair exists yet.
        /// They are consumed and cleared only by addDummyIdentityJoin, and Clone does not copy
        /// them.
        /// </summary>
        public QueryField initialQF1;
        public QueryField initialQF2;
        /// <summary>
        /// Read by compileEquivalentFields, which only acts for INNER and LEFT joins.
        /// </summary>
        private JoinType join;


        public QueryJoin()
        {
        }

        /// <summary>
        /// Matches by the case-insensitive ToString text of each field, so two distinct objects
        /// that print the same count as found. It checks the representative pair first, then every
        /// list entry, and returns on the first hit.
        /// </summary>
        public bool containsQF(QueryField p_qf)
        {
            string search = p_qf.ToString();

            if (string.Compare(qf1.ToString(), search, true) == 0)
                return true;
            if (string.Compare(qf2.ToString(), search, true) == 0)
                return true;

            foreach (QueryField qf in qfl1)
            {
                if (string.Compare(qf.ToString(), search, true) == 0)
                    return true;
            }

            foreach (QueryField qf in qfl2)
            {
                if (string.Compare(qf.ToString(), search, true) == 0)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the opposite side of the equality in which baseField appears. The representative
        /// pair is checked first; after that, a match at qfl1[kk] returns qfl2[kk] and a match at
        /// qfl2[kk] returns qfl1[kk]. For example, if baseField prints like qfl2[2], the result is
        /// qfl1[2]. It returns null when nothing matches.
        /// </summary>
        public QueryField getAlternateQF(QueryField baseField)
        {
            string search = baseField.ToString();

            if (string.Compare(qf1.ToString(), search, true) == 0)
                return qf2;

            if (string.Compare(qf2.ToString(), search, true) == 0)
                return qf1;

            int kk = 0;
            foreach (QueryField qf in qfl1)
            {
                if (string.Compare(qf.ToString(), search, true) == 0)
                    return qfl2[kk];
                kk++;
            }

            kk = 0;
            foreach (QueryField qf in qfl2)
            {
                if (string.Compare(qf.ToString(), search, true) == 0)
                    return qfl1[kk];
                kk++;
            }

            return null;
        }


        /// <summary>
        /// Builds a deep copy through QueryField.Clone and WhereExpression.Clone, and copies the
        /// join type and restrictTo1To1; initialQF1 and initialQF2 stay null in the copy. A null
        /// source gives null.
        /// </summary>
        static public QueryJoin Clone(QueryJoin source)
        {
            if (source == null)
                return null;
            QueryJoin cloned = new QueryJoin();
            cloned.join = source.join;
            cloned.qf1 = QueryField.Clone(source.qf1);
            cloned.qf2 = QueryField.Clone(source.qf2);
            foreach (QueryField sourceField in source.qfl1)
            {
                cloned.qfl1.Add(QueryField.Clone(sourceField));
            }
            foreach (QueryField sourceField in source.qfl2)
            {
                cloned.qfl2.Add(QueryField.Clone(sourceField));
            }

            cloned.remainderWhere = WhereExpression.Clone(source.remainderWhere);
            cloned.restrictTo1To1 = source.restrictTo1To1;
            return cloned;
        }

        /// <summary>
        /// Only fields whose table alias equals parentAlias (ignoring case) are asked to
        /// substitute, while remainderWhere is passed the substitution whatever its aliases.
        /// </summary>
        public void substituteQF(string parentAlias, QueryField qf, Expression newExp)
        {
            foreach (QueryField field in qfl1)
            {
                if (string.Compare(field.getTableAlias(), parentAlias, StringComparison.OrdinalIgnoreCase) == 0)
                    field.substituteQF(qf, newExp);
            }
            foreach (QueryField field in qfl2)
            {
                if (string.Compare(field.getTableAlias(), parentAlias, StringComparison.OrdinalIgnoreCase) == 0)
                    field.substituteQF(qf, newExp);
            }
            if (string.Compare(qf1.getTableAlias(), parentAlias, StringComparison.OrdinalIgnoreCase) == 0)
                qf1.substituteQF(qf, newExp);
            if (string.Compare(qf2.getTableAlias(), parentAlias, StringComparison.OrdinalIgnoreCase) == 0)
                qf2.substituteQF(qf, newExp);
            if (remainderWhere != null)
                remainderWhere.substituteQF(qf, newExp);
        }

        /// <summary>
        /// An EQ comparison becomes a new pair in the lists; any other comparison becomes a
        /// predicate in remainderWhere.
        /// </summary>
        public void addJoinField(ExpComp comp, QueryField p_qf1, QueryField p_qf2)
        {
            if (comp == ExpComp.EQ)
            {
                // The count is checked before adding, so equality with MAX_FIELDS_FOR_JOIN means
                // the list is already full and this pair would exceed it.
                if (qfl1.Count == InMemoryDatabase.MAX_FIELDS_FOR_JOIN)
                    throw new CustomParseException("Cannot have more than " + InMemoryDatabase.MAX_FIELDS_FOR_JOIN.ToString() + " fields in join.");

                // On the first equality, qf1 and qf2 receive QueryField.Clone results, while the
                // lists store the passed objects themselves.
                if (qfl1.Count == 0)
                {
                    qf1 = QueryField.Clone(p_qf1);
                    qf2 = QueryField.Clone(p_qf2);
                }

                qfl1.Add(p_qf1);
                qfl2.Add(p_qf2);
            }
            else
            {
                // Each non-equality added while no equality pair exists overwrites these, so the
                // last such pair is the one addDummyIdentityJoin later uses.
                if (qfl1.Count == 0)
                {
                    initialQF1 = QueryField.Clone(p_qf1);
                    initialQF2 = QueryField.Clone(p_qf2);
                }

                // Builds the predicate "p_qf1 comp p_qf2" from two field expressions so it can be
                // evaluated as an ordinary WHERE condition.
                Expression lhs = new Expression();
                lhs.setDBField(p_qf1);
                Expression rhs = new Expression();
                rhs.setDBField(p_qf2);

                Expression ve = new Expression();
                ve.setComp(comp, lhs, rhs);

                WhereExpression newwe = new WhereExpression();
                newwe.setPredicate(ve);

                // Chains predicates left-deep: adding "a<b" and then "c>d" yields AND(a<b, c>d).
                if (remainderWhere == null)
                {
                    remainderWhere = newwe;
                }
                else
                {
                    WhereExpression weand = new WhereExpression();
                    weand.setLogic(ExpLogic.AND, remainderWhere, newwe);
                    remainderWhere = weand;
                }
            }
        }

        // if the join is just the comparison, then add an identity join
        public void addDummyIdentityJoin()
        {
            // Acts only when the join has no equality pairs but did record a non-equality pair. It
            // then adds an EQ pair built from the identity fields of both sides, which also fills
            // qf1 and qf2, so the later methods that need at least one pair can run.
            if (qfl1.Count == 0)
            {
                if (initialQF1 != null && initialQF2 != null)
                {
                    addJoinField(ExpComp.EQ, initialQF1.constructIdentity(), initialQF2.constructIdentity());
                    initialQF1 = null;
                    initialQF2 = null;
                }
            }
        }

        public void restrictTo1And1Joins()
        {
            restrictTo1To1 = true;
        }

        /// <summary>
        /// Produces text such as "ON a=b AND c=d AND &lt;remainder&gt;". It reads qfl1[0]
        /// unconditionally, so it needs at least one equality pair; on empty lists the indexer
        /// throws.
        /// </summary>
        override public string ToString()
        {
            string output = "";
            output = "ON " + qfl1[0].ToString() + "=" + qfl2[0].ToString();

            for (int kk = 1; kk < qfl1.Count; kk++)
            {
                output += " AND " + qfl1[kk].ToString() + "=" + qfl2[kk].ToString();
            }

            if (remainderWhere != null)
                output += " AND " + remainderWhere.ToString();
            return output;
        }

        public JoinType getJoinType()
        {
            return join;
        }

        public void setJoinType(JoinType joinType)
        {
            join = joinType;
        }

        /// <summary>
        /// Uses only the representative pair. For example, with qf1 on alias "a" and qf2 on alias
        /// "b", passing "A" returns "b". An alias matching neither returns null.
        /// </summary>
        public string getAlternateTableAlias(string aliasName)
        {
            string qftableAlias1 = qf1.getTableAlias();
            string qftableAlias2 = qf2.getTableAlias();

            if (string.Compare(qftableAlias1, aliasName, StringComparison.OrdinalIgnoreCase) == 0)
                return qftableAlias2;
            if (string.Compare(qftableAlias2, aliasName, StringComparison.OrdinalIgnoreCase) == 0)
                return qftableAlias1;
            return null;
        }

        /// <summary>
        /// Looks only at the representative pair and returns the table stored on whichever side
        /// carries the alias; when the alias matches neither side, it returns null.
        /// </summary>
        public string getTableFromAlias(string aliasName)
        {
            if (string.Compare(qf1.table_alias, aliasName, StringComparison.OrdinalIgnoreCase) == 0)
                return qf1.table;
            if (string.Compare(qf2.table_alias, aliasName, StringComparison.OrdinalIgnoreCase) == 0)
                return qf2.table;
            return null;
        }

        /// <summary>
        /// Number of equality pairs still held in the lists, which shrinks after the convert
        /// methods remove pairs.
        /// </summary>
        public int getFieldCount()
        {
            return qfl1.Count;
        }

        /// <summary>
        /// A single-field join resolves straight to that field's column. With two or more fields,
        /// it resolves the matching column of each pair and asks the table for a combined column
        /// over them. Any unresolved pair, a missing table, or zero pairs yields null.
        /// </summary>
        public InMemoryColumnBase getColumnFromTableName(string tableName, string tableAlias, InMemoryQuery query)
        {
            int fields = qfl1.Count;
            if (fields == 1)
            {
                return getColumnFromTableNameN(tableName, tableAlias, 0, query);
            }
            if (fields >= 2)
            {
                InMemoryColumnBase[] columns = new InMemoryColumnBase[fields];

                for (int kk = 0; kk < fields; kk++)
                {
                    columns[kk] = getColumnFromTableNameN(tableName, tableAlias, kk, query);
                    if (columns[kk] == null)
                        return null;
                }

                // The combined column comes from the table looked up by tableName, not by alias.
                InMemoryTable imt = query.getTableFromQueryDB(tableName);
                if (imt != null)
                    return imt.getCombinedColumn(columns);
            }
            return null;
        }

        /// <summary>
        /// Chooses the side of pair kk whose alias equals tableAlias, preferring the left side when
        /// both match. A side with no table name is permanently given tableName before the column
        /// lookup. An out-of-range kk returns null.
        /// </summary>
        public InMemoryColumnBase getColumnFromTableNameN(string tableName, string tableAlias, int kk, InMemoryQuery query)
        {
            if (kk >= qfl1.Count || kk < 0)
                return null;

            QueryField qf1 = qfl1[kk];
            QueryField qf2 = qfl2[kk];

            if (string.Compare(qf1.table_alias, tableAlias, StringComparison.OrdinalIgnoreCase) == 0)
            {
                if (qf1.table == null)
                    qf1.table = tableName;
                return query.getColumnFromQueryDB(qf1.table, qf1.field);
            }
            if (string.Compare(qf2.table_alias, tableAlias, StringComparison.OrdinalIgnoreCase) == 0)
            {
                if (qf2.table == null)
                    qf2.table = tableName;
                return query.getColumnFromQueryDB(qf2.table, qf2.field);
            }
            return null;
        }

        /// <summary>
        /// Matches only on tableAlias against the representative pair; when neither side carries
        /// the alias, the result is null.
        /// </summary>
        public QueryField getQFFromTableName(string tableName, string tableAlias, InMemoryDatabase db)
        {
            if (string.Compare(qf1.table_alias, tableAlias, StringComparison.OrdinalIgnoreCase) == 0)
                return qf1;
            if (string.Compare(qf2.table_alias, tableAlias, StringComparison.OrdinalIgnoreCase) == 0)
                return qf2;
            return null;

        }

        /// <summary>
        /// Converts every list entry and then the representative pair, adding up the counts each
        /// call reports. The fourth argument is true only for pair 0 and for qf1 and qf2. The first
        /// call that sets errors makes the whole method return 0 with that message.
        /// </summary>
        public int convertExpToField(InMemoryDatabase db, InMemoryQuery q, out string errors, CancellationToken token)
        {
            errors = "";
            int totalConversions = 0;
            for (int kk = 0; kk < qfl1.Count; kk++)
            {
                QueryField qf = qfl1[kk];
                totalConversions += qf.convertExpToField(db, q, out errors, kk == 0, false, token, false);
                if (errors.Length > 0)
                    return 0;

                qf = qfl2[kk];
                totalConversions += qf.convertExpToField(db, q, out errors, kk == 0, false, token, false);
                if (errors.Length > 0)
                    return 0;
            }

            totalConversions += qf1.convertExpToField(db, q, out errors, true, false, token, false);
            if (errors.Length > 0)
                return 0;
            totalConversions += qf2.convertExpToField(db, q, out errors, true, false, token, false);
            if (errors.Length > 0)
                return 0;
            return totalConversions;

        }

        /// <summary>
        /// Pairs from index 1 onward are moved into remainderWhere when either field reports
        /// needsToGoIntoRemainderWhere for the representative aliases. Pair 0 is never examined or
        /// removed, so the lists keep at least one pair. The return value is the number of pairs
        /// moved.
        /// </summary>
        public int processRemainingExpAsWhere(InMemoryDatabase db, InMemoryQuery q, out string errors)
        {
            errors = "";
            int convertedJoins = 0;
            // Moved pairs are only flagged here; removing them during the forward scan would shift
            // later indexes and skip entries.
            int[] convertedJoinIndex = new int[qfl1.Count];
            string alias1 = qf1.table_alias;
            string alias2 = qf2.table_alias;

            for (int kk = 1; kk < qfl1.Count; kk++)
            {
                QueryField qf1 = qfl1[kk];
                QueryField qf2 = qfl2[kk];

                if (qf1.needsToGoIntoRemainderWhere(alias1, alias2) ||
                    qf2.needsToGoIntoRemainderWhere(alias1, alias2))
                {
                    Expression lhs = qf1.getAsExpression();
                    Expression rhs = qf2.getAsExpression();
                    Expression ve = new Expression();
                    ve.setComp(ExpComp.EQ, lhs, rhs);

                    WhereExpression newwe = new WhereExpression();
                    newwe.setPredicate(ve);

                    if (remainderWhere == null)
                    {
                        remainderWhere = newwe;
                    }
                    else
                    {
                        WhereExpression weand = new WhereExpression();
                        weand.setLogic(ExpLogic.AND, remainderWhere, newwe);
                        remainderWhere = weand;
                    }

                    convertedJoinIndex[kk] = 1;
                }
            }

            // Removing from the end keeps the remaining flagged indexes valid; the bound kk > 0
            // matches the scan, which starts at 1.
            for (int kk = qfl1.Count - 1; kk > 0; kk--)
            {
                if (convertedJoinIndex[kk] == 1)
                {
                    qfl1.RemoveAt(kk);
                    qfl2.RemoveAt(kk);
                    convertedJoins++;
                }
            }

            return convertedJoins;
        }

        /// <summary>
        /// Pulls every pair that equates a constant with a field of the given table out of the
        /// join. Those equalities are ANDed into constantWhere, and the table is rewritten as a
        /// subquery "SELECT * FROM table WHERE constantWhere" under the same alias. Unlike the
        /// other convert methods, this one also checks pair 0 and can empty the lists. It returns
        /// the number of pairs converted.
        /// </summary>
        public int convertJoinConstant(InMemoryDatabase db, InMemoryQuery q, QueryTable table, int[] convertedTables, out string errors)
        {
            errors = "";
            int convertedConstants = 0;
            string tableAlias = table.getAliasName();
            WhereExpression constantWhere = null;
            int[] convertedJoinIndex = new int[qfl1.Count];

            for (int kk = 0; kk < qfl1.Count; kk++)
            {
                QueryField qf1 = qfl1[kk];
                QueryField qf2 = qfl2[kk];
                {
                    // Both orientations are accepted: a constant on the left with the right side
                    // on this table, or the reverse.
                    if ((qf1.isConstant() && string.Compare(qf2.getTableAlias(), tableAlias, StringComparison.OrdinalIgnoreCase) == 0) ||
                    (qf2.isConstant() && string.Compare(qf1.getTableAlias(), tableAlias, StringComparison.OrdinalIgnoreCase) == 0))
                    {
                        Expression lhs = qf1.getAsExpression();
                        Expression rhs = qf2.getAsExpression();
                        Expression ve = new Expression();
                        ve.setComp(ExpComp.EQ, lhs, rhs);

                        WhereExpression newwe = new WhereExpression();
                        newwe.setPredicate(ve);

                        if (constantWhere == null)
                        {
                            constantWhere = newwe;
                        }
                        else
                        {
                            WhereExpression weand = new WhereExpression();
                            weand.setLogic(ExpLogic.AND, constantWhere, newwe);
                            constantWhere = weand;
                        }
                        convertedJoinIndex[kk] = 1;
                        convertedConstants++;
                        continue;
                    }
                }
            }

            // The lists, and the table, change only when at least one pair was converted.
            if (convertedConstants > 0)
            {
                // Removal runs backwards, including index 0, so that flagged indexes stay valid
                // while entries are removed.
                for (int kk = qfl1.Count - 1; kk >= 0; kk--)
                {
                    if (convertedJoinIndex[kk] == 1)
                    {
                        qfl1.RemoveAt(kk);
                        qfl2.RemoveAt(kk);
                    }
                }

                // The new query wraps the original table source, with the collected constant
                // equalities as its WHERE clause.
                InMemoryQuery newQ = new InMemoryQuery();
                newQ.setWhere(constantWhere);
                QueryTable newTable = new QueryTable();
                // A plain table keeps its name and alias, and a subquery source has its query list
                // cloned. Any other table type sets errors and returns 0, which happens after the
                // flagged pairs have already been removed from the lists.
                if (table.getType() == QueryTableType.TABLE)
                {
                    newTable.setTableName(table.getTableName());
                    newTable.setAliasName(table.getAliasName());
                }
                else if (table.getType() == QueryTableType.SUBQUERY)
                {
                    newTable.setQueryList(QueryList.Clone(table.getQueryList()), table.getAliasName());
                }
                else
                {
                    errors = "Unhandled QueryTableTable in convertJoinConstant";
                    return 0;
                }

                newQ.addTable(newTable);
                // A select-all column makes the wrapper return every column of the wrapped source.
                Expression ve = new Expression();
                ve.setSelectAll();
                SelectColumn sc = new SelectColumn();
                sc.setSimpleExpression(ve);
                newQ.addColumn(sc);

                QueryList ql = new QueryList();
                ql.addQuery(newQ);
                // The original QueryTable object is reused with the alias the rest of the query
                // already refers to, now pointing at the wrapper query.
                table.setQueryList(ql, table.getAliasName());
            }
            return convertedConstants;
        }

        /// <summary>
        /// Returns false only when pair joinIndex links alias1 and alias2 in a way the join can use
        /// directly. For example, a.x = b.y sets both hasalias flags and returns false. a.x = a.z
        /// sees only alias1 and returns true. A plain field on a third alias, an expression made
        /// only of constants, or one expression mixing fields from two aliases also returns true.
        /// On errors it returns false with errors set.
        /// </summary>
        public bool needsToGoIntoRemainderClause(int joinIndex, InMemoryDatabase db, InMemoryQuery q, string alias1, string alias2, out string errors)
        {

            QueryField qf1 = qfl1[joinIndex];
            QueryField qf2 = qfl2[joinIndex];
            errors = "";
            bool hasalias1 = false;
            bool hasalias2 = false;
            // A plain field (no expression) is judged by its own table_alias.
            if (qf1.exp == null)
            {
                // One of our two query fields belongs to neither tables..
                if (string.Compare(alias1, qf1.table_alias, StringComparison.OrdinalIgnoreCase) != 0 &&
                    string.Compare(alias2, qf1.table_alias, StringComparison.OrdinalIgnoreCase) != 0)
                    return true;

                if (string.Compare(alias1, qf1.table_alias, StringComparison.OrdinalIgnoreCase) == 0)
                    hasalias1 = true;
                if (string.Compare(alias2, qf1.table_alias, StringComparison.OrdinalIgnoreCase) == 0)
                    hasalias2 = true;
            }
            if (qf2.exp == null)
            {
                // One of our two query fields belongs to neither tables..
                if (string.Compare(alias1, qf2.table_alias, StringComparison.OrdinalIgnoreCase) != 0 &&
                    string.Compare(alias2, qf2.table_alias, StringComparison.OrdinalIgnoreCase) != 0)
                    return true;

                if (string.Compare(alias1, qf2.table_alias, StringComparison.OrdinalIgnoreCase) == 0)
                    hasalias1 = true;
                if (string.Compare(alias2, qf2.table_alias, StringComparison.OrdinalIgnoreCase) == 0)
                    hasalias2 = true;
            }

            if (qf1.exp != null)
            {
                // The dictionary uses the same case-insensitive comparison as the alias checks, so
                // two spellings of one field are collected once.
                Dictionary<string, QueryField> expfields = new Dictionary<string, QueryField>(StringComparer.OrdinalIgnoreCase);
                qf1.exp.compileExpFields(db, q, expfields, out errors, false, false);
                if (errors.Length > 0)
                    return false;
                if (expfields.Count == 0) // Constants only
                    return true;
                string tableAlias1 = null;
                string tableAlias2 = null;
                foreach (QueryField qf in expfields.Values)
                {
                    // The first field's alias becomes the reference for this expression, and every
                    // field, including the first, is compared against it below.
                    if (tableAlias1 == null)
                    {
                        tableAlias1 = qf.table_alias;
                        if (string.Compare(alias1, tableAlias1, StringComparison.OrdinalIgnoreCase) == 0)
                            hasalias1 = true;
                        if (string.Compare(alias2, tableAlias1, StringComparison.OrdinalIgnoreCase) == 0)
                            hasalias2 = true;
                    }
                    tableAlias2 = qf.table_alias;
                    // The alias being looked up is always the expression's first alias; if the
                    // query cannot find that table, the method stops with an error.
                    QueryTable qt = q.getQueryTableFromAlias(tableAlias1);
                    if (qt == null)
                    {
                        errors = "Could not find table " + tableAlias1;
                        return false;
                    }
                    string tableName2 = qt.getTableName();
                    if (string.Compare(alias1, tableAlias2, StringComparison.OrdinalIgnoreCase) != 0 &&
                        string.Compare(alias2, tableAlias2, StringComparison.OrdinalIgnoreCase) != 0)
                    {
                        // One of our two query fields belongs to neither tables..
                        return true;
                    }
                    else
                    {
                        if (string.Compare(tableAlias1, tableAlias2, StringComparison.OrdinalIgnoreCase) != 0)
                        {
                            // The field references both tables that we're merging
                            return true;
                        }
                    }
                }
            }
            if (qf2.exp != null)
            {
                Dictionary<string, QueryField> expfields = new Dictionary<string, QueryField>(StringComparer.OrdinalIgnoreCase);
                qf2.exp.compileExpFields(db, q, expfields, out errors, false, false);
                if (errors.Length > 0)
                    return false;
                if (expfields.Count == 0) // Constants only
                    return true;
                string tableAlias1 = null;
                string tableAlias2 = null;

                foreach (QueryField qf in expfields.Values)
                {
                    if (tableAlias1 == null)
                    {
                        tableAlias1 = qf.table_alias;
                        if (string.Compare(alias1, tableAlias1, StringComparison.OrdinalIgnoreCase) == 0)
                            hasalias1 = true;
                        if (string.Compare(alias2, tableAlias1, StringComparison.OrdinalIgnoreCase) == 0)
                            hasalias2 = true;
                    }

                    tableAlias2 = qf.table_alias;
                    QueryTable qt = q.getQueryTableFromAlias(tableAlias1);
                    if (qt == null)
                    {
                        errors = "Could not find table " + tableAlias1;
                        return false;
                    }
                    string tableName2 = qt.getTableName();
                    if (string.Compare(alias1, tableAlias2, StringComparison.OrdinalIgnoreCase) != 0 &&
                        string.Compare(alias2, tableAlias2, StringComparison.OrdinalIgnoreCase) != 0)
                    {
                        // One of our two query fields belongs to neither tables..
                        return true;
                    }
                    else
                    {
                        if (string.Compare(tableAlias1, tableAlias2, StringComparison.OrdinalIgnoreCase) != 0)
                        {
                            // The field references both tables that we're merging
                            return true;
                        }
                    }
                }
            }
            // Both flags must be set by the two sides together. For example, qf1 on alias1 and qf2
            // on alias2 qualifies, while two fields on alias1 do not.
            if (hasalias1 && hasalias2)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Works like processRemainingExpAsWhere, but decides each pair through
        /// needsToGoIntoRemainderClause with the representative pair's aliases. Pair 0 is skipped,
        /// and the first error returns 0 with errors set. The return value is the number of pairs
        /// moved into remainderWhere.
        /// </summary>
        public int convertRemainder(InMemoryDatabase db, InMemoryQuery q, QueryTable table, int[] convertedTables, out string errors)
        {
            errors = "";
            int changed = 0;
            string alias = table.getAliasName();

            string alias1 = qf1.getTableAlias();
            string alias2 = qf2.getTableAlias();
            int[] convertedJoinIndex = new int[qfl1.Count];
            for (int kk = 1; kk < qfl1.Count; kk++)
            {
                QueryField qf1 = qfl1[kk];
                QueryField qf2 = qfl2[kk];
                bool needsRemainder = needsToGoIntoRemainderClause(kk, db, q, alias1, alias2, out errors);
                if (errors.Length > 0)
                    return 0;
                if (needsRemainder)
                {
                    Expression lhs = qf1.getAsExpression();
                    Expression rhs = qf2.getAsExpression();
                    Expression ve = new Expression();
                    ve.setComp(ExpComp.EQ, lhs, rhs);
                    WhereExpression newwe = new WhereExpression();
                    newwe.setPredicate(ve);

                    if (remainderWhere == null)
                    {
                        remainderWhere = newwe;
                    }
                    else
                    {
                        WhereExpression weand = new WhereExpression();
                        weand.setLogic(ExpLogic.AND, remainderWhere, newwe);
                        remainderWhere = weand;
                    }
                    convertedJoinIndex[kk] = 1;
                    changed++;
                    continue;
                }
            }
            // Moved pairs are removed backwards, only after the whole scan has finished, so
            // indexes stay stable while the pairs are being evaluated.
            if (changed > 0)
            {
                for (int kk = qfl1.Count - 1; kk >= 0; kk--)
                {
                    if (convertedJoinIndex[kk] == 1)
                    {
                        qfl1.RemoveAt(kk);
                        qfl2.RemoveAt(kk);
                    }
                }
            }
            return changed;
        }

        /// <summary>
        /// Compiles every list field and records whether each side uses any expression, then
        /// compiles or rewrites the representative pair. Next it registers the list fields and the
        /// representative pair in expfields under their ToString text. Finally it compiles
        /// remainderWhere into the same dictionary. Any error stops the method at that point.
        /// </summary>
        public void compileExpFields(InMemoryDatabase db, InMemoryQuery q, Dictionary<string, QueryField> expfields, out string errors, bool valiateQF, bool setQueryFieldIndexes)
        {
            errors = "";
            bool qflOneHasExp = false;
            bool qflTwoHasExp = false;
            string qfOneQftableAlias = qf1.table_alias;
            string qfTwoQftableAlias = qf2.table_alias;
            for (int kk = 0; kk < qfl1.Count; kk++)
            {
                QueryField qf = qfl1[kk];
                qf.compileExpFields(db, q, expfields, out errors, valiateQF, setQueryFieldIndexes);
                if (errors.Length > 0)
                    return;
                if (qf.exp != null)
                    qflOneHasExp = true;

                qf = qfl2[kk];
                qf.compileExpFields(db, q, expfields, out errors, valiateQF, setQueryFieldIndexes);
                if (errors.Length > 0)
                    return;
                if (qf.exp != null)
                    qflTwoHasExp = true;
            }

            // Complaint 7000001528: List join gets compiled twice
            if (qfl1.Count > 1)
            {
                // On a multi-field side with no expressions, the representative field becomes the
                // combined column on the alias of the first pair. For example, pairs a.x=b.y and
                // a.z=b.w give qf1.field "x||z". Because the name is rebuilt from the list entries
                // rather than from qf1, running this again yields the same name instead of a
                // nested one. If some pair has no field on that alias, getCombinedColumnName
                // returns null and field becomes null.
                if (!qflOneHasExp)
                {
                    qfOneQftableAlias = qfl1[0].table_alias;
                    string combinedColumnName = getCombinedColumnName(qfOneQftableAlias);
                    qf1.field = combinedColumnName;
                    qf1.table_alias = qfOneQftableAlias;
                    qf1.exp = null;
                }
                if (!qflTwoHasExp)
                {
                    qfTwoQftableAlias = qfl2[0].table_alias;
                    string combinedColumnName = getCombinedColumnName(qfTwoQftableAlias);
                    qf2.field = combinedColumnName;
                    qf2.table_alias = qfTwoQftableAlias;
                    qf2.exp = null;
                }
            }
            else
            {
                // With one pair or none, the representative fields are compiled as ordinary
                // fields.
                qf1.compileExpFields(db, q, expfields, out errors, valiateQF, setQueryFieldIndexes);
                if (errors.Length > 0)
                    return;
                qf2.compileExpFields(db, q, expfields, out errors, valiateQF, setQueryFieldIndexes);
                if (errors.Length > 0)
                    return;
            }

            // A field is added only if no field with the same text is already registered. Its
            // index is the dictionary size after the insert, so positions count from 1 in
            // insertion order when the dictionary starts empty.
            for (int kk = 0; kk < qfl1.Count; kk++)
            {
                if (!expfields.ContainsKey(qfl1[kk].ToString()))
                {
                    expfields.Add(qfl1[kk].ToString(), qfl1[kk]);
                    qfl1[kk].setIndex(expfields.Count);
                }
                if (!expfields.ContainsKey(qfl2[kk].ToString()))
                {
                    expfields.Add(qfl2[kk].ToString(), qfl2[kk]);
                    qfl2[kk].setIndex(expfields.Count);
                }
            }

            if (!expfields.ContainsKey(qf1.ToString()))
            {
                expfields.Add(qf1.ToString(), qf1);
                qf1.setIndex(expfields.Count);
            }
            if (!expfields.ContainsKey(qf2.ToString()))
            {
                expfields.Add(qf2.ToString(), qf2);
                qf2.setIndex(expfields.Count);
            }

            if (remainderWhere != null)
                remainderWhere.compileExpFields(db, q, expfields, out errors, valiateQF, setQueryFieldIndexes);
        }

        /// <summary>
        /// For each pair, takes the field on the side whose alias matches, left first, and joins
        /// the names with "||". For example, pairs (a.x=b.y),(a.z=b.w) with alias "b" give "y||w".
        /// A pair with neither side on the alias returns null, and empty lists give "".
        /// </summary>
        public string getCombinedColumnName(string table_alias)
        {
            string output = "";

            for (int kk = 0; kk < qfl1.Count; kk++)
            {
                if (string.Compare(qfl1[kk].table_alias, table_alias, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    if (kk > 0)
                        output += "||";
                    output += qfl1[kk].field;
                }
                else if (string.Compare(qfl2[kk].table_alias, table_alias, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    if (kk > 0)
                        output += "||";
                    output += qfl2[kk].field;
                }
                else
                {
                    return null;
                }
            }
            return output;
        }

        /// <summary>
        /// Turns a combined name such as "y||w" into "y,w" for messages; null becomes "".
        /// </summary>
        public string getColumnList(string combinedList)
        {
            if (combinedList == null)
                return "";
            return combinedList.Replace("||", ",");
        }

        /// <summary>
        /// For each representative side that is a plain field, resolves its column through the
        /// query and, on success, stores that column's table name on the field. The second side is
        /// checked only if the first side produced no errors.
        /// </summary>
        public void validateTableFields(InMemoryDatabase db, InMemoryQuery q, out string errors, out string debugText)
        {
            errors = "";
            debugText = "";

            if (qf1.exp == null)
            {
                InMemoryColumnBase c = null;
                try
                {
                    c = q.getColumn(qf1);
                }
                catch (Exception e)
                {
                    // A code-generation failure arrives wrapped as an InnerException. Its text
                    // becomes the error and its debugText is passed out; any other exception is
                    // rethrown.
                    if (e.InnerException is JoinCodeGenException)
                    {
                        JoinCodeGenException jcge = (JoinCodeGenException)e.InnerException;
                        errors = "Error trying to generate code \n" + jcge.ToString() + "\n";
                        debugText = jcge.debugText;
                    }
                    else
                        throw e;
                }

                // After a caught code-generation error, c is still null, so the missing-column
                // message is appended after the generation error. A multi-field join reports its
                // field list through getColumnList.
                if (c == null)
                {
                    if (qfl1.Count > 1)
                    {
                        errors += "Could not join on list of fields " + getColumnList(qf1.field) + " because one of them does not exist in join " + this.ToString() + " in query " + q.ToString();
                    }
                    else
                        errors += "Cannot Find Column " + qf1.ToString() + " in database.";
                }
                else
                {
                    qf1.table = c.getTableName();
                }
                if (errors.Length > 0)
                    return;
            }

            if (qf2.exp == null)
            {
                InMemoryColumnBase c = null;
                try
                {
                    c = q.getColumn(qf2);
                }
                catch (Exception e)
                {
                    if (e.InnerException is JoinCodeGenException)
                    {
                        JoinCodeGenException jcge = (JoinCodeGenException)e.InnerException;
                        errors = "Error trying to generate code \n" + jcge.ToString() + "\n";
                        debugText = jcge.debugText;
                    }
                    else
                        throw e;
                }

                if (c == null)
                {
                    if (qfl1.Count > 1)
                    {
                        errors += "Could not join on list of fields " + getColumnList(qf2.field) + " because one of them does not exist in join " + this.ToString() + " in query " + q.ToString();
                        return;
                    }
                    errors += "Cannot Find Column " + qf2.ToString() + " in database.";
                    return;
                }
                qf2.table = c.getTableName();
            }
        }

        /// <summary>
        /// Returns false if some pair from index 1 onward has neither side on aliasName and neither
        /// side constant; pair 0 is not checked.
        /// </summary>
        public bool verifyAlias(string aliasName)
        {
            for (int kk = 1; kk < qfl1.Count; kk++)
            {
                if (string.Compare(qfl1[kk].getTableAlias(), aliasName, StringComparison.OrdinalIgnoreCase) != 0 &&
                    string.Compare(qfl2[kk].getTableAlias(), aliasName, StringComparison.OrdinalIgnoreCase) != 0 &&
                    !qfl1[kk].isConstant() && !qfl2[kk].isConstant())
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Substitutes in the order qf1, qf2, qfl1, qfl2, remainderWhere, and stops at the first
        /// failure, leaving that call's error in error.
        /// </summary>
        public bool substituteVars(InMemoryDatabase db, InMemoryProgramContext context, ConcurrentDictionary<string, ImpVar> vars, out string error)
        {
            error = "";
            if (qf1 != null)
                if (!qf1.substituteVars(db, context, vars, out error))
                    return false;
            if (qf2 != null)
                if (!qf2.substituteVars(db, context, vars, out error))
                    return false;
            if (qfl1 != null)
            {
                foreach (QueryField qf in qfl1)
                {
                    if (!qf.substituteVars(db, context, vars, out error))
                        return false;
                }
            }
            if (qfl2 != null)
            {
                foreach (QueryField qf in qfl2)
                {
                    if (!qf.substituteVars(db, context, vars, out error))
                        return false;
                }
            }
            if (remainderWhere != null)
                if (!remainderWhere.substituteVars(db, context, vars, out error))
                    return false;
            return true;
        }

        /// <summary>
        /// Only remainderWhere takes part; the equality pairs carry no constant expressions through
        /// this path.
        /// </summary>
        public void compileConstExp(DictionaryList constExp)
        {
            if (remainderWhere != null)
                remainderWhere.compileConstExp(constExp);
        }

        /// <summary>
        /// Only remainderWhere indexes are reset; the indexes set on join fields by
        /// compileExpFields are left as they are.
        /// </summary>
        public void resetIndexes()
        {
            if (remainderWhere != null)
                remainderWhere.resetIndexes();
        }
        // QueryField state is remembered in the parser.  When this is a table object in a join thats
        // part of another query's from clause this shared state needs to be reset.
        public void resetQFTable(string aliasToReset)
        {

            // Resets remainderWhere, the representative pair, and every list entry.
            if (remainderWhere != null)
                remainderWhere.resetQFTable(aliasToReset);
            if (qf1 != null)
                qf1.resetQFTable(aliasToReset);
            if (qf2 != null)
                qf2.resetQFTable(aliasToReset);
            if (qfl1 != null)
            {
                foreach (QueryField qf in qfl1)
                {
                    qf.resetQFTable(aliasToReset);
                }
            }
            if (qfl2 != null)
            {
                foreach (QueryField qf in qfl2)
                {
                    qf.resetQFTable(aliasToReset);
                }
            }
        }

        /// <summary>
        /// Like compileConstExp, this delegates only to remainderWhere.
        /// </summary>
        public void compileConstFields(ConstantDictionaryList constants)
        {
            if (remainderWhere != null)
                remainderWhere.compileConstFields(constants);
        }

        /// <summary>
        /// Returns the remainder's compiled data, or an empty string when there is no remainder.
        /// </summary>
        public string compileExpData(InMemoryDatabase db, InMemoryQuery q)
        {
            string output = "";

            if (remainderWhere != null)
                output += remainderWhere.compileExpData(db, q, false);

            return output;
        }

        /// <summary>
        /// Compares only against the representative pair, using sameField rather than text
        /// comparison.
        /// </summary>
        public bool containsClusteredIndex(ClusteredIndexHelper clusteredIndexHelper)
        {
            QueryField qf = clusteredIndexHelper.queryField;
            if (qf.sameField(qf1))
                return true;
            if (qf.sameField(qf2))
                return true;
            return false;
        }

        // This creates a dictionary of fields that are replicated between the parent and child table in identity joins
        public void compileEquivalentFields(Dictionary<string, QFPair> equivalentFields, string parentAlias, string childAlias)
        {
            // Only INNER and LEFT joins add equivalences, one candidate per equality pair.
            if (join == JoinType.INNER || join == JoinType.LEFT)
            {
                if (qfl1.Count > 0)
                {
                    for (int kk = 0; kk < qfl1.Count; kk++)
                        processQFEquivalentFields(equivalentFields, qfl1[kk], qfl2[kk], parentAlias, childAlias);
                }
            }
        }

        /// <summary>
        /// First swaps the operands if needed so that lhs is the parent-side field. It then records
        /// child field → (child clone, parent clone) when both are plain fields on the given
        /// aliases. The key is the child field's text, so the first pair seen for a child field
        /// wins. For example, c.id = p.id with parent p and child c is swapped and stored under the
        /// text of c.id.
        /// </summary>
        public void processQFEquivalentFields(Dictionary<string, QFPair> equivalentFields, QueryField lhs, QueryField rhs, string parentAlias, string childAlias)
        {
            if (string.Compare(rhs.getTableAlias(), parentAlias, StringComparison.OrdinalIgnoreCase) == 0)
            {
                QueryField tempQF = rhs;
                rhs = lhs;
                lhs = tempQF;
            }
            if (string.Compare(lhs.getTableAlias(), parentAlias, StringComparison.OrdinalIgnoreCase) == 0 &&
                string.Compare(rhs.getTableAlias(), childAlias, StringComparison.OrdinalIgnoreCase) == 0 &&
                lhs.exp == null && rhs.exp == null &&
                !equivalentFields.ContainsKey(rhs.ToString()))   // Complaint 7000001554: Parent Child detection fails because of Alias. This is the the rhs check here.
            {
                equivalentFields.Add(rhs.ToString(), new QFPair(QueryField.Clone(rhs), QueryField.Clone(lhs)));
            }
        }

    }// End of QueryJoin class
} // End of classes namespace
