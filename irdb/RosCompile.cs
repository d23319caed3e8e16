/*
 * Routes compilation of generated query source either to a Roslyn-based compiler held in a static
 * field or, when that field is null, to QueryCompiler. The static compiler starts as a
 * RosCompileCore instance. setRosCompile can replace it, and load can replace it with a type found
 * through roscompiler.dll beside the irdb assembly. Once a compiler is set, runDummyQuery runs a
 * trivial query on a background thread to warm it up. If that query throws, the field is cleared
 * so later compile calls fall back to QueryCompiler.
 */
using System;
using System.IO;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading;
using irdb;

namespace irdb
{
    public class RosCompile : CodeCompiler
    {

        // RoslynCore is initially loaded in the correct namespace
        static CodeCompiler rosCompiler = new  RosCompileCore();


        private static RosLoadingStatus loadStatus = RosLoadingStatus.LOADED;
        static object lockObject = new object();

        /// <summary>
        /// The compiler is chosen on every call, so a failed warm-up that nulls rosCompiler
        /// switches later calls to QueryCompiler without a restart; the debug flag writes C or R to
        /// show which path ran.
        /// </summary>
        public object compile(String sourceCode, String className, out String compilationErrors)
        {
            if (rosCompiler == null)
            {
                QueryCompiler compiler = new QueryCompiler();
                if (InMemoryDatabase.DEBUG_COMPILATION_METHOD)
                {
                    ConLogger.Write("C");
                }
                return compiler.compile(sourceCode, className, out compilationErrors);
            }
            else
            {
                if (InMemoryDatabase.DEBUG_COMPILATION_METHOD)
                {
                    ConLogger.Write("R");
                }
                return rosCompiler.compile(sourceCode, className, out compilationErrors); 
            }            
        }

        /// <summary>
        /// Installs an externally supplied compiler, marks it loaded and starts the warm-up query;
        /// a compiler that throws during that query is discarded again.
        /// </summary>
        public static void setRosCompile(CodeCompiler compiler)
        {
            rosCompiler = compiler;
            loadStatus = RosLoadingStatus.LOADED;
            runDummyQuery();
        }

        /// <summary>
        /// Leaves rosCompiler unchanged when the DLL is missing, when the type lookup returns null
        /// or when loading throws; each of these failures is only logged.
        /// </summary>
        private static void load()
        {
            var rosFileName = Path.GetDirectoryName(typeof(InMemoryDatabase).Assembly.Location)+Path.DirectorySeparatorChar+"roscompiler.dll";
            if (File.Exists(rosFileName))
            {
                // Dynamically load the Roslyn DLLs into this process
                try
                {
                    // load the dll
                    var aObj = Assembly.LoadFrom(rosFileName);
                    // Load the RosCompiler.RosCompile object from the dll
                    Type myType = Util.GetTypeFromName("RosCompiler.RosCompile");
                    if(myType!=null)
                    {
                        // Create an instance of the RosCompiler.RosCompile thorugh reflection
                        rosCompiler = (CodeCompiler)myType.GetConstructor(System.Type.EmptyTypes).Invoke(null);
                    } else {
                        ConLogger.WriteLine("Could not find class Roscompiler.RosCompile");
                    }
                }
                catch (Exception exc)
                {
                    ConLogger.WriteLine(exc);
                    ConLogger.WriteLine("Could not load Assembly " + rosFileName);
                }

                
            }
            else
            {
                ConLogger.WriteLine("Roslyn not Found");
            }
        }

        /// <summary>
        /// Proceeds only while the status is NOT_INITIALIZED, and sets LOADING before anything else
        /// so a second call returns at once; on runtimes below .NET 4.5 it returns with the status
        /// left at LOADING, so loading is never tried again.
        /// </summary>
        public static void setup()
        {
            // only run once
            if (loadStatus != (RosLoadingStatus.NOT_INITIALIZED))
            {
                return;
            }
            loadStatus = RosLoadingStatus.LOADING;
            // only run on .net45+
            if(!Util.isDotNet45OrHigher())
                return;
            load();
            if (rosCompiler != null)
            {
                runDummyQuery();
            }
        }

        // since creatin of dll is slow, run a dummy query to compile it into memory.
        public static void runDummyQuery()
        {
            // IsBackground lets the process exit without waiting for this thread. The status
            // becomes LOADED once execute returns, even when it returns null; only a thrown
            // exception sets FAILED and drops the Roslyn compiler.
            new Thread(
                () =>
                {
                    try
                    {
                        InMemoryDatabase db = new InMemoryDatabase();
                        var queryString = "Select 1 as dummy_variable";
                        string hash = null;
                        string exceptionString = null;
                        var table = db.execute(queryString, null, out hash, out exceptionString, CancellationToken.None);
                        loadStatus = RosLoadingStatus.LOADED;
                        if (table != null)
                        {
                            ConLogger.WriteLine("Roslyn Completely Setup");
                            InMemoryDatabase.ResetTimings();
                        }
                    }
                    catch (Exception)
                    {
                        loadStatus = RosLoadingStatus.FAILED;
                        ConLogger.WriteLine("Error Executing dummy query");
                        rosCompiler = null;
                    }
                }) { IsBackground = true }.Start();

        }
    }
}
