/*
 * Wraps two kinds of database access in one COM-callable object. One is a local InMemoryDatabase
 * in db, loaded from file, filled from ODBC, SQL Server or OLE DB queries, and queried with
 * executesql. The other is a remote server reached through ipclient, an HTTPClient or IPClient
 * chosen by the host prefix. The remoteConnect overloads, with the string forms parsing through
 * parseConnString first, all end in the nine-argument overload that stores settings and
 * authenticates. Most remote calls then check for a client and authentication. suppressExceptions
 * turns thrown errors into false or null returns. Results go out as ADODB recordsets or
 * InMemoryTable.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Data.Odbc;
using System.Data.SqlClient;
using System.Data.Common;
using System.Reflection;
using System.Runtime.InteropServices;

using System.Threading;

using ADODB;
using System.Data;
using System.IO;


namespace irdb
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    public class irdbcom : IDisposable
    {
        /// <summary>
        /// Replaced wholesale by load and set to null by close. After close, the local methods that
        /// check for null return null or false.
        /// </summary>
        private InMemoryDatabase db;

        /// <summary>
        /// Null until a remoteConnect succeeds and again after remoteDisconnect. Remote calls
        /// require it to be non-null together with authenticated.
        /// </summary>
        private CommonClient ipclient;
        /// <summary>
        /// Set true only after a successful connect and never cleared. A disconnected object is
        /// therefore recognised by ipclient being null.
        /// </summary>
        private bool authenticated = false;
        /// <summary>
        /// Only suppressExceptions writes this flag, so once set it stays set for the object's
        /// life.
        /// </summary>
        private bool suppressExceptions_flag = false;
        private bool windowsauth=false;
        private bool encrypt = false;
        private bool conn_isHttp=false;
        /// <summary>
        /// Null means no HTTP timeout was given. It is passed on only when an HTTPClient is built.
        /// </summary>
        private int? conn_httpTimeOut = null;

        private bool disposed = false;

        public string getRemoteDatabase() {
            return conn_database;
        }

        public string getRemoteHost()
        {
            return conn_host;
        }

        /// <summary>
        /// The stored text may list several hosts separated by commas, as remoteReconnect splits
        /// it.
        /// </summary>
        public bool containsFailover() {
            return (conn_failover_host != null && conn_failover_host.Length > 0);
        }

        /// <summary>
        /// Public so a caller can set it before load, save, listFieldNames or executesql. By
        /// default it never cancels.
        /// </summary>
        public CancellationToken token = CancellationToken.None;

        /// <summary>
        /// These connection settings are written by parseConnString and the nine-argument
        /// remoteConnect. They are read back by remoteReconnect and by the overloads that take no
        /// database name.
        /// </summary>
        private string conn_host = "localhost";
        private ushort conn_port = 5060;
        private string conn_username = "";
        private string conn_password = "";
        private string conn_database = "";
        private string conn_failover_host = "";
        private bool conn_autotimeout = true;
        public irdbcom()
        {
            db = new InMemoryDatabase();
        }


     



        [ComVisible(true)]
        public void load(String fileName)
        {
            // Discards every table previously loaded or added and starts from the file's contents.
            db = new InMemoryDatabase(fileName, token);
        }

        [ComVisible(true)]
        public void suppressExceptions()
        {
            suppressExceptions_flag = true;
        }

        [ComVisible(true)]
        public String test1()
        {
            return "Version 101";
        }

        [ComVisible(true)]
        public void close() {
            db = null;
        }

        [ComVisible(true)]
        public void test5(ADODB.Connection conn) {

        }

        [ComVisible(true)]
        public bool save(String fileName)
        {
            // Returns false without writing anything once close has released the database.
            if (db != null)
            {
                db.save(fileName, token);
                return true;
            }
            return false;
        }

       


        [ComVisible(true)]
        public void addOdbcTable(string dsn, string sourceSQL, string tableName)
        {
            // The connection lives only while db.add runs sourceSQL and stores the result as
            // tableName.
            OdbcConnection conn = new OdbcConnection(dsn);
            conn.Open();

            db.add(tableName, conn, sourceSQL);

            conn.Close();
        }

        [ComVisible(true)]
        public void addSqlServerTable(string dsn, string sourceSQL, string tableName)
        {
            SqlConnection conn = new SqlConnection(dsn);
            conn.Open();

            db.add(tableName, conn, sourceSQL);

            conn.Close();
        }
        [ComVisible(true)]
        public void addOledbTable(string dsn, string sourceSQL, string tableName)
        {
            // The shared helper decides whether OLE DB is available and builds the provider
            // connection. Without support, nothing is opened and an exception is thrown.
            OleDBHelper helper = DBConfig.oledbHelper;
            if (helper.supportsOleDB()) {
                DbConnection conn = helper.contructConn(dsn);
                conn.Open();

                db.add(tableName, conn, sourceSQL);

                conn.Close();
            } else
            {
                throw new Exception("OLEDB is not supported in your version of DOT Net.");
            }
        }
        [ComVisible(true)]
        public String[] listTables(String dbName)
        {
            if (db != null)
            {
                // dbName is not used: the single local database answers, with table and view names
                // combined into one array.
                return Util.combine<string>(db.getTableNames(), db.getViewNames());
            }
            return null;
        }

        [ComVisible(true)]
        public String[] listFieldNames(String tableName)
        {
            if (db != null)
            {
                // The type, precision and scale lists are arguments getColumnNames requires, but
                // they are not read afterwards; only the name array is returned.
                List<DataTypes> types = new List<DataTypes>();
                List<int> precisions = new List<int>();
                List<int> scales = new List<int>();
                return db.getColumnNames(tableName, types, precisions, scales, token);
            }
            return null;
        }

        public bool parseConnString(String connString)
        {
            string host = "localhost";
            ushort port = 5060;
            string password = "";
            string database = "";
            string username = "default";
            string failover_host = "";
            bool autotimeout = true;
            bool winauth = false;
            bool win_encrypt = false;
            bool isHttp = false;
            int? httpTimeOut = null;

            foreach (String keyValuePair in connString.Trim().Split(';'))
            {
                if (keyValuePair.Contains('='))
                {
                    // Only the first '=' splits a pair, so a value such as a password may itself
                    // contain '='.
                    String propertyName=keyValuePair.Substring(0,keyValuePair.IndexOf('=')).Trim().ToLower();
                    String propertyValue=keyValuePair.Substring(keyValuePair.IndexOf('=')+1).Trim();

                    if (String.Compare(propertyName,"pwd", StringComparison.OrdinalIgnoreCase)==0){
                        password = propertyValue;
                    } else if (String.Compare(propertyName, "host", StringComparison.OrdinalIgnoreCase) == 0) {
                        host = propertyValue;
                        if (String.Compare(host.Left(4), "http", StringComparison.OrdinalIgnoreCase) == 0) isHttp = true;
                    } else if (String.Compare(propertyName, "port", StringComparison.OrdinalIgnoreCase) == 0) {
                        // A non-numeric port makes Int32.Parse throw a FormatException out of this
                        // method.
                        port = (ushort)Int32.Parse(propertyValue);
                    } else if (String.Compare(propertyName, "irdb", StringComparison.OrdinalIgnoreCase) == 0) {
                        database = propertyValue;
                    } else if (String.Compare(propertyName, "database", StringComparison.OrdinalIgnoreCase) == 0) {
                        database = propertyValue;
                    } else if (String.Compare(propertyName, "username", StringComparison.OrdinalIgnoreCase) == 0) {
                        username = propertyValue;
                    } else if (String.Compare(propertyName, "failover_host", StringComparison.OrdinalIgnoreCase) == 0) {
                        failover_host = propertyValue;
                    } else if (String.Compare(propertyName, "httptimeout", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        int timeout;

                        // A timeout that is not an integer is ignored and stays null.
                        if (Int32.TryParse(propertyValue, out timeout)){
                            httpTimeOut = timeout;
                        }

                    } else if (String.Compare(propertyName, "windowsauth", StringComparison.OrdinalIgnoreCase) == 0 && String.Compare(propertyValue, "true", StringComparison.OrdinalIgnoreCase) == 0) {
                        // Each boolean option changes only on the value opposite its default:
                        // windowsauth and encrypt need "true", and autotimeout needs "false". Any
                        // other text keeps the default.
                        winauth = true;
                    } else if (String.Compare(propertyName, "encrypt", StringComparison.OrdinalIgnoreCase) == 0 && String.Compare(propertyValue, "true", StringComparison.OrdinalIgnoreCase) == 0) {
                        win_encrypt = true;
                    } else if (String.Compare(propertyName, "autotimeout", StringComparison.OrdinalIgnoreCase) == 0 && String.Compare(propertyValue, "false", StringComparison.OrdinalIgnoreCase) == 0) {
                        autotimeout = false;
                    }

                }
            }


            // Every parsed value is committed together, so a rejected string leaves the earlier
            // settings untouched.
            if (password.Length>0 || winauth) {
                conn_host = host;
                conn_port = port;
                conn_username = username;
                conn_password = password;
                conn_database = database;
                conn_autotimeout = autotimeout;
                windowsauth = winauth;
                conn_failover_host = failover_host;
                encrypt = win_encrypt;
                conn_isHttp = isHttp;
                conn_httpTimeOut = httpTimeOut;
                return true;
            }
        
            if (password.Length == 0 && !winauth)
            {
                if (!suppressExceptions_flag)
                {
                    throw new Exception("No password was specified in the irdb connection string.");
                } else
                {
                    return false;
                }
            }
                

            return false;
        }

        [ComVisible(true)]
        public bool remoteConnect(String conn_string)
        {
            if (!parseConnString(conn_string))
            {
                if (!suppressExceptions_flag)
                {
                    throw new Exception("Problem parsing connection String.");
                } else
                {
                    return false;
                }
            }

            // The nine-argument overload does not set conn_database, so the database parsed here
            // stays for the overloads that omit dbName.
            return remoteConnect(conn_host, conn_port, conn_username, conn_password, conn_autotimeout, windowsauth, conn_failover_host, encrypt, conn_httpTimeOut);
        }

        [ComVisible(true)]
        public bool remoteConnect(String conn_string, bool autotimeout)
        {

            if (!parseConnString(conn_string))
            {
                if (!suppressExceptions_flag)
                {
                    throw new Exception("Problem parsing connection String.");
                } else
                {
                    return false;
                }
            }

            // The argument applies only when the connection string never mentions autotimeout,
            // found by a case-insensitive substring search. Example: "host=h;pwd=p" with false
            // gives false, while "host=h;pwd=p;autotimeout=true" keeps true even when false is
            // passed.
            if (conn_string.ToLower().IndexOf("autotimeout") == -1)
            {
                conn_autotimeout = autotimeout;
            }

            return remoteConnect(conn_host, conn_port, conn_username, conn_password, conn_autotimeout, windowsauth, conn_failover_host, encrypt , conn_httpTimeOut);
        }

        //for com purpose
        [ComVisible(true)]
        public bool remoteConnect(String host, int port, String username, String password)
        {
            // These shorter overloads fill in defaults and funnel into the nine-argument form:
            // autotimeout on, no Windows authentication, no failover host, no encryption and no
            // HTTP timeout.
            return remoteConnect(host,port,username,password,true, false,"");
        }

        [ComVisible(true)]
        public bool remoteConnect(String host, int port, String username, String password, bool autotimeout)
        {
            return remoteConnect(host, port, username, password, autotimeout, false, "");
        }

        [ComVisible(true)]
        public bool remoteConnect(String host, int port, String username, String password, bool autotimeout, bool windowsauth, String failover_host)
        {
            return remoteConnect(host, port, username, password, autotimeout, windowsauth, failover_host, false);
        }

        [ComVisible(true)]
        public bool remoteConnect(String host, int port, String username, String password, bool autotimeout, bool windowsauth, String failover_host, bool encrypt)
        {
            return remoteConnect(host, port, username, password, autotimeout, windowsauth, failover_host, encrypt, null);
        }

        [ComVisible(true)]
        public bool remoteConnect(String host, int port, String username, String password, bool autotimeout, bool windowsauth, String failover_host, bool encrypt, int? httpTimeOut)
        {
            // Settings are stored before the connect attempt, so remoteReconnect and the helpers
            // without a database name reuse exactly what was passed here.
            conn_host = host;
            conn_port = (ushort)port;
            conn_username = username;
            conn_password = password;
            conn_autotimeout = autotimeout;
            this.windowsauth = windowsauth;
            this.encrypt = encrypt;
            conn_failover_host = failover_host;
            conn_httpTimeOut = httpTimeOut;
            conn_isHttp = false;
            if (host!=null && String.Compare(host.Left(4), "http", StringComparison.OrdinalIgnoreCase) == 0) conn_isHttp = true;

            
            // A connect on a live, authenticated client is refused. remoteDisconnect, which nulls
            // ipclient, must come first.
            if (ipclient != null && authenticated)
            {
                if (!suppressExceptions_flag)
                {
                    throw new Exception("Already Connected. Close Connection first ");
                } else
                {
                    return false;
                }
            }


            bool isAuthenticated;
            try
            {
                if (conn_isHttp) 
                  ipclient = new HTTPClient(host, username, password, httpTimeOut, out isAuthenticated);
                else
                  ipclient = new IPClient(host, port, username, password, out isAuthenticated, autotimeout, IPClient.defaultReadTimeout, IPClient.defaultWriteTimeout, failover_host, windowsauth, encrypt);
                // Rejected credentials are thrown inside the try so the catch below reports them
                // inside the same "Could not Connect" message as network failures.
                if (!isAuthenticated)
                {    
                    ipclient = null;
                    throw new Exception("Invalid Username/Password");
                }
            }
            catch (Exception e)
            {
                if (!suppressExceptions_flag)
                {
                    throw new Exception("Could not Connect to " + host + " on port " + port + ". Details: " + e.Message);
                } else
                {
                    return false;
                }
            }

            // Reached only with a constructed client that the server authenticated.
            authenticated = true;

            return true;

        }


        [ComVisible(true)]
        public Boolean remoteLoad(String dbName, out String errors)
        {
            // errors starts empty so callers always get a string; ipclient.load may overwrite it.
            errors = "";
            if (ipclient != null && authenticated)
            {
                bool flag = false;
                try
                {
                    flag = ipclient.load(dbName, out errors);
                }
                catch (Exception ee)
                {
                    // An exception from the client is replaced by a generic message, and its own
                    // text is not kept.
                    flag = false;
                    errors = "Error trying to load remote Database " + dbName;
                }

                return flag;
            }
            else
            {
                errors = "Not Authenticated or Connected";
            }
            return false;

        }


        [ComVisible(false)]
        public Boolean remoteLoad(out String errors)
        {
            // Uses the database named in the connection string, and reports an empty name instead
            // of asking the server to load it.
            if (conn_database.Length > 0)
            {
                return remoteLoad(conn_database, out errors);
            } else
            {
                errors = "Database connection length is zero. Please specify a value for the database connection string";
                return false;
            }
        }

        [ComVisible(true)]
        public Boolean remoteReload(String dbName, out String errors)
        {
            errors = "";
            if (ipclient != null && authenticated)
            {
                bool flag = false;
                try
                {
                    flag = ipclient.reload(dbName, out errors);
                }
                catch (Exception ee)
                {
                    flag = false;
                    errors = "Error trying to load remote Database " + dbName;
                }

                return flag;
            }
            else
            {
                errors = "Not Authenticated or Connected";
            }
            return false;
        }

        [ComVisible(false)]
        public int remoteIsLoading(out String errors)
        {
            if (conn_database.Length > 0)
            {
                return remoteIsLoading(conn_database, out errors);
            }
            else
            {
                errors = "Database connection length is zero. Please specify a value for the database connection string";
                return -1;
            }
        }
        /// <summary>
        /// Returns -1 for every failure: not connected, an exception, or a negative reply from the
        /// client. Any zero or positive reply is passed through unchanged.
        /// </summary>
        [ComVisible(true)]
        public int remoteIsLoading(String dbName, out String errors)
        {
            errors = "";
            if (ipclient != null && authenticated)
            {
                int flag = 0;
                try
                {
                    flag = ipclient.isLoading(dbName);
                    if (flag < 0)
                    {
                        errors = "Error Communicating with Server";
                        return -1;
                    }
                    return flag;
                }
                catch (Exception ee)
                {
                    errors = "Error trying to load remote Database " + dbName;
                    return -1;
                }

            }
            else
            {
                errors = "Not Authenticated or Connected";
            }
            return -1;
        }

      

        [ComVisible(false)]
        public Boolean remoteReload(out String errors)
        {
            if (conn_database.Length > 0)
            {
                return remoteReload(conn_database, out errors);
            }
            else
            {
                errors = "Database connection length is zero. Please specify a value for the database connection string";
                return false;
            }
        }


        [ComVisible(true)]
        public ADODB.Recordset remoteExecute(String dbName, String sql, out String errors)
        {
            //com callable interface needs to pass along an irow ADO recordset

            if (ipclient != null && authenticated)
            {
                InMemoryTable itable = ipclient.execute(dbName, sql, out errors);
                // Error text counts as failure even when a table came back, so that table is
                // discarded.
                if (itable == null || errors.Length>0)
                {
                    return null;
                }

                // COM callers receive an ADODB recordset filled from the InMemoryTable, and errors
                // is reset to empty on success.
                ADODB.Recordset tempRs = new ADODB.Recordset();
                itable.ConvertToRecordset(tempRs);

                errors = "";
                return tempRs;
            }
            
                
            errors = "Not Connected";
            return null;
        }

        /// <summary>
        /// This and the other overloads without dbName pass conn_database, so they depend on a
        /// database set through the connection string.
        /// </summary>
        [ComVisible(false)]
        public InMemoryTable remoteExecuteIT(String sql, out String errors)
        {
            //imem table version
            return remoteExecuteIT(conn_database, sql, out errors);
        }


        [ComVisible(false)]
        public InMemoryTable remoteExecuteIT(String dbName, String sql, out String errors)
        {
            //imem table version
            if (ipclient != null && authenticated)
            {
                InMemoryTable itable = ipclient.execute(dbName, sql, out errors);
                if (itable == null || errors.Length > 0)
                {
                    return null;
                }

                return itable;
            }


            errors = "Not Connected";
            return null;
        }

        [ComVisible(false)]
        public InMemoryTable remoteExecuteWithTagIT(String dbName, String sql, string tag, out String errors)
        {
            //imem table version
            if (ipclient != null && authenticated)
            {
                // Same connected check and failure rule as remoteExecuteIT, with the tag sent to
                // the client along with the query.
                InMemoryTable itable = ipclient.executeWithTag(dbName, sql, tag, out errors);
                if (itable == null || errors.Length > 0)
                {
                    return null;
                }

                return itable;
            }


            errors = "Not Connected";
            return null;
        }
        
        
        [ComVisible(false)]
        public InMemoryTable remoteExecuteWithParamsIT(String sql, Dictionary<string,ImpVar> parameters, out String errors)
        {
            //imem table version
            return remoteExecuteWithParamsIT(conn_database, sql, parameters, out errors);
        }

        [ComVisible(false)]
        public InMemoryTable remoteExecuteSPWithParamsIT(String spName, Dictionary<string, ImpVar> parameters, out String errors)
        {
            //imem table version
            return remoteExecuteSPWithParamsIT(conn_database, spName, parameters, out errors);
        }

        [ComVisible(false)]
        public InMemoryTable remoteExecuteWithParamsIT(String dbName, String sql, Dictionary<string, ImpVar> parameters, out String errors)
        {
            //imem table version
            if (ipclient != null && authenticated)
            {
                InMemoryTable itable = ipclient.executeWithParams(dbName, sql, parameters, out errors);
                if (itable == null || errors.Length > 0)
                {
                    return null;
                }

                return itable;
            }


            errors = "Not Connected";
            return null;
        }

        [ComVisible(false)]
        public InMemoryTable remoteExecuteSPWithParamsIT(String dbName, String spName, Dictionary<string, ImpVar> parameters, out String errors)
        {
            //imem table version
            if (ipclient != null && authenticated)
            {
                InMemoryTable itable = ipclient.executeSPWithParams(dbName, spName, parameters, out errors);
                if (itable == null || errors.Length > 0)
                {
                    return null;
                }

                return itable;
            }


            errors = "Not Connected";
            return null;
        }




        
        [ComVisible(false)]
        public InMemoryTable remoteCreateCursorIT(String sql, out String cursorName, out String errors)
        {
            return remoteCreateCursorIT(conn_database, sql, out cursorName, out errors);
        }

        [ComVisible(false)]
        public InMemoryTable remoteCreateCursorIT(String dbName, String sql, out String cursorName, out String errors)
        {
            //imem table version
            cursorName = "";
            // cursorName is set first so it has a value on the not-connected path. On success the
            // client fills it with the name that remoteFetchFromCursorIT and remoteCloseCursorIT
            // take.
            if (ipclient != null && authenticated)
            {
                InMemoryTable itable = ipclient.createCursor(dbName, sql, out cursorName, out errors);
                if (itable == null || errors.Length > 0)
                {
                    return null;
                }

                return itable;
            }


            errors = "Not Connected";
            return null;
        }

        [ComVisible(false)]
        public InMemoryTable remoteFetchFromCursorIT(String cursorName, int startLimit, int endLimit, out String errors)
        {
            //imem table version
            return remoteFetchFromCursorIT(conn_database, cursorName, startLimit, endLimit, out errors);
        }

        [ComVisible(false)]
        public InMemoryTable remoteFetchFromCursorIT(String dbName, String cursorName, int startLimit, int endLimit, out String errors)
        {
            errors = "";
            //imem table version
            if (ipclient != null && authenticated)
            {
                // The client returns no error text here, so a null table gets a message built from
                // the cursor name. startLimit and endLimit pass straight through.
                InMemoryTable itable = ipclient.fetchFromCursor(dbName, cursorName, startLimit, endLimit);
                if (itable == null)
                {
                    errors = "Could not find fetch from cursor " + cursorName;
                    return null;
                }

                return itable;
            }


            errors = "Not Connected";
            return null;
        }

        [ComVisible(false)]
        public bool remoteCloseCursorIT(String cursorName, out String errors) {
            return remoteCloseCursorIT(conn_database, cursorName, out errors);
        }

        [ComVisible(false)]
        public bool remoteCloseCursorIT(String dbName, String cursorName, out String errors)
        {
            //imem table version
            if (ipclient != null && authenticated)
            {
                // Failure is either a false return or any error text from the client.
                if (ipclient.closeCursor(dbName, cursorName, out errors) == false || errors.Length > 0)
                {
                    return false;
                }

                return true;
            }


            errors = "Not Connected";
            return false;
        }


        [ComVisible(true)]
        public void remoteDisconnect()
        {
            try
            {
                // Errors while closing are swallowed, so this method does not throw. ipclient is
                // cleared only after close returns.
                if (ipclient != null)
                {
                    ipclient.close();
                    ipclient = null;
                }
            }
            catch (Exception e)
            {

            }
        }

        [ComVisible(true)]
        public Object[] remoteListTables(String dbName)
        {
            if (ipclient != null && authenticated)
            {
                return ipclient.listTables(dbName);
            }
            return null;
        }

        [ComVisible(true)]
        public bool remoteUnload()
        {
            return remoteUnloadDatabase(conn_database);
        }

        [ComVisible(true)]
        public bool remoteUnloadDatabase(string dbName)
        {
            String errors;
            if (ipclient != null && authenticated)
            {
                // The client's error text is dropped; only the success flag comes back.
                return ipclient.unload(dbName, out errors);
            }
            
            return false;
        }

        [ComVisible(true)]
        public Object[] remoteListFields(String dbName, String tableName)
        {
            if (ipclient != null && authenticated)
            {
                // Passes null for the type list, which the non-COM overload lets a caller supply.
                return ipclient.listFields(dbName, tableName, null);
            }
            return null;
        }

        [ComVisible(false)]
        public Object[] remoteListFields(String dbName, String tableName, List<DataTypes> datatypes)
        {
            if (ipclient != null && authenticated)
            {
                return ipclient.listFields(dbName, tableName, datatypes);
            }
            return null;
        }

        [ComVisible(false)]
        public Object[] remoteListTables()
        {
            if (ipclient != null && authenticated)
            {
                return ipclient.listTables(conn_database);
            }
            return null;
        }



        [ComVisible(true)]
        public bool remoteKillConnectionByID(long connectionID, out string error)
        {
            if (ipclient != null && authenticated)
            {
                return ipclient.killConnection(connectionID, out error);
            }
            error = "Not connected to remote server";
            return false;
        }

        [ComVisible(true)]
        public bool remoteKillConnectionByTag(String tag, out String error)
        {
            if (ipclient != null && authenticated)
            {
                return ipclient.killConnectionByTag(tag, out error);
            }
            error = "Not connected to remote server";
            return false;
        }

        [ComVisible(false)]
        public String getCurrentRemoteDatabase()
        {
            return conn_database;
        }

        [ComVisible(true)]
        public Object[] remoteListDatabases()
        {
            if (ipclient != null && authenticated)
            {
                return ipclient.listDatabases();
            }
            return null;
        }

        public InMemoryTable remoteListConnections(out string errors) {
            // Returns the server's connection list as a table, or null with errors set when not
            // connected.
            if (ipclient != null && authenticated) return ipclient.listConnections(out errors);
            errors = "Not Connected.";
            return null;
        }

        public DBStats[] remoteListDatabasesDetailed()
        {
            if (ipclient != null && authenticated)
            {
                return ipclient.listDatabasesDetailed();
            }
            return null;
        }

        public static void output(String debugStr)
        {
            // Each call overwrites the file, so only the latest string is kept.
            StreamWriter sw = new StreamWriter(@"c:\jdoe\debug.txt");
            sw.WriteLine(debugStr);
            sw.Close();
        }

        [ComVisible(true)]
        public ADODB.Recordset executesql(String sql){
           
            String errors="";
            String value="";
            // Logs the runtime version on every call before the query runs.
            ConLogger.WriteLine(Environment.Version);
            // execute also fills value, which is appended to the thrown message alongside errors.
            InMemoryTable itable = db.execute(sql, out errors, out value, token);
            if (errors.Length > 0 || itable == null)
            {
                if (!suppressExceptions_flag)
                {
                    throw new Exception(errors + " " + value);
                } else
                {
                    return null;
                }
            }

            ADODB.Recordset tempRs = new ADODB.Recordset();
            itable.ConvertToRecordset(tempRs);
            
            return tempRs;
           
        }

        /// <summary>
        /// Builds a client-side, static, optimistic ADODB recordset from a DataTable. All fields
        /// are appended before Open, because ADO accepts new fields only on a closed recordset.
        /// Then each row is added and its values are copied by column position.
        /// </summary>
        private static void ConvertToRecordset(DataTable inTable, ADODB.Recordset result)
        {
            result.CursorLocation = ADODB.CursorLocationEnum.adUseClient;
            ADODB.Fields resultFields = result.Fields;
            System.Data.DataColumnCollection inColumns = inTable.Columns;

            foreach (DataColumn inColumn in inColumns)
            {
                // MaxLength becomes the defined size, and columns allowing DBNull are marked
                // nullable.
                resultFields.Append(inColumn.ColumnName, TranslateType(inColumn.DataType), inColumn.MaxLength, inColumn.AllowDBNull ? FieldAttributeEnum.adFldIsNullable : FieldAttributeEnum.adFldUnspecified, null);
            }

            result.Open(System.Type.Missing, System.Type.Missing, CursorTypeEnum.adOpenStatic, LockTypeEnum.adLockOptimistic, 0);

            foreach (DataRow dr in inTable.Rows)
            {
                result.AddNew(System.Type.Missing, System.Type.Missing);

                for (int columnIndex = 0; columnIndex < inColumns.Count; columnIndex++)
                {
                    resultFields[columnIndex].Value = dr[columnIndex];
                }
            }
        }

      
        /// <summary>
        /// Maps a CLR type by its full name to an ADO type. Types not listed, System.String among
        /// them, fall to adVarChar, and Decimal maps to adCurrency. Example: typeof(long) gives
        /// "System.Int64" and so adBigInt.
        /// </summary>
        static ADODB.DataTypeEnum TranslateType(Type columnType)
        {
            switch (columnType.UnderlyingSystemType.ToString())
            {
                
                case "System.Boolean":
                    return ADODB.DataTypeEnum.adBoolean;
                case "System.Byte":
                    return ADODB.DataTypeEnum.adUnsignedTinyInt;
                case "System.Byte[]":
                    return ADODB.DataTypeEnum.adBinary;
                case "System.Char":
                    return ADODB.DataTypeEnum.adChar;
                case "System.DateTime":
                    return ADODB.DataTypeEnum.adDate;
                case "System.Decimal":
                    return ADODB.DataTypeEnum.adCurrency;
                case "System.Double":
                    return ADODB.DataTypeEnum.adDouble;
                case "System.Int16":
                    return ADODB.DataTypeEnum.adSmallInt;
                case "System.Int32":
                    return ADODB.DataTypeEnum.adInteger;
                case "System.Int64":
                    return ADODB.DataTypeEnum.adBigInt;
                case "System.SByte":
                    return ADODB.DataTypeEnum.adTinyInt;
                case "System.Single":
                    return ADODB.DataTypeEnum.adSingle;
                case "System.UInt16":
                    return ADODB.DataTypeEnum.adUnsignedSmallInt;
                case "System.UInt32":
                    return ADODB.DataTypeEnum.adUnsignedInt;
                case "System.UInt64":
                    return ADODB.DataTypeEnum.adUnsignedBigInt;
                default:
                    return ADODB.DataTypeEnum.adVarChar;
            }
        }


        public void Dispose()
        {
            Dispose(true);
        }
        /// <summary>
        /// Runs only when Dispose was never called, because explicit disposal suppresses
        /// finalization.
        /// </summary>
        ~irdbcom()
        {
            Dispose(false);
        }

        /// <summary>
        /// The disposed flag makes the cleanup run once. Both paths release the local database and
        /// then disconnect, and any error from either is swallowed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    GC.SuppressFinalize(this);
                }
                try
                {
                    this.close();
                    this.remoteDisconnect();
                }
                catch (Exception e)
                {

                }

            }
            disposed = true;
        }


        /// <summary>
        /// False when the database name is null or empty.
        /// </summary>
        public bool isDatabaseSet()
        {
            if (this.conn_database==null || this.conn_database.Length == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Requires a live remote client, since ipclient is used here without a null check.
        /// </summary>
        public String getRemoteConnectedHost() {
            return ipclient.getConnectedHost();
        }

        /// <summary>
        /// Reconnects while skipping hosts known to have failed. Example: conn_host "a", failover
        /// "b,c", failedHost "a" and a client reporting no failures. The candidates a,b,c lose a,
        /// so it reconnects to b with failover "c". If every candidate has failed, it returns false
        /// without disconnecting.
        /// </summary>
        public bool remoteReconnect(String failedHost) {          
            List<String> failedHosts = new List<String>();
            if (ipclient != null)
            {
                // The client's own failure list is joined with the host that just failed. With no
                // client, the list stays empty, so failedHost is not used and the original host
                // order is tried.
                failedHosts = ipclient.getFailedConnections();
                failedHosts.Add(failedHost);
            }


            List<String> connList = new List<String>();
            connList.Add(conn_host);
            if (conn_failover_host != null && conn_failover_host.Length > 0)
            {
                String[] af_hosts = conn_failover_host.Split(',');
                for (int k = 0; k < af_hosts.Length; k++)
                {
                    connList.Add(af_hosts[k]);
                }
            }

            // Each failed host removes at most one candidate, the first that matches ignoring
            // case.
            for (int i = 0; i < failedHosts.Count; i++)
            {
                for (int j = 0; j < connList.Count; j++)
                {
                    if (String.Compare(failedHosts[i], connList[j], StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        connList.RemoveAt(j);
                        break;
                    }

                }
            }
                
            if (connList.Count > 0)
            {
                String failoverCommaStr = "";
                // The first remaining candidate becomes the primary host, and the rest are
                // rejoined with commas as the new failover list.
                for (int i = 1; i < connList.Count; i++)
                {
                    if (i >= 2){
                        failoverCommaStr=failoverCommaStr+",";
                    }
                    failoverCommaStr = failoverCommaStr + connList[i];
                }

                // Disconnecting first is required, because remoteConnect refuses while an
                // authenticated client is present.
                remoteDisconnect();
                return remoteConnect(connList[0], conn_port, conn_username, conn_password, conn_autotimeout, windowsauth, failoverCommaStr, encrypt, conn_httpTimeOut);
            }
            return false;
        }

        [ComVisible(true)]
        public bool addColumn(string tableName, string columnName, string datatype, ref object values)
        {
            //excel workaround for passing a variable array of datatypes...
            if (values.GetType()!=typeof(System.Object[]))
            {
                // Only an object[] is accepted; any other boxed value throws.
                throw new ArgumentException("Argument must be an array type");
            }

            Object[] objs = (Object[])values;

            // A missing table is created empty, named and registered in db before the column is
            // attached.
            InMemoryTable table = db.getTable(tableName);
            if (table == null) {
                //create new imem table and add to db
                table = new InMemoryTable();
                table.setTableName(tableName);
                db.add(tableName, table);

                //compile table, since there are no rows
                table.isCompiled=true;
            }

            table.addColumnFromObjectArray(columnName, objs, datatype);
            

            // Always returns true; failures surface only as exceptions.
            return true;
        }

      

    }


}
