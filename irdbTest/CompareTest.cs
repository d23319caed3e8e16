/*
 * Opens two database files, sorts every table in each with naturalSort, and then checks the two
 * databases with Compare. Results are reported through Environment.ExitCode rather than
 * Environment.Exit, so Run returns normally. It sets -1 for bad usage or an open error and -10
 * when the databases differ, and leaves the code unchanged when they match.
 */
using System;
using irdb;
using System.Data.SqlClient;
using System.Threading;


namespace irdbTest
{
    public class CompareTest
    {
        static public void Run(string[] args, CancellationToken token)
        {
            if (args.Length != 2)
            {
                ConLogger.WriteLine(DBConfig.TestProg + " Compare takes 2 parameters. It Compares the databases to see if they are exactly the same.");
                ConLogger.WriteLine("Param 1 is the First Database to Test ");
                ConLogger.WriteLine("Param 2 is the Second Database to Test");
                Environment.ExitCode = -1;
                return;
            }

            // This is a global static flag, set before either database is opened so both are
            // loaded under the same setting.
            BitPack.enableBitPacking = true;
            String db1name = args[0];
            String db2name = args[1];
            InMemoryDatabase db1 = null;
            ConLogger.WriteLine("Opening Database " + db1name);
            try
            {
                // An exception while opening is printed and turned into exit code -1; the second
                // file is not tried.
                db1 = new InMemoryDatabase(db1name, token);
            }
            catch (Exception e)
            {
                ConLogger.WriteLine("Encountered the following error while trying to open " + db1name);
                ConLogger.WriteLine(e.Message);
                Environment.ExitCode = -1;
                return;
            }

            InMemoryDatabase db2 = null;
            ConLogger.WriteLine("Opening Database " + db2name);
            try
            {

                db2 = new InMemoryDatabase(db2name, token);
            }
            catch (Exception e)
            {
                ConLogger.WriteLine("Encountered the following error while trying to open " + db2name);
                ConLogger.WriteLine(e.Message);
                Environment.ExitCode = -1;
                return;
            }

            ConLogger.WriteLine("Sorting Database " + db1name);
            // Every table in both databases is sorted before Compare runs, and the comparison
            // happens only after both sorts finish.
            naturalSort(db1);
            ConLogger.WriteLine("Sorting Database " + db2name);
            naturalSort(db2);
            if (!db1.Compare(db2))
            {
                ConLogger.WriteLine("Databases did not compare the same");
                Environment.ExitCode = -10;
            }

        }

        /// <summary>
        /// Walks every table name, stops at the first table it cannot find (code -2) or the first
        /// sort error (code -3), and reports only through ExitCode.
        /// </summary>
        public static void naturalSort(InMemoryDatabase db)
        {
            String message = null;
            String error = null;
            foreach (String tablename in db.getTableNames())
            {
                InMemoryTable table = db.getTable(tablename);
                if (table == null)
                {
                    ConLogger.WriteLine("Count not find table " + tablename);
                    Environment.ExitCode = -2;
                    return;
                }
                table.naturalSort(out error, out message);
                // A non-empty error string marks failure; the message output is not inspected.
                if (error.Length > 0)
                {
                    ConLogger.WriteLine("Encountered error sorting " + tablename);
                    ConLogger.WriteLine(error);
                    Environment.ExitCode = -3;
                    return;
                }
            }

        }
    }
}
