/*
 * Compiles C# source text at run time through the CodeDOM C# provider and creates instances of the
 * compiled classes, which the test methods cast to ExecQuery. CompileCode performs the compilation
 * and collects errors. compile wraps it by returning an instance of a named class or null with
 * messages. The test methods compile small sample classes to exercise this path. The compiler
 * object is created once and kept in a static field for all later calls.
 */
using System;
using Microsoft.Win32;
using System.Text;
using System.CodeDom.Compiler;
using System.Runtime.InteropServices;
using System.Threading;

using System.Reflection;
using System.IO;
using Microsoft.CSharp;

namespace irdb {
	public class QueryCompiler : CodeCompiler {

		/// <summary>
		/// Created on first use by CompileCode and reused afterwards.
		/// </summary>
		private static System.CodeDom.Compiler.ICodeCompiler _CodeCompiler = null;
        
		/// <summary>
		/// Times only compilations from source text, and only while timers are enabled.
		/// </summary>
		public static Timer compilerTimer = new Timer ( "   Comp" );

		/// <summary>
		/// The output mode follows the arguments given: an exe path produces an executable on disk,
		/// otherwise an assembly name produces a library on disk, otherwise the assembly stays in
		/// memory. On success _Errors becomes null and success becomes true. On compiler errors or
		/// an exception, success is false, _Errors holds the messages and null is returned.
		/// </summary>
		private static System.Reflection.Assembly CompileCode ( String _SourceCode, String _SourceFile, String _ExeFile, String _AssemblyName, String[] _ResourceFiles, ref String _Errors, ref bool success ) {
			if ( _CodeCompiler == null ) {
				CSharpCodeProvider codeProvider = new CSharpCodeProvider ();
				_CodeCompiler = codeProvider.CreateCompiler ();
			}

			System.CodeDom.Compiler.CompilerParameters parameters = new System.CodeDom.Compiler.CompilerParameters ();

			if ( _ExeFile != null ) {
				parameters.OutputAssembly = _ExeFile;
				parameters.GenerateExecutable = true;
				parameters.GenerateInMemory = false;
			} else if ( _AssemblyName != null ) {
				parameters.OutputAssembly = _AssemblyName;
				parameters.GenerateExecutable = false;
				parameters.GenerateInMemory = false;
			} else {
				parameters.GenerateExecutable = false;
				parameters.GenerateInMemory = true;
			}

			parameters.WarningLevel = 0;
			parameters.TreatWarningsAsErrors = false;
			parameters.CompilerOptions = "/optimize  ";

			// Generated code references the engine's DLL, looked up in the running assembly's
			// directory, so it can use the engine's types.
			string directory = System.IO.Path.GetDirectoryName ( System.Reflection.Assembly.GetExecutingAssembly ().Location );

            parameters.ReferencedAssemblies.Add ( directory + System.IO.Path.DirectorySeparatorChar + DBConfig.DLLName  );

            parameters.ReferencedAssemblies.Add ( "System.Core.dll" );
            parameters.ReferencedAssemblies.Add ( "System.dll" );

			try {
				System.CodeDom.Compiler.CompilerResults results = null;
				// A source file is used only if a path is given and the file exists; otherwise the
				// source string is compiled.
				if ( _SourceFile != null && File.Exists ( _SourceFile ) ) {
					results = _CodeCompiler.CompileAssemblyFromFile ( parameters, _SourceFile );
				} else {
					if (!InMemoryDatabase.DisableTimers) { compilerTimer.start (); }
                    results = _CodeCompiler.CompileAssemblyFromSource ( parameters, _SourceCode );
                    if ( !InMemoryDatabase.DisableTimers) { compilerTimer.stop (); }
				}

                if (results.Errors.Count > 0)
                {

                    _Errors = "";
                    foreach ( CompilerError CompErr in results.Errors )
                    {
                        // Each error adds its line, error number and text, separated by blank
                        // lines.
                        _Errors = _Errors +
                            "Line number " + CompErr.Line +
                            ", Error Number: " + CompErr.ErrorNumber +
                            ", '" + CompErr.ErrorText + ";\r\n\r\n";
                    }



                    ConLogger.WriteLine ( _Errors );

                    success = false;

                    return null;
                }

                success = true;

                _Errors = null;

                return results.CompiledAssembly;

                
			}
			catch ( Exception e ) {
				_Errors = e.Message;
				ConLogger.WriteLine ( _Errors );
				success = false;
				return null;
			}
		}

		private static String RandomString ( int size ) {
			StringBuilder builder = new StringBuilder ();
			Random random = new Random ();
			char ch;
			for ( int i = 0; i < size; i++ ) {
				ch = Convert.ToChar ( Convert.ToInt32 ( Math.Floor ( 26 * random.NextDouble () + 65 ) ) );
				builder.Append ( ch );
			}

			return builder.ToString ();
		}

		/// <summary>
		/// Returns an instance of className made with its parameterless constructor. On failure it
		/// returns null and appends the compiler messages to compilationErrors. CreateInstance also
		/// gives null when no type of that name exists, and in that case compilationErrors stays
		/// empty.
		/// </summary>
		public object? compile(string sourceCode, String className, out String compilationErrors )
		{
			String errors = "";
			bool success = true;

            compilationErrors = "";

			System.Reflection.Assembly code = CompileCode ( sourceCode, null, null, null, null, ref errors, ref success );

			if ( success && code != null ) {
				try {
					// Listing the types loads all of them, so a load failure appears here as
					// ReflectionTypeLoadException and is rethrown to the caller.
					foreach ( var t in code.GetTypes () ) {

					}
				} catch ( System.Reflection.ReflectionTypeLoadException typeException ) {
					foreach ( System.Exception ex in typeException.LoaderExceptions ) {

					}
					throw;
				}

				var value = code.CreateInstance ( className );

				return value;
			}
			ConLogger.WriteLine ( "Error occurred during compilation : \r\n"+errors );
            compilationErrors = compilationErrors + errors;

            return null;
		}


		/// <summary>
		/// Compiles a sample ExecQuery class through compile and runs it with fixed arguments.
		/// </summary>
		public static void test2 () {
			String header = @"
            using System;
				using irdb;
				//namespace irdb
				//{
					  class Test100  : ExecQuery {
						public  int test1 () {
							int result=0;
							for (int k=0;k<100000000;k++) {
								result+=2;
							}
							return result;
						}
						public void ExecuteQuery(InMemoryDatabase db){
							int a=0;
							a=1;
							Console.Write (""."" );
						}
					}
				//}
			";

			QueryCompiler compiler = new QueryCompiler ();
			String compilationErrors="";
			( compiler.compile(header, "Test100", out compilationErrors)  as ExecQuery   ).ExecuteQuery (null,null,null,2000000000,null ,null,null,0L,null,null,null,true,null,null,null,null,-1, null, null,null,CancellationToken.None);
		}


		/// <summary>
		/// Compiles a sample that sums column 12 of the first table through its compiledValues
		/// indexes into xref, repeated 5000 times, then logs the total.
		/// </summary>
		public static void test3 ( InMemoryDatabase db) {
			String header = @"
	using System;
	using System.Collections.Generic;
	//using System.Linq;
	using System.Text;
	//using System.Data.Common;
	//using System.Data;
	using System.Threading.Tasks;
using irdb;

//	namespace irdb{
		public class Test100 : ExecQuery
			{
	
			public void ExecuteQuery(InMemoryDatabase db){	
				InMemoryTable table = db.getTable(0);
				InMemoryColumnBase column = table.getColumn(12);

				InMemoryColumn<double> col2 = (InMemoryColumn<double>)column;

				int[] values = col2.compiledValues;
				double[] xref = col2.xref;

				double total = 0;

				int rowCount = table.rowCount;
			
			
				//ThreadLocal<double> tTotal = new ThreadLocal<double> (()=>0.0);
			
				/*Parallel.For(0, 5000, zz =>
				{
					double tTotal = 0;
					for (int kk = 0; kk < rowCount; kk++)
					{
						tTotal = tTotal+ xref[values[kk]];
					}
					total += tTotal;
					Console.Write(""."");
				});*/

				ConLogger.WriteLine(""Part 2 "");
				double mTotal=0.0;
				int yy = 0;
				for ( yy = 0; yy < 5000; yy++)
				{
					for (int kk = 0; kk < rowCount; kk++)
					{
						mTotal += xref[values[kk]];
					}
					Console.Write(""."");
					total+=mTotal;
					mTotal=0.0;
				}

				ConLogger.WriteLine(total);
			}
		}
	//}
		";

			QueryCompiler compiler = new QueryCompiler ();
			String compilationErrors = "";
			ExecQuery? query = compiler.compile ( header, "Test100", out compilationErrors ) as ExecQuery;

			if ( query != null ) {
				query.ExecuteQuery ( db, null, null, 2000000000, null, null, null, 0L, null, null, null, true, null, null, null, null, -1, null, null, null, CancellationToken.None );
			}
		}

		/// <summary>
		/// Calls CompileCode directly, logs the assembly name and runs the instance, then waits for
		/// a console line.
		/// </summary>
		public static void test () {
			String errors = "";
			String header = @"
            //using System;
				//using irdb;
				//namespace irdb
				//{
					  class Test100  : ExecQuery {
						public  int test1 () {
							int result=0;
							for (int k=0;k<100000000;k++) {
								result+=2;
							}
							return result;
						}
						public void ExecuteQuery(InMemoryDatabase db){
							int a=0;
							a=1;
							ConLogger.WriteLine (a );
						}
					}
				//}
			";

			bool success = true;


			System.Reflection.Assembly code = CompileCode ( header, null, null, null, null, ref errors, ref success );

			if ( success && code != null ) {
				ConLogger.WriteLine ( "Code compiled successfully" );
				ConLogger.WriteLine ( code.GetName () );

				var value = ( ExecQuery )code.CreateInstance ( "Test100" );

				value.ExecuteQuery ( null, null, null,  2000000000, null,null,null,0L,null,null,null,true,null,null,null,null,-1, null, null,null, CancellationToken.None );
			} else {
				ConLogger.WriteLine ( "Error occurred during compilation : \r\n" +errors);
			}

			Console.ReadLine ();
		}

		/// <summary>
		/// Builds the class name from index, so index 7 yields a class named Test7.
		/// </summary>
		public static void test4 ( int index ) {

			String header = @"
            using System;
				//using irdb;
				//namespace irdb
				//{
					  class Test" + index.ToString () + @"    {
						
						public void run(){
							
							Console.Write (""Hello World"" );
						}
					}
				//}
			";

			bool success = true;
			string errors = "";
			System.Reflection.Assembly code = CompileCode ( header, null, null, null, null, ref errors,ref success );

			if ( success && code != null ) {
				ConLogger.WriteLine ( code.GetName () );

				var value = ( object )code.CreateInstance ( "Test100" );
			}
		}
	}
}
