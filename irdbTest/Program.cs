/*
 * Acts as the command-line entry point of the test tool. The first argument picks a subprogram by
 * case-insensitive name, and the remaining arguments go unchanged to that subprogram's static Run
 * method. Dispatch is a chain of if-tests that each return once the chosen subprogram finishes, so
 * at most one subprogram runs per process. With no arguments it prints usage text and returns, and
 * an unrecognised name sets exit code -1. The shared static token starts as CancellationToken.None
 * and is passed to nearly every subprogram.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using irdb;

namespace irdbTest
{
    public class Program
    {
        /// <summary>
        /// The process result comes from Environment.ExitCode, not from a return value. It stays at
        /// its default of 0 unless the chosen subprogram sets it or no subprogram matches.
        /// </summary>
        static void Main(string[] args)
        {
            // An empty argument list only prints help. This early return also guarantees that
            // args[0] exists for every comparison below and for removeFirstArg.
            if (args.Length == 0)
            {
                ConLogger.WriteLine("This program is designed to help you test the InMemory Database.");
                ConLogger.WriteLine("The first parameter should be the name of the test program, followed by the number of parameters it requires.");
                // This list is not the full set: IoRegression, ConstructColumn,
                // ConstructRandomColumn and LogQueryExtract are also accepted further down but are
                // not printed here.
                ConLogger.WriteLine("Available Testing programs.");
                ConLogger.WriteLine("Stress      - Run a series of queries to stress query execution.");
                ConLogger.WriteLine("Decompile   - Decompile a db, compile it and compare against original.");
                ConLogger.WriteLine("Append      - Split each table at a fixed point, combine it and compare against original.");
                ConLogger.WriteLine("Debug       - Text based debugging of a sql script. ");
                ConLogger.WriteLine("ImpDebug    - Text based debugging of a imp script. ");
                ConLogger.WriteLine("MultiRun    - Runs multiple versions of a sql script and looks for differences. ");
                ConLogger.WriteLine("Push        - Upload a data file to a server and reloads it ");
                ConLogger.WriteLine("Update      - Upload a data file to a server and overwrites the existing database with the uploaded tables, but keeping any tables NOT within the upload.");
                ConLogger.WriteLine("Concurrency - Stress test running CRUD Sql statements concurrently.");
                ConLogger.WriteLine("Compare     - Compare two databases and see if they are exactly the same.");
                ConLogger.WriteLine("PwdHash     - Displays the encypted hash to use in irdb.ini for password, for more secure password storage.");
                ConLogger.WriteLine("Join        - Takes a query and permute its Joins through Left/Inner/Full/Right against an IRDB and SQL Server and compare output.");
                ConLogger.WriteLine("LogFileMem  - Attempts to extract Loading, Reloading and Memory Summary from Log File dir to Console");
                ConLogger.WriteLine("LogSearch   - Search the Log Files for a specific string and output to Console");
                return;
            }
            // Each comparison uses OrdinalIgnoreCase, so "stress", "STRESS" and "Stress" all
            // select the same subprogram. Names must otherwise match in full; a prefix such as
            // "Str" falls through to the error at the end.
            if (String.Compare(args[0], "Stress", StringComparison.OrdinalIgnoreCase) == 0)
            {
                StressTest.Run(removeFirstArg(args),token);
                return;
            }
            if (String.Compare(args[0], "Decompile", StringComparison.OrdinalIgnoreCase) == 0)
            {
                DecompileTest.Run(removeFirstArg(args),token);
                return;
            }
            if (String.Compare(args[0], "Append", StringComparison.OrdinalIgnoreCase) == 0)
            {
                AppendTest.Run(removeFirstArg(args),token);
                return;
            }
            if (String.Compare(args[0], "Debug", StringComparison.OrdinalIgnoreCase) == 0)
            {
                DebugTest.Run(removeFirstArg(args),token);
                return;
            }
            if (String.Compare(args[0], "ImpDebug", StringComparison.OrdinalIgnoreCase) == 0)
            {
                // ImpDebugTest.Run is the only subprogram here called without the cancellation
                // token; it receives just the remaining arguments.
                ImpDebugTest.Run(removeFirstArg(args));
                return;
            }
            if (String.Compare(args[0], "MultiRun", StringComparison.OrdinalIgnoreCase) == 0)
            {
                MultiRunTest.Run(removeFirstArg(args),token);
                return;
            }
            if (String.Compare(args[0], "IoRegression", StringComparison.OrdinalIgnoreCase) == 0)
            {
                IORegressionTest.Run(removeFirstArg(args),token);
                return;
            }
            if (String.Compare(args[0], "Push", StringComparison.OrdinalIgnoreCase) == 0)
            {
                PushTest.Run(removeFirstArg(args),token);
                return;
            }
            if (String.Compare(args[0], "Update", StringComparison.OrdinalIgnoreCase) == 0)
            {
                UpdateTest.Run(removeFirstArg(args),token);
                return;
            }
            if (String.Compare(args[0], "Concurrency", StringComparison.OrdinalIgnoreCase) == 0)
            {
                ConcurrencyTest.Run(removeFirstArg(args),token);
                return;
            }
            if (String.Compare(args[0], "ConstructColumn", StringComparison.OrdinalIgnoreCase) == 0)
            {
                ConstructColumnTest.Run(removeFirstArg(args),token);
                return;
            }
            if (String.Compare(args[0], "ConstructRandomColumn", StringComparison.OrdinalIgnoreCase) == 0)
            {
                ConstructRandomColumnTest.Run(removeFirstArg(args),token);
                return;
            }
            if (String.Compare(args[0], "Compare", StringComparison.OrdinalIgnoreCase) == 0)
            {
                CompareTest.Run(removeFirstArg(args),token);
                return;
            }
            if (String.Compare(args[0], "PwdHash", StringComparison.OrdinalIgnoreCase) == 0)
            {
                PwdHash.Run(removeFirstArg(args),token);
                return;
            }
            if (String.Compare(args[0], "Join", StringComparison.OrdinalIgnoreCase) == 0)
            {
                JoinTest.Run(removeFirstArg(args),token);
                return;
            }
            if (String.Compare(args[0], "LogFileMem", StringComparison.OrdinalIgnoreCase) == 0)
            {
                LogMemoryAnalyzer.Run(removeFirstArg(args),token);
                return;
            }
            if (String.Compare(args[0], "LogSearch", StringComparison.OrdinalIgnoreCase) == 0)
            {
                LogSearch.Run(removeFirstArg(args),token);
                return;
            }
            if (String.Compare(args[0], "LogQueryExtract", StringComparison.OrdinalIgnoreCase) == 0)
            {
                LogQueryExtract.Run(removeFirstArg(args),token);
                return;
            }
            // Reached only when no branch above matched. The -1 exit code lets a calling script
            // detect a mistyped subprogram name.
            Environment.ExitCode = -1;
            ConLogger.WriteLine("Could not find subprogram " + args[0]);
        }

        /// <summary>
        /// Copies the arguments into a list and drops index 0, so {"Push", "conn", "file"} becomes
        /// {"conn", "file"} and the caller's array is left unchanged. Needs at least one argument,
        /// which Main ensures before any call.
        /// </summary>
        private static string[] removeFirstArg(string[] args)
        {
            List<String> ret = new List<String>(args);
            ret.RemoveAt(0);
            return ret.ToArray();
        }

        /// <summary>
        /// CancellationToken.None never signals cancellation, so subprograms that receive this
        /// token are not stopped through it.
        /// </summary>
        public static CancellationToken token = CancellationToken.None;

    }
}
