/*
 * Keeps a thread-safe queue of idle IPClient connections that all share one connection string.
 * getConnInstance reuses a queued connection or opens a new one. returnConn hands a connection
 * back so the next caller can reuse it. close drains the queue and closes only the connections
 * that are idle in it at that moment; connections still handed out are not tracked here.
 */
using System;

namespace irdb
{
    public class IPClientConnSpecific
    {
        private string connectionString;
        public System.Collections.Concurrent.ConcurrentQueue<IPClient> connQueue = new System.Collections.Concurrent.ConcurrentQueue<IPClient>();

        public IPClientConnSpecific(string connectionString)
        {
            this.connectionString = connectionString;
        }

        public IPClient getConnInstance()
        {
            IPClient conn = null;
            if (connQueue.TryDequeue(out conn))
            {
                return conn;
            }
            else
            {
                conn = addConnection();
            }
            return conn;
        }

        public void returnConn(IPClient conn)
        {
            // Null is ignored, so the null that a failed addConnection yields never enters the
            // queue.
            if (conn == null) return;
            connQueue.Enqueue(conn);
        }

        public IPClient addConnection()
        {
            IPClient conn = null;
            bool authenticated = true;
            
            try
            {
                conn = new IPClient(connectionString, out authenticated);
                // Construction failure, rejected credentials and any exception all give null
                // instead of throwing, so getConnInstance can return null to its caller.
                if (conn == null || !authenticated) return null;
            }
            catch (Exception e)
            {
                return null;
            }
            return conn;
        }

        public void close()
        {
            IPClient conn = null;
            while(connQueue.TryDequeue(out conn))
            {
                // Close errors are swallowed so that one bad connection does not stop the rest of
                // the queue from draining.
                try
                {
                    conn.close();
                }
                catch (Exception e)
                {
                }
            }
        }
    }
}
