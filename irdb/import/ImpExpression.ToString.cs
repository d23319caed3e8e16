/*
 * Renders an import expression tree as readable text by switching on its node type: constants and
 * variables become their values or names, and the five arithmetic node types recurse into both
 * operands. Two static helpers cut a prefix or suffix of a string, limiting the requested length
 * to what the string holds.
 */
using System;

namespace irdb.import
{
    public partial class ImpExpression
    {
        public bool boolconst = true;
        /// <summary>
        /// Value rendered for GUID_CONST nodes.
        /// </summary>
        public Guid guidconst = Guid.Empty;

        public override String ToString()
        {
            String s1, s2, osym;

            // Any node type not listed here falls through to the empty-string return at the end.
            switch (type)
            {
                case ImpExpType.STRING_CONST:
                    // String constants are wrapped in single quotes with no escaping, so a quote
                    // inside the value stays as it is.
                    return "'" + stringConst + "'";
                case ImpExpType.INT32_CONST:
                    return intconst.ToString();
                case ImpExpType.INT64_CONST:
                    return longconst.ToString();
                case ImpExpType.DOUBLE_CONST:
                    // These numeric and date conversions use the current culture, so the text can
                    // differ between machines.
                    return realconst.ToString();
                case ImpExpType.DATETIME_CONST:
                    return dateconst.ToString();
                case ImpExpType.DECIMAL_CONST:
                    return decimalconst.ToString();
                case ImpExpType.GUID_CONST:
                    return guidconst.ToString();
                case ImpExpType.VARIABLE:
                    return variableName;
                case ImpExpType.PLUS:
                case ImpExpType.MINUS:
                case ImpExpType.MULT:
                case ImpExpType.DIV:
                case ImpExpType.MOD:
                    s1 = "";
                    // A missing operand is shown as NULL instead of throwing, so a partly built
                    // tree can still be printed.
                    if (p1 == null)
                    {
                        s1 = "NULL";
                    }
                    else
                    {
                        s1 = p1.ToString();
                    }
                    s2 = "";
                    if (p2 == null)
                    {
                        s2 = "NULL";
                    }
                    else
                    {
                        s2 = p2.ToString();
                    }

                    osym = "";
                    switch (type)
                    {
                        case ImpExpType.DIV:
                            osym = " / ";
                            break;
                        case ImpExpType.MOD:
                            osym = " MOD ";
                            break;
                        case ImpExpType.MULT:
                            osym = " * ";
                            break;
                        case ImpExpType.PLUS:
                            osym = " + ";
                            break;
                        case ImpExpType.MINUS:
                            osym = " - ";
                            break;
                    }
                    // Every binary node is fully parenthesised, so nesting shows without
                    // precedence rules; a PLUS of variable a and INT32 3 gives "(a + 3)".
                    return "(" + s1 + osym + s2 + ")";
            }
            return "";


        }
        public static String Right(String str, int length)
        {
            if (str == null) return null;
            // The start is clamped at 0 and the length at the string's length: Right("abcdef", 2)
            // starts at 4 and gives "ef", while Right("abcdef", 10) starts at 0 and gives the
            // whole string.
            return str.Substring(str.Length - length < 0 ? 0 : str.Length - length, length > str.Length ? str.Length : length);
        }
        public static String Left(String str, int length)
        {
            if (str == null) return null;
            // Left("abc", 5) limits the length to 3 and returns "abc".
            return str.Substring(0, length > str.Length ? str.Length : length);
        }

    }
}
