/*
 * Uploads a database file to a server in a single transfer. It checks the connection string and
 * its database name, loads the file into an InMemoryDatabase, opens an IPClient and calls
 * transferDBToServer. Each failed stage prints a message and returns with its own exit code: -1
 * for arguments or connection string, -2 for loading, -3 for connecting and -4 for the transfer. A
 * later stage therefore runs only after the earlier ones succeed, and success leaves the exit code
 * untouched.
 */
using System;
using System.Threading;
using irdb;

namespace irdbTest
{
    public class PushTest
    {
        public static void Run(string[] args, CancellationToken token)
        {
            if (args.Length != 2)
            {
                ConLogger.WriteLine(DBConfig.TestProg + " Push takes 2 parameters. ");
                ConLogger.WriteLine("Param 1 is the connection string of the server to connect to ");
                ConLogger.WriteLine("Param 2 is the " + DBConfig.DatabaseFileDesc + " to upload");
                Environment.ExitCode = -1;                
                return;
            }
            string connectionString = args[0];
            // The irdbcom instance only parses the connection string and reads the target database
            // name before any file is loaded. The upload itself goes through a separate IPClient.
            irdbcom ic = new irdbcom();
            bool test = true;
            try
            {
                // parseConnString can either throw or return false. Both outcomes are treated as a
                // rejected connection string with exit code -1.
                test = ic.parseConnString(connectionString);
            } catch (Exception)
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
            } catch(Exception e)
            {
                ConLogger.WriteLine("Error loading database " + args[1]);
                ConLogger.WriteLine(e.Message);
                Environment.ExitCode = -2;
                return;
            }
            IPClient ipClient = null;
            try
            {
                // The constructor can report a failed connection through the out flag as well as
                // by throwing, so both paths are checked and both map to -3.
                ipClient = new IPClient(args[0], out test);
            } catch(Exception e)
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
            string e2 = null;
            try
            {
                // When the result is false, e2 carries the error text that is printed below.
                test = ipClient.transferDBToServer(database, imdb, true, out e2, token);
            } catch(Exception e)
            {
                ConLogger.WriteLine("Encountered an exception transferring database to server.");
                ConLogger.WriteLine(e.Message);
                Environment.ExitCode = -4;
                return;
            }
            if (!test)
            {
                ConLogger.WriteLine("Encountered an error transferring database to server.");
                ConLogger.WriteLine(e2);
                Environment.ExitCode = -4;
                return;
            }
            try
            {
                // Errors while closing are ignored because the transfer has already finished by
                // this point.
                ipClient.close();
            } catch(Exception)
            {

            }
        }
    }
}
