/*
 * Splits each table of a database file at a row ratio and appends the pieces back together, then
 * checks that the result matches the original table. For every table, two limited select queries
 * produce a leading part and the remaining rows. Round T1 appends the raw bottom rows to a
 * converted copy of the leading part. Round T2 appends a converted bottom to a converted clone of
 * the untouched leading part. Setup and append work are timed by two Timer objects shared across
 * all tables. Any failure ends the process at once: -3 inside the loop, -2 for bad arguments or an
 * escaping exception.
 */
using System;
using System.Linq;
using irdb;
using System.Data.SqlClient;
using System.Threading;


namespace irdbTest
{
    public class AppendTest
    {

        public static void appendAndCompare(String filename, double ratio, CancellationToken token)
        {
            InMemoryDatabase db = new InMemoryDatabase(filename, token);
            String[] tableNames = db.getTableNames();
            irdb.Timer setupTimer = new irdb.Timer("Setup");
            irdb.Timer appendTimer = new irdb.Timer("Append");

            foreach (String tableName in tableNames)
            {
                InMemoryTable importTableSource = db.getTable(tableName);
                int totalRows = importTableSource.rowCount;
                // The cast truncates toward zero: 7 rows at ratio 0.5 give 3.5, so the top gets 3
                // rows and the bottom 4. Ratio 0 leaves the top empty, and ratio 1 puts every row
                // in it.
                int dividingRow = (int)(totalRows * ratio);
                ConLogger.WriteLine("Testing Table " + tableName);
                setupTimer.start();
                string err = "";
                string s = null;
                InMemoryTable top;
                // err receives the failure text that is printed when the query returns null; s is
                // not read afterwards.
                top = db.execute($"select * from [{tableName}] limit {dividingRow}", null, out err, out s, token);
                if (top == null)
                {
                    ConLogger.WriteLine(err);
                    Environment.Exit(-3);
                    return;
                }

                // The clone is taken before the conversion on the next line, so round T2 still has
                // an unconverted copy of the same leading rows to work from.
                InMemoryTable topSource = InMemoryTable.Clone(top);
                top = InMemoryTable.decompileTable(top, token);

                if (top == null)
                {
                    ConLogger.WriteLine("Error decompiling table");
                    Environment.Exit(-3);
                    return;
                }

                // In the usual offset,count reading, this skips the first dividingRow rows and
                // asks for up to totalRows more, which covers every remaining row.
                InMemoryTable bottom = db.execute($"select * from [{tableName}] limit {dividingRow},{totalRows}", null, out err, out s, token);
                if (bottom == null)
                {
                    ConLogger.WriteLine(err);
                    Environment.Exit(-3);
                    return;
                }
                // The setup time covers both queries and the conversion of the top; only the
                // appendTable call counts as append time.
                setupTimer.stop();
                String error = "";
                appendTimer.start();
                bool b = top.appendTable(bottom, true, out error);
                appendTimer.stop();

                // The appended table came from a query, so it is given the source table's name
                // before it is compared with that source.
                top.setTableName(importTableSource.getTableName());
                if (b == false)
                {
                    ConLogger.WriteLine(error);
                    Environment.Exit(-3);
                    return;
                }

                if (importTableSource.Compare(top))
                {
                    ConLogger.WriteLine("");
                    ConLogger.WriteLine($"{tableName} is the Same. T1");
                }
                else
                {
                    ConLogger.WriteLine("");
                    // A mismatch exits straight away, so no later table is tested.
                    ConLogger.WriteLine($"{tableName} is different. T1"); Environment.Exit(-3);
                }
                // top is not used again after this; round T2 works only from topSource and bottom.
                top.shredTable();
                top = null;


                topSource = InMemoryTable.decompileTable(topSource, token);

                if (topSource == null)
                {
                    ConLogger.WriteLine("Error decompiling table");
                    Environment.Exit(-3);
                    return;
                }

                // Unlike round T1, the bottom is also converted here, so both sides of this append
                // have gone through the same helper.
                bottom = InMemoryTable.decompileTable(bottom, token);
                if (bottom == null)
                {
                    ConLogger.WriteLine("Error decompiling table");
                    Environment.Exit(-3);
                    return;
                }

                appendTimer.start();
                b = topSource.appendTable(bottom, true, out error);
                appendTimer.stop();
                if (b == false)
                {
                    ConLogger.WriteLine(error);
                    Environment.Exit(-3);
                    return;
                }

                // Both rounds are compared against the same importTableSource, which neither
                // append changes.
                if (importTableSource.Compare(topSource))
                {
                    ConLogger.WriteLine("");
                    ConLogger.WriteLine($"{tableName} is the Same. T2");
                }
                else
                {
                    ConLogger.WriteLine("");
                    ConLogger.WriteLine($"{tableName} is different. T2");
                    Environment.Exit(-3);
                }

                // Printed once per table while the timers stay shared, so the figures can include
                // work from earlier tables.
                setupTimer.displayTimings();
                appendTimer.displayTimings();

            }
        }


        static public void Run(string[] args, CancellationToken token)
        {

            // This default is always overwritten: TryParse assigns ratio, and a parse failure
            // exits.
            double ratio = 0.5;
            // Environment.Exit ends the process, so the lines below never run with the wrong
            // argument count.
            if (args.Length != 2)
            {
                ConLogger.WriteLine("This subprogram takes 2 parameter.");
                ConLogger.WriteLine("The 1st parameter is the name of the " + DBConfig.DatabaseFileDesc + " file to Split and then combine.");
                ConLogger.WriteLine("The 2nd parameter is the ratio to split it. A number between 0 and 1.");
                Environment.Exit(-2);
            }

            if (!double.TryParse(args[1], out ratio))
            {
                ConLogger.WriteLine("Could not parse " + args[1] + " as a ratio");
                Environment.Exit(-2);
            }

            // Both ends are allowed; 0 and 1 pass this check.
            if (ratio < 0 || ratio > 1)
            {
                ConLogger.WriteLine("Ratio needs to be between 0 and 1");
                Environment.Exit(-2);
            }

            // Exceptions from appendAndCompare, for example from opening the file, are reduced to
            // their message and exit code -2.
            try
            {
                appendAndCompare(args[0], ratio, token);
            }
            catch (Exception e)
            {
                ConLogger.WriteLine(e.Message);
                Environment.Exit(-2);
            }

            // appendAndCompare exits on every failure path, so reaching here means every table
            // matched in both rounds.
            Environment.Exit(0);
        }
    }


}
