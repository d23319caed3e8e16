/*
 * Makes ANTLR error handling fail fast. The first syntax error is logged with its position and
 * then aborts the parse with an exception, and subrules never resynchronise.
 */
using Antlr4.Runtime;
using Antlr4.Runtime.Misc;
using System;
using System.Linq;

namespace irdb
{
    public class MyBailErrorStrategy : DefaultErrorStrategy
    {

        public override void Recover(Parser recognizer, RecognitionException e)
        {
            IToken t = recognizer.CurrentToken;

            String msg = "An error occurred parsing the import file";
            if (t != null)
            {
                // The position comes from the parser's current token, so it is left out when there
                // is none.
                msg += " at Line " + t.Line + " char " + t.Column +  " at input '" + t.Text + "'";
            }

            irdb.ConLogger.WriteLine(msg);

            throw new ParseCanceledException(e.ToString());
        }

        public override IToken RecoverInline(Parser recognizer)
        {
            throw new InputMismatchException(recognizer);
        }

        /**
         * Make sure we don't attempt to recover from problems in subrules.
         */
        public override void Sync(Parser recognizer)
        {
        }

    }
}
