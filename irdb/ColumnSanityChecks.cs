/*
 * Holds a static on/off flag and fixed upper limits for column count and for column name, table
 * name, clustered-on and data type lengths.
 */
using System.Net.Sockets;
using System.Data.SqlClient;
using System.Data.Odbc;


namespace irdb
{
    public class ColumnSanityChecks
    {
        public static bool enabled = true;

        public const int MaxColumns = 32768;

        public const int ColumnNameLength = 1024;

        public const int TableNameLength = 1024;

        public const int ClusteredOnLength = 1024;

        public const int DataTypeLength = 512;
    }
}
