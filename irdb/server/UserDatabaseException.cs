using System;

namespace irdb.server
{
    /// <summary>
    /// Exception class for error scenarios while executing user database requests.
    /// </summary>
    public class UserDatabaseException : Exception
    {
        /// <summary>
        /// Constructs a UserDatabaseException object with a generic error.
        /// </summary>
        public UserDatabaseException() : base() { }

        /// <summary>
        /// Creates a UserDatabaseException object with a given message.
        /// </summary>
        /// <param name="message">A message describing the error</param>
        public UserDatabaseException(string message) : base(message) { }
    }
}
