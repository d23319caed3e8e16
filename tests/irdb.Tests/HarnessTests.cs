/*
 * Runs the solution's programs as child dotnet processes and checks their exit codes and captured
 * standard output. Run starts a program's dll, writes the scripted prompt input to its standard
 * input, closes it, and reads all output before waiting for exit. SqlServer starts the listener
 * from global::SqlServer.Program on its own thread, backed by a temporary file, and fills three
 * small tables that the join fact here and ImportTests both use. Most facts first save a database
 * into a fresh temporary file and pass its path to an irdbTest subcommand.
 */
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
        /// <summary>
        /// No input is sent, so any prompt the subcommand reaches reads end of input at once
        /// instead of blocking.
        /// </summary>
        internal static (int code, string output) IrdbTest(params string[] args) => Run("irdbTest", "", args);

        // a program of the solution (irdbTest, irdbImport, irdbload) run as dotnet runs it; input: what the user types at its prompts
        internal static (int code, string output) Run(string program, string input, params string[] args)
        {
            // UseShellExecute must be false for redirection; standard error is not redirected, so
            // it is not part of the returned output.
            var psi = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardInput = true, UseShellExecute = false };
            // ArgumentList passes each argument on its own, so paths with spaces survive without
            // manual quoting.
            psi.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, program + ".dll"));
            foreach (var a in args)
                psi.ArgumentList.Add(a);
            using var p = Process.Start(psi);
            p.StandardInput.Write(input);
            // Closing stdin after the scripted lines means a program that reads past them gets end
            // of input rather than waiting forever.
            p.StandardInput.Close();
            // Output is read to the end before WaitForExit, because waiting first can deadlock
            // once the child fills the output pipe.
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return (p.ExitCode, output);
        }

        // the SQL Server stand-in on a free loopback port, its tables filled through SqlConnection; Stop() the listener after
        internal static (TcpListener listener, string connString) SqlServer()
        {
            // A GUID in "N" form gives each call its own backing file, so parallel tests never
            // share server data.
            string file = Path.Combine(Path.GetTempPath(), "irdbsql" + Guid.NewGuid().ToString("N") + ".db");
            // Port 0 lets the system pick a free port; the real port is read back from
            // LocalEndpoint below.
            var listener = global::SqlServer.Program.Start(0);
            // A background thread serves connections while the test goes on, and does not keep the
            // test process alive.
            new Thread(() => global::SqlServer.Program.Accept(listener, file)) { IsBackground = true }.Start();
            string cs = "Server=127.0.0.1," + ((IPEndPoint)listener.LocalEndpoint).Port + ";Encrypt=false";
            using var conn = new SqlConnection(cs);
            conn.Open();
            var cmd = conn.CreateCommand();
            cmd.CommandText = "CREATE TABLE emp (id INTEGER, name TEXT, sal REAL); CREATE TABLE assign (id INTEGER, did INTEGER); CREATE TABLE dept (did INTEGER, dname TEXT)";
            cmd.ExecuteNonQuery();
            // The data leaves unmatched rows on every side: emp 3 and 4 have no assign row, assign
            // id 5 has no emp, did 30 has no dept, dept 40 has no assign. There is one NULL sal
            // and one NULL name. The 4 checks that a multi-row insert reports its row count.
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
                // The three SQL Server tables are copied into the in-memory database and saved, so
                // the subcommand gets the same data from both the file and the connection string.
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
                // The listener is stopped in finally so the port is released even when an
                // assertion fails.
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
            // Append takes an extra "0.5" argument; Compare gets the same file twice, so the two
            // databases must match.
            var args = sub == "Append" ? new[] { sub, file, "0.5" } : sub == "Compare" ? new[] { sub, file, file } : new[] { sub, file };
            var (code, output) = IrdbTest(args);
            Assert.Equal(0, code);
            Assert.Contains(expected, output);
        }

        static string TempFile(string name, string text)
        {
            // A new GUID directory per call lets one test create two files with the same name,
            // such as d.sql, without them colliding.
            string dir = Path.Combine(Path.GetTempPath(), "irdbh" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, name), text);
            return Path.Combine(dir, name);
        }

        [Fact]
        public void Debug_PromptShowsTheRowsOfATypedQuery()
        {
            string file = TempFile("d" + DBConfig.FileExt, "");
            Assert.True(SqlTests.Sample().save(file));
            string sql = TempFile("d.sql", "select a from t\nBREAKPOINT\nselect b from t where a = 1\n");
            // The lines are typed at the prompt that the script's BREAKPOINT opens; the query
            // typed there, for a = 2, must print its b value under the D> prompt.
            var (code, output) = Run("irdbTest", "select b from t where a = 2\nC\n", "Debug", file, sql);
            Assert.Equal(0, code);
            Assert.Contains("D>\"b\"\r\n\"two\"", output);
            Assert.DoesNotContain("Classname=", output);
        }

        [Fact]
        public void ImpDebug_ExitsWithTheScriptsExitCode()
        {
            var (code, output) = IrdbTest("ImpDebug", TempFile("fail.imp", "ASSERT 1 = 2, 'one is not two'\n"));
            Assert.Contains("one is not two", output);
            // The failing ASSERT's message must reach standard output, and the process must end
            // with code 255.
            Assert.Equal(255, code);
        }

        [Fact]
        public void DebugAndImpDebug_AnEmptyStatementAtThePromptGoesOn()
        {
            // An empty statement, "!" for ImpDebug and an empty line for Debug, must not stop
            // either debugger; execution continues past the breakpoint to the PRINT or to the
            // second query.
            var (code, output) = Run("irdbTest", "!\nC\n", "ImpDebug", TempFile("bp.imp", "BREAKPOINT\nPRINT 'after the breakpoint'\n"));
            Assert.Contains("after the breakpoint", output);
            Assert.Equal(0, code);
            string file = TempFile("d" + DBConfig.FileExt, "");
            Assert.True(SqlTests.Sample().save(file));
            (code, output) = Run("irdbTest", "\nC\n", "Debug", file, TempFile("d.sql", "select a from t\nBREAKPOINT\nselect b from t where a = 1\n"));
            Assert.Equal(0, code);
            Assert.Contains("returned a table with 1 rows", output);
        }

        [Fact]
        public void LogQueryExtract_KeepsTheWholeDateAndTheQueryOnTheLastLines()
        {
            // The first entry's query spans two lines and ends at "Command Processed"; the second
            // ends at the end of the file with no terminator, so the last entry must still be
            // collected.
            string log = TempFile("server.log", "12/10/2026 20:23:55 /data/s.irdb Execute SQL select a\nfrom t\nCommand Processed\n"
                + "12/10/2026 20:24:07 /data/s.irdb Execute SQL select b\nfrom t\n");
            var (code, _) = IrdbTest("LogQueryExtract", log, Path.GetDirectoryName(log), "12/10/2026");
            Assert.Equal(0, code);
            var db = new InMemoryDatabase(Path.Combine(Path.GetDirectoryName(log), "queries.irdb"), CancellationToken.None);
            var rows = SqlTests.Rows(db, "select DateColumn, Query from queries");
            Assert.Equal(new[] { "12/10/2026 20:23:55", "12/10/2026 20:24:07" }, rows.Select(r => (string)r[0]));
            // The second query keeps its leading space, and its two lines are joined with CRLF.
            Assert.Equal(" select b\r\nfrom t", rows[1][1]);
        }

        [Fact]
        public void ConstructRandomColumn_And50FieldJoin_CombineUpTo50Columns()
        {
            // Cell (r, i) holds (r*i)%3 across 55 columns. Row 0 is all zeros, and so is row 3,
            // since 3i%3 is 0. Row 1 starts 0,1,2 and row 2 starts 0,2,1.
            var cols = Enumerable.Range(1, 55).Select(i => "c" + i).ToArray();
            var db = new InMemoryDatabase();
            SqlTests.Rows(db, "create table w (" + string.Join(",", cols.Select(c => c + " int")) + ")");
            for (int r = 0; r < 4; r++)
                SqlTests.Rows(db, "insert into w (" + string.Join(",", cols) + ") values (" + string.Join(",", cols.Select((c, i) => (r * i) % 3)) + ")");
            var on = string.Join(" and ", cols.Take(50).Select(c => "a." + c + " = b." + c));
            // Matching on the first 50 columns, rows 0 and 3 each match both all-zero rows, giving
            // 4 pairs, and rows 1 and 2 each match only themselves, giving 2 more, so 6 in all.
            Assert.Equal(6, Convert.ToInt32(SqlTests.Rows(db, "select count(*) from w a join w b on " + on)[0][0]));
            string file = TempFile("w" + DBConfig.FileExt, "");
            Assert.True(db.save(file));
            var (code, output) = IrdbTest("ConstructRandomColumn", file, "w", "100");
            Assert.Equal(0, code);
            Assert.Contains("All combined columns constructed successfully", output);
        }
    }
}
