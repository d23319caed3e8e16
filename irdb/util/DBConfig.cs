using System;
using System.Collections.Generic;

namespace irdb
{
    /// <summary>
    /// Product constants (names, file extension, magic numbers) and the settings of the [general]
    /// section of the server ini that belong to the library rather than to the server.
    /// </summary>
    public static class DBConfig
    {
        #region product names and files

        /// <summary>Name of the database product (env var prefix, messages).</summary>
        public static string DatabaseType = "irdb";

        /// <summary>How a database save file is called in messages.</summary>
        public static string DatabaseFileDesc = "irdb database";

        /// <summary>Extension of database save files.</summary>
        public static string FileExt = ".irdb";

        /// <summary>Default ini file of the server (in the working directory).</summary>
        public static string IniFile = "irdb.ini";

        /// <summary>Server log files are LogFileBase_yyyyMMdd[HH[mm]].log.</summary>
        public static string LogFileBase = "irdb";

        /// <summary>The library assembly that generated query code references.</summary>
        public static string DLLName = "irdb.dll";

        public static string ImportProg = "irdbImport";
        public static string LoadProg = "irdbload";
        public static string TestProg = "irdbTest";

        #endregion

        #region magic numbers

        /// <summary>First int of every database save file (the bytes "IRDB").</summary>
        public const int DB_MAGIC_NUM = 0x42445249;

        /// <summary>First ushort of every message of the network protocol (the bytes "IR").</summary>
        public const ushort NET_MAGIC_NUM = 0x5249;

        #endregion

        #region settings

        /// <summary>OLE DB support of the running program (the import tool installs one on Windows).</summary>
        public static OleDBHelper oledbHelper = new DefaultOleDbHelper();

        /// <summary>Upper limit of the lazyload_streams ini setting.</summary>
        public static int maxStreamsForLoading = 16;

        /// <summary>Days server log files are kept unless the ini sets logretentiondays.</summary>
        public static int logRetentionDays = 30;

        /// <summary>When set, unloadTimerOverride replaces the default unload timer of the server.</summary>
        public static bool overrideDefaultUnloadTimer = false;
        /// <summary>
        /// This is only used while overrideDefaultUnloadTimer is set.
        /// </summary>
        public static int unloadTimerOverride = 0;

        /// <summary>Save files get a block index at their end (needed to lazy load or load with several streams).</summary>
        public static bool enableFileSummary = true;

        /// <summary>CHARINDEX of the import language takes (search, text) as in SQL instead of (text, search).</summary>
        public static bool useSQLStandardForCharIndex = false;

        /// <summary>Asking whether a loaded database is loading counts as using it (it is not unloaded for idleness).</summary>
        public static bool useIsLoadingAsDatabaseUse = false;

        #endregion

        /// <summary>
        /// Reads the keys of the [general] ini section that DBConfig owns. They are set by "true"/"false"
        /// (any case); another value is reported and ignored.
        /// </summary>
        public static void init(Dictionary<string, string> generalSection)
        {
            // A null section leaves every setting at its current value.
            if (generalSection == null)
                return;

            // Each key falls back to the current value, so a missing key keeps the default or an
            // earlier setting.
            enableFileSummary = readBool(generalSection, "enable_file_summary", enableFileSummary);
            useSQLStandardForCharIndex = readBool(generalSection, "use_sql_standard_for_charindex", useSQLStandardForCharIndex);
            useIsLoadingAsDatabaseUse = readBool(generalSection, "use_isloading_as_database_use", useIsLoadingAsDatabaseUse);
        }

        private static bool readBool(Dictionary<string, string> section, string key, bool current)
        {
            string value;
            // A missing key or a null value keeps the current value without a message. Only a
            // present but invalid value is logged.
            if (!section.TryGetValue(key, out value) || value == null)
                return current;
            // Surrounding spaces are ignored, so " TRUE " reads as true.
            value = value.Trim();
            if (string.Compare(value, "true", StringComparison.OrdinalIgnoreCase) == 0)
                return true;
            if (string.Compare(value, "false", StringComparison.OrdinalIgnoreCase) == 0)
                return false;
            // An invalid value does not stop startup; the setting is left unchanged.
            ConLogger.WriteLine("Invalid value " + value + " for " + key + ", expected true or false.");
            return current;
        }

        /// <summary>
        /// The licence check of the server. What it verifies is not part of this code base, so it
        /// refuses: the check never passes, whatever the settings.
        /// </summary>
        public static bool check()
        {
            return false;
        }
    }
}
