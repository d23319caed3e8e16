/*
 * Keeps a registry of loaded in-memory databases, keyed by name without regard to case, and sends
 * load, reload, save, unload, query and metadata calls to the matching database. Loads and reloads
 * run on a background thread that the caller joins, so the calls block. A second dictionary marks
 * names that are being loaded, and a concurrent load or reload of such a name throws
 * IRDBPendingLoadException. A reload swaps the new database into the registry. Depending on the
 * reload type, it then leaves the old one alone or shreds it, either at once or from a thread that
 * waits for its connections to drain, and may force a garbage collection once enough reloaded file
 * bytes have built up. Query methods stamp the database's last activity time and report its
 * identifier back through a ref parameter, and most retry once when a failure coincides with the
 * database having been shredded.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System.Runtime.Caching;
using System.IO;
using System.Net.Sockets;
using System.Net.Security;
using System.Threading;
using irdb.server;
using Microsoft.SqlServer.Server;
using static irdb.InMemoryDatabase;

namespace irdb
{
    public class InMemoryDBHost
    {
        /// <summary>
        /// Read from DBConfig.NET_MAGIC_NUM when the type is initialised, and held here as a 16-bit
        /// value.
        /// </summary>
        public static UInt16 MAGIC_NUM = DBConfig.NET_MAGIC_NUM;
        public static bool backGroundGarbageCleanerIsRunning = false;
        public static bool backGroundConnectionCleanerIsRunning = false;
        /// <summary>
        /// Used only by the parameterless execute overload: zero or less turns result caching off,
        /// otherwise a result table is stored once the same SQL text has been run this many times.
        /// </summary>
        public static int QueryCacheCount = 0;
        /// <summary>
        /// Minutes until a query cache entry expires, counted from when the entry was first added;
        /// later hits do not extend it.
        /// </summary>
        public static int QueryCacheTimeOut = 10;
        /// <summary>
        /// Gates most of the load, save and reload log lines, although the load success line is
        /// written whatever this is set to.
        /// </summary>
        public static bool LogServer = true;
        public static bool LogTimings = true;
        public static bool LogSql = true;
        public static bool LogDBExecute = false;
        public static bool EnableDynamicTables = false;
        public static bool MemoryEstimator = true;
        /// <summary>
        /// Chooses which InMemoryDatabase constructor loadDB and the file-based reloadDB use; true
        /// selects the lazy constructor with the "server" argument.
        /// </summary>
        public static bool lazyLoadDatabases = false;
        public static bool readOnly = false;
        public static int lazyLoadUnloadColumnTimer = 0;
        /// <summary>
        /// Starts at 1 and is only advanced under clientCountLock, so the first getNextClientCount
        /// call returns 2.
        /// </summary>
        static Int64 clientCount = ((long)1);
        static Object clientCountLock = new Object();
        public static int serverClientTimeout = 30;
        public static int queryStatsLogSize = 0;
        public static string[] skipTables = null;
        public static int shredTimer = 120;
        /// <summary>
        /// Optional hook that is asked before each inactivity unload and told afterwards; when
        /// null, every database that qualifies is unloaded.
        /// </summary>
        public AutoUnloadNotify unloadNotify;

        /// <summary>
        /// Case-insensitive keys, so "Sales" and "sales" name the same slot and the same loaded
        /// database.
        /// </summary>
        ConcurrentDictionary<String, InMemoryDatabase> dbs = new ConcurrentDictionary<string, InMemoryDatabase>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Names currently being loaded or reloaded; the value is just the name again, and only key
        /// membership is ever checked.
        /// </summary>
        ConcurrentDictionary<string, string> loadingDBS = new ConcurrentDictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Serialises the check-then-add on dbs and the changes to loadingDBS. The query and
        /// listing methods read dbs without taking it.
        /// </summary>
        Object db_lock = new object();
        public ConcurrentDictionary<string, int> sqlCount = new ConcurrentDictionary<string, int>();
        /// <summary>
        /// Running total of reloaded file sizes in bytes since the last gcCollect. It is compared
        /// against minSizeToLoadBeforeGC times 1,000,000 to decide when to collect.
        /// </summary>
        public long loadedFileSizeTally;
        public bool isLoaded(String dbName)
        {
            return dbs.ContainsKey(dbName);
        }

        /// <summary>
        /// Forces a collection through Util and restarts the reload size tally at zero, so the next
        /// threshold is measured from here.
        /// </summary>
        public void gcCollect() 
        { 
            Util.gcCollect();
            loadedFileSizeTally = 0;
        }

        /// <summary>
        /// Disposes only databases whose lazyReaders is set. Each is wrapped separately so one
        /// failure does not stop the rest, and no entry is removed from dbs.
        /// </summary>
        public void disposeLoadedDatabases()
        {
            foreach (var kvp in dbs)
            {
                try
                {
                    var db = kvp.Value;
                    if (db.lazyReaders != null)
                    {
                        db.Dispose();
                    }
                }
                catch (Exception)
                {

                }
            }
        }

        public void setAutoUnloadNotify(AutoUnloadNotify unloadNotify)
        {
            this.unloadNotify = unloadNotify;
        }

        /// <summary>
        /// Registers an already built database; returns false and keeps the existing entry if the
        /// name is taken.
        /// </summary>
        public bool addDatabase(string dbName, InMemoryDatabase db)
        {
            return dbs.TryAdd(dbName, db);
        }

        public Boolean isLoading(String dbName)
        {
            return loadingDBS.ContainsKey(dbName);
        }

        /// <summary>
        /// Thread-safe counter; the lock keeps the increment and the read together so two callers
        /// never get the same number.
        /// </summary>
        public static long getNextClientCount()
        {
            lock (clientCountLock)
            {
                clientCount++;
                return clientCount;
            }
        }

        public LoadStatus getLoadStatus(String dbName)
        {
            return getLoadStatus(dbName, false, false);
        }
        /// <summary>
        /// The loading check comes first. A name that is both loading and loaded reports RELOADING
        /// only when distinguishReloadStatus is true, otherwise LOADING. A loaded name is LOADED
        /// and may count as activity. Anything else is NOT_LOADED.
        /// </summary>
        public LoadStatus getLoadStatus(String dbName, bool distinguishReloadStatus, bool isCalledFromDBStats)
        {
            if (loadingDBS.ContainsKey(dbName))
            {
                if (dbs.ContainsKey(dbName) && distinguishReloadStatus)
                {
                    return LoadStatus.RELOADING;
                }
                return LoadStatus.LOADING;
            }
            else if (dbs.ContainsKey(dbName))
            {
                InMemoryDatabase db = null;
                dbs.TryGetValue(dbName,out db);
                // Lets a status poll keep a database alive when the config flag is on, but calls
                // coming from the detailed listing (isCalledFromDBStats true) never count as use.
                if (DBConfig.useIsLoadingAsDatabaseUse && isCalledFromDBStats == false)
                {
                    db.markActivity();
                }
                return LoadStatus.LOADED;
            }
            else
            {
                return LoadStatus.NOT_LOADED;
            }
        }

        /// <summary>
        /// Runs on the thread started by load. It builds the database from its file, then adds it
        /// under the lock only if nothing registered the name meanwhile; if something did, the new
        /// instance is simply not used. Failures are logged rather than thrown, and load detects
        /// them by checking isLoaded afterwards.
        /// </summary>
        private void loadDB(String dbName,CancellationToken token)
        {
            try
            {
                InMemoryDatabase db = null;
                if (lazyLoadDatabases == true)
                {
                    db = new InMemoryDatabase(dbName, lazyLoadDatabases, "server", token);
                }
                else
                {
                    db = new InMemoryDatabase(dbName, token);
                }
                lock (db_lock)
                {
                    if (isLoaded(dbName) == false)
                    {
                        dbs.TryAdd(dbName, db);
                    }
                }
            }
            catch (FileNotFoundException)
            {
                ConLogger.WriteLine("Could Not Load Database " + dbName + ". File Not Found.");
            }
            catch (InvalidVersionException ve)
            {
                ConLogger.WriteLine("Could Not Load Database " + dbName + ".");
                ConLogger.WriteLine(ve.Message);
            }
            catch (NotIRDBFileException nie)
            {
                ConLogger.WriteLine("Could Not Load Database " + dbName + ".");
                ConLogger.WriteLine(nie.Message);
            }
            catch (Exception e)
            {
                ConLogger.WriteLine("Exception Loading Database " + dbName);
                ConLogger.WriteLine(e);
            }
            // Sits after the try/catch, so the loading mark is cleared whether the load succeeded
            // or failed; otherwise the name would report LOADING forever and block later loads.
            lock (db_lock)
            {
                String v = null;
                loadingDBS.TryRemove(dbName, out v);
            }
        }

        /// <summary>
        /// Returns false if the name is already loaded, throws IRDBPendingLoadException if it is
        /// mid-load, and otherwise blocks until the load thread finishes. It returns true on
        /// success and throws a plain Exception when the database is still absent afterwards.
        /// </summary>
        public bool load(String dbName,CancellationToken token)
        {


            if (isLoaded(dbName) == true)
            {
                if (LogServer == true)
                {
                    ConLogger.WriteLine(DateTime.Now.ToString() + " Already Loaded");
                }
                return false;
            }

            if (InMemoryDBHost.LogServer == true)
            {
                ConLogger.WriteLine(DateTime.Now.ToString() + " Load " + dbName);
            }
            if (isLoading(dbName) == true)
            {
                throw new IRDBPendingLoadException();
            }

         

            if (isLoaded(dbName) == false)
            {
                lock (db_lock)
                {
                    // The name is marked as loading before the thread starts, so a concurrent
                    // caller sees it in isLoading and throws instead of starting a second load.
                    loadingDBS.TryAdd(dbName, dbName);
                }
                Thread thr = new Thread(() =>
                {
                    loadDB(dbName,token);
                });
                thr.IsBackground = true;
                thr.Start();
                // Join makes load synchronous; the isLoaded check that follows depends on loadDB
                // having finished and cleared its loading mark.
                thr.Join();
                if (isLoaded(dbName) == false)
                {
                    throw new Exception("Failed to Load Database");
                }
                bool useLazyLoadDatabases = lazyLoadDatabases;
                ConLogger.WriteLine(DateTime.Now.ToString() + (useLazyLoadDatabases ? " Lazy" : "") + " Load " + dbName + " Successful");
                return true;
            }
            return false;
        }

        /// <summary>
        /// Clears the temp flag, persists the database through db.save, and stops with false if
        /// that fails. With loadWhenFinished it registers this same instance through reloadDB
        /// instead of reading the file back, and returns reloadDB's result.
        /// </summary>
        public bool save(String dbName, InMemoryDatabase db, bool loadWhenFinished,CancellationToken token,CountServerConnections countServerConnections, long minSizeToLoadBeforeGC, bool shreadAndGCOldDB)
        {
            db.isTempDB = false;
            if (InMemoryDBHost.LogServer == true)
            {
                ConLogger.WriteLine(DateTime.Now.ToString() + " Save " + dbName);
            }
            bool savedOk = db.save(dbName,token);
            if (savedOk == false)
            {
                return false;
            }
            if (loadWhenFinished == true)
            {
                return reloadDB(dbName, db, countServerConnections, minSizeToLoadBeforeGC, shreadAndGCOldDB, token);
            }
            else
            {
                return savedOk;
            }
        }

        /// <summary>
        /// Registers an in-memory instance produced by save. A name that is not loaded is simply
        /// added. A loaded name is swapped through reloadDBUpdateDB, using DELAYED_SHREAD when
        /// shreadAndGCOldDB is true and NONE otherwise. Exceptions are logged and give false, and
        /// the loading mark is always cleared at the end.
        /// </summary>
        private bool reloadDB(string dbName, InMemoryDatabase db, CountServerConnections countServerConnections, long minSizeToLoadBeforeGC, bool shreadAndGCOldDB,CancellationToken token)
        {
            bool reloadedDatabase = false;
            lock (db_lock)
            {
                loadingDBS.TryAdd(dbName, dbName);
            }
            try
            {
                // The lock is held across the swap, so another locked add cannot run between the
                // isLoaded check and the replacement; any delayed shred happens later on its own
                // thread, outside this lock.
                lock (db_lock)
                {
                    if (isLoaded(dbName) == false)
                    {
                        dbs.TryAdd(dbName, db);
                        reloadedDatabase = true;
                    }
                    else if (isLoaded(dbName) == true)
                    {
                        bool shreddedOldDatabase;
                        reloadDBUpdateDB(dbName, db, countServerConnections, out shreddedOldDatabase, minSizeToLoadBeforeGC,token, (shreadAndGCOldDB ? ReloadGCType.DELAYED_SHREAD : ReloadGCType.NONE));
                        reloadedDatabase = true;
                    }
                }
                if (InMemoryDBHost.LogServer == true)
                {
                    ConLogger.WriteLine(DateTime.Now.ToString() + " Reload " + dbName + " successful.");
                }
            }
            catch (Exception e)
            {
                ConLogger.WriteLine("Exception Loading Database " + dbName);
                ConLogger.WriteLine(e);
            }
            lock (db_lock)
            {
                String v = null;
                loadingDBS.TryRemove(dbName, out v);
            }
            return reloadedDatabase;
        }

        /// <summary>
        /// Must be called with the name present in dbs and with db_lock held, as both reloadDB
        /// overloads do. It replaces the entry first, so new queries reach the new database at
        /// once, and then deals with the old instance according to reloadGCType.
        /// </summary>
        private void reloadDBUpdateDB(string dbName, InMemoryDatabase db, CountServerConnections countServerConnections, out bool shreddedOldDatabase, long minSizeToLoadBeforeGC,CancellationToken token,ReloadGCType reloadGCType)
        {
            shreddedOldDatabase = false;
            var oldDB = dbs[dbName];
            // Captured before the swap so the shred thread can still count connections that are
            // using the old instance.
            var oldDatabaseIdentifier = oldDB.getDBIdentifier();
            dbs[dbName] = db;
            // With NONE the old instance is just dropped from the registry; it is not shredded,
            // and no collection is forced.
            if (reloadGCType == ReloadGCType.NONE)
            {
                return;
            }
            int timeLeft;
            // Shreds right away when the old database has no activity; otherwise it returns false
            // and gives the number of seconds to wait in timeLeft.
            shreddedOldDatabase = oldDB.shredDatabaseIfInactive(out timeLeft, countServerConnections);
            if (shreddedOldDatabase == false)
            {
                if (InMemoryDatabase.DEBUG_RELOADGC == true)
                {
                    ConLogger.WriteLine(DateTime.Now.ToString() + " Will Shread old database in " + timeLeft + " seconds");
                }
                DateTime finishTime = DateTime.Now.AddSeconds(timeLeft);
                Thread thr = new Thread(() =>
                {
                    if (InMemoryDatabase.DEBUG_RELOADGC == true)
                    {
                        ConLogger.WriteLine(DateTime.Now.ToString() + " Started Shred Thread");
                    }
                    int counter = 0;
                    // Polls once a second until any of these holds: the deadline passes, no
                    // connections use the old identifier, 1000 polls have run, or the token is
                    // cancelled. For example, with timeLeft 30 and two long queries still running,
                    // it stops after about 30 polls and shreds anyway.
                    while ((DateTime.Now < finishTime && countServerConnections(oldDatabaseIdentifier) > 0 && counter < 1000))
                    {
                        if(token.IsCancellationRequested)
                        {
                            break;
                        }
                        Thread.Sleep(1000);//1 second intervals
                        if (InMemoryDatabase.DEBUG_RELOADGC == true)
                        {
                            ConLogger.WriteLine("Waiting counter=" + counter + " " + countServerConnections(oldDatabaseIdentifier) + " queries executing ");
                        }
                        counter++;
                    }
                    if (InMemoryDatabase.DEBUG_RELOADGC == true)
                    {
                        ConLogger.WriteLine(DateTime.Now.ToString() + " Finished Waiting");
                    }
                    // Every failure in the shred and collection steps is swallowed, so an
                    // exception here never escapes this background thread.
                    try
                    {
                        if (InMemoryDatabase.DEBUG_RELOADGC == true)
                        {
                            ConLogger.WriteLine(DateTime.Now.ToString() + " Starting Shred of old Database");
                        }
                        oldDB.shredDatabase();
                        oldDB = null;

                        if (InMemoryDatabase.DEBUG_RELOADGC == true)
                        {
                            ConLogger.WriteLine(DateTime.Now.ToString() + " Finished Shred of old Database");
                        }

                        // For DELAYED_SHREAD and ALL_CASES the reloaded file's size is added to
                        // the tally. For example, with minSizeToLoadBeforeGC 500 the limit is
                        // 500,000,000 bytes; a tally of 400,000,000 plus a 150,000,000-byte file
                        // gives 550,000,000, so gcCollect runs and the tally returns to 0.
                        if (reloadGCType == ReloadGCType.DELAYED_SHREAD || reloadGCType == ReloadGCType.ALL_CASES)
                        {
                            long fileSize = ServerClient.getFileSize(dbName);

                            // A size of zero or less leaves the tally untouched and never triggers
                            // a collection on this path.
                            if(fileSize > 0)
                            {
                                if (InMemoryDatabase.DEBUG_RELOADGC == true)
                                {
                                    ConLogger.WriteLine("File Size Tally Before " + loadedFileSizeTally + " New File Size=" + fileSize + " minsize=" + (minSizeToLoadBeforeGC * 1000000));
                                }
                                loadedFileSizeTally += fileSize;
                                if (loadedFileSizeTally > (minSizeToLoadBeforeGC * 1000000) || fileSize < 0)
                                {
                                    if (InMemoryDatabase.DEBUG_RELOADGC == true)
                                    {
                                        ConLogger.WriteLine(DateTime.Now.ToString() + " reload Garbage collection triggered by delayed shred.");
                                        ConLogger.WriteLine("LoadedFileSizeTally=" + loadedFileSizeTally);
                                    }
                                    gcCollect();
                                }
                            }                             
                        }
                    }
                    catch (Exception)
                    {
                    }
                });
                thr.IsBackground = true;
                thr.Start();
            }
            else
            {
                // The old database was already shredded inside shredDatabaseIfInactive. On this
                // path, size tracking and collection run only for ALL_CASES, not for
                // DELAYED_SHREAD.
                oldDB = null;
                if (reloadGCType == ReloadGCType.ALL_CASES)
                {
                    long fileSize = ServerClient.getFileSize(dbName);

                    if (fileSize > 0)
                    {
                        if (InMemoryDatabase.DEBUG_RELOADGC == true)
                        {
                            ConLogger.WriteLine("File Size Tally Before " + loadedFileSizeTally + " New File Size=" + fileSize+" minsize="+(minSizeToLoadBeforeGC*1000000));
                        }
                        loadedFileSizeTally += fileSize;
                        if (loadedFileSizeTally > (minSizeToLoadBeforeGC * 1000000) || fileSize < 0)
                        {
                            if (InMemoryDatabase.DEBUG_RELOADGC == true)
                            {
                                ConLogger.WriteLine(DateTime.Now.ToString() + " reload Garbage collection by all cases.");
                                ConLogger.WriteLine("LoadedFileSizeTally=" + loadedFileSizeTally);
                            }
                            gcCollect();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Used by reload: it builds a fresh database from the file on disk and swaps it in with
        /// DELAYED_SHREAD. Errors are logged and leave reloadedDatabase false, which reload then
        /// reports by throwing. The loading mark is cleared on every path.
        /// </summary>
        private bool reloadDB(string dbName, CancellationToken token, out bool shreddedOldDatabase, CountServerConnections countServerConnections, long minSizeToLoadBeforeGC)
        {
            bool reloadedDatabase = false;
            shreddedOldDatabase = false;
            lock (db_lock)
            {
                loadingDBS.TryAdd(dbName, dbName);
            }
            try
            {
                // Read once into a local so the constructor choice and the "Lazy" word in the log
                // line agree even if the static field changes while the load runs.
                bool useLazyLoadDatabases = lazyLoadDatabases;
                InMemoryDatabase db = null;
                if (useLazyLoadDatabases == true)
                {
                    db = new InMemoryDatabase(dbName, true, "server",token);
                }
                else
                {
                    db = new InMemoryDatabase(dbName, token);
                }
                lock (db_lock)
                {
                    if (isLoaded(dbName) == false)
                    {
                        dbs.TryAdd(dbName, db);
                        reloadedDatabase = true;
                    }
                    else if (isLoaded(dbName) == true)
                    {
                        reloadDBUpdateDB(dbName, db, countServerConnections, out shreddedOldDatabase, minSizeToLoadBeforeGC,token, ReloadGCType.DELAYED_SHREAD);
                        reloadedDatabase = true;
                    }
                }
                if (InMemoryDBHost.LogServer == true)
                {
                    ConLogger.WriteLine(DateTime.Now.ToString() + (useLazyLoadDatabases ? " Lazy" : "") + " Reload " + dbName + " successful.");
                }
            }
            catch (Exception e)
            {
                ConLogger.WriteLine("Exception Loading Database " + dbName);
                ConLogger.WriteLine(e);
            }
            lock (db_lock)
            {
                String v = null;
                loadingDBS.TryRemove(dbName, out v);
            }
            return reloadedDatabase;
        }

        /// <summary>
        /// Returns the registered instance and marks it active now, or null when the name is not
        /// loaded.
        /// </summary>
        public InMemoryDatabase getDB(String dbName)
        {
            if (dbs.ContainsKey(dbName) == true)
            {
                dbs[dbName].lastActive = DateTime.UtcNow;
                return dbs[dbName];
            }
            return null;
        }

        /// <summary>
        /// Blocks until the background reload finishes. It throws if the name is mid-load, if it is
        /// not loaded afterwards, or if last_loaded did not change. An unchanged timestamp means no
        /// new instance was swapped in, for example because reloadDB caught an exception.
        /// </summary>
        public bool reload(String dbName, CancellationToken token, out bool shreddedOldDatabase, CountServerConnections countServerConnections, long minSizeToLoadBeforeGC)
        {
            shreddedOldDatabase = false;

            if (InMemoryDBHost.LogServer == true)
            {
                ConLogger.WriteLine(DateTime.Now.ToString() + " Reload " + dbName);
            }

            bool reloadedDatabase = false;
            bool l_shreddedOldDatabase = false;

            if (isLoading(dbName) == true)
            {
                throw new IRDBPendingLoadException();
            }

            //if the database is already loaded record when it was created (this stops it reloading more than once for the same database update
            DateTime beforeModifyTime = DateTime.MinValue;
            if (isLoaded(dbName) == true)
            {
                // For a name that was not loaded, the baseline stays DateTime.MinValue, so any
                // database that loads successfully passes the timestamp check below.
                beforeModifyTime = dbs[dbName].last_loaded;
            }

            // The lambda writes into reload's locals; Join guarantees those writes are complete
            // before they are read.
            Thread thr = new Thread(() =>
            {
                reloadedDatabase = reloadDB(dbName,  token, out l_shreddedOldDatabase, countServerConnections, minSizeToLoadBeforeGC);
            });
            thr.IsBackground = true;
            thr.Start();
            thr.Join();
            if (isLoaded(dbName) == false)
            {
                throw new Exception("Failed to Reload Database");
            }
            //if the same database is still loaded, it couldn't be reloaded.
            if (isLoaded(dbName) && beforeModifyTime == dbs[dbName].last_loaded)
            {
                throw new Exception("Failed to Reload Database. Creation timestamp the same.");
            }
            shreddedOldDatabase = l_shreddedOldDatabase;
            return reloadedDatabase;
        }

        /// <summary>
        /// Removes the entry under the lock, then shreds outside the lock only when asked and when
        /// something was actually removed; an unknown name does nothing.
        /// </summary>
        public void unload(String dbName,bool shreadDatabase)
        {
            InMemoryDatabase db = null;
            lock (db_lock)
            {
                dbs.TryRemove(dbName,out db);
            }
            if (shreadDatabase == true && db != null)
            {
                db.shredDatabase();
            }
            db = null;
        }

        public InMemoryTable execute(String dbName,String sql,ConcurrentDictionary<string,ImpVar> parameters, out String errors,CancellationToken token,ref Int64 lastDatabaseIdentifier)
        {
            return execute(dbName, sql, parameters, out errors, 0, token, ref lastDatabaseIdentifier);
        }

        /// <summary>
        /// level limits the retry to one: a level 0 call that fails against a shredded database
        /// repeats at level 1, which looks dbs up again and so reaches the database a reload
        /// swapped in, and a level 1 failure is returned as it is.
        /// </summary>
        private InMemoryTable execute(String dbName, String sql, ConcurrentDictionary<string, ImpVar> parameters, out String errors, int level, CancellationToken token, ref Int64 lastDatabaseIdentifier)
        {
            if (isLoaded(dbName) == true)
            {
                InMemoryDatabase db = dbs[dbName];
                var memCache = db.memCache;//cache the object in case the database is reloaded before returning.
                db.lastActive = DateTime.UtcNow;
                // Tells the caller which database instance served the call; after a retry it holds
                // the identifier of the new instance.
                lastDatabaseIdentifier = db.getDBIdentifier();

                String returnParseStatus = "";
                InMemoryTable newTable = null;
                newTable = db.execute(sql, parameters, out errors, out returnParseStatus, token);
                if (newTable == null)
                {
                    if (db.isShreaded() == true && level == 0)
                    {
                        ConLogger.WriteLine("Retrying query due to reload.");
                        return execute(dbName, sql, parameters, out errors, level + 1, token, ref lastDatabaseIdentifier);//try to stop it erroring on a shreaded database, it will try to execute on the new database.
                    }
                    ConLogger.WriteLine(DateTime.Now.ToString() + " Error Occurred against " + dbName);
                    ConLogger.WriteLine(sql);
                    ConLogger.WriteLine(errors);
                }
                return newTable;
            }
            else
            {
                errors = dbName + " not loaded";
                return null;
            }
        }

        public bool parseQuery(String dbName, String sql, ConcurrentDictionary<string, ImpVar>  parameters, out String errors, CancellationToken token,ref Int64 lastDatabaseIdentifier)
        {
            return parseQuery(dbName, sql,parameters, out errors, 0, token, ref lastDatabaseIdentifier);
        }

        /// <summary>
        /// Builds a fresh program context for each attempt and returns only whether parsing
        /// succeeded. It uses the same single retry after a shred as execute.
        /// </summary>
        private bool parseQuery(String dbName, String sql, ConcurrentDictionary<string, ImpVar>  parameters, out String errors, int level, CancellationToken token, ref Int64 lastDatabaseIdentifier)
        {
            if (isLoaded(dbName) == true)
            {
                InMemoryDatabase db = dbs[dbName];
                db.lastActive = DateTime.UtcNow;
                lastDatabaseIdentifier = db.getDBIdentifier();

                String returnParseStatus = "";
                InMemoryProgramContext imp = new InMemoryProgramContext(db,token);
                    if (db.parseQuery(sql, parameters, out errors, out returnParseStatus, imp) == null)
                    {
                        if (db.isShreaded() == true && level == 0)
                        {
                            ConLogger.WriteLine("Retrying query due to reload.");
                            return parseQuery(dbName, sql, parameters, out errors, level + 1, token, ref lastDatabaseIdentifier);//try to stop it erroring on a shreaded database, it will try to execute on the new database.
                        }
                        ConLogger.WriteLine(DateTime.Now.ToString() + " Error Occurred against " + dbName);
                        ConLogger.WriteLine(sql);
                        ConLogger.WriteLine(errors);
                        return false;
                    }
                return true;
            }
            else
            {
                errors = dbName + " not loaded";
                return false;
            }
        }

        public InMemoryTable executeSP(String dbName, String spName, ConcurrentDictionary<string,ImpVar> parameters, out String errors, CancellationToken token, ref Int64 lastDatabaseIdentifier)
        {
            return executeSP(dbName, spName, parameters, out errors, 0, token, ref lastDatabaseIdentifier);
        }

        /// <summary>
        /// Same flow as the parameterised execute, but it runs a stored procedure by name, and
        /// spName is what gets logged on error.
        /// </summary>
        private InMemoryTable executeSP(String dbName, String spName, ConcurrentDictionary<string,ImpVar> parameters, out String errors, int level, CancellationToken token, ref Int64 lastDatabaseIdentifier)
        {
            if (isLoaded(dbName) == true)
            {
                InMemoryDatabase db = dbs[dbName];
                var memCache = db.memCache;//cache the object in case the database is reloaded before returning.
                db.lastActive = DateTime.UtcNow;
                lastDatabaseIdentifier = db.getDBIdentifier();

                String returnParseStatus = "";
                InMemoryTable newTable = null;
                newTable = db.executeSP(spName, parameters, out errors, out returnParseStatus, token);
                if (newTable == null)
                {
                    if (db.isShreaded() == true && level == 0)
                    {
                        ConLogger.WriteLine("Retrying query due to reload.");
                        return executeSP(dbName, spName, parameters, out errors, level + 1, token, ref lastDatabaseIdentifier);//try to stop it erroring on a shreaded database, it will try to execute on the new database.
                    }
                    ConLogger.WriteLine(DateTime.Now.ToString() + " Error Occurred against " + dbName);
                    ConLogger.WriteLine(spName);
                    ConLogger.WriteLine(errors);
                }
                return newTable;
            }
            else
            {
                errors = dbName + " not loaded";
                return null;
            }
        }


        public InMemoryTable execute(String dbName, String sql, out String errors,CancellationToken token,ref Int64 lastDatabaseIdentifier)
        {
            return execute(dbName, sql, out errors, 0, token, ref lastDatabaseIdentifier);
        }

        /// <summary>
        /// The only overload that uses the query cache, keyed by the exact SQL text. For example,
        /// with QueryCacheCount 2: the first run adds an entry with count 1 and no table; the
        /// second run finds no table, executes, raises count to 2 and stores a clone; the third run
        /// returns a clone from the cache without executing.
        /// </summary>
        private InMemoryTable execute(String dbName, String sql, out String errors, Int32 level,CancellationToken token, ref Int64 lastDatabaseIdentifier)
        {
            if (isLoaded(dbName) == true)
            {
                DateTime now = DateTime.UtcNow;
                InMemoryDatabase db = dbs[dbName];
                var memCache = db.memCache;//cache the object in case the database is reloaded before returning.
                db.lastActive = now;
                lastDatabaseIdentifier = db.getDBIdentifier();
                string returnParseStatus = "";
                InMemoryTable newTable = null;
                // An entry whose table is still null counts as a miss here, so the query executes
                // and the counting branch below updates the entry.
                if (memCache != null && QueryCacheCount > 0 && memCache.Contains(sql))
                {
                    InMemoryCacheItem obj = (InMemoryCacheItem)memCache.Get(sql);
                    if (obj.table != null)
                    {
                        obj.count++;
                        errors = "";
                        // Statistics are only recorded when the database keeps a query log; a
                        // cache hit is marked as cached and does not call finishedQuery.
                        if (db.queryStatsLogSize > 0)
                        {
                            QueryStatsEntry qse = new QueryStatsEntry(sql, now);
                            qse.setSuccess();
                            qse.setCached();
                            db.addQueryStatsEntry(qse);
                        }
                        // Each hit hands out a new clone, never the stored table itself.
                        return InMemoryTable.Clone(obj.table);
                    }
                }
                newTable = db.execute(sql, out errors, out returnParseStatus,token);
                if (newTable == null)
                {
                    if (db.isShreaded() == true && level == 0)
                    {
                        ConLogger.WriteLine("Retrying query due to reload.");
                        return execute(dbName, sql, out errors, level + 1, token,ref lastDatabaseIdentifier);//try to stop it erroring on a shreaded database, it will try to execute on the new database.
                    }
                    ConLogger.WriteLine(DateTime.Now.ToString() + " Error Occurred against " + dbName); ConLogger.WriteLine(sql); ConLogger.WriteLine(errors);
                    if (db.queryStatsLogSize > 0)
                    {
                        QueryStatsEntry qse = new QueryStatsEntry(sql, now);
                        qse.setError(errors);
                        qse.finishedQuery();
                        db.addQueryStatsEntry(qse);
                    }
                    return null;
                }
                else
                {
                    // Results are cached only when they are cachable, have fewer than 10,000,000
                    // rows and have fewer than 100,000,000 cells. For example, 2,000,000 rows with
                    // 60 columns gives 120,000,000 cells and is not cached. The long casts keep
                    // the product from overflowing int.
                    if (QueryCacheCount > 0 && memCache != null && newTable.cachable == true && newTable.rowCount < 10000000 && (long)newTable.rowCount * (long)newTable.getColumnCount() < 100000000L)//big tables are never cached as they take up memory
                    {
                        //rebuild cache lines that have changed...
                        if (memCache.Contains(sql))
                        {
                            InMemoryCacheItem obj = (InMemoryCacheItem)memCache.Get(sql);
                            obj.count++;
                            // This branch is reached only when the entry has no table yet, because
                            // a stored table returns early above; the clone is stored from the run
                            // that reaches the threshold.
                            if (obj.count >= QueryCacheCount)
                            {
                                InMemoryTable cachedTable = InMemoryTable.Clone(newTable);
                                obj.table = cachedTable;
                            }
                        }
                        else
                        {
                            InMemoryCacheItem obj = new InMemoryCacheItem();
                            obj.count = 1;
                            // With QueryCacheCount 1 the first execution already stores a clone.
                            if (obj.count >= QueryCacheCount)
                            {
                                obj.table = InMemoryTable.Clone(newTable);
                            }
                            CacheItem value = new CacheItem(sql, obj);
                            CacheItemPolicy cip = new CacheItemPolicy();
                            cip.AbsoluteExpiration = DateTimeOffset.Now.AddMinutes(QueryCacheTimeOut);
                            memCache.Add(value, cip);
                        }
                    }
                }
                if (db.queryStatsLogSize > 0)
                {
                    QueryStatsEntry qse = new QueryStatsEntry(sql, now);
                    qse.setSuccess();
                    qse.finishedQuery();
                    db.addQueryStatsEntry(qse);
                }
                return newTable;
            }
            else
            {
                errors = dbName + " not loaded";
                return null;
            }
        }

        /// <summary>
        /// Parses the SQL and then derives the result schema. A parse failure returns null with a
        /// fixed message. A schema failure also returns null, with the generator's errors. Any
        /// non-empty errors are logged even when a statement is returned. Unlike the execute paths,
        /// it does not retry after a shred.
        /// </summary>
        public PreparedQuery prepareStatement(String dbName, String sql, out String errors, out InMemoryTable schemaStructure,CancellationToken token,ref Int64 lastDatabaseIdentifier)
        {
            if (isLoaded(dbName) == true)
            {
                InMemoryDatabase db = dbs[dbName];
                db.lastActive = DateTime.UtcNow;
                lastDatabaseIdentifier = db.getDBIdentifier();
                PreparedQuery parsedStatement = db.prepareQuery(sql);
                errors = "";
                if (parsedStatement == null)
                {
                    errors = "Could not parse SQL for Prepared Statement";
                    schemaStructure = null;
                    ConLogger.WriteLine(DateTime.Now.ToString() + " Error Occurred preparing statement against " + dbName);
                    ConLogger.WriteLine(sql);
                    ConLogger.WriteLine(errors);
                    return null;
                }
                String returnParseStatus = "";
                schemaStructure = parsedStatement.generateOutputFormat(db, out errors, out returnParseStatus,token);
                if (schemaStructure == null)
                {
                    parsedStatement = null;
                }
                if (errors.Length > 0)
                {
                    ConLogger.WriteLine(DateTime.Now.ToString() + " Error Occurred preparing statement against " + dbName);
                    ConLogger.WriteLine(sql);
                    ConLogger.WriteLine(errors);
                }
                return parsedStatement;
            }
            else
            {
                errors = dbName + " not loaded";
                schemaStructure = null;
                return null;
            }
        }

        /// <summary>
        /// Runs a prepared statement against whichever database is registered now, which after a
        /// reload may not be the instance it was prepared against.
        /// </summary>
        public InMemoryTable prepareStatementExecute(String dbName, PreparedQuery statement, List<QueryParam> paramList, out String errors, CancellationToken token, ref Int64 lastDatabaseIdentifier)
        {
            if (isLoaded(dbName) == true)
            {
                InMemoryDatabase db = dbs[dbName];
                db.lastActive = DateTime.UtcNow;
                lastDatabaseIdentifier = db.getDBIdentifier();
                String returnParseStatus = "";
                InMemoryTable table = statement.substituteParams(db, paramList, out errors, out returnParseStatus, token);
                if (table == null)
                {
                    ConLogger.WriteLine(DateTime.Now.ToString() + " Error Occurred against executing prepared statement against " + dbName);
                    ConLogger.WriteLine(errors);
                }
                return table;
            }
            else
            {
                errors = dbName + " not loaded";
                return null;
            }
        }



        /// <summary>
        /// Table names followed by view names in one array; null, not an empty array, when the
        /// database is not loaded.
        /// </summary>
        public String[] listTables(String dbName, ref Int64 lastDatabaseIdentifier)
        {
            if (isLoaded(dbName) == true)
            {
                InMemoryDatabase db = dbs[dbName];
                db.lastActive = DateTime.UtcNow;
                lastDatabaseIdentifier = db.getDBIdentifier();

                String[] returnTableList = db.getTableNames();
                String[] returnViewList = db.getViewNames();
                return Util.combine(returnTableList, returnViewList);
            }
            return null;
        }

        /// <summary>
        /// getColumnNames also fills the caller's type, width and precision lists; returns null
        /// when the database is not loaded.
        /// </summary>
        public String[] listFields(String dbName, String tableName,  List<DataTypes> dataTypes, List<Int32> columnWidths, List<Int32> precisions, CancellationToken token, ref Int64 lastDatabaseIdentifier)
        {
            if (isLoaded(dbName) == true)
            {
                InMemoryDatabase db = dbs[dbName];
                db.lastActive = DateTime.UtcNow;
                lastDatabaseIdentifier = db.getDBIdentifier();
                return db.getColumnNames(tableName,dataTypes,columnWidths,precisions, token);
            }
            return null;
        }

        /// <summary>
        /// Database names are the data files in the directory with their extensions removed; a
        /// missing directory gives an empty array.
        /// </summary>
        public String[] listDatabases(String data_dir)
        {
            if (InMemoryDatabase.genericFileIO.directoryExists(data_dir))
            {
                String[] var = InMemoryDatabase.genericFileIO.getDatabaseFiles(data_dir);
                String[] files = new String[var.Length];
                Int32 pos = 0;
                foreach (String filename in var)
                {
                    files[pos] = InMemoryDatabase.genericFileIO.getFileNameWithoutExtension(filename);
                    pos++;
                }
                return files;
            }
            else
            {
                return new String[0];
            }
        }

        /// <summary>
        /// Built only from databases in the registry, so a temp database that has been unloaded is
        /// not listed.
        /// </summary>
        public String[] listTempDatabases()
        {
            List<String> tempDBs = new List<string>();
            foreach (var kvp in dbs)
            {
                if (kvp.Value.isTempDB == true)
                {
                    tempDBs.Add(kvp.Key);
                }
            }
            return tempDBs.ToArray();
        }

        /// <summary>
        /// dbName holds the name with its extension removed, but load status and the
        /// loaded-instance details are looked up with the value getDatabaseFiles returned. Passing
        /// isCalledFromDBStats keeps this listing from counting as activity.
        /// </summary>
        public DBStats[] listDatabasesDetailed(String data_dir)
        {
            if (InMemoryDatabase.genericFileIO.directoryExists(data_dir))
            {
                String[] var = InMemoryDatabase.genericFileIO.getDatabaseFiles(data_dir);
                DBStats[] stats = new DBStats[var.Length];
                Int32 pos = 0;
                foreach (String filename in var)
                {
                    stats[pos] = new DBStats();
                    stats[pos].dbName =  InMemoryDatabase.genericFileIO.getFileNameWithoutExtension(filename);
                    stats[pos].loadStatus = getLoadStatus(filename, true, true);
                    if (isLoaded(filename))
                    {
                        InMemoryDatabase db = null;
                        if (dbs.TryGetValue(filename, out db))
                        {
                            stats[pos].loadedTime = db.last_loaded;
                            stats[pos].loadedFileSize = db.openedFileSize;
                            stats[pos].loadedFileCreated = db.file_created;
                            stats[pos].estimatedSize = db.getEstimatedSize();
                        }
                    }
                    // If reading the file info fails, the current size and creation fields keep
                    // their defaults and the loop moves on to the next file.
                    try
                    {
                        var fileInfo = InMemoryDatabase.genericFileIO.getFileInfo(filename);
                        stats[pos].currentFileSize = fileInfo.FileSize;
                        stats[pos].currentFileCreated = fileInfo.FileCreated;
                    }catch(Exception)
                    {

                    }

                    pos++;
                }
                return stats;
            }
            else
            {
                return new DBStats[0];
            }
        }

        /// <summary>
        /// Unloads and shreds non-temp databases idle for longer than the timeout, unless
        /// unloadNotify vetoes. Any exception ends the whole pass with false, even if some
        /// databases were already unloaded.
        /// </summary>
        public bool unloadInactiveDBS(int timeOutInMinutes)
        {
            try
            {
                bool unloadedSomething = false;
                Int64 now = DateTime.UtcNow.Ticks;
                // Converts minutes to ticks of 100 ns; the 60L promotes the arithmetic to long.
                // For example, 30 minutes is 30 × 60 × 10,000,000 = 18,000,000,000 ticks.
                Int64 mins = (timeOutInMinutes * 60L * 10000000L);
                List<String> keys = new List<string>();
                // Keys are copied first so the unloads below do not change the collection being
                // enumerated; the ContainsKey check then skips names removed by someone else
                // meanwhile.
                foreach (string key in this.dbs.Keys)
                {
                    keys.Add(key);
                }
                foreach (string key in keys)
                {
                    if (this.dbs.ContainsKey(key))
                    {
                        InMemoryDatabase db = this.dbs[key];
                        if (now - db.lastActive.Ticks > mins && db.isTempDB == false)
                        {
                            bool canUnload = true;
                            if (unloadNotify != null)
                            {
                                canUnload = unloadNotify.canIUnload(key);
                            }
                            if (canUnload == true)
                            {
                                ConLogger.WriteLine(DateTime.Now.ToString() + " Unload by Inactivity " + key);
                                unload(key, true);
                                unloadedSomething = true;
                                if (unloadNotify != null)
                                {
                                    unloadNotify.unloadNotification(key);
                                }
                            }
                        }
                    }
                }
                return unloadedSomething;
            }
            catch (Exception e)
            {
                ConLogger.WriteLine(e);
                return false;
            }
        }

        /// <summary>
        /// Calls trimMemCache1Percent on each loaded database, walking a copy of the keys; an
        /// exception skips any databases not yet visited.
        /// </summary>
        public void trimQueryCache()
        {
            try
            {
                List<String> keys = new List<string>();
                foreach (string key in this.dbs.Keys)
                {
                    keys.Add(key);
                }
                foreach (string key in keys)
                {
                    if (this.dbs.ContainsKey(key))
                    {
                        InMemoryDatabase db = this.dbs[key];
                        db.trimMemCache1Percent();
                    }
                }
            }
            catch (Exception e)
            {
                ConLogger.WriteLine(e);
            }
        }

        /// <summary>
        /// Same pass as unloadInactiveDBS, but it only selects databases flagged as temp.
        /// </summary>
        public bool unloadInactiveTempDBS(int timeOutInMinutes)
        {
            try
            {
                bool unloadedSomething = false;
                Int64 now = DateTime.UtcNow.Ticks;
                Int64 mins = (timeOutInMinutes * 60L * 10000000L);
                List<String> keys = new List<string>();
                foreach (string key in this.dbs.Keys)
                {
                    keys.Add(key);
                }
                foreach (string key in keys)
                {
                    if (this.dbs.ContainsKey(key))
                    {
                        InMemoryDatabase db = this.dbs[key];
                        if (now - db.lastActive.Ticks > mins && db.isTempDB == true)
                        {
                            bool canUnload = true;
                            if (unloadNotify != null)
                            {
                                canUnload = unloadNotify.canIUnload(key);
                            }
                            if (canUnload == true)
                            {
                                ConLogger.WriteLine(DateTime.Now.ToString() + " Unload TempDB by Inactivity " + key);
                                unload(key, true);
                                unloadedSomething = true;
                                if (unloadNotify != null)
                                {
                                    unloadNotify.unloadNotification(key);
                                }
                            }
                        }
                    }
                }
                return unloadedSomething;
            }
            catch (Exception e)
            {
                ConLogger.WriteLine(e);
                return false;
            }
        }

        /// <summary>
        /// A single try wraps the whole loop, so one database throwing skips the rest, unlike the
        /// per-database handling in unloadInactiveColumns.
        /// </summary>
        public void unloadInactiveTempTables(int timeOutInMinutes)
        {
            try
            {

                foreach (InMemoryDatabase db in dbs.Values)
                {
                    db.unloadInactiveTempTables(timeOutInMinutes);
                }
            }
            catch (Exception e)
            {
                ConLogger.WriteLine(e);
            }
        }

        public void unloadInactiveColumns(int timeOutInMinutes)
        {
            // One timestamp is taken for the whole pass, so every database is judged against the
            // same cutoff.
            DateTime now = DateTime.UtcNow;
            try
            {

                foreach (InMemoryDatabase db in dbs.Values)
                {
                    try
                    {
                        db.unloadInactiveColumns(now, timeOutInMinutes);
                    }
                    catch (Exception e)
                    {
                        ConLogger.WriteLine(e); 
                    }
                }
            }
            catch (Exception e)
            {
                ConLogger.WriteLine(e);
            }
        }

        public void autokillConnections(int autokillTime)
        {
            DateTime now = DateTime.UtcNow;
        }

        /// <summary>
        /// Same per-database pattern as unloadInactiveColumns: each failure is logged, and the
        /// remaining databases are still processed.
        /// </summary>
        public void unloadInactiveCachedFunctionCalls(int timeOutInMinutes)
        {
            DateTime now = DateTime.UtcNow;
            try
            {

                foreach (InMemoryDatabase db in dbs.Values)
                {
                    try
                    {
                        db.unloadInactiveCachedFunctionCalls(now, timeOutInMinutes);
                    }
                    catch (Exception e)
                    {
                        ConLogger.WriteLine(e);
                    }
                }
            }
            catch (Exception e)
            {
                ConLogger.WriteLine(e);
            }
        }
    }
}
