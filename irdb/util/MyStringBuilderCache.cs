using System;
using System.Text;

namespace irdb
{
    /// <summary>
    /// Per-thread cache of one StringBuilder, so that string functions called for every row of a query
    /// (e.g. CONCAT) do not allocate a new builder each time.
    /// </summary>
    public static class MyStringBuilderCache
    {
        // builders larger than this are not kept
        private const int MAX_BUILDER_SIZE = 360;

        /// <summary>
        /// ThreadStatic gives each thread its own builder, so no lock is needed. The field starts
        /// null on every thread.
        /// </summary>
        [ThreadStatic]
        private static StringBuilder cachedInstance;

        public static StringBuilder Acquire(int capacity)
        {
            if (capacity <= MAX_BUILDER_SIZE)
            {
                StringBuilder sb = cachedInstance;
                if (sb != null && capacity <= sb.Capacity)
                {
                    // The builder leaves the cache while it is in use, so a nested Acquire on the
                    // same thread gets a new one instead of the same builder.
                    cachedInstance = null;
                    sb.Clear();
                    return sb;
                }
            }
            // Large requests, an empty cache, or a cached builder that is too small all get a new
            // builder.
            return new StringBuilder(capacity);
        }

        public static void Release(StringBuilder sb)
        {
            // A builder that has grown past the limit through appends is dropped, so the cache
            // never keeps a large one.
            if (sb != null && sb.Capacity <= MAX_BUILDER_SIZE)
            {
                cachedInstance = sb;
            }
        }

        public static string GetStringAndRelease(StringBuilder sb)
        {
            // The string is taken before Release, because the next Acquire clears the builder.
            string result = sb.ToString();
            Release(sb);
            return result;
        }
    }
}
