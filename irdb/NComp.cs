/*
 * Extension helpers that evaluate comparisons and set lookups on nullable values the way a
 * SQL-style predicate treats NULL. The comparison methods (EQ, NEQ, GT, GTE, LT, LTE) return a
 * plain bool that is false whenever a nullable operand has no value, so a null never satisfies a
 * filter in either direction. The lookup helpers come in two shapes. The ContainsN and
 * BinarySearch methods return bool? and keep null as "unknown" for a null probe, while the
 * Contains overloads turn a null probe into false. The class holds no state; its only outside
 * input is the string comparison mode read from InMemoryDatabase.sComparison on every string
 * comparison.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;


/// Nullable Comparison (EQ, NQ, GT, GE, LT, LE)
namespace irdb
{
    // convention 
    //     .isTrue()     --> true if lhs is not null and lhs is true 
    //     EQ()     --> true if neither lhs nor rhs is NULL and lhs == rhs
    //     NEQ()    --> true if neither lhs nor rhs is NULL and lhs != rhs
    //     GT, GTE  --> true if neither lhs nor rhs is NULL and lhs >(=) rhs
    //     LT, LTE  --> true if neither lhs nor rhs is NULL and lhs <(=) rhs

    public static class NComp
    {



        /// <summary>
        /// A null input gives false here, and isFalse below also gives false for null. So the two
        /// are not negations of each other: a null passes neither, just as NULL passes neither a
        /// condition nor its negation.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public static bool isTrue(this bool? lhs) { return lhs.HasValue && lhs.Value==true; }

        /// <summary>
        /// Counterpart of isTrue, true only when a value is present and is false; for example null
        /// gives false and false gives true.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool isFalse(this bool? lhs)
        {
            // Tested before reading Value, which throws InvalidOperationException on an empty
            // nullable.
            if (lhs == null)
                return false;

            return lhs.Value == false;
        }

        /// <summary>
        /// Membership test over a non-generic Array that answers null, not false, when the probe is
        /// null, so callers can tell "unknown" from "absent". The array must already be sorted by
        /// the elements' own comparison, because Array.BinarySearch only narrows a range and can
        /// otherwise miss values that are present.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool? BinarySearch(Array array, object? value)
        {
            if (value == null)
                return null;

            // Array.BinarySearch returns the found index, or a negative number (the complement of
            // the insertion point) when absent, so any result of zero or above means found. For
            // example, searching 7 in {1, 4, 7} returns 2 and gives true, while searching 5
            // returns -3 and gives false.
            return (Array.BinarySearch(array, value) >= 0);
        }


        /// <summary>
        /// Typed variant that orders with the supplied comparer; the array must be sorted by that
        /// same comparer or the result is not meaningful.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool? BinarySearch<T>(T[] array, T value, IComparer<T> comparer)
        {
            // For a non-nullable value type T this check never fires, so such calls always reach
            // the search; for reference types and nullable T, a null probe yields null.
            if (value == null)
                return null;

            return (Array.BinarySearch(array, value, comparer) >= 0);
        }


        /// <summary>
        /// Generic three-state lookup: null when the probe is null, otherwise the set's own
        /// Contains result, which uses the set's equality comparer.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool? ContainsN<T>(this HashSet<T> hashSet, T value)
        {
            // Checked here because HashSet<T>.Contains accepts null and would report whether a
            // null element was stored, which would turn a null probe into a definite answer.
            if (value == null)
                return null;

            return hashSet.Contains(value);
        }


#region ValueEquals
        /// <summary>
        /// The typed ContainsN overloads below all follow one pattern: a null probe gives null,
        /// otherwise the still-nullable value is passed to the matching Contains overload further
        /// down, which unwraps it and looks it up. For example, with the set {1, 2}, probe 2 gives
        /// true, 3 gives false and null gives null.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool? ContainsN (this HashSet<int>     hashSet, int?      value) { return value == null ? (bool ?) null : Contains(hashSet, value); }

        /// <summary>
        /// Same shape as the int overload, for sets of long.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool? ContainsN (this HashSet<long>    hashSet, long?     value) {return value == null ? (bool ?) null : Contains(hashSet, value); }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool? ContainsN (this HashSet<short>   hashSet, short?    value) { return value == null ? (bool ?) null : Contains(hashSet, value); }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool? ContainsN (this HashSet<byte>    hashSet, byte?     value) { return value == null ? (bool ?) null : Contains(hashSet, value); }

        /// <summary>
        /// For double sets the lookup goes through the set's equality for double, where NaN matches
        /// a stored NaN, unlike the == operator used by EQ further down.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool? ContainsN (this HashSet<double>  hashSet, double?   value) { return value == null ? (bool ?) null : Contains(hashSet, value); }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool? ContainsN (this HashSet<float>   hashSet, float?    value) { return value == null ? (bool ?) null : Contains(hashSet, value); }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool? ContainsN (this HashSet<decimal> hashSet, decimal?  value) { return value == null ? (bool ?) null : Contains(hashSet, value); }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool? ContainsN (this HashSet<bool>    hashSet, bool?     value) { return value == null ? (bool ?) null : Contains(hashSet, value); }

        /// <summary>
        /// Guid variant of the same pattern; a non-null probe is unwrapped and looked up by Guid
        /// equality.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool? ContainsN(this HashSet<Guid>     hashSet, Guid?     value) { return value == null ? (bool?)null : Contains(hashSet, value); }


        /// <summary>
        /// These two-state Contains overloads treat a null probe as simply absent and return false.
        /// The ContainsN overloads above also delegate to them after their own null check, so a
        /// change here affects both families.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool Contains(this HashSet<int>     hashSet, int?     value) { return value == null ? false : hashSet.Contains(value.Value); }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool Contains(this HashSet<long>    hashSet, long?    value) { return value == null ? false : hashSet.Contains(value.Value); }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool Contains(this HashSet<short>   hashSet, short?   value) { return value == null ? false : hashSet.Contains(value.Value); }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool Contains(this HashSet<byte>    hashSet, byte?    value) { return value == null ? false : hashSet.Contains(value.Value); }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool Contains(this HashSet<double>  hashSet, double?  value) { return value == null ? false : hashSet.Contains(value.Value); }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool Contains(this HashSet<float>   hashSet, float?   value) { return value == null ? false : hashSet.Contains(value.Value); }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool Contains(this HashSet<decimal> hashSet, decimal? value) { return value == null ? false : hashSet.Contains(value.Value); }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool Contains(this HashSet<bool> hashSet, bool? value) { return value == null ? false : hashSet.Contains(value.Value); }

       
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool Contains(this HashSet<Guid> hashSet, Guid? value) { return value == null ? false : hashSet.Contains(value.Value); }


#endregion

        

#region NCOMPs 

        /// <summary>
        /// The comparison block keeps one rule throughout: if either operand has no value the
        /// answer is false, whatever the operator. For example EQ(null, 3.0) and NEQ(null, 3.0) are
        /// both false, and EQ(null, null) is false too, so NEQ is not the negation of EQ when nulls
        /// are involved.
        /// </summary>
        public static bool EQ(this double?  lhs, double?  rhs) { return (lhs == null || rhs == null) ? false : lhs.Value == rhs.Value; }
        /// <summary>
        /// Values are compared with the double operators directly, so a NaN operand makes GT, LT,
        /// GTE, LTE and EQ false, while NEQ below returns true.
        /// </summary>
        public static bool GT(this double?  lhs, double?  rhs) { return (lhs == null || rhs == null) ? false : lhs.Value >  rhs.Value; }
        public static bool LT(this double?  lhs, double?  rhs) { return (lhs == null || rhs == null) ? false : lhs.Value <  rhs.Value; }
        public static bool GTE(this double? lhs, double?  rhs) { return (lhs == null || rhs == null) ? false : lhs.Value >= rhs.Value; }
        public static bool LTE(this double? lhs, double?  rhs) { return (lhs == null || rhs == null) ? false : lhs.Value <= rhs.Value; }
        /// <summary>
        /// For a NaN operand this is true, since the != operator reports NaN as unequal to
        /// everything, itself included.
        /// </summary>
        public static bool NEQ(this double? lhs, double?  rhs) { return (lhs == null || rhs == null) ? false : lhs.Value != rhs.Value; }


        /// <summary>
        /// float follows the same null rule and the same NaN behaviour as double.
        /// </summary>
        public static bool EQ(this float?  lhs, float?  rhs) { return (lhs == null || rhs == null) ? false : lhs.Value == rhs.Value; }
        public static bool GT(this float?  lhs, float?  rhs) { return (lhs == null || rhs == null) ? false : lhs.Value >  rhs.Value; }
        public static bool LT(this float?  lhs, float?  rhs) { return (lhs == null || rhs == null) ? false : lhs.Value <  rhs.Value; }
        public static bool GTE(this float? lhs, float?  rhs) { return (lhs == null || rhs == null) ? false : lhs.Value >= rhs.Value; }
        public static bool LTE(this float? lhs, float?  rhs) { return (lhs == null || rhs == null) ? false : lhs.Value <= rhs.Value; }
        public static bool NEQ(this float? lhs, float?  rhs) { return (lhs == null || rhs == null) ? false : lhs.Value != rhs.Value; }


        /// <summary>
        /// decimal comparisons are exact in decimal arithmetic, so EQ(0.1m + 0.2m, 0.3m) gives
        /// true.
        /// </summary>
        public static bool EQ(this decimal?  lhs, decimal?  rhs) { return (lhs == null || rhs == null) ? false : lhs.Value == rhs.Value; }
        public static bool GT(this decimal?  lhs, decimal?  rhs) { return (lhs == null || rhs == null) ? false : lhs.Value >  rhs.Value; }
        public static bool LT(this decimal?  lhs, decimal?  rhs) { return (lhs == null || rhs == null) ? false : lhs.Value <  rhs.Value; }
        public static bool GTE(this decimal? lhs, decimal?  rhs) { return (lhs == null || rhs == null) ? false : lhs.Value >= rhs.Value; }
        public static bool LTE(this decimal? lhs, decimal?  rhs) { return (lhs == null || rhs == null) ? false : lhs.Value <= rhs.Value; }
        public static bool NEQ(this decimal? lhs, decimal?  rhs) { return (lhs == null || rhs == null) ? false : lhs.Value != rhs.Value; }


        /// <summary>
        /// The C# operators promote byte and short values to int before comparing, which cannot
        /// overflow or change the order.
        /// </summary>
        public static bool EQ(this byte?  lhs, byte?  rhs) { return (lhs == null || rhs == null) ? false : lhs.Value == rhs.Value; }
        public static bool GT(this byte?  lhs, byte?  rhs) { return (lhs == null || rhs == null) ? false : lhs.Value >  rhs.Value; }
        public static bool LT(this byte?  lhs, byte?  rhs) { return (lhs == null || rhs == null) ? false : lhs.Value <  rhs.Value; }
        public static bool GTE(this byte? lhs, byte?  rhs) { return (lhs == null || rhs == null) ? false : lhs.Value >= rhs.Value; }
        public static bool LTE(this byte? lhs, byte?  rhs) { return (lhs == null || rhs == null) ? false : lhs.Value <= rhs.Value; }
        public static bool NEQ(this byte? lhs, byte?  rhs) { return (lhs == null || rhs == null) ? false : lhs.Value != rhs.Value; }

        public static bool EQ(this short?  lhs, short?  rhs) { return (lhs == null || rhs == null) ? false : lhs.Value == rhs.Value; }
        public static bool GT(this short?  lhs, short?  rhs) { return (lhs == null || rhs == null) ? false : lhs.Value > rhs.Value; }
        public static bool LT(this short?  lhs, short?  rhs) { return (lhs == null || rhs == null) ? false : lhs.Value <  rhs.Value; }
        public static bool GTE(this short? lhs, short?  rhs) { return (lhs == null || rhs == null) ? false : lhs.Value >= rhs.Value; }
        public static bool LTE(this short? lhs, short?  rhs) { return (lhs == null || rhs == null) ? false : lhs.Value <= rhs.Value; }
        public static bool NEQ(this short? lhs, short?  rhs) { return (lhs == null || rhs == null) ? false : lhs.Value != rhs.Value; }

        /// <summary>
        /// Plain int comparisons behind the null guard; for example GT(5, 3) is true and GT(5,
        /// null) is false.
        /// </summary>
        public static bool EQ(this int?  lhs, int?  rhs) { return (lhs == null || rhs == null) ? false : lhs.Value == rhs.Value; }
        public static bool GT(this int?  lhs, int?  rhs) { return (lhs == null || rhs == null) ? false : lhs.Value > rhs.Value; }
        public static bool LT(this int?  lhs, int?  rhs) { return (lhs == null || rhs == null) ? false : lhs.Value <  rhs.Value; }
        public static bool GTE(this int? lhs, int?  rhs) { return (lhs == null || rhs == null) ? false : lhs.Value >= rhs.Value; }
        public static bool LTE(this int? lhs, int?  rhs) { return (lhs == null || rhs == null) ? false : lhs.Value <= rhs.Value; }
        public static bool NEQ(this int? lhs, int?  rhs) { return (lhs == null || rhs == null) ? false : lhs.Value != rhs.Value; }

        /// <summary>
        /// Same pattern for long; no conversion takes place, so the full 64-bit range compares
        /// exactly.
        /// </summary>
        public static bool EQ(this long?  lhs, long?  rhs) { return (lhs == null || rhs == null) ? false : lhs.Value == rhs.Value; }
        public static bool GT(this long?  lhs, long?  rhs) { return (lhs == null || rhs == null) ? false : lhs.Value >  rhs.Value; }
        public static bool LT(this long?  lhs, long?  rhs) { return (lhs == null || rhs == null) ? false : lhs.Value <  rhs.Value; }
        public static bool GTE(this long? lhs, long?  rhs) { return (lhs == null || rhs == null) ? false : lhs.Value >= rhs.Value; }
        public static bool LTE(this long? lhs, long?  rhs) { return (lhs == null || rhs == null) ? false : lhs.Value <= rhs.Value; }
        public static bool NEQ(this long? lhs, long?  rhs) { return (lhs == null || rhs == null) ? false : lhs.Value != rhs.Value; }


        /// <summary>
        /// For bool? only equality and inequality are given; for example EQ(true, true) is true and
        /// EQ(false, null) is false.
        /// </summary>
        public static bool EQ(this bool?  lhs, bool? rhs) { return (lhs == null || rhs == null) ? false : lhs.Value == rhs.Value; }
        public static bool NEQ(this bool? lhs, bool? rhs) { return (lhs == null || rhs == null) ? false : lhs.Value != rhs.Value; }



        // decimal (double)
        public static bool EQ(this decimal? lhs, double  rhs) { return (lhs == null) ? false : (double)lhs.Value == rhs; }
        /// <summary>
        /// In this group the decimal is converted to double before comparing, so digits beyond
        /// double precision are dropped, and two decimals that differ only there compare the same
        /// way against a given double. A null decimal gives false; the double side cannot be null.
        /// </summary>
        public static bool GT(this decimal? lhs, double  rhs) { return (lhs == null) ? false : (double)lhs.Value > rhs; }
        public static bool LT(this decimal? lhs, double  rhs) { return (lhs == null) ? false : (double)lhs.Value < rhs; }
        public static bool GTE(this decimal? lhs, double  rhs) { return (lhs == null) ? false : (double)lhs.Value >= rhs; }
        public static bool LTE(this decimal? lhs, double  rhs) { return (lhs == null) ? false : (double)lhs.Value <= rhs; }
        public static bool NEQ(this decimal? lhs, double  rhs) { return (lhs == null) ? false : (double)lhs.Value != rhs; }


        // decimal (float)
        public static bool EQ(this decimal? lhs, float  rhs) { return (lhs == null) ? false : (float)lhs.Value == rhs; }
        /// <summary>
        /// Converting to float keeps only about seven significant digits; for example
        /// EQ(1.00000001m, 1f) is true because the decimal rounds to 1f.
        /// </summary>
        public static bool GT(this decimal? lhs, float  rhs) { return (lhs == null) ? false : (float)lhs.Value > rhs; }
        public static bool LT(this decimal? lhs, float  rhs) { return (lhs == null) ? false : (float)lhs.Value < rhs; }
        public static bool GTE(this decimal? lhs, float  rhs) { return (lhs == null) ? false : (float)lhs.Value >= rhs; }
        public static bool LTE(this decimal? lhs, float  rhs) { return (lhs == null) ? false : (float)lhs.Value <= rhs; }
        public static bool NEQ(this decimal? lhs, float  rhs) { return (lhs == null) ? false : (float)lhs.Value != rhs; }

        // decimal?(double?) rhs
        public static bool EQ(this double  lhs, decimal? rhs) { return (rhs == null) ? false : lhs == (double)rhs.Value; }
        /// <summary>
        /// Mirror of the decimal-then-double group with the operands swapped: the nullable decimal
        /// is on the right and is converted to double, and an empty right side gives false.
        /// </summary>
        public static bool GT(this double  lhs, decimal? rhs) { return (rhs == null) ? false : lhs > (double)rhs.Value; }
        public static bool LT(this double  lhs, decimal? rhs) { return (rhs == null) ? false : lhs < (double)rhs.Value; }
        public static bool GTE(this double  lhs, decimal? rhs) { return (rhs == null) ? false : lhs >= (double)rhs.Value; }
        public static bool LTE(this double  lhs, decimal? rhs) { return (rhs == null) ? false : lhs <= (double)rhs.Value; }
        public static bool NEQ(this double  lhs, decimal? rhs) { return (rhs == null) ? false : lhs != (double)rhs.Value; }

        // decimal?(float?) rhs
        public static bool EQ(this float lhs, decimal? rhs) { return (rhs == null) ? false : lhs == (float)rhs.Value; }
        /// <summary>
        /// Same as the group above but with float conversion, so the seven-digit rounding applies
        /// to the right-hand decimal.
        /// </summary>
        public static bool GT(this float lhs, decimal? rhs) { return (rhs == null) ? false : lhs > (float)rhs.Value; }
        public static bool LT(this float lhs, decimal? rhs) { return (rhs == null) ? false : lhs < (float)rhs.Value; }
        public static bool GTE(this float lhs, decimal? rhs) { return (rhs == null) ? false : lhs >= (float)rhs.Value; }
        public static bool LTE(this float lhs, decimal? rhs) { return (rhs == null) ? false : lhs <= (float)rhs.Value; }
        public static bool NEQ(this float lhs, decimal? rhs) { return (rhs == null) ? false : lhs != (float)rhs.Value; }




        /// <summary>
        /// Strings are ordered by string.Compare under the StringComparison held in
        /// InMemoryDatabase.sComparison, so whether "a" equals "A" depends on that setting. Both
        /// sides are null-checked first because string.Compare itself orders null below every
        /// string and treats two nulls as equal, which would let a null satisfy a predicate.
        /// </summary>
        public static bool EQ(this string lhs, string rhs) { return lhs != null && rhs != null && string.Compare(lhs, rhs, InMemoryDatabase.sComparison) == 0; }
        public static bool NEQ(this string lhs, string rhs) { return lhs != null && rhs != null && string.Compare(lhs, rhs, InMemoryDatabase.sComparison) != 0; }
        /// <summary>
        /// For example GT("b", "a") is true, while GT("b", null) is false here even though
        /// string.Compare alone would rank "b" above null.
        /// </summary>
        public static bool GT(this string lhs, string rhs) { return lhs != null && rhs != null && string.Compare(lhs, rhs, InMemoryDatabase.sComparison) > 0; }
        public static bool GTE(this string lhs, string rhs) { return lhs != null && rhs != null && string.Compare(lhs, rhs, InMemoryDatabase.sComparison) >= 0; }
        public static bool LT(this string lhs, string rhs) { return lhs != null && rhs != null && string.Compare(lhs, rhs, InMemoryDatabase.sComparison) < 0; }
        public static bool LTE(this string lhs, string rhs) { return lhs != null && rhs != null && string.Compare(lhs, rhs, InMemoryDatabase.sComparison) <= 0; }



        /// <summary>
        /// These three EQ overloads cover a nullable Guid on both sides or on one side, and each
        /// gives false when a nullable operand is empty.
        /// </summary>
        public static bool EQ(this Guid? lhs, Guid? rhs) { return (lhs == null || rhs == null) ? false : lhs.Value == rhs.Value; }
        public static bool EQ(this Guid lhs, Guid? rhs) { return (rhs == null) ? false : lhs == rhs.Value; }
        public static bool EQ(this Guid? lhs, Guid rhs) { return (lhs == null) ? false : lhs.Value == rhs; }

        public static bool NEQ(this Guid? lhs, Guid? rhs) { return (lhs == null || rhs == null) ? false : lhs.Value != rhs.Value; }
        public static bool NEQ(this Guid lhs, Guid? rhs) { return (rhs == null) ? false : lhs != rhs.Value; }
        public static bool NEQ(this Guid? lhs, Guid rhs) { return (lhs == null) ? false : lhs.Value != rhs; }
        /// <summary>
        /// With two non-nullable Guids there is nothing to test for null, so this is a plain
        /// inequality.
        /// </summary>
        public static bool NEQ(this Guid lhs, Guid rhs) { return lhs != rhs; }

        /// <summary>
        /// Ordering comes from Guid.CompareTo, which gives a consistent total order usable for
        /// range filters and sorting, not a meaningful magnitude.
        /// </summary>
        public static bool GT(this Guid lhs, Guid rhs) { return (lhs.CompareTo(rhs) > 0); }
        public static bool GTE(this Guid lhs, Guid rhs) { return (lhs.CompareTo(rhs) >= 0); }
        public static bool LT(this Guid lhs, Guid rhs) { return (lhs.CompareTo(rhs) < 0); }
        public static bool LTE(this Guid lhs, Guid rhs) { return (lhs.CompareTo(rhs) <= 0); }

        /// <summary>
        /// Nullable left side only: an empty lhs gives false before CompareTo is reached.
        /// </summary>
        public static bool GT(this Guid? lhs, Guid rhs) { return (lhs == null) ? false : lhs.Value.CompareTo(rhs) > 0; }
        public static bool GTE(this Guid? lhs, Guid rhs) { return (lhs == null) ? false : lhs.Value.CompareTo(rhs) >= 0; }
        public static bool LT(this Guid? lhs, Guid rhs) { return (lhs == null) ? false : lhs.Value.CompareTo(rhs) < 0; }
        public static bool LTE(this Guid? lhs, Guid rhs) { return (lhs == null) ? false : lhs.Value.CompareTo(rhs) <= 0; }

        /// <summary>
        /// Nullable right side only, with the same rule mirrored: an empty rhs gives false.
        /// </summary>
        public static bool GT(this Guid lhs, Guid? rhs) { return (rhs == null) ? false : lhs.CompareTo(rhs.Value) > 0; }
        public static bool GTE(this Guid lhs, Guid? rhs) { return (rhs == null) ? false : lhs.CompareTo(rhs.Value) >= 0; }
        public static bool LT(this Guid lhs, Guid? rhs) { return (rhs == null) ? false : lhs.CompareTo(rhs.Value) < 0; }
        public static bool LTE(this Guid lhs, Guid? rhs) { return (rhs == null) ? false : lhs.CompareTo(rhs.Value) <= 0; }

        /// <summary>
        /// Both sides nullable: if either is empty every operator gives false, so for such a pair
        /// GT and LTE are both false.
        /// </summary>
        public static bool GT(this Guid? lhs, Guid? rhs) { return (lhs == null || rhs == null) ? false : lhs.Value.CompareTo(rhs.Value) > 0; }
        public static bool GTE(this Guid? lhs, Guid? rhs) { return (lhs == null || rhs == null) ? false : lhs.Value.CompareTo(rhs.Value) >= 0; }
        public static bool LT(this Guid? lhs, Guid? rhs) { return (lhs == null || rhs == null) ? false : lhs.Value.CompareTo(rhs.Value) < 0; }
        public static bool LTE(this Guid? lhs, Guid? rhs) { return (lhs == null || rhs == null) ? false : lhs.Value.CompareTo(rhs.Value) <= 0; }
#endregion

    }


}
