using System.Data.SqlClient;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using irdb;
using Xunit;

namespace irdb.Tests
{
    // irdbTest subcommands, run as the program is run (they end with Environment.Exit)
    public class HarnessTests
    {
        internal static (int code, string output) IrdbTest(params string[] args)
        {
            var psi = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, UseShellExecute = false };
            psi.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "irdbTest.dll"));
            foreach (var a in args)
                psi.ArgumentList.Add(a);
            using var p = Process.Start(psi);
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return (p.ExitCode, output);
        }

        // the SQL Server stand-in on a free loopback port, its tables filled through SqlConnection; Stop() the listener after
        internal static (TcpListener listener, string connString) SqlServer()
        {
            string file = Path.Combine(Path.GetTempPath(), "irdbsql" + Guid.NewGuid().ToString("N") + ".db");
            var listener = global::SqlServer.Program.Start(0);
            new Thread(() => global::SqlServer.Program.Accept(listener, file)) { IsBackground = true }.Start();
            string cs = "Server=127.0.0.1," + ((IPEndPoint)listener.LocalEndpoint).Port + ";Encrypt=false";
            using var conn = new SqlConnection(cs);
            conn.Open();
            var cmd = conn.CreateCommand();
            cmd.CommandText = "CREATE TABLE emp (id INTEGER, name TEXT, sal REAL); CREATE TABLE assign (id INTEGER, did INTEGER); CREATE TABLE dept (did INTEGER, dname TEXT)";
            cmd.ExecuteNonQuery();
            cmd.CommandText = "INSERT INTO emp VALUES (1,'ann',10.5),(2,'bob',NULL),(3,'cy',7),(4,NULL,1)";
            Assert.Equal(4, cmd.ExecuteNonQuery());
            cmd.CommandText = "INSERT INTO assign VALUES (1,10),(2,20),(2,30),(5,10)";
            cmd.ExecuteNonQuery();
            cmd.CommandText = "INSERT INTO dept VALUES (10,'sales'),(20,'ops'),(40,'hr')";
            cmd.ExecuteNonQuery();
            return (listener, cs);
        }

        [Fact]
        public void Join_ComparesEveryJoinPermutationWithSqlServer()
        {
            var (listener, cs) = SqlServer();
            try
            {
                var db = new InMemoryDatabase();
                using (var conn = new SqlConnection(cs))
                {
                    conn.Open();
                    foreach (var t in new[] { "emp", "assign", "dept" })
                        db.add(t, conn, "SELECT * FROM " + t);
                }
                string file = Path.Combine(Path.GetTempPath(), "irdbjoin" + Guid.NewGuid().ToString("N") + DBConfig.FileExt);
                Assert.True(db.save(file));
                string query = Path.ChangeExtension(file, ".sql");
                File.WriteAllText(query, "select e.name, d.dname from emp e join assign a on e.id = a.id left join dept d on d.did = a.did");

                var (code, output) = IrdbTest("Join", query, file, cs);
                Assert.True(code == 0, output);
                Assert.Contains("Test 15 passed.", output);
                Assert.Contains("All join variations are the same", output);
            }
            finally
            {
                listener.Stop();
            }
        }

        [Theory]
        [InlineData("Decompile", "is the Same")]
        [InlineData("IoRegression", "Database is the same after saving and reloading")]
        [InlineData("Append", "is the Same. T2")]
        [InlineData("Compare", "Databases are the same")]
        public void Subcommand_PassesOnASavedDatabase(string sub, string expected)
        {
            string file = Path.Combine(Path.GetTempPath(), "irdbh" + Guid.NewGuid().ToString("N") + DBConfig.FileExt);
            Assert.True(SqlTests.Sample().save(file));
            var args = sub == "Append" ? new[] { sub, file, "0.5" } : sub == "Compare" ? new[] { sub, file, file } : new[] { sub, file };
            var (code, output) = IrdbTest(args);
            Assert.Equal(0, code);
            Assert.Contains(expected, output);
        }
    }
}
