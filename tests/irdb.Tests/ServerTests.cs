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
            var (listener, cs) = HarnessTests.SqlServer();
            try
            {
                var com = new irdbcom();
                com.addSqlServerTable(cs, "select e.name, d.dname from emp e join assign a on e.id = a.id join dept d on d.did = a.did", "staff");
                Assert.Equal(new[] { "staff" }, com.listTables(""));
                string file = Path.Combine(Path.GetTempPath(), "irdbcom" + Guid.NewGuid().ToString("N") + DBConfig.FileExt);
                Assert.True(com.save(file));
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
            string dir = Path.Combine(Path.GetTempPath(), "irdbsrv" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var db = SqlTests.Sample();
            Assert.True(db.save(Path.Combine(dir, "sample" + DBConfig.FileExt)));

            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string ini = Path.Combine(dir, DBConfig.IniFile);
            // the password as irdbTest PwdHash prints it for the ini
            var (code, hash) = HarnessTests.IrdbTest("PwdHash", "secret");
            Assert.Equal(0, code);
            File.WriteAllText(ini, "[general]\nport=" + port + "\ndata_dir=" + dir + "\npassword=" + hash.Trim() + "\n");
            var server = new ServerClient(new ServerConfig(ini));
            new Thread(server.start) { IsBackground = true }.Start();

            try
            {
                IPClient client = null;
                bool ok = false;
                for (int i = 0; i < 50 && !ok; i++)
                {
                    Thread.Sleep(100);
                    client = new IPClient("host=localhost;port=" + port + ";pwd=secret", out ok);
                }
                Assert.True(ok);
                Assert.False(new IPClient("host=localhost;port=" + port + ";pwd=wrong", out ok) != null && ok);

                string err;
                Assert.Equal(new object[] { "sample" }, client.listDatabases());
                Assert.True(client.load("sample", out err), err);
                Assert.Equal(new object[] { "t" }, client.listTables("sample"));
                string cursor;
                client.createCursor("sample", "select a from t order by a", out cursor, out err);
                Assert.Equal(3, client.fetchFromCursor("sample", cursor, 0, 10).rowCount);
                Assert.True(client.closeCursor("sample", cursor, out err), err);
                Assert.False(client.closeCursor("sample", cursor, out err));   // an ERR reply, and the connection goes on

                // irdbTest Push uploads a database file and loads it
                string pushed = Path.Combine(Path.GetTempPath(), "irdbpush" + Guid.NewGuid().ToString("N") + DBConfig.FileExt);
                Assert.True(SqlTests.Sample().save(pushed));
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
            string dir = Path.Combine(Path.GetTempPath(), "irdbhttp" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Assert.True(SqlTests.Sample().save(Path.Combine(dir, "sample" + DBConfig.FileExt)));
            var probe = new TcpListener(IPAddress.Loopback, 0);
            var probe2 = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            probe2.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port, httpPort = ((IPEndPoint)probe2.LocalEndpoint).Port;
            probe.Stop();
            probe2.Stop();
            string ini = Path.Combine(dir, DBConfig.IniFile);
            File.WriteAllText(ini, "[general]\nport=" + port + "\ndata_dir=" + dir + "\npassword=secret\nenable_http=true\nhttp_port=" + httpPort + "\n");
            var server = new ServerClient(new ServerConfig(ini));
            new Thread(server.start) { IsBackground = true }.Start();

            try
            {
                bool ok = false;
                for (int i = 0; i < 50 && !ok; i++)
                {
                    Thread.Sleep(100);
                    new IPClient("host=localhost;port=" + port + ";pwd=secret", out ok);   // the http listener starts before the tcp one
                }
                string url = "http://localhost:" + httpPort;
                IPClient.createCommonClient("host=" + url + ";pwd=wrong", out ok);
                Assert.False(ok);
                Assert.Equal(HttpStatusCode.Unauthorized, new HttpClient().GetAsync(url + "/list_databases_binary").Result.StatusCode);
                var client = (HTTPClient)IPClient.createCommonClient("host=" + url + ";pwd=secret", out ok);
                Assert.True(ok);

                string err;
                Assert.Equal(new object[] { "sample" }, client.listDatabases());
                Assert.True(client.load("sample", out err), err);
                Assert.Equal((int)LoadStatus.LOADED, client.isLoading("sample"));
                Assert.Equal(new object[] { "t" }, client.listTables("sample"));
                var types = new List<DataTypes>();
                Assert.Equal(new object[] { "a", "b", "c" }, client.listFields("sample", "t", types));
                Assert.Equal(new[] { DataTypes.INT32, DataTypes.STRING, DataTypes.DOUBLE }, types);
                Assert.Equal(LoadStatus.LOADED, client.listDatabasesDetailed().Single().loadStatus);
                Assert.Null(client.execute("sample", "select a from t", out err));
                Assert.Equal("Cannot run query because of an invalid license.", err);
                Assert.True(client.markActivity(new List<string> { "sample" }));
                Assert.False(client.killConnectionByTag("no such tag", out err));
                Assert.True(client.unload("sample", out err), err);
                Assert.Equal((int)LoadStatus.NOT_LOADED, client.isLoading("sample"));
                client.close();
            }
            finally
            {
                server.closeSocket();
            }
        }
    }
}
