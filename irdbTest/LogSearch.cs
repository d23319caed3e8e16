/*
 * Prints every line containing a given substring from all .log files in a directory, announcing
 * each file before its matches. Files are visited in sorted name order and opened with
 * FileShare.ReadWrite, so logs still being written by another process can be searched. A wrong
 * argument count or a missing directory exits with -2; a finished search exits with 0.
 */
using System;
using System.IO;
using System.Threading;

using irdb;

namespace irdbTest
{
   public class LogSearch
   {


      public static void Run(String[] args, CancellationToken token)
      {
         if ( args.Length != 2 )
         {
             ConLogger.WriteLine("This subprogram takes two parameters.");
            ConLogger.WriteLine("The first is the directory of the log files to search.");
            ConLogger.WriteLine("The second is a string to search for within the log files");
            Environment.Exit(-2);
         }
         String directory = args[0];
         String search = args[1];
         if (! Directory.Exists( args[0] ))
         {
            ConLogger.WriteLine("Directory " + args[0] + " does not exist");
            Environment.Exit(-2);
         }

         String[] logFile = Directory.GetFiles(directory, "*.log" );
         // GetFiles promises no order, so sorting keeps the file order repeatable.
         Array.Sort( logFile );
         foreach ( String aFile in logFile )
         {
            ConLogger.WriteLine("Processing file " + aFile);
      
            StreamReader sr = new StreamReader(new FileStream( aFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite ));

            while (!sr.EndOfStream)
            {
               string readLine = sr.ReadLine();

               // string.Contains compares ordinally and is case-sensitive, so the search text must
               // match exactly.
               if ( readLine.Contains( search ))
               {
                  ConLogger.WriteLine(readLine);
               }
            }
            sr.Close();
         }
         Environment.Exit(0);
      }
   }
}
