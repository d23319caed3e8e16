/*
 * Checks that saving and reloading a database keeps it intact. The database named in the single
 * argument is loaded, saved to a temporary file beside it, loaded again from that copy and
 * compared with the original. Failures set Environment.ExitCode (-1 usage, -2 mismatch, -3
 * exception) instead of exiting, so the temporary file is still deleted at the end.
 */
using System;
using System.IO;
using System.Threading;

using irdb;

namespace irdbTest
{
   public class IORegressionTest
    {
      public static void Run( String[] args , CancellationToken token )
      {
         if ( args.Length != 1 )
         {
            ConLogger.WriteLine(DBConfig.TestProg + " Takes 1 Param ");
            ConLogger.WriteLine("Param 1 is the name of the " + DBConfig.FileExt + " to test." );
            Environment.ExitCode = -1;
            return;
         }

         String name = args[0];
         ConLogger.WriteLine("Reading Original File");
         InMemoryDatabase db = new InMemoryDatabase(name, token);


         // The random chunk gives the copy a name that differs from the source file and from
         // copies made by other runs in the same directory.
         String tmpName = name + "." + Util.RandomFileChunk() + ".tmp";

         try
         {
            ConLogger.WriteLine("Saving Copy of File");
            db.save( tmpName, token );
            ConLogger.WriteLine("Reading Copy of File");
            InMemoryDatabase newDB = new InMemoryDatabase(tmpName, token);
         
            ConLogger.WriteLine("Compariing....");
            if ( db.Compare( newDB ))
            {
               ConLogger.WriteLine("Database is the same after saving and reloading");
            }
            else
            {
               ConLogger.WriteLine("Error. Change in Structure detected.");
               Environment.ExitCode = -2;
            }
         }
         catch (Exception e )
         {
            ConLogger.WriteLine("Exception occurred");
            ConLogger.WriteLine(e.Message);
            ConLogger.WriteLine(e.StackTrace);
            Environment.ExitCode = -3;
         }

         // Reached on success, mismatch and exception alike; the existence check covers a save
         // that failed before creating the file.
         if ( File.Exists( tmpName ))
         {
            File.Delete( tmpName );
         }
      }
   }
}
