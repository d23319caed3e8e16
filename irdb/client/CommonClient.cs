/*
 * Declares the calls a client makes against a server: loading, reloading and unloading databases,
 * running SQL (plain, tagged, with parameters, or as a stored procedure), cursors, listings and
 * connection control. Many calls report problems through an out errors string next to their bool
 * or table result.
 */
using System.Collections.Generic;

namespace irdb
{
    /// <summary>
    /// What IPClient (TCP) and HTTPClient (REST gateway) both offer; irdbcom talks to the server through it.
    /// IPClient.createCommonClient picks the one the connection string asks for.
    /// </summary>
    public interface CommonClient
    {
        bool load(string dbName, out string errors);
        bool reload(string dbName, out string errors);
        bool unload(string dbName, out string errors);
        int isLoading(string dbName);

        InMemoryTable execute(string dbName, string sql, out string errors);
        InMemoryTable executeWithTag(string dbName, string sql, string tag, out string errors);
        InMemoryTable executeWithParams(string dbName, string sql, Dictionary<string, ImpVar> parameters, out string errors);
        InMemoryTable executeSPWithParams(string dbName, string sql, Dictionary<string, ImpVar> parameters, out string errors);

        /// <summary>
        /// The cursorName handed back here is the name fetchFromCursor and closeCursor take, so a
        /// cursor is created, read in row ranges given by startRow and endRow, and then closed.
        /// </summary>
        InMemoryTable createCursor(string dbName, string sql, out string cursorName, out string errors);
        InMemoryTable fetchFromCursor(string databaseName, string cursorName, int startRow, int endRow);
        bool closeCursor(string databaseName, string cursorName, out string errors);

        object[] listTables(string dbName);
        object[] listFields(string dbName, string tableName, List<DataTypes> datatypes);
        object[] listDatabases();
        DBStats[] listDatabasesDetailed();
        InMemoryTable listConnections(out string errors);

        bool killConnection(long connectionID, out string errors);
        bool killConnectionByTag(string tag, out string errors);

        string getConnectedHost();
        List<string> getFailedConnections();
        void close();
    }
}
