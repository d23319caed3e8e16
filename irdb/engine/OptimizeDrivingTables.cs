using System;
using System.Collections.Generic;

namespace irdb
{
    /// <summary>
    /// Query optimizer pass (InMemoryDatabase.ENABLE_QUERY_OPTIMIZER): picks the driving table of a join.
    /// The compiled query loops over the rows of the driving table (split in parallel chunks) and reaches
    /// every other table through join indexes, so the loop should run over the biggest table and the smaller
    /// ones be looked up. Each join is held by both of its tables, so for a join tree made of INNER joins
    /// only, moving the driving flag to another table re-roots the tree without changing the result.
    /// Outer joins fix the direction and are left alone. Returns true when the query was changed (the caller
    /// then runs it again).
    /// </summary>
    public static class OptimizeDrivingTables
    {
        public static bool Optimize(InMemoryDatabase db, InMemoryQuery query)
        {
            List<QueryTable> tables = query.getTables();
            if (tables.Count < 2)
            {
                return false;
            }
            List<int> drivingTables = query.getDrivingTables();
            // Only queries with exactly one driving table are handled.
            if (drivingTables.Count != 1)
            {
                return false;
            }

            int biggestIndex = -1;
            long biggestRows = -1;
            for (int i = 0; i < tables.Count; i++)
            {
                QueryTable table = tables[i];
                if (table.getQueryTableType() != QueryTableType.TABLE)
                {
                    // Any non-TABLE source, and any join that is not INNER, leaves the query
                    // unchanged.
                    return false;
                }
                foreach (QueryJoin join in table.getJoins().Values)
                {
                    if (join.getJoinType() != JoinType.INNER)
                    {
                        return false;
                    }
                }
                // A table held by the query is preferred over the database table of the same name.
                InMemoryTable imTable = query.getTableFromQueryDB(table.getTableName());
                if (imTable == null)
                {
                    imTable = db.getTable(table.getTableName());
                }
                if (imTable == null)
                {
                    return false;
                }
                // With strict >, a tie keeps the table found first.
                if (imTable.rowCount > biggestRows)
                {
                    biggestRows = imTable.rowCount;
                    biggestIndex = i;
                }
            }

            // every table must be reachable from the new driving table through the joins
            int current = drivingTables[0];
            if (biggestIndex < 0 || biggestIndex == current)
            {
                return false;
            }
            // Aliases are compared case-insensitively.
            HashSet<string> reached = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            Queue<QueryTable> toVisit = new Queue<QueryTable>();
            reached.Add(tables[biggestIndex].getAliasName());
            toVisit.Enqueue(tables[biggestIndex]);
            while (toVisit.Count > 0)
            {
                QueryTable table = toVisit.Dequeue();
                foreach (string alias in table.getJoins().Keys)
                {
                    if (reached.Add(alias))
                    {
                        QueryTable next = query.getQueryTableFromAlias(alias);
                        if (next == null)
                        {
                            return false;
                        }
                        toVisit.Enqueue(next);
                    }
                }
            }
            // If some table cannot be reached through joins, moving the driving flag would lose
            // it, so the query is left unchanged.
            if (reached.Count != tables.Count)
            {
                return false;
            }

            // Both flags change only after every check has passed. The caller runs the query again
            // when true is returned.
            tables[current].drivingTable = false;
            tables[biggestIndex].drivingTable = true;
            return true;
        }
    }
}
