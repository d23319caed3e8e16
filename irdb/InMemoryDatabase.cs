/*
 * Keeps one database's tables, stored procedures, functions, views and dynamic tables in
 * case-insensitive concurrent dictionaries, and runs SQL against them. SQL text is parsed with an
 * ANTLR parser into an InMemoryProgram. execute(program) interprets its statements one by one,
 * passing the signals RETURN, BREAK and CONTINUE upward through the errorsOutput string. Each
 * SELECT ends in execute(InMemoryQuery), which either takes a shortcut for simple shapes or
 * generates C# source for the query, compiles it (caching classes process-wide by source text) and
 * runs it over the table columns. Other methods save and load the database in a binary format
 * whose optional block summary lets columns be read lazily through a pool of readers; they also
 * flush tables to side files that later saves append, and free memory by unloading, shredding and
 * disposing. Static fields hold process-wide switches, timers and the collation that generated
 * code reads, so changing them affects every instance.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.Caching;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Antlr4.Runtime;
using irdb.io;

namespace irdb {
    public partial class InMemoryDatabase : IDisposable {
        /// <summary>
        /// Memo for getMaxChar: once maxCharCached is true the stored character is returned without
        /// running the information_schema query again.
        /// </summary>
        private bool maxCharCached;
        private char maxCharCache;
        public const int MAX_ROWS = 2147483646;
        public const string GROUP_ROW_DATATYPE = "byte";
        public const bool ENABLE_NUMERIC_NULLS = true;
        /// <summary>
        /// Upper limit on grouping segments in execute(InMemoryQuery). Each segment covers group
        /// columns whose product of (1 + distinct count) stays at or below 9e18, and a query
        /// needing more segments than this fails with "Too many grouping possibilities."
        /// </summary>
        public const int MAX_GROUP_STRUCTS = 96;
        /// <summary>
        /// Name of the table that save writes when the collation is not OrdinalIgnoreCase; it holds
        /// a single "collation" value. Loading marks it as a temp table, so it stays out of
        /// getTableNames and is not written back as an ordinary table. The collation-aware
        /// constructor reads the value back.
        /// </summary>
        public const string SYSTEM_TABLE_NAME = "____system_information$$$$";
        public const bool INCLUDE_TABLE_VERSION_IN_INDEX_NAME = true;
        /// <summary>
        /// Stats output depends on statsText being non-null. save and flush append a line per
        /// written table, and save(fileName, ...) writes the text to fileName + ".stats".
        /// </summary>
        private bool genStats;
        private StringBuilder statsText;
        public SQLBreakPointHandler breakpointHandler;
        public const int BREAK_NEXT_STEP = 0; // returned by a SQLBreakPointHandler: no stepping, run on to the next BREAKPOINT
        /// <summary>
        /// Number of registered tables. add and dropTable change it with Interlocked, a full flush
        /// zeroes it and load sets it. It is used as a capacity hint and by Compare.
        /// </summary>
        private int tableCount;
        public bool isTempDB;
        /// <summary>
        /// Side files produced by flush or addFlushedTableOnDisk. Their tables are no longer in
        /// tables, so save copies each file's bytes after the in-memory tables and counts them in
        /// the table total. Dispose calls deleteFile on each entry.
        /// </summary>
        public List<FlushedTables> flushedTables;
        public const int ARRAY_GROUP_CUTOFF = 500000;
        /// <summary>
        /// Cap used when multiplying out groupFieldCount in execute(InMemoryQuery): once the
        /// product reaches this value, further group columns are no longer multiplied in.
        /// </summary>
        public const long UINT_CUTOFF = 4000000000L;
        public const long JOIN_BITMAP_CUTOFF = 1000000000L;
        public const int ASSIGN_INSIDE_WHERE_KICKIN = 50000;
        public const bool ASSIGN_INSIDE_WHERE = false;
        public const bool PUSH_AGG_ARRAY_INSIDE_PLOOP = true;
        /// <summary>
        /// BYTE_CUTOFF and USHORT_CUTOFF choose the width of compiled value indexes. Fewer than 255
        /// distinct values fit a byte, fewer than 65535 fit a ushort, and anything larger needs an
        /// int. UPDATE row-number decoding and the row-width estimate for detail queries both use
        /// these thresholds.
        /// </summary>
        public const int BYTE_CUTOFF = 255;
        public const int USHORT_CUTOFF = 65535;
        public const int PARALLEL_CHUNKS = 1000;
        /// <summary>
        /// Prefix for generateTempTableName, giving names such as "_tempx89_1234".
        /// </summary>
        public const string TEMP_SUBSTRING = "_tempx89";
        public const bool writeDebugToConsole = false;
        public bool bypassReadOnlyWhenOpening;
        public bool isOpening;
        /// <summary>
        /// Bounded log of query statistics. It is created in genericSetup or setQueryStatsLogSize
        /// when the size is positive, and trimmed by addQueryStatsEntry.
        /// </summary>
        public ConcurrentQueue<QueryStatsEntry> queryLog;
        /// <summary>
        /// One reader per concurrent stream over the loaded file, set only after a load that found
        /// a block summary; loadColumns seeks these to each column's file offset. Null means
        /// columns cannot be read back from the file.
        /// </summary>
        public BinaryReaderArray[] lazyReaders;
        public string lazyReaderFilename;
        public bool deleteLazyFile;
        public const bool USE_HASH_CODES_TO_GENERATE_FIELDS = true;
        public const int MAX_TABLES = 5000;
        public const int PARALLEL_SORT_CPU_CUTOFF = 4;
        /// <summary>
        /// Created by genericSetup only when InMemoryDBHost.QueryCacheCount is positive.
        /// clearMemCache, disposeMemCache, trimMemCache1Percent, shredDatabase and Dispose all
        /// check it for null first.
        /// </summary>
        public MemoryCache memCache;
        private bool disposed;
        /// <summary>
        /// Set by shredDatabase. Both the string execute and execute(program) check it and abort
        /// with an "unloaded" message instead of touching the cleared table dictionary.
        /// </summary>
        private bool shreaded;
        /// <summary>
        /// Number of loadColumns calls that have entered or are waiting for lazyReadLock. While it
        /// is below the processor count, each column read may use parallel loading.
        /// </summary>
        public long lazyLoadBackLogCount;
        public long lazyLoadWaitingCount;
        public bool lazyLoadLockTaken;

        /// <summary>
        /// The table-name counter starts at a random point between 1001 and 101000 and
        /// getUniqueIDTable advances it under table_name_lock, so temp names from one instance do
        /// not repeat.
        /// </summary>
        private object table_name_lock = new object();
        private long tablename_counter = 1001 + new Random().Next(100000);
        private object add_remove_table_lock = new object();
        /// <summary>
        /// Stays -1 until genericSetup assigns the next value of the static db_identifierCounter.
        /// shredDatabaseIfInactive passes it to the connection-count callback.
        /// </summary>
        private long this_dbIdentifier = -1L;
        public DateTime last_loaded = DateTime.UtcNow;
        public DateTime file_created = DateTime.UtcNow;
        /// <summary>
        /// Refreshed by markActivity; shredDatabaseIfInactive measures idle time and the wait it
        /// reports from this value.
        /// </summary>
        public DateTime lastActive = DateTime.UtcNow;
        /// <summary>
        /// Cached result of getEstimatedSize and the time it was computed; the cached value is
        /// reused for up to 60 seconds.
        /// </summary>
        public long estimateMemoryUsage = -1L;
        public DateTime estimateMemoryUsageLastUpdate = DateTime.UtcNow;
        /// <summary>
        /// File size recorded by load from genericFileIO.getFileInfo, or -1 when unknown.
        /// getEstimatedSize returns twice this value when InMemoryDBHost.MemoryEstimator is off.
        /// </summary>
        public long openedFileSize = -1L;
        private object programCounter_lock = new object();
        /// <summary>
        /// The first value handed out by getNextProgramCounter is 1; programCounter_lock keeps the
        /// read and the increment together.
        /// </summary>
        private long programCounter = 1L;
        /// <summary>
        /// Copied from InMemoryDBHost.queryStatsLogSize when the instance is created; genericSetup
        /// creates the log only when it is positive.
        /// </summary>
        public int queryStatsLogSize = InMemoryDBHost.queryStatsLogSize;
        /// <summary>
        /// The file name after a file load, or "Network Loaded" after a reader load. It is prefixed
        /// to logged SQL when non-empty.
        /// </summary>
        public string currentName = "";
        /// <summary>
        /// Copied from InMemoryDBHost.readOnly at creation; execute(program) refuses statements
        /// that change tables or definitions while it is true.
        /// </summary>
        public bool readOnly = InMemoryDBHost.readOnly;
        /// <summary>
        /// Serialises column loading in loadColumns and the restoring done by processSystemTables.
        /// </summary>
        public object lazyReadLock = new object();
        /// <summary>
        /// Table registry. Keys compare with OrdinalIgnoreCase whatever collation is set, so
        /// "Sales" and "SALES" are one table. The other dictionaries below use the same comparer,
        /// except cacheableFunctionRuns, which uses the key type's own equality.
        /// </summary>
        private ConcurrentDictionary<string, InMemoryTable> tables = new ConcurrentDictionary<string, InMemoryTable>(StringComparer.OrdinalIgnoreCase);
        public ConcurrentDictionary<string, DynamicTable> dynamicTables = new ConcurrentDictionary<string, DynamicTable>(StringComparer.OrdinalIgnoreCase);
        public ConcurrentDictionary<string, StoredProcedure> storedProcedures = new ConcurrentDictionary<string, StoredProcedure>(StringComparer.OrdinalIgnoreCase);
        public ConcurrentDictionary<string, StoredFunction> storedFunctions = new ConcurrentDictionary<string, StoredFunction>(StringComparer.OrdinalIgnoreCase);
        public ConcurrentDictionary<string, StoredView> storedViews = new ConcurrentDictionary<string, StoredView>(StringComparer.OrdinalIgnoreCase);
        public ConcurrentDictionary<CacheableFunctionRun, CacheableFunctionResult> cacheableFunctionRuns = new ConcurrentDictionary<CacheableFunctionRun, CacheableFunctionResult>();
        /// <summary>
        /// Held only by save(fileName, token), so two calls of that overload on this instance write
        /// one after the other.
        /// </summary>
        private object SAVE_LOCK = new object();

        /// <summary>
        /// Compiled query classes shared by every database in the process. They are keyed by the
        /// generated source text before the class name is substituted, so queries that generate
        /// identical code reuse one compiled class.
        /// </summary>
        private static ConcurrentDictionary<string, ExecQuery> compiledCode = new ConcurrentDictionary<string, ExecQuery>();
        public static GenericFileIO genericFileIO = new DefaultFileIO();
        /// <summary>
        /// Source of per-instance identifiers, read and advanced under db_lock; the first database
        /// set up gets 100.
        /// </summary>
        private static long db_identifierCounter = 100L;
        /// <summary>
        /// Written first by save and saveTable; load throws NotIRDBFileException when the first int
        /// of a stream differs.
        /// </summary>
        private static int MAGIC_NUM = DBConfig.DB_MAGIC_NUM;
        private static object db_lock = new object();
        private static object compile_lock = new object();
        /// <summary>
        /// Feeds generateClassName. It starts at a random point between 1001 and 101000 and is
        /// advanced under compile_lock.
        /// </summary>
        private static long code_counter = 1001 + new Random().Next(100000);
        public static bool DisableFilteredTables = false;
        public static bool FILTERED_SUBTABLES_DEBUG = false;
        public static int filtered_subtables_rowcutoff = 1000000;
        /// <summary>
        /// Default stream count for the file constructors that take none; load clamps it to between
        /// 1 and the processor count.
        /// </summary>
        public static int lazyLoadConcurrentStreams = 1;
        public static bool disableThreeValueLogic = false;
        /// <summary>
        /// Advanced atomically by getNextTableVersionID, so the first ID handed out is 2.
        /// </summary>
        public static long tableVersionID = 1L;
        public static int MAX_FIELDS_FOR_JOIN = 50;
        public static bool DisableTimers = false;
        public static bool TRACK_COLUMN_COMPILATION_DETAIL = false;
        public static int IO_BUFFER_SIZE = 100064;
        public static bool TRIM_COLUMN_NAMES_WHEN_IMPORTING = true;
        /// <summary>
        /// Bounds the level loop of a recursive WITH in execute(program). When the level counter
        /// reaches it, the statement fails with "Recursion Level exceeded".
        /// </summary>
        public static int MAX_WITH_RECURSION = 1000;
        public static bool DisplayTableNamesToConsoleWhenWriting = true;
        public static bool useOldAppendMethods = false;
        public static bool displayLowLevelSelectQueries = false;
        public static bool DEBUG_LAZYLOAD = false;
        public static bool DEBUG_COMPILATION_METHOD = false;
        public static bool DEBUG_RELOADGC = false;
        public static bool ENABLE_QUERY_OPTIMIZER = false;
        public static bool DEBUG_QUERY_OPTIMIZER = true;
        public static bool RIGHT_TRIM_STRINGS_ON_IMPORT = true;
        public static bool DISPLAY_COLUMN_SORT_TIMINGS = false;
        public static bool ATTACH_CODE_TO_DEBUGTEXT = false;
        public static bool GENERATE_CANCELLATION_TOKEN_CHECKS_INSIDE_LOOPS = true;
        public static bool DEBUG_LOW_LEVEL_QUERY_STATS = false;
        public static bool DEBUG_SQL_STEPS = false;
        public static bool ALLOW_TRI_STATE_WHERE_LOGIC = true;
        /// <summary>
        /// When true, UPDATE writes its new columns into a clone, swaps the clone in and rebuilds
        /// index links to other tables. When false, it replaces columns in the registered table
        /// itself.
        /// </summary>
        public static bool FORCE_NEW_TABLE_AFTER_UPDATE = true;
        public static bool JOIN_COLUMN_CONSTRUCTION = true;
        public static bool DEBUG_IMPORT = false;
        public static bool DEBUG_BALANCE = false;
        public static bool echoQueryCompilationDebug = true;
        /// <summary>
        /// When set, save and load wrap the file stream with its output or input stream. In that
        /// mode save writes no file summary, and load reads with a single stream and no lazy
        /// loading.
        /// </summary>
        public static CustomIO encryptDecypt = null;
        public static Timer limitDict = new Timer("Limit Dict");
        public static UseList useList = UseList.NO;
        public static int ImportTimeout = 900;
        public static int functionTimeout = 60;
        public static int ExportTimeout = 120;
        public static int CombinedColumnTimeout = 1800;
        public static int CombinedColumnRowTaskCutoff = 500000;
        public static bool debugCombinedColumnTask = false;
        public static int IndexCreationTimeout = 900;
        public static int IndexCreationTaskRowCutoff = 500000;
        public static bool debugIndexCreationTask = false;
        public static bool defaultQueriesToNoCache = false;
        /// <summary>
        /// Half the processor count on machines with more than 8 processors, otherwise 0: 16
        /// processors give 8, and 8 processors give 0.
        /// </summary>
        public static int maxCpus = Environment.ProcessorCount > 8 ? Environment.ProcessorCount / 2 : 0;
        public static bool useRoslyn = true;
        public static int LARGE_VALUE_CARDINALITY_CHECK = 1200000;
        public static int LARGE_ROWS_CARDINALITY_CHECK = 1638400;
        public static bool PRESERVE_DECIMAL_DURING_IMPORT = false;
        public static bool PRESERVE_GUID_DURING_IMPORT = false;
        public static string[] monthNames = System.Globalization.DateTimeFormatInfo.InvariantInfo.MonthNames;
        public static bool debugCacheableFunction = true;
        public static bool parallelCompile = true;
        public static Timer loadingTimer = new Timer("Loading");
        public static Timer parsingTimer = new Timer("Parsing");
        public static Timer compilationTimer = new Timer("Compilation");
        public static Timer compilerSetupTimer = new Timer("Compiler Setup");
        public static Timer importCompilationTimer = new Timer("Import Compilation");
        public static Timer importTransferTimer = new Timer("Import Transfer");
        public static Timer indexTimer = new Timer("   Index");
        public static Timer executionTimer = new Timer("Execution");
        public static Timer mainLoopTimer = new Timer("   MainLoop");
        public static Timer processTimer = new Timer("   Process");
        public static Timer reductionTimer = new Timer("   Reduction");
        public static Timer limitTimer = new Timer("   Limit");
        public static Timer sortTimer = new Timer("   Sort");
        public static Timer saveTimer = new Timer("Save");
        public static Timer flushTimer = new Timer("Save-Flush");
        public static Timer saveTableTimer = new Timer("Save-Tables");
        public static Timer loadTimer = new Timer("Load");
        public static TableTimers loadTimers = new TableTimers("Load");
        public static TableTimers saveTimers = new TableTimers("Save");
        public static Timer clusteredIndexTimer = new Timer("ClusteredIndex");
        public static Timer unionAllAppendTimer = new Timer("Union All Append");
        public static Timer withCombineTimer = new Timer("With Combine");
        public static Timer importTableCompileTimer = new Timer("Import Table Compile");
        public static Timer commandTimer = new Timer("Command");
        public static Timer lazyLoadColumnTimer = new Timer("LazyLoad LoadColumn");
        public static Timer lazyLoadSeekTimer = new Timer("LazyLoad Seek");
        public static Timer lazyLoadLockTimer = new Timer("LazyLoad Lock");
        /// <summary>
        /// execute(InMemoryQuery) sets this back to false before every compiled run.
        /// </summary>
        public static bool UseHardCodedClassForDebug = false;
        public static System.Globalization.CultureInfo defaultCulture = System.Globalization.CultureInfo.InvariantCulture;
        public static System.Globalization.CultureInfo defaultCultureDate = System.Globalization.CultureInfo.CurrentCulture;
        /// <summary>
        /// Process-wide string comparison, chosen by setCollation. getCollationName and save
        /// compare sComparer by reference against the StringComparer properties, while the
        /// code-fragment helpers switch on sComparison, so the two must change together, as
        /// setCollation does.
        /// </summary>
        public static StringComparer sComparer = StringComparer.OrdinalIgnoreCase;
        public static StringComparison sComparison = StringComparison.OrdinalIgnoreCase;
        public static bool traceQueryTimes = false;

        /// <summary>
        /// Mirrors BitPack.enableBitPacking. When it is true, execute(InMemoryQuery) puts the
        /// tables used by computed columns of detail (non-aggregate) queries into the tuple list
        /// and switches those output columns to the row method.
        /// </summary>
        public static bool useTuplesForDetailQueries {
            get { return BitPack.enableBitPacking; }
        }

        /// <summary>
        /// Empty database: only the identifier, the optional query cache and the optional query log
        /// are set up.
        /// </summary>
        public InMemoryDatabase() {
            genericSetup();
        }

        /// <summary>
        /// The first call that turns stats on creates statsText, beginning with a start line
        /// stamped with file_created. Later calls do not clear it, so once created the text keeps
        /// collecting table lines on save and flush even if genStats is turned off.
        /// </summary>
        public void setStats(bool genStats) {
            this.genStats = genStats;
            if (genStats && statsText == null) {
                statsText = new StringBuilder();
                statsText.AppendLine("Started at " + file_created.ToString());
                statsText.AppendLine("");
            }
        }

        /// <summary>
        /// True only when the static useList switch is UseList.YES.
        /// </summary>
        public static bool useLists() {
            return useList == UseList.YES;
        }

        public bool isReadOnly() {
            return readOnly;
        }

        public long getDBIdentifier() {
            return this_dbIdentifier;
        }

        /// <summary>
        /// Called by every constructor; the file constructors reach it through load. The identifier
        /// is taken under db_lock so two databases created at once get distinct values. The cache
        /// and the query log are created only when their host settings are positive.
        /// </summary>
        private void genericSetup() {
            lock (db_lock) {
                this_dbIdentifier = db_identifierCounter;
                db_identifierCounter++;
            }
            if (InMemoryDBHost.QueryCacheCount > 0)
                memCache = new MemoryCache("inmemory.net", null);
            if (queryStatsLogSize > 0)
                queryLog = new ConcurrentQueue<QueryStatsEntry>();
        }

        /// <summary>
        /// MemoryCache.Trim takes a percentage, so 100 evicts all entries while leaving the cache
        /// usable. DELETE and UPDATE call this so cached results do not outlive the data they came
        /// from.
        /// </summary>
        public void clearMemCache() {
            if (InMemoryDBHost.QueryCacheCount > 0 && memCache != null)
                memCache.Trim(100);
        }

        /// <summary>
        /// Class names are "Test" followed by getUniqueIDClass, for example "Test1234". The letter
        /// prefix keeps the name a valid C# identifier, which cannot begin with a digit.
        /// </summary>
        public static string generateClassName() {
            return "Test" + getUniqueIDClass().ToString();
        }

        /// <summary>
        /// Sums the per-file table counts rather than the number of files, since one flush can
        /// write many tables; returns 0 when nothing has been flushed.
        /// </summary>
        public int getFlushedTableCount() {
            if (flushedTables == null)
                return 0;
            int count = 0;
            foreach (FlushedTables flushed in flushedTables)
                count += flushed.tables;
            return count;
        }

        /// <summary>
        /// A combiner result counts as one flushed table. When the combine failed, nothing is
        /// recorded and false is returned.
        /// </summary>
        public bool addFlushedTableOnDisk(DiskCombiner diskCombine) {
            if (!diskCombine.success)
                return false;
            FlushedTables flushed = new FlushedTables();
            flushed.fileName = diskCombine.flushedFileName;
            flushed.tables = 1;
            flushed.blockstats = diskCombine.blockStats;
            addFlushedTables(flushed);
            return true;
        }

        public void setTempDB() {
            isTempDB = true;
        }

        /// <summary>
        /// Shares compile_lock with insertion into compiledCode, so a class-name request can wait
        /// behind a cache insert but never receives a repeated value.
        /// </summary>
        public static long getUniqueIDClass() {
            lock (compile_lock) {
                long id = code_counter;
                code_counter++;
                return id;
            }
        }

        /// <summary>
        /// Per-instance counter; its values are unique only within this database.
        /// </summary>
        public long getUniqueIDTable() {
            lock (table_name_lock) {
                long id = tablename_counter;
                tablename_counter++;
                return id;
            }
        }

        /// <summary>
        /// Returns the current value and then advances it, so consecutive calls give 1, 2, 3 and so
        /// on.
        /// </summary>
        public long getNextProgramCounter() {
            lock (programCounter_lock) {
                long counter = programCounter;
                programCounter++;
                return counter;
            }
        }

        /// <summary>
        /// Only permanent tables are reported. Keys are read first and each table fetched again, so
        /// a table dropped in between is skipped instead of failing.
        /// </summary>
        public TempDBStats[] getTempDBStats() {
            List<TempDBStats> stats = new List<TempDBStats>(tableCount);
            InMemoryTable table = null;
            foreach (string name in tables.Keys) {
                if (tables.TryGetValue(name, out table) && table != null && !table.isTempTable) {
                    TempDBStats entry = new TempDBStats();
                    entry.tableName = name;
                    entry.rowsRead = table.rowCount;
                    entry.compileStatus = table.getCompileStatus();
                    stats.Add(entry);
                }
            }
            return stats.ToArray();
        }

        /// <summary>
        /// Copies taken at call time; later adds and drops do not change the returned arrays.
        /// </summary>
        public StoredProcedure[] getProcedures() {
            return new List<StoredProcedure>(storedProcedures.Values).ToArray();
        }

        public StoredFunction[] getFunctions() {
            return new List<StoredFunction>(storedFunctions.Values).ToArray();
        }

        public string[] getViewNames() {
            return new List<string>(storedViews.Keys).ToArray();
        }

        /// <summary>
        /// Lists permanent tables first, then dynamic table names when
        /// InMemoryDBHost.EnableDynamicTables is on. Temp tables, including the collation system
        /// table after a load, are left out.
        /// </summary>
        public string[] getTableNames() {
            List<string> names = new List<string>(tableCount);
            InMemoryTable table = null;
            foreach (string name in tables.Keys) {
                if (tables.TryGetValue(name, out table) && table != null && !table.isTempTable)
                    names.Add(name);
            }
            if (InMemoryDBHost.EnableDynamicTables) {
                foreach (string name in dynamicTables.Keys) {
                    DynamicTable dynamicTable = null;
                    if (dynamicTables.TryGetValue(name, out dynamicTable) && dynamicTable != null)
                        names.Add(name);
                }
            }
            return names.ToArray();
        }

        /// <summary>
        /// Like getTableNames but also includes tables flagged isTempTable.
        /// </summary>
        public string[] getTableNamesIncTemp() {
            List<string> names = new List<string>(tableCount);
            InMemoryTable table = null;
            foreach (string name in tables.Keys) {
                if (tables.TryGetValue(name, out table) && table != null)
                    names.Add(name);
            }
            if (InMemoryDBHost.EnableDynamicTables) {
                foreach (string name in dynamicTables.Keys) {
                    DynamicTable dynamicTable = null;
                    if (dynamicTables.TryGetValue(name, out dynamicTable) && dynamicTable != null)
                        names.Add(name);
                }
            }
            return names.ToArray();
        }

        /// <summary>
        /// Returns null for a null name, because ConcurrentDictionary lookups throw on null keys.
        /// Otherwise it does a case-insensitive lookup that returns null when the name is absent.
        /// </summary>
        public InMemoryTable getTable(string tableName) {
            if (tableName == null)
                return null;
            InMemoryTable table = null;
            tables.TryGetValue(tableName, out table);
            return table;
        }

        /// <summary>
        /// Drops the table and shreds its data.
        /// </summary>
        public bool dropTable(string tableToDrop) {
            return dropTable(tableToDrop, true);
        }

        /// <summary>
        /// Foreign keys and indexes are removed while the table is still registered; then the entry
        /// is removed and its dependent temp tables are dropped. Shredding happens under the
        /// table's updateLock, so it waits for any INSERT, DELETE or UPDATE holding it, and
        /// exceptions from shredding are ignored. Returns false when the name is absent or another
        /// thread removed it first. tableCount changes only when this call did the removal.
        /// </summary>
        public bool dropTable(string tableToDrop, bool shredTable) {
            InMemoryTable table = null;
            if (tables.TryGetValue(tableToDrop, out table)) {
                if (table != null) {
                    table.dropForeignKeys(this);
                    table.removeIndexes(this);
                }
                if (tables.TryRemove(tableToDrop, out table)) {
                    table.dropDependantTempTables(this);
                    try {
                        if (shredTable) {
                            lock (table.updateLock) {
                                table.shredTable();
                            }
                        }
                    } catch (Exception) {
                    }
                    Interlocked.Decrement(ref tableCount);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Swaps newTable in with TryUpdate, which succeeds only if the entry still holds the table
        /// read just before, so a concurrent replacement makes this return false. After a
        /// successful swap, dropForeignKeys, dropDependantTempTables and removeDependentForeignKey
        /// are always called on the old table; its indexes are removed and its data shredded only
        /// when shredTable is true. tableCount is unchanged because the name stays registered.
        /// </summary>
        public bool updateTable(string tableToUpdate, InMemoryTable newTable, bool shredTable) {
            InMemoryTable oldTable = null;
            if (tables.TryGetValue(tableToUpdate, out oldTable)) {
                try {
                    if (tables.TryUpdate(tableToUpdate, newTable, oldTable)) {
                        oldTable.dropForeignKeys(this);
                        oldTable.dropDependantTempTables(this);
                        oldTable.removeDependentForeignKey(this);
                        try {
                            if (shredTable) {
                                oldTable.removeIndexes(this);
                                oldTable.shredTable();
                            }
                        } catch (Exception) {
                        }
                        return true;
                    }
                } catch (Exception) {
                    return false;
                }
            }
            return false;
        }

        public int getTableCount() {
            return tableCount;
        }

        /// <summary>
        /// Adds only when the name is free; an existing table of that name is kept and the new one
        /// is ignored. tableCount rises only when TryAdd actually inserted, so a race between two
        /// adders counts once.
        /// </summary>
        public void add(string tableName, InMemoryTable table) {
            if (!tables.ContainsKey(tableName) && tables.TryAdd(tableName, table))
                Interlocked.Increment(ref tableCount);
        }

        /// <summary>
        /// These add-if-absent helpers leave an existing entry in place. Callers that must report a
        /// duplicate check containsProcedure, containsFunction or containsView first, as
        /// execute(program) does.
        /// </summary>
        public void addDynamicTable(string tableName, DynamicTable table) {
            if (!dynamicTables.ContainsKey(tableName))
                dynamicTables.TryAdd(tableName, table);
        }

        public void addStoredProcedure(string procedureName, StoredProcedure procedure) {
            if (!storedProcedures.ContainsKey(procedureName))
                storedProcedures.TryAdd(procedureName, procedure);
        }

        public void addStoredFunction(string functionName, StoredFunction function) {
            if (!storedFunctions.ContainsKey(functionName))
                storedFunctions.TryAdd(functionName, function);
        }

        public void addStoredView(string viewName, StoredView storedView) {
            if (!storedViews.ContainsKey(viewName))
                storedViews.TryAdd(viewName, storedView);
        }

        public bool containsProcedure(string procedureName) {
            return storedProcedures.ContainsKey(procedureName);
        }

        public bool containsFunction(string functionName) {
            return storedFunctions.ContainsKey(functionName);
        }

        public bool containsView(string viewName) {
            return storedViews.ContainsKey(viewName);
        }

        public StoredProcedure getProcedure(string procedureName) {
            StoredProcedure procedure = null;
            storedProcedures.TryGetValue(procedureName, out procedure);
            return procedure;
        }

        public StoredFunction getFunction(string functionName) {
            StoredFunction function = null;
            storedFunctions.TryGetValue(functionName, out function);
            return function;
        }

        public StoredView getView(string viewName) {
            StoredView view = null;
            storedViews.TryGetValue(viewName, out view);
            return view;
        }

        /// <summary>
        /// Returns false both when the name is absent and when another thread removed it between
        /// the check and TryRemove; the two drop methods below behave the same way.
        /// </summary>
        public bool dropStoredProcedure(string procedureName) {
            if (storedProcedures.ContainsKey(procedureName)) {
                StoredProcedure removed = null;
                if (storedProcedures.TryRemove(procedureName, out removed))
                    return true;
            }
            return false;
        }

        public bool dropStoredFunction(string functionName) {
            if (storedFunctions.ContainsKey(functionName)) {
                StoredFunction removed = null;
                if (storedFunctions.TryRemove(functionName, out removed))
                    return true;
            }
            return false;
        }

        public bool dropStoredView(string viewName) {
            if (storedViews.ContainsKey(viewName)) {
                StoredView removed = null;
                if (storedViews.TryRemove(viewName, out removed))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Builds the table from the connection and SQL through InMemoryTable.genInmemoryTable and
        /// registers it with add, so an existing table of the same name is kept.
        /// </summary>
        public void add(string tableName, System.Data.Common.DbConnection conn, string sql) {
            InMemoryTable table = InMemoryTable.genInmemoryTable(tableName, conn, sql, true);
            add(tableName, table);
        }

        /// <summary>
        /// Both reader overloads build the table from the open reader, and the registration rules
        /// of add apply.
        /// </summary>
        public void add(string tableName, System.Data.Common.DbConnection conn, System.Data.Common.DbDataReader reader) {
            InMemoryTable table = new InMemoryTable(tableName, reader, true);
            add(tableName, table);
        }

        public void add(string tableName, System.Data.Common.DbDataReader reader) {
            InMemoryTable table = new InMemoryTable(tableName, reader, true);
            add(tableName, table);
        }

        /// <summary>
        /// Returns null for a null name or an absent dynamic table.
        /// </summary>
        public DynamicTable getDynamicTable(string tableName) {
            if (tableName == null)
                return null;
            DynamicTable table = null;
            dynamicTables.TryGetValue(tableName, out table);
            return table;
        }

        /// <summary>
        /// Parses SQL text into a program. It returns null on failure, with the error text set in
        /// errors, and records parse time only when parsing succeeds.
        /// </summary>
        public InMemoryProgram parseQuery(string sql, ConcurrentDictionary<string, ImpVar> variables, out string errors, out string debugText, InMemoryProgramContext context) {
            errors = "";
            debugText = "";
            Timer timer = new Timer();
            if (!DisableTimers)
                timer.start();
            if (variables == null)
                variables = new ConcurrentDictionary<string, ImpVar>(StringComparer.OrdinalIgnoreCase);
            try {
                // BailErrorStrategy makes the first syntax error throw a ParseCanceledException
                // instead of recovering. The default listeners are replaced by
                // ThrowingErrorListener, so errors surface as exceptions rather than console
                // output.
                irdbParserParser parser = new irdbParserParser(new CommonTokenStream(new irdbParserLexer(new AntlrInputStream(sql)))) { ErrorHandler = new BailErrorStrategy() };
                parser.RemoveErrorListeners();
                parser.AddErrorListener(ThrowingErrorListener.INSTANCE);
                InMemoryProgram program = parser.parseProgram(variables, context).program;
                if (!DisableTimers) {
                    timer.stop();
                    parsingTimer.addElapsed(timer);
                }
                return program;
            } catch (Exception e) {
                if (e is Antlr4.Runtime.Misc.ParseCanceledException cancelled) {
                    errors = e.Message;
                    if (cancelled.InnerException is InputMismatchException mismatch) {
                        IToken token = mismatch.OffendingToken;
                        errors = errors + " Offending Token = " + token.Text + " at Line " + token.Line.ToString() + " Char " + token.Column.ToString() + ". ";
                    }
                } else if (e is CustomParseException) {
                    errors = e.Message;
                } else {
                    ConLogger.WriteLine(e.ToString());
                }
                if (!DisableTimers)
                    timer.stop();
                return null;
            }
        }

        /// <summary>
        /// Parses a single SELECT rule without variables or context and wraps it with its parameter
        /// count. Unlike parseQuery, the default error listeners stay attached, every failure is
        /// logged and null returned, and parse time is recorded whether or not it succeeded.
        /// </summary>
        public PreparedQuery prepareQuery(string sql) {
            Timer timer = new Timer();
            if (!DisableTimers)
                timer.start();
            try {
                irdbParserParser parser = new irdbParserParser(new CommonTokenStream(new irdbParserLexer(new AntlrInputStream(sql)))) { ErrorHandler = new BailErrorStrategy() };
                QueryList queryList = parser.select(null, null).queryList;
                int paramCount = queryList.countQueryParams();
                PreparedQuery prepared = new PreparedQuery(queryList, paramCount);
                if (!DisableTimers) {
                    timer.stop();
                    parsingTimer.addElapsed(timer);
                }
                return prepared;
            } catch (Exception e) {
                ConLogger.WriteLine(e.ToString());
                if (!DisableTimers) {
                    timer.stop();
                    parsingTimer.addElapsed(timer);
                }
                return null;
            }
        }

        /// <summary>
        /// Returns null when the table is absent; otherwise the table's own column lookup decides.
        /// </summary>
        public InMemoryColumnBase getColumn(string tableName, string columnName) {
            InMemoryTable table = getTable(tableName);
            if (table == null)
                return null;
            return table.getColumn(columnName);
        }

        private InMemoryColumnBase getColumn(QueryField qf) {
            InMemoryTable table = getTable(qf.table);
            if (table == null)
                return null;
            return table.getColumn(qf.field);
        }

        /// <summary>
        /// The overloads below all end in the seven-argument execute. The obsolete ones pass
        /// default(CancellationToken), which can never be cancelled, and those without a
        /// compileResult argument ask for compiled results.
        /// </summary>
        [Obsolete("Please use the version of execute with a CancellationToken")]
        public InMemoryTable execute(string sql) {
            return execute(sql, (ConcurrentDictionary<string, ImpVar>)null, default(CancellationToken));
        }

        public InMemoryTable execute(string sql, CancellationToken token) {
            return execute(sql, (ConcurrentDictionary<string, ImpVar>)null, token);
        }

        [Obsolete("Please use the version of execute with a CancellationToken")]
        public InMemoryTable execute(string sql, ConcurrentDictionary<string, ImpVar> vars) {
            return execute(sql, vars, true, default(CancellationToken));
        }

        public InMemoryTable execute(string sql, ConcurrentDictionary<string, ImpVar> vars, CancellationToken token) {
            return execute(sql, vars, true, token);
        }

        [Obsolete("Please use the version of execute with a CancellationToken")]
        public InMemoryTable execute(string sql, ConcurrentDictionary<string, ImpVar> vars, out string errors) {
            string debugText = null;
            return execute(sql, vars, out errors, out debugText, true, default(CancellationToken));
        }

        public InMemoryTable execute(string sql, ConcurrentDictionary<string, ImpVar> vars, out string errors, CancellationToken token) {
            string debugText = null;
            return execute(sql, vars, out errors, out debugText, true, token);
        }

        [Obsolete("Please use the version of execute with a CancellationToken")]
        public InMemoryTable execute(string sql, bool compileResult) {
            return execute(sql, (ConcurrentDictionary<string, ImpVar>)null, compileResult, default(CancellationToken));
        }

        public InMemoryTable execute(string sql, bool compileResult, CancellationToken token) {
            return execute(sql, (ConcurrentDictionary<string, ImpVar>)null, compileResult, token);
        }

        [Obsolete("Please use the version of execute with a CancellationToken")]
        public InMemoryTable execute(string sql, ConcurrentDictionary<string, ImpVar> vars, bool compileResult) {
            return execute(sql, vars, compileResult, default(CancellationToken));
        }

        /// <summary>
        /// For callers without an error out parameter: on failure the error text is written to
        /// ConLogger and null is returned.
        /// </summary>
        public InMemoryTable execute(string sql, ConcurrentDictionary<string, ImpVar> vars, bool compileResult, CancellationToken token) {
            string errors = "";
            string debugText = "";
            InMemoryTable result = execute(sql, vars, out errors, out debugText, compileResult, token);
            if (result == null)
                ConLogger.WriteLine(errors);
            return result;
        }

        [Obsolete("Please use the version of execute with a CancellationToken")]
        public InMemoryTable execute(string sql, out string errorsOutput, out string debugText) {
            return execute(sql, out errorsOutput, out debugText, default(CancellationToken));
        }

        /// <summary>
        /// With traceQueryTimes on, prints the SQL and its time, then prints and resets the static
        /// timers. The reset replaces timers shared by every database, so concurrent queries lose
        /// their partial totals.
        /// </summary>
        public InMemoryTable execute(string sql, out string errorsOutput, out string debugText, CancellationToken token) {
            if (traceQueryTimes) {
                ConLogger.WriteLine(sql);
                Timer queryTimer = new Timer("Query Time");
                queryTimer.start();
                InMemoryTable result = execute(sql, (ConcurrentDictionary<string, ImpVar>)null, out errorsOutput, out debugText, true, token);
                queryTimer.stop();
                queryTimer.displayTimings();
                DisplayTimings();
                ResetTimings();
                ConLogger.WriteLine("No of Tables: " + tableCount.ToString());
                return result;
            }
            return execute(sql, (ConcurrentDictionary<string, ImpVar>)null, out errorsOutput, out debugText, true, token);
        }

        public InMemoryTable execute(string sql, ConcurrentDictionary<string, ImpVar> vars, out string errorsOutput, out string debugText, CancellationToken token) {
            return execute(sql, vars, out errorsOutput, out debugText, true, token);
        }

        public InMemoryTable executeSP(string spName, ConcurrentDictionary<string, ImpVar> vars, out string errorsOutput, out string debugText, CancellationToken token) {
            return executeSP(spName, vars, out errorsOutput, out debugText, true, token);
        }

        public InMemoryTable execute(string sql, ConcurrentDictionary<string, ImpVar> vars, out string errorsOutput, bool compileResults, CancellationToken token) {
            string debugText = "";
            return execute(sql, vars, out errorsOutput, out debugText, compileResults, token);
        }

        public InMemoryTable execute(string sql, ConcurrentDictionary<string, ImpVar> vars, out string errorsOutput, out string debugText, bool compileResults, CancellationToken token) {
            return execute(sql, vars, out errorsOutput, out debugText, compileResults, (InMemoryProgramContext)null, token);
        }

        /// <summary>
        /// Top-level entry for SQL text. Cancellation and the shredded state are checked before
        /// parsing. The parser works on a copy of the caller's variables, while execution uses vars
        /// itself (or a new dictionary when it is null), so variables set during execution are
        /// visible afterwards to a caller that passed a dictionary. A context is created when none
        /// is given, and only then are its temp tables dropped at the end; nested calls that share
        /// an outer context leave them for the outer run.
        /// </summary>
        public InMemoryTable execute(string sql, ConcurrentDictionary<string, ImpVar> vars, out string errorsOutput, out string debugText, bool compileResults, InMemoryProgramContext originalContext, CancellationToken token) {
            if (token.IsCancellationRequested) {
                errorsOutput = "Operation Cancelled.";
                debugText = "";
                return null;
            }
            InMemoryProgramContext context = originalContext;
            if (context == null)
                context = new InMemoryProgramContext(this, token);
            if (InMemoryDBHost.LogDBExecute) {
                if (currentName.Length > 0)
                    ConLogger.Write("DB " + currentName);
                ConLogger.WriteLine(" " + sql);
            }
            StringBuilder message = new StringBuilder();
            ConcurrentDictionary<string, ImpVar> parseVars = new ConcurrentDictionary<string, ImpVar>(StringComparer.OrdinalIgnoreCase);
            if (vars != null) {
                foreach (KeyValuePair<string, ImpVar> pair in vars)
                    parseVars.TryAdd(pair.Key, pair.Value);
            }
            errorsOutput = "";
            if (isShreaded()) {
                errorsOutput = "Current database has been unloaded. Query Aborted.";
                debugText = "";
                return null;
            }
            InMemoryProgram program = parseQuery(sql, parseVars, out errorsOutput, out debugText, context);
            if (program == null) {
                message.AppendFormat("Failed to Parse Query {0}", sql);
                message.AppendLine();
                message.Append(errorsOutput);
                errorsOutput = message.ToString();
                return null;
            }
            if (vars == null)
                vars = new ConcurrentDictionary<string, ImpVar>(StringComparer.OrdinalIgnoreCase);
            InMemoryTable result = execute(sql, program, vars, out errorsOutput, out debugText, compileResults);
            // RETURN travels up as an error string to stop enclosing statement lists; at this
            // level it means a normal finish, so it is cleared.
            if (string.Equals(errorsOutput, "RETURN"))
                errorsOutput = "";
            if (originalContext == null)
                program.context.dropTempTables(this);
            return result;
        }

        /// <summary>
        /// Runs a stored procedure by name with named argument values. sp_executesql is built in
        /// and is never looked up in storedProcedures; any other name must exist. Either way, a
        /// one-statement program holding an ExecStatement runs through execute(program) under a new
        /// context, whose temp tables are dropped afterwards.
        /// </summary>
        public InMemoryTable executeSP(string spName, ConcurrentDictionary<string, ImpVar> vars, out string errorsOutput, out string debugText, bool compileResults, CancellationToken token) {
            if (token.IsCancellationRequested) {
                errorsOutput = "Operation Cancelled.";
                debugText = "";
                return null;
            }
            if (spName == null || spName.Length == 0) {
                errorsOutput = "Stored Procedure " + spName + " cannot be blank.";
                debugText = "";
                return null;
            }
            // sp_executesql takes its statement and parameters from vars by name; a false return
            // or a non-empty error stops before anything runs.
            if (string.Compare(spName, "sp_executesql", StringComparison.OrdinalIgnoreCase) == 0) {
                ExecStatement execSql = new ExecStatement();
                execSql.setProcedureName(spName);
                if (!execSql.sp_executesql_setVarsByName(vars, this, out errorsOutput, out debugText) || errorsOutput.Length > 0)
                    return null;
                InMemoryProgram sqlProgram = new InMemoryProgram(new InMemoryProgramContext(this, token));
                sqlProgram.addExecStatement(execSql);
                InMemoryTable sqlResult = execute("EXEC " + spName, sqlProgram, (ConcurrentDictionary<string, ImpVar>)null, out errorsOutput, out debugText, compileResults);
                sqlProgram.context.dropTempTables(this);
                return sqlResult;
            }
            if (!containsProcedure(spName)) {
                errorsOutput = "Stored Procedure " + spName + " not found.";
                debugText = "";
                return null;
            }
            if (InMemoryDBHost.LogDBExecute) {
                if (currentName.Length > 0)
                    ConLogger.Write("DB " + currentName);
                ConLogger.WriteLine(" " + spName);
            }
            if (vars == null)
                vars = new ConcurrentDictionary<string, ImpVar>(StringComparer.OrdinalIgnoreCase);
            errorsOutput = "";
            InMemoryProgram program = new InMemoryProgram(new InMemoryProgramContext(this, token));
            ExecStatement exec = new ExecStatement();
            exec.setProcedureName(spName);
            // Arguments are matched to the procedure's declared parameters by name. On failure the
            // new context's temp tables are dropped before null is returned.
            if (!exec.setVarsByName(vars, storedProcedures[spName], this, out errorsOutput, out debugText, token) || errorsOutput.Length > 0) {
                program.context.dropTempTables(this);
                return null;
            }
            program.addExecStatement(exec);
            InMemoryTable result = execute("EXEC " + spName, program, (ConcurrentDictionary<string, ImpVar>)null, out errorsOutput, out debugText, compileResults);
            program.context.dropTempTables(this);
            return result;
        }

        /// <summary>
        /// Interprets a parsed program. Each statement runs in order and leaves its output in
        /// result. The loop stops at the first statement that leaves result null or errorsOutput
        /// non-empty, and the last result is returned. RETURN, BREAK and CONTINUE are signalled by
        /// setting errorsOutput to that word, which ends this statement list and is read by the
        /// enclosing WHILE, EXEC or top-level caller. In read-only mode, statements that change
        /// tables or definitions are refused, except CREATE PROCEDURE, FUNCTION and VIEW while
        /// bypassReadOnlyWhenOpening is set, and UPDATE of tables the context marks updateable.
        /// </summary>
        public InMemoryTable execute(string sql, InMemoryProgram program, ConcurrentDictionary<string, ImpVar> vars, out string errorsOutput, out string debugText, bool compileResults) {
            errorsOutput = "";
            debugText = "";
            InMemoryTable result = null;
            InMemoryProgramContext context = program.context;
            CancellationToken token = context.token;
            long stepNumber = 0L;
            long startTicks = 0L;
            long stepTicks = 0L;
            if (DEBUG_SQL_STEPS)
                startTicks = Stopwatch.GetTimestamp();
            foreach (InMemoryStatement statement in program.statements) {
                if (DEBUG_SQL_STEPS) {
                    stepNumber++;
                    stepTicks = Stopwatch.GetTimestamp();
                    ConLogger.WriteLine(stepNumber.ToString() + " " + (stepTicks - startTicks).ToString() + " Begin Step " + statement.getStatementType().ToString());
                    ConLogger.WriteLine(statement.ToString());
                }
                // Cancellation is checked before every statement, so long scripts stop between
                // steps.
                if (token.IsCancellationRequested) {
                    errorsOutput = "Operation Cancelled.";
                    debugText = "";
                    return null;
                }
                // Debug stepping. In auto-callback mode the handler sees every statement.
                // Otherwise stepCount counts statements down and the handler is called when it
                // reaches zero; a positive return re-arms it. With stepCount 3, this statement
                // takes it to 2, the next to 1, and the handler is called before the statement
                // after that.
                if (breakpointHandler != null) {
                    if (breakpointHandler.autoCallback()) {
                        breakpointHandler.handleBreakpoint(this, context, vars, statement);
                    } else if (context.stepCount > 0) {
                        context.stepCount--;
                        if (context.stepCount == 0 && breakpointHandler != null) {
                            int nextSteps = breakpointHandler.handleBreakpoint(this, context, vars, statement);
                            if (nextSteps > 0)
                                context.stepCount = nextSteps;
                        }
                    }
                }
                // A BREAKPOINT statement does nothing when there is no handler or the handler is
                // in auto mode (it already ran above); the continue also skips the
                // end-of-statement work. In manual mode the handler is called here and may start
                // stepping. The statement then matches no branch below, so result keeps the
                // previous statement's value.
                if (statement.statementType == StatementType.BREAKPOINT) {
                    if (isReadOnly()) {
                        errorsOutput = "Database is in read only mode. BREAKPOINT command cannot be executed.";
                        return null;
                    }
                    if (breakpointHandler == null || breakpointHandler.autoCallback())
                        continue;
                    int steps = breakpointHandler.handleBreakpoint(this, context, vars, statement);
                    if (steps > 0)
                        context.stepCount = steps;
                }
                if (isShreaded()) {
                    errorsOutput = "Database has been unloaded. Query Aborted.";
                    debugText = "";
                    return null;
                }
                // Exposes the previous statement's result to this one before its variables are
                // substituted.
                context.previousStepTable = result;
                // Variable references in the statement are replaced with current values from vars;
                // a failure ends the program with that error.
                if (!statement.substituteVars(this, context, vars, out errorsOutput)) {
                    debugText = "";
                    return null;
                }
                bool skipWithClear = false;
                if (statement.statementType == StatementType.SELECT) {
                    // SELECT: the program.queryLimit set by an earlier SET QUERYLIMIT is applied
                    // when the query list is taken. Work continues on a clone, so WITH-table
                    // substitution, view substitution and subquery compilation change only the
                    // copy.
                    QueryList queryList = statement.getSelectStatement(program.queryLimit);
                    // SELECT INTO is refused in read-only mode before any work is done.
                    if (queryList.getIntoTable() != null && isReadOnly()) {
                        errorsOutput = "Database is in read only mode. SELECT INTO command cannot be executed.";
                        return null;
                    }
                    queryList = QueryList.Clone(queryList);
                    queryList.substituteWithTables(context);
                    queryList.substituteViews(storedViews);
                    errorsOutput = queryList.compileSubqueries(this, out debugText, token);
                    if (errorsOutput.Length > 0)
                        return null;
                    // A null result ends the program with whatever error the query set. INTO and
                    // variable assignment are handled only when compileResults is true.
                    result = execute(queryList, sql, out errorsOutput, out debugText, compileResults, token);
                    if (result == null)
                        break;
                    if (compileResults) {
                        // SELECT INTO registers the result under the target name and hands it to
                        // the context's addTableToDrop. The result is then replaced by a
                        // rows_effected table holding the row count. An existing table or view
                        // with that name is an error.
                        if (queryList.getIntoTable() != null) {
                            string intoTable = queryList.getIntoTable();
                            if (getTable(intoTable) == null) {
                                if (containsView(intoTable)) {
                                    errorsOutput = "Cannot add table " + intoTable + ". It is being used as a view.";
                                    result = null;
                                } else {
                                    result.setTableName(intoTable);
                                    add(intoTable, result);
                                    program.context.addTableToDrop(intoTable, result);
                                    result = new InMemoryTable("rows_effected", result.rowCount, true);
                                    result.cachable = false;
                                }
                            } else {
                                errorsOutput = "Cannot add table " + intoTable + ". It already exists.";
                                result = null;
                            }
                        }
                        // Assigning columns to variables is allowed only for a single query, not
                        // one combined by UNION, EXCEPT or INTERSECT. setDestVariables returns how
                        // many variables were set, which is reported in a vars_set table; a
                        // negative count or an error fails the statement.
                        if (queryList.containsDestVariables()) {
                            if (queryList.getQueryCount() != 1) {
                                errorsOutput = "Cannot assign variables in a SELECT, when that SELECT is part of a QUERY with a UNION, EXCEPT, or INTERSECT operator.";
                                result = null;
                            } else {
                                int varsSet = queryList.setDestVariables(result, vars, out errorsOutput);
                                if (varsSet < 0 || errorsOutput.Length > 0) {
                                    result = null;
                                } else {
                                    result = new InMemoryTable("vars_set", varsSet, true);
                                    result.cachable = false;
                                }
                            }
                        }
                    }
                } else if (statement.statementType == StatementType.WITH) {
                    // WITH: the anchor (non-recursive) part runs first and is stored under a
                    // generated temp name that the context maps from the WITH name, so later
                    // references resolve to it.
                    WithStatement withStatement = statement.getWithStatement();
                    string withName = withStatement.tableName;
                    string tempName = generateTempTableName();
                    QueryList withQuery = withStatement.queryList;
                    withQuery.substituteWithTables(context);
                    withQuery.substituteViews(storedViews);
                    QueryList anchorQuery = withQuery.getNonRecursiveQueryList();
                    errorsOutput = anchorQuery.compileSubqueries(this, out debugText, token);
                    if (errorsOutput.Length > 0)
                        return null;
                    InMemoryTable withTable = execute(anchorQuery, anchorQuery.ToString(), out errorsOutput, out debugText, true, token);
                    if (withTable == null)
                        break;
                    context.addWithTable(withName, tempName);
                    withTable.setTableName(tempName);
                    add(tempName, withTable);
                    int withRows = withTable.rowCount;
                    int level = 0;
                    // A recursive WITH has more queries than its anchor. Each level copies the
                    // current working table into the private recursionDB as baseTable0, baseTable1
                    // and so on, adds a SELECT * of that copy to unionQuery, and runs the
                    // recursive part against tempName, which holds only the previous level. A
                    // level that returns no rows ends the loop, and the union of all copies
                    // becomes the WITH table. For a 1-row anchor whose next level returns 2 rows
                    // and then none, the combined table has 3 rows.
                    if (anchorQuery.getQueryCount() != withQuery.getQueryCount()) {
                        QueryList unionQuery = new QueryList();
                        InMemoryDatabase recursionDB = new InMemoryDatabase();
                        while (level <= MAX_WITH_RECURSION) {
                            // The working table is fully loaded before it is cloned into
                            // recursionDB.
                            withTable.makeSureTableIsLoaded(this);
                            InMemoryTable levelTable = InMemoryTable.Clone(withTable);
                            string levelName = "baseTable" + level.ToString();
                            levelTable.setTableName(levelName);
                            recursionDB.add(levelName, levelTable);
                            InMemoryQuery levelQuery = new InMemoryQuery();
                            Expression selectAll = new Expression();
                            selectAll.setSelectAll();
                            SelectColumn selectColumn = new SelectColumn();
                            selectColumn.setSimpleExpression(selectAll);
                            levelQuery.addColumn(selectColumn);
                            QueryTable levelSource = new QueryTable();
                            levelSource.setTableName(levelName);
                            levelQuery.addTable(levelSource);
                            unionQuery.addQuery(levelQuery);
                            level++;
                            QueryList recursiveQuery = new QueryList();
                            recursiveQuery.addRecursiveQueries(withQuery);
                            recursiveQuery.substituteWithTables(context);
                            errorsOutput = recursiveQuery.compileSubqueries(this, out debugText, token);
                            if (errorsOutput.Length > 0) {
                                dropTable(tempName);
                                return null;
                            }
                            // The new level takes tempName, and the previous level is unregistered
                            // without shredding, since its copy in recursionDB was cloned from it.
                            // The new level is registered only when it has rows, so an empty final
                            // level is never added.
                            withTable = execute(recursiveQuery, recursiveQuery.ToString(), out errorsOutput, out debugText, true, token);
                            if (withTable == null) {
                                dropTable(tempName);
                                return null;
                            }
                            withTable.setTableName(tempName);
                            dropTable(tempName, false);
                            if (withTable.rowCount == 0)
                                break;
                            add(tempName, withTable);
                        }
                        // Reaching the level limit is an error, and the working table is dropped.
                        if (level >= MAX_WITH_RECURSION) {
                            errorsOutput = "Recursion Level exceeded";
                            dropTable(tempName);
                            return null;
                        }
                        // The last level is unregistered before the union runs in recursionDB; the
                        // combined table then takes tempName, and its row count is reported.
                        dropTable(tempName, false);
                        if (!DisableTimers)
                            withCombineTimer.start();
                        errorsOutput = unionQuery.compileSubqueries(recursionDB, out debugText, token);
                        if (errorsOutput.Length > 0) {
                            if (!DisableTimers)
                                withCombineTimer.stop();
                            return null;
                        }
                        InMemoryTable combined = recursionDB.execute(unionQuery, unionQuery.ToString(), out errorsOutput, out debugText, true, token);
                        if (combined == null) {
                            if (!DisableTimers)
                                withCombineTimer.stop();
                            break;
                        }
                        combined.setTableName(tempName);
                        add(tempName, combined);
                        withRows = combined.rowCount;
                        if (!DisableTimers)
                            withCombineTimer.stop();
                    }
                    // WITH reports its row count in a rows_effected table. WITH is exempt from the
                    // clearWithContext call at the end of each statement, so the following
                    // statement can still read it.
                    result = new InMemoryTable("rows_effected", withRows, true);
                    result.cachable = false;
                } else if (statement.statementType == StatementType.DROPTABLE) {
                    // DROP TABLE drops and shreds the table; an absent name is an error.
                    if (isReadOnly()) {
                        errorsOutput = "Database is in read only mode. DROP TABLE command cannot be executed.";
                        return null;
                    }
                    string dropName = statement.getDropTableStatement();
                    if (dropTable(dropName)) {
                        result = new InMemoryTable("tables_dropped", 1, true);
                        result.cachable = false;
                    } else {
                        errorsOutput = "Cannot drop table " + dropName + ". It doesn't exist.";
                        result = null;
                    }
                } else if (statement.statementType == StatementType.CREATE_PROCEDURE) {
                    // CREATE PROCEDURE, FUNCTION and VIEW also run in read-only mode while
                    // bypassReadOnlyWhenOpening is set; load sets it around restoring saved
                    // procedures, views and functions.
                    if (isReadOnly() && !bypassReadOnlyWhenOpening) {
                        errorsOutput = "Database is in read only mode. CREATE PROCEDURE command cannot be executed.";
                        return null;
                    }
                    StoredProcedure procedure = statement.getStoredProcedure();
                    // The built-in name sp_executesql is treated as already existing, so no user
                    // procedure can take it.
                    if (containsProcedure(procedure.procedureName) || string.Compare(procedure.procedureName, "sp_executesql", StringComparison.OrdinalIgnoreCase) == 0) {
                        errorsOutput = "Stored procedure " + procedure.procedureName + " already exists and cannot be recreated.";
                        result = null;
                    } else {
                        addStoredProcedure(procedure.procedureName, procedure);
                        result = new InMemoryTable("procedures_added", 1, true);
                        result.cachable = false;
                    }
                } else if (statement.statementType == StatementType.CREATE_CLUSTERED_INDEX) {
                    if (isReadOnly()) {
                        errorsOutput = "Database is in read only mode. CREATE CLUSETERED INDEX command cannot be executed.";
                        return null;
                    }
                    // The clustered-index statement builds its own result table and error text.
                    result = statement.getCreateClusteredIndexStatement().create(this, out errorsOutput);
                } else if (statement.statementType == StatementType.CREATE_FUNCTION) {
                    if (isReadOnly() && !bypassReadOnlyWhenOpening) {
                        errorsOutput = "Database is in read only mode. CREATE FUNCTION command cannot be executed.";
                        return null;
                    }
                    StoredFunction function = statement.getStoredFunction();
                    if (containsFunction(function.functionName)) {
                        errorsOutput = "User Defined Function " + function.functionName + " already exists and cannot be recreated.";
                        result = null;
                    } else {
                        addStoredFunction(function.functionName, function);
                        result = new InMemoryTable("functions_added", 1, true);
                        result.cachable = false;
                    }
                } else if (statement.statementType == StatementType.CREATE_VIEW) {
                    if (isReadOnly() && !bypassReadOnlyWhenOpening) {
                        errorsOutput = "Database is in read only mode. CREATE VIEW command cannot be executed.";
                        return null;
                    }
                    // A view is refused when a view or table already has its name. Its schema is
                    // computed now, so a definition that cannot be resolved fails at creation.
                    // Partitioned views must also pass enforcePartitionLogic.
                    StoredView view = statement.getStoredView();
                    if (containsView(view.viewName)) {
                        errorsOutput = "View " + view.viewName + " already exists and cannot be recreated.";
                        result = null;
                    } else if (getTable(view.viewName) != null) {
                        errorsOutput = "Table " + view.viewName + " already exists and a view cannot be created with the same name.";
                        result = null;
                    } else {
                        InMemoryTable schema = view.getSchemaTable(this, out errorsOutput, out debugText, token);
                        if (schema == null || errorsOutput.Length > 0) {
                            result = null;
                        } else {
                            if (view.partitioned) {
                                if (!view.enforcePartitionLogic(this, schema, out errorsOutput) || errorsOutput.Length > 0)
                                    return null;
                            }
                            addStoredView(view.viewName, view);
                            result = new InMemoryTable("views_added", 1, true);
                            result.cachable = false;
                        }
                    }
                } else if (statement.statementType == StatementType.CREATE_TABLE) {
                    // CREATE TABLE registers the table built by the parser and also hands it to
                    // the context's addTableToDrop. A name already used by a table or view is
                    // refused.
                    if (isReadOnly()) {
                        errorsOutput = "Database is in read only mode. CREATE TABLE command cannot be executed.";
                        return null;
                    }
                    CreateTableStatement create = statement.getCreateTableStatement();
                    string createName = create.tableName;
                    if (getTable(createName) != null) {
                        errorsOutput = "Table " + createName + " already exists. Cannot create a table that already exists";
                        return null;
                    }
                    if (containsView(createName)) {
                        errorsOutput = "View " + createName + " already exists. Cannot create a table with the same name of a view.";
                        return null;
                    }
                    add(createName, create.table);
                    context.addTableToDrop(createName, create.table);
                    result = new InMemoryTable("tables_added", 1, true);
                    result.cachable = false;
                } else if (statement.statementType == StatementType.COLUMNIZE) {
                    // COLUMNIZE compiles an existing table in place.
                    if (isReadOnly()) {
                        errorsOutput = "Database is in read only mode. COLUMNIZE command cannot be executed.";
                        return null;
                    }
                    string columnizeName = statement.getColumnizeStatement().tableName;
                    InMemoryTable columnizeTable = getTable(columnizeName);
                    if (columnizeTable == null) {
                        errorsOutput = "Table " + columnizeName + " doesn't exist. Cannot columnize a table that doesn't exist.";
                        return null;
                    }
                    columnizeTable.compileTable();
                    result = new InMemoryTable("tables_columnized", 1, true);
                    result.cachable = false;
                } else if (statement.statementType == StatementType.INSERT) {
                    // INSERT: resetColumns prepares the column list first. With VALUES, column and
                    // value counts must match, and each value expression is evaluated into a
                    // variable typed from the target column's base type, so conversion happens
                    // before any lock is taken.
                    if (isReadOnly()) {
                        errorsOutput = "Database is in read only mode. INSERT command cannot be executed.";
                        return null;
                    }
                    InsertStatement insert = statement.getInsertStatement();
                    if (!insert.resetColumns(this, out errorsOutput)) {
                        result = null;
                    } else {
                        List<string> insertColumns = insert.columns;
                        List<Expression> insertValues = insert.values;
                        QueryList insertQuery = insert.queryList;
                        string insertName = insert.tableName;
                        InMemoryTable insertTable = getTable(insertName);
                        if (insertTable == null) {
                            errorsOutput = "Could not find table " + insertName + " in INSERT INTO command.";
                            return null;
                        }
                        if (insertQuery == null) {
                            if (insertColumns.Count != insertValues.Count) {
                                errorsOutput = "INSERT INTO command has a mismatched number of columns and values.";
                                return null;
                            }
                            List<ImpVar> rowValues = new List<ImpVar>();
                            for (int col = 0; col < insertColumns.Count; col++) {
                                string columnName = insertColumns[col];
                                InMemoryColumnBase column = insertTable.getColumn(columnName);
                                if (column == null) {
                                    errorsOutput = "Could not find column " + columnName + " in Insert Statement";
                                    return null;
                                }
                                ImpVar value = Extensions.constructImpVar(column.getBaseExpData());
                                SetStatement setValue = new SetStatement(null, insertValues[col]);
                                if (!setValue.execute(this, vars, out errorsOutput, out debugText, value, token) || errorsOutput.Length > 0)
                                    return null;
                                rowValues.Add(value);
                            }
                            bool decompileFailed = false;
                            lock (insertTable.updateLock) {
                                insertTable = getTable(insertName);
                                if (insertTable.isCompiled) {
                                    InMemoryTable decompiled = InMemoryTable.decompileTable(insertTable, token);
                                    if (decompiled == null) {
                                        errorsOutput = "Error Decompiling Table " + insertName + ".";
                                        decompileFailed = true;
                                    } else {
                                        decompiled.setTableName(insertName);
                                        decompiled.isTempTable = insertTable.isTempTable;
                                        decompiled.updateLock = insertTable.updateLock;
                                        updateTable(insertName, decompiled, false);
                                        insertTable = decompiled;
                                    }
                                }
                                if (!decompileFailed)
                                    insertTable.add(this, insertColumns, rowValues, out errorsOutput, token);
                            }
                            if (decompileFailed) {
                                result = null;
                                skipWithClear = true;
                            } else {
                                if (errorsOutput.Length > 0)
                                    return null;
                                result = new InMemoryTable("rows_added", 1, true);
                                result.cachable = false;
                            }
                        } else {
                            // INSERT ... SELECT runs entirely under the target's updateLock and
                            // reports the inserted row count.
                            int rowsInserted = 0;
                            bool inserted = false;
                            lock (insertTable.updateLock) {
                                inserted = insert.execute(this, program.context, vars, out errorsOutput, out debugText, out rowsInserted);
                            }
                            if (errorsOutput.Length > 0 || !inserted) {
                                result = null;
                            } else {
                                result = new InMemoryTable("rows_inserted", rowsInserted, true);
                                result.cachable = false;
                            }
                        }
                    }
                } else if (statement.statementType == StatementType.DROP_PROCEDURE) {
                    if (isReadOnly()) {
                        errorsOutput = "Database is in read only mode. DROP PROCEDURE command cannot be executed.";
                        return null;
                    }
                    // DROP TABLE, PROCEDURE, FUNCTION and VIEW all take their name from
                    // getDropTableStatement. sp_executesql is built in and cannot be dropped.
                    string procedureName = statement.getDropTableStatement();
                    if (string.Compare(procedureName, "sp_executesql", StringComparison.OrdinalIgnoreCase) == 0) {
                        errorsOutput = "Cannot drop procedure sp_executesql. It is a built in procedure which cannot be dropped.";
                        result = null;
                    } else if (dropStoredProcedure(procedureName)) {
                        result = new InMemoryTable("procedures_dropped", 1, true);
                        result.cachable = false;
                    } else {
                        errorsOutput = "Cannot drop procedure " + procedureName + ". It doesn't exist.";
                        result = null;
                    }
                } else if (statement.statementType == StatementType.DROP_FUNCTION) {
                    if (isReadOnly()) {
                        errorsOutput = "Database is in read only mode. DROP FUNCTION command cannot be executed.";
                        return null;
                    }
                    string functionName = statement.getDropTableStatement();
                    if (dropStoredFunction(functionName)) {
                        result = new InMemoryTable("functions_dropped", 1, true);
                        result.cachable = false;
                    } else {
                        errorsOutput = "Cannot drop function " + functionName + ". It doesn't exist.";
                        result = null;
                    }
                } else if (statement.statementType == StatementType.DROP_VIEW) {
                    if (isReadOnly()) {
                        errorsOutput = "Database is in read only mode. DROP VIEW command cannot be executed.";
                        return null;
                    }
                    string viewName = statement.getDropTableStatement();
                    if (dropStoredView(viewName)) {
                        result = new InMemoryTable("views_dropped", 1, true);
                        result.cachable = false;
                    } else {
                        errorsOutput = "Cannot drop view " + viewName + ". It doesn't exist.";
                        result = null;
                    }
                } else if (statement.statementType == StatementType.EXEC_DYNAMIC_PROCEDURE) {
                    // Dynamic EXEC evaluates the expression to a string and runs it as a new
                    // script with an empty variable dictionary, so the caller's variables are not
                    // visible inside. It shares this program's context, so its temp tables stay
                    // until the outer run ends. A null string is an error.
                    ExecDynamicStatement dynamicExec = statement.getExecDynamicStatement();
                    ImpVariable<string> sqlText = new ImpVariable<string>();
                    sqlText.setValue("");
                    SetStatement setSql = new SetStatement(null, dynamicExec.expression);
                    if (setSql.execute(this, vars, out errorsOutput, out debugText, (ImpVar)sqlText, token)) {
                        string dynamicSql = (string)sqlText.getValue();
                        if (dynamicSql == null) {
                            errorsOutput = "Cannot run EXEC on a null string.";
                            result = null;
                        } else {
                            ConcurrentDictionary<string, ImpVar> dynamicVars = new ConcurrentDictionary<string, ImpVar>(StringComparer.OrdinalIgnoreCase);
                            result = execute(dynamicSql, dynamicVars, out errorsOutput, out debugText, compileResults, program.context, context.token);
                            if (result != null)
                                result.cachable = false;
                        }
                    } else {
                        result = null;
                    }
                } else if (statement.statementType == StatementType.IF) {
                    // IF evaluates the condition into a bool and runs the chosen branch with the
                    // same variables, so assignments persist. With a false condition, no ELSE and
                    // no earlier result, an if_statement placeholder keeps the loop going. A
                    // control word set inside the branch stays in errorsOutput and ends this list
                    // too.
                    IfStatement ifStatement = statement.getIfStatement();
                    ImpVariable<bool> condition = new ImpVariable<bool>();
                    if (ifStatement.execute(this, vars, out errorsOutput, out debugText, condition, token)) {
                        if ((bool)condition.getValue()) {
                            result = execute("", ifStatement.trueProgram, vars, out errorsOutput, out debugText, compileResults);
                            if (result != null)
                                result.cachable = false;
                        } else if (ifStatement.falseProgram != null) {
                            result = execute("", ifStatement.falseProgram, vars, out errorsOutput, out debugText, compileResults);
                            if (result != null)
                                result.cachable = false;
                        } else if (result == null) {
                            result = new InMemoryTable("if_statement", 1, true);
                            result.cachable = false;
                        }
                    } else {
                        result = null;
                    }
                } else if (statement.statementType == StatementType.TRY_CATCH) {
                    // TRY/CATCH: any error text from the try block other than the three control
                    // words is discarded, and the catch block runs instead; control words pass
                    // through. A try block that returns null without error text does not reach the
                    // catch and ends the program.
                    TryCatchStatement tryCatch = statement.getTryCatchStatement();
                    result = execute("", tryCatch.tryProgram, vars, out errorsOutput, out debugText, compileResults);
                    if (errorsOutput.Length > 0 && !string.Equals(errorsOutput, "RETURN") && !string.Equals(errorsOutput, "BREAK") && !string.Equals(errorsOutput, "CONTINUE")) {
                        errorsOutput = "";
                        result = execute("", tryCatch.catchProgram, vars, out errorsOutput, out debugText, compileResults);
                    }
                } else if (statement.statementType == StatementType.CONTINUE) {
                    // CONTINUE and BREAK only set the control word and leave this statement list;
                    // the WHILE that ran the list decides what they mean.
                    errorsOutput = "CONTINUE";
                    break;
                } else if (statement.statementType == StatementType.BREAK) {
                    errorsOutput = "BREAK";
                    break;
                } else if (statement.statementType == StatementType.RETURN) {
                    // RETURN without a value stops with the RETURN word, supplying a placeholder
                    // when nothing has run yet. With a value, the expression is evaluated into a
                    // variable of the context's declared return type and stored in
                    // context.returnValue.
                    ReturnStatement returnStatement = statement.getReturnStatement();
                    if (returnStatement.expression == null) {
                        errorsOutput = "RETURN";
                        if (result == null) {
                            result = new InMemoryTable("return_processed", 1, true);
                            result.cachable = false;
                        }
                        break;
                    }
                    SetStatement setReturn = new SetStatement(null, returnStatement.expression);
                    ImpVar returnValue = ImpVarUtil.declare(context.returnType);
                    if (setReturn.execute(this, vars, out errorsOutput, out debugText, returnValue, token)) {
                        errorsOutput = "RETURN";
                        context.returnValue = returnValue;
                        result = new InMemoryTable("function_processed", 1, true);
                        result.cachable = false;
                        break;
                    }
                    result = null;
                    break;
                } else if (statement.statementType == StatementType.PRINT) {
                    // PRINT writes the value, or an empty line for NULL, to ConLogger. It becomes
                    // the result only when no earlier statement produced one, and unlike most
                    // placeholders it stays cachable.
                    PrintStatement print = statement.getPrintStatement();
                    SetStatement setPrint = new SetStatement(null, print.expression);
                    ImpVar printValue = ImpVarUtil.declare(ImpDataTypes.STRING);
                    if (!setPrint.execute(this, vars, out errorsOutput, out debugText, printValue, token)) {
                        result = null;
                        break;
                    }
                    string printed = "";
                    if (printValue.isNull()) {
                        ConLogger.WriteLine("");
                    } else {
                        printed = printValue.getValue().ToString();
                        ConLogger.WriteLine(printed);
                    }
                    if (result == null) {
                        result = InMemoryTable.constructString("Print Result", printed, true);
                        result.cachable = true;
                    }
                } else if (statement.statementType == StatementType.WHILE) {
                    // WHILE clones the loop statement for this context on each pass, evaluates its
                    // condition and stops on NULL or false. The body runs with the same variables.
                    // CONTINUE is cleared and the next pass begins; BREAK is cleared and the loop
                    // ends; RETURN ends the loop and stays set, so enclosing lists stop too. Any
                    // other error or a null body result also ends the loop. Cancellation is
                    // checked before every pass.
                    while (true) {
                        if (token.IsCancellationRequested) {
                            errorsOutput = "Operation Cancelled.";
                            debugText = "";
                            return null;
                        }
                        WhileStatement loop = WhileStatement.Clone(statement.getWhileStatement(), context);
                        ImpVariable<bool> loopCondition = new ImpVariable<bool>();
                        if (!loop.execute(this, vars, out errorsOutput, out debugText, loopCondition, token)) {
                            result = null;
                            break;
                        }
                        if (loopCondition.isNull() || !(bool)loopCondition.getValue()) {
                            if (result == null) {
                                result = new InMemoryTable("While Loop", 1, true);
                                result.cachable = true;
                            }
                            break;
                        }
                        result = execute("", loop.program, vars, out errorsOutput, out debugText, compileResults);
                        if (errorsOutput.Length > 0) {
                            if (string.Equals(errorsOutput, "CONTINUE")) {
                                errorsOutput = "";
                                continue;
                            }
                            if (string.Equals(errorsOutput, "RETURN"))
                                break;
                            if (string.Equals(errorsOutput, "BREAK")) {
                                errorsOutput = "";
                                break;
                            }
                        }
                        if (result != null)
                            result.cachable = false;
                        if (result == null || errorsOutput.Length > 0)
                            break;
                    }
                    // A loop that ended without an error and without a result, for example when
                    // the body hit BREAK before producing one, gets a placeholder so the program
                    // continues.
                    if (result == null && errorsOutput.Length == 0) {
                        result = new InMemoryTable("While Loop Run", 1, true);
                        result.cachable = true;
                    }
                } else if (statement.statementType == StatementType.EXEC_PROCEDURE) {
                    // EXEC of a stored procedure. With positional arguments (SP_VARS), passing
                    // more arguments than declared parameters is an error, and setVars binds the
                    // values into the procedure's variable set. With SP_DICT, the parameter
                    // dictionary is passed as the variable set.
                    ExecStatement exec = statement.getExecStatement();
                    string execName = exec.procedureName;
                    if (string.Compare(execName, "sp_executesql", StringComparison.OrdinalIgnoreCase) == 0) {
                        result = exec.sp_executesql(this, vars, out errorsOutput, out debugText, program.context);
                        if (result != null)
                            result.cachable = false;
                    } else if (containsProcedure(execName)) {
                        StoredProcedure procedure = getProcedure(execName);
                        if (procedure == null) {
                            errorsOutput = "Cannot find procedure " + execName + ". It doesn't exist.";
                            result = null;
                        } else if (exec.type == ExecStatementType.SP_VARS) {
                            if (procedure.getVarCount() < exec.getVarCount()) {
                                errorsOutput = "Stored Procedure " + execName + " requires at most " + procedure.getVarCount().ToString() + " parameters.";
                                result = null;
                            } else {
                                ConcurrentDictionary<string, ImpVar> procedureVars = procedure.getVars();
                                bool varsSet = exec.setVars(procedureVars, procedure, this, context, out errorsOutput, out debugText, vars);
                                if (errorsOutput.Length > 0 || !varsSet) {
                                    result = null;
                                } else {
                                    // A procedure that may create temp tables is run again from
                                    // its body text through the string execute with the shared
                                    // context. Otherwise a clone of its parsed program runs with
                                    // this context.
                                    if (procedure.couldContainTempTables)
                                        result = execute(procedure.bodyText, procedureVars, out errorsOutput, out debugText, compileResults, context, context.token);
                                    else
                                        result = execute(sql, InMemoryProgram.Clone(procedure.program, context), procedureVars, out errorsOutput, out debugText, compileResults);
                                    if (result != null)
                                        result.cachable = false;
                                }
                            }
                        } else if (exec.type == ExecStatementType.SP_DICT) {
                            if (procedure.couldContainTempTables)
                                result = execute(procedure.bodyText, exec.getParamDict(), out errorsOutput, out debugText, compileResults, context, context.token);
                            else
                                result = execute(sql, InMemoryProgram.Clone(procedure.program, context), exec.getParamDict(), out errorsOutput, out debugText, compileResults);
                            if (result != null)
                                result.cachable = false;
                        } else {
                            throw new Exception("ExecStatementType not supported");
                        }
                    } else {
                        errorsOutput = "Cannot find procedure " + execName + ". It doesn't exist.";
                        result = null;
                    }
                    // RETURN ends only the procedure, so it is cleared before the caller
                    // continues.
                    if (string.Equals(errorsOutput, "RETURN"))
                        errorsOutput = "";
                } else if (statement.statementType == StatementType.SET_QUERYLOG) {
                    if (isReadOnly()) {
                        errorsOutput = "Database is in read only mode. SET QUERYLOG command cannot be executed.";
                        return null;
                    }
                    // SET QUERYLOG resizes or disables this database's query statistics log.
                    setQueryStatsLogSize(statement.param_int);
                    result = new InMemoryTable("variables_set", 1, true);
                    result.cachable = false;
                } else if (statement.statementType == StatementType.SET_CALENDARWEEKRULE) {
                    if (isReadOnly()) {
                        errorsOutput = "Database is in read only mode. SET CALENDARWEEKRULE command cannot be executed.";
                        return null;
                    }
                    NDate.setCalendarWeekRule(statement.param_int);
                    result = new InMemoryTable("variables_set", 1, true);
                    result.cachable = false;
                } else if (statement.statementType == StatementType.SET_QUERYLIMIT) {
                    // SET QUERYLIMIT changes only this program and applies to SELECT statements
                    // taken after it, through getSelectStatement(program.queryLimit).
                    program.queryLimit = statement.param_int;
                    result = new InMemoryTable("variables_set", 1, true);
                    result.cachable = false;
                } else if (statement.statementType == StatementType.SET) {
                    if (statement.getSetStatement().execute(this, vars, out errorsOutput, out debugText, token)) {
                        result = new InMemoryTable("variables_set", 1, true);
                        result.cachable = false;
                    } else {
                        result = null;
                    }
                } else if (statement.statementType == StatementType.ALTER_TABLE_SET_VOLATILE) {
                    if (isReadOnly()) {
                        errorsOutput = "Database is in read only mode. ALTER TABLE SET VOLATILE command cannot be executed.";
                        return null;
                    }
                    // ALTER TABLE ... SET VOLATILE fetches the table again after the expression
                    // runs, in case it was replaced meanwhile. A NULL value leaves the flag
                    // unchanged but still reports success.
                    AlterTableSetVolatileStatement alter = statement.getAlterTableSetVolatileStatement();
                    string alterName = alter.tableName;
                    InMemoryTable alterTable = getTable(alterName);
                    if (alterTable == null) {
                        errorsOutput = "Table " + alterName + " not found in ALTER TABLE " + alterName + " SET VOLATILE";
                        result = null;
                    } else {
                        SetStatement setVolatile = new SetStatement(null, alter.expression);
                        ImpVariable<bool> volatileValue = new ImpVariable<bool>();
                        if (setVolatile.execute(this, vars, out errorsOutput, out debugText, (ImpVar)volatileValue, token)) {
                            if (!volatileValue.isNull()) {
                                alterTable = getTable(alterName);
                                if (alterTable != null)
                                    alterTable.setVolatile(volatileValue.value);
                            }
                            result = new InMemoryTable("alter_table_set_volatile", 1, true);
                            result.cachable = false;
                        } else {
                            result = null;
                        }
                    }
                } else if (statement.statementType == StatementType.DECLARE) {
                    // DECLARE fails for a name already in vars. ImpVarUtil.declare can still fail
                    // if another thread declared the name first or the type is unsupported.
                    DeclareStatement declare = statement.getDeclareStatement();
                    string variable = declare.variable;
                    ImpDataTypes dataType = declare.dataType;
                    if (vars.ContainsKey(variable)) {
                        errorsOutput = "Variable " + variable + " has already been declared. It cannot be declared.";
                        result = null;
                    } else if (!ImpVarUtil.declare(vars, variable, dataType)) {
                        errorsOutput = "Variable " + variable + " has already been concurrently declared, and cannot be redeclared or the type is not supported.;";
                        result = null;
                    } else {
                        result = new InMemoryTable("variables_declared", 1, true);
                        result.cachable = false;
                    }
                } else if (statement.statementType == StatementType.DELETE) {
                    // DELETE runs as a SELECT over the same FROM and WHERE that adds a rowToDelete
                    // column computed by ROWCOUNTER(1), which deleteRows then consumes. The first
                    // table must be a plain table, not a subquery, stored function or PIVOT,
                    // because it is the table rows are deleted from.
                    if (isReadOnly()) {
                        errorsOutput = "Database is in read only mode. DELETE command cannot be executed.";
                        return null;
                    }
                    InMemoryQuery deleteQuery = statement.getDeleteStatement();
                    deleteQuery.statementType = StatementType.SELECT;
                    deleteQuery.substituteWithTables(context);
                    deleteQuery.substituteViews(storedViews);
                    Expression one = new Expression();
                    one.setIntConst(1);
                    QueryTable deleteSource = deleteQuery.getTable(0);
                    QueryTableType deleteSourceType = deleteSource.getType();
                    if (deleteSourceType == QueryTableType.SUBQUERY) {
                        errorsOutput = "When deleting,  the first table in the list of tables must not be a subquery";
                        return null;
                    }
                    if (deleteSourceType == QueryTableType.STORED_FUNCTION) {
                        errorsOutput = "When deleting,  the first table in the list of tables must not be a stored function.";
                        return null;
                    }
                    if (deleteSourceType == QueryTableType.PIVOT) {
                        errorsOutput = "When deleting,  the first table in the list of tables cannot contain a PIVOT operator.";
                        return null;
                    }
                    string deleteName = deleteSource.getTableName();
                    InMemoryTable deleteTable = getTable(deleteName);
                    if (deleteTable == null) {
                        errorsOutput = "Could not find table " + deleteName + " to delete from.";
                        return null;
                    }
                    // The lookup is repeated inside updateLock in case the table was replaced
                    // while this thread waited. Dependent temp tables are dropped before rows are
                    // removed, and the query cache is cleared afterwards.
                    lock (deleteTable.updateLock) {
                        deleteTable = getTable(deleteName);
                        Expression rowCounter = new Expression();
                        rowCounter.setFuncOp_1P(FuncOp_1P.ROWCOUNTER, one);
                        SelectColumn rowColumn = new SelectColumn();
                        rowColumn.setSimpleExpression(rowCounter);
                        rowColumn.setOutputName("rowToDelete");
                        deleteQuery.addColumn(rowColumn);
                        errorsOutput = deleteQuery.compileSubqueries(this, out debugText, token);
                        if (errorsOutput.Length > 0)
                            return null;
                        QueryList deleteList = new QueryList();
                        deleteList.addQuery(deleteQuery);
                        InMemoryTable rowsToDelete = execute(deleteList, sql, out errorsOutput, out debugText, true, context.token);
                        if (rowsToDelete == null)
                            return null;
                        if (rowsToDelete.rowCount > 0) {
                            deleteTable.dropDependantTempTables(this);
                            deleteTable.deleteRows(rowsToDelete);
                            deleteTable.moveNextAfterDelete();
                        }
                        result = new InMemoryTable("rows_effected", rowsToDelete.rowCount, true);
                        result.cachable = false;
                        clearMemCache();
                    }
                } else if (statement.statementType == StatementType.UPDATE) {
                    // UPDATE runs as a SELECT whose columns are the new values, named after the
                    // target columns, plus a ROWCOUNTER(1) column ordered ascending, which ties
                    // each result row to a target row. The first table must be a plain table. In
                    // read-only mode, only tables the context marks updateable may change.
                    InMemoryQuery updateQuery = statement.getUpdateStatement();
                    updateQuery.substituteWithTables(context);
                    updateQuery.substituteViews(storedViews);
                    updateQuery.statementType = StatementType.SELECT;
                    QueryTable updateSource = updateQuery.getTable(0);
                    QueryTableType updateSourceType = updateSource.getType();
                    if (updateSourceType == QueryTableType.SUBQUERY) {
                        errorsOutput = "When Updating,  the first table in the list of tables must not be a subquery";
                        return null;
                    }
                    if (updateSourceType == QueryTableType.STORED_FUNCTION) {
                        errorsOutput = "When Updating,  the first table in the list of tables must not be a stored function.";
                        return null;
                    }
                    if (updateSourceType == QueryTableType.PIVOT) {
                        errorsOutput = "When Updating,  the first table in the list of tables must not contain a PIVOT.";
                        return null;
                    }
                    string updateName = updateSource.getTableName();
                    if (isReadOnly() && !context.isTableUpdateable(updateName)) {
                        errorsOutput = "Database is in read only mode. UPDATE command cannot be executed.";
                        return null;
                    }
                    InMemoryTable tableToUpdate = getTable(updateName);
                    if (tableToUpdate == null) {
                        errorsOutput = "Could not find table " + updateName + " to update.";
                        return null;
                    }
                    lock (tableToUpdate.updateLock) {
                        tableToUpdate = getTable(updateName);
                        if (tableToUpdate == null) {
                            errorsOutput = "Could not find table " + updateName + " to update.";
                            return null;
                        }
                        // Deleted rows are purged first, which replaces the table, so the row
                        // numbers in the query result match the table the new columns are applied
                        // to.
                        if (tableToUpdate.containsDeletedRows) {
                            if (!purgeDeletedRows(updateName, token)) {
                                errorsOutput = "Error removing deleted rows from Table " + updateName + " before update operation.";
                                return null;
                            }
                            tableToUpdate = getTable(updateName);
                            if (tableToUpdate == null) {
                                errorsOutput = "Could not find table " + updateName + " to update.";
                                return null;
                            }
                        }
                        // Each SET target must be an existing column of the table. Targets are
                        // collected in select order, and the row-number column ends up last, at
                        // index updateCount.
                        int updateCount = updateQuery.getColumnCount();
                        InMemoryColumnBase[] columnsToUpdate = new InMemoryColumnBase[updateCount];
                        InMemoryColumnBase[] newColumns = new InMemoryColumnBase[updateCount];
                        int pos = 0;
                        foreach (SelectColumn updateColumn in updateQuery.getColumns()) {
                            string outputName = updateColumn.getOutputName();
                            InMemoryColumnBase existing = tableToUpdate.getColumn(outputName);
                            if (existing == null) {
                                errorsOutput = "Could not find column " + outputName + " in table " + updateName;
                                return null;
                            }
                            columnsToUpdate[pos] = existing;
                            pos++;
                        }
                        Expression one = new Expression();
                        one.setIntConst(1);
                        Expression rowCounter = new Expression();
                        rowCounter.setFuncOp_1P(FuncOp_1P.ROWCOUNTER, one);
                        SelectColumn rowColumn = new SelectColumn();
                        rowColumn.setSimpleExpression(rowCounter);
                        rowColumn.setOutputName("rowToUpdate");
                        updateQuery.addColumn(rowColumn);
                        updateQuery.addOrderField(SelectColumn.Clone(rowColumn), OrderDir.ASC, null);
                        errorsOutput = updateQuery.compileSubqueries(this, out debugText, token);
                        if (errorsOutput.Length > 0)
                            return null;
                        QueryList updateList = new QueryList();
                        updateList.addQuery(updateQuery);
                        InMemoryTable newValues = execute(updateList, sql, out errorsOutput, out debugText, true, token);
                        if (newValues == null)
                            return null;
                        // With no matching rows, 0 is reported and the loop moves to the next
                        // statement; the continue skips the end-of-statement work, including the
                        // WITH clear.
                        if (newValues.rowCount == 0) {
                            result = new InMemoryTable("rows_effected", newValues.rowCount, true);
                            result.cachable = false;
                            continue;
                        }
                        // Fast path: when every row was updated from a single table, each result
                        // column whose data type matches the old column is used as the replacement
                        // directly, renamed to the target table. Columns that pass keep that
                        // replacement even if another column fails the check; only the rest are
                        // merged below.
                        bool sameShape = true;
                        if (newValues.rowCount == tableToUpdate.rowCount && updateQuery.tables.Count == 1) {
                            for (pos = 0; pos < updateCount; pos++) {
                                if (string.Compare(columnsToUpdate[pos].getDataType(), newValues.getColumn(pos).getDataType(), StringComparison.OrdinalIgnoreCase) == 0) {
                                    newColumns[pos] = newValues.getColumn(pos);
                                    newColumns[pos].setTableName(tableToUpdate.getTableName());
                                } else {
                                    sameShape = false;
                                }
                            }
                        } else {
                            sameShape = false;
                        }
                        if (!sameShape) {
                            bool errorFound = false;
                            string finalError = "";
                            // Otherwise the row-number column is decoded into a plain int array
                            // with one entry per result row. Its distinct values sit in xref and
                            // each row stores an index into xref; when every value is distinct,
                            // xref is used as it is. Otherwise the index array is read at the
                            // width its distinct count implies: a byte array under 255 values, a
                            // ushort array under 65535, and int beyond that, each possibly
                            // bit-packed. With 300 distinct row numbers the ushort path is taken.
                            InMemoryColumn<int> rowNumberColumn = (InMemoryColumn<int>)newValues.getColumn(updateCount);
                            int[] rowNumbers;
                            if (rowNumberColumn.getRowCount() == rowNumberColumn.getValueCount()) {
                                rowNumbers = (int[])rowNumberColumn.getXref();
                            } else {
                                int[] xref = (int[])rowNumberColumn.getXref();
                                int rows = rowNumberColumn.getRowCount();
                                rowNumbers = new int[rows + 1];
                                if (rowNumberColumn.getValueCount() < BYTE_CUTOFF) {
                                    if (rowNumberColumn.isBitPacked()) {
                                        byten packed = rowNumberColumn.getCompiledValuedArraybyten();
                                        for (int row = 0; row < rows; row++)
                                            rowNumbers[row] = xref[packed[row]];
                                    } else {
                                        byte[] values = rowNumberColumn.getCompiledValuedArraybyte();
                                        for (int row = 0; row < rows; row++)
                                            rowNumbers[row] = xref[values[row]];
                                    }
                                } else if (rowNumberColumn.getValueCount() < USHORT_CUTOFF) {
                                    if (rowNumberColumn.isBitPacked()) {
                                        ushortn packed = rowNumberColumn.getCompiledValuedArrayushortn();
                                        for (int row = 0; row < rows; row++)
                                            rowNumbers[row] = xref[packed[row]];
                                    } else {
                                        ushort[] values = rowNumberColumn.getCompiledValuedArrayushort();
                                        for (int row = 0; row < rows; row++)
                                            rowNumbers[row] = xref[values[row]];
                                    }
                                } else if (rowNumberColumn.isBitPacked()) {
                                    intn packed = rowNumberColumn.getCompiledValuedArrayintn();
                                    for (int row = 0; row < rows; row++)
                                        rowNumbers[row] = xref[packed[row]];
                                } else {
                                    int[] values = rowNumberColumn.getCompiledValuedArrayint();
                                    for (int row = 0; row < rows; row++)
                                        rowNumbers[row] = xref[values[row]];
                                }
                            }
                            // The remaining columns are merged in parallel: processUpdateColumn
                            // combines each old column with its new values at the listed row
                            // numbers. A null merge result records an error and stops columns that
                            // have not started yet.
                            Parallel.For(0, updateCount, ParallelHelper.getParallelOptions(), col => {
                                if (newColumns[col] == null && !errorFound) {
                                    newColumns[col] = tableToUpdate.processUpdateColumn(columnsToUpdate[col], newValues.getColumn(col), rowNumberColumn, rowNumbers);
                                    if (newColumns[col] == null) {
                                        finalError = finalError + "Error combining existing and updated values on column " + columnsToUpdate[col].getColumnName();
                                        errorFound = true;
                                    }
                                }
                            });
                            errorsOutput = finalError;
                            if (errorFound)
                                return null;
                        }
                        InMemoryTable oldTable = null;
                        // The new columns are placed into a clone that keeps the same lock object,
                        // and the clone replaces the registered table at the end.
                        if (FORCE_NEW_TABLE_AFTER_UPDATE) {
                            object updateLock = tableToUpdate.updateLock;
                            oldTable = tableToUpdate;
                            tableToUpdate = InMemoryTable.Clone(tableToUpdate);
                            tableToUpdate.updateLock = updateLock;
                        }
                        for (pos = 0; pos < updateCount; pos++) {
                            if (!tableToUpdate.replaceColumn(newColumns[pos].getColumnName(), newColumns[pos], this)) {
                                errorsOutput = errorsOutput + "Error applying new column " + columnsToUpdate[pos].getColumnName();
                                return null;
                            }
                        }
                        // Hidden columns are removed once all replacements are in.
                        tableToUpdate.removeHiddenColumns(this);
                        // Index names include a table version ID (getComboName takes one), so
                        // indexes tied to the old table are cloned and renamed for the clone's
                        // versionID. Before the swap, this collects indexes on other tables that
                        // the old table's untouched foreign keys refer to (old table as child) and
                        // indexes held by its unchanged columns (old table as parent). The
                        // clustered index is reused when its column was not updated. These must be
                        // gathered before updateTable drops the old table's keys.
                        if (FORCE_NEW_TABLE_AFTER_UPDATE) {
                            HashSet<string> updatedNames = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);
                            for (pos = 0; pos < updateCount; pos++)
                                updatedNames.Add(columnsToUpdate[pos].getColumnName());
                            List<ForeignKey> oldForeignKeys = oldTable.getOldForeignKeys(updatedNames);
                            List<InMemoryIndex> indexesAsChild = new List<InMemoryIndex>();
                            foreach (ForeignKey foreignKey in oldForeignKeys) {
                                InMemoryTable keyTable = getTable(foreignKey.tableName);
                                if (keyTable != null) {
                                    InMemoryColumnBase keyColumn = keyTable.getColumnBasic(foreignKey.columnName);
                                    if (keyColumn != null) {
                                        InMemoryColumnBase baseColumn = oldTable.getColumnBasic(foreignKey.baseColumnName);
                                        if (baseColumn != null) {
                                            InMemoryIndex keyIndex = keyColumn.getIndex(baseColumn.getComboName(oldTable.versionID));
                                            if (keyIndex != null)
                                                indexesAsChild.Add(keyIndex);
                                        }
                                    }
                                }
                            }
                            List<InMemoryIndex> indexesAsParent = new List<InMemoryIndex>();
                            foreach (string existingName in tableToUpdate.getColumnNames()) {
                                if (!updatedNames.Contains(existingName))
                                    oldTable.getColumnBasic(existingName).addOldIndxes(indexesAsParent);
                            }
                            if (oldTable.clusteredOn != null && !updatedNames.Contains(oldTable.clusteredOn))
                                tableToUpdate.reuseClusteredIndex(oldTable);
                            updateTable(updateName, tableToUpdate, false);
                            // A parent index is restored only when the child column's current
                            // combined name still matches the one stored in the index. The clone
                            // is renamed for the new parent version and added to the new parent
                            // column, and the child column records the reference.
                            foreach (InMemoryIndex parentIndex in indexesAsParent) {
                                InMemoryTable childTable = getTable(parentIndex.childTableName);
                                if (childTable == null)
                                    continue;
                                InMemoryColumnBase childColumn = childTable.getColumnBasic(parentIndex.childColumnName);
                                if (childColumn == null)
                                    continue;
                                string childCombo = childColumn.getComboName(childTable.versionID);
                                if (string.Compare(parentIndex.getChildComboName(), childCombo, StringComparison.OrdinalIgnoreCase) == 0) {
                                    InMemoryColumnBase parentColumn = tableToUpdate.getColumnBasic(parentIndex.parentColumnName);
                                    if (parentColumn != null) {
                                        InMemoryIndex cloned = InMemoryIndex.Clone(parentIndex);
                                        cloned.resetParentComboName(parentColumn.getComboName(tableToUpdate.versionID), tableToUpdate.versionID);
                                        parentColumn.addIndex(cloned);
                                        childColumn.addReferenceToIndex(parentColumn.getTableName(), parentColumn.getColumnName(), tableToUpdate.versionID, childTable.versionID);
                                    }
                                }
                            }
                            // Child indexes are restored the same way from the other side: the
                            // parent's current combined name must match, and the clone is renamed
                            // for the new child version and added to the parent column.
                            foreach (InMemoryIndex childIndex in indexesAsChild) {
                                InMemoryTable parentTable = getTable(childIndex.parentTableName);
                                if (parentTable == null)
                                    continue;
                                InMemoryColumnBase parentColumn = parentTable.getColumnBasic(childIndex.parentColumnName);
                                if (parentColumn == null)
                                    continue;
                                string parentCombo = parentColumn.getComboName(parentTable.versionID);
                                if (string.Compare(childIndex.getParentComboName(), parentCombo, StringComparison.OrdinalIgnoreCase) == 0) {
                                    InMemoryColumnBase childColumn = tableToUpdate.getColumnBasic(childIndex.childColumnName);
                                    if (childColumn != null) {
                                        InMemoryIndex cloned = InMemoryIndex.Clone(childIndex);
                                        cloned.resetChildComboName(childColumn.getComboName(tableToUpdate.versionID), tableToUpdate.versionID);
                                        parentColumn.addIndex(cloned);
                                        childColumn.addReferenceToIndex(parentColumn.getTableName(), parentColumn.getColumnName(), parentTable.versionID, tableToUpdate.versionID);
                                    }
                                }
                            }
                        }
                        // UPDATE reports the number of result rows, which counts a target row once
                        // per join match, and clears the query cache.
                        result = new InMemoryTable("rows_effected", newValues.rowCount, true);
                        result.cachable = false;
                        clearMemCache();
                    }
                }
                if (!skipWithClear && statement.statementType != StatementType.WITH)
                    context.clearWithContext(this);
                // Step timings are in Stopwatch ticks, measured from the start of this program
                // run.
                if (DEBUG_SQL_STEPS) {
                    long endTicks = Stopwatch.GetTimestamp();
                    DisplayTimings();
                    ConLogger.WriteLine(stepNumber.ToString() + " " + (endTicks - startTicks).ToString() + " End Step " + statement.getStatementType().ToString());
                    ConLogger.WriteLine("Step length =" + (endTicks - stepTicks).ToString());
                }
                // The loop ends on the first failure or control word.
                if (result == null)
                    break;
                if (errorsOutput.Length > 0)
                    break;
            }
            return result;
        }

        /// <summary>
        /// Runs a parsed query list: one query, or several combined by set operators. Metadata
        /// queries get the theoretical column properties attached, and the list's temp tables are
        /// dropped whether or not it succeeded.
        /// </summary>
        public InMemoryTable execute(QueryList queryList, string sql, out string errorsOutput, out string debugText, bool compileResults, CancellationToken token) {
            InMemoryTable result = queryList.execute(this, out errorsOutput, out debugText, sql, compileResults, token);
            if (result != null && queryList.metadataQuery)
                result.setTheoreticalProperties(queryList.determineColumnProperties(this));
            queryList.dropTempTables(this);
            return result;
        }

        public InMemoryTable execute(InMemoryQuery query, out string errorsOutput, out string debugText, string sql, bool ultimateCompileResults, CancellationToken token) {
            return execute(query, out errorsOutput, out debugText, sql, ultimateCompileResults, token, true);
        }

        public InMemoryTable execute(InMemoryQuery query, out string errorsOutput, out string debugText, string sql, bool ultimateCompileResults, CancellationToken token, bool generateFilteredTables) {
            if (displayLowLevelSelectQueries) {
                ConLogger.WriteLine("Begin Executing new Query");
                ConLogger.WriteLine(DateTime.Now);
                ConLogger.WriteLine(sql);
                ConLogger.WriteLine(query.ToString());
                ConLogger.WriteLine("");
            }
            bool compileResults = ultimateCompileResults;
            if (query.containLimit() || query.getHaving() != null || query.getOrderBy().Count > 0)   // sortTable reads the compiled columns
                compileResults = true;
            Timer setupTimer = new Timer();
            if (!DisableTimers)
                setupTimer.start();
            StringBuilder errorText = new StringBuilder();
            StringBuilder debugBuilder = new StringBuilder();
            string errors = "";
            errorsOutput = "";
            debugText = "";
            // Preparation: queries with no tables are handled, aliases are resolved in expression
            // fields, duplicate columns are applied and ORDER BY positions are resolved. An error
            // here stops before any data is touched.
            query.checkForNoTables(this);
            query.setAliasInExpFields(this, out errorsOutput);
            Dictionary<string, QueryField> expFields = query.getExpFields();
            List<SelectColumn> outputColumns = new List<SelectColumn>();
            ConstantDictionaryList constants = new ConstantDictionaryList();
            List<QueryTable> queryTables = query.getTables();
            query.applyDuplicateColumns();
            errors += query.setupOrderByPositions();
            if (errors.Length > 0) {
                errorsOutput = errors;
                return null;
            }
            query.prepareColumnNames();
            // Compound aggregates are handed to CompoundAggregator as a whole.
            if (query.isCompoundAggregate())
                return CompoundAggregator.execute(this, query, ultimateCompileResults, out errorsOutput, out debugText, token);
            // HAVING and OVER aggregates may add expressions; when either did, the expression
            // fields are compiled again and read again.
            bool havingAgg = false;
            errors += query.setupHavingAggExpressions(this, out havingAgg);
            if (errors.Length > 0) {
                errorsOutput = errors;
                return null;
            }
            bool overAgg = false;
            errors += query.setupOverAggExpressions(out overAgg);
            if (errors.Length > 0) {
                errorsOutput = errors;
                return null;
            }
            if (havingAgg || overAgg) {
                query.recompileExpFields(this, out errors, false);
                expFields = query.getExpFields();
            }
            if (errors.Length > 0) {
                errorsOutput = errors;
                debugText = debugBuilder.ToString();
                return null;
            }
            string validateDebug = "";
            // validateTables checks the referenced tables and columns. Its error text gets a line
            // break, and any debug text is passed back.
            errors = query.validateTables(this, out validateDebug);
            if (errors.Length > 0) {
                errorText.Append(errors);
                errorText.AppendLine();
                errorsOutput = errorText.ToString();
                if (validateDebug.Length > 0)
                    debugBuilder.Append(validateDebug);
                debugText = debugBuilder.ToString();
                return null;
            }
            WhereExpression where = query.getWhere();
            query.prepareColumnNames();
            List<Expression> groupBy = query.getGroupBy();
            List<SelectColumn> columns = query.getColumns();
            QueryTable firstTable = query.getTable(0);
            if (!firstTable.isPartitioned()) {
                string sourceName = firstTable.getTableName();
                InMemoryTable sourceTable = query.getTableFromQueryDB(sourceName);
                // COUNT(DISTINCT col) alone, on one table without WHERE or GROUP BY: the count
                // comes straight from the column through getCountForSimpleCountDistinct, with no
                // code generation.
                if (columns.Count == 1 && where == null && groupBy.Count == 0 && columns[0].isSimpleCountDistinctWithoutWhere() && queryTables.Count == 1 && !sourceTable.containsDeletedRows && !query.isIgnoreDeleted()) {
                    Expression countExp = columns[0].getExpression();
                    if (query.getColumn(countExp.getQueryField()) == null) {
                        errorsOutput = "Could not find Column " + countExp.ToString() + " in query " + sql;
                        debugText = "";
                        return null;
                    }
                    int distinctCount = columns[0].getCountForSimpleCountDistinct(this, query);
                    errorsOutput = "";
                    debugText = "";
                    InMemoryTable countTable = new InMemoryTable(columns[0], distinctCount, compileResults);
                    if (countTable.applyQueryLimit(query)) {
                        countTable = new InMemoryTable(countTable, query.getStartLimit(), query.getEndLimit());
                        if (!ultimateCompileResults && countTable.isCompiled)
                            countTable = InMemoryTable.decompileTable(countTable, token);
                    }
                    return countTable;
                }
                // SELECT DISTINCT of one plain column: the result is built from the column's
                // distinct values and then sorted.
                if (columns.Count == 1 && where == null && groupBy.Count == 0 && columns[0].isDBFieldNonAgg() && query.isDistinct() && queryTables.Count == 1 && !sourceTable.containsDeletedRows && !query.isIgnoreDeleted()) {
                    errorsOutput = "";
                    debugText = "";
                    Expression distinctExp = columns[0].getExpression();
                    if (query.getColumn(distinctExp.getQueryField()) == null) {
                        errorsOutput = "Could not find Column " + distinctExp.ToString() + " in query " + sql;
                        debugText = "";
                        return null;
                    }
                    InMemoryTable distinctTable = new InMemoryTable(columns[0], (SelectColumn)null, query, this, compileResults);
                    distinctTable.sortTable(query, out errorsOutput, out debugText);
                    if (errorsOutput.Length > 0)
                        return null;
                    if (distinctTable.applyQueryLimit(query))
                        distinctTable = new InMemoryTable(distinctTable, query.getStartLimit(), query.getEndLimit());
                    if (!ultimateCompileResults && distinctTable.isCompiled)
                        distinctTable = InMemoryTable.decompileTable(distinctTable, token);
                    return distinctTable;
                }
                // SELECT DISTINCT of two plain columns that name the same field is built by the
                // two-column constructor and sorted.
                if (columns.Count == 2 && queryTables.Count == 1 && where == null && groupBy.Count == 0 && columns[0].isDBFieldNonAgg() && columns[1].isDBFieldNonAgg() && query.isDistinct() && string.Compare(columns[0].getDBFIeld().field, columns[1].getDBFIeld().field, StringComparison.OrdinalIgnoreCase) == 0 && !sourceTable.containsDeletedRows && !query.isIgnoreDeleted()) {
                    errorsOutput = "";
                    debugText = "";
                    Expression pairExp = columns[0].getExpression();
                    if (query.getColumn(pairExp.getQueryField()) == null) {
                        errorsOutput = "Could not find Column " + pairExp.ToString() + " in  query " + sql;
                        debugText = "";
                        return null;
                    }
                    InMemoryTable pairTable = new InMemoryTable(columns[0], columns[1], query, this, compileResults);
                    pairTable.sortTable(query, out errorsOutput, out debugText);
                    if (errorsOutput.Length > 0)
                        return null;
                    if (pairTable.applyQueryLimit(query))
                        pairTable = new InMemoryTable(pairTable, query.getStartLimit(), query.getEndLimit());
                    if (!ultimateCompileResults && pairTable.isCompiled)
                        pairTable = InMemoryTable.decompileTable(pairTable, token);
                    return pairTable;
                }
                // A select made only of simple constants yields a one-row table built by
                // constructSimpleConstantsOnly.
                query.compileConstExp();
                if (query.isSimpleConstantsOnly(this)) {
                    errorsOutput = "";
                    debugText = "";
                    InMemoryTable constTable = constructSimpleConstantsOnly(query, out errorsOutput, token);
                    if (constTable == null) {
                        debugText = "";
                        return null;
                    }
                    constTable.sortTable(query, out errorsOutput, out debugText);
                    if (errorsOutput.Length > 0)
                        return null;
                    if (constTable.applyQueryLimit(query))
                        constTable = new InMemoryTable(constTable, query.getStartLimit(), query.getEndLimit());
                    if (!ultimateCompileResults && constTable.isCompiled)
                        constTable = InMemoryTable.decompileTable(constTable, token);
                    return constTable;
                }
                if (query.hasDBFieldsConstantsOnly(this) && !sourceTable.containsDeletedRows && compileResults) {
                    errorsOutput = "";
                    debugText = "";
                    InMemoryTable fieldsTable = constructDBFieldsOnly(query, out errorsOutput, sourceTable, token);
                    if (fieldsTable == null) {
                        debugText = "";
                        return null;
                    }
                    fieldsTable.sortTable(query, out errorsOutput, out debugText);
                    if (errorsOutput.Length > 0)
                        return null;
                    if (fieldsTable.applyQueryLimit(query))
                        fieldsTable = new InMemoryTable(fieldsTable, query.getStartLimit(), query.getEndLimit());
                    if (!ultimateCompileResults && fieldsTable.isCompiled)
                        fieldsTable = InMemoryTable.decompileTable(fieldsTable, token);
                    return fieldsTable;
                }
                if (query.hasDBFieldsConstantsOnly(this) && !sourceTable.containsDeletedRows && !ultimateCompileResults && query.getOrderBy().Count == 0 && !query.containLimit() && !useOldAppendMethods) {
                    errorsOutput = "";
                    debugText = "";
                    InMemoryTable decompiledFields = constructDBFieldsOnlyDecompiled(query, out errorsOutput, sourceTable, token);
                    if (decompiledFields == null) {
                        debugText = "";
                        return null;
                    }
                    if (errorsOutput.Length > 0)
                        return null;
                    return decompiledFields;
                }
                // Some DISTINCT queries can be rewritten by permuteSimpleDistinct and run again;
                // any other DISTINCT is refused.
                if (query.canPermuteSimpleDistinct()) {
                    query.permuteSimpleDistinct();
                    query.recompileExpFields(this, out errorsOutput, false);
                    if (errorsOutput.Length > 0)
                        return null;
                    return execute(query, out errorsOutput, out debugText, sql, ultimateCompileResults, token, generateFilteredTables);
                }
                if (query.isDistinct()) {
                    errorsOutput = "That Kind of Distinct is not implemented yet/";
                    debugText = "";
                    return null;
                }
            }
            // Queries with complex aggregates are split in two. The inner query runs and is stored
            // as a temp table, then the wrapper query is compiled against that table and run. The
            // temp table and the wrapper's temp tables are dropped after the wrapper runs or
            // fails.
            if (query.containsComplexAgg()) {
                InMemoryQuery innerQuery = null;
                InMemoryQuery wrapperQuery = null;
                string innerName = generateTempTableName();
                query.generateComplexAggQueries(this, out innerQuery, out wrapperQuery, innerName);
                try {
                    errorsOutput = innerQuery.compileSubqueries(this, out debugText, token);
                    debugText = innerQuery.ToString();
                    if (errorsOutput.Length > 0)
                        return null;
                } catch (Exception ex) {
                    errorsOutput = errorsOutput + " Error Parsing Simplified Query " + ex.ToString();
                    debugText = innerQuery.ToString();
                    return null;
                }
                InMemoryTable innerTable = execute(innerQuery, out errorsOutput, out debugText, innerQuery.ToString(), true, token, generateFilteredTables);
                innerQuery.dropTempTables(this);
                if (innerTable == null || errorsOutput.Length > 0) {
                    errorsOutput = "Error Trying to execute Simplified Query " + innerQuery.ToString() + errorsOutput;
                    return null;
                }
                innerTable.setTableName(innerName);
                add(innerName, innerTable);
                try {
                    errorsOutput = wrapperQuery.compileSubqueries(this, out debugText, token);
                    debugText = wrapperQuery.ToString();
                    if (errorsOutput.Length > 0) {
                        dropTable(innerName);
                        wrapperQuery.dropTempTables(this);
                        return null;
                    }
                    wrapperQuery.compileExpFields(this, out errors, false);
                } catch (Exception ex) {
                    errorsOutput = errorsOutput + " Error Parsing Wrapper Query " + ex.ToString();
                    return null;
                }
                try {
                    InMemoryTable wrapped = execute(wrapperQuery, out errorsOutput, out debugText, wrapperQuery.ToString(), ultimateCompileResults, token, generateFilteredTables);
                    dropTable(innerName);
                    wrapperQuery.dropTempTables(this);
                    return wrapped;
                } catch (Exception ex) {
                    dropTable(innerName);
                    wrapperQuery.dropTempTables(this);
                    errorsOutput = errorsOutput + " Error Executing Wrapper Query" + ex.ToString();
                    return null;
                }
            }
            // Expression data is compiled for each source table, then for WHERE; semantic errors
            // are reported together with the query text.
            foreach (QueryTable compileSource in query.getTables()) {
                errorsOutput = compileSource.compileExpData(this, query);
                if (errorsOutput.Length > 0) {
                    debugText = debugBuilder.ToString();
                    return null;
                }
            }
            if (where != null)
                errors += where.compileExpData(this, query, false);
            if (errors.Length > 0) {
                errorText.AppendFormat("Semantic Error Query {0} ", sql);
                errorText.AppendLine();
                errorText.Append(errors);
                errorText.AppendLine();
                errorsOutput = errorText.ToString();
                debugText = debugBuilder.ToString();
                return null;
            }
            // Inner-join conditions that removeInnerJoins takes over are recorded. The expression
            // fields are then recompiled and the applied AND nodes are removed from a clone of the
            // WHERE tree, leaving the parsed tree as it was. If nothing but TRUE remains, the
            // query runs with no WHERE.
            if (where != null) {
                Dictionary<int, int> removedJoins = new Dictionary<int, int>();
                where.removeInnerJoins(this, query, removedJoins);
                if (removedJoins.Count > 0) {
                    query.recompileExpFields(this, out errors, false);
                    if (errors.Length > 0)
                        return null;
                    expFields = query.getExpFields();
                    where = WhereExpression.Clone(where);
                    where.removeAppliedAndNodes(removedJoins);
                    if (where.logic == ExpLogic.TRUE)
                        where = null;
                    query.setWhere(where);
                }
            }
            // Balance queries are restated by refactorBalanceQuery, recompiled and run again from
            // the start.
            if (query.isBalanceQuery()) {
                query.refactorBalanceQuery(this, out errorsOutput, token);
                if (errorsOutput.Length > 0)
                    return null;
                if (DEBUG_BALANCE)
                    ConLogger.WriteLine("Balance Debug: " + query.ToString());
                errorsOutput = query.compileSubqueries(this, out debugText, token);
                if (errorsOutput.Length > 0)
                    return null;
                query.recompileExpFields(this, out errorsOutput, false);
                if (errorsOutput.Length > 0)
                    return null;
                return execute(query, out errorsOutput, out debugText, sql, ultimateCompileResults, token, generateFilteredTables);
            }
            // A GROUP BY expression over fields of several tables cannot be grouped. One over a
            // single field is moved out by refactorGroupByWith1P and the rewritten query runs
            // again; a true return from that call or an error ends with null.
            if (query.getGroupComplexity(this) == GroupComplexity.COMPLEX_EXP) {
                errorsOutput = "Group By column contains an expression with 2 or more fields from different tables, which cannot be compiled.";
                debugText = "";
                return null;
            }
            if (query.getGroupComplexity(this) == GroupComplexity.EXP_1P) {
                errorsOutput = "";
                debugText = "";
                if (query.refactorGroupByWith1P(this, out errorsOutput, out debugText, token) || errorsOutput.Length > 0)
                    return null;
                return execute(query, out errorsOutput, out debugText, query.ToString(), ultimateCompileResults, token, generateFilteredTables);
            }
            // Group keys are packed into numeric segments. Each non-skippable group column
            // multiplies the running segment size by one more than its distinct-value count. When
            // the product passes 9e18, just under long.MaxValue, a new segment starts with that
            // column, and groupIndex records the segment. With columns of 1,000,000, 1,000,000 and
            // 10,000,000 values, 1,000,001 × 1,000,001 ≈ 1.0e12 fills segment 1, and the third
            // column pushes the product past 9e18, so it opens segment 2.
            groupBy = query.getGroupBy();
            double segmentSize = 1d;
            long groupFieldCount = 1L;
            int groupSegments = 1;
            foreach (Expression groupExp in groupBy) {
                InMemoryColumnBase groupColumn = query.getColumn(groupExp.getQueryField());
                if (groupColumn == null) {
                    errors = errors + "Could not find group column " + groupExp.ToString();
                } else if (!groupExp.groupSkipable) {
                    segmentSize *= 1 + groupColumn.getValueCount();
                    groupExp.groupIndex = groupSegments;
                    if (segmentSize > 9e+18) {
                        groupSegments++;
                        segmentSize = 1 + groupColumn.getValueCount();
                        groupExp.groupIndex = groupSegments;
                    }
                    // groupFieldCount stops growing once it reaches UINT_CUTOFF, so it can
                    // overshoot but does not overflow: a value below 4,000,000,000 times an
                    // int-sized distinct count plus one stays below long.MaxValue. For example
                    // 100,001 × 100,001 = 10,000,200,001 ends further multiplication.
                    if (groupFieldCount < UINT_CUTOFF)
                        groupFieldCount *= 1 + groupColumn.getValueCount();
                }
                if (errors.Length > 0) {
                    errorsOutput = errors;
                    return null;
                }
            }
            // More segments than MAX_GROUP_STRUCTS are refused.
            if (groupSegments > MAX_GROUP_STRUCTS)
                errors += "Too many grouping possibilities.";
            if (errors.Length > 0) {
                errorsOutput = errors;
                return null;
            }
            // When the join tree under the first driving table has right-join nodes, the affected
            // query tables are marked as possibly null and WHERE is compiled again.
            int drivingTable = query.getDrivingTables()[0];
            if (JoinCodeGenerator.containsRJNodes(query, this, drivingTable, new int[query.getTables().Count])) {
                JoinCodeGenerator.SetRJQueryTableToMightBeNull(query, this, drivingTable, new int[query.getTables().Count]);
                if (where != null)
                    errors = where.compileExpData(this, query, false);
                if (errors.Length > 0)
                    return null;
            }
            // The driving-table optimizer is off unless ENABLE_QUERY_OPTIMIZER is set; when it
            // changes the query, the query runs again.
            if (ENABLE_QUERY_OPTIMIZER && OptimizeDrivingTables.Optimize(this, query)) {
                if (DEBUG_QUERY_OPTIMIZER)
                    ConLogger.WriteLine("New Optimized Query : " + query.ToString());
                return execute(query, out errorsOutput, out debugText, query.ToString(), ultimateCompileResults, token, generateFilteredTables);
            }
            // Join setup code is generated for each driving table. Filtered tables collect query
            // lists for joined tables, keyed by alias; they are skipped when
            // generateFilteredTables is false or DisableFilteredTables is set.
            JoinCodeGenerator joinGenerator = new JoinCodeGenerator();
            string joinCode = "";
            string setupCode = "";
            List<int> drivingTables = query.getDrivingTables();
            Dictionary<string, QueryList> filteredTables = generateFilteredTables ? new Dictionary<string, QueryList>(StringComparer.OrdinalIgnoreCase) : null;
            if (DisableFilteredTables)
                filteredTables = null;
            foreach (int drivingIndex in drivingTables) {
                string tableJoinCode = "";
                setupCode += joinGenerator.GenerateJoinSetupCode(query, this, out tableJoinCode, out errorsOutput, drivingIndex, new int[query.getTables().Count], filteredTables);
                joinCode += tableJoinCode;
            }
            foreach (int drivingIndex in drivingTables) {
                if (drivingIndex != drivingTable)
                    query.applyFilterToNonPrimaryDrivingTable(drivingIndex, filteredTables);
            }
            if (errorsOutput.Length > 0) {
                debugText = debugBuilder.ToString();
                return null;
            }
            // When filtered tables were produced, each affected query table takes its filtered
            // query list, indexes are reset, subqueries and expression fields are recompiled, and
            // the query runs again with generateFilteredTables false, so filtering is applied at
            // most once.
            if (filteredTables != null && filteredTables.Count > 0) {
                foreach (KeyValuePair<string, QueryList> filtered in filteredTables) {
                    QueryTable filteredSource = query.getQueryTableFromAlias(filtered.Key);
                    if (filteredSource != null) {
                        filteredSource.resetQueryList(filtered.Value);
                        query.resetQFTable(filtered.Key);
                    }
                }
                query.resetIndexes();
                errors = query.compileSubqueries(this, out debugText, token);
                if (errors.Length > 0) {
                    errorsOutput = errors;
                    return null;
                }
                query.recompileExpFields(this, out errors, true);
                if (errors.Length > 0) {
                    errorsOutput = errors;
                    return null;
                }
                return execute(query, out errorsOutput, out debugText, sql, ultimateCompileResults, token, false);
            }
            // Select columns are compiled and collected as output columns. In an aggregate query,
            // a non-aggregate column that uses fields must appear in GROUP BY. In a detail query,
            // plain field columns are grouped by table alias, and the aliases used by computed
            // columns are collected for the tuple path when useTuplesForDetailQueries is on.
            Dictionary<string, List<SelectColumn>> columnsByAlias = new Dictionary<string, List<SelectColumn>>(StringComparer.OrdinalIgnoreCase);
            HashSet<string> tupleAliases = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (SelectColumn selectColumn in query.getSelectFields()) {
                errors += selectColumn.compileExpData(this, query);
                if (errors.Length > 0) {
                    errorsOutput = errors;
                    return null;
                }
                AggOp aggOp = selectColumn.getAggOp();
                if (aggOp == AggOp.SUM || aggOp == AggOp.MIN || aggOp == AggOp.MAX || aggOp == AggOp.COUNT || aggOp == AggOp.COUNT_DISTINCT || aggOp == AggOp.AVG || aggOp == AggOp.SUM_DISTINCT || aggOp == AggOp.MODE || aggOp == AggOp.PERCENTILE_CONT || aggOp == AggOp.PERCENTILE_DISC || aggOp == AggOp.GROUP_CONCAT) {
                    outputColumns.Add(selectColumn);
                } else if (aggOp == AggOp.NONE) {
                    if (!selectColumn.containedInGroupBy(this, query) && query.isAggregative() && !selectColumn.containsAgg() && selectColumn.CountExpFields() > 0) {
                        errorsOutput = errors + "Column " + selectColumn.ToString() + " must be contained within the group by clause ";
                        return null;
                    }
                    outputColumns.Add(selectColumn);
                    if (!query.isAggregative()) {
                        Dictionary<string, QueryField> columnFields = new Dictionary<string, QueryField>(StringComparer.OrdinalIgnoreCase);
                        selectColumn.compileExpFields(this, query, columnFields, out errors, false, false);
                        if (errors.Length > 0) {
                            errorsOutput = errors;
                            return null;
                        }
                        if (selectColumn.isDBField()) {
                            string alias = selectColumn.getDBFIeld().getTableAlias();
                            if (alias != null) {
                                if (columnsByAlias.ContainsKey(alias)) {
                                    columnsByAlias[alias].Add(selectColumn);
                                } else {
                                    List<SelectColumn> aliasColumns = new List<SelectColumn>();
                                    aliasColumns.Add(selectColumn);
                                    columnsByAlias.Add(alias, aliasColumns);
                                }
                            }
                        } else if (columnFields.Count >= 1 && useTuplesForDetailQueries) {
                            foreach (QueryField columnField in columnFields.Values) {
                                if (!tupleAliases.Contains(columnField.table_alias))
                                    tupleAliases.Add(columnField.table_alias);
                            }
                        }
                    }
                }
            }
            List<QueryTable> tupleTables = new List<QueryTable>();
            // Tuple path for detail queries: tables used by computed columns become tuple tables.
            // Every non-constant output column whose text does not contain rowcounter switches to
            // the row method, except plain fields whose alias is not a tuple alias.
            if (useTuplesForDetailQueries && !query.isAggregative()) {
                foreach (QueryTable tupleSource in queryTables) {
                    if (tupleAliases.Contains(tupleSource.getAliasName()))
                        tupleTables.Add(tupleSource);
                }
                foreach (SelectColumn outputColumn in outputColumns) {
                    if (!outputColumn.isConstant && outputColumn.ExpString().ToLower().IndexOf("rowcounter") == -1) {
                        if (outputColumn.isDBField()) {
                            QueryField outputField = outputColumn.getExpression().getQueryField();
                            if (tupleAliases.Contains(outputField.table_alias))
                                outputColumn.useRowMethod();
                        } else {
                            outputColumn.useRowMethod();
                        }
                    }
                }
            }
            // For the remaining aliases, the bytes each row would need are estimated per column: 1
            // below 255 distinct values, 2 below 65535, otherwise 4, and 4 for a column without a
            // field. Above 4 bytes, the alias becomes a tuple table using the row method. Columns
            // with 100, 1000 and 70000 values give 1 + 2 + 4 = 7, so that alias switches; two
            // byte-sized columns give 2 and keep per-column output.
            if (!query.isAggregative()) {
                foreach (KeyValuePair<string, List<SelectColumn>> aliasGroup in columnsByAlias) {
                    if (tupleAliases.Contains(aliasGroup.Key))
                        continue;
                    List<SelectColumn> aliasColumns = aliasGroup.Value;
                    int rowBytes = 0;
                    foreach (SelectColumn aliasColumn in aliasColumns) {
                        QueryField aliasField = aliasColumn.getDBFIeld();
                        if (aliasField != null) {
                            InMemoryColumnBase fieldColumn = query.getColumnFromQueryDB(aliasField.table, aliasField.field);
                            if (fieldColumn != null) {
                                int valueCount = fieldColumn.getValueCount();
                                if (valueCount < BYTE_CUTOFF)
                                    rowBytes++;
                                else if (valueCount < USHORT_CUTOFF)
                                    rowBytes += 2;
                                else
                                    rowBytes += 4;
                            }
                        } else {
                            rowBytes += 4;
                        }
                    }
                    if (rowBytes > 4) {
                        QueryTable aliasSource = query.getQueryTableFromAlias(aliasGroup.Key);
                        if (aliasSource != null) {
                            tupleTables.Add(aliasSource);
                            foreach (SelectColumn aliasColumn in aliasColumns)
                                aliasColumn.useRowMethod();
                        }
                    }
                }
            }
            // Constant fields and constant expressions are gathered for the generated code; the
            // constants reach it at run time through the constants list.
            query.compileConstFields(constants);
            string constCode = query.compileConstExp().getCodeFragment(this, query);
            List<string> tableNames = query.getTablesAsStringList();
            List<string> fieldNames = query.getExpFieldsAsListString();
            List<string> outputNames = new List<string>();
            // Skeleton of the generated class. ExecuteQuery's parameters match the call that runs
            // it further down, and @@compiledAssemblyname and {constXrefSetup} are filled in
            // later. Bucket counts scale with the row bound: for upperBoundRowLimit 1,000,000,
            // 1,000,000 >> 14 is 61, giving 256 + 61 = 317 buckets and min(8192, 62) = 62 grouped
            // buckets.
            StringBuilder code = new StringBuilder("\r\n\tusing System;\r\n\tusing System.Collections.Generic;\r\n    using System.Threading;\r\n\tusing System.Threading.Tasks;\r\n    using System.Diagnostics;\r\n\tusing irdb;\r\n    using irdb.DictionarySlim;\r\n\r\n\t\tpublic class @@compiledAssemblyname : ExecQuery\r\n\t\t\t{\r\n\t\r\n\t\t\tpublic InMemoryTable ExecuteQuery(InMemoryDatabase db , List<Expression> constants ,ClusteredIndexHelper clusteredIndexHelper,int upperBoundRowLimit,\r\n                        List<String> tableNames,List<String>fieldNames ,List<String> outputNames ,long groupFieldCountL,List<int> cd_sizes, List<InMemoryIndex> indexes,\r\n                    List<int> childColumnSizes,bool compileResults,List<InMemoryColumnBase> insubs, List<uint[]> insubsarr,List<int[]> inshortvalues,List<long> radixes, int endLimit,\r\n                    Dictionary<int,SumDistinctList> distinctListDict,Dictionary<int,StatsList> statsListDict , InMemoryQuery q,CancellationToken token){\t                \r\n                int no2DArrayBuckets = 256 + (upperBoundRowLimit >> 14 );\r\n                int no2DArrayGroupedBuckets = 8192;\r\n                no2DArrayGroupedBuckets = Math.Min(no2DArrayGroupedBuckets, (int)(1 + (upperBoundRowLimit >> 14)));\r\n                {radix_setup}\r\n\t\t\t");
            if (DEBUG_LOW_LEVEL_QUERY_STATS) {
                code.Append("int threadCount=0;");
                code.Append("long startTS=Stopwatch.GetTimestamp();");
            }
            Dictionary<string, string> columnsDone = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            // Each expression field becomes locals in the generated code: the typed column, its
            // compiled value-index array and its xref of distinct values, plus day, month and year
            // arrays for DateTime columns. columnsDone stops a field used twice from being
            // declared twice, which would not compile. Field indexes are 1-based, hence getIndex()
            // - 1 into fieldNames.
            foreach (QueryField expField in expFields.Values) {
                InMemoryColumnBase expColumn = query.getColumn(expField);
                if (expColumn == null) {
                    errorsOutput = "Could not find column " + expField.ToString() + " in Table. Internal Consistency error. You may be doing something that is not supported.";
                    return null;
                }
                string dataType = expColumn.getDataType();
                string csType = expColumn.getDataTypeCS();
                string uniqueName = query.getUniqueName(expField);
                string valueType = expColumn.getCompiledValueType();
                string valueArrayType = expColumn.getCompiledValueArrayType();
                string colName = "col_" + uniqueName;
                string valName = "val_" + uniqueName;
                string xrefName = "xref_" + uniqueName;
                int tableIndex = query.getTableIndex(expColumn.getTableName());
                if (tableIndex == -1) {
                    errorsOutput = "Could not find table " + expColumn.getTableName() + " in database. If you are seeing this error there is an internal inconsistency. ";
                    return null;
                }
                if (!columnsDone.ContainsKey(uniqueName)) {
                    code.Append(" InMemoryColumn<" + csType + "> " + colName + " = (InMemoryColumn<" + csType + ">) q.getColumnFromQueryDB( tableNames[" + tableIndex.ToString() + "], fieldNames[" + (expField.getIndex() - 1).ToString() + "]);");
                    code.Append(" " + valueType + valueArrayType + " " + valName + " = " + colName + ".compiledValues" + valueType + " ;");
                    code.Append(" " + csType + "[] " + xrefName + " = " + colName + ".xref;");
                    if (dataType.CompareTo("System.DateTime") == 0) {
                        code.Append("byte[] " + xrefName.Replace("xref_", "xref_day_") + " = " + colName + ".xref_day;");
                        code.Append("byte[] " + xrefName.Replace("xref_", "xref_month_") + " = " + colName + ".xref_month;");
                        code.Append("short[] " + xrefName.Replace("xref_", "xref_year_") + " = " + colName + ".xref_year;");
                    }
                    columnsDone.Add(uniqueName, uniqueName);
                }
            }
            // IN-subquery support is prepared here; an exception from its constructor becomes the
            // error text.
            InSubqueryCodeGenerator inSubqueries;
            try {
                inSubqueries = new InSubqueryCodeGenerator(this, query);
            } catch (Exception ex) {
                errorsOutput = ex.Message;
                return null;
            }
            code.Append(inSubqueries.genSetupCode());
            foreach (Expression constant in constants.getItems())
                code.Append(constant.genConstSetupCode());
            code.Append(constCode);
            code.Append("{constXrefSetup}");
            // AggFields builds the aggregation setup code and the DISTINCT and statistics lists;
            // the helpers it creates are later passed to ExecuteQuery.
            AggFields aggFields = new AggFields(query, outputColumns, groupFieldCount, groupSegments, tupleTables);
            errors = aggFields.setupListDistinct(this, query);
            if (errors.Length > 0) {
                errorsOutput = errors;
                return null;
            }
            errors = aggFields.setupStatsList(this, query);
            if (errors.Length > 0) {
                errorsOutput = errors;
                return null;
            }
            code.Append(aggFields.getTotalSetupCode(this));
            // Each source table gets locals for its table, row count and deleted-row flags.
            // QueryTable indexes are 1-based, so tableNames is read at getIndex() - 1.
            foreach (QueryTable codeSource in query.getTables()) {
                int sourceIndex = codeSource.getIndex();
                string tabName = "tab" + codeSource.getIndex().ToString();
                code.Append(" InMemoryTable " + tabName + "_table = q.getTableFromQueryDB( tableNames [ " + (sourceIndex - 1).ToString() + " ] );");
                code.Append(" int " + tabName + "_rowCount = " + tabName + "_table.rowCount;");
                code.Append(" bool " + tabName + "_containsDeletedRows = " + tabName + "_table.containsDeletedRows;");
                code.Append(" long[] " + tabName + "_isRowDeleted = " + tabName + "_table.isRowDeleted;");
            }
            if (where != null)
                errors += where.compileExpData(this, query, false);
            if (errors.Length > 0) {
                errorText.AppendFormat("Semantic Error Query {0} ", sql);
                errorText.AppendLine();
                errorText.Append(errors);
                errorText.AppendLine();
                errorsOutput = errorText.ToString();
                debugText = debugBuilder.ToString();
                return null;
            }
            // The join setup code follows. The main loop is then generated once per driving
            // right-join node, with the last node flagged.
            code.Append(setupCode);
            joinGenerator.GenerateDrivingRJNodes(query, this, drivingTables[0], new int[query.getTables().Count]);
            int lastRJNode = joinGenerator.getLastRJNode();
            foreach (int rjNode in joinGenerator.drivingRJNodes.ToArray()) {
                aggFields.generateMainLoop(code, this, query, where, drivingTables, joinCode, joinGenerator, rjNode, rjNode == lastRJNode, out errorsOutput, out debugText, token);
                if (errorsOutput.Length > 0)
                    return null;
            }
            // Output processing builds tableResult, whose column lookup is compiled before it is
            // returned. The xref setup lines collected by the query then replace {constXrefSetup}.
            code.Append(aggFields.genProcessOutput(this, outputNames, query));
            code.Append("tableResult.compileColumnLookup();");
            code.Append("return tableResult;");
            code.Append("}\r\n\t\t\t\t\t} ");
            StringBuilder xrefSetup = new StringBuilder();
            foreach (string setupLine in query.xrefConstSetup.Keys)
                xrefSetup.Append(setupLine);
            code = code.Replace("{constXrefSetup}", xrefSetup.ToString());
            debugBuilder.AppendFormat("Query: {0}", query.ToString());
            debugBuilder.AppendLine();
            Timer compileTimer = new Timer();
            InMemoryTable resultTable = null;
            if (!DisableTimers) {
                setupTimer.stop();
                compilerSetupTimer.addElapsed(setupTimer);
                compileTimer.start();
            }
            ExecQuery compiledQuery = null;
            // The cache key is the source before the class name is inserted, so a hit skips
            // compilation entirely. Two threads that miss at the same time may both compile; only
            // the first insert under compile_lock is kept, and each thread runs the class it
            // compiled.
            string codeKey = code.ToString();
            string classCode = codeKey;
            if (compiledCode.ContainsKey(classCode)) {
                compiledQuery = compiledCode[classCode];
                if (ATTACH_CODE_TO_DEBUGTEXT) {
                    debugBuilder.AppendLine();
                    debugBuilder.Append(classCode);
                    debugBuilder.AppendLine();
                    debugBuilder.AppendLine("Hash=" + classCode.GetHashCode().ToString());
                }
            } else {
                string className = generateClassName();
                debugBuilder.Append("Classname=" + className);
                debugBuilder.AppendLine();
                classCode = classCode.Replace("@@compiledAssemblyname", className);
                debugBuilder.Append(classCode);
                debugBuilder.AppendLine();
                string compileErrors = "";
                // useRoslyn chooses the compiler. A null result means compilation failed, and the
                // compiler's errors go into the debug text.
                if (useRoslyn) {
                    RosCompile roslyn = new RosCompile();
                    compiledQuery = roslyn.compile(classCode, className, out compileErrors) as ExecQuery;
                } else {
                    QueryCompiler compiler = new QueryCompiler();
                    compiledQuery = compiler.compile(classCode, className, out compileErrors) as ExecQuery;
                }
                if (compiledQuery != null) {
                    lock (compile_lock) {
                        if (!compiledCode.ContainsKey(codeKey)) {
                            if (DEBUG_COMPILATION_METHOD)
                                ConLogger.Write("A");
                            compiledCode.TryAdd(codeKey, compiledQuery);
                        }
                    }
                } else {
                    debugBuilder.Append("@@q is null");
                    debugBuilder.AppendLine();
                    if (compileErrors.Length > 0) {
                        debugBuilder.AppendLine("Compilation Errors:");
                        debugBuilder.AppendLine(compileErrors);
                    }
                }
            }
            debugText = debugBuilder.ToString();
            if (!DisableTimers) {
                compileTimer.stop();
                compilationTimer.addElapsed(compileTimer);
            }
            // endLimit lets the generated loop stop early only when a detail or aggregate limit
            // stop applies; -1 means no early stop.
            int endLimit = query.getEndLimit();
            if (!query.applyDetailLimitStop() && !query.applyAggLimitStop())
                endLimit = -1;
            Timer execTimer = new Timer();
            if (compiledQuery != null) {
                if (!DisableTimers)
                    execTimer.start();
                try {
                    UseHardCodedClassForDebug = false;
                    // A null table from ExecuteQuery is treated as cancellation, and an exception
                    // becomes the error text.
                    resultTable = compiledQuery.ExecuteQuery(null, constants.getItems(), aggFields.clusteredIndexHelper, aggFields.upperBoundRowLimit, tableNames, fieldNames, outputNames, groupFieldCount, aggFields.cd_sizes, joinGenerator.indexes, joinGenerator.childColumnSizes, compileResults, inSubqueries.columns, inSubqueries.arr_lookups, inSubqueries.shortValues, aggFields.radixes, endLimit, aggFields.distinctListDict, aggFields.statsListDict, query, token);
                    if (resultTable == null) {
                        errorsOutput = "Query Cancelled";
                        debugText = debugBuilder.ToString();
                        return null;
                    }
                } catch (Exception ex) {
                    errorText.Append(" Error Executing Query" + ex.ToString());
                    errorsOutput = errorText.ToString();
                    debugText = debugBuilder.ToString();
                    return null;
                }
                if (!DisableTimers) {
                    execTimer.stop();
                    executionTimer.addElapsed(execTimer);
                }
                // For OVER clauses the result is compiled, and each OVER column's ORDER BY
                // positions are set up against it.
                if (query.containsOver()) {
                    resultTable.compileTable();
                    int columnPos = 0;
                    foreach (SelectColumn overColumn in query.getColumns()) {
                        if (overColumn.containsOver() && !overColumn.getOverClause().setupOrderByPositions(this, query, resultTable, columnPos, out errorsOutput))
                            return null;
                        columnPos++;
                    }
                }
                // HAVING runs as a second query over the result, which is registered as a temp
                // table. Its outcome is returned directly, without the sort and limit below, and
                // the temp table is dropped on every path.
                if (query.getHaving() != null) {
                    string havingName = generateTempTableName();
                    resultTable.setTableName(havingName);
                    add(havingName, resultTable);
                    InMemoryQuery havingQuery = query.generateHavingQuery(havingName);
                    try {
                        errors = havingQuery.compileSubqueries(this, out debugText, token);
                        if (errors.Length > 0) {
                            dropTable(havingName);
                            havingQuery.dropTempTables(this);
                            errorsOutput = errors;
                            return null;
                        }
                    } catch (Exception ex) {
                        errorsOutput = errorsOutput + " Error Parsing Having Clause in Query" + ex.ToString();
                        dropTable(havingName);
                        havingQuery.dropTempTables(this);
                        return null;
                    }
                    try {
                        resultTable = execute(havingQuery, out errorsOutput, out debugText, havingQuery.ToString(), ultimateCompileResults, token, generateFilteredTables);
                        dropTable(havingName);
                        havingQuery.dropTempTables(this);
                    } catch (Exception ex) {
                        errorsOutput = errorsOutput + " Error Executing Query" + ex.ToString();
                        dropTable(havingName);
                        havingQuery.dropTempTables(this);
                        return null;
                    }
                    return resultTable;
                }
                // ORDER BY is applied to the result table.
                resultTable.sortTable(query, out errorsOutput, out debugText);
                if (errorsOutput.Length > 0)
                    return null;
            }
            // A compilation failure is reported as an error, and the debug text is echoed to
            // ConLogger when echoQueryCompilationDebug is on.
            if (compiledQuery == null) {
                errorText.Append(" Query didn't compile - q is null");
                errorsOutput = errorText.ToString();
                debugText = debugBuilder.ToString();
                if (echoQueryCompilationDebug) {
                    ConLogger.WriteLine("Debug info query compilation errors.");
                    ConLogger.WriteLine("Error: " + errorsOutput);
                    ConLogger.WriteLine(debugText);
                }
                return null;
            }
            errorsOutput = errorText.ToString();
            debugText = debugBuilder.ToString();
            if (resultTable.applyQueryLimit(query))
                resultTable = new InMemoryTable(resultTable, query.getStartLimit(), query.getEndLimit());
            if (!ultimateCompileResults && resultTable != null && resultTable.isCompiled)
                resultTable = InMemoryTable.decompileTable(resultTable, token);
            return resultTable;
        }

        /// <summary>
        /// Prints the static timers; index and I/O timers are printed only when their display
        /// switches are on.
        /// </summary>
        public static void DisplayTimings() {
            loadingTimer.displayTimings();
            parsingTimer.displayTimings();
            compilationTimer.displayTimings();
            compilerSetupTimer.displayTimings();
            indexTimer.displayTimings();
            if (InMemoryIndex.DISPLAY_INDEX_TIMINGS)
                InMemoryIndex.globalTimings.displayIndexTimings();
            executionTimer.displayTimings();
            mainLoopTimer.displayTimings();
            processTimer.displayTimings();
            reductionTimer.displayTimings();
            limitTimer.displayTimings();
            sortTimer.displayTimings();
            clusteredIndexTimer.displayTimings();
            unionAllAppendTimer.displayTimings();
            loadTimer.displayTimings();
            if (InMemoryTable.TRACK_IO_TIMINGS && InMemoryTable.DISPLAY_IO_TIMINGS) {
                loadTimers.displayTimings();
                saveTimers.displayTimings();
            }
            saveTimer.displayTimings();
            withCombineTimer.displayTimings();
            importTableCompileTimer.displayTimings();
            commandTimer.displayTimings();
            flushTimer.displayTimings();
            Intersect.DisplayGlobalTimings();
            BigSort.DisplayTimings();
            importTransferTimer.displayTimings();
            lazyLoadLockTimer.displayTimings();
            lazyLoadSeekTimer.displayTimings();
            lazyLoadColumnTimer.displayTimings();
        }

        /// <summary>
        /// Replaces the static timers with fresh instances rather than zeroing them, so any
        /// reference taken earlier keeps its old totals. withCombineTimer, limitDict,
        /// importCompilationTimer and the lazy-load timers are not replaced and keep accumulating.
        /// </summary>
        public static void ResetTimings() {
            loadingTimer = new Timer("Loading");
            parsingTimer = new Timer("Parsing");
            compilationTimer = new Timer("Compilation");
            compilerSetupTimer = new Timer("Compiler Setup");
            indexTimer = new Timer("   Index");
            executionTimer = new Timer("Execution");
            mainLoopTimer = new Timer("   Main Loop");
            reductionTimer = new Timer("   Reduction");
            processTimer = new Timer("   Process");
            sortTimer = new Timer("   Sort");
            limitTimer = new Timer("   Apply Limit");
            saveTimer = new Timer("Save");
            flushTimer = new Timer("Save - Flush");
            saveTableTimer = new Timer("Save - Table");
            loadTimer = new Timer("Load");
            if (InMemoryTable.TRACK_IO_TIMINGS) {
                loadTimers.reset();
                saveTimers.reset();
            }
            clusteredIndexTimer = new Timer("Index");
            unionAllAppendTimer = new Timer("Union ALL Append");
            importTableCompileTimer = new Timer("Import Table Compile");
            commandTimer = new Timer("Command");
            importTransferTimer = new Timer("Import Transfer");
            Intersect.ResetGlobalTimings();
            if (InMemoryIndex.DISPLAY_INDEX_TIMINGS)
                InMemoryIndex.resetTimings();
        }

        /// <summary>
        /// Counts tables not flagged as temp.
        /// </summary>
        public int getPermanentTableCount() {
            int count = 0;
            foreach (InMemoryTable table in tables.Values) {
                if (!table.isTempTable)
                    count++;
            }
            return count;
        }

        /// <summary>
        /// Rewrites a table without its deleted rows by running SELECT * over it and swapping the
        /// result in under the same name. The new table keeps the lock object, the volatile flag
        /// and the clustered index column, and the old one is replaced without shredding. Returns
        /// true at once when nothing is deleted, and false when the table is missing or the query
        /// fails.
        /// </summary>
        public bool purgeDeletedRows(string tableName, CancellationToken token) {
            InMemoryTable table = getTable(tableName);
            if (table == null)
                return false;
            if (!table.containsDeletedRows)
                return true;
            lock (table.updateLock) {
                // The query runs while updateLock is held, so other writers wait; the lock is
                // re-entrant for this thread.
                string sql = "select * from [" + tableName + "]";
                InMemoryTable purged = execute(sql, token);
                if (purged == null)
                    return false;
                purged.updateLock = table.updateLock;
                purged.isVolatile = table.isVolatile;
                if (table.hasClusteredIndex())
                    purged.createClusteredIndex(table.clusteredOn);
                purged.setTableName(tableName);
                updateTable(tableName, purged, false);
            }
            return true;
        }

        /// <summary>
        /// Writes the database to a stream: magic number, format version 1, an entry count, then
        /// the entries. The optional block pointer at the start and the block statistics at the end
        /// form the file summary that lazy loading seeks by, so the summary is dropped for a stream
        /// that cannot seek. Deleted rows are purged once outside the locks and again per table
        /// under its updateLock, where each table is also compiled and cloned, so the write works
        /// from a snapshot. Shredded tables are left out.
        /// </summary>
        public void save(BinaryWriterArray writer, bool generateFileSummary, CancellationToken token) {
            writer.Write(MAGIC_NUM);
            writer.Write(1);
            int flushedCount = getFlushedTableCount();
            if (!writer.BaseStream.CanSeek)
                generateFileSummary = false;
            foreach (InMemoryTable table in tables.Values) {
                if (!table.isTempTable)
                    purgeDeletedRows(table.getTableName(), token);
            }
            ConcurrentDictionary<string, InMemoryTable> toSave = new ConcurrentDictionary<string, InMemoryTable>(StringComparer.OrdinalIgnoreCase);
            foreach (InMemoryTable table in tables.Values) {
                if (table.isTempTable)
                    continue;
                table.makeSureTableIsLoaded(this);
                lock (table.updateLock) {
                    purgeDeletedRows(table.getTableName(), token);
                    InMemoryTable current = getTable(table.getTableName());
                    if (current == null)
                        current = table;
                    if (!current.isCompiled)
                        current.compileTable();
                    if (!current.isShreaded) {
                        current = InMemoryTable.Clone(current);
                        current.setTableName(table.getTableName());
                        toSave.TryAdd(table.getTableName(), current);
                    }
                }
            }
            // The count covers saved tables, tables inside flushed files, one entry each for
            // dynamic tables, procedures, functions and views when any exist, the summary pointer
            // and the collation table. With 3 tables, 1 flushed table, some procedures, a summary
            // and the default collation, it is 3 + 1 + 1 + 1 = 6.
            writer.Write(toSave.Count + flushedCount + (dynamicTables.Count > 0 ? 1 : 0) + (storedProcedures.Count > 0 ? 1 : 0) + (storedFunctions.Count > 0 ? 1 : 0) + (storedViews.Count > 0 ? 1 : 0) + (generateFileSummary ? 1 : 0) + (sComparer != StringComparer.OrdinalIgnoreCase ? 1 : 0));
            if (generateFileSummary) {
                InMemoryTable blockPointer = new InMemoryTable("blockpointer_start", -1L, true);
                blockPointer.setTableName(BlockStats.blockPointerStartTableName);
                blockPointer.save(writer);
                writer.trackBlockStats();
            }
            if (sComparer != StringComparer.OrdinalIgnoreCase)
                generateSystemTable().save(writer);
            // Procedures, functions, views and dynamic tables are written as generated tables
            // after the ordinary ones; load recognises them by name and converts them back.
            foreach (InMemoryTable table in toSave.Values) {
                if (!table.isTempTable) {
                    table.save(writer);
                    if (statsText != null) {
                        statsText.AppendLine("Table " + table.getTableName() + " with " + table.rowCount.ToString() + " rows and " + table.getPermanentColumnCount().ToString() + " columns.");
                        table.genStatsText(statsText);
                    }
                }
            }
            if (dynamicTables.Count > 0)
                DynamicTable.generateIT(this).save(writer);
            if (storedProcedures.Count > 0)
                StoredProcedure.generateIT(this).save(writer);
            if (storedFunctions.Count > 0)
                StoredFunction.generateIT(this).save(writer);
            if (storedViews.Count > 0)
                StoredView.generateIT(this).save(writer);
            writer.Flush();
            // Flushed side files hold table records written by flush without a header, so their
            // bytes are appended unchanged. Their block statistics are merged when a summary is
            // being built.
            if (flushedCount > 0) {
                foreach (FlushedTables flushed in flushedTables) {
                    if (writer.blockStats != null)
                        writer.mergeBlockStats(flushed.blockstats);
                    using (FileStream flushedFile = File.OpenRead(flushed.fileName)) {
                        flushedFile.CopyTo(writer.BaseStream);
                    }
                }
                writer.Flush();
            }
            if (generateFileSummary)
                writer.writeBlockStats();
        }

        /// <summary>
        /// Saves under SAVE_LOCK, using the file summary setting from DBConfig.
        /// </summary>
        public bool save(string fileName, CancellationToken token) {
            lock (SAVE_LOCK) {
                return save(fileName, DBConfig.enableFileSummary, token);
            }
        }

        [Obsolete("Please use the version of save with a CancellationToken")]
        public bool save(string fileName) {
            return save(fileName, DBConfig.enableFileSummary, default(CancellationToken));
        }

        /// <summary>
        /// Writes to a uniquely named temp file next to the target, then moves it into place, or
        /// uses File.Replace when the target exists, so a failure while writing leaves the previous
        /// file intact. With encryption the stream is wrapped and no summary is written. Stats
        /// text, when kept, goes to a .stats file, and failures there are ignored.
        /// </summary>
        public bool save(string fileName, bool generateFileSummary, CancellationToken token) {
            Timer timer = new Timer();
            if (!DisableTimers)
                timer.start();
            string tempFile = fileName + "." + Util.RandomFileChunk() + ".tmp";
            using (FileStream fileStream = new FileStream(tempFile, FileMode.Create, FileAccess.Write)) {
                if (encryptDecypt == null) {
                    using (BinaryWriterArray writer = new BinaryWriterArray(fileStream)) {
                        save(writer, generateFileSummary, token);
                        fileStream.Flush();
                    }
                } else {
                    using (Stream encrypted = encryptDecypt.constructOutputStream(fileStream))
                    using (BinaryWriterArray writer = new BinaryWriterArray(encrypted)) {
                        save(writer, false, token);
                        writer.Flush();
                    }
                }
                fileStream.Close();
            }
            if (!File.Exists(fileName))
                File.Move(tempFile, fileName);
            else
                File.Replace(tempFile, fileName, null);
            if (!DisableTimers) {
                timer.stop();
                saveTimer.addElapsed(timer);
            }
            if (statsText != null) {
                try {
                    statsText.AppendLine("");
                    statsText.AppendLine("Saved at " + DateTime.UtcNow.ToString());
                    File.WriteAllText(fileName + ".stats", statsText.ToString());
                } catch (Exception) {
                }
            }
            return true;
        }

        /// <summary>
        /// Writes one table in the database format: magic number, version 1 and a count of 1, then
        /// the table after its deleted rows are purged. The target is deleted first. If it still
        /// exists, the move is retried every 50 ms for up to 600 tries, about 30 seconds, after
        /// which the temp file is removed and an IOException is thrown.
        /// </summary>
        public bool saveTable(string tableName, string fileName, CancellationToken token) {
            if (getTable(tableName) == null)
                throw new Exception("Table " + tableName + " not found.");
            Timer timer = new Timer();
            if (!DisableTimers)
                timer.start();
            string tempFile = fileName + "." + Util.RandomFileChunk() + ".tmp";
            using (FileStream fileStream = new FileStream(tempFile, FileMode.Create, FileAccess.Write)) {
                using (BinaryWriterArray writer = new BinaryWriterArray(fileStream)) {
                    writer.Write(MAGIC_NUM);
                    writer.Write(1);
                    writer.Write(1);
                    purgeDeletedRows(tableName, token);
                    getTable(tableName).save(writer);
                    writer.Flush();
                    fileStream.Flush();
                }
                fileStream.Close();
            }
            File.Delete(fileName);
            if (!File.Exists(fileName)) {
                File.Move(tempFile, fileName);
            } else {
                bool moved = false;
                for (int attempt = 0; attempt < 600; attempt++) {
                    Thread.Sleep(50);
                    if (!File.Exists(fileName)) {
                        File.Move(tempFile, fileName);
                        moved = true;
                        break;
                    }
                }
                if (!moved) {
                    File.Delete(tempFile);
                    throw new IOException("Saving of In Memory Database failed. Timed out trying to move Temp In Memory File");
                }
            }
            if (!DisableTimers) {
                timer.stop();
                saveTableTimer.addElapsed(timer);
            }
            return true;
        }

        /// <summary>
        /// Same temp-file and retry scheme as saveTable, writing the table as CSV.
        /// </summary>
        public bool saveTableCSV(string tableName, string fileName, CancellationToken token) {
            if (getTable(tableName) == null)
                throw new Exception("Table " + tableName + " not found.");
            Timer timer = new Timer();
            if (!DisableTimers)
                timer.start();
            string tempFile = fileName + "." + Util.RandomFileChunk() + ".tmp";
            using (StreamWriter writer = new StreamWriter(tempFile)) {
                purgeDeletedRows(tableName, token);
                getTable(tableName).saveCSV(writer);
                writer.Flush();
                writer.Close();
            }
            File.Delete(fileName);
            if (!File.Exists(fileName)) {
                File.Move(tempFile, fileName);
            } else {
                bool moved = false;
                for (int attempt = 0; attempt < 600; attempt++) {
                    Thread.Sleep(50);
                    if (!File.Exists(fileName)) {
                        File.Move(tempFile, fileName);
                        moved = true;
                        break;
                    }
                }
                if (!moved) {
                    File.Delete(tempFile);
                    throw new IOException("Saving of CSV failed. Timed out trying to move CSV File");
                }
            }
            if (!DisableTimers) {
                timer.stop();
                saveTableTimer.addElapsed(timer);
            }
            return true;
        }

        /// <summary>
        /// Same scheme as saveTable, for Parquet. The table is fetched again after purging, since
        /// purging swaps in a new table, and it is compiled before writing.
        /// </summary>
        public bool saveTableParquet(string tableName, string fileName, CancellationToken token) {
            InMemoryTable table = getTable(tableName);
            if (table == null)
                throw new Exception("Table " + tableName + " not found.");
            Timer timer = new Timer();
            if (!DisableTimers)
                timer.start();
            string tempFile = fileName + "." + Util.RandomFileChunk() + ".tmp";
            purgeDeletedRows(tableName, token);
            table = getTable(tableName);
            if (table == null)
                throw new Exception("Table " + tableName + " is unexpectedly null, after purging deleted rows.");
            table.compileTable();
            irdb.parquet.SaveInMemoryAsParquet.saveInMemoryTableAsParquetFile(tempFile, table, true);
            File.Delete(fileName);
            if (!File.Exists(fileName)) {
                File.Move(tempFile, fileName);
            } else {
                bool moved = false;
                for (int attempt = 0; attempt < 600; attempt++) {
                    Thread.Sleep(50);
                    if (!File.Exists(fileName)) {
                        File.Move(tempFile, fileName);
                        moved = true;
                        break;
                    }
                }
                if (!moved) {
                    File.Delete(tempFile);
                    throw new IOException("Saving of CSV failed. Timed out trying to move CSV File");
                }
            }
            if (!DisableTimers) {
                timer.stop();
                saveTableTimer.addElapsed(timer);
            }
            return true;
        }

        public bool flush(string fileName, CancellationToken token) {
            return flush(fileName, (string)null, token);
        }

        /// <summary>
        /// Writes tables to a side file without a header, tracking block statistics, then removes
        /// them from memory: all tables when tableName is null, otherwise only the named one. Temp
        /// tables are purged but not written. The file is recorded in flushedTables with its table
        /// count, so later saves append it.
        /// </summary>
        public bool flush(string fileName, string tableName, CancellationToken token) {
            int flushedCount = 0;
            Timer timer = new Timer();
            if (!DisableTimers)
                timer.start();
            BlockStats blockStats = null;
            using (FileStream fileStream = new FileStream(fileName, FileMode.Create, FileAccess.Write)) {
                using (BinaryWriterArray writer = new BinaryWriterArray(fileStream)) {
                    blockStats = writer.trackFlushedBlockStats();
                    foreach (InMemoryTable table in tables.Values) {
                        if (tableName == null || string.Compare(table.getTableName(), tableName, StringComparison.OrdinalIgnoreCase) == 0)
                            purgeDeletedRows(table.getTableName(), token);
                    }
                    foreach (InMemoryTable table in tables.Values) {
                        if (table.isTempTable)
                            continue;
                        if (tableName == null || string.Compare(table.getTableName(), tableName, StringComparison.OrdinalIgnoreCase) == 0) {
                            table.save(writer);
                            if (statsText != null) {
                                statsText.AppendLine("Table " + table.getTableName() + " with " + table.rowCount.ToString() + " rows and " + table.getPermanentColumnCount().ToString() + " columns.");
                                table.genStatsText(statsText);
                            }
                            flushedCount++;
                        }
                    }
                    writer.Flush();
                    writer.Close();
                }
                fileStream.Close();
            }
            if (!DisableTimers) {
                timer.stop();
                flushTimer.addElapsed(timer);
            }
            // A full flush shreds every table, temp tables included, and clears the registry;
            // shredding errors are ignored.
            if (tableName == null) {
                foreach (InMemoryTable table in tables.Values) {
                    try {
                        table.shredTable();
                    } catch (Exception) {
                    }
                }
                tables.Clear();
                tableCount = 0;
            } else {
                dropTable(tableName);
            }
            FlushedTables flushed = new FlushedTables();
            flushed.tables = flushedCount;
            flushed.fileName = fileName;
            flushed.blockstats = blockStats;
            addFlushedTables(flushed);
            return true;
        }

        /// <summary>
        /// Creates the list on first use.
        /// </summary>
        public void addFlushedTables(FlushedTables ft) {
            if (flushedTables == null)
                flushedTables = new List<FlushedTables>();
            flushedTables.Add(ft);
        }

        /// <summary>
        /// Flushed files are numbered from 1, so this returns one more than the current count.
        /// </summary>
        public int getNextFlushedIndex() {
            if (flushedTables == null)
                return 1;
            return flushedTables.Count + 1;
        }

        /// <summary>
        /// The collation is reset to OrdinalIgnoreCase before loading, so tables are read with a
        /// known comparer, and is then taken from the saved system table if one is present. Both
        /// steps change the static collation for the whole process.
        /// </summary>
        public InMemoryDatabase(string fileName, bool lazyLoad, string lazyLoadFileSuffix, bool assignCollationFromFile, CancellationToken token) {
            if (assignCollationFromFile)
                setCollation("OrdinalIgnoreCase");
            load(fileName, lazyLoad, lazyLoadFileSuffix, token, 1);
            if (assignCollationFromFile) {
                InMemoryTable systemTable = getTable(SYSTEM_TABLE_NAME);
                if (systemTable != null)
                    setCollation((string)systemTable.getColumn("collation").getValueObj(0));
            }
        }

        public InMemoryDatabase(string fileName, CancellationToken token) {
            load(fileName, false, (string)null, token, lazyLoadConcurrentStreams);
        }

        public InMemoryDatabase(string fileName, CancellationToken token, int noStreams) {
            load(fileName, false, (string)null, token, noStreams);
        }

        public InMemoryDatabase(string fileName, bool lazyLoad, string lazyLoadSuffix, CancellationToken token) {
            load(fileName, lazyLoad, lazyLoadSuffix, token, lazyLoadConcurrentStreams);
        }

        /// <summary>
        /// Opens a file through genericFileIO and loads it. The stream count is clamped to between
        /// 1 and the processor count, so 0 becomes 1. A non-seekable stream or encryption forces a
        /// single stream without lazy loading. When the file had a block summary, one reader per
        /// stream is opened on the file and saved procedures, views and functions are restored;
        /// unless lazyLoad is set, every column is then loaded at once and the readers are closed.
        /// </summary>
        private void load(string fileName, bool lazyLoad, string lazyLoadSuffix, CancellationToken token, int noStreams) {
            if (noStreams < 1)
                noStreams = 1;
            if (noStreams > Environment.ProcessorCount)
                noStreams = Environment.ProcessorCount;
            genericSetup();
            currentName = fileName;
            Timer timer = new Timer();
            if (!DisableTimers)
                timer.start();
            bool postProcessLazyLoad = false;
            using (Stream fileStream = genericFileIO.openFile(fileName)) {
                if (encryptDecypt == null) {
                    using (BinaryReaderArray reader = new BinaryReaderArray(fileStream)) {
                        if (!reader.BaseStream.CanSeek) {
                            lazyLoad = false;
                            noStreams = 1;
                        }
                        load(reader, lazyLoad, out postProcessLazyLoad, token, noStreams);
                        if (!DisableTimers) {
                            timer.stop();
                            loadTimer.addElapsed(timer);
                        }
                    }
                } else {
                    using (Stream decrypted = encryptDecypt.constructInputStream(fileStream))
                    using (BinaryReaderArray reader = new BinaryReaderArray(decrypted)) {
                        load(reader, false, out postProcessLazyLoad, token, 1);
                        if (!DisableTimers) {
                            timer.stop();
                            loadTimer.addElapsed(timer);
                        }
                    }
                }
                GenericFileInfo fileInfo = genericFileIO.getFileInfo(fileName);
                if (fileInfo != null) {
                    openedFileSize = fileInfo.FileSize;
                    file_created = fileInfo.FileCreated;
                } else {
                    openedFileSize = -1L;
                    file_created = DateTime.UtcNow;
                }
                if (postProcessLazyLoad) {
                    lazyReaders = constructLazyReaders(fileName, noStreams);
                    lazyReaderFilename = fileName;
                    deleteLazyFile = false;
                    processSystemTables(lazyReaders[0], token);
                    if (!lazyLoad) {
                        ensureDatabaseIsLoaded();
                        deleteLazyFile = false;
                        closeLazyReaders();
                    }
                }
            }
        }

        /// <summary>
        /// Loads every unloaded column in one batch through loadColumns. Tables whose names match a
        /// SQL LIKE pattern in InMemoryDBHost.skipTables are dropped instead.
        /// </summary>
        private void ensureDatabaseIsLoaded() {
            if (lazyReaders == null)
                return;
            List<InMemoryColumnBase> toLoad = new List<InMemoryColumnBase>();
            foreach (string name in getTableNames()) {
                if (name == null)
                    continue;
                bool skip = false;
                if (InMemoryDBHost.skipTables != null) {
                    foreach (string pattern in InMemoryDBHost.skipTables) {
                        if (SqlLikeStringUtilities.SqlLike(pattern, name)) {
                            skip = true;
                            break;
                        }
                    }
                }
                if (skip) {
                    dropTable(name);
                } else {
                    InMemoryTable table = getTable(name);
                    if (table != null) {
                        List<InMemoryColumnBase> tableColumns = table.getColumns();
                        if (tableColumns != null) {
                            for (int col = 0; col < tableColumns.Count; col++) {
                                if (tableColumns[col] != null && !tableColumns[col].isLoaded())
                                    toLoad.Add(tableColumns[col]);
                            }
                        }
                    }
                }
            }
            if (toLoad.Count > 0)
                loadColumns(toLoad);
        }

        /// <summary>
        /// Each reader gets its own stream on the file, so the readers can seek independently.
        /// </summary>
        public BinaryReaderArray[] constructLazyReaders(string fileName, int noStreams) {
            BinaryReaderArray[] readers = new BinaryReaderArray[noStreams];
            for (int i = 0; i < readers.Length; i++)
                readers[i] = new BinaryReaderArray(genericFileIO.openFile(fileName));
            return readers;
        }

        /// <summary>
        /// Turns the special tables that save writes for dynamic tables, procedures, views and
        /// functions back into objects, dropping each special table afterwards, and marks the
        /// collation table as temp. It runs under lazyReadLock with bypassReadOnlyWhenOpening set,
        /// so definitions restored in read-only mode are accepted. The lock is re-entrant, so
        /// loading columns inside it on this thread does not block.
        /// </summary>
        public void processSystemTables(BinaryReaderArray reader, CancellationToken token) {
            lock (lazyReadLock) {
                bypassReadOnlyWhenOpening = true;
                InMemoryTable systemTable = getTable(DynamicTable.dynamicTableSaveName);
                if (systemTable != null && InMemoryDBHost.EnableDynamicTables) {
                    systemTable.makeSureTableIsLoaded(this);
                    DynamicTable.populateDynamicTables(this, systemTable);
                    dropTable(DynamicTable.dynamicTableSaveName);
                }
                systemTable = getTable(StoredProcedure.spTableSaveName);
                if (systemTable != null) {
                    systemTable.makeSureTableIsLoaded(this);
                    StoredProcedure.populateProcedures(this, systemTable, token);
                    dropTable(StoredProcedure.spTableSaveName);
                }
                systemTable = getTable(StoredView.viewTableSaveName);
                if (systemTable != null) {
                    systemTable.makeSureTableIsLoaded(this);
                    StoredView.populateViews(this, systemTable, token);
                    dropTable(StoredView.viewTableSaveName);
                }
                systemTable = getTable(StoredFunction.sfTableSaveName);
                if (systemTable != null) {
                    systemTable.makeSureTableIsLoaded(this);
                    StoredFunction.populateFunctions(this, systemTable, token);
                    dropTable(StoredFunction.sfTableSaveName);
                }
                systemTable = getTable(SYSTEM_TABLE_NAME);
                if (systemTable != null) {
                    systemTable.makeSureTableIsLoaded(this);
                    systemTable.isTempTable = true;
                }
                bypassReadOnlyWhenOpening = false;
            }
        }

        /// <summary>
        /// Loads from an open reader without lazy loading and names the database "Network Loaded".
        /// </summary>
        public InMemoryDatabase(BinaryReaderArray reader, CancellationToken token) {
            genericSetup();
            currentName = "Network Loaded";
            Timer timer = new Timer();
            if (!DisableTimers)
                timer.start();
            bool postProcessLazyLoad = false;
            load(reader, false, out postProcessLazyLoad, token, 1);
            if (!DisableTimers) {
                timer.stop();
                loadTimer.addElapsed(timer);
            }
        }

        /// <summary>
        /// Reads the header and the table records; the magic number and version must match. When
        /// lazy or multi-stream loading is requested and the first record is the block pointer
        /// table, its value is the offset of the block statistics: the reader seeks there,
        /// BlockStats.populateDB registers the tables, and sequential reading stops. Otherwise the
        /// pointer record is skipped, special tables are converted, the collation table is marked
        /// temp, and tables matching skipTables are left out.
        /// </summary>
        private void load(BinaryReaderArray reader, bool lazyLoad, out bool postProcessLazyLoad, CancellationToken token, int noStreams) {
            postProcessLazyLoad = false;
            if (reader.ReadInt32() != MAGIC_NUM) {
                if (!DisableTimers)
                    loadTimer.stop();
                throw new NotIRDBFileException("Not an " + DBConfig.DatabaseFileDesc + " Save File");
            }
            if (reader.ReadInt32() != 1) {
                if (!DisableTimers)
                    loadTimer.stop();
                throw new InvalidVersionException("Can't process " + DBConfig.DatabaseType + "  save version");
            }
            int count = reader.ReadInt32();
            tableCount = count;
            for (int i = 0; i < count; i++) {
                InMemoryTable table = new InMemoryTable(reader);
                string name = table.getTableName();
                if (i == 0 && (lazyLoad || noStreams > 1) && string.Compare(name, BlockStats.blockPointerStartTableName, StringComparison.OrdinalIgnoreCase) == 0) {
                    long blockStart = (long)table.getColumn(0).getValueObj(0);
                    reader.BaseStream.Seek(blockStart, SeekOrigin.Begin);
                    BlockStats.populateDB(this, reader);
                    postProcessLazyLoad = true;
                    break;
                }
                if (string.Compare(name, BlockStats.blockPointerStartTableName, StringComparison.OrdinalIgnoreCase) == 0)
                    continue;
                if (string.Compare(name, DynamicTable.dynamicTableSaveName, StringComparison.OrdinalIgnoreCase) == 0) {
                    if (InMemoryDBHost.EnableDynamicTables) {
                        bypassReadOnlyWhenOpening = true;
                        DynamicTable.populateDynamicTables(this, table);
                        bypassReadOnlyWhenOpening = false;
                    }
                } else if (string.Compare(name, StoredProcedure.spTableSaveName, StringComparison.OrdinalIgnoreCase) == 0) {
                    bypassReadOnlyWhenOpening = true;
                    StoredProcedure.populateProcedures(this, table, token);
                    bypassReadOnlyWhenOpening = false;
                } else if (string.Compare(name, StoredView.viewTableSaveName, StringComparison.OrdinalIgnoreCase) == 0) {
                    bypassReadOnlyWhenOpening = true;
                    StoredView.populateViews(this, table, token);
                    bypassReadOnlyWhenOpening = false;
                } else if (string.Compare(name, StoredFunction.sfTableSaveName, StringComparison.OrdinalIgnoreCase) == 0) {
                    bypassReadOnlyWhenOpening = true;
                    StoredFunction.populateFunctions(this, table, token);
                    bypassReadOnlyWhenOpening = false;
                } else {
                    if (string.Compare(name, SYSTEM_TABLE_NAME, StringComparison.OrdinalIgnoreCase) == 0)
                        table.isTempTable = true;
                    bool skip = false;
                    if (InMemoryDBHost.skipTables != null) {
                        foreach (string pattern in InMemoryDBHost.skipTables) {
                            if (SqlLikeStringUtilities.SqlLike(pattern, name)) {
                                skip = true;
                                break;
                            }
                        }
                    }
                    if (!skip)
                        tables.TryAdd(table.getTableName(), table);
                }
            }
            // tableCount starts as the stored entry count and becomes the number of tables
            // actually registered, unless the block summary path was taken.
            if (!postProcessLazyLoad)
                tableCount = tables.Count;
        }

        /// <summary>
        /// Returns column names for a table; failing that, for a view by computing its schema;
        /// failing that, for a dynamic table's schema when dynamic tables are enabled. Returns null
        /// when none match. The type, width and precision lists are passed on to the table's
        /// getColumnNames.
        /// </summary>
        public string[] getColumnNames(string tableName, List<DataTypes> dataTypes, List<int> columnWidths, List<int> precisions, CancellationToken token) {
            InMemoryTable table = getTable(tableName);
            if (table == null && getView(tableName) != null) {
                StoredView view = getView(tableName);
                if (view == null)
                    return null;
                string viewErrors = null;
                string viewDebug = null;
                table = view.getSchemaTable(this, out viewErrors, out viewDebug, token);
                if (viewErrors.Length > 0)
                    return null;
            }
            if (table == null) {
                if (!InMemoryDBHost.EnableDynamicTables)
                    return null;
                DynamicTable dynamicTable = getDynamicTable(tableName);
                if (dynamicTable == null)
                    return null;
                table = dynamicTable.schemaTable;
                if (table == null)
                    return null;
            }
            return table.getColumnNames(dataTypes, columnWidths, precisions);
        }

        /// <summary>
        /// Turns a string into an identifier-safe name. A positive hash code gets "aa"; zero or a
        /// negative one gets "bb" with the sign dropped, so 42 gives "aa42" and -42 gives "bb42".
        /// string.GetHashCode is not guaranteed to match across processes or runtime versions, so
        /// these names hold only within one run.
        /// </summary>
        public static string GenHashcodeFromString(string token) {
            int hash = token.GetHashCode();
            if (hash > 0)
                return "aa" + hash.ToString();
            return "bb" + (0 - hash).ToString();
        }

        /// <summary>
        /// Lower-cases first, so names that differ only in case map to the same identifier.
        /// </summary>
        public static string getUniqueName(string token) {
            return GenHashcodeFromString(token.ToLower());
        }

        public void addConstantColumn(int value, string columnName) {
            addConstantColumn<int>(value, columnName, "System.Int32");
        }

        public void addConstantColumn(long value, string columnName) {
            addConstantColumn<long>(value, columnName, "System.Int64");
        }

        public void addConstantColumn(string value, string columnName) {
            addConstantColumn<string>(value, columnName, "System.String");
        }

        /// <summary>
        /// Adds the constant column to every compiled table that lacks it; uncompiled tables are
        /// skipped.
        /// </summary>
        public void addConstantColumn<T>(T value, string columnName, string datatype) where T : IComparable<T>, IEquatable<T> {
            foreach (InMemoryTable table in tables.Values) {
                if (table.isCompiled && table.getColumn(columnName) == null)
                    table.addConstantColumn<T>(value, columnName, datatype);
            }
        }

        /// <summary>
        /// Drops temp tables that have been idle longer than the timeout. Ticks are 100 ns, so one
        /// minute is 60 × 10,000,000 ticks and 30 minutes is 18,000,000,000. ConcurrentDictionary
        /// allows dropping during the enumeration; errors are logged, not thrown.
        /// </summary>
        public void unloadInactiveTempTables(int timeOutInMinutes) {
            try {
                long now = DateTime.UtcNow.Ticks;
                long timeout = timeOutInMinutes * 60L * 10000000L;
                foreach (InMemoryTable table in tables.Values) {
                    if (table.isTempTable && now - table.lastActive.Ticks > timeout) {
                        ConLogger.WriteLine("Dropping Temp Table " + table.getTableName());
                        dropTable(table.getTableName());
                    }
                }
            } catch (Exception e) {
                ConLogger.WriteLine(e);
            }
        }

        public bool addColumnToTable(string tableName, string columnName, string expression, out string errors, bool isHidden, bool mapNullRowToValue, Expression originalExp, InMemoryQuery q, CancellationToken token, bool isVolatile) {
            return addColumnToTable(tableName, columnName, expression, out errors, isHidden, (ConcurrentDictionary<string, ImpVar>)null, mapNullRowToValue, originalExp, q, token, isVolatile);
        }

        /// <summary>
        /// Builds a copy of the table without the column and swaps it in under the old table's
        /// lock. A missing column counts as success when ifExists is set.
        /// </summary>
        public bool removeColumnFromTable(string tableName, string columnName, bool ifExists, CancellationToken token, out string errors) {
            InMemoryTable table = getTable(tableName);
            if (table == null) {
                errors = "Table " + tableName + " does not exist in the database.";
                return false;
            }
            if (table.getColumn(columnName) == null) {
                if (ifExists) {
                    errors = "";
                    return true;
                }
                errors = "column " + columnName + " doesn't exists in the table " + tableName + " .";
                return false;
            }
            InMemoryTable newTable = InMemoryTable.removeColumn(this, table, columnName, token, out errors);
            if (newTable == null || errors.Length > 0)
                return false;
            newTable.setTableName(tableName);
            lock (table.updateLock) {
                if (!updateTable(tableName, newTable, false)) {
                    errors = "Failed to update table " + tableName + " after removing column " + columnName;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Computes a new column by running the expression over the table and attaching the result.
        /// The query uses ignoredeleted and orders by rowcounter(1), so each value lines up with
        /// its physical row, deleted rows included. When a query is given, the table and the
        /// query's temp tables are cloned into a private database and the expression runs there, so
        /// query-local tables resolve without touching this database.
        /// </summary>
        public bool addColumnToTable(string tableName, string columnName, string expression, out string errors, bool isHidden, ConcurrentDictionary<string, ImpVar> vars, bool mapNullRowToValue, Expression originalExp, InMemoryQuery q, CancellationToken token, bool isVolatile) {
            InMemoryTable table = null;
            if (q == null)
                table = getTable(tableName);
            else
                table = q.getTableFromQueryDB(tableName);
            if (table == null) {
                errors = "Table " + tableName + " does not exist in the database.";
                return false;
            }
            if (table.getColumn(columnName) != null) {
                errors = "column " + columnName + " already exists in the table " + tableName + " .";
                return false;
            }
            string sql = "select ignoredeleted rowcounter(1) as _XYAKDMXMXZXCKKDJDIAJDdddddasdLAPD, " + expression + " as [" + columnName + "] from [" + tableName + "] order by rowcounter(1)";
            string debugText = "";
            InMemoryTable computed = null;
            if (q != null) {
                InMemoryDatabase queryDB = new InMemoryDatabase();
                InMemoryTable queryTable = q.getTableFromQueryDB(tableName);
                if (queryTable == null) {
                    errors = "Could not find table " + tableName + " in query";
                    return false;
                }
                queryDB.add(tableName, InMemoryTable.Clone(queryTable));
                foreach (string tempName in q.tempTablesToDrop) {
                    if (queryDB.getTable(tempName) == null) {
                        InMemoryTable tempTable = q.getTableFromQueryDB(tempName);
                        if (tempTable == null)
                            tempTable = getTable(tempName);
                        if (tempTable != null)
                            queryDB.add(tempName, InMemoryTable.Clone(tempTable));
                    }
                }
                computed = queryDB.execute(sql, vars, out errors, true, token);
            } else {
                computed = execute(sql, vars, out errors, true, token);
            }
            if (computed == null || errors.Length > 0)
                return false;
            InMemoryColumnBase newColumn = computed.getColumn(columnName);
            // With mapNullRowToValue, the original expression is evaluated once with every field
            // it depends on replaced by a NULL converted to that column's type. A non-null outcome
            // becomes the column's null-row value: an expression that yields 0 when its field is
            // NULL gets 0.
            if (mapNullRowToValue) {
                Expression nullExp = Expression.Clone(originalExp);
                Expression nullConst = new Expression();
                nullConst.setNull();
                List<QueryField> dependants = nullExp.getDependantQueryFields();
                if (dependants != null) {
                    foreach (QueryField dependant in dependants) {
                        InMemoryColumnBase dependantColumn = table.getColumn(dependant.field);
                        Expression replacement = Expression.Clone(nullConst);
                        if (dependantColumn != null) {
                            replacement = new Expression();
                            replacement.setFuncOp_1P(Extensions.getConversionFunction(dependantColumn.getBaseExpData()), Expression.Clone(nullConst));
                        }
                        nullExp.substituteQF(dependant, replacement);
                    }
                    SelectColumn nullColumn = new SelectColumn();
                    nullColumn.setSimpleExpression(nullExp);
                    InMemoryQuery nullQuery = new InMemoryQuery();
                    nullQuery.addColumn(nullColumn);
                    nullQuery.setPreserveTemp();
                    InMemoryTable nullResult = execute(nullQuery.ToString(), (ConcurrentDictionary<string, ImpVar>)null, out errors, out debugText, token);
                    if (nullResult == null || errors.Length > 0)
                        return false;
                    InMemoryColumnBase nullValueColumn = nullResult.getColumn(0);
                    if (!nullValueColumn.isRowNull(0))
                        newColumn.setNullRowValue(nullValueColumn.getValueObj(0));
                }
            }
            if (isHidden)
                newColumn.setHidden(true);
            newColumn.setTableName(tableName);
            // A volatile column built for a query is registered with that query through
            // addVolatileColumnToDrop.
            if (isVolatile) {
                newColumn.setVolatile(ColumnVolatility.VOLATILE);
                if (q != null) {
                    QueryField volatileField = new QueryField();
                    volatileField.table = tableName;
                    volatileField.field = newColumn.getColumnName();
                    q.addVolatileColumnToDrop(volatileField);
                }
            }
            table.addColumn(columnName, newColumn.getDataType(), newColumn, -1);
            return true;
        }

        /// <summary>
        /// For example "_tempx89_1234".
        /// </summary>
        public string generateTempTableName() {
            return string.Concat(TEMP_SUBSTRING, "_", getUniqueIDTable().ToString());
        }

        /// <summary>
        /// With the memory estimator off, this is twice the opened file size, so -2 for a database
        /// never loaded from a file. Otherwise the sum of the table estimates is cached for 60
        /// seconds.
        /// </summary>
        public long getEstimatedSize() {
            if (!InMemoryDBHost.MemoryEstimator)
                return openedFileSize * 2L;
            DateTime now = DateTime.UtcNow;
            if (estimateMemoryUsage != -1L && (now - estimateMemoryUsageLastUpdate).TotalSeconds <= 60d)
                return estimateMemoryUsage;
            long total = 0L;
            foreach (InMemoryTable table in tables.Values)
                total += table.getEstimatedSize();
            estimateMemoryUsage = total;
            estimateMemoryUsageLastUpdate = now;
            return total;
        }

        /// <summary>
        /// Builds a one-row table for a query made only of simple constants; error messages number
        /// columns from 1.
        /// </summary>
        private InMemoryTable constructSimpleConstantsOnly(InMemoryQuery query, out string errors, CancellationToken token) {
            errors = "";
            InMemoryTable result = new InMemoryTable(query.getColumnCount());
            int position = 0;
            foreach (SelectColumn column in query.getColumns()) {
                if (!column.isSimpleConstant()) {
                    errors = "Column is not a simple constant column in column position " + (position + 1).ToString() + " with column name " + column.getOutputName() + " in constructSimpleConstantsOnly";
                    return null;
                }
                InMemoryColumnBase constantColumn = column.constructOneRoWSimpleColumn();
                if (constantColumn == null) {
                    errors = "Unsupported column type in column position " + (position + 1).ToString() + " with column name " + column.getOutputName() + " in constructSimpleConstantsOnly";
                    return null;
                }
                constantColumn.setName(column.getOutputName());
                result.addColumn(column.getOutputName(), constantColumn.getDataType(), constantColumn, position);
                position++;
            }
            result.setTableName("Results001");
            result.isCompiled = true;
            result.compileColumnLookup();
            return result;
        }

        /// <summary>
        /// Constants are evaluated once in a separate constant-only query, and each is stretched to
        /// the source row count. Field columns are cloned from the source and renamed; an unloaded
        /// source column is an error.
        /// </summary>
        private InMemoryTable constructDBFieldsOnly(InMemoryQuery query, out string errors, InMemoryTable sourceTable, CancellationToken token) {
            errors = "";
            InMemoryTable result = new InMemoryTable();
            List<SelectColumn> columns = query.getColumns();
            InMemoryQuery constantQuery = new InMemoryQuery();
            foreach (SelectColumn column in columns) {
                if (column.isConstant)
                    constantQuery.addColumn(SelectColumn.Clone(column));
            }
            InMemoryTable constantTable = null;
            if (constantQuery.getColumns().Count > 0) {
                string debugText = null;
                constantTable = execute(constantQuery, out errors, out debugText, constantQuery.ToString(), true, token);
                if (errors.Length > 0)
                    return null;
            }
            int position = 0;
            foreach (SelectColumn column in columns) {
                Expression expression = column.getExpression();
                if (expression.getExpOp() == ExpOp.FIELD) {
                    QueryField field = expression.getQueryField();
                    InMemoryColumnBase sourceColumn = sourceTable.getColumn(field.field);
                    if (sourceColumn == null) {
                        errors = "Could not find column " + field.field + " in table " + sourceTable.getTableName();
                        return null;
                    }
                    if (!sourceColumn.isLoaded()) {
                        errors = "Column " + sourceColumn.getColumnName() + " has been unexpectedly unloaded. ";
                        return null;
                    }
                    InMemoryColumnBase copy = sourceColumn.clone();
                    copy.setName(column.getOutputName());
                    result.addColumn(column.getOutputName(), copy.getDataType(), copy, position);
                } else if (column.isConstant) {
                    InMemoryColumnBase constantColumn = constantTable.getColumn(column.getOutputName());
                    constantColumn.resizeConstantColumn(sourceTable.rowCount);
                    result.addColumn(column.getOutputName(), constantColumn.getDataType(), constantColumn, position);
                } else {
                    errors = "Unsupported column type in  format in constructDBFieldsOnly";
                    return null;
                }
                position++;
            }
            result.setTableName("Results001");
            result.isCompiled = true;
            result.compileColumnLookup();
            return result;
        }

        private InMemoryTable constructDBFieldsOnlyDecompiled(InMemoryQuery query, out string errors, InMemoryTable sourceTable, CancellationToken token) {
            errors = "";
            InMemoryTable resultTable = new InMemoryTable();
            List<SelectColumn> columns = query.getColumns();
            InMemoryQuery constantQuery = new InMemoryQuery();
            foreach (SelectColumn column in columns) {
                if (column.isConstant)
                    constantQuery.addColumn(SelectColumn.Clone(column));
            }
            InMemoryTable constantTable = null;
            if (constantQuery.getColumns().Count > 0) {
                string debugText = null;
                constantTable = execute(constantQuery, out errors, out debugText, constantQuery.ToString(), false, token);
                if (errors.Length > 0)
                    return null;
            }
            bool errorFound = false;
            string[] errorArray = new string[columns.Count];
            Parallel.For(0, columns.Count, ParallelHelper.getParallelOptions(), index => {
                if (errorFound)
                    return;
                SelectColumn column = columns[index];
                Expression expression = column.getExpression();
                if (expression.getExpOp() == ExpOp.FIELD) {
                    QueryField field = expression.getQueryField();
                    InMemoryColumnBase sourceColumn = sourceTable.getColumn(field.field);
                    if (sourceColumn == null) {
                        errorFound = true;
                        errorArray[index] = "Could not find column " + field.field + " in table " + sourceTable.getTableName();
                        return;
                    }
                    InMemoryColumnBase copy = sourceColumn.clone();
                    copy.setName(column.getOutputName());
                    copy.decompileColumn();
                    resultTable.addColumn(column.getOutputName(), copy.getDataType(), copy, index);
                    return;
                }
                if (column.isConstant) {
                    InMemoryColumnBase constantColumn = constantTable.getColumn(column.getOutputName());
                    constantColumn.resizeConstantColumn(sourceTable.rowCount);
                    resultTable.addColumn(column.getOutputName(), constantColumn.getDataType(), constantColumn, index);
                    return;
                }
                errorFound = true;
                errorArray[index] = "Unsupported column type in  format in constructDBFieldsOnly";
            });
            for (int i = 0; i < columns.Count; i++) {
                if (errorArray[i] != null) {
                    errors = errorArray[i];
                    return null;
                }
            }
            if (errorFound) {
                errors = "Unknown error decompiling table or query.";
                return null;
            }
            resultTable.setTableName("Results001");
            resultTable.isCompiled = false;
            resultTable.compileColumnLookup();
            return resultTable;
        }

        /// <summary>
        /// Compares table counts, including flushed tables, then each listed table by name; the
        /// first difference is logged and false is returned.
        /// </summary>
        public bool Compare(InMemoryDatabase other) {
            if (other == null) {
                ConLogger.WriteLine("Database is null");
                return false;
            }
            if (tableCount + getFlushedTableCount() != other.tableCount + other.getFlushedTableCount()) {
                ConLogger.WriteLine("Table Count is different");
                return false;
            }
            foreach (string name in getTableNames()) {
                InMemoryTable mine = getTable(name);
                InMemoryTable theirs = other.getTable(name);
                if (theirs == null) {
                    ConLogger.WriteLine("Could not find table " + name + " in other database");
                    return false;
                }
                if (!mine.Compare(theirs))
                    return false;
            }
            ConLogger.WriteLine("Databases are the same");
            return true;
        }

        /// <summary>
        /// Releases all table data and the query cache. It runs once; a second call returns
        /// immediately. Afterwards the table dictionary is null, which is why execute checks
        /// isShreaded first. Any exception is swallowed.
        /// </summary>
        public void shredDatabase() {
            if (shreaded)
                return;
            try {
                shreaded = true;
                if (tables != null) {
                    foreach (InMemoryTable table in tables.Values)
                        table.shredTable();
                    tables.Clear();
                    tables = null;
                }
                if (memCache != null) {
                    try {
                        memCache.Trim(100);
                        memCache.Dispose();
                    } catch (Exception) {
                    }
                }
                memCache = null;
            } catch (Exception) {
            }
        }

        public bool isShreaded() {
            return shreaded;
        }

        /// <summary>
        /// Shreds when the database has been idle longer than InMemoryDBHost.shredTimer seconds or
        /// has no connections. Otherwise the query cache is disposed, and secondsToWait tells the
        /// caller when to check again, clamped to 0..min(shredTimer, 3600): with shredTimer 600 and
        /// 200 seconds idle, it is 400.
        /// </summary>
        public bool shredDatabaseIfInactive(out int secondsToWait, CountServerConnections countServerConnections) {
            long connections = countServerConnections(getDBIdentifier());
            long timeout = InMemoryDBHost.shredTimer * 10000000L;
            long inactive = DateTime.UtcNow.Ticks - lastActive.Ticks;
            if (inactive > timeout || connections == 0L) {
                shredDatabase();
                secondsToWait = 0;
                return true;
            }
            disposeMemCache();
            secondsToWait = (int)((timeout - inactive) / 10000000L);
            if (secondsToWait < 0)
                secondsToWait = 0;
            if (secondsToWait > InMemoryDBHost.shredTimer)
                secondsToWait = InMemoryDBHost.shredTimer;
            if (secondsToWait > 3600)
                secondsToWait = 3600;
            return false;
        }

        /// <summary>
        /// Dispose pattern: Dispose suppresses finalization, and the finalizer calls
        /// Dispose(false). Both paths delete flushed side files, close the lazy readers and dispose
        /// the cache; table data is not shredded here.
        /// </summary>
        public void Dispose() {
            Dispose(true);
        }

        ~InMemoryDatabase() {
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing) {
            if (disposed)
                return;
            if (disposing)
                GC.SuppressFinalize(this);
            if (flushedTables != null) {
                try {
                    foreach (FlushedTables flushed in flushedTables)
                        flushed.deleteFile();
                } catch (Exception) {
                }
            }
            closeLazyReaders();
            if (memCache != null) {
                try {
                    memCache.Trim(100);
                    memCache.Dispose();
                } catch (Exception) {
                }
            }
            disposed = true;
        }

        /// <summary>
        /// Each reader is closed separately and failures are ignored, so one bad reader does not
        /// keep the others open; the array is cleared either way.
        /// </summary>
        private void closeLazyReaders() {
            if (lazyReaders != null) {
                for (int i = 0; i < lazyReaders.Length; i++) {
                    try {
                        if (lazyReaders[i] != null) {
                            lazyReaders[i].Close();
                            lazyReaders[i].Dispose();
                        }
                    } catch (Exception) {
                    }
                }
            }
            lazyReaders = null;
        }

        public void disposeMemCache() {
            if (memCache != null) {
                try {
                    memCache.Trim(100);
                    memCache.Dispose();
                } catch (Exception) {
                }
            }
        }

        /// <summary>
        /// Sets the process-wide collation by name, matched case-insensitively, changing sComparer
        /// and sComparison together. An unknown name logs a warning, returns false and keeps the
        /// current setting.
        /// </summary>
        public static bool setCollation(string newCollation) {
            if (string.Compare(newCollation, "Ordinal", StringComparison.OrdinalIgnoreCase) == 0) {
                sComparer = StringComparer.Ordinal;
                sComparison = StringComparison.Ordinal;
            } else if (string.Compare(newCollation, "InvariantCulture", StringComparison.OrdinalIgnoreCase) == 0) {
                sComparer = StringComparer.InvariantCulture;
                sComparison = StringComparison.InvariantCulture;
            } else if (string.Compare(newCollation, "InvariantCultureIgnoreCase", StringComparison.OrdinalIgnoreCase) == 0) {
                sComparer = StringComparer.InvariantCultureIgnoreCase;
                sComparison = StringComparison.InvariantCultureIgnoreCase;
            } else if (string.Compare(newCollation, "OrdinalIgnoreCase", StringComparison.OrdinalIgnoreCase) == 0) {
                sComparer = StringComparer.OrdinalIgnoreCase;
                sComparison = StringComparison.OrdinalIgnoreCase;
            } else if (string.Compare(newCollation, "CurrentCulture", StringComparison.OrdinalIgnoreCase) == 0) {
                sComparer = StringComparer.CurrentCulture;
                sComparison = StringComparison.CurrentCulture;
            } else if (string.Compare(newCollation, "CurrentCultureIgnoreCase", StringComparison.OrdinalIgnoreCase) == 0) {
                sComparer = StringComparer.CurrentCultureIgnoreCase;
                sComparison = StringComparison.CurrentCultureIgnoreCase;
            } else {
                ConLogger.WriteLine("Warning Could not find a Collation for " + newCollation);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Compares by reference with the static StringComparer instances that setCollation
        /// assigns; a comparer assigned any other way reports Unknown.
        /// </summary>
        public static string getCollationName() {
            if (sComparer == StringComparer.Ordinal)
                return "Ordinal";
            if (sComparer == StringComparer.InvariantCulture)
                return "InvariantCulture";
            if (sComparer == StringComparer.InvariantCultureIgnoreCase)
                return "InvariantCultureIgnoreCase";
            if (sComparer == StringComparer.OrdinalIgnoreCase)
                return "OrdinalIgnoreCase";
            if (sComparer == StringComparer.CurrentCulture)
                return "CurrentCulture";
            if (sComparer == StringComparer.CurrentCultureIgnoreCase)
                return "CurrentCultureIgnoreCase";
            return "Unknown";
        }

        /// <summary>
        /// Source text naming the current collation, for pasting into generated query code; chosen
        /// from sComparison.
        /// </summary>
        public static string getCollationStringComparerCodeFragment() {
            switch (sComparison) {
                case StringComparison.OrdinalIgnoreCase:
                    return "StringComparer.OrdinalIgnoreCase";
                case StringComparison.Ordinal:
                    return "StringComparer.Ordinal";
                case StringComparison.CurrentCulture:
                    return "StringComparer.CurrentCulture";
                case StringComparison.CurrentCultureIgnoreCase:
                    return "StringComparer.CurrentCultureIgnoreCase";
                case StringComparison.InvariantCulture:
                    return "StringComparer.InvariantCulture";
                case StringComparison.InvariantCultureIgnoreCase:
                    return "StringComparer.InvariantCultureIgnoreCase";
                default:
                    return "UNKNOWN";
            }
        }

        public static string getCollationStringComparisonCodeFragment() {
            switch (sComparison) {
                case StringComparison.OrdinalIgnoreCase:
                    return "StringComparison.OrdinalIgnoreCase";
                case StringComparison.Ordinal:
                    return "StringComparison.Ordinal";
                case StringComparison.CurrentCulture:
                    return "StringComparison.CurrentCulture";
                case StringComparison.CurrentCultureIgnoreCase:
                    return "StringComparison.CurrentCultureIgnoreCase";
                case StringComparison.InvariantCulture:
                    return "StringComparison.InvariantCulture";
                case StringComparison.InvariantCultureIgnoreCase:
                    return "StringComparison.InvariantCultureIgnoreCase";
                default:
                    return "UNKNOWN";
            }
        }

        /// <summary>
        /// Name of the LIKE helper that generated code should call: the Tri variants for
        /// three-valued (BOOLEAN_NULL) results, and the CS variants for case-sensitive collations.
        /// </summary>
        public static string getSqlLikeComparisonCodeFragment(ExpData expData) {
            if (expData == ExpData.BOOLEAN_NULL) {
                switch (sComparison) {
                    case StringComparison.OrdinalIgnoreCase:
                    case StringComparison.CurrentCultureIgnoreCase:
                    case StringComparison.InvariantCultureIgnoreCase:
                        return "SqlLikeTri";
                    case StringComparison.Ordinal:
                    case StringComparison.CurrentCulture:
                    case StringComparison.InvariantCulture:
                        return "SqlLikeCSTri";
                    default:
                        return "UNKNOWN";
                }
            }
            switch (sComparison) {
                case StringComparison.OrdinalIgnoreCase:
                case StringComparison.CurrentCultureIgnoreCase:
                case StringComparison.InvariantCultureIgnoreCase:
                    return "SqlLike";
                case StringComparison.Ordinal:
                case StringComparison.CurrentCulture:
                case StringComparison.InvariantCulture:
                    return "SqlLikeCS";
                default:
                    return "UNKNOWN";
            }
        }

        /// <summary>
        /// One-row table with a "collation" column holding the current collation name; save writes
        /// it when the collation is not the default.
        /// </summary>
        public static InMemoryTable generateSystemTable() {
            InMemoryTable systemTable = new InMemoryTable();
            string name = SYSTEM_TABLE_NAME;
            InMemoryColumn<string> collationColumn = new InMemoryColumn<string>();
            collationColumn.setDataType("System.String");
            collationColumn.setTableName(name);
            systemTable.addColumn("collation", "System.String", collationColumn, -1);
            collationColumn.Add(getCollationName(), false);
            systemTable.compileTable();
            systemTable.setTableName(name);
            return systemTable;
        }

        public bool containsTables() {
            return tables.Count > 0;
        }

        /// <summary>
        /// A size of 0 disables the log and drops its entries. Any other size keeps existing
        /// entries and creates the queue if it is missing; a smaller size takes effect on the next
        /// addQueryStatsEntry.
        /// </summary>
        public void setQueryStatsLogSize(int newSize) {
            if (newSize == 0) {
                queryLog = null;
                queryStatsLogSize = 0;
                return;
            }
            if (queryStatsLogSize == 0 && queryLog == null)
                queryLog = new ConcurrentQueue<QueryStatsEntry>();
            queryStatsLogSize = newSize;
        }

        /// <summary>
        /// Keeps at most queryStatsLogSize entries by dequeuing before enqueuing. With size 3 and 3
        /// entries, one is removed; with 5 entries, three are removed; either way 3 remain after
        /// the add. The queue reference is copied first, so a concurrent disable cannot null it
        /// mid-call.
        /// </summary>
        public void addQueryStatsEntry(QueryStatsEntry entry) {
            if (queryStatsLogSize > 0 && queryLog != null) {
                ConcurrentQueue<QueryStatsEntry> log = queryLog;
                int excess = log.Count - queryStatsLogSize;
                if (excess >= 0) {
                    QueryStatsEntry removed;
                    for (int i = 0; i <= excess; i++) {
                        if (!log.TryDequeue(out removed))
                            break;
                    }
                }
                log.Enqueue(entry);
            }
        }

        public void markActivity() {
            lastActive = DateTime.UtcNow;
        }

        public bool slurp(InMemoryDatabase copyFromDB, out string errors, CancellationToken token) {
            foreach (string name in copyFromDB.getTableNames()) {
                if (name == null || copyFromDB.getTable(name) == null)
                    continue;
                string sql = "select * from [" + name.Replace("]", "]]") + "]";
                InMemoryTable copied = null;
                try {
                    string copyErrors, copyDebug;
                    copied = copyFromDB.execute(sql, out copyErrors, out copyDebug, token);
                    if (copied == null) {
                        if (copyFromDB.getTable(name) == null)
                            continue;
                        errors = "Error generating table " + name + ". Error " + copyErrors + " while executing sql " + sql;
                        return false;
                    }
                } catch (Exception) {
                }
                Thread.MemoryBarrier();
                if (copied != null) {
                    InMemoryTable existing = getTable(name);
                    if (existing == null) {
                        copied.setTableName(name);
                        add(name, copied);
                    } else {
                        existing = InMemoryTable.decompileTable(existing, token);
                        if (existing == null) {
                            errors = "Error decompiling table " + name;
                            return false;
                        }
                        existing.setTableName(name);
                        dropTable(name);
                        add(name, existing);
                        if (!existing.appendTable(copied, true, out errors) || errors.Length > 0)
                            return false;
                    }
                }
            }
            errors = "";
            return true;
        }

        public void resortStringColumns() {
            foreach (InMemoryTable table in tables.Values)
                table.resortStringColumns();
        }

        /// <summary>
        /// Tables are loaded and cloned. Views, procedures, functions and dynamic tables are added
        /// as the same objects, so both databases share them.
        /// </summary>
        public static InMemoryDatabase clone(InMemoryDatabase source) {
            if (source == null)
                return null;
            InMemoryDatabase copy = new InMemoryDatabase();
            foreach (string name in source.getTableNames()) {
                InMemoryTable table = source.getTable(name);
                if (table != null) {
                    table.makeSureTableIsLoaded(source);
                    copy.add(name, InMemoryTable.Clone(table));
                }
            }
            foreach (KeyValuePair<string, StoredView> view in source.storedViews)
                copy.addStoredView(view.Key, view.Value);
            foreach (KeyValuePair<string, StoredProcedure> procedure in source.storedProcedures)
                copy.addStoredProcedure(procedure.Key, procedure.Value);
            foreach (KeyValuePair<string, StoredFunction> function in source.storedFunctions)
                copy.addStoredFunction(function.Key, function.Value);
            foreach (KeyValuePair<string, DynamicTable> dynamicTable in source.dynamicTables)
                copy.addDynamicTable(dynamicTable.Key, dynamicTable.Value);
            return copy;
        }

        public void loadColumn(InMemoryColumnBase columnToLoad) {
            List<InMemoryColumnBase> toLoad = new List<InMemoryColumnBase>();
            toLoad.Add(columnToLoad);
            loadColumns(toLoad);
        }

        /// <summary>
        /// Reads columns back from the file. The backlog count is raised before waiting for
        /// lazyReadLock. Inside the lock, columns that are still unloaded are sorted by file
        /// offset, so reads move forward through the file. A single reader reads them in turn.
        /// Several readers are shared through a queue by a parallel loop limited to the reader
        /// count; each task takes a reader, seeks, reads and returns the reader.
        /// </summary>
        public void loadColumns(List<InMemoryColumnBase> columnsToLoad) {
            Timer lockTimer = null;
            if (columnsToLoad == null || columnsToLoad.Count == 0)
                return;
            if (!DisableTimers) {
                lockTimer = new Timer("Lock");
                lockTimer.start();
            }
            Interlocked.Increment(ref lazyLoadBackLogCount);
            lock (lazyReadLock) {
                lazyLoadLockTaken = true;
                Thread.MemoryBarrier();
                if (!DisableTimers) {
                    lockTimer.stop();
                    lazyLoadLockTimer.addElapsed(lockTimer);
                }
                List<KeyValuePair<InMemoryColumnBase, long>> pending = new List<KeyValuePair<InMemoryColumnBase, long>>();
                List<long> positions = new List<long>();
                foreach (InMemoryColumnBase column in columnsToLoad) {
                    if (!column.isLoaded()) {
                        long fileStart = column.getFileStart();
                        pending.Add(new KeyValuePair<InMemoryColumnBase, long>(column, fileStart));
                        positions.Add(fileStart);
                    }
                }
                if (pending.Count != 0) {
                    KeyValuePair<InMemoryColumnBase, long>[] ordered = pending.ToArray();
                    Array.Sort(positions.ToArray(), ordered);
                    if (lazyReaders.Length == 1) {
                        Timer columnTimer = null;
                        Timer seekTimer = null;
                        BinaryReaderArray reader = lazyReaders[0];
                        foreach (KeyValuePair<InMemoryColumnBase, long> entry in ordered) {
                            InMemoryColumnBase column = entry.Key;
                            if (column.isLoaded())
                                continue;
                            if (!DisableTimers) {
                                seekTimer = new Timer("Seek");
                                seekTimer.start();
                            }
                            reader.BaseStream.Seek(entry.Value, SeekOrigin.Begin);
                            if (!DisableTimers) {
                                seekTimer.stop();
                                columnTimer = new Timer("Load Column");
                                columnTimer.start();
                            }
                            // Parallel decoding within a column is used only while fewer callers
                            // than processors are queued.
                            bool parallelLoad = lazyLoadBackLogCount < Environment.ProcessorCount;
                            InMemoryColumnBase loaded = ColumnReader.loadInMemoryColumn(reader, false, null, column.getTableName(), parallelLoad, column.getRowCount(), false);
                            FixNegZero.fixNegZero(loaded);
                            if (!DisableTimers) {
                                columnTimer.stop();
                                lazyLoadSeekTimer.addElapsed(seekTimer);
                                lazyLoadColumnTimer.addElapsed(columnTimer);
                            }
                            // Publish order: data and xref are set, then a memory barrier, then
                            // the loaded flag, so a thread that sees isLoaded true also sees the
                            // data.
                            column.cloneNoneXref(loaded);
                            column.setXref(loaded.getXref());
                            column.setLastAccessedTime(DateTime.UtcNow);
                            Thread.MemoryBarrier();
                            column.setLoaded(true);
                            Thread.MemoryBarrier();
                            column.setupSupportsNull();
                            column.setLastAccessedTime(DateTime.UtcNow);
                        }
                    } else {
                        ConcurrentQueue<BinaryReaderArray> readerQueue = new ConcurrentQueue<BinaryReaderArray>();
                        foreach (BinaryReaderArray lazyReader in lazyReaders)
                            readerQueue.Enqueue(lazyReader);
                        ParallelOptions options = new ParallelOptions();
                        options.MaxDegreeOfParallelism = lazyReaders.Length;
                        Parallel.ForEach(ordered, options, columnKV => {
                            Timer columnTimer = null;
                            Timer seekTimer = null;
                            BinaryReaderArray reader;
                            if (!readerQueue.TryDequeue(out reader))
                                throw new Exception("Could not get Stream from Lazy Reader List");
                            InMemoryColumnBase column = columnKV.Key;
                            if (column.isLoaded()) {
                                readerQueue.Enqueue(reader);
                                return;
                            }
                            if (!DisableTimers) {
                                seekTimer = new Timer("Seek");
                                seekTimer.start();
                            }
                            reader.BaseStream.Seek(columnKV.Value, SeekOrigin.Begin);
                            if (!DisableTimers) {
                                seekTimer.stop();
                                columnTimer = new Timer("Load Column");
                                columnTimer.start();
                            }
                            bool parallelLoad = lazyLoadBackLogCount < Environment.ProcessorCount;
                            InMemoryColumnBase loaded = ColumnReader.loadInMemoryColumn(reader, false, null, column.getTableName(), parallelLoad, column.getRowCount(), false);
                            FixNegZero.fixNegZero(loaded);
                            // Checked again after reading in case the column was loaded meanwhile;
                            // the read result is then discarded and the reader returned.
                            if (column.isLoaded()) {
                                readerQueue.Enqueue(reader);
                                return;
                            }
                            if (!DisableTimers) {
                                columnTimer.stop();
                                lazyLoadSeekTimer.addElapsed(seekTimer);
                                lazyLoadColumnTimer.addElapsed(columnTimer);
                            }
                            column.cloneNoneXref(loaded);
                            column.setXref(loaded.getXref());
                            column.setLastAccessedTime(DateTime.UtcNow);
                            Thread.MemoryBarrier();
                            column.setLoaded(true);
                            Thread.MemoryBarrier();
                            column.setupSupportsNull();
                            column.setLastAccessedTime(DateTime.UtcNow);
                            readerQueue.Enqueue(reader);
                        });
                    }
                }
                lazyLoadLockTaken = false;
                Thread.MemoryBarrier();
                Interlocked.Decrement(ref lazyLoadBackLogCount);
            }
        }

        public void addDependentTempTable(string baseTable, string dependentTempTable) {
            InMemoryTable table = getTable(baseTable);
            if (table != null)
                table.addDependentTempTable(dependentTempTable);
        }

        /// <summary>
        /// Finds the highest character in any string column by querying information_schema for
        /// String columns and asking each column in parallel. A failed query returns '\0' without
        /// caching; a successful result is cached for later calls.
        /// </summary>
        public char getMaxChar(CancellationToken token) {
            if (maxCharCached)
                return maxCharCache;
            string sql = "select * from information_schema.columns where Data_type='String'";
            InMemoryTable stringColumns = execute(sql, token);
            if (stringColumns == null)
                return '\0';
            int rows = stringColumns.rowCount;
            char[] maxChars = new char[rows];
            InMemoryColumn<string> tableNameColumn = (InMemoryColumn<string>)stringColumns.getColumn("Table_Name");
            InMemoryColumn<string> columnNameColumn = (InMemoryColumn<string>)stringColumns.getColumn("Column_Name");
            Parallel.For(0, rows, ParallelHelper.getParallelOptions(), row => {
                InMemoryColumnBase column = getColumn(tableNameColumn.getValue(row), columnNameColumn.getValue(row));
                if (column != null)
                    maxChars[row] = column.getMaxChar();
            });
            char max = '\0';
            for (int row = 0; row < rows; row++) {
                if (maxChars[row] > max)
                    max = maxChars[row];
            }
            maxCharCache = max;
            maxCharCached = true;
            return max;
        }

        /// <summary>
        /// Columns are unloaded only when lazy readers exist to read them back and the timeout is
        /// positive.
        /// </summary>
        public void unloadInactiveColumns(DateTime currentTime, int timeoutInMinutes) {
            if (lazyReaders != null && timeoutInMinutes > 0) {
                foreach (InMemoryTable table in tables.Values) {
                    if (table != null)
                        table.unloadInactiveColumns(currentTime, timeoutInMinutes);
                }
            }
        }

        /// <summary>
        /// Expired runs are collected first and removed in a second pass. A run expires when its
        /// start time is older than the timeout.
        /// </summary>
        public void unloadInactiveCachedFunctionCalls(DateTime currentTime, int timeOutInSeconds) {
            List<CacheableFunctionRun> expired = new List<CacheableFunctionRun>();
            foreach (KeyValuePair<CacheableFunctionRun, CacheableFunctionResult> run in cacheableFunctionRuns) {
                if ((currentTime - run.Value.startTime).TotalSeconds > timeOutInSeconds)
                    expired.Add(run.Key);
            }
            foreach (CacheableFunctionRun run in expired) {
                if (debugCacheableFunction)
                    ConLogger.WriteLine(DateTime.UtcNow.ToString() + " Removing " + run.ToString() + " from function call cache");
                CacheableFunctionResult removed;
                cacheableFunctionRuns.TryRemove(run, out removed);
            }
        }

        /// <summary>
        /// Evicts 1 percent of cache entries and logs the counts before and after; errors are
        /// ignored.
        /// </summary>
        public void trimMemCache1Percent() {
            try {
                if (memCache != null) {
                    string message = DateTime.Now.ToString() + " " + (currentName != null ? currentName : "") + " Cache # B4=" + memCache.GetCount(null).ToString();
                    memCache.Trim(1);
                    ConLogger.WriteLine(message + " After=" + memCache.GetCount(null).ToString());
                }
            } catch (Exception) {
            }
        }

        /// <summary>
        /// Resolves a query field to a column. Without an alias, each query table is tried in order
        /// and the first that has the column wins. With an alias but no table name, the query table
        /// of that alias is found case-insensitively; the field is filled in place when
        /// updateNullTablesinQF is set, otherwise a clone is used so the caller's field stays
        /// unchanged. With both set, the alias lookup supplies queryTable.
        /// </summary>
        public InMemoryColumnBase getColumnLazyLoad(InMemoryQuery query, QueryField qf, out QueryTable queryTable, bool updateNullTablesinQF) {
            queryTable = null;
            if (qf == null)
                return null;
            if (qf.table_alias == null) {
                InMemoryColumnBase found = null;
                foreach (QueryTable candidate in query.getTables()) {
                    found = getColumnLazyLoad(candidate.getTableName(), qf.field);
                    if (found != null) {
                        queryTable = candidate;
                        break;
                    }
                }
                return found;
            }
            if (qf.table == null) {
                foreach (QueryTable candidate in query.getTables()) {
                    if (string.Compare(candidate.getAliasName(), qf.table_alias, StringComparison.OrdinalIgnoreCase) == 0) {
                        queryTable = candidate;
                        if (updateNullTablesinQF) {
                            qf.table = candidate.getTableName();
                            return getColumnLazyLoad(qf);
                        }
                        QueryField copy = QueryField.Clone(qf);
                        copy.table = candidate.getTableName();
                        return getColumnLazyLoad(copy);
                    }
                }
                return null;
            }
            queryTable = query.getQueryTableFromAlias(qf.table_alias);
            return getColumnLazyLoad(qf);
        }

        public InMemoryColumnBase getColumnLazyLoad(string tableName, string columnName) {
            InMemoryTable table = getTable(tableName);
            if (table == null)
                return null;
            return table.getColumn(columnName);
        }

        private InMemoryColumnBase getColumnLazyLoad(QueryField qf) {
            InMemoryTable table = getTable(qf.table);
            if (table == null)
                return null;
            return table.getColumn(qf.field);
        }

        /// <summary>
        /// Atomic increment shared by every database in the process.
        /// </summary>
        public static long getNextTableVersionID() {
            return Interlocked.Increment(ref tableVersionID);
        }

        /// <summary>
        /// Clears the temp flag on every table, so all are treated as permanent.
        /// </summary>
        private void makeTempTablesPermanent() {
            foreach (InMemoryTable table in tables.Values)
                table.isTempTable = false;
        }
    }
}
