/*
 * Classifies the one-argument functions of FuncOp_1P, checks their argument types and works out
 * their result types, and supplies string and parse helpers whose names mirror those functions.
 * IsValidParamType accepts or rejects an argument's ExpData. compileExpData gives the result
 * ExpData, including whether it can be null. determineColumnProperties calls compileExpData and
 * adds a display width. The second half holds plain string operations, Safe* parsers that turn bad
 * text into null, Parse* converters that throw, and ToStringN formatters. Nothing here keeps
 * state; the only outside values read are the culture and date cutoff settings on InMemoryDatabase
 * and InMemoryTable.
 */
using System;

namespace irdb
{
    /// <summary>
    /// Static extension class, so every member below is called as if it were an instance method on
    /// FuncOp_1P, string, int or a nullable value.
    /// </summary>
    public static class FuncOp_1p_Extensions
    {

        /// <summary>
        /// True for exactly the twelve SAFECAST_AS_* members listed and false for every other
        /// member, including each plain CAST_* and CAST_NUM_* member. isCastFunction further down
        /// returns true for these same twelve and for the plain casts as well.
        /// </summary>
        public static bool isSafeCast(this FuncOp_1P funcOp_1P) =>
            funcOp_1P switch
            {
                FuncOp_1P.SAFECAST_AS_BOOL
                or FuncOp_1P.SAFECAST_AS_BYTE
                or FuncOp_1P.SAFECAST_AS_SHORT
                or FuncOp_1P.SAFECAST_AS_INT
                or FuncOp_1P.SAFECAST_AS_LONG
                or FuncOp_1P.SAFECAST_AS_SINGLE
                or FuncOp_1P.SAFECAST_AS_DOUBLE
                or FuncOp_1P.SAFECAST_AS_DECIMAL
                or FuncOp_1P.SAFECAST_AS_STR
                or FuncOp_1P.SAFECAST_AS_DATE
                or FuncOp_1P.SAFECAST_AS_UNIQUEIDENTIFIER
                or FuncOp_1P.SAFECAST_AS_VECTOR => true,
                _ => false,
            };

        /// <summary>
        /// True for the eleven MATH_* members listed. Those members have no case of their own in
        /// determineColumnProperties, IsValidParamType, determineDataType or compileExpData, so
        /// those methods reach them through this check in their default branches.
        /// </summary>
        public static bool Is1PMathFunc(this FuncOp_1P funcOp_1P) =>
            funcOp_1P switch
            {
                FuncOp_1P.MATH_SIN => true,
                FuncOp_1P.MATH_COS => true,
                FuncOp_1P.MATH_TAN => true,
                FuncOp_1P.MATH_ARCSIN => true,
                FuncOp_1P.MATH_ARCCOS => true,
                FuncOp_1P.MATH_ARCTAN => true,
                FuncOp_1P.MATH_LOG => true,
                FuncOp_1P.MATH_SQRT => true,
                FuncOp_1P.MATH_CEIL => true,
                FuncOp_1P.MATH_FLOOR => true,
                FuncOp_1P.MATH_EXP => true,
                _ => false
            };

        /// <summary>
        /// Builds the column metadata for the result of func applied to an argument described by
        /// param1. The result carries the compiled datatype and a character width that depends on
        /// the function and, for string conversions, on the argument's type.
        /// </summary>
        static public ColumnProperties determineColumnProperties(this FuncOp_1P func, ColumnProperties param1)
        {
            ColumnProperties x = new ColumnProperties();

            // exp is passed as null, so compileExpData treats the argument as not being a string
            // constant. A STRING argument to CAST_AS_INT therefore yields INT_NULL here, never
            // INT.
            x.datatype = compileExpData(func, param1.datatype, null);

            switch (func)
            {
                // These functions all get width 0. They cover numeric, date-part, boolean, GUID
                // and vector results and LEN, together with every cast except CSTR and
                // SAFECAST_AS_STR.
                case FuncOp_1P.DAY:
                case FuncOp_1P.MONTH:
                case FuncOp_1P.YEAR:
                case FuncOp_1P.ABS:
                case FuncOp_1P.FLOOR:
                case FuncOp_1P.LEN:
                case FuncOp_1P.SIGN:
                case FuncOp_1P.CDATE:
                case FuncOp_1P.CAST_NUM_AS_BYTE:
                case FuncOp_1P.CAST_NUM_AS_SHORT:
                case FuncOp_1P.CAST_NUM_AS_INT:
                case FuncOp_1P.CAST_NUM_AS_LONG:
                case FuncOp_1P.CAST_NUM_AS_SINGLE:
                case FuncOp_1P.CAST_NUM_AS_DOUBLE:
                case FuncOp_1P.CAST_STR_AS_INT:
                case FuncOp_1P.CAST_STR_AS_LONG:
                case FuncOp_1P.CAST_STR_AS_DOUBLE:
                case FuncOp_1P.CAST_NUM_AS_DECIMAL:
                case FuncOp_1P.CAST_STR_AS_DECIMAL:
                case FuncOp_1P.TRUNC:
                case FuncOp_1P.ROWCOUNTER:
                case FuncOp_1P.DAYOFWEEK:
                case FuncOp_1P.CAST_AS_LONG:
                case FuncOp_1P.CAST_AS_SINGLE:
                case FuncOp_1P.CAST_AS_DOUBLE:
                case FuncOp_1P.CAST_AS_BYTE:
                case FuncOp_1P.CAST_AS_SHORT:
                case FuncOp_1P.CAST_AS_DECIMAL:
                case FuncOp_1P.CAST_AS_BOOL:
                case FuncOp_1P.CAST_AS_INT:
                case FuncOp_1P.QUARTER:
                case FuncOp_1P.HOUR:
                case FuncOp_1P.MINUTE:
                case FuncOp_1P.SECOND:
                case FuncOp_1P.WEEK:
                case FuncOp_1P.UNARY_MINUS:
                case FuncOp_1P.DAYOFYEAR:
                case FuncOp_1P.EXP:
                case FuncOp_1P.ASCII:
                case FuncOp_1P.ISNULLOREMPTY:
                case FuncOp_1P._INDEX:
                case FuncOp_1P.SAFECAST_AS_BOOL:
                case FuncOp_1P.SAFECAST_AS_DATE:
                case FuncOp_1P.SAFECAST_AS_BYTE:
                case FuncOp_1P.SAFECAST_AS_SHORT:
                case FuncOp_1P.SAFECAST_AS_INT:
                case FuncOp_1P.SAFECAST_AS_LONG:
                case FuncOp_1P.SAFECAST_AS_SINGLE:
                case FuncOp_1P.SAFECAST_AS_DOUBLE:
                case FuncOp_1P.SAFECAST_AS_DECIMAL:
                case FuncOp_1P.GROUPING:
                case FuncOp_1P.ISNUMERIC:
                case FuncOp_1P.CAST_AS_UNIQUEIDENTIFIER:
                case FuncOp_1P.SAFECAST_AS_UNIQUEIDENTIFIER:
                case FuncOp_1P.CEILING:
                case FuncOp_1P.CAST_AS_VECTOR:
                case FuncOp_1P.SAFECAST_AS_VECTOR:
                    x.columnWidth = 0;
                    break;

                // CHAR produces a one-character string, so its width is fixed at 1.
                case FuncOp_1P.CHAR:
                    x.columnWidth = 1;
                    break;

                // MONTHNAME gets a fixed width of 30 no matter what width param1 has.
                case FuncOp_1P.MONTHNAME:
                    x.columnWidth = 30;
                    break;

                // These string functions keep the argument's width. For example, an argument of
                // width 12 gives a width of 12 for UCASE or REVERSE.
                case FuncOp_1P.LCASE:
                case FuncOp_1P.UCASE:
                case FuncOp_1P.TRIM:
                case FuncOp_1P.LTRIM:
                case FuncOp_1P.RTRIM:
                case FuncOp_1P.REVERSE:
                    x.columnWidth = param1.columnWidth;
                    break;

                // For a conversion to text, the width is picked from the source type. The integer
                // widths match the longest decimal text of each type: 255 has 3 characters, -32768
                // has 6, -2147483648 has 11 and -9223372036854775808 has 20. BOOLEAN's 5 fits
                // "False".
                case FuncOp_1P.CSTR:
                case FuncOp_1P.SAFECAST_AS_STR:
                    {
                        switch (param1.datatype)
                        {
                            case ExpData.BYTE:
                                x.columnWidth = 3;
                                break;
                            case ExpData.SHORT:
                                x.columnWidth = 6;
                                break;
                            case ExpData.INT:
                                x.columnWidth = 11;
                                break;
                            case ExpData.LONG:
                                x.columnWidth = 20;
                                break;
                            case ExpData.SINGLE:
                                x.columnWidth = 14;
                                break;
                            case ExpData.DOUBLE:
                                x.columnWidth = 23;
                                break;
                            case ExpData.DECIMAL:
                                x.columnWidth = 30;
                                break;
                            // A string-to-string conversion keeps the source width unchanged, in
                            // the same way as the LCASE group above.
                            case ExpData.STRING:
                                x.columnWidth = param1.columnWidth;
                                break;
                            case ExpData.BOOLEAN:
                                x.columnWidth = 5;
                                break;
                            case ExpData.DATE:
                                x.columnWidth = 24;
                                break;
                            case ExpData.NULL:
                                x.columnWidth = 4; //len("null")
                                break;
                            case ExpData.BYTE_ARRAY:
                                x.columnWidth = 0;
                                break;
                            // Any datatype not listed here gets width 0. That includes every
                            // ExpData value whose name ends in _NULL, since only the plain names
                            // have cases.
                            default:
                                x.columnWidth = 0;
                                break;
                        }

                        break;
                    }

                // Math functions get width 0. Any other unlisted function leaves columnWidth at
                // whatever the new ColumnProperties started with.
                default:
                    if (func.Is1PMathFunc())
                        x.columnWidth = 0;
                    break;
            }

            return x;
        }

        //...used to validate queries before they run
        static public bool IsValidParamType(this FuncOp_1P func, ExpData p1)
        {
            switch (func)
            {
                //..special exceptions:
                case FuncOp_1P._INDEX: return true;
                case FuncOp_1P.GROUPING: return true;
                case FuncOp_1P.ISNUMERIC: return true;

                case FuncOp_1P.DAY:
                case FuncOp_1P.MONTH:
                case FuncOp_1P.YEAR:
                case FuncOp_1P.DAYOFWEEK:
                case FuncOp_1P.QUARTER:
                case FuncOp_1P.HOUR:
                case FuncOp_1P.MINUTE:
                case FuncOp_1P.SECOND:
                case FuncOp_1P.WEEK:
                case FuncOp_1P.DAYOFYEAR:
                case FuncOp_1P.MONTHNAME:
                    // Date-part functions accept a date or an untyped NULL. A numeric or string
                    // argument falls through to false.
                    if (p1.IsDate() || p1 == ExpData.NULL)
                        return true;
                    break;

                // ABS, EXP, UNARY_MINUS, SIGN, FLOOR and CEILING all require only IsNumeric. An
                // untyped NULL is not accepted for any of them.
                case FuncOp_1P.ABS:
                case FuncOp_1P.EXP:
                    if (p1.IsNumeric())
                        return true;
                    break;

                case FuncOp_1P.UNARY_MINUS:
                    if (p1.IsNumeric())
                        return true;
                    break;

                case FuncOp_1P.SIGN:
                    if (p1.IsNumeric())
                        return true;
                    break;

                case FuncOp_1P.FLOOR:
                    if (p1.IsNumeric())
                        return true;
                    break;

                case FuncOp_1P.CEILING:
                    if (p1.IsNumeric())
                        return true;
                    break;

                // LEN accepts only ExpData.STRING, compared by equality. No other value passes,
                // NULL included.
                case FuncOp_1P.LEN:
                    if (p1 == ExpData.STRING)
                        return true;
                    break;

                // TRUNC accepts only date arguments. Unlike the date-part group above, it has no
                // NULL exception.
                case FuncOp_1P.TRUNC:
                    if (p1.IsDate())
                        return true;
                    break;

                // LCASE, TRIM, LTRIM, RTRIM, REVERSE and ISNULLOREMPTY accept only the exact
                // ExpData.STRING value.
                case FuncOp_1P.LCASE:
                case FuncOp_1P.TRIM:
                case FuncOp_1P.LTRIM:
                case FuncOp_1P.RTRIM:
                case FuncOp_1P.REVERSE:
                case FuncOp_1P.ISNULLOREMPTY:
                    if (p1 == ExpData.STRING)
                        return true;
                    break;

                // CHAR accepts only integer types. IsInteger decides which ones those are.
                case FuncOp_1P.CHAR:
                    if (p1.IsInteger())
                        return true;
                    break;

                case FuncOp_1P.UCASE:
                    if (p1 == ExpData.STRING)
                        return true;
                    break;

                // Conversion to text accepts the widest range of any case here: numeric, string,
                // date, boolean, NULL, GUID and vector.
                case FuncOp_1P.CSTR:
                case FuncOp_1P.SAFECAST_AS_STR:
                    if (p1.IsNumeric() || p1 == ExpData.STRING || p1.IsDate() || p1.isBooleanType() || p1 == ExpData.NULL
                        || p1.IsGuid() || p1.IsVector())
                        return true;
                    break;

                // Date conversion accepts strings, numbers, dates and NULL, so a number can be
                // turned into a date.
                case FuncOp_1P.CDATE:
                case FuncOp_1P.SAFECAST_AS_DATE:
                    if (p1 == ExpData.STRING || p1.IsNumeric() || p1.IsDate() || p1 == ExpData.NULL)
                        return true;
                    break;

                // The GUID and vector casts each accept their own type, a string or NULL.
                case FuncOp_1P.CAST_AS_UNIQUEIDENTIFIER:
                case FuncOp_1P.SAFECAST_AS_UNIQUEIDENTIFIER:
                    if (p1.IsGuid() || p1 == ExpData.STRING || p1 == ExpData.NULL)
                        return true;
                    break;
                
                case FuncOp_1P.CAST_AS_VECTOR:
                case FuncOp_1P.SAFECAST_AS_VECTOR:
                    if (p1.IsVector() || p1 == ExpData.STRING || p1 == ExpData.NULL)
                        return true;
                    break;

                // Numeric-to-numeric casts accept only numeric types or NULL. A string argument
                // must use the CAST_STR_AS_* forms or the general CAST_AS_* forms.
                case FuncOp_1P.CAST_NUM_AS_BYTE:
                case FuncOp_1P.CAST_NUM_AS_SHORT:
                case FuncOp_1P.CAST_NUM_AS_INT:
                case FuncOp_1P.CAST_NUM_AS_LONG:
                case FuncOp_1P.CAST_NUM_AS_SINGLE:
                case FuncOp_1P.CAST_NUM_AS_DOUBLE:
                case FuncOp_1P.CAST_NUM_AS_DECIMAL:
                    if (p1.IsNumeric() || p1 == ExpData.NULL)
                        return true;
                    break;

                // String-specific casts accept only STRING or NULL. A numeric argument is rejected
                // even though its target type is numeric.
                case FuncOp_1P.CAST_STR_AS_INT:
                case FuncOp_1P.CAST_STR_AS_LONG:
                case FuncOp_1P.CAST_STR_AS_DOUBLE:
                case FuncOp_1P.CAST_STR_AS_DECIMAL:
                    if (p1 == ExpData.STRING || p1 == ExpData.NULL)
                        return true;
                    break;

                // The general casts and the numeric safe casts have one rule: string, numeric or
                // NULL arguments pass. A date argument passes only when the target is DOUBLE or
                // SINGLE. So CAST_AS_DOUBLE of a date returns true, while CAST_AS_INT of a date
                // returns false.
                case FuncOp_1P.CAST_AS_LONG:
                case FuncOp_1P.CAST_AS_SINGLE:
                case FuncOp_1P.CAST_AS_DOUBLE:
                case FuncOp_1P.CAST_AS_BYTE:
                case FuncOp_1P.CAST_AS_SHORT:
                case FuncOp_1P.CAST_AS_DECIMAL:
                case FuncOp_1P.CAST_AS_BOOL:
                case FuncOp_1P.CAST_AS_INT:
                
                case FuncOp_1P.SAFECAST_AS_BOOL:
                case FuncOp_1P.SAFECAST_AS_BYTE:
                case FuncOp_1P.SAFECAST_AS_SHORT:
                case FuncOp_1P.SAFECAST_AS_INT:
                case FuncOp_1P.SAFECAST_AS_LONG:
                case FuncOp_1P.SAFECAST_AS_SINGLE:
                case FuncOp_1P.SAFECAST_AS_DOUBLE:
                case FuncOp_1P.SAFECAST_AS_DECIMAL:
                    if (p1 == ExpData.STRING || p1.IsNumeric() || p1 == ExpData.NULL)
                        return true;
                    else if (p1.IsDate()
                         && (func == FuncOp_1P.CAST_AS_DOUBLE 
                        || func == FuncOp_1P.SAFECAST_AS_DOUBLE
                        || func == FuncOp_1P.CAST_AS_SINGLE
                        || func == FuncOp_1P.SAFECAST_AS_SINGLE))
                        return true;
                    break;

                // ROWCOUNTER needs an integer argument.
                case FuncOp_1P.ROWCOUNTER:
                    if (p1.IsInteger())
                        return true;
                    break;

                // ASCII needs the exact STRING type.
                case FuncOp_1P.ASCII:
                    if (p1 == ExpData.STRING)
                        return true;
                    break;

                // Unlisted functions are accepted only when they are math functions with a numeric
                // argument. Every other unlisted function, or a non-numeric argument, returns
                // false directly from here.
                default:
                    if (func.Is1PMathFunc() && p1.IsNumeric())
                        return true;
                    else
                        return false;
            }

            // Reached by each case that breaks because its type test failed.
            return false;
        }

        /// <summary>
        /// True for every conversion function: CSTR, CDATE, each CAST_NUM_AS_*, CAST_STR_AS_* and
        /// CAST_AS_* member, and each SAFECAST_AS_* member. All other members return false.
        /// </summary>
        static public bool isCastFunction(this FuncOp_1P func)
        {
            switch(func)
            {
                case FuncOp_1P.CSTR:
                case FuncOp_1P.CDATE:
                case FuncOp_1P.CAST_NUM_AS_BYTE:
                case FuncOp_1P.CAST_NUM_AS_SHORT:
                case FuncOp_1P.CAST_NUM_AS_INT:
                case FuncOp_1P.CAST_NUM_AS_LONG:
                case FuncOp_1P.CAST_NUM_AS_SINGLE:
                case FuncOp_1P.CAST_NUM_AS_DOUBLE:
                case FuncOp_1P.CAST_STR_AS_INT:
                case FuncOp_1P.CAST_STR_AS_LONG:
                case FuncOp_1P.CAST_STR_AS_DOUBLE:
                case FuncOp_1P.CAST_NUM_AS_DECIMAL:
                case FuncOp_1P.CAST_STR_AS_DECIMAL:
                case FuncOp_1P.CAST_AS_LONG:
                case FuncOp_1P.CAST_AS_SINGLE:
                case FuncOp_1P.CAST_AS_DOUBLE:
                case FuncOp_1P.CAST_AS_BYTE:
                case FuncOp_1P.CAST_AS_SHORT:
                case FuncOp_1P.CAST_AS_DECIMAL:
                case FuncOp_1P.CAST_AS_BOOL:
                case FuncOp_1P.CAST_AS_INT:
                case FuncOp_1P.SAFECAST_AS_STR:
                case FuncOp_1P.SAFECAST_AS_BOOL:
                case FuncOp_1P.SAFECAST_AS_BYTE:
                case FuncOp_1P.SAFECAST_AS_SHORT:
                case FuncOp_1P.SAFECAST_AS_INT:
                case FuncOp_1P.SAFECAST_AS_LONG:
                case FuncOp_1P.SAFECAST_AS_SINGLE:
                case FuncOp_1P.SAFECAST_AS_DOUBLE:
                case FuncOp_1P.SAFECAST_AS_DECIMAL:
                case FuncOp_1P.SAFECAST_AS_DATE:
                case FuncOp_1P.SAFECAST_AS_UNIQUEIDENTIFIER:
                case FuncOp_1P.CAST_AS_UNIQUEIDENTIFIER:
                case FuncOp_1P.CAST_AS_VECTOR:
                case FuncOp_1P.SAFECAST_AS_VECTOR:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Maps func, together with the text of a constant, to an ExpData. For the string and date
        /// functions the value named is the argument kind that IsValidParamType accepts (STRING for
        /// LEN, ASCII and TRIM, DATE for DAY and TRUNC, INT for CHAR), not the result type that
        /// compileExpData gives. Functions whose numeric type depends on the constant defer to
        /// Util.guessNumericType(constValue).
        /// </summary>
        static public ExpData determineDataType(this FuncOp_1P func, string constValue)
        {
            switch (func)
            {
                case FuncOp_1P._INDEX:
                    return ExpData.INT;

                case FuncOp_1P.GROUPING:
                    return ExpData.INT;

                case FuncOp_1P.ISNUMERIC:
                    return ExpData.INT;

                case FuncOp_1P.ASCII:
                    return ExpData.STRING;

                case FuncOp_1P.CHAR:
                    return ExpData.INT;

                case FuncOp_1P.DAY:
                case FuncOp_1P.MONTH:
                case FuncOp_1P.YEAR:
                case FuncOp_1P.DAYOFWEEK:
                case FuncOp_1P.QUARTER:
                case FuncOp_1P.HOUR:
                case FuncOp_1P.MINUTE:
                case FuncOp_1P.SECOND:
                case FuncOp_1P.WEEK:
                case FuncOp_1P.DAYOFYEAR:
                case FuncOp_1P.MONTHNAME:
                    return ExpData.DATE;

                case FuncOp_1P.TRUNC:
                    return ExpData.DATE;

                case FuncOp_1P.CAST_AS_UNIQUEIDENTIFIER:
                case FuncOp_1P.SAFECAST_AS_UNIQUEIDENTIFIER:
                    return ExpData.GUID;

                case FuncOp_1P.CAST_AS_VECTOR:
                case FuncOp_1P.SAFECAST_AS_VECTOR:
                    return ExpData.VECTOR_FLOAT;

                // The numeric functions and the numeric casts do not use a fixed type. They use
                // whatever numeric type guessNumericType chooses for constValue.
                case FuncOp_1P.ABS:
                case FuncOp_1P.UNARY_MINUS:
                case FuncOp_1P.EXP:
                    return (Util.guessNumericType(constValue));

                case FuncOp_1P.SIGN:
                    return (Util.guessNumericType(constValue));

                case FuncOp_1P.FLOOR:
                case FuncOp_1P.CEILING:
                    return (Util.guessNumericType(constValue));

                case FuncOp_1P.LEN:
                    return ExpData.STRING;

                case FuncOp_1P.LCASE:
                case FuncOp_1P.UCASE:
                case FuncOp_1P.TRIM:
                case FuncOp_1P.LTRIM:
                case FuncOp_1P.RTRIM:
                case FuncOp_1P.REVERSE:
                case FuncOp_1P.ISNULLOREMPTY:
                    return ExpData.STRING;

                // Both the conversions to text and the conversions to date return STRING here.
                case FuncOp_1P.CSTR:
                case FuncOp_1P.SAFECAST_AS_STR:
                    return ExpData.STRING;

                case FuncOp_1P.CDATE:
                case FuncOp_1P.SAFECAST_AS_DATE:
                    return ExpData.STRING;

                case FuncOp_1P.CAST_NUM_AS_BYTE:
                case FuncOp_1P.CAST_NUM_AS_SHORT:
                case FuncOp_1P.CAST_NUM_AS_INT:
                case FuncOp_1P.CAST_NUM_AS_LONG:
                case FuncOp_1P.CAST_NUM_AS_SINGLE:
                case FuncOp_1P.CAST_NUM_AS_DOUBLE:
                case FuncOp_1P.CAST_NUM_AS_DECIMAL:
                case FuncOp_1P.CAST_AS_LONG:
                case FuncOp_1P.CAST_AS_SINGLE:
                case FuncOp_1P.CAST_AS_DOUBLE:
                case FuncOp_1P.CAST_AS_BYTE:
                case FuncOp_1P.CAST_AS_SHORT:
                case FuncOp_1P.CAST_AS_DECIMAL:
                case FuncOp_1P.CAST_AS_BOOL:
                case FuncOp_1P.CAST_AS_INT:
                case FuncOp_1P.SAFECAST_AS_BOOL:
                case FuncOp_1P.SAFECAST_AS_BYTE:
                case FuncOp_1P.SAFECAST_AS_SHORT:
                case FuncOp_1P.SAFECAST_AS_INT:
                case FuncOp_1P.SAFECAST_AS_LONG:
                case FuncOp_1P.SAFECAST_AS_SINGLE:
                case FuncOp_1P.SAFECAST_AS_DOUBLE:
                case FuncOp_1P.SAFECAST_AS_DECIMAL:
                    return (Util.guessNumericType(constValue));

                // String-to-number casts return STRING, which matches the only non-NULL argument
                // type IsValidParamType allows them.
                case FuncOp_1P.CAST_STR_AS_INT:
                case FuncOp_1P.CAST_STR_AS_LONG:
                case FuncOp_1P.CAST_STR_AS_DOUBLE:
                case FuncOp_1P.CAST_STR_AS_DECIMAL:
                    return ExpData.STRING;

                case FuncOp_1P.ROWCOUNTER:
                    return ExpData.INT;

                // Math functions use the constant's guessed numeric type. Any other unlisted
                // function yields UNDEF.
                default:
                    if (func.Is1PMathFunc())
                        return (Util.guessNumericType(constValue));
                    else
                        return ExpData.UNDEF;
            }
        }


        //the datatype when the columns act on constants
        static public ExpData compileExpData(this FuncOp_1P func, ExpData p1, Expression exp)
        {
            // isConst stays false when exp is null. In that case every string argument is treated
            // as one that might fail to convert.
            bool isConst = false;

            if (exp != null)
                isConst = exp.isNonNullStringConst();

            switch (func)
            {
                case FuncOp_1P._INDEX:
                case FuncOp_1P.GROUPING:
                case FuncOp_1P.ISNUMERIC:
                    return ExpData.INT;

                case FuncOp_1P.ASCII:
                    return ExpData.INT;

                case FuncOp_1P.CHAR:
                    return ExpData.STRING;

                case FuncOp_1P.DAY:
                case FuncOp_1P.MONTH:
                case FuncOp_1P.DAYOFWEEK:
                case FuncOp_1P.HOUR:
                case FuncOp_1P.MINUTE:
                case FuncOp_1P.SECOND:
                case FuncOp_1P.WEEK:
                    // DAY-like parts are small enough for BYTE, while YEAR, QUARTER and DAYOFYEAR
                    // use SHORT. Either one becomes nullable when the date argument is DATE_NULL
                    // or NULL.
                    if (p1 == ExpData.DATE_NULL || p1 == ExpData.NULL)
                        return ExpData.BYTE_NULL;
                    return ExpData.BYTE;

                case FuncOp_1P.YEAR:
                case FuncOp_1P.QUARTER:
                case FuncOp_1P.DAYOFYEAR:
                    if (p1 == ExpData.DATE_NULL || p1 == ExpData.NULL)
                        return ExpData.SHORT_NULL;
                    return ExpData.SHORT;

                // ABS, FLOOR, CEILING and UNARY_MINUS return the argument type unchanged,
                // nullability included. For example, INT_NULL stays INT_NULL.
                case FuncOp_1P.ABS:
                    return p1;

                // SIGN always produces INT, or INT_NULL when the argument is a nullable numeric
                // type. It never uses the argument's own width.
                case FuncOp_1P.SIGN:
                    if (p1.isNullableNumericType())
                        return ExpData.INT_NULL;
                    return ExpData.INT;

                case FuncOp_1P.FLOOR:
                case FuncOp_1P.CEILING:
                    return p1;

                // EXP always produces DOUBLE, or DOUBLE_NULL when the argument is nullable.
                case FuncOp_1P.EXP:
                    if (p1.isNullableNumericType())
                        return ExpData.DOUBLE_NULL;
                    return ExpData.DOUBLE;

                case FuncOp_1P.LEN:
                    return ExpData.INT;

                case FuncOp_1P.UCASE:
                case FuncOp_1P.TRIM:
                case FuncOp_1P.LTRIM:
                case FuncOp_1P.RTRIM:
                case FuncOp_1P.REVERSE:
                case FuncOp_1P.MONTHNAME:
                    return ExpData.STRING;

                case FuncOp_1P.LCASE:
                    return ExpData.STRING;

                case FuncOp_1P.CSTR:
                case FuncOp_1P.SAFECAST_AS_STR:
                    return ExpData.STRING;

                // CDATE and TRUNC return a nullable date unless the input is known to produce a
                // value. A STRING argument gives DATE only if isConst is true, so a constant
                // string becomes DATE and a string column becomes DATE_NULL.
                case FuncOp_1P.CDATE:
                case FuncOp_1P.TRUNC:
                    if (p1.isNullableNumericType() || (p1 == ExpData.STRING && !isConst) || (p1 == ExpData.DATE_NULL || p1 == ExpData.NULL))
                        return ExpData.DATE_NULL;
                    return ExpData.DATE;

                // The safe date cast differs from CDATE in one way: a STRING argument always gives
                // DATE_NULL, because a failed parse yields null even for a constant.
                case FuncOp_1P.SAFECAST_AS_DATE:
                    if (p1.isNullableNumericType() || p1 == ExpData.STRING || p1 == ExpData.DATE_NULL || p1 == ExpData.NULL)
                        return ExpData.DATE_NULL;
                    return ExpData.DATE;

                // Every plain numeric cast follows the pattern shown here. Nullable numeric, NULL
                // or non-constant STRING give the *_NULL type, and anything else gives the plain
                // type. Each SAFECAST_AS_* counterpart drops the isConst exception, so any STRING
                // argument makes the result nullable.
                case FuncOp_1P.CAST_NUM_AS_BYTE:
                case FuncOp_1P.CAST_AS_BYTE:
                    if (p1.isNullableNumericType() || (p1 == ExpData.STRING && !isConst) || p1 == ExpData.NULL)
                        return ExpData.BYTE_NULL;
                    return ExpData.BYTE;

                case FuncOp_1P.SAFECAST_AS_BYTE:
                    if (p1.isNullableNumericType() || p1 == ExpData.STRING || p1 == ExpData.NULL)
                        return ExpData.BYTE_NULL;
                    return ExpData.BYTE;

                case FuncOp_1P.CAST_NUM_AS_SHORT:
                case FuncOp_1P.CAST_AS_SHORT:
                    if (p1.isNullableNumericType() || (p1 == ExpData.STRING && !isConst) || p1 == ExpData.NULL)
                        return ExpData.SHORT_NULL;
                    return ExpData.SHORT;

                case FuncOp_1P.SAFECAST_AS_SHORT:
                    if (p1.isNullableNumericType() || p1 == ExpData.STRING || p1 == ExpData.NULL)
                        return ExpData.SHORT_NULL;
                    return ExpData.SHORT;

                case FuncOp_1P.CAST_NUM_AS_INT:
                case FuncOp_1P.CAST_AS_INT:
                    if (p1.isNullableNumericType() || (p1 == ExpData.STRING && !isConst) || p1 == ExpData.NULL)
                        return ExpData.INT_NULL;
                    return ExpData.INT;

                case FuncOp_1P.SAFECAST_AS_INT:
                    if (p1.isNullableNumericType() || p1 == ExpData.STRING || p1 == ExpData.NULL)
                        return ExpData.INT_NULL;
                    return ExpData.INT;

                case FuncOp_1P.CAST_NUM_AS_LONG:
                case FuncOp_1P.CAST_AS_LONG:
                    if (p1.isNullableNumericType() || (p1 == ExpData.STRING && !isConst) || p1 == ExpData.NULL)
                        return ExpData.LONG_NULL;

                    return ExpData.LONG;

                // A GUID argument or a non-null string constant gives a non-nullable GUID. Any
                // other argument, including a string column or NULL, gives GUID_NULL.
                case FuncOp_1P.CAST_AS_UNIQUEIDENTIFIER:
                    if (p1 == ExpData.GUID || isConst)
                        return ExpData.GUID;

                    return ExpData.GUID_NULL;

                // The safe GUID cast returns GUID_NULL only for STRING or NULL. Every other
                // argument type, GUID_NULL included, maps to GUID.
                case FuncOp_1P.SAFECAST_AS_UNIQUEIDENTIFIER:
                    if (p1 == ExpData.STRING || p1 == ExpData.NULL)
                        return ExpData.GUID_NULL;

                    return ExpData.GUID;

                // Both vector casts return VECTOR_FLOAT whatever the argument, and neither has a
                // nullable form here.
                case FuncOp_1P.CAST_AS_VECTOR:
                case FuncOp_1P.SAFECAST_AS_VECTOR:
                    return ExpData.VECTOR_FLOAT;

                case FuncOp_1P.SAFECAST_AS_LONG:
                    if (p1.isNullableNumericType() || p1 == ExpData.STRING || p1 == ExpData.NULL)
                        return ExpData.LONG_NULL;

                    return ExpData.LONG;

                // The single and double casts also treat DATE_NULL as a nullable source. This
                // pairs with IsValidParamType, which lets dates through only for these two
                // targets.
                case FuncOp_1P.CAST_NUM_AS_SINGLE:
                case FuncOp_1P.CAST_AS_SINGLE:
                    if (p1.isNullableNumericType() || (p1 == ExpData.STRING && !isConst) || p1 == ExpData.NULL || p1 == ExpData.DATE_NULL)
                        return ExpData.SINGLE_NULL;

                    return ExpData.SINGLE;

                case FuncOp_1P.SAFECAST_AS_SINGLE:
                    if (p1.isNullableNumericType() || p1 == ExpData.STRING || p1 == ExpData.NULL || p1 == ExpData.DATE_NULL)
                        return ExpData.SINGLE_NULL;

                    return ExpData.SINGLE;

                case FuncOp_1P.CAST_NUM_AS_DECIMAL:
                case FuncOp_1P.CAST_AS_DECIMAL:
                    if (p1.isNullableNumericType() || (p1 == ExpData.STRING && !isConst) || p1 == ExpData.NULL)
                        return ExpData.DECIMAL_NULL;

                    return ExpData.DECIMAL;

                case FuncOp_1P.SAFECAST_AS_DECIMAL:
                    if (p1.isNullableNumericType() || p1 == ExpData.STRING || p1 == ExpData.NULL)
                        return ExpData.DECIMAL_NULL;

                    return ExpData.DECIMAL;

                case FuncOp_1P.CAST_NUM_AS_DOUBLE:
                case FuncOp_1P.CAST_AS_DOUBLE:
                    if (p1.isNullableNumericType() || (p1 == ExpData.STRING && !isConst) || p1 == ExpData.NULL || p1 == ExpData.DATE_NULL)
                        return ExpData.DOUBLE_NULL;

                    return ExpData.DOUBLE;

                case FuncOp_1P.SAFECAST_AS_DOUBLE:
                    if (p1.isNullableNumericType() || p1 == ExpData.STRING || p1 == ExpData.NULL || p1 == ExpData.DATE_NULL)
                        return ExpData.DOUBLE_NULL;

                    return ExpData.DOUBLE;

                // CAST_STR_AS_* results depend only on isConst and ignore p1. A non-null string
                // constant gives the plain type, and anything else gives the nullable type.
                case FuncOp_1P.CAST_STR_AS_INT:
                    if (isConst)
                        return ExpData.INT;
                    return ExpData.INT_NULL;

                case FuncOp_1P.CAST_STR_AS_LONG:
                    if (isConst)
                        return ExpData.LONG;
                    return ExpData.LONG_NULL;

                case FuncOp_1P.CAST_STR_AS_DOUBLE:
                    if (isConst)
                        return ExpData.DOUBLE;
                    return ExpData.DOUBLE_NULL;

                case FuncOp_1P.CAST_STR_AS_DECIMAL:
                    if (isConst)
                        return ExpData.DECIMAL;
                    return ExpData.DECIMAL_NULL;

                case FuncOp_1P.ROWCOUNTER:
                    return ExpData.INT;

                case FuncOp_1P.CAST_AS_BOOL:
                    if (p1.isNullableNumericType() || (p1 == ExpData.STRING && !isConst) || p1 == ExpData.NULL)
                        return ExpData.BOOLEAN_NULL;

                    return ExpData.BOOLEAN;

                case FuncOp_1P.SAFECAST_AS_BOOL:
                    if (p1.isNullableNumericType() || p1 == ExpData.STRING || p1 == ExpData.NULL)
                        return ExpData.BOOLEAN_NULL;

                    return ExpData.BOOLEAN;

                // ISNULLOREMPTY is always a non-nullable BOOLEAN, since a null argument is itself
                // a valid answer.
                case FuncOp_1P.ISNULLOREMPTY:
                    return ExpData.BOOLEAN;

                case FuncOp_1P.UNARY_MINUS:
                    return p1;

                // Math functions always yield DOUBLE, or DOUBLE_NULL for a nullable numeric
                // argument. Any other unlisted function yields UNDEF.
                default:
                    if (func.Is1PMathFunc())
                    {
                        if (p1.isNullableNumericType())
                            return ExpData.DOUBLE_NULL;

                        return ExpData.DOUBLE;
                    }
                    else
                        return ExpData.UNDEF;
            }
        }


        /// <summary>
        /// Returns the first UTF-16 code unit of str as an int. For example, "Abc" gives 65. A null
        /// or empty string gives 0, not an error.
        /// </summary>
        public static int IRDB_ASCII(this string str)
        {
            if (str == null || str.Length == 0)
            {
                return 0;
            }

            return (int)str[0];
        }

        /// <summary>
        /// Builds a one-character string from the code. For example, 65 gives "A". The int is cast
        /// straight to char, so the value is not checked against any range here.
        /// </summary>
        public static string IRDB_CHAR(this int charValue)
        {
            return new string(new char[] { (char)charValue });
        }

        /// <summary>
        /// The null-conditional operator makes the result null when str is null, instead of
        /// throwing. LTRIM, RTRIM, LCASE and UCASE below handle null the same way.
        /// </summary>
        public static string IRDB_TRIM(this string str)
        {
            return str?.Trim();
        }
        /// <summary>
        /// Counts UTF-16 code units. A null string counts as 0 characters, the same as an empty
        /// one.
        /// </summary>
        public static int IRDB_LEN(this string str)
        {
            if (str == null)
                return 0;
            return str.Length;
        }
        public static string IRDB_LTRIM(this string str)
        {
            return str?.TrimStart();
        }

        public static string IRDB_RTRIM(this string str)
        {
            return str?.TrimEnd();
        }
        /// <summary>
        /// ToLower and ToUpper with no arguments use the current culture's casing rules.
        /// </summary>
        public static string IRDB_LCASE(this string str)
        {
            return str?.ToLower();
        }

        public static string IRDB_UCASE(this string str)
        {
            return str?.ToUpper();
        }
        /// <summary>
        /// Null is passed through. Otherwise the UTF-16 code units are reversed in place on a
        /// copied array, so "abc" gives "cba".
        /// </summary>
        public static string IRDB_REVERSE(this string str)
        {
            if (str == null)
                return null;

            var charArray = str.ToCharArray();
            Array.Reverse(charArray);
            return new string(charArray);
        }

        /// <summary>
        /// Converts text to bool?, returning null instead of throwing. The rules are: null text
        /// gives null, empty text gives false, and text bool.TryParse cannot read gives null.
        /// </summary>
        public static bool? SafeParseBool(this string str)
        {
            if (str == null)
                return null;

            if (str.Length == 0)
            {
                return false;
            }

            if (!bool.TryParse(str, out bool result))
            {
                return null;
            }

            return result;
        }

        /// <summary>
        /// The integer safe parsers follow one rule. Null gives null, empty gives 0, and text that
        /// is unparseable or out of range gives null. For example, "300" gives null for a byte, and
        /// "12" gives 12. TryParse is called without a culture, so the current culture applies.
        /// </summary>
        public static byte? SafeParseByte(this string str)
        {
            if (str == null)
                return null;

            if (str.Length == 0)
            {
                return 0;
            }

            if (!byte.TryParse(str, out byte result))
            {
                return null;
            }

            return result;
        }
        public static short? SafeParseShort(this string str)
        {
            if (str == null)
                return null;

            if (str.Length == 0)
            {
                return 0;
            }

            if (!short.TryParse(str, out short result))
            {
                return null;
            }

            return result;
        }

        public static int? SafeParseInt(this string str)
        {
            if (str == null)
                return null;

            if (str.Length == 0)
            {
                return 0;
            }

            if (!int.TryParse(str, out int result))
            {
                return null;
            }

            return result;
        }

        public static long? SafeParseLong(this string str)
        {
            if (str == null)
                return null;

            if (str.Length == 0)
            {
                return 0;
            }

            if (!long.TryParse(str, out long result))
            {
                return null;
            }

            return result;
        }

        /// <summary>
        /// Unlike the other safe parsers, there is no empty-string shortcut here. Empty text fails
        /// Guid.TryParse and so returns null.
        /// </summary>
        public static Guid? SafeParseGuid(this string str)
        {
            if (str == null)
                return null;

            if (!Guid.TryParse(str, out Guid result))
            {
                return null;
            }

            return result;
        }

        /// <summary>
        /// Only a leading sign and a decimal point are allowed, read with
        /// InMemoryDatabase.defaultCulture. Surrounding spaces, thousands separators and exponents
        /// all make the parse fail. So "-1.5" parses, while "1e3" or " 2" gives null. Empty text
        /// gives 0. SafeParseDouble and SafeParseDecimal use the same style and culture.
        /// </summary>
        public static float? SafeParseSingle(this string str)
        {
            if (str == null)
                return null;

            if (str.Length == 0)
            {
                return 0;
            }

            if (!float.TryParse(str, System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowDecimalPoint,
                InMemoryDatabase.defaultCulture, out float result))
            {
                return null;
            }

            return result;
        }

        public static double? SafeParseDouble(this string str)
        {
            if (str == null)
                return null;

            if (str.Length == 0)
            {
                return 0;
            }

            if (!double.TryParse(str, System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowDecimalPoint,
                InMemoryDatabase.defaultCulture, out double result))
            {
                return null;
            }

            return result;
        }

        public static decimal? SafeParseDecimal(this string str)
        {
            if (str == null)
                return null;

            if (str.Length == 0)
            {
                return 0;
            }

            if (!decimal.TryParse(str, System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowDecimalPoint,
                InMemoryDatabase.defaultCulture, out decimal result))
            {
                return null;
            }

            return result;
        }

        /// <summary>
        /// Parses a date with InMemoryDatabase.defaultCultureDate and returns it as an OLE
        /// Automation date double via ToOADate. Dates are stored as doubles here, consistent with
        /// compileExpData treating dates as valid sources for SINGLE and DOUBLE.
        /// </summary>
        public static double? SafeParseDateTime(this string str)
        {
            if (str == null)
                return null;

            if (!DateTime.TryParse(str, InMemoryDatabase.defaultCultureDate, System.Globalization.DateTimeStyles.None, out DateTime result))
            {
                return null;
            }

            // Dates earlier than InMemoryTable.OLE_DATE_CUTOFF yield null instead of a converted
            // value.
            if(result < InMemoryTable.OLE_DATE_CUTOFF)
            {
                return null;
            }

            return result.ToOADate();
        }

        /// <summary>
        /// Returns 1 or 0 rather than bool, which matches compileExpData typing ISNUMERIC as INT.
        /// It applies the same sign and decimal-point rules as SafeParseDouble, so "3.5" gives 1,
        /// "abc" gives 0 and null gives 0.
        /// </summary>
        public static int IsStringNumeric(this string str)
        {
            if (str == null)
                return 0;

            if (!double.TryParse(str, System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowDecimalPoint,
                InMemoryDatabase.defaultCulture, out _))
                return 0;

            return 1;
        }

        /// <summary>
        /// Each ToStringN overload returns null for a missing value. Otherwise it returns the
        /// value's own ToString with no format or culture, so the output follows the current
        /// culture.
        /// </summary>
        public static string ToStringN(this double? param1)
        {
            if (param1.HasValue)
                return param1.Value.ToString();
            return null;
        }


        public static string ToStringN(this float? param1)
        {
            if (param1.HasValue)
                return param1.Value.ToString();
            return null;
        }

        public static string ToStringN(this Guid? param1)
        {
            if (param1.HasValue)
                return param1.Value.ToString();
            return null;
        }


        public static string ToStringN(this decimal? param1)
        {
            if (param1.HasValue)
                return param1.Value.ToString();
            return null;
        }
        public static string ToStringN(this bool? param1)
        {
            if (param1.HasValue)
                return param1.Value.ToString();
            return null;
        }

        public static string ToStringN(this byte? param1)
        {
            if (param1.HasValue)
                return param1.Value.ToString();
            return null;
        }

        public static string ToStringN(this short? param1)
        {
            if (param1.HasValue)
                return param1.Value.ToString();
            return null;
        }

        public static string ToStringN(this int? param1)
        {
            if (param1.HasValue)
                return param1.Value.ToString();
            return null;
        }

        public static string ToStringN(this long? param1)
        {
            if (param1.HasValue)
                return param1.Value.ToString();
            return null;
        }

        /// <summary>
        /// Unlike the Safe* parsers, the Parse* converters throw on text they cannot read:
        /// byte.Parse raises FormatException or OverflowException, so "300" throws. Null still
        /// gives null and empty text gives 0.
        /// </summary>
        public static byte? ParseByte(this string param1)
        {
            if (param1 == null)
                return null;

            if (param1.Length == 0)
            {
                return 0;
            }


            return byte.Parse(param1);
        }


        public static short? ParseInt16(this string param1)
        {
            if (param1 == null)
                return null;

            if (param1.Length == 0)
            {
                return 0;
            }

            return short.Parse(param1);
        }


        public static int? ParseInt32(this string param1)
        {
            if (param1 == null)
                return null;

            if (param1.Length == 0)
            {
                return 0;
            }

            return int.Parse(param1);
        }

        public static long? ParseInt64(this string param1)
        {
            if (param1 == null)
                return null;

            if (param1.Length == 0)
            {
                return 0;
            }

            return long.Parse(param1);
        }

        public static double? ParseDouble(this string param1)
        {
            if (param1 == null)
                return null;

            if (param1.Length == 0)
            {
                return 0;
            }

            return double.Parse(param1);
        }

        public static decimal? ParseDecimal(this string param1)
        {
            if (param1 == null)
                return null;

            if (param1.Length == 0)
            {
                return 0;
            }

            return decimal.Parse(param1);
        }

        public static float? ParseSingle(this string param1)
        {
            if (param1 == null)
                return null;

            if (param1.Length == 0)
            {
                return 0;
            }

            return float.Parse(param1);
        }

        /// <summary>
        /// There is no empty-string case here. Empty text goes to bool.Parse and throws, while null
        /// gives null.
        /// </summary>
        public static bool? ParseBool(this string param1)
        {
            if (param1 == null)
                return null;

            return bool.Parse(param1);
        }

        /// <summary>
        /// Maps an int to bool: exactly 1 gives true, and any other value, such as 0 or 2, gives
        /// false. A missing value stays null.
        /// </summary>
        public static bool? ParseBool(this int? param1)
        {
            if (param1.HasValue)
                return (param1.Value == 1);
            return null;
        }

        /// <summary>
        /// Guid.Parse throws on malformed text, empty text included. Only null is turned into null.
        /// </summary>
        public static Guid? ParseGuid(this string param1)
        {
            if (param1 == null)
                return null;

            return Guid.Parse(param1);
        }
    }
}
