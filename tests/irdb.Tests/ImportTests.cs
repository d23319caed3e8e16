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
            Environment.ExitCode = 0;
            string dir = Path.Combine(Path.GetTempPath(), "irdbimp" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string example = Path.Combine(AppContext.BaseDirectory, "../../../../../002_irdb/src/generated/irdb-import/example");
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
            File.WriteAllText(Path.Combine(dir, "roundtrip.imp"), @"DATASOURCE files CSV 'path=' + CURRENTDIR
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
            irdbImport.Program.Main(new[] { Path.Combine(dir, "roundtrip.imp") });
            Assert.Equal(0, Environment.ExitCode);
        }

        [Fact]
        public void SqlServerSources_ImportTheirRows()
        {
            var (listener, cs) = HarnessTests.SqlServer();
            try
            {
                string dir = CopyExample();
                File.WriteAllText(Path.Combine(dir, "sqlsrv.imp"), "DATASOURCE sq SQLSERVER '" + cs + @"'
IMPORT emp FROM sq TABLE emp
DATASOURCE dn DOTNET_PROVIDER '" + cs + @"' CLASS 'System.Data.SqlClient'
IMPORT depts FROM dn SQL { select dname from dept where did < 30 }
SAVE
");
                irdbImport.Program.Main(new[] { Path.Combine(dir, "sqlsrv.imp") });

                Assert.Equal(0, Environment.ExitCode);
                var db = new InMemoryDatabase(Path.Combine(dir, "sqlsrv" + DBConfig.FileExt), CancellationToken.None);
                var rows = SqlTests.Rows(db, "select id, name, sal from emp order by id");
                Assert.Equal(new object[] { 1L, "ann", 10.5 }, rows[0]);
                Assert.Equal(new object[] { 2L, "bob", DBNull.Value }, rows[1]);
                Assert.Equal(4, rows.Length);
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
            File.WriteAllText(Path.Combine(dir, "set.imp"), @"DECLARE @b BIT = TRUE
CREATE TABLE t (d DATETIME, r REAL)
INSERT INTO t (r) VALUES (1.5)
SET t.d(0) = '2024-01-05'
SET t.r(0) = 2.5
ASSERT @b = TRUE AND t.r(0) = 2.5 AND YEAR(t.d(0)) = 2024, 'set failed'
");
            irdb.import.Program.Main(new[] { Path.Combine(dir, "set.imp") });
            Assert.Equal(0, Environment.ExitCode);
        }

        [Fact]
        public void SyntaxError_ExitsWithMinus3()
        {
            string dir = CopyExample();
            File.WriteAllText(Path.Combine(dir, "bad.imp"), "DECLARE @x INT = \nIMPORT FROM\n");
            irdb.import.Program.Main(new[] { Path.Combine(dir, "bad.imp") });
            Assert.Equal(-3, Environment.ExitCode);
            Environment.ExitCode = 0;
        }

        [Fact]
        public void MissingScript_ExitsWithMinus2()
        {
            irdb.import.Program.Main(new[] { "/no/such/script.imp" });
            Assert.Equal(-2, Environment.ExitCode);
            Environment.ExitCode = 0;
        }
    }
}
