/*
 * Provides an interactive debugger for IMP scripts. Run passes its arguments and an ImpDebugTest
 * handler to irdbImport.Program.Main, which runs the script and calls handleBreakpoint at each
 * breakpoint. At the prompt the user can continue, step, list the program's variables, quit, or
 * run SQL by prefixing it with '!'. Any other line is parsed as an IMP program and executed as a
 * child program. The child is given the paused program's database, connections, variables, output
 * file and cancellation. The loop only exits on continue or step.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Data.SqlClient;
using Antlr4.Runtime;
using Antlr4.Runtime.Misc;

using irdb;
using irdb.import;
using irdbImport;

namespace irdbTest
{
   public class ImpDebugTest:ImpBreakpointHandler
   {
      public bool autoCallback()
      {
         return false;
      }
      public int handleBreakpoint(ImpProgram context)
      {
         while (true)
         {
            ConLogger.Write("D>");
            // Input is trimmed once, so command matching and the '!' prefix test both ignore
            // surrounding spaces.
            String stat = Console.ReadLine().Trim();
            if ( String.Compare( stat, "C", StringComparison.OrdinalIgnoreCase ) == 0 ||
                 String.Compare( stat, "CONTINUE", StringComparison.OrdinalIgnoreCase ) == 0 )
            {
               return InMemoryDatabase.BREAK_NEXT_STEP;
            }
            else if ( String.Compare( stat, "V", StringComparison.OrdinalIgnoreCase ) == 0 ||
                 String.Compare( stat, "VARS", StringComparison.OrdinalIgnoreCase ) == 0 )
            {
               foreach (KeyValuePair<string, ImpVar> entry in context.variables )
               {
                  // A null variable prints as nothing after the equals sign.
                  String varStr = entry.Value.isNull() ? "" : entry.Value.getValue().ToString();
                  ConLogger.WriteLine( entry.Key + "=" + varStr );
               }
            }
            else if ( String.Compare( stat, "S", StringComparison.OrdinalIgnoreCase ) == 0 ||
                 String.Compare( stat, "STEP", StringComparison.OrdinalIgnoreCase ) == 0 )
            {
               // Step returns 1 where continue returns BREAK_NEXT_STEP; the caller decides what
               // each value means.
               return 1;
            }
            else if ( String.Compare( stat, "QUIT", StringComparison.OrdinalIgnoreCase ) == 0 )
            {
               Environment.Exit( -3 );
            }
            else if ( String.Compare( stat.Left( 1 ), "!", StringComparison.OrdinalIgnoreCase ) == 0 )
            {
               String       errstr = null;
               String       stepstr = null;
               InMemoryTable tab    = context.db.execute( stat.Right(stat.Length-1), context.variables, out errstr, out stepstr, true, context.cancellationToken );
               if ( errstr.Length > 0 )
                  ConLogger.WriteLine( errstr );
               else if ( tab != null )
                  tab.displayCSV();
            }
            else
            {
               // Any other input is treated as IMP source and goes through the generated lexer and
               // parser.
               String impLine = stat;
               try
               {
                  irdb.import.irdbimport4Parser parser = new irdb.import.irdbimport4Parser( 
                     new CommonTokenStream(
                          new irdb.import.irdbimport4Lexer( new AntlrInputStream( impLine ))));
                  // Parse failures that surface as ParseCanceledException are reported as parse
                  // errors by the first catch below; other exceptions reach the general catch.
                  parser.ErrorHandler = new MyBailErrorStrategy();

                  ImpProgram       prog     = parser.parseProgram().prog;
                  if ( prog != null )
                  {
                     // The child is given the paused program's output file, connections, database,
                     // variables and cancellation source, and is marked as a child program before
                     // it executes.
                     prog.outputfile          = context.outputfile;
                     prog.connections         = context.connections;
                     prog.db                  = context.db;
                     prog.variables           = context.variables;
                     prog.childProgram        = true;
                     prog.cts                 = context.cts; 
                     prog.cancellationToken   = context.cancellationToken; 
                     prog.execute();
                  }    

                  if ( prog.ExitValue < 0 || prog.ErrorDescription.Length > 0  )
                      ConLogger.WriteLine( prog.ErrorDescription );
               }
               catch (ParseCanceledException e)
               {
                  ConLogger.WriteLine( "Error parsing statement.\n" + e.Message );
               }
               catch (Exception e)
               { 
                  ConLogger.WriteLine( e.ToString() );
                  ConLogger.WriteLine( "Exception caught trying to run SCRIPTEXEC" );                  
               }
               
            }
         }
      }


      public static void impDebugRun( String [] args  )
      {
         ImpDebugTest handler = new ImpDebugTest();
         // Main runs the whole IMP script; handler is the object it receives for breakpoint
         // callbacks.
         irdbImport.Program.Main( args, handler );
      }

      public static void Run( String[] args)
      {
         // With no arguments, usage is printed and the process exits with -2; the first argument
         // is the .IMP file and any further arguments are passed through.
         if ( args.Length == 0)
         {
            ConLogger.WriteLine("This subprogram at least one parameter.");
            ConLogger.WriteLine("The parameter is the name of the .IMP file to run.");
            ConLogger.WriteLine("Additional parameters are pass through parameters for .IMP File.");
            ConLogger.WriteLine("Use the BREAKPOINT statement, within the IMP Script file, to return to immediate mode.");
            ConLogger.WriteLine("When a breakpoint is hit. C+Enter to Continue, S+Enter to Step,V+Enter to see context info");
            ConLogger.WriteLine("Or enter a Imp statement to be run in immediate mode.");
            ConLogger.WriteLine("Or enter a sql statement to be run in immediate mode prefixed with !");
            Environment.Exit(-2);
         }

         try
         {
            impDebugRun( args  );
         }
         catch (Exception e)
         {
            ConLogger.WriteLine(e.Message);
            Environment.Exit(-2);
         }
         // Exits with whatever ExitCode the script run left set, rather than a fixed 0.
         Environment.Exit( Environment.ExitCode );
      }
   }
}
