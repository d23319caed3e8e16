/*
 * Keeps a parsed query as a template along with its expected parameter count, and runs copies of
 * it. Each call clones the template before substituting views, and for execution also parameters,
 * so the template is never altered and can be reused. The copy's subqueries are compiled and the
 * copy is then handed to the database to execute.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Antlr4.Runtime;


namespace irdb
{
    public class PreparedQuery
    {
        public QueryList? templateQuery = null;
        public int noParams = 0;

        public PreparedQuery ( QueryList queryList, int noParams )
        {
            templateQuery = queryList;
            this.noParams = noParams;

        }

        public InMemoryTable? generateOutputFormat ( InMemoryDatabase db, out String errors, out String debugText, CancellationToken token )
        {
            // First we need a copy of the prepared query - a template

            QueryList tempQ = QueryList.Clone ( templateQuery );

            // Views are expanded on the copy, from the database's stored views, before
            // compilation.
            tempQ.substituteViews ( db.storedViews );

            // The copy is set up for metadata output before compiling, and no parameters are
            // substituted on this path.
            tempQ.setupMetadataOutput ();

            errors = tempQ.compileSubqueries ( db, out debugText, token );

            if ( errors.Length > 0 )
            {
                return null;
            }

            InMemoryTable table = db.execute ( tempQ, tempQ.ToString () , out errors, out debugText, true, token );

            return table;

            
        }

        // Substitutes the parameters into the template query.

        public InMemoryTable? substituteParams ( InMemoryDatabase db,  List<QueryParam> paramList, out String errors, out String debugText, CancellationToken token)
        {
            errors = "";
            debugText = "";

            if ( templateQuery == null )
            {
                errors = "No valid prepared query found";
                return null;
            }

            // Check we have the right no of parameters

            if ( paramList.Count != noParams )
            {
                errors = "Could not execute statement. Expecting " + noParams + " parameters(s). Received " + paramList.Count +" parameters(s).";
                return null;
            }

    
            // actualParams counts the substitutions actually made in the copy. A mismatch means
            // the query's placeholders do not match noParams even though the caller passed the
            // expected number of values.
            int actualParams = 0;
            QueryList tempQ = QueryList.Clone ( templateQuery );

            tempQ.substituteViews ( db.storedViews );

            tempQ.substituteParams ( paramList, ref actualParams );

            if ( actualParams != noParams )
            {
                errors = "Error substituting parameters. Mismatch found.";
                return null;
            }

            debugText = debugText + "Query After Subst: " + tempQ.ToString ();

            errors = tempQ.compileSubqueries ( db, out debugText, token );

            if ( errors.Length > 0 )
            {
                return null;
            }

            ConLogger.WriteLine(tempQ.ToString());


            // The executed text is the copy after view and parameter substitution.
            return db.execute ( tempQ, tempQ.ToString(), out errors, out debugText, true, token );
        }
    }
}
