using System;
using System.IO;
using System.Threading;
using irdb.io;

namespace irdb.server
{
    /// <summary>
    /// Background thread started by ServerClient.start(). Every few seconds it does what the ini settings
    /// held in ServerConfig ask for:
    ///   unload_timer                  unload databases idle for that many minutes (0 = never), then GC
    ///   unload_tempdb_timer           unload tempdbs idle for that many minutes (0 = never), then GC
    ///   unload_temptables             drop temp tables idle for that many minutes (0 = never)
    ///   lazyload_unload_column_timer  unload lazily loaded columns idle for that many minutes (0 = never)
    ///   (InMemoryDatabase.functionTimeout) forget cached function call results older than that many seconds
    ///   querycache                    trim the query caches by 1% while memory is short
    ///   tempfilelife                  delete left-over save files (*FileExt.*.tmp) older than that many hours (0 = never)
    ///   log_dir/logscale              switch the log file when its name (by day/hour/minute) changes
    ///   logretentiondays              delete log files older than that many days (0 or less = keep)
    /// </summary>
    public class BackgroundGarbageCleaner
    {
        /// <summary>
        /// Passes run 10 s apart; temp and log file deletion runs at most once every 60 minutes.
        /// </summary>
        private const int SLEEP_MILLISECONDS = 10000;
        private const int FILE_CHECK_MINUTES = 60;

        private ServerConfig config;
        private InMemoryDBHost dbs;
        private Thread thread;
        /// <summary>
        /// MinValue makes the first pass check the files at once.
        /// </summary>
        private DateTime lastFileCheck = DateTime.MinValue;

        public BackgroundGarbageCleaner(ServerConfig config, InMemoryDBHost dbs)
        {
            this.config = config;
            this.dbs = dbs;
        }

        public void start()
        {
            thread = new Thread(run);
            thread.IsBackground = true;
            thread.Name = "BackgroundGarbageCleaner";
            InMemoryDBHost.backGroundGarbageCleanerIsRunning = true;
            thread.Start();
        }

        private void run()
        {
            // This loop never ends. The running flag is never reset here, and IsBackground keeps
            // the thread from holding up process exit. Exceptions are logged so later passes still
            // run.
            while (true)
            {
                try
                {
                    clean();
                }
                catch (Exception e)
                {
                    ConLogger.WriteLine(DateTime.Now.ToString() + " BackgroundGarbageCleaner: " + e.Message);
                }
                Thread.Sleep(SLEEP_MILLISECONDS);
            }
        }

        private void clean()
        {
            bool unloaded = false;
            if (config.unloadTimer > 0)
            {
                // Uses |= rather than || so the tempdb unload runs even when the first call has
                // unloaded something; a single GC then follows both.
                unloaded |= dbs.unloadInactiveDBS(config.unloadTimer);
            }
            if (config.unloadTempDBTimer > 0)
            {
                unloaded |= dbs.unloadInactiveTempDBS(config.unloadTempDBTimer);
            }
            if (unloaded)
            {
                dbs.gcCollect();
            }
            if (config.unloadTempTables > 0)
            {
                dbs.unloadInactiveTempTables(config.unloadTempTables);
            }
            if (config.lazyLoadColumnUnloadTimer > 0)
            {
                dbs.unloadInactiveColumns(config.lazyLoadColumnUnloadTimer);
            }
            dbs.unloadInactiveCachedFunctionCalls(InMemoryDatabase.functionTimeout);
            if (config.queryCache && isMemoryShort())
            {
                dbs.trimQueryCache();
            }
            rotateLogFile();

            // UTC, because deleteIfOlder compares against GetLastWriteTimeUtc.
            DateTime now = DateTime.UtcNow;
            if ((now - lastFileCheck).TotalMinutes >= FILE_CHECK_MINUTES)
            {
                lastFileCheck = now;
                deleteOldTempFiles(now);
                deleteOldLogFiles(now);
            }
        }

        private static bool isMemoryShort()
        {
            GCMemoryInfo info = GC.GetGCMemoryInfo();
            // A threshold of zero means no GC data yet, which counts as not short.
            return info.HighMemoryLoadThresholdBytes > 0 && info.MemoryLoadBytes >= info.HighMemoryLoadThresholdBytes;
        }

        /// <summary>
        /// With log_dir set, the console program writes to log_dir/LogFileBase_date.log and keeps the writer in
        /// config.currentLogFile. When the name for the current time differs (next day, hour or minute by
        /// logscale), output moves to the new file.
        /// </summary>
        private void rotateLogFile()
        {
            // Rotation applies only when a log writer is in use and log_dir is set.
            if (config.currentLogFile == null || config.log_dir.Length == 0)
            {
                return;
            }
            string fileName = config.getLogFileName();
            // The same name means the same day, hour or minute, so the current file is kept.
            if (string.Compare(fileName, config.currentLogFileName, StringComparison.Ordinal) == 0)
            {
                return;
            }
            StreamWriter pw;
            try
            {
                // If the new file cannot be opened, output stays on the old writer.
                pw = new LogFileStreamWriter(new FileStream(fileName, FileMode.Append));
                pw.AutoFlush = true;
            }
            catch (Exception e)
            {
                ConLogger.WriteLine("Could not open log file " + fileName + ". " + e.Message);
                return;
            }
            TextWriter old = config.currentLogFile;
            // The new writer is installed before the old one is closed, so output never goes to a
            // closed writer.
            Console.SetOut(pw);
            config.currentLogFile = pw;
            config.currentLogFileName = fileName;
            ConLogger.WriteLine("Using Log file " + fileName);
            try
            {
                old.Close();
            }
            catch (Exception)
            {
                // the old log file may already be gone; output goes to the new one.
            }
        }

        /// <summary>
        /// A save writes to file + "." + random + ".tmp" and replaces the file at the end; an interrupted
        /// save leaves the .tmp file behind. Those older than tempfilelife hours are deleted from data_dir and
        /// the user directories under it.
        /// </summary>
        private void deleteOldTempFiles(DateTime now)
        {
            if (config.tempFileLife <= 0 || config.data_dir == null || !Directory.Exists(config.data_dir))
            {
                return;
            }
            DateTime cutoff = now.AddHours(-config.tempFileLife);
            string pattern = "*" + DBConfig.FileExt + ".*.tmp";
            foreach (string file in Directory.GetFiles(config.data_dir, pattern, SearchOption.AllDirectories))
            {
                deleteIfOlder(file, cutoff, "temp file");
            }
        }

        private void deleteOldLogFiles(DateTime now)
        {
            if (config.logRetentionDays <= 0 || config.log_dir.Length == 0 || !Directory.Exists(config.log_dir))
            {
                return;
            }
            DateTime cutoff = now.AddDays(-config.logRetentionDays);
            foreach (string file in Directory.GetFiles(config.log_dir, DBConfig.LogFileBase + "_*.log"))
            {
                // The file in use is never deleted, however old. Full paths are compared, so
                // relative and absolute spellings of the same file match.
                if (config.currentLogFileName != null && string.Compare(Path.GetFullPath(file), Path.GetFullPath(config.currentLogFileName), StringComparison.OrdinalIgnoreCase) == 0)
                {
                    continue;
                }
                deleteIfOlder(file, cutoff, "log file");
            }
        }

        private static void deleteIfOlder(string file, DateTime cutoffUtc, string what)
        {
            // Each file is handled on its own, so one locked or vanished file does not stop the
            // rest.
            try
            {
                if (File.GetLastWriteTimeUtc(file) < cutoffUtc)
                {
                    File.Delete(file);
                    ConLogger.WriteLine(DateTime.Now.ToString() + " Deleted old " + what + " " + file);
                }
            }
            catch (Exception e)
            {
                ConLogger.WriteLine("Could not delete " + what + " " + file + ". " + e.Message);
            }
        }
    }
}
