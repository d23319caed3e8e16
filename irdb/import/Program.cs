/*
 * Command-line runner for import scripts. It strips the -stats flag and checks that the script
 * file named by the first argument exists. It then reads and parses the script with the import
 * grammar, points the parsed program's output at a database file beside the script, passes the
 * arguments on and executes it. Failures are reported through Environment.ExitCode: -1 with no
 * arguments, -2 for a missing file, and -3 for a parse error, a rejected parameter or any other
 * exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Antlr4;
using Antlr4.Runtime;
using Antlr4.Runtime.Misc;
using System.IO;

namespace irdb.import
{
    public class Program
    {   
        public static void Main(string[] args)
        {
            // Runs without a breakpoint handler.
            Program.Main(args, null);
        }

        // Entry point that attaches an ImpBreakpointHandler to the parsed
        // program before it is executed.
        public static void Main(string[] args, ImpBreakpointHandler breakpointHandler)
        {
            // -stats is a runner flag and may appear anywhere after the script
            // path; it is stripped here so the forwarded args to the script
            // don't carry it through.
            bool emitStats = false;
            if (args != null)
            {
                var kept = new System.Collections.Generic.List<string>();
                for (int i = 0; i < args.Length; i++)
                {
                    // Matched case-insensitively wherever it appears: ["load.imp", "-STATS", "x"]
                    // becomes ["load.imp", "x"] with emitStats true.
                    if (string.Compare(args[i], "-stats", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        emitStats = true;
                        continue;
                    }
                    kept.Add(args[i]);
                }
                args = kept.ToArray();
            }

            if (args.Length == 0) 
            {
                ConLogger.WriteLine(DBConfig.ImportProg + " requires at least 1 parameter. The first parameter corresponds to the name of the file to import");
                Environment.ExitCode = -1;
                return;
            }

            String filename = args[0];
            if (IntPtr.Size == 4)
                ConLogger.WriteLine("Running in 32 Bit Mode.");
            else
                ConLogger.WriteLine("Running in 64 Bit Mode.");


            if (!File.Exists (filename))
            {
                ConLogger.WriteLine ("Error: Count not find file " + filename);
                Environment.ExitCode = -2;
                return;
            }

            var ms = new FileStream(filename, FileMode.Open, FileAccess.Read);

            string outputDir = Path.GetDirectoryName(filename);
            // GetDirectoryName gives an empty string for a bare file name, so the current
            // directory is used instead.
            if (outputDir.Length == 0)
                outputDir = Directory.GetCurrentDirectory();

            string outputFileWithoutExtension = Path.GetFileNameWithoutExtension(filename);
            // For scripts/load.imp the output path is scripts, a separator, load and then
            // DBConfig.FileExt.
            string outputFileName = outputDir + Path.DirectorySeparatorChar + outputFileWithoutExtension + DBConfig.FileExt;
            Timer compileTimer = new Timer("Import");
            ImpProgram parsedProgram = null;

            try
            {
                string stdin_string = null;
                var streamReader = new System.IO.StreamReader(ms, detectEncodingFromByteOrderMarks: true);
                stdin_string = streamReader.ReadToEnd();
                // Closing the reader also closes the FileStream it wraps.
                streamReader.Close();
                AntlrInputStream inputStream = new AntlrInputStream(stdin_string);

                irdbimport4Lexer lexer = new irdbimport4Lexer(inputStream);
                CommonTokenStream commonTokenStream = new CommonTokenStream(lexer);
                irdbimport4Parser parser = new irdbimport4Parser(commonTokenStream);
                // Syntax errors are expected to surface as ParseCanceledException, which is caught
                // below and gives exit code -3.
                parser.ErrorHandler = new MyBailErrorStrategy();
                irdbimport4Parser.ParseProgramContext context = parser.parseProgram();

                parsedProgram = context.prog;
                parsedProgram.outputfile = outputFileName;
                parsedProgram.outputDir = outputDir + Path.DirectorySeparatorChar;
                parsedProgram.breakpointHandler = breakpointHandler;
                parsedProgram.setStats(emitStats);
                // The timer covers reading and parsing only, and it is stopped again on each error
                // path below.
                compileTimer.stop();

                RosCompile.setup();

                if (parsedProgram != null)
                {
                    string postError;
                    // The full argument list, with the script path at index 0, is handed over
                    // after -stats has been removed.
                    if (!parsedProgram.addCommandParameters(args, out postError))
                    {
                        ConLogger.WriteLine(postError);
                        Environment.ExitCode = -3;
                        compileTimer.stop();
                        return;
                    }
                }

                if (parsedProgram != null)
                {
                    parsedProgram.execute();
                }
            }
            catch (Antlr4.Runtime.Misc.ParseCanceledException)
            {
                // No message is written here, only the exit code.
                Environment.ExitCode = -3;
                compileTimer.stop();
            }
            catch (Exception e2)
            {
                // The exception detail goes to the console log before the exit code is set.
                ConLogger.WriteLine(e2.ToString());
                Environment.ExitCode = -3;
                compileTimer.stop();
            }
        }
    }
}
