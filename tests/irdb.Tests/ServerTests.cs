/*
 * Starts a real server on a loopback port and drives it through the client classes, irdbcom and
 * the command-line harness. StartServer writes a temporary data directory holding sample.irdb plus
 * an ini file, builds ServerConfig from the ini, runs ServerClient.start on a background thread,
 * and polls with IPClient until a login succeeds. Each server test then stops the server with
 * closeSocket in a finally block. The tests cover single and per-user passwords, database listing
 * and loading, cursors, pushed files, the HTTP endpoint, connection killing, failover reconnect
 * and the client pool. Queries sent through execute come back refused for an invalid licence, so
 * most checks rest on the other commands.
 */
using System.Net;
using System.Net.Sockets;
using System.Threading;
using irdb;
using irdb.server;
using Xunit;

namespace irdb.Tests
{
    // The server console's job on loopback: ini -> ServerConfig -> ServerClient.start, used through IPClient
    public class ServerTests
    {
        [Fact]
        public void Irdbcom_AddsASqlServerTable()
        {
            // HarnessTests.SqlServer hands back a running listener and the connection string that
            // reaches it. The finally block stops the listener whatever the asserts do.
            var (listener, cs) = HarnessTests.SqlServer();
            try
            {
                var com = new irdbcom();
                // The three-table join is pulled through the connection string and stored inside
                // irdbcom as a single table named staff.
                com.addSqlServerTable(cs, "select e.name, d.dname from emp e join assign a on e.id = a.id join dept d on d.did = a.did", "staff");
                Assert.Equal(new[] { "staff" }, com.listTables(""));
                string file = Path.Combine(Path.GetTempPath(), "irdbcom" + Guid.NewGuid().ToString("N") + DBConfig.FileExt);
                Assert.True(com.save(file));
                // Reopening the saved file in a fresh InMemoryDatabase shows that the staff table
                // went into the file and not only into irdbcom's memory. Ordered by dname, ops
                // comes before sales, so bob is first and ann second.
                var rows = SqlTests.Rows(new InMemoryDatabase(file, CancellationToken.None), "select name, dname from staff order by dname");
                Assert.Equal(new[] { "bob", "ann" }, rows.Select(r => (string)r[0]));
                Assert.Equal(new[] { "ops", "sales" }, rows.Select(r => (string)r[1]));
            }
            finally
            {
                listener.Stop();
            }
        }

        [Fact]
        public void Server_LoadsListsAndRefusesQueriesWithoutALicence()
        {
            // the password as irdbTest PwdHash prints it for the ini
            var (code, hash) = HarnessTests.IrdbTest("PwdHash", "secret");
            // IrdbTest returns the exit code and the printed output. The hash is trimmed of its
            // line ending before it goes into the ini, while the clients below still log in with
            // the plain secret.
            Assert.Equal(0, code);
            var server = StartServer(out int port, password: hash.Trim());

            try
            {
                var client = new IPClient("host=localhost;port=" + port + ";pwd=secret", out bool ok);
                Assert.True(ok);
                // The wrong password only has to leave ok false; the constructed client itself is
                // not used.
                Assert.False(new IPClient("host=localhost;port=" + port + ";pwd=wrong", out ok) != null && ok);

                string err;
                Assert.Equal(new object[] { "sample" }, client.listDatabases());
                Assert.True(client.load("sample", out err), err);
                Assert.Equal(new object[] { "t" }, client.listTables("sample"));
                string cursor;
                // The cursor id comes back through an out parameter and names the cursor in the
                // later fetch and close calls. Fetching with the arguments 0 and 10 returns all 3
                // rows of t.
                client.createCursor("sample", "select a from t order by a", out cursor, out err);
                Assert.Equal(3, client.fetchFromCursor("sample", cursor, 0, 10).rowCount);
                Assert.True(client.closeCursor("sample", cursor, out err), err);
                Assert.False(client.closeCursor("sample", cursor, out err));   // an ERR reply, and the connection goes on

                // irdbTest Push uploads a database file and loads it
                string pushed = Path.Combine(Path.GetTempPath(), "irdbpush" + Guid.NewGuid().ToString("N") + DBConfig.FileExt);
                Assert.True(SqlTests.Sample().save(pushed));
                // Push sends the saved file under the name given by database=pushed, and the
                // server then lists it under that name.
                var (pushCode, _) = HarnessTests.IrdbTest("Push", "host=localhost;port=" + port + ";pwd=secret;database=pushed", pushed);
                Assert.Equal(0, pushCode);
                Assert.Contains("pushed", client.listDatabases());

                // the licence check refuses every query
                Assert.Null(client.execute("sample", "select a from t", out err));
                Assert.Contains("invalid license", err);
            }
            finally
            {
                server.closeSocket();
            }
        }

        [Fact]
        public void Server_ServesHttpClientWhenHttpIsEnabled()
        {
            // The HTTP port is a second free port, separate from the TCP port that StartServer
            // picks.
            int httpPort = FreePort();
            var server = StartServer(out _, "enable_http=true\nhttp_port=" + httpPort + "\n");
            try
            {
                bool ok;
                string url = "http://localhost:" + httpPort;
                // createCommonClient picks the client type from the host. With an http URL it
                // returns an HTTPClient, which the cast below relies on.
                IPClient.createCommonClient("host=" + url + ";pwd=wrong", out ok);
                Assert.False(ok);
                // A raw request that carries no credentials gets 401, so the endpoint is guarded
                // on its own and not only by the client's login.
                Assert.Equal(HttpStatusCode.Unauthorized, new HttpClient().GetAsync(url + "/list_databases_binary").Result.StatusCode);
                var client = (HTTPClient)IPClient.createCommonClient("host=" + url + ";pwd=secret", out ok);
                Assert.True(ok);

                string err;
                Assert.Equal(new object[] { "sample" }, client.listDatabases());
                Assert.True(client.load("sample", out err), err);
                // isLoading returns an int, so the enum is cast before the comparison.
                Assert.Equal((int)LoadStatus.LOADED, client.isLoading("sample"));
                Assert.Equal(new object[] { "t" }, client.listTables("sample"));
                var types = new List<DataTypes>();
                // listFields fills the passed list with one type per field, in field order: a, b
                // and c map to INT32, STRING and DOUBLE.
                Assert.Equal(new object[] { "a", "b", "c" }, client.listFields("sample", "t", types));
                Assert.Equal(new[] { DataTypes.INT32, DataTypes.STRING, DataTypes.DOUBLE }, types);
                Assert.Equal(LoadStatus.LOADED, client.listDatabasesDetailed().Single().loadStatus);
                Assert.Null(client.execute("sample", "select a from t", out err));
                Assert.Equal("Cannot run query because of an invalid license.", err);
                Assert.True(client.markActivity(new List<string> { "sample" }));
                // A tag that matches no connection gives false.
                Assert.False(client.killConnectionByTag("no such tag", out err));
                // Unloading brings isLoading back from LOADED to NOT_LOADED.
                Assert.True(client.unload("sample", out err), err);
                Assert.Equal((int)LoadStatus.NOT_LOADED, client.isLoading("sample"));
                client.close();
            }
            finally
            {
                server.closeSocket();
            }
        }

        /// <summary>
        /// Binding to port 0 lets the operating system choose a free port. The probe listener is
        /// stopped at once so that the server can bind the same number.
        /// </summary>
        static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        // the server console's start on a free loopback port (password secret, given as is or hashed; more [general] settings), data_dir holding sample.irdb
        static ServerClient StartServer(out int port, string moreSettings = "", string password = "secret", Dictionary<string, string> users = null)
        {
            string dir = Path.Combine(Path.GetTempPath(), "irdbsrv" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // The data directory must hold sample.irdb before the server starts, because the tests
            // expect listDatabases to show sample.
            Assert.True(SqlTests.Sample().save(Path.Combine(dir, "sample" + DBConfig.FileExt)));
            port = FreePort();
            string ini = Path.Combine(dir, DBConfig.IniFile);
            // The ini has a single [general] section. moreSettings is appended as is, so extra
            // keys such as enable_http land in that same section.
            File.WriteAllText(ini, "[general]\nport=" + port + "\ndata_dir=" + dir + "\npassword=" + password + "\n" + moreSettings);
            var config = new ServerConfig(ini);
            if (users != null)   // as reloadUserdatabase fills them from the user_database's organisations
            {
                config.userDatabase = "user_database";
                // The user entries are set after ServerConfig has read the ini and before
                // ServerClient is built from the config.
                foreach (var user in users) config.users[user.Key] = user.Value;
            }
            var server = new ServerClient(config);
            // start runs on a background thread, so a server left running does not keep the test
            // process alive.
            new Thread(server.start) { IsBackground = true }.Start();
            bool ok = false;
            // Polls up to 50 times, 100 ms apart, so for about 5 seconds, until a login with
            // pwd=secret succeeds. A SocketException while the port is not yet listening is
            // swallowed and the loop tries again. Because the probe always sends secret, the
            // password argument must be secret or its hash.
            for (int i = 0; i < 50 && !ok; i++)
            {
                Thread.Sleep(100);
                try { new IPClient("host=localhost;port=" + port + ";pwd=secret", out ok).close(); } catch (SocketException) { }
            }
            Assert.True(ok);
            return server;
        }

        [Fact]
        public void Login_WithAUserDatabase_TakesEachUsersOwnPassword()
        {
            var server = StartServer(out int port, users: new Dictionary<string, string> { ["default"] = "secret", ["alice"] = "apple" });
            try
            {
                bool ok;
                // Each login is tried with plain and then with hashed password authentication.
                // HASH_PASSWORDS_AUTH is static, so the finally block sets it back to false for
                // the tests that follow.
                foreach (bool hashed in new[] { false, true })
                {
                    IPClient.HASH_PASSWORDS_AUTH = hashed;
                    // alice's own password works, the default user's password does not, and an
                    // unknown user fails even with a password that belongs to another user.
                    new IPClient("host=localhost;port=" + port + ";username=alice;pwd=apple", out ok);
                    Assert.True(ok);
                    new IPClient("host=localhost;port=" + port + ";username=alice;pwd=secret", out ok);
                    Assert.False(ok);
                    new IPClient("host=localhost;port=" + port + ";username=nobody;pwd=apple", out ok);
                    Assert.False(ok);
                }
            }
            finally
            {
                IPClient.HASH_PASSWORDS_AUTH = false;
                server.closeSocket();
            }
        }

        [Fact]
        public void Irdbload_LoadsTheDatabaseOfItsConnectionString()
        {
            var server = StartServer(out int port);
            try
            {
                // Runs irdbload with an empty second argument and a connection string that names
                // database=sample. Success means exit code 0 and File Loaded. in the output.
                var (code, output) = HarnessTests.Run("irdbload", "", "host=localhost;port=" + port + ";pwd=secret;database=sample");
                Assert.Equal(0, code);
                Assert.Contains("File Loaded.", output);
            }
            finally
            {
                server.closeSocket();
            }
        }

        [Fact]
        public void KillConnection_RefusesAnIdleConnection()
        {
            var server = StartServer(out int port);
            try
            {
                string err;
                var idle = new IPClient("host=localhost;port=" + port + ";pwd=secret", out bool ok);
                var killer = new IPClient("host=localhost;port=" + port + ";pwd=secret", out ok);
                idle.execute("sample", "select a from t", out err);   // refused by the licence, but its last command is a killable EXECUTE
                Thread.Sleep(200);   // now idle, waiting for its next command
                // listConnections comes back as a DataTable, and the filter keeps the rows whose
                // last operation is EXECUTE. Single requires exactly one such row.
                var row = killer.listConnections(out err).toDataTable().Select("Last_Operation = 'EXECUTE'").Single();
                Assert.True((bool)row["Waiting_For_Cmd"]);
                Assert.False(killer.killConnection((long)row["Connection_ID"], out err));
                Assert.Equal("Cannot kill that connection, because that is a connection, waiting for a new command.", err);
                // The refused kill leaves the idle connection usable.
                Assert.Equal(new object[] { "sample" }, idle.listDatabases());
            }
            finally
            {
                server.closeSocket();
            }
        }

        [Fact]
        public void KillConnectionByTag_RefusesAnEmptyTag()
        {
            var server = StartServer(out int port);
            try
            {
                string err;
                var client = new IPClient("host=localhost;port=" + port + ";pwd=secret", out bool ok);
                // The empty tag is refused with an error message instead of being matched against
                // connections.
                Assert.False(client.killConnectionByTag("", out err));
                Assert.Equal("Cannot kill a connection with an empty tag.", err);
            }
            finally
            {
                server.closeSocket();
            }
        }

        [Fact]
        public void IrdbcomRemoteReconnect_SwitchesToTheNextFailoverHost()
        {
            var server = StartServer(out int port);
            try
            {
                var com = new irdbcom();
                // With failover_host given, the first connection goes to host. remoteReconnect
                // with the current host name moves the connection to the failover host, and the
                // listing afterwards runs over that connection.
                Assert.True(com.remoteConnect("host=localhost;failover_host=127.0.0.1;port=" + port + ";pwd=secret"));
                Assert.Equal("localhost", com.getRemoteConnectedHost());
                Assert.True(com.remoteReconnect("localhost"));
                Assert.Equal("127.0.0.1", com.getRemoteConnectedHost());
                Assert.Equal(new object[] { "sample" }, com.remoteListDatabases());
            }
            finally
            {
                server.closeSocket();
            }
        }

        [Fact]
        public void IPClientPool_WithAWrongPasswordGivesNoClient()
        {
            var server = StartServer(out int port);
            try
            {
                var pool = new IPClientPool();
                // A failed login makes the pool return null rather than a client. A correct
                // password right afterwards on the same pool still gets a working client.
                Assert.Null(pool.getConnInstance("host=localhost;port=" + port + ";pwd=wrong"));
                Assert.Equal(new object[] { "sample" }, pool.getConnInstance("host=localhost;port=" + port + ";pwd=secret").listDatabases());
            }
            finally
            {
                server.closeSocket();
            }
        }

        [Fact]
        public void IrdbcomExecutesql_RecordsetReadsBack()
        {
            string file = Path.Combine(Path.GetTempPath(), "irdbcom" + Guid.NewGuid().ToString("N") + DBConfig.FileExt);
            Assert.True(SqlTests.Sample().save(file));
            var com = new irdbcom();
            // No server is involved here: irdbcom loads the saved file directly, and executesql
            // hands back an ADODB Recordset.
            com.load(file);
            ADODB.Recordset rs = com.executesql("select a, b from t order by a");
            Assert.Equal(2, rs.Fields.Count);
            Assert.Equal("b", rs.Fields[1].Name);
            Assert.Equal(3, rs.RecordCount);
            var rows = new List<string>();
            // Walks the recordset from MoveFirst until EOF and joins the two field values of each
            // row with a space.
            for (rs.MoveFirst(); !rs.EOF; rs.MoveNext())
                rows.Add(rs.Fields[0].Value + " " + rs.Fields[1].Value);
            Assert.Equal(new[] { "1 one", "2 two", "3 three" }, rows);
        }
    }
}
