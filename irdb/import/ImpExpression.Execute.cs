/*
 * Evaluates one node of an import-script expression tree and returns its value wrapped in an
 * ImpVar. The single execute method switches on the node kind. Constants and built-ins are wrapped
 * directly, variables are read from the program context, and operators and functions first
 * evaluate their child expressions p1, p2, p3 or the list pn by calling execute on them. Table and
 * SQL nodes consult context.db. Errors travel through the out parameters: success starts true,
 * each child call overwrites success and output, and a failure returns null at once, so the
 * innermost failing node's message reaches the caller unchanged.
 */
using System;
using System.Runtime.CompilerServices;
using irdb;

namespace irdb.import
{
    /// <summary>
    /// Represents an expression in the import DSL, including constants, variables, built-in functions,
    /// and column references. Supports recursive evaluation of nested expressions.
    /// </summary>
    public partial class ImpExpression
    {
        /// <summary>
        /// Evaluates this expression within the given program context, returning the result as an ImpVar.
        /// </summary>
        /// <param name="context">The current import program context containing variables and database.</param>
        /// <param name="success">True if evaluation succeeded; false if a type error or missing variable occurred.</param>
        /// <param name="output">Receives the error message when evaluation fails.</param>
        /// <returns>An ImpVar holding the evaluated value, or null if evaluation failed.</returns>
        public ImpVar execute(ImpProgram context, out bool success, out string output)
        {
            // retval is returned at the end of the method only by the simple cases that break out
            // of the switch. Most other cases return directly from inside their own branch.
            ImpVar retval = null;
            // Both out values must be assigned before any return, so they are preset to the
            // success state. Each failure branch below overwrites them before returning null.
            success = true;
            output = "";
            // Branches on the node kind set when the expression was built. The same field is
            // switched on again inside the binary-operator case to pick the operation.
            switch(type)
            {
                // Constant nodes wrap the literal stored on this node in a fresh ImpVariable of
                // the matching CLR type, so each evaluation yields its own wrapper object.
                case ImpExpType.STRING_CONST:
                    retval = new ImpVariable<string>() { value = stringConst };
                    break;
                case ImpExpType.GENTEMP:
                    // A temporary table name is requested from the database on every evaluation,
                    // so two evaluations of the same GENTEMP node can produce different names.
                    string gentemp = context.db.generateTempTableName();
                    retval = new ImpVariable<string>() { value = gentemp };
                    break;
                case ImpExpType.CURRENTDIR:
                    // Returns context.outputDir from the running program context as a string
                    // value.
                    string outputDir = context.outputDir;
                    retval = new ImpVariable<string>() { value = outputDir };
                    break;
                case ImpExpType.INT32_CONST:
                    retval = new ImpVariable<int>() { value = intconst };
                    break;
                case ImpExpType.BOOL_CONST:
                    retval = new ImpVariable<bool>() { value = boolconst };
                    break;
                case ImpExpType.DECIMAL_CONST:
                    retval = new ImpVariable<decimal>() { value = decimalconst };
                    break;
                case ImpExpType.GUID_CONST:
                    retval = new ImpVariable<Guid>() { value = guidconst };
                    break;
                case ImpExpType.INT64_CONST:
                    retval = new ImpVariable<long>() { value = longconst };
                    break;
                case ImpExpType.DOUBLE_CONST:
                    retval = new ImpVariable<double>() { value = realconst };
                    break;
                case ImpExpType.DATETIME_CONST:
                    retval = new ImpVariable<DateTime>() { value = dateconst };
                    break;
                case ImpExpType.NULL:
                    // The NULL literal carries an ImpGenericNull value with its null flag set. The
                    // EQ and NEQ comparisons and CONCAT below detect nulls through the data type
                    // or isNull rather than through the stored value.
                    ImpVariable<ImpGenericNull> nullVar = new ImpVariable<ImpGenericNull>();
                    nullVar.setValue(new ImpGenericNull());
                    nullVar.setNull(true);
                    retval = nullVar;
                    break;
                case ImpExpType.VARIABLE:
                    // Reading an undeclared name is an error rather than a default value.
                    // VAREXISTS further down is the way to test for a name without failing.
                    if (context.variables.ContainsKey(variableName))
                    {
                        // The ImpVar held in context.variables is returned as it stands, without
                        // wrapping it in a new variable.
                        retval = context.variables[variableName];
                    }
                    else
                    {
                        output = "Variable " + variableName + " is not declared.";
                        success = false;
                        return null;
                    }
                    break;
                // All binary operators, two-parameter functions and comparisons share this path.
                // Both operands are checked for presence, then evaluated left to right, and each
                // operand's data type and raw value are captured before dispatch on the operation.
                case ImpExpType.PLUS:
                case ImpExpType.MINUS:
                case ImpExpType.MULT:
                case ImpExpType.DIV:
                case ImpExpType.MOD:
                case ImpExpType.FUNC2P:
                case ImpExpType.COMP:
                    // A missing operand is reported before anything is evaluated, so neither child
                    // runs when either one is absent.
                    if (p1 == null)
                    {
                        success = false;
                        output = "First Param is null";
                        return null;
                    }
                    if (p2 == null)
                    {
                        success = false;
                        output = "Second Param is null";
                        return null;
                    }
                    // The left operand is evaluated first. If it fails, its success and output
                    // values pass straight up and the right operand is never evaluated.
                    ImpVar var1 = p1.execute(context, out success, out output);
                    if (!success)
                        return null;
                    // The data type comes from the ImpVar rather than from the CLR value, so the
                    // checks below use the import language's type names such as DATETIME, STRING
                    // and NULL.
                    ImpDataTypes type1 = var1.getDataType();
                    // Values are held as dynamic, so the arithmetic and comparisons below are
                    // bound at run time against the actual CLR types. For example, int plus double
                    // yields double.
                    dynamic v1 = var1.getValue();
                    ImpVar var2 = p2.execute(context, out success, out output);
                    if (!success)
                        return null;
                    ImpDataTypes type2 = var2.getDataType();
                    dynamic v2 = var2.getValue();
                    // v3 receives only the arithmetic results. Comparison and function cases
                    // return their own typed wrappers and never reach the wrapping at the end of
                    // this case.
                    dynamic v3 = null;
                    switch (type)
                    {
                        // With dynamic binding, two ints divide as integers: 7 / 2 gives 3, while
                        // 7 / 2.0 gives 3.5. An integer divide by zero throws
                        // DivideByZeroException, which is not caught in this method. A double
                        // divide by zero gives infinity.
                        case ImpExpType.DIV:
                            v3 = v1 / v2;
                            break;
                        // Remainder follows C# rules, where the sign follows the dividend, so -7 %
                        // 3 gives -1 and 7 % -3 gives 1.
                        case ImpExpType.MOD:
                            v3 = v1 % v2;
                            break;
                        case ImpExpType.MULT:
                            v3 = v1 * v2;
                            break;
                        // Plus follows C# operator rules at run time, so when either operand is a
                        // string it concatenates rather than adds. For example, "a" + 1 gives
                        // "a1".
                        case ImpExpType.PLUS:
                            v3 = v1 + v2;
                            break;
                        case ImpExpType.MINUS:
                            v3 = v1 - v2;
                            break;
                        case ImpExpType.COMP:
                            // Each comparison produces a new bool variable, which is returned
                            // directly after the inner switch rather than going through v3.
                            ImpVariable<bool> boolResult = new ImpVariable<bool>();
                            switch (comp)
                            {
                                // When the right operand reports type NULL, equality means the
                                // left value is null. Otherwise both values are compared as text
                                // ignoring case, so 5 equals "5" and "abc" equals "ABC".
                                case ExpComp.EQ:
                                    if(type2 == ImpDataTypes.NULL)
                                    {
                                        boolResult.value = var1.isNull();                                    
                                    }
                                    else
                                    {
                                        boolResult.value = v1.ToString().Equals(v2.ToString(), StringComparison.OrdinalIgnoreCase) == true;
                                    }
                                    break;
                                // NEQ mirrors EQ: the same test against a NULL right operand and
                                // the same case-insensitive text comparison, each with the
                                // opposite result.
                                case ExpComp.NEQ:
                                    if(type2 == ImpDataTypes.NULL)
                                    {
                                        boolResult.value = !var1.isNull();      
                                    }
                                    else
                                    {
                                        boolResult.value = v1.ToString().Equals(v2.ToString(), StringComparison.OrdinalIgnoreCase) == false;
                                    }
                                    break;
                                // The four ordering comparisons are reduced to GT and GTE, so each
                                // type branch below needs only two forms.
                                case ExpComp.LT:
                                case ExpComp.LTE:
                                case ExpComp.GT:
                                case ExpComp.GTE:
                                    // comp2 is a working copy, so the node's own comp field stays
                                    // unchanged for later evaluations of the same tree.
                                    ExpComp comp2 = comp;
                                    // a < b is rewritten as b > a, and a <= b as b >= a, by
                                    // swapping the values, the types and the ImpVar references
                                    // together. All three must be swapped so the type checks below
                                    // still match the values they guard.
                                    if (comp2 == ExpComp.LT || comp2 == ExpComp.LTE)
                                    {
                                        var tempv = v1;
                                        v1 = v2;
                                        v2 = tempv;
                                        var tempt = type1;
                                        type1 = type2;
                                        type2 = tempt;
                                        ImpVar tempevar = var1;
                                        var1 = var2;
                                        var2 = tempevar;
                                        if (comp2 == ExpComp.LT)
                                        {
                                            comp2 = ExpComp.GT;
                                        }
                                        if (comp2 == ExpComp.LTE)
                                        {
                                            comp2 = ExpComp.GTE;
                                        }
                                    }
                                    // Compare methods return a negative, zero or positive int.
                                    // Testing that result against 0.0 gives strict greater-than,
                                    // while testing against -0.5 also accepts 0, giving
                                    // greater-or-equal. For two equal values Compare returns 0: 0
                                    // > 0.0 is false for GT, and 0 > -0.5 is true for GTE.
                                    double zeroPointFive = 0.0;
                                    if (comp2 == ExpComp.GTE)
                                    {
                                        zeroPointFive = -0.5;
                                    }
                                    // Two DATETIME values are ordered by DateTime.Compare using
                                    // the threshold chosen above.
                                    if (type1 == ImpDataTypes.DATETIME && type2 == ImpDataTypes.DATETIME)
                                    {
                                        DateTime d2 = (DateTime)v2;
                                        boolResult.value = (((DateTime.Compare(((DateTime)v1), d2) > zeroPointFive)) ? true : false);
                                    }
                                    else if ((type1.IsNumeric() && type2.IsNumeric()) || 
                                    (type1 == ImpDataTypes.BOOLEAN && type2 == ImpDataTypes.BOOLEAN))
                                    {
                                        // Numeric pairs and boolean pairs use the dynamic >= and >
                                        // operators directly, so mixed numeric types such as int
                                        // against double are promoted by C# rules before
                                        // comparing.
                                        if (comp2 == ExpComp.GTE)
                                        {
                                            boolResult.value = ((v1 >= v2) ? true : false);
                                        }
                                        else
                                        {
                                            boolResult.value = ((v1 > v2) ? true : false);
                                        }
                                    }
                                    else if(type1 == ImpDataTypes.DATETIME && type2 == ImpDataTypes.STRING)
                                    {
                                        // A DATETIME against a STRING parses the string with
                                        // DateTime.Parse, which uses the current culture and
                                        // throws FormatException on text it cannot read; that
                                        // exception is not caught here. Because of the swap above,
                                        // a STRING on the left and a DATETIME on the right also
                                        // lands here when the operator is LT or LTE.
                                        DateTime d1 = Convert.ToDateTime(v1);
                                        DateTime d2 = DateTime.Parse(v2);
                                        boolResult.value = ((DateTime.Compare(d1, d2) > zeroPointFive) ? true:false);
                                    }
                                    else if (type1 == ImpDataTypes.STRING && type2 == ImpDataTypes.STRING)
                                    {
                                        // Two strings are ordered by ordinal comparison ignoring
                                        // case, so "apple" equals "APPLE" and "b" is greater than
                                        // "A".
                                        boolResult.value = ((string.Compare(v1.ToString(), v2.ToString(), StringComparison.OrdinalIgnoreCase) > zeroPointFive) ? true : false);
                                    }
                                    else
                                    {
                                        // Any other pairing, such as a string against a number, is
                                        // rejected rather than converted.
                                        success = false;
                                        output = "Incompatible datatypes for comparison operator.";
                                        return null;
                                    }
                                    break;
                            }
                            return boolResult;
                        case ImpExpType.FUNC2P:
                            // Each two-parameter function receives the already evaluated operands
                            // v1 and v2 with their types type1 and type2. Each case checks the
                            // types it needs and returns its own typed result.
                            switch (f2)
                            {
                                case ImpFunc_2P.LEFT:
                                    // LEFT accepts any first value through ToString but needs a
                                    // numeric count. (int)v2 truncates a double, so a count of 2.9
                                    // passes 2 to Left.
                                    if (!type2.IsNumeric())
                                    {
                                        success = false;
                                        output = "The Left Function second parameter must be numeric.";
                                        return null;
                                    }
                                    ImpVariable<string> leftRetVal = new ImpVariable<string>();
                                    string leftVal = Left(v1.ToString(), (int)v2);
                                    leftRetVal.setValue(leftVal);
                                    return leftRetVal;
                                case ImpFunc_2P.RIGHT:
                                    // RIGHT follows the same rules as LEFT, including the
                                    // truncation of a fractional count before Right is called.
                                    if (!type2.IsNumeric())
                                    {
                                        success = false;
                                        output = "The RIGHT Function second parameter must be numeric.";
                                        return null;
                                    }
                                    ImpVariable<string> rightRetVal = new ImpVariable<string>();
                                    string rightVal = Right(v1.ToString(), (int)v2);
                                    rightRetVal.setValue(rightVal);
                                    return rightRetVal;
                                case ImpFunc_2P.DATEPART:
                                    // DATEPART expects the part name first and the date second;
                                    // both types are checked before the name is examined.
                                    if (type1 != ImpDataTypes.STRING)
                                    {
                                        success = false;
                                        output = "The DATEPART Function first parameter must be a String.";
                                        return null;
                                    }
                                    if (type2 != ImpDataTypes.DATETIME)
                                    {
                                        success = false;
                                        output = "The DATEPART Function second parameter must be a DateTime.";
                                        return null;
                                    }
                                    string v11 = v1.ToString();
                                    DateTime v22 = (DateTime)v2;
                                    int rv = 0;
                                    // Part names are matched exactly as written, with no
                                    // lower-casing, unlike DATEADD below. "q" gives the quarter,
                                    // so a value in month 8 gives (8 + 2) / 3 = 3.
                                    switch (v11)
                                    {
                                        case "dd":
                                        case "d":
                                            rv = v22.Day;
                                            break;
                                        case "ww":
                                        case "w":
                                            // Two different week helpers are used: the "w" and
                                            // "ww" names go to NDate.getWeekInYear, while
                                            // "iso_week" goes to Util.GetIso8601WeekOfYear.
                                            rv = NDate.getWeekInYear(v22);
                                            break;
                                        case "mm":
                                        case "m":
                                            rv = v22.Month;
                                            break;
                                        case "q":
                                            // Integer division maps months to quarters: month 3
                                            // gives 5 / 3 = 1, month 4 gives 6 / 3 = 2, and month
                                            // 12 gives 14 / 3 = 4.
                                            rv = (v22.Month + 2)/ 3;
                                            break;
                                        case "yy":
                                        case "yyyy":
                                        case "y":
                                            rv = v22.Year;
                                            break;
                                        case "hh":
                                        case "h":
                                            rv = v22.Hour;
                                            break;
                                        case "n":
                                            rv = v22.Minute;
                                            break;
                                        case "s":
                                            rv = v22.Second;
                                            break;
                                        case "iso_week":
                                            rv = Util.GetIso8601WeekOfYear(v22);
                                            break;
                                        // An unknown part name is an error naming the text that
                                        // was given.
                                        default:
                                        {
                                            success = false;
                                            output = "The first parameter " + v11 + " is not a valid option for DATEPART.";
                                            return null;
                                        }
                                    }
                                    // Each part name that reaches here produces an int.
                                    ImpVariable<int> datePart = new ImpVariable<int>();
                                    datePart.setValue(rv);
                                    return datePart;
                                case ImpFunc_2P.CONCAT:
                                    // Null operands are passed to ConcatIRDB as null strings
                                    // rather than as their text, so that helper alone decides how
                                    // nulls combine.
                                    bool b1isNull = var1.isNull();
                                    bool b2isNull = var2.isNull();
                                    string s1 = b1isNull ? null : v1.ToString();
                                    string s2 = b2isNull ? null : v2.ToString();
                                    string concatResult = FuncOp_NP_Extensions.ConcatIRDB(s1, s2);
                                    ImpVariable<string> concatStr = new ImpVariable<string>();
                                    concatStr.setValue(concatResult);
                                    return concatStr;
                                case ImpFunc_2P.FORMAT:
                                    // A string first value ignores the format argument. A numeric
                                    // value uses its own ToString(format), so 3.14159 with "0.00"
                                    // gives "3.14" under a culture that uses a period. Any other
                                    // type is cast to DateTime, which throws at run time for a
                                    // value that is not a date.
                                    if (type1 == ImpDataTypes.STRING)                          
                                    {
                                        v3 = v1.ToString();
                                    }
                                    else if (type1.IsNumeric())
                                    {
                                        v3 = v1.ToString(v2.ToString());
                                    }
                                    else
                                    {
                                        v3 = ((DateTime)v1).ToString(v2.ToString());                                    
                                    }
                                    ImpVariable<string> result = new ImpVariable<string>();
                                    result.setValue(v3);
                                    return result;
                                case ImpFunc_2P.CONTAINS:
                                    // A null answer from ContainsIRDB is reported as false, so
                                    // CONTAINS yields a plain bool.
                                    string s11 = v1.ToString();
                                    string s22 = v2.ToString();
                                    bool? containsResult = s11.ContainsIRDB(s22);
                                    bool rtn = containsResult==null ? false : (bool)containsResult;
                                    ImpVariable<bool> stringContains = new ImpVariable<bool>();
                                    stringContains.setValue(rtn);
                                    return stringContains;
                                case ImpFunc_2P.STARTSWITH:
                                    // STARTSWITH and ENDSWITH compare the ToString text of both
                                    // operands, so values that are not strings, such as numbers,
                                    // are accepted without a type error.
                                    string s111 = v1.ToString();
                                    string s222 = v2.ToString();
                                    bool startsWithResult = s111.StartsWithIRDB(s222);
                                    ImpVariable<bool> stringStartsWith = new ImpVariable<bool>();
                                    stringStartsWith.setValue(startsWithResult);
                                    return stringStartsWith;
                                case ImpFunc_2P.ENDSWITH:
                                    string s1111 = v1.ToString();
                                    string s2222 = v2.ToString();
                                    bool endsWithResult = s1111.EndsWithIRDB(s2222);
                                    ImpVariable<bool> stringEndsWith = new ImpVariable<bool>();
                                    stringEndsWith.setValue(endsWithResult);
                                    return stringEndsWith;
                                case ImpFunc_2P.SUBSTRING:
                                    // The start position is cast with (int), which truncates a
                                    // fractional value. How positions are counted and how
                                    // out-of-range values behave is left to SubstringIRDB.
                                    if (!type2.IsNumeric())
                                    {
                                        success = false;
                                        output = "The SUBSTRING Function second parameter must be numeric.";
                                        return null;
                                    }
                                    string s11111 = v1.ToString();
                                    int s22222 = (int)v2;
                                    string substrResult = FuncOp_2p_Extensions.SubstringIRDB(s11111, s22222);
                                    ImpVariable<string> stringSubstr = new ImpVariable<string>();
                                    stringSubstr.setValue(substrResult);
                                    return stringSubstr;
                                case ImpFunc_2P.REMOVE:
                                    // REMOVE checks and truncates its numeric position the same
                                    // way SUBSTRING does, then leaves the removal rules to
                                    // RemoveIRDB.
                                    if (!type2.IsNumeric())
                                    {
                                        success = false;
                                        output = "The REMOVE Function second parameter must be numeric.";
                                        return null;
                                    }
                                    string ss11111 = v1.ToString();
                                    int ss22222 = (int)v2;
                                    string removeResult = FuncOp_2p_Extensions.RemoveIRDB(ss11111, ss22222);
                                    ImpVariable<string> stringRemove = new ImpVariable<string>();
                                    stringRemove.setValue(removeResult);
                                    return stringRemove;
                                case ImpFunc_2P.CHARINDEX:
                                    // DBConfig.useSQLStandardForCharIndex decides the argument
                                    // order given to CharIndexIRDB: with the flag set, the first
                                    // operand is passed first, and otherwise the two operands are
                                    // swapped. A null result from the helper becomes 0.
                                    if (DBConfig.useSQLStandardForCharIndex)
                                    {
                                        string string1 = v1.ToString();
                                        string string2 = v2.ToString();
                                        int charIndex = FuncOp_2p_Extensions.CharIndexIRDB(string1, string2) ?? 0;
                                        ImpVariable<int> intResult1 = new ImpVariable<int>();
                                        intResult1.setValue(charIndex);
                                        return intResult1;
                                    }
                                    else
                                    {
                                        string string1 = v1.ToString();
                                        string string2 = v2.ToString();
                                        int charIndex = FuncOp_2p_Extensions.CharIndexIRDB(string2, string1) ?? 0;
                                        ImpVariable<int> intResult1 = new ImpVariable<int>();
                                        intResult1.setValue(charIndex);
                                        return intResult1;
                                    }
                                case ImpFunc_2P.LOG:
                                    // Two-parameter LOG returns Math.Log(value, base), so LOG(8,
                                    // 2) gives 3. The error messages include p1 or p2 through
                                    // ToString, so the user sees the offending expression.
                                    if (!type1.IsNumeric())
                                    {
                                        success = false;
                                        output = p1.ToString() + " is not a valid input to the LOG function. First Parameter needs to be numeric.";
                                        return null;
                                    }
                                    if (!type2.IsNumeric())
                                    {
                                        success = false;
                                        output = p2.ToString() + " is not a valid input to the LOG function. Second Parameter needs to be numeric.";
                                        return null;
                                    }
                                     // The (double) casts on dynamic values convert int, long or
                                     // decimal operands explicitly at run time.
                                     double v111 = (double)v1;
                                     double v222 = (double)v2;
                                     double logResult = Math.Log(v111, v222);
                                    ImpVariable<double> intResult2 = new ImpVariable<double>();
                                    intResult2.setValue(logResult);
                                    return intResult2;                    
                                case ImpFunc_2P.POW:
                                    // POW returns Math.Pow as a double even for two int inputs, so
                                    // POW(2, 10) gives 1024.0.
                                    if (!type1.IsNumeric())
                                    {
                                        success = false;
                                        output = p1.ToString() + " is not a valid input to the POW function. First Parameter needs to be numeric.";
                                        return null;
                                    }
                                    if (!type2.IsNumeric())
                                    {
                                        success = false;
                                        output = p2.ToString() + " is not a valid input to the POW function. Second Parameter needs to be numeric.";
                                        return null;
                                    }
                                     double a = (double)v1;
                                     double b = (double)v2;
                                     double powResult = Math.Pow(a, b);
                                    ImpVariable<double> powIntResult = new ImpVariable<double>();
                                    powIntResult.setValue(powResult);
                                    return powIntResult;
                                // Math.Round with a digit count rounds halves to even, so
                                // ROUND(2.5, 0) gives 2 and ROUND(3.5, 0) gives 4. The digit count
                                // is truncated to int, and Math.Round throws
                                // ArgumentOutOfRangeException for counts outside 0 to 15.
                                case ImpFunc_2P.ROUND:
                                    if (!type1.IsNumeric())
                                    {
                                        success = false;
                                        output = p1.ToString() + " is not a valid input to the ROUND function. First Parameter needs to be numeric.";
                                        return null;
                                    }
                                    if (!type2.IsNumeric())
                                    {
                                        success = false;
                                        output = p2.ToString() + " is not a valid input to the ROUND function. Second Parameter needs to be numeric.";
                                        return null;
                                    }
                                     double aa = (double)v1;
                                     double bb = (double)v2;
                                     double roundResult = Math.Round(aa, (int)bb);
                                    ImpVariable<double> roundIntResult = new ImpVariable<double>();
                                    roundIntResult.setValue(roundResult);
                                    return roundIntResult;
                                // Truncation to a number of decimal places scales up by a power of
                                // ten, drops the fraction toward zero and scales back. For 3.14159
                                // with 2, the scale is 100, Truncate(314.159) is 314, and 314 /
                                // 100 gives 3.14. Negative values also move toward zero, so -3.149
                                // gives -3.14.
                                case ImpFunc_2P.TRUNCATE:
                                    if (!type1.IsNumeric())
                                    {
                                        success = false;
                                        output = p1.ToString() + " is not a valid input to the TRUNC function. First Parameter needs to be numeric.";
                                        return null;
                                    }
                                    if (!type2.IsNumeric())
                                    {
                                        success = false;
                                        output = p2.ToString() + " is not a valid input to the TRUNC function. Second Parameter needs to be numeric.";
                                        return null;
                                    }
                                    double value = (double)v1;
                                    double ten = 10.0;
                                     double scale = Math.Pow(ten, (int)v2);
                                     double truncResult = Math.Truncate(value * scale) / scale;
                                    ImpVariable<double> truncIntResult = new ImpVariable<double>();
                                    truncIntResult.setValue(truncResult);
                                    return truncIntResult;
                                case ImpFunc_2P.ATAN2:
                                    // ATAN2 passes the first parameter as y and the second as x to
                                    // Math.Atan2, so ATAN2(1, 1) gives pi/4 radians.
                                    if (!type1.IsNumeric())
                                    {
                                        success = false;
                                        output = p1.ToString() + " is not a valid input to the ATAN2 function. First Parameter needs to be numeric.";
                                        return null;
                                    }
                                    if (!type2.IsNumeric())
                                    {
                                        success = false;
                                        output = p2.ToString() + " is not a valid input to the ATAN2 function. Second Parameter needs to be numeric.";
                                        return null;
                                    }
                                     double ca = (double)v1;
                                     double cb = (double)v2;
                                     double a2Result = Math.Atan2(ca, cb);
                                    ImpVariable<double> a2IntResult = new ImpVariable<double>();
                                    a2IntResult.setValue(a2Result);
                                    return a2IntResult;
                                case ImpFunc_2P.MIN:
                                    // MIN and MAX convert both values to double, so the result is
                                    // a double even for two ints. A long beyond 2^53 may not be
                                    // represented exactly.
                                    if (!type1.IsNumeric())
                                    {
                                        success = false;
                                        output = p1.ToString() + " is not a valid input to the MIN function. First Parameter needs to be numeric.";
                                        return null;
                                    }
                                    if (!type2.IsNumeric())
                                    {
                                        success = false;
                                        output = p2.ToString() + " is not a valid input to the MIN function. Second Parameter needs to be numeric.";
                                        return null;
                                    }
                                     double minLeft = (double)v1;
                                     double minRight = (double)v2;
                                     double minResult = Math.Min(minLeft, minRight);
                                    ImpVariable<double> minIntResult = new ImpVariable<double>();
                                    minIntResult.setValue(minResult);
                                    return minIntResult;
                                case ImpFunc_2P.MAX:
                                    if (!type1.IsNumeric())
                                    {
                                        success = false;
                                        output = p1.ToString() + " is not a valid input to the MAX function. First Parameter needs to be numeric.";
                                        return null;
                                    }
                                    if (!type2.IsNumeric())
                                    {
                                        success = false;
                                        output = p2.ToString() + " is not a valid input to the MAX function. Second Parameter needs to be numeric.";
                                        return null;
                                    }
                                     double maxLeft = (double)v1;
                                     double maxRight = (double)v2;
                                     double maxResult = Math.Max(maxLeft, maxRight);
                                    ImpVariable<double> maxIntResult = new ImpVariable<double>();
                                    maxIntResult.setValue(maxResult);
                                    return maxIntResult;
                                case ImpFunc_2P.DATEDIFFMILLISECOND:
                                    // The difference is second minus first, so a later second date
                                    // gives a positive count. The (long) cast drops any fractional
                                    // millisecond toward zero.
                                    if (type1 != ImpDataTypes.DATETIME)
                                    {
                                        success = false;
                                        output = p1.ToString() + " is not a valid input to the DATEDIFFMILLISECOND function. First Parameter needs to be a Datetime.";
                                        return null;
                                    }
                                    if (type2 != ImpDataTypes.DATETIME)
                                    {
                                        success = false;
                                        output = p2.ToString() + " is not a valid input to the DATEDIFFMILLISECOND function. Second Parameter needs to be a Datetime.";
                                        return null;
                                    }
                                    DateTime td1da = (DateTime)v2;
                                    DateTime focusDate = (DateTime) v1;
                                     long msDiff = (long)(td1da-focusDate).TotalMilliseconds;
                                    ImpVariable<long> msDiffRes = new ImpVariable<long>();
                                    msDiffRes.setValue(msDiff);
                                    return msDiffRes;
                                case ImpFunc_2P.DATEDIFFTICK:
                                    if (type1 != ImpDataTypes.DATETIME)
                                    {
                                        success = false;
                                        output = p1.ToString() + " is not a valid input to the DATEDIFFTICK function. First Parameter needs to be a Datetime.";
                                        return null;
                                    }
                                    if (type2 != ImpDataTypes.DATETIME)
                                    {
                                        success = false;
                                        output = p2.ToString() + " is not a valid input to the DATEDIFFTICK function. Second Parameter needs to be a Datetime.";
                                        return null;
                                    }
                                    // A .NET tick is 100 nanoseconds, so one millisecond is 10000
                                    // ticks. The tick count is rebuilt from TotalMilliseconds,
                                    // again as second date minus first.
                                    double tck = (double)10000;
                                    DateTime td2da = (DateTime)v2;
                                    DateTime focusDate2 = (DateTime) v1;
                                     long tkDiff = (long)(tck*(td2da-focusDate2).TotalMilliseconds);
                                    ImpVariable<long> tkDiffRes = new ImpVariable<long>();
                                    tkDiffRes.setValue(tkDiff);
                                    return tkDiffRes;
                            // A FUNC2P node whose f2 has no case above fails with an error instead
                            // of returning a value.
                            default:
                                success = false;
                                output = "Undefined function with 2 parameters. Function is being parsed, but is not implemented.";
                                return null;
                            }
                            break;
                        }
                    // Only the five arithmetic operators reach here. Their dynamic result is
                    // wrapped in an ImpVariable<dynamic>, so the stored value keeps its run-time
                    // type, such as int for 2 + 3 or double for 2 + 0.5.
                    ImpVariable<dynamic> retval2 = new ImpVariable<dynamic>();
                    retval2.setValue(v3);
                    return retval2;
                case ImpExpType.FUNC0P:
                    // DATE gives today's local date at midnight, GETDATE gives the local date and
                    // time, and GETUTCDATE gives the current UTC time. Each is read when the node
                    // is evaluated, so GETDATE and GETUTCDATE change between evaluations.
                    switch (f0)
                    {
                        case ImpFunc_0P.DATE:
                            ImpVariable<DateTime> dt = new ImpVariable<DateTime>();
                            dt.setValueRaw(DateTime.Today);
                            return dt;
                        case ImpFunc_0P.GETDATE:
                            ImpVariable<DateTime> dt2 = new ImpVariable<DateTime>();
                            dt2.setValueRaw(DateTime.Now);
                            return dt2;
                        case ImpFunc_0P.GETUTCDATE:
                            ImpVariable<DateTime> dt3 = new ImpVariable<DateTime>();
                            dt3.setValueRaw(DateTime.UtcNow);
                            return dt3;
                    }
                    // An f0 value with no case above leaves the switch and reaches the final
                    // return, with retval still null and success still true.
                    break;
                case ImpExpType.FUNC1P:
                    // Every one-parameter function, including VAREXISTS, needs p1 to be present.
                    if (p1 == null)
                    {
                        success = false;
                        output = "First Param is null";
                        return null;
                    }
                    // p1 is inspected, not evaluated. Only a VARIABLE node whose name is a key in
                    // context.variables gives true; any other kind of expression gives false.
                    if (f1 == ImpFunc_1P.VAREXISTS)
                    {
                        // the difference here is VAREXISTS param1 may not exist as a variable
                        bool blResult = false;
                        if (p1.type == ImpExpType.VARIABLE)
                        {
                            string varname = p1.variableName;
                            if (context.variables.ContainsKey(varname))
                            {
                                blResult = true;
                            }
                        }
                        ImpVariable<bool> exists = new ImpVariable<bool>();
                        exists.setValue(blResult);
                        return exists;
                    }
                    else
                    {
                        // Every other one-parameter function evaluates its argument once and then
                        // checks the resulting data type inside its own case.
                        ImpVar var1f1 = p1.execute(context, out success, out output);
                        if (!success)
                            return null;
                        ImpDataTypes type1f1 = var1f1.getDataType();
                        switch (f1)
                        {
                            case ImpFunc_1P.DAY:
                                // The date-part functions from DAY to WEEK each reject anything
                                // but a DATETIME and return one int component read from the
                                // DateTime.
                                if(type1f1 != ImpDataTypes.DATETIME)
                                {
                                    success = false;
                                    output = p1.ToString() + " is not a valid input to the DAY function. Input needs to be a DATETIME.";
                                    return null;
                                }
                                DateTime v11 = (DateTime)var1f1.getValue();
                                 int r = v11.Day;
                                ImpVariable<int> retint = new ImpVariable<int>();
                                retint.setValue(r);
                                return retint;
                            case ImpFunc_1P.MONTH:
                                if (type1f1 != ImpDataTypes.DATETIME)
                                {
                                    success = false;
                                    output = p1.ToString() + " is not a valid input to the MONTH function. Input needs to be a DATETIME.";
                                    return null;
                                }
                                DateTime v12 = (DateTime)var1f1.getValue();
                                 int r2 = v12.Month;
                                ImpVariable<int> retint2 = new ImpVariable<int>();
                                retint2.setValue(r2);
                                return retint2;
                            case ImpFunc_1P.WEEKDAY:
                            case ImpFunc_1P.DAYOFWEEK:
                                if (type1f1 != ImpDataTypes.DATETIME)
                                {
                                    success = false;
                                    output = p1.ToString() + " is not a valid input to the WEEKDAY function. Input needs to be a DATETIME.";
                                    return null;
                                }
                                DateTime v13 = (DateTime)var1f1.getValue();
                                 // DayOfWeek numbers Sunday as 0, so adding 1 gives 1 for Sunday
                                 // through 7 for Saturday.
                                 DayOfWeek r3 = (DayOfWeek)((int)v13.DayOfWeek + 1);
                                ImpVariable<int> retint3 = new ImpVariable<int>();
                                retint3.setValue(r3);
                                return retint3;
                            case ImpFunc_1P.YEAR:
                                if (type1f1 != ImpDataTypes.DATETIME)
                                {
                                    success = false;
                                    output = p1.ToString() + " is not a valid input to the YEAR function. Input needs to be a DATETIME.";
                                    return null;
                                }
                                DateTime v14 = (DateTime)var1f1.getValue();
                                 int r4 = v14.Year;
                                ImpVariable<int> retint4 = new ImpVariable<int>();
                                retint4.setValue(r4);
                                return retint4;
                            case ImpFunc_1P.QUARTER:
                                if (type1f1 != ImpDataTypes.DATETIME)
                                {
                                    success = false;
                                    output = p1.ToString() + " is not a valid input to the QUARTER function. Input needs to be a DATETIME.";
                                    return null;
                                }
                                DateTime v15 = (DateTime)var1f1.getValue();
                                 // Uses the same month-to-quarter formula as DATEPART "q": months
                                 // 1 to 3 give 1, and months 10 to 12 give 4.
                                 int r5 = (2 + v15.Month) / 3;
                                ImpVariable<int> retint5 = new ImpVariable<int>();
                                retint5.setValue(r5);
                                return retint5;
                            case ImpFunc_1P.HOUR:
                                if (type1f1 != ImpDataTypes.DATETIME)
                                {
                                    success = false;
                                    output = p1.ToString() + " is not a valid input to the HOUR function. Input needs to be a DATETIME.";
                                    return null;
                                }
                                DateTime v16 = (DateTime)var1f1.getValue();
                                 int r6 = v16.Hour;
                                ImpVariable<int> retint6 = new ImpVariable<int>();
                                retint6.setValue(r6);
                                return retint6;
                            case ImpFunc_1P.MINUTE:
                                if (type1f1 != ImpDataTypes.DATETIME)
                                {
                                    success = false;
                                    output = p1.ToString() + " is not a valid input to the MINUTE function. Input needs to be a DATETIME.";
                                    return null;
                                }
                                DateTime v17 = (DateTime)var1f1.getValue();
                                 int r7 = v17.Minute;
                                ImpVariable<int> retint7 = new ImpVariable<int>();
                                retint7.setValue(r7);
                                return retint7;
                            case ImpFunc_1P.SECOND:
                                if (type1f1 != ImpDataTypes.DATETIME)
                                {
                                    success = false;
                                    output = p1.ToString() + " is not a valid input to the SECOND function. Input needs to be a DATETIME.";
                                    return null;
                                }
                                DateTime v18 = (DateTime)var1f1.getValue();
                                 int r8 = v18.Second;
                                ImpVariable<int> retint8 = new ImpVariable<int>();
                                retint8.setValue(r8);
                                return retint8;
                            case ImpFunc_1P.DAYOFYEAR:
                                if (type1f1 != ImpDataTypes.DATETIME)
                                {
                                    success = false;
                                    output = p1.ToString() + " is not a valid input to the DAYOFYEAR function. Input needs to be a DATETIME.";
                                    return null;
                                }
                                DateTime v19 = (DateTime)var1f1.getValue();
                                 int r9 = v19.DayOfYear;
                                ImpVariable<int> retint9 = new ImpVariable<int>();
                                retint9.setValue(r9);
                                return retint9;
                            case ImpFunc_1P.WEEK:
                                if (type1f1 != ImpDataTypes.DATETIME)
                                {
                                    success = false;
                                    output = p1.ToString() + " is not a valid input to the WEEK function. Input needs to be a DATETIME.";
                                    return null;
                                }
                                DateTime v20 = (DateTime)var1f1.getValue();
                                 // Uses the same week helper as the "w" name of DATEPART, so the
                                 // two give matching numbers.
                                 int r10 = NDate.getWeekInYear(v20);
                                ImpVariable<int> retint10 = new ImpVariable<int>();
                                retint10.setValue(r10);
                                return retint10;
                            case ImpFunc_1P.ABS:
                                // ABS negates through dynamic, so the result keeps the input's
                                // numeric type: -5 gives int 5 and -2.5 gives double 2.5. A zero
                                // or positive value passes through unchanged.
                                if (!type1f1.IsNumeric())
                                {
                                    success = false;
                                    output = p1.ToString() + " is not a valid input to the ABS function. Input needs to be numeric.";
                                    return null;
                                }
                                dynamic v21 = var1f1.getValue();
                                if (v21<0)
                                {
                                    v21 = -v21;
                                }
                                ImpVariable<dynamic> retint11 = new ImpVariable<dynamic>();
                                retint11.setValue(v21);
                                return retint11;
                            // The math functions from EXP to ATAN convert the value to double and
                            // wrap the Math result as a double. Inputs outside a function's domain
                            // give NaN or infinity rather than an error: SQRT(-1) and ASIN(2) give
                            // NaN, and LOG(0) gives negative infinity.
                            case ImpFunc_1P.EXP:
                                if (!type1f1.IsNumeric())
                                {
                                    success = false;
                                    output = p1.ToString() + " is not a valid input to the EXP function. Input needs to be numeric.";
                                    return null;
                                }
                                dynamic v22 = var1f1.getValue();
                                 double dr = Math.Exp((double)v22);
                                ImpVariable<double> retint12 = new ImpVariable<double>();
                                retint12.setValue(dr);
                                return retint12;
                            case ImpFunc_1P.SQRT:
                                if (!type1f1.IsNumeric())
                                {
                                    success = false;
                                    output = p1.ToString() + " is not a valid input to the SQRT function. Input needs to be numeric.";
                                    return null;
                                }
                                dynamic v23 = var1f1.getValue();
                                 double dr2 = Math.Sqrt((double)v23);
                                ImpVariable<double> retint13 = new ImpVariable<double>();
                                retint13.setValue(dr2);
                                return retint13;
                            case ImpFunc_1P.LOG:
                                if (!type1f1.IsNumeric())
                                {
                                    success = false;
                                    output = p1.ToString() + " is not a valid input to the LOG function. Input needs to be numeric.";
                                    return null;
                                }
                                dynamic v24 = var1f1.getValue();
                                 // One-parameter LOG is the natural logarithm, so LOG(1) gives 0.
                                 // The base-taking form is the two-parameter LOG above.
                                 double dr3 = Math.Log((double)v24);
                                ImpVariable<double> retint14 = new ImpVariable<double>();
                                retint14.setValue(dr3);
                                return retint14;
                            case ImpFunc_1P.SIN:
                                if (!type1f1.IsNumeric())
                                {
                                    success = false;
                                    output = p1.ToString() + " is not a valid input to the SIN function. Input needs to be numeric.";
                                    return null;
                                }
                                dynamic v25 = var1f1.getValue();
                                 // SIN, COS and TAN take their argument in radians, so SIN(0)
                                 // gives 0 and COS(0) gives 1.
                                 double dr4 = Math.Sin((double)v25);
                                ImpVariable<double> retint15 = new ImpVariable<double>();
                                retint15.setValue(dr4);
                                return retint15;
                            case ImpFunc_1P.COS:
                                if (!type1f1.IsNumeric())
                                {
                                    success = false;
                                    output = p1.ToString() + " is not a valid input to the COS function. Input needs to be numeric.";
                                    return null;
                                }
                                dynamic v26 = var1f1.getValue();
                                 double dr5 = Math.Cos((double)v26);
                                ImpVariable<double> retint16 = new ImpVariable<double>();
                                retint16.setValue(dr5);
                                return retint16;
                            case ImpFunc_1P.TAN:
                                if (!type1f1.IsNumeric())
                                {
                                    success = false;
                                    output = p1.ToString() + " is not a valid input to the TAN function. Input needs to be numeric.";
                                    return null;
                                }
                                dynamic v27 = var1f1.getValue();
                                 double dr6 = Math.Tan((double)v27);
                                ImpVariable<double> retint17 = new ImpVariable<double>();
                                retint17.setValue(dr6);
                                return retint17;
                            case ImpFunc_1P.SINH:
                                if (!type1f1.IsNumeric())
                                {
                                    success = false;
                                    output = p1.ToString() + " is not a valid input to the SINH function. Input needs to be numeric.";
                                    return null;
                                }
                                dynamic v28 = var1f1.getValue();
                                 double dr7 = Math.Sinh((double)v28);
                                ImpVariable<double> retint18 = new ImpVariable<double>();
                                retint18.setValue(dr7);
                                return retint18;
                            case ImpFunc_1P.COSH:
                                if (!type1f1.IsNumeric())
                                {
                                    success = false;
                                    output = p1.ToString() + " is not a valid input to the COSH function. Input needs to be numeric.";
                                    return null;
                                }
                                dynamic v29 = var1f1.getValue();
                                 double dr8 = Math.Cosh((double)v29);
                                ImpVariable<double> retint19 = new ImpVariable<double>();
                                retint19.setValue(dr8);
                                return retint19;
                            case ImpFunc_1P.TANH:
                                if (!type1f1.IsNumeric())
                                {
                                    success = false;
                                    output = p1.ToString() + " is not a valid input to the TANH function. Input needs to be numeric.";
                                    return null;
                                }
                                dynamic v30 = var1f1.getValue();
                                 double dr9 = Math.Tanh((double)v30);
                                ImpVariable<double> retint20 = new ImpVariable<double>();
                                retint20.setValue(dr9);
                                return retint20;
                            case ImpFunc_1P.ASIN:
                                if (!type1f1.IsNumeric())
                                {
                                    success = false;
                                    output = p1.ToString() + " is not a valid input to the ASIN function. Input needs to be numeric.";
                                    return null;
                                }
                                dynamic v31 = var1f1.getValue();
                                 double dr10 = Math.Asin((double)v31);
                                ImpVariable<double> retint21 = new ImpVariable<double>();
                                retint21.setValue(dr10);
                                return retint21;
                            case ImpFunc_1P.ACOS:
                                if (!type1f1.IsNumeric())
                                {
                                    success = false;
                                    output = p1.ToString() + " is not a valid input to the ACOS function. Input needs to be numeric.";
                                    return null;
                                }
                                dynamic v32 = var1f1.getValue();
                                 double dr11 = Math.Acos((double)v32);
                                ImpVariable<double> retint22 = new ImpVariable<double>();
                                retint22.setValue(dr11);
                                return retint22;
                            case ImpFunc_1P.ATAN:
                                if (!type1f1.IsNumeric())
                                {
                                    success = false;
                                    output = p1.ToString() + " is not a valid input to the ATAN function. Input needs to be numeric.";
                                    return null;
                                }
                                dynamic v33 = var1f1.getValue();
                                 double dr12 = Math.Atan((double)v33);
                                ImpVariable<double> retint23 = new ImpVariable<double>();
                                retint23.setValue(dr12);
                                return retint23;
                            case ImpFunc_1P.FLOOR:
                                if (!type1f1.IsNumeric())
                                {
                                    success = false;
                                    output = p1.ToString() + " is not a valid input to the FLOOR function. Input needs to be numeric.";
                                    return null;
                                }
                                dynamic v34 = null;
                                // Only DOUBLE values are floored; every other numeric type passes
                                // through unchanged, so an int stays as it is. Math.Floor rounds
                                // toward negative infinity, so 2.7 gives 2 and -2.5 gives -3.
                                if (type1f1 == ImpDataTypes.DOUBLE)
                                {
                                    v34 = Math.Floor((double)var1f1.getValue());
                                }
                                else
                                {
                                    v34 = var1f1.getValue();
                                }
                                dynamic dr13 = new ImpVariable<dynamic>();
                                dr13.setValue(v34);
                                return dr13;
                            case ImpFunc_1P.TRUNC:
                                // The one-parameter TRUNC applies only to dates. It drops the time
                                // of day and keeps midnight of the same date. Numeric truncation
                                // is the two-parameter TRUNCATE.
                                if (type1f1 != ImpDataTypes.DATETIME)
                                {
                                    success = false;
                                    output = p1.ToString() + " is not a valid input to the TRUNC function. Input needs to be a DATETIME.";
                                    return null;
                                }
                                DateTime v35 = (DateTime)var1f1.getValue();
                                 DateTime r13 = v35.Date;
                                ImpVariable<DateTime> retint24 = new ImpVariable<DateTime>();
                                retint24.setValue(r13);
                                return retint24;
                            case ImpFunc_1P.SIGN:
                                if (!type1f1.IsNumeric())
                                {
                                    success = false;
                                    output = p1.ToString() + " is not a valid input to the SIGN function. Input needs to be numeric.";
                                    return null;
                                }
                                // rtnVal stays 0 when the value is neither above nor below zero,
                                // so 0 gives 0, 7.5 gives 1, and -3 gives -1.
                                int rtnVal = 0;
                                dynamic v36 = var1f1.getValue();
                                if (v36 > 0)
                                {
                                    rtnVal = 1;
                                }
                                if (v36 < 0)
                                {
                                    rtnVal = -1;
                                }
                                ImpVariable<int> r14 = new ImpVariable<int>();
                                r14.setValue(rtnVal);
                                return r14;
                            case ImpFunc_1P.CHAR:
                                // The (int) cast truncates a fractional character code before
                                // IRDB_CHAR converts it.
                                if (!type1f1.IsNumeric())
                                {
                                    success = false;
                                    output = p1.ToString() + " is not a valid input to the CHAR function. Input needs to be numeric.";
                                    return null;
                                }
                                dynamic v37 = var1f1.getValue();
                                string charResult = ((int)v37).IRDB_CHAR();
                                ImpVariable<string> charRetVal = new ImpVariable<string>();
                                charRetVal.setValue(charResult);
                                return charRetVal;
                            case ImpFunc_1P.ASCII:
                                // ASCII, LEN and the case and trim functions accept any type and
                                // work on its ToString text, so LEN of 123 is 3.
                                string str = var1f1.getValue().ToString();
                                Int32 r16 = str.IRDB_ASCII();
                                ImpVariable<int> ar6 = new ImpVariable<int>();
                                ar6.setValue(r16);
                                return ar6;
                            case ImpFunc_1P.LEN:
                                string str2 = var1f1.getValue().ToString();
                                Int32 r17 = str2.Length;
                                ImpVariable<int> ar7 = new ImpVariable<int>();
                                ar7.setValue(r17);
                                return ar7;
                            case ImpFunc_1P.LCASE:
                                string str3 = var1f1.getValue().ToString();
                                // ToLower and ToUpper use the current culture's casing rules.
                                string r18 = str3.ToLower();
                                ImpVariable<string> ar8 = new ImpVariable<string>();
                                ar8.setValue(r18);
                                return ar8;
                            case ImpFunc_1P.UCASE:
                                string str4 = var1f1.getValue().ToString();
                                string r19 = str4.ToUpper();
                                ImpVariable<string> ar9 = new ImpVariable<string>();
                                ar9.setValue(r19);
                                return ar9;
                            case ImpFunc_1P.REVERSE:
                                string str5 = var1f1.getValue().ToString();
                                string rev = FuncOp_1p_Extensions.IRDB_REVERSE(str5);
                                ImpVariable<string> ar10 = new ImpVariable<string>();
                                ar10.setValue(rev);
                                return ar10;
                            case ImpFunc_1P.LTRIM:
                                string str6 = var1f1.getValue().ToString();
                                // TrimStart, TrimEnd and Trim without arguments remove white space
                                // only, at the start, the end, or both.
                                string r20 = str6.TrimStart();
                                ImpVariable<string> ar11 = new ImpVariable<string>();
                                ar11.setValue(r20);
                                return ar11;
                            case ImpFunc_1P.RTRIM:
                                string str7 = var1f1.getValue().ToString();
                                string r21 = str7.TrimEnd();
                                ImpVariable<string> ar12 = new ImpVariable<string>();
                                ar12.setValue(r21);
                                return ar12;
                            case ImpFunc_1P.TRIM:
                                string str8 = var1f1.getValue().ToString();
                                string r22 = str8.Trim();
                                ImpVariable<string> ar13 = new ImpVariable<string>();
                                ar13.setValue(r22);
                                return ar13;                         
                            // Starts as false and turns true only when File.Exists confirms the
                            // path. An exception while checking leaves the value false, so a bad
                            // path never makes evaluation fail.
                            case ImpFunc_1P.FILEEXISTS:
                                string filename = var1f1.getValue().ToString();
                                ImpVariable<bool> fileExistVar = new ImpVariable<bool>();
                                fileExistVar.setValue(false);
                                try
                                {
                                    if (System.IO.File.Exists(filename))
                                    {
                                        fileExistVar.setValue(true);
                                    }
                                }
                                catch(Exception)
                                {
                                    // parameter maybe invalid for FileExists
                                }
                                return fileExistVar;
                            // Returns the whole file as one string, or an empty string when the
                            // file is absent or reading throws. An empty result therefore does not
                            // distinguish a missing file from an empty one.
                            case ImpFunc_1P.READFILECONTENTS:
                                string filename2 = var1f1.getValue().ToString();
                                ImpVariable<string> readFileVar = new ImpVariable<string>();
                                readFileVar.setValue("");
                                try
                                {
                                    if (System.IO.File.Exists(filename2))
                                    {
                                        readFileVar.setValue(System.IO.File.ReadAllText(filename2));
                                    }
                                }
                                catch(Exception)
                                {
                                    // parameter maybe invalid for ReadFileContents
                                }                                
                                return readFileVar;
                            // The table name is used as given, without context.substitute, unlike
                            // the DBFIELD lookup below.
                            case ImpFunc_1P.TABLEEXISTS:
                                string existsTableName = var1f1.getValue().ToString();
                                ImpVariable<bool> tableExistVar = new ImpVariable<bool>();
                                tableExistVar.setValue(false);
                                if (context.db.getTable(existsTableName)!=null)
                                {
                                    tableExistVar.setValue(true);
                                }
                                return tableExistVar;
                        }
                    }
                    // A one-parameter function with no case above reaches the final return with
                    // null and success true.
                    break;
                case ImpExpType.FUNC3P:
                    // All three parameters are checked for presence before any is evaluated. They
                    // are then evaluated in the order p1, p2, p3, and the first failure stops the
                    // rest.
                    if (p1 == null)
                    {
                        success = false;
                        output = "First Param is null";
                        return null;
                    }
                    if (p2 == null)
                    {
                        success = false;
                        output = "Second Param is null";
                        return null;
                    }
                    if (p3 == null)
                    {
                        success = false;
                        output = "Third Param is null";
                        return null;
                    }
                    ImpVar var1f3 = p1.execute(context, out success, out output);
                    if (!success)
                        return null;
                    ImpDataTypes type1f3 = var1f3.getDataType();
                    dynamic v1f3 = var1f3.getValue();
                    ImpVar var2f3 = p2.execute(context, out success, out output);
                    if (!success)
                        return null;
                    ImpDataTypes type2f3 = var2f3.getDataType();
                    dynamic v2f3 = var2f3.getValue();
                    ImpVar var3f3 = p3.execute(context, out success, out output);
                    if (!success)
                        return null;
                    ImpDataTypes type3f3 = var3f3.getDataType();
                    dynamic v3f3 = var3f3.getValue();
                    switch (f3)
                    {
                        case ImpFunc_3P.DATEADD:
                            // DATEADD needs a part name string, a numeric amount and a DATETIME,
                            // in that order; any other combination skips this block and fails with
                            // the type error. The part name is lower-cased, so "D" and "d" both
                            // add days.
                            if (type1f3 == ImpDataTypes.STRING && type2f3.IsNumeric() && type3f3 == ImpDataTypes.DATETIME)
                            {
                                DateTime d1 = (DateTime)v3f3;
                                string datePart = ((string)v1f3).ToLower();
                                // Day, week, hour, minute and second amounts keep their fraction,
                                // so 1.5 days adds 36 hours. Month, quarter and year amounts are
                                // cast to int and lose it, so 1.9 months adds one month.
                                double newNum = (double)v2f3;
                                switch (datePart)
                                {
                                    case "dd":
                                    case "d":
                                        d1 = d1.AddDays(newNum);
                                        break;
                                    case "ww":
                                    case "w":
                                        d1 = d1.AddDays(newNum * 7);
                                        break;
                                    case "mm":
                                    case "m":
                                        // AddMonths keeps the day of month but clamps it to the
                                        // last day of a shorter target month.
                                        d1 = d1.AddMonths((int)newNum);
                                        break;
                                    case "q":
                                        // The amount is truncated before multiplying, so 1.9
                                        // quarters becomes 1 and adds 3 months.
                                        d1 = d1.AddMonths((3 * (int)newNum));
                                        break;
                                    case "yy":
                                    case "yyyy":
                                    case "y":
                                        d1 = d1.AddYears((int)newNum);
                                        break;
                                    case "hh":
                                    case "h":
                                        d1 = d1.AddHours(newNum);
                                        break;
                                    case "n":
                                        d1 = d1.AddMinutes(newNum);
                                        break;
                                    case "s":
                                        d1 = d1.AddSeconds(newNum);
                                        break;
                                   default:
                                        {
                                            success = false;
                                            output = datePart + " is not a valid first param for DATEADD";
                                            return null;
                                        }
                                }
                                ImpVariable<DateTime> retDate = new ImpVariable<DateTime>();
                                retDate.setValue(d1);
                                return retDate;
                            }
                            success = false;
                            output = "Invalid parameter types for DATEADD Function.";
                            return null;
                        case ImpFunc_3P.REPLACE:
                            // All three values are converted with ToString, so numbers are
                            // accepted and replaced as text. The matching rules are left to
                            // ReplaceIRDB.
                            string rp1 = v1f3.ToString();
                            string rp2 = v2f3.ToString();
                            string rp3 = v3f3.ToString();
                            string replaceResult = FuncOp_3p_Extensions.ReplaceIRDB(rp1, rp2, rp3);
                            ImpVariable<string> replaceStr = new ImpVariable<string>();
                            replaceStr.setValue(replaceResult);
                            return replaceStr;
                        case ImpFunc_3P.CHARINDEX:
                            // The third parameter is the starting position and must be numeric.
                            // The argument swap controlled by DBConfig.useSQLStandardForCharIndex
                            // and the rule that null becomes 0 are the same as for two-parameter
                            // CHARINDEX.
                            if (!type3f3.IsNumeric())
                            {
                                success = false;
                                output = "The CHARINDEX Function third parameter must be numeric.";
                                return null;
                            }                                
                            if (DBConfig.useSQLStandardForCharIndex)
                            {
                                string string1 = v1f3.ToString();
                                string string2 = v2f3.ToString();
                                int charIndex = FuncOp_3p_Extensions.CharIndexIRDB(string1, string2, (int)v3f3)?? 0;
                                ImpVariable<int> charIntResult1 = new ImpVariable<int>();
                                charIntResult1.setValue(charIndex);
                                return charIntResult1;
                            }
                            else
                            {
                                string string1 = v1f3.ToString();
                                string string2 = v2f3.ToString();
                                int charIndex = FuncOp_3p_Extensions.CharIndexIRDB(string2, string1, (int) v3f3) ?? 0;
                                ImpVariable<int> charIntResult2 = new ImpVariable<int>();
                                charIntResult2.setValue(charIndex);
                                return charIntResult2;
                            }
                        case ImpFunc_3P.SUBSTRING:
                            // Start and length must both be numeric and are truncated to int
                            // before SubstringIRDB is called. That helper decides how out-of-range
                            // positions behave.
                            if (!type2f3.IsNumeric())
                            {
                                success = false;
                                output = "The SUBSTRING Function second parameter must be numeric.";
                                return null;
                            }
                            if (!type3f3.IsNumeric())
                            {
                                success = false;
                                output = "The SUBSTRING Function third parameter must be numeric.";
                                return null;
                            }
                            string s11111 = v1f3.ToString();
                            int s22222 = (int)v2f3;
                            int s33333 = (int)v3f3;
                            string substrResult = FuncOp_3p_Extensions.SubstringIRDB(s11111, s22222, s33333);
                            ImpVariable<string> substringStr = new ImpVariable<string>();
                            substringStr.setValue(substrResult);
                            return substringStr;
                        case ImpFunc_3P.REMOVE:
                            // REMOVE checks and truncates its two numeric parameters the same way
                            // as three-parameter SUBSTRING.
                            if (!type2f3.IsNumeric())
                            {
                                success = false;
                                output = "The REMOVE Function second parameter must be numeric.";
                                return null;
                            }
                            if (!type3f3.IsNumeric())
                            {
                                success = false;
                                output = "The REMOVE Function third parameter must be numeric.";
                                return null;
                            }
                            string ss11111 = v1f3.ToString();
                            int ss22222 = (int)v2f3;
                            int ss33333 = (int)v3f3;
                            string removeResult = FuncOp_3p_Extensions.RemoveIRDB(ss11111, ss22222, ss33333);
                            ImpVariable<string> removeStr = new ImpVariable<string>();
                            removeStr.setValue(removeResult);
                            return removeStr;
                        case ImpFunc_3P.INSERT:
                            // Only the position must be numeric. The first and third values are
                            // used as text, so a number can be inserted into a string.
                            if (!type2f3.IsNumeric())
                            {
                                success = false;
                                output = "The INSERT Function second parameter must be numeric.";
                                return null;
                            }
                            string insert11111 = v1f3.ToString();
                            int insert22222 = (int)v2f3;
                            string insert33333 = v3f3.ToString();
                            string insertResult = FuncOp_3p_Extensions.InsertIRDB(insert11111, insert22222, insert33333);
                            ImpVariable<string> insertStr = new ImpVariable<string>();
                            insertStr.setValue(insertResult);
                            return insertStr;
                        case ImpFunc_3P.DATESERIAL:
                            // Year, month and day are truncated to int and passed to the DateTime
                            // constructor. It throws ArgumentOutOfRangeException for a month
                            // outside 1 to 12 or a day past the end of the month, and that
                            // exception is not caught here.
                            if (!type1f3.IsNumeric())
                            {
                                success = false;
                                output = "The DATESERIAL Function first parameter must be numeric.";
                                return null;
                            }
                            if (!type2f3.IsNumeric())
                            {
                                success = false;
                                output = "The DATESERIAL Function second parameter must be numeric.";
                                return null;
                            }
                            if (!type3f3.IsNumeric())
                            {
                                success = false;
                                output = "The DATESERIAL Function third parameter must be numeric.";
                                return null;
                            }
                            int ds11111 = (int)v1f3;
                            int ds22222 = (int)v2f3;
                            int ds33333 = (int)v3f3;
                            DateTime ds44444 = new DateTime(ds11111, ds22222, ds33333);
                            ImpVariable<DateTime> dsResult = new ImpVariable<DateTime>();
                            dsResult.setValue(ds44444);
                            return dsResult;
                        case ImpFunc_3P.DATEDIFF:
                            // DATEDIFF expects the part name, then the start date, then the end
                            // date, and checks all three types before computing anything.
                            if (type1f3 != ImpDataTypes.STRING)
                            {
                                success = false;
                                output = "The DATEDIFF Function first parameter must be a String.";
                                return null;
                            }
                            if (type2f3 != ImpDataTypes.DATETIME)
                            {
                                success = false;
                                output = "The DATEDIFF Function second parameter must be a DateTime.";
                                return null;
                            }
                            if (type3f3 != ImpDataTypes.DATETIME)
                            {
                                success = false;
                                output = "The DATEDIFF Function third parameter must be a DateTime.";
                                return null;
                            }
                            string v11f3 = v1f3.ToString();
                            DateTime v22f3 = (DateTime)v2f3;
                            DateTime v33f3 = (DateTime)v3f3;
                            // span is the third value minus the second, so the result is positive
                            // when the third date is later.
                            TimeSpan span = v33f3 - v22f3;
                            long dateDiff = 0;
                            // Part names are matched exactly, without lower-casing, as in
                            // DATEPART.
                            switch (v11f3)
                            {
                                case "dd":
                                case "d":
                                    // The (long) cast truncates toward zero: 36 hours gives
                                    // TotalDays 1.5 and a result of 1. Weeks divide total days by
                                    // 7, so 20 days gives 2.
                                    dateDiff = (long) span.TotalDays;
                                    break;
                                case "ww":
                                case "w":
                                    dateDiff = (long) (span.TotalDays / 7);
                                    break;
                                case "mm":
                                case "m":
                                    // Month, quarter and year counts come from NDate helpers
                                    // instead of the span. The quarter count is the month count
                                    // divided by 3 in integer division, so 7 months gives 2.
                                    dateDiff = NDate.MonthDiff(v22f3, v33f3);
                                    break;
                                case "q":
                                    dateDiff = NDate.MonthDiff(v22f3, v33f3)/3;
                                    break;
                                case "yy":
                                case "yyyy":
                                case "y":
                                    dateDiff = NDate.YearDiff(v22f3, v33f3);
                                    break;
                                case "hh":
                                case "h":
                                    dateDiff = (long) span.TotalHours;
                                    break;
                                case "n":
                                    dateDiff = (long) span.TotalMinutes;
                                    break;
                                case "s":
                                    dateDiff = (long) span.TotalSeconds;
                                    break;
                                default:
                                    {
                                        success = false;
                                        output = "The first parameter " + v11f3 + " is not a valid option for DATEDIFF.";
                                        return null;
                                    }
                            }
                            ImpVariable<long> datePartDF = new ImpVariable<long>();
                            datePartDF.setValue(dateDiff);
                            return datePartDF;
                    }
                    // A three-parameter function with no case above reaches the final return with
                    // null and success true.
                    break;
                case ImpExpType.FUNCNP:
                    // The first pass only checks for null parameters and reports a 1-based
                    // position, so nothing is evaluated when any slot is empty. For example, a
                    // null third entry gives "Param 3 is null.".
                    int cnt = 1;
                    foreach(ImpExpression exp in pn)
                    {
                        if(exp==null)
                        {
                            success=false;
                            output="Param " + cnt.ToString() + " is null.";
                            return null;
                        }
                        cnt++;
                    }
                    // The second pass evaluates each parameter in list order into varr. The first
                    // failure returns at once, leaving later parameters unevaluated.
                    ImpVar[] varr = new ImpVar[pn.Count];
                    cnt = 0;
                    foreach(ImpExpression exp in pn)
                    {
                        ImpVar var = exp.execute(context, out success, out output);
                        varr[cnt] = var;
                        if(!success)
                            return null;
                        cnt++;                        
                    }
                    switch(fn)
                    {
                        case ImpFunc_NP.CONCAT:
                            // Null values become null array entries, and every other value becomes
                            // its ToString text. ConcatIRDB therefore receives the same null
                            // information as in the two-parameter CONCAT.
                            string[] strArr = new string[pn.Count];
                            cnt = 0;
                            while(cnt<strArr.Length)
                            {
                                ImpVar vr = varr[cnt];
                                if(vr.isNull())
                                {
                                    strArr[cnt]=null;
                                }
                                else
                                {
                                    dynamic val = vr.getValue();
                                    strArr[cnt] = (string)val.ToString();
                                }
                                cnt++;
                            }
                            string concatStringNP = FuncOp_NP_Extensions.ConcatIRDB(strArr);
                            ImpVariable<string> imp = new ImpVariable<string>();
                            imp.setValueRaw(concatStringNP);
                            return imp;
                        // A FUNCNP function other than CONCAT fails with an error naming it.
                        default:
                            output = "Function " + fn.ToString() + " is not Implemented.";
                            success = false;
                            return null;
                    }
                case ImpExpType.DB_EOF:
                    // For DB_EOF and DB_ROWCOUNT, stringConst holds the table name and is used as
                    // written, without context.substitute. A missing table is an error.
                    string tableName = stringConst;
                    InMemoryTable table = context.db.getTable(tableName);
                    if(table==null)
                    {
                        output="Could not find table " + tableName + ".";
                        success=false;
                        return null;
                    }
                    ImpVariable<bool> bl = new ImpVariable<bool>();
                    // Reports the table's isEOF state as a bool.
                    bl.setValue(table.isEOF());
                    return bl;
                case ImpExpType.DB_ROWCOUNT:
                    string tableName2 = stringConst;
                    InMemoryTable table2 = context.db.getTable(tableName2);
                    if(table2==null)
                    {
                        output="Could not find table " + tableName2 + ".";
                        success=false;
                        return null;
                    }
                    ImpVariable<int> cnt2 = new ImpVariable<int>();
                    // Reports the table's rowCount as an int.
                    cnt2.setValue(table2.rowCount);
                    return cnt2;
                case ImpExpType.DBFIELD:
                    string tableNameStr = stringConst;
                    // The table name passes through context.substitute before the lookup, so it
                    // can be built from variables at run time.
                    tableNameStr = context.substitute(tableNameStr);
                    InMemoryTable table3 = context.db.getTable(tableNameStr);

                    // special corner case so that we can test for table existence
                    if (string.Compare(fieldName, "exists", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        ImpVariable<bool> blnamingconflict = new ImpVariable<bool>();
                        blnamingconflict.setValue(table3 != null);
                        success = true;
                        return blnamingconflict;
                    }

                    if(table3==null)
                    {
                        output="Could not find table " + tableNameStr + ".";
                        success=false;
                        return null;
                    }
                    InMemoryColumnBase col = table3.getColumn(fieldName);
                    if(col==null)
                    {
                        output="Could not find column " + fieldName + " in table " + tableNameStr + ".";
                        success=false;
                        return null;
                    }
                    // Without p1, the field is read at the table's current row. When p1 is
                    // present, it selects the row explicitly.
                    int row = table3.currentRow;
                    if(p1!=null)
                    {
                        ImpVar var1a = p1.execute(context, out success, out output);
                        if(!success)
                            return null;
                        ImpDataTypes type1a = var1a.getDataType();
                        if(type1a.IsNumeric())
                        {
                            dynamic val = var1a.getValue();
                            // rownumbers are caught as int32, not int64
                            row = (int)val;
                            // Row numbers are 0-based: with rowCount 10, rows 0 to 9 are valid and
                            // 10 is rejected. The (int) cast truncates a fractional row number, so
                            // 2.7 reads row 2.
                            if(row<0 || row>=table3.rowCount)
                            {
                                output="Rownumber " + row.ToString() + " is out of range in table " + tableNameStr + ".";
                                success=false;
                                return null;
                            }
                        }
                        else
                        {
                            output="The row number in expression " + tableNameStr + "." + fieldName + " needs to be numeric";
                            success=false;
                            return null;
                        }
                    }
                    // A null from getImpVar is reported as an unsupported datatype for the column.
                    ImpVar retVar = col.getImpVar(row);
                    if(retVar==null)
                    {
                        output="Datatype not supported when trying to retrieve column " + fieldName + " from table " + tableNameStr + ".";
                        success=false;
                        return null;
                    }
                    return retVar;
                    
                case ImpExpType.IFF:
                    // Only the chosen branch is evaluated, so an error or side effect in the other
                    // branch, such as a GENTEMP or SQL node, never occurs.
                    ImpVariable<bool> blres = condition.execute(context, out success, out output);
                    if(!success)
                        return null;
                    ImpVar v;
                    if(blres.value)
                    {
                        v = p1.execute(context, out success, out output);
                        if(!success)
                            return null;
                        return v;
                    }
                    else
                    {
                        v = p2.execute(context, out success, out output);
                        if(!success)
                            return null;
                        return v;
                    }
                case ImpExpType.SQL:
                    // stringConst holds the statement text. It runs through context.db.execute
                    // with the program variables and cancellation token, and the message that
                    // execute returns is kept in context.lastInMemoryError.
                    string sql = stringConst;
                    string extraOutputFilename="";
                    InMemoryTable tmpTable = null;
                    ImpVar retVarSQL = null;
                    try
                    {
                        tmpTable = context.db.execute(sql, context.variables, out output, out extraOutputFilename, context.cancellationToken);
                        context.lastInMemoryError = output;
                        // A query with no rows fails rather than yielding null. Otherwise only row
                        // 0 of column 0 is returned, and any further rows or columns are ignored.
                        if (tmpTable.rowCount == 0)
                        {
                            output = "No Rows returned from SQL Statement.";
                            success = false;
                            return null;
                        }
                        retVarSQL = tmpTable.getColumn(0).getImpVar(0);
                        if (retVarSQL == null)
                        {
                            output = "Return datatype not supported.";
                            success = false;
                            return null;
                        }
                        return retVarSQL;
                    }
                    catch (Exception)
                    {
                        // An exception while executing the statement or reading its result becomes
                        // a failure naming the statement.
                        success = false;
                        output = "Exception, while trying to execute sql " + sql;
                    }
                    // Reached only after the catch, where output has just been set, so this branch
                    // returns the failure as null.
                    if (output.Length > 0)
                    {
                        success = false;
                        return null;
                    }
                    if (tmpTable==null)
                    {
                        success = false;
                        output = "General Error trying to execute sql " + sql;
                        return null;
                    }
                    return retVarSQL;
            }
            // Constants, GENTEMP, CURRENTDIR, NULL and VARIABLE return from here with success
            // true, as do the function kinds whose inner switch found no case.
            return retval;
        }
    }
}
