/*
 * Command-line client that asks a database server to load, reload or unload the data file named by
 * a connection string, and reports the outcome through its exit code. Main reads the switches,
 * connects through an irdbcom, retries once if the first connect throws, and handles an unload
 * straight away. A load or reload call that returns true ends the run. A false return or an
 * exception leads into a polling loop. After an optional one-time wait, that loop opens a fresh
 * irdbcom every few seconds and asks for the load status until the file is loaded, fails, or an
 * hour has passed.
 */
namespace irdb.load;

using System;
using System.Linq;
using System.Threading;




public class irdbload
{

    /// <summary>
    /// Exit codes: -1 wrong argument count, -2 connect failure, -4 polling exception or too many
    /// reconnect exceptions, -5 status error or timeout, -7 load reported failed, -8 reload error,
    /// -10 and -11 unload failure or exception, 0 success.
    /// </summary>
    public static void Main(string[] args)
    {
        // Between one and three arguments are accepted. The first is always the connection string,
        // and it is passed to remoteConnect unchanged.
        if (args.Length < 1 || args.Length > 3)
        {
            ConLogger.WriteLine(DBConfig.LoadProg + " requires at least 1 parameter, which should be a connection string to the database file that you would like to load");
            ConLogger.WriteLine("The following optional parameters are supported.");
            ConLogger.WriteLine("/reload will force the particular data file to reload on the server.");
            ConLogger.WriteLine("/unload will unload the data file if it is loaded.");
            ConLogger.WriteLine("/wait=NNN where NNN is an integer number of minutes to wait, after submitting the initial load or reload request, before running the completion check.");
            ConLogger.WriteLine("   This is useful if you have a long running reload process, and want to wait longer, than the default hour.");
            ConLogger.WriteLine("   If the file is loaded very quickly, then the wait will not be invoked.");
            ConLogger.WriteLine("E.g. " + DBConfig.LoadProg + " database=test;pwd=MyPassword");
            System.Environment.Exit(-1);
        }

        // Ticks are 100-nanosecond units. The polling loop compares elapsed ticks with this start
        // to enforce its one-hour limit.
        long startTime = DateTime.Now.Ticks;
        irdbcom com = new irdbcom();
        bool reload = false;
        bool unload = false;
        // Minutes to wait before the first status poll; 0 means no wait.
        int waitTime = 0;



        string message;

        try
        {
            var db = args[0];

            // Switches are matched case-insensitively after trimming. An unknown switch is
            // reported but does not stop the run, so later switches are still read.
            for (int k = 1; k < args.Length; k++)
            {
                if (string.Equals(args[k].Trim().ToLower(), "/reload", StringComparison.OrdinalIgnoreCase))
                {
                    reload = true;
                    continue;
                }
                if (string.Equals(args[k].Trim().ToLower(), "/unload", StringComparison.OrdinalIgnoreCase))
                {
                    unload = true;
                    continue;
                }
                if (string.Equals(args[k].Trim().ToLower().Left(6), "/wait=", StringComparison.OrdinalIgnoreCase))
                {
                    // On a parse failure TryParse sets waitTime to 0, so a bad value such as
                    // /wait=abc only turns the wait off.
                    if (!Int32.TryParse(args[k].Substring(6), out waitTime))
                    {
                        ConLogger.WriteLine("Could not parse /wait time. NEeds to be in the format /wait=20 to wait 20 minutes");
                    }
                    continue;
                }

                ConLogger.WriteLine("Parameter " + args[k] + " to " + DBConfig.LoadProg + " is invalid.");
                ConLogger.WriteLine("Run " + DBConfig.LoadProg + " to get a list of supported parameters.");
            }
            if (!com.remoteConnect(args[0]))
            {
                ConLogger.WriteLine("Could not connect to the server with the supplied credentials");
                System.Environment.Exit(-2);
            }

        } catch (Exception e0)
        {
            // Only an exception leads to the second attempt; a false return from remoteConnect has
            // already exited with -2.
            ConLogger.WriteLine("Exception occurred connecting to the server during initial attempt.");
            ConLogger.WriteLine(e0.Message);
            if (e0.InnerException != null)
            {
                ConLogger.WriteLine("    " + e0.InnerException.Message);
            }
            try
            {
                // The failed connection is disposed before a new irdbcom is created, and any error
                // from disposing is ignored.
                com.Dispose();
            }
            catch (Exception)
            { }
            ConLogger.WriteLine("");
            ConLogger.WriteLine("Trying to reconnect a second time.");
            try
            {
                com = new irdbcom();
                if (!com.remoteConnect(args[0]))
                {
                    ConLogger.WriteLine("Could not connect to the server with the supplied credentials during 2nd attempt.");
                    System.Environment.Exit(-2);
                }


            } catch (Exception e1)
            {
                ConLogger.WriteLine("Exception occurred connecting to the server during 2nd attempt.");
                ConLogger.WriteLine(e1.Message);
                if (e1.InnerException != null)
                {
                    ConLogger.WriteLine("    " + e1.InnerException.Message);
                }
            }
            System.Environment.Exit(-2);
            
        }
        message = "";
        // Unload is handled before any load, so when both /unload and /reload are given only the
        // unload runs. Every branch here exits.
        if (unload)
        {
            try
            {
                if (com!.remoteUnload())
                {
                    ConLogger.WriteLine("Unload Database Successful.");
                    com.close();
                    System.Environment.Exit(0);
                }
                else
                {
                    ConLogger.WriteLine("Unload Database Failed.");
                    System.Environment.Exit(-10);
                }

            }
            catch (Exception)
            {
                ConLogger.WriteLine("Exception Unloading database.");
                System.Environment.Exit(-11);
            }
        }
        try
        {
            bool ok = false;
            // A false reload result is fatal only when the server message names a load error. Any
            // other false result falls through to the polling loop below.
            if (reload)
            {
                ok = com!.remoteReload(out message);
                if (!ok)
                {
                    if (message.Length > 0 && message.Contains("Error Loading Database"))
                    {
                        ConLogger.WriteLine(message);
                        ConLogger.WriteLine("Reload Failed.");
                        System.Environment.Exit(-8);
                    }
                }
            }
            else
            {
                ok = com!.remoteLoad(out message);

            }
            // A false result is treated as not finished rather than failed. The throw sends
            // control to the catch, which polls the server for the final status.
            if (!ok)
            {
                throw new Exception("Failed to Load");
            }
          
            ConLogger.WriteLine("File Loaded.");
          
            System.Environment.Exit(0);

         
        }
        catch (Exception)
        {
            try
            {
                // The first connection is dropped before polling, so each poll uses its own
                // short-lived connection.
                com!.remoteDisconnect();
            }
            catch (Exception)
            {
                ConLogger.WriteLine("Disconnected");
            }
            // Counts consecutive reconnect exceptions; a successful connect resets it to 0.
            int reconnectErrors = 0;
            bool firstTry = false;
            // 36000000000 ticks is 3600 seconds, so polling stops one hour after startTime, or one
            // hour after the end of the optional wait.
            while (DateTime.Now.Ticks - startTime < 36000000000L)
            {
                string errString = "";
                
                
                
                // The wait runs at most once, on the first pass, and only when /wait gave a
                // positive number.
                if (waitTime > 0 && !firstTry)
                {
                    // The cap of 2100000000 ms keeps waitTime * 60000 within int range. For
                    // example, /wait=20 gives 1200000 ms, while /wait=40000 is held to 35000
                    // minutes.
                    int waitms = (waitTime > 35000 ? 2100000000 : waitTime * 60000);
                    ConLogger.WriteLine("Waiting " + waitTime + " minutes");
                    Thread.Sleep((int) waitms);
                    ConLogger.WriteLine("Finished Waiting");
                    waitTime = 0; // Only wait once.
                    startTime = DateTime.Now.Ticks; // restart time count
                }
               
                irdbcom? com2 = null;
                try
                {
                    com2 = new irdbcom();
                    if (!com2.remoteConnect(args[0]))
                    {
                        ConLogger.WriteLine("Could not reconnect to the server with the supplied credentials.");
                        System.Environment.Exit(-2);
                    }

                    reconnectErrors = 0;
                } catch (Exception e3)
                {
                    // A hint is printed at 25 consecutive failures, and the 161st exits with -4.
                    // The retry delay is 10 seconds after the first failure and 15 seconds after
                    // later ones, so that exit comes after about 10 + 159 × 15 = 2395 seconds of
                    // sleeping.
                    reconnectErrors += 1;
                    if (reconnectErrors == 25)
                    {
                        ConLogger.WriteLine("25 reconnection errors reached. The DB Server may be performing a long running garbage collection.");
                    }
                    if (reconnectErrors > 160)
                    {
                        ConLogger.WriteLine("Reached 160 reconnection errors.");
                        ConLogger.WriteLine(e3);
                        ConLogger.WriteLine(errString);
                        System.Environment.Exit(-4);
                    }
                    int wtt = 10000;
                    if (reconnectErrors >= 2)
                    {
                        wtt = 15000;
                    }
                    ConLogger.Write("o");
                    Thread.Sleep(wtt);
                    firstTry = true;
                    continue;
                }
                try
                {
                    // The returned code is cast to LoadStatus. LOADED, NOT_LOADED and ERROR end
                    // the program, while RELOADING or any other value keeps the loop polling.
                    var status = (LoadStatus)com2!.remoteIsLoading(out message);
                    switch (status)
                    {
                        case LoadStatus.ERROR:
                            ConLogger.WriteLine("Communication Error pooling status of Load");
                            System.Environment.Exit(-5);
                            break;

                        case LoadStatus.LOADED:

                            ConLogger.WriteLine((reload ? "Reload" : "Load") + " Successful.");
                            
                            System.Environment.Exit(0);
                            break;

                        case LoadStatus.NOT_LOADED:

                            ConLogger.WriteLine((reload ? "Reload" : "Load") + " of data failed.");
                            System.Environment.Exit(-7);

                            break;

                        case LoadStatus.RELOADING:

                            break;
                    }
                    firstTry = true;
                    try
                    {
                        // Each poll's connection is closed before the next pass, and a failure to
                        // disconnect is ignored.
                        com2!.remoteDisconnect();
                    }
                    catch (Exception )
                    {
                         
                    }
                }
                catch (Exception e4)
                {
                    ConLogger.WriteLine(e4);
                    ConLogger.WriteLine(errString);
                    System.Environment.Exit(-4);
                }
                // One dot per finished poll and one "o" per failed reconnect give a progress
                // trace. Polls are five seconds apart.
                ConLogger.Write(".");
                Thread.Sleep(5000);
            }

        }
            // Reached only when the time limit runs out. message holds the last text returned by
            // remoteIsLoading, or by the load or reload call if no poll finished.
            ConLogger.WriteLine(message);
            ConLogger.WriteLine("Server failed to load within time limit");
            System.Environment.Exit(-5);

       
    }
}
