/*
 * Builds combined columns from column triples of one table in one database file, once through
 * CombinedColumnConstructor's default path and once with disableFastConstruction set, and requires
 * the two results to compare equal. testConstruction counts the triples that fail, and Run turns a
 * non-zero count into ExitCode -2. Opening or lookup problems give -1.
 */
using System;
using irdb;
using System.Data.SqlClient;
using System.Threading;

namespace irdbTest
{
    public class ConstructColumnTest
    {
        public static void Run(string[] args, CancellationToken token)
        {
            if (args.Length != 2)
            {
                ConLogger.WriteLine(DBConfig.TestProg + " ConstructColumn takes 2 parameters. ");
                ConLogger.WriteLine("Param 1 is the Database Name to Test ");
                ConLogger.WriteLine("Param 2 is the Table Name to Test");
                Environment.ExitCode = -1;
                return;
            }

            String db1name = args[0];
            String tableName = args[1];
            InMemoryDatabase db1 = null;
            try
            {
                // Any exception while opening is reported as the database not being found, and its
                // own message is not printed.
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
            // testConstruction returns the number of failing triples, so 0 means every combination
            // matched.
            int count = testConstruction(table);
            if (count > 0)
            {
                ConLogger.WriteLine(count + " errors found in generating combined columns");
                Environment.ExitCode = -2;
                return;
            }
            ConLogger.WriteLine("All combined columns constructed successfully");
        }
        /// <summary>
        /// Tries every ordered triple whose first two columns differ, while the third may repeat
        /// either of them. With 4 columns that is 4 × 3 × 4 = 48 triples.
        /// </summary>
        public static int testConstruction(InMemoryTable tableToTest)
        {
            int error = 0;
            var colCount = tableToTest.getColumnCount();
            for (int ii = 0; ii < colCount; ii++)
            {
                for (int jj = 0; jj < colCount; jj++)
                {
                    if (ii == jj) continue;
                    for (int kk = 0; kk < colCount; kk++)
                    {
                        InMemoryColumnBase[] columns = new InMemoryColumnBase[3];
                        columns[0] = tableToTest.getColumn(ii);
                        columns[1] = tableToTest.getColumn(jj);
                        columns[2] = tableToTest.getColumn(kk);
                        ConLogger.WriteLine("Testing " + columns[0].getColumnName() + " " + columns[1].getColumnName() + " " + columns[2].getColumnName());
                        try
                        {
                            // This first build uses whatever value disableFastConstruction holds,
                            // which the finally block below resets to false after every triple.
                            var col = CombinedColumnConstructor.constructColumn(columns);
                            if (col == null)
                            {
                                ConLogger.WriteLine("Error consructing column on " + columns[0].getColumnName() + " " + columns[1].getColumnName() + " " + columns[2].getColumnName());

                            }
                            CombinedColumnConstructor.disableFastConstruction = true;
                            var col2 = CombinedColumnConstructor.constructColumn(columns);
                            // When the first build returned null, col.compareWith throws here and
                            // the catch counts it as an error.
                            if (!col.compareWith(col2))
                                throw new Exception("MIsmatch on  " + columns[0].getColumnName() + " " + columns[1].getColumnName() + " " + columns[2].getColumnName());
                            CombinedColumnConstructor.disableFastConstruction = false;
                        }
                        catch (Exception e)
                        {
                            ConLogger.WriteLine(e);
                            ConLogger.WriteLine("**Error consructing column on " + columns[0].getColumnName() + " " + columns[1].getColumnName());
                            error++;
                        }
                        finally
                        {
                            // disableFastConstruction is a shared static flag; resetting it here
                            // keeps a thrown exception from leaving it set for the next triple.
                            CombinedColumnConstructor.disableFastConstruction = false;
                        }

                        ConLogger.WriteLine("Passed");
                    }
                }
            }

            // Only triples that threw, or whose two builds differed, are counted.
            return error;
        }
    }
}
