using System;
using System.Collections.Concurrent;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace irdb
{
    /// <summary>
    /// Builds a combined (multi-column) column, e.g. for a join on several fields or a table's "a||b" column.
    /// The work is done by the generic struct Join_N&lt;P1..PN&gt; for N = number of columns, each Pi being the
    /// value type of column i; this class picks the struct by column count and closes it over the column types.
    /// disableFastConstruction makes the Join_N structs take their plain dictionary path instead of the
    /// array / generated-code fast paths (used by tests to compare both results).
    /// </summary>
    public static class CombinedColumnConstructor
    {
        public static bool disableFastConstruction = false;

        private static ConcurrentDictionary<string, MethodInfo> constructors = new ConcurrentDictionary<string, MethodInfo>();

        public static InMemoryColumnBase constructColumn(InMemoryColumnBase[] columns)
        {
            if (columns == null || columns.Length == 0)
            {
                return null;
            }
            if (columns.Length == 1)
            {
                // A single column is its own combination and is returned as is, not copied.
                return columns[0];
            }
            if (columns.Length > InMemoryDatabase.MAX_FIELDS_FOR_JOIN)
            {
                ConLogger.WriteLine("Cannot combine " + columns.Length.ToString() + " columns, the maximum is " + InMemoryDatabase.MAX_FIELDS_FOR_JOIN.ToString());
                return null;
            }

            Type[] types = new Type[columns.Length];
            // The closed struct depends on both the count and the value types, so both form the
            // cache key, e.g. "2,System.Int32,System.String".
            string key = columns.Length.ToString();
            for (int i = 0; i < columns.Length; i++)
            {
                if (columns[i] == null)
                {
                    // A null column makes the whole result null; this is checked before anything
                    // is cached.
                    return null;
                }
                types[i] = columns[i].getBaseType();
                key += "," + types[i].FullName;
            }

            MethodInfo constructor;
            if (!constructors.TryGetValue(key, out constructor))
            {
                // Join_2`2 is the runtime name of the generic struct Join_2 with two type
                // parameters.
                Type joinType = typeof(CombinedColumnConstructor).Assembly.GetType("irdb.Join_" + columns.Length.ToString() + "`" + columns.Length.ToString());
                if (joinType == null)
                {
                    ConLogger.WriteLine("Cannot combine " + columns.Length.ToString() + " columns, struct Join_" + columns.Length.ToString() + " does not exist.");
                    return null;
                }
                Type closedType = joinType.MakeGenericType(types);
                Type[] parameterTypes = new Type[columns.Length];
                for (int i = 0; i < columns.Length; i++)
                {
                    parameterTypes[i] = typeof(InMemoryColumnBase);
                }
                // Looked up by exact signature: one InMemoryColumnBase parameter per column.
                constructor = closedType.GetMethod("constructColumn", BindingFlags.Public | BindingFlags.Static, null, parameterTypes, null);
                if (constructor == null)
                {
                    ConLogger.WriteLine("Struct Join_" + columns.Length.ToString() + " has no constructColumn method for " + columns.Length.ToString() + " columns.");
                    return null;
                }
                // Concurrent callers may both resolve the method. They find the same one, and
                // TryAdd keeps the first.
                constructors.TryAdd(key, constructor);
            }

            object[] parameters = new object[columns.Length];
            // Invoke takes its arguments as object[].
            Array.Copy(columns, parameters, columns.Length);
            try
            {
                return (InMemoryColumnBase)constructor.Invoke(null, parameters);
            }
            catch (TargetInvocationException e)
            {
                // Rethrows the inner exception with its own stack trace instead of the reflection
                // wrapper. The throw after it never runs; it only tells the compiler that no path
                // falls through.
                ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw();
                throw;
            }
        }
    }
}
