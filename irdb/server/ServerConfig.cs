/*
 * Loads the server's settings from the general section of an ini file, optionally merged with
 * prefixed environment variables, into public fields. Many of those settings are also pushed into
 * static switches on InMemoryDatabase, InMemoryDBHost, BitPack and other classes, so one instance
 * sets process-wide behaviour. The constructor parses and validates the file, and throws when
 * port, data_dir or password is unusable. It does not call initDBConfig, initBackend or
 * initCertCreator. Once initBackend sets a backend, getDBFileLocation, getUserDataDir, the
 * directory checks and isWrongPassword delegate to it instead of using data_dir and the stored
 * passwords. Passwords come from the single ini password or from a user table read over ODBC, and
 * are kept either as plain text or as an enc: prefixed hex key.
 */
using System.Collections;
using System.Collections.Concurrent;
using System.Data.Common;
using System.Data.Odbc;
using System.Diagnostics;
using System.Reflection;
using System.Security.Cryptography;

namespace irdb.server;

public class ServerConfig {
  public int port;
  public string data_dir;
  public string password;
  /// <summary>
  /// Left at 0 unless DBConfig.overrideDefaultUnloadTimer is set or the ini gives a non-negative
  /// unload_timer; when both are present the ini value wins.
  /// </summary>
  public int unloadTimer;
  public int maxCpus;
  public bool nocache = false;
  public EventLog eventLog;
  public bool queryCache = false;
  public bool queryOptimizer = false;
  public bool dynamicTables = false;
  public bool useOldAppend = false;
  public bool readOnly = false;
  public int queryStatsLogSize;
  public bool lazyLoad = false;
  public bool bitPack = false;
  public int lazyLoadColumnUnloadTimer = 0;
  public bool encrypt = false;
  public bool enable_http = false;
  public int http_port;
  public bool disableThreeValueLogic = false;
  public string encrypt_cert;
  public string encrypt_password;
  /// <summary>
  /// Null unless skiptables lists at least one non-empty entry.
  /// </summary>
  public string[] skipTables;
  /// <summary>
  /// Static, so replacing it in initCertCreator affects every ServerConfig; when no custom creator
  /// is configured, initCertCreator starts this default instead.
  /// </summary>
  public static CertCreator certCreator = new DefaultCertCreator();
  public bool echoQueryCompilationDebug = false;
  public bool filterSubtablesDebug = false;
  public int autokill = 0;
  public string backendAssembly;
  public string backendClassname;
  public string certCreatorAssembly;
  public string certCreatorClassname;
  public bool autodeleteDatabaseFilesOnRestart = false;
  public string customioAssembly;
  public string customioClassname;
  public bool useWindowsAuth = false;

  public static bool UseEnvironmentVars = false;
  public static bool EnvironmentVarsHavePrecidence = false;

  /// <summary>
  /// Environment variables are merged only inside the constructor, so this must run before a
  /// ServerConfig is created to have any effect.
  /// </summary>
  public static void enableEnvironmentVariables(bool environmentVarsHavePrecidence) {
    UseEnvironmentVars                 = true;
    EnvironmentVarsHavePrecidence = environmentVarsHavePrecidence;
  }

  /// <summary>
  /// The ini's general section after any environment merge; it is kept so DBConfig.init, the
  /// backend and the cert creator all receive the same settings the constructor read.
  /// </summary>
  public Dictionary<string, string> generalSection;
  public string userDatabase = "";
  public string queue        = @".\private$\irdb_server_queue";
  public int shredTimer      = 120;
  public int unloadTempDBTimer = 120;
  public int unloadTempTables = 30;
  public string currentLogFileName;
  public TextWriter currentLogFile;
  public string log_dir = "";
  public bool memoryEstimator = true;
  /// <summary>
  /// -1 means unset; NDate is only given a rule when the ini supplies a non-negative integer.
  /// </summary>
  public int calendarWeekRule = -1;
  /// <summary>
  /// These defaults copy static values at creation time, because field initializers run before the
  /// constructor body; the constructor later writes parsed values back into the same statics.
  /// </summary>
  public int bitpackRowCuttoff = BitPack.rowsBeforeBitPickingKicksIn;
  public int lazyLoadStreams   = 1;
  public int filtered_subtables_rowcutoff = irdb.InMemoryDatabase.filtered_subtables_rowcutoff;
  public bool columnSanityChecks = true;
  public int tempFileLife = 24;
  public int logRetentionDays = DBConfig.logRetentionDays;
  public long minSizeToLoadBeforeGC = 500;
  public int queryCacheTimeout = InMemoryDBHost.QueryCacheTimeOut;
  public bool logAll = true;
  public int clientTimeout = InMemoryDBHost.serverClientTimeout;

  public string windowsAuthRole = "Administrators";

  public bool cachedCheck = true;

  public static bool DEBUG = true;

  /// <summary>
  /// Maps user names to stored passwords, matching names without regard to case; reloadUserdatabase
  /// swaps in a whole new dictionary rather than editing this one.
  /// </summary>
  public ConcurrentDictionary<string,string> users = new (StringComparer.OrdinalIgnoreCase);

  /// <summary>
  /// Any value other than HH or MM makes getLogFileName produce daily names.
  /// </summary>
  public string logScale = "DD";//HH,DD,MM

  /// <summary>
  /// Order matters: the ini is loaded, environment variables merged, required keys validated, and
  /// only then are optional keys applied; each optional key is ignored when absent, and an
  /// unparsable value is mostly logged and skipped.
  /// </summary>
  public ServerConfig(string iniFileLocation) {
    irdb.InMemoryDatabase.DisplayTableNamesToConsoleWhenWriting = false;
    // An empty path falls back to DBConfig.IniFile in the current working directory.
    if (iniFileLocation.Length == 0) {
      //try default name
      iniFileLocation = Directory.GetCurrentDirectory() + Path.DirectorySeparatorChar+DBConfig.IniFile;
      ConLogger.WriteLine("No IniFile passed as parameter. Using Ini File "+iniFileLocation);
    }

    bool fatalError = false;

    // A missing file throws at once, before any required-key checks run.
    if (!File.Exists(iniFileLocation))
    {
      ConLogger.WriteLine("CRITICAL ERROR: Ini File "+iniFileLocation+" not Found.");
      fatalError = true;
      throw new Exception("Ini File "+iniFileLocation+" not Found.");
    }

    var p = new irdb.server.inilib.Parser();
    p.Load(iniFileLocation);

    generalSection = p.getSection("general");
    // Only variables whose names start with DBConfig.DatabaseType followed by an underscore,
    // compared ignoring case, are used; the prefix is stripped and the rest becomes the key.
    if (UseEnvironmentVars) {
      IDictionary envVars = Environment.GetEnvironmentVariables();
      foreach (var key in envVars.Keys)
      {
        if (key != null) {
          var skey = key.ToString();
          if (skey != null) {

            var prefix = DBConfig.DatabaseType+"_";
            if (string.Compare(skey.Left(prefix.Length), prefix, StringComparison.OrdinalIgnoreCase) == 0) {

              skey = skey[prefix.Length..];

              var val = envVars[key];
              if (val != null) {
                var sval = val.ToString();
                if (sval != null) {

                  // With precedence, an environment value overwrites an ini value of the same key;
                  // without it, the value only fills keys the ini lacks.
                  if (EnvironmentVarsHavePrecidence) {
                    if (generalSection.ContainsKey(skey)) {
                      generalSection[skey] = sval;
                    }
                    else {
                      generalSection.Add(skey, sval);
                    }
                  }
                  else {
                    if (!generalSection.ContainsKey(skey)) {
                      generalSection.Add(skey, sval);
                    }
                  }
                }
              }
            }
          }
        }
      }
    }

    // Every value from BlankDictionaryUtil.getValue below is tested through Length, and an empty
    // one counts as absent; each missing required key is logged, so one run reports them all.
    var s_port     = BlankDictionaryUtil.getValue(generalSection,"port");
    var s_data     = BlankDictionaryUtil.getValue(generalSection,"data_dir");
    var s_password = BlankDictionaryUtil.getValue(generalSection,"password");

    if (s_port.Length == 0) {
      ConLogger.WriteLine("CRITICAL ERROR: No Port Found in IniFile "+iniFileLocation);
      fatalError = true;
    }
    if (s_data.Length == 0) {
      ConLogger.WriteLine("CRITICAL ERROR: No data_dir Found in IniFile "+iniFileLocation);
      fatalError = true;
    }
    if (s_password.Length == 0) {
      ConLogger.WriteLine("CRITICAL ERROR: No password Found in IniFile "+iniFileLocation);
      fatalError = true;
    }

    // Stays -1 if parsing fails, so the range check below also rejects an unparsable port.
    var t_port = -1;

    try {
      t_port = int.Parse(s_port);
    } catch (Exception) {
      ConLogger.WriteLine("Could not parse port ");
    }

    // Accepts 3 through 65533: 8080 passes, while 2 or 65534 set fatalError.
    if (t_port is <= 2 or >= 65534) {
      ConLogger.WriteLine("Invalid port");
      fatalError = true;
    }

    // Thrown only after all three required checks have logged, so the log lists every problem
    // together.
    if (fatalError) {
      throw new Exception("Invalid Config File");
    }

    port = t_port;
    password = s_password;
    data_dir = s_data;
    // s_data is non-empty here, so taking its last character is safe; one trailing separator is
    // dropped, e.g. /srv/db/ becomes /srv/db where the separator is /, so the path joins in
    // getDBFileLocation do not double it.
    var chr = s_data[^1..];
    if (chr.Length == 1 && chr[0] == Path.DirectorySeparatorChar) {
      data_dir = s_data.Left(s_data.Length - 1);
    }

    var s_unload_timer = BlankDictionaryUtil.getValue(generalSection, "unload_timer");
    // The DBConfig override is applied first so that a valid unload_timer from the ini replaces
    // it.
    if (DBConfig.overrideDefaultUnloadTimer) {
      unloadTimer = DBConfig.unloadTimerOverride;
    }

    if (s_unload_timer.Length > 0) {
      var t_timer = 0;
      try {
        t_timer = int.Parse(s_unload_timer);
        // Negative values are ignored and keep the previous value; the other timer and count
        // settings below follow the same rule.
        if (t_timer >= 0) {
          unloadTimer = t_timer;
        }
      } catch (Exception) {
        ConLogger.WriteLine("Could not parse unload_timer.");
      }
    }

    var s_unload_tempdb_timer = BlankDictionaryUtil.getValue(generalSection, "unload_tempdb_timer");

    if (s_unload_tempdb_timer.Length > 0) {
      var t_unload_tempdb_timer = 0;
      try {
        t_unload_tempdb_timer = int.Parse(s_unload_tempdb_timer);
        if (t_unload_tempdb_timer >= 0) {
          unloadTempDBTimer = t_unload_tempdb_timer;
        }
      } catch (Exception) {
        ConLogger.WriteLine("Could not parse unload_tempdb_timer.");
      }
    }

    var s_unload_temptables = BlankDictionaryUtil.getValue(generalSection, "unload_temptables");
    if (s_unload_temptables.Length > 0) {
      var t_unload_temptables = 0;
      try {
        t_unload_temptables = int.Parse(s_unload_temptables);
        if (t_unload_temptables >= 0) {
          unloadTempTables = t_unload_temptables;
        }
      } catch (Exception) {
        ConLogger.WriteLine("Could not parse unload_teamtables.");
      }
    }

    var s_shred_Timer = BlankDictionaryUtil.getValue(generalSection, "shred_timer");

    if (s_shred_Timer.Length > 0) {
      var t_shred_timer = 0;
      try {
        t_shred_timer = int.Parse(s_shred_Timer);
        if (t_shred_timer >= 0) {
          shredTimer                      = t_shred_timer;
          // Copied to InMemoryDBHost as well; most settings below likewise set a field plus a
          // static mirror, so a later ServerConfig overwrites them for the whole process.
          irdb.InMemoryDBHost.shredTimer = t_shred_timer;
        }
      } catch (Exception) {
        ConLogger.WriteLine("Could not parse shred_timer.");
      }
    }

    // Setting user_database loads the ODBC user table immediately, so if it cannot be read the
    // constructor throws UserDatabaseException.
    var s_ured =  BlankDictionaryUtil.getValue(generalSection,"user_database");
    if (s_ured.Length > 0) {
      userDatabase = s_ured;
      reloadUserdatabase();
    }

    var s_ba = BlankDictionaryUtil.getValue(generalSection,"backendassembly");
    if (s_ba.Length > 0) {
      backendAssembly = s_ba;
    }
    var s_bc = BlankDictionaryUtil.getValue(generalSection,"backendclassname");
    if (s_bc.Length > 0) {
      backendClassname = s_bc;
    }
    var s_cioa = BlankDictionaryUtil.getValue(generalSection,"customioassembly");
    if (s_cioa.Length > 0) {
      customioAssembly = s_cioa;
    }
    var s_ciob = BlankDictionaryUtil.getValue(generalSection,"customioclassname");
    if (s_ciob.Length > 0) {
      customioClassname = s_ciob;
    }

    var certca = BlankDictionaryUtil.getValue(generalSection,"certcreatorassembly");
    if (certca.Length > 0) {
      certCreatorAssembly = certca;
    }
    var certcb = BlankDictionaryUtil.getValue(generalSection,"certcreatorclassname");
    if (certcb.Length > 0) {
      certCreatorClassname = certcb;
    }


    var s_log = BlankDictionaryUtil.getValue(generalSection,"log_dir");
    if (s_log.Length > 0) {
      log_dir = s_log;
    }

    var s_col = BlankDictionaryUtil.getValue(generalSection,"collation");
    if (s_col.Length > 0) {
      irdb.InMemoryDatabase.setCollation(s_col);
      ConLogger.WriteLine("Collation set to "+s_col);
    }

    var s_noc = BlankDictionaryUtil.getValue(generalSection,"nocache");
    // Switch-style keys like this only turn a feature on when the value is true, ignoring case;
    // any other value, or none, leaves the field and its static as they were rather than resetting
    // them.
    if (s_noc.Length > 0 && string.Compare(s_noc,"true",StringComparison.OrdinalIgnoreCase)==0) {
      nocache = true;
      irdb.InMemoryDatabase.defaultQueriesToNoCache = true;
    }

    var s_3vl = BlankDictionaryUtil.getValue(generalSection,"disablethreevaluelogic");
    if (s_3vl.Length > 0 && string.Compare(s_3vl,"true",StringComparison.OrdinalIgnoreCase)==0) {
      disableThreeValueLogic = true;
      irdb.InMemoryDatabase.disableThreeValueLogic = true;
    }

    var s_http = BlankDictionaryUtil.getValue(generalSection,"enable_http");
    if (s_http.Length > 0 && string.Compare(s_http,"true",StringComparison.OrdinalIgnoreCase)==0) {
      enable_http = true;
    }

    var s_http_port = BlankDictionaryUtil.getValue(generalSection,"http_port");
    if (s_http_port.Length > 0) {
      try {
        http_port = int.Parse(s_http_port);
      } catch (Exception) {
        ConLogger.WriteLine("Could not parse http_port.");
      }
    }

    var s_ro = BlankDictionaryUtil.getValue(generalSection,"readonly");
    if (s_ro.Length > 0 && string.Compare(s_ro,"true",StringComparison.OrdinalIgnoreCase)==0) {
      readOnly = true;
      irdb.InMemoryDBHost.readOnly = true;
    }

    // optimizer accepts both true and false, so the ini can override the static default either
    // way; any other value changes nothing.
    var s_o = BlankDictionaryUtil.getValue(generalSection,"optimizer");
    if (s_o.Length > 0) {
      if (string.Compare(s_o,"true",StringComparison.OrdinalIgnoreCase)==0) {
        queryOptimizer = true;
        irdb.InMemoryDatabase.ENABLE_QUERY_OPTIMIZER = true;
      }
      if (string.Compare(s_o,"false",StringComparison.OrdinalIgnoreCase)==0) {
        queryOptimizer = false;
        irdb.InMemoryDatabase.ENABLE_QUERY_OPTIMIZER = false;
      }
    }

    var s_cs = BlankDictionaryUtil.getValue(generalSection,"column_sanity_checks");
    if (s_cs.Length > 0) {
      if (string.Compare(s_cs,"true",StringComparison.OrdinalIgnoreCase)==0) {
        columnSanityChecks = true;
        ColumnSanityChecks.enabled = true;
      }
      if (string.Compare(s_cs,"false",StringComparison.OrdinalIgnoreCase)==0) {
        columnSanityChecks = false;
        ColumnSanityChecks.enabled = false;
      }
    }

    var s_echoqc = BlankDictionaryUtil.getValue(generalSection,"echoquerycompilationdebug");
    if (s_echoqc.Length > 0 && string.Compare(s_echoqc,"true",StringComparison.OrdinalIgnoreCase)==0) {
      echoQueryCompilationDebug = true;
      irdb.InMemoryDatabase.echoQueryCompilationDebug = true;
    }

    var s_fstd= BlankDictionaryUtil.getValue(generalSection,"filtered_subtables_debug");
    if (s_fstd.Length > 0 && string.Compare(s_fstd,"true",StringComparison.OrdinalIgnoreCase)==0) {
      filterSubtablesDebug = true;
      irdb.InMemoryDatabase.FILTERED_SUBTABLES_DEBUG = true;
    }

    var s_fstr = BlankDictionaryUtil.getValue(generalSection,"filtered_subtables_rowcutoff");
    if (s_fstr.Length > 0) {
      // The static is assigned even when parsing fails, in which case it receives the field's
      // default copied from InMemoryDatabase.
      if (int.TryParse(s_fstr, out var rowcutoff)) {
        filtered_subtables_rowcutoff = rowcutoff;
      } else {
        ConLogger.WriteLine("Could not parse filtered_subtables_rowcutoff as an int.");
      }
      irdb.InMemoryDatabase.filtered_subtables_rowcutoff = filtered_subtables_rowcutoff;
    }

    var s_ddfr = BlankDictionaryUtil.getValue(generalSection,"autodelete_database_files_on_restart");
    if (s_ddfr.Length > 0 && string.Compare(s_ddfr,"true",StringComparison.OrdinalIgnoreCase)==0) {
      autodeleteDatabaseFilesOnRestart = true;
    }

    var s_bp = BlankDictionaryUtil.getValue(generalSection,"bitpack");
    if (s_bp.Length > 0 && string.Compare(s_bp,"true",StringComparison.OrdinalIgnoreCase)==0) {
      bitPack = true;
      BitPack.enableBitPacking = true;
    }

    var s_bprc = BlankDictionaryUtil.getValue(generalSection,"bitpack_rowcutoff");
    if (s_bprc.Length > 0) {
      var t_bprc = 0;
      try {
        t_bprc = int.Parse(s_bprc);
        if (t_bprc >= 0) {
          bitpackRowCuttoff = t_bprc;
          BitPack.rowsBeforeBitPickingKicksIn = t_bprc;
        }
      } catch (Exception) {
        ConLogger.WriteLine("Could not parse lazyload_unload_column_timer.");
      }
    }

    var s_st = BlankDictionaryUtil.getValue(generalSection,"skiptables");
    if (s_st.Length > 0) {
      // Example: a, b,,c yields a, b and c, because empty pieces are dropped before trimming; a
      // piece made only of spaces survives as an empty string.
      var tb = s_st.Split(',');
      var lst = new List<string>();
      foreach (var i in tb) {
        if (i.Length > 0) {
          lst.Add(i.Trim());
        }
      }
      if (lst.Count > 0) {
        skipTables = lst.ToArray();
      }

      // The host receives null when the list yielded no entries.
      irdb.InMemoryDBHost.skipTables =  skipTables;
    }

    var s_ll = BlankDictionaryUtil.getValue(generalSection,"lazyload");
    if (s_ll.Length > 0 && string.Compare(s_ll,"true",StringComparison.OrdinalIgnoreCase)==0) {
      lazyLoad = true;
      irdb.InMemoryDBHost.lazyLoadDatabases = true;
    }

    var s_rl = BlankDictionaryUtil.getValue(generalSection,"reloadgc_debug");
    if (s_rl.Length > 0 && string.Compare(s_rl,"true",StringComparison.OrdinalIgnoreCase)==0) {
      irdb.InMemoryDatabase.DEBUG_RELOADGC = true;
      ConLogger.WriteLine("Read InI Setting reloadgc_debug=true");
    }

    var s_lld = BlankDictionaryUtil.getValue(generalSection,"lazyload_debug");
    if (s_lld.Length > 0 && string.Compare(s_lld,"true",StringComparison.OrdinalIgnoreCase)==0) {
      irdb.InMemoryDatabase.DEBUG_LAZYLOAD = true;
    }

    var s_lld2 = BlankDictionaryUtil.getValue(generalSection,"lazyload_unload_column_timer");
    if (s_lld2.Length > 0) {
      var t_lld2 = 0;
      try {
        t_lld2 = int.Parse(s_lld2);
        if (t_lld2 >= 0) {
          lazyLoadColumnUnloadTimer = t_lld2;
          irdb.InMemoryDBHost.lazyLoadUnloadColumnTimer = lazyLoadColumnUnloadTimer;
        }
      } catch (Exception) {
        ConLogger.WriteLine("Could not parse lazyload_unload_column_timer.");
      }
    }

    var s_lls = BlankDictionaryUtil.getValue(generalSection,"lazyload_streams");
    if (s_lls.Length > 0) {
      var t_lls = 1;
      try {
        t_lls = int.Parse(s_lls);
        // Caps the count at DBConfig.maxStreamsForLoading, raised to 1 if that cap is below 1;
        // values below 1 are ignored, so with a cap of 4 the value 10 becomes 4 while 0 leaves the
        // default 1.
        if (t_lls >= DBConfig.maxStreamsForLoading) {
          t_lls = DBConfig.maxStreamsForLoading;
          if (t_lls < 1) {
            t_lls = 1;
          }
        }
        if (t_lls >= 1) {
          lazyLoadStreams = t_lls;
          InMemoryDatabase.lazyLoadConcurrentStreams = t_lls;
        }
      } catch (Exception) {
        ConLogger.WriteLine("Could not parse lazyload_unload_column_timer.");
      }
    }

    var s_oa = BlankDictionaryUtil.getValue(generalSection,"oldappend");
    if (s_oa.Length > 0 && string.Compare(s_oa,"true",StringComparison.OrdinalIgnoreCase)==0) {
      useOldAppend = true;
      InMemoryDatabase.useOldAppendMethods = true;
    }

    var s_lg = BlankDictionaryUtil.getValue(generalSection,"logall");
    // Only false changes anything here, turning off server, timing and SQL logging in
    // InMemoryDBHost together.
    if (s_lg.Length > 0 && string.Compare(s_lg,"false",StringComparison.OrdinalIgnoreCase)==0) {
      logAll = false;
      InMemoryDBHost.LogServer = false;
      InMemoryDBHost.LogTimings = false;
      InMemoryDBHost.LogSql = false;
    }

    var s_lg_days = BlankDictionaryUtil.getValue(generalSection,"logretentiondays");
    if (s_lg_days.Length > 0) {
      // Unlike the timers, any integer is accepted here, including a negative one.
      var i = -1;
      try {
        i = int.Parse(s_lg_days);
        logRetentionDays = i;
      } catch (Exception) {
        ConLogger.WriteLine("Could not parse logretentiondays ");
      }
    }

    var s_lg_scale = BlankDictionaryUtil.getValue(generalSection,"logscale");
    if (s_lg_scale.Length > 0) {
      logScale = s_lg_scale;
    }

    var s_msl = BlankDictionaryUtil.getValue(generalSection,"minsizetoloadbeforegc");
    if (s_msl.Length > 0) {
      long i = -1;
      try {
        i = long.Parse(s_msl);
        minSizeToLoadBeforeGC = i;
      } catch (Exception) {
        ConLogger.WriteLine("Could not parse minSizeToLoadBeforeGC ");
      }
    }

    var s_wa = BlankDictionaryUtil.getValue(generalSection,"windowsauth");
    if (s_wa.Length > 0 && string.Compare(s_wa,"true",StringComparison.OrdinalIgnoreCase)==0) {
      useWindowsAuth = true;
    }

    var s_wa_role = BlankDictionaryUtil.getValue(generalSection,"windowsauth_role");
    if (s_wa_role.Length > 0) {
      windowsAuthRole = s_wa_role;
    }

    var s_qc = BlankDictionaryUtil.getValue(generalSection,"querycache");
    if (s_qc.Length > 0 && string.Compare(s_qc,"true",StringComparison.OrdinalIgnoreCase)==0) {
      queryCache = true;
      // Enabling the query cache sets the host's cache count to 1; its timeout comes separately
      // from querycache_timeout.
      irdb.InMemoryDBHost.QueryCacheCount = 1;
    }

    var s_dt = BlankDictionaryUtil.getValue(generalSection,"dynamic_tables");
    if (s_dt.Length > 0 && string.Compare(s_dt,"true",StringComparison.OrdinalIgnoreCase)==0) {
      dynamicTables = true;
      InMemoryDBHost.EnableDynamicTables = true;
    }

    var s_me = BlankDictionaryUtil.getValue(generalSection,"memory_estimator");
    // Only false changes anything; the estimator is on by default.
    if (s_me.Length > 0 && string.Compare(s_me,"false",StringComparison.OrdinalIgnoreCase)==0) {
      memoryEstimator = false;
      InMemoryDBHost.MemoryEstimator = false;
    }

    var s_maxcpus = BlankDictionaryUtil.getValue(generalSection,"maxcpus");
    if (s_maxcpus.Length > 0) {
      var t_maxcpus = 0;
      try {
        t_maxcpus = int.Parse(s_maxcpus);
        if (t_maxcpus >= 0) {
          maxCpus = t_maxcpus;
          InMemoryDatabase.maxCpus = maxCpus;
        }
      } catch (Exception) {
        ConLogger.WriteLine("Could not parse maxCpus.");
      }
    }

    var s_cwr = BlankDictionaryUtil.getValue(generalSection,"calendarweekrule");
    if (s_cwr.Length > 0) {
      var t_cwr = -1;
      try {
        t_cwr = int.Parse(s_cwr);
        // Only non-negative rules reach NDate; otherwise calendarWeekRule stays -1.
        if (t_cwr >= 0) {
          calendarWeekRule = t_cwr;
          NDate.setCalendarWeekRule(t_cwr);
        }
      } catch (Exception) {
        ConLogger.WriteLine("Could not parse maxCpus.");
      }
    }

    var s_serverClientTimeout = BlankDictionaryUtil.getValue(generalSection,"client_timeout");
    if (s_serverClientTimeout.Length > 0) {
      var t_serverClientTimeout = 0;
      try {
        t_serverClientTimeout = int.Parse(s_serverClientTimeout);
        if (t_serverClientTimeout >= 0) {
          clientTimeout                       = t_serverClientTimeout;
          irdb.InMemoryDBHost.serverClientTimeout = t_serverClientTimeout;
        }
      } catch (Exception) {
        ConLogger.WriteLine("Could not parse maxCpus.");
      }
    }

    var s_queryLogSize = BlankDictionaryUtil.getValue(generalSection,"query_log_size");
    if (s_queryLogSize.Length > 0) {
      var t_queryLogSize = 0;
      try {
        t_queryLogSize = int.Parse(s_queryLogSize);
        if (t_queryLogSize >= 0) {
          queryStatsLogSize                  = t_queryLogSize;
          irdb.InMemoryDBHost.queryStatsLogSize = t_queryLogSize;
        }
      } catch (Exception) {
        ConLogger.WriteLine("Could not parse query_log_size.");
      }
    }

     var s_cqt= BlankDictionaryUtil.getValue(generalSection,"querycache_timeout");
     if (s_cqt.Length > 0) {
       var t_cqt = 0;
       try {
         t_cqt = int.Parse(s_cqt);
         if (t_cqt >= 0) {
          queryCacheTimeout = t_cqt;
          InMemoryDBHost.QueryCacheTimeOut = t_cqt;
         }
       } catch (Exception) {
         ConLogger.WriteLine("Could not parse maxCpus.");
       }
     }

    // encrypt, encrypt_cert and encrypt_password are only stored in fields here; this class does
    // not use them further.
    var s_encrypt = BlankDictionaryUtil.getValue(generalSection,"encrypt");
    if (s_encrypt.Length > 0 && string.Compare(s_encrypt,"true",StringComparison.OrdinalIgnoreCase)==0) {
      encrypt = true;
    }

    var s_encrypt_cert = BlankDictionaryUtil.getValue(generalSection,"encrypt_cert");
    if (s_encrypt_cert.Length > 0) {
      encrypt_cert = s_encrypt_cert;
    }

    var s_encrypt_pass = BlankDictionaryUtil.getValue(generalSection,"encrypt_password");
    if (s_encrypt_pass.Length > 0) {
      encrypt_password = s_encrypt_pass;
    }

    var s_autokill = BlankDictionaryUtil.getValue(generalSection,"autokill");
    if (s_autokill.Length > 0) {
      var t_autokill = 0;
      try {
        t_autokill = int.Parse(s_autokill);
        if (t_autokill >= 0) {
          autokill = t_autokill;
        }
      } catch (Exception) {
        ConLogger.WriteLine("Could not parse autokill.");
      }
    }

    var s_ttlf  = BlankDictionaryUtil.getValue(generalSection,"tempfilelife");
    if (s_ttlf.Length > 0) {
      var t_ttlf = 0;
      try {
        t_ttlf = int.Parse(s_ttlf);
        if (t_ttlf >= 0) {
          tempFileLife = t_ttlf;
        }
      } catch (Exception) {
        ConLogger.WriteLine("Could not parse autokill.");
      }
    }
  }

  /// <summary>
  /// Reads org_name and password pairs from the organisations table over ODBC, using userDatabase
  /// as the connection string, into a fresh case-insensitive dictionary, then replaces users in one
  /// assignment. Where names repeat ignoring case, the first row read is kept. Any failure raises
  /// UserDatabaseException and leaves the previous users map in place; an empty userDatabase does
  /// nothing.
  /// </summary>
  public void reloadUserdatabase() {
    if (userDatabase.Length > 0) {
      try {
        var users  = new ConcurrentDictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        OdbcConnection conn = new OdbcConnection();
        conn.ConnectionString = userDatabase;
        conn.Open();
        OdbcCommand comm = conn.CreateCommand();
        comm.CommandText = "select org_name,password from organisations";
        OdbcDataReader r = comm.ExecuteReader();
        while (r.Read()) {
          users.TryAdd(r.GetString(0), r.GetString(1));
        }

        lock (this.users) {
          this.users = users;
        }
      } catch (Exception) {
        throw new UserDatabaseException("Error reading user database");
      }
    }
  }

  /// <summary>
  /// Writes to the Windows event log only when eventLog has been assigned; otherwise the message is
  /// dropped.
  /// </summary>
  public void errorMessage(string message) {
    if (eventLog != null) {
      eventLog.WriteEntry(message, EventLogEntryType.Error);
    }
  }

  /// <summary>
  /// Without a backend, a default or empty username maps to data_dir plus dbName plus
  /// DBConfig.FileExt, and any other user to a subdirectory: with data_dir /data, user u1 and db
  /// sales, the result is /data/u1/sales plus the extension and shortName is u1/sales. The
  /// directory layout matches getUserDataDir.
  /// </summary>
  public string getDBFileLocation(string dbName, string username,out string shortName) {
    shortName = null;
    if (backend == null) {
      if (String.Compare(username, "default", StringComparison.OrdinalIgnoreCase) == 0 || username.Length == 0) {
        shortName = dbName;
        return data_dir + Path.DirectorySeparatorChar + dbName + DBConfig.FileExt;
      }

      shortName = username + Path.DirectorySeparatorChar + dbName;
      return data_dir +
             Path.DirectorySeparatorChar +
             username +
             Path.DirectorySeparatorChar +
             dbName +
             DBConfig.FileExt;
    } else {
      // With a backend, both the returned path and shortName come from its getDBFileLocation.
      var rt = backend.getDBFileLocation(dbName, username);
      shortName = backend.getDBFileLocation(dbName, username);
      return rt;
    }
  }

  /// <summary>
  /// A default or empty username maps to data_dir itself, and any other name to a subdirectory
  /// named after the user.
  /// </summary>
  public string getUserDataDir(string username) {
    if (backend == null) {
      if (String.Compare(username, "default", StringComparison.OrdinalIgnoreCase) == 0 || username.Length == 0) {
        return data_dir;
      }

      return data_dir + Path.DirectorySeparatorChar + username;
    } else {
      return backend.getUserDataDir(username);
    }
  }

  public bool doesUserDataDirExist(string username) {
    if (backend == null) {
      return Directory.Exists(getUserDataDir(username));
    } else {
      return backend.doesUserDataDirExist(username);
    }
  }

  /// <summary>
  /// Creates the user's directory only if it is absent; Directory.CreateDirectory also creates any
  /// missing parent directories.
  /// </summary>
  public void createUserDataDirExist(string username) {
    if (backend == null) {
      var i = getUserDataDir(username);
      if (!Directory.Exists(i)) {
        Directory.CreateDirectory(i);
      }
    } else {
      backend.createUserDataDirExist(username);
    }
  }

  /// <summary>
  /// Returns true on mismatch. A stored value of exactly 132 characters starting with enc: in any
  /// case holds a hex key in its last 128 characters; the entered password is hashed with
  /// IPClient.getBasePasswordHash and compared byte by byte to that key. Any other stored value is
  /// compared directly with the entered text.
  /// </summary>
  private bool passwordDiffers(string enteredPassword, string actualPassword) {
    if (actualPassword.Length == 132 && String.Compare(actualPassword.Left(4).ToLower(), "enc:", StringComparison.OrdinalIgnoreCase) == 0) {// has encoded password
      var key          = actualPassword.Right(128);
      var encodeKeyBin = Util.HexStringToByteArray(key);
      return !Util.CompareBytes(IPClient.getBasePasswordHash(enteredPassword), encodeKeyBin);
    }

    return enteredPassword.CompareTo(actualPassword) != 0;
  }

  /// <summary>
  /// Without a user database every username shares the ini password; with one, the name is looked
  /// up in users, and an unknown name counts as a wrong password. With a backend, the result is the
  /// negation of its verifyPassword.
  /// </summary>
  public bool isWrongPassword(string p_username, string p_password) {
    if (backend == null) {
      if (userDatabase.Length == 0) {
        return passwordDiffers(p_password, password);
      }

      if (users.ContainsKey(p_username)) {
        var up = users[p_username];
        return passwordDiffers(p_password, up);
      }

      return true;
    } else {
      return !backend.verifyPassword(p_username, p_password);
    }
  }

  /// <summary>
  /// Checks a challenge response without receiving the password. The server derives the key the
  /// client should hold: either the stored enc: key or getBasePasswordHash of a plain stored
  /// password. It combines clientRndBytes, that key and, when given, serverRndBytes in that order,
  /// hashes the result with SHA-512 and compares it with clientPasswordHash, so the client must
  /// combine the same parts in the same order. An unknown user under a user database fails at once.
  /// </summary>
  public bool verifyPasswordV2(string p_username, byte[] clientRndBytes, byte[] clientPasswordHash, byte[] serverRndBytes) {
    if (backend == null) {
      String actualPassword = "";
      if (userDatabase.Length == 0) {
        actualPassword = password;
      }
      else {
        if (users.ContainsKey(p_username)) {
          actualPassword = users[p_username];
        }
        else {
          return false;
        }
      }

      //take the alleged users password and calcualte it's key
      byte[] keyForActualPassword = null;
      if (actualPassword.Length == 132 && String.Compare(actualPassword.Left(4).ToLower(), "enc:", StringComparison.OrdinalIgnoreCase) == 0) {// has encoded password
        var key = actualPassword.Right(128);
        keyForActualPassword = Util.HexStringToByteArray(key);
      }
      else {
        keyForActualPassword = IPClient.getBasePasswordHash(actualPassword);
      }

      byte[] combined = null;
      byte[] serverCombinedHash;
      using (SHA512 sha = SHA512.Create()) {
        //add rnd to key and hash it
        combined = Util.Combine(clientRndBytes, keyForActualPassword);
        if (serverRndBytes != null) {
          combined = Util.Combine(combined, serverRndBytes);
        }
        serverCombinedHash = sha.ComputeHash(combined);
      }

      if (Util.CompareBytes(serverCombinedHash, clientPasswordHash)) {
        return true;
      }

      return false;
    } else {
      return false;
    }
  }

  /// <summary>
  /// Passes the merged general section to DBConfig.init and records whether DBConfig.check passes;
  /// an exception from check counts as a failure instead of propagating.
  /// </summary>
  public void initDBConfig() {
    DBConfig.init(generalSection);
    try {
      cachedCheck = DBConfig.check();
    } catch (Exception) {
      cachedCheck = false;
    }
  }

  /// <summary>
  /// Only success is cached: once true, it is returned without rechecking, while a failure reruns
  /// DBConfig.check on each call until it passes.
  /// </summary>
  public bool checkCachedCheck() {
    if (cachedCheck) {
      return true;
    }

    try {
      cachedCheck = DBConfig.check();
    } catch (Exception) {
      cachedCheck = false;
    }

    return cachedCheck;
  }

  public ServerBackend backend;

  /// <summary>
  /// Needs both backendassembly and backendclassname. The assembly file is looked for next to the
  /// assembly holding InMemoryDatabase and loaded, then the class is resolved by name through
  /// Util.GetTypeFromName and built with its parameterless constructor. The result is whatever the
  /// backend's start returns for the general section and this config; a missing file, unknown class
  /// or exception is logged and gives false.
  /// </summary>
  public bool initBackend() {
    if (backendClassname == null || backendAssembly == null) {
      return false;
    }

    var file     = Path.GetDirectoryName(typeof(InMemoryDatabase).Assembly.Location) + Path.DirectorySeparatorChar + backendAssembly;
    var fileWasOk = false;

    if (File.Exists(file)) {
      try {
        Assembly ass = Assembly.LoadFrom(file);
        var      cl  = Util.GetTypeFromName(backendClassname);
        if (cl != null) {
          // GetConstructor returns null when there is no public parameterless constructor; the
          // Invoke that follows then throws and is handled by the catch below.
          var cons = cl.GetConstructor(Type.EmptyTypes);
          var m    = cons.Invoke(null);
          backend = (ServerBackend)m;
          fileWasOk = backend.start(generalSection, this);
        }
        else {
          ConLogger.WriteLine("Could not find class " + backendClassname);
        }
      } catch (Exception e) {

        ConLogger.WriteLine(e);
        ConLogger.WriteLine("Could not load Assembly " + file);

        fileWasOk = false;
      }
    } else {
      ConLogger.WriteLine(backendAssembly + " not Found");
      fileWasOk = false;
    }

    return fileWasOk;
  }


  /// <summary>
  /// Without both cert creator names, the current creator is started, its result is ignored, and
  /// false is returned, so false here can mean the default is in use rather than an error. A loaded
  /// object that is not a CertCreator is wrapped in DynamicCertCreator, and because certCreator is
  /// static, a successful load replaces it for every instance.
  /// </summary>
  public bool initCertCreator() {
    if (certCreatorClassname == null || certCreatorAssembly == null) {
      certCreator.start(generalSection, this);
      return false;
    }

    var file     = Path.GetDirectoryName(typeof(InMemoryDatabase).Assembly.Location) + Path.DirectorySeparatorChar + certCreatorAssembly;
    var fileWasOk = false;

    if (File.Exists(file)) {
      try {
        Assembly ass = Assembly.LoadFrom(file);
        var      cl  = Util.GetTypeFromName(certCreatorClassname);
        if (cl != null) {
          var cons = cl.GetConstructor(Type.EmptyTypes);
          var m = cons.Invoke(null);
          if (m is CertCreator creator) {
            certCreator = creator;
          } else {
            certCreator = new DynamicCertCreator(m);
          }
          fileWasOk   = certCreator.start(generalSection, this);
        }
        else {
          ConLogger.WriteLine("Could not find class " + certCreatorClassname);
        }
      } catch (Exception e) {

        ConLogger.WriteLine(e);
        ConLogger.WriteLine("Could not load Assembly " + file);

        fileWasOk = false;
      }
    } else {
      ConLogger.WriteLine(certCreatorAssembly + " not Found");
      fileWasOk = false;
    }

    return fileWasOk;
  }

  /// <summary>
  /// Builds a name in log_dir from DBConfig.LogFileBase and the current UTC time. DD, the default
  /// and any unrecognised scale, gives base_ followed by year, two-digit month and two-digit day
  /// plus .log; HH also appends the two-digit hour, and MM appends hour and minute. A new file name
  /// therefore appears each day, hour or minute.
  /// </summary>
  public string getLogFileName() {

    var time = DateTime.UtcNow;
    if (String.Compare(logScale, "HH", StringComparison.OrdinalIgnoreCase) == 0) {
      return log_dir + Path.DirectorySeparatorChar + DBConfig.LogFileBase + "_" + time.Year + time.Month.ToString("D2") + time.Day.ToString("D2") + time.Hour.ToString("D2") + ".log";
    } else if (String.Compare(logScale, "MM", StringComparison.OrdinalIgnoreCase) == 0) {
      return log_dir + Path.DirectorySeparatorChar + DBConfig.LogFileBase + "_" + time.Year + time.Month.ToString("D2") + time.Day.ToString("D2") + time.Hour.ToString("D2") + time.Minute.ToString("D2") + ".log";
    }

    return log_dir + Path.DirectorySeparatorChar + DBConfig.LogFileBase + "_" + time.Year + time.Month.ToString("D2") + time.Day.ToString("D2") + ".log";
  }

}
