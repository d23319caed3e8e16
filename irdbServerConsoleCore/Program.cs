/*
 * Starts the server from the command line: it builds a ServerConfig, may redirect console output
 * to a log file opened for appending, then creates a ServerClient with that config and starts it.
 * Any exception raised during setup or startup is reported through ConLogger and Main returns.
 */
using irdb;
using irdb.io;
using irdb.server;
using System;
using System.IO;

namespace irdbServerConsoleCore
{
    public class Program
    {
        private static ServerConfig config;
        private ServerClient server;        

        public static void Main(string[] args)
        {

            try
            {
                args = Util.fixArgsForCore(args);

                // Nothing runs unless the process is user-interactive.
                if (System.Environment.UserInteractive)
                {
                    // Exactly one argument is passed to ServerConfig; zero or several arguments
                    // fall back to an empty string.
                    if (args.Length == 1)
                    {
                        config = new ServerConfig(args[0]);
                    }
                    else
                        config = new ServerConfig("");

                    if (config.log_dir.Length > 0)
                    {
                        String directory = config.log_dir;
                        String fileName = config.getLogFileName();
                        try
                        {
                            ConLogger.WriteLine("Using Log file " + fileName);
                            // FileMode.Append keeps earlier log content, and AutoFlush writes each
                            // line out immediately.
                            StreamWriter pw = new LogFileStreamWriter(new FileStream(fileName, FileMode.Append));
                            pw.AutoFlush = true;
                            // After SetOut, Console writes go to the file; the file name and
                            // writer are kept on config.
                            Console.SetOut(pw);
                            config.currentLogFileName = fileName;
                            config.currentLogFile = pw;
                        }
                        catch (Exception fnfe)
                        {
                            // If opening the file fails, Console output is not redirected and
                            // config's current log fields stay unset.
                            ConLogger.WriteLine("An error occurred trying to use log file");
                            ConLogger.WriteLine(fnfe.Message);
                            ConLogger.WriteLine("Logging messages to Console.");
                        }
                    }
                    ServerClient serverClient = new ServerClient(config);
                    serverClient.start();
                }
            }
            catch (Exception except)
            {
                ConLogger.WriteLine(except.Message);
            }

        }


    }
}
