/*
 * Cross-checks join handling against SQL Server. The first SELECT in a query file is parsed and
 * run on an IRDB database and on a SQL Server connection, and the sorted results are compared.
 * Each join in the query then receives every combination of the four join type values, and the
 * comparison is repeated for each variant. Failures set Environment.ExitCode and return;
 * checkQuery is the shared comparison step and logs its own errors.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Data;
using System.Data.SqlClient;
using System.Threading;

using irdb;

namespace irdbTest
{
   public class JoinTest
   {
      public static void Run( String[] args , CancellationToken token )
      {
         // Static setting, applied before any database is opened or SQL Server result is loaded in
         // this process; bit packing is switched off below for the same reason.
         InMemoryDatabase.PRESERVE_DECIMAL_DURING_IMPORT=true;
         if ( args.Length != 3 )
         {
            ConLogger.WriteLine(DBConfig.TestProg + " Join takes 3 parameters. It takes the query, and permutes the joins through all types and compares the outputs.");
            ConLogger.WriteLine("Param 1 is a file containing the query for testing.  ");
            ConLogger.WriteLine("Param 2 is an IRDB database file, to run the query against");
            ConLogger.WriteLine("Param 3 is a SQL Server Connection string to run the query against.");
            Environment.ExitCode = -1;
            return;
         }
         BitPack.enableBitPacking = false;
         String queryFile = args[0];
         String IRDBConn = args[1];
         String SQLConn = args[2];

         if ( ! File.Exists( queryFile ))
         {
            ConLogger.WriteLine("Query File " + queryFile + " does not exists");
            Environment.ExitCode = -1;
            return;
         }
         
         String strQuery = null;
         try
         {
            strQuery = File.ReadAllText( queryFile );
         }
         catch ( Exception x )
         {
            ConLogger.WriteLine("Encountered the following error while trying to open query file" + queryFile);
            ConLogger.WriteLine(x.Message);
            Environment.ExitCode = -1;
         }
         

         ConLogger.WriteLine("Opening Database " + IRDBConn);
         InMemoryDatabase db = null;
         try
         {
            db = new InMemoryDatabase(IRDBConn, token);
         }
         catch ( Exception x )
         {
            ConLogger.WriteLine("Encountered the following error while trying to open " + IRDBConn);
            ConLogger.WriteLine(x.Message);
            Environment.ExitCode = -1;
            return;
         }



         SqlConnection conn = null;
         try 
         {
            conn = new SqlConnection( SQLConn );
            conn.Open();
         }
         catch ( Exception x )
         {
            ConLogger.WriteLine("Encountered the following error while trying to connect to Sql Server");
            ConLogger.WriteLine(x.Message);
            Environment.ExitCode = -1;
            return;
         }

         // The query is only parsed here, not executed, so its first statement can be inspected
         // and its joins changed.
         InMemoryProgram parseProg = db.parseQuery( strQuery, null, out String errorStr1, out String stepStr1, new InMemoryProgramContext( db, token));
        

		 if ( parseProg == null || errorStr1.Length > 0 )
		 {
	       ConLogger.WriteLine("Failed to parse the query with following error");
	       ConLogger.WriteLine( errorStr1 );
           Environment.ExitCode = -1;
	       return;
		 }

         InMemoryQuery sampleQuery = null;

         if (parseProg.statements.Count >= 1)
         {
            InMemoryStatement st = parseProg.statements[0];
            if ( st.statementType != irdb.StatementType.SELECT)
            {
               ConLogger.WriteLine("First statement in query file needs to be a select statement");
               Environment.ExitCode = -1;
               return;
            }

            // Only the first query part is tested; any further parts are dropped with a notice.
            QueryList ql = st.getSelectStatement( 0 );
            sampleQuery = ql.getQuery0();
            if ( ql.getQueries().Count > 1)
            {
                ConLogger.WriteLine("Only first query part will be used");
            }

            ConLogger.WriteLine("Parsed the following as base query to test with:");
            ConLogger.WriteLine( sampleQuery.ToString() );
         }
         else
         {
            ConLogger.WriteLine("No queries detected in query File");
            Environment.ExitCode = -1;
            return;
         }


         // The unchanged query must already match before any join type is changed; if it doesn't,
         // checkQuery has already set the exit code and the run stops.
         if ( ! checkQuery( sampleQuery.ToString(), db, conn, token ))    
           return;

         ConLogger.WriteLine("Base Queries are the same");

         // The joins are copied from the set into an array so each can be addressed by index i
         // below; array order decides which two bits of k each join takes.
         HashSet<QueryJoin> aHash = sampleQuery.getQueryJoins();
         QueryJoin[] qJoinArray = System.Linq.Enumerable.ToArray( aHash );
         int nJoins = aHash.Count;

         // Each join needs 2 bits of the test number, so 12 joins already mean 24 bits and 4^12 =
         // 16,777,216 variants.
         if ( nJoins > 12 )
         {
            ConLogger.WriteLine("Base Query has more 12 joins, and  is too numerous to iterate through.");
            Environment.ExitCode = -10;
            return;
         }

         // Shifting 1 left by nJoins twice gives 4^nJoins; with 3 joins, 1 << 3 << 3 = 64
         // combinations, numbered 0 to 63.
         int maxTests = 1;
         maxTests <<= nJoins;
         maxTests <<= nJoins;


         for ( int k = 0; k < maxTests; k++ )
         {
            // Join i takes bits 2i and 2i+1 of k. For k = 6 (binary 0110) and two joins, join 0
            // gets 6 & 3 = 2 and join 1 gets (6 >> 2) & 3 = 1.
            for ( int i = 0, joinTypeBit=k; i < nJoins; i++, joinTypeBit = joinTypeBit >> 2 )
            {
               // The 2-bit value is cast directly to JoinType, so the enum values 0 to 3 are all
               // used.
               qJoinArray[i].setJoinType( (JoinType) (joinTypeBit & 0x3));
            }

            // The same SQL text goes to both engines; the first variant that differs stops the run
            // with the exit code checkQuery set.
            if ( ! checkQuery( sampleQuery.ToString(), db, conn, token ))    
               return;

            ConLogger.WriteLine(""); ConLogger.WriteLine("");
            ConLogger.WriteLine("Test " + k.ToString() + " passed." + sampleQuery.ToString() );
         }

         ConLogger.WriteLine("All join variations are the same");

         Environment.ExitCode = 0;
         
      }

      
      /// <summary>
      /// Runs one query on IRDB and on SQL Server, sorts both result tables and compares them. On
      /// failure it logs the problem, sets Environment.ExitCode and returns false: -1 for an
      /// execution or sort error, -10 for differing results.
      /// </summary>
      public static bool checkQuery( String query, InMemoryDatabase db, SqlConnection sqlConn , CancellationToken token)
      {
         InMemoryTable irdbResult = db.execute( query.ToString(), out String errorStr2, out String stepStr2, token);
	 
		 if ( irdbResult == null || errorStr2.Length > 0 )
		 {
	       ConLogger.WriteLine("The following error was returned executing the query against the irdb database.");
	       ConLogger.WriteLine( errorStr2 );
           Environment.ExitCode = -1;
	       return false;
		 }

         InMemoryTable sqlSrvResult = null;
          
         try
         { 
            // The SQL Server rows are loaded into an InMemoryTable named results001, so both sides
            // can use the same sort and Compare methods.
            sqlSrvResult = InMemoryTable.genInmemoryTable( "results001", sqlConn, query.ToString(), true, token); 
         }
         catch ( Exception e )
         { 
            ConLogger.WriteLine("Error occurred while running query against SQL Server.");
            ConLogger.WriteLine( e.Message );
            Environment.ExitCode = -1;
	       return false;
         }

         String err1 = null;
         String st1 = null;
         // Both sides are sorted with naturalSort first, so the two engines can return the same
         // rows in different orders and still compare equal.
         irdbResult.naturalSort( out err1, out st1 );
         if ( err1.Length > 0 )
         { 
            ConLogger.WriteLine("Error sorting results of IRDB Query");
            ConLogger.WriteLine( err1 );
            Environment.ExitCode = -1;
	       return false;
         }

         String err2a = null;
         String st2a = null;
         sqlSrvResult.naturalSort( out err2a, out st2a );
         if ( err2a.Length > 0 )
         {
            ConLogger.WriteLine("Error sorting results of Sql Query");
            ConLogger.WriteLine( err2a );
            Environment.ExitCode = -1;
	        return false;
         }

         if ( !irdbResult.Compare( sqlSrvResult ))
         {
             ConLogger.WriteLine("IRDB and Sql Server have different results executing for query " + query.ToString());
             Environment.ExitCode = -10;
	         return false;
         }

		 return true;
      }


    }
}
