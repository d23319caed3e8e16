/*
 * Runs a load test against a server. It gathers a set of SQL query texts, then issues a given
 * number of randomly chosen queries across a bounded number of parallel workers. Queries come
 * either from the "query" column of table "queries" in a database file, or from a text file whose
 * lines name files that each hold one query. Run validates and gathers the inputs and times
 * performTest. performTest asks the server to load the database once and then drives parallel
 * execution through a shared IPClientPool. Any single failed query fails the whole test.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Threading;
using System.Threading.Tasks;
using irdb;

namespace irdbTest
{
    public class StressTest
    {

        public static void Run(string[] args, CancellationToken token)
        {

            if (args.Length != 4)
            {
                ConLogger.WriteLine(DBConfig.TestProg + " Stress takes 4 parameters. ");
                ConLogger.WriteLine("Param 1 is the " + DBConfig.DatabaseFileDesc + " connection string to connect to. ");
                ConLogger.WriteLine("Param 2 is the number of threads to use to connect.");
                ConLogger.WriteLine("Param 3 is the number of queries to execute.");
                ConLogger.WriteLine("Param 4 is a file containing a list of files, that contain the sql statements to execute.");
                Environment.ExitCode = -1;
                return;
            }
            string connectionString = args[0];
            int noThreads = 0;
            // noThreads later becomes MaxDegreeOfParallelism, which accepts only -1 (no limit) or
            // a positive value. A value of 0 or another negative number parses here but makes
            // ParallelOptions throw.
            if (!Int32.TryParse(args[1], out noThreads))
            {
                ConLogger.WriteLine("Arg 2 must be numeric.");
                Environment.ExitCode = -1;
                return;
            }
            int noQueries = 0;
            bool result = Int32.TryParse(args[2], out noQueries);
            List<String> queries = new List<string>();
            if (!result)
            {
                ConLogger.WriteLine("Arg 3 must be numeric.");
                Environment.ExitCode = -1;
                return;
            }
            string storageFile = args[3];
            string line;
            // A file whose trailing characters, taken with Right, equal DBConfig.FileExt in any
            // letter case is read as a database. Any other name is read as a list of query files.
            if (storageFile.Right(DBConfig.FileExt.Length).Equals(DBConfig.FileExt, StringComparison.OrdinalIgnoreCase))
            {
                ConLogger.WriteLine("Using an InMemoryDatabase datasource for the queries.");
                try
                {
                    InMemoryDatabase imdb = new InMemoryDatabase(storageFile, token);
                    if (imdb == null)
                    {
                        ConLogger.WriteLine("Could not file containing database of queries " + storageFile);
                        Environment.ExitCode = -1;
                        return;
                    }
                    InMemoryTable imt = imdb.getTable("queries");
                    if (imt == null)
                    {
                        ConLogger.WriteLine("Could not find table \"queries\" in InMemoryDatabase source.");
                        Environment.ExitCode = -1;
                        return;
                    }
                    InMemoryColumnBase imcb = imt.getColumn("query");
                    if (imcb == null)
                    {
                        ConLogger.WriteLine("Could not find column \"query\" in table \"queries\" in InMemoryDatabase source.");
                        Environment.ExitCode = -1;
                        return;
                    }
                    for (int i = 0; i < imcb.getRowCount(); i++)
                    {
                        // Null cells are skipped so that only present values become queries; each
                        // non-null value is cast to string.
                        object o = imcb.getValueObj(i);
                        if (o != null)
                            queries.Add((string)o);
                    }
                }
                catch (Exception)
                {
                    ConLogger.WriteLine("Error reading file, containing database of queries " + storageFile);
                    Environment.ExitCode = -1;
                    return;
                }
            }
            else
            {
                StreamReader file = null;
                try
                {
                    file = new StreamReader(storageFile);
                }
                catch (Exception)
                {
                    ConLogger.WriteLine("Error opening file " + storageFile);
                    Environment.ExitCode = -1;
                    return;
                }
                try
                {
                    // Each line is trimmed and, if not blank, used as a path whose entire contents
                    // form one query; empty query files are skipped. A listed file that cannot be
                    // read throws and ends the run with -1.
                    while ((line = file.ReadLine()) != null)
                    {
                        line = line.Trim();
                        if (line.Length > 0)
                        {
                            string query = System.IO.File.ReadAllText(line);
                            if (query.Length > 0)
                                queries.Add(query);
                        }
                    }
                }
                catch (Exception)
                {
                    ConLogger.WriteLine("Error reading from file " + storageFile);
                    Environment.ExitCode = -1;
                    return;
                }
                file.Close();
            }
            // Only performTest is timed, so reading the queries is excluded from the timings, and
            // the timings are displayed only when the test succeeds.
            irdb.Timer timer = new irdb.Timer(DBConfig.TestProg);
            timer.start();
            bool ret = performTest(connectionString, noThreads, noQueries, queries);
            timer.stop();
            if (ret)
            {
                ConLogger.WriteLine("Test Succeeded");
                timer.displayTimings();
                Environment.ExitCode = 0;
            }
            else
            {
                ConLogger.WriteLine("Test Failure");
                Environment.ExitCode = -1;
            }
        }

        /// <summary>
        /// Returns true only when connecting and loading succeed and no iteration records an error.
        /// The server loads the database once over this control connection. That connection is then
        /// closed, and the database name from the connection string is used for every query.
        /// </summary>
        public static bool performTest(String connectionString, int noThreads, int noQueries, List<string> queries)
        {
            irdbcom ic = new irdbcom();
            ic.suppressExceptions();
            if (!ic.remoteConnect(connectionString))
            {
                ConLogger.WriteLine("Error validating connection");
                return false;
            }
            string errMsgRef = "";
            if (!ic.remoteLoad(out errMsgRef))
            {
                ConLogger.WriteLine("Could not Load database file");
                return false;
            }
            ic.remoteDisconnect();
            string database = ic.getRemoteDatabase();
            int errorFound = 0;
            long rowCount = 0;
            ParallelOptions po = new ParallelOptions();
            po.MaxDegreeOfParallelism = noThreads;
            IPClientPool pool = new IPClientPool();
            // Each of the noQueries iterations picks one query at random with replacement. With 3
            // queries and 10 iterations, some queries may run several times and others not at all.
            // An empty query list makes the indexing throw, which Parallel.For rethrows as an
            // AggregateException.
            Parallel.For(0, noQueries, po, (kk) =>
            {
                // Once the first error is recorded, iterations that start later return at once, so
                // no further queries are issued.
                if (errorFound > 0)
                    return;
                Random r = new Random();
                int rr = r.Next(queries.Count);
                string query = queries[rr];
                IPClient client = pool.getConnInstance(connectionString);
                if (client == null)
                {
                    ConLogger.WriteLine("Error connecting to database server");
                    Interlocked.Add(ref errorFound, 1);
                    return;
                }
                string err = "";
                InMemoryTable imt = client.execute(database, query, out err);
                // A null table or any error text counts as a failed query. The counter is raised
                // with Interlocked because iterations run on several threads.
                if (imt == null || err.Length > 0)
                {
                    ConLogger.WriteLine("Error executing sql " + query);
                    Interlocked.Add(ref errorFound, 1);
                    return;
                }
                Interlocked.Add(ref rowCount, imt.rowCount);
                pool.returnConn(connectionString, client);
            });
            // closeAll runs only after Parallel.For has returned, so no iteration is still using a
            // pooled client.
            pool.closeAll();
            if (errorFound > 0)
                return false;
            return true;
        }
    }
}
