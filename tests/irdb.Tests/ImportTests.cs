/*
 * Runs irdbImport scripts in the test process through Program.Main and judges each run by
 * Environment.ExitCode, then loads the database a SAVE wrote and queries it with SqlTests.Rows.
 * CopyExample gives each test a fresh temporary directory holding the example files, so scripts
 * read and write there without touching each other. Sources come from those files, from Parquet
 * files written by a script, from the SQL Server listener in HarnessTests, and from SQLite. Two
 * facts call irdb.import.Program.Main on a bad or missing script and expect negative exit codes.
 */
using System.Threading;
using irdb;
using Xunit;

namespace irdb.Tests
{
    // irdbImport <script>: the README's example script, then the saved file loads back
    public class ImportTests
    {
        static string CopyExample()
        {
            // Environment.ExitCode is process-wide, so it is reset here; otherwise a code left by
            // another test would be read as this script's result.
            Environment.ExitCode = 0;
            string dir = Path.Combine(Path.GetTempPath(), "irdbimp" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // The path climbs five directories from the build output to the project's
            // irdb/import/example folder, so it depends on that output layout.
            string example = Path.Combine(AppContext.BaseDirectory, "../../../../../irdb/import/example");
            // Only top-level files are copied; GetFiles does not recurse.
            foreach (var f in Directory.GetFiles(example))
                File.Copy(f, Path.Combine(dir, Path.GetFileName(f)));
            return dir;
        }

        [Fact]
        public void ExampleScript_BuildsAndSavesTheDatabase()
        {
            string dir = CopyExample();
            irdbImport.Program.Main(new[] { Path.Combine(dir, "example.imp") });

            Assert.Equal(0, Environment.ExitCode);
            var db = new InMemoryDatabase(Path.Combine(dir, "example" + DBConfig.FileExt), CancellationToken.None);
            Assert.Equal(5, SqlTests.Rows(db, "select name from products").Length);
            var rows = SqlTests.Rows(db, "select name, stock_value from instock order by qty");
            Assert.Equal(new[] { "Widget, large", "Bolt", "Nut" }, rows.Select(r => (string)r[0]));
        }

        [Fact]
        public void ParquetSaveTableAndImport_KeepTheRows()
        {
            string dir = CopyExample();
            // Products go from CSV to a Parquet file and back; joining the two tables on name and
            // requiring equal category, qty and price must keep all 5 rows.
            Run(dir, "roundtrip", @"DATASOURCE files CSV 'path=' + CURRENTDIR
IMPORT products FROM files TABLE products
SAVETABLE 'products', CURRENTDIR + 'products.parquet', PARQUET
DATASOURCE pq PARQUET 'path=' + CURRENTDIR
IMPORT products2 FROM pq TABLE 'products.parquet'
SQL {
    select a.name into same
    from products a join products2 b on a.name = b.name
    where a.category = b.category and a.qty = b.qty and a.price = b.price
}
ASSERT same.ROWCOUNT = 5, 'parquet round trip changed rows'
");
        }

        [Fact]
        public void SqlServerSources_ImportTheirRows()
        {
            var (listener, cs) = HarnessTests.SqlServer();
            try
            {
                string dir = CopyExample();
                // The connection string is embedded between single quotes. One table comes through
                // the SQLSERVER source and one through DOTNET_PROVIDER with the SqlClient class.
                var db = RunAndLoad(dir, "sqlsrv", "DATASOURCE sq SQLSERVER '" + cs + @"'
IMPORT emp FROM sq TABLE emp
DATASOURCE dn DOTNET_PROVIDER '" + cs + @"' CLASS 'System.Data.SqlClient'
IMPORT depts FROM dn SQL { select dname from dept where did < 30 }
SAVE
");
                var rows = SqlTests.Rows(db, "select id, name, sal from emp order by id");
                // Integers come back as long, REAL as double, and a NULL as DBNull.Value.
                Assert.Equal(new object[] { 1L, "ann", 10.5 }, rows[0]);
                Assert.Equal(new object[] { 2L, "bob", DBNull.Value }, rows[1]);
                Assert.Equal(4, rows.Length);
                // did < 30 keeps departments 10 and 20, sales and ops, and ordering by name gives
                // ops first.
                Assert.Equal(new[] { "ops", "sales" }, SqlTests.Rows(db, "select dname from depts order by dname").Select(r => (string)r[0]));
            }
            finally
            {
                listener.Stop();
            }
        }

        [Fact]
        public void VariablesAndFieldWrites_ConvertToTheColumnType()
        {
            string dir = CopyExample();
            // SET on a field must convert a string to DATETIME and a literal to REAL for row 0,
            // which the INSERT created.
            Run(dir, "set", @"DECLARE @b BIT = TRUE
CREATE TABLE t (d DATETIME, r REAL)
INSERT INTO t (r) VALUES (1.5)
SET t.d(0) = '2024-01-05'
SET t.r(0) = 2.5
ASSERT @b = TRUE AND t.r(0) = 2.5 AND YEAR(t.d(0)) = 2024, 'set failed'
");
        }

        [Fact]
        public void ForWithAFractionalStep_AndFormatOfAString()
        {
            string dir = CopyExample();
            // With STEP 0.5, @i takes 1, 1.5, 2, 2.5 and 3, which is five passes. The inner ASSERT
            // fails the script on a sixth pass instead of letting a loop that never advances run
            // forever.
            Run(dir, "forstep", @"DECLARE @i INT = 0
DECLARE @n INT = 0
FOR @i = 1 TO 3 STEP 0.5
    SET @n = @n + 1
    ASSERT @n <= 5, 'the FOR loop does not advance'
END FOR
ASSERT @n = 5, 'five passes expected'
ASSERT FORMAT('abc', '0.00') = 'abc', 'format of a string'
");
        }

        [Fact]
        public void AppendFromTheSameSource_KeepsTheDecimalConversions()
        {
            // An in-memory SQLite database holds two DECIMAL columns with two rows.
            using var conn = new System.Data.SQLite.SQLiteConnection("Data Source=:memory:");
            conn.Open();
            using (var cmd = conn.CreateCommand())
            {
                cmd.CommandText = "create table t (d DECIMAL(5,0), e DECIMAL(10,2)); insert into t values (1, 1.5); insert into t values (2, 2.5);";
                cmd.ExecuteNonQuery();
            }
            var t = InMemoryTable.genInmemoryTable("t", conn, "select d, e from t", false);
            // Appending the same query doubles the rows: sum(d) = (1+2)*2 = 6 and sum(e) =
            // (1.5+2.5)*2 = 8.
            t.appendTable(conn, "select d, e from t", false, CancellationToken.None);
            var db = new InMemoryDatabase();
            db.add("t", t);
            Assert.Equal(new[] { "6|8" }, SqlTests.Lines(SqlTests.Rows(db, "select sum(d), sum(e) from t")));
        }

        // the import tool runs the script dir/name.imp, which must end with exit code 0
        static void Run(string dir, string name, string script)
        {
            // The script is written beside the copied example files.
            File.WriteAllText(Path.Combine(dir, name + ".imp"), script);
            irdbImport.Program.Main(new[] { Path.Combine(dir, name + ".imp") });
            Assert.Equal(0, Environment.ExitCode);
        }

        // Run, then the database the script's SAVE wrote
        static InMemoryDatabase RunAndLoad(string dir, string name, string script)
        {
            Run(dir, name, script);
            return new InMemoryDatabase(Path.Combine(dir, name + DBConfig.FileExt), CancellationToken.None);
        }

        // a SQLite file as a DOTNET_CONNECTION source; its AUTOINCREMENT makes the system table sqlite_sequence
        static string SqliteSource(string dir)
        {
            // shop.db gets three items priced 0.5, 1.25 and 7.
            string file = Path.Combine(dir, "shop.db");
            using (var conn = new System.Data.SQLite.SQLiteConnection("Data Source=" + file))
            {
                conn.Open();
                using var cmd = conn.CreateCommand();
                cmd.CommandText = "create table items (id integer primary key autoincrement, name text, price real);"
                    + "insert into items (name, price) values ('nut', 0.5), ('bolt', 1.25), ('gear', 7)";
                cmd.ExecuteNonQuery();
            }
            // The returned line declares the source; callers append the statements that use it.
            return "DATASOURCE shop DOTNET_CONNECTION 'Data Source=" + file + "' CLASS 'System.Data.SQLite.SQLiteConnection'\n";
        }

        [Fact]
        public void Insert_ConvertsOtherNumericTypes()
        {
            string dir = CopyExample();
            // The second INSERT leaves b unset and uses a decimal literal for f.
            var db = RunAndLoad(dir, "ins", @"CREATE TABLE t (f FLOAT, b BIGINT, d DECIMAL)
INSERT INTO t (f, b, d) VALUES (5, 5, 5)
INSERT INTO t (f, d) VALUES (2.5m, 1.5)
SAVE
");
            // Ordering by f puts 2.5 first; its missing b prints as an empty field between the two
            // bars.
            Assert.Equal(new[] { "2.5||1.5", "5|5|5" }, SqlTests.Lines(SqlTests.Rows(db, "select f, b, d from t order by f")));
        }

        [Fact]
        public void FlushThenSaveVerifyAndSaveAgain_KeepTheFlushedTable()
        {
            string dir = CopyExample();
            // t is flushed before SAVE VERIFY and a second SAVE; both tables must still load, and
            // no .flush or .tmp file may remain in the directory.
            var db = RunAndLoad(dir, "flush", @"CREATE TABLE t (a INT)
INSERT INTO t (a) VALUES (1)
CREATE TABLE u (b INT)
INSERT INTO u (b) VALUES (2)
FLUSH TABLE t
SAVE VERIFY
SAVE
");
            Assert.Equal(1, Convert.ToInt32(SqlTests.Rows(db, "select a from t").Single()[0]));
            Assert.Equal(2, Convert.ToInt32(SqlTests.Rows(db, "select b from u").Single()[0]));
            Assert.DoesNotContain(Directory.GetFiles(dir), f => f.EndsWith(".flush") || f.EndsWith(".tmp"));
        }

        [Fact]
        public void Slurp_ImportsTheSourceTablesOnly()
        {
            string dir = CopyExample();
            var db = RunAndLoad(dir, "slurp", SqliteSource(dir) + "SLURP shop\nSAVE\n");
            // The names must be exactly items, so the source's system table was not imported.
            Assert.Equal(new[] { "items" }, db.getTableNames());
        }

        [Fact]
        public void DynamicTable_QueriedWithAWhere()
        {
            string dir = CopyExample();
            // The WHERE price > 1 keeps bolt at 1.25 and gear at 7, and drops nut at 0.5.
            var db = RunAndLoad(dir, "dyn", SqliteSource(dir) + @"CREATE DYNAMIC TABLE dyntable_items FROM shop SQL { select id, name, price from items }
SQL { select name into pricey from dyntable_items where price > 1 }
SAVE
");
            Assert.Equal(new[] { "bolt", "gear" }, SqlTests.Rows(db, "select name from pricey order by name").Select(r => (string)r[0]));
        }

        [Fact]
        public void DotnetProvider_FindsTheOdbcFactoryByItsInvariantName()
        {
            string dir = CopyExample();
            File.WriteAllText(Path.Combine(dir, "odbc.imp"), "DATASOURCE o DOTNET_PROVIDER 'Driver={no such driver}' CLASS 'System.Data.Odbc'\n");
            // This script runs as a child process through HarnessTests.Run, and the fact checks
            // its output instead of the exit code.
            var (_, output) = HarnessTests.Run("irdbImport", "", Path.Combine(dir, "odbc.imp"));
            // no ODBC driver here: the connection fails in ODBC's own code, not for want of a factory
            Assert.DoesNotContain("Could not find dot net provider", output);
            Assert.Contains("System.Data.Odbc.Odbc", output);
        }

        [Fact]
        public void SyntaxError_ExitsWithMinus3()
        {
            string dir = CopyExample();
            // Both lines are incomplete statements, so parsing fails and the exit code is -3.
            File.WriteAllText(Path.Combine(dir, "bad.imp"), "DECLARE @x INT = \nIMPORT FROM\n");
            irdb.import.Program.Main(new[] { Path.Combine(dir, "bad.imp") });
            Assert.Equal(-3, Environment.ExitCode);
            // The exit code is reset so later tests start from 0.
            Environment.ExitCode = 0;
        }

        [Fact]
        public void MissingScript_ExitsWithMinus2()
        {
            // A script that does not exist ends with -2.
            irdb.import.Program.Main(new[] { "/no/such/script.imp" });
            Assert.Equal(-2, Environment.ExitCode);
            Environment.ExitCode = 0;
        }
    }
}
