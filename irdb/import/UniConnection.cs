/*
 * Wraps one import datasource behind a single object, with its DatasourceType choosing how
 * addConnection opens it: ODBC, OLE DB, SQL Server, a registered .NET provider or a .NET class
 * loaded by name, or a local, lazily loaded or remote IRDB. For database types it pools idle
 * connections in connQueue, handed out by getConnInstance and given back by returnConn, while
 * allConn records every connection opened so that Close can shut them all. Remote IRDB sources are
 * pooled separately in remoteIrdbPool, keyed by the connection string. Local IRDB sources keep the
 * opened InMemoryDatabase in irdb. Errors come back through success and output out-parameters, not
 * exceptions.
 */
using Antlr4.Runtime;
using System;
using System.Collections.Concurrent;
using System.Data.Common;
using System.Threading;

namespace irdb
{
    namespace import
    {
        public class UniConnection
        {
            /// <summary>
            /// Set by the first constructor, or by addConnection for the local and lazily loaded
            /// IRDB types, and disposed by Close.
            /// </summary>
            public InMemoryDatabase irdb = null;
            public DatasourceType type;
            public string className;

            public bool allowDrop;
            public bool allowTruncate;
            /// <summary>
            /// Idle connections ready for reuse. getConnInstance takes from here, and returnConn
            /// puts a connection back only when reuseConnections is true.
            /// </summary>
            public ConcurrentQueue<DbConnection> connQueue = new ConcurrentQueue<DbConnection>();
            /// <summary>
            /// Every connection addConnection opened, whether queued or not, so that Close can
            /// close and dispose each one, including any still handed out.
            /// </summary>
            public ConcurrentQueue<DbConnection> allConn = new ConcurrentQueue<DbConnection>();
            public irdbComPool remoteIrdbPool = new irdbComPool();
            public string connectionString = "";
            public string sourceName = "";
            public bool reuseConnections = true;

            // DOTNET_PROVIDER finds its factory with DbProviderFactories, where .NET lists only what the program registers
            static UniConnection()
            {
                DbProviderFactories.RegisterFactory("System.Data.SqlClient", typeof(System.Data.SqlClient.SqlClientFactory).AssemblyQualifiedName);
                DbProviderFactories.RegisterFactory("System.Data.Odbc", typeof(System.Data.Odbc.OdbcFactory).AssemblyQualifiedName);
                DbProviderFactories.RegisterFactory("System.Data.OleDb", typeof(System.Data.OleDb.OleDbFactory).AssemblyQualifiedName);
            }

            public UniConnection(InMemoryDatabase irdb, DatasourceType type)
            {
                this.irdb = irdb;
                this.type = type;
            }

            public bool isLocalIRDB()
            {
                return type.IsLocalIRDBConn();
            }

            public bool isRemoteIRDB()
            {
                return type.IsRemoteIRDBConn();
            }

            public bool isStreamableRemoteIRDB()
            {
                return type.IsStreamableRemoteIRDBConn();
            }

            public bool isDBConn()
            {
                return type.IsDBConn();
            }

            public bool isParquet()
            {
                return type.IsParquet();
            }

            public bool isCSVConn()
            {
                bool ret = false;
                // Decided by className alone, not by type. A null className gives false.
                if (this.className != null && this.className.CompareTo("irdb.csv.CsvConnection") == 0)
                {
                    ret = true;
                }
                return ret;
            }

            /// <summary>
            /// Opens one connection at once and queues it, so the source is tried as soon as it is
            /// built and the first getConnInstance reuses that connection. success and output
            /// report this first attempt.
            /// </summary>
            public UniConnection(DatasourceType datasourceType, string connectionString, string className, string sourceName, bool reuseConnections, out bool success, out string output, CancellationToken token)
            {
                this.type = datasourceType;
                this.connectionString = connectionString;
                this.className = className;
                this.sourceName = sourceName;
                this.reuseConnections = reuseConnections;
                addConnection(out success, out output, true, token);

            }

            /// <summary>
            /// Opens one more connection of the configured type. enqueueConn puts it in the idle
            /// pool, and in every case a non-null connection is recorded in allConn. Any exception
            /// becomes success false, an output naming sourceName, and null. The IRDB types return
            /// null with success true, since they hold state in irdb or only check the remote
            /// server.
            /// </summary>
            public DbConnection addConnection(out bool success, out string output, bool enqueueConn, CancellationToken token)
            {
                DbConnection newConn = null;
                output = "";
                try
                {
                    switch (type)
                    {
                        case DatasourceType.ODBC:

                            newConn = new System.Data.Odbc.OdbcConnection(this.connectionString);
                            newConn.Open();
                            break;

                        case DatasourceType.OLEDB:
                            {

                                OleDBHelper oledbHelper = DBConfig.oledbHelper;
                                if (oledbHelper.supportsOleDB())
                                {
                                    // If the helper reports no OLE DB support, the exception
                                    // thrown here is turned into a failed result by the catch
                                    // below.
                                    newConn = oledbHelper.contructConn(this.connectionString);
                                }
                                else
                                {
                                    throw new Exception("Your version of Dot Net does not support OLEDB.");
                                }

                                newConn.Open();
                                break;
                            }
                        case DatasourceType.SQLSERVER:
                            newConn = new System.Data.SqlClient.SqlConnection(this.connectionString);
                            newConn.Open();
                            DbCommand cmd = newConn.CreateCommand();
                            // Each new SQL Server connection reads at READ UNCOMMITTED, so queries
                            // on it do not wait on locks held by other transactions.
                            cmd.CommandText = "SET TRANSACTION ISOLATION LEVEL READ UNCOMMITTED";
                            cmd.CommandType = System.Data.CommandType.Text;
                            cmd.ExecuteNonQuery();
                            cmd.Dispose();
                            break;

                        case DatasourceType.LOCAL_IRDB:
                            this.irdb = new InMemoryDatabase(this.connectionString, token);
                            long fileSize = this.irdb.openedFileSize;
                            // Only a positive opened size is added to the shared tally across all
                            // loaded files.
                            if (fileSize > 0)
                            {
                                ImpProgram.loadedFileSizeTally += fileSize;
                            }

                            break;

                        case DatasourceType.LAZYLOAD_LOCAL_IRDB:
                            this.irdb = new InMemoryDatabase(this.connectionString, true, DBConfig.ImportProg, token);
                            break;

                        case DatasourceType.REMOTE_IRDB:
                        case DatasourceType.REMOTE_STREAMABLE_IRDB:
                            irdbcom noPoolConn = new irdbcom();
                            if (!noPoolConn.remoteConnect(this.connectionString, false))
                            {
                                throw new Exception("Could not connect to remote server");
                            }

                            string warning = null;
                            bool loadSuccess = noPoolConn.remoteLoad(out warning);
                            // A non-empty warning is treated as failure even when the load
                            // succeeded. The connection is disconnected before throwing.
                            if (warning.Length > 0)
                            {
                                noPoolConn.remoteDisconnect();
                                throw new Exception(warning);

                            }

                            if (!loadSuccess)
                            {
                                noPoolConn.remoteDisconnect();
                                throw new Exception("Could not load remote database");

                            }
                            break;

                        case DatasourceType.DOTNET_PROVIDER:
                            // The provider name is looked up in DbProviderFactories, which holds
                            // the three registrations made in the static constructor plus any the
                            // program adds.
                            newConn = CreateDbConnectionFromProvider(this.className, this.connectionString);
                            if (newConn == null)
                            {
                                throw new Exception("Could not find dot net provider " + this.className);
                            }
                            newConn.Open();
                            break;
                        case DatasourceType.DOTNET_CONNECTION:
                            string error = "";
                            // The className here is a connection class name, not a provider name,
                            // and is built by reflection.
                            newConn = CreateDbConnection(this.className, this.connectionString, out error);
                            if (newConn == null)
                            {
                                throw new Exception(error);
                            }
                            newConn.Open();
                            break;
                        // Any other type opens nothing and still reports success with a null
                        // connection.
                        default:
                            newConn = null;
                            break;

                    }
                }

                catch (Exception e)
                {
                    output = "Error connecting to datasource " + this.sourceName + ". " + e.ToString();
                    success = false;
                    return null;
                }
                if (newConn != null && enqueueConn)
                {
                    this.connQueue.Enqueue(newConn);
                }
                if (newConn != null)
                {
                    this.allConn.Enqueue(newConn);
                }

                success = true;
                return newConn;

            }

            /// <summary>
            /// Returns an idle pooled connection when one is queued. Otherwise it opens a fresh one
            /// without queueing it, and the caller hands it back with returnConn. Local IRDB,
            /// remote IRDB and Parquet sources have no DbConnection, so they get null with success
            /// true.
            /// </summary>
            public DbConnection getConnInstance(out bool success, out string output, CancellationToken token)
            {
                success = true;
                output = "";
                if (this.isLocalIRDB() || this.isRemoteIRDB() || this.isParquet())
                {
                    return null;
                }
                DbConnection conn = null;
                if (this.connQueue.TryDequeue(out conn))
                {
                    return conn;
                }
                else
                {
                    conn = addConnection(out success, out output, false, token);
                    return conn;
                }
            }

            public void returnConn(DbConnection conn)
            {
                if (this.isLocalIRDB() || this.isRemoteIRDB() || this.isParquet())
                {
                    return;
                }
                // With reuse off, the connection is closed but stays in allConn, so Close still
                // disposes it later. Any error while closing is ignored.
                if (this.reuseConnections)
                {
                    this.connQueue.Enqueue(conn);
                }
                else
                {
                    try
                    {
                        conn.Close();
                    }
                    catch (Exception)
                    {

                    }
                }


            }

            /// <summary>
            /// Only remote IRDB connections go back to the pool, filed under this source's
            /// connection string. For every other type the call does nothing.
            /// </summary>
            public void returnIrdbCom(irdbcom conn)
            {
                if (this.isRemoteIRDB())
                {
                    this.remoteIrdbPool.returnConn(this.connectionString, conn);
                }
                else
                {
                    return;
                }
            }

            /// <summary>
            /// Takes a remote IRDB connection from the pool for this connection string. Other types
            /// get null.
            /// </summary>
            public irdbcom getIrdbCom()
            {
                if (this.isRemoteIRDB())
                {
                    return this.remoteIrdbPool.getConnInstance(this.connectionString);
                }
                else
                {
                    return null;
                }
            }

            /// <summary>
            /// Empties allConn, closing and disposing each connection. It then closes the remote
            /// pool and disposes the in-memory database if one is held.
            /// </summary>
            public void Close()
            {
                DbConnection conn = null;
                while (this.allConn.TryDequeue(out conn))
                {
                    conn.Close();
                    conn.Dispose();
                }
                this.remoteIrdbPool.closeAll();
                if (this.irdb != null)
                {
                    this.irdb.Dispose();
                }

            }
            /// <summary>
            /// Asks DbProviderFactories for the named provider and sets the connection string
            /// without opening the connection. If that throws, three provider names, compared
            /// case-insensitively (so "system.data.sqlclient" matches), fall back to building the
            /// built-in connection class directly. A null connectionString returns null, and the
            /// caller then reports the provider as not found.
            /// </summary>
            private static DbConnection CreateDbConnectionFromProvider(string providerName, string connectionString)
            {
                DbConnection dbConnection = null;
                if (connectionString != null)
                {
                    try
                    {
                        dbConnection = System.Data.Common.DbProviderFactories.GetFactory(providerName).CreateConnection();
                        dbConnection.ConnectionString = connectionString;
                    }
                    catch (Exception e)
                    {
                        if (string.Compare(providerName, "System.Data.SqlClient", StringComparison.InvariantCultureIgnoreCase) == 0)
                        {
                            dbConnection = new System.Data.SqlClient.SqlConnection();
                            dbConnection.ConnectionString = connectionString;
                        }
                        else if (string.Compare(providerName, "System.Data.OdbcClient", StringComparison.InvariantCultureIgnoreCase) == 0)
                        {
                            dbConnection = new System.Data.Odbc.OdbcConnection();
                            dbConnection.ConnectionString = connectionString;
                        }
                        else if (string.Compare(providerName, "System.Data.OledbClient", StringComparison.InvariantCultureIgnoreCase) == 0)
                        {
                            dbConnection = new System.Data.OleDb.OleDbConnection();
                            dbConnection.ConnectionString = connectionString;
                        }
                        else if (dbConnection != null)
                        {
                            dbConnection = null;
                            ConLogger.WriteLine(e.Message);
                        }
                    }
                }
                return dbConnection;
            }

            /// <summary>
            /// Resolves className with Util.GetTypeFromName, calls its public parameterless
            /// constructor, casts the result to DbConnection and sets the string, without opening
            /// it. An unknown class leaves null with a "Could not find Class" error.
            /// </summary>
            private static DbConnection CreateDbConnection(string className, string connectionString, out string error)
            {
                DbConnection dbConnection = null;
                error = "";
                if (connectionString != null)
                {
                    try
                    {
                        Type conn_type = Util.GetTypeFromName(className);
                        if (conn_type != null)
                        {
                            dbConnection = (DbConnection)conn_type.GetConstructor(Type.EmptyTypes).Invoke(null);
                            dbConnection.ConnectionString = connectionString;

                        }
                        else
                        {
                            error = "Could not find Class " + className;
                        }

                    }
                    catch (Exception e)
                    {
                        if (dbConnection != null)
                        {
                            dbConnection = null;
                        }
                        error = e.Message;
                    }
                }
                return dbConnection;
            }



        }//end UniConnection
    }
}
