/*
 * Turns an expression tree back into SQL text by switching on the node's kind. ToString prints
 * constants as literals and hands comparisons, one- and two-parameter functions and lists to
 * private helpers, which call back into ToString for each child. A null child prints as NULL
 * through str, and lists are joined with " , ". The output is a flat token stream with spaces
 * around every bracket and comma. getGroupByHavingString prints the GROUP BY / HAVING tail kept on
 * an aggregate's expression, separately from ToString.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace irdb
{
    /// <summary>
    /// Printing: ToString gives SQL that the grammar parses back into the same expression
    /// (queries are re-run from their text by SetStatement, InsertStatement, views...).
    /// </summary>
    public partial class Expression
    {
        public override string ToString()
        {
            switch (op)
            {
                case ExpOp.NULL:
                    return "NULL";
                case ExpOp.STRINGCONST:
                    // Strings go through quote, so an embedded apostrophe is doubled: it's prints
                    // as 'it''s'. A null string prints as an unquoted NULL.
                    return quote(stringConst);
                case ExpOp.INTCONST:
                    return intConst.ToString(CultureInfo.InvariantCulture);
                case ExpOp.LONGCONST:
                    return longConst.ToString(CultureInfo.InvariantCulture);
                case ExpOp.REALCONST:
                    // Real constants pass through realToString so that a whole-valued double still
                    // shows a decimal point.
                    return realToString(realConst);
                case ExpOp.DECIMALCONST:
                    return decimalConst.ToString(CultureInfo.InvariantCulture);
                case ExpOp.BOOLCONST:
                    return boolConst ? "TRUE" : "FALSE";
                case ExpOp.DATECONST:
                    // Dates print as a quoted literal cast to DATETIME, with milliseconds. The
                    // invariant culture keeps the text the same whatever the machine's regional
                    // settings.
                    return "CAST ( " + quote(dateConst.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture)) + " AS DATETIME )";
                case ExpOp.GUIDCONST:
                    return "CAST ( " + quote(guidConst.ToString()) + " AS UNIQUEIDENTIFIER )";
                case ExpOp.VECTOR_FLOAT_CONST:
                    // A vector node without a value prints as NULL rather than as a cast of
                    // nothing.
                    if (vectorFloatConst == null)
                        return "NULL";
                    return "CAST ( " + quote(vectorFloatConst.ToString()) + " AS VECTOR )";
                case ExpOp.QUERY_PARAM_CONST:
                    // An unfilled parameter prints as the ? placeholder; once its string is set,
                    // it prints as that quoted string.
                    if (stringConst == null)
                        return "?";
                    return quote(stringConst);
                case ExpOp.DBFIELD:
                    return queryField == null ? "NULL" : queryField.ToString();
                case ExpOp.SELECT_ALL:
                    if (selectAllAlias == null)
                        return "*";
                    return selectAllAlias + ".*";
                case ExpOp.VARIABLE:
                    return variableName;
                case ExpOp.PLUS:
                case ExpOp.MINUS:
                case ExpOp.MULT:
                case ExpOp.DIV:
                case ExpOp.MOD:
                    // Arithmetic is always wrapped in brackets, so a nested operation keeps its
                    // grouping when the text is parsed again, whatever the operators' precedence.
                    return "( " + str(p1) + " " + arithmeticSymbol() + " " + str(p2) + " )";
                case ExpOp.FUNC_1P:
                    return func1PToString();
                case ExpOp.FUNC_2P:
                    return func2PToString();
                case ExpOp.FUNC_3P:
                    // Only DATEADD and DATEDIFF print their first parameter as a bare date-part
                    // keyword. Every other three-parameter function prints it as an ordinary
                    // expression, quoted when it is a string.
                    return f3.ToString() + " ( " + datePartString(p1, f3 == FuncOp_3P.DATEADD || f3 == FuncOp_3P.DATEDIFF) + " , " + str(p2) + " , " + str(p3) + " )";
                case ExpOp.FUNC_NP:
                    return fn.ToString() + " ( " + listToString(p2_list) + " )";
                case ExpOp.LIST:
                    return listToString(p2_list);
                case ExpOp.COMP:
                    return compToString();
                case ExpOp.CASE:
                    // Only a single WHEN ... THEN ... ELSE is printed; a missing condition leaves
                    // nothing between WHEN and THEN.
                    return "CASE WHEN " + (where == null ? "" : where.ToString()) + " THEN " + str(p1) + " ELSE " + str(p2) + " END";
                case ExpOp.AGG_EXP:
                    return aggExpression == null ? "NULL" : aggExpression.ToString();
                case ExpOp.SUBQUERY:
                    // A missing subquery prints as empty brackets, "(  )".
                    return "( " + (subquery == null ? "" : subquery.ToString()) + " )";
                case ExpOp.IN_SUBQUERY:
                    return str(p1) + (inNot ? " NOT IN ( " : " IN ( ") + (inSubquery == null ? "" : inSubquery.ToString()) + " )";
                case ExpOp.SCALAR_FUNCTION:
                    if (functionCall == null)
                        return "NULL";
                    return functionCall.functionName + " ( " + listToString(functionCall.functionParameters) + " )";
            }
            // Any op that no case above handles prints as an empty string.
            return "";
        }

        /// <summary>
        /// The GROUP BY ... HAVING ... of an aggregate's expression, null when there is none.
        /// </summary>
        public string getGroupByHavingString()
        {
            // Returns null, not an empty string, when the node has neither a non-empty GROUP BY
            // nor a HAVING.
            if (!isGroupByHavingExp())
                return null;
            StringBuilder sb = new StringBuilder();
            if (groupBy != null && groupBy.Count > 0)
            {
                sb.Append("GROUP BY ");
                sb.Append(listToString(groupBy));
            }
            if (having != null)
            {
                if (sb.Length > 0)
                    sb.Append(" ");
                sb.Append("HAVING ");
                sb.Append(having.ToString());
            }
            return sb.ToString();
        }

        public string getExpCompString()
        {
            switch (comp)
            {
                case ExpComp.EQ: return "=";
                case ExpComp.NEQ: return "<>";
                case ExpComp.LT: return "<";
                case ExpComp.LTE: return "<=";
                case ExpComp.GT: return ">";
                case ExpComp.GTE: return ">=";
                case ExpComp.LIKE: return "LIKE";
            }
            // Any comparison kind not listed above falls back to "=".
            return "=";
        }

        private string compToString()
        {
            // Equality tests against a NULL constant become IS NULL / IS NOT NULL: x = NULL prints
            // "x IS NULL" and NULL <> x prints "x IS NOT NULL". p2 is checked first, so NULL =
            // NULL prints "NULL IS NULL". Other comparisons with NULL, such as <, keep the plain
            // form.
            if (p2 != null && p2.op == ExpOp.NULL && (comp == ExpComp.EQ || comp == ExpComp.NEQ))
                return str(p1) + (comp == ExpComp.EQ ? " IS NULL" : " IS NOT NULL");
            if (p1 != null && p1.op == ExpOp.NULL && (comp == ExpComp.EQ || comp == ExpComp.NEQ))
                return str(p2) + (comp == ExpComp.EQ ? " IS NULL" : " IS NOT NULL");
            return str(p1) + " " + getExpCompString() + " " + str(p2);
        }

        private static string str(Expression e)
        {
            return e == null ? "NULL" : e.ToString();
        }

        private static string quote(string s)
        {
            if (s == null)
                return "NULL";
            return "'" + s.Replace("'", "''") + "'";
        }

        private static string realToString(double d)
        {
            string s = d.ToString("R", CultureInfo.InvariantCulture);
            if (s.IndexOf('.') < 0 && s.IndexOf('E') < 0 && s.IndexOf('N') < 0 && s.IndexOf('I') < 0)
                s = s + ".0";
            return s;
        }

        private static string listToString(List<Expression> list)
        {
            // A null list prints as nothing, so a FUNC_NP node without parameters prints as "NAME
            // (  )".
            if (list == null)
                return "";
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < list.Count; i++)
            {
                if (i > 0)
                    sb.Append(" , ");
                sb.Append(str(list[i]));
            }
            return sb.ToString();
        }

        // the date part of DATEPART/DATEADD/DATEDIFF is a keyword (dd, mm, yyyy ...), not a string
        private static string datePartString(Expression e, bool isDatePart)
        {
            // Only a non-null string constant is unwrapped: DATEPART with p1 'dd' prints DATEPART
            // ( dd , x ) rather than DATEPART ( 'dd' , x ). Any other node prints as usual.
            if (isDatePart && e != null && e.op == ExpOp.STRINGCONST && e.stringConst != null)
                return e.stringConst;
            return str(e);
        }

        private string func1PToString()
        {
            // The parameter is printed once and reused by every branch below.
            string p = str(p1);
            switch (f1)
            {
                case FuncOp_1P.UNARY_MINUS:
                    // Unary minus is bracketed like binary arithmetic, so its operand stays
                    // explicit when nested.
                    return "( - " + p + " )";
                case FuncOp_1P._INDEX:
                    return "_INDEX ( " + p + " )";
                case FuncOp_1P.MATH_SIN: return "SIN ( " + p + " )";
                case FuncOp_1P.MATH_COS: return "COS ( " + p + " )";
                case FuncOp_1P.MATH_TAN: return "TAN ( " + p + " )";
                case FuncOp_1P.MATH_ARCSIN: return "ASIN ( " + p + " )";
                case FuncOp_1P.MATH_ARCCOS: return "ACOS ( " + p + " )";
                case FuncOp_1P.MATH_ARCTAN: return "ATAN ( " + p + " )";
                case FuncOp_1P.MATH_LOG: return "LOG ( " + p + " )";
                case FuncOp_1P.MATH_SQRT: return "SQRT ( " + p + " )";
                case FuncOp_1P.MATH_CEIL: return "CEILING ( " + p + " )";
                case FuncOp_1P.MATH_FLOOR: return "FLOOR ( " + p + " )";
                case FuncOp_1P.MATH_EXP: return "EXP ( " + p + " )";
                // The SAFECAST members print their SQL type names rather than their enum names.
                case FuncOp_1P.SAFECAST_AS_BOOL: return "SAFECAST ( " + p + " AS BIT )";
                case FuncOp_1P.SAFECAST_AS_BYTE: return "SAFECAST ( " + p + " AS TINYINT )";
                case FuncOp_1P.SAFECAST_AS_SHORT: return "SAFECAST ( " + p + " AS SMALLINT )";
                case FuncOp_1P.SAFECAST_AS_INT: return "SAFECAST ( " + p + " AS INT )";
                case FuncOp_1P.SAFECAST_AS_LONG: return "SAFECAST ( " + p + " AS BIGINT )";
                case FuncOp_1P.SAFECAST_AS_SINGLE: return "SAFECAST ( " + p + " AS REAL )";
                case FuncOp_1P.SAFECAST_AS_DOUBLE: return "SAFECAST ( " + p + " AS FLOAT )";
                case FuncOp_1P.SAFECAST_AS_DECIMAL: return "SAFECAST ( " + p + " AS DECIMAL )";
                case FuncOp_1P.SAFECAST_AS_STR: return "SAFECAST ( " + p + " AS VARCHAR )";
                case FuncOp_1P.SAFECAST_AS_DATE: return "SAFECAST ( " + p + " AS DATETIME )";
                case FuncOp_1P.SAFECAST_AS_UNIQUEIDENTIFIER: return "SAFECAST ( " + p + " AS UNIQUEIDENTIFIER )";
                case FuncOp_1P.SAFECAST_AS_VECTOR: return "SAFECAST ( " + p + " AS VECTOR )";
                default:
                    // the remaining members are spelt as the grammar's function keywords
                    return f1.ToString() + " ( " + p + " )";
            }
        }

        private string func2PToString()
        {
            switch (f2)
            {
                // AND and OR are bracketed so chains keep their grouping: (a AND b) OR c prints as
                // ( ( a AND b ) OR c ).
                case FuncOp_2P.AND:
                    return "( " + str(p1) + " AND " + str(p2) + " )";
                case FuncOp_2P.OR:
                    return "( " + str(p1) + " OR " + str(p2) + " )";
                // POW is spelt POWER in the printed SQL.
                case FuncOp_2P.POW:
                    return "POWER ( " + str(p1) + " , " + str(p2) + " )";
                case FuncOp_2P.DATEPART:
                    return "DATEPART ( " + datePartString(p1, true) + " , " + str(p2) + " )";
                default:
                    // Every other two-parameter function prints as its enum name followed by both
                    // parameters.
                    return f2.ToString() + " ( " + str(p1) + " , " + str(p2) + " )";
            }
        }
    }
}
