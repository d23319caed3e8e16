/*
 * Holds one node of an expression tree as an op kind plus a set of per-kind fields; for any one
 * kind, most of them go unused. The setters that give the node a kind call resetNode first.
 * resetNode changes the kind and clears references an earlier kind may have left; the setter then
 * stores its own values. Clone copies a whole tree recursively through copyFrom and cloneList, but
 * the copies still share the function database and the function-result cache. Getters and is...
 * predicates let other code read the node, and children and whereChildren enumerate its
 * sub-expressions for tree walks.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace irdb
{
    /// <summary>
    /// A node of an SQL expression tree: constants, database fields, functions of 1/2/3/N
    /// parameters, comparisons, arithmetic, CASE, scalar and IN subqueries, aggregates,
    /// variables and query parameters.
    /// The node prints itself back as SQL (Expression.ToString.cs), works out its datatype and
    /// fields (Expression.Compile.cs) and emits the C# fragments the query code generator splices
    /// into the query class compiled at run time (Expression.Code.cs).
    /// The import language's ImpExpression is the same shape on the import side.
    /// </summary>
    public partial class Expression
    {
        /// <summary>
        /// A new node is an untyped NULL until a setter gives it a kind.
        /// </summary>
        private ExpOp op = ExpOp.NULL;
        /// <summary>
        /// Each kind setter fills this in. Literals get their own type and comparisons and IN get
        /// BOOLEAN; kinds whose type depends on their parameters are left UNDEF.
        /// </summary>
        public ExpData expData = ExpData.NULL;

        // constants
        private string stringConst;
        /// <summary>
        /// Only the constant that matches op is meaningful. The others keep whatever an earlier
        /// kind stored, because resetNode does not clear them.
        /// </summary>
        private int intConst;
        private long longConst;
        private double realConst;
        private decimal decimalConst;
        private bool boolConst;
        private DateTime dateConst;
        private Guid guidConst = Guid.Empty;
        /// <summary>
        /// Copied by reference in copyFrom, so a clone shares the same vector object.
        /// </summary>
        private VectorFloat vectorFloatConst;

        // DBFIELD
        private QueryField queryField;

        // parameters of functions, arithmetic, comparisons and CASE
        private Expression p1;
        private Expression p2;
        private Expression p3;
        public List<Expression> p2_list;      // FUNC_NP parameters and LIST members

        /// <summary>
        /// Each enum is read only under its op: comp under COMP, f1 under FUNC_1P, f2 under
        /// FUNC_2P, f3 under FUNC_3P and fn under FUNC_NP.
        /// </summary>
        private ExpComp comp;
        private FuncOp_1P f1;
        private FuncOp_2P f2;
        private FuncOp_3P f3;
        private FuncOp_NP fn;

        // CASE condition, or the WHERE of an aggregate ( COUNT ( DISTINCT x WHERE ... ) )
        private WhereExpression where;
        // condition of a count distinct, null when the count distinct has no WHERE
        public object conditionCD;

        // the GROUP BY ... HAVING ... of an aggregate ( SUM ( x GROUP BY ... HAVING ... ) )
        private List<Expression> groupBy;
        private WhereExpression having;

        private AggExpression aggExpression;
        private InMemoryQuery subquery;
        private QueryList inSubquery;
        private bool inNot;
        /// <summary>
        /// -1 means no position has been assigned. resetNode and setInSubquery both put it back to
        /// -1.
        /// </summary>
        private int inSubqueryIndex = -1;
        private string inSubqueryValueType;
        private bool distinct;
        private string selectAllAlias;
        private string variableName;
        private FunctionCall functionCall;
        // SCALAR_FUNCTION called per row: the database it runs in and its values by arguments (compileExpData)
        private InMemoryDatabase functionDb;
        /// <summary>
        /// copyFrom copies this reference, so clones of a node share one cache. Being a
        /// ConcurrentDictionary, it can be read and filled from several threads at once.
        /// </summary>
        private ConcurrentDictionary<CacheableFunctionRun, ImpVar> functionResults;

        // position in the constants list handed to the compiled query (-1 = inline literal)
        private int constIndex = -1;
        // variable computing this constant sub expression once before the main loop (DictionaryList)
        private string constExpName;

        // grouping information set by the query compiler (InMemoryDatabase/AggFields)
        public int groupIndex;
        /// <summary>
        /// Public and set from outside. Both kind setters and resetNode leave these two fields
        /// untouched.
        /// </summary>
        public bool groupSkipable;

        public Expression()
        {
        }

        public static Expression Clone(Expression source)
        {
            // Clone(null) gives null, so optional children and null list entries can be passed
            // straight through.
            if (source == null)
                return null;

            Expression e = new Expression();
            e.copyFrom(source);
            return e;
        }

        // deep copy of every member of source into this node
        private void copyFrom(Expression source)
        {
            op = source.op;
            expData = source.expData;
            stringConst = source.stringConst;
            intConst = source.intConst;
            longConst = source.longConst;
            realConst = source.realConst;
            decimalConst = source.decimalConst;
            boolConst = source.boolConst;
            dateConst = source.dateConst;
            guidConst = source.guidConst;
            vectorFloatConst = source.vectorFloatConst;
            // The query field, parameters, lists, where and having, aggregate, subqueries and
            // function call are all cloned. Changes to the copy's tree therefore do not reach the
            // source's tree.
            queryField = QueryField.Clone(source.queryField);
            p1 = Clone(source.p1);
            p2 = Clone(source.p2);
            p3 = Clone(source.p3);
            p2_list = cloneList(source.p2_list);
            comp = source.comp;
            f1 = source.f1;
            f2 = source.f2;
            f3 = source.f3;
            fn = source.fn;
            where = WhereExpression.Clone(source.where);
            // setWhere makes conditionCD the same object as where. In that case the copy points at
            // its own cloned where, so the two fields stay one object; otherwise the reference is
            // shared as it is.
            conditionCD = (source.conditionCD == source.where) ? where : source.conditionCD;
            groupBy = cloneList(source.groupBy);
            having = WhereExpression.Clone(source.having);
            aggExpression = AggExpression.Clone(source.aggExpression);
            subquery = (source.subquery == null) ? null : InMemoryQuery.Clone(source.subquery);
            inSubquery = (source.inSubquery == null) ? null : QueryList.Clone(source.inSubquery);
            inNot = source.inNot;
            inSubqueryIndex = source.inSubqueryIndex;
            inSubqueryValueType = source.inSubqueryValueType;
            distinct = source.distinct;
            selectAllAlias = source.selectAllAlias;
            variableName = source.variableName;
            functionCall = FunctionCall.Clone(source.functionCall);
            if (functionCall != null)
                functionCall.functionParameters = cloneList(functionCall.functionParameters);   // Clone shares them
            // The function's database and its result cache are shared between source and copy, not
            // copied.
            functionDb = source.functionDb;
            functionResults = source.functionResults;
            constIndex = source.constIndex;
            constExpName = source.constExpName;
            // The grouping data set by the query compiler is carried over as well.
            groupIndex = source.groupIndex;
            groupSkipable = source.groupSkipable;
        }

        private static List<Expression> cloneList(List<Expression> source)
        {
            if (source == null)
                return null;
            // Sized to the source. A null entry stays null because Clone(null) is null, so every
            // position is kept.
            List<Expression> list = new List<Expression>(source.Count);
            foreach (Expression e in source)
                list.Add(Clone(e));
            return list;
        }

        // ---------------------------------------------------------------- setters

        // a setter gives the node a new kind: what the old kind held is dropped
        private void resetNode(ExpOp newOp, ExpData newData)
        {
            op = newOp;
            expData = newData;
            // The constant slot and the precomputed constant name describe the old content, so
            // they are dropped rather than carried over to the new kind.
            constIndex = -1;
            constExpName = null;
            queryField = null;
            p1 = null;
            p2 = null;
            p3 = null;
            p2_list = null;
            where = null;
            conditionCD = null;
            aggExpression = null;
            subquery = null;
            inSubquery = null;
            inSubqueryIndex = -1;
            functionCall = null;
            variableName = null;
            // Left as they were: the scalar constants, comp and the function enums, distinct,
            // inNot, inSubqueryValueType, groupBy, having, functionDb, functionResults, groupIndex
            // and groupSkipable. A setter that depends on one of them must set it itself.
            selectAllAlias = null;
        }

        public void setNull()
        {
            resetNode(ExpOp.NULL, ExpData.NULL);
        }

        public void setStringConst(string value)
        {
            // Each constant setter pairs its op with the matching ExpData, so a literal's datatype
            // is known at once.
            resetNode(ExpOp.STRINGCONST, ExpData.STRING);
            stringConst = value;
        }

        public void setIntConst(int value)
        {
            resetNode(ExpOp.INTCONST, ExpData.INT);
            intConst = value;
        }

        public void setLongConst(long value)
        {
            resetNode(ExpOp.LONGCONST, ExpData.LONG);
            longConst = value;
        }

        public void setRealConst(double value)
        {
            resetNode(ExpOp.REALCONST, ExpData.DOUBLE);
            realConst = value;
        }

        public void setDecimalConst(decimal value)
        {
            resetNode(ExpOp.DECIMALCONST, ExpData.DECIMAL);
            decimalConst = value;
        }

        public void setBoolConst(bool value)
        {
            resetNode(ExpOp.BOOLCONST, ExpData.BOOLEAN);
            boolConst = value;
        }

        public void setDateConst(DateTime value)
        {
            resetNode(ExpOp.DATECONST, ExpData.DATE);
            dateConst = value;
        }

        public void setGuidConst(Guid value)
        {
            resetNode(ExpOp.GUIDCONST, ExpData.GUID);
            guidConst = value;
        }

        public void setVectorFloatConst(VectorFloat value)
        {
            resetNode(ExpOp.VECTOR_FLOAT_CONST, ExpData.VECTOR_FLOAT);
            vectorFloatConst = value;
        }

        /// <summary>
        /// Sets the node to the constant held by a variable (procedure parameters, @variables,
        /// results of subqueries).  A null variable gives NULL.
        /// </summary>
        public void setAtConst(ImpVar value)
        {
            // Three cases, in order. No variable gives an untyped NULL, and a variable holding
            // null gives a NULL of its own type. Otherwise the value is converted with Convert to
            // the constant of the variable's datatype, and Convert throws when the value cannot be
            // converted.
            if (value == null)
            {
                setNull();
                return;
            }
            if (value.isNull())
            {
                setTypedNull(getExpData(value.getDataType()));
                return;
            }
            object v = value.getValue();
            switch (value.getDataType())
            {
                case ImpDataTypes.STRING:
                    setStringConst(Convert.ToString(v));
                    break;
                case ImpDataTypes.INT32:
                    setIntConst(Convert.ToInt32(v));
                    break;
                case ImpDataTypes.INT64:
                    setLongConst(Convert.ToInt64(v));
                    break;
                case ImpDataTypes.DOUBLE:
                    setRealConst(Convert.ToDouble(v));
                    break;
                case ImpDataTypes.DECIMAL:
                    setDecimalConst(Convert.ToDecimal(v));
                    break;
                case ImpDataTypes.BOOLEAN:
                    setBoolConst(Convert.ToBoolean(v));
                    break;
                case ImpDataTypes.DATETIME:
                    // A double is read as an OLE Automation date through DateTime.FromOADate; any
                    // other value goes through Convert.ToDateTime.
                    if (v is double)
                        setDateConst(DateTime.FromOADate((double)v));
                    else
                        setDateConst(Convert.ToDateTime(v));
                    break;
                case ImpDataTypes.GUID:
                    // A value that is not a Guid is parsed from its string form; Guid.Parse throws
                    // FormatException on text that is not a GUID.
                    if (v is Guid)
                        setGuidConst((Guid)v);
                    else
                        setGuidConst(Guid.Parse(Convert.ToString(v)));
                    break;
                case ImpDataTypes.VECTOR:
                    // A vector may arrive as a VectorFloat, as a float array that is wrapped in a
                    // new VectorFloat, or as text handed to VectorFloat.constructFromString.
                    if (v is VectorFloat)
                        setVectorFloatConst((VectorFloat)v);
                    else if (v is float[])
                        setVectorFloatConst(new VectorFloat((float[])v));
                    else
                    {
                        bool ok;
                        setVectorFloatConst(VectorFloat.constructFromString(Convert.ToString(v), out ok));
                    }
                    break;
                default:
                    // A datatype with no case above gives an untyped NULL.
                    setNull();
                    break;
            }
        }

        // a NULL of type t (converted to it), an untyped NULL when t is not known
        private void setTypedNull(ExpData t)
        {
            // UNDEF and NULL carry no type to convert to, so they fall back to a plain NULL.
            if (t == ExpData.UNDEF || t == ExpData.NULL)
            {
                setNull();
                return;
            }
            // The NULL is wrapped in the one-parameter conversion function for t, so the node
            // keeps type t where a bare NULL would have none. ToString then prints that function
            // around NULL.
            setFuncOp_1P(t.getConversionFunction(), nullExpression());
        }

        // the datatype of a variable's values
        private static ExpData getExpData(ImpDataTypes type)
        {
            switch (type)
            {
                case ImpDataTypes.STRING: return ExpData.STRING;
                case ImpDataTypes.INT32: return ExpData.INT;
                case ImpDataTypes.INT64: return ExpData.LONG;
                case ImpDataTypes.DOUBLE: return ExpData.DOUBLE;
                case ImpDataTypes.DECIMAL: return ExpData.DECIMAL;
                case ImpDataTypes.BOOLEAN: return ExpData.BOOLEAN;
                case ImpDataTypes.DATETIME: return ExpData.DATE;
                case ImpDataTypes.GUID: return ExpData.GUID;
                case ImpDataTypes.VECTOR: return ExpData.VECTOR_FLOAT;
            }
            // A datatype with no mapping returns NULL, which setTypedNull treats as untyped.
            return ExpData.NULL;
        }

        /// <summary>
        /// A '?' placeholder of a prepared statement; substituteParams gives it its value.
        /// </summary>
        public void setQueryParam()
        {
            resetNode(ExpOp.QUERY_PARAM_CONST, ExpData.PARAM_CONST);
            // resetNode leaves stringConst alone, so it is cleared here. Otherwise a string left
            // by an earlier string constant would make ToString print it quoted instead of ?.
            stringConst = null;
        }

        /// <summary>
        /// A reference to an @variable; substituteVars replaces it by the variable's value.
        /// </summary>
        public void setVariable(string variableName)
        {
            // expData stays UNDEF, because the type comes from the value that later replaces the
            // reference.
            resetNode(ExpOp.VARIABLE, ExpData.UNDEF);
            this.variableName = variableName;
        }

        public void setDBField(QueryField qf)
        {
            // Left UNDEF: the field's datatype is not looked up when the node is set.
            resetNode(ExpOp.DBFIELD, ExpData.UNDEF);
            queryField = qf;
        }

        /// <summary>
        /// Turns the node (e.g. a GROUP BY expression computed into a column) into the field qf,
        /// keeping its grouping information.
        /// </summary>
        public void resetDBField(QueryField qf)
        {
            // resetNode leaves groupIndex and groupSkipable alone, so the grouping data survives
            // the change. groupBy, having and distinct are kept too.
            setDBField(qf);
        }

        public void setSelectAll()
        {
            resetNode(ExpOp.SELECT_ALL, ExpData.UNDEF);
        }

        public void setSelectAll(string alias)
        {
            resetNode(ExpOp.SELECT_ALL, ExpData.UNDEF);
            selectAllAlias = alias;
        }

        public void setArithmetic(ExpOp op, Expression p1, Expression p2)
        {
            // The op passed in becomes the node's kind as it is. ToString prints the bracketed
            // arithmetic form only for PLUS, MINUS, MULT, DIV and MOD.
            resetNode(op, ExpData.UNDEF);
            this.p1 = p1;
            this.p2 = p2;
        }

        public void setComp(ExpComp comp, Expression p1, Expression p2)
        {
            resetNode(ExpOp.COMP, ExpData.BOOLEAN);
            this.comp = comp;
            this.p1 = p1;
            this.p2 = p2;
        }

        public void setFuncOp_1P(FuncOp_1P op, Expression p1)
        {
            resetNode(ExpOp.FUNC_1P, ExpData.UNDEF);
            f1 = op;
            this.p1 = p1;
        }

        public void setFuncOp_2P(FuncOp_2P op, Expression p1, Expression p2)
        {
            resetNode(ExpOp.FUNC_2P, ExpData.UNDEF);
            f2 = op;
            this.p1 = p1;
            this.p2 = p2;
        }

        public void setFuncOp_3P(FuncOp_3P op, Expression p1, Expression p2, Expression p3)
        {
            resetNode(ExpOp.FUNC_3P, ExpData.UNDEF);
            f3 = op;
            this.p1 = p1;
            this.p2 = p2;
            this.p3 = p3;
        }

        public void setFuncOp_NP(FuncOp_NP op, List<Expression> expressions)
        {
            resetNode(ExpOp.FUNC_NP, ExpData.UNDEF);
            fn = op;
            // The caller's list is stored, not copied, so later changes to it show up in the node.
            p2_list = expressions;
        }

        /// <summary>
        /// A list of expressions, e.g. COUNT ( DISTINCT a, b ).
        /// </summary>
        public void setList(List<Expression> expressions)
        {
            resetNode(ExpOp.LIST, ExpData.UNDEF);
            p2_list = expressions;
        }

        public void setCaseStatement(WhereExpression condition, Expression valueIfTrue, Expression valueIfFalse)
        {
            resetNode(ExpOp.CASE, ExpData.UNDEF);
            where = condition;
            p1 = valueIfTrue;
            p2 = valueIfFalse;
        }

        public void setAggExpression(AggExpression aggExpression)
        {
            resetNode(ExpOp.AGG_EXP, ExpData.UNDEF);
            this.aggExpression = aggExpression;
        }

        public void setSubquery(InMemoryQuery query)
        {
            resetNode(ExpOp.SUBQUERY, ExpData.UNDEF);
            subquery = query;
        }

        /// <summary>
        /// exp [NOT] IN ( subquery ).
        /// </summary>
        public void setInSubquery(Expression exp, QueryList queryList, bool isNot)
        {
            // Typed BOOLEAN at once, like a comparison, whatever the subquery returns.
            resetNode(ExpOp.IN_SUBQUERY, ExpData.BOOLEAN);
            p1 = exp;
            inSubquery = queryList;
            inNot = isNot;
            inSubqueryIndex = -1;
        }

        /// <summary>
        /// A call of a user defined scalar function.
        /// </summary>
        public void setScalarFunction(FunctionCall call)
        {
            resetNode(ExpOp.SCALAR_FUNCTION, ExpData.UNDEF);
            // call is dereferenced just below, so a null call throws NullReferenceException.
            functionCall = call;
            // FunctionCall.Clone reads the list: a call without arguments has an empty one
            if (call.functionParameters == null)
                call.functionParameters = new List<Expression>();
        }

        public void setDistinct(bool distinct)
        {
            // setDistinct, setWhere and setGroupByHaving do not reset the node, so they can be
            // applied after a kind setter without losing its content.
            this.distinct = distinct;
        }

        /// <summary>
        /// The WHERE of an aggregate's expression ( COUNT ( DISTINCT x WHERE cond ) ).
        /// </summary>
        public void setWhere(WhereExpression condition)
        {
            where = condition;
            // Both fields point at one object, and copyFrom keeps that link when cloning.
            conditionCD = condition;
        }

        /// <summary>
        /// The GROUP BY ... HAVING ... inside an aggregate ( SUM ( x GROUP BY a HAVING ... ) ).
        /// </summary>
        public void setGroupByHaving(List<Expression> groupBy, WhereExpression having)
        {
            // Both are stored by reference; copyGroupByHaving is the variant that clones.
            this.groupBy = groupBy;
            this.having = having;
        }

        public void copyGroupByHaving(Expression source)
        {
            groupBy = cloneList(source.groupBy);
            having = WhereExpression.Clone(source.having);
        }

        public void resetGroupByHaving()
        {
            groupBy = null;
            having = null;
        }

        // ---------------------------------------------------------------- getters

        public ExpOp getExpOp()
        {
            return op;
        }

        public string getStringConst()
        {
            return stringConst;
        }

        public int getIntConst()
        {
            return intConst;
        }

        public long getLongConst()
        {
            return longConst;
        }

        public double getRealConst()
        {
            return realConst;
        }

        public decimal getDecimalConst()
        {
            return decimalConst;
        }

        public bool getBoolConst()
        {
            return boolConst;
        }

        public DateTime getDateConst()
        {
            return dateConst;
        }

        public Guid getGuidConst()
        {
            return guidConst;
        }

        public VectorFloat getVectorFloatConst()
        {
            return vectorFloatConst;
        }

        public string getQueryParamString()
        {
            return stringConst;
        }

        public QueryField getQueryField()
        {
            // The field is returned only for DBFIELD nodes; every other kind gives null.
            if (op == ExpOp.DBFIELD)
                return queryField;
            return null;
        }

        public Expression getP1()
        {
            return p1;
        }

        public Expression getP2()
        {
            return p2;
        }

        public Expression getP3()
        {
            return p3;
        }

        public ExpComp getExpComp()
        {
            return comp;
        }

        public ExpComp getComp()
        {
            // Returns the same value as getExpComp.
            return comp;
        }

        public WhereExpression getWhere()
        {
            return where;
        }

        public List<Expression> getGroupBy()
        {
            return groupBy;
        }

        public WhereExpression getHaving()
        {
            return having;
        }

        public AggExpression getAggExpression()
        {
            return aggExpression;
        }

        public InMemoryQuery getQuery()
        {
            return subquery;
        }

        public string getSelectAllAlias()
        {
            return selectAllAlias;
        }

        public bool isDistinct()
        {
            return distinct;
        }

        // ---------------------------------------------------------------- predicates

        /// <summary>
        /// A literal value (no field, no function).
        /// </summary>
        public bool isConstant()
        {
            switch (op)
            {
                case ExpOp.NULL:
                case ExpOp.STRINGCONST:
                case ExpOp.INTCONST:
                case ExpOp.LONGCONST:
                case ExpOp.REALCONST:
                case ExpOp.DECIMALCONST:
                case ExpOp.BOOLCONST:
                case ExpOp.DATECONST:
                case ExpOp.GUIDCONST:
                case ExpOp.VECTOR_FLOAT_CONST:
                case ExpOp.QUERY_PARAM_CONST:
                    // QUERY_PARAM_CONST counts as a constant here; VARIABLE and DBFIELD do not.
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// A literal value that is not a query parameter, nor NULL (SetStatement, the insert defaults and
        /// constructOneRoWSimpleColumn handle NULL apart).
        /// </summary>
        public bool isSimpleConstant()
        {
            // Example: an INTCONST passes, while a ? parameter or a NULL does not.
            return isConstant() && op != ExpOp.QUERY_PARAM_CONST && op != ExpOp.NULL;
        }

        public bool isSimpleNonNullConstant()
        {
            // Runs the same test as isSimpleConstant, which already excludes NULL.
            return isSimpleConstant();
        }

        public bool isNonNullStringConst()
        {
            return op == ExpOp.STRINGCONST && stringConst != null;
        }

        public bool isGroupByHavingExp()
        {
            // An empty GROUP BY list without a HAVING counts as none, matching
            // getGroupByHavingString, which returns null in that case.
            return (groupBy != null && groupBy.Count > 0) || having != null;
        }

        public bool isBalanceExpression()
        {
            // Both BALANCE and BALORIG count; BALANCEWITHZEROES has a predicate of its own.
            return op == ExpOp.FUNC_3P && (f3 == FuncOp_3P.BALANCE || f3 == FuncOp_3P.BALORIG);
        }

        public bool isBalanceWithZeroesExpression()
        {
            return op == ExpOp.FUNC_3P && f3 == FuncOp_3P.BALANCEWITHZEROES;
        }

        public bool isOpenBalExpression()
        {
            return op == ExpOp.FUNC_3P && (f3 == FuncOp_3P.OPENBAL || f3 == FuncOp_3P.OPENBALWITHZEROES);
        }

        public bool isTimeShiftExpression()
        {
            return op == ExpOp.FUNC_3P && f3 == FuncOp_3P.TIMESHIFT;
        }

        public bool isLastChildExpression()
        {
            return op == ExpOp.FUNC_2P && f2 == FuncOp_2P.LASTCHILD;
        }

        public bool isLastPriceExpression()
        {
            return op == ExpOp.FUNC_2P && f2 == FuncOp_2P.LASTPRICE;
        }

        public bool isLastPriceExpressionWithZeroes()
        {
            return op == ExpOp.FUNC_2P && f2 == FuncOp_2P.LASTPRICEWITHZEROES;
        }

        // the parameters of this node (not subqueries)
        private IEnumerable<Expression> children()
        {
            // Yields in a fixed order, skipping nulls: p1, p2, p3, the list members, the
            // aggregate's two expressions, then the scalar function's arguments. Subqueries and
            // where expressions are not walked here.
            if (p1 != null) yield return p1;
            if (p2 != null) yield return p2;
            if (p3 != null) yield return p3;
            if (p2_list != null)
            {
                foreach (Expression e in p2_list)
                    if (e != null) yield return e;
            }
            if (aggExpression != null)
            {
                if (aggExpression.expression != null) yield return aggExpression.expression;
                if (aggExpression.expression2 != null) yield return aggExpression.expression2;
            }
            if (functionCall != null && functionCall.functionParameters != null)
            {
                foreach (Expression e in functionCall.functionParameters)
                    if (e != null) yield return e;
            }
        }

        // the where expressions hanging off this node
        private IEnumerable<WhereExpression> whereChildren()
        {
            // The CASE or aggregate condition comes first, then the HAVING. conditionCD is not
            // yielded at all.
            if (where != null) yield return where;
            if (having != null) yield return having;
        }
    }
}
