/*
 * Entry point that builds a server configuration from the command line, optionally sends all
 * console output to an appending log file, and then starts the server. The configuration is kept
 * in a static field and handed to the ServerClient. Nothing runs unless the process is
 * interactive.
 */
using System;
using irdb;
using irdb.server;
using System.IO;

namespace irdbServerConsoleCore
{
    public class Program
    {
        static ServerConfig config;
        ServerClient server;

        public static void Main(string[] args)
        {
            try
            {
                args = Util.fixArgsForCore(args);

                if (Environment.UserInteractive)
                {
                    RosCompile.setRosCompile(new irdb.RosCompileCore());

                    // Any other argument count, including none, falls back to a configuration
                    // built from an empty string.
                    if (args.Length == 1) // supose that this will be the config file name
                    {
                        config = new ServerConfig(args[0]);
                    }
                    else
                    {
                        config = new ServerConfig("");
                    }


                    if (config.log_dir.Length > 0)
                    {
                        string logFileName = config.getLogFileName();
                        try
                        {
                            Console.WriteLine("Using Log file " + logFileName);
                            // FileMode.Append creates the file if absent and writes at its end,
                            // and AutoFlush pushes each write out at once.
                            StreamWriter fileInstance = new StreamWriter(
                                new FileStream(logFileName, FileMode.Append));
                            fileInstance.AutoFlush = true;
                            // From here on, every Console.WriteLine in the process, the server's
                            // included, goes to this file.
                            Console.SetOut(fileInstance);
                            config.currentLogFileName = logFileName;
                            config.currentLogFile = fileInstance;
                        }
                        catch (Exception e)
                        {
                            // If the file cannot be opened, SetOut is never reached, so these
                            // lines still go to the console.
                            Console.WriteLine("An error occurred trying to use log file");
                            Console.WriteLine(e.Message);
                            Console.WriteLine("Logging messages to Console.");
                        }
                    }

                    new ServerClient(config).start();
                }
            }
            catch (Exception e)
            {
                // Any exception from setup or the server is printed, and Main then returns.
                Console.WriteLine(e.Message);
            }
        }



    }
}
