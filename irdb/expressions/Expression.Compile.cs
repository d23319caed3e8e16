/*
 * Prepares an expression tree for code generation: it types each node, finds the database fields
 * it reads, substitutes values into it and rewrites it for the query compiler. compileExpData
 * types nodes bottom-up and returns error text, "" meaning success, instead of throwing. A ? takes
 * its type from the other operand or from the function's rule for its value, and a string or
 * integer constant in a comparison is rewritten to the compared type. Variables must be replaced
 * by substituteVars before typing, because a VARIABLE node still present is an error, and
 * substituteParams fills the ? values that the function typing reads. Scalar subqueries become
 * constants in compileSubqueries, correlated ones become a LEFT JOIN added to the outer query, and
 * IN subqueries run in compileInSubQueries. The aggregate passes collect the distinct aggregates
 * of a query and rewrite an expression to read the first step's _aggN columns.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;

namespace irdb
{
    /// <summary>
    /// Semantic work on the tree before code generation: datatypes (compileExpData), the database
    /// fields used (compileExpFields ...), substitution of variables, parameters, views, subqueries,
    /// aggregates and fields, and the rewrites the query compiler asks for.
    /// </summary>
    public partial class Expression
    {
        // ---------------------------------------------------------------- datatypes

        public string compileExpData(InMemoryDatabase db, InMemoryQuery q)
        {
            // Entry point that starts with isInNot false; the cases in this file only pass the
            // flag down unchanged, except that where conditions are always compiled with false.
            return compileExpData(db, q, false);
        }

        /// <summary>
        /// Works out expData for this node and its children; returns an error text ("" = ok).
        /// isInNot: the expression sits below a NOT, so comparisons need three valued logic.
        /// </summary>
        public string compileExpData(InMemoryDatabase db, InMemoryQuery q, bool isInNot)
        {
            string err;
            // A CASE compiles its own where, its condition, in compileCaseExpData, so it is left
            // out here to avoid compiling it twice. For every other op, where is the filter of an
            // aggregate and is compiled with isInNot false whatever the caller's flag.
            if (op != ExpOp.CASE && where != null)
            {
                // the WHERE of an aggregate's expression ( COUNT ( DISTINCT x WHERE cond ) )
                err = where.compileExpData(db, q, false);
                // An error in the filter returns before the node's own type is set, so expData
                // keeps whatever value it had.
                if (err.Length > 0)
                    return err;
            }
            // Each case sets expData and returns "" on success; each constant op maps to exactly
            // one datatype.
            switch (op)
            {
                case ExpOp.NULL:
                    expData = ExpData.NULL;
                    return "";
                case ExpOp.STRINGCONST:
                    expData = ExpData.STRING;
                    return "";
                case ExpOp.INTCONST:
                    expData = ExpData.INT;
                    return "";
                case ExpOp.LONGCONST:
                    expData = ExpData.LONG;
                    return "";
                case ExpOp.REALCONST:
                    expData = ExpData.DOUBLE;
                    return "";
                case ExpOp.DECIMALCONST:
                    expData = ExpData.DECIMAL;
                    return "";
                case ExpOp.BOOLCONST:
                    expData = ExpData.BOOLEAN;
                    return "";
                case ExpOp.DATECONST:
                    expData = ExpData.DATE;
                    return "";
                case ExpOp.GUIDCONST:
                    expData = ExpData.GUID;
                    return "";
                case ExpOp.VECTOR_FLOAT_CONST:
                    expData = ExpData.VECTOR_FLOAT;
                    return "";
                // A ? stays PARAM_CONST until the parent node calls resolveParam. A type set by an
                // earlier pass (anything but UNDEF or NULL) is kept, so compiling the tree a
                // second time does not undo the resolution.
                case ExpOp.QUERY_PARAM_CONST:
                    // typed by the node using it (resolveParam)
                    if (expData == ExpData.UNDEF || expData == ExpData.NULL)
                        expData = ExpData.PARAM_CONST;
                    return "";
                // substituteVars turns every declared variable into a constant through setAtConst,
                // so a VARIABLE node that is still here was not found in the variables.
                case ExpOp.VARIABLE:
                    return "Variable " + variableName + " is not declared.";
                case ExpOp.SELECT_ALL:
                    return "* can not be used in an expression.";
                case ExpOp.SCALAR_FUNCTION:
                    return compileScalarFunctionExpData(db, q, isInNot);
                case ExpOp.DBFIELD:
                    return compileDBFieldExpData(db, q, isInNot);
                // All five arithmetic ops share one routine; op only decides the symbol in error
                // texts and which date combinations are accepted.
                case ExpOp.PLUS:
                case ExpOp.MINUS:
                case ExpOp.MULT:
                case ExpOp.DIV:
                case ExpOp.MOD:
                    return compileArithmeticExpData(db, q, isInNot);
                case ExpOp.FUNC_1P:
                    return compileFunc1PExpData(db, q, isInNot);
                case ExpOp.FUNC_2P:
                    return compileFunc2PExpData(db, q, isInNot);
                case ExpOp.FUNC_3P:
                    return compileFunc3PExpData(db, q, isInNot);
                // An N-parameter function types itself from the whole list. UNDEF without an error
                // text means the list did not fit the function, and it is reported as invalid
                // parameters.
                case ExpOp.FUNC_NP:
                    expData = fn.compileExpData(db, q, p2_list, out err);
                    if (err.Length > 0)
                        return err;
                    if (expData == ExpData.UNDEF)
                        return "Invalid parameters to " + fn.ToString();
                    return "";
                case ExpOp.COMP:
                    return compileCompExpData(db, q, isInNot);
                case ExpOp.CASE:
                    return compileCaseExpData(db, q, isInNot);
                // The aggregate types itself from its inner expression, and the node takes over
                // the type that aggExpression reports.
                case ExpOp.AGG_EXP:
                    if (aggExpression == null)
                        return "Missing aggregate expression";
                    err = aggExpression.compileExpData(db, q);
                    if (err.Length > 0)
                        return err;
                    expData = aggExpression.expdata;
                    // SUM, MIN and MAX over a group with no rows give NULL, so their type becomes
                    // nullable even over a non-nullable column; the other aggregate ops keep the
                    // reported type as it is.
                    if (aggExpression.op == AggOp.SUM || aggExpression.op == AggOp.MIN || aggExpression.op == AggOp.MAX)
                    {
                        // an empty group gives NULL
                        expData = expData.constructDatatype(true);
                    }
                    return "";
                // compileSubqueries replaces a scalar subquery by its value or by a join field, so
                // a SUBQUERY node reaching typing has not gone through that step.
                case ExpOp.SUBQUERY:
                    return "Subquery " + ToString() + " has not been evaluated.";
                // Only the left operand is typed here. The column of the subquery gets its value
                // type later from the result, in compileInSubQueries. A ? on the left has no type
                // to copy, so it becomes STRING.
                case ExpOp.IN_SUBQUERY:
                    if (p1 == null)
                        return "Missing expression before IN";
                    err = p1.compileExpData(db, q, isInNot);
                    if (err.Length > 0)
                        return err;
                    if (p1.expData == ExpData.PARAM_CONST)
                        p1.resolveParam(ExpData.STRING);
                    // Under a NOT, a left operand that requires null logic can make the test
                    // unknown, so BOOLEAN_NULL keeps three-valued logic; every other case gives
                    // plain BOOLEAN.
                    expData = (isInNot && p1.expData.requiresBoolNullLogic()) ? ExpData.BOOLEAN_NULL : ExpData.BOOLEAN;
                    return "";
                // Each member of a list is typed with the caller's flag. The list has no scalar
                // type of its own and is marked COMPOUND, which resolveParam maps to STRING for a
                // ? typed from it.
                case ExpOp.LIST:
                    if (p2_list != null)
                    {
                        foreach (Expression e in p2_list)
                        {
                            err = e.compileExpData(db, q, isInNot);
                            if (err.Length > 0)
                                return err;
                        }
                    }
                    expData = ExpData.COMPOUND;
                    return "";
            }
            // Reached only for an op that no case handles; the caller treats it like any other
            // error text.
            return "Unknown expression " + op.ToString();
        }

        // a '?' takes the type the surrounding node needs
        private void resolveParam(ExpData target)
        {
            // Only a ? node changes, so a caller may call this after checking expData alone; it
            // does nothing on any other op.
            if (op != ExpOp.QUERY_PARAM_CONST)
                return;
            // Targets that are not real column types fall back to STRING. For example, in ? + ?
            // both sides are PARAM_CONST: p1 resolves from PARAM_CONST to STRING, then p2 copies
            // STRING from p1, and the arithmetic rules make the sum a STRING.
            if (target == ExpData.UNDEF || target == ExpData.NULL || target == ExpData.PARAM_CONST || target == ExpData.COMPOUND)
                target = ExpData.STRING;
            // A ? always gets the non-nullable form of the target: a ? compared with a nullable
            // INT column becomes INT.
            expData = target.removeNullableType();
        }

        /// <summary>
        /// Types a field reference. A field that stands for an expression (queryField.exp) takes
        /// that expression's type. Otherwise the column is looked up through q, and
        /// column.compileExpData receives the query table qt, so the type can depend on the table
        /// the column is read through.
        /// </summary>
        private string compileDBFieldExpData(InMemoryDatabase db, InMemoryQuery q, bool isInNot)
        {
            if (queryField == null)
                return "Missing field";
            if (queryField.exp != null)
            {
                string err = queryField.exp.compileExpData(db, q, isInNot);
                // The inner type is taken over before the error is checked. The error text is
                // still returned, so the caller stops on it.
                expData = queryField.exp.expData;
                return err;
            }
            // Without a query there are no tables to search, so a plain column reference cannot be
            // typed.
            if (q == null)
                return "Field " + queryField.ToString() + " can not be used here.";
            QueryTable qt;
            InMemoryColumnBase column;
            // An unaliased field is resolved only when the query reads exactly one table; with
            // several tables and no alias, qt stays null and the column is not found. Only tables
            // of type QueryTableType.TABLE are looked up in the database, and other table kinds
            // yield no column.
            if (q.queryDB.Count == 0)
            {
                // a query not run yet (the source query of a PIVOT): the column of the database table it reads
                qt = queryField.table_alias != null ? q.getQueryTableFromAlias(queryField.table_alias)
                    : (q.getTables().Count == 1 ? q.getTables()[0] : null);
                InMemoryTable table = (qt != null && qt.getQueryTableType() == QueryTableType.TABLE) ? db.getTable(qt.getTableName()) : null;
                column = table?.getColumn(queryField.field);
            }
            else
                column = q.getColumn(queryField, out qt, true);
            // Covers both paths: an unknown alias, a column that the table lacks, or an ambiguous
            // unaliased field on the PIVOT path.
            if (column == null)
                return "Could not find column " + queryField.ToString();
            // The column decides the datatype itself, given the query table it is read through.
            expData = column.compileExpData(qt);
            return "";
        }

        /// <summary>
        /// Types p1, p2 and p3 in that order and skips the missing ones. It stops at the first
        /// error, so the operands after it stay untyped.
        /// </summary>
        private string compileChildren(InMemoryDatabase db, InMemoryQuery q, bool isInNot)
        {
            foreach (Expression e in new Expression[] { p1, p2, p3 })
            {
                if (e == null)
                    continue;
                string err = e.compileExpData(db, q, isInNot);
                if (err.Length > 0)
                    return err;
            }
            return "";
        }

        /// <summary>
        /// Rules, in order: both sides NULL gives NULL; one NULL side takes the other side's type
        /// made nullable; two numerics combine; + joins two strings; date ± number, number + date
        /// and date − date are allowed; anything else is an error and leaves expData UNDEF.
        /// </summary>
        private string compileArithmeticExpData(InMemoryDatabase db, InMemoryQuery q, bool isInNot)
        {
            if (p1 == null || p2 == null)
                return "Missing operand in " + ToString();
            string err = compileChildren(db, q, isInNot);
            if (err.Length > 0)
                return err;
            // Each ? copies the type of the other operand, p1 first. Because p2 is checked after
            // p1 has been resolved, ? * 2.5 makes the ? a DOUBLE and 2.5 * ? does the same.
            if (p1.expData == ExpData.PARAM_CONST)
                p1.resolveParam(p2.expData);
            if (p2.expData == ExpData.PARAM_CONST)
                p2.resolveParam(p1.expData);
            ExpData t1 = p1.expData;
            ExpData t2 = p2.expData;

            if (t1 == ExpData.NULL && t2 == ExpData.NULL)
            {
                expData = ExpData.NULL;
                return "";
            }
            // For NULL + 5, t1 becomes the nullable form of INT, so the result is a nullable
            // numeric instead of the untyped NULL.
            if (t1 == ExpData.NULL)
                t1 = t2.constructDatatype(true);
            if (t2 == ExpData.NULL)
                t2 = t1.constructDatatype(true);

            // Numerics are checked first, so DIV, MOD and MULT on numbers end here just like PLUS
            // and MINUS; combineNumericType decides the result type.
            if (t1.IsNumeric() && t2.IsNumeric())
            {
                expData = t1.combineNumericType(t2);
                return "";
            }
            // Concatenation matches only when both sides are exactly ExpData.STRING. A string with
            // any other type falls through to the error.
            if (op == ExpOp.PLUS && t1 == ExpData.STRING && t2 == ExpData.STRING)
            {
                expData = ExpData.STRING;
                return "";
            }
            // The date results below are rebuilt from DATE and DOUBLE, so nullability is collected
            // first and passed to constructDatatype; without it they would lose the flag of a
            // nullable side.
            bool nullable = t1.isNullableType() || t2.isNullableType();
            if (t1.IsDate() && t2.IsNumeric() && (op == ExpOp.PLUS || op == ExpOp.MINUS))
            {
                expData = ExpData.DATE.constructDatatype(nullable);
                return "";
            }
            if (t1.IsNumeric() && t2.IsDate() && op == ExpOp.PLUS)
            {
                expData = ExpData.DATE.constructDatatype(nullable);
                return "";
            }
            // Only MINUS takes two dates, and the difference is a DOUBLE; date + date is an error.
            if (t1.IsDate() && t2.IsDate() && op == ExpOp.MINUS)
            {
                expData = ExpData.DOUBLE.constructDatatype(nullable);
                return "";
            }
            // UNDEF marks the node as untyped for any caller that reads expData despite the error.
            expData = ExpData.UNDEF;
            return "Operator " + arithmeticSymbol() + " can not be applied to " + p1.expData.ToString() + " and " + p2.expData.ToString() + " in " + ToString();
        }

        /// <summary>
        /// Used only for error texts; it returns "" for any op that is not arithmetic.
        /// </summary>
        private string arithmeticSymbol()
        {
            switch (op)
            {
                case ExpOp.PLUS: return "+";
                case ExpOp.MINUS: return "-";
                case ExpOp.MULT: return "*";
                case ExpOp.DIV: return "/";
                case ExpOp.MOD: return "%";
            }
            return "";
        }

        /// <summary>
        /// Types a one-parameter function. A ? argument is typed by the function's rule for the
        /// value text in stringConst, which substituteParams fills, so parameters must be
        /// substituted before this pass. The argument type is then validated, and the function maps
        /// it to its result type; p1 itself is passed so the function can inspect the argument.
        /// </summary>
        private string compileFunc1PExpData(InMemoryDatabase db, InMemoryQuery q, bool isInNot)
        {
            if (p1 == null)
                return "Missing parameter to " + f1.ToString();
            string err = p1.compileExpData(db, q, isInNot);
            if (err.Length > 0)
                return err;
            if (p1.expData == ExpData.PARAM_CONST)
                p1.resolveParam(f1.determineDataType(p1.stringConst));
            // Validation uses the type after ? resolution, so a ? whose value text leads to an
            // unaccepted type is rejected here.
            if (!f1.IsValidParamType(p1.expData))
                return "Invalid parameter " + p1.ToString() + " of type " + p1.expData.ToString() + " to function " + f1.ToString();
            expData = f1.compileExpData(p1.expData, p1);
            if (expData == ExpData.UNDEF)
                return "Could not determine the datatype of " + ToString();
            return "";
        }

        /// <summary>
        /// Same flow as the one-parameter case, with one type rule per parameter position:
        /// determineDatatypeCol1 for p1 and determineDatatypeCol2 for p2, each applied to the ?
        /// value text.
        /// </summary>
        private string compileFunc2PExpData(InMemoryDatabase db, InMemoryQuery q, bool isInNot)
        {
            if (p1 == null || p2 == null)
                return "Missing parameter to " + f2.ToString();
            string err = compileChildren(db, q, isInNot);
            if (err.Length > 0)
                return err;
            // Each ? is resolved from its own position rule, not from the other operand as in
            // arithmetic and comparisons.
            if (p1.expData == ExpData.PARAM_CONST)
                p1.resolveParam(f2.determineDatatypeCol1(p1.stringConst));
            if (p2.expData == ExpData.PARAM_CONST)
                p2.resolveParam(f2.determineDatatypeCol2(p2.stringConst));
            if (!f2.IsValidParamType(p1.expData, p2.expData))
                return "Invalid parameters " + p1.ToString() + " ( " + p1.expData.ToString() + " ) , " + p2.ToString() + " ( " + p2.expData.ToString() + " ) to function " + f2.ToString();
            expData = f2.compileExpData(p1.expData, p2.expData, p1);
            if (expData == ExpData.UNDEF)
                return "Could not determine the datatype of " + ToString();
            return "";
        }

        /// <summary>
        /// Same flow for three parameters. compileChildren stops at the first failing operand, so
        /// the parameters after it stay untyped.
        /// </summary>
        private string compileFunc3PExpData(InMemoryDatabase db, InMemoryQuery q, bool isInNot)
        {
            if (p1 == null || p2 == null || p3 == null)
                return "Missing parameter to " + f3.ToString();
            string err = compileChildren(db, q, isInNot);
            if (err.Length > 0)
                return err;
            if (p1.expData == ExpData.PARAM_CONST)
                p1.resolveParam(f3.determineDatatypeCol1(p1.stringConst));
            if (p2.expData == ExpData.PARAM_CONST)
                p2.resolveParam(f3.determineDatatypeCol2(p2.stringConst));
            if (p3.expData == ExpData.PARAM_CONST)
                p3.resolveParam(f3.determineDatatypeCol3(p3.stringConst));
            // This message lists only the three types, not the parameter texts as the
            // two-parameter message does.
            if (!f3.IsValidParamType(p1.expData, p2.expData, p3.expData))
                return "Invalid parameters " + p1.expData.ToString() + " , " + p2.expData.ToString() + " , " + p3.expData.ToString() + " to function " + f3.ToString();
            expData = f3.compileExpData(p1.expData, p2.expData, p3.expData);
            if (expData == ExpData.UNDEF)
                return "Could not determine the datatype of " + ToString();
            return "";
        }

        /// <summary>
        /// Types a comparison. After the ? operands are resolved, LIKE only needs a string (or
        /// NULL) pattern and a left side that is not a byte array or a vector. Every other
        /// comparison first rewrites the constants on either side to the other side's type, then
        /// checks the pair, then picks BOOLEAN or BOOLEAN_NULL through getWhereType.
        /// </summary>
        private string compileCompExpData(InMemoryDatabase db, InMemoryQuery q, bool isInNot)
        {
            if (p1 == null || p2 == null)
                return "Missing operand in comparison " + ToString();
            string err = compileChildren(db, q, isInNot);
            if (err.Length > 0)
                return err;
            if (p1.expData == ExpData.PARAM_CONST)
                p1.resolveParam(p2.expData);
            if (p2.expData == ExpData.PARAM_CONST)
                p2.resolveParam(p1.expData);

            // LIKE skips the constant conversion, so in date_col LIKE '2020%' the pattern stays a
            // string.
            if (comp == ExpComp.LIKE)
            {
                if (p2.expData != ExpData.STRING && p2.expData != ExpData.NULL)
                    return "The pattern of LIKE needs to be a string: " + p2.ToString();
                if (p1.expData == ExpData.BYTE_ARRAY || p1.expData == ExpData.VECTOR_FLOAT)
                    return "LIKE can not be applied to " + p1.ToString();
                expData = p1.expData.getWhereType(p2.expData, isInNot);
                return "";
            }
            // Both directions are tried, so a constant on the left converts as well as one on the
            // right. A constant that cannot be read as the other type is a compile error, not a
            // comparison that is false.
            err = convertConstantForComparison(p1, p2);
            if (err.Length > 0)
                return err;
            err = convertConstantForComparison(p2, p1);
            if (err.Length > 0)
                return err;

            // This runs after the conversion, so a date column compared with '2020-01-01' passes
            // as date against date; date_col = 'abc' has already failed in the conversion.
            if (!comparable(p1.expData, p2.expData))
                return "Can not compare " + p1.ToString() + " ( " + p1.expData.ToString() + " ) with " + p2.ToString() + " ( " + p2.expData.ToString() + " )";
            expData = p1.expData.getWhereType(p2.expData, isInNot);
            // When either side is the NULL literal, the type is forced to plain BOOLEAN after
            // getWhereType, overriding a BOOLEAN_NULL chosen under a NOT.
            if (p1.expData == ExpData.NULL || p2.expData == ExpData.NULL)
                expData = ExpData.BOOLEAN;   // IS [NOT] NULL is never unknown
            return "";
        }

        /// <summary>
        /// The type pairs that comparisons accept; a NULL literal on either side always passes.
        /// Strings compare only with strings and vectors only with vectors, after string constants
        /// have already been converted to the other side's type.
        /// </summary>
        private static bool comparable(ExpData t1, ExpData t2)
        {
            if (t1 == ExpData.NULL || t2 == ExpData.NULL)
                return true;
            if (t1.IsNumeric() && t2.IsNumeric())
                return true;
            if (t1.IsDate() && t2.IsDate())
                return true;
            // dates are OLE dates: they compare with numbers
            if ((t1.IsDate() && t2.IsNumeric()) || (t1.IsNumeric() && t2.IsDate()))
                return true;
            if (t1.isBooleanType() && t2.isBooleanType())
                return true;
            if (t1.IsGuid() && t2.IsGuid())
                return true;
            if (t1 == ExpData.STRING && t2 == ExpData.STRING)
                return true;
            if (t1 == ExpData.VECTOR_FLOAT && t2 == ExpData.VECTOR_FLOAT)
                return true;
            return false;
        }

        /// <summary>
        /// A string constant compared with a date, guid, number, boolean or vector is read as
        /// that type (date_col = '2020-01-01').
        /// </summary>
        private static string convertConstantForComparison(Expression field, Expression constant)
        {
            // flag = 1 / flag = 0
            if (field.expData.isBooleanType() && (constant.op == ExpOp.INTCONST || constant.op == ExpOp.LONGCONST))
            {
                // Any non-zero integer becomes true, so flag = 5 is read as flag = true and flag =
                // 0 as flag = false.
                constant.setBoolConst((constant.op == ExpOp.INTCONST ? constant.intConst : constant.longConst) != 0);
                return "";
            }
            // Only a non-null string constant is converted. Fields, ? nodes and other constants
            // are left for comparable to judge.
            if (constant.op != ExpOp.STRINGCONST || constant.stringConst == null)
                return "";
            // The switch uses the non-nullable form, so a nullable date column converts its
            // constant in the same way as a non-nullable one.
            ExpData target = field.expData.removeNullableType();
            string s = constant.stringConst;
            switch (target)
            {
                case ExpData.DATE:
                    {
                        DateTime d;
                        // Parsed with InMemoryDatabase.defaultCultureDate, so the accepted order
                        // of day and month follows that culture; text that does not parse is an
                        // error.
                        if (!DateTime.TryParse(s, InMemoryDatabase.defaultCultureDate, DateTimeStyles.None, out d))
                            return "Could not convert " + s + " to a date.";
                        constant.setDateConst(d);
                        return "";
                    }
                case ExpData.GUID:
                    {
                        Guid g;
                        // Guid.TryParse accepts the usual text forms, with or without braces and
                        // hyphens.
                        if (!Guid.TryParse(s, out g))
                            return "Could not parse " + s + " as a Guid";
                        constant.setGuidConst(g);
                        return "";
                    }
                case ExpData.BOOLEAN:
                    {
                        bool b;
                        // bool.TryParse accepts "true" and "false" in any letter case; "1" and "0"
                        // are taken as well, and any other text such as "yes" is an error.
                        if (bool.TryParse(s, out b))
                            constant.setBoolConst(b);
                        else if (s == "1" || s == "0")
                            constant.setBoolConst(s == "1");
                        else
                            return "Could not convert " + s + " to a boolean.";
                        return "";
                    }
                case ExpData.VECTOR_FLOAT:
                    {
                        bool ok;
                        VectorFloat v = VectorFloat.constructFromString(s, out ok);
                        if (!ok)
                            return "Could not convert " + s + " to a vector.";
                        constant.setVectorFloatConst(v);
                        return "";
                    }
                // Integer columns: a value in int range becomes an INTCONST and a larger one a
                // LONGCONST, so '3000000000' against an INT column gives a LONGCONST. Text with a
                // fraction such as '2.5' fails the integer parse and becomes a DECIMALCONST.
                case ExpData.BYTE:
                case ExpData.SHORT:
                case ExpData.INT:
                case ExpData.LONG:
                    {
                        long l;
                        if (long.TryParse(s, NumberStyles.Integer, InMemoryDatabase.defaultCulture, out l))
                        {
                            // The range check keeps small values as ints even when the column is
                            // LONG, so '7' against a LONG column becomes INTCONST 7.
                            if (l >= int.MinValue && l <= int.MaxValue)
                                constant.setIntConst((int)l);
                            else
                                constant.setLongConst(l);
                            return "";
                        }
                        decimal m;
                        if (decimal.TryParse(s, NumberStyles.Number, InMemoryDatabase.defaultCulture, out m))
                        {
                            constant.setDecimalConst(m);
                            return "";
                        }
                        return "Could not convert " + s + " to a number.";
                    }
                // Only DECIMAL columns try decimal first, which keeps the exact digits. SINGLE and
                // DOUBLE, and a DECIMAL text with an exponent such as '1e3' (rejected by
                // NumberStyles.Number), become a REALCONST through double.TryParse with
                // NumberStyles.Float, which allows exponents but not thousands separators.
                case ExpData.DECIMAL:
                case ExpData.SINGLE:
                case ExpData.DOUBLE:
                    {
                        decimal m;
                        if (target == ExpData.DECIMAL && decimal.TryParse(s, NumberStyles.Number, InMemoryDatabase.defaultCulture, out m))
                        {
                            constant.setDecimalConst(m);
                            return "";
                        }
                        double r;
                        if (double.TryParse(s, NumberStyles.Float, InMemoryDatabase.defaultCulture, out r))
                        {
                            constant.setRealConst(r);
                            return "";
                        }
                        return "Could not convert " + s + " to a number.";
                    }
            }
            // Other targets, such as string, byte array or a type that is not set, leave the
            // constant unchanged.
            return "";
        }

        /// <summary>
        /// Types CASE/IIF: where holds the condition, and p1 and p2 hold the two results. A missing
        /// result is filled with a NULL node first, so a CASE with only one result INT has the type
        /// nullable INT.
        /// </summary>
        private string compileCaseExpData(InMemoryDatabase db, InMemoryQuery q, bool isInNot)
        {
            string err;
            if (where != null)
            {
                // The condition is compiled with isInNot false whatever the caller's flag, while
                // the results take the caller's flag.
                err = where.compileExpData(db, q, false);
                if (err.Length > 0)
                    return err;
            }
            // The NULL nodes are written into the tree itself, so every later pass sees both
            // results of this CASE.
            if (p1 == null)
                p1 = nullExpression();
            if (p2 == null)
                p2 = nullExpression();
            err = compileChildren(db, q, isInNot);
            if (err.Length > 0)
                return err;
            // A ? result copies the other result's type; when both results are ? nodes, both
            // become STRING as described for resolveParam.
            if (p1.expData == ExpData.PARAM_CONST)
                p1.resolveParam(p2.expData);
            if (p2.expData == ExpData.PARAM_CONST)
                p2.resolveParam(p1.expData);
            // caseType merges the two result types; UNDEF means they do not mix and is reported
            // with both types.
            expData = caseType(p1.expData, p2.expData);
            if (expData == ExpData.UNDEF)
                return "The results of " + ToString() + " have incompatible datatypes " + p1.expData.ToString() + " and " + p2.expData.ToString();
            return "";
        }

        /// <summary>
        /// Builds a new node holding the NULL literal. It is used to fill a missing CASE result and
        /// as the right side of the null tests that joinCorrelatedSubquery builds.
        /// </summary>
        private static Expression nullExpression()
        {
            Expression e = new Expression();
            e.setNull();
            return e;
        }

        // the datatype of CASE/IIF results: a NULL branch makes the other branch nullable
        private static ExpData caseType(ExpData t1, ExpData t2)
        {
            // INT with NULL gives nullable INT, and two equal types give that type unchanged; any
            // other pair goes to combine, and an UNDEF from combine is reported by
            // compileCaseExpData.
            if (t1 == ExpData.NULL && t2 == ExpData.NULL)
                return ExpData.NULL;
            if (t1 == ExpData.NULL)
                return t2.constructDatatype(true);
            if (t2 == ExpData.NULL)
                return t1.constructDatatype(true);
            if (t1 == t2)
                return t1;
            return t1.combine(t2);
        }

        /// <summary>
        /// Datatype and width of the column the expression produces.
        /// </summary>
        public ColumnProperties determineColumnProperties(InMemoryDatabase db, InMemoryQuery q)
        {
            // The width is worked out per op, and precision is carried only through + and CASE.
            // The datatype always comes from expData at the end, so compileExpData must have run
            // first.
            ColumnProperties cp = null;
            switch (op)
            {
                case ExpOp.STRINGCONST:
                case ExpOp.QUERY_PARAM_CONST:
                    cp = new ColumnProperties();
                    // A ? uses the length of its substituted value, so '12345' gives width 5; a
                    // null value gives 0.
                    cp.columnWidth = stringConst == null ? 0 : stringConst.Length;
                    break;
                case ExpOp.DBFIELD:
                    // Same split as in compileDBFieldExpData but without the PIVOT lookup: a plain
                    // field needs q and a column found by q.getColumn, otherwise it gets default
                    // properties.
                    if (q != null && queryField != null && queryField.exp == null)
                    {
                        InMemoryColumnBase column = q.getColumn(queryField);
                        if (column != null)
                            cp = column.determineColumnProperties();
                    }
                    else if (queryField != null && queryField.exp != null)
                    {
                        cp = queryField.exp.determineColumnProperties(db, q);
                    }
                    break;
                case ExpOp.FUNC_1P:
                    // p1 is expected to be present here, as compileFunc1PExpData rejects a missing
                    // one; the function maps its argument's properties to its own.
                    cp = f1.determineColumnProperties(p1.determineColumnProperties(db, q));
                    break;
                case ExpOp.FUNC_2P:
                    cp = f2.determineColumnProperties(p1.determineColumnProperties(db, q), p2.determineColumnProperties(db, q));
                    break;
                case ExpOp.FUNC_3P:
                    cp = f3.determineColumnProperties(p1.determineColumnProperties(db, q), p2.determineColumnProperties(db, q), p3.determineColumnProperties(db, q));
                    break;
                case ExpOp.FUNC_NP:
                    cp = new ColumnProperties();
                    if (p2_list != null)
                    {
                        foreach (Expression e in p2_list)
                        {
                            ColumnProperties pc = e.determineColumnProperties(db, q);
                            // CONCAT adds the widths, so members of width 2 and 3 give 5. Every
                            // other N-parameter function takes the widest member, 3.
                            if (fn == FuncOp_NP.CONCAT)
                                cp.columnWidth += pc.columnWidth;
                            else
                                cp.columnWidth = Math.Max(cp.columnWidth, pc.columnWidth);
                        }
                    }
                    break;
                // PLUS and CASE share this branch. A string + adds the widths ('ab' + 'cde' gives
                // 5); a numeric + and a CASE take the wider side. A missing side counts as width
                // 0.
                case ExpOp.PLUS:
                case ExpOp.CASE:
                    {
                        ColumnProperties c1 = p1 == null ? new ColumnProperties() : p1.determineColumnProperties(db, q);
                        ColumnProperties c2 = p2 == null ? new ColumnProperties() : p2.determineColumnProperties(db, q);
                        cp = new ColumnProperties();
                        if (op == ExpOp.PLUS && expData == ExpData.STRING)
                            cp.columnWidth = c1.columnWidth + c2.columnWidth;
                        else
                            cp.columnWidth = Math.Max(c1.columnWidth, c2.columnWidth);
                        cp.precision = Math.Max(c1.precision, c2.precision);
                        break;
                    }
                // An aggregate reports the width of its inner expression, but its datatype is
                // still the node's own expData.
                case ExpOp.AGG_EXP:
                    if (aggExpression != null && aggExpression.expression != null)
                        cp = aggExpression.expression.determineColumnProperties(db, q);
                    break;
            }
            // Ops without a rule here, such as comparisons, non-string constants and MINUS, get
            // default properties.
            if (cp == null)
                cp = new ColumnProperties();
            // The datatype is overwritten in every case, even when a column or function supplied
            // one.
            cp.datatype = expData;
            return cp;
        }

        /// <summary>
        /// SUM ignores NULLs: the nodes below a SUM become non nullable where none of their
        /// parameters can give NULL.
        /// </summary>
        public void simplifyNullableSumTypes()
        {
            // Works bottom-up: each child is simplified before its type is checked, so in a * b +
            // c the flags are removed level by level when no leaf is nullable.
            bool anyNullable = false;
            bool hasChildren = false;
            foreach (Expression e in children())
            {
                e.simplifyNullableSumTypes();
                hasChildren = true;
                // A child of the NULL type blocks the simplification just as a nullable child
                // does.
                if (e.expData.isNullableType() || e.expData == ExpData.NULL)
                    anyNullable = true;
            }
            // Only these ops are narrowed. DIV, MOD, comparisons and functions with more than one
            // parameter keep their nullable types.
            switch (op)
            {
                case ExpOp.PLUS:
                case ExpOp.MINUS:
                case ExpOp.MULT:
                case ExpOp.CASE:
                case ExpOp.FUNC_1P:
                    if (hasChildren && !anyNullable && expData.isNullableType())
                    {
                        // Safe casts, CDATE and the CAST_STR functions keep their nullable type
                        // even when their input is not nullable.
                        if (op == ExpOp.FUNC_1P && (f1.isSafeCast() || f1 == FuncOp_1P.CDATE || f1.ToString().StartsWith("CAST_STR")))
                            break;
                        expData = expData.removeNullableType();
                    }
                    break;
            }
        }

        // ---------------------------------------------------------------- fields

        public void compileExpFields(InMemoryDatabase db, InMemoryQuery q, Dictionary<string, QueryField> expfields, out string errors, bool validateQF, bool setQueryFieldIndexes)
        {
            // Collects into expfields the database fields the expression reads; each QueryField
            // does its own registration. It returns at the first error text, and all the error
            // checks use the same out parameter.
            errors = "";
            if (op == ExpOp.DBFIELD && queryField != null)
            {
                queryField.compileExpFields(db, q, expfields, out errors, validateQF, setQueryFieldIndexes);
                if (errors.Length > 0)
                    return;
            }
            // A scalar subquery stops the walk; its fields belong to the subquery and are handled
            // there.
            if (op == ExpOp.SUBQUERY)
                return;
            // An aggregate is visited through aggExpression and its expression2 instead of
            // children().
            if (op == ExpOp.AGG_EXP && aggExpression != null)
            {
                aggExpression.compileExpFields(db, q, expfields, out errors, validateQF, setQueryFieldIndexes);
                if (errors.Length > 0)
                    return;
                if (aggExpression.expression2 != null)
                {
                    aggExpression.expression2.compileExpFields(db, q, expfields, out errors, validateQF, setQueryFieldIndexes);
                    if (errors.Length > 0)
                        return;
                }
            }
            else
            {
                foreach (Expression e in children())
                {
                    e.compileExpFields(db, q, expfields, out errors, validateQF, setQueryFieldIndexes);
                    if (errors.Length > 0)
                        return;
                }
            }
            // Where children and group by expressions are visited for every op, after the
            // operands.
            foreach (WhereExpression w in whereChildren())
            {
                w.compileExpFields(db, q, expfields, out errors, validateQF, setQueryFieldIndexes);
                if (errors.Length > 0)
                    return;
            }
            if (groupBy != null)
            {
                foreach (Expression e in groupBy)
                {
                    e.compileExpFields(db, q, expfields, out errors, validateQF, setQueryFieldIndexes);
                    if (errors.Length > 0)
                        return;
                }
            }
        }

        /// <summary>
        /// Collects the fields of the outer query q that subqueries in this expression refer to.
        /// </summary>
        public void compileCorrelatedExpFields(InMemoryDatabase db, InMemoryQuery q, Dictionary<string, QueryField> correlatedExpfields)
        {
            // Only subqueries contribute fields; they are searched with q as their outer query.
            // For IN, every query of the set is searched. The fields of this expression itself are
            // not collected.
            if (op == ExpOp.SUBQUERY && subquery != null)
                subquery.compileCorrelatedExpFieldsL2(db, q, correlatedExpfields);
            if (op == ExpOp.IN_SUBQUERY && inSubquery != null)
            {
                foreach (InMemoryQuery sq in inSubquery.getQueries())
                    sq.compileCorrelatedExpFieldsL2(db, q, correlatedExpfields);
            }
            foreach (Expression e in children())
                e.compileCorrelatedExpFields(db, q, correlatedExpfields);
            foreach (WhereExpression w in whereChildren())
                w.compileCorrelatedExpFields(db, q, correlatedExpfields);
        }

        /// <summary>
        /// Inside subquery q: collects the fields that belong to the parent query parentQ.
        /// </summary>
        public void compileCorrelatedExpFieldsL2(InMemoryDatabase db, InMemoryQuery q, InMemoryQuery parentQ, Dictionary<string, QueryField> correlatedExpfields)
        {
            // Within subquery q, only field nodes contribute: QueryField decides whether its field
            // belongs to parentQ or to q.
            if (op == ExpOp.DBFIELD && queryField != null)
                queryField.compileCorrelatedExpFieldsL2(db, q, parentQ, correlatedExpfields);
            foreach (Expression e in children())
                e.compileCorrelatedExpFieldsL2(db, q, parentQ, correlatedExpfields);
            foreach (WhereExpression w in whereChildren())
                w.compileCorrelatedExpFieldsL2(db, q, parentQ, correlatedExpfields);
        }

        // the distinct database fields of this expression (not of its subqueries)
        private void collectFields(Dictionary<string, QueryField> fields)
        {
            // Keyed by the field's printed text, so the same field written twice counts once;
            // callers in this file build the dictionary with OrdinalIgnoreCase, so a.X and A.x
            // count once too. A field that stands for an expression contributes that expression's
            // fields instead of itself.
            if (op == ExpOp.DBFIELD && queryField != null)
            {
                if (queryField.exp != null)
                    queryField.exp.collectFields(fields);
                else if (!fields.ContainsKey(queryField.ToString()))
                    fields.Add(queryField.ToString(), queryField);
            }
            foreach (Expression e in children())
                e.collectFields(fields);
            // Of the expression's where conditions, only where is read here, through its leaf
            // predicates.
            if (where != null)
                collectWhereFields(where, fields);
        }

        /// <summary>
        /// Applies collectFields to each leaf predicate of the where tree.
        /// </summary>
        private static void collectWhereFields(WhereExpression w, Dictionary<string, QueryField> fields)
        {
            foreach (Expression e in wherePredicates(w))
                e.collectFields(fields);
        }

        // the predicate expressions of a where tree
        private static IEnumerable<Expression> wherePredicates(WhereExpression w)
        {
            // A null tree yields nothing. A NONE or CONDITION node yields its own predicate, if
            // any, without looking at l1, l2 or predicates.
            if (w == null)
                yield break;
            if (w.logic == ExpLogic.NONE || w.logic == ExpLogic.CONDITION)
            {
                if (w.predicate != null)
                    yield return w.predicate;
                yield break;
            }
            // Logic nodes yield the leaves of l1, then of l2, then of each member of predicates,
            // in the order they are stored.
            foreach (Expression e in wherePredicates(w.l1))
                yield return e;
            foreach (Expression e in wherePredicates(w.l2))
                yield return e;
            if (w.predicates != null)
            {
                foreach (WhereExpression member in w.predicates)
                {
                    foreach (Expression e in wherePredicates(member))
                        yield return e;
                }
            }
        }

        public int countExpFields()
        {
            // Counts distinct fields: a + a * b gives 2.
            Dictionary<string, QueryField> fields = new Dictionary<string, QueryField>(StringComparer.OrdinalIgnoreCase);
            collectFields(fields);
            return fields.Count;
        }

        /// <summary>
        /// Adds to the caller's dictionary, so the count includes the fields already in it; this is
        /// how fields are counted across several expressions.
        /// </summary>
        public int countExpFields(Dictionary<string, QueryField> fields)
        {
            collectFields(fields);
            return fields.Count;
        }

        public int countExpFieldsTableAliases()
        {
            // Counts distinct tables, not fields.
            return getDependentTableAliases().Count;
        }

        public List<QueryField> getDependantQueryFields()
        {
            Dictionary<string, QueryField> fields = new Dictionary<string, QueryField>(StringComparer.OrdinalIgnoreCase);
            collectFields(fields);
            return new List<QueryField>(fields.Values);
        }

        /// <summary>
        /// Each field's alias, or its table name when it has no alias, in the order first met.
        /// Fields with neither are left out. For example, t.a + t.b + u.c gives [t, u].
        /// </summary>
        public List<string> getDependentTableAliases()
        {
            Dictionary<string, QueryField> fields = new Dictionary<string, QueryField>(StringComparer.OrdinalIgnoreCase);
            collectFields(fields);
            List<string> aliases = new List<string>();
            HashSet<string> seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (QueryField qf in fields.Values)
            {
                string alias = qf.table_alias ?? qf.table;
                if (alias != null && seen.Add(alias))
                    aliases.Add(alias);
            }
            return aliases;
        }

        /// <summary>
        /// True when the expression can be computed from the GROUP BY expressions of q.
        /// </summary>
        public bool containedInGroupBy(InMemoryDatabase db, InMemoryQuery q)
        {
            // Matched first by printed text, ignoring case: a + b is contained when GROUP BY lists
            // a + b written the same way.
            string me = ToString();
            foreach (Expression g in q.getGroupBy())
            {
                if (string.Compare(g.ToString(), me, StringComparison.OrdinalIgnoreCase) == 0)
                    return true;
            }
            // After the text match: a field that is not listed is not grouped; a real aggregate
            // and a scalar subquery always count as contained; an AggOp.NONE wrapper is judged by
            // what it wraps.
            switch (op)
            {
                case ExpOp.DBFIELD:
                    return false;
                case ExpOp.AGG_EXP:
                    if (aggExpression != null && aggExpression.op == AggOp.NONE && aggExpression.expression != null)
                        return aggExpression.expression.containedInGroupBy(db, q);
                    return true;
                case ExpOp.SUBQUERY:
                    return true;
            }
            // Constants always pass. Anything else passes only when every child passes, so b + a
            // is contained under GROUP BY a, b.
            if (isConstant())
                return true;
            foreach (Expression e in children())
            {
                if (!e.containedInGroupBy(db, q))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Fills in the table alias of fields written without one.
        /// </summary>
        public bool populateNullAlias(InMemoryDatabase db, InMemoryQuery q, out string error)
        {
            // Fields that q cannot place keep a null alias without an error; error text can only
            // come back from a child or a where child.
            error = "";
            if (op == ExpOp.DBFIELD && queryField != null && queryField.exp == null && queryField.table_alias == null && q != null)
            {
                // Only plain fields without an alias are changed; an existing alias is never
                // replaced.
                string alias = q.getTableAlias(queryField);
                if (alias != null)
                    queryField.table_alias = alias;
            }
            foreach (Expression e in children())
            {
                if (!e.populateNullAlias(db, q, out error))
                    return false;
            }
            foreach (WhereExpression w in whereChildren())
            {
                if (!w.populateNullAlias(db, q, out error))
                    return false;
            }
            return true;
        }

        // ---------------------------------------------------------------- substitutions

        /// <summary>
        /// Replaces @variables by their values and evaluates them inside subqueries.
        /// </summary>
        public bool substituteVars(InMemoryDatabase db, InMemoryProgramContext context, ConcurrentDictionary<string, ImpVar> vars, out string error)
        {
            // Runs before typing. A variable node becomes a constant holding the variable's value
            // and is not descended further. The other parts are visited in order and the walk
            // stops at the first failure. Last, a scalar function call is either run now or bound
            // to db for calls per row.
            error = "";
            if (op == ExpOp.VARIABLE)
            {
                ImpVar value = null;
                // A null variable dictionary fails just like an unknown name.
                if (vars == null || !vars.TryGetValue(variableName, out value))
                {
                    error = "Variable " + variableName + " is not declared.";
                    return false;
                }
                setAtConst(value);
                return true;
            }
            if (op == ExpOp.DBFIELD && queryField != null)
            {
                if (!queryField.substituteVars(db, context, vars, out error))
                    return false;
            }
            if (subquery != null && !subquery.substituteVars(db, context, vars, out error))
                return false;
            if (inSubquery != null && !inSubquery.substituteVars(db, context, vars, out error))
                return false;
            // As in compileExpFields, an aggregate visits aggExpression and expression2 instead of
            // children().
            if (aggExpression != null)
            {
                if (!aggExpression.substituteVars(db, context, vars, out error))
                    return false;
                if (aggExpression.expression2 != null && !aggExpression.expression2.substituteVars(db, context, vars, out error))
                    return false;
            }
            else
            {
                foreach (Expression e in children())
                {
                    if (!e.substituteVars(db, context, vars, out error))
                        return false;
                }
            }
            foreach (WhereExpression w in whereChildren())
            {
                if (!w.substituteVars(db, context, vars, out error))
                    return false;
            }
            if (groupBy != null)
            {
                foreach (Expression e in groupBy)
                {
                    if (!e.substituteVars(db, context, vars, out error))
                        return false;
                }
            }
            if (op == ExpOp.SCALAR_FUNCTION)
            {
                // constant arguments: the function runs now and its value replaces the call (SetStatement
                // relies on it); arguments reading fields run it per row (callScalarFunction)
                List<Expression> args = functionCall.functionParameters ?? new List<Expression>();
                // A ? argument keeps the call per row even though it is a constant. A call with no
                // arguments counts as constant, because TrueForAll on an empty list is true, so it
                // runs once here.
                if (args.TrueForAll(e => e.isConstant() && e.op != ExpOp.QUERY_PARAM_CONST))
                {
                    ImpVar result;
                    // Without a program context the call runs with CancellationToken.None and
                    // cannot be cancelled.
                    if (!runScalarFunction(db, context == null ? CancellationToken.None : context.token, args, out result, out error))
                        return false;
                    setAtConst(result);
                }
                else
                    functionDb = db;
            }
            return true;
        }

        // runs the user function of this node for constant arguments, as QueryTable runs a table function;
        // result null = NULL.  A call per row looks its arguments up in functionResults first.
        private bool runScalarFunction(InMemoryDatabase db, CancellationToken token, List<Expression> args, out ImpVar result, out string error)
        {
            // Binds the arguments to the function's parameters in a new variable scope, and the
            // resulting binding is the cache key. A cached result for the same arguments is
            // returned without running the body. Otherwise the body runs in its own program
            // context whose returnType is the function's, and the value it returns is the result.
            result = null;
            StoredFunction function = db.getFunction(functionCall.functionName);
            if (function == null || function.sft != StoredFunctionType.SCALAR)
            {
                error = "Could not find scalar function " + functionCall.functionName;
                return false;
            }
            ConcurrentDictionary<string, ImpVar> functionVars;
            // The new scope holds only the bound parameters, with case-insensitive names, so the
            // body cannot see the caller's variables.
            if (!function.substituteVars(db, new ConcurrentDictionary<string, ImpVar>(StringComparer.OrdinalIgnoreCase), args, out error, out functionVars, token))
                return false;
            CacheableFunctionRun run = function.getCacheableFunctionRun(functionVars);
            // functionResults is created in compileScalarFunctionExpData, so calls made before a
            // compile use no cache.
            if (functionResults != null && functionResults.TryGetValue(run, out result))
                return true;
            InMemoryProgramContext functionContext = new InMemoryProgramContext(db, token);
            functionContext.returnType = function.returnType;
            string debugText;
            db.execute(function.bodyText, functionVars, out error, out debugText, true, functionContext, token);
            // The temp tables of the body are dropped before the error check, so they are removed
            // even when the body fails.
            functionContext.dropTempTables(db);
            if (error.Length > 0)
                return false;
            result = functionContext.returnValue;
            if (functionResults != null)
                functionResults.TryAdd(run, result);
            return true;
        }

        // a call per row: typed by the function's RETURNS type, NULL allowed.  It runs in the database
        // of the statement (substituteVars), also when the query runs in a temporary one (refactorGroupByWith1P)
        private string compileScalarFunctionExpData(InMemoryDatabase db, InMemoryQuery q, bool isInNot)
        {
            // A functionDb set by substituteVars takes precedence over db, so the function comes
            // from the statement's database.
            if (functionDb == null)
                functionDb = db;
            StoredFunction function = (functionDb == null) ? null : functionDb.getFunction(functionCall.functionName);
            if (function == null || function.sft != StoredFunctionType.SCALAR)
                return "Could not find scalar function " + functionCall.functionName;
            foreach (Expression e in children())
            {
                string err = e.compileExpData(db, q, isInNot);
                if (err.Length > 0)
                    return err;
                // A ? argument gets no parameter type here, so it becomes STRING.
                if (e.expData == ExpData.PARAM_CONST)
                    e.resolveParam(ExpData.STRING);
            }
            // A new cache on every compile, so results stored by an earlier compile are not
            // reused.
            functionResults = new ConcurrentDictionary<CacheableFunctionRun, ImpVar>();
            // The RETURNS type is made nullable because a call can return NULL, which
            // runScalarFunction represents as a null result.
            expData = getExpData(function.returnType).constructDatatype(true);
            return "";
        }

        /// <summary>
        /// Passes the context to every subquery, IN subquery, child and where child; the
        /// substitution itself happens in those queries and where expressions.
        /// </summary>
        public void substituteWithTables(InMemoryProgramContext context)
        {
            if (subquery != null)
                subquery.substituteWithTables(context);
            if (inSubquery != null)
                inSubquery.substituteWithTables(context);
            foreach (Expression e in children())
                e.substituteWithTables(context);
            foreach (WhereExpression w in whereChildren())
                w.substituteWithTables(context);
        }

        /// <summary>
        /// Expression nodes hold no view names; only their subqueries and where children replace
        /// views.
        /// </summary>
        public void substituteViews(Dictionary<string, StoredView> views)
        {
            if (subquery != null)
                subquery.substituteViews(views);
            if (inSubquery != null)
                inSubquery.substituteViews(views);
            foreach (Expression e in children())
                e.substituteViews(views);
            foreach (WhereExpression w in whereChildren())
                w.substituteViews(views);
        }

        /// <summary>
        /// Returns true at the first no-cache hit, in this order: the scalar subquery, the IN
        /// subquery set, the children, then the where children.
        /// </summary>
        public bool containsNoCacheQuery()
        {
            if (subquery != null && subquery.isNoCache())
                return true;
            if (inSubquery != null && inSubquery.containsNoCacheQuery())
                return true;
            foreach (Expression e in children())
            {
                if (e.containsNoCacheQuery())
                    return true;
            }
            foreach (WhereExpression w in whereChildren())
            {
                if (w.containsNoCacheQuery())
                    return true;
            }
            return false;
        }

        // parameters are counted and filled in the order they appear in the SQL text
        public int countQueryParams()
        {
            // The visiting order must match substituteParams exactly: this node, then a CASE
            // condition before the results, the children, a non-CASE where after them, then
            // having, the subquery and the IN subquery. For example, CASE WHEN x = ? THEN ? ELSE ?
            // END gives the condition's ? position 0.
            int count = 0;
            if (op == ExpOp.QUERY_PARAM_CONST)
                count++;
            // A CASE condition comes first in the SQL text, so its parameters are counted before
            // those of the results.
            if (op == ExpOp.CASE && where != null)
                count += where.countQueryParams();
            foreach (Expression e in children())
                count += e.countQueryParams();
            // Any other where, such as an aggregate filter COUNT ( x WHERE ... ), comes after the
            // operands in the text.
            if (op != ExpOp.CASE && where != null)
                count += where.countQueryParams();
            if (having != null)
                count += having.countQueryParams();
            if (subquery != null)
                count += subquery.countQueryParams();
            if (inSubquery != null)
                count += inSubquery.countQueryParams();
            return count;
        }

        public void substituteParams(List<QueryParam> paramList, ref int count)
        {
            // count is the running position across the whole statement, shared through ref. The
            // node takes the text value at that position; resolveParam types it later from the
            // surrounding node.
            if (op == ExpOp.QUERY_PARAM_CONST)
            {
                // count advances for every ? even when paramList is shorter, so the numbering
                // stays aligned with countQueryParams.
                if (count < paramList.Count)
                    stringConst = paramList[count].stringValue;
                count++;
            }
            // Same order as countQueryParams; changing the order in one of the two methods alone
            // would give ? nodes the wrong values.
            if (op == ExpOp.CASE && where != null)
                where.substituteParams(paramList, ref count);
            foreach (Expression e in children())
                e.substituteParams(paramList, ref count);
            if (op != ExpOp.CASE && where != null)
                where.substituteParams(paramList, ref count);
            if (having != null)
                having.substituteParams(paramList, ref count);
            if (subquery != null)
                subquery.substituteParams(paramList, ref count);
            if (inSubquery != null)
                inSubquery.substituteParams(paramList, ref count);
        }

        /// <summary>
        /// Replaces the field qf by newExp everywhere in the expression.
        /// </summary>
        public void substituteQF(QueryField qf, Expression newExp)
        {
            // Matches fields by printed text, ignoring case. A field that stands for an expression
            // forwards the replacement to its QueryField.
            if (op == ExpOp.DBFIELD && queryField != null)
            {
                if (queryField.exp != null)
                {
                    queryField.substituteQF(qf, newExp);
                }
                else if (string.Compare(queryField.ToString(), qf.ToString(), StringComparison.OrdinalIgnoreCase) == 0)
                {
                    // groupIndex and groupSkipable are saved before copyFrom and restored after
                    // it, so the replacement keeps the node's grouping settings.
                    int gi = groupIndex;
                    bool gs = groupSkipable;
                    copyFrom(Clone(newExp));
                    groupIndex = gi;
                    groupSkipable = gs;
                }
                // A field node has no children to visit, so the walk ends here whether or not it
                // matched.
                return;
            }
            foreach (Expression e in children())
                e.substituteQF(qf, newExp);
            foreach (WhereExpression w in whereChildren())
                w.substituteQF(qf, newExp);
        }

        /// <summary>
        /// Replaces every sub expression whose text is a key of expToSub.
        /// </summary>
        public void substituteExpressions(Dictionary<string, Expression> expToSub)
        {
            // Keys are compared with the printed text using the comparer of the caller's
            // dictionary. A matching node is replaced whole and its inside is not searched
            // further.
            Expression replacement;
            // The outer node is checked before its parts, so the largest matching expression wins:
            // with keys for a + b and a, the whole of a + b is replaced.
            if (expToSub.TryGetValue(ToString(), out replacement))
            {
                copyFrom(Clone(replacement));
                return;
            }
            foreach (Expression e in children())
                e.substituteExpressions(expToSub);
            foreach (WhereExpression w in whereChildren())
            {
                foreach (Expression e in wherePredicates(w))
                    e.substituteExpressions(expToSub);
            }
        }

        /// <summary>
        /// The renaming rule is in QueryField.substituteQFTable; it is applied to any node with a
        /// queryField, the children and the where children.
        /// </summary>
        public void substituteQFTable(string aliasName, string oldTableName, string newTableName)
        {
            if (queryField != null)
                queryField.substituteQFTable(aliasName, oldTableName, newTableName);
            foreach (Expression e in children())
                e.substituteQFTable(aliasName, oldTableName, newTableName);
            foreach (WhereExpression w in whereChildren())
                w.substituteQFTable(aliasName, oldTableName, newTableName);
        }

        /// <summary>
        /// Same walk as substituteQFTable, clearing the table of fields with the given alias
        /// through QueryField.resetQFTable.
        /// </summary>
        public void resetQFTable(string aliasToReset)
        {
            if (queryField != null)
                queryField.resetQFTable(aliasToReset);
            foreach (Expression e in children())
                e.resetQFTable(aliasToReset);
            foreach (WhereExpression w in whereChildren())
                w.resetQFTable(aliasToReset);
        }

        /// <summary>
        /// Forgets the positions given by a previous compilation (constants list, IN lookups).
        /// </summary>
        public void resetIndexes()
        {
            // -1 marks a position as not assigned. compileInSubQueries runs an IN subquery only
            // while inSubqueryIndex < 0, so after a reset the next code generation runs it again.
            constIndex = -1;
            constExpName = null;
            inSubqueryIndex = -1;
            foreach (Expression e in children())
                e.resetIndexes();
            foreach (WhereExpression w in whereChildren())
                w.resetIndexes();
        }

        /// <summary>
        /// Replaces the sub expression printed as expToSimplify by the field newQF.
        /// </summary>
        public bool SimplifyQueryHelper(string expToSimplify, QueryField newQF)
        {
            // Matched by printed text, ignoring case. A matching node becomes a field holding
            // QueryField.Clone(newQF) and is not searched inside.
            if (string.Compare(ToString(), expToSimplify, StringComparison.OrdinalIgnoreCase) == 0)
            {
                setDBField(QueryField.Clone(newQF));
                return true;
            }
            // found is true when any node matched; every match is replaced, not only the first.
            bool found = false;
            foreach (Expression e in children())
            {
                if (e.SimplifyQueryHelper(expToSimplify, newQF))
                    found = true;
            }
            foreach (WhereExpression w in whereChildren())
            {
                foreach (Expression e in wherePredicates(w))
                {
                    if (e.SimplifyQueryHelper(expToSimplify, newQF))
                        found = true;
                }
            }
            return found;
        }

        // ---------------------------------------------------------------- aggregates

        public void compileAggExpressions(InMemoryDatabase db, InMemoryQuery q, Dictionary<string, AggExpression> aggExps, out string errors)
        {
            // Collects each distinct aggregate into aggExps, keyed by its printed text, so SUM(x)
            // used twice is stored once. Arguments of an aggregate are not searched further. It
            // stops at the first error text.
            errors = "";
            if (op == ExpOp.AGG_EXP)
            {
                if (aggExpression == null)
                {
                    errors = "Missing aggregate expression";
                    return;
                }
                // An AggOp.NONE wrapper is looked through, and the aggregates of what it wraps are
                // collected; aggExpression.expression is expected to be set for it.
                if (aggExpression.op == AggOp.NONE)
                {
                    aggExpression.expression.compileAggExpressions(db, q, aggExps, out errors);
                    return;
                }
                // The first occurrence stores AggExpression.Clone(aggExpression); later ones with
                // the same text find the key and add nothing.
                string key = aggExpression.ToString();
                if (!aggExps.ContainsKey(key))
                    aggExps.Add(key, AggExpression.Clone(aggExpression));
                return;
            }
            foreach (Expression e in children())
            {
                e.compileAggExpressions(db, q, aggExps, out errors);
                if (errors.Length > 0)
                    return;
            }
            foreach (WhereExpression w in whereChildren())
            {
                w.compileAggExpressions(db, q, aggExps, out errors, false);
                if (errors.Length > 0)
                    return;
            }
        }

        /// <summary>
        /// The columns a HAVING clause reads outside of any aggregate (the group by columns): each one as an
        /// AggExpression without aggregate, so that it gets an output column of the aggregated result too.
        /// </summary>
        public void compileHavingGroupFields(Dictionary<string, AggExpression> aggExps)
        {
            // Aggregates are skipped because their fields are read inside the aggregate, and
            // subqueries because their fields are their own. In t.price * 2 > SUM(v), t.price is
            // added as an AggOp.NONE entry and v is ignored.
            if (op == ExpOp.AGG_EXP || op == ExpOp.SUBQUERY)
                return;
            if (op == ExpOp.DBFIELD)
            {
                // only table columns (an output column of the aggregated result has no table)
                if (queryField == null || queryField.exp != null || queryField.table_alias == null)
                    return;
                // The key is the printed field, so a field read twice gets a single entry.
                string key = ToString();
                if (!aggExps.ContainsKey(key))
                    aggExps.Add(key, new AggExpression(AggOp.NONE, Clone(this)));
                return;
            }
            foreach (Expression e in children())
                e.compileHavingGroupFields(aggExps);
        }

        public void compileOverAggExpressions(Dictionary<string, AggExpression> aggExps)
        {
            // An aggregate hands the collection to its AggExpression and is not searched further;
            // other nodes only look for aggregates below them.
            if (op == ExpOp.AGG_EXP && aggExpression != null)
            {
                aggExpression.compileOverAggExpressions(aggExps);
                return;
            }
            foreach (Expression e in children())
                e.compileOverAggExpressions(aggExps);
        }

        /// <summary>
        /// An aggregate inside a larger expression (1 + SUM(x)) needs the two step evaluation.
        /// </summary>
        public bool ContainsComplexAgg()
        {
            // Any aggregate that is not a NONE wrapper, at this node or below it, makes the result
            // true; the where children are searched too.
            if (op == ExpOp.AGG_EXP)
            {
                // AggOp.NONE only wraps a rewritten expression (COUNT, AVG ...): look inside
                if (aggExpression != null && aggExpression.op == AggOp.NONE && aggExpression.expression != null)
                    return aggExpression.expression.ContainsComplexAgg();
                return true;
            }
            foreach (Expression e in children())
            {
                if (e.ContainsComplexAgg())
                    return true;
            }
            foreach (WhereExpression w in whereChildren())
            {
                if (w.ContainsComplexAgg())
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The expression for the second step of a complex aggregate: each aggregate becomes the
        /// field _aggN of the first step's table, and the expressions of columnExpDict are
        /// replaced by theirs.
        /// </summary>
        public Expression GenerateSimplifiedAgg(Dictionary<string, int> aggExpIndexes, Dictionary<string, Expression> columnExpDict)
        {
            // An aggregate found in aggExpIndexes becomes a field with no table named _agg plus
            // its index, so index 2 gives _agg2. An aggregate that is not in the map falls through
            // and is copied like any other node.
            if (op == ExpOp.AGG_EXP && aggExpression != null)
            {
                if (aggExpression.op == AggOp.NONE)
                    return aggExpression.expression.GenerateSimplifiedAgg(aggExpIndexes, columnExpDict);
                int index;
                if (aggExpIndexes.TryGetValue(aggExpression.ToString(), out index))
                {
                    QueryField qf = new QueryField();
                    qf.field = "_agg" + index.ToString();
                    Expression field = new Expression();
                    field.setDBField(qf);
                    return field;
                }
            }
            Expression replacement;
            // A sub expression that is neither an aggregate nor a constant and whose text is a key
            // of columnExpDict is replaced by a clone of the mapped expression and not searched
            // further. Constants are never replaced, so the 1 in 1 + SUM(x) stays a constant.
            if (columnExpDict != null && op != ExpOp.AGG_EXP && !isConstant() && columnExpDict.TryGetValue(ToString(), out replacement))
                return Clone(replacement);

            // Otherwise the node is cloned, and the clone's p1, p2, p3 and list members are set to
            // the rewritten forms of this node's operands.
            Expression result = Clone(this);
            result.p1 = p1 == null ? null : p1.GenerateSimplifiedAgg(aggExpIndexes, columnExpDict);
            result.p2 = p2 == null ? null : p2.GenerateSimplifiedAgg(aggExpIndexes, columnExpDict);
            result.p3 = p3 == null ? null : p3.GenerateSimplifiedAgg(aggExpIndexes, columnExpDict);
            if (p2_list != null)
            {
                result.p2_list = new List<Expression>();
                foreach (Expression e in p2_list)
                    result.p2_list.Add(e.GenerateSimplifiedAgg(aggExpIndexes, columnExpDict));
            }
            if (result.where != null)
            {
                // the aggregates of a CASE condition read the first step's columns too
                foreach (Expression e in wherePredicates(result.where))
                    e.copyFrom(e.GenerateSimplifiedAgg(aggExpIndexes, columnExpDict));
                // When conditionCD is the original where, it is set to the clone's where so that
                // the CASE reads the rewritten condition.
                if (result.conditionCD == where)
                    result.conditionCD = result.where;
            }
            return result;
        }

        // ---------------------------------------------------------------- subqueries

        /// <summary>
        /// Runs the scalar subqueries of the expression and puts their value in their place.
        /// </summary>
        public string compileSubqueries(InMemoryDatabase db, InMemoryQuery q, out string debugText, CancellationToken token)
        {
            // A scalar subquery that refers to the outer query is joined to q; any other one runs
            // now. Its result must have one column and at most one row: no row gives a typed NULL
            // and one row gives its value as a constant. After that replacement the node returns
            // without visiting the rest.
            debugText = "";
            string err = "";
            if (op == ExpOp.SUBQUERY && subquery != null)
            {
                Dictionary<string, QueryField> correlated = new Dictionary<string, QueryField>(StringComparer.OrdinalIgnoreCase);
                subquery.compileCorrelatedExpFieldsL2(db, q, correlated);
                // The join also replaces this node, so the function returns right after it.
                if (correlated.Count > 0)
                    return joinCorrelatedSubquery(db, q, subquery, null, out debugText, token);
                QueryList ql = new QueryList();
                ql.addQuery(subquery);
                // The SQL text is taken before the subquery is compiled, so messages show the
                // subquery as it was written.
                string sql = subquery.ToString();
                err = ql.compileSubqueries(db, out debugText, token);
                if (err.Length > 0)
                    return err;
                InMemoryTable result = db.execute(ql, sql, out err, out debugText, false, token);
                if (err.Length > 0)
                    return err;
                if (result == null)
                    return "Subquery " + sql + " returned no result.";
                // One column is required even when the result has no row.
                if (result.getColumnCount() != 1)
                    return "Subquery " + sql + " needs to return one column.";
                // A subquery that returns 2 rows is an error; its first value is not used.
                if (result.rowCount > 1)
                    return "Subquery " + sql + " returned more than 1 value.";
                // No row gives a NULL of the column's base type, so the node keeps a column type
                // instead of becoming the untyped NULL literal.
                if (result.rowCount == 0)
                {
                    setTypedNull(result.getColumn(0).getBaseExpData());
                    return "";
                }
                setAtConst(result.getColumn(0).getImpVar(0));
                return "";
            }
            // An IN subquery is prepared here unless it is correlated; it is not replaced, so its
            // left side and the other children are still visited below.
            if (op == ExpOp.IN_SUBQUERY && inSubquery != null)
            {
                Dictionary<string, QueryField> correlated = new Dictionary<string, QueryField>(StringComparer.OrdinalIgnoreCase);
                foreach (InMemoryQuery sq in inSubquery.getQueries())
                    sq.compileCorrelatedExpFieldsL2(db, q, correlated);
                if (correlated.Count > 0)
                {
                    // A correlated IN is rewritten only for a single query without NOT; NOT IN and
                    // set operators are errors.
                    if (inNot || inSubquery.getQueryCount() != 1)
                        return "Correlated subquery " + inSubquery.ToString() + " is only supported in IN, not in NOT IN nor with a set operator.";
                    return joinCorrelatedSubquery(db, q, inSubquery.getQuery0(), p1, out debugText, token);
                }
                // sets up the subquery's tables; it runs when the query is generated (compileInSubQueries)
                err = inSubquery.compileSubqueries(db, out debugText, token);
                if (err.Length > 0)
                    return err;
            }
            // Children are compiled after this node, and their errors end the walk; where children
            // follow them.
            foreach (Expression e in children())
            {
                err = e.compileSubqueries(db, q, out debugText, token);
                if (err.Length > 0)
                    return err;
            }
            foreach (WhereExpression w in whereChildren())
            {
                err = w.compileSubqueries(db, q, out debugText, token);
                if (err.Length > 0)
                    return err;
            }
            return "";
        }

        /// <summary>
        /// A subquery whose WHERE refers to fields of the outer query q (compileCorrelatedExpFieldsL2) is joined to q:
        /// its conditions inner = outer become the keys of a LEFT JOIN of the outer table to the subquery, which
        /// returns the inner keys as columns (grouped by them when it aggregates). The join is restricted to 1 to 1:
        /// JoinCodeGenerator refuses an outer row that finds more than one row. A scalar subquery becomes the joined
        /// value (for an outer row without a match, the value of the subquery over no rows, e.g. 0 for a COUNT);
        /// x IN ( subquery ) joins on x too, over the subquery's distinct rows, and becomes: a row was found.
        /// </summary>
        private string joinCorrelatedSubquery(InMemoryDatabase db, InMemoryQuery q, InMemoryQuery source, Expression inValue, out string debugText, CancellationToken token)
        {
            // The same message is used for every form of correlation that cannot be rewritten.
            debugText = "";
            string notSupported = "Correlated subquery " + source.ToString() + " is not supported: it can refer to the outer query only in "
                + "conditions inner = outer of its WHERE, on one outer table, and cannot have a LIMIT or TOP.";
            // The rewrite works on sub, a clone of source, and its result is then added to q as a
            // joined table.
            InMemoryQuery sub = InMemoryQuery.Clone(source);
            // The first column becomes the joined value, so a subquery without columns, one whose
            // first column is *, or one with a LIMIT or TOP is rejected.
            if (sub.containLimit() || sub.getColumns().Count == 0 || sub.getColumns()[0].isSelectAll())
                return notSupported;
            List<WhereExpression> conditions = new List<WhereExpression>();
            // The WHERE is split into its AND-ed conditions. Each one either reads no outer field
            // and stays in the subquery, or is a correlation, which must be exactly inner = outer.
            if (sub.getWhere() != null)
                sub.getWhere().collectConjuncts(conditions);
            WhereExpression rest = null;
            List<Expression> outerKeys = new List<Expression>();
            List<Expression> innerKeys = new List<Expression>();
            string outerAlias = null;
            foreach (WhereExpression condition in conditions)
            {
                Dictionary<string, QueryField> correlated = new Dictionary<string, QueryField>(StringComparer.OrdinalIgnoreCase);
                condition.compileCorrelatedExpFieldsL2(db, sub, q, correlated);
                // A condition without outer fields is added back to rest with AND, in the order
                // the conditions were collected.
                if (correlated.Count == 0)
                {
                    rest = WhereExpression.andWith(rest, condition);
                    continue;
                }
                // The correlated condition must be a single predicate with =; an OR, a NOT or a <
                // on an outer field is rejected.
                Expression equality = condition.logic == ExpLogic.NONE ? condition.predicate : null;
                if (equality == null || equality.op != ExpOp.COMP || equality.comp != ExpComp.EQ)
                    return notSupported;
                // Either side may hold the outer field, so o.id = i.oid and i.oid = o.id both give
                // outer o.id and inner i.oid. The outer side must read fields of one outer table
                // only, and the inner side must read no outer field.
                string alias = equality.p1.outerTableAlias(db, sub, q);
                Expression outer = alias != null ? equality.p1 : equality.p2;
                Expression inner = alias != null ? equality.p2 : equality.p1;
                if (alias == null)
                    alias = equality.p2.outerTableAlias(db, sub, q);
                correlated.Clear();
                inner.compileCorrelatedExpFieldsL2(db, sub, q, correlated);
                // All correlations must use the same outer table, compared ignoring case, so o.id
                // = i.oid AND p.x = i.x is rejected.
                if (alias == null || correlated.Count > 0 || (outerAlias != null && string.Compare(alias, outerAlias, StringComparison.OrdinalIgnoreCase) != 0))
                    return notSupported;
                outerAlias = alias;
                outerKeys.Add(outer);
                innerKeys.Add(inner);
            }
            // What remains becomes the subquery's WHERE; it is null when every condition was a
            // correlation.
            sub.setWhere(rest);

            // The subquery aggregates when it has a GROUP BY or any aggregate column; the inner
            // keys then become group fields so that the value is computed per key.
            bool aggregates = sub.getGroupBy().Count > 0 || sub.getColumns().Exists(c => c.containsAgg());
            Expression valueOverNoRows = null;
            // Only a scalar aggregate without GROUP BY has a value over no rows, for example 0 for
            // COUNT. It is computed once here by running a copy whose WHERE is NOT ( 1 = 1 ),
            // which still returns the single aggregated row.
            if (inValue == null && aggregates && sub.getGroupBy().Count == 0)
            {
                // the subquery over no rows: WHERE NOT ( 1 = 1 ) (with the false clause 1 = 0 it gives no row at all)
                Expression one = new Expression();
                one.setIntConst(1);
                Expression oneIsOne = new Expression();
                oneIsOne.setComp(ExpComp.EQ, one, Clone(one));
                WhereExpression always = new WhereExpression();
                always.setPredicate(oneIsOne);
                WhereExpression never = new WhereExpression();
                never.setNot(always);
                InMemoryQuery noRows = InMemoryQuery.Clone(sub);
                noRows.setWhere(never);
                valueOverNoRows = new Expression();
                valueOverNoRows.setSubquery(noRows);
                string err = valueOverNoRows.compileSubqueries(db, q, out debugText, token);
                if (err.Length > 0)
                    return err;
            }

            // The alias is numbered by the outer query's table count: with one table in q, a first
            // correlated subquery gets __correlated_1, and the next one, after that table was
            // added, gets __correlated_2.
            string tableAlias = "__correlated_" + q.getTables().Count.ToString();
            // The first column is the value; each inner key is appended as __corr_key0,
            // __corr_key1 and so on, in the order the correlations were found.
            sub.getColumns()[0].setOutputName("__corr_value");
            for (int kk = 0; kk < innerKeys.Count; kk++)
            {
                SelectColumn key = new SelectColumn();
                key.setSimpleExpression(Clone(innerKeys[kk]));
                key.setOutputName("__corr_key" + kk.ToString());
                sub.addColumn(key);
                // Grouping by the keys makes an aggregating subquery return one row per key value,
                // which the 1 to 1 join needs.
                if (aggregates)
                    sub.addGroupField(Clone(innerKeys[kk]));
            }
            // For IN without aggregation the rows are made distinct, so duplicate inner rows do
            // not break the 1 to 1 restriction.
            if (inValue != null && !aggregates)
                sub.setDistinct();
            QueryList subList = new QueryList();
            subList.addQuery(sub);
            QueryTable table = new QueryTable();
            table.setQueryList(subList, tableAlias);
            QueryJoin join = new QueryJoin();
            // LEFT keeps outer rows without a match; their joined columns are NULL, which the
            // replacement below relies on.
            join.setJoinType(JoinType.LEFT);
            try
            {
                // Each outer key must equal its __corr_key column, and for IN the outer value x
                // must also equal __corr_value. Building a join field can throw
                // CustomParseException, whose message is returned as the error text.
                for (int kk = 0; kk < outerKeys.Count; kk++)
                    join.addJoinField(ExpComp.EQ, joinField(outerKeys[kk]), joinField(tableAlias, "__corr_key" + kk.ToString()));
                if (inValue != null)
                    join.addJoinField(ExpComp.EQ, joinField(inValue), joinField(tableAlias, "__corr_value"));
            }
            catch (CustomParseException e)
            {
                return e.Message;
            }
            join.restrictTo1And1Joins();
            // q gains the new table and its join. The joined subquery then compiles its own
            // subqueries, and the join turns its expressions into fields.
            q.addTable(table, join);
            bool recompile;
            string errors = table.compileSubqueries(db, q, out debugText, out recompile, token);
            if (errors.Length > 0)
                return errors;
            join.convertExpToField(db, q, out errors, token);
            if (errors.Length > 0)
                return errors;

            // a key of the joined row is NULL when no row was found (NULL keys find no row)
            Expression found = new Expression();
            found.setDBField(joinField(tableAlias, "__corr_key0"));
            Expression value = new Expression();
            value.setDBField(joinField(tableAlias, "__corr_value"));
            // The node itself is replaced. IN becomes __corr_key0 <> NULL; a scalar without a
            // value over no rows becomes the __corr_value field, NULL when nothing matched; an
            // aggregate becomes a CASE that gives valueOverNoRows when __corr_key0 is NULL and
            // __corr_value otherwise. __corr_key0 always exists because at least one correlation
            // was found.
            if (inValue != null)
                setComp(ExpComp.NEQ, found, nullExpression());
            else if (valueOverNoRows == null)
                setDBField(value.queryField);
            else
            {
                Expression notFound = new Expression();
                notFound.setComp(ExpComp.EQ, found, nullExpression());
                WhereExpression condition = new WhereExpression();
                condition.setPredicate(notFound);
                setCaseStatement(condition, valueOverNoRows, value);
            }
            // The new fields get their aliases and q recompiles its field list, so the columns of
            // the __correlated_ table are known; the last error text is returned.
            q.setAliasInExpFields(db, out errors);
            if (errors.Length > 0)
                return errors;
            q.recompileExpFields(db, out errors, false);
            return errors;
        }

        // Inside subquery sub: the alias of the table of the outer query parentQ that all the fields of the
        // expression belong to; null when it has no field, or a field of sub, or fields of two tables.
        private string outerTableAlias(InMemoryDatabase db, InMemoryQuery sub, InMemoryQuery parentQ)
        {
            // Every field of the expression must belong to the outer query (equal counts), so o.id
            // gives o and o.id + i.x gives null.
            Dictionary<string, QueryField> fields = new Dictionary<string, QueryField>(StringComparer.OrdinalIgnoreCase);
            collectFields(fields);
            Dictionary<string, QueryField> correlated = new Dictionary<string, QueryField>(StringComparer.OrdinalIgnoreCase);
            compileCorrelatedExpFieldsL2(db, sub, parentQ, correlated);
            if (fields.Count == 0 || correlated.Count != fields.Count)
                return null;
            string alias = null;
            foreach (QueryField qf in correlated.Values)
            {
                // All the correlated fields must share one alias, compared ignoring case; a second
                // table makes the result null.
                if (alias != null && string.Compare(alias, qf.table_alias, StringComparison.OrdinalIgnoreCase) != 0)
                    return null;
                alias = qf.table_alias;
            }
            // The alias must name a table of parentQ, otherwise the result is null.
            return parentQ.getQueryTableFromAlias(alias) != null ? alias : null;
        }

        /// <summary>
        /// Wraps a clone of an expression as a field that stands for it, so a computed outer key
        /// such as o.a + 1 can be a join condition.
        /// </summary>
        private static QueryField joinField(Expression exp)
        {
            QueryField qf = new QueryField();
            qf.setExpression(Clone(exp));
            return qf;
        }

        /// <summary>
        /// A plain column reference alias.field, used for the __corr_ columns of the joined
        /// subquery.
        /// </summary>
        private static QueryField joinField(string alias, string field)
        {
            QueryField qf = new QueryField();
            qf.table_alias = alias;
            qf.field = field;
            return qf;
        }

        /// <summary>
        /// Runs the subqueries of IN ( subquery ) and hands their result column to the
        /// generated query (parameter insubs).
        /// </summary>
        public void compileInSubQueries(InMemoryDatabase db, InSubqueryCodeGenerator inSubqueryCodeGenerator)
        {
            // Runs each IN subquery once per code generation, while inSubqueryIndex < 0. Its first
            // column is appended to the generator's columns, and the node records that position
            // and the column's C# type, so the third IN subquery gets index 2. Failures throw
            // instead of returning text.
            if (op == ExpOp.IN_SUBQUERY && inSubquery != null && inSubqueryIndex < 0)
            {
                string err, debugText;
                string sql = inSubquery.ToString();
                // The subquery runs with CancellationToken.None, so it cannot be cancelled from
                // here.
                InMemoryTable result = db.execute(inSubquery, sql, out err, out debugText, true, CancellationToken.None);
                if (err.Length > 0 || result == null)
                    throw new Exception("IN subquery " + sql + " failed: " + err);
                // Only the first column is used; any further columns of the result are ignored.
                if (result.getColumnCount() < 1)
                    throw new Exception("IN subquery " + sql + " returns no column.");
                InMemoryColumnBase column = result.getColumn(0);
                inSubqueryCodeGenerator.columns.Add(column);
                inSubqueryIndex = inSubqueryCodeGenerator.columns.Count - 1;
                inSubqueryValueType = column.getDataTypeCS();
            }
            foreach (Expression e in children())
                e.compileInSubQueries(db, inSubqueryCodeGenerator);
            foreach (WhereExpression w in whereChildren())
                w.compileInSubQueries(db, inSubqueryCodeGenerator);
        }

        // ---------------------------------------------------------------- grouping sets

        /// <summary>
        /// For one grouping set: the sub expression expString (a group by expression that is
        /// not part of the set) becomes a NULL of element's type.
        /// </summary>
        public void convertToNull(InMemoryDatabase db, Expression element, string expString)
        {
            // Matched by printed text, ignoring case. The NULL takes element's non-nullable type,
            // or the node's own when element's is UNDEF or NULL, so a rolled-up INT column becomes
            // a NULL typed INT instead of the untyped literal.
            if (string.Compare(ToString(), expString, StringComparison.OrdinalIgnoreCase) == 0)
            {
                // removeNullableType is applied so the NULL carries the base type.
                ExpData t = element.expData.removeNullableType();
                if (t == ExpData.UNDEF || t == ExpData.NULL)
                    t = expData.removeNullableType();
                setTypedNull(t);
                return;
            }
            foreach (Expression e in children())
                e.convertToNull(db, element, expString);
        }

        /// <summary>
        /// GROUPING ( x ) is 0 when x is grouped in q, 1 when it is rolled up.
        /// </summary>
        public void simplifyGroupingFunction(InMemoryDatabase db, InMemoryQuery q)
        {
            // GROUPING is resolved at compile time: str(p1) is compared with the printed GROUP BY
            // expressions of q, ignoring case. Under GROUP BY a, b, GROUPING(a) gives 0 and
            // GROUPING(c) gives 1, and the node becomes that INT constant.
            if (op == ExpOp.FUNC_1P && f1 == FuncOp_1P.GROUPING)
            {
                // Only the function's argument text is compared; the walk does not go inside the
                // GROUPING call.
                string arg = str(p1);
                bool grouped = false;
                foreach (Expression g in q.getGroupBy())
                {
                    if (string.Compare(g.ToString(), arg, StringComparison.OrdinalIgnoreCase) == 0)
                        grouped = true;
                }
                setIntConst(grouped ? 0 : 1);
                return;
            }
            foreach (Expression e in children())
                e.simplifyGroupingFunction(db, q);
        }
    }
}
