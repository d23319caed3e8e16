/*
 * Runs one SQL script at the same time on several clones of a database and checks that all copies
 * reach identical results at every breakpoint. Each MultiRuninstance holds a cloned database and a
 * thread running doWork, and acts as that clone's breakpoint handler. At a breakpoint an instance
 * captures sp_debug() output, raises its counter and spins. The loop in MultiRunTest.debugRun
 * waits until every instance is paused or finished, compares each capture with instance 0's and
 * decrements the counters to release them. Any error or mismatch ends the process with -10.
 */
using System;
using System.IO;
using System.Collections.Concurrent;
using System.Data.SqlClient;
using System.Threading;

using irdb;

namespace irdbTest
{
   public class MultiRuninstance : SQLBreakPointHandler 
   {
      /// <summary>
      /// Replaced by a clone of the loaded database in debugRun before the thread starts.
      /// </summary>
      public InMemoryDatabase db    = new InMemoryDatabase();
      public CancellationToken token = CancellationToken.None;
      public Thread            thread;
      /// <summary>
      /// Zero-based index, also used to choose the progress character.
      /// </summary>
      public int               instance;

      
      public InMemoryProgramContext context;
      public ConcurrentDictionary<string, ImpVar> vars;
      public InMemoryStatement nextStatement;
      /// <summary>
      /// Holds the latest sp_debug() capture at each breakpoint and, after the script finishes, the
      /// script's final table; debugRun compares these across instances.
      /// </summary>
      public InMemoryTable lastResult;

      /// <summary>
      /// finished, error and counter are written on this instance's thread and polled by the
      /// coordinating loop in debugRun.
      /// </summary>
      public bool finished = false;
      public bool error    = false;
      public String sql;

      /// <summary>
      /// True for the duration of handleBreakpoint; autoCallback returns its negation.
      /// </summary>
      public bool insideDebug=false;
      public int  counter = 0;

      public void doWork()
      {
         try
         {
            // A null table or an exception marks the instance as failed, and finished is set
            // either way, so the coordinator never waits on a thread that has stopped.
            InMemoryTable tab = db.execute( sql, token );
            if ( tab == null )
            {
               error = true;
            }
            else
            {
               lastResult = tab;
            }
         }
         catch (Exception e )
         {
            ConLogger.WriteLine( e.Message );
            error = true;
         }
         finished = true;
      }

      public void writeProgressChar()
      {
         // Maps the instance index to one character: 0-9 as digits, 10-35 as A-Z, 36-61 as a-z,
         // and '?' beyond that. For instance 12, 'A' - 10 + 12 gives 'C'.
         if (instance < 10)
            ConLogger.Write( instance );
         else if ( instance >= 10 && instance < 36 )
            ConLogger.Write((char)('A' - 10 + instance));
         else if ( instance >= 36 && instance < 62 )
            ConLogger.Write((char)('a' -36 + instance));
         else
            ConLogger.Write("?");
      }

      public bool autoCallback()
      {
         return ! insideDebug;
      }

      public int handleBreakpoint(InMemoryDatabase       db,     InMemoryProgramContext context, 
                                    ConcurrentDictionary<string,ImpVar> vars, InMemoryStatement nextStatement)
      {
         // The paused context, variables and next statement are kept so the coordinator can print
         // instance 0's next statement when it reports a failure.
         insideDebug = true;
         this.context = context;
         this.vars = vars;
         this.nextStatement = nextStatement;
         writeProgressChar();

         String errstr = null;
         String stepstr = null;
         // Captures the debug view of the paused program; this is the value the coordinator
         // compares across instances.
         lastResult  = db.execute("select * from sp_debug() as xyz ", vars, out errstr, out stepstr, true, context, context.token);
         if ( lastResult == null )
         {
            throw new Exception("Error trying to determine last result");
         }

         // Raising counter to 1 tells the coordinator this instance is paused; the coordinator
         // decrements it after comparing, which ends the spin below.
         Interlocked.Add( ref counter, 1 );
         while ( counter == 1 )
         {
            Thread.Yield();
            Thread.Sleep(2);
         }
         insideDebug = false;
         return InMemoryDatabase.BREAK_NEXT_STEP;
      }

   }
   public class MultiRunTest 
   {
      public static void debugRun( String fileName, String sqlFile, int noTimeToRun, CancellationToken token )
      {

         InMemoryDatabase db = new InMemoryDatabase(fileName, token);
         ConLogger.WriteLine("Database Loaded.");

         MultiRuninstance[] instances = new MultiRuninstance[noTimeToRun];
         

         String sql = File.ReadAllText( sqlFile );
         int i;
         for ( i = 0;  i < noTimeToRun; i++ )
         {
            instances[i]        = new MultiRuninstance();
            // Each instance runs on its own clone of the loaded database, and each clone reports
            // breakpoints to its own instance.
            instances[i].db     = InMemoryDatabase.clone(db);
            instances[i].db.breakpointHandler = instances[i];
            instances[i].thread = new Thread( instances[i].doWork);
            instances[i].sql    = sql;
            instances[i].token    = token;
            instances[i].instance = i;
         }

         int  k;
         for (k=0; k < noTimeToRun; k++ )
         {   
            // All instances are fully set up before any thread starts, so no thread runs with
            // missing sql or token.
            instances[k].thread.Start();
         }

         int howManyFinished;
         do
         {
            Thread.Yield();
            Thread.Sleep(2);
            int howManyWaiting = 0;
            int howManyErrors = 0;
            for ( int j=0; j < noTimeToRun; j++ )
            {
               // An instance counts as waiting when it is paused at a breakpoint (counter above 0)
               // or has finished; results are compared only once all instances are in one of these
               // states.
               if (instances[j].counter>0 || instances[j].finished)
               {
                  howManyWaiting++;
               }
               if (instances[j].error)
               {
                  howManyErrors++;
               }
            }

            if ( howManyErrors > 0 )
            {
               ConLogger.WriteLine("An error trying to execute the sql");
               // Only instance 0's next statement is shown as the place where the failure
               // happened.
               if ( instances[0].nextStatement != null  )
                  ConLogger.WriteLine( instances[0].nextStatement.ToString() );
               Environment.Exit(-10);
            }

            if ( howManyWaiting == noTimeToRun )
            {
               InMemoryTable lastResult= instances[0].lastResult;
               ConLogger.WriteLine("");

               for (int j=1; j < noTimeToRun; j++ )
               {
                   // Compare is first called with false; on a mismatch it is called again with
                   // true, and both tables are then printed as CSV.
                   if ( ! lastResult.Compare( instances[j].lastResult, false))
                   {
                     lastResult.Compare( instances[j].lastResult, true );
          
                     ConLogger.WriteLine("Inconsistency detected before step " + instances[0].nextStatement?.ToString() );
                     ConLogger.WriteLine("Thread 0 summary:");
                     ConLogger.WriteLine("_________________");
                     lastResult.displayCSV();

                     ConLogger.WriteLine("");
                     ConLogger.WriteLine("Thread " + j.ToString() + " summary:");
                     ConLogger.WriteLine("_________________");
                     instances[j].lastResult.displayCSV();
                     Environment.Exit(-10);
                  }
               }

               ConLogger.Write(".");
               // Decrementing every counter releases all paused threads to run on to their next
               // breakpoint or to the end of the script.
               for ( int j=0; j < noTimeToRun; j++ )
               {
                  Interlocked.Decrement( ref instances[j].counter );
               }
            }

            // The outer loop ends only when every thread has set finished.
            howManyFinished=0;
            for ( int j=0; j < noTimeToRun; j++ )
            {
               if (instances[j].finished)
               {
                  howManyFinished++;
               }
            }
         }  while ( howManyFinished != noTimeToRun );
               
         ConLogger.WriteLine("Program completed successfully.");
         // The reported row count is the one from instance 0's last result.
         ConLogger.WriteLine("And produced a table with " + instances[0].lastResult.rowCount.ToString() +" rows.");
      }

      public static void Run( String[] args , CancellationToken token )
      {
         if ( args.Length != 3 )
         {
            ConLogger.WriteLine("This subprogram takes three parameters.");
            ConLogger.WriteLine("The first is the name of the database file to load.");
            ConLogger.WriteLine("The second is the name of the SQL file to run.");
            ConLogger.WriteLine("The third is an integer equal to the number of instances to run.");
            Environment.Exit(-2);
         }

         try
         {
            // The third argument goes through Int32.Parse; a non-integer throws, and the catch
            // below reports it and exits with -2.
            debugRun( args[0],args[1], Int32.Parse(args[2]), token );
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
