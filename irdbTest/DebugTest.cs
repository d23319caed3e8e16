/*
 * Runs a SQL script file against a loaded InMemoryDatabase and opens an interactive console prompt
 * whenever the engine calls back at a breakpoint. debugRun loads the database, installs a
 * DebugTest instance as its breakpointHandler and executes the whole script. At each breakpoint
 * the engine passes handleBreakpoint the current context, the variables and the statement about to
 * run. At the prompt the user can continue, step, list variables, quit, or type any SQL, which
 * runs inside the paused program's context. Run checks the arguments and turns any exception into
 * exit code -2.
 */
using System;
using System.IO;
using System.Collections.Concurrent;
using System.Data;
using System.Data.SqlClient;
using System.Threading;

using irdb;

namespace irdbTest
{
   public class DebugTest : SQLBreakPointHandler
   {
      /// <summary>
      /// Constant false for this console handler; MultiRuninstance shows the other form of this
      /// flag, returning true while it is not inside a breakpoint.
      /// </summary>
      public bool autoCallback()
      {
         return false;
      }

      public int handleBreakpoint(InMemoryDatabase       db,     InMemoryProgramContext context, 
                                    ConcurrentDictionary<string,ImpVar> vars, InMemoryStatement nextStatement)
      {
         // USE statements are not echoed; every other paused statement is printed before the first
         // prompt.
         if ( nextStatement.statementType != irdb.StatementType.USE )
            ConLogger.WriteLine(nextStatement);

         // Repeats until a continue or step command returns a value to the engine; every other
         // input is executed and the prompt comes back.
         while (true)
         {
            ConLogger.Write("D>");
            String stat = Console.ReadLine();
            String stat2 = stat.Trim();
            if ( String.Compare( stat2, "C", StringComparison.OrdinalIgnoreCase ) == 0 ||
                 String.Compare( stat2, "CONTINUE", StringComparison.OrdinalIgnoreCase ) == 0 )
            {
               // Continue returns BREAK_NEXT_STEP while step below returns 1, so the two commands
               // differ only in the value the engine receives.
               return InMemoryDatabase.BREAK_NEXT_STEP;
            }
            else if (String.Compare(stat2, "V", StringComparison.OrdinalIgnoreCase) == 0 ||
                 String.Compare(stat2, "VARS", StringComparison.OrdinalIgnoreCase) == 0)
            {
               // V and VARS are rewritten into a query over sp_debug() filtered to names starting
               // with '@', then fall through to the shared execute call below.
               stat = "select * from sp_debug() as xyz where name like '@%'";
            }
            else if ( String.Compare( stat2, "S", StringComparison.OrdinalIgnoreCase ) == 0 ||
                 String.Compare( stat2, "STEP", StringComparison.OrdinalIgnoreCase ) == 0 )
            {
               return 1;
            }
            else if ( String.Compare( stat2, "QUIT", StringComparison.OrdinalIgnoreCase ) == 0 )
            {
               // QUIT ends the whole process at once with exit code -3 and never returns to the
               // engine.
               Environment.Exit( -3 );
            }
            String errstr = null;
            String stepstr = null;
            // The entered text runs with the paused program's variables, context and cancellation
            // token, so immediate-mode statements work against the script's own state.
            InMemoryTable tab = db.execute( stat, vars, out errstr, out stepstr, true, context, context.token );
            // An error message takes priority; otherwise a statement with no table prints its step
            // text, and a returned table is printed as CSV.
            if ( errstr.Length > 0 )
               ConLogger.WriteLine( errstr );
            else if ( tab == null && stepstr.Length > 0 )
               ConLogger.WriteLine( stepstr );
            else if ( tab != null )
               tab.displayCSV();
         }
      }

      public static void debugRun( String fileName, String sqlFile, CancellationToken token )
      {
         InMemoryDatabase db = new InMemoryDatabase(fileName, token );
         db.breakpointHandler = new DebugTest();
         ConLogger.WriteLine("Database Loaded.");

         String sql = File.ReadAllText( sqlFile );

         String errstr = null;
         String stepstr = null;
         // Breakpoints in the script fire during this call, so it blocks for as long as the user
         // stays at a prompt.
         InMemoryTable tab = db.execute( sql, null, out errstr, out stepstr, token );
         if ( errstr.Length > 0 )
         {
            ConLogger.WriteLine("Program encountered the following error:");  
            ConLogger.WriteLine( errstr );
            Environment.Exit(-2);
         }
         else
         {
            ConLogger.WriteLine("Program executed successfully, and returned a table with " + tab.rowCount.ToString() +" rows.");

         }
      }

      public static void Run( String[] args , CancellationToken token )
      {
         // Any argument count other than two prints the usage text and exits with -2.
         if ( args.Length != 2 )
         {
            ConLogger.WriteLine("This subprogram takes two parameters.");
            ConLogger.WriteLine("The first is the name of the database file to load.");
            ConLogger.WriteLine("The second is the name of the SQL file to run.");
            ConLogger.WriteLine("Use the BREAKPOINT statement, within the SQL Script file, to return to immediate mode.");
            ConLogger.WriteLine("When a breakpoint is hit. C+Enter to Continue, S+Enter to Step,V+Enter to see context info");
            ConLogger.WriteLine("Or enter a sql statement to be run in immediate mode.");
            Environment.Exit(-2);
         }

         try
         {
            debugRun( args[0], args[1], token );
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
