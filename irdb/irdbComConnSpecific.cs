/*
 * Keeps a thread-safe queue of idle irdbcom objects that all connect with one connection string.
 * getConnInstance reuses a queued object when one is available and otherwise creates and connects
 * a new one. returnConn puts an object back for reuse. close disconnects and disposes every object
 * idle in the queue at that moment.
 */
using System;
using System.Data.Odbc;

namespace irdb
{
    public class irdbComConnSpecific
    {
        private string connectionString;
        public System.Collections.Concurrent.ConcurrentQueue<irdbcom> connQueue= new System.Collections.Concurrent.ConcurrentQueue<irdbcom>();

        public irdbComConnSpecific(string connectionString)
        {
            this.connectionString = connectionString;
        }

        public irdbcom getConnInstance() {
            irdbcom conn = null;
            if (connQueue.TryDequeue(out conn)) {
                return conn;
            } else {
                conn=addConnection();
            }
            return conn;
        }

        public void returnConn(irdbcom conn) {
            if (conn == null) return;
            connQueue.Enqueue(conn);
        }

        public irdbcom addConnection() {
            irdbcom conn = null;
            try
            {
                conn = new irdbcom();
                // Passing false sets autotimeout only when the connection string does not mention
                // it. A failed connect, whether returned or thrown, becomes a null result.
                if (!conn.remoteConnect(connectionString, false)) {
                    return null;
                }
            } catch(Exception e) {
                return null;
            }
            return conn;
        }

        public void close() {
            irdbcom conn = null;
            while(connQueue.TryDequeue(out conn)) {
                // Disconnect comes before Dispose, and errors are swallowed so the loop keeps
                // draining.
                try {
                    conn.remoteDisconnect();
                    conn.Dispose();
                } catch(Exception e) {

                }
            }
        }
    }
}
