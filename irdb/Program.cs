/*
 * Entry point that runs QueryCompiler.test; antlrTest parses each typed line with a fresh
 * InMemoryDatabase until an empty line is read.
 */
using irdb;
using System;

namespace irdb {
	class Program {

        static void antlrTest()
        {

            while (true)
            {
                String? input = Console.ReadLine();
                if ( input.Length == 0 ) { break; }

                InMemoryDatabase db = new InMemoryDatabase ();

                
                String output = "";
                String errors = "";
                // Only a null result counts as a parse error; the output and error text are not
                // shown.
                if ( db.parseQuery ( input, null, out output, out errors, null ) == null )
                {
                    ConLogger.WriteLine ( "Parse Error" );
                }
            }
        }

		static void Main(string[] args) {

            QueryCompiler.test (  );
		}
	}
}
