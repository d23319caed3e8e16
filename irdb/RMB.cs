using System;
using System.Collections.Concurrent;

namespace irdb
{
    // The idea of a memory pool that can be reused when a new View LRowSet has to be created.
    // This implementation of they keeps the memory linger around and is gc free until it cant doe it anymore.
    // The huge idea that this is based upon is that we don't need to generate garbage on the heap, but rather reuse the memory with slightly more tracking.

    public class RMB<T>
    {
        /// <summary>
        /// One static pool exists per element type, so RMB&lt;int&gt; and RMB&lt;long&gt; never
        /// share arrays. All threads share it.
        /// </summary>
        static ConcurrentQueue<T[]> memoryQueue = new ConcurrentQueue<T[]>();
        public const int DefaultSize = 2048 * 8;
        
        public static T[] Get()
        {
            T[] memory = null;
            if (!memoryQueue.TryDequeue(out memory))
            {
                memory = new T[DefaultSize];
            }
            else
            {
                // Pooled arrays are zeroed before reuse so a caller never sees a previous user's
                // values. A fresh array is already zeroed.
                Array.Clear(memory, 0, DefaultSize); 
            }
            return memory;
        }

        public static void Return(T[] memoryToReturn)
        {
            // Only arrays of exactly DefaultSize are pooled, which lets Get clear a full
            // DefaultSize range. Null or other-length arrays are left to the GC.
            if (memoryToReturn != null && memoryToReturn.Length == DefaultSize)
            {
                memoryQueue.Enqueue(memoryToReturn);
            }
            

        }

        public static void Return(T[][] memoryToReturn, int noBlocks)
        {
            T[] memory = null;
            if (memoryToReturn == null)
            {
                return;
            }
            // Only the first noBlocks entries are returned, and noBlocks must not exceed the
            // array's length.
            for (var i = 0; i < noBlocks; i++)
            {
                memory = memoryToReturn[i];
                if (memory != null && memory.Length == DefaultSize)
                {
                    memoryQueue.Enqueue(memory);
                }
            }
        }

        // overload for if someone doesnt want to pass noBlocks
        public static void Return(T[][] memoryToReturn)
        {
            if (memoryToReturn == null)
            {
                return;
            }
            Return(memoryToReturn, memoryToReturn.Length);
        }
    }
}
