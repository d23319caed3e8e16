using System;

namespace irdb
{
    /// <summary>The file does not start with the database magic number.</summary>
    public class NotIRDBFileException : Exception
    {
        /// <summary>
        /// Only a message is kept: there is no inner exception and no file name.
        /// </summary>
        public NotIRDBFileException(string message) : base(message)
        {
        }
    }

    /// <summary>The save file has a format version this library cannot read.</summary>
    public class InvalidVersionException : Exception
    {
        public InvalidVersionException(string message) : base(message)
        {
        }
    }
}
