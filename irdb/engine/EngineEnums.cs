namespace irdb
{
    /// <summary>How AggFields groups the rows of an aggregate query (chosen from the group cardinality).</summary>
    public enum GroupAlg
    {
        NONE,
        SINGLE_ROW,
        ARRAY,
        HASH
    }

    /// <summary>Shape of the GROUP BY list of a query, worked out lazily by InMemoryQuery.getGroupComplexity.</summary>
    public enum GroupComplexity
    {
        /// <summary>
        /// UNCOMPILED is the default (0) and means the shape has not been worked out yet.
        /// </summary>
        UNCOMPILED,
        NONE,
        DBFIELD,
        EXP_1P,
        COMPLEX_EXP
    }

    /// <summary>Compile state of an InMemoryTable (sent to clients as a byte in the temp db stats).</summary>
    public enum CompileStatus : byte
    {
        /// <summary>
        /// Sent as its byte value, so this order fixes the codes: UNCOMPILED 0, COMPILING 1,
        /// COMPILED 2.
        /// </summary>
        UNCOMPILED,
        COMPILING,
        COMPILED
    }

    /// <summary>Whether a column may be dropped from memory: default (0) is a permanent column.</summary>
    public enum ColumnVolatility
    {
        /// <summary>
        /// Must stay first so that a default-initialised column is permanent.
        /// </summary>
        NON_VOLATILE,
        VOLATILE,
        VOLATILE_PEND_REUSE
    }

    /// <summary>How the parameters of an EXEC statement are held: positional/named expressions, or a ready dictionary.</summary>
    public enum ExecStatementType
    {
        SP_VARS,
        SP_DICT
    }
}
