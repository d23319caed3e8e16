using System;
using System.Collections.Concurrent;
using System.Reflection;
using System.Threading.Tasks;

namespace irdb
{
    /// <summary>
    /// Sort of a table on so many columns that the combined sort position of a row does not fit in 64 bits.
    /// The sort columns are split into groupings (InMemoryTable.sortTable decides them); the sort positions of
    /// the columns of one grouping are combined into one long, and the longs of a row form a group{N}f key
    /// (N = number of groupings), the same structs the compiled queries group on. The key type is picked at
    /// run time and its constructor compiled into a delegate once; the rows are then keyed in parallel and
    /// sorted, leaving the new row order in currentPos.
    /// compileAndExecute returns the key array (group{N}f[]), also used as row values by OVER clauses.
    /// </summary>
    public class BigSort
    {
        private static Timer globalSetupTimer = new Timer("BigSort Setup");
        private static Timer globalSortTimer = new Timer("BigSort Sort");
        /// <summary>
        /// One compiled key constructor per grouping count, shared by all sorts and filled
        /// concurrently. The count alone is the cache key because it alone fixes the key struct
        /// group{N}f.
        /// </summary>
        private static ConcurrentDictionary<int, Delegate> keyConstructors = new ConcurrentDictionary<int, Delegate>();

        private int groupings;
        private InMemoryColumnBase[] sortColumns;
        private OrderDir[] sortDirs;
        private int[] grouping;
        private int sortColumnCount;
        private int rowCount;
        private Timer setupTime;
        private Timer sortTime;
        private bool calculateRowValuesOnly;
        private int[] currentPos;
        private bool nullsLast;

        public BigSort(int groupings, InMemoryColumnBase[] sortColumns, OrderDir[] sortDirs, int[] grouping, int sortColumnCount, int rowCount,
            Timer setupTime, Timer sortTime, bool calculateRowValuesOnly, int[] currentPos, bool nullsLast)
        {
            this.groupings = groupings;
            this.sortColumns = sortColumns;
            this.sortDirs = sortDirs;
            this.grouping = grouping;
            this.sortColumnCount = sortColumnCount;
            this.rowCount = rowCount;
            this.setupTime = setupTime;
            this.sortTime = sortTime;
            this.calculateRowValuesOnly = calculateRowValuesOnly;
            this.currentPos = currentPos;
            this.nullsLast = nullsLast;
        }

        public static void DisplayTimings()
        {
            globalSetupTimer.displayTimings();
            globalSortTimer.displayTimings();
        }

        /// <summary>Builds the keys of bs and, unless only the row values are wanted, sorts the rows.</summary>
        public object compileAndExecute(BigSort bs, out string errorText, out string debugText)
        {
            errorText = "";
            debugText = "";
            // The struct name is built from the grouping count, e.g. 3 groupings look up
            // irdb.group3f. Null means no struct of that arity exists, so no sort is possible.
            Type keyType = typeof(BigSort).Assembly.GetType("irdb.group" + bs.groupings.ToString() + "f");
            if (keyType == null)
            {
                errorText = "Cannot sort on " + bs.sortColumnCount.ToString() + " columns: key struct group" + bs.groupings.ToString() + "f does not exist.";
                return null;
            }
            try
            {
                // The key type is known only at run time, so the generic execute is closed over it
                // and called by reflection. Exceptions inside it arrive wrapped in
                // TargetInvocationException. It runs on bs, not on this.
                MethodInfo execute = typeof(BigSort).GetMethod("execute", BindingFlags.NonPublic | BindingFlags.Instance).MakeGenericMethod(keyType);
                return execute.Invoke(bs, null);
            }
            catch (TargetInvocationException e)
            {
                errorText = "Error sorting table: " + (e.InnerException ?? e).Message;
                debugText = (e.InnerException ?? e).ToString();
                return null;
            }
        }

        // delegate long[] -> key, calling the constructor group{N}f(long p1, ..., long pN)
        private static Func<long[], TKey> getKeyConstructor<TKey>(int groupings)
        {
            Delegate constructor;
            if (keyConstructors.TryGetValue(groupings, out constructor))
            {
                return (Func<long[], TKey>)constructor;
            }
            Type[] parameterTypes = new Type[groupings];
            for (int i = 0; i < groupings; i++)
            {
                parameterTypes[i] = typeof(long);
            }
            ConstructorInfo ctor = typeof(TKey).GetConstructor(parameterTypes);
            if (ctor == null)
            {
                throw new Exception("Key struct " + typeof(TKey).Name + " has no constructor taking " + groupings.ToString() + " longs.");
            }
            System.Linq.Expressions.ParameterExpression values = System.Linq.Expressions.Expression.Parameter(typeof(long[]), "values");
            System.Linq.Expressions.Expression[] arguments = new System.Linq.Expressions.Expression[groupings];
            for (int i = 0; i < groupings; i++)
            {
                // Argument i reads values[i], so the constructor gets the grouping parts in
                // grouping order.
                arguments[i] = System.Linq.Expressions.Expression.ArrayIndex(values, System.Linq.Expressions.Expression.Constant(i));
            }
            Func<long[], TKey> compiled = System.Linq.Expressions.Expression.Lambda<Func<long[], TKey>>(
                System.Linq.Expressions.Expression.New(ctor, arguments), values).Compile();
            // Two threads may compile at once. TryAdd keeps the first delegate, and the other
            // thread uses its own, which behaves the same.
            keyConstructors.TryAdd(groupings, compiled);
            return compiled;
        }

        private TKey[] execute<TKey>() where TKey : IComparable<TKey>
        {
            Func<long[], TKey> construct = getKeyConstructor<TKey>(groupings);
            // One slot more than there are rows; only the first rowCount are filled and sorted.
            TKey[] rowValues = new TKey[rowCount + 1];

            if (!InMemoryDatabase.DisableTimers)
            {
                setupTime.start();
            }
            int parallel_chunks = 100;
            Parallel.For(0, parallel_chunks, ParallelHelper.getParallelOptions(), (i) =>
            {
                // The products are taken in long so rowCount * (i + 1) cannot overflow int. Each
                // chunk ends where the next starts, so every row is keyed exactly once. For
                // example, 1000 rows give chunk 3 the rows 30 to 39; with under 100 rows some
                // chunks are empty.
                int loop_start = (int)(rowCount * ((long)i) / parallel_chunks);
                int loop_end = (int)(rowCount * ((long)i + 1) / parallel_chunks);
                // One buffer per chunk, reused for every row. It must be zeroed per row because
                // the parts accumulate.
                long[] parts = new long[groupings];
                for (int iRow = loop_start; iRow < loop_end; iRow++)
                {
                    Array.Clear(parts, 0, groupings);
                    for (int iSort = 0; iSort < sortColumnCount; iSort++)
                    {
                        InMemoryColumnBase column = sortColumns[iSort];
                        int valueCount = column.getValueCount();
                        long position = nullsLast ? column.getSortIndexNullLast(iRow) : column.getSortIndex(iRow);
                        if (sortDirs[iSort] == OrderDir.DESC)
                        {
                            // Reverses the order within 0..valueCount, e.g. with 5 values position
                            // 2 becomes 3.
                            position = valueCount - position;
                        }
                        int part = grouping[iSort] - 1;
                        // Mixed-radix packing with base valueCount + 1 per column, so earlier
                        // columns of a grouping weigh more. Example: position 3 (of 9 values) then
                        // position 2 (of 4 values) gives 3 * 5 + 2 = 17. The numbers in grouping
                        // are 1-based. The product of the bases of one grouping must fit in a
                        // long.
                        parts[part] = parts[part] * (1L + valueCount) + position;
                    }
                    rowValues[iRow] = construct(parts);
                    // currentPos starts as the identity, so the sort below turns it into the new
                    // row order.
                    currentPos[iRow] = iRow;
                }
            });
            if (!InMemoryDatabase.DisableTimers)
            {
                setupTime.stop();
                globalSetupTimer.addElapsed(setupTime);
            }

            // Keys only: currentPos is left as the identity.
            if (calculateRowValuesOnly)
            {
                return rowValues;
            }

            if (!InMemoryDatabase.DisableTimers)
            {
                sortTime.start();
            }
            // Sorts the keys and moves the row numbers in currentPos along with them. Array.Sort
            // is not stable, so rows with equal keys may come out in any order.
            Array.Sort(rowValues, currentPos, 0, rowCount);
            if (!InMemoryDatabase.DisableTimers)
            {
                sortTime.stop();
                globalSortTimer.addElapsed(sortTime);
            }
            return rowValues;
        }
    }
}
