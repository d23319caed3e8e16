/*
 * Runs a chosen number of random trials on one table's columns. Each trial builds a combined
 * column from a random list of columns, once with disableFastConstruction false and once with it
 * true, and requires the two results to compare equal. The first failing trial ends the process
 * with exit code -2. Run prints its success message only when every trial passes.
 */
using System;
using System.Text;
using System.Linq;
using irdb;
using System.Data.SqlClient;
using System.Threading;

namespace irdbTest
{
    public class ConstructRandomColumnTest
    {
        public static void Run(string[] args, CancellationToken token)
        {
            if (args.Length != 3)
            {
                ConLogger.WriteLine(DBConfig.TestProg + " ConstructRandomColumn takes 3 parameters. ");
                ConLogger.WriteLine("Param 1 is the Database Name to Test ");
                ConLogger.WriteLine("Param 2 is the Table Name to Test");
                ConLogger.WriteLine("Param 3 is the Number of tests to run");
                Environment.ExitCode = -1;
                return;
            }

            String db1name = args[0];
            String tableName = args[1];
            String number = args[2];
            int numberOfTests;
            // The trial count must parse as an integer; a count of 0 or less runs no trials and
            // still prints success.
            if (!int.TryParse(number, out numberOfTests))
            {
                ConLogger.WriteLine("Could not parse " + number + " as an integer");
                Environment.ExitCode = -1;
                return;
            }

            InMemoryDatabase db1 = null;
            try
            {
                db1 = new InMemoryDatabase(db1name, token);
            }
            catch (Exception)
            {
                ConLogger.WriteLine("Could not find database " + db1name);
                Environment.ExitCode = -1;
                return;
            }
            InMemoryTable table = db1.getTable(tableName);
            if (table == null)
            {
                ConLogger.WriteLine("Could not find table " + tableName);
                Environment.ExitCode = -1;
                return;

            }
            // testConstruction exits the process on the first failure, so returning from it means
            // every trial passed.
            testConstruction(table, numberOfTests);
            ConLogger.WriteLine("All combined columns constructed successfully");
        }

        /// <summary>
        /// Joins the column names with commas and no spaces, for example "a,b,a", and returns an
        /// empty string for an empty array.
        /// </summary>
        public static String writeColumnList(InMemoryColumnBase[] values)
        {
            StringBuilder builder = new StringBuilder();
            for (int ii = 0; ii < values.Length; ii++)
            {
                if (ii > 0)
                {
                    builder.Append(",");
                }
                builder.Append(values[ii].getColumnName());
            }
            return builder.ToString();
        }

        public static void testConstruction(InMemoryTable tableToTest, int n)
        {
            var colCount = tableToTest.getColumnCount();
            // Unseeded, so each run of the program tries different column lists.
            Random r = new Random();

            for (int ii = 0; ii < n; ii++)
            {
                // Let m be colCount capped at 50. NextDouble is in [0,1), so the cast gives 0 to m
                // - 2 and colsToUse ranges from 2 to m. With 10 columns that is 2 to 10; with 1
                // column it is always 2.
                int colsToUse = 2 + (int)(r.NextDouble() * ((colCount >= 50 ? 50 : colCount) - 1));
                InMemoryColumnBase[] columns = new InMemoryColumnBase[colsToUse];
                for (int jj = 0; jj < colsToUse; jj++)
                {
                    // Indices run from 0 to colCount - 1 and are drawn with repetition, so the
                    // same column can appear more than once.
                    columns[jj] = tableToTest.getColumn((int)(r.NextDouble() * colCount));
                }
                try
                {
                    ConLogger.WriteLine("Testing " + writeColumnList(columns));
                    // The flag is static and shared, so it is set explicitly before the first
                    // build instead of relying on its earlier value.
                    CombinedColumnConstructor.disableFastConstruction = false;
                    var col = CombinedColumnConstructor.constructColumn(columns);
                    if (col == null)
                    {
                        ConLogger.WriteLine("Error consructing column on " + writeColumnList(columns));

                    }
                    CombinedColumnConstructor.disableFastConstruction = true;
                    var col2 = CombinedColumnConstructor.constructColumn(columns);
                    // A null first build makes this call throw, which lands in the catch and ends
                    // the process.
                    if (!col.compareWith(col2))
                        throw new Exception("MIsmatch on  " + writeColumnList(columns));
                    CombinedColumnConstructor.disableFastConstruction = false;
                }
                catch (Exception e)
                {
                    ConLogger.WriteLine(e);
                    ConLogger.WriteLine("**Error consructing column on " + writeColumnList(columns));
                    // The process exits here without resetting disableFastConstruction, which does
                    // not matter because nothing runs afterwards.
                    Environment.Exit(-2);
                }
                ConLogger.WriteLine("Passed");
            }

        }
    }
}
