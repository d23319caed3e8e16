using System;
using System.Net.Sockets;
using System.Threading;

namespace irdb.server
{
    /// <summary>
    /// The state of one authenticated client connection. ServerClient creates one per socket after the
    /// authentication step, keeps it in its connections dictionary while the socket lives, updates it on
    /// every command, and uses it to count the queries running on a database (countActiveConnections),
    /// to kill a running operation (cts) and to list the connections (InformationSchema.GetConnections).
    /// </summary>
    public class ServerConnection
    {
        public long connectionID;

        /// <summary>Cancelled by KILL_CONNECTION_BY_ID/_BY_TAG and autokill; its Token is passed to every operation.</summary>
        public CancellationTokenSource cts;

        public DateTime initialConnectionTime;
        public DateTime commandStart;
        public DateTime commandEnd;

        /// <summary>true while the connection waits for its next command (so it cannot be killed).</summary>
        public bool isBlocked;

        /// <summary>
        /// The empty strings and -1 below are the values a connection holds until its first command
        /// sets them.
        /// </summary>
        public string username = "";
        public Socket socket;

        public InMemoryProtocol lastProtocol;
        public string lastDatabase = "";
        public long lastDatabaseIdentifier = -1;
        public string lastSQL = "";
        public string lastStatement = "";
        public string lastCursor = "";
        public string lastTag = "";

        /// <summary>The parameters of the last command: the parameter dictionary, or the bind values as text.</summary>
        public object lastParams;

        public ServerConnection(bool createCancellationTokenSource)
        {
            // Without it cts stays null, so there is no Token to cancel.
            if (createCancellationTokenSource)
            {
                cts = new CancellationTokenSource();
            }
            // All three times are UTC. Until the first command, commandStart and commandEnd equal
            // the connection time.
            initialConnectionTime = DateTime.UtcNow;
            commandStart = initialConnectionTime;
            commandEnd = initialConnectionTime;
        }
    }
}
