using System;

namespace irdb
{
    /// <summary>Error raised while building the program objects from the SQL parse; its message is shown to the user.</summary>
    public class CustomParseException : Exception
    {
        public CustomParseException(string message) : base(message)
        {
        }
    }

    /// <summary>Failure generating, compiling or running the code that constructs a joined column.</summary>
    public class JoinCodeGenException : Exception
    {
        public string debugText;
        /// <summary>
        /// Set by the thrower. No constructor passes it to Exception, so InnerException stays null
        /// and ToString appends this field itself.
        /// </summary>
        public Exception innerException;

        public JoinCodeGenException(string message) : base(message)
        {
        }

        public override string ToString()
        {
            string ret = base.ToString();
            if (innerException != null)
                ret += Environment.NewLine + "Inner Exception: " + innerException.ToString();
            return ret;
        }
    }
}
