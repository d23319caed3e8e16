namespace irdb.import
{
    // Groups the kinds of datasource by the way they are read.
    public static class ImportExtensions
    {
        // an ADO.NET connection (DbConnection) reads the source
        public static bool IsDBConn(this DatasourceType datasourceType)
        {
            switch (datasourceType)
            {
                case DatasourceType.ODBC:
                case DatasourceType.OLEDB:
                case DatasourceType.SQLSERVER:
                case DatasourceType.DOTNET_PROVIDER:
                case DatasourceType.DOTNET_CONNECTION:
                    return true;
                default:
                    return false;
            }
        }

        // an irdb database file opened in this process
        public static bool IsLocalIRDBConn(this DatasourceType datasourceType)
        {
            return datasourceType == DatasourceType.LOCAL_IRDB || datasourceType == DatasourceType.LAZYLOAD_LOCAL_IRDB;
        }

        // an irdb server reached through irdbcom
        public static bool IsRemoteIRDBConn(this DatasourceType datasourceType)
        {
            return datasourceType == DatasourceType.REMOTE_IRDB || datasourceType == DatasourceType.REMOTE_STREAMABLE_IRDB;
        }

        /// <summary>
        /// REMOTE_STREAMABLE_IRDB also passes IsRemoteIRDBConn, so this test picks out one case
        /// within the remote group.
        /// </summary>
        public static bool IsStreamableRemoteIRDBConn(this DatasourceType datasourceType)
        {
            return datasourceType == DatasourceType.REMOTE_STREAMABLE_IRDB;
        }

        /// <summary>
        /// PARQUET is in none of the other groups, so UniConnection hands out neither a
        /// DbConnection nor an irdbcom for it.
        /// </summary>
        public static bool IsParquet(this DatasourceType datasourceType)
        {
            return datasourceType == DatasourceType.PARQUET;
        }
    }
}
