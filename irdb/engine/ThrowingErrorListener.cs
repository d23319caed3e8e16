using Antlr4.Runtime;
using Antlr4.Runtime.Misc;

namespace irdb
{
    /// <summary>
    /// ANTLR error listener that turns the first syntax error into a ParseCanceledException,
    /// so a parse stops at once (used with BailErrorStrategy). The recognition exception, if any,
    /// travels as InnerException so callers can report the offending token.
    /// </summary>
    public class ThrowingErrorListener : BaseErrorListener
    {
        public static readonly ThrowingErrorListener INSTANCE = new ThrowingErrorListener();

        public override void SyntaxError(IRecognizer recognizer, IToken offendingSymbol, int line, int charPositionInLine, string msg, RecognitionException e)
        {
            throw new ParseCanceledException("line " + line.ToString() + ":" + charPositionInLine.ToString() + " " + msg, e);
        }
    }
}
