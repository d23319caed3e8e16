using System;
using System.Collections.Concurrent;
using System.Data.SqlClient;
using System.Threading;

using irdb;

namespace irdbTest
{
   public class DecompileTest
   {
      public static void decompileAndCompare( String fileName,  CancellationToken token )
      {
         
         InMemoryDatabase db = new InMemoryDatabase(fileName, token );

         String[] tableNames = db.getTableNames();
         
         // The timers wrap only the two conversion calls, one start/stop pair per table, so
         // comparison time is not counted.
         irdb.Timer decompileTimer = new irdb.Timer("Decompiling");
         irdb.Timer compileTimer   = new irdb.Timer("Compiling");
         foreach ( String name in tableNames )
         {
            InMemoryTable table = db.getTable( name );
            // A null result is reported as a possible view and skipped rather than treated as a
            // failure.
            if ( table == null )
            {
              
               ConLogger.WriteLine("Could not find " + name + " as a table. It might be a view" );
            }
            else
            {

               decompileTimer.start();
               InMemoryTable newTable = InMemoryTable.decompileTable( table, token );
               decompileTimer.stop();

               compileTimer.start();
               newTable.compileTable();
               compileTimer.stop();

               if ( table.Compare( newTable ))
               {
                  ConLogger.WriteLine("" );
                  ConLogger.WriteLine( name + " is the Same");
               }
               else
               {
                  ConLogger.WriteLine("" );
                  ConLogger.WriteLine(name + " is different");
                  // A single differing table stops the run; later tables are not checked.
                  Environment.Exit(-1);
               }
            }
         }

         decompileTimer.displayTimings();
         compileTimer.displayTimings();
      }

      public static void Run( String[] args , CancellationToken token )
      {
         // Exactly one argument, the database file name, is required; anything else exits with -2.
         if ( args.Length != 1 )
         {
            ConLogger.WriteLine("This subprogram takes one parameter. THe name of the irdb file to decompile and recompile to test.");
            Environment.Exit(-2);
         }

         try
         {
            DecompileTest.decompileAndCompare( args[0],token);
         }
         catch (Exception e)
         {
            ConLogger.WriteLine(e.Message);
            Environment.Exit(-2);
         }
         Environment.Exit( 0 );
      }
   }
}
