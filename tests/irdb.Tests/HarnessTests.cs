using System.Diagnostics;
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
