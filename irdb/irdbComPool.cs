/*
 * Keeps one irdbComConnSpecific queue per connection string, matched ignoring case and created on
 * first request, and routes borrow and return calls to it. closeAll reaches only the objects each
 * queue currently holds idle.
 */
using System;
using System.Collections.Concurrent;
using System.Data.Odbc;

namespace irdb
{
    public class irdbComPool
    {
        public ConcurrentDictionary<string, irdbComConnSpecific> queueDict= new ConcurrentDictionary<string, irdbComConnSpecific>(StringComparer.OrdinalIgnoreCase);
        private object addLock = new object();
        


        public irdbcom getConnInstance(string connString) {
            if (queueDict.ContainsKey(connString) == false) {
                lock(addLock) {
                    irdbComConnSpecific connSpecificPool = new irdbComConnSpecific(connString);
                    // TryAdd leaves an existing queue in place if another thread stored the same
                    // key first.
                    queueDict.TryAdd(connString, connSpecificPool);
                }
            }
            return queueDict[connString].getConnInstance();
        }

        public void returnConn(string connString, irdbcom conn) {
            // An object returned under a string with no queue is dropped, neither queued nor
            // disconnected.
            if (queueDict.ContainsKey(connString) == true) {
                queueDict[connString].returnConn(conn);
            }
        }

        public void closeAll() {
            foreach(irdbComConnSpecific pool in queueDict.Values) {
                pool.close();
            }
        }
    }
}
