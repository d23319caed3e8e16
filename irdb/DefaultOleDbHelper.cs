/*
 * Implements OleDBHelper with no OLE DB support: each method ignores its argument and returns a
 * fixed null, empty string or false, so callers must handle those results.
 */
using System.Data.Common;
using System.Data.Odbc;      // need to reference System.Data.OleDb, System.Data.Odbc, and System.Data.SqlClient assemblies
using System.Data.OleDb;

namespace irdb
{
    public class DefaultOleDbHelper : OleDBHelper
    {

        #region OLEDBHelper Members

        public DbConnection contructConn(string connString)
        {
            // Callers get no connection here and must check for null before using the result.
            return null;
        }

        public string getProvider(DbConnection conn)
        {
            return "";
        }

        public bool supportsOleDB()
        {
            return false;
        }

        public bool isOledbConnection(DbConnection conn)
        {
            return false;
        }

        #endregion
    }
}
