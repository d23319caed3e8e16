/*
 * Maps each connection string, compared ignoring case, to its own IPClientConnSpecific queue,
 * which is created on the first request for that string. Callers must return a connection under
 * the same string they borrowed it with. closeAll closes only the idle connections each queue
 * holds.
 */
using System;
using System.Collections.Concurrent;

namespace irdb
{
    public class IPClientPool
    {
        public ConcurrentDictionary<string, IPClientConnSpecific> queueDict = new ConcurrentDictionary<string, IPClientConnSpecific>(StringComparer.OrdinalIgnoreCase);
        private object addLock = new object();

        public IPClient getConnInstance(string connString)
        {
            if (queueDict.ContainsKey(connString)==false)
            {
                lock (addLock)
                {
                    IPClientConnSpecific newConnSpecificPool = new IPClientConnSpecific(connString);
                    // TryAdd keeps whichever queue was stored first if another thread added the
                    // same key in between.
                    queueDict.TryAdd(connString, newConnSpecificPool);
                }
            }
            return queueDict[connString].getConnInstance();
        }

        public void returnConn(string connString, IPClient conn)
        {
            // Under a string with no queue, the connection is dropped without being queued or
            // closed.
            if (queueDict.ContainsKey(connString)==true)
            {
                queueDict[connString].returnConn(conn);
            }
        }

        public void closeAll()
        {
            foreach(IPClientConnSpecific pool in queueDict.Values)
            {
                pool.close();
            }
        }
    }
}
