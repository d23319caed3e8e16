/*
 * Three-valued comparisons that return null whenever an operand is missing (a nullable without a
 * value or a null string) and otherwise the bool the ordinary comparison gives. All members are
 * extension methods, so a call reads as left.GTTr(right). Overloads cover pairs of the same type
 * for the numeric types, bool, string and Guid, plus mixed decimal?/double and decimal?/float
 * pairs in both argument orders, where the decimal side is converted before comparing. The class
 * keeps no state of its own; only the string overloads read outside state, the shared
 * InMemoryDatabase.sComparison setting, so changing that setting changes every string result here.
 */
using System;

namespace irdb
{
    /// <summary>
    /// Each method is independent and may be called in any order; the only result besides true and
    /// false is null, and it means "unknown" rather than "false".
    /// </summary>
    public static class NCompTri
    {
        public static bool? EQTr(this double? lhs, double? rhs)
        {
            // The guard is needed even for equality: C# lifted == on two empty nullables gives
            // true, so without it null.EQTr(null) would be true instead of null.
            if (!lhs.HasValue || !rhs.HasValue) return null;
            // Both sides have values here, so this is a plain double compare; under IEEE rules
            // NaN.EQTr(NaN) gives false, not null, because NaN is a value.
            return lhs == rhs;
        }

        public static bool? GTTr(this double? lhs, double? rhs)
        {
            if (!lhs.HasValue || !rhs.HasValue) return null;
            // Lifted > alone would give false for a missing operand, which would make "unknown"
            // look like a definite "no"; the guard turns that case into null.
            return lhs > rhs;
        }

        public static bool? LTTr(this double? lhs, double? rhs)
        {
            if (!lhs.HasValue || !rhs.HasValue) return null;
            return lhs < rhs;
        }

        public static bool? GTETr(this double? lhs, double? rhs)
        {
            if (!lhs.HasValue || !rhs.HasValue) return null;
            return lhs >= rhs;
        }

        public static bool? LTETr(this double? lhs, double? rhs)
        {
            if (!lhs.HasValue || !rhs.HasValue) return null;
            return lhs <= rhs;
        }

        public static bool? NEQTr(this double? lhs, double? rhs)
        {
            if (!lhs.HasValue || !rhs.HasValue) return null;
            // Lifted != on two empty nullables gives false, so the guard again is what yields
            // null; with values, NaN.NEQTr(NaN) gives true.
            return lhs != rhs;
        }

        /// <summary>
        /// Float overloads follow the same rules as the double ones, NaN behaviour included.
        /// </summary>
        public static bool? EQTr(this float? lhs, float? rhs)
        {
            if (!lhs.HasValue || !rhs.HasValue) return null;
            return lhs == rhs;
        }

        public static bool? GTTr(this float? lhs, float? rhs)
        {
            if (!lhs.HasValue || !rhs.HasValue) return null;
            return lhs > rhs;
        }

        public static bool? LTTr(this float? lhs, float? rhs)
        {
            if (!lhs.HasValue || !rhs.HasValue) return null;
            return lhs < rhs;
        }

        public static bool? GTETr(this float? lhs, float? rhs)
        {
            if (!lhs.HasValue || !rhs.HasValue) return null;
            return lhs >= rhs;
        }

        public static bool? LTETr(this float? lhs, float? rhs)
        {
            if (!lhs.HasValue || !rhs.HasValue) return null;
            return lhs <= rhs;
        }

        public static bool? NEQTr(this float? lhs, float? rhs)
        {
            if (!lhs.HasValue || !rhs.HasValue) return null;
            return lhs != rhs;
        }

        /// <summary>
        /// Decimal has no NaN or infinity, so once both values are present the result is always a
        /// definite true or false.
        /// </summary>
        public static bool? EQTr(this decimal? lhs, decimal? rhs)
        {
            if (!lhs.HasValue || !rhs.HasValue) return null;
            return lhs == rhs;
        }

        public static bool? GTTr(this decimal? lhs, decimal? rhs)
        {
            if (!lhs.HasValue || !rhs.HasValue) return null;
            return lhs > rhs;
        }

        public static bool? LTTr(this decimal? lhs, decimal? rhs)
        {
            if (!lhs.HasValue || !rhs.HasValue) return null;
            return lhs < rhs;
        }

        public static bool? GTETr(this decimal? lhs, decimal? rhs)
        {
            if (!lhs.HasValue || !rhs.HasValue) return null;
            return lhs >= rhs;
        }

        public static bool? LTETr(this decimal? lhs, decimal? rhs)
        {
            if (!lhs.HasValue || !rhs.HasValue) return null;
            return lhs <= rhs;
        }

        public static bool? NEQTr(this decimal? lhs, decimal? rhs)
        {
            if (!lhs.HasValue || !rhs.HasValue) return null;
            return lhs != rhs;
        }

        /// <summary>
        /// Byte operands are widened to int before the operator runs; the result is the same as
        /// comparing the byte values directly.
        /// </summary>
        public static bool? EQTr(this byte? lhs, byte? rhs)
        {
            if (!lhs.HasValue || !rhs.HasValue) return null;
            return lhs == rhs;
        }

        public static bool? GTTr(this byte? lhs, byte? rhs)
        {
            if (!lhs.HasValue || !rhs.HasValue) return null;
            return lhs > rhs;
        }

        public static bool? LTTr(this byte? lhs, byte? rhs)
        {
            if (!lhs.HasValue || !rhs.HasValue) return null;
            return lhs < rhs;
        }

        public static bool? GTETr(this byte? lhs, byte? rhs)
        {
            if (!lhs.HasValue || !rhs.HasValue) return null;
            return lhs >= rhs;
        }

        public static bool? LTETr(this byte? lhs, byte? rhs)
        {
            if (!lhs.HasValue || !rhs.HasValue) return null;
            return lhs <= rhs;
        }

        public static bool? NEQTr(this byte? lhs, byte? rhs)
        {
            if (!lhs.HasValue || !rhs.HasValue) return null;
            return lhs != rhs;
        }

        /// <summary>
        /// Same pattern for short; values are widened to int and cannot overflow in a comparison.
        /// </summary>
        public static bool? EQTr(this short? lhs, short? rhs)
        {
            if (!lhs.HasValue || !rhs.HasValue) return null;
            return lhs == rhs;
        }

        public static bool? GTTr(this short? lhs, short? rhs)
        {
            if (!lhs.HasValue || !rhs.HasValue) return null;
            return lhs > rhs;
        }

        public static bool? LTTr(this short? lhs, short? rhs)
        {
            if (!lhs.HasValue || !rhs.HasValue) return null;
            return lhs < rhs;
        }

        public static bool? GTETr(this short? lhs, short? rhs)
        {
            if (!lhs.HasValue || !rhs.HasValue) return null;
            return lhs >= rhs;
        }

        public static bool? LTETr(this short? lhs, short? rhs)
        {
            if (!lhs.HasValue || !rhs.HasValue) return null;
            return lhs <= rhs;
        }

        public static bool? NEQTr(this short? lhs, short? rhs)
        {
            if (!lhs.HasValue || !rhs.HasValue) return null;
            return lhs != rhs;
        }

        /// <summary>
        /// Int overloads; no conversion takes place, so every in-range value compares exactly.
        /// </summary>
        public static bool? EQTr(this int? lhs, int? rhs)
        {
            if (!lhs.HasValue || !rhs.HasValue) return null;
            return lhs == rhs;
        }

        public static bool? GTTr(this int? lhs, int? rhs)
        {
            if (!lhs.HasValue || !rhs.HasValue) return null;
            return lhs > rhs;
        }

        public static bool? LTTr(this int? lhs, int? rhs)
        {
            if (!lhs.HasValue || !rhs.HasValue) return null;
            return lhs < rhs;
        }

        public static bool? GTETr(this int? lhs, int? rhs)
        {
            if (!lhs.HasValue || !rhs.HasValue) return null;
            return lhs >= rhs;
        }

        public static bool? LTETr(this int? lhs, int? rhs)
        {
            if (!lhs.HasValue || !rhs.HasValue) return null;
            return lhs <= rhs;
        }

        public static bool? NEQTr(this int? lhs, int? rhs)
        {
            if (!lhs.HasValue || !rhs.HasValue) return null;
            return lhs != rhs;
        }

        /// <summary>
        /// Long overloads; same rules, exact over the whole range.
        /// </summary>
        public static bool? EQTr(this long? lhs, long? rhs)
        {
            if (!lhs.HasValue || !rhs.HasValue) return null;
            return lhs == rhs;
        }

        public static bool? GTTr(this long? lhs, long? rhs)
        {
            if (!lhs.HasValue || !rhs.HasValue) return null;
            return lhs > rhs;
        }

        public static bool? LTTr(this long? lhs, long? rhs)
        {
            if (!lhs.HasValue || !rhs.HasValue) return null;
            return lhs < rhs;
        }

        public static bool? GTETr(this long? lhs, long? rhs)
        {
            if (!lhs.HasValue || !rhs.HasValue) return null;
            return lhs >= rhs;
        }

        public static bool? LTETr(this long? lhs, long? rhs)
        {
            if (!lhs.HasValue || !rhs.HasValue) return null;
            return lhs <= rhs;
        }

        public static bool? NEQTr(this long? lhs, long? rhs)
        {
            if (!lhs.HasValue || !rhs.HasValue) return null;
            return lhs != rhs;
        }

        /// <summary>
        /// Bool has only EQTr and NEQTr because C# defines no ordering operators on bool, so GTTr
        /// and similar calls on bool? do not bind to anything here.
        /// </summary>
        public static bool? EQTr(this bool? lhs, bool? rhs)
        {
            if (!lhs.HasValue || !rhs.HasValue) return null;
            return lhs == rhs;
        }

        public static bool? NEQTr(this bool? lhs, bool? rhs)
        {
            if (!lhs.HasValue || !rhs.HasValue) return null;
            return lhs != rhs;
        }

        /// <summary>
        /// Mixed overloads take a plain double on the right, so only the decimal side can be
        /// missing; for example 1.00000000000000000001m.EQTr(1.0) converts the left to 1.0 and
        /// returns true, since the difference is far below double precision.
        /// </summary>
        public static bool? EQTr(this decimal? lhs, double rhs)
        {
            if (!lhs.HasValue) return null;
            // Converting decimal to double cannot throw, while converting the double to decimal
            // would throw for NaN, infinity or values beyond decimal range; a NaN right side makes
            // this and the other orderings false.
            return (double)lhs.Value == rhs;
        }

        public static bool? GTTr(this decimal? lhs, double rhs)
        {
            if (!lhs.HasValue) return null;
            return (double)lhs.Value > rhs;
        }

        public static bool? LTTr(this decimal? lhs, double rhs)
        {
            if (!lhs.HasValue) return null;
            return (double)lhs.Value < rhs;
        }

        public static bool? GTETr(this decimal? lhs, double rhs)
        {
            if (!lhs.HasValue) return null;
            return (double)lhs.Value >= rhs;
        }

        public static bool? LTETr(this decimal? lhs, double rhs)
        {
            if (!lhs.HasValue) return null;
            return (double)lhs.Value <= rhs;
        }

        public static bool? NEQTr(this decimal? lhs, double rhs)
        {
            if (!lhs.HasValue) return null;
            // With a NaN right side this returns true for any present left value, the opposite of
            // EQTr.
            return (double)lhs.Value != rhs;
        }

        /// <summary>
        /// Float has about seven significant digits, so nearby decimals collapse: 16777217m becomes
        /// 16777216f, and 16777217m.EQTr(16777216f) returns true.
        /// </summary>
        public static bool? EQTr(this decimal? lhs, float rhs)
        {
            if (!lhs.HasValue) return null;
            return (float)lhs.Value == rhs;
        }

        public static bool? GTTr(this decimal? lhs, float rhs)
        {
            if (!lhs.HasValue) return null;
            return (float)lhs.Value > rhs;
        }

        public static bool? LTTr(this decimal? lhs, float rhs)
        {
            if (!lhs.HasValue) return null;
            return (float)lhs.Value < rhs;
        }

        public static bool? GTETr(this decimal? lhs, float rhs)
        {
            if (!lhs.HasValue) return null;
            return (float)lhs.Value >= rhs;
        }

        public static bool? LTETr(this decimal? lhs, float rhs)
        {
            if (!lhs.HasValue) return null;
            return (float)lhs.Value <= rhs;
        }

        public static bool? NEQTr(this decimal? lhs, float rhs)
        {
            if (!lhs.HasValue) return null;
            return (float)lhs.Value != rhs;
        }

        /// <summary>
        /// Mirror of the decimal?/double overloads with operands swapped, so the receiver is the
        /// plain double and only the argument can be missing.
        /// </summary>
        public static bool? EQTr(this double lhs, decimal? rhs)
        {
            if (!rhs.HasValue) return null;
            // Same lossy decimal-to-double conversion as above, applied to the right side; a NaN
            // receiver gives false here.
            return lhs == (double)rhs.Value;
        }

        public static bool? GTTr(this double lhs, decimal? rhs)
        {
            if (!rhs.HasValue) return null;
            return lhs > (double)rhs.Value;
        }

        public static bool? LTTr(this double lhs, decimal? rhs)
        {
            if (!rhs.HasValue) return null;
            return lhs < (double)rhs.Value;
        }

        public static bool? GTETr(this double lhs, decimal? rhs)
        {
            if (!rhs.HasValue) return null;
            return lhs >= (double)rhs.Value;
        }

        public static bool? LTETr(this double lhs, decimal? rhs)
        {
            if (!rhs.HasValue) return null;
            return lhs <= (double)rhs.Value;
        }

        public static bool? NEQTr(this double lhs, decimal? rhs)
        {
            if (!rhs.HasValue) return null;
            return lhs != (double)rhs.Value;
        }

        /// <summary>
        /// Mirror of the decimal?/float overloads; the right decimal is rounded to float, with the
        /// same loss of digits shown above.
        /// </summary>
        public static bool? EQTr(this float lhs, decimal? rhs)
        {
            if (!rhs.HasValue) return null;
            return lhs == (float)rhs.Value;
        }

        public static bool? GTTr(this float lhs, decimal? rhs)
        {
            if (!rhs.HasValue) return null;
            return lhs > (float)rhs.Value;
        }

        public static bool? LTTr(this float lhs, decimal? rhs)
        {
            if (!rhs.HasValue) return null;
            return lhs < (float)rhs.Value;
        }

        public static bool? GTETr(this float lhs, decimal? rhs)
        {
            if (!rhs.HasValue) return null;
            return lhs >= (float)rhs.Value;
        }

        public static bool? LTETr(this float lhs, decimal? rhs)
        {
            if (!rhs.HasValue) return null;
            return lhs <= (float)rhs.Value;
        }

        public static bool? NEQTr(this float lhs, decimal? rhs)
        {
            if (!rhs.HasValue) return null;
            return lhs != (float)rhs.Value;
        }

        public static bool? EQTr(this string lhs, string rhs)
        {
            // Only a null reference counts as missing; an empty string is a value, so "".EQTr("")
            // gives true rather than null.
            if (lhs == null || rhs == null) return null;
            // Equality goes through String.Compare with the shared setting instead of ==, so if
            // that setting ignores case, "A".EQTr("a") gives true, and EQTr and NEQTr always agree
            // with the ordering methods below.
            return String.Compare(lhs, rhs, InMemoryDatabase.sComparison)==0;
        }

        public static bool? NEQTr(this string lhs, string rhs)
        {
            if (lhs == null || rhs == null) return null;
            return String.Compare(lhs, rhs, InMemoryDatabase.sComparison)!=0;
        }

        public static bool? GTTr(this string lhs, string rhs)
        {
            if (lhs == null || rhs == null) return null;
            // Ordering depends entirely on the shared setting, so the same two strings can rank
            // differently if it switches between ordinal and culture-aware comparison.
            return String.Compare(lhs, rhs, InMemoryDatabase.sComparison) > 0;
        }

        public static bool? GTETr(this string lhs, string rhs)
        {
            if (lhs == null || rhs == null) return null;
            return String.Compare(lhs, rhs, InMemoryDatabase.sComparison) >= 0;
        }

        public static bool? LTTr(this string lhs, string rhs)
        {
            if (lhs == null || rhs == null) return null;
            return String.Compare(lhs, rhs, InMemoryDatabase.sComparison) < 0;
        }

        public static bool? LTETr(this string lhs, string rhs)
        {
            if (lhs == null || rhs == null) return null;
            return String.Compare(lhs, rhs, InMemoryDatabase.sComparison) <= 0;
        }

        // Guid equality operators - nullable vs nullable
        public static bool? EQTr(this Guid? lhs, Guid? rhs)
        {
            // Once both values are present, lifted == on Guid? compares the two underlying values,
            // so this matches the Guid-vs-Guid? overloads below.
            if (!lhs.HasValue || !rhs.HasValue) return null;
            return lhs == rhs;
        }

        // Guid equality operators - Guid vs Guid?
        public static bool? EQTr(this Guid lhs, Guid? rhs)
        {
            // The receiver is a plain Guid and cannot be missing, so only the argument is checked.
            if (!rhs.HasValue) return null;
            return lhs == rhs.Value;
        }

        // Guid equality operators - Guid? vs Guid
        public static bool? EQTr(this Guid? lhs, Guid rhs)
        {
            if (!lhs.HasValue) return null;
            return lhs.Value == rhs;
        }

        // Guid inequality operators - nullable vs nullable
        public static bool? NEQTr(this Guid? lhs, Guid? rhs)
        {
            if (!lhs.HasValue || !rhs.HasValue) return null;
            return lhs != rhs;
        }

        // Guid inequality operators - Guid vs Guid?
        public static bool? NEQTr(this Guid lhs, Guid? rhs)
        {
            if (!rhs.HasValue) return null;
            return lhs != rhs.Value;
        }

        // Guid inequality operators - Guid? vs Guid
        public static bool? NEQTr(this Guid? lhs, Guid rhs)
        {
            if (!lhs.HasValue) return null;
            return lhs.Value != rhs;
        }

        // Guid comparison operators - nullable vs nullable
        public static bool? GTTr(this Guid? lhs, Guid? rhs)
        {
            if (!lhs.HasValue || !rhs.HasValue) return null;
            // Ordering uses Guid.CompareTo, which gives a consistent total order usable for
            // sorting and range tests.
            return lhs.Value.CompareTo(rhs.Value) > 0;
        }

        public static bool? GTETr(this Guid? lhs, Guid? rhs)
        {
            if (!lhs.HasValue || !rhs.HasValue) return null;
            return lhs.Value.CompareTo(rhs.Value) >= 0;
        }

        public static bool? LTTr(this Guid? lhs, Guid? rhs)
        {
            if (!lhs.HasValue || !rhs.HasValue) return null;
            return lhs.Value.CompareTo(rhs.Value) < 0;
        }

        public static bool? LTETr(this Guid? lhs, Guid? rhs)
        {
            if (!lhs.HasValue || !rhs.HasValue) return null;
            return lhs.Value.CompareTo(rhs.Value) <= 0;
        }

        // Guid comparison operators - Guid vs Guid?
        public static bool? GTTr(this Guid lhs, Guid? rhs)
        {
            if (!rhs.HasValue) return null;
            // Same CompareTo ordering as the nullable pair, with only the argument able to be
            // missing.
            return lhs.CompareTo(rhs.Value) > 0;
        }

        public static bool? GTETr(this Guid lhs, Guid? rhs)
        {
            if (!rhs.HasValue) return null;
            return lhs.CompareTo(rhs.Value) >= 0;
        }

        public static bool? LTTr(this Guid lhs, Guid? rhs)
        {
            if (!rhs.HasValue) return null;
            return lhs.CompareTo(rhs.Value) < 0;
        }

        public static bool? LTETr(this Guid lhs, Guid? rhs)
        {
            if (!rhs.HasValue) return null;
            return lhs.CompareTo(rhs.Value) <= 0;
        }

        // Guid comparison operators - Guid? vs Guid
        public static bool? GTTr(this Guid? lhs, Guid rhs)
        {
            if (!lhs.HasValue) return null;
            // Mirror of the Guid-vs-Guid? overloads, so results match whichever side is declared
            // nullable.
            return lhs.Value.CompareTo(rhs) > 0;
        }

        public static bool? GTETr(this Guid? lhs, Guid rhs)
        {
            if (!lhs.HasValue) return null;
            return lhs.Value.CompareTo(rhs) >= 0;
        }

        public static bool? LTTr(this Guid? lhs, Guid rhs)
        {
            if (!lhs.HasValue) return null;
            return lhs.Value.CompareTo(rhs) < 0;
        }

        public static bool? LTETr(this Guid? lhs, Guid rhs)
        {
            if (!lhs.HasValue) return null;
            return lhs.Value.CompareTo(rhs) <= 0;
        }
    }
}
