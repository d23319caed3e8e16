// Ignore Spelling: irdb

using System;
using System.Threading;
using System.Threading.Tasks;
using irdb;
namespace irdbTest;

/// <summary>
/// Stress-tests one in-memory database with many SQL statements at once. The statements are drawn
/// at random and run in parallel against two shared tables.
/// </summary>
public class ConcurrencyTest
{
    /// <summary>
    /// Takes the run count, an optional statement count per run and an optional upper bound for the
    /// random integers spliced into the SQL.
    /// </summary>
    public static void Run(string[] args, CancellationToken token)
    {
        if (args.Length < 1 || args.Length > 3)
        {
            ConLogger.WriteLine(DBConfig.TestProg + " Concurrency takes at least 1 or more parameters. ");
            
            ConLogger.WriteLine("Param 1 is the number of runs to run. This is required.");
            ConLogger.WriteLine("Param 2 is the number of parallel sql statements in each run. If not specified it will use 10,000.");
            ConLogger.WriteLine("Param 3 is a number to specify a higher bound for ints used in generated SQL. Default is 100.");
            Environment.ExitCode = -1;
            return;
        }
        string number = args[0];
        int numberOfRuns = -1;
        // Only the run count is required to parse; a failure here stops with ExitCode -1.
        if (!int.TryParse(number, out numberOfRuns))
        {
            ConLogger.WriteLine("Could not parse first parameter as an integer.");
            Environment.ExitCode = -1;
            return;
        }
        
        int sqlStatementCount = 10_000;

        if (args.Length >=2)
        {
            // int.TryParse writes 0 to its out argument when parsing fails, so an unparsable
            // second argument gives 0 statements, not the 10,000 default.
            int.TryParse(args[1], out sqlStatementCount);
        }

        int numbersRange=100;
        if (args.Length==3)
        {
            // The same applies here: an unparsable third argument makes numbersRange 0, and
            // Random.Next(0) then always returns 0.
            int.TryParse(args[2], out numbersRange);
        }
        runConcurrently(numberOfRuns, sqlStatementCount, numbersRange, token);
    }
    /// <summary>
    /// Each run creates a fresh database with two tables and fires sqlStatementCount random
    /// statements at it through Parallel.For. Failures are counted across all runs, and successes
    /// are counted per run. Any failure sets ExitCode -100.
    /// </summary>
    public static void runConcurrently(int numberofRuns, int sqlStatementCount, int numbersRange, CancellationToken token)
    {

        // These make the parser very sensitives to race conditions
        InMemoryDatabase.DISPLAY_COLUMN_SORT_TIMINGS = false;
        InMemoryDatabase.DisplayTableNamesToConsoleWhenWriting = false;
        InMemoryDatabase.FORCE_NEW_TABLE_AFTER_UPDATE = true;
        InMemoryDatabase.JOIN_COLUMN_CONSTRUCTION = false;

        // These static switches apply to every InMemoryDatabase and are set once, before the first
        // run.
        InMemoryDatabase.ATTACH_CODE_TO_DEBUGTEXT = true;

        // totalFailures is incremented from parallel bodies through Interlocked; totalSuccess is
        // only added to on this thread after each run.
        long totalSuccess = 0L;
        long totalFailures = 0L;
        for (int run = 0; run < numberofRuns; run++)
        {
            // A new database per run keeps the runs independent; rows and tables from one run
            // never reach the next.
            var db = new InMemoryDatabase();
            // Both tables share the same three-column shape, so the join, union and swapped-column
            // statements below line up; col3 feeds the year/month/day queries.
            db.execute("create table test1 ( col1 int, col2 int, col3 dateTime) ", token);
            db.execute("create table test2 ( col1 int, col2 int, col3 dateTime) ", token);
            // Random.Shared is safe to call from several threads, which the parallel bodies do.
            var rand = Random.Shared;
            // Per-run success count, updated with Interlocked.Increment because up to eight bodies
            // finish at once.
            int successful = 0;
            var randomSize = numbersRange;
            var options = new ParallelOptions();
            // Limits the loop to eight statements running at the same time.
            options.MaxDegreeOfParallelism = 8;
            try
            {
                // kk runs from 0 to sqlStatementCount - 1; with a count of 0 or less the body
                // never runs and the run reports 0 successes.
                Parallel.For(0, sqlStatementCount, options, (kk) =>
                {
                    String err = null;
                    String error = null;

                    // Next(46) returns 0 through 45, matching the 46 cases, so s2 is always
                    // replaced. Several cases build identical text (2 and 22, 3 and 23, 7 and 26,
                    // 8 and 27, 19 and 20, 39 and 41), so those statements are drawn twice as
                    // often.
                    int index = rand.Next(46);
                    String s2 = "";
                    switch (index)
                    {
                        case 0:
                            // Each Next call is evaluated left to right as the string is built.
                            // With randomSize 100 this yields text such as "insert into test1 (
                            // col1,col2) values (42,7 )", with col3 left out.
                            s2 = "insert into test1 ( col1,col2) values (" + rand.Next(randomSize) + "," + rand.Next(randomSize) + " )";
                            break;
                        case 1:
                            s2 = "select * from test1 where 2=2 and col1 = " + rand.Next(randomSize);
                            break;
                        // This update raises col1 for rows chosen by col2, while the deletes pick
                        // rows by col1, so concurrent writers hit overlapping rows.
                        case 2: s2 = "update test1 set col1 = col1+ 1 where col2 = " + rand.Next(randomSize); break;
                        case 3:
                            s2 = "delete from test1 where 1=1 and col1 = " + rand.Next(randomSize);
                            break;
                        case 4:
                            // An insert fed by a select of constants with no from clause, taking a
                            // different insert path from the values form above.
                            s2 = "insert into test1 ( col1,col2) select " + rand.Next(randomSize) + " as col1," + rand.Next(randomSize) + " as col2 ";
                            break;
                        case 5:
                            s2 = "insert into test2 ( col1,col2) values (" + rand.Next(randomSize) + "," + rand.Next(randomSize) + "  )";
                            break;
                        case 6:
                            s2 = "select * from test2 where 2=2 and col1 = " + rand.Next(randomSize);
                            break;
                        case 7: s2 = "update test2 set col1 = col1+ 1 where col2 = " + rand.Next(randomSize); break;
                        case 8:
                            s2 = "delete from test2 where 1=1 and col1 = " + rand.Next(randomSize);
                            break;
                        case 9:
                            s2 = "insert into test2 ( col1,col2) select " + rand.Next(randomSize) + " as col1," + rand.Next(randomSize) + " as col2 ";
                            break;
                        case 10:
                            // From here to case 20, the statements are joins that read both tables
                            // while other bodies are writing to them.
                            s2 = "Select test1.* from test1 inner join test2 on test1.col1=test2.col1 ";
                            break;
                        case 11:
                            s2 = "Select test2.* from test2 inner join test1 on test1.col2=test2.col2 ";
                            break;
                        case 12:
                            s2 = "Select test1.col1,test2.col2 from test2 inner join test1 on test1.col2=test2.col2 and test1.col1=test2.col1 ";
                            break;
                        case 13:
                            s2 = "Select test1.col1,test2.col2 from test2 full outer join test1 on test1.col2=test2.col2 and test1.col1=test2.col1 ";
                            break;
                        case 14:
                            // The verbatim string keeps its line breaks and indentation as part of
                            // the SQL text.
                            s2 = @"Select test1.col1+test1.col2,test2.col1+test2.col2,sum(1) from test2 
                                    full outer join test1 on test1.col2=test2.col2 and test1.col1=test2.col1 
                                    group by test1.col1+test1.col2,test2.col1+test2.col2";
                            break;
                        case 15:
                            s2 = @"Select test1.col1*test1.col2,test2.col1*test2.col2,sum(1) from test2 
                                    left  join test1 on test1.col2=test2.col2
                                    group by test1.col1*test1.col2,test2.col1*test2.col2";
                            break;
                        case 16:
                            s2 = @"Select test1.col1-test1.col2,test2.col1-test2.col2,sum(1) from test2 
                                    left  join test1 on test1.col1=test2.col1
                                    group by test1.col1-test1.col2,test2.col1-test2.col2";
                            break;
                        case 17:
                            s2 = @"Select test1.col1-test1.col2,test2.col1-test2.col2,sum(1) from test2 
                                    left  join test1 on test1.col1=test2.col1 and test1.col1 = " + rand.Next(randomSize) + @" 
                                    group by test1.col1-test1.col2,test2.col1-test2.col2";
                            break;
                        case 18:
                            s2 = @"Select test1.col1-test1.col2,test2.col1-test2.col2,sum(1) from test2 
                                    left  join test1 on test1.col1+1=test2.col1+1
                                    group by test1.col1-test1.col2,test2.col1-test2.col2";
                            break;
                        case 19:
                            s2 = @"Select test1.col1+test1.col2,test2.col1+test2.col2,sum(1) from test2 
                                    full outer join test1 on 3+test1.col2=3+test2.col2 and 2+test1.col1=2+test2.col1 
                                    group by test1.col1+test1.col2,test2.col1+test2.col2";
                            break;
                        case 20:
                            s2 = @"Select test1.col1+test1.col2,test2.col1+test2.col2,sum(1) from test2 
                                    full outer join test1 on 3+test1.col2=3+test2.col2 and 2+test1.col1=2+test2.col1 
                                    group by test1.col1+test1.col2,test2.col1+test2.col2";
                            break;
                        case 21:
                            // col3 is the cast date plus a random integer, so these rows carry
                            // col3 values for the date-part queries in cases 29 to 38.
                            s2 = "insert into test1 ( col1,col2,col3) values (" + rand.Next(randomSize) + "," + rand.Next(randomSize) + ",cast ('2020-01-01' as datetime   )  + " + rand.Next(randomSize) +")";
                            break;
                        case 22: s2 = "update test1 set col1 = col1+ 1 where col2 = " + rand.Next(randomSize); break;
                        case 23:
                            s2 = "delete from test1 where 1=1 and col1 = " + rand.Next(randomSize);
                            break;
                        case 24:
                            s2 = "insert into test1 ( col1,col2,col3) select " + rand.Next(randomSize) + " as col1," + rand.Next(randomSize) + " as col2 ,cast ('2020-01-01' as datetime   ) + " + rand.Next(randomSize) + " as col3";
                            break;
                        case 25:
                            s2 = "insert into test2 ( col1,col2,col3) values (" + rand.Next(randomSize) + "," + rand.Next(randomSize) + " ,cast ('2020-01-01' as datetime   ) + " + rand.Next(randomSize) + " )";
                            break;
                        case 26: s2 = "update test2 set col1 = col1+ 1 where col2 = " + rand.Next(randomSize); break;
                        case 27: s2 = "delete from test2 where 1=1 and col1 = " + rand.Next(randomSize); break;
                        case 28:
                            s2 = "insert into test2 ( col1,col2,col3) select " + rand.Next(randomSize) + " as col1," + rand.Next(randomSize) + " as col2 ,cast ('2020-01-01' as datetime   ) + " + rand.Next(randomSize) + " as col3";
                            break;
                        case 29:
                            s2 = @"Select year(test1.col3),month(test1.col3),1+sum(1) from test2 
                                    full outer join test1 on test1.col2=test2.col2 and test1.col1=test2.col1 
                                    group by year(test1.col3),month(test1.col3)";
                            break;
                        case 30:
                            s2 = @"Select year(test1.col3),month(test1.col3),day(test1.col3),
                                    year(test2.col3),month(test2.col3),day(test2.col3),1+sum(1) from test2 
                                    left join test1 on test1.col1=test2.col1 and 1+test1.col2=1+test2.col2
                                    group by  year(test1.col3),month(test1.col3),day(test1.col3),
                                            year(test2.col3),month(test2.col3),day(test2.col3)";
                            break;
                        case 31:
                            s2 = @"Select year(test1.col3)+month(test1.col3)+day(test1.col3),
                                    year(test2.col3),month(test2.col3),day(test2.col3),1+sum(1) from test2 
                                    inner join test1 on test1.col1=test2.col1 and 5+test1.col2=5+test2.col2
                                    group by  year(test1.col3)+month(test1.col3)+day(test1.col3),
                                            year(test2.col3),month(test2.col3),day(test2.col3)";
                            break;
                        case 32:
                            // Distinct aggregates with no random value, so repeated draws run the
                            // same text against changing data.
                            s2 = @"Select col1, count ( distinct col2) from test1 group by col1";
                            break;
                        case 33:
                            s2 = @"Select col1, sum ( distinct col2) from test2 group by col1 ";
                            break;
                        case 34:
                            s2 = @"Select year(test1.col3),day(test1.col3),1+sum(1) from test2 
                                    full outer join test1 on test1.col2=test2.col2 and test1.col1=test2.col1 
                                    group by year(test1.col3),day(test1.col3) having sum(1)>0";
                            break;
                        case 35:
                            s2 = @"Select year(test1.col3),day(test1.col3),1+sum(1) from test2 
                                    full outer join test1 on test1.col2=test2.col2 
                                    where test1.col2 = " + rand.Next(randomSize) + @"  group by year(test1.col3),day(test1.col3)  having sum(1)>0";
                            break;
                        case 36:
                            // Mode, median and the other aggregates here use having with no group
                            // by, so each run of this statement yields at most one group.
                            s2 = @"Select mode(test1.col2),median(test1.col1),median(test1.col2),1+sum(1),avg(test2.col1),max(test2.col1),min(test2.col1) from test2 
                                    full outer join test1 on test1.col2=test2.col2 
                                    where test1.col2 >= " + rand.Next(randomSize) + @"   having sum(1)>0";
                            break;
                        case 37:
                            s2 = @"Select mode(test1.col2),median(test1.col1),median(test1.col2),1+sum(1),avg(test2.col1),max(test2.col1),min(test2.col1) from test2 
                                    full outer join test1 on test1.col2=test2.col2
                                    where test1.col2 >= " + rand.Next(randomSize) + @"   having sum(1)>0";
                            break;
                        case 38:
                            // Groups by col1 modulo 10, an expression that also appears in the
                            // select list.
                            s2 = @"Select test1.col1 %10 ,mode(test1.col2),median(test1.col1),median(test1.col2),1+sum(1),avg(test2.col1),max(test2.col1),min(test2.col1) from test2 
                                    full outer join test1 on test1.col2=test2.col2
                                    where test1.col2 >= " + rand.Next(randomSize) + @"  group by test1.col1 % 10 having sum(1)>0";
                            break;
                        case 39:
                            // A derived table with alias xx is filtered from outside; case 40
                            // differs from this one only by the nocache keyword.
                            s2 = "select * from (Select test1.col1,test2.col2 from test2 inner join test1 on test1.col2=test2.col2 and test1.col1=test2.col1 ) as xx where xx.col1=" + rand.Next(randomSize);
                            break;
                        case 40:
                            s2 = "select * from ( Select nocache test1.col1,test2.col2 from test2 inner join test1 on test1.col2=test2.col2 and test1.col1=test2.col1 ) as xx where xx.col1=" + rand.Next(randomSize);
                            break;
                        case 41:
                            s2 = "select * from (Select test1.col1,test2.col2 from test2 inner join test1 on test1.col2=test2.col2 and test1.col1=test2.col1 ) as xx where xx.col1=" + rand.Next(randomSize);
                            break;
                        case 42:
                            // Union all of an inner join and a full outer join with the column
                            // order swapped in the second branch; case 43 differs only by nocache.
                            s2 = "select * from ( Select test1.col1,test2.col2 from test2 inner join test1 on test1.col2=test2.col2 and test1.col1=test2.col1 union all Select test2.col2,test1.col1 from test2 full outer join test1 on test1.col2=test2.col2 and test1.col1=test2.col1  ) as xx where xx.col1>=" + rand.Next(randomSize);
                            break;
                        case 43:
                            s2 = "select * from ( Select nocache test1.col1,test2.col2 from test2 inner join test1 on test1.col2=test2.col2 and test1.col1=test2.col1 union all Select test2.col2,test1.col1 from test2 full outer join test1 on test1.col2=test2.col2 and test1.col1=test2.col1  ) as xx where xx.col1>=" + rand.Next(randomSize);
                            break;
                        case 44:
                            s2 = "select col1,col2,sum(1) from ( Select test1.col1,test2.col2 from test2 inner join test1 on test1.col2=test2.col2 and test1.col1=test2.col1 union all Select test2.col2,test1.col1 from test2 full outer join test1 on test1.col2=test2.col2 and test1.col1=test2.col1 ) as xx where xx.col1>=" + rand.Next(randomSize) + " group by col1,col2 having sum(1)>0" ;
                            break;
                        case 45:
                            s2 = "select distinct col1,col2 from ( Select test1.col1,test2.col2 from test2 inner join test1 on test1.col2=test2.col2 and test1.col1=test2.col1 union all Select test2.col2,test1.col1 from test2 full outer join test1 on test1.col2=test2.col2 and test1.col1=test2.col1  ) as xx where xx.col1<=" + rand.Next(randomSize);
                            break;

                    }
                    // Prints a progress dot for each index divisible by 1000, for example 10 dots
                    // for 10,000 statements, in whatever order the threads reach them.
                    if (kk % 1000 == 0)
                    {
                        ConLogger.Write(".");
                    }
                    try
                    {
                        // This overload reports failure by returning null and filling the two out
                        // strings, both of which are logged.
                        var table = db.execute(s2, out err, out error, token);
                        if (table == null)
                        {
                            ConLogger.WriteLine("Error " + kk + "  " + s2 + " " + err);
                            ConLogger.WriteLine(error);
                            // Failures go into the all-runs total, while successes stay in the
                            // per-run counter.
                            Interlocked.Increment(ref totalFailures);
                        }
                        else
                        {
                            Interlocked.Increment(ref successful);
                        }

                    }
                    catch (Exception e)
                    {
                        // Catching here keeps one bad statement from ending the parallel loop; it
                        // is counted like a null result.
                        ConLogger.WriteLine(e);
                        ConLogger.WriteLine("Exception " + kk + "  " + s2 + " " + err);
                        
                        Interlocked.Increment(ref totalFailures);
                    }
                });
            }
            catch (Exception e)
            {
                // This catches only what escapes Parallel.For itself, since each body already
                // catches its own exceptions, and counts it as one failure.
                ConLogger.WriteLine(e);
                Interlocked.Increment(ref totalFailures);
            }
            // After the run, row counts of three information_schema views are printed next to the
            // table count as a snapshot of what the run left behind.
            var iTable = db.execute("select * from information_schema.indexes", token);
            var fTable = db.execute("select * from information_schema.foreign_keys", token);
            var tTable = db.execute("select * from information_schema.table_usage", token);
            ConLogger.WriteLine("Run " + run + " reached " + successful + " " + db.getTableCount() + " I=" + iTable.rowCount + " F=" + fTable.rowCount + " T=" + tTable.rowCount);
            totalSuccess += successful;


        }
        // For example, 3 runs with 9000, 9500 and 10000 successes average 9500. With 0 runs the
        // double division is 0/0 and prints NaN.
        ConLogger.WriteLine("Average Length of Run = " + ((double)totalSuccess / (double)numberofRuns));
        ConLogger.WriteLine("Total Successful Statements = " + totalSuccess);
        // Any single failure in any run sets ExitCode -100, whatever the success count.
        if (totalFailures > 0)
        {
            ConLogger.WriteLine("Total Failures = " + totalFailures);
            Environment.ExitCode = -100;
        }
    }
}
