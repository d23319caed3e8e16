/*
 * Pairs an in-memory table with a public integer count field.
 */
using System.Collections.Concurrent;

namespace irdb
{
    public class InMemoryCacheItem
    {
        public int count;
        public InMemoryTable table;
    }
}
