/*
 * Finds which rows of table1 also occur in table2, with every column equal and NULL equal to NULL,
 * and returns one byte per table1 row, set to 1 when the row occurs. mapValues translates each
 * table1 value id, once per column, into table2's sort index (0 = NULL, 1 + value id).
 * compileAndExecute first builds a set of packed row keys from table2's sort indexes. It then
 * packs each table1 row through the maps in parallel and looks it up in that set.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;

namespace irdb
{
    /// <summary>
    /// Row matching of INTERSECT / EXCEPT: which rows of the first result also occur in the second one
    /// (all columns equal, NULL matching NULL). Both tables are compiled; the values of each column of the first
    /// table are translated once into the value ids of the matching column of the second, so rows are compared
    /// as tuples of value ids. compileAndExecute returns one byte per row of the first table: 1 = row occurs
    /// in the second table (QueryList then keeps or deletes it, InMemoryTable.processSetOperation).
    /// </summary>
    public class Intersect
    {
        /// <summary>
        /// Static timers add up time across all instances until ResetGlobalTimings replaces them.
        /// </summary>
        private static Timer globalSortTimer = new Timer("Intersect Sort");
        private static Timer globalExecuteTimer = new Timer("Intersect Execute");

        /// <summary>
        /// Its elapsed time is added to globalSortTimer when compileAndExecute starts.
        /// </summary>
        public Timer sortTimer = new Timer("Intersect Sort");
        private InMemoryTable table1;
        private InMemoryTable table2;

        public Intersect(InMemoryTable table1, InMemoryTable table2)
        {
            this.table1 = table1;
            this.table2 = table2;
        }

        public static void DisplayGlobalTimings()
        {
            globalSortTimer.displayTimings();
            globalExecuteTimer.displayTimings();
        }

        public static void ResetGlobalTimings()
        {
            globalSortTimer = new Timer("Intersect Sort");
            globalExecuteTimer = new Timer("Intersect Execute");
        }

        // sort index in table2 terms (0 = NULL, 1 + value id) of every value id of column1; -1 = value not in column2
        private static int[] mapValues(InMemoryColumnBase column1, InMemoryColumnBase column2)
        {
            int valueCount = column1.getValueCount();
            int[] map = new int[valueCount];
            // The xref is read as an array indexed by value id; a null or shorter xref leaves
            // those entries at -1.
            Array xref = column1.getXref() as Array;
            Type targetType = column2.getBaseType();
            for (int v = 0; v < valueCount; v++)
            {
                map[v] = -1;
                if (xref == null || v >= xref.Length || column2.getValueCount() == 0)
                {
                    continue;
                }
                object value = xref.GetValue(v);
                if (value == null)
                {
                    continue;
                }
                // The value is converted to column2's base type so findIndex compares like types;
                // a failed conversion counts as "not in column2".
                if (value.GetType() != targetType)
                {
                    try
                    {
                        value = Convert.ChangeType(value, targetType);
                    }
                    catch (Exception)
                    {
                        continue;
                    }
                }
                int index = column2.findIndex(value);
                if (index >= 0)
                {
                    // The +1 skips slot 0, which is reserved for NULL, so mapped values line up
                    // with column2's getSortIndex.
                    map[v] = 1 + index;
                }
            }
            return map;
        }

        public byte[] compileAndExecute(InMemoryDatabase db, out string errorsOutput, out string debugText)
        {
            errorsOutput = "";
            debugText = "";
            if (!InMemoryDatabase.DisableTimers)
            {
                globalSortTimer.addElapsed(sortTimer);
            }
            Timer executeTimer = new Timer("Intersect Execute");
            if (!InMemoryDatabase.DisableTimers)
            {
                executeTimer.start();
            }

            int columnCount = table1.getColumnCount();
            // A column count mismatch returns null and only sets errorsOutput.
            if (columnCount != table2.getColumnCount())
            {
                errorsOutput = "All queries combined using a UNION, INTERSECT or EXCEPT operator must have an equal number of expressions in their target lists.";
                return null;
            }

            InMemoryColumnBase[] columns1 = new InMemoryColumnBase[columnCount];
            InMemoryColumnBase[] columns2 = new InMemoryColumnBase[columnCount];
            int[][] maps = new int[columnCount][];
            double multiplicity = 1;
            for (int c = 0; c < columnCount; c++)
            {
                columns1[c] = table1.getColumn(c);
                columns2[c] = table2.getColumn(c);
                if (columns1[c] == null || columns2[c] == null)
                {
                    errorsOutput = "Missing column " + (c + 1).ToString() + " in INTERSECT/EXCEPT operation.";
                    return null;
                }
                maps[c] = mapValues(columns1[c], columns2[c]);
                // Every column contributes 1 + its table2 value count, the number of sort indexes
                // it can produce, NULL included.
                multiplicity *= 1 + columns2[c].getValueCount();
            }
            // This is the product of all radixes, i.e. the number of distinct packed keys. Long
            // keys are used only when it is below 9E18, which is under long.MaxValue (about
            // 9.22E18). Otherwise the code falls back to string keys.
            bool useLongKeys = multiplicity < 9E18;

            // keys of the rows of the second table
            int rows2 = table2.rowCount;
            HashSet<long> longKeys = useLongKeys ? new HashSet<long>() : null;
            HashSet<string> stringKeys = useLongKeys ? null : new HashSet<string>(StringComparer.Ordinal);
            for (int row = 0; row < rows2; row++)
            {
                if (useLongKeys)
                {
                    long key = 0;
                    for (int c = 0; c < columnCount; c++)
                    {
                        // This is mixed-radix packing. For radixes 4 and 5, row (2, 3) gives key
                        // (0*4+2)*5+3 = 13. Because every digit is below its radix, different rows
                        // give different keys.
                        key = key * (1L + columns2[c].getValueCount()) + columns2[c].getSortIndex(row);
                    }
                    longKeys.Add(key);
                }
                else
                {
                    StringBuilder key = new StringBuilder();
                    for (int c = 0; c < columnCount; c++)
                    {
                        // The comma after each index keeps keys distinct: (1, 23) gives "1,23,"
                        // and (12, 3) gives "12,3,".
                        key.Append(columns2[c].getSortIndex(row));
                        key.Append(',');
                    }
                    stringKeys.Add(key.ToString());
                }
            }

            // look up every row of the first table
            int rows1 = table1.rowCount;
            byte[] commonRows = new byte[rows1];
            Parallel.For(0, rows1, ParallelHelper.getParallelOptions(), (row) =>
            {
                long longKey = 0;
                StringBuilder stringKey = useLongKeys ? null : new StringBuilder();
                for (int c = 0; c < columnCount; c++)
                {
                    int sortIndex = columns1[c].getSortIndex(row);
                    // Sort index 0 is NULL and maps to 0, so a NULL only matches a NULL. Other
                    // indexes are shifted down by one to read maps, which is indexed by value id.
                    int mapped = sortIndex == 0 ? 0 : maps[c][sortIndex - 1];
                    if (mapped < 0)
                    {
                        // The row's byte stays 0 because no table2 row can match it.
                        return; // a value the second table does not hold
                    }
                    if (useLongKeys)
                    {
                        // The same radixes as the table2 keys are used, so equal rows produce
                        // equal keys.
                        longKey = longKey * (1L + columns2[c].getValueCount()) + mapped;
                    }
                    else
                    {
                        stringKey.Append(mapped);
                        stringKey.Append(',');
                    }
                }
                bool found = useLongKeys ? longKeys.Contains(longKey) : stringKeys.Contains(stringKey.ToString());
                if (found)
                {
                    // Each parallel iteration writes only its own byte of commonRows.
                    commonRows[row] = 1;
                }
            });

            if (!InMemoryDatabase.DisableTimers)
            {
                executeTimer.stop();
                globalExecuteTimer.addElapsed(executeTimer);
            }
            return commonRows;
        }
    }
}
