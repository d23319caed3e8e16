namespace irdb
{
    /// <summary>
    /// Result datatype of an expression.  The numeric members are ordered from the narrowest
    /// to the widest type: Extensions.combineNumericType and the N-parameter functions pick the
    /// member with the larger value when two numeric types meet.
    /// The *_NULL members are the nullable variants (C# T?), DATE is carried as an OLE date (double).
    /// </summary>
    public enum ExpData
    {
        UNDEF,
        NULL,
        BOOLEAN,
        /// <summary>
        /// BYTE through DOUBLE must stay in widening order. Inserting or moving a member among them
        /// changes which type two numeric operands combine to.
        /// </summary>
        BYTE,
        SHORT,
        INT,
        LONG,
        /// <summary>
        /// DECIMAL sits below SINGLE and DOUBLE, so DECIMAL meeting SINGLE yields SINGLE, and
        /// DECIMAL meeting DOUBLE yields DOUBLE.
        /// </summary>
        DECIMAL,
        SINGLE,
        DOUBLE,
        STRING,
        DATE,
        GUID,
        VECTOR_FLOAT,
        BYTE_ARRAY,
        /// <summary>
        /// The nullable block keeps the relative order of the non-nullable members. STRING,
        /// VECTOR_FLOAT and BYTE_ARRAY have no *_NULL member because they are reference types and
        /// carry NULL as null.
        /// </summary>
        BOOLEAN_NULL,
        BYTE_NULL,
        SHORT_NULL,
        INT_NULL,
        LONG_NULL,
        DECIMAL_NULL,
        SINGLE_NULL,
        DOUBLE_NULL,
        DATE_NULL,
        GUID_NULL,
        PARAM_CONST,
        COMPOUND
    }

    /// <summary>
    /// Kind of an expression node (Expression.getExpOp()).
    /// FIELD and QUERYFIELD are the older names of DBFIELD.
    /// </summary>
    public enum ExpOp
    {
        NULL,
        STRINGCONST,
        INTCONST,
        LONGCONST,
        DECIMALCONST,
        REALCONST,
        BOOLCONST,
        DATECONST,
        GUIDCONST,
        VECTOR_FLOAT_CONST,
        QUERY_PARAM_CONST,
        DBFIELD,
        /// <summary>
        /// FIELD and QUERYFIELD share DBFIELD's value, so a switch over ExpOp can list only one of
        /// the three as a case, and ToString of that value may return any of the three names.
        /// </summary>
        FIELD = DBFIELD,
        QUERYFIELD = DBFIELD,
        /// <summary>
        /// Implicit numbering continues from the last alias, so SELECT_ALL is DBFIELD + 1 and the
        /// aliases shift no later member.
        /// </summary>
        SELECT_ALL,
        VARIABLE,
        PLUS,
        MINUS,
        MULT,
        DIV,
        MOD,
        FUNC_1P,
        FUNC_2P,
        FUNC_3P,
        FUNC_NP,
        COMP,
        CASE,
        AGG_EXP,
        SUBQUERY,
        IN_SUBQUERY,
        LIST,
        SCALAR_FUNCTION
    }

    /// <summary>
    /// Comparison operator of a COMP expression (LIKE: SQL pattern match of strings).
    /// </summary>
    public enum ExpComp
    {
        EQ,
        NEQ,
        LT,
        LTE,
        GT,
        GTE,
        LIKE
    }

    /// <summary>
    /// Boolean connective of a where expression node; NONE/CONDITION = a single predicate.
    /// </summary>
    public enum ExpLogic
    {
        NONE,
        CONDITION,
        AND,
        OR,
        NOT,
        TRUE,
        OR_LIST
    }

    /// <summary>
    /// Aggregate function of a select column / aggregate expression.
    /// </summary>
    public enum AggOp
    {
        NONE,
        SUM,
        MIN,
        MAX,
        COUNT,
        COUNT_DISTINCT,
        SUM_DISTINCT,
        AVG,
        MODE,
        PERCENTILE_CONT,
        PERCENTILE_DISC,
        GROUP_CONCAT,
        VAR,
        VARP,
        STDEV,
        STDEVP
    }

    /// <summary>
    /// One parameter scalar functions and casts.  SQRT is the name the aggregate rewrite
    /// (STDEV) uses for MATH_SQRT.
    /// </summary>
    public enum FuncOp_1P
    {
        DAY,
        MONTH,
        YEAR,
        ABS,
        FLOOR,
        CEILING,
        LEN,
        SIGN,
        TRUNC,
        DAYOFWEEK,
        QUARTER,
        HOUR,
        MINUTE,
        SECOND,
        WEEK,
        DAYOFYEAR,
        MONTHNAME,
        EXP,
        ASCII,
        CHAR,
        LCASE,
        UCASE,
        TRIM,
        LTRIM,
        RTRIM,
        REVERSE,
        ISNULLOREMPTY,
        ISNUMERIC,
        _INDEX,
        GROUPING,
        ROWCOUNTER,
        UNARY_MINUS,
        CSTR,
        CDATE,
        CAST_NUM_AS_BYTE,
        CAST_NUM_AS_SHORT,
        CAST_NUM_AS_INT,
        CAST_NUM_AS_LONG,
        CAST_NUM_AS_SINGLE,
        CAST_NUM_AS_DOUBLE,
        CAST_NUM_AS_DECIMAL,
        CAST_STR_AS_INT,
        CAST_STR_AS_LONG,
        CAST_STR_AS_DOUBLE,
        CAST_STR_AS_DECIMAL,
        CAST_AS_BOOL,
        CAST_AS_BYTE,
        CAST_AS_SHORT,
        CAST_AS_INT,
        CAST_AS_LONG,
        CAST_AS_SINGLE,
        CAST_AS_DOUBLE,
        CAST_AS_DECIMAL,
        CAST_AS_UNIQUEIDENTIFIER,
        CAST_AS_VECTOR,
        SAFECAST_AS_BOOL,
        SAFECAST_AS_BYTE,
        SAFECAST_AS_SHORT,
        SAFECAST_AS_INT,
        SAFECAST_AS_LONG,
        SAFECAST_AS_SINGLE,
        SAFECAST_AS_DOUBLE,
        SAFECAST_AS_DECIMAL,
        SAFECAST_AS_STR,
        SAFECAST_AS_DATE,
        SAFECAST_AS_UNIQUEIDENTIFIER,
        SAFECAST_AS_VECTOR,
        MATH_SIN,
        MATH_COS,
        MATH_TAN,
        MATH_ARCSIN,
        MATH_ARCCOS,
        MATH_ARCTAN,
        MATH_LOG,
        MATH_SQRT,
        /// <summary>
        /// MATH_CEIL still follows as MATH_SQRT + 1, so the alias shifts no later value.
        /// </summary>
        SQRT = MATH_SQRT,
        MATH_CEIL,
        MATH_FLOOR,
        MATH_EXP
    }

    /// <summary>
    /// Two parameter scalar functions.
    /// </summary>
    public enum FuncOp_2P
    {
        LEFT,
        RIGHT,
        SUBSTRING,
        REMOVE,
        REPLICATE,
        CONCAT,
        FORMAT,
        DATEPART,
        DATEDIFFMILLISECOND,
        DATEDIFFTICK,
        DATE_PARSE,
        LOG,
        POW,
        MAX,
        MIN,
        ROUND,
        TRUNCATE,
        ATAN2,
        STARTSWITH,
        ENDSWITH,
        CONTAINS,
        CHARINDEX,
        CHARINDEXSTD,
        AND,
        OR,
        AVGDIV,
        OBJECT_ID,
        LASTCHILD,
        LASTPRICE,
        LASTPRICEWITHZEROES
    }

    /// <summary>
    /// Three parameter scalar functions.
    /// </summary>
    public enum FuncOp_3P
    {
        DATESERIAL,
        DATEADD,
        DATEDIFF,
        REPLACE,
        SUBSTRING,
        CHARINDEX,
        CHARINDEXSTD,
        INSERT,
        REMOVE,
        STRINGSPLIT,
        CONTAINS_SEQ,
        VECTOR_DISTANCE,
        COLUMNEXISTS,
        BALORIG,
        BALANCE,
        BALANCEWITHZEROES,
        OPENBAL,
        OPENBALWITHZEROES,
        TIMESHIFT
    }

    /// <summary>
    /// Functions taking a list of parameters (Expression.p2_list).
    /// </summary>
    public enum FuncOp_NP
    {
        CONCAT,
        MAXLIST,
        MINLIST,
        AGINGBUCKET,
        CREATE_VECTOR
    }

    /// <summary>
    /// Result type information of an expression or column (datatype, string width, precision).
    /// </summary>
    public class ColumnProperties
    {
        /// <summary>
        /// Stays UNDEF until the result type has been determined.
        /// </summary>
        public ExpData datatype = ExpData.UNDEF;
        public int columnWidth;
        public int precision;
    }
}
