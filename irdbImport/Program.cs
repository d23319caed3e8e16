/*
 * Sets shared irdb settings (an OleDB helper on Windows only, dynamic tables, uncached queries,
 * bit packing), then passes fixed-up arguments and an optional breakpoint handler to the irdb
 * import program, timing the run.
 */
using System;

namespace irdbImport
  {
  public class Program
    {

    static public void Main(string[] args)
      {
      // Runs without a breakpoint handler.
      Program.Main(args, null);
      }
    static public void Main(String[] args, irdb.import.ImpBreakpointHandler breakPointHandler)
      {
      irdb.Timer timer = new irdb.Timer();
      timer.start();

      // Elsewhere DBConfig.oledbHelper is left unchanged.
      if(System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows)) {
        irdb.DBConfig.oledbHelper = new ImportOleDBHelper();
        }

      irdb.InMemoryDBHost.EnableDynamicTables = true;
      irdb.InMemoryDatabase.defaultQueriesToNoCache = true;

      irdb.BitPack.enableBitPacking = true;
      // The static settings above are assigned before this call.
      irdb.import.Program.Main(irdb.Util.fixArgsForCore(args), breakPointHandler);
      timer.stop();

      }
    }
  }
