using System;
using System.Collections.Generic;
using System.Threading;

namespace irdb
{
    /// <summary>Compiles generated C# source and returns an instance of the named class (RosCompile, RosCompileCore, QueryCompiler).</summary>
    public interface CodeCompiler
    {
        /// <summary>
        /// className names the class in sourceCode to instantiate. Compiler messages come back in
        /// compilationErrors.
        /// </summary>
        object compile(String sourceCode, String className, out String compilationErrors);
    }

    /// <summary>Implemented by the run-time generated class that constructs a combined (joined) column from its parts.</summary>
    public interface IJoinStructConstructColumn
    {
        InMemoryColumnBase constructColumn(List<InMemoryColumnBase> columns);
    }

    /// <summary>Implemented by the run-time generated class of a compiled query (template in InMemoryDatabase).</summary>
    public interface ExecQuery
    {
        /// <summary>
        /// The generated class is compiled against this exact signature. Adding, removing or
        /// reordering a parameter means changing the template that emits it as well.
        /// </summary>
        InMemoryTable ExecuteQuery(InMemoryDatabase db, List<Expression> constants, ClusteredIndexHelper clusteredIndexHelper, int upperBoundRowLimit,
                        List<String> tableNames, List<String> fieldNames, List<String> outputNames, long groupFieldCountL, List<int> cd_sizes, List<InMemoryIndex> indexes,
                        List<int> childColumnSizes, bool compileResults, List<InMemoryColumnBase> insubs, List<uint[]> insubsarr, List<int[]> inshortvalues, List<long> radixes, int endLimit,
                        Dictionary<int, SumDistinctList> distinctListDict, Dictionary<int, StatsList> statsListDict, InMemoryQuery q, CancellationToken token);
    }
}
