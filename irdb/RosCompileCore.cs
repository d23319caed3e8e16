/*
 * Compiles a C# source string in memory with Roslyn and returns an instance of the named class
 * from the emitted assembly, or null on any failure. A static array of metadata references is
 * built on the first call and reused by later calls. The source is parsed, compiled as a release
 * DLL that allows unsafe code, emitted to a memory stream and loaded from its bytes. Errors, and
 * warnings treated as errors, are written to standard error and gathered into the out string.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.Emit;

namespace irdb
{
    public class RosCompileCore : CodeCompiler
    {
        /// <summary>
        /// Built lazily by the first compile call and reused afterwards, so the assemblies gathered
        /// below are the only ones generated code can reference.
        /// </summary>
        static MetadataReference[] references;

        public object compile(String sourceCode, String className, out String compilationErrors)
        {
            compilationErrors = "";
            try
            {
                SyntaxTree syntaxTree = CSharpSyntaxTree.ParseText(sourceCode);
                // A random name gives each compilation its own assembly identity, so many compiled
                // query assemblies can be loaded into the same process side by side.
                string assemblyName = Path.GetRandomFileName();
                if (references == null)
                {
                    // The folder of the assembly that holds Enumerable is where mscorlib,
                    // System.Core, System.Runtime and System.Collections are looked up by file
                    // name further down.
                    var currentDirectory = Directory.GetParent(typeof(Enumerable).GetTypeInfo().Assembly.Location);

                    // Paths are compared ignoring case, so when two of the probed types live in
                    // one assembly, for instance Enumerable and HashSet, that assembly is
                    // referenced only once.
                    var set = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                    set.Add(typeof(object).Assembly.Location);
                    // System.Linq add if exists 
                    var add = typeof(Enumerable).Assembly.Location;
                    if (!set.Contains(add))
                    {
                        set.Add(add);
                    }
                    // pcl maybe add
                    add = typeof(InMemoryDatabase).Assembly.Location;
                    if (!set.Contains(add))
                    {
                        set.Add(add);
                    }
                    // linq colleciton
                    add = typeof(HashSet<Int32>).Assembly.Location;
                    if (!set.Contains(add))
                    {
                        set.Add(add);
                    }
                    // corlib - mscorlib
                    add = currentDirectory.FullName+Path.DirectorySeparatorChar+"mscorlib.dll";
                    if (!set.Contains(add))
                    {
                        set.Add(add);
                    }
                    // system.core
                    add = currentDirectory.FullName + Path.DirectorySeparatorChar + "System.Core.dll";
                    if (!set.Contains(add))
                    {
                        set.Add(add);
                    }

                    // system.runtime
                    add = currentDirectory.FullName + Path.DirectorySeparatorChar + "System.Runtime.dll";
                    if (!set.Contains(add))
                    {
                        set.Add(add);
                    }
                    // system.collections
                    add = currentDirectory.FullName + Path.DirectorySeparatorChar + "System.Collections.dll";
                    if (!set.Contains(add))
                    {
                        set.Add(add);
                    }
                    // add parallel
                    add = typeof(System.Threading.Tasks.ParallelOptions).Assembly.Location;
                    if (!set.Contains(add))
                    {
                        set.Add(add);
                    }

                    // add systems concurrent
                    add = typeof(System.Collections.Concurrent.Partitioner).Assembly.Location;
                    if (!set.Contains(add))
                    {
                        set.Add(add);
                    }


                    // Each collected path becomes a file reference; if any path cannot be read,
                    // the exception is caught below, this call returns null, and the cache stays
                    // unset so the next call rebuilds it.
                    var currentReferences = new MetadataReference[set.Count];
                    var currentIndex = 0;
                    foreach (var currentPath in set)
                    {
                        currentReferences[currentIndex] = MetadataReference.CreateFromFile(currentPath);
                        currentIndex++;
                    }





                    if (references == null)
                    {
                        references = currentReferences;
                    }
                }
                CSharpCompilation compilation = CSharpCompilation.Create(
                        assemblyName,
                        new[] { syntaxTree },
                        references,
                        new CSharpCompilationOptions(OutputKind.DynamicallyLinkedLibrary)
                            .WithOptimizationLevel(OptimizationLevel.Release)
                            .WithUsings(new string[]{})
                            .WithPlatform(Platform.AnyCpu) 
                            .WithAllowUnsafe(true)


                        );

                using (var ms = new MemoryStream())
                {
                    var result = compilation.Emit(ms);

                    // Messages are appended one after another with no separator, and null is
                    // returned so the caller can tell a failed compilation from a success.
                    if (!result.Success)
                    {
                        var failures = result.Diagnostics.Where(diagnostic =>
                                           diagnostic.IsWarningAsError ||
                                           diagnostic.Severity == DiagnosticSeverity.Error);

                        foreach (var diagnostic in failures)
                        {
                            Console.Error.WriteLine("{0}: {1}", diagnostic.Id, diagnostic.GetMessage());
                            compilationErrors = compilationErrors + diagnostic.Id + ": " + diagnostic.GetMessage();
                        }
                        return null;
                    }
                    else
                    {
                        ms.Seek(0, SeekOrigin.Begin);
                        // Loading from a byte array keeps the assembly off disk; CreateInstance
                        // needs className as the full type name and returns null when no type of
                        // that name exists.
                        Assembly assembly = Assembly.Load(ms.ToArray());
                        Object compiledObject = assembly.CreateInstance(className);
                        return compiledObject;
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions are only logged: compilationErrors stays empty and the method returns
                // null, just as on a compile failure.
                ConLogger.WriteLine("General Compilation Error."+e.Message);
            }
            return null;
        }
    }
}
