/*
 * Scans every .log file in one directory and echoes only the lines about memory use, database
 * loading, reloading and unloading, and the start of listening. Files are opened with
 * FileShare.ReadWrite so logs another process still holds open for writing can be read. Lines
 * containing 'Already Loaded' are dropped even when they match a keyword. The process exits with 0
 * when done, or -2 for a bad argument or a missing directory.
 */
using System;
using System.IO;
using System.Threading;

using irdb;

namespace irdbTest
{
   public class LogMemoryAnalyzer
   {


      public static void Run(String[] args, CancellationToken token)
      {
         if ( args.Length != 1 )
         {
            ConLogger.WriteLine("This subprogram takes one parameter. The directory of the log files to analyze.");
            Environment.Exit(-2);
         }
         String directory = args[0];
         if (! Directory.Exists( args[0] ))
         {
            ConLogger.WriteLine("Directory " + args[0] + " does not exist");
            Environment.Exit(-2);
         }

         String[] logFile = Directory.GetFiles(directory, "*.log");
         // Directory.GetFiles promises no order, so the names are sorted to keep the output order
         // repeatable.
         Array.Sort( logFile );
         foreach ( String aFile in logFile )
         {
            ConLogger.WriteLine("Processing file " + aFile);
      
            StreamReader sr = new StreamReader(new FileStream( aFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite ));

            while (!sr.EndOfStream)
            {
               string readLine = sr.ReadLine();
               // Matching is a plain case-sensitive substring test; ' Load', with its leading
               // space, also matches lines that the longer keywords already catch.
               if ( readLine.Contains( "Bytes Used" ) || 
                    readLine.Contains("Reloading db" ) ||  
                    readLine.Contains("Loading db" ) ||  
                    readLine.Contains(" Reload") ||
                    readLine.Contains(" Load" ) ||
                    readLine.Contains(" Unload" ) ||
                    readLine.Contains("Load Timer") ||
                    readLine.Contains("Lazy Load") ||
                    readLine.Contains("Lazy Reload") ||
                    readLine.Contains("Starting listening") )
               {
                  if ( ! readLine.Contains("Already Loaded") )
                     ConLogger.WriteLine(readLine);
               }
            }
            sr.Close();
         }
         Environment.Exit(0);
      }
   }
}
