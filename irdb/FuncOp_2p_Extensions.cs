/*
 * Static extension methods that describe and evaluate the two-argument functions of FuncOp_2P.
 * Four methods switch on the function to give type metadata: which argument type pairs are
 * accepted, what type each argument is assumed to have from a constant's text, what type the
 * result has, and what output width and result type a column gets. That column step gets its
 * result type by calling compileExpData. The remaining string extensions carry out several of
 * these functions on values. Most of them return null on null input, and the ones that search or
 * compare text use InMemoryDatabase.sComparison.
 */
namespace irdb
{
    public static class FuncOp_2p_Extensions
    {
        /// <summary>
        /// Builds the output column metadata from the two argument columns. The result type comes
        /// from compileExpData with no expression, so DATE_PARSE over a STRING argument always
        /// yields DATE_NULL here. Width is copied from the first argument for the functions listed
        /// first; CONCAT of widths 10 and 5 gives 15; FORMAT is fixed at 30; the listed scalar,
        /// boolean and search functions get 0. LASTPRICE and LASTPRICEWITHZEROES have no case, so
        /// they keep whatever width new ColumnProperties sets.
        /// </summary>
        public static ColumnProperties determineColumnProperties(this FuncOp_2P func, ColumnProperties param1, ColumnProperties param2)
        {

            ColumnProperties retval = new ColumnProperties();
            retval.datatype = func.compileExpData(param1.datatype, param2.datatype, null);


            switch (func)
            {

                case FuncOp_2P.LEFT:
                case FuncOp_2P.RIGHT:
                case FuncOp_2P.SUBSTRING:
                case FuncOp_2P.REMOVE:
                case FuncOp_2P.DATEDIFFMILLISECOND:
                case FuncOp_2P.DATEDIFFTICK:
                case FuncOp_2P.OBJECT_ID:
                case FuncOp_2P.REPLICATE:
                    retval.columnWidth = param1.columnWidth;
                    break;
                case FuncOp_2P.CONCAT:
                    retval.columnWidth = param1.columnWidth + param2.columnWidth;
                    break;
                case FuncOp_2P.FORMAT:
                    retval.columnWidth = 30;
                    break;
                case FuncOp_2P.DATEPART:
                case FuncOp_2P.LOG:
                case FuncOp_2P.POW:
                case FuncOp_2P.MAX:
                case FuncOp_2P.MIN:
                case FuncOp_2P.ROUND:
                case FuncOp_2P.STARTSWITH:
                case FuncOp_2P.ENDSWITH:
                case FuncOp_2P.ATAN2:
                case FuncOp_2P.AVGDIV:
                case FuncOp_2P.AND:
                case FuncOp_2P.OR:
                case FuncOp_2P.DATE_PARSE:
                    retval.columnWidth = 0;
                    break;
                case FuncOp_2P.TRUNCATE:
                    retval.columnWidth = 0;
                    break;
                case FuncOp_2P.CONTAINS:
                case FuncOp_2P.CHARINDEX:
                case FuncOp_2P.LASTCHILD:
                case FuncOp_2P.CHARINDEXSTD:
                    retval.columnWidth = 0;
                    break;
            }
            return retval;
        }

        /// <summary>
        /// Checks whether a function accepts the argument types p1 and p2. A pair that matches no
        /// rule in its case falls through to the final return false, and the default also returns
        /// false. MAX and MIN need both arguments to be dates or both numeric, so a date with a
        /// number is rejected. For LASTCHILD, LASTPRICE and LASTPRICEWITHZEROES only the first
        /// argument is checked.
        /// </summary>
        public static bool IsValidParamType(this FuncOp_2P func, ExpData p1, ExpData p2)
        {

            switch (func)
            {
                case FuncOp_2P.OBJECT_ID:
                    // The `|| true` makes this case return true for every pair of argument types.
                    return (p1 == ExpData.STRING) || true;

                case FuncOp_2P.DATE_PARSE:
                    if ((p1 == ExpData.STRING) && (p2 == ExpData.INT))
                        return true;
                    break;

                case FuncOp_2P.LEFT:
                case FuncOp_2P.SUBSTRING:
                case FuncOp_2P.REPLICATE:
                    if (((p1 == ExpData.STRING) || (p1.IsNumeric())|| (p1.IsDate())) && (p2.IsNumeric()))
                        return true;
                    break;
                case FuncOp_2P.RIGHT:
                    if (((p1 == ExpData.STRING) || (p1.IsNumeric()) || p1.IsDate()) && p2.IsNumeric())
                        return true;

                    break;
                case FuncOp_2P.CONCAT:
                    if (((p1 == ExpData.STRING) || (p1.IsNumeric())) && ((p2.IsNumeric()) || (p2 == ExpData.STRING)))
                        return true;
                    break;
                case FuncOp_2P.DATEDIFFMILLISECOND:
                case FuncOp_2P.DATEDIFFTICK:
                    if ((p1.IsDate() || p1.IsNumeric()) && (p2.IsDate() || p2.IsNumeric()))
                        return true;

                    break;

                case FuncOp_2P.FORMAT:
                    if (p1.IsDate() && (p2 == ExpData.STRING))
                        return true;
                    if (p1.IsNumeric() && (p2 == ExpData.STRING))
                        return true;
                    break;

                case FuncOp_2P.DATEPART:
                    // DATEPART takes the part name as a string first and the date second, and it
                    // also accepts an untyped NULL as the date.
                    if ((p1 == ExpData.STRING) && (p2.IsDate() || p2 == ExpData.NULL))
                        return true;
                    break;

                case FuncOp_2P.MAX:
                case FuncOp_2P.MIN:
                    if (p1.IsDate() && p2.IsDate())
                        return true;
                    if (p1.IsNumeric() && p2.IsNumeric())
                        return true;
                    break;

                case FuncOp_2P.LOG:
                case FuncOp_2P.POW:
                case FuncOp_2P.ATAN2:
                case FuncOp_2P.AVGDIV:

                    if (p1.IsNumeric() && p2.IsNumeric())
                        return true;

                    break;

                case FuncOp_2P.TRUNCATE:
                case FuncOp_2P.ROUND:
                    if (p1.IsNumeric() && p2.IsInteger())
                        return true;
                    break;

                case FuncOp_2P.CONTAINS:
                case FuncOp_2P.STARTSWITH:
                case FuncOp_2P.ENDSWITH:
                    if (((p1 == ExpData.STRING) || (p1.IsNumeric()) || p1.IsDate()) && (p2 == ExpData.STRING))
                        return true;
                    break;

                case FuncOp_2P.CHARINDEX:
                case FuncOp_2P.CHARINDEXSTD:
                    if ((p1 == ExpData.STRING) && (p2 == ExpData.STRING))
                        return true;
                    break;

                case FuncOp_2P.REMOVE:
                    if ((p1 == ExpData.STRING) && p2.IsNumeric())
                        return true;
                    break;

                case FuncOp_2P.AND:
                case FuncOp_2P.OR:
                    if (p1.isBooleanType() && p2.isBooleanType())
                        return true;
                    break;
                case FuncOp_2P.LASTCHILD:
                case FuncOp_2P.LASTPRICE:
                case FuncOp_2P.LASTPRICEWITHZEROES:
                    if (p1.IsNumeric())
                        return true;
                    break;

                default:
                    return false;
            }
            return false;
        }


        /// <summary>
        /// Gives the type assumed for the first argument when that argument is a constant whose
        /// text is constValue. Numeric functions pass the text to Util.guessNumericType. The
        /// string, date and boolean functions return a fixed type without reading the text. FORMAT
        /// returns UNDEF, as does any function not listed.
        /// </summary>
        public static ExpData determineDatatypeCol1(this FuncOp_2P func, string constValue)
        {

            switch (func)
            {
                case FuncOp_2P.LEFT:
                case FuncOp_2P.OBJECT_ID:
                case FuncOp_2P.DATE_PARSE:
                case FuncOp_2P.REPLICATE:
                    return ExpData.STRING;
                case FuncOp_2P.RIGHT:
                    return ExpData.STRING;
                case FuncOp_2P.SUBSTRING:
                    return ExpData.STRING;
                case FuncOp_2P.CONCAT:
                    return ExpData.STRING;
                case FuncOp_2P.FORMAT:
                    return ExpData.UNDEF;
                case FuncOp_2P.DATEPART:
                case FuncOp_2P.STARTSWITH:
                case FuncOp_2P.ENDSWITH:
                    return ExpData.STRING;
                case FuncOp_2P.DATEDIFFMILLISECOND:
                case FuncOp_2P.DATEDIFFTICK:
                    return ExpData.DATE;

                case FuncOp_2P.TRUNCATE:
                case FuncOp_2P.LOG:
                case FuncOp_2P.POW:
                case FuncOp_2P.MAX:
                case FuncOp_2P.MIN:
                case FuncOp_2P.ROUND:
                case FuncOp_2P.ATAN2:
                case FuncOp_2P.AVGDIV:
                case FuncOp_2P.LASTCHILD:
                case FuncOp_2P.LASTPRICE:
                case FuncOp_2P.LASTPRICEWITHZEROES:
                    return (Util.guessNumericType(constValue));

                case FuncOp_2P.CONTAINS:
                case FuncOp_2P.CHARINDEX:
                case FuncOp_2P.REMOVE:
                case FuncOp_2P.CHARINDEXSTD:
                    return ExpData.STRING;

                case FuncOp_2P.AND:
                case FuncOp_2P.OR:
                    return ExpData.BOOLEAN;
                default:
                    return ExpData.UNDEF;
            }
        }

        /// <summary>
        /// Same as determineDatatypeCol1, but for the second argument. The two methods can differ
        /// for one function: TRUNCATE and ROUND guess the first argument's type from the text but
        /// fix the second as INT. LASTCHILD and the LASTPRICE functions guess their first argument
        /// but treat the second as STRING.
        /// </summary>
        public static ExpData determineDatatypeCol2(this FuncOp_2P func, string constValue)
        {

            switch (func)
            {
                case FuncOp_2P.LEFT:
                case FuncOp_2P.DATE_PARSE:
                case FuncOp_2P.REPLICATE:
                    return ExpData.INT;
                case FuncOp_2P.RIGHT:
                    return ExpData.INT;
                case FuncOp_2P.CONCAT:
                case FuncOp_2P.OBJECT_ID:
                    return ExpData.STRING;
                case FuncOp_2P.FORMAT:
                    return ExpData.STRING;
                case FuncOp_2P.DATEPART:
                    return ExpData.DATE;
                case FuncOp_2P.TRUNCATE:
                case FuncOp_2P.ROUND:
                    return ExpData.INT;
                case FuncOp_2P.SUBSTRING:
                case FuncOp_2P.REMOVE:
                    return ExpData.INT;

                case FuncOp_2P.CONTAINS:
                case FuncOp_2P.CHARINDEX:
                case FuncOp_2P.STARTSWITH:
                case FuncOp_2P.ENDSWITH:
                case FuncOp_2P.LASTCHILD:
                case FuncOp_2P.LASTPRICE:
                case FuncOp_2P.LASTPRICEWITHZEROES:
                case FuncOp_2P.CHARINDEXSTD:
                    return ExpData.STRING;

                case FuncOp_2P.LOG:
                case FuncOp_2P.POW:
                case FuncOp_2P.MAX:
                case FuncOp_2P.MIN:
                case FuncOp_2P.ATAN2:
                case FuncOp_2P.AVGDIV:
                    return (Util.guessNumericType(constValue));

                case FuncOp_2P.DATEDIFFMILLISECOND:
                case FuncOp_2P.DATEDIFFTICK:
                    return ExpData.DATE;

                case FuncOp_2P.AND:
                case FuncOp_2P.OR:
                    return ExpData.BOOLEAN;

                default:
                    return ExpData.UNDEF;
            }
        }

        /// <summary>
        /// Works out the result type from the argument types. exp1 is used only by DATE_PARSE, and
        /// it may be null, in which case the first argument is not treated as a constant. Nullable
        /// results follow the arguments in some cases. LOG, POW and ATAN2 return DOUBLE_NULL if
        /// either argument is a nullable numeric type. AVGDIV always returns DOUBLE_NULL.
        /// </summary>
        public static ExpData compileExpData(this FuncOp_2P func, ExpData p1, ExpData p2, Expression exp1)
        {

            bool isp1ConstString = false;
            if (exp1 != null)
            {
                isp1ConstString = exp1.isNonNullStringConst();
            }

            switch (func)
            {
                case FuncOp_2P.LEFT:
                case FuncOp_2P.OBJECT_ID:
                case FuncOp_2P.REPLICATE:
                    return ExpData.STRING;
                case FuncOp_2P.ROUND:
                    return p1;
                case FuncOp_2P.MAX:
                case FuncOp_2P.MIN:
                    // If either side is a date, the types are merged as dates; otherwise they are
                    // merged as numbers.
                    if (p1.IsDate() || p2.IsDate())
                        return p1.combineDateType(p2);
                    else
                        return p1.combineNumericType(p2);
                case FuncOp_2P.LASTCHILD:
                case FuncOp_2P.LASTPRICE:
                case FuncOp_2P.LASTPRICEWITHZEROES:
                    return p1;
                case FuncOp_2P.RIGHT:
                    return ExpData.STRING;
                case FuncOp_2P.CONCAT:
                    return ExpData.STRING;
                case FuncOp_2P.FORMAT:
                    return ExpData.STRING;
                case FuncOp_2P.CHARINDEX:
                case FuncOp_2P.CHARINDEXSTD:
                    return ExpData.INT_NULL;
                case FuncOp_2P.DATEPART:
                    // A null or nullable date gives a nullable integer part; a DATE argument gives
                    // INT.
                    if (p2 == ExpData.DATE_NULL || p2 == ExpData.NULL)
                        return ExpData.INT_NULL;
                    return ExpData.INT;
                case FuncOp_2P.DATE_PARSE:
                    // Only a non-null string constant, or a non-string, non-null first type, gives
                    // DATE. A string that is not a constant, or a nullable or NULL input, gives
                    // DATE_NULL.
                    if ((p1 == ExpData.STRING && !isp1ConstString) || (p1 == ExpData.DATE_NULL || p1 == ExpData.NULL))
                        return ExpData.DATE_NULL;
                    else
                        return ExpData.DATE;
                case FuncOp_2P.LOG:
                case FuncOp_2P.POW:
                case FuncOp_2P.ATAN2:

                    if (p1.isNullableNumericType() || p2.isNullableNumericType())
                        return ExpData.DOUBLE_NULL;
                    else
                        return ExpData.DOUBLE;

                case FuncOp_2P.AVGDIV:
                    return ExpData.DOUBLE_NULL;

                case FuncOp_2P.TRUNCATE:
                    return p1;
                case FuncOp_2P.CONTAINS:
                case FuncOp_2P.STARTSWITH:
                case FuncOp_2P.ENDSWITH:
                    return ExpData.BOOLEAN_NULL;

                case FuncOp_2P.SUBSTRING:
                    return ExpData.STRING;
                case FuncOp_2P.REMOVE:
                    return ExpData.STRING;

                case FuncOp_2P.DATEDIFFMILLISECOND:
                case FuncOp_2P.DATEDIFFTICK:
                    // Only DATE_NULL makes the difference nullable; any other pair yields LONG.
                    if (p1 == ExpData.DATE_NULL || p2 == ExpData.DATE_NULL)
                        return ExpData.LONG_NULL;
                    else
                        return ExpData.LONG;
                case FuncOp_2P.AND:
                case FuncOp_2P.OR:
                    if (p1 == ExpData.BOOLEAN_NULL || p2 == ExpData.BOOLEAN_NULL)
                        return ExpData.BOOLEAN_NULL;
                    else
                        return ExpData.BOOLEAN;

                default:
                    return ExpData.UNDEF;
            }
        }




        /// <summary>
        /// A missing length gives null before the string is looked at.
        /// </summary>
        public static string Right(this string str, int? length)
        {
            if (!length.HasValue)
                return null;

            return str.Right(length.Value);
        }

        /// <summary>
        /// Returns the last length characters, or the whole string when length exceeds it. For
        /// "abcde", length 2 gives Substring(3) = "de", and length 10 clamps the start to 0, giving
        /// "abcde".
        /// </summary>
        public static string Right(this string str, int length)
        {
            if (str == null)
                return null;

            return str.Substring(str.Length - length < 0 ? 0 : str.Length - length);
        }

        public static string Left(this string str, int? length)
        {
            if (!length.HasValue)
                return null;

            return str.Left(length.Value);
        }

        /// <summary>
        /// Returns the first length characters, clamping a length past the end. For "abcde", length
        /// 10 becomes Substring(0, 5).
        /// </summary>
        public static string Left(this string str, int length)
        {
            if (str == null)
                return null;

            return str.Substring(0, length > str.Length ? str.Length : length);
        }


        /// <summary>
        /// Propagates null: if either side is null the result is null, unlike ConcatIRDB.
        /// </summary>
        public static string AddStrings(this string str1, string str2)
        {
            if ((str1 != null) && (str2 != null))
                return str1 + str2;
            return null;
        }



        /// <summary>
        /// Treats null as an empty string on both sides, so the result is never null; null + "x"
        /// gives "x".
        /// </summary>
        public static string ConcatIRDB(this string str1, string str2)
        {
            if (str1 == null)
                str1 = "";

            if (str2 == null)
                str2 = "";

            return str1 + str2;
        }

        /// <summary>
        /// Three-valued: null when either input is null, otherwise whether str2 occurs in str1
        /// under InMemoryDatabase.sComparison.
        /// </summary>
        public static bool? ContainsIRDB(this string str1, string str2)
        {
            if ((str1 != null) && (str2 != null))
            {
                return (str1.IndexOf(str2, InMemoryDatabase.sComparison) >= 0);
            }
            return null;
        }


        public static string SubstringIRDB(this string str1, int? start)
        {
            if (!start.HasValue)
                return null;
            return str1.SubstringIRDB(start.Value);
        }


        /// <summary>
        /// Uses a 1-based start and returns everything from it to the end. For "hello", start 2
        /// becomes index 1, giving "ello". Any start below 1 returns the whole string, and a start
        /// past the end returns "" instead of throwing, so start 6 gives index 5 ≥ 5 and returns
        /// "".
        /// </summary>
        public static string SubstringIRDB(this string str1, int start)
        {
            if (str1 == null)
                return null;

            if (start < 1)
            {
                start = 0;
            }
            else
            {
                start -= 1;
                if (start >= str1.Length)
                    return "";

            }
            return str1.Substring(start);

        }

        /// <summary>
        /// Looks for str1 inside str2, so the first argument is the needle. It returns the 1-based
        /// position, or 0 when not found, because IndexOf gives −1. For example, "l" in "hello"
        /// gives 1 + 2 = 3.
        /// </summary>
        public static int? CharIndexIRDB(this string str1, string str2)
        {
            if ((str1 == null) || (str2 == null))
                return null;

            return 1 + str2.IndexOf(str1, 0, InMemoryDatabase.sComparison);
        }

        /// <summary>
        /// On a null input this returns false, not null as ContainsIRDB does.
        /// </summary>
        public static bool StartsWithIRDB(this string str1, string str2)
        {
            if ((str1 == null) || (str2 == null))
                return false;

            return (str1.StartsWith(str2, InMemoryDatabase.sComparison));
        }

        public static bool EndsWithIRDB(this string str1, string str2)
        {
            if ((str1 == null) || (str2 == null))
                return false;

            return (str1.EndsWith(str2, InMemoryDatabase.sComparison));

        }

        public static string RemoveIRDB(this string str1, int? startPos)
        {
            if (!startPos.HasValue)
                return null;
            return str1.RemoveIRDB(startPos.Value);
        }

        /// <summary>
        /// Keeps the characters before the 1-based startPos and drops the rest. For "hello",
        /// startPos 3 gives Remove(2) = "he". startPos below 1 is clamped to 1, giving "". startPos
        /// past the end is clamped to Length + 1, giving Remove(5) = "hello" unchanged. An empty
        /// string returns "" before clamping.
        /// </summary>
        public static string RemoveIRDB(this string str1, int startPos)
        {
            if ((str1 == null))
                return null;

            if (str1.Length == 0)
                return "";

            if (startPos < 1)
                startPos = 1;

            if (startPos > str1.Length)
                startPos = str1.Length + 1;

            return (str1.Remove(startPos - 1));
        }

        public static string ReplicateIRDB(this string str1, int? noTimes)
        {
            if (!noTimes.HasValue)
                return null;
            return str1.ReplicateIRDB(noTimes.Value);

        }

        /// <summary>
        /// Repeats str1 noTimes times, treating a count below 1 as 0, so the result is "".
        /// </summary>
        public static string ReplicateIRDB(this string str1, int noTimes)
        {
            if ((str1 == null))
                return null;

            if (noTimes < 1)
                noTimes = 0;

            // Fast path for a single character: the string constructor repeats it directly.
            if (str1.Length == 1)
            {
                return new string(str1[0], noTimes);
            }
            if(str1.Length == 0)
            {
                return "";
            }

            // General case: fills a buffer of Length × noTimes chars and cycles through the source
            // with i % Length. "ab" with 3 gives a 6-char buffer "ababab".
            char[] stubtext = new char[str1.Length * noTimes];
            for (int i = 0; i < stubtext.Length; i++)
            {
                stubtext[i] = str1[i % str1.Length];
            }

            return new string(stubtext);
        }
    }
}
