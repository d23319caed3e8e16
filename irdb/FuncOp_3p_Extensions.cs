/*
 * Extension methods for three-argument function operators, covering both query compilation and
 * evaluation. IsValidParamType checks the argument types. determineDatatypeCol1,
 * determineDatatypeCol2 and determineDatatypeCol3 give each argument position's type per function.
 * compileExpData picks the result type, and determineColumnProperties pairs that type with an
 * estimated output width. The string helpers carry out the functions at run time with 1-based
 * positions; they return null when an argument is null and clamp out-of-range positions rather
 * than throwing.
 */
using System;
using System.Collections.Generic;

namespace irdb
{
    public static class FuncOp_3p_Extensions
    {
        /// <summary>
        /// Builds the result column's properties. The datatype comes from compileExpData and the
        /// width is chosen per function: 0 for functions whose result is not a string, the first
        /// argument's width for functions that only cut or extract from it, and the two strings'
        /// summed width for INSERT. A function not named in the switch keeps whatever width a new
        /// ColumnProperties starts with.
        /// </summary>
        public static ColumnProperties determineColumnProperties(this FuncOp_3P func, ColumnProperties param1, ColumnProperties param2, ColumnProperties param3)
        {
            ColumnProperties cp = new ColumnProperties();
            cp.datatype = compileExpData(func, param1.datatype, param2.datatype, param3.datatype);

            switch (func)
            {
                case FuncOp_3P.DATESERIAL: cp.columnWidth = 0; break;
                case FuncOp_3P.DATEADD: cp.columnWidth = 0; break;
                case FuncOp_3P.DATEDIFF: cp.columnWidth = 0; break;
                case FuncOp_3P.CONTAINS_SEQ: cp.columnWidth = 0; break;
                case FuncOp_3P.CHARINDEX: cp.columnWidth = 0; break;
                case FuncOp_3P.BALORIG: cp.columnWidth = 0; break;
                case FuncOp_3P.BALANCE: cp.columnWidth = 0; break;
                case FuncOp_3P.OPENBAL: cp.columnWidth = 0; break;
                case FuncOp_3P.TIMESHIFT: cp.columnWidth = 0; break;
                case FuncOp_3P.COLUMNEXISTS: cp.columnWidth = 0; break;
                case FuncOp_3P.BALANCEWITHZEROES: cp.columnWidth = 0; break;
                case FuncOp_3P.OPENBALWITHZEROES: cp.columnWidth = 0; break;
                case FuncOp_3P.CHARINDEXSTD: cp.columnWidth = 0; break;
                case FuncOp_3P.VECTOR_DISTANCE: cp.columnWidth = 0; break;
                case FuncOp_3P.SUBSTRING: cp.columnWidth = param1.columnWidth; break;
                case FuncOp_3P.REMOVE: cp.columnWidth = param1.columnWidth; break;
                case FuncOp_3P.STRINGSPLIT: cp.columnWidth = param1.columnWidth; break;
                case FuncOp_3P.INSERT: cp.columnWidth = param1.columnWidth + param3.columnWidth; break;
                case FuncOp_3P.REPLACE:
                    // When the search text is wider than its replacement, replacing cannot
                    // lengthen the source, so the source width stands. A zero search width also
                    // takes this branch, which keeps the division on the next line from dividing
                    // by zero.
                    if (param2.columnWidth > param3.columnWidth || param2.columnWidth == 0)
                    {
                        cp.columnWidth = param1.columnWidth;
                    }
                    else
                    {
                        // Worst case: every search-wide slice of the source is replaced, with
                        // integer division. For example, source 10, search 2 and replacement 5
                        // give 10 + (5 - 2) * (10 / 2) = 25.
                        cp.columnWidth = param1.columnWidth + (param3.columnWidth - param2.columnWidth) * (param1.columnWidth / param2.columnWidth);
                    }
                    break;
            }
            return cp;
        }

        /// <summary>
        /// Returns true only when the three types match a combination the function accepts;
        /// COLUMNEXISTS accepts any types. Every other mismatch falls through to validType, which
        /// stays false.
        /// </summary>
        public static bool IsValidParamType(this FuncOp_3P func, ExpData p1, ExpData p2, ExpData p3)
        {
            bool validType = false;
            switch (func)
            {
                case FuncOp_3P.DATESERIAL:
                    if (p1.IsNumeric() && p2.IsNumeric() && p3.IsNumeric())
                    {
                        return true;
                    }
                    break;
                case FuncOp_3P.DATEADD:
                    // DATEADD needs a string first and a numeric second, while the third may be
                    // either a date or a numeric.
                    if (p1 == ExpData.STRING && p2.IsNumeric())
                    {
                        if (p3.IsDate() || p3.IsNumeric())
                        {
                            return true;
                        }
                    }
                    break;
                case FuncOp_3P.DATEDIFF:
                    // DATEDIFF takes a date or numeric second argument but only a date third
                    // argument.
                    if (p1 == ExpData.STRING)
                    {
                        if (p2.IsDate() || p2.IsNumeric())
                        {
                            if (p3.IsDate())
                                return true;
                        }
                    }
                    break;
                case FuncOp_3P.REPLACE:
                    if (p1 == ExpData.STRING && p2 == ExpData.STRING && p3 == ExpData.STRING)
                    {
                        return true;
                    }
                    break;
                case FuncOp_3P.SUBSTRING:
                    if (p1 == ExpData.STRING && p2.IsNumeric() && p3.IsNumeric())
                    {
                        return true;
                    }
                    break;
                case FuncOp_3P.CHARINDEX:
                case FuncOp_3P.STRINGSPLIT:
                case FuncOp_3P.CHARINDEXSTD:
                    if (p1 == ExpData.STRING && p2 == ExpData.STRING && p3.IsNumeric())
                    {
                        return true;
                    }
                    break;
                case FuncOp_3P.CONTAINS_SEQ:
                    // The first CONTAINS_SEQ argument may be a string, numeric or date; the two
                    // sequence parts must both be strings.
                    if (p1 == ExpData.STRING || p1.IsNumeric() || p1.IsDate())
                    {
                        if (p2 == ExpData.STRING && p3 == ExpData.STRING)
                        {
                            return true;
                        }
                    }
                    break;
                case FuncOp_3P.REMOVE:
                    if (p1 == ExpData.STRING && p2.IsNumeric() && p3.IsNumeric())
                    {
                        return true;
                    }
                    break;
                case FuncOp_3P.INSERT:
                    if (p1 == ExpData.STRING && p2.IsNumeric() && p3 == ExpData.STRING)
                    {
                        return true;
                    }
                    break;
                case FuncOp_3P.BALORIG:
                case FuncOp_3P.BALANCE:
                case FuncOp_3P.OPENBAL:
                case FuncOp_3P.TIMESHIFT:
                case FuncOp_3P.BALANCEWITHZEROES:
                case FuncOp_3P.OPENBALWITHZEROES:
                    if (p1.IsNumeric())
                    {
                        // For the balance-style functions, the second and third arguments pass if
                        // they share exactly the same type or are both numeric, even when those
                        // numeric types differ.
                        if (p2 == p3 || (p2.IsNumeric() && p3.IsNumeric()))
                        {
                            return true;
                        }
                    }
                    break;
                case FuncOp_3P.VECTOR_DISTANCE:
                    if (p1 == ExpData.STRING)
                    {
                        // Both VECTOR_DISTANCE operands may be given as a vector or as a string.
                        if (p2.IsVector() || p2 == ExpData.STRING)
                        {
                            if (p3.IsVector() || p3 == ExpData.STRING)
                                return true;
                        }
                    }
                    break;
                case FuncOp_3P.COLUMNEXISTS:
                    return true;

            }
            return validType;
        }

        /// <summary>
        /// Gives the type taken for the first argument of each function. Any function without a
        /// case, such as COLUMNEXISTS, gets UNDEF.
        /// </summary>
        public static ExpData determineDatatypeCol1(this FuncOp_3P func, string constValue)
        {
            switch (func)
            {
                case FuncOp_3P.DATESERIAL:
                case FuncOp_3P.BALORIG:
                case FuncOp_3P.BALANCE:
                case FuncOp_3P.OPENBAL:
                case FuncOp_3P.TIMESHIFT:
                case FuncOp_3P.BALANCEWITHZEROES:
                case FuncOp_3P.OPENBALWITHZEROES:
                    return ExpData.INT;
                case FuncOp_3P.DATEADD: return ExpData.STRING;
                case FuncOp_3P.DATEDIFF: return ExpData.STRING;
                case FuncOp_3P.REPLACE:
                case FuncOp_3P.CHARINDEX:
                case FuncOp_3P.INSERT:
                case FuncOp_3P.REMOVE:
                case FuncOp_3P.STRINGSPLIT:
                case FuncOp_3P.CHARINDEXSTD:
                    return ExpData.STRING;
                case FuncOp_3P.SUBSTRING: return ExpData.STRING;
                case FuncOp_3P.CONTAINS_SEQ: return ExpData.STRING;
                case FuncOp_3P.VECTOR_DISTANCE: return ExpData.STRING;
            }
            return ExpData.UNDEF;
        }
        /// <summary>
        /// Gives the type taken for the second argument; numeric positions report INT, and
        /// DATEDIFF's second argument is reported as DATE.
        /// </summary>
        public static ExpData determineDatatypeCol2(this FuncOp_3P func, string constValue)
        {
            switch (func)
            {
                case FuncOp_3P.DATESERIAL:
                    return ExpData.INT;
                case FuncOp_3P.DATEADD:
                case FuncOp_3P.INSERT:
                case FuncOp_3P.REMOVE:
                case FuncOp_3P.BALORIG:
                case FuncOp_3P.BALANCE:
                case FuncOp_3P.OPENBAL:
                case FuncOp_3P.TIMESHIFT:
                case FuncOp_3P.BALANCEWITHZEROES:
                case FuncOp_3P.OPENBALWITHZEROES:
                    return ExpData.INT;
                case FuncOp_3P.CHARINDEX:
                case FuncOp_3P.CHARINDEXSTD:
                    return ExpData.STRING;
                case FuncOp_3P.DATEDIFF: return ExpData.DATE;

                case FuncOp_3P.REPLACE:
                case FuncOp_3P.CONTAINS_SEQ:
                case FuncOp_3P.STRINGSPLIT:
                    return ExpData.STRING;
                case FuncOp_3P.SUBSTRING: return ExpData.INT;
                case FuncOp_3P.VECTOR_DISTANCE: return ExpData.STRING;
            }
            return ExpData.UNDEF;
        }
        /// <summary>
        /// Gives the type taken for the third argument. Position and count arguments report INT,
        /// while DATEADD and DATEDIFF report DATE.
        /// </summary>
        public static ExpData determineDatatypeCol3(this FuncOp_3P func, string constValue)
        {
            switch (func)
            {
                case FuncOp_3P.DATESERIAL:
                case FuncOp_3P.CHARINDEX:
                case FuncOp_3P.REMOVE:
                case FuncOp_3P.BALORIG:
                case FuncOp_3P.BALANCE:
                case FuncOp_3P.OPENBAL:
                case FuncOp_3P.TIMESHIFT:
                case FuncOp_3P.STRINGSPLIT:
                case FuncOp_3P.BALANCEWITHZEROES:
                case FuncOp_3P.OPENBALWITHZEROES:
                case FuncOp_3P.CHARINDEXSTD:
                    return ExpData.INT;
                case FuncOp_3P.DATEADD: return ExpData.DATE;
                case FuncOp_3P.INSERT:
                    return ExpData.STRING;
                case FuncOp_3P.DATEDIFF: return ExpData.DATE;

                case FuncOp_3P.REPLACE:
                case FuncOp_3P.CONTAINS_SEQ:
                    return ExpData.STRING;
                case FuncOp_3P.SUBSTRING: return ExpData.INT;
                case FuncOp_3P.VECTOR_DISTANCE: return ExpData.STRING;
            }
            return ExpData.UNDEF;
        }
        /// <summary>
        /// Derives the function's result type. The date functions turn nullable when a relevant
        /// argument is nullable, but DATEADD and DATEDIFF ignore the first argument for this.
        /// CHARINDEX, CHARINDEXSTD, CONTAINS_SEQ and VECTOR_DISTANCE always return nullable types.
        /// </summary>
        public static ExpData compileExpData(this FuncOp_3P func, ExpData p1, ExpData p2, ExpData p3)
        {
            switch (func)
            {
                case FuncOp_3P.DATESERIAL:
                    if (p1.isNullableNumericType() || p2.isNullableNumericType() || p3.isNullableNumericType())
                        return ExpData.DATE_NULL; return ExpData.DATE;
                case FuncOp_3P.DATEADD:
                    if (p2.isNullableType() || p3.isNullableType()) return ExpData.DATE_NULL; return ExpData.DATE;
                case FuncOp_3P.DATEDIFF:
                    if (p2.isNullableType() || p3.isNullableType())
                        return ExpData.INT_NULL; return ExpData.INT;
                case FuncOp_3P.CHARINDEX:
                case FuncOp_3P.CHARINDEXSTD:
                    return ExpData.INT_NULL;
                case FuncOp_3P.REPLACE: return ExpData.STRING;
                case FuncOp_3P.CONTAINS_SEQ: return ExpData.BOOLEAN_NULL;
                case FuncOp_3P.SUBSTRING:
                case FuncOp_3P.STRINGSPLIT:
                    return ExpData.STRING;
                case FuncOp_3P.INSERT:
                    return ExpData.STRING;
                case FuncOp_3P.REMOVE:
                    return ExpData.STRING;
                case FuncOp_3P.BALORIG:
                case FuncOp_3P.BALANCE:
                case FuncOp_3P.OPENBAL:
                case FuncOp_3P.TIMESHIFT:
                case FuncOp_3P.BALANCEWITHZEROES:
                case FuncOp_3P.OPENBALWITHZEROES:
                    // The balance-style results widen the first argument's type: any integer type
                    // becomes LONG, decimal stays DECIMAL, and everything else becomes DOUBLE.
                    if (p1.IsInteger())
                        return ExpData.LONG;
                    if (p1.IsDecimal())
                        return ExpData.DECIMAL;
                    return ExpData.DOUBLE;
                // COLUMNEXISTS takes on whatever type its second argument has.
                case FuncOp_3P.COLUMNEXISTS: return p2;
                case FuncOp_3P.VECTOR_DISTANCE: return ExpData.SINGLE_NULL;
            }
            return ExpData.UNDEF;
        }

        /// <summary>
        /// Case-insensitive ordinal replacement of every occurrence. An empty search string returns
        /// the input unchanged, because string.Replace throws on an empty old value.
        /// </summary>
        public static string ReplaceIRDB(this string str1, string str2, string str3)
        {
            if (str1 == null || str2 == null || str3 == null)
                return null;
            if (str2.Length == 0)
                return str1;
            return str1.Replace(str2, str3, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// True when str2 occurs in str1 and str3 occurs somewhere after the end of str2's first
        /// occurrence. For example, "abcabd" with "ab" and "d" finds "ab" at 0, then searches from
        /// 2 and finds "d" at 5, so the result is true.
        /// </summary>
        public static bool? Contains_SeqIRDB(this string str1, string str2, string str3)
        {
            if (str1 == null || str2 == null || str3 == null)
                return null;
            int startPos = str1.IndexOf(str2, 0, InMemoryDatabase.sComparison);
            if (startPos < 0)
                return false;

            // The second search begins after the whole first match, so str3 cannot overlap str2.
            // Only str2's first occurrence is used as the anchor.
            int indx = str1.IndexOf(str3, startPos + str2.Length, InMemoryDatabase.sComparison);
            if (indx < 0)
                return false;
            return true;
        }

        /// <summary>
        /// Here str1 is the text sought and str2 is the text searched, and both the start and the
        /// result are 1-based. A miss yields 0, because IndexOf's -1 plus 1 is 0. For example, "c"
        /// in "abc" from 1 searches from index 0, finds 2 and returns 3.
        /// </summary>
        public static int? CharIndexIRDB(this string str1, string str2, int? startPos)
        {
            if (str1 == null || str2 == null || startPos == null)
                return null;
            int spos = startPos.Value;
            // A start that is negative or past the searched text's length returns 0 without
            // searching; a start of exactly the length still searches the last character.
            if (spos < 0 || spos > str2.Length)
                return 0;
            if (spos == 0)
            {
                spos = 1;
            }

            return 1 + str2.IndexOf(str1, spos - 1, InMemoryDatabase.sComparison);
        }

        /// <summary>
        /// A null position makes the whole result null before the string arguments are looked at.
        /// </summary>
        public static string InsertIRDB(this string str1, int? startPos, string strToInsert)
        {
            if (startPos == null)
                return null;
            return InsertIRDB(str1, startPos.Value, strToInsert);
        }

        /// <summary>
        /// Inserts at a 1-based position, before the character now at that position. For example,
        /// "abc" at 2 with "X" gives "aXbc". A position below 1 prepends and one beyond the length
        /// appends, so no position throws.
        /// </summary>
        public static string InsertIRDB(this string str1, int startPos, string strToInsert)
        {

            if (str1 == null || strToInsert == null)
                return null;

            if (startPos < 1)
            {
                return strToInsert + str1;
            }
            if (startPos > str1.Length)
            {
                return str1 + strToInsert;
            }

            return str1.Insert(startPos - 1, strToInsert);
        }

        /// <summary>
        /// A null start or length makes the result null.
        /// </summary>
        public static string RemoveIRDB(this string str1, int? startPos, int? length)
        {
            if (startPos == null || length == null)
                return null;
            return RemoveIRDB(str1, startPos.Value, length.Value);
        }

        /// <summary>
        /// Removes length characters starting at the 1-based start. The start is converted and
        /// clamped into 0..Length, a negative length becomes 0, and the length is cut to what
        /// remains. For example, "abcdef", 2, 3 removes "bcd" and gives "aef"; a start of 10 clamps
        /// to the end and removes nothing.
        /// </summary>
        public static string RemoveIRDB(this string str1, int startPos, int length)
        {
            if (str1 == null)
                return null;
            startPos--;
            if (startPos < 0)
            {
                startPos = 0;
            }
            if (startPos >= str1.Length)
            {
                startPos = str1.Length;
            }

            if (length < 0)
            {
                length = 0;
            }
            if ((startPos + length) > str1.Length)
            {
                length = str1.Length - startPos;
            }

            return str1.Remove(startPos, length);
        }

        public static string SubstringIRDB(this string str1, int? start, int? length)
        {
            if (start == null || length == null)
                return null;
            return SubstringIRDB(str1, start.Value, length.Value);
        }
        /// <summary>
        /// Takes a window of length characters beginning at the 1-based start, where positions
        /// before 1 use up length without yielding characters. For example, start -2 with length 5
        /// covers positions -2 to 2, and returns the first 2 characters.
        /// </summary>
        public static string SubstringIRDB(this string str1, int start, int length)
        {
            if (str1 == null)
                return null;

            if (length <= 0)
            {
                return "";
            }
            if (start < 1)
            {
                if (start <= 0)
                {
                    // With a start of 1 or less, position 0 costs one character of length; a start
                    // of 0 with length 3 therefore returns 2 characters.
                    length--;
                    if (length <= 0)
                        return "";
                }
                if (start < 0)
                {
                    // Each position below 0 costs one more character; following the -2 example,
                    // length goes 5 to 4 to 2.
                    length += start;
                    if (length <= 0)
                        return "";
                }
                start = 0;
            }
            else
            {
                // Converts to 0-based, and a start past the last character gives an empty string
                // rather than an exception.
                start--;
                if (start >= str1.Length)
                    return "";
            }

            // Truncates the window at the end of the string, so "abc" from 2 for 10 gives "bc".
            if ((start + length) > str1.Length)
            {
                length = str1.Length - start;
                if (length < 0) length = 0;
            }

            return str1.Substring(start, length);
        }

        /// <summary>
        /// Replaces a pattern without regard to case by searching upper-cased copies while copying
        /// characters from the original.
        /// </summary>
        private static string ReplaceEx(string original, string pattern, string replacement)
        {
            if (pattern.Length == 0) return original;

            int count = 0, position0, position1;
            position1 = 0;
            position0 = 0;
            string upperString = original.ToUpper();
            string upperPattern = pattern.ToUpper();
            // Sizes the buffer for the largest possible growth: the greatest number of matches
            // times the extra length per replacement. With original 10, pattern 2 and replacement
            // 5 that is 15 extra, so 25 characters. When the replacement is shorter, Math.Max
            // keeps the buffer at the original length.
            int inc = (original.Length / pattern.Length) * (replacement.Length - pattern.Length);
            char[] chars = new char[original.Length + Math.Max(0, inc)];
            while ((position0 = upperString.IndexOf(upperPattern, position1)) != -1)
            {
                for (int i = position1; i < position0; ++i)
                    chars[count++] = original[i];
                for (int i = 0; i < replacement.Length; ++i)
                    chars[count++] = replacement[i];
              // Searching resumes after the whole match, so matches never overlap.
              position1 = position0 + pattern.Length;
            }
            // position1 only moves after a match, and any match moves it to at least the pattern
            // length, so 0 here means nothing was found.
            if (position1 == 0) return original; // if no change made, return the original.
            for (int i = position1; i < original.Length; ++i) chars[count++] = original[i];
            return new string(chars, 0, count);
        }

        /// <summary>
        /// A null occurrence gives null; the string checks happen in the other overload.
        /// </summary>
        public static string StringSplit(this string str1, string splitby, int? occurrence)
        {
            if (occurrence == null)
                return null;
            return StringSplit(str1, splitby, occurrence.Value);
        }

        /// <summary>
        /// Returns the occurrence-th piece (1-based) of str1 split by splitby, using
        /// InMemoryDatabase.sComparison. For example, "a,b,c" split by "," with 2 gives "b", and
        /// with 3 gives "c". It returns null for null input, an empty separator, an occurrence
        /// below 1, or too few pieces, as with 4 on that example.
        /// </summary>
        public static string StringSplit(this string str1, string splitby, int occurrence)
        {
            if(str1 == null || splitby == null)
                return null;
            if(splitby.Length == 0)
                return null;
            if(occurrence > 0)
            {
                int start = 0;
                int end = str1.IndexOf(splitby, start, InMemoryDatabase.sComparison);
                occurrence--;
                while(occurrence > 0)
                {
                    // Running out of separators before reaching the requested piece means the
                    // piece does not exist, so the result is null.
                    if(end == -1)
                        return null;

                    start = end + splitby.Length;
                    end = str1.IndexOf(splitby, start, InMemoryDatabase.sComparison);
                    occurrence--;
                }
                // The last piece has no separator after it, so it runs to the end of the string.
                if(end == -1)
                    end = str1.Length;

                return str1.Substring(start, end - start);
            }
            return null;
        }
    }
}
