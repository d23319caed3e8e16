/*
 * Replaces selected tables of a live server database with those from a local database file,
 * leaving the server's other tables in place. It first runs the same argument, connection-string
 * and connection checks as a plain upload. It then creates a temporary workspace on the server,
 * copies the live database into it, drops and re-adds each table found in the local file, and
 * saves the workspace over the live database. The taskKey returned by createTempDB identifies the
 * workspace in every later call. Failures while moving tables or saving remove the workspace
 * through cleanUpTempDB, and each stage has its own exit code.
 */
using System;
using System.Threading;
using irdb;

namespace irdbTest
{
    public class UpdateTest
    {
        /// <summary>
        /// Opens its own connection, independent of the main client, and removes the workspace only
        /// when that connection reports success. It swallows every exception so that cleanup never
        /// alters the caller's exit path.
        /// </summary>
        public static void cleanUpTempDB(string connString, string tempDBName)
        {
            IPClient ipClient = null;
            bool test = false;
            try
            {
                ipClient = new IPClient(connString, out test);
            } catch (Exception)
            {

            }
            string e0 = null;
            try
            {
                if (test)
                    ipClient.removeTempDB(tempDBName, out e0);
                // If the constructor threw, ipClient is still null and this call throws; the empty
                // catch absorbs that exception.
                ipClient.close();
            }
            catch (Exception)
            {
            }
        }
        public static void Run(string[] args, CancellationToken token)
        {
            if (args.Length != 2)
            {
                ConLogger.WriteLine(DBConfig.TestProg + " Update takes 2 parameters. ");
                ConLogger.WriteLine("Param 1 is the connection string of the server to connect to ");
                ConLogger.WriteLine("Param 2 is the " + DBConfig.DatabaseFileDesc + " to upload");
                Environment.ExitCode = -1;
                return;
            }
            string connectionString = args[0];
            irdbcom ic = new irdbcom();
            bool test = true;
            try
            {
                test = ic.parseConnString(connectionString);
            }
            catch (Exception)
            {
                ConLogger.WriteLine("Could not parse connection string.");
                ConLogger.WriteLine("Given connection string does not contain a password or is not using Windows Authentication.");
                Environment.ExitCode = -1;
                return;
            }
            if (!test)
            {
                ConLogger.WriteLine("Given connection string does not contain a password or is not using Windows Authentication.");
                Environment.ExitCode = -1;
                return;
            }
            string database = ic.getRemoteDatabase();
            if (database == null || database.Length == 0)
            {
                ConLogger.WriteLine("Database needs to be specified in connection string.");
                Environment.ExitCode = -1;
                return;
            }
            InMemoryDatabase imdb = null;
            try
            {
                imdb = new InMemoryDatabase(args[1], token);
            }
            catch (Exception e)
            {
                ConLogger.WriteLine("Error loading database " + args[1]);
                ConLogger.WriteLine(e.Message);
                Environment.ExitCode = -2;
                return;
            }
            IPClient ipClient = null;
            try
            {
                ipClient = new IPClient(args[0], out test);
            }
            catch (Exception e)
            {
                ConLogger.WriteLine("Could not connect to server.");
                ConLogger.WriteLine(e.Message);
                Environment.ExitCode = -3;
                return;
            }
            if (!test)
            {
                ConLogger.WriteLine("Could not connect to server.");
                Environment.ExitCode = -3;
                return;
            }
            string e1 = null;
            string taskKey = null;
            try
            {
                // A null key or non-empty error text both return with -5 without calling
                // cleanUpTempDB.
                taskKey = ipClient.createTempDB(out e1);
                if (taskKey == null || e1.Length > 0)
                {
                    ConLogger.WriteLine("Could not create temporary workspace on server.");
                    ConLogger.WriteLine(e1);
                    Environment.ExitCode = -5;
                    return;
                }
            } catch (Exception e)
            {
                ConLogger.WriteLine("Encountered an exception while trying to create temporary workspace on server.");
                ConLogger.WriteLine(e.Message);
                Environment.ExitCode = -5;
                return;
            }
            try
            {
                // Copying the current live database into the workspace first is what keeps tables
                // that are absent from the upload, since only the uploaded names are replaced
                // below.
                test = ipClient.loadDBtoTempDB(database, taskKey, out e1);
                if(!test || e1.Length > 0)
                {
                    ConLogger.WriteLine("Could not load database " + database + " into temporary workspace.");
                    ConLogger.WriteLine(e1);
                    Environment.ExitCode = -6;
                    return;
                }
            } catch (Exception e)
            {
                ConLogger.WriteLine("Encountered an exception while trying to load database " + database + " into temporary workspace.");
                ConLogger.WriteLine(e.Message);
                Environment.ExitCode = -6;
                return;
            }
            try
            {
                string[] tabs = imdb.getTableNames();
                foreach (string t in tabs)
                {
                    // Every uploaded table name is dropped first and the result is not checked, so
                    // a name with no existing table in the workspace does not stop the run.
                    ipClient.dropTableInTempDB(taskKey, t, out e1);
                }
                test = true;
                foreach (string t in tabs)
                {
                    // The loop stops at the first table whose add returns false or leaves an error
                    // message. A false result is reported below with exit code -7, and the
                    // workspace is removed.
                    test = ipClient.addTableToTempDB(taskKey, t, imdb.getTable(t), out e1);
                    if (!test || e1.Length > 0)
                        break;
                }
                if (!test)
                {
                    ConLogger.WriteLine("Encountered an error transferring a table to the server.");
                    ConLogger.WriteLine(e1);
                    cleanUpTempDB(connectionString, taskKey);
                    Environment.ExitCode = -7;
                    return;
                }
            }
            catch (Exception e)
            {
                ConLogger.WriteLine("Encountered an exception transferring tables to server.");
                ConLogger.WriteLine(e.Message);
                cleanUpTempDB(connectionString, taskKey);
                Environment.ExitCode = -7;
                return;
            }
            try
            {
                // saveTempDB writes the workspace back under the database name from the connection
                // string. On failure the workspace is removed and the exit code is -8.
                test = ipClient.saveTempDB(taskKey, database, true, out e1);
                if (!test || e1.Length>0)
                {
                    ConLogger.WriteLine("Encountered an error trying to save database on server and make it live.");
                    ConLogger.WriteLine(e1);
                    cleanUpTempDB(connectionString, taskKey);
                    Environment.ExitCode = -8;
                    return;
                }
            }
            catch(Exception e)
            {
                ConLogger.WriteLine("Encountered an exception trying to save database on server and make it live.");
                ConLogger.WriteLine(e.Message);
                cleanUpTempDB(connectionString, taskKey);
                Environment.ExitCode = -8;
                return;
            }
            try
            {
                // The database has already been saved at this point, so an error while closing is
                // ignored and the exit code keeps its default.
                ipClient.close();
            }
            catch (Exception)
            {

            }
        }
    }
}
