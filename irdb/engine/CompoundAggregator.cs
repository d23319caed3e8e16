using System;
using System.Collections.Generic;
using System.Threading;

namespace irdb
{
    /// <summary>
    /// GROUP BY ... WITH ROLLUP and GROUP BY GROUPING SETS (...).
    /// The query is run once per grouping set: a copy grouped on just that set, where the select expressions
    /// on the group columns left out become NULL and GROUPING(x) becomes the constant 1 or 0. The partial
    /// results are put together as a UNION ALL, then the ORDER BY and limit of the query are applied, and the
    /// order-by columns that were only added for sorting (hidden CA columns) are dropped.
    /// ROLLUP on (a, b, c) means the sets (a, b, c), (a, b), (a) and ().
    /// </summary>
    public static class CompoundAggregator
    {
        public static InMemoryTable execute(InMemoryDatabase db, InMemoryQuery q, bool compileResults, out string errorsOutput, out string debugText, CancellationToken token)
        {
            errorsOutput = "";
            debugText = "";

            List<List<Expression>> groupingSets = new List<List<Expression>>();
            List<Expression> allGroupBy = new List<Expression>();
            if (q.withGroupingSets)
            {
                GroupingSets sets = q.getGroupingSets();
                sets.compile();
                allGroupBy.AddRange(sets.allGroupby);
                groupingSets.AddRange(sets.groupingSets);
            }
            else
            {
                allGroupBy.AddRange(q.getGroupBy());
                // ROLLUP takes every prefix, longest first. Three group columns give lengths 3, 2,
                // 1 and 0, i.e. 4 sets; the last one groups everything into a single row.
                for (int length = allGroupBy.Count; length >= 0; length--)
                {
                    groupingSets.Add(allGroupBy.GetRange(0, length));
                }
            }
            // Only GROUPING SETS can leave this empty, since ROLLUP always adds the empty set.
            if (groupingSets.Count == 0)
            {
                errorsOutput = "GROUP BY with ROLLUP or GROUPING SETS needs at least one grouping set.";
                return null;
            }

            QueryList partialQueries = new QueryList();
            partialQueries.setSetOp(SetOperation.UNION_ALL);
            foreach (List<Expression> groupingSet in groupingSets)
            {
                // Each set works on a clone, so q keeps its ORDER BY and limit for the combined
                // result.
                InMemoryQuery partial = InMemoryQuery.Clone(q);
                partial.withRollup = false;
                partial.clearGroupingSets();
                partial.getGroupBy().Clear();
                // Expressions are matched by their text, ignoring case.
                HashSet<string> inSet = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                foreach (Expression groupExp in groupingSet)
                {
                    partial.addGroupField(Expression.Clone(groupExp));
                    inSet.Add(groupExp.ToString());
                }
                foreach (Expression groupExp in allGroupBy)
                {
                    string expString = groupExp.ToString();
                    if (!inSet.Contains(expString))
                    {
                        // A group column outside this set shows NULL in this part.
                        partial.convertToNull(db, groupExp, expString);
                    }
                }
                // Runs once this set's group columns are in place and the others are nulled.
                partial.simplifyGroupingFunction(db);
                // ORDER BY and limit belong to the union as a whole. Applied per part, they would
                // drop rows too early.
                partial.clearOrderBy();
                partial.clearLimit();
                partialQueries.addQuery(partial);
            }

            InMemoryTable result = partialQueries.execute(db, out errorsOutput, out debugText, q.ToString(), true, token);
            if (result == null || errorsOutput.Length > 0)
            {
                return null;
            }

            // The sort runs before the hidden order-by columns are removed, since it may need
            // them.
            if (q.getOrderBy().Count > 0)
            {
                string sortDebug;
                result.sortTable(q, out errorsOutput, out sortDebug);
                if (sortDebug != null && sortDebug.Length > 0)
                {
                    debugText += sortDebug;
                }
                if (errorsOutput.Length > 0)
                {
                    return null;
                }
            }
            // The limit applies after the sort.
            if (result.applyQueryLimit(q))
            {
                result = new InMemoryTable(result, q.getStartLimit(), q.getEndLimit());
            }

            List<SelectColumn> selectFields = q.getSelectFields();
            bool hiddenFound = false;
            // Select fields and result columns are matched by position.
            for (int i = 0; i < selectFields.Count && i < result.getColumnCount(); i++)
            {
                if (selectFields[i].isHiddenColumnCA())
                {
                    InMemoryColumnBase column = result.getColumn(i);
                    if (column != null)
                    {
                        column.setHidden(true);
                        hiddenFound = true;
                    }
                }
            }
            if (hiddenFound)
            {
                result.removeHiddenColumns(db);
            }

            if (!compileResults)
            {
                InMemoryTable decompiled = InMemoryTable.decompileTable(result, token);
                if (decompiled == null)
                {
                    errorsOutput = "Error decompiling table.";
                    return null;
                }
                decompiled.cachable = result.cachable;
                return decompiled;
            }
            return result;
        }
    }
}
