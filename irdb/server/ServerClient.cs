/*
 * Runs the server's network front end. start performs plug-in, certificate and storage setup in a
 * fixed order, starts the background cleaners and an optional HTTP listener, then blocks accepting
 * TCP clients until closeSocket sets stopped and stops the listeners. Each TCP client gets its own
 * thread in handleSocket, which authenticates, registers a ServerConnection in the shared
 * connections map, and loops over framed binary commands run against the shared InMemoryDBHost.
 * handleHttp maps a login to a bearer token and connection, then runs a subset of those commands.
 * killConnection and autokillConnections cancel a busy connection's token and drop it from the
 * map.
 */
using System;
using System.Collections.Generic;
using System.Net.Security;
using System.Net.Sockets;
using System.Threading;
using System.Security.Cryptography.X509Certificates;
using System.Collections.Concurrent;
using System.Reflection;
using irdb;
using irdb.io;
using System.Security.Authentication;
using System.IO;
using System.Text;
using System.Security.Principal;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.Emit;
using System.Data;
using System.Net;

namespace irdb.server
{
    /// <summary>
    /// One instance serves every client. Accept threads, per-client handler threads, per-request
    /// HTTP threads and the background cleaners created in start all share its connections map,
    /// token map and database host. Any member reachable from a handler thread can therefore be
    /// called by several threads at once. The flags stopped and finished are plain fields: start
    /// and closeSocket write them, and the accept loops and isFinished read them.
    /// </summary>
    public class ServerClient
    {
        /// <summary>
        /// Set once by the constructor. start reads ports, feature switches, plug-in assembly names
        /// and the data directory from it. The handlers use it for password checks, resolving a
        /// cleaned database name to a file location per user, per-user data directories and the
        /// license check that runs before queries.
        /// </summary>
        private ServerConfig config;

        /// <summary>
        /// Holds every loaded and temp database. It is handed to the garbage cleaner in start and
        /// used by every command handler. Its loadedFileSizeTally field is also read and written
        /// here, after loads and transfers, to decide when to force a garbage collection.
        /// </summary>
        public InMemoryDBHost dbs = new InMemoryDBHost();

        /// <summary>
        /// Created in start only after every setup step has succeeded. closeSocket stops it, which
        /// makes the blocking AcceptTcpClient in start throw and the accept loop end. Any exception
        /// from Stop is caught and logged inside closeSocket.
        /// </summary>
        private TcpListener tcpListener;

        /// <summary>
        /// Created only when config.enable_http is set and stays null otherwise. That is why
        /// closeSocket checks it for null before calling Stop.
        /// </summary>
        private HttpListener httpListener;

        // the bearer tokens handed out by /login, each to the connection it opened
        private ConcurrentDictionary<string, long> httpTokens = new ConcurrentDictionary<string, long>();

        /// <summary>
        /// Maps the first URL path segment of an HTTP request to the protocol value that handleHttp
        /// switches on. For example, a request to /execute/... runs EXECUTE. The dictionary uses
        /// the default comparer, so the lookup is exact and case sensitive: /Execute gets a 404.
        /// Only these twelve names are reachable over HTTP. execute can later become
        /// EXECUTE_WITH_TAG when its form body carries a tag.
        /// </summary>
        private static Dictionary<string, InMemoryProtocol> httpCommands = new Dictionary<string, InMemoryProtocol>()
        {
            { "load", InMemoryProtocol.LOAD }, { "reload", InMemoryProtocol.RELOAD }, { "unload", InMemoryProtocol.UNLOAD },
            { "isloading", InMemoryProtocol.ISLOADINGV2 }, { "list_tables_binary", InMemoryProtocol.LIST_TABLES },
            { "list_fields_binary", InMemoryProtocol.LIST_FIELDS }, { "list_databases_binary", InMemoryProtocol.LIST_DBS },
            { "list_dbs_detailed_binary", InMemoryProtocol.LIST_DBS_DETAILED }, { "execute", InMemoryProtocol.EXECUTE },
            { "mark_activity_binary", InMemoryProtocol.MARK_ACTIVITY }, { "killconnectionbytag", InMemoryProtocol.KILL_CONNECTION_BY_TAG },
            { "close", InMemoryProtocol.QUIT }
        };

        /// <summary>
        /// Every authenticated TCP or HTTP connection, keyed by its ID. killConnection,
        /// autokillConnections, countActiveConnections and LIST_CONNECTIONS read it from threads
        /// other than the owner's. Changes go through addConnection and removeConnection, which
        /// rely on the dictionary's atomic TryAdd and TryRemove.
        /// </summary>
        private ConcurrentDictionary<long, ServerConnection> connections = new ConcurrentDictionary<long, ServerConnection>();

        /// <summary>
        /// Starts at 1 and is pre-incremented, so the first ID handed out is 2. Every ID is
        /// positive, which is what lets handleSocket use -1 to mean "not registered yet" and
        /// killConnection use -1 to mean "no match".
        /// </summary>
        private long nextConnectionID = 1;

        /// <summary>
        /// Interlocked.Increment makes the read-and-bump atomic, so TCP handler threads and HTTP
        /// login threads registering at the same moment never share an ID. Example: starting from
        /// 1, two racing calls return 2 and 3 in some order, never 2 twice.
        /// </summary>
        public long getNextConnectionID()
        {
            return Interlocked.Increment(ref nextConnectionID);
        }

        /// <summary>
        /// Only stores the configuration. No listener, thread, certificate or database work happens
        /// until start is called.
        /// </summary>
        public ServerClient(ServerConfig p_config)
        {
            this.config = p_config;
        }

        /// <summary>
        /// Takes a connection out of the map and disposes its cancellation token source. Callers
        /// pass either the object, or null plus an ID, in which case the entry removed from the map
        /// supplies the object. When the object is null and the ID is not in the map, nothing is
        /// disposed. Dispose errors are swallowed, so the repeat call that follows a kill, when the
        /// owning handler later cleans up, causes no failure.
        /// </summary>
        public void removeConnection(ServerConnection? connection, long connectionID)
        {
            ServerConnection? temp = null;
            long tempID = connectionID;
            // When an object is given, its own connectionID is used and the connectionID argument
            // is ignored, even if the two differ.
            if (connection != null)
            {
                tempID = connection.connectionID;
            }
            // TryRemove is atomic. When a killer thread and the owning handler remove the same
            // entry concurrently, only one receives it; the other still disposes through the
            // reference it was given.
            if (connections.TryRemove(tempID, out temp))
            {
                if (connection == null)
                {
                    connection = temp;
                }
            }
            // Dispose runs even when TryRemove found nothing, as long as an object was passed. A
            // connection already removed elsewhere still gets its token source released.
            try
            {
                if (connection != null && connection.cts != null)
                {
                    connection.cts.Dispose();
                }
            }
            catch (Exception e)
            {
                // Eat exception thrown if token has already been
                // disposed of, or already canceled. We want that.
            }

        }

        /// <summary>
        /// Returns the size of a database file through InMemoryDatabase.genericFileIO rather than
        /// System.IO directly. Any failure, such as a missing file, gives -1. Every caller here
        /// only acts on sizes greater than zero, so a failed lookup never feeds the
        /// garbage-collection tally.
        /// </summary>
        public static long getFileSize(string db)
        {
            try
            {
                return InMemoryDatabase.genericFileIO.getFileInfo(db).FileSize;
            }
            catch (Exception e)
            {
                // Diagnostic output only when DEBUG_RELOADGC is on. It goes to Console rather than
                // ConLogger.
                if (InMemoryDatabase.DEBUG_RELOADGC)
                {
                    Console.WriteLine("Call to getFileSize on " + db + " generated an exception");
                    Console.WriteLine(e.Message);
                    if (e.InnerException != null)
                    {
                        Console.WriteLine(e.InnerException.Message);
                    }
                }
                // -1 is the failure sentinel. A real empty file returns 0, which callers treat the
                // same way, since they test for greater than zero.
                return -1;
            }
        }

        /// <summary>
        /// Incremented by the TCP accept loop each time it launches a client thread. Only that
        /// single thread writes it, and nothing in the class decrements it, so it counts accepted
        /// sockets rather than open ones.
        /// </summary>
        private int connCount = 0;

        /// <summary>
        /// Set by closeSocket before the listeners are stopped. Both accept loops test it before
        /// every accept, and also after an accept throws, to tell a shutdown apart from a real
        /// error.
        /// </summary>
        private bool stopped = false;

        /// <summary>
        /// Set true whenever start returns, whether a setup step failed or the accept loop ended.
        /// isFinished exposes it so another thread can poll for shutdown.
        /// </summary>
        private bool finished = false;

        /// <summary>
        /// Optional component supplied through setStartable. start launches it first, and only when
        /// not running on Mono.
        /// </summary>
        private Startable startable;

        /// <summary>
        /// Non-null only when encryption is configured and the certificate creator returned a
        /// certificate. handleSocket wraps every TCP stream in TLS exactly when this is set.
        /// </summary>
        private X509Certificate2 securityCert = null;


        /// <summary>
        /// Counts connections running a command on the database whose identifier is given.
        /// Connections with isBlocked set are idle, waiting for their next command, and are
        /// skipped. Handlers reset lastDatabaseIdentifier to -1 at each command start, and a
        /// non-positive argument always yields 0. Example: three connections on identifier 7, one
        /// of them idle, give 2. The method is passed as a delegate into dbs.reload and dbs.save.
        /// </summary>
        public long countActiveConnections(long databaseIdentifierID)
        {
            long counter = 0;
            foreach (ServerConnection sc in connections.Values)
            {
                // ConcurrentDictionary.Values returns a snapshot, so connections added or removed
                // during the loop neither break the enumeration nor show up in it.
                if (sc.lastDatabaseIdentifier == databaseIdentifierID && (!sc.isBlocked))
                {
                    // Because this test sits inside the loop, any identifier of 0 or below
                    // produces 0 however many connections carry it. Example: the -1 that idle and
                    // freshly reset connections carry is never counted.
                    if (databaseIdentifierID > 0)
                    {
                        counter++;
                    }
                }
            }
            return counter;
        }

        /// <summary>
        /// Cancels a running command, either by connection ID (KILL_CONNECTION_BY_ID, a boxed long)
        /// or by tag (any other type, a string). A tag selects the first connection whose lastTag
        /// matches ignoring case. Only a connection that is not idle and whose lastProtocol is
        /// killable is cancelled and removed. The return is true only then; in every other case
        /// killMessage says why. A killParameter of the wrong runtime type makes the cast throw to
        /// the caller.
        /// </summary>
        public bool killConnection(DateTime now, InMemoryProtocol commandP, object killParameter, out string killMessage)
        {
            // -1 stays the value when nothing matches. Since IDs start at 2, ContainsKey(-1) is
            // false, which routes to the "not found" branch.
            long databaseConnectionID = -1;
            killMessage = "";
            if (commandP == InMemoryProtocol.KILL_CONNECTION_BY_ID)
            {
                // The TCP handler passes the value of br.ReadInt64, so the unboxing cast matches
                // exactly.
                databaseConnectionID = (long)killParameter;
                if (InMemoryDBHost.LogServer)
                {
                    ConLogger.WriteLine(now.ToString() + " Kill Connection " + databaseConnectionID.ToString());
                }
            }
            else
            {
                // Both callers pass strings here: the TCP handler from br.ReadString, and
                // handleHttp from the third URL segment, or an empty string when that segment is
                // missing.
                string tag = (string)killParameter;
                if (InMemoryDBHost.LogServer)
                {
                    ConLogger.WriteLine(now.ToString() + " Kill Connection by tag " + tag);
                }
                // An empty tag is refused. Every connection that ran an untagged EXECUTE has
                // lastTag set to an empty string, so an empty tag would pick one of those
                // connections arbitrarily.
                if (tag.Length == 0)
                {
                    killMessage = "Cannot kill a connection with an empty tag.";
                }
                else
                {
                    foreach (ServerConnection sc2 in connections.Values)
                    {
                        // Ordinal ignore-case comparison, so "NightlyLoad" matches "nightlyload".
                        // A null lastTag compares unequal instead of throwing. With duplicate
                        // tags, which connection wins depends on enumeration order, and only that
                        // one is cancelled.
                        if (String.Compare(sc2.lastTag, tag, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            databaseConnectionID = sc2.connectionID;
                            break;
                        }
                    }
                }
                // Only set when no earlier message exists, so the empty-tag explanation is not
                // overwritten.
                if (databaseConnectionID == -1 && killMessage.Length == 0)
                {
                    killMessage = "Could not find the connection with that tag";
                }
            }
            bool connectionFound = false;
            // A non-empty killMessage here means the tag lookup already failed. Skipping the
            // lookup keeps that more specific message.
            if (connections.ContainsKey(databaseConnectionID) && killMessage.Length == 0)
            {
                // This is a secondary connectionID, so we just cancel the token and let the database connection close that connection
                // when it receives the operation cancelled exception.
                ServerConnection? temp;
                // The entry can be removed between ContainsKey and TryGetValue by another kill or
                // by the owner disconnecting. The else branch below covers that window.
                if (connections.TryGetValue(databaseConnectionID, out temp))
                {
                    InMemoryProtocol lastOp = temp.lastProtocol;
                    // isBlocked is true while the owning handler waits for its next command, and
                    // also right after an HTTP login. There is no running command for the token to
                    // interrupt, so the kill is refused.
                    if (temp.isBlocked)
                    {
                        killMessage = "Cannot kill that connection, because that is a connection, waiting for a new command.";
                    }
                    else
                    {
                        // isKillableOperation decides from the last protocol value whether that
                        // command may be interrupted. Commands outside that set are reported by
                        // name and left running.
                        if (lastOp.isKillableOperation())
                        {
                            // The cancel must happen before removeConnection, because removal
                            // disposes the same token source that the running command is watching.
                            temp.cts.Cancel();
                            // Passing the object makes removeConnection use its own connectionID,
                            // which is the same value as databaseConnectionID here.
                            removeConnection(temp, databaseConnectionID);
                            connectionFound = true;
                            // Despite what it looks like, no lock is needed at this point. removeConnection is thread safe because
                            // it sets connections to a concurrent dictionary
                        }
                        else
                        {
                            // The message names the protocol value through ToString, for example
                            // "That connection is currently executing a SAVE_TEMPDB command, which
                            // cannot be killed."
                            killMessage = "That connection is currently executing a " + lastOp.ToString() + " command, which cannot be killed.";
                        }
                    }
                }
                else
                {
                    killMessage = "Could not find connection.";
                }
            }
            else
            {
                // Reached for an unknown ID, or after a tag error. Only the ID case lacks a
                // message at this point.
                if (killMessage.Length == 0)
                {
                    killMessage = "Could not find connection.";
                }
            }
            return connectionFound;
        }

        /// <summary>
        /// TryAdd leaves an existing entry untouched and returns false on a duplicate key. IDs from
        /// getNextConnectionID are unique, so both callers add fresh keys.
        /// </summary>
        public void addConnection(ServerConnection connection)
        {
            connections.TryAdd(connection.connectionID, connection);
        }

        /// <summary>
        /// Only takes effect if called before start, which reads the field once at the top.
        /// </summary>
        public void setStartable(Startable startable)
        {
            this.startable = startable;
        }

        /// <summary>
        /// Closes the socket to not allow new connections, and waits for all of the threads
        /// to shutdown. 
        /// </summary>
        public void closeSocket()
        {
            ConLogger.WriteLine("ServerClient -> Call to CLose Socket");
            try
            {
                // stopped must be set before the listeners stop. Their blocking accept calls throw
                // as soon as Stop runs, and the accept loops check this flag to exit quietly
                // instead of logging an error and looping again.
                stopped = true;
                if (httpListener != null)
                {
                    // Stopping the HTTP listener makes GetContext throw in the HTTP accept thread,
                    // which then sees stopped and ends.
                    httpListener.Stop();
                }
                // Stopping the TCP listener breaks AcceptTcpClient in start, so start can log
                // "Listener Stopped", set finished and return. Client threads already running are
                // not touched here.
                tcpListener.Stop();
            }
            catch (Exception e)
            {
                ConLogger.WriteLine(e);
            }
        }

        /// <summary>
        /// Disposes every database held by dbs. Any exception is discarded, so shutdown continues
        /// whatever state the databases are in.
        /// </summary>
        public void closeDatabases()
        {
            ConLogger.WriteLine("Close Databases");
            try
            {
                dbs.disposeLoadedDatabases();
            }
            catch (Exception e)
            {
                // No error handling needed here... This will fire for sure as the system shuts down.
            }
        }


        /// <summary>
        /// Lets the hosting code poll until start has returned, whether after a setup failure or a
        /// normal stop.
        /// </summary>
        public bool isFinished()
        {
            return finished;
        }

        /// <summary>
        /// Every character the platform rejects in file names plus every character it rejects in
        /// paths. Some appear in both sets, which only means a second pass with nothing left to
        /// remove. The sets are platform specific: on Linux they are essentially '/' and '\0',
        /// while on Windows they also include '\\', ':', '*', '?', '"', '&lt;', '&gt;', '|' and
        /// control characters.
        /// </summary>
        private static String invalid = new String(Path.GetInvalidFileNameChars()) +
                 new String(Path.GetInvalidPathChars());

        /// <summary>
        /// Removes any invalid file naming characters out of the dbName so the database name
        /// is safe to use directly as a file name
        /// </summary>
        /// <param name="dbName"></param>
        /// <returns></returns>
        public static string cleanDBName(string dbName)
        {
            // One Replace pass per forbidden character, removing every occurrence. Example:
            // "sales/2023:q1" becomes "sales2023q1" on Windows but "sales2023:q1" on Linux. Dots
            // are kept, so ".." survives. A name made only of forbidden characters comes back as
            // an empty string.
            foreach (char c in invalid)
            {
                dbName = dbName.Replace(c.ToString(), "");
            }
            // The result is a bare name. Callers pass it to config.getDBFileLocation, or use it
            // directly as a temp database ID.
            return dbName;
        }


        /// <summary>
        /// Called by each component in turn, when starting up the system. It starts one background task, as well as launching
        /// the listener to start accepting connections. It does not return to calling code until the system has been told
        /// to shutdown, at which point it performs any cleanup and exits.
        /// </summary>
        public void start()
        {
            // The optional startable component is launched before anything else, but skipped
            // entirely when Util.IsRunningOnMono reports Mono.
            if (!Util.IsRunningOnMono())
            {
                if (startable != null)
                {
                    startable.start();
                }
            }

            // A backend plug-in is loaded only when both the assembly and the class name are
            // configured. A false return or an exception ends start with finished set, before any
            // listener is bound, so the server never accepts clients without its backend.
            if (config.backendAssembly != null && config.backendClassname != null)
            {
                ConLogger.WriteLine("Backend Assembly Configuration detected.");
                ConLogger.WriteLine("Backend Assembly=" + config.backendAssembly);
                ConLogger.WriteLine("Backend Classname=" + config.backendClassname);
                ConLogger.WriteLine("Initializing Backend");
                try
                {

                    // initBackend reports failure with false. Exceptions are handled separately
                    // below with their message logged.
                    if (!config.initBackend())
                    {
                        ConLogger.WriteLine("Error occurred trying to launch backend assembly process.");
                        finished = true;
                        return;
                    }

                }
                catch (Exception e)
                {
                    ConLogger.WriteLine("The following Exception was generated when calling the Backend Assembly Process.");
                    ConLogger.WriteLine(e.Message);
                    finished = true;
                    return;
                }
                ConLogger.WriteLine("Backend Successfully Initialized.");
            }

            // When the option is on, every file with the database extension directly inside
            // data_dir is deleted before any client can connect. Subdirectories are not searched.
            // A failed deletion is logged and the loop moves on. A failure listing the directory
            // is ignored so startup continues.
            if (config.autodeleteDatabaseFilesOnRestart)
            {
                ConLogger.WriteLine("autodelete_databases_on_restart has been set to true. ");
                try
                {
                    // check to see if data directory exists.
                    // remember that it's just possible this could have been autocreated.
                    if (Directory.Exists(config.data_dir))
                    {
                        // The pattern is "*" followed by DBConfig.FileExt, so only files with that
                        // extension are matched.
                        String[] fileList = Directory.GetFiles(config.data_dir, "*" + DBConfig.FileExt);
                        foreach (String file in fileList)
                        {
                            ConLogger.WriteLine("Deleting Database file " + file);
                            try
                            {
                                // Right now we are just catching any exceptions, printing an error message and moving on.
                                File.Delete(file);
                            }
                            catch (Exception e)
                            {
                                ConLogger.WriteLine("Error trying to delete file " + file + " . " + e.Message);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // Allow the system to recover.
                }
            }

            // Encrypted mode needs a certificate file name. The optional certificate-creator
            // plug-in is initialised first, then the static ServerConfig.certCreator builds the
            // certificate. Any failure in these steps stops start with finished set, so no
            // clear-text listener starts in place of an encrypted one.
            if (config.encrypt)
            {
                string certFileName = config.encrypt_cert;
                string certPassword = config.encrypt_password;
                // A missing encrypt_cert entry cannot be recovered from at runtime, so start
                // returns before touching the certificate creator.
                if (certFileName == null)
                {
                    ConLogger.WriteLine("Cannot start server using encryption, because no Certificate was specified");
                    ConLogger.WriteLine("You can specify a cert for encryption by adding an entry called encrypt_cert to your " + DBConfig.IniFile + " file.");
                    finished = true;
                    return;
                }
                if (config.certCreatorAssembly != null && config.certCreatorClassname != null)
                {
                    ConLogger.WriteLine("CertCreator Assembly Configuration detected.");
                    ConLogger.WriteLine("CertCreator Assembly=" + config.certCreatorAssembly);
                    ConLogger.WriteLine("CertCreator Classname=" + config.certCreatorClassname);
                    ConLogger.WriteLine("Initializing CertCreator Module");
                    try
                    {

                        if (!config.initCertCreator())
                        {
                            ConLogger.WriteLine("Error occurred trying to launch the CertCreator assembly process.");
                            finished = true;
                            return;
                        }

                    }
                    catch (Exception e)
                    {
                        ConLogger.WriteLine("The following Exception was generated when calling the CertCreator Assembly Process.");
                        ConLogger.WriteLine(e.Message);
                        finished = true;
                        return;
                    }
                    ConLogger.WriteLine("CertCreator Successfully Initialized.");
                }
                // The creator is called whether or not a plug-in was just initialised; the static
                // ServerConfig.certCreator is used either way.
                try
                {
                    securityCert = ServerConfig.certCreator.createCertificate(certFileName, certPassword);
                    if (securityCert == null)
                    {
                        // A null certificate is turned into an exception so that it is logged and
                        // handled by the same catch block as a thrown error.
                        throw new Exception("Call to create security cert returned null. ");
                    }
                }
                catch (Exception e)
                {
                    ConLogger.WriteLine("The following Exception was generated when trying to use security certificate " + certFileName);
                    ConLogger.WriteLine(e.Message);
                    if (e.InnerException != null)
                    {
                        ConLogger.WriteLine(e.InnerException.Message);
                    }
                    // As with the other setup failures, returning here leaves tcpListener unset
                    // and no client is ever accepted.
                    finished = true;
                    return;
                }
                ConLogger.WriteLine("Running in Encrypted mode. Cert loaded successfully.");
            }

            // Custom IO is initialised only when both its assembly and class name are configured.
            // Util.initCustomIO returning false, or throwing, aborts start.
            if (config.customioAssembly != null && config.customioClassname != null)
            {
                ConLogger.WriteLine("CustomIO Assembly Configuration detected.");
                ConLogger.WriteLine("CustomIO Assembly=" + config.customioAssembly);
                ConLogger.WriteLine("CustomIO Classname=" + config.customioClassname);
                try
                {

                    if (!Util.initCustomIO(config.customioAssembly, config.customioClassname))
                    {
                        ConLogger.WriteLine("Error occurred trying to launch customio assembly process.");
                        finished = true;
                        return;
                    }

                }
                catch (Exception e)
                {
                    ConLogger.WriteLine("The following Exception was generated when calling the CustomIO Process.");
                    ConLogger.WriteLine(e.Message);
                    finished = true;
                    return;
                }
                ConLogger.WriteLine("CustomIO Successfully Initialized.");
            }

            // Unlike the plug-in steps, a failure here does not stop the server. It is logged and
            // config.cachedCheck is cleared, and start goes on.
            try
            {
                config.initDBConfig();
            }
            catch (Exception e)
            {
                ConLogger.WriteLine("Encountered Exception trying to call init " + e.Message);
                config.cachedCheck = false;
            }

            // Both cleaners start before any listener, so they run for the whole time clients can
            // connect. The garbage cleaner gets the shared database host; the connection cleaner
            // gets this instance.
            BackgroundGarbageCleaner bgc = new BackgroundGarbageCleaner(config, dbs);
            bgc.start();

            BackgroundConnectionCleaner bctl = new BackgroundConnectionCleaner(config, this);
            bctl.start();

            // Runs once, after configuration and before the first client is accepted.
            RosCompile.setup();

            ConLogger.WriteLine("ServerClient:Enter Loop");

            // The HTTP listener is bound before the TCP listener. If it cannot bind, start returns
            // and the TCP port is never opened either.
            if (config.enable_http)
            {
                ConLogger.WriteLine(DateTime.Now.ToString() + " Starting http listener on port " + config.http_port);
                try
                {
                    httpListener = new HttpListener();
                    // The "+" host makes the prefix match requests addressed to any host name on
                    // the configured port.
                    httpListener.Prefixes.Add("http://+:" + config.http_port + "/");
                    httpListener.Start();
                }
                catch (Exception e)
                {
                    ConLogger.WriteLine("Could not bind to http port " + config.http_port);
                    ConLogger.WriteLine(e.Message);
                    // finished is set so a caller polling isFinished sees the failed start.
                    finished = true;
                    return;
                }
                // A dedicated background thread accepts HTTP requests and hands each to its own
                // background thread running handleHttp, so a slow request never delays the next
                // accept. Background threads do not keep the process alive after start returns.
                Thread ht = new Thread(() => {
                    while (!stopped)
                    {
                        try
                        {
                            // GetContext blocks until a request arrives, and throws once
                            // closeSocket stops the listener. At that point stopped is already
                            // true.
                            HttpListenerContext context = httpListener.GetContext();
                            // context is declared inside the loop body, so each lambda captures
                            // its own request rather than a shared variable.
                            Thread t = new Thread(() => handleHttp(context));
                            t.IsBackground = true;
                            t.Start();
                        }
                        catch (Exception e)
                        {
                            // An exception while running is logged, followed by a 1 ms sleep so a
                            // listener that fails repeatedly does not spin a core. During shutdown
                            // it is silent.
                            if (!stopped)
                            {
                                ConLogger.WriteLine("Exception Generated in Accepting Http Request and Launching new Thread");
                                ConLogger.WriteLine(e.ToString());
                                Thread.Sleep(1);
                            }
                        }
                    }
                });
                ht.IsBackground = true;
                ht.Start();
            }

            // TcpListener.Create listens on every local address on the configured port.
            tcpListener = TcpListener.Create(config.port);

            ConLogger.WriteLine(DateTime.Now.ToString() + " Starting listening on port " + config.port);
            try
            {
                // A failed bind, typically a port already in use, is the last setup failure point.
                // It also goes through config.errorMessage when running without an interactive
                // user, as under a service host.
                tcpListener.Start();
            }
            catch (Exception e)
            {
                ConLogger.WriteLine("Could not bind to port " + config.port);
                ConLogger.WriteLine("Port is probably used by another program, or another instance of the server is already running.");
                ConLogger.WriteLine(e.Message);
                finished = true;
                // Environment.UserInteractive is false when no interactive desktop is attached, so
                // console output alone would not be seen.
                if (!Environment.UserInteractive)
                {
                    config.errorMessage("Could not bind to port " + config.port);
                }
                return;
            }
            ConLogger.WriteLine("Listener Started");
            // Main accept loop. It blocks in AcceptTcpClient, starts one background thread per
            // client, and repeats until closeSocket sets stopped and stops the listener, which
            // makes the pending accept throw.
            while (!stopped)
            {
                try
                {
                    // The TcpClient wrapper is not kept. Only its underlying Socket is handed to
                    // the client thread.
                    TcpClient client = tcpListener.AcceptTcpClient();
                    // Copied into a variable scoped to this iteration, so each thread's lambda
                    // owns its own socket even as the loop accepts the next client.
                    Socket localSocket = client.Client;
                    Thread t = new Thread(() => {
                        if (InMemoryDBHost.LogServer)
                        {
                            ConLogger.WriteLine(DateTime.Now.ToString() + " Client Thread Started");
                        }
                        // The using disposes the socket however handleSocket returns, including
                        // returns from inside its nested handshake branches.
                        using (localSocket)
                        {
                            handleSocket(localSocket);
                        }
                    });
                    t.IsBackground = true;
                    // Only this accept thread increments connCount, so the unsynchronised
                    // increment stays consistent.
                    connCount++;
                    t.Start();

                }
                catch (Exception e)
                {
                    // Same policy as the HTTP loop: a failure while running is logged, with a 1 ms
                    // pause against a hot loop; a failure during shutdown is silent.
                    if (!stopped)
                    {
                        ConLogger.WriteLine("Exception Generated in Accepting Socket and Launching new Thread");
                        ConLogger.WriteLine(e.ToString());
                        Thread.Sleep(1);
                    }
                }
            }
            // Reached only after closeSocket. finished is set last, so a poller that sees it knows
            // the accept loop has really ended.
            ConLogger.WriteLine("Listener Stopped");
            finished = true;

            ConLogger.WriteLine("ServerClient:Finished");
        }

        /// <summary>
        /// Serves one request of HTTPClient (enable_http). /login authenticates like AUTH and hands out a bearer
        /// token for a connection; every other path is the TCP command of the same name, made with the same calls,
        /// on the connection of its token. Path segments are URL encoded: /command/db[/table].
        /// </summary>
        private void handleHttp(HttpListenerContext context)
        {
            // Each request runs on its own thread, and the response must be closed exactly once.
            // The finally block at the end does that for every path, including early returns.
            HttpListenerRequest request = context.Request;
            HttpListenerResponse response = context.Response;
            // Writes the body as UTF-8 bytes straight to the output stream. Once the first bytes
            // are written the status line can no longer change, so callers set StatusCode before
            // writing.
            void writeText(string text)
            {
                byte[] bytes = Encoding.UTF8.GetBytes(text);
                response.OutputStream.Write(bytes, 0, bytes.Length);
            }
            // Sets 400 before writing the message. It fails if body bytes were already sent, which
            // is why the outer catch wraps its own writeError call in a try.
            void writeError(string text)
            {
                response.StatusCode = (int)HttpStatusCode.BadRequest;
                writeText(text);
            }
            // Stays null until a login creates a connection or a token resolves one. The finally
            // block uses it to mark the connection idle again.
            ServerConnection? connection = null;
            try
            {
                // The query string is cut off and the path is split on '/' before decoding, so an
                // encoded %2F stays inside one segment. Example: "/execute/sales%20db?x=1" gives
                // ["", "execute", "sales db"]. path[0] is always empty, path[1] is the command,
                // path[2] the database, path[3] a table.
                string[] path = request.RawUrl.Split('?')[0].Split('/');
                for (int i = 0; i < path.Length; i++)
                {
                    // WebUtility.UrlDecode also turns '+' into a space, so "/load/my+db" names the
                    // database "my db" before cleanDBName runs.
                    path[i] = WebUtility.UrlDecode(path[i]);
                }
                DateTime now = DateTime.Now;
                // Only the exact path /login logs in; "/login/x" has three segments and falls
                // through to the token check. The body is read as form data, and a missing
                // username or password counts as an empty string.
                if (path.Length == 2 && path[1] == "login")
                {
                    // The form is parsed from the whole request body. ParseQueryString also
                    // URL-decodes each value.
                    var form = System.Web.HttpUtility.ParseQueryString(new StreamReader(request.InputStream).ReadToEnd());
                    string loginUser = form["username"] ?? "";
                    // The same password check the TCP v1 handshake uses. A failure replies 401
                    // with an empty body; no connection or token is created.
                    if (config.isWrongPassword(loginUser, form["password"] ?? ""))
                    {
                        response.StatusCode = (int)HttpStatusCode.Unauthorized;
                        return;
                    }
                    // Registered like a TCP connection but with no socket. It exists only so the
                    // token has something to resolve, and so kill and the listings can see the
                    // HTTP session.
                    connection = new ServerConnection(true);
                    connection.connectionID = getNextConnectionID();
                    connection.username = loginUser;
                    // Marked idle at creation, so kills refuse it and countActiveConnections
                    // ignores it until a command runs.
                    connection.isBlocked = true;
                    addConnection(connection);
                    // 32 bytes from the cryptographic generator become 64 upper-case hex
                    // characters, which is the exact text the client must send back after "Bearer
                    // ".
                    string token = Convert.ToHexString(System.Security.Cryptography.RandomNumberGenerator.GetBytes(32));
                    // The token is the only link between later requests and this connection. It
                    // stays valid until a close request removes it or the connection leaves the
                    // map.
                    httpTokens[token] = connection.connectionID;
                    writeText(token);
                    return;
                }
                // The header must start with "Bearer " (seven characters, case sensitive).
                // Substring(7) is the token itself.
                string authorization = request.Headers["Authorization"] ?? "";
                long connectionID;
                InMemoryProtocol type;
                // Three checks, each a 401: the scheme prefix, a known token, and a connection
                // still in the map. A token whose connection was removed by close, kill or
                // autokill therefore stops working, even though it was valid before.
                if (!authorization.StartsWith("Bearer ") || !httpTokens.TryGetValue(authorization.Substring(7), out connectionID) || !connections.TryGetValue(connectionID, out connection))
                {
                    response.StatusCode = (int)HttpStatusCode.Unauthorized;
                    return;
                }
                // Authentication is checked first, so an unknown command without a valid token
                // answers 401 rather than 404.
                if (path.Length < 2 || !httpCommands.TryGetValue(path[1], out type))
                {
                    response.StatusCode = (int)HttpStatusCode.NotFound;
                    return;
                }
                // username is the login name stored on the connection. It decides which data
                // directory getDBFileLocation and getUserDataDir resolve to.
                string username = connection.username;
                string db = "";
                string dbFileName = "";
                // The connection counts as busy from here until the finally block, so kill and
                // autokill may act on it while the command runs.
                connection.isBlocked = false;
                connection.commandStart = DateTime.UtcNow;
                // Reset so that countActiveConnections does not credit this request to the
                // previous request's database before the database call sets the identifier again.
                connection.lastDatabaseIdentifier = -1;
                // The body can be read only once, so for execute it is parsed up front as a form
                // with fields "sql" and optional "tag". A tag field present even with an empty
                // value, such as "tag=", upgrades the command to EXECUTE_WITH_TAG.
                var sqlForm = type == InMemoryProtocol.EXECUTE ? System.Web.HttpUtility.ParseQueryString(new StreamReader(request.InputStream).ReadToEnd()) : null;
                if (sqlForm != null && sqlForm["tag"] != null)
                {
                    type = InMemoryProtocol.EXECUTE_WITH_TAG;
                }
                // Set after the tag upgrade, so killConnection sees the protocol actually being
                // run.
                connection.lastProtocol = type;
                // For every command except the tag kill, the third segment is a database name. For
                // the tag kill that segment is the tag itself and must not be cleaned or resolved.
                if (path.Length > 2 && type != InMemoryProtocol.KILL_CONNECTION_BY_TAG)
                {
                    db = cleanDBName(path[2]);
                    connection.lastDatabase = db;
                    // Replaces the cleaned name with the user-specific file location, which is the
                    // key dbs uses. dbFileName receives the name used in log lines.
                    db = config.getDBFileLocation(db, username, out dbFileName);
                }
                switch (type)
                {
                    // Load and reload share one path. The OK code is written and the response
                    // closed before the size lookup and any garbage collection, so the client is
                    // not kept waiting on memory work.
                    case InMemoryProtocol.LOAD:
                    case InMemoryProtocol.RELOAD:
                        try
                        {
                            // Reloads are always logged. Loads are logged only with LogServer on
                            // and the database not yet loaded.
                            if (type == InMemoryProtocol.RELOAD || (InMemoryDBHost.LogServer && !dbs.isLoaded(db)))
                            {
                                ConLogger.WriteLine(now.ToString() + (type == InMemoryProtocol.LOAD ? " Loading db " : " Reloading db ") + db);
                            }
                            // Starts true so that for LOAD, which has no reShredded result, only
                            // the loaded flag decides whether the file size is tallied.
                            bool reShredded = true;
                            // The same host calls the TCP LOAD and RELOAD use, both watching this
                            // connection's token, so a kill can interrupt them.
                            bool loaded = type == InMemoryProtocol.LOAD ? dbs.load(db, connection.cts.Token) : dbs.reload(db, connection.cts.Token, out reShredded, countActiveConnections, config.minSizeToLoadBeforeGC);
                            // Replies over HTTP are the protocol codes as decimal text, not the
                            // MAGIC_NUM-framed bytes used on TCP.
                            writeText(((int)InMemoryProtocol.OK).ToString());
                            response.Close();
                            // load and reload also try to trigger garbage collection whenever the total exceeds the configured minimum size
                            long fileSize = loaded ? getFileSize(db) : -1;
                            // The file size is added to the shared tally, and a collection runs
                            // once the tally passes minSizeToLoadBeforeGC megabytes. Example: with
                            // 200 the limit is 200,000,000 bytes; a tally of 150,000,000 plus an
                            // 80,000,000-byte file gives 230,000,000, so the tally is reset to 0
                            // and gcCollect runs.
                            if (fileSize > 0 && reShredded)
                            {
                                dbs.loadedFileSizeTally += fileSize;
                                // The configured value is multiplied by 1,000,000, so the setting
                                // is in megabytes while file sizes are in bytes.
                                if (dbs.loadedFileSizeTally > config.minSizeToLoadBeforeGC * 1000000)
                                {
                                    dbs.loadedFileSizeTally = 0;
                                    this.dbs.gcCollect();
                                }
                            }
                        }
                        catch (IRDBPendingLoadException e)
                        {
                            ConLogger.WriteLine(now.ToString() + " Pending Load :" + e.Message);
                            writeText(((int)InMemoryProtocol.PENDING_LOAD).ToString());
                        }
                        catch (Exception e)
                        {
                            ConLogger.WriteLine(now.ToString() + " Load Failed :" + e.Message);
                            writeText(((int)InMemoryProtocol.ERR).ToString());
                        }
                        break;
                    // Returns the load status as its integer value in text. The true and false
                    // arguments match the TCP ISLOADINGV2 call.
                    case InMemoryProtocol.ISLOADINGV2:
                        writeText(((int)dbs.getLoadStatus(db, true, false)).ToString());
                        break;
                    // Refused in read-only mode. Otherwise the database is unloaded, the reply
                    // closed, and only then is a collection forced to reclaim the memory.
                    case InMemoryProtocol.UNLOAD:
                        if (InMemoryDBHost.readOnly)
                        {
                            writeText(((int)InMemoryProtocol.ERR).ToString());
                            break;
                        }
                        ConLogger.WriteLine(now.ToString() + " Unload " + db);
                        dbs.unload(db, true);
                        writeText(((int)InMemoryProtocol.OK).ToString());
                        // Closed early so the client does not wait on gcCollect. The finally
                        // block's second Close is absorbed there.
                        response.Close();
                        this.dbs.gcCollect();
                        break;
                    // SQL comes from the form body parsed before the switch, and an absent field
                    // runs an empty string. lastSQL and lastTag are recorded before the license
                    // check, so connection listings and autokill log lines show the statement even
                    // if it never runs.
                    case InMemoryProtocol.EXECUTE:
                    case InMemoryProtocol.EXECUTE_WITH_TAG:
                        {
                            // sqlForm is always non-null here, because it is parsed exactly when
                            // the type started as EXECUTE, and EXECUTE_WITH_TAG is only reached
                            // through that upgrade.
                            string sql = sqlForm["sql"] ?? "";
                            string errorMessage = "";
                            if (InMemoryDBHost.LogSql)
                            {
                                ConLogger.WriteLine(now.ToString() + " " + dbFileName + " Execute SQL " + sql);
                                if (type == InMemoryProtocol.EXECUTE_WITH_TAG)
                                {
                                    ConLogger.WriteLine("tag=" + sqlForm["tag"]);
                                }
                            }
                            connection.lastSQL = sql;
                            connection.lastTag = sqlForm["tag"] ?? "";
                            // Queries are refused with a 400 and a text message when the license
                            // check fails.
                            if (!config.checkCachedCheck())
                            {
                                writeError("Cannot run query because of an invalid license.");
                                break;
                            }
                            InMemoryTable result;
                            try
                            {
                                // lastDatabaseIdentifier is passed by reference, so from this call
                                // onward countActiveConnections counts this request against the
                                // queried database.
                                result = dbs.execute(db, sql, out errorMessage, connection.cts.Token, ref connection.lastDatabaseIdentifier);
                            }
                            catch (Exception e)
                            {
                                ConLogger.WriteLine(e.ToString());
                                writeError("Server Side Exception trying to run Query. " + e.Message);
                                break;
                            }
                            // A null result or any error text counts as failure, and the reply is
                            // a 400 carrying the message.
                            if (result == null || errorMessage.Length > 0)
                            {
                                writeError(errorMessage);
                                break;
                            }
                            // The table is serialised with InMemoryTable.save through a
                            // 100,000-byte (0x186a0) buffer. This is the same encoding the TCP
                            // reply carries after its MAGIC_NUM and OK bytes. The explicit Flush
                            // pushes the last buffered bytes before disposal.
                            using (BinaryWriterArray bw = new BinaryWriterArray(new BufferedStream(response.OutputStream, 0x186a0)))
                            {
                                result.save(bw);
                                bw.Flush();
                            }
                        }
                        break;
                    // All three listings return names. Only listFields fills the parallel types,
                    // precisions and scales lists, and they are written only for LIST_FIELDS, so
                    // index i lines up with names[i]. The table name for fields is the fourth path
                    // segment, or empty when missing.
                    case InMemoryProtocol.LIST_TABLES:
                    case InMemoryProtocol.LIST_FIELDS:
                    case InMemoryProtocol.LIST_DBS:
                        {
                            List<DataTypes> types = new List<DataTypes>();
                            List<int> precisions = new List<int>();
                            List<int> scales = new List<int>();
                            // LIST_DBS ignores the database segment and lists the user's data
                            // directory instead.
                            string[]? names = type == InMemoryProtocol.LIST_TABLES ? dbs.listTables(db, ref connection.lastDatabaseIdentifier)
                                : type == InMemoryProtocol.LIST_DBS ? dbs.listDatabases(config.getUserDataDir(username))
                                : dbs.listFields(db, path.Length > 3 ? path[3] : "", types, precisions, scales, connection.cts.Token, ref connection.lastDatabaseIdentifier);
                            // A null listing becomes a 400 with an empty body.
                            if (names == null)
                            {
                                response.StatusCode = (int)HttpStatusCode.BadRequest;
                                break;
                            }
                            // The body is an Int32 count followed by BinaryWriter strings (a 7-bit
                            // encoded length, then UTF-8 bytes). Disposing the writer also closes
                            // the response stream, which the finally block tolerates.
                            using (BinaryWriter bw = new BinaryWriter(response.OutputStream))
                            {
                                bw.Write(names.Length);
                                for (int i = 0; i < names.Length; i++)
                                {
                                    bw.Write(names[i]);
                                    // Per field: a type byte, an Int32 precision and an Int32
                                    // scale. This layout matches the TCP LIST_FIELDS reply without
                                    // its header.
                                    if (type == InMemoryProtocol.LIST_FIELDS)
                                    {
                                        bw.Write((byte)types[i]);
                                        bw.Write(precisions[i]);
                                        bw.Write(scales[i]);
                                    }
                                }
                            }
                        }
                        break;
                    // Per database the body holds the name, load status as Int32, then DateTimes
                    // as ToBinary Int64 values (which keep their Kind), and sizes, in a fixed
                    // order. A client must read them back in exactly this order.
                    case InMemoryProtocol.LIST_DBS_DETAILED:
                        {
                            // Listed from the caller's own data directory, as for LIST_DBS.
                            DBStats[]? DBStats = dbs.listDatabasesDetailed(config.getUserDataDir(username));
                            if (DBStats == null)
                            {
                                response.StatusCode = (int)HttpStatusCode.BadRequest;
                                break;
                            }
                            using (BinaryWriter bw = new BinaryWriter(response.OutputStream))
                            {
                                bw.Write(DBStats.Length);
                                foreach (DBStats ds in DBStats)
                                {
                                    bw.Write(ds.dbName);
                                    bw.Write((int)ds.loadStatus);
                                    // ToBinary packs ticks and Kind into one Int64. Readers
                                    // restore it with DateTime.FromBinary.
                                    bw.Write(ds.loadedFileCreated.ToBinary());
                                    bw.Write(ds.loadedTime.ToBinary());
                                    bw.Write(ds.loadedFileSize);
                                    bw.Write(ds.estimatedSize);
                                    bw.Write(ds.currentFileCreated.ToBinary());
                                    bw.Write(ds.currentFileSize);
                                }
                            }
                        }
                        break;
                    // Unlike execute, this body is binary rather than a form: an Int32 count, then
                    // that many BinaryWriter strings. Each non-empty cleaned name is resolved for
                    // this user and fetched with getDB. The reply is an empty 200.
                    case InMemoryProtocol.MARK_ACTIVITY:
                        {
                            // Reads the raw request stream directly. Any read error, such as a
                            // short body, goes to the outer catch and becomes a 400.
                            BinaryReader br = new BinaryReader(request.InputStream);
                            int noDbNames = br.ReadInt32();
                            for (int i = 0; i < noDbNames; i++)
                            {
                                // Names that clean down to an empty string are skipped rather than
                                // resolved.
                                string cleanedDBName = cleanDBName(br.ReadString());
                                if (cleanedDBName.Length > 0)
                                {
                                    // This sets the db activity timer
                                    dbs.getDB(config.getDBFileLocation(cleanedDBName, username, out dbFileName));
                                }
                            }
                        }
                        break;
                    // The tag is the raw decoded third segment, because the database handling
                    // above skips this type. A missing segment passes an empty tag, which
                    // killConnection refuses. The reply is a 200 in every case, with the text
                    // "Success" or "Error: " plus the reason.
                    case InMemoryProtocol.KILL_CONNECTION_BY_TAG:
                        {
                            string killMessage = "";
                            // Passes the string itself as killParameter, which matches the string
                            // cast killConnection makes for tag kills.
                            writeText(killConnection(now, type, path.Length > 2 ? path[2] : "", out killMessage) ? "Success" : "Error: " + killMessage);
                        }
                        break;
                    // Ends the HTTP session. The token is removed, so later requests with it get
                    // 401, and the connection leaves the map.
                    case InMemoryProtocol.QUIT:
                        // connectionID is reused only as the required out argument; its previous
                        // value is no longer needed.
                        httpTokens.TryRemove(authorization.Substring(7), out connectionID);
                        // Disposes the connection's token source. The finally block still marks
                        // the object idle, which is harmless once it is out of the map.
                        removeConnection(connection, connection.connectionID);
                        if (InMemoryDBHost.LogServer)
                        {
                            ConLogger.WriteLine(now.ToString() + " Client Disconnected ");
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                // Any unexpected failure, including reading a malformed body, is logged and
                // reported as a 400 with the exception message when the status line has not gone
                // out yet.
                ConLogger.WriteLine(e.ToString());
                try
                {
                    // Fails if body bytes were already written, because the status code can no
                    // longer change. That failure is swallowed.
                    writeError(e.Message);
                }
                catch (Exception e2)
                {
                    // the reply has already started; closing it is all that is left
                }
            }
            finally
            {
                // Every request that reached a connection leaves it idle with a fresh end time,
                // including failed requests and the login itself, so kill and autokill never see a
                // finished HTTP request as running.
                if (connection != null)
                {
                    connection.isBlocked = true;
                    connection.commandEnd = DateTime.UtcNow;
                }
                try
                {
                    // Every path ends here, including early 401 and 404 returns, so each response
                    // is completed exactly once from the client's view.
                    response.Close();
                }
                catch (Exception e)
                {
                    // the reply was already closed
                }
            }
        }

        /// <summary>
        /// Performs the bulk of the work for each client. 
        /// handles the following commands:
        ///            AUTH, 
        ///            NOOP, 
        ///            LOAD, 
        ///            RELOAD, 
        ///            UNLOAD, 
        ///            EXECUTE, 
        ///            LIST_TABLES, 
        ///            LIST_FIELDS, 
        ///            LIST_DBS, 
        ///            QUIT, 
        ///            CREATE_CURSOR, 
        ///            FETCH_FROM_CURSOR, 
        ///            CLOSE_CURSOR, 
        ///            PREPARE_STATEMENT, 
        ///            STATEMENT_EXECUTE,
        ///            STATEMENT_CREATE_CURSOR
        ///            
        /// CUI:
        ///            AUTH_NO_TIMEOUT(tries to disable socket timeout, not supported on linux).
        ///           
        ///            EXECUTE_WITH_PARAMS
        ///            EXECUTE_WITH_TAG
        ///            EXECUTE_SP_WITH_PARAMS
        ///            PARSE_WITH_PARAMS
        ///            LIST_DBS_DETAILED
        ///            LIST_CONNECTIONS
        ///            KILL_CONNECTION_BY_ID
        ///            KILL_CONNECTION_BY_TAG
        /// 
        ///            CREATE_TEMPDB
        ///            ADD_TABLE_TO_TEMPDB
        ///           SAVE_TEMPDB
        ///            COLUMNIZE_TABLE_IN_TEMPDB
        ///            REMOVE_TEMPDB
        ///            LOAD_DB_TO_TEMPDB
        ///            EXECUTE_TEMPDB
        ///            ADD_TABLE_TO_DB
        ///            ADD_TABLE_CHUNK_TO_TEMPDB
        ///            LIST_TEMPDBS
        ///            LIST_TEMPDBS_TABLES
        ///            DROP_TABLE_FROM_TEMPDB
        ///            TRANSFER_DB_TO_SERVER
        /// </summary>
        /// <param name="socket"></param>
        private void handleSocket(Socket socket)
        {
            // These three are reused across the connection's commands. db and dbFileName are
            // cleared at the top of each command. username is fixed once authentication succeeds.
            string db = "";
            string username = "";
            string dbFileName = "";
            // A private database per connection holding cursor result tables. It is never
            // registered in dbs, so other connections cannot see it, and it is shredded when the
            // handler ends through the outer catch or normal exit.
            InMemoryDatabase cursorDB = new InMemoryDatabase();
            // One counter names both cursors and prepared statements. A connection's first cursor
            // is "Cursor_901"; a statement prepared next is "Statement_902". Names are unique
            // within one connection only.
            int cursorCount = 901;
            // Prepared statements of this connection, matched ignoring case, so "statement_902"
            // finds "Statement_902". The table lives only as long as this handler.
            ConcurrentDictionary<string, PreparedQuery> statementTable = new ConcurrentDictionary<string, PreparedQuery>(StringComparer.OrdinalIgnoreCase);
            // Stays -1 until authentication succeeds and the connection is registered. The cleanup
            // after the catch removes the connection only when it is 0 or above.
            long thisConnectionId = -1;
            // Declared outside the try so the cancellation token and bookkeeping fields remain
            // reachable throughout the command loop.
            ServerConnection? connection = null;
            try
            {
                if (InMemoryDBHost.LogServer)
                {
                    ConLogger.WriteLine("Handling new Connection from " + socket.RemoteEndPoint.ToString());
                }
                // The timeout setting is in seconds and NetworkStream takes milliseconds: a
                // setting of 300 becomes 300,000 ms. A read that waits longer throws, and the
                // outer catch then closes the client. The NO_TIMEOUT login variants later set both
                // values to -1, which waits forever.
                using (NetworkStream ns = new NetworkStream(socket){ ReadTimeout = InMemoryDBHost.serverClientTimeout * 1000, WriteTimeout = InMemoryDBHost.serverClientTimeout * 1000 })
                {
                    // A using statement over a null reference is allowed in C#, so plain
                    // connections pass through with sslStream null.
                    using (SslStream? sslStream = this.securityCert != null ? new SslStream(ns) : null)
                    { 
                        // The TLS handshake runs before any protocol byte is read. A client that
                        // does not speak TLS never reaches the MAGIC_NUM check.
                        if (this.securityCert != null)
                        {
                            try
                            {
                                // Authenticates the server with the loaded certificate and does
                                // not ask the client for one. Any failure closes the socket and
                                // returns before a connection is registered.
                                sslStream.AuthenticateAsServer(this.securityCert);
                            }
                            catch (Exception e)
                            {
                                // shutdown both sockets.
                                try
                                {
                                    // Disconnect and Close are attempted together inside one try.
                                    // A failure of either is ignored, since the thread is ending
                                    // anyway.
                                    socket.Disconnect(false);
                                    sslStream.Close();
                                }
                                catch (Exception e2)
                                {
                                    // Eat any errors when shutting down all sockets and closing streams
                                }
                                if (InMemoryDBHost.LogServer)
                                {
                                    ConLogger.WriteLine("Client Disconnected. Bad SSL/TLS Auth. " + e.Message);
                                }
                                // kill the thread.
                                return;
                            }
                        }
                        // Negotiate authentication runs only when Windows auth is configured. It
                        // is layered on TLS when TLS is active. The stream is used for the
                        // handshake and for RemoteIdentity during login; the command stream below
                        // is built on sslStream or ns.
                        NegotiateStream? negotiateStream = null;
                        if (this.config.useWindowsAuth)
                        {
                            try
                            {
                                // The false argument to the NegotiateStream constructor means that
                                // closing it also closes the inner stream.
                                if (sslStream != null)
                                {
                                    negotiateStream = new NegotiateStream(sslStream, false);
                                }
                                else
                                {
                                    negotiateStream = new NegotiateStream(ns, false);
                                }
                                // Runs the Windows handshake with the server's default
                                // credentials. A failure disconnects and returns before any
                                // command is read.
                                negotiateStream.AuthenticateAsServer();
                            }
                            catch (Exception e)
                            {
                                // shutdown both sockets.
                                try
                                {
                                    // negotiateStream is non-null here, since a failure in its
                                    // constructor would already be an exception thrown before this
                                    // point. Errors during the close are swallowed.
                                    socket.Disconnect(false);
                                    negotiateStream.Close();
                                    if (sslStream != null)
                                    {
                                        sslStream.Close();
                                    }
                                }
                                catch (Exception e2)
                                {
                                    // Eat any errors when shutting down all sockets and closing streams
                                }
                                if (InMemoryDBHost.LogServer)
                                {
                                    ConLogger.WriteLine("Client Disconnected. Bad Windows Auth. ");
                                }
                                // kill the thread.
                                return;
                            }
                        }
                        // One 100,000-byte (0x186a0) buffer serves both reading and writing.
                        // Replies sit in the buffer until bw.Flush, so every reply path must end
                        // with a flush or the client waits forever.
                        using (BufferedStream socketStream = sslStream != null ? new BufferedStream(sslStream, 0x186a0) : new BufferedStream(ns, 0x186a0))
                        {
                            // BinaryReaderArray and BinaryWriterArray wrap the same buffered
                            // stream. Every request field must be read in the order the client
                            // wrote it, or every later command is misparsed.
                            using (BinaryReaderArray br = new BinaryReaderArray(socketStream))
                            {
                                using (BinaryWriterArray bw = new BinaryWriterArray(socketStream))
                                {
                                    // Authenticate
                                    try
                                    {
                                        // The first frame of every connection is a UInt16
                                        // MAGIC_NUM followed by one command byte. A wrong number
                                        // disconnects at once without a reply.
                                        if (br.ReadUInt16() != InMemoryDBHost.MAGIC_NUM)
                                        {
                                            socket.Disconnect(false);
                                            br.Close();
                                            bw.Close();
                                            ConLogger.WriteLine("Disconnecting client for invalid protocol ");
                                            return;
                                        }
                                        // Only the four AUTH variants are accepted as the first
                                        // command. Anything else throws into the catch below,
                                        // which disconnects.
                                        InMemoryProtocol type = (InMemoryProtocol)br.ReadByte();
                                        // AUTH and AUTH_NO_TIMEOUT send the password in clear
                                        // text. The two V2 variants use the challenge exchange
                                        // below. The NO_TIMEOUT forms also switch off the read and
                                        // write timeouts after success.
                                        if (type == InMemoryProtocol.AUTH || type == InMemoryProtocol.AUTH_NO_TIMEOUT || type == InMemoryProtocol.AUTH_V2 || type == InMemoryProtocol.AUTH_V2_NO_TIMEOUT)
                                        {
                                            // With Windows auth on, no user name or password is
                                            // read from the stream at all. The identity comes from
                                            // the negotiation.
                                            if (!this.config.useWindowsAuth)
                                            {
                                                // The user name is a BinaryWriter string. It later
                                                // chooses the user's data directory through config.
                                                username = br.ReadString();
                                                // V2 login frame after the user name: 64 client
                                                // random bytes, then a 64-byte hash. On success the
                                                // server replies MAGIC_NUM+OK, sends 64 fresh random
                                                // bytes, reads a second 64-byte hash and replies
                                                // MAGIC_NUM+OK or ERR.
                                                if (type == InMemoryProtocol.AUTH_V2 || type == InMemoryProtocol.AUTH_V2_NO_TIMEOUT)
                                                {
                                                    
                                                    // In this branch, we are using the AUTH_V2 protocol where we know that the client will not transmit a plain text
                                                    // password over the wire. So we first read in the 64 bytes of the random client number, and then through two
                                                    // password read attempts.

                                                    byte[] rndNumBytes = new byte[64];
                                                    // ReadBytes returns fewer bytes than asked when the
                                                    // stream ends, so the length check catches a client
                                                    // that disconnects mid-handshake.
                                                    rndNumBytes = br.ReadBytes(64);
                                                    if (rndNumBytes.Length != 64)
                                                    {
                                                        socket.Disconnect(false);
                                                        br.Close();
                                                        bw.Close();
                                                        ConLogger.WriteLine("Disconnecting client for insufficient Rnd Client Bytes");
                                                        return;
                                                    }

                                                    // The first hash is checked against the client
                                                    // random alone; the null passed as the last argument
                                                    // of verifyPasswordV2 marks this first step.
                                                    byte[] array = br.ReadBytes(64);
                                                    if (array.Length != 64)
                                                    {
                                                        socket.Disconnect(false);
                                                        br.Close();
                                                        bw.Close();
                                                        ConLogger.WriteLine("Disconnecting client for insufficient Client Password Hash Bytes");
                                                        return;
                                                    }
                                                    // Failure here replies MAGIC_NUM+ERR and disconnects
                                                    // without sending a challenge.
                                                    if (config.verifyPasswordV2(username, rndNumBytes, array, null))
                                                    {
                                                        // password accepted, we can just return an OK
                                                        bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                        bw.Write((byte)InMemoryProtocol.OK);
                                                        // There is actually no need to flush here, as we can wait until the next command
                                                        // reply to actually send data across the pipe.

                                                        // But the next part is trickier. As the client is going to send another 64 byte hash,
                                                        // we need to do the following:      
                                                        //  1) Get 64 random NEW bytes from our server.
                                                        //  2) Send that to the client.
                                                        //  3) Wait for the client to reply with the next 64 byte hash
                                                        //  4) Verify this hash


                                                        // These commands create a secure hash through a simple challenge/response mechanism,
                                                        // and make sure a replay attack from the above stream is not possible.
                                                        byte[] newRndBytes = new byte[64];
                                                        // A cryptographic generator supplies the server
                                                        // challenge. It is created and disposed just for
                                                        // these 64 bytes.
                                                        using (var rng = System.Security.Cryptography.RandomNumberGenerator.Create())
                                                        {
                                                            rng.GetBytes(newRndBytes);
                                                        }

                                                        //  2) Send that to the client.
                                                        bw.Write(newRndBytes);
                                                        // This flush sends the buffered first OK together
                                                        // with the 64 challenge bytes. Without it the client
                                                        // would wait for the challenge while the server
                                                        // waits for the second hash.
                                                        bw.Flush();

                                                        // Wait for the client to reply with the next 64 byte hash

                                                        array = br.ReadBytes(64);
                                                        // Same short-read check as before, for the hash that
                                                        // answers the challenge.
                                                        if (array.Length != 64)
                                                        {
                                                            socket.Disconnect(false);
                                                            br.Close();
                                                            bw.Close();
                                                            ConLogger.WriteLine("Disconnecting client for insufficient Client Password Hash Bytes Step 2");
                                                            return;
                                                        }

                                                        //  4) Verify this hash
                                                        if (config.verifyPasswordV2(username, rndNumBytes, array, newRndBytes))
                                                        {
                                                            // The second check uses both random values, so it
                                                            // only passes for a hash computed after receiving
                                                            // this connection's challenge.
                                                            bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                            bw.Write((byte)InMemoryProtocol.OK);
                                                            bw.Flush();
                                                            // Timeouts are disabled only after both hashes
                                                            // verify. A failed login never gets an unlimited
                                                            // wait.
                                                            if (type == InMemoryProtocol.AUTH_V2_NO_TIMEOUT)
                                                            {
                                                                // -1 is Timeout.Infinite for NetworkStream, so reads
                                                                // and writes then wait indefinitely.
                                                                ns.ReadTimeout = -1;
                                                                ns.WriteTimeout = -1;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            
                                                                // A failed second step replies ERR, closes the
                                                                // writer and disconnects before any connection is
                                                                // registered.
                                                                bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                                bw.Write((byte)InMemoryProtocol.ERR);
                                                                bw.Flush();
                                                                bw.Close();
                                                                socket.Disconnect(false);
                                                                return;
                                                            
                                                        }
                                                    }
                                                    else
                                                    {
                                                        
                                                            // A failed first step ends the same way, without
                                                            // ever sending a challenge.
                                                            bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                            bw.Write((byte)InMemoryProtocol.ERR);
                                                            bw.Flush();
                                                            bw.Close();
                                                            socket.Disconnect(false);
                                                            return;
                                                        
                                                    }
                                                    // end of v2
                                                }
                                                else
                                                {
                                                    // V2 login is not used, so we need to fall back to the plain text login in this case.
                                                    string password = br.ReadString();
                                                    // v1, clear text password authentication.
                                                    if (config.isWrongPassword(username, password))
                                                    {
                                                        // A v1 login failure replies ERR and disconnects. It
                                                        // is the same config.isWrongPassword check the HTTP
                                                        // login uses.
                                                        bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                        bw.Write((byte)InMemoryProtocol.ERR);
                                                        bw.Flush();
                                                        bw.Close();
                                                        socket.Disconnect(false);
                                                        return;
                                                    }
                                                    else
                                                    {
                                                        // The v1 success reply is flushed here because the
                                                        // next read waits for the client's first command.
                                                        bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                        bw.Write((byte)InMemoryProtocol.OK);
                                                        bw.Flush();
                                                        // Only AUTH_NO_TIMEOUT disables timeouts on this
                                                        // path, since it is the clear-text variant.
                                                        if (type == InMemoryProtocol.AUTH_NO_TIMEOUT)
                                                        {
                                                            ns.ReadTimeout = -1;
                                                            ns.WriteTimeout = -1;
                                                        }
                                                    }
                                                } // end of Normal plain text login
                                            } // end of non windows authentication
                                            else
                                            {
                                                // The negotiated identity is cast to WindowsIdentity
                                                // and checked against the configured role.
                                                // Membership is the only thing checked; no password
                                                // is read.
                                                WindowsPrincipal principal = new WindowsPrincipal((WindowsIdentity)negotiateStream.RemoteIdentity);
                                                // A user outside config.windowsAuthRole is sent ERR,
                                                // disconnected, and logged by identity name.
                                                if (!principal.IsInRole(config.windowsAuthRole))
                                                {
                                                    try
                                                    {
                                                        // Writing the reply and closing are attempted
                                                        // together. Errors are ignored because the client is
                                                        // being dropped anyway.
                                                        bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                        bw.Write((byte)InMemoryProtocol.ERR);
                                                        bw.Flush();
                                                        socket.Disconnect(false);
                                                        negotiateStream.Close();
                                                    }
                                                    catch (Exception e)
                                                    {

                                                    }
                                                    if (InMemoryDBHost.LogServer)
                                                    {
                                                        ConLogger.WriteLine("Disconnecting client " + principal.Identity.Name + " for not being in role " + config.windowsAuthRole);
                                                    }
                                                    return;
                                                }
                                                else
                                                {
                                                    // Role members get MAGIC_NUM+OK before the username
                                                    // is set. Only AUTH_NO_TIMEOUT, not the V2 form,
                                                    // disables the timeouts on this path.
                                                    bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                    bw.Write((byte)InMemoryProtocol.OK);
                                                    bw.Flush();
                                                    if (type == InMemoryProtocol.AUTH_NO_TIMEOUT)
                                                    {
                                                        ns.ReadTimeout = -1;
                                                        ns.WriteTimeout = -1;
                                                    }
                                                    // Every Windows-authenticated client shares the user
                                                    // name "default", so they all resolve databases
                                                    // through the same per-user mapping in config.
                                                    username = "default";
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Thrown so that a bad first command goes through the
                                            // single disconnect path in the catch below.
                                            throw new Exception("Invalid Protocol Command");
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        // Any failure during the handshake, including a client
                                        // that closes early and makes a read throw, lands here.
                                        // The socket is disconnected and the method returns
                                        // without registering a connection.
                                        try
                                        {
                                            socket.Disconnect(false);
                                        }
                                        catch (Exception e2)
                                        {
                                            // whatever happens during the socket disconnect does not matter.
                                        }
                                        if (InMemoryDBHost.LogServer)
                                        {
                                            ConLogger.WriteLine("Client Disconnected ");
                                        }
                                        return;
                                    }
                                    // end authenticate
                                    // here's some vars we need after we just authenticated
                                    // Here's some vars we now need after we've authenticated
                                    connection = new ServerConnection(true);
                                    // Registration happens only after authentication.
                                    // thisConnectionId keeps the ID so the cleanup after the catch
                                    // can remove the entry even through a null connection object.
                                    connection.connectionID = getNextConnectionID();
                                    thisConnectionId = connection.connectionID;                                    
                                    connection.username = username;
                                    connection.socket = socket;                                        
                                    // From here on, kill, autokill and LIST_CONNECTIONS can see
                                    // this connection.
                                    addConnection(connection);
                                    // Idle until the first command byte arrives, so a kill during
                                    // the wait is refused.
                                    connection.isBlocked = true;
                                    // up until now, we really haven't been doing any real "work"
                                    while (socket.Connected)
                                    {
                                        // for each command
                                        bool typeNotFoundThrowException = false;
                                        // Per-command reset. Both times are set to now while
                                        // waiting, so autokill measures from the real start set
                                        // after the command byte arrives, not from the end of the
                                        // previous command.
                                        DateTime now = DateTime.UtcNow;
                                        connection.commandEnd = now;
                                        connection.commandStart = now;
                                        // Reset so that an idle connection is never counted by
                                        // countActiveConnections against the database of its
                                        // previous command.
                                        connection.lastDatabaseIdentifier = -1;
                                        // Every command frame begins with MAGIC_NUM. This read
                                        // blocks until the client sends one. A client that closed
                                        // cleanly makes it throw EndOfStreamException, which is
                                        // the usual way the loop ends.
                                        if (br.ReadUInt16() != InMemoryDBHost.MAGIC_NUM)
                                        {
                                            socket.Disconnect(false);
                                            ConLogger.WriteLine("Disconnecting client for invalid protocol ");
                                            removeConnection(connection, thisConnectionId);
                                            return;
                                        }
                                        // The command byte marks the point at which the connection
                                        // counts as busy.
                                        byte command = br.ReadByte();
                                        // isBlocked false makes the connection killable and
                                        // counted as active until it is set back at the end of the
                                        // loop body.
                                        connection.isBlocked = false;
                                        // Times the whole command. The elapsed time is added to
                                        // the global InMemoryDatabase.commandTimer at the end of
                                        // the loop.
                                        Timer timer = new Timer("Command");
                                        if(!InMemoryDatabase.DisableTimers)
                                            timer.start();
                                        // The byte is cast without validation. An unknown value
                                        // falls to the default case of the second switch, which
                                        // ends the connection.
                                        InMemoryProtocol type = (InMemoryProtocol)command;
                                        connection.lastProtocol = type;
                                        now = DateTime.UtcNow;
                                        // This is the start time that autokill compares against,
                                        // so it excludes the time spent waiting for the command.
                                        connection.commandStart = now;
                                        // Cleared so a command without a database name never sees
                                        // the previous command's database.
                                        db = "";
                                        dbFileName = "";
                                        // most commands are followed by the name of the database they work on
                                        switch (type)
                                        {
                                            // These commands carry no leading database name: the
                                            // temp-database commands read their own temp ID later,
                                            // and the rest need none. Every other command reads a
                                            // name first. A new command added to the protocol must
                                            // be placed on the correct side of this list, or every
                                            // field after it is read shifted.
                                            case InMemoryProtocol.LIST_DBS:
                                            case InMemoryProtocol.LIST_DBS_DETAILED:
                                            case InMemoryProtocol.CREATE_TEMPDB:
                                            case InMemoryProtocol.ADD_TABLE_TO_TEMPDB:
                                            case InMemoryProtocol.ADD_TABLE_CHUNK_TO_TEMPDB:
                                            case InMemoryProtocol.COLUMNIZE_TABLE_IN_TEMPDB:
                                            case InMemoryProtocol.LIST_TEMPDBS:
                                            case InMemoryProtocol.REMOVE_TEMPDB:
                                            case InMemoryProtocol.LIST_TEMPDB_TABLES:
                                            case InMemoryProtocol.DROP_TABLE_FROM_TEMPDB:
                                            case InMemoryProtocol.NOOP:
                                            case InMemoryProtocol.EXECUTE_TEMPDB:
                                            case InMemoryProtocol.MARK_ACTIVITY:
                                            case InMemoryProtocol.LIST_CONNECTIONS:
                                            case InMemoryProtocol.KILL_CONNECTION_BY_ID:
                                            case InMemoryProtocol.KILL_CONNECTION_BY_TAG:
                                            case InMemoryProtocol.RELOAD_USERS:
                                                break;
                                            default:
                                                // The name is cleaned of forbidden file characters
                                                // before anything else uses it.
                                                // connection.lastDatabase keeps that cleaned form
                                                // for listings and autokill log lines.
                                                db = cleanDBName(br.ReadString());
                                                connection.lastDatabase = db;
                                                // db becomes the user-specific file location that
                                                // dbs uses as its key. dbFileName is used in the SQL
                                                // log lines.
                                                db = config.getDBFileLocation(db, username, out dbFileName);
                                                break;
                                        }
                                        // Switches to local time for log lines. The UTC values set
                                        // earlier are what autokill and the connection timing use.
                                        now = DateTime.Now;
                                        switch (type)
                                        {
                                            // Creates an empty database marked as temp and
                                            // registers it in dbs under a new GUID string. The
                                            // client needs that ID in every later temp-database
                                            // command. The reply is MAGIC_NUM, OK and the ID, or
                                            // ERR with a message when read-only.
                                            case InMemoryProtocol.CREATE_TEMPDB:
                                                {
                                                    if (InMemoryDBHost.LogServer)
                                                    {
                                                        ConLogger.WriteLine(now.ToString() + " create tempdb.");
                                                    }
                                                    // Built and checked before registration, so a
                                                    // read-only refusal leaves nothing behind in dbs.
                                                    InMemoryDatabase tempdb = new InMemoryDatabase();
                                                    tempdb.setTempDB();
                                                    if (tempdb.isReadOnly())
                                                    {
                                                        // In lockdown mode, can't actually create the table
                                                        bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                        bw.Write((byte)InMemoryProtocol.ERR);
                                                        bw.Write("Cannot create tempdb, as the database is read only.");
                                                        bw.Flush();
                                                        if (InMemoryDBHost.LogServer)
                                                        {
                                                            ConLogger.WriteLine(now.ToString() + " Cannot create tempdb, as the database is read only.");
                                                        }
                                                        break;
                                                    }
                                                    // The GUID is both the dbs key and the name the
                                                    // client sends back. No file location is involved,
                                                    // unlike a regular database name.
                                                    string pool_id = Util.GetGuid();
                                                    dbs.addDatabase(pool_id, tempdb);
                                                    bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                    bw.Write((byte)InMemoryProtocol.OK);
                                                    bw.Write(pool_id);
                                                    bw.Flush();
                                                }
                                                break;
                                            // Adds or appends a table to a regular database that
                                            // is already loaded; nothing here loads it. The table
                                            // name and the whole serialised table are read before
                                            // any check, so the stream stays aligned even when the
                                            // reply is an error.
                                            case InMemoryProtocol.ADD_TABLE_TO_DB:
                                                {
                                                    string tableName = br.ReadString();
                                                    if (InMemoryDBHost.LogServer)
                                                    {
                                                        ConLogger.WriteLine(now.ToString() + " start upload of table " + tableName);
                                                    }
                                                    // Constructing the table consumes its full
                                                    // serialised form from the connection. A large
                                                    // upload is held in memory before the checks below
                                                    // run.
                                                    InMemoryTable table = new InMemoryTable(br);
                                                    // MAGIC_NUM is written once here. Each branch below
                                                    // adds exactly one status byte, plus a message on
                                                    // ERR.
                                                    bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                    // getDB and isLoaded both decide; a database that is
                                                    // not loaded is refused rather than loaded on
                                                    // demand.
                                                    InMemoryDatabase existing = this.dbs.getDB(db);
                                                    if (!dbs.isLoaded(db) || existing == null)
                                                    {
                                                        bw.Write((byte)InMemoryProtocol.ERR);
                                                        bw.Write(dbFileName + " is not loaded.");
                                                        bw.Flush();
                                                        break;
                                                    }
                                                    // Read-only databases refuse changes with a message,
                                                    // and the refusal is logged when LogServer is on.
                                                    if (existing.isReadOnly())
                                                    {
                                                        // In lockdown mode, can't actually create the table
                                                        bw.Write((byte)InMemoryProtocol.ERR);
                                                        bw.Write("Cannot add table to database, as the database is read only.");
                                                        bw.Flush();
                                                        if (InMemoryDBHost.LogServer)
                                                        {
                                                            ConLogger.WriteLine(now.ToString() + " Cannot add table to database, as the database is read only.");
                                                        }
                                                        break;
                                                    }
                                                    // set the markactivity timer
                                                    existing.markActivity();                                    
                                                    // Records the database for countActiveConnections
                                                    // for the rest of this command.
                                                    connection.lastDatabaseIdentifier = existing.getDBIdentifier();
                                                    // A new name is added directly. An existing table is
                                                    // first converted by the call below, under
                                                    // cancellation by this connection's token, then
                                                    // swapped into the database, and finally has the
                                                    // upload appended to it with the second appendTable
                                                    // argument set to true.
                                                    InMemoryTable oldTable = existing.getTable(tableName);
                                                    if (oldTable == null)
                                                    {
                                                        table.setTableName(tableName);
                                                        table.resortStringColumns();
                                                        existing.add(tableName, table);
                                                    }
                                                    else
                                                    {
                                                        // This table already exists, so we need to try to append new table into the
                                                        // old table. Much of this code is duplicated w/ the AddTableChunk method
                                                        // DO NOT code a recall over to the AddTableChung in case of a fault, as
                                                        // it will lead to an infinite loop
                                                        try
                                                        {
                                                            // decompile
                                                            oldTable = InMemoryTable.decompileTable(oldTable, connection.cts.Token);
                                                            // A null result means the conversion failed. The
                                                            // original table is still in the database at this
                                                            // point.
                                                            if (oldTable == null)
                                                            {
                                                                bw.Write((byte)InMemoryProtocol.ERR);
                                                                bw.Write("Error appending to table " + tableName + ". Failed to decompiled existing table.");
                                                                bw.Flush();
                                                                break;
                                                            }
                                                            // The converted table replaces the old entry before
                                                            // appendTable runs. A failed append therefore still
                                                            // leaves the converted table in the database.
                                                            oldTable.setTableName(tableName);
                                                            existing.dropTable(tableName);
                                                            existing.add(tableName, oldTable);
                                                            String ret = null;
                                                            // appendTable reports failure through its return
                                                            // value, with the reason in ret, which is appended
                                                            // to the reply message.
                                                            if (!oldTable.appendTable(table, true, out ret))
                                                            {
                                                                bw.Write((byte)InMemoryProtocol.ERR);
                                                                bw.Write("Error appending to table " + tableName + "." + ret);
                                                                bw.Flush();
                                                                break;
                                                            }
                                                        }
                                                        catch (Exception e)
                                                        {
                                                            // Any exception during conversion or append,
                                                            // including running out of memory, becomes an ERR
                                                            // reply and the connection stays usable.
                                                            bw.Write((byte)InMemoryProtocol.ERR);
                                                            bw.Write("Failed to append to table " + tableName + ". Probably out of memory on server.");
                                                            bw.Flush();
                                                            if (InMemoryDBHost.LogServer)
                                                            {
                                                                ConLogger.WriteLine(now.ToString() + " " + e.Message);
                                                                ConLogger.WriteLine(now.ToString() + "  to append to table " + tableName + ". Probably out of memory on server");
                                                            }
                                                            break;
                                                        }
                                                        // normal exit path for append, skip the break at the end.
                                                    }
                                                    // OK is sent both for a new table and for a
                                                    // successful append.
                                                    bw.Write((byte)InMemoryProtocol.OK);
                                                    bw.Flush();
                                                }
                                                break;
                                            // Same add-or-append logic as ADD_TABLE_TO_DB, but the
                                            // target is a temp database named by its ID. The ID is
                                            // read from the stream, cleaned, and looked up
                                            // directly in dbs without resolving a file location.
                                            case InMemoryProtocol.ADD_TABLE_TO_TEMPDB:
                                                { // need to read in the db name from the user    
                                                    // The temp ID, the table name and the table are read
                                                    // in that order before any check, keeping the stream
                                                    // aligned when the reply is an error.
                                                    string dbName = cleanDBName(br.ReadString());
                                                    InMemoryDatabase? existing = this.dbs.getDB(dbName);
                                                    string tableName = br.ReadString();

                                                    if (InMemoryDBHost.LogServer)
                                                    {
                                                        ConLogger.WriteLine(now.ToString() + " start upload of table " + tableName);
                                                    }
                                                    // The whole uploaded table is materialised before
                                                    // checking whether the temp database exists.
                                                    InMemoryTable table = new InMemoryTable(br);
                                                    bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                    // An unknown ID replies ERR with a message rather
                                                    // than creating the temp database.
                                                    if (existing == null)
                                                    {
                                                        bw.Write((byte)InMemoryProtocol.ERR);
                                                        bw.Write("TempDB with id " + dbName + " has not been created.");
                                                        bw.Flush();
                                                        break;
                                                    }
                                                    if (existing.isReadOnly())
                                                    {
                                                        // In lockdown mode, can't actually create the table
                                                        bw.Write((byte)InMemoryProtocol.ERR);
                                                        bw.Write("Cannot add table to tempdb, as the database is read only.");
                                                        bw.Flush();
                                                        if (InMemoryDBHost.LogServer)
                                                        {
                                                            ConLogger.WriteLine(now.ToString() + " Cannot add table to tempdb, as the database is read only.");
                                                        }
                                                        break;
                                                    }
                                                    // set the markactivity timer
                                                    existing.markActivity();
                                                    connection.lastDatabaseIdentifier = existing.getDBIdentifier();
                                                    InMemoryTable? oldTable = existing.getTable(tableName);
                                                    // A new table gets its name set and
                                                    // resortStringColumns applied before being added, as
                                                    // in ADD_TABLE_TO_DB.
                                                    if (oldTable == null)
                                                    {
                                                        table.setTableName(tableName);
                                                        table.resortStringColumns();
                                                        existing.add(tableName, table);
                                                    }
                                                    else
                                                    {
                                                        // This table already exists, so we need to try to append new table into the
                                                        // old table. Much of this code is duplicated w/ the AddTableChunk method
                                                        // DO NOT code a recall over to the AddTableChung in case of a fault, as
                                                        // it will lead to an infinite loop
                                                        try
                                                        {
                                                            // decompile
                                                            oldTable = InMemoryTable.decompileTable(oldTable, connection.cts.Token);
                                                            if (oldTable == null)
                                                            {
                                                                bw.Write((byte)InMemoryProtocol.ERR);
                                                                bw.Write("Error appending to table " + tableName + ". Failed to decompiled existing table.");
                                                                bw.Flush();
                                                                break;
                                                            }
                                                            oldTable.setTableName(tableName);
                                                            existing.dropTable(tableName);
                                                            existing.add(tableName, oldTable);
                                                            String? ret = null;
                                                            if (!oldTable.appendTable(table, true, out ret))
                                                            {
                                                                bw.Write((byte)InMemoryProtocol.ERR);
                                                                bw.Write("Error appending to table " + tableName + "." + ret);
                                                                bw.Flush();
                                                                break;
                                                            }
                                                        }
                                                        catch (Exception e)
                                                        {
                                                            bw.Write((byte)InMemoryProtocol.ERR);
                                                            bw.Write("Failed to append to table " + tableName + ". Probably out of memory on server.");
                                                            bw.Flush();
                                                            if (InMemoryDBHost.LogServer)
                                                            {
                                                                ConLogger.WriteLine(now.ToString() + " " + e.Message);
                                                                ConLogger.WriteLine(now.ToString() + "  to append to table " + tableName + ". Probably out of memory on server");
                                                            }
                                                            break;
                                                        }
                                                        // normal exit path for append, skip the break at the end.
                                                    }
                                                    bw.Write((byte)InMemoryProtocol.OK);
                                                    bw.Flush();

                                                }
                                                break;
                                            // Removes one table from a temp database. The temp ID
                                            // and table name are read first. Unknown databases,
                                            // read-only databases and missing tables each reply
                                            // ERR with a message.
                                            case InMemoryProtocol.DROP_TABLE_FROM_TEMPDB:
                                                {
                                                    string dbName = cleanDBName(br.ReadString());
                                                    InMemoryDatabase? existing = this.dbs.getDB(dbName);
                                                    string tableName = br.ReadString();

                                                    if (InMemoryDBHost.LogServer)
                                                    {
                                                        ConLogger.WriteLine(now.ToString() + " drop table " + tableName + " from tempdb");
                                                    }
                                                    // Written once; each branch follows with one status
                                                    // byte.
                                                    bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                    if (existing == null)
                                                    {
                                                        bw.Write((byte)InMemoryProtocol.ERR);
                                                        bw.Write("TempDB with id " + dbName + " has not been created.");
                                                        bw.Flush();
                                                        break;
                                                    }
                                                    if (existing.isReadOnly())
                                                    {
                                                        // In lockdown mode, can't actually create the table
                                                        bw.Write((byte)InMemoryProtocol.ERR);
                                                        bw.Write("Cannot drop table from tempdb, as the database is read only.");
                                                        bw.Flush();
                                                        if (InMemoryDBHost.LogServer)
                                                        {
                                                            ConLogger.WriteLine(now.ToString() + " Cannot drop table from tempdb, as the database is read only.");
                                                        }
                                                        break;
                                                    }
                                                    // A missing table is refused explicitly rather than
                                                    // treated as already dropped.
                                                    if (existing.getTable(tableName) == null)
                                                    {
                                                        bw.Write((byte)InMemoryProtocol.ERR);
                                                        bw.Write("Table " + tableName + " is not contained within tempDB");
                                                        bw.Flush();
                                                        break;
                                                    }
                                                    // set the markactivity timer
                                                    existing.markActivity();
                                                    connection.lastDatabaseIdentifier = existing.getDBIdentifier();
                                                    // The activity mark and identifier are set before
                                                    // the drop, as in the other temp-database commands.
                                                    existing.dropTable(tableName);
                                                    bw.Write((byte)InMemoryProtocol.OK);
                                                    bw.Flush();
                                                }
                                                break;
                                            // Compiles one table of a temp database. The compile
                                            // runs on its own background thread and the handler
                                            // waits for it. Success requires both that no
                                            // exception was thrown and that table.isCompiled is
                                            // true afterwards.
                                            case InMemoryProtocol.COLUMNIZE_TABLE_IN_TEMPDB:
                                                {
                                                    string dbName = cleanDBName(br.ReadString());
                                                    InMemoryDatabase? existing = this.dbs.getDB(dbName);
                                                    string tableName = br.ReadString();

                                                    if (InMemoryDBHost.LogServer)
                                                    {
                                                        ConLogger.WriteLine(now.ToString() + " columnize table " + tableName);
                                                    }
                                                    bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                    if (existing == null)
                                                    {
                                                        bw.Write((byte)InMemoryProtocol.ERR);
                                                        bw.Write("TempDB " + dbName + " has not been created.");
                                                        bw.Flush();
                                                        break;
                                                    }
                                                    if (existing.isReadOnly())
                                                    {
                                                        // In lockdown mode, can't actually create the table
                                                        bw.Write((byte)InMemoryProtocol.ERR);
                                                        bw.Write("Cannot columnize table in tempdb, as the database is read only.");
                                                        bw.Flush();
                                                        if (InMemoryDBHost.LogServer)
                                                        {
                                                            ConLogger.WriteLine(now.ToString() + " Cannot columnize table in tempdb, as the database is read only.");
                                                        }
                                                        break;
                                                    }
                                                    // set the markactivity timer
                                                    existing.markActivity();
                                                    connection.lastDatabaseIdentifier = existing.getDBIdentifier();
                                                    // A missing table replies ERR rather than being
                                                    // ignored.
                                                    InMemoryTable? table = existing.getTable(tableName);
                                                    if (table == null)
                                                    {
                                                        bw.Write((byte)InMemoryProtocol.ERR);
                                                        bw.Write("TempDB doesn't contain table " + tableName);
                                                        bw.Flush();
                                                        break;
                                                    }
                                                    // The compile runs on a separate background thread, which is joined right away.
                                                    try
                                                    {
                                                        // Written by the compile thread and read only after
                                                        // Join, which orders the write before the read.
                                                        bool error = false;
                                                        // Exceptions inside the thread are caught there;
                                                        // they would not reach the outer catch otherwise.
                                                        // The error flag carries them back.
                                                        Thread t = new Thread(() =>
                                                        {
                                                            try
                                                            {
                                                                table.compileTable();
                                                            }
                                                            catch (Exception e)
                                                            {
                                                                if (InMemoryDBHost.LogServer)
                                                                {
                                                                    ConLogger.WriteLine(now.ToString() + " " + e.Message);
                                                                }
                                                                error = true;
                                                            }
                                                        });
                                                        t.IsBackground = true;
                                                        t.Start();
                                                        // The handler blocks until the compile finishes, so
                                                        // this connection's next command cannot overlap it.
                                                        t.Join();
                                                        // The single '|' evaluates both operands. The result
                                                        // is the same as '||': ERR when either the table is
                                                        // not compiled or the thread caught an error.
                                                        if (!table.isCompiled | error)
                                                        {
                                                            bw.Write((byte)InMemoryProtocol.ERR);
                                                            bw.Write("Error trying to columnize table " + tableName + ". Table is not compiled after calling compile.");
                                                            bw.Flush();
                                                            if (InMemoryDBHost.LogServer)
                                                            {
                                                                ConLogger.WriteLine(now.ToString() + " Error trying to columnize table " + tableName + ".");
                                                            }
                                                            break;
                                                        }
                                                    }
                                                    catch (Exception e)
                                                    {
                                                        bw.Write((byte)InMemoryProtocol.ERR);
                                                        bw.Write("Error trying to columnize table " + tableName + ". Potentially out of memory on the server.");
                                                        bw.Flush();
                                                        break;
                                                    }
                                                    // normal path for columnize table.
                                                    bw.Write((byte)InMemoryProtocol.OK);
                                                    bw.Flush();
                                                }
                                                break;
                                            // Runs SQL against a temp database. The temp ID and
                                            // SQL are read before any check. On success the reply
                                            // is MAGIC_NUM, OK and the result table; otherwise it
                                            // is ERR with a message.
                                            case InMemoryProtocol.EXECUTE_TEMPDB:
                                                {
                                                    // The ID is looked up directly in dbs, so a regular
                                                    // database's resolved file location does not match
                                                    // here.
                                                    string dbName = cleanDBName(br.ReadString());
                                                    InMemoryDatabase? existing = this.dbs.getDB(dbName);
                                                    string sql = br.ReadString();
                                                    string errorMessage = "";
                                                    // An unknown temp ID replies ERR. The break at the
                                                    // end of the case then continues to the next
                                                    // command.
                                                    if (existing == null)
                                                    {
                                                        bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                        bw.Write((byte)InMemoryProtocol.ERR);
                                                        bw.Write("TempDB " + dbName + " has not been created.");
                                                        bw.Flush();
                                                    }
                                                    else
                                                    {
                                                        // The database is marked active before and after
                                                        // execution, so a long query does not look idle.
                                                        existing.markActivity();
                                                        connection.lastDatabaseIdentifier = existing.getDBIdentifier();
                                                        if (InMemoryDBHost.LogSql)
                                                        {
                                                            ConLogger.WriteLine(now.ToString() + " Execute TempDB SQL " + sql);
                                                        }
                                                        // Temp-database queries go through the same license
                                                        // check as regular ones.
                                                        if (!config.checkCachedCheck())
                                                        {
                                                            errorMessage = "Cannot run query because of an invalid license.";
                                                            bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                            bw.Write((byte)InMemoryProtocol.ERR);
                                                            bw.Write(errorMessage);
                                                            bw.Flush();
                                                            break;
                                                        }
                                                        // Resets the global timing counters that
                                                        // DisplayTimings reports below.
                                                        InMemoryDatabase.ResetTimings();
                                                        string excludeWithinLine = "";
                                                        try
                                                        {
                                                            // The temp database executes the SQL itself, with
                                                            // this connection's token for cancellation.
                                                            InMemoryTable? temp = existing.execute(sql, out errorMessage, out excludeWithinLine, connection.cts.Token);
                                                            if (temp == null || errorMessage.Length > 0)
                                                            {
                                                                bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                                bw.Write((byte)InMemoryProtocol.ERR);
                                                                bw.Write(errorMessage);
                                                                bw.Flush();
                                                                break;
                                                            }
                                                            // Header and table go into the same buffered flush,
                                                            // so the client receives them together.
                                                            bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                            bw.Write((byte)InMemoryProtocol.OK);
                                                            Timer timer2 = new Timer("Write");
                                                            if (!InMemoryDatabase.DisableTimers)
                                                                timer2.start();
                                                            temp.save(bw);
                                                            bw.Flush();
                                                            if (!InMemoryDatabase.DisableTimers)
                                                            {
                                                                timer2.stop();
                                                                if (InMemoryDBHost.LogTimings)
                                                                {
                                                                    timer2.displayTimings();
                                                                }
                                                            }
                                                        }
                                                        catch (Exception e)
                                                        {
                                                            ConLogger.WriteLine(e.ToString());
                                                            bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                            bw.Write((byte)InMemoryProtocol.ERR);
                                                            bw.Write("Server Side Exception trying to run Query. " + e.Message);
                                                            bw.Flush();
                                                        }
                                                        if (InMemoryDBHost.LogTimings)
                                                        {
                                                            InMemoryDatabase.DisplayTimings();
                                                        }
                                                        // The second activity mark covers the end of a long
                                                        // execution.
                                                        existing.markActivity();
                                                    }
                                                }
                                                break;
                                            // Appends a chunk of rows to a temp table, creating
                                            // the table from the first chunk. The temp ID, table
                                            // name and chunk are read before any check, so the
                                            // stream stays aligned on error replies.
                                            case InMemoryProtocol.ADD_TABLE_CHUNK_TO_TEMPDB:
                                                {
                                                    string dbName = cleanDBName(br.ReadString());
                                                    InMemoryDatabase? existing = this.dbs.getDB(dbName);
                                                    string tableName = br.ReadString();
                                                    // Only the first chunk of a table is logged,
                                                    // detected by the table not existing yet, which
                                                    // keeps large uploads from flooding the log.
                                                    if (InMemoryDBHost.LogServer)
                                                    {
                                                        if (existing != null)
                                                        {
                                                            if (existing.getTable(tableName) == null)
                                                            {
                                                                ConLogger.WriteLine(now.ToString() + " start upload of chunk " + tableName);
                                                            }
                                                        }
                                                    }
                                                    // Each chunk is fully deserialised before the
                                                    // existence and read-only checks.
                                                    InMemoryTable chunk = new InMemoryTable(br);
                                                    bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                    if (existing == null)
                                                    {
                                                        bw.Write((byte)InMemoryProtocol.ERR);
                                                        bw.Write("TempDB " + dbName + " has not been created.");
                                                        bw.Flush();
                                                        break;
                                                    }
                                                    if (existing.isReadOnly())
                                                    {
                                                        // In lockdown mode, can't actually create the table
                                                        bw.Write((byte)InMemoryProtocol.ERR);
                                                        bw.Write("Cannot add table chunk to table in tempdb, as the database is read only.");
                                                        bw.Flush();
                                                        if (InMemoryDBHost.LogServer)
                                                        {
                                                            ConLogger.WriteLine(now.ToString() + " Cannot add table chunk to table in tempdb, as the database is read only.");
                                                        }
                                                        break;
                                                    }
                                                    // set the markactivity timer
                                                    existing.markActivity();
                                                    connection.lastDatabaseIdentifier = existing.getDBIdentifier();
                                                    // Looked up after the activity mark. A null result
                                                    // means this is the first chunk.
                                                    InMemoryTable? table = existing.getTable(tableName);
                                                    try
                                                    {
                                                        // The first chunk becomes the table itself, named
                                                        // and with resortStringColumns applied.
                                                        if (table == null)
                                                        {
                                                            chunk.setTableName(tableName);
                                                            chunk.resortStringColumns();
                                                            existing.add(tableName, chunk);
                                                        }
                                                        else
                                                        {
                                                            string? errorMessage = null;
                                                            // Unlike the whole-table uploads, conversion happens
                                                            // only when the table is compiled. Repeated chunks
                                                            // skip it as long as isCompiled stays false; after a
                                                            // COLUMNIZE the next chunk converts the table again.
                                                            if (table.isCompiled)
                                                            {
                                                                table = InMemoryTable.decompileTable(table, connection.cts.Token);
                                                                if (table == null)
                                                                {
                                                                    bw.Write((byte)InMemoryProtocol.ERR);
                                                                    bw.Write("Error decompiling existing table, during append table chunk");
                                                                    bw.Flush();
                                                                    break;
                                                                }
                                                                table.setTableName(tableName);
                                                                existing.dropTable(tableName);
                                                                existing.add(tableName, table);
                                                            }
                                                            // The false second argument differs from the true
                                                            // used by the whole-table appends. A failure replies
                                                            // ERR with appendTable's message.
                                                            if (!table.appendTable(chunk, false, out errorMessage))
                                                            {
                                                                bw.Write((byte)InMemoryProtocol.ERR);
                                                                bw.Write(errorMessage);
                                                                bw.Flush();
                                                                break;
                                                            }
                                                        }
                                                    }
                                                    catch (Exception e)
                                                    {
                                                        bw.Write((byte)InMemoryProtocol.ERR);
                                                        bw.Write("Failed to append data chunk to table " + tableName + ". Probably out of memory on server");
                                                        bw.Flush();
                                                        if (InMemoryDBHost.LogServer)
                                                        {
                                                            ConLogger.WriteLine(now.ToString() + " " + e.Message);
                                                            ConLogger.WriteLine(now.ToString() + "  to append data chunk to table " + tableName + ". Probably out of memory on server");
                                                        }
                                                        break;
                                                    }
                                                    // normal exit path for append, skip the break at the end.

                                                    bw.Write((byte)InMemoryProtocol.OK);
                                                    bw.Flush();
                                                }
                                                break;
                                            case InMemoryProtocol.SAVE_TEMPDB:
                                                {
                                                    // this code is more complicated then you might think it's worth. 
                                                    // In order to avoid successive retries from putting pressure on the C# Garbage collector
                                                    // Our general strategy to avoid GC problems here is to:
                                                    // 1) make sure the tempdb is not locked.
                                                    // 2) remove it from the list of dbs being tracked by dbs. (Effectively takes it out of circulation)
                                                    // 3) process it on a separate thread which can be then discarded, and the memory
                                                    //    just plain freed.
                                                    if (InMemoryDBHost.LogServer)
                                                    {
                                                        // db at this point is the target file location.
                                                        // SAVE_TEMPDB is not in the no-name list, so the
                                                        // target name was read before the temp ID.
                                                        ConLogger.WriteLine(now.ToString() + " Save TempDB to " + db);
                                                    }
                                                    // Frame order after the target name: the temp ID,
                                                    // then a Boolean saying whether to keep the saved
                                                    // database loaded.
                                                    string tempdbName = cleanDBName(br.ReadString());
                                                    InMemoryDatabase? tempDatabase = this.dbs.getDB(tempdbName);
                                                    // Passed to dbs.save. When false, the temp database
                                                    // is shredded on the worker thread after saving.
                                                    bool loadWhenFinished = br.ReadBoolean();
                                                    if (tempDatabase == null)
                                                    {
                                                        bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                        bw.Write((byte)InMemoryProtocol.ERR);
                                                        bw.Write("Could not find database " + tempdbName + " to save.");
                                                        bw.Flush();
                                                        if (InMemoryDBHost.LogServer)
                                                        {
                                                            ConLogger.WriteLine(now.ToString() + " Could not find database " + tempdbName + " to save.");
                                                        }
                                                        break;
                                                    }
                                                    // Refused when read-only, before the temp database
                                                    // is touched.
                                                    if (tempDatabase.isReadOnly())
                                                    {
                                                        bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                        bw.Write((byte)InMemoryProtocol.ERR);
                                                        bw.Write("Cannot save tempdb, as the database is read only.");
                                                        bw.Flush();
                                                        if (InMemoryDBHost.LogServer)
                                                        {
                                                            ConLogger.WriteLine(now.ToString() + " Cannot save tempdb, as the database is read only.");
                                                        }
                                                        break;
                                                    }
                                                    // Unlike TRANSFER_DB_TO_SERVER, a missing user data
                                                    // directory is refused here rather than created.
                                                    if (!config.doesUserDataDirExist(username))
                                                    {
                                                        bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                        bw.Write((byte)InMemoryProtocol.ERR);
                                                        bw.Write("No data directory exists for user " + username);
                                                        bw.Flush();
                                                        if (InMemoryDBHost.LogServer)
                                                        {
                                                            ConLogger.WriteLine(now.ToString() + " No data directory exists for user " + username);
                                                        }
                                                        break;
                                                    }

                                                    // set the markactivity timer
                                                    tempDatabase.markActivity();
                                                    // The temp database leaves dbs before the save
                                                    // starts. Its ID no longer resolves after this
                                                    // command, whether the save succeeds or fails.
                                                    dbs.unload(tempdbName, false);
                                                    try
                                                    {
                                                        // Written inside the worker thread and read after
                                                        // Join, which makes the value visible to this
                                                        // thread.
                                                        bool success = false;
                                                        // Saving and shredding run on a separate background
                                                        // thread that the handler joins right away.
                                                        Thread t = new Thread(() =>
                                                        {
                                                            try
                                                            {
                                                                // Passes countActiveConnections as a delegate and
                                                                // the GC threshold from config. The final false
                                                                // differs from the true used by
                                                                // TRANSFER_DB_TO_SERVER.
                                                                success = dbs.save(db, tempDatabase, loadWhenFinished, connection.cts.Token, countActiveConnections, config.minSizeToLoadBeforeGC, false);
                                                            }
                                                            catch (Exception e)
                                                            {
                                                                if (InMemoryDBHost.LogServer)
                                                                {
                                                                    ConLogger.WriteLine(now.ToString() + " " + e.Message);
                                                                }
                                                                success = false;
                                                            }
                                                            // With the load flag off, the temp database is
                                                            // shredded on the worker thread right after the save
                                                            // attempt, whether or not the save succeeded.
                                                            if (!loadWhenFinished)
                                                            {
                                                                // another way to look at this is-- part of the reason we're using the thread
                                                                // is so that the GC recovers this memory
                                                                tempDatabase.shredDatabase();
                                                            }
                                                        });
                                                        t.IsBackground = true;
                                                        t.Start();
                                                        // The handler waits, so the reply reflects the
                                                        // finished save.
                                                        t.Join();

                                                        // OK carries no payload. ERR carries a message, as
                                                        // on every other path.
                                                        if (success)
                                                        {
                                                            bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                            bw.Write((byte)InMemoryProtocol.OK);
                                                        }
                                                        else
                                                        {
                                                            bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                            bw.Write((byte)InMemoryProtocol.ERR);
                                                            bw.Write(" Failed to save temp database to disk.");
                                                            if (InMemoryDBHost.LogServer)
                                                            {
                                                                ConLogger.WriteLine(now.ToString() + " Failed to save temp database to disk.");
                                                            }
                                                        }
                                                    }
                                                    catch (Exception e)
                                                    {
                                                        bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                        bw.Write((byte)InMemoryProtocol.ERR);
                                                        bw.Write("Failed to save temp database to disk.");
                                                        if (InMemoryDBHost.LogServer)
                                                        {
                                                            ConLogger.WriteLine(now.ToString() + " Failed to save temp database to disk. " + e.Message);
                                                        }

                                                    }
                                                    // A single flush covers the success, failure and
                                                    // exception replies above.
                                                    bw.Flush();
                                                    // try to reduce memory pressure by removing tempDatabase
                                                    tempDatabase = null;
                                                    // Dropping the local reference before gcCollect
                                                    // leaves nothing in this frame holding the temp
                                                    // database.
                                                    this.dbs.gcCollect();
                                                }
                                                break;
                                            // Copies a regular database into a temp database. The
                                            // target name was read first; the temp ID follows. The
                                            // source is the loaded copy if there is one, otherwise
                                            // it is read from its file into a new, unregistered
                                            // InMemoryDatabase.
                                            case InMemoryProtocol.LOAD_DB_TO_TEMPDB:
                                                {
                                                    // Both are written by the worker thread and read
                                                    // after Join.
                                                    bool success = false;
                                                    string errors = "";
                                                    try
                                                    {
                                                        // Read inside the try, so a malformed frame becomes
                                                        // an ERR reply rather than ending the connection.
                                                        string tempdbName = cleanDBName(br.ReadString());
                                                        InMemoryDatabase? tempDatabase = this.dbs.getDB(tempdbName);
                                                        if (tempDatabase == null)
                                                        {
                                                            bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                            bw.Write((byte)InMemoryProtocol.ERR);
                                                            bw.Write("TempDB " + tempdbName + " has not been created.");
                                                            bw.Flush();
                                                            break;
                                                        }
                                                        if (tempDatabase.isReadOnly())
                                                        {
                                                            bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                            bw.Write((byte)InMemoryProtocol.ERR);
                                                            bw.Write("Cannot load databae to tempdb, as the database is read only.");
                                                            bw.Flush();
                                                            if (InMemoryDBHost.LogServer)
                                                            {
                                                                ConLogger.WriteLine(now.ToString() + " Cannot load databae to tempdb, as the database is read only.");
                                                            }
                                                            break;
                                                        }
                                                        // The copy runs on a background thread joined right
                                                        // away. Exceptions are caught inside it and turned
                                                        // into the generic error text.
                                                        Thread t = new Thread(() =>
                                                        {
                                                            try
                                                            {
                                                                // assume failure.
                                                                InMemoryDatabase? source = null;
                                                                // A loaded database is used as it is. A database
                                                                // that is not loaded is read from disk here, and
                                                                // that copy is never added to dbs.
                                                                if (dbs.isLoaded(db))
                                                                {
                                                                    if (InMemoryDBHost.LogServer)
                                                                    {
                                                                        ConLogger.WriteLine(now.ToString() + " Load loaded db " + db + " to tempdb " + tempdbName);
                                                                    }
                                                                    source = dbs.getDB(db);
                                                                }
                                                                else
                                                                {
                                                                    if (InMemoryDBHost.LogServer)
                                                                    {
                                                                        ConLogger.WriteLine(now.ToString() + " Load db " + db + " from disk to tempdb " + tempdbName);
                                                                    }
                                                                    // Reads the database file directly, cancellable
                                                                    // through this connection's token.
                                                                    source = new InMemoryDatabase(db, connection.cts.Token);
                                                                }                                                                
                                                                // Only getDB can yield null here; a failing
                                                                // constructor throws into the thread's catch
                                                                // instead.
                                                                if (source == null)
                                                                {
                                                                    errors = "Error loading db " + db + " from disk.";
                                                                }
                                                                else
                                                                {
                                                                    errors = "";
                                                                    // slurp merges the source into the temp database and
                                                                    // reports problems through errors.
                                                                    success = tempDatabase.slurp(source, out errors, connection.cts.Token);
                                                                }
                                                            }
                                                            catch (Exception e)
                                                            {
                                                                errors = "Exception trying to process database load. ";
                                                                success = false;
                                                            }

                                                        });
                                                        t.IsBackground = true;
                                                        t.Start();
                                                        // The handler waits for the copy before replying.
                                                        t.Join();
                                                        // Failures are always logged, with or without
                                                        // LogServer, and the client receives the collected
                                                        // error text.
                                                        if (!success)
                                                        {

                                                            ConLogger.WriteLine(now.ToString() + " Load db " + db + " to tempdb " + tempdbName + " failed.");
                                                            if (errors.Length > 0)
                                                            {
                                                                ConLogger.WriteLine(errors);
                                                            }
                                                            bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                            bw.Write((byte)InMemoryProtocol.ERR);
                                                            // The reply text joins "+ " and the database
                                                            // location into one message.
                                                            bw.Write("Load to tempDB from db + " + db + " failed. " + errors);
                                                            bw.Flush();
                                                            break;
                                                        }
                                                        if (InMemoryDBHost.LogTimings)
                                                        {
                                                            InMemoryDatabase.DisplayTimings();
                                                        }
                                                        bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                        bw.Write((byte)InMemoryProtocol.OK);
                                                        bw.Flush();
                                                    }
                                                    catch (Exception e)
                                                    {
                                                        ConLogger.WriteLine(now.ToString() + " Load to tempDB Failed :" + e.Message);
                                                        bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                        bw.Write((byte)InMemoryProtocol.ERR);
                                                        bw.Write("Load to tempDB Failed.");
                                                        bw.Flush();
                                                    }
                                                }
                                                break;
                                            // Deletes a temp database from dbs. It is refused
                                            // while the whole host is read-only.
                                            case InMemoryProtocol.REMOVE_TEMPDB:
                                                // This checks the host-wide read-only flag, whereas
                                                // the other temp-database commands check the
                                                // database's own isReadOnly.
                                                if (InMemoryDBHost.readOnly)
                                                {
                                                    // In lockdown mode, can't actually create the table
                                                    br.ReadString(); // the tempdb name is still in the request
                                                    bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                    bw.Write((byte)InMemoryProtocol.ERR);
                                                    bw.Write("Cannot remove tempdb, as the database is read only.");
                                                    bw.Flush();
                                                    if (InMemoryDBHost.LogServer)
                                                    {
                                                        ConLogger.WriteLine(now.ToString() + " Cannot remove tempdb, as the database is read only.");
                                                    }
                                                    break;
                                                }
                                                else
                                                {
                                                    // REMOVE_TEMPDB is in the no-name list, so this read
                                                    // is the temp ID itself.
                                                    string dbName = cleanDBName(br.ReadString());
                                                    ConLogger.WriteLine(now.ToString() + " Remove TempDB " + dbName);
                                                    // The reply is sent before gcCollect, so the client
                                                    // does not wait for the collection.
                                                    dbs.unload(dbName, true);
                                                    bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                    bw.Write((byte)InMemoryProtocol.OK);
                                                    bw.Flush();
                                                    this.dbs.gcCollect();
                                                }
                                                break;
                                            case InMemoryProtocol.LIST_TEMPDBS:
                                                {
                                                    // The reply is MAGIC_NUM, OK, an Int32 count and
                                                    // each temp ID as a BinaryWriter string. A null list
                                                    // gives ERR with no message.
                                                    string[]? dbNames = dbs.listTempDatabases();
                                                    if (InMemoryDBHost.LogServer)
                                                    {
                                                        ConLogger.WriteLine(now.ToString() + " List Temp Databases");
                                                    }
                                                    if (dbNames != null)
                                                    {
                                                        bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                        bw.Write((byte)InMemoryProtocol.OK);
                                                        // The count comes first so the client knows how many
                                                        // strings to read.
                                                        bw.Write(dbNames.Length);
                                                        for (int i = 0; i < dbNames.Length; i++)
                                                        {
                                                            bw.Write(dbNames[i]);
                                                        }
                                                        bw.Flush();
                                                    }
                                                    else
                                                    {
                                                        bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                        bw.Write((byte)InMemoryProtocol.ERR);
                                                        bw.Flush();

                                                    }
                                                }
                                                break;
                                            case InMemoryProtocol.LIST_TEMPDB_TABLES:
                                                {
                                                    // find the database in the hashtable
                                                    string pool_id = cleanDBName(br.ReadString());
                                                    if (InMemoryDBHost.LogServer)
                                                    {
                                                        ConLogger.WriteLine(now.ToString() + " List TempDB Tables " + pool_id);
                                                    }
                                                    // An unknown temp ID gives ERR with no message, as
                                                    // does a null stats array.
                                                    InMemoryDatabase? existing = this.dbs.getDB(pool_id);
                                                    if (existing == null)
                                                    {
                                                        bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                        bw.Write((byte)InMemoryProtocol.ERR);
                                                        bw.Flush();
                                                    }
                                                    else
                                                    {
                                                        existing.markActivity();
                                                        connection.lastDatabaseIdentifier = existing.getDBIdentifier();
                                                        // Per table the reply holds the name, the rowsRead
                                                        // value as its own type, and the compile status as a
                                                        // single byte.
                                                        TempDBStats[]? tempDBStats = existing.getTempDBStats();
                                                        if (tempDBStats != null)
                                                        {
                                                            bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                            bw.Write((byte)InMemoryProtocol.OK);
                                                            bw.Write(tempDBStats.Length);
                                                            for (int i = 0; i < tempDBStats.Length; i++)
                                                            {
                                                                bw.Write(tempDBStats[i].tableName);
                                                                bw.Write(tempDBStats[i].rowsRead);
                                                                // The compile status is narrowed to one byte on the
                                                                // wire.
                                                                bw.Write((byte)tempDBStats[i].compileStatus);
                                                            }
                                                            bw.Flush();
                                                        }
                                                        else
                                                        {
                                                            bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                            bw.Write((byte)InMemoryProtocol.ERR);
                                                            bw.Flush();
                                                        }
                                                    }
                                                }
                                                break;
                                            // Uploads a complete database and saves it to the
                                            // target file. The target name was read first. Then
                                            // come a Boolean, and the whole serialised database,
                                            // which is read before the read-only check so the
                                            // stream stays aligned.
                                            case InMemoryProtocol.TRANSFER_DB_TO_SERVER:
                                                {
                                                    if (InMemoryDBHost.LogServer)
                                                    {
                                                        ConLogger.WriteLine(now.ToString() + " start upload of " + db);
                                                    }
                                                    // When false, the uploaded copy is shredded after
                                                    // the reply and its file size is added to the GC
                                                    // tally.
                                                    bool doNotDiscardOnPersist = br.ReadBoolean();
                                                    // Deserialising the upload can be cancelled through
                                                    // this connection's token.
                                                    InMemoryDatabase dbToSend = new InMemoryDatabase(br, connection.cts.Token);
                                                    // Read-only mode refuses the upload only after it
                                                    // has been fully received.
                                                    if (InMemoryDBHost.readOnly)
                                                    {
                                                        bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                        bw.Write((byte)InMemoryProtocol.ERR);
                                                        bw.Write("Cannot transfer db to the database, as the database is read only.");
                                                        bw.Flush();
                                                        if (InMemoryDBHost.LogServer)
                                                        {
                                                            ConLogger.WriteLine(now.ToString() + " Cannot transfer db to the database, as the database is read only.");
                                                        }
                                                        break;
                                                    }
                                                    // Applied to the whole uploaded database before
                                                    // saving.
                                                    dbToSend.resortStringColumns();// not sure if we need this
                                                    // Unlike SAVE_TEMPDB, a missing data directory for
                                                    // the user is created here.
                                                    if (!this.config.doesUserDataDirExist(username))
                                                    {
                                                        this.config.createUserDataDirExist(username);
                                                    }
                                                    bool success = false;
                                                    try
                                                    {
                                                        // The final true differs from the false used by
                                                        // SAVE_TEMPDB. An exception is logged and treated as
                                                        // an unsuccessful save.
                                                        success = dbs.save(db, dbToSend, doNotDiscardOnPersist, connection.cts.Token, countActiveConnections, config.minSizeToLoadBeforeGC, true);
                                                    }
                                                    catch (Exception e)
                                                    {
                                                        success = false;
                                                        if (InMemoryDBHost.LogServer)
                                                        {
                                                            ConLogger.WriteLine(now.ToString() + " Error saving " + db + " to disk. " + e.Message);
                                                        }
                                                        // the save returned an error.  Let the code fall through to just print out a generic error.
                                                    }
                                                    // there is a potential attack vector here, where a denial-of-service attacker could clog up our
                                                    // worker tasks by always sending invalid databases. 

                                                    bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                    // A success reply has no payload. A failure sends a
                                                    // fixed message rather than the exception text.
                                                    if (success)
                                                    {
                                                        bw.Write((byte)InMemoryProtocol.OK);
                                                    }
                                                    else
                                                    {
                                                        bw.Write((byte)InMemoryProtocol.ERR);
                                                        bw.Write("Failed to save database to disk.");
                                                    }
                                                    bw.Flush();
                                                    // When the copy is not kept, the in-memory copy is
                                                    // shredded and the saved file's size counts toward
                                                    // the GC threshold, as after a load.
                                                    if (!doNotDiscardOnPersist)
                                                    {
                                                        dbToSend.shredDatabase();     
                                                        // -1 or 0 from getFileSize skips the tally entirely.
                                                        long fileSize = getFileSize(db);
                                                        if (fileSize > 0)
                                                        {
                                                            if (InMemoryDatabase.DEBUG_RELOADGC)
                                                            {
                                                                ConLogger.WriteLine("File Size Tally Before " + dbs.loadedFileSizeTally.ToString() + " New File Size=" + fileSize.ToString() + " minsize=" + (config.minSizeToLoadBeforeGC * 1000000).ToString());
                                                            }
                                                            // Adds the saved file's size in bytes; the threshold
                                                            // check then compares against megabytes times
                                                            // 1,000,000.
                                                            dbs.loadedFileSizeTally += fileSize;
                                                            if (dbs.loadedFileSizeTally > config.minSizeToLoadBeforeGC * 1000000 || fileSize < 0)
                                                            {
                                                                if (InMemoryDatabase.DEBUG_RELOADGC)
                                                                {
                                                                    ConLogger.WriteLine(DateTime.Now.ToString() + " reload Garbage collection triggered by shred after transfer to server without load.");
                                                                }
                                                                this.dbs.gcCollect();
                                                            }
                                                        }
                                                    }
                                                }
                                                break;
                                            // Deletes a database's file and then unloads it from
                                            // memory. Refused in read-only mode.
                                            case InMemoryProtocol.DELETE_DB:
                                                if (InMemoryDBHost.LogServer)
                                                {
                                                    ConLogger.WriteLine(now.ToString() + " Delete DB " + db);
                                                }
                                                // The refusal is logged, and also replied to the
                                                // client with a message.
                                                if (InMemoryDBHost.readOnly)
                                                {
                                                    // In lockdown mode, can't actually delete the table
                                                    bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                    bw.Write((byte)InMemoryProtocol.ERR);
                                                    bw.Write("Cannot delete database, as the database is read only.");
                                                    bw.Flush();
                                                    if (InMemoryDBHost.LogServer)
                                                    {
                                                        ConLogger.WriteLine(now.ToString() + " Cannot delete database, as the database is read only.");
                                                    }
                                                    break;
                                                }
                                                else
                                                {
                                                    try
                                                    {
                                                        // The file is removed before the unload. An
                                                        // exception in either step replies ERR with a fixed
                                                        // message.
                                                        if (File.Exists(db))
                                                        {
                                                            File.Delete(db);
                                                        }
                                                        // The true second argument matches the UNLOAD
                                                        // command's call.
                                                        dbs.unload(db, true);
                                                        bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                        bw.Write((byte)InMemoryProtocol.OK);
                                                        bw.Flush();
                                                    }
                                                    catch (Exception e)
                                                    {
                                                        bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                        bw.Write((byte)InMemoryProtocol.ERR);
                                                        bw.Write("Exception, trying to delete database.");
                                                        bw.Flush();
                                                    }
                                                }
                                                break;
                                            // The command does nothing but answer. A client can
                                            // send it periodically to keep reads from hitting the
                                            // idle timeout. It is excluded from the per-command
                                            // log and timing lines at the end of the loop.
                                            case InMemoryProtocol.NOOP:
                                                {
                                                    bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                    bw.Write((byte)InMemoryProtocol.OK);
                                                    bw.Flush();
                                                }
                                                break;
                                            // Loads a database into memory. The reply is sent and
                                            // flushed before the GC bookkeeping, so the client
                                            // does not wait for getFileSize or a collection.
                                            case InMemoryProtocol.LOAD:
                                                {
                                                    try
                                                    {
                                                        // doLoad returns false when the database is already loaded
                                                        if (InMemoryDBHost.LogServer)
                                                        {
                                                            // Logs only a real load, skipping databases that are
                                                            // already loaded.
                                                            if (!dbs.isLoaded(db))
                                                            {
                                                                ConLogger.WriteLine(now.ToString() + " Loading db " + db);
                                                            }
                                                        }
                                                        // Resets the global timing counters so
                                                        // DisplayTimings reports this load only.
                                                        InMemoryDatabase.ResetTimings();

                                                        // Cancellable through this connection's token, so a
                                                        // kill can interrupt a long load.
                                                        bool loaded = dbs.load(db, connection.cts.Token);
                                                        if (InMemoryDBHost.LogTimings)
                                                        {
                                                            InMemoryDatabase.DisplayTimings();
                                                        }
                                                        // OK is sent whether or not loaded is true.
                                                        bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                        bw.Write((byte)InMemoryProtocol.OK);
                                                        bw.Flush();
                                                        // Only a load that reports true counts toward the GC
                                                        // tally.
                                                        if (loaded)
                                                        {
                                                            // load db also tries to trigger garbage collection whenever the total
                                                            // exceeds the configured minimum size
                                                            long fileSize = getFileSize(db);
                                                            // Example: a 400,000,000-byte file with
                                                            // minSizeToLoadBeforeGC at 1000 raises the tally by
                                                            // 400,000,000 against a limit of 1,000,000,000, so
                                                            // no collection yet.
                                                            if (fileSize > 0)
                                                            {
                                                                if (InMemoryDatabase.DEBUG_RELOADGC)
                                                                {
                                                                    ConLogger.WriteLine("File Size Tally Before " + dbs.loadedFileSizeTally.ToString() + " New File Size=" + fileSize.ToString() + " minsize=" + (config.minSizeToLoadBeforeGC * 1000000).ToString());
                                                                }
                                                                dbs.loadedFileSizeTally += fileSize;
                                                                if (dbs.loadedFileSizeTally > config.minSizeToLoadBeforeGC * 1000000 || fileSize < 0)
                                                                {
                                                                    // The tally restarts from zero after each forced
                                                                    // collection.
                                                                    dbs.loadedFileSizeTally = 0;
                                                                    this.dbs.gcCollect();
                                                                }
                                                            }
                                                        }
                                                    }
                                                    catch (IRDBPendingLoadException e)
                                                    {
                                                        // A load already in progress elsewhere answers
                                                        // PENDING_LOAD, so the client can retry later.
                                                        ConLogger.WriteLine(now.ToString() + " Pending Load :" + e.Message);
                                                        bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                        bw.Write((byte)InMemoryProtocol.PENDING_LOAD);
                                                        bw.Flush();
                                                    }
                                                    catch (Exception e)
                                                    {
                                                        ConLogger.WriteLine(now.ToString() + " Load Failed :" + e.Message);
                                                        bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                        bw.Write((byte)InMemoryProtocol.ERR);
                                                        bw.Flush();
                                                    }
                                                }
                                                break;
                                            // Reloads a database from disk. It is always logged,
                                            // regardless of LogServer.
                                            case InMemoryProtocol.RELOAD:
                                                {
                                                    try
                                                    {
                                                        // doReload returns false when the database is already loaded
                                                        ConLogger.WriteLine(now.ToString() + " Reloading db " + db);
                                                        InMemoryDatabase.ResetTimings();
                                                        // reload also takes countActiveConnections and the
                                                        // GC threshold, and reports through reShredded
                                                        // whether the tally should be updated.
                                                        bool loaded = dbs.reload(db, connection.cts.Token, out bool reShredded, countActiveConnections, config.minSizeToLoadBeforeGC);
                                                        if (InMemoryDBHost.LogTimings)
                                                        {
                                                            InMemoryDatabase.DisplayTimings();
                                                        }
                                                        bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                        bw.Write((byte)InMemoryProtocol.OK);
                                                        bw.Flush();
                                                        // The reply is already flushed. Only the tally work
                                                        // remains.
                                                        if (loaded)
                                                        {
                                                            // reload also tries to trigger garbage collection whenever the total
                                                            // exceeds the configured minimum size
                                                            long fileSize = getFileSize(db);
                                                            // The tally only grows when reload reports
                                                            // reShredded as true, unlike LOAD, which has no such
                                                            // flag.
                                                            if (fileSize > 0 && reShredded)
                                                            {
                                                                dbs.loadedFileSizeTally += fileSize;
                                                                if (dbs.loadedFileSizeTally > config.minSizeToLoadBeforeGC * 1000000 || fileSize < 0)
                                                                {

                                                                    if (InMemoryDatabase.DEBUG_RELOADGC)
                                                                    {
                                                                        ConLogger.WriteLine(now.ToString() + "File Size Tally Before " + dbs.loadedFileSizeTally.ToString() + " New File Size=" + fileSize.ToString() + " minsize=" + (config.minSizeToLoadBeforeGC * 1000000).ToString());
                                                                        ConLogger.WriteLine(now.ToString() + " Garbage Collection triggered because db was reloaded and shreaded directly by reload");
                                                                    }
                                                                    // As with LOAD, the tally restarts from zero after a
                                                                    // forced collection.
                                                                    dbs.loadedFileSizeTally = 0;
                                                                    this.dbs.gcCollect();
                                                                }
                                                            }
                                                        }
                                                    }
                                                    catch (IRDBPendingLoadException e)
                                                    {
                                                        ConLogger.WriteLine(now.ToString() + " Pending Reload :" + e.Message);
                                                        bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                        bw.Write((byte)InMemoryProtocol.PENDING_LOAD);
                                                        bw.Flush();
                                                    }
                                                    catch (Exception e)
                                                    {
                                                        ConLogger.WriteLine(now.ToString() + " Reload Failed :" + e.Message);
                                                        bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                        bw.Write((byte)InMemoryProtocol.ERR);
                                                        bw.Flush();
                                                    }
                                                }
                                                break;
                                            // Older status query. The reply is MAGIC_NUM, OK and
                                            // the LoadStatus as Int32, using the single-argument
                                            // getLoadStatus.
                                            case InMemoryProtocol.ISLOADING:
                                                {
                                                    if (InMemoryDBHost.LogServer)
                                                    {
                                                        ConLogger.WriteLine(now.ToString() + " GetLoadStatus");
                                                    }
                                                    // ISLOADINGV2 below calls the same method with two
                                                    // extra arguments; the wire format is identical.
                                                    LoadStatus result = dbs.getLoadStatus(db);
                                                    bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                    bw.Write((byte)InMemoryProtocol.OK);
                                                    bw.Write((int)result);
                                                    bw.Flush();
                                                }
                                                break;
                                            // Same reply layout as ISLOADING, with
                                            // getLoadStatus(db, true, false). HTTP's isloading
                                            // uses this form too.
                                            case InMemoryProtocol.ISLOADINGV2:
                                                {
                                                    if (InMemoryDBHost.LogServer)
                                                    {
                                                        ConLogger.WriteLine(now.ToString() + " GetLoadStatusV2");
                                                    }
                                                    LoadStatus result = dbs.getLoadStatus(db, true, false);
                                                    bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                    bw.Write((byte)InMemoryProtocol.OK);
                                                    bw.Write((int)result);
                                                    bw.Flush();
                                                }
                                                break;
                                            case InMemoryProtocol.UNLOAD:
                                                // In read-only mode the reply is ERR with no
                                                // message, and the refusal is logged.
                                                if (InMemoryDBHost.readOnly)
                                                {
                                                    bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                    bw.Write((byte)InMemoryProtocol.ERR);
                                                    bw.Flush();
                                                    if (InMemoryDBHost.LogServer)
                                                    {
                                                        ConLogger.WriteLine(now.ToString() + " Cannot unload database, as the database is read only.");
                                                    }
                                                    break;
                                                }
                                                else
                                                {
                                                    ConLogger.WriteLine(now.ToString() + " Unload " + db);
                                                    // The reply is flushed before gcCollect, so the
                                                    // client does not wait on the collection.
                                                    dbs.unload(db, true);
                                                    bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                    bw.Write((byte)InMemoryProtocol.OK);
                                                    bw.Flush();
                                                    this.dbs.gcCollect();
                                                }
                                                break;
                                            // Runs SQL on a regular database. EXECUTE_WITH_TAG
                                            // reads a tag string after the SQL. The reply is
                                            // MAGIC_NUM, OK and the table, or MAGIC_NUM, ERR and a
                                            // message.
                                            case InMemoryProtocol.EXECUTE:
                                            case InMemoryProtocol.EXECUTE_WITH_TAG:
                                                {
                                                    // The SQL string follows the database name read at
                                                    // the top of the loop.
                                                    string sql = br.ReadString();
                                                    string errorMessage = "";
                                                    string tag = "";
                                                    // The tag is what killConnection matches when
                                                    // killing by tag.
                                                    if (type == InMemoryProtocol.EXECUTE_WITH_TAG)
                                                    {
                                                        tag = br.ReadString();
                                                        if (InMemoryDBHost.LogSql)
                                                        {
                                                            ConLogger.WriteLine(now.ToString() + " " + dbFileName + " Execute SQL " + sql);
                                                            ConLogger.WriteLine("tag=" + tag);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        if (InMemoryDBHost.LogSql)
                                                        {
                                                            ConLogger.WriteLine(now.ToString() + " " + dbFileName + " Execute SQL " + sql);
                                                        }
                                                    }
                                                    // Recorded before the license check, so listings and
                                                    // autokill messages show the statement even if it is
                                                    // refused.
                                                    connection.lastSQL = sql;
                                                    connection.lastTag = tag;
                                                    // A failed license check replies ERR with a fixed
                                                    // message and runs nothing.
                                                    if (!config.checkCachedCheck())
                                                    {
                                                        errorMessage = "Cannot run query because of an invalid license.";
                                                        bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                        bw.Write((byte)InMemoryProtocol.ERR);
                                                        bw.Write(errorMessage);
                                                        bw.Flush();
                                                        break;
                                                    }                                                    
                                                    // Resets global timing counters; DisplayTimings
                                                    // after the catch reports them when LogTimings is
                                                    // on.
                                                    InMemoryDatabase.ResetTimings();
                                                    try
                                                    {
                                                        // Sets lastDatabaseIdentifier by reference, so
                                                        // countActiveConnections counts this connection
                                                        // against the queried database from this call on.
                                                        InMemoryTable result = dbs.execute(db, sql, out errorMessage, connection.cts.Token, ref connection.lastDatabaseIdentifier);
                                                        // parser or execution error- since we could be connected to remote loading, we don't allow the human beings dealing with the web page quite so much info.
                                                        if (result == null || errorMessage.Length > 0)
                                                        {
                                                            bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                            bw.Write((byte)InMemoryProtocol.ERR);
                                                            bw.Write(errorMessage);
                                                            bw.Flush();
                                                            break;
                                                        }
                                                        // Header and table are written to the buffer and
                                                        // flushed together.
                                                        bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                        bw.Write((byte)InMemoryProtocol.OK);
                                                        Timer t = new Timer("Write");
                                                        if(!InMemoryDatabase.DisableTimers)
                                                            t.start();
                                                        // The same serialisation that CREATE_CURSOR replaces
                                                        // with metadata only.
                                                        result.save(bw);
                                                        bw.Flush();
                                                        if (!InMemoryDatabase.DisableTimers)
                                                        {
                                                            t.stop();
                                                            if (InMemoryDBHost.LogTimings)
                                                            {
                                                                t.displayTimings();
                                                            }
                                                        }
                                                    }
                                                    catch (LazyLoadException e)
                                                    {
                                                        // as the connection loops back around to try to process the next command,
                                                        // it'll get a LazyLoadException anyway. Don't try to reuse this
                                                        // connection now though, as it'll mess up reading in the data from this buggered
                                                        // stream.
                                                        bw.Flush();
                                                        // The exception leaves the switch and the loop and
                                                        // reaches the outer catch, which closes the socket.
                                                        // Anything already buffered is flushed first.
                                                        throw e;
                                                    }
                                                    catch (Exception e)
                                                    {
                                                        ConLogger.WriteLine(e.ToString());
                                                        bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                        bw.Write((byte)InMemoryProtocol.ERR);
                                                        bw.Write("Server Side Exception trying to run Query. " + e.Message);
                                                        bw.Flush();
                                                    }
                                                    // Printed after both success and failure, from the
                                                    // counters reset before execution.
                                                    if (InMemoryDBHost.LogTimings)
                                                    {
                                                        InMemoryDatabase.DisplayTimings();
                                                    }
                                                }
                                                break;
                                            // Checks a query with named parameters without running
                                            // it. The frame holds the SQL, an Int32 count, then
                                            // key strings each followed by an ImpVar. The reply is
                                            // OK with no data, or ERR with a message.
                                            case InMemoryProtocol.PARSE_WITH_PARAMS:
                                                {
                                                    string sql = br.ReadString();
                                                    string errorMessage = "";
                                                    connection.lastSQL = sql;
                                                    // Every pair is read even when it is dropped, so the
                                                    // stream stays aligned.
                                                    int nParams = br.ReadInt32();
                                                    // Keys are matched ignoring case, so "Id" and "ID"
                                                    // are the same parameter.
                                                    ConcurrentDictionary<string, ImpVar> session_parameters = new ConcurrentDictionary<string, ImpVar>(StringComparer.OrdinalIgnoreCase);

                                                    for (int i = 0; i < nParams; i++)
                                                    {
                                                        string key = br.ReadString();
                                                        ImpVar value = ImpExtensions.Read(br);
                                                        // The first value for a key wins. Example: "id"=1
                                                        // then "ID"=2 keeps 1, and the second value is read
                                                        // and discarded.
                                                        if (!session_parameters.ContainsKey(key))
                                                        {
                                                            session_parameters.TryAdd(key, value);
                                                        }
                                                    }
                                                    // Stored for connection listings. The same field
                                                    // holds a string for prepared statements.
                                                    connection.lastParams = session_parameters;
                                                    if (InMemoryDBHost.LogSql)
                                                    {
                                                        ConLogger.WriteLine(now.ToString() + " " + dbFileName + " Parse with Params SQL " + sql);
                                                        // Logs the pairs as "key=value" separated by commas,
                                                        // with null values shown as NULL, for example
                                                        // "id=1,name=NULL".
                                                        int j = 0;
                                                        foreach (KeyValuePair<string, ImpVar> keyVal in session_parameters)
                                                        {
                                                            if (j > 0)
                                                            {
                                                                ConLogger.Write(",");
                                                            }
                                                            ConLogger.Write(keyVal.Key);
                                                            ConLogger.Write("=");
                                                            if (!keyVal.Value.isNull())
                                                            {
                                                                ConLogger.Write(keyVal.Value.getValue().ToString());
                                                            }
                                                            else
                                                            {
                                                                ConLogger.Write("NULL");
                                                            }
                                                            j++;
                                                        }
                                                        ConLogger.WriteLine("");
                                                    }
                                                    // Parsing also requires a valid license.
                                                    if (!config.checkCachedCheck())
                                                    {
                                                        errorMessage = "Cannot run query because of an invalid license.";
                                                        bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                        bw.Write((byte)InMemoryProtocol.ERR);
                                                        bw.Write(errorMessage);
                                                        bw.Flush();
                                                        break;
                                                    }
                                                    InMemoryDatabase.ResetTimings();
                                                    try
                                                    {
                                                        // Failure is either a false return or any error
                                                        // text.
                                                        if (!dbs.parseQuery(db, sql, session_parameters, out errorMessage, connection.cts.Token, ref connection.lastDatabaseIdentifier) || errorMessage.Length > 0)
                                                        {
                                                            bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                            bw.Write((byte)InMemoryProtocol.ERR);
                                                            bw.Write(errorMessage);
                                                            bw.Flush();
                                                            break;
                                                        }

                                                        // there's no data to return here.
                                                        bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                        // OK carries no payload for a parse.
                                                        bw.Write((byte)InMemoryProtocol.OK);
                                                        bw.Flush();
                                                    }
                                                    catch (Exception e)
                                                    {
                                                        ConLogger.WriteLine(e.ToString());
                                                        bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                        bw.Write((byte)InMemoryProtocol.ERR);
                                                        bw.Write("Server Side Exception trying to parseQuery. " + e.Message);
                                                        bw.Flush();
                                                    }
                                                    if (InMemoryDBHost.LogTimings)
                                                    {
                                                        InMemoryDatabase.DisplayTimings();
                                                    }
                                                }
                                                break;
                                            // Same parameter frame and duplicate-key rule as
                                            // PARSE_WITH_PARAMS, but the statement runs and the
                                            // reply carries the result table.
                                            case InMemoryProtocol.EXECUTE_WITH_PARAMS:
                                                {
                                                    string sql = br.ReadString();
                                                    string errorMessage = "";
                                                    connection.lastSQL = sql;
                                                    int nParams = br.ReadInt32();
                                                    // Parameter names are matched ignoring case, as in
                                                    // the parse command.
                                                    ConcurrentDictionary<string, ImpVar> session_parameters = new ConcurrentDictionary<string, ImpVar>(StringComparer.OrdinalIgnoreCase);
                                                    for (int i = 0; i < nParams; i++)
                                                    {
                                                        string key = br.ReadString();
                                                        ImpVar value = ImpExtensions.Read(br);
                                                        if (!session_parameters.ContainsKey(key))
                                                        {
                                                            session_parameters.TryAdd(key, value);
                                                        }
                                                    }
                                                    // The dictionary is stored for listings before the
                                                    // license check and execution.
                                                    connection.lastParams = session_parameters;
                                                    if (InMemoryDBHost.LogSql)
                                                    {
                                                        ConLogger.WriteLine(now.ToString() + " " + dbFileName + " Execute with Params SQL " + sql);
                                                        int j = 0;
                                                        foreach (KeyValuePair<string, ImpVar> keyVal in session_parameters)
                                                        {
                                                            if (j > 0)
                                                            {
                                                                ConLogger.Write(",");
                                                            }
                                                            ConLogger.Write(keyVal.Key);
                                                            ConLogger.Write("=");
                                                            if (!keyVal.Value.isNull())
                                                            {
                                                                ConLogger.Write(keyVal.Value.getValue().ToString());
                                                            }
                                                            else
                                                            {
                                                                ConLogger.Write("NULL");
                                                            }
                                                            j++;
                                                        }
                                                        ConLogger.WriteLine("");

                                                    }
                                                    if (!config.checkCachedCheck())
                                                    {
                                                        errorMessage = "Cannot run query because of an invalid license.";
                                                        bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                        bw.Write((byte)InMemoryProtocol.ERR);
                                                        bw.Write(errorMessage);
                                                        bw.Flush();
                                                        break;
                                                    }
                                                    InMemoryDatabase.ResetTimings();
                                                    try
                                                    {
                                                        // This overload of dbs.execute also takes the
                                                        // parameter dictionary and updates
                                                        // lastDatabaseIdentifier by reference.
                                                        InMemoryTable result = dbs.execute(db, sql, session_parameters, out errorMessage, connection.cts.Token, ref connection.lastDatabaseIdentifier);
                                                        // parser or execution error- since we could be connected to remote loading, we don't allow the human beings dealing with the web page quite so much info.
                                                        if (result == null || errorMessage.Length > 0)
                                                        {
                                                            bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                            bw.Write((byte)InMemoryProtocol.ERR);
                                                            bw.Write(errorMessage);
                                                            bw.Flush();
                                                            break;
                                                        }

                                                        bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                        bw.Write((byte)InMemoryProtocol.OK);
                                                        Timer t = new Timer("Write");
                                                        if(!InMemoryDatabase.DisableTimers)
                                                            t.start();
                                                        result.save(bw);
                                                        bw.Flush();
                                                        if (!InMemoryDatabase.DisableTimers)
                                                        {
                                                            t.stop();
                                                            if (InMemoryDBHost.LogTimings)
                                                            {
                                                                t.displayTimings();
                                                            }
                                                        }

                                                    }
                                                    catch (Exception e)
                                                    {
                                                        ConLogger.WriteLine(e.ToString());
                                                        bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                        bw.Write((byte)InMemoryProtocol.ERR);
                                                        bw.Write("Server Side Exception trying to run Query. " + e.Message);
                                                        bw.Flush();
                                                    }
                                                    if (InMemoryDBHost.LogTimings)
                                                    {
                                                        InMemoryDatabase.DisplayTimings();
                                                    }
                                                }
                                                break;
                                            // Runs a stored procedure named by the SQL text, with
                                            // the same parameter frame and duplicate-key rule as
                                            // the other parameterised commands.
                                            case InMemoryProtocol.EXECUTE_SP_WITH_PARAMS:
                                                {
                                                    string sql = br.ReadString();
                                                    string errorMessage = "";
                                                    connection.lastSQL = sql;
                                                    int nParams = br.ReadInt32();
                                                    ConcurrentDictionary<string, ImpVar> session_parameters = new ConcurrentDictionary<string, ImpVar>(StringComparer.OrdinalIgnoreCase);
                                                    // Assigned before the loop fills it. Because it is
                                                    // the same object, listings still see every
                                                    // parameter once filling ends.
                                                    connection.lastParams = session_parameters;
                                                    for (int i = 0; i < nParams; i++)
                                                    {
                                                        string key = br.ReadString();
                                                        ImpVar value = ImpExtensions.Read(br);
                                                        if (!session_parameters.ContainsKey(key))
                                                        {
                                                            session_parameters.TryAdd(key, value);
                                                        }
                                                    }
                                                    if (InMemoryDBHost.LogSql)
                                                    {
                                                        ConLogger.WriteLine(now.ToString() + " " + dbFileName + " Execute SP " + sql + " with Params ");
                                                        int j = 0;
                                                        foreach (KeyValuePair<string, ImpVar> keyVal in session_parameters)
                                                        {
                                                            if (j > 0)
                                                            {
                                                                ConLogger.Write(",");
                                                            }
                                                            ConLogger.Write(keyVal.Key);
                                                            ConLogger.Write("=");
                                                            if (!keyVal.Value.isNull())
                                                            {
                                                                ConLogger.Write(keyVal.Value.getValue().ToString());
                                                            }
                                                            else
                                                            {
                                                                ConLogger.Write("NULL");
                                                            }
                                                            j++;
                                                        }
                                                        ConLogger.WriteLine("");

                                                    }
                                                    if (!config.checkCachedCheck())
                                                    {
                                                        errorMessage = "Cannot run query because of an invalid license.";
                                                        bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                        bw.Write((byte)InMemoryProtocol.ERR);
                                                        bw.Write(errorMessage);
                                                        bw.Flush();
                                                        break;
                                                    }
                                                    InMemoryDatabase.ResetTimings();
                                                    try
                                                    {
                                                        // executeSP takes the same arguments as the
                                                        // parameterised execute and fails the same way: a
                                                        // null result or error text.
                                                        InMemoryTable result = dbs.executeSP(db, sql, session_parameters, out errorMessage, connection.cts.Token, ref connection.lastDatabaseIdentifier);
                                                        // parser or execution error- since we could be connected to remote loading, we don't allow the human beings dealing with the web page quite so much info.
                                                        if (result == null || errorMessage.Length > 0)
                                                        {
                                                            bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                            bw.Write((byte)InMemoryProtocol.ERR);
                                                            bw.Write(errorMessage);
                                                            bw.Flush();
                                                            break;
                                                        }
                                                        bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                        bw.Write((byte)InMemoryProtocol.OK);
                                                        Timer t = new Timer("Write");
                                                        if(!InMemoryDatabase.DisableTimers)
                                                            t.start();
                                                        result.save(bw);
                                                        bw.Flush();
                                                        if (!InMemoryDatabase.DisableTimers)
                                                        {
                                                            t.stop();
                                                            if (InMemoryDBHost.LogTimings)
                                                            {
                                                                t.displayTimings();
                                                            }
                                                        }
                                                    }
                                                    catch (Exception e)
                                                    {
                                                        ConLogger.WriteLine(e.ToString());
                                                        bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                        bw.Write((byte)InMemoryProtocol.ERR);
                                                        bw.Write("Server Side Exception trying to run Query. " + e.Message);
                                                        bw.Flush();
                                                    }
                                                    if (InMemoryDBHost.LogTimings)
                                                    {
                                                        InMemoryDatabase.DisplayTimings();
                                                    }
                                                }
                                                break;
                                            case InMemoryProtocol.LIST_TABLES:
                                                {
                                                    // The reply is MAGIC_NUM, OK, an Int32 count and
                                                    // each table name. A null list gives ERR with no
                                                    // message. The lookup also sets
                                                    // lastDatabaseIdentifier.
                                                    string[]? tables = dbs.listTables(db, ref connection.lastDatabaseIdentifier);
                                                    if (InMemoryDBHost.LogServer)
                                                    {
                                                        ConLogger.WriteLine(now.ToString() + " " + dbFileName + " List Tables");
                                                    }
                                                    if (tables != null)
                                                    {
                                                        bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                        bw.Write((byte)InMemoryProtocol.OK);
                                                        // The count precedes the names so the client knows
                                                        // how many strings follow.
                                                        bw.Write(tables.Length);
                                                        for (int i = 0; i < tables.Length; i++)
                                                        {
                                                            bw.Write(tables[i]);
                                                        }
                                                        bw.Flush();
                                                    }
                                                    else
                                                    {
                                                        bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                        bw.Write((byte)InMemoryProtocol.ERR);
                                                        bw.Flush();

                                                    }
                                                }
                                                break;
                                            case InMemoryProtocol.LIST_FIELDS:
                                                {
                                                    // A table name follows the database name in the
                                                    // request.
                                                    string table = br.ReadString();
                                                    List<DataTypes> types = new List<DataTypes>();
                                                    List<int> precisions = new List<int>();
                                                    List<int> scales = new List<int>();
                                                    // listFields fills the three lists in step with the
                                                    // returned names, and the loop below indexes them
                                                    // together.
                                                    string[]? fields = dbs.listFields(db, table, types, precisions, scales, connection.cts.Token, ref connection.lastDatabaseIdentifier);
                                                    if (InMemoryDBHost.LogServer)
                                                    {
                                                        ConLogger.WriteLine(now.ToString() + " " + dbFileName + " List Fields " + table);
                                                    }
                                                    if (fields != null)
                                                    {
                                                        bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                        bw.Write((byte)InMemoryProtocol.OK);
                                                        bw.Write(fields.Length);
                                                        // Per field: the name, a type byte, and an Int32
                                                        // precision and scale, as over HTTP.
                                                        for (int i = 0; i < fields.Length; i++)
                                                        {
                                                            bw.Write(fields[i]);
                                                            bw.Write((byte)types[i]);
                                                            bw.Write(precisions[i]);
                                                            bw.Write(scales[i]);
                                                        }
                                                        bw.Flush();
                                                    }
                                                    else
                                                    {
                                                        bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                        bw.Write((byte)InMemoryProtocol.ERR);
                                                        bw.Flush();

                                                    }
                                                }
                                                break;
                                            case InMemoryProtocol.LIST_DBS:
                                                {
                                                    // LIST_DBS reads no database name. It lists the
                                                    // user's own data directory through
                                                    // config.getUserDataDir.
                                                    string[]? dbNames = dbs.listDatabases(config.getUserDataDir(username));
                                                    if (InMemoryDBHost.LogServer)
                                                    {
                                                        ConLogger.WriteLine(now.ToString() + " List Databases");
                                                    }
                                                    if (dbNames != null)
                                                    {
                                                        bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                        bw.Write((byte)InMemoryProtocol.OK);
                                                        bw.Write(dbNames.Length);
                                                        for (int i = 0; i < dbNames.Length; i++)
                                                        {
                                                            bw.Write(dbNames[i]);
                                                        }
                                                        bw.Flush();
                                                    }
                                                    else
                                                    {
                                                        bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                        bw.Write((byte)InMemoryProtocol.ERR);
                                                        bw.Flush();

                                                    }
                                                }
                                                break;
                                            case InMemoryProtocol.KILL_CONNECTION_BY_ID:
                                            case InMemoryProtocol.KILL_CONNECTION_BY_TAG:
                                                {
                                                    string killMessage = "";
                                                    object killParameter = null;
                                                    // The parameter's wire type depends on the command:
                                                    // an Int64 ID or a tag string. It is boxed into
                                                    // object to match killConnection's signature.
                                                    if (type == InMemoryProtocol.KILL_CONNECTION_BY_ID)
                                                    {
                                                        killParameter = br.ReadInt64();
                                                    }
                                                    else
                                                    {
                                                        killParameter = br.ReadString();
                                                    }
                                                    // The reply is OK with no payload, or ERR with
                                                    // killConnection's reason.
                                                    if (killConnection(now, type, killParameter, out killMessage))
                                                    {
                                                        bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                        bw.Write((byte)InMemoryProtocol.OK);
                                                        bw.Flush();
                                                    }
                                                    else
                                                    {
                                                        bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                        bw.Write((byte)InMemoryProtocol.ERR);
                                                        bw.Write(killMessage);
                                                        bw.Flush();

                                                    }
                                                }
                                                break;
                                            case InMemoryProtocol.LIST_DBS_DETAILED:
                                                {
                                                    // Same per-database layout as the HTTP variant,
                                                    // preceded by MAGIC_NUM, OK and the count.
                                                    DBStats[]? DBStats = dbs.listDatabasesDetailed(config.getUserDataDir(username));
                                                    if (InMemoryDBHost.LogServer)
                                                    {
                                                        ConLogger.WriteLine(now.ToString() + " List Databases Detailed");
                                                    }
                                                    if (DBStats != null)
                                                    {
                                                        bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                        bw.Write((byte)InMemoryProtocol.OK);
                                                        bw.Write(DBStats.Length);
                                                        for (int i = 0; i < DBStats.Length; i++)
                                                        {
                                                            DBStats ds = DBStats[i];
                                                            bw.Write(ds.dbName);
                                                            bw.Write((int)ds.loadStatus);
                                                            // DateTimes travel as ToBinary Int64 values, so Kind
                                                            // survives the round trip.
                                                            bw.Write(ds.loadedFileCreated.ToBinary());
                                                            bw.Write(ds.loadedTime.ToBinary());
                                                            bw.Write(ds.loadedFileSize);
                                                            bw.Write(ds.estimatedSize);
                                                            bw.Write(ds.currentFileCreated.ToBinary());
                                                            bw.Write(ds.currentFileSize);
                                                        }
                                                        bw.Flush();
                                                    }
                                                    else
                                                    {
                                                        bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                        bw.Write((byte)InMemoryProtocol.ERR);
                                                        bw.Flush();

                                                    }
                                                }
                                                break;
                                            case InMemoryProtocol.LIST_CONNECTIONS:
                                                {
                                                    if (InMemoryDBHost.LogServer)
                                                    {
                                                        ConLogger.WriteLine(now.ToString() + " List Connections");
                                                    }                                                    
                                                    // The whole connections map goes to
                                                    // InformationSchema, which returns a table that is
                                                    // saved like a query result.
                                                    InMemoryTable? result = InformationSchema.GetConnections(connections);
                                                    if (result != null)
                                                    {
                                                        bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                        bw.Write((byte)InMemoryProtocol.OK);
                                                        result.save(bw);
                                                        bw.Flush();
                                                    }
                                                    else
                                                    {
                                                        bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                        bw.Write((byte)InMemoryProtocol.ERR);
                                                        bw.Write("Error generating list of Connections.");
                                                        bw.Flush();
                                                    }
                                                }
                                                break;
                                            case InMemoryProtocol.QUIT:
                                                // A clean exit. The socket is closed and the
                                                // connection removed, then the method returns
                                                // directly, skipping the outer catch.
                                                socket.Disconnect(false);
                                                socket.Close();
                                                if (InMemoryDBHost.LogServer)
                                                {
                                                    ConLogger.WriteLine(now.ToString() + " Client Disconnected ");
                                                }
                                                // Removes the connection by object; thisConnectionId
                                                // is passed but the object's own ID is used.
                                                removeConnection(connection, thisConnectionId);
                                                // The return leaves the loop and all the using
                                                // blocks. The using in start still disposes the
                                                // socket.
                                                return;
                                            // Runs a query and keeps the whole result on the
                                            // server as a named cursor. The reply is MAGIC_NUM,
                                            // OK, the cursor name and the table metadata; rows are
                                            // fetched later with FETCH_FROM_CURSOR.
                                            case InMemoryProtocol.CREATE_CURSOR:
                                                {
                                                    String sql = br.ReadString();
                                                    string errorMessage = "";
                                                    if (InMemoryDBHost.LogSql)
                                                    {
                                                        ConLogger.WriteLine(now.ToString() + " " + dbFileName + " Create Cursor with SQL " + sql);
                                                    }
                                                    connection.lastSQL = sql;
                                                    InMemoryDatabase.ResetTimings();
                                                    try
                                                    {
                                                        // The full result is materialised now and held in
                                                        // cursorDB until CLOSE_CURSOR or the end of the
                                                        // connection.
                                                        InMemoryTable temp = dbs.execute(db, sql, out errorMessage, connection.cts.Token, ref connection.lastDatabaseIdentifier);
                                                        if (temp == null || errorMessage.Length > 0)
                                                        {
                                                            bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                            bw.Write((byte)InMemoryProtocol.ERR);
                                                            bw.Write(errorMessage);
                                                            bw.Flush();
                                                            break;
                                                        }
                                                        bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                        bw.Write((byte)InMemoryProtocol.OK);
                                                        // Names come from the shared counter: the first
                                                        // cursor of a connection is "Cursor_901", the next
                                                        // "Cursor_902", unless a statement used a number in
                                                        // between.
                                                        String tableName = "Cursor_" + cursorCount.ToString();
                                                        cursorCount++;
                                                        bw.Write(tableName);
                                                        temp.setTableName(tableName);
                                                        // Stored in the connection's private cursor
                                                        // database, so another connection cannot fetch from
                                                        // it.
                                                        cursorDB.add(tableName, temp);
                                                        Timer t = new Timer("Write");
                                                        if(!InMemoryDatabase.DisableTimers)
                                                            t.start();
                                                        // Only metadata goes back now; the rows stay on the
                                                        // server.
                                                        temp.saveMetaData(bw);
                                                        bw.Flush();
                                                        if (!InMemoryDatabase.DisableTimers)
                                                        {
                                                            t.stop();
                                                            if (InMemoryDBHost.LogTimings)
                                                            {
                                                                t.displayTimings();
                                                            }
                                                        }
                                                    }
                                                    catch (Exception e)
                                                    {
                                                        ConLogger.WriteLine(e.ToString());
                                                        bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                        bw.Write((byte)InMemoryProtocol.ERR);
                                                        bw.Write("Server Side Exception trying to run Query. " + e.Message);
                                                        bw.Flush();
                                                    }
                                                    InMemoryDatabase.DisplayTimings();
                                                }
                                                break;
                                            case InMemoryProtocol.FETCH_FROM_CURSOR:
                                                {
                                                    // The frame holds the cursor name, an Int32 starting
                                                    // row and an Int32 row count.
                                                    String cursorName = br.ReadString();
                                                    // The starting row from the client is passed on plus
                                                    // one. Example: a request for rows starting at 0,
                                                    // count 100, builds new InMemoryTable(table, 1,
                                                    // 100).
                                                    int startingRow = br.ReadInt32();
                                                    int rowsToFetch = br.ReadInt32();

                                                    // An unknown or closed cursor name replies ERR with
                                                    // no message.
                                                    InMemoryTable? table = cursorDB.getTable(cursorName);
                                                    if (InMemoryDBHost.LogServer)
                                                    {
                                                        ConLogger.WriteLine("Generating Rows for cursor " + cursorName + " " + startingRow.ToString() + " " + rowsToFetch.ToString());
                                                    }
                                                    if (table != null)
                                                    {
                                                        // Builds a separate table from the requested window
                                                        // of the cursor's rows and sends it in the usual
                                                        // table format.
                                                        InMemoryTable result = new InMemoryTable(table, startingRow + 1, rowsToFetch);
                                                        bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                        bw.Write((byte)InMemoryProtocol.OK);
                                                        Timer t = new Timer("Cursor Write");
                                                        if(!InMemoryDatabase.DisableTimers)
                                                            t.start();
                                                        result.save(bw);
                                                        bw.Flush();
                                                        if (!InMemoryDatabase.DisableTimers)
                                                        {
                                                            t.stop();
                                                            if (InMemoryDBHost.LogTimings)
                                                            {
                                                                t.displayTimings();
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                        bw.Write((byte)InMemoryProtocol.ERR);
                                                        bw.Flush();
                                                    }
                                                    if (InMemoryDBHost.LogTimings)
                                                    {
                                                        InMemoryDatabase.DisplayTimings();
                                                    }
                                                }
                                                break;
                                            case InMemoryProtocol.CLOSE_CURSOR:
                                                {
                                                    String cursorName = br.ReadString();
                                                    // dropTable returns whether the cursor existed. A
                                                    // name that does not exist replies ERR.
                                                    if (cursorDB.dropTable(cursorName))
                                                    {
                                                        bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                        bw.Write((byte)InMemoryProtocol.OK);
                                                        bw.Flush();
                                                    }
                                                    else
                                                    {
                                                        bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                        bw.Write((byte)InMemoryProtocol.ERR);
                                                        bw.Flush();
                                                    }
                                                }
                                                break;
                                            // Prepares a statement for repeated execution. The
                                            // reply is MAGIC_NUM, OK, the statement name, an Int32
                                            // parameter count and the result's metadata.
                                            case InMemoryProtocol.PREPARE_STATEMENT:
                                                {
                                                    String sql = br.ReadString();
                                                    string errorMessage = "";
                                                    if (InMemoryDBHost.LogSql)
                                                    {
                                                        ConLogger.WriteLine(now.ToString() + " " + dbFileName + " Prepare Statement with SQL " + sql);
                                                    }
                                                    connection.lastSQL = sql;
                                                    InMemoryDatabase.ResetTimings();
                                                    try
                                                    {
                                                        InMemoryTable? table = null;
                                                        // prepareStatement returns the statement and,
                                                        // through its out argument, a table whose metadata
                                                        // describes the result shape.
                                                        PreparedQuery statement = dbs.prepareStatement(db, sql, out errorMessage, out table, connection.cts.Token, ref connection.lastDatabaseIdentifier);
                                                        if (statement == null || errorMessage.Length > 0)
                                                        {
                                                            bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                            bw.Write((byte)InMemoryProtocol.ERR);
                                                            bw.Write(errorMessage);
                                                            bw.Flush();
                                                            break;
                                                        }
                                                        bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                        bw.Write((byte)InMemoryProtocol.OK);
                                                        // Shares cursorCount with the cursors, so statement
                                                        // and cursor numbers never repeat within a
                                                        // connection.
                                                        String statementName = "Statement_" + cursorCount.ToString();
                                                        cursorCount++;
                                                        bw.Write(statementName);
                                                        // Stored under its name in this connection's
                                                        // private, case-insensitive table.
                                                        statementTable.TryAdd(statementName, statement);
                                                        // The client learns how many bind values
                                                        // STATEMENT_EXECUTE must send.
                                                        bw.Write(statement.noParams);
                                                        table.saveMetaData(bw);
                                                        bw.Flush();
                                                    }
                                                    catch (Exception e)
                                                    {
                                                        ConLogger.WriteLine(e.ToString());
                                                        bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                        bw.Write((byte)InMemoryProtocol.ERR);
                                                        bw.Write("Server Side Exception trying to run Query. " + e.Message);
                                                        bw.Flush();
                                                    }
                                                    if (InMemoryDBHost.LogTimings)
                                                    {
                                                        InMemoryDatabase.DisplayTimings();
                                                    }
                                                }
                                                break;
                                            case InMemoryProtocol.DROP_STATEMENT:
                                                {
                                                    string statementName = br.ReadString();
                                                    PreparedQuery query = null;
                                                    // Returns OK if the name existed and ERR otherwise.
                                                    // The request carries only the name.
                                                    if (statementTable.TryRemove(statementName, out query))
                                                    {
                                                        bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                        bw.Write((byte)InMemoryProtocol.OK);
                                                    }
                                                    else
                                                    {
                                                        bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                        bw.Write((byte)InMemoryProtocol.ERR);
                                                    }
                                                    bw.Flush();
                                                }
                                                break;
                                            // Runs a prepared statement. The frame holds the name,
                                            // an Int32 count, that many bind values as strings,
                                            // and, for the tagged form, a tag after them.
                                            // Everything is read before the statement lookup, so
                                            // an unknown name still leaves the stream aligned.
                                            case InMemoryProtocol.STATEMENT_EXECUTE:
                                            case InMemoryProtocol.STATEMENT_EXECUTE_WITH_TAG:
                                                {
                                                    string statementName = br.ReadString();
                                                    string errorMessage = "";
                                                    // Bind values are plain strings, each wrapped in a
                                                    // QueryParam in order.
                                                    int noparams = br.ReadInt32();
                                                    List<QueryParam> BindVars = new List<QueryParam>();
                                                    StringBuilder sbParams = new StringBuilder();
                                                    // Also builds a comma-joined copy of the values for
                                                    // listings: values "5" and "x" give "5,x".
                                                    for (int i = 0; i < noparams; i++)
                                                    {
                                                        string temp = br.ReadString();
                                                        BindVars.Add(new QueryParam(temp));
                                                        if (i > 0)
                                                        {
                                                            sbParams.Append(",");
                                                        }
                                                        sbParams.Append(temp);
                                                    }
                                                    // The tag comes after the bind values in the frame,
                                                    // not before them.
                                                    string tag = "";
                                                    if (type == InMemoryProtocol.STATEMENT_EXECUTE_WITH_TAG)
                                                    {
                                                        tag = br.ReadString();
                                                        if (InMemoryDBHost.LogSql)
                                                        {
                                                            ConLogger.WriteLine(now.ToString() + " " + dbFileName + " Execute Prepared Statement " + statementName);
                                                            ConLogger.WriteLine("tag=" + tag);

                                                        }
                                                    }
                                                    else
                                                    {
                                                        if (InMemoryDBHost.LogSql)
                                                        {
                                                            ConLogger.WriteLine(now.ToString() + " " + dbFileName + " Execute Prepared Statement " + statementName);
                                                        }
                                                    }
                                                    // The statement name, tag and joined values are
                                                    // recorded before the lookup and license checks.
                                                    connection.lastStatement = statementName;
                                                    connection.lastTag = tag;
                                                    // Here lastParams receives a string, whereas the
                                                    // parameterised SQL commands store a dictionary in
                                                    // it.
                                                    connection.lastParams = sbParams.ToString();
                                                    PreparedQuery ps = null;
                                                    // An unknown statement name replies ERR with the
                                                    // name in the message.
                                                    if (!statementTable.TryGetValue(statementName, out ps))
                                                    {
                                                        bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                        bw.Write((byte)InMemoryProtocol.ERR);
                                                        bw.Write("Could not find statment " + statementName);
                                                        bw.Flush();
                                                        break;
                                                    }
                                                    // Statement execution also requires a valid license.
                                                    if (!config.checkCachedCheck())
                                                    {
                                                        errorMessage = "Cannot run query because of an invalid license.";
                                                        bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                        bw.Write((byte)InMemoryProtocol.ERR);
                                                        bw.Write(errorMessage);
                                                        bw.Flush();
                                                        break;
                                                    }
                                                    InMemoryDatabase.ResetTimings();
                                                    try
                                                    {
                                                        // Executes the stored statement with these bind
                                                        // values against the database named in this frame,
                                                        // and updates lastDatabaseIdentifier by reference.
                                                        InMemoryTable? temp = dbs.prepareStatementExecute(db, ps, BindVars, out errorMessage, connection.cts.Token, ref connection.lastDatabaseIdentifier);
                                                        if (temp == null || errorMessage.Length > 0)
                                                        {

                                                            bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                            bw.Write((byte)InMemoryProtocol.ERR);
                                                            bw.Write(errorMessage);
                                                            bw.Flush();
                                                            break;
                                                        }

                                                        bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                        bw.Write((byte)InMemoryProtocol.OK);
                                                        Timer t = new Timer("Write");
                                                        if(!InMemoryDatabase.DisableTimers)
                                                            t.start();
                                                        temp.save(bw);
                                                        bw.Flush();
                                                        if (!InMemoryDatabase.DisableTimers)
                                                        {
                                                            t.stop();
                                                            if (InMemoryDBHost.LogTimings)
                                                            {
                                                                t.displayTimings();
                                                            }
                                                        }
                                                    }
                                                    catch (Exception e)
                                                    {
                                                        ConLogger.WriteLine(e.ToString());
                                                        bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                        bw.Write((byte)InMemoryProtocol.ERR);
                                                        bw.Write("Server Side Exception trying to run Query. " + e.Message);
                                                        bw.Flush();
                                                    }
                                                    if (InMemoryDBHost.LogTimings)
                                                    {
                                                        InMemoryDatabase.DisplayTimings();
                                                    }
                                                }
                                                break;
                                            case InMemoryProtocol.STATEMENT_CREATE_CURSOR:
                                                {
                                                    String statementName = br.ReadString();
                                                    string errorMessage = "";
                                                    int noparams = br.ReadInt32();
                                                    List<QueryParam> BindVars = new List<QueryParam>();
                                                    // Same bind-value frame as STATEMENT_EXECUTE, but
                                                    // with no tag form. The result is kept as a cursor,
                                                    // as CREATE_CURSOR does.
                                                    for (int i = 0; i < noparams; i++)
                                                    {
                                                        BindVars.Add(new QueryParam(br.ReadString()));
                                                    }
                                                    if (InMemoryDBHost.LogSql)
                                                    {
                                                        ConLogger.WriteLine(now.ToString() + " " + dbFileName + " Create Cursor from Statement " + statementName);
                                                    }
                                                    PreparedQuery ps = null;
                                                    if (!statementTable.TryGetValue(statementName, out ps))
                                                    {
                                                        bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                        bw.Write((byte)InMemoryProtocol.ERR);
                                                        bw.Write("Could not find statment " + statementName);
                                                        bw.Flush();
                                                        break;
                                                    }
                                                    InMemoryDatabase.ResetTimings();
                                                    try
                                                    {
                                                        // The result is held in cursorDB under the next
                                                        // "Cursor_" number, and only its metadata is
                                                        // returned.
                                                        InMemoryTable? temp = dbs.prepareStatementExecute(db, ps, BindVars, out errorMessage, connection.cts.Token, ref connection.lastDatabaseIdentifier);
                                                        if (temp == null || errorMessage.Length > 0)
                                                        {
                                                            bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                            bw.Write((byte)InMemoryProtocol.ERR);
                                                            bw.Write(errorMessage);
                                                            bw.Flush();
                                                            break;
                                                        }
                                                        bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                        bw.Write((byte)InMemoryProtocol.OK);
                                                        String tableName = "Cursor_" + cursorCount.ToString();
                                                        cursorCount++;
                                                        bw.Write(tableName);
                                                        temp.setTableName(tableName);
                                                        cursorDB.add(tableName, temp);
                                                        Timer t = new Timer("Write");
                                                        if(!InMemoryDatabase.DisableTimers)
                                                            t.start();
                                                        temp.saveMetaData(bw);
                                                        bw.Flush();
                                                        if (!InMemoryDatabase.DisableTimers)
                                                        {
                                                            t.stop();
                                                            if (InMemoryDBHost.LogTimings)
                                                            {
                                                                t.displayTimings();
                                                            }
                                                        }
                                                    }
                                                    catch (Exception e)
                                                    {
                                                        ConLogger.WriteLine(e.ToString());
                                                        bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                        bw.Write((byte)InMemoryProtocol.ERR);
                                                        bw.Write("Server Side Exception trying to run Query. " + e.Message);
                                                        bw.Flush();
                                                    }
                                                    InMemoryDatabase.DisplayTimings();
                                                }
                                                break;
                                            case InMemoryProtocol.MARK_ACTIVITY:
                                                {
                                                    // read in and clean up dbnames
                                                    int noDbNames = br.ReadInt32();
                                                    // Every name is read into the array before any is
                                                    // resolved, so an error while resolving cannot leave
                                                    // unread names in the stream.
                                                    string[] dbNames = new string[noDbNames];
                                                    for (int i = 0; i < noDbNames; i++)
                                                    {
                                                        dbNames[i] = br.ReadString();
                                                    }
                                                    // Resolution errors are ignored, and the reply is OK
                                                    // whatever happened.
                                                    try
                                                    {
                                                        for (int i = 0; i < noDbNames; i++)
                                                        {
                                                            // Names that clean down to nothing are skipped.
                                                            string cleanedDBName = cleanDBName(dbNames[i]);
                                                            if (cleanedDBName != null && cleanedDBName.Length > 0)
                                                            {
                                                                // This sets the db activity timer
                                                                string realDBName = config.getDBFileLocation(cleanedDBName, username, out dbFileName);
                                                                // The result is unused; the getDB call is what
                                                                // matters here, as the comment above it says.
                                                                InMemoryDatabase? temp = dbs.getDB(realDBName);
                                                            }
                                                        }

                                                    }
                                                    catch (Exception e)
                                                    {
                                                        // eat it. doesn't matter.
                                                    }
                                                    // OK is sent even when some names did not resolve.
                                                    bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                    bw.Write((byte)InMemoryProtocol.OK);
                                                    bw.Flush();
                                                }
                                                break;
                                            case InMemoryProtocol.RELOAD_USERS:
                                                {
                                                    bool reloaded = false;
                                                    // Reloads the user list only when a user database is
                                                    // configured. Without one, or on any exception, the
                                                    // reply is ERR.
                                                    if (config.userDatabase.Length > 0)
                                                    {
                                                        try
                                                        {
                                                            config.reloadUserdatabase();
                                                            reloaded = true;
                                                        }
                                                        catch (Exception ex)
                                                        {
                                                        }
                                                    }
                                                    bw.Write(InMemoryDBHost.MAGIC_NUM);
                                                    // The status byte alone reports the result; there is
                                                    // no message.
                                                    bw.Write(reloaded ? (byte)InMemoryProtocol.OK : (byte)InMemoryProtocol.ERR);
                                                    bw.Flush();
                                                }
                                                break;                                            
                                            default:
                                                // The flag defers the failure until after the
                                                // switch, so every known command shares the same
                                                // epilogue.
                                                typeNotFoundThrowException = true;
                                                break;
                                        }
                                        // end of case statement
                                        if (typeNotFoundThrowException)
                                        {
                                            // The layout of an unknown command's payload cannot be
                                            // known, so the connection is closed through the outer
                                            // catch rather than risk misreading every following
                                            // byte.
                                            throw new IOException("Command not found.");
                                        }
                                        // Chunk uploads and NOOPs are frequent, so they are left
                                        // out of the per-command log and timing lines.
                                        if (InMemoryDBHost.LogServer && type != InMemoryProtocol.ADD_TABLE_CHUNK_TO_TEMPDB && type != InMemoryProtocol.NOOP)
                                        {
                                            ConLogger.WriteLine("Command Processed ");
                                        }
                                        if (!InMemoryDatabase.DisableTimers)
                                        {
                                            timer.stop();
                                            // Each command's elapsed time is added to the global
                                            // InMemoryDatabase.commandTimer.
                                            InMemoryDatabase.commandTimer.addElapsed(timer);
                                            if (InMemoryDBHost.LogTimings && type != InMemoryProtocol.ADD_TABLE_CHUNK_TO_TEMPDB && type != InMemoryProtocol.NOOP)
                                            {
                                                timer.displayTimings();
                                            }
                                        }
                                        // The connection is idle again, so kills are refused until
                                        // the next command byte arrives.
                                        connection.isBlocked = true;
                                        // now holds the local time from the log timestamp line,
                                        // while commandStart was set from UtcNow.
                                        connection.commandEnd = now;
                                    } // end of while socket connected or as long as we continue to receive commands.
                                } // end of using bw stream for socket output
                            } // end of using br stream for socket input
                        } // end of using socketStream
                    } // end of using sslStream
                } // end of using ns
            }
            catch (Exception x)
            {
                // Every abnormal end of the session lands here: read timeouts, client disconnects
                // (EndOfStreamException, which is not printed as an error) and the unknown-command
                // IOException.
                if (InMemoryDBHost.LogTimings)
                {
                    // A clean disconnect prints just the short message; other exceptions add their
                    // message.
                    ConLogger.WriteLine("Client Disconnected." + (!(x is EndOfStreamException) ? ("Exception:" + x.Message) : ""));
                }
                // It's important to note that if the client times out, the network stream's socket is not defunt/closed
                // so calling these functions throws exceptions because the socket is already shut down.s

                // shutdown both sockets.
                try
                {
                    // Shutdown, Close and Dispose are each guarded separately, so a failure in one
                    // does not skip the others.
                    socket.Shutdown(SocketShutdown.Both);
                }
                catch (Exception e2)
                {
                    // Eat any errors when shutting down all sockets and closing streams
                }
                // Called even after Shutdown failed, for example on a socket the timeout already
                // left in a failed state.
                try
                {
                    socket.Close();
                }
                catch (Exception e2)
                {
                    // Eat any errors when shutting down all sockets and closing streams
                }
                // Dispose after Close releases anything Close left; errors are ignored.
                try
                {
                    socket.Dispose();
                }
                catch (Exception e2)
                {
                    // Eat any errors when shutting down all sockets and closing streams
                }
            }
            // some type of error happened, and we finished handling the connection.
            // get rid of the cursorDatabase which just dies
            if (cursorDB != null)
            {
                // Releases every cursor table this connection still held. Statements are simply
                // dropped with the local table.
                cursorDB.shredDatabase();
            }
            // Only a connection that completed authentication has an entry to remove.
            if (thisConnectionId >= 0)
            {
                try
                {
                    // A null object makes removeConnection take the entry from the map by ID. If a
                    // kill already removed it, nothing happens and no exception escapes.
                    removeConnection(null, thisConnectionId);
                }
                catch (Exception e)
                {
                    // eat it any exceptions, as many prior shutdown paths primarily call this.
                }
            }
        }


        /// <summary>
        /// Cancels every busy connection whose current killable command has run longer than the
        /// given number of minutes. Each one is logged with its tag, user, database and SQL, then
        /// its token is cancelled and it is removed. Example: with 5, a command started 360 seconds
        /// ago exceeds 300 and is killed.
        /// </summary>
        public void autokillConnections(int autokillAmount)
        {
            // UTC, to match the commandStart values the handlers set from DateTime.UtcNow.
            DateTime now = DateTime.UtcNow;
            try
            {
                // Values is a snapshot, so removing connections inside the loop is allowed.
                foreach (ServerConnection sc2 in this.connections.Values)
                {
                    // Idle connections and commands that are not killable are never touched,
                    // whatever their age.
                    if (!sc2.isBlocked && sc2.lastProtocol.isKillableOperation())
                    {
                        // Measures from the start of the current command, not from when the
                        // connection opened.
                        double seconds = (now - sc2.commandStart).TotalSeconds;
                        // autokillAmount is in minutes: 60 * autokillAmount gives seconds.
                        if (seconds > 60 * autokillAmount)
                        {
                            
                            long connID = sc2.connectionID;
                            // The log line is written before cancelling, so the details are
                            // captured while they are still current.
                            ConLogger.WriteLine(DateTime.Now.ToString() + " Autokilling ConnectionID=" + connID.ToString()
                                  + " with tag=" + sc2.lastTag + "\r\nOperation has been running for " +
                                  ((int)seconds).ToString() + " seconds. LastOp=" + sc2.lastProtocol.ToString() + "\r\nuser=" + sc2.username + 
                                  " database=" + sc2.lastDatabase + " sql=" + sc2.lastSQL);
                            try
                            {
                                // A failure to cancel, for example when the token source is
                                // already disposed, is logged and the removal is still attempted.
                                sc2.cts.Cancel();
                            }
                            catch (Exception e)
                            {
                                ConLogger.WriteLine("Exception triggered while trying to cancel connection \r\n" + e.Message);
                            }
                            try
                            {
                                // Passing the object makes removeConnection use its ID and dispose
                                // its token source, after which the handler's own cleanup finds
                                // nothing left to remove.
                                this.removeConnection(sc2, connID);
                            }
                            catch (Exception e)
                            {
                                ConLogger.WriteLine("Exception triggered while trying to remove connection. \r\n" + e.Message);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // we eat any exceptions. Often the cts.cancel caused the thread where we are currently executing to
                // itself die, so we could have a thread race condition here, where we're trying to remove out 
                // the current connection task, so if we miss that, don't sweat it.
                ConLogger.WriteLine(e);
            }

        }
    }
}
