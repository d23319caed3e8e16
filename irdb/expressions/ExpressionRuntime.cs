using System;
using System.Globalization;

namespace irdb
{
    /// <summary>
    /// Helpers called by the C# fragments that Expression.getCodeFragment splices into the
    /// query classes compiled at run time: NULL propagation, comparisons with SQL semantics
    /// (NULL never equals anything) and the date functions.  Dates are OLE dates (double),
    /// as the columns keep them.
    /// </summary>
    public static class ExpressionRuntime
    {
        // ---------------------------------------------------------------- NULL propagation

        public static TOut? Map<TIn, TOut>(TIn? value, Func<TIn, TOut> f) where TIn : struct where TOut : struct
        {
            // NULL in gives NULL out, and f is never called with a missing value.
            if (!value.HasValue)
                return null;
            return f(value.Value);
        }

        public static string MapS<TIn>(TIn? value, Func<TIn, string> f) where TIn : struct
        {
            if (!value.HasValue)
                return null;
            return f(value.Value);
        }

        public static TOut? Map2<T1, T2, TOut>(T1? a, T2? b, Func<T1, T2, TOut> f) where T1 : struct where T2 : struct where TOut : struct
        {
            // Either operand NULL makes the result NULL, as in SQL arithmetic: 3 + NULL is NULL.
            if (!a.HasValue || !b.HasValue)
                return null;
            return f(a.Value, b.Value);
        }

        // ---------------------------------------------------------------- comparisons

        public static int? Compare<T>(T? a, T? b) where T : struct, IComparable<T>
        {
            // A missing side yields no ordering. The EQ/EQN families below turn that into false or
            // null.
            if (!a.HasValue || !b.HasValue)
                return null;
            return a.Value.CompareTo(b.Value);
        }

        // MIN / MAX aggregation of nullable values (SelectColumn's generated code): whether the
        // candidate replaces the running value; NULL never does, and any value replaces NULL
        public static bool IRDB_Min<T>(this T? candidate, T? current) where T : struct, IComparable<T>
        {
            // The strict < keeps the first value seen when candidates tie.
            return candidate.HasValue && (!current.HasValue || candidate.Value.CompareTo(current.Value) < 0);
        }

        public static bool IRDB_Max<T>(this T? candidate, T? current) where T : struct, IComparable<T>
        {
            return candidate.HasValue && (!current.HasValue || candidate.Value.CompareTo(current.Value) > 0);
        }

        public static bool IRDB_MinS(this string candidate, string current)
        {
            // Strings are ordered by sComparison, the same rule CompareStrings uses, so MIN/MAX
            // and string comparisons agree.
            return candidate != null && (current == null || string.Compare(candidate, current, InMemoryDatabase.sComparison) < 0);
        }

        public static bool IRDB_MaxS(this string candidate, string current)
        {
            return candidate != null && (current == null || string.Compare(candidate, current, InMemoryDatabase.sComparison) > 0);
        }

        public static int? CompareStrings(string a, string b)
        {
            if (a == null || b == null)
                return null;
            return string.Compare(a, b, InMemoryDatabase.sComparison);
        }

        public static int? CompareObjects<T>(T a, T b) where T : class, IComparable<T>
        {
            if (a == null || b == null)
                return null;
            return a.CompareTo(b);
        }

        // two valued results (unknown = false), used outside NOT
        public static bool EQ(int? c) { return c.HasValue && c.Value == 0; }
        /// <summary>
        /// With a NULL operand EQ and NEQ are both false, so neither a = NULL nor a &lt;&gt; NULL
        /// selects a row.
        /// </summary>
        public static bool NEQ(int? c) { return c.HasValue && c.Value != 0; }
        public static bool LT(int? c) { return c.HasValue && c.Value < 0; }
        public static bool LTE(int? c) { return c.HasValue && c.Value <= 0; }
        public static bool GT(int? c) { return c.HasValue && c.Value > 0; }
        public static bool GTE(int? c) { return c.HasValue && c.Value >= 0; }

        // three valued results (unknown = null), used below NOT
        public static bool? EQN(int? c) { if (!c.HasValue) return null; return c.Value == 0; }
        /// <summary>
        /// Below NOT, unknown must stay unknown. With a NULL, two-valued NOT (a = 1) would be NOT
        /// false = true; here it stays null and the row is not selected.
        /// </summary>
        public static bool? NEQN(int? c) { if (!c.HasValue) return null; return c.Value != 0; }
        public static bool? LTN(int? c) { if (!c.HasValue) return null; return c.Value < 0; }
        public static bool? LTEN(int? c) { if (!c.HasValue) return null; return c.Value <= 0; }
        public static bool? GTN(int? c) { if (!c.HasValue) return null; return c.Value > 0; }
        public static bool? GTEN(int? c) { if (!c.HasValue) return null; return c.Value >= 0; }

        /// <summary>
        /// x IN ( subquery ): the values of the subquery's result column are sorted (xref).
        /// </summary>
        public static bool InColumn<T>(InMemoryColumnBase column, T value) where T : IComparable<T>, IEquatable<T>
        {
            // For a non-nullable value type T this test is never true.
            if (value == null)
                return false;
            InMemoryColumn<T> c = (InMemoryColumn<T>)column;
            int count = c.getValueCount();
            // An empty subquery result matches nothing.
            if (count == 0)
                return false;
            // The binary search only finds strings when xref is sorted by the same order as
            // sComparer. The object casts are how generic code turns T into string.
            if (value is string)
                return Array.BinarySearch((string[])(object)c.xref, 0, count, (string)(object)value, InMemoryDatabase.sComparer) >= 0;
            // Only the first count entries of xref are searched. Other types use their own
            // IComparable<T> order.
            return Array.BinarySearch(c.xref, 0, count, value) >= 0;
        }

        public static bool InColumn<T>(InMemoryColumnBase column, T? value) where T : struct, IComparable<T>, IEquatable<T>
        {
            // NULL IN (subquery) gives false here, not unknown.
            if (!value.HasValue)
                return false;
            return InColumn<T>(column, value.Value);
        }

        /// <summary>
        /// str LIKE pattern below a NOT (SqlLikeStringUtilities): NULL gives unknown.
        /// </summary>
        public static bool? LikeN(string str, string pattern)
        {
            if (str == null || pattern == null)
                return null;
            // SqlLike takes the pattern first.
            return SqlLikeStringUtilities.SqlLike(pattern, str);
        }

        // ---------------------------------------------------------------- numbers

        public static double? AvgDiv(double? sum, double? count)
        {
            // A zero count gives NULL instead of the NaN or infinity that double division would
            // return, for example an average over no rows.
            if (!sum.HasValue || !count.HasValue || count.Value == 0)
                return null;
            return sum.Value / count.Value;
        }

        public static double Round(double value, int digits)
        {
            // Math.Round(double, int) accepts at most 15 digits, so larger requests are clamped.
            // AwayFromZero makes Round(2.5, 0) give 3, not 2.
            if (digits >= 0)
                return Math.Round(value, Math.Min(digits, 15), MidpointRounding.AwayFromZero);
            // Negative digits round left of the point. Round(1250, -2) uses factor 100; 12.5
            // rounds to 13, giving 1300.
            double factor = Math.Pow(10, -digits);
            return Math.Round(value / factor, MidpointRounding.AwayFromZero) * factor;
        }

        public static decimal Round(decimal value, int digits)
        {
            // Math.Round(decimal, int) accepts at most 28 digits.
            if (digits >= 0)
                return Math.Round(value, Math.Min(digits, 28), MidpointRounding.AwayFromZero);
            // The factor comes from a double. For -digits above 28 it exceeds decimal's range and
            // the cast throws OverflowException.
            decimal factor = (decimal)Math.Pow(10, -digits);
            return Math.Round(value / factor, MidpointRounding.AwayFromZero) * factor;
        }

        public static double Truncate(double value, int digits)
        {
            // Negative digits work as well: Truncate(1299.0, -2) gives 12.99, then 12, then 1200.
            // The cut is toward zero, so Truncate(-3.149, 2) is -3.14.
            double factor = Math.Pow(10, digits);
            return Math.Truncate(value * factor) / factor;
        }

        public static decimal Truncate(decimal value, int digits)
        {
            if (digits >= 0)
            {
                decimal factor = (decimal)Math.Pow(10, Math.Min(digits, 28));
                return Math.Truncate(value * factor) / factor;
            }
            // Negative digits divide by a power of ten: Truncate(1299m, -2) gives 12.99, then 12,
            // then 1200.
            decimal divisor = (decimal)Math.Pow(10, -digits);
            return Math.Truncate(value / divisor) * divisor;
        }

        public static string FormatNumber<T>(T? value, string format) where T : struct, IFormattable
        {
            if (!value.HasValue || format == null)
                return null;
            // Formatting uses defaultCulture, not the thread culture.
            return value.Value.ToString(format, InMemoryDatabase.defaultCulture);
        }

        // ---------------------------------------------------------------- dates (OLE dates)

        public static DateTime D(double oaDate)
        {
            // DateTime.FromOADate throws ArgumentException for values outside the OLE date range.
            return DateTime.FromOADate(oaDate);
        }

        public static string MonthName(double oaDate)
        {
            // The month name follows the thread's current culture, whereas FormatDate uses
            // defaultCultureDate.
            return CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(D(oaDate).Month);
        }

        public static int Quarter(double oaDate)
        {
            // Integer division maps months 1-3 to 1 and 4-6 to 2. May gives (5 + 2) / 3 = 2, and
            // December gives 14 / 3 = 4.
            return (D(oaDate).Month + 2) / 3;
        }

        public static int DayOfWeek(double oaDate)
        {
            // System.DayOfWeek counts Sunday as 0, so Sunday gives 1 and Saturday gives 7.
            return 1 + (int)D(oaDate).DayOfWeek;
        }

        public static int Week(double oaDate)
        {
            return NDate.getWeekInYear(D(oaDate));
        }

        public static string FormatDate(double? oaDate, string format)
        {
            if (!oaDate.HasValue || format == null)
                return null;
            return D(oaDate.Value).ToString(format, InMemoryDatabase.defaultCultureDate);
        }

        public static double? ParseDate(string value)
        {
            if (value == null)
                return null;
            // DateTime.Parse throws FormatException on unreadable text, whereas ParseDateStyle
            // returns NULL.
            return DateTime.Parse(value, InMemoryDatabase.defaultCultureDate).ToOADate();
        }

        /// <summary>
        /// DATE_PARSE ( string , style ): the SQL Server CONVERT styles for dates.
        /// </summary>
        public static double? ParseDateStyle(string value, int? style)
        {
            if (value == null || !style.HasValue)
                return null;
            string format = null;
            // Only the last two digits choose the pattern, so styles 101 and 1 share it.
            switch (style.Value % 100)
            {
                case 1: format = "MM/dd/yy"; break;
                case 2: format = "yy.MM.dd"; break;
                case 3: format = "dd/MM/yy"; break;
                case 4: format = "dd.MM.yy"; break;
                case 5: format = "dd-MM-yy"; break;
                case 10: format = "MM-dd-yy"; break;
                case 11: format = "yy/MM/dd"; break;
                case 12: format = "yyMMdd"; break;
                case 20: format = "yyyy-MM-dd HH:mm:ss"; break;
                case 21: format = "yyyy-MM-dd HH:mm:ss.fff"; break;
                case 23: format = "yyyy-MM-dd"; break;
                case 26: format = "yyyy-dd-MM HH:mm:ss"; break;
            }
            // Styles of 100 and above take a four-digit year: 103 gives dd/MM/yyyy. Patterns
            // already holding yyyy are kept as they are.
            if (format != null && style.Value >= 100 && format.IndexOf("yyyy") < 0)
                format = format.Replace("yy", "yyyy");
            DateTime d;
            // The exact parse uses the invariant culture on trimmed text. An unknown style, or
            // text not fitting its pattern, falls back to a culture parse, and if both fail the
            // result is NULL.
            if (format != null && DateTime.TryParseExact(value.Trim(), format, CultureInfo.InvariantCulture, DateTimeStyles.None, out d))
                return d.ToOADate();
            if (DateTime.TryParse(value, InMemoryDatabase.defaultCultureDate, DateTimeStyles.None, out d))
                return d.ToOADate();
            return null;
        }

        public static int? DatePart(string part, double? oaDate)
        {
            if (part == null || !oaDate.HasValue)
                return null;
            DateTime d = D(oaDate.Value);
            // Parts match case-insensitively. m and mm mean month; minutes need n or minute.
            switch (part.ToLower())
            {
                case "dd":
                case "d":
                case "day":
                    return d.Day;
                case "ww":
                case "w":
                case "week":
                    return NDate.getWeekInYear(d);
                case "mm":
                case "m":
                case "month":
                    return d.Month;
                case "q":
                case "quarter":
                    return (d.Month + 2) / 3;
                case "yy":
                case "yyyy":
                case "y":
                case "year":
                    return d.Year;
                case "hh":
                case "h":
                case "hour":
                    return d.Hour;
                case "n":
                case "minute":
                    return d.Minute;
                case "s":
                case "second":
                    return d.Second;
                case "iso_week":
                    return Util.GetIso8601WeekOfYear(d);
            }
            // An unknown part throws, whereas a NULL part has already returned NULL above.
            throw new Exception("The first parameter " + part + " is not a valid option for DATEPART.");
        }

        public static double DateAdd(string part, double number, double oaDate)
        {
            DateTime d = D(oaDate);
            // part must not be null here; the nullable overload checks it first.
            switch (part.ToLower())
            {
                case "dd":
                case "d":
                case "day":
                    d = d.AddDays(number);
                    break;
                case "ww":
                case "w":
                case "week":
                    d = d.AddDays(number * 7);
                    break;
                case "mm":
                case "m":
                case "month":
                    // Month, quarter and year amounts are truncated to whole units, so 1.9 months
                    // adds one month. AddMonths clamps to the last day of the month, so Jan 31 + 1
                    // month is Feb 28 or 29. Day and time parts keep fractions.
                    d = d.AddMonths((int)number);
                    break;
                case "q":
                case "quarter":
                    d = d.AddMonths(3 * (int)number);
                    break;
                case "yy":
                case "yyyy":
                case "y":
                case "year":
                    d = d.AddYears((int)number);
                    break;
                case "hh":
                case "h":
                case "hour":
                    d = d.AddHours(number);
                    break;
                case "n":
                case "minute":
                    d = d.AddMinutes(number);
                    break;
                case "s":
                case "second":
                    d = d.AddSeconds(number);
                    break;
                default:
                    throw new Exception(part + " is not a valid first param for DATEADD");
            }
            return d.ToOADate();
        }

        public static double? DateAdd(string part, double? number, double? oaDate)
        {
            if (part == null || !number.HasValue || !oaDate.HasValue)
                return null;
            return DateAdd(part, number.Value, oaDate.Value);
        }

        public static int DateDiff(string part, double from, double to)
        {
            DateTime d1 = D(from);
            DateTime d2 = D(to);
            // Day and time parts count whole elapsed units, truncated toward zero: 23:00 to 01:00
            // the next day is 2 hours but 0 days. The result is negative when to lies before from.
            TimeSpan span = d2 - d1;
            switch (part.ToLower())
            {
                case "dd":
                case "d":
                case "day":
                    return (int)span.TotalDays;
                case "ww":
                case "w":
                case "week":
                    return (int)(span.TotalDays / 7);
                case "mm":
                case "m":
                case "month":
                    return (int)NDate.MonthDiff(d1, d2);
                case "q":
                case "quarter":
                    return (int)(NDate.MonthDiff(d1, d2) / 3);
                case "yy":
                case "yyyy":
                case "y":
                case "year":
                    return (int)NDate.YearDiff(d1, d2);
                case "hh":
                case "h":
                case "hour":
                    return (int)span.TotalHours;
                case "n":
                case "minute":
                    return (int)span.TotalMinutes;
                case "s":
                case "second":
                    return (int)span.TotalSeconds;
            }
            throw new Exception("The first parameter " + part + " is not a valid option for DATEDIFF.");
        }

        public static int? DateDiff(string part, double? from, double? to)
        {
            if (part == null || !from.HasValue || !to.HasValue)
                return null;
            return DateDiff(part, from.Value, to.Value);
        }

        public static long? DateDiffMilliseconds(double? from, double? to)
        {
            if (!from.HasValue || !to.HasValue)
                return null;
            // Fractions of a millisecond are cut off.
            return (long)(D(to.Value) - D(from.Value)).TotalMilliseconds;
        }

        public static long? DateDiffTicks(double? from, double? to)
        {
            if (!from.HasValue || !to.HasValue)
                return null;
            return (D(to.Value) - D(from.Value)).Ticks;
        }

        public static double DateSerial(int year, int month, int day)
        {
            // Starting from 1 January lets month and day roll over instead of throwing: (2023, 13,
            // 1) is 1 Jan 2024 and (2023, 3, 0) is 28 Feb 2023. year must lie in 1..9999.
            return new DateTime(year, 1, 1).AddMonths(month - 1).AddDays(day - 1).ToOADate();
        }

        // ---------------------------------------------------------------- vectors

        public static VectorFloat ToVector(string value)
        {
            if (value == null)
                return null;
            bool ok;
            VectorFloat v = VectorFloat.constructFromString(value, out ok);
            if (!ok)
                throw new Exception("Could not convert " + value + " to a vector.");
            return v;
        }

        public static VectorFloat SafeToVector(string value)
        {
            if (value == null)
                return null;
            bool ok;
            VectorFloat v = VectorFloat.constructFromString(value, out ok);
            // Unlike ToVector, text that does not parse gives NULL instead of an exception.
            return ok ? v : null;
        }

        /// <summary>
        /// VECTOR_DISTANCE ( 'cosine' | 'euclidean' | 'dot' , v1 , v2 ).
        /// </summary>
        public static float? VectorDistance(string metric, VectorFloat a, VectorFloat b)
        {
            if (metric == null || a == null || b == null || a.floats == null || b.floats == null)
                return null;
            // Lengths are checked before the metric name, so mismatched vectors throw even with an
            // unknown metric.
            if (a.floats.Length != b.floats.Length)
                throw new Exception("VECTOR_DISTANCE needs vectors of the same length.");
            // All sums are built in double in one pass for every metric; only the requested one is
            // then used.
            double dot = 0, na = 0, nb = 0, sq = 0;
            for (int i = 0; i < a.floats.Length; i++)
            {
                double x = a.floats[i];
                double y = b.floats[i];
                dot += x * y;
                na += x * x;
                nb += y * y;
                sq += (x - y) * (x - y);
            }
            switch (metric.ToLower())
            {
                case "cosine":
                    // A zero vector has no direction, and returning NULL avoids dividing by zero.
                    if (na == 0 || nb == 0)
                        return null;
                    // This is 1 minus cosine similarity: 0 for the same direction, 1 for
                    // orthogonal, 2 for opposite. [1,0] and [0,1] give 1.
                    return (float)(1.0 - dot / (Math.Sqrt(na) * Math.Sqrt(nb)));
                case "euclidean":
                    return (float)Math.Sqrt(sq);
                case "dot":
                    // Negated so that, as with the other metrics, a smaller value means more
                    // alike; [1,2] and [3,4] give -11.
                    return (float)(-dot);
            }
            throw new Exception(metric + " is not a valid metric for VECTOR_DISTANCE.");
        }
    }
}
