/*
 * Extracts logged SQL statements from one log file into a new single-table database. A line that
 * starts with the timestamp prefix from the third argument and contains 'Execute SQL' opens a
 * query. The text after that marker, plus every following line, is collected until a line that
 * looks like ordinary log output closes it. Each closed query is printed and stored as a row of
 * date, database name and query text. The rows form a table named queries, saved as queries.irdb
 * in the directory from the second argument.
 */
using System;
using System.IO;
using System.Threading;
using System.Text;
using irdb;

namespace irdbTest
{
   public class LogQueryExtract
   {
      public static void Run(String[] args, CancellationToken token)
      {
         if ( args.Length != 3 )
         {
             ConLogger.WriteLine("This takes three parameters.");
            ConLogger.WriteLine("The first is the the log files to search.");
            ConLogger.WriteLine("The second is the irdb data dir");
            ConLogger.WriteLine("The third is a timestamp search string irdb data dir");
            Environment.Exit(-2);
         }
         InMemoryDatabase db = new InMemoryDatabase();
         InMemoryTable table = new InMemoryTable();

         // The three columns are filled together, one value each per query, so row i of every
         // column belongs to the same query.
         InMemoryColumn<string> dateColumn  = new InMemoryColumn<string> {};
         dateColumn.setDataType("System.String");
         InMemoryColumn<string> dbColumn    = new InMemoryColumn<string> {};
         dbColumn.setDataType("System.String");
         InMemoryColumn<string> queryColumn = new InMemoryColumn<string> {};
         queryColumn.setDataType("System.String");

         String fileName = args[0];
         String irdbDir  = args[1];
         String timestampSearch = args[2];

         if (!File.Exists(args[0]))
         {
            ConLogger.WriteLine("File " + args[0] + " does not exist");
            Environment.Exit(-2);
         }

         int queryCounter = 1;

         ConLogger.WriteLine("Processing file " + fileName);
         using ( StreamReader sr = new StreamReader( fileName ))
         {
            String database = "";
            String date     = "";

            StringBuilder queryBuilder = new StringBuilder();

            bool foundQuery = false;
            // The loop also keeps going after the end of the stream while a query is still open;
            // it then feeds the sentinel line 'The End', which closes and stores the last query.
            while (!sr.EndOfStream || foundQuery)
            {
               String readLine = sr.EndOfStream ? "The End" : sr.ReadLine();

               if ( foundQuery )
               {
                  // A line closes the open query when it starts a new timestamped entry or matches
                  // one of the known log message patterns; that line is not added to the query
                  // text. The last test needs both 'System' and 'Exception', because && binds
                  // tighter than ||.
                  if ( readLine.StartsWith(timestampSearch) || 
                       readLine.StartsWith("Handling new Connection") ||
                       readLine.StartsWith("Command Processed") ||
                       readLine.StartsWith("Parsing Timer") ||
                       readLine.Contains("Timer") ||
                       readLine.Contains("Constructing column") ||
                       readLine.Contains("Command Processed") ||
                       readLine.Contains("Handling new Connection") ||
                       readLine.Contains("Waiting on Task") ||
                       readLine.Contains("Finished Wait") ||
                       readLine.Contains("Found cacheable Function") ||
                       readLine.StartsWith("Client Disconnected.") ||
                       readLine.StartsWith("Dropping Temp Table")  ||
                       readLine.Contains("WindowsServer")  ||
                       readLine.Contains("tag=")  ||
                       readLine.StartsWith("The End") ||
                       readLine.Contains("System.IO.IOException") ||
                       readLine.Contains("System") && readLine.Contains("Exception") )
                  {
                     dateColumn.Add( date, false );
                     dbColumn.Add( database, false);
                     String tmp = queryBuilder.ToString();
                     queryColumn.Add( tmp, false );
                     Console.WriteLine("Found Query " + queryCounter.ToString() + " " + database);
                     queryCounter++;

                     Console.WriteLine( tmp );
               
                     // Clearing foundQuery here lets a closing line that is itself an 'Execute
                     // SQL' line open the next query in the check further down, in the same pass.
                     foundQuery = false;
                     database = "";
                     date = "";
                     queryBuilder.Clear();
                  }
               }

               if ( foundQuery )
               {
                  // Continuation lines are joined to the query text with CRLF line breaks.
                  queryBuilder.Append("\r\n");
                  queryBuilder.Append( readLine );
               }

               if (readLine.StartsWith(timestampSearch) && readLine.Contains("Execute SQL"))
               {
                  // idxs > 0 requires at least one character before the marker, where the date and
                  // database name are read from.
                  int idxs = readLine.IndexOf( "Execute SQL" );
                  if ( idxs > 0 )
                  {
                     date = "";
                     queryBuilder.Clear();
                     // 11 is the length of 'Execute SQL', so the query text starts right after the
                     // marker.
                     queryBuilder.Append( readLine.Substring( idxs + 11 ));
                     foundQuery = true;
                     // The text before the marker, minus the character just before it, is split at
                     // its last space. For 'T1 12 mydb Execute SQL select 1' this gives database
                     // 'mydb', date 'T1 12' and query text ' select 1'.
                     String tmp =  readLine.Substring( 0, idxs-1).Trim();
                     int idx2 = tmp.LastIndexOf(" ");
                     // With no space in that prefix, database and date stay empty for this query.
                     if ( idx2 > 0   )
                     {
                        database = tmp.Substring( idx2+1 );
                        date = tmp.Substring(0,idx2);
                     }
                  }
               }
               
            }
         }

         table.addColumn( "DateColumn" , "System.String", dateColumn, -1);
         table.addColumn( "Database"   , "System.String", dbColumn, -1);
         table.addColumn( "Query"      , "System.String", queryColumn, -1);
         // The columns are attached and the table compiled only after the whole file has been
         // read; the table is then named and added to the empty database.
         table.compileTable();

         table.setTableName( "queries" );
         db.add( "queries", table );

         db.save( Path.Combine( irdbDir, "queries.irdb" ));


         Environment.Exit(0);
      }

   }
}
