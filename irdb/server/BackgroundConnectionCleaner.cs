using System;
using System.Threading;

namespace irdb.server
{
    /// <summary>
    /// Background thread started by ServerClient.start(). With autokill=N (minutes) in the ini file it
    /// cancels and removes, every few seconds, the connections whose killable operation has been running
    /// longer than N minutes (ServerClient.autokillConnections). autokill=0 (the default) turns it off.
    /// Connections idle between commands are closed by the socket timeout (client_timeout) in
    /// ServerClient itself. The thread ends when the server has finished.
    /// </summary>
    public class BackgroundConnectionCleaner
    {
        private const int SLEEP_MILLISECONDS = 5000;

        private ServerConfig config;
        private ServerClient server;
        private Thread thread;

        public BackgroundConnectionCleaner(ServerConfig config, ServerClient server)
        {
            this.config = config;
            this.server = server;
        }

        public void start()
        {
            // Zero or a negative value starts no thread, and the running flag is not touched.
            if (config.autokill <= 0)
            {
                return;
            }
            ConLogger.WriteLine("Autokill set to " + config.autokill + " minutes.");
            thread = new Thread(run);
            // A background thread does not keep the process alive on shutdown.
            thread.IsBackground = true;
            thread.Name = "BackgroundConnectionCleaner";
            InMemoryDBHost.backGroundConnectionCleanerIsRunning = true;
            thread.Start();
        }

        private void run()
        {
            while (!server.isFinished())
            {
                // Any exception is logged and the loop goes on, so one failed pass does not stop
                // later checks.
                try
                {
                    server.autokillConnections(config.autokill);
                }
                catch (Exception e)
                {
                    ConLogger.WriteLine(DateTime.Now.ToString() + " BackgroundConnectionCleaner: " + e.Message);
                }
                Thread.Sleep(SLEEP_MILLISECONDS);
            }
            // Reset only when the loop ends because the server has finished.
            InMemoryDBHost.backGroundConnectionCleanerIsRunning = false;
        }
    }
}
