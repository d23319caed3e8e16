/*
 * Carries a SQL parse error message and keeps a private copy alongside the base message.
 */
using Antlr4.Runtime;

namespace irdb;

public class SQLParseException : Exception
{
    private readonly string
        message;

    public SQLParseException(string errMessage) : base(errMessage)
    {
        message = errMessage;
    }
}
