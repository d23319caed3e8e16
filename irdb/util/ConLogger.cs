using System;

namespace irdb
{
    /// <summary>
    /// The log writer every part of irdb prints through. It writes to Console.Out, so a program
    /// that redirects the console (the server console installs a LogFileStreamWriter with
    /// Console.SetOut) sends all of irdb's output to its log. A failing log write never stops the caller.
    /// </summary>
    public static class ConLogger
    {
        /// <summary>
        /// One lock serves both Write and WriteLine, so output from different threads is never
        /// interleaved within a single call.
        /// </summary>
        private static readonly object writeLock = new object();

        public static void WriteLine(string msg)
        {
            lock (writeLock)
            {
                try
                {
                    // Any exception from the writer is swallowed. The caller never sees it, and
                    // the message is lost without notice.
                    Console.Out.WriteLine(msg);
                }
                catch (Exception)
                {
                }
            }
        }

        public static void WriteLine(object msg)
        {
            // A null message logs an empty line instead of throwing.
            WriteLine(msg == null ? "" : msg.ToString());
        }

        public static void Write(string msg)
        {
            lock (writeLock)
            {
                try
                {
                    Console.Out.Write(msg);
                }
                catch (Exception)
                {
                }
            }
        }

        public static void Write(object msg)
        {
            Write(msg == null ? "" : msg.ToString());
        }
    }
}
