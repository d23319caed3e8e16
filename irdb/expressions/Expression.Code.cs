using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace irdb
{
    /// <summary>
    /// Code generation: the C# fragments the query code generator (InMemoryDatabase, AggFields,
    /// SelectColumn, JoinCodeGenerator ...) splices into the query class compiled at run time.
    /// In scope there: the row counters tabN_counter of the tables (InMemoryQuery.genTableCounter),
    /// per field the arrays val_&lt;unique&gt; (value index per row) and xref_&lt;unique&gt; (values;
    /// index valueCount = NULL), the constants list (const_N set up by genConstSetupCode) and the
    /// IN-subquery columns insubs.
    /// A fragment has the C# type ExpData.getDataTypeCS() of the node's expData.
    /// </summary>
    public partial class Expression
    {
        public string getCodeFragment(InMemoryDatabase db, InMemoryQuery q)
        {
            return getCodeFragment(db, q, false);
        }

        /// <summary>
        /// The C# expression computing this node for the current row.
        /// isInNot: below a NOT, comparisons keep NULL (bool?) instead of false.
        /// </summary>
        public string getCodeFragment(InMemoryDatabase db, InMemoryQuery q, bool isInNot)
        {
            if (constExpName != null)
                return constExpName;
            switch (op)
            {
                case ExpOp.NULL:
                    return "null";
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
                    if (constIndex >= 0)
                        return "const_" + constIndex.ToString();
                    return getLiteralCode();
                case ExpOp.DBFIELD:
                    return getDBFieldCode(db, q);
                case ExpOp.PLUS:
                case ExpOp.MINUS:
                case ExpOp.MULT:
                case ExpOp.DIV:
                case ExpOp.MOD:
                    return getArithmeticCode(db, q);
                case ExpOp.FUNC_1P:
                    return getFunc1PCode(db, q);
                case ExpOp.FUNC_2P:
                    return getFunc2PCode(db, q, isInNot);
                case ExpOp.FUNC_3P:
                    return getFunc3PCode(db, q);
                case ExpOp.FUNC_NP:
                    if (fn == FuncOp_NP.AGINGBUCKET)   // agingBucket computes in double or decimal; the column has the widest parameter type
                        return "((" + expData.getDataTypeCS() + ")(" + fn.getCodeFragment(db, q, this) + "))";
                    return "(" + fn.getCodeFragment(db, q, this) + ")";
                case ExpOp.COMP:
                    return getCompCode(db, q, isInNot);
                case ExpOp.CASE:
                    return "((" + (where == null ? "false" : where.getCodeFragment(db, q)) + ") == true ? "
                        + castCode(p1, expData, db, q) + " : " + castCode(p2, expData, db, q) + ")";
                case ExpOp.IN_SUBQUERY:
                    return getInSubqueryCode(db, q, isInNot);
                case ExpOp.SCALAR_FUNCTION:
                    return getScalarFunctionCode(db, q);
                case ExpOp.LIST:
                    {
                        StringBuilder sb = new StringBuilder();
                        for (int i = 0; i < p2_list.Count; i++)
                        {
                            if (i > 0)
                                sb.Append(",");
                            sb.Append(p2_list[i].getCodeFragment(db, q, false));
                        }
                        return sb.ToString();
                    }
                case ExpOp.AGG_EXP:
                    // AggOp.NONE only wraps a rewritten expression
                    if (aggExpression != null && aggExpression.op == AggOp.NONE && aggExpression.expression != null)
                        return castFragment(aggExpression.expression.getCodeFragment(db, q, isInNot), aggExpression.expression.expData, expData);
                    throw new Exception("The aggregate " + ToString() + " can not be computed inside this expression.");
                case ExpOp.SUBQUERY:
                    throw new Exception("The subquery " + ToString() + " has not been evaluated.");
                case ExpOp.VARIABLE:
                    throw new Exception("Variable " + variableName + " is not declared.");
            }
            throw new Exception("The expression " + ToString() + " can not be used in a query.");
        }

        // ---------------------------------------------------------------- constants

        private static string csString(string s)
        {
            if (s == null)
                return "((String)null)";
            StringBuilder sb = new StringBuilder("\"");
            foreach (char c in s)
            {
                switch (c)
                {
                    case '\\': sb.Append("\\\\"); break;
                    case '"': sb.Append("\\\""); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\0': sb.Append("\\0"); break;
                    default:
                        if (c < 32 || c > 126)
                            sb.Append("\\u" + ((int)c).ToString("x4"));
                        else
                            sb.Append(c);
                        break;
                }
            }
            sb.Append("\"");
            return sb.ToString();
        }

        private static string csDouble(double d)
        {
            if (double.IsNaN(d)) return "double.NaN";
            if (double.IsPositiveInfinity(d)) return "double.PositiveInfinity";
            if (double.IsNegativeInfinity(d)) return "double.NegativeInfinity";
            return "(" + d.ToString("R", CultureInfo.InvariantCulture) + "d)";
        }

        // the value written into the code (constants not in the constants list)
        private string getLiteralCode()
        {
            switch (op)
            {
                case ExpOp.STRINGCONST:
                    return csString(stringConst);
                case ExpOp.INTCONST:
                    return "(" + intConst.ToString(CultureInfo.InvariantCulture) + ")";
                case ExpOp.LONGCONST:
                    return "(" + longConst.ToString(CultureInfo.InvariantCulture) + "L)";
                case ExpOp.REALCONST:
                    return csDouble(realConst);
                case ExpOp.DECIMALCONST:
                    return "(" + decimalConst.ToString(CultureInfo.InvariantCulture) + "m)";
                case ExpOp.BOOLCONST:
                    return boolConst ? "true" : "false";
                case ExpOp.DATECONST:
                    return csDouble(dateConst.ToOADate());
                case ExpOp.GUIDCONST:
                    return "new Guid(" + csString(guidConst.ToString()) + ")";
                case ExpOp.VECTOR_FLOAT_CONST:
                    if (vectorFloatConst == null)
                        return "((VectorFloat)null)";
                    return "ExpressionRuntime.ToVector(" + csString(vectorFloatConst.ToString()) + ")";
                case ExpOp.QUERY_PARAM_CONST:
                    return getParamParseCode(csString(stringConst));
            }
            return "null";
        }

        // reads a parameter's text as the type the parameter was given (resolveParam)
        private string getParamParseCode(string source)
        {
            string culture = "InMemoryDatabase.defaultCulture";
            switch (expData.removeNullableType())
            {
                case ExpData.BYTE: return "byte.Parse(" + source + ", " + culture + ")";
                case ExpData.SHORT: return "short.Parse(" + source + ", " + culture + ")";
                case ExpData.INT: return "int.Parse(" + source + ", " + culture + ")";
                case ExpData.LONG: return "long.Parse(" + source + ", " + culture + ")";
                case ExpData.DECIMAL: return "decimal.Parse(" + source + ", " + culture + ")";
                case ExpData.SINGLE: return "float.Parse(" + source + ", " + culture + ")";
                case ExpData.DOUBLE: return "double.Parse(" + source + ", " + culture + ")";
                case ExpData.BOOLEAN: return "bool.Parse(" + source + ")";
                case ExpData.DATE: return "DateTime.Parse(" + source + ", InMemoryDatabase.defaultCultureDate).ToOADate()";
                case ExpData.GUID: return "Guid.Parse(" + source + ")";
                case ExpData.VECTOR_FLOAT: return "ExpressionRuntime.ToVector(" + source + ")";
            }
            return source;
        }

        /// <summary>
        /// Puts the constants of the expression in the constants list handed to the compiled
        /// query; their fragments then read the setup variables const_N, so the compiled code
        /// can be reused for other values.
        /// </summary>
        public void compileConstFields(ConstantDictionaryList constants)
        {
            if ((isConstant() && op != ExpOp.NULL) || op == ExpOp.SCALAR_FUNCTION)
            {
                if (op == ExpOp.VECTOR_FLOAT_CONST && vectorFloatConst == null)
                    return;
                if (op == ExpOp.STRINGCONST && stringConst == null)
                    return;
                List<Expression> items = constants.getItems();
                if (constIndex < 0 || constIndex >= items.Count || items[constIndex] != this)
                {
                    items.Add(this);
                    constIndex = items.Count - 1;
                }
                // a user function is reached through the list (callScalarFunction); its arguments go on
                if (op != ExpOp.SCALAR_FUNCTION)
                    return;
            }
            foreach (Expression e in children())
                e.compileConstFields(constants);
            foreach (WhereExpression w in whereChildren())
                w.compileConstFields(constants);
        }

        /// <summary>
        /// The declaration of this constant's variable in the generated query (see compileConstFields).
        /// </summary>
        public string genConstSetupCode()
        {
            if (constIndex < 0)
                return "";
            string name = "const_" + constIndex.ToString();
            string item = "constants[" + constIndex.ToString() + "]";
            switch (op)
            {
                case ExpOp.STRINGCONST:
                    return "String " + name + " = " + item + ".getStringConst();";
                case ExpOp.INTCONST:
                    return "int " + name + " = " + item + ".getIntConst();";
                case ExpOp.LONGCONST:
                    return "long " + name + " = " + item + ".getLongConst();";
                case ExpOp.REALCONST:
                    return "double " + name + " = " + item + ".getRealConst();";
                case ExpOp.DECIMALCONST:
                    return "decimal " + name + " = " + item + ".getDecimalConst();";
                case ExpOp.BOOLCONST:
                    return "bool " + name + " = " + item + ".getBoolConst();";
                case ExpOp.DATECONST:
                    return "double " + name + " = " + item + ".getDateConst().ToOADate();";
                case ExpOp.GUIDCONST:
                    return "Guid " + name + " = " + item + ".getGuidConst();";
                case ExpOp.VECTOR_FLOAT_CONST:
                    return "VectorFloat " + name + " = " + item + ".getVectorFloatConst();";
                case ExpOp.SCALAR_FUNCTION:
                    return "Expression " + name + " = " + item + ";";
                case ExpOp.QUERY_PARAM_CONST:
                    {
                        ExpData t = expData.removeNullableType();
                        if (t == ExpData.PARAM_CONST || t == ExpData.UNDEF || t == ExpData.NULL)
                            t = ExpData.STRING;
                        return t.getDataTypeCS() + " " + name + " = " + getParamParseCode(item + ".getQueryParamString()") + ";";
                    }
            }
            return "";
        }

        /// <summary>
        /// True when the expression does not depend on the row and can not be NULL (the select
        /// column becomes a constant column, written with processOutputConst). Constant sub
        /// expressions are registered in constExp and computed once before the main loop.
        /// </summary>
        public bool compileConstExp(DictionaryList constExp)
        {
            bool rowIndependent = hoistConstants(constExp);
            if (expData.isNullableType() || expData == ExpData.NULL || expData == ExpData.UNDEF)
                return false;
            return rowIndependent;
        }

        // true when the value does not depend on the row; registers the constant sub expressions
        private bool hoistConstants(DictionaryList constExp)
        {
            // a name from an earlier compilation belongs to another DictionaryList
            constExpName = null;
            bool constant = true;
            switch (op)
            {
                case ExpOp.AGG_EXP:
                    if (aggExpression != null && aggExpression.op == AggOp.NONE && aggExpression.expression != null)
                        return aggExpression.expression.hoistConstants(constExp);
                    constant = false;
                    break;
                case ExpOp.DBFIELD:
                case ExpOp.SUBQUERY:
                case ExpOp.IN_SUBQUERY:
                case ExpOp.SELECT_ALL:
                case ExpOp.VARIABLE:
                case ExpOp.SCALAR_FUNCTION:
                case ExpOp.LIST:
                    constant = false;
                    break;
                case ExpOp.FUNC_1P:
                    if (f1 == FuncOp_1P.ROWCOUNTER || f1 == FuncOp_1P._INDEX || f1 == FuncOp_1P.GROUPING)
                        constant = false;
                    break;
                case ExpOp.FUNC_3P:
                    if (f3 == FuncOp_3P.BALANCE || f3 == FuncOp_3P.BALORIG || f3 == FuncOp_3P.BALANCEWITHZEROES
                        || f3 == FuncOp_3P.OPENBAL || f3 == FuncOp_3P.OPENBALWITHZEROES || f3 == FuncOp_3P.TIMESHIFT)
                        constant = false;
                    break;
                case ExpOp.CASE:
                    // the condition may read fields (the where expression does not tell)
                    constant = false;
                    break;
            }
            foreach (Expression e in children())
            {
                if (!e.hoistConstants(constExp))
                    constant = false;
            }
            if (constant && constExp != null && !isConstant() && expData != ExpData.NULL && expData != ExpData.UNDEF)
            {
                switch (op)
                {
                    case ExpOp.FUNC_1P:
                    case ExpOp.FUNC_2P:
                    case ExpOp.FUNC_3P:
                    case ExpOp.FUNC_NP:
                    case ExpOp.PLUS:
                    case ExpOp.MINUS:
                    case ExpOp.MULT:
                    case ExpOp.DIV:
                    case ExpOp.MOD:
                        // computed once before the main loop instead of once per row
                        constExpName = constExp.add(ToString() + ":" + expData.ToString(), this);
                        break;
                }
            }
            return constant;
        }

        // ---------------------------------------------------------------- user functions

        // the compiled query calls the function for the row's argument values through const_N
        private string getScalarFunctionCode(InMemoryDatabase db, InMemoryQuery q)
        {
            if (constIndex < 0)
                throw new Exception("Function " + functionCall.functionName + " can not be used here.");
            StringBuilder sb = new StringBuilder();
            if (functionCall.functionParameters != null)
            {
                foreach (Expression e in functionCall.functionParameters)
                    sb.Append((sb.Length > 0 ? ", " : "") + "(object)" + e.getCodeFragment(db, q, false));
            }
            return "((" + expData.getDataTypeCS() + ")const_" + constIndex.ToString() + ".callScalarFunction(new object[] { " + sb.ToString() + " }))";
        }

        /// <summary>
        /// Called by the compiled query per row: the function's value for the argument values (boxed as
        /// the fragment's C# type; null = NULL). Each distinct set of values runs the function once.
        /// </summary>
        public object callScalarFunction(object[] values)
        {
            List<Expression> args = new List<Expression>();
            for (int i = 0; i < values.Length; i++)
            {
                Expression arg = new Expression();
                object v = values[i];
                if (v == null)
                    arg.setNull();
                else if (functionCall.functionParameters[i].expData.removeNullableType() == ExpData.DATE)
                    arg.setDateConst(DateTime.FromOADate(Convert.ToDouble(v)));
                else if (v is string)
                    arg.setStringConst((string)v);
                else if (v is long)
                    arg.setLongConst((long)v);
                else if (v is double || v is float)
                    arg.setRealConst(Convert.ToDouble(v));
                else if (v is decimal)
                    arg.setDecimalConst((decimal)v);
                else if (v is bool)
                    arg.setBoolConst((bool)v);
                else if (v is Guid)
                    arg.setGuidConst((Guid)v);
                else if (v is VectorFloat)
                    arg.setVectorFloatConst((VectorFloat)v);
                else
                    arg.setIntConst(Convert.ToInt32(v));
                args.Add(arg);
            }
            ImpVar result;
            string error;
            if (!runScalarFunction(functionDb, System.Threading.CancellationToken.None, args, out result, out error))
                throw new Exception(error);
            if (result == null || result.isNull())
                return null;
            if (result.getValue() is DateTime)
                return ((DateTime)result.getValue()).ToOADate();
            return result.getValue();
        }

        // ---------------------------------------------------------------- fields

        private InMemoryColumnBase getFieldColumn(InMemoryQuery q)
        {
            if (q == null || queryField == null)
                throw new Exception("Field " + ToString() + " can not be used here.");
            InMemoryColumnBase column = q.getColumn(queryField);
            if (column == null)
                throw new Exception("Could not find column " + queryField.ToString());
            return column;
        }

        private string getDBFieldCode(InMemoryDatabase db, InMemoryQuery q)
        {
            if (queryField != null && queryField.exp != null)
                return queryField.exp.getCodeFragment(db, q, false);
            InMemoryColumnBase column = getFieldColumn(q);
            string unique = q.getUniqueName(queryField);
            string index = "val_" + unique + "[" + q.genTableCounter(queryField) + "]";
            string value = "xref_" + unique + "[" + index + "]";
            if (expData == ExpData.BYTE_ARRAY)
                return "(" + value + "?.bytes)";
            if (expData.isNullableType())
            {
                string t = expData.getDataTypeCS();
                return "(" + index + " == " + column.getValueCount().ToString() + " ? (" + t + ")null : (" + t + ")" + value + ")";
            }
            return value;
        }

        /// <summary>
        /// The value index of a field in the current row (the compiled value, not the value).
        /// </summary>
        public string getSimpleCodeFragment(InMemoryDatabase db, InMemoryQuery q)
        {
            if (op == ExpOp.DBFIELD && queryField != null && queryField.exp == null)
                return "val_" + q.getUniqueName(queryField) + "[" + q.genTableCounter(queryField) + "]";
            return getCodeFragment(db, q, false);
        }

        /// <summary>
        /// The number of values of a field: its value index of NULL.
        /// </summary>
        public string getValueCountFragment(InMemoryDatabase db, InMemoryQuery q)
        {
            if (op == ExpOp.DBFIELD && queryField != null && queryField.exp == null)
                return getFieldColumn(q).getValueCount().ToString();
            return "0";
        }

        public string getSimpleCodeXrefColumn(InMemoryDatabase db, InMemoryQuery q)
        {
            if (op == ExpOp.DBFIELD && queryField != null && queryField.exp == null)
                return "xref_" + q.getUniqueName(queryField);
            return "null";
        }

        public string getSimpleCodeCompiledVarArrColumn(InMemoryDatabase db, InMemoryQuery q)
        {
            if (op == ExpOp.DBFIELD && queryField != null && queryField.exp == null)
                return "val_" + q.getUniqueName(queryField);
            return "null";
        }

        /// <summary>
        /// SUM ( DISTINCT field ): the values to sum are the field's xref.
        /// </summary>
        public string getCodeFragmentSDXref(InMemoryDatabase db, InMemoryQuery q)
        {
            return getSimpleCodeXrefColumn(db, q);
        }

        /// <summary>
        /// COUNT ( DISTINCT field ) over a whole table: the field's number of values.
        /// </summary>
        public int getCountForSimpleCountDistinct(InMemoryDatabase db, InMemoryQuery q)
        {
            if (op == ExpOp.DBFIELD && queryField != null)
                return getFieldColumn(q).getValueCount();
            return 0;
        }

        // ---------------------------------------------------------------- conversions

        private static bool isValueType(ExpData t)
        {
            return t != ExpData.STRING && t != ExpData.VECTOR_FLOAT && t != ExpData.BYTE_ARRAY && t != ExpData.NULL;
        }

        /// <summary>
        /// The fragment of e converted to the C# type of target.
        /// </summary>
        private static string castCode(Expression e, ExpData target, InMemoryDatabase db, InMemoryQuery q)
        {
            string code = e.getCodeFragment(db, q, false);
            return castFragment(code, e.expData, target);
        }

        private static string castFragment(string code, ExpData from, ExpData target)
        {
            string t = target.getDataTypeCS();
            if (from == target)
                return code;
            if (from == ExpData.NULL)
            {
                if (isValueType(target) && !target.isNullableType())
                    return "default(" + t + ")";
                return "((" + t + ")null)";
            }
            if (target == ExpData.STRING)
                return "(" + Util.genCSTRCodeFragment(from, "(" + code + ")") + ")";
            return "((" + t + ")(" + code + "))";
        }

        // a fragment converted to string (numbers and dates print as CSTR does)
        private static string stringCode(Expression e, InMemoryDatabase db, InMemoryQuery q)
        {
            return castCode(e, ExpData.STRING, db, q);
        }

        // a fragment converted to int or int? (positions, lengths, counts)
        private static string intCode(Expression e, InMemoryDatabase db, InMemoryQuery q)
        {
            string code = e.getCodeFragment(db, q, false);
            if (e.expData == ExpData.INT)
                return code;
            if (e.expData == ExpData.NULL)
                return "((int?)null)";
            return "((" + (e.expData.isNullableType() ? "int?" : "int") + ")(" + code + "))";
        }

        // a fragment converted to double or double? (math functions, dates)
        private static string doubleCode(Expression e, InMemoryDatabase db, InMemoryQuery q, bool nullable)
        {
            string code = e.getCodeFragment(db, q, false);
            if (e.expData == ExpData.NULL)
                return "((double?)null)";
            return "((" + (nullable ? "double?" : "double") + ")(" + code + "))";
        }

        private static string vectorCode(Expression e, InMemoryDatabase db, InMemoryQuery q)
        {
            string code = e.getCodeFragment(db, q, false);
            if (e.expData == ExpData.STRING)
                return "ExpressionRuntime.ToVector(" + code + ")";
            if (e.expData == ExpData.NULL)
                return "((VectorFloat)null)";
            return code;
        }

        // applies a value function (# = the value) to a value type fragment: inline for non
        // nullable values, through ExpressionRuntime.Map for nullable ones (NULL stays NULL)
        private static string applyCode(string code, ExpData from, string function, bool resultIsString)
        {
            if (from == ExpData.NULL)
                return resultIsString ? "((String)null)" : "null";
            if (!from.isNullableType())
                return function.Replace("#", "(" + code + ")");
            if (resultIsString)
                return "ExpressionRuntime.MapS(" + code + ", x => " + function.Replace("#", "x") + ")";
            return "ExpressionRuntime.Map(" + code + ", x => " + function.Replace("#", "x") + ")";
        }

        // ---------------------------------------------------------------- arithmetic

        private string getArithmeticCode(InMemoryDatabase db, InMemoryQuery q)
        {
            string symbol = arithmeticSymbol();
            if (expData == ExpData.NULL)
                return "null";
            if (expData == ExpData.STRING)
                return "FuncOp_2p_Extensions.AddStrings(" + stringCode(p1, db, q) + ", " + stringCode(p2, db, q) + ")";
            string t = expData.getDataTypeCS();
            if (expData.IsDate() || (p1.expData.IsDate() && p2.expData.IsDate()))
            {
                // dates are OLE dates: adding n adds n days
                string dt = expData.isNullableType() ? "double?" : "double";
                return "((" + t + ")((" + dt + ")(" + castFragment(p1.getCodeFragment(db, q, false), p1.expData, p1.expData == ExpData.NULL ? ExpData.DOUBLE_NULL : p1.expData) + ") "
                    + symbol + " (" + dt + ")(" + castFragment(p2.getCodeFragment(db, q, false), p2.expData, p2.expData == ExpData.NULL ? ExpData.DOUBLE_NULL : p2.expData) + ")))";
            }
            return "((" + t + ")(" + castCode(p1, expData, db, q) + " " + symbol + " " + castCode(p2, expData, db, q) + "))";
        }

        // ---------------------------------------------------------------- comparisons

        private string getCompCode(InMemoryDatabase db, InMemoryQuery q, bool isInNot)
        {
            if (comp == ExpComp.LIKE)
            {
                if (isInNot && expData == ExpData.BOOLEAN_NULL)
                    return "ExpressionRuntime.LikeN(" + stringCode(p1, db, q) + ", " + stringCode(p2, db, q) + ")";
                return "SqlLikeStringUtilities.SqlLike(" + stringCode(p2, db, q) + ", " + stringCode(p1, db, q) + ")";
            }
            // x = NULL / x <> NULL mean IS NULL / IS NOT NULL
            if (p2.expData == ExpData.NULL || p1.expData == ExpData.NULL)
            {
                Expression other = (p2.expData == ExpData.NULL) ? p1 : p2;
                bool isNull = (comp == ExpComp.EQ);
                if (comp != ExpComp.EQ && comp != ExpComp.NEQ)
                    return "false";
                if (other.expData == ExpData.NULL)
                    return isNull ? "true" : "false";
                if (isValueType(other.expData) && !other.expData.isNullableType())
                    return isNull ? "false" : "true";
                return "((" + other.getCodeFragment(db, q, false) + ") " + (isNull ? "==" : "!=") + " null)";
            }

            bool threeValued = isInNot && expData == ExpData.BOOLEAN_NULL;
            ExpData t1 = p1.expData;
            ExpData t2 = p2.expData;
            string a = p1.getCodeFragment(db, q, false);
            string b = p2.getCodeFragment(db, q, false);
            string compare;

            if (t1 == ExpData.STRING || t2 == ExpData.STRING)
            {
                compare = "ExpressionRuntime.CompareStrings(" + stringCode(p1, db, q) + ", " + stringCode(p2, db, q) + ")";
            }
            else if (t1 == ExpData.VECTOR_FLOAT || t2 == ExpData.VECTOR_FLOAT)
            {
                compare = "ExpressionRuntime.CompareObjects<VectorFloat>(" + a + ", " + b + ")";
            }
            else
            {
                ExpData common;
                if (t1.IsNumeric() && t2.IsNumeric())
                    common = t1.combineNumericType(t2);
                else if (t1.IsDate() || t2.IsDate())
                    common = ExpData.DATE.constructDatatype(t1.isNullableType() || t2.isNullableType());
                else
                    common = t1.combine(t2);
                if (common == ExpData.UNDEF)
                    common = t1;
                ExpData baseType = common.removeNullableType();
                string ct = baseType.getDataTypeCS();
                bool simpleOperators = baseType.IsNumeric() || baseType.IsDate();
                if (!common.isNullableType() && !threeValued && (simpleOperators || comp == ExpComp.EQ || comp == ExpComp.NEQ))
                {
                    return "((" + ct + ")(" + a + ") " + getExpCompCSOperator() + " (" + ct + ")(" + b + "))";
                }
                compare = "ExpressionRuntime.Compare<" + ct + ">((" + ct + "?)(" + a + "), (" + ct + "?)(" + b + "))";
            }
            return "ExpressionRuntime." + comp.ToString() + (threeValued ? "N" : "") + "(" + compare + ")";
        }

        private string getExpCompCSOperator()
        {
            switch (comp)
            {
                case ExpComp.EQ: return "==";
                case ExpComp.NEQ: return "!=";
                case ExpComp.LT: return "<";
                case ExpComp.LTE: return "<=";
                case ExpComp.GT: return ">";
                case ExpComp.GTE: return ">=";
            }
            return "==";
        }

        private string getInSubqueryCode(InMemoryDatabase db, InMemoryQuery q, bool isInNot)
        {
            if (inSubqueryIndex < 0)
                throw new Exception("The subquery of " + ToString() + " has not been evaluated.");
            string valueType = inSubqueryValueType;
            string value;
            if (valueType == "String")
            {
                value = stringCode(p1, db, q);
            }
            else if (p1.expData == ExpData.NULL)
            {
                // NULL [NOT] IN ( ... ) is unknown
                return "false";
            }
            else if (valueType == "VectorFloat")
            {
                value = vectorCode(p1, db, q);
            }
            else if (p1.expData.isNullableType())
            {
                value = "((" + valueType + "?)(" + p1.getCodeFragment(db, q, false) + "))";
            }
            else
            {
                value = "((" + valueType + ")(" + p1.getCodeFragment(db, q, false) + "))";
            }
            string test = "ExpressionRuntime.InColumn<" + valueType + ">(insubs[" + inSubqueryIndex.ToString() + "], " + value + ")";
            // NULL [NOT] IN ( ... ) is unknown: false, or NULL below a NOT (three-valued)
            if (isInNot && expData == ExpData.BOOLEAN_NULL)
                return "(" + value + " == null ? (bool?)null : (bool?)" + (inNot ? "!" : "") + test + ")";
            if (inNot && (valueType == "String" || valueType == "VectorFloat" || p1.expData.isNullableType()))
                return "(" + value + " != null && !" + test + ")";
            if (inNot)
                return "(!" + test + ")";
            return test;
        }

        // ---------------------------------------------------------------- one parameter functions

        private string getFunc1PCode(InMemoryDatabase db, InMemoryQuery q)
        {
            ExpData t = p1.expData;
            string v = p1.getCodeFragment(db, q, false);
            string rt = expData.getDataTypeCS();
            string code;
            switch (f1)
            {
                case FuncOp_1P.DAY:
                    code = applyCode(v, t, "ExpressionRuntime.D(#).Day", false);
                    break;
                case FuncOp_1P.MONTH:
                    code = applyCode(v, t, "ExpressionRuntime.D(#).Month", false);
                    break;
                case FuncOp_1P.YEAR:
                    code = applyCode(v, t, "ExpressionRuntime.D(#).Year", false);
                    break;
                case FuncOp_1P.HOUR:
                    code = applyCode(v, t, "ExpressionRuntime.D(#).Hour", false);
                    break;
                case FuncOp_1P.MINUTE:
                    code = applyCode(v, t, "ExpressionRuntime.D(#).Minute", false);
                    break;
                case FuncOp_1P.SECOND:
                    code = applyCode(v, t, "ExpressionRuntime.D(#).Second", false);
                    break;
                case FuncOp_1P.DAYOFYEAR:
                    code = applyCode(v, t, "ExpressionRuntime.D(#).DayOfYear", false);
                    break;
                case FuncOp_1P.DAYOFWEEK:
                    code = applyCode(v, t, "ExpressionRuntime.DayOfWeek(#)", false);
                    break;
                case FuncOp_1P.QUARTER:
                    code = applyCode(v, t, "ExpressionRuntime.Quarter(#)", false);
                    break;
                case FuncOp_1P.WEEK:
                    code = applyCode(v, t, "ExpressionRuntime.Week(#)", false);
                    break;
                case FuncOp_1P.MONTHNAME:
                    return applyCode(v, t, "ExpressionRuntime.MonthName(#)", true);
                case FuncOp_1P.TRUNC:
                    if (t == ExpData.STRING)
                        code = "ExpressionRuntime.Map(ExpressionRuntime.ParseDate(" + v + "), x => Math.Floor(x))";
                    else
                        code = applyCode(v, t, "Math.Floor((double)#)", false);
                    break;
                case FuncOp_1P.ABS:
                    code = applyCode(v, t, "Math.Abs(#)", false);
                    break;
                case FuncOp_1P.SIGN:
                    code = applyCode(v, t, "Math.Sign(#)", false);
                    break;
                case FuncOp_1P.FLOOR:
                case FuncOp_1P.CEILING:
                    {
                        string fname = (f1 == FuncOp_1P.FLOOR) ? "Math.Floor" : "Math.Ceiling";
                        ExpData bt = t.removeNullableType();
                        if (bt == ExpData.DECIMAL)
                            code = applyCode(v, t, fname + "(#)", false);
                        else if (bt == ExpData.SINGLE || bt == ExpData.DOUBLE)
                            code = applyCode(v, t, fname + "((double)#)", false);
                        else
                            code = v;   // whole numbers
                        break;
                    }
                case FuncOp_1P.EXP:
                case FuncOp_1P.MATH_EXP:
                    code = applyCode(v, t, "Math.Exp((double)#)", false);
                    break;
                case FuncOp_1P.MATH_SIN:
                    code = applyCode(v, t, "Math.Sin((double)#)", false);
                    break;
                case FuncOp_1P.MATH_COS:
                    code = applyCode(v, t, "Math.Cos((double)#)", false);
                    break;
                case FuncOp_1P.MATH_TAN:
                    code = applyCode(v, t, "Math.Tan((double)#)", false);
                    break;
                case FuncOp_1P.MATH_ARCSIN:
                    code = applyCode(v, t, "Math.Asin((double)#)", false);
                    break;
                case FuncOp_1P.MATH_ARCCOS:
                    code = applyCode(v, t, "Math.Acos((double)#)", false);
                    break;
                case FuncOp_1P.MATH_ARCTAN:
                    code = applyCode(v, t, "Math.Atan((double)#)", false);
                    break;
                case FuncOp_1P.MATH_LOG:
                    code = applyCode(v, t, "Math.Log((double)#)", false);
                    break;
                case FuncOp_1P.MATH_SQRT:
                    code = applyCode(v, t, "Math.Sqrt((double)#)", false);
                    break;
                case FuncOp_1P.MATH_CEIL:
                    code = applyCode(v, t, "Math.Ceiling((double)#)", false);
                    break;
                case FuncOp_1P.MATH_FLOOR:
                    code = applyCode(v, t, "Math.Floor((double)#)", false);
                    break;
                case FuncOp_1P.UNARY_MINUS:
                    code = "(-(" + v + "))";
                    break;
                case FuncOp_1P.LEN:
                    code = "FuncOp_1p_Extensions.IRDB_LEN(" + stringCode(p1, db, q) + ")";
                    break;
                case FuncOp_1P.LCASE:
                    return "FuncOp_1p_Extensions.IRDB_LCASE(" + stringCode(p1, db, q) + ")";
                case FuncOp_1P.UCASE:
                    return "FuncOp_1p_Extensions.IRDB_UCASE(" + stringCode(p1, db, q) + ")";
                case FuncOp_1P.TRIM:
                    return "FuncOp_1p_Extensions.IRDB_TRIM(" + stringCode(p1, db, q) + ")";
                case FuncOp_1P.LTRIM:
                    return "FuncOp_1p_Extensions.IRDB_LTRIM(" + stringCode(p1, db, q) + ")";
                case FuncOp_1P.RTRIM:
                    return "FuncOp_1p_Extensions.IRDB_RTRIM(" + stringCode(p1, db, q) + ")";
                case FuncOp_1P.REVERSE:
                    return "FuncOp_1p_Extensions.IRDB_REVERSE(" + stringCode(p1, db, q) + ")";
                case FuncOp_1P.ISNULLOREMPTY:
                    code = "string.IsNullOrEmpty(" + stringCode(p1, db, q) + ")";
                    break;
                case FuncOp_1P.ASCII:
                    code = "FuncOp_1p_Extensions.IRDB_ASCII(" + stringCode(p1, db, q) + ")";
                    break;
                case FuncOp_1P.CHAR:
                    return applyCode(v, t, "FuncOp_1p_Extensions.IRDB_CHAR((int)#)", true);
                case FuncOp_1P.ISNUMERIC:
                    if (t == ExpData.STRING)
                        code = "FuncOp_1p_Extensions.IsStringNumeric(" + v + ")";
                    else if (t.IsNumeric())
                        code = t.isNullableType() ? "((" + v + ").HasValue ? 1 : 0)" : "1";
                    else
                        code = "0";
                    break;
                case FuncOp_1P._INDEX:
                    if (p1.op == ExpOp.DBFIELD && p1.queryField != null)
                        code = q.genTableCounter(p1.queryField);
                    else
                        code = "0";
                    break;
                case FuncOp_1P.GROUPING:
                    code = "0";
                    break;
                case FuncOp_1P.ROWCOUNTER:
                    // the row number (from 0) inside table N of the query: ROWCOUNTER ( N );
                    // UPDATE and DELETE read the rows to change with ROWCOUNTER ( 1 )
                    if (p1.op == ExpOp.INTCONST)
                        code = "tab" + p1.intConst.ToString() + "_counter";
                    else if (q.getTables().Count > 0)
                        code = q.genTableCounter(q.getTables()[0].getAliasName());
                    else
                        code = "0";
                    break;
                case FuncOp_1P.CSTR:
                case FuncOp_1P.SAFECAST_AS_STR:
                    return stringCode(p1, db, q);
                case FuncOp_1P.CDATE:
                    if (t == ExpData.STRING)
                    {
                        if (p1.isNonNullStringConst())
                            code = "DateTime.Parse(" + v + ", InMemoryDatabase.defaultCultureDate).ToOADate()";
                        else
                            code = "ExpressionRuntime.ParseDate(" + v + ")";
                    }
                    else
                        code = v;
                    break;
                case FuncOp_1P.SAFECAST_AS_DATE:
                    if (t == ExpData.STRING)
                        code = "FuncOp_1p_Extensions.SafeParseDateTime(" + v + ")";
                    else
                        code = v;
                    break;
                case FuncOp_1P.CAST_STR_AS_INT:
                    code = "FuncOp_1p_Extensions.ParseInt32(" + v + ")";
                    break;
                case FuncOp_1P.CAST_STR_AS_LONG:
                    code = "FuncOp_1p_Extensions.ParseInt64(" + v + ")";
                    break;
                case FuncOp_1P.CAST_STR_AS_DOUBLE:
                    code = "FuncOp_1p_Extensions.ParseDouble(" + v + ")";
                    break;
                case FuncOp_1P.CAST_STR_AS_DECIMAL:
                    code = "FuncOp_1p_Extensions.ParseDecimal(" + v + ")";
                    break;
                case FuncOp_1P.CAST_NUM_AS_BYTE:
                case FuncOp_1P.CAST_NUM_AS_SHORT:
                case FuncOp_1P.CAST_NUM_AS_INT:
                case FuncOp_1P.CAST_NUM_AS_LONG:
                case FuncOp_1P.CAST_NUM_AS_SINGLE:
                case FuncOp_1P.CAST_NUM_AS_DOUBLE:
                case FuncOp_1P.CAST_NUM_AS_DECIMAL:
                    return castFragment(v, t, expData);
                case FuncOp_1P.CAST_AS_BYTE:
                case FuncOp_1P.CAST_AS_SHORT:
                case FuncOp_1P.CAST_AS_INT:
                case FuncOp_1P.CAST_AS_LONG:
                case FuncOp_1P.CAST_AS_SINGLE:
                case FuncOp_1P.CAST_AS_DOUBLE:
                case FuncOp_1P.CAST_AS_DECIMAL:
                    if (t == ExpData.STRING)
                        code = "FuncOp_1p_Extensions." + parseFunction(expData, false) + "(" + v + ")";
                    else
                        return castFragment(v, t, expData);
                    break;
                case FuncOp_1P.SAFECAST_AS_BYTE:
                case FuncOp_1P.SAFECAST_AS_SHORT:
                case FuncOp_1P.SAFECAST_AS_INT:
                case FuncOp_1P.SAFECAST_AS_LONG:
                case FuncOp_1P.SAFECAST_AS_SINGLE:
                case FuncOp_1P.SAFECAST_AS_DOUBLE:
                case FuncOp_1P.SAFECAST_AS_DECIMAL:
                case FuncOp_1P.SAFECAST_AS_BOOL:
                    if (t == ExpData.STRING)
                        code = "FuncOp_1p_Extensions." + parseFunction(expData, true) + "(" + v + ")";
                    else if (f1 == FuncOp_1P.SAFECAST_AS_BOOL)
                        code = (t == ExpData.NULL) ? "null" : applyCode(v, t, "(# != 0)", false);
                    else
                        return castFragment(v, t, expData);
                    break;
                case FuncOp_1P.CAST_AS_BOOL:
                    if (t == ExpData.STRING)
                        code = "FuncOp_1p_Extensions.ParseBool(" + v + ")";
                    else if (t.isBooleanType())
                        code = v;
                    else if (t == ExpData.NULL)
                        code = "null";
                    else
                        code = applyCode(v, t, "(# != 0)", false);
                    break;
                case FuncOp_1P.CAST_AS_UNIQUEIDENTIFIER:
                    if (t == ExpData.STRING)
                        code = "FuncOp_1p_Extensions.ParseGuid(" + v + ")";
                    else
                        code = v;
                    break;
                case FuncOp_1P.SAFECAST_AS_UNIQUEIDENTIFIER:
                    if (t == ExpData.STRING)
                        code = "FuncOp_1p_Extensions.SafeParseGuid(" + v + ")";
                    else
                        code = v;
                    break;
                case FuncOp_1P.CAST_AS_VECTOR:
                    return vectorCode(p1, db, q);
                case FuncOp_1P.SAFECAST_AS_VECTOR:
                    if (t == ExpData.STRING)
                        return "ExpressionRuntime.SafeToVector(" + v + ")";
                    return vectorCode(p1, db, q);
                default:
                    throw new Exception("Function " + f1.ToString() + " can not be used in a query.");
            }
            if (code == "null")
                return "((" + rt + ")null)";
            return "((" + rt + ")(" + code + "))";
        }

        // FuncOp_1p_Extensions parse helper for a target type
        private static string parseFunction(ExpData target, bool safe)
        {
            switch (target.removeNullableType())
            {
                case ExpData.BYTE: return safe ? "SafeParseByte" : "ParseByte";
                case ExpData.SHORT: return safe ? "SafeParseShort" : "ParseInt16";
                case ExpData.INT: return safe ? "SafeParseInt" : "ParseInt32";
                case ExpData.LONG: return safe ? "SafeParseLong" : "ParseInt64";
                case ExpData.SINGLE: return safe ? "SafeParseSingle" : "ParseSingle";
                case ExpData.DOUBLE: return safe ? "SafeParseDouble" : "ParseDouble";
                case ExpData.DECIMAL: return safe ? "SafeParseDecimal" : "ParseDecimal";
                case ExpData.BOOLEAN: return safe ? "SafeParseBool" : "ParseBool";
                case ExpData.GUID: return safe ? "SafeParseGuid" : "ParseGuid";
            }
            return safe ? "SafeParseDouble" : "ParseDouble";
        }

        // ---------------------------------------------------------------- two parameter functions

        private string getFunc2PCode(InMemoryDatabase db, InMemoryQuery q, bool isInNot)
        {
            string rt = expData.getDataTypeCS();
            string code;
            switch (f2)
            {
                case FuncOp_2P.LEFT:
                    return "FuncOp_2p_Extensions.Left(" + stringCode(p1, db, q) + ", " + intCode(p2, db, q) + ")";
                case FuncOp_2P.RIGHT:
                    return "FuncOp_2p_Extensions.Right(" + stringCode(p1, db, q) + ", " + intCode(p2, db, q) + ")";
                case FuncOp_2P.SUBSTRING:
                    return "FuncOp_2p_Extensions.SubstringIRDB(" + stringCode(p1, db, q) + ", " + intCode(p2, db, q) + ")";
                case FuncOp_2P.REMOVE:
                    return "FuncOp_2p_Extensions.RemoveIRDB(" + stringCode(p1, db, q) + ", " + intCode(p2, db, q) + ")";
                case FuncOp_2P.REPLICATE:
                    return "FuncOp_2p_Extensions.ReplicateIRDB(" + stringCode(p1, db, q) + ", " + intCode(p2, db, q) + ")";
                case FuncOp_2P.CONCAT:
                    return "FuncOp_2p_Extensions.ConcatIRDB(" + stringCode(p1, db, q) + ", " + stringCode(p2, db, q) + ")";
                case FuncOp_2P.FORMAT:
                    if (p1.expData.IsDate())
                        return "ExpressionRuntime.FormatDate(" + doubleCode(p1, db, q, true) + ", " + stringCode(p2, db, q) + ")";
                    {
                        ExpData bt = p1.expData.removeNullableType();
                        string bts = bt.getDataTypeCS();
                        return "ExpressionRuntime.FormatNumber<" + bts + ">((" + bts + "?)(" + p1.getCodeFragment(db, q, false) + "), " + stringCode(p2, db, q) + ")";
                    }
                case FuncOp_2P.DATEPART:
                    code = "ExpressionRuntime.DatePart(" + stringCode(p1, db, q) + ", " + doubleCode(p2, db, q, true) + ")";
                    break;
                case FuncOp_2P.DATEDIFFMILLISECOND:
                    code = "ExpressionRuntime.DateDiffMilliseconds(" + doubleCode(p1, db, q, true) + ", " + doubleCode(p2, db, q, true) + ")";
                    break;
                case FuncOp_2P.DATEDIFFTICK:
                    code = "ExpressionRuntime.DateDiffTicks(" + doubleCode(p1, db, q, true) + ", " + doubleCode(p2, db, q, true) + ")";
                    break;
                case FuncOp_2P.DATE_PARSE:
                    code = "ExpressionRuntime.ParseDateStyle(" + stringCode(p1, db, q) + ", " + "((int?)(" + p2.getCodeFragment(db, q, false) + ")))";
                    break;
                case FuncOp_2P.LOG:
                    code = "ExpressionRuntime.Map2(" + doubleCode(p1, db, q, true) + ", " + doubleCode(p2, db, q, true) + ", (x, y) => Math.Log(x, y))";
                    break;
                case FuncOp_2P.POW:
                    code = "ExpressionRuntime.Map2(" + doubleCode(p1, db, q, true) + ", " + doubleCode(p2, db, q, true) + ", (x, y) => Math.Pow(x, y))";
                    break;
                case FuncOp_2P.ATAN2:
                    code = "ExpressionRuntime.Map2(" + doubleCode(p1, db, q, true) + ", " + doubleCode(p2, db, q, true) + ", (x, y) => Math.Atan2(x, y))";
                    break;
                case FuncOp_2P.MAX:
                case FuncOp_2P.MIN:
                    {
                        // the MAXLIST / MINLIST helpers of the nullable type: a NULL parameter gives the other one
                        ExpData nt = expData.constructDatatype(true);
                        code = "FuncOp_NP_Extensions." + (f2 == FuncOp_2P.MAX ? "MaxList" : "MinList") + "("
                            + castCode(p1, nt, db, q) + ", " + castCode(p2, nt, db, q) + ")";
                        break;
                    }
                case FuncOp_2P.ROUND:
                case FuncOp_2P.TRUNCATE:
                    {
                        string fname = (f2 == FuncOp_2P.ROUND) ? "ExpressionRuntime.Round" : "ExpressionRuntime.Truncate";
                        ExpData bt = p1.expData.removeNullableType();
                        string through = (bt == ExpData.DOUBLE || bt == ExpData.SINGLE) ? "double" : "decimal";
                        ExpData throughType = (through == "double") ? ExpData.DOUBLE_NULL : ExpData.DECIMAL_NULL;
                        code = "ExpressionRuntime.Map2(" + castCode(p1, throughType, db, q) + ", " + castCode(p2, ExpData.INT_NULL, db, q) + ", (x, y) => " + fname + "(x, y))";
                        break;
                    }
                case FuncOp_2P.STARTSWITH:
                    code = "FuncOp_2p_Extensions.StartsWithIRDB(" + stringCode(p1, db, q) + ", " + stringCode(p2, db, q) + ")";
                    break;
                case FuncOp_2P.ENDSWITH:
                    code = "FuncOp_2p_Extensions.EndsWithIRDB(" + stringCode(p1, db, q) + ", " + stringCode(p2, db, q) + ")";
                    break;
                case FuncOp_2P.CONTAINS:
                    code = "FuncOp_2p_Extensions.ContainsIRDB(" + stringCode(p1, db, q) + ", " + stringCode(p2, db, q) + ")";
                    break;
                case FuncOp_2P.CHARINDEX:
                    if (DBConfig.useSQLStandardForCharIndex)
                        code = "FuncOp_2p_Extensions.CharIndexIRDB(" + stringCode(p1, db, q) + ", " + stringCode(p2, db, q) + ")";
                    else
                        code = "FuncOp_2p_Extensions.CharIndexIRDB(" + stringCode(p2, db, q) + ", " + stringCode(p1, db, q) + ")";
                    break;
                case FuncOp_2P.CHARINDEXSTD:
                    code = "FuncOp_2p_Extensions.CharIndexIRDB(" + stringCode(p1, db, q) + ", " + stringCode(p2, db, q) + ")";
                    break;
                case FuncOp_2P.AND:
                case FuncOp_2P.OR:
                    if (expData == ExpData.BOOLEAN_NULL)
                        code = "(" + castCode(p1, ExpData.BOOLEAN_NULL, db, q) + (f2 == FuncOp_2P.AND ? " & " : " | ") + castCode(p2, ExpData.BOOLEAN_NULL, db, q) + ")";
                    else
                        code = "(" + p1.getCodeFragment(db, q, false) + (f2 == FuncOp_2P.AND ? " && " : " || ") + p2.getCodeFragment(db, q, false) + ")";
                    break;
                case FuncOp_2P.AVGDIV:
                    code = "ExpressionRuntime.AvgDiv(" + doubleCode(p1, db, q, true) + ", " + doubleCode(p2, db, q, true) + ")";
                    break;
                case FuncOp_2P.OBJECT_ID:
                    // the object's name when the table exists, else NULL
                    {
                        if (!p1.isNonNullStringConst())
                            return "((String)null)";
                        bool exists = db != null && db.getTable(p1.getStringConst()) != null;
                        return exists ? csString(p1.getStringConst()) : "((String)null)";
                    }
                case FuncOp_2P.LASTCHILD:
                case FuncOp_2P.LASTPRICE:
                case FuncOp_2P.LASTPRICEWITHZEROES:
                    // the value itself; the query is rewritten around it (BalanceV2Helper)
                    return castCode(p1, expData, db, q);
                default:
                    throw new Exception("Function " + f2.ToString() + " can not be used in a query.");
            }
            return "((" + rt + ")(" + code + "))";
        }

        // ---------------------------------------------------------------- three parameter functions

        private string getFunc3PCode(InMemoryDatabase db, InMemoryQuery q)
        {
            string rt = expData.getDataTypeCS();
            string code;
            switch (f3)
            {
                case FuncOp_3P.DATESERIAL:
                    if (expData.isNullableType())
                        code = "(((int?)(" + p1.getCodeFragment(db, q, false) + ")).HasValue && ((int?)(" + p2.getCodeFragment(db, q, false) + ")).HasValue && ((int?)(" + p3.getCodeFragment(db, q, false) + ")).HasValue ? "
                            + "(double?)ExpressionRuntime.DateSerial((int)(" + p1.getCodeFragment(db, q, false) + "), (int)(" + p2.getCodeFragment(db, q, false) + "), (int)(" + p3.getCodeFragment(db, q, false) + ")) : null)";
                    else
                        code = "ExpressionRuntime.DateSerial((int)(" + p1.getCodeFragment(db, q, false) + "), (int)(" + p2.getCodeFragment(db, q, false) + "), (int)(" + p3.getCodeFragment(db, q, false) + "))";
                    break;
                case FuncOp_3P.DATEADD:
                    {
                        bool nullable = expData.isNullableType();
                        code = "ExpressionRuntime.DateAdd(" + stringCode(p1, db, q) + ", " + doubleCode(p2, db, q, nullable) + ", " + doubleCode(p3, db, q, nullable) + ")";
                        break;
                    }
                case FuncOp_3P.DATEDIFF:
                    {
                        bool nullable = expData.isNullableType();
                        code = "ExpressionRuntime.DateDiff(" + stringCode(p1, db, q) + ", " + doubleCode(p2, db, q, nullable) + ", " + doubleCode(p3, db, q, nullable) + ")";
                        break;
                    }
                case FuncOp_3P.REPLACE:
                    return "FuncOp_3p_Extensions.ReplaceIRDB(" + stringCode(p1, db, q) + ", " + stringCode(p2, db, q) + ", " + stringCode(p3, db, q) + ")";
                case FuncOp_3P.SUBSTRING:
                    return "FuncOp_3p_Extensions.SubstringIRDB(" + stringCode(p1, db, q) + ", " + castCode(p2, ExpData.INT_NULL, db, q) + ", " + castCode(p3, ExpData.INT_NULL, db, q) + ")";
                case FuncOp_3P.REMOVE:
                    return "FuncOp_3p_Extensions.RemoveIRDB(" + stringCode(p1, db, q) + ", " + castCode(p2, ExpData.INT_NULL, db, q) + ", " + castCode(p3, ExpData.INT_NULL, db, q) + ")";
                case FuncOp_3P.INSERT:
                    return "FuncOp_3p_Extensions.InsertIRDB(" + stringCode(p1, db, q) + ", " + castCode(p2, ExpData.INT_NULL, db, q) + ", " + stringCode(p3, db, q) + ")";
                case FuncOp_3P.STRINGSPLIT:
                    return "FuncOp_3p_Extensions.StringSplit(" + stringCode(p1, db, q) + ", " + stringCode(p2, db, q) + ", " + castCode(p3, ExpData.INT_NULL, db, q) + ")";
                case FuncOp_3P.CHARINDEX:
                case FuncOp_3P.CHARINDEXSTD:
                    // CHARINDEX takes ( string, search ) unless the SQL standard order is configured (as the 2 parameter form)
                    if (f3 == FuncOp_3P.CHARINDEX && !DBConfig.useSQLStandardForCharIndex)
                        code = "FuncOp_3p_Extensions.CharIndexIRDB(" + stringCode(p2, db, q) + ", " + stringCode(p1, db, q) + ", " + castCode(p3, ExpData.INT_NULL, db, q) + ")";
                    else
                        code = "FuncOp_3p_Extensions.CharIndexIRDB(" + stringCode(p1, db, q) + ", " + stringCode(p2, db, q) + ", " + castCode(p3, ExpData.INT_NULL, db, q) + ")";
                    break;
                case FuncOp_3P.CONTAINS_SEQ:
                    code = "FuncOp_3p_Extensions.Contains_SeqIRDB(" + stringCode(p1, db, q) + ", " + stringCode(p2, db, q) + ", " + stringCode(p3, db, q) + ")";
                    break;
                case FuncOp_3P.VECTOR_DISTANCE:
                    code = "ExpressionRuntime.VectorDistance(" + stringCode(p1, db, q) + ", " + vectorCode(p2, db, q) + ", " + vectorCode(p3, db, q) + ")";
                    break;
                case FuncOp_3P.COLUMNEXISTS:
                    // the value of the column (its datatype is the one of the second parameter)
                    return castCode(p2, expData, db, q);
                case FuncOp_3P.BALORIG:
                case FuncOp_3P.BALANCE:
                case FuncOp_3P.BALANCEWITHZEROES:
                case FuncOp_3P.OPENBAL:
                case FuncOp_3P.OPENBALWITHZEROES:
                case FuncOp_3P.TIMESHIFT:
                    // the amount; the balance query is rewritten around it (refactorBalanceQuery)
                    if (p1.expData.isNullableType())
                        return "((" + rt + ")((" + p1.getCodeFragment(db, q, false) + ") ?? 0))";
                    return castCode(p1, expData, db, q);
                default:
                    throw new Exception("Function " + f3.ToString() + " can not be used in a query.");
            }
            return "((" + rt + ")(" + code + "))";
        }
    }
}
