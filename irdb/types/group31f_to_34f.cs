/*
 * Defines four value types that each hold a fixed number of long values, from 31 to 34, and gives
 * them value equality, hashing and ordering, so they can serve as keys in hashed collections and
 * be sorted. Each struct follows the same pattern. A positional constructor copies p1..pN into
 * n1..nN. Equals compares every field, and GetHashCode folds every field into one int using a
 * weight tied to its position. CompareTo orders values lexicographically from n1 to the last
 * field. All three read the same fields, so two Equal values also hash alike and compare as zero.
 */
using System;

namespace irdb
{
    // 31 long fields
    public struct group31f : IEquatable<group31f>, IComparable<group31f>
    {
        /// <summary>
        /// Public, mutable fields with no rule linking them; any long is accepted. A default
        /// group31f has all 31 fields at zero and equals new group31f called with 31 zeros. Because
        /// this is a struct, assigning or passing it copies all 31 fields, so a copy stored in a
        /// collection does not change when the variable it came from is edited later.
        /// </summary>
        public long n1, n2, n3, n4, n5, n6, n7, n8, n9, n10;
        public long n11, n12, n13, n14, n15, n16, n17, n18, n19, n20;
        public long n21, n22, n23, n24, n25, n26, n27, n28, n29, n30;
        public long n31;

        /// <summary>
        /// Assigns each argument to the field with the same number, p1 to n1 through p31 to n31,
        /// with no checks. The argument order is also the field order CompareTo uses, so passing
        /// arguments in a different order changes where the value sorts as well as what it stores.
        /// </summary>
        public group31f(long p1, long p2, long p3, long p4, long p5, long p6, long p7, long p8, long p9, long p10,
            long p11, long p12, long p13, long p14, long p15, long p16, long p17, long p18, long p19, long p20,
            long p21, long p22, long p23, long p24, long p25, long p26, long p27, long p28, long p29, long p30,
            long p31)
        {
            n1 = p1;
            n2 = p2;
            n3 = p3;
            n4 = p4;
            n5 = p5;
            n6 = p6;
            n7 = p7;
            n8 = p8;
            n9 = p9;
            n10 = p10;
            n11 = p11;
            n12 = p12;
            n13 = p13;

            n14 = p14;
            n15 = p15;
            n16 = p16;
            n17 = p17;
            n18 = p18;
            n19 = p19;
            n20 = p20;

            n21 = p21;
            n22 = p22;
            n23 = p23;
            n24 = p24;
            n25 = p25;
            n26 = p26;
            n27 = p27;

            n28 = p28;
            n29 = p29;
            n30 = p30;
            n31 = p31;
        }

        /// <summary>
        /// Object overload, reached when a group31f is boxed, for example by non-generic callers;
        /// it defers to the typed Equals so both overloads give the same answer.
        /// </summary>
        override public bool Equals(Object that)
        {
            // Null, a boxed value of another type, and even a boxed group32f whose first 31
            // numbers match all fail this test and return false; only a boxed group31f goes on.
            if (!(that is group31f))
            {
                return false;
            }
            // Unboxes into a copy and runs the field-by-field comparison; the cast cannot fail
            // because the type test above has already passed.
            return Equals((group31f)that);
        }

        /// <summary>
        /// True only when all 31 pairs of fields are equal. The &amp;&amp; chain stops at the first
        /// pair that differs, so values that differ in n1 cost one comparison while equal values
        /// cost all 31.
        /// </summary>
        public bool Equals(group31f that)
        {
            return this.n1 == that.n1
                && this.n2 == that.n2
                && this.n3 == that.n3
                && this.n4 == that.n4
                && this.n5 == that.n5
                && this.n6 == that.n6
                && this.n7 == that.n7
                && this.n8 == that.n8
                && this.n9 == that.n9

                && this.n10 == that.n10
                && this.n11 == that.n11
                && this.n12 == that.n12
                && this.n13 == that.n13
                && this.n14 == that.n14
                && this.n15 == that.n15
                && this.n16 == that.n16

                && this.n17 == that.n17
                && this.n18 == that.n18
                && this.n19 == that.n19
                && this.n20 == that.n20
                && this.n21 == that.n21
                && this.n22 == that.n22
                && this.n23 == that.n23

                && this.n24 == that.n24
                && this.n25 == that.n25
                && this.n26 == that.n26
                && this.n27 == that.n27
                && this.n28 == that.n28
                && this.n29 == that.n29
                && this.n30 == that.n30
                && this.n31 == that.n31
                ;
        }

        /// <summary>
        /// A struct gets no == operator unless it declares one; this one is defined through Equals,
        /// so == and Equals always agree.
        /// </summary>
        public static bool operator ==(group31f lhs, group31f rhs)
        {
            return lhs.Equals(rhs);
        }

        /// <summary>
        /// Exact negation of Equals, so for any pair exactly one of == and != is true.
        /// </summary>
        public static bool operator !=(group31f lhs, group31f rhs)
        {
            return !lhs.Equals(rhs);
        }

        /// <summary>
        /// Depends only on the 31 fields, so Equal values always produce the same hash, which
        /// Dictionary and HashSet keys require; unequal values may still collide.
        /// </summary>
        public override int GetHashCode()
        {
            // Multiplies each field's own long hash by a weight fixed to its position and sums the
            // products as int. Because the weights differ by position, swapping two unequal fields
            // usually changes the result. Example: n1 = 1, n2 = 1 and all others 0 gives 1 + 1 *
            // 37 = 38, while only n3 = 1 gives 59. In the default unchecked context, products and
            // sums wrap around on overflow instead of throwing, so the result can be negative.
            return n1.GetHashCode()
                + n2.GetHashCode() * 37
                + n3.GetHashCode() * 59
                + n4.GetHashCode() * 79
                + n5.GetHashCode() * 103
                + n6.GetHashCode() * 131
                + n7.GetHashCode() * 157
                + n8.GetHashCode() * 181
                + n9.GetHashCode() * 211

                + n10.GetHashCode() * 239
                + n11.GetHashCode() * 269
                + n12.GetHashCode() * 293
                + n13.GetHashCode() * 331
                + n14.GetHashCode() * 359
                + n15.GetHashCode() * 389
                + n16.GetHashCode() * 421

                + n17.GetHashCode() * 449
                + n18.GetHashCode() * 479
                + n19.GetHashCode() * 509
                + n20.GetHashCode() * 557
                + n21.GetHashCode() * 587
                + n22.GetHashCode() * 613
                + n23.GetHashCode() * 643

                + n24.GetHashCode() * 673
                + n25.GetHashCode() * 709
                + n26.GetHashCode() * 743
                + n27.GetHashCode() * 773
                + n28.GetHashCode() * 821
                + n29.GetHashCode() * 853
                + n30.GetHashCode() * 881
                + n31.GetHashCode() * 919
                ;
        }

        /// <summary>
        /// Lexicographic order: n1 decides unless it ties, then n2, and so on to n31, so the field
        /// numbering is also the sort priority. Returns zero only when every field ties, which
        /// matches Equals. Example: (1, 9, 9, ...) against (2, 0, 0, ...) is settled by n1 alone
        /// and is negative, while (1, 9, ...) against (1, 3, ...) ties on n1 and is positive
        /// because of n2.
        /// </summary>
        public int CompareTo(group31f other)
        {
            // a holds the result of the latest field comparison; each nested block runs only while
            // every earlier field has tied.
            int a = n1.CompareTo(other.n1);
            if (a == 0)
            {
                a = n2.CompareTo(other.n2);
                if (a == 0)
                {
                    a = n3.CompareTo(other.n3);
                    if (a == 0)
                    {
                        a = n4.CompareTo(other.n4);
                        if (a == 0)
                        {
                            a = n5.CompareTo(other.n5);
                            if (a == 0)
                            {
                                a = n6.CompareTo(other.n6);
                                if (a == 0)
                                {
                                    a = n7.CompareTo(other.n7);
                                    if (a == 0)
                                    {
                                        a = n8.CompareTo(other.n8);
                                        if (a == 0)
                                        {
                                            a = n9.CompareTo(other.n9);
                                            if (a == 0)
                                            {
                                                a = n10.CompareTo(other.n10);
                                                if (a == 0)
                                                {
                                                    a = n11.CompareTo(other.n11);
                                                    if (a == 0)
                                                    {
                                                        a = n12.CompareTo(other.n12);
                                                        if (a == 0)
                                                        {
                                                            a = n13.CompareTo(other.n13);
                                                            if (a == 0)
                                                            {
                                                                a = n14.CompareTo(other.n14);
                                                                if (a == 0)
                                                                {
                                                                    a = n15.CompareTo(other.n15);
                                                                    if (a == 0)
                                                                    {
                                                                        a = n16.CompareTo(other.n16);
                                                                        if (a == 0)
                                                                        {
                                                                            a = n17.CompareTo(other.n17);
                                                                            if (a == 0)
                                                                            {
                                                                                a = n18.CompareTo(other.n18);
                                                                                if (a == 0)
                                                                                {
                                                                                    a = n19.CompareTo(other.n19);
                                                                                    if (a == 0)
                                                                                    {
                                                                                        a = n20.CompareTo(other.n20);
                                                                                        if (a == 0)
                                                                                        {
                                                                                            a = n21.CompareTo(other.n21);
                                                                                            if (a == 0)
                                                                                            {
                                                                                                a = n22.CompareTo(other.n22);
                                                                                                if (a == 0)
                                                                                                {
                                                                                                    a = n23.CompareTo(other.n23);
                                                                                                    if (a == 0)
                                                                                                    {
                                                                                                        a = n24.CompareTo(other.n24);
                                                                                                        if (a == 0)
                                                                                                        {
                                                                                                            a = n25.CompareTo(other.n25);
                                                                                                            if (a == 0)
                                                                                                            {
                                                                                                                a = n26.CompareTo(other.n26);
                                                                                                                if (a == 0)
                                                                                                                {
                                                                                                                    a = n27.CompareTo(other.n27);
                                                                                                                    if (a == 0)
                                                                                                                    {
                                                                                                                        a = n28.CompareTo(other.n28);
                                                                                                                        if (a == 0)
                                                                                                                        {
                                                                                                                            a = n29.CompareTo(other.n29);
                                                                                                                            if (a == 0)
                                                                                                                            {
                                                                                                                                a = n30.CompareTo(other.n30);
                                                                                                                                if (a == 0)
                                                                                                                                {
                                                                                                                                    // Reached only when n1 through n30 all tie, so the
                                                                                                                                    // comparison of n31 is the whole answer.
                                                                                                                                    return n31.CompareTo(other.n31);
                                                                                                                                }
                                                                                                                            }
                                                                                                                        }
                                                                                                                    }
                                                                                                                }
                                                                                                            }
                                                                                                        }
                                                                                                    }
                                                                                                }
                                                                                            }
                                                                                        }
                                                                                    }
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // A nonzero result from any earlier field leaves the nesting and arrives here,
            // carrying the sign of the first field that differs.
            return a;
        }
    }

    // 32 long fields
    public struct group32f : IEquatable<group32f>, IComparable<group32f>
    {
        /// <summary>
        /// Same layout as group31f plus n32. Neither type converts to the other, and each is
        /// compared only with values of its own type.
        /// </summary>
        public long n1, n2, n3, n4, n5, n6, n7, n8, n9, n10;
        public long n11, n12, n13, n14, n15, n16, n17, n18, n19, n20;
        public long n21, n22, n23, n24, n25, n26, n27, n28, n29, n30;
        public long n31, n32;

        /// <summary>
        /// Positional constructor that copies p1 to n1 through p32 to n32 without validation; the
        /// argument order fixes the sort priority CompareTo uses.
        /// </summary>
        public group32f(long p1, long p2, long p3, long p4, long p5, long p6, long p7, long p8, long p9, long p10,
            long p11, long p12, long p13, long p14, long p15, long p16, long p17, long p18, long p19, long p20,
            long p21, long p22, long p23, long p24, long p25, long p26, long p27, long p28, long p29, long p30,
            long p31, long p32)
        {
            n1 = p1; n2 = p2; n3 = p3; n4 = p4; n5 = p5; n6 = p6; n7 = p7; n8 = p8; n9 = p9; n10 = p10;
            n11 = p11; n12 = p12; n13 = p13; n14 = p14; n15 = p15; n16 = p16; n17 = p17; n18 = p18; n19 = p19; n20 = p20;
            n21 = p21; n22 = p22; n23 = p23; n24 = p24; n25 = p25; n26 = p26; n27 = p27; n28 = p28; n29 = p29; n30 = p30;
            n31 = p31; n32 = p32;
        }

        /// <summary>
        /// Object overload for boxed use; it routes to the typed Equals so both forms agree.
        /// </summary>
        override public bool Equals(Object that)
        {
            // Null and boxed values of other group types, including a group31f or group33f with
            // matching leading fields, give false.
            if (!(that is group32f)) return false;
            return Equals((group32f)that);
        }

        /// <summary>
        /// Field-by-field equality over all 32 fields, stopping at the first mismatch; it covers
        /// the same fields as GetHashCode and CompareTo, which keeps the three consistent.
        /// </summary>
        public bool Equals(group32f that)
        {
            return this.n1 == that.n1 && this.n2 == that.n2 && this.n3 == that.n3 && this.n4 == that.n4 && this.n5 == that.n5 &&
                   this.n6 == that.n6 && this.n7 == that.n7 && this.n8 == that.n8 && this.n9 == that.n9 && this.n10 == that.n10 &&
                   this.n11 == that.n11 && this.n12 == that.n12 && this.n13 == that.n13 && this.n14 == that.n14 && this.n15 == that.n15 &&
                   this.n16 == that.n16 && this.n17 == that.n17 && this.n18 == that.n18 && this.n19 == that.n19 && this.n20 == that.n20 &&
                   this.n21 == that.n21 && this.n22 == that.n22 && this.n23 == that.n23 && this.n24 == that.n24 && this.n25 == that.n25 &&
                   this.n26 == that.n26 && this.n27 == that.n27 && this.n28 == that.n28 && this.n29 == that.n29 && this.n30 == that.n30 &&
                   this.n31 == that.n31 && this.n32 == that.n32;
        }

        /// <summary>
        /// Both operators go through the typed Equals, so they avoid boxing and agree with it for
        /// every pair.
        /// </summary>
        public static bool operator ==(group32f lhs, group32f rhs) { return lhs.Equals(rhs); }
        public static bool operator !=(group32f lhs, group32f rhs) { return !lhs.Equals(rhs); }

        /// <summary>
        /// Same weighted sum as group31f with one more term, giving n32 the next weight after
        /// n31's. For values whose n32 is 0, the hash therefore equals what group31f gives for the
        /// same first 31 fields. Sums wrap in the default unchecked context.
        /// </summary>
        public override int GetHashCode()
        {
            return n1.GetHashCode()
                + n2.GetHashCode() * 37
                + n3.GetHashCode() * 59
                + n4.GetHashCode() * 79
                + n5.GetHashCode() * 103
                + n6.GetHashCode() * 131
                + n7.GetHashCode() * 157
                + n8.GetHashCode() * 181
                + n9.GetHashCode() * 211
                + n10.GetHashCode() * 239
                + n11.GetHashCode() * 269
                + n12.GetHashCode() * 293
                + n13.GetHashCode() * 331
                + n14.GetHashCode() * 359
                + n15.GetHashCode() * 389
                + n16.GetHashCode() * 421
                + n17.GetHashCode() * 449
                + n18.GetHashCode() * 479
                + n19.GetHashCode() * 509
                + n20.GetHashCode() * 557
                + n21.GetHashCode() * 587
                + n22.GetHashCode() * 613
                + n23.GetHashCode() * 643
                + n24.GetHashCode() * 673
                + n25.GetHashCode() * 709
                + n26.GetHashCode() * 743
                + n27.GetHashCode() * 773
                + n28.GetHashCode() * 821
                + n29.GetHashCode() * 853
                + n30.GetHashCode() * 881
                + n31.GetHashCode() * 919
                + n32.GetHashCode() * 953
                ;
        }

        /// <summary>
        /// Lexicographic comparison from n1 to n32 on one line. Each if(a==0) opens a block entered
        /// only on a tie, and the innermost block returns the comparison of n32. A nonzero result
        /// from any earlier field falls out through the closing braces to return a. Example: values
        /// that first differ at n20 return n20's comparison and never read n21 to n32.
        /// </summary>
        public int CompareTo(group32f other) { int a=n1.CompareTo(other.n1); if(a==0){a=n2.CompareTo(other.n2);if(a==0){a=n3.CompareTo(other.n3);if(a==0){a=n4.CompareTo(other.n4);if(a==0){a=n5.CompareTo(other.n5);if(a==0){a=n6.CompareTo(other.n6);if(a==0){a=n7.CompareTo(other.n7);if(a==0){a=n8.CompareTo(other.n8);if(a==0){a=n9.CompareTo(other.n9);if(a==0){a=n10.CompareTo(other.n10);if(a==0){a=n11.CompareTo(other.n11);if(a==0){a=n12.CompareTo(other.n12);if(a==0){a=n13.CompareTo(other.n13);if(a==0){a=n14.CompareTo(other.n14);if(a==0){a=n15.CompareTo(other.n15);if(a==0){a=n16.CompareTo(other.n16);if(a==0){a=n17.CompareTo(other.n17);if(a==0){a=n18.CompareTo(other.n18);if(a==0){a=n19.CompareTo(other.n19);if(a==0){a=n20.CompareTo(other.n20);if(a==0){a=n21.CompareTo(other.n21);if(a==0){a=n22.CompareTo(other.n22);if(a==0){a=n23.CompareTo(other.n23);if(a==0){a=n24.CompareTo(other.n24);if(a==0){a=n25.CompareTo(other.n25);if(a==0){a=n26.CompareTo(other.n26);if(a==0){a=n27.CompareTo(other.n27);if(a==0){a=n28.CompareTo(other.n28);if(a==0){a=n29.CompareTo(other.n29);if(a==0){a=n30.CompareTo(other.n30);if(a==0){a=n31.CompareTo(other.n31);if(a==0){return n32.CompareTo(other.n32);}}}}}}}}}}}}}}}}}}}}}}}}}}}}}}} return a; }
    }

    // 33 long fields
    public struct group33f : IEquatable<group33f>, IComparable<group33f>
    {
        /// <summary>
        /// Thirty-three public, mutable longs, n1 to n33; all are zero in a default value, and
        /// copying the struct copies all of them.
        /// </summary>
        public long n1, n2, n3, n4, n5, n6, n7, n8, n9, n10, n11, n12, n13, n14, n15, n16, n17, n18, n19, n20;
        public long n21, n22, n23, n24, n25, n26, n27, n28, n29, n30, n31, n32, n33;

        /// <summary>
        /// Stores p1 to p33 in n1 to n33, in order, with no checks; the order is the priority
        /// CompareTo follows.
        /// </summary>
        public group33f(long p1, long p2, long p3, long p4, long p5, long p6, long p7, long p8, long p9, long p10,
            long p11, long p12, long p13, long p14, long p15, long p16, long p17, long p18, long p19, long p20,
            long p21, long p22, long p23, long p24, long p25, long p26, long p27, long p28, long p29, long p30,
            long p31, long p32, long p33)
        {
            n1 = p1; n2 = p2; n3 = p3; n4 = p4; n5 = p5; n6 = p6; n7 = p7; n8 = p8; n9 = p9; n10 = p10;
            n11 = p11; n12 = p12; n13 = p13; n14 = p14; n15 = p15; n16 = p16; n17 = p17; n18 = p18; n19 = p19; n20 = p20;
            n21 = p21; n22 = p22; n23 = p23; n24 = p24; n25 = p25; n26 = p26; n27 = p27; n28 = p28; n29 = p29; n30 = p30;
            n31 = p31; n32 = p32; n33 = p33;
        }

        /// <summary>
        /// Returns false for null or for any boxed type other than group33f, then unboxes and uses
        /// the typed overload.
        /// </summary>
        override public bool Equals(Object that)
        {
            if (!(that is group33f)) return false;
            return Equals((group33f)that);
        }

        /// <summary>
        /// True only if n1 through n33 all match; evaluation stops at the first pair that differs.
        /// </summary>
        public bool Equals(group33f that)
        {
            return this.n1 == that.n1 && this.n2 == that.n2 && this.n3 == that.n3 && this.n4 == that.n4 && this.n5 == that.n5 &&
                   this.n6 == that.n6 && this.n7 == that.n7 && this.n8 == that.n8 && this.n9 == that.n9 && this.n10 == that.n10 &&
                   this.n11 == that.n11 && this.n12 == that.n12 && this.n13 == that.n13 && this.n14 == that.n14 && this.n15 == that.n15 &&
                   this.n16 == that.n16 && this.n17 == that.n17 && this.n18 == that.n18 && this.n19 == that.n19 && this.n20 == that.n20 &&
                   this.n21 == that.n21 && this.n22 == that.n22 && this.n23 == that.n23 && this.n24 == that.n24 && this.n25 == that.n25 &&
                   this.n26 == that.n26 && this.n27 == that.n27 && this.n28 == that.n28 && this.n29 == that.n29 && this.n30 == that.n30 &&
                   this.n31 == that.n31 && this.n32 == that.n32 && this.n33 == that.n33;
        }

        /// <summary>
        /// Defined through Equals, so == and != stay exact opposites of each other and consistent
        /// with it.
        /// </summary>
        public static bool operator ==(group33f lhs, group33f rhs) { return lhs.Equals(rhs); }
        public static bool operator !=(group33f lhs, group33f rhs) { return !lhs.Equals(rhs); }

        /// <summary>
        /// Weighted sum of each field's hash, with the weights continuing the group32f sequence and
        /// 991 for n33. Example: all fields 0 except n33 = 1 gives 991; with n33 = 2 instead it
        /// gives 1982. Overflow wraps silently in the default unchecked context.
        /// </summary>
        public override int GetHashCode()
        {
            return n1.GetHashCode() + n2.GetHashCode() * 37 + n3.GetHashCode() * 59 + n4.GetHashCode() * 79 + n5.GetHashCode() * 103 + n6.GetHashCode() * 131 + n7.GetHashCode() * 157 + n8.GetHashCode() * 181 + n9.GetHashCode() * 211
                + n10.GetHashCode() * 239 + n11.GetHashCode() * 269 + n12.GetHashCode() * 293 + n13.GetHashCode() * 331 + n14.GetHashCode() * 359 + n15.GetHashCode() * 389 + n16.GetHashCode() * 421 + n17.GetHashCode() * 449 + n18.GetHashCode() * 479 + n19.GetHashCode() * 509
                + n20.GetHashCode() * 557 + n21.GetHashCode() * 587 + n22.GetHashCode() * 613 + n23.GetHashCode() * 643 + n24.GetHashCode() * 673 + n25.GetHashCode() * 709 + n26.GetHashCode() * 743 + n27.GetHashCode() * 773 + n28.GetHashCode() * 821 + n29.GetHashCode() * 853
                + n30.GetHashCode() * 881 + n31.GetHashCode() * 919 + n32.GetHashCode() * 953 + n33.GetHashCode() * 991;
        }

        /// <summary>
        /// Compares fields in order from n1 to n33 and returns the first nonzero result, or the
        /// comparison of n33 when all earlier fields tie. Zero therefore means every field ties, in
        /// line with Equals.
        /// </summary>
        public int CompareTo(group33f other) { int a=n1.CompareTo(other.n1); if(a==0){a=n2.CompareTo(other.n2);if(a==0){a=n3.CompareTo(other.n3);if(a==0){a=n4.CompareTo(other.n4);if(a==0){a=n5.CompareTo(other.n5);if(a==0){a=n6.CompareTo(other.n6);if(a==0){a=n7.CompareTo(other.n7);if(a==0){a=n8.CompareTo(other.n8);if(a==0){a=n9.CompareTo(other.n9);if(a==0){a=n10.CompareTo(other.n10);if(a==0){a=n11.CompareTo(other.n11);if(a==0){a=n12.CompareTo(other.n12);if(a==0){a=n13.CompareTo(other.n13);if(a==0){a=n14.CompareTo(other.n14);if(a==0){a=n15.CompareTo(other.n15);if(a==0){a=n16.CompareTo(other.n16);if(a==0){a=n17.CompareTo(other.n17);if(a==0){a=n18.CompareTo(other.n18);if(a==0){a=n19.CompareTo(other.n19);if(a==0){a=n20.CompareTo(other.n20);if(a==0){a=n21.CompareTo(other.n21);if(a==0){a=n22.CompareTo(other.n22);if(a==0){a=n23.CompareTo(other.n23);if(a==0){a=n24.CompareTo(other.n24);if(a==0){a=n25.CompareTo(other.n25);if(a==0){a=n26.CompareTo(other.n26);if(a==0){a=n27.CompareTo(other.n27);if(a==0){a=n28.CompareTo(other.n28);if(a==0){a=n29.CompareTo(other.n29);if(a==0){a=n30.CompareTo(other.n30);if(a==0){a=n31.CompareTo(other.n31);if(a==0){a=n32.CompareTo(other.n32);if(a==0){return n33.CompareTo(other.n33);}}}}}}}}}}}}}}}}}}}}}}}}}}}}}}}} return a; }
    }

    // 34 long fields
    public struct group34f : IEquatable<group34f>, IComparable<group34f>
    {
        /// <summary>
        /// Thirty-four public, mutable longs; as in the smaller groups, no field depends on another
        /// and any long is valid.
        /// </summary>
        public long n1, n2, n3, n4, n5, n6, n7, n8, n9, n10, n11, n12, n13, n14, n15, n16, n17, n18, n19, n20;
        public long n21, n22, n23, n24, n25, n26, n27, n28, n29, n30, n31, n32, n33, n34;

        /// <summary>
        /// Positional constructor: pk goes to nk for each k from 1 to 34, and the order sets sort
        /// priority.
        /// </summary>
        public group34f(long p1, long p2, long p3, long p4, long p5, long p6, long p7, long p8, long p9, long p10,
            long p11, long p12, long p13, long p14, long p15, long p16, long p17, long p18, long p19, long p20,
            long p21, long p22, long p23, long p24, long p25, long p26, long p27, long p28, long p29, long p30,
            long p31, long p32, long p33, long p34)
        {
            n1 = p1; n2 = p2; n3 = p3; n4 = p4; n5 = p5; n6 = p6; n7 = p7; n8 = p8; n9 = p9; n10 = p10;
            n11 = p11; n12 = p12; n13 = p13; n14 = p14; n15 = p15; n16 = p16; n17 = p17; n18 = p18; n19 = p19; n20 = p20;
            n21 = p21; n22 = p22; n23 = p23; n24 = p24; n25 = p25; n26 = p26; n27 = p27; n28 = p28; n29 = p29; n30 = p30;
            n31 = p31; n32 = p32; n33 = p33; n34 = p34;
        }

        /// <summary>
        /// Tests the type first, so null and boxed values of other types, even a group33f, return
        /// false.
        /// </summary>
        override public bool Equals(Object that)
        {
            if (!(that is group34f)) return false;
            return Equals((group34f)that);
        }

        /// <summary>
        /// All 34 pairs must match; the chain stops at the first difference.
        /// </summary>
        public bool Equals(group34f that)
        {
            return this.n1 == that.n1 && this.n2 == that.n2 && this.n3 == that.n3 && this.n4 == that.n4 && this.n5 == that.n5 &&
                   this.n6 == that.n6 && this.n7 == that.n7 && this.n8 == that.n8 && this.n9 == that.n9 && this.n10 == that.n10 &&
                   this.n11 == that.n11 && this.n12 == that.n12 && this.n13 == that.n13 && this.n14 == that.n14 && this.n15 == that.n15 &&
                   this.n16 == that.n16 && this.n17 == that.n17 && this.n18 == that.n18 && this.n19 == that.n19 && this.n20 == that.n20 &&
                   this.n21 == that.n21 && this.n22 == that.n22 && this.n23 == that.n23 && this.n24 == that.n24 && this.n25 == that.n25 &&
                   this.n26 == that.n26 && this.n27 == that.n27 && this.n28 == that.n28 && this.n29 == that.n29 && this.n30 == that.n30 &&
                   this.n31 == that.n31 && this.n32 == that.n32 && this.n33 == that.n33 && this.n34 == that.n34;
        }

        /// <summary>
        /// Both delegate to the typed Equals, and != is always its negation.
        /// </summary>
        public static bool operator ==(group34f lhs, group34f rhs) { return lhs.Equals(rhs); }
        public static bool operator !=(group34f lhs, group34f rhs) { return !lhs.Equals(rhs); }

        /// <summary>
        /// Uses the same weights as group33f for n1 to n33, plus 1021 for n34, with the result
        /// wrapping in int arithmetic. Example: n1 = 5, n34 = 1 and all others 0 gives 5 + 1021 =
        /// 1026.
        /// </summary>
        public override int GetHashCode()
        {
            return n1.GetHashCode() + n2.GetHashCode() * 37 + n3.GetHashCode() * 59 + n4.GetHashCode() * 79 + n5.GetHashCode() * 103 + n6.GetHashCode() * 131 + n7.GetHashCode() * 157 + n8.GetHashCode() * 181 + n9.GetHashCode() * 211
                + n10.GetHashCode() * 239 + n11.GetHashCode() * 269 + n12.GetHashCode() * 293 + n13.GetHashCode() * 331 + n14.GetHashCode() * 359 + n15.GetHashCode() * 389 + n16.GetHashCode() * 421 + n17.GetHashCode() * 449 + n18.GetHashCode() * 479 + n19.GetHashCode() * 509
                + n20.GetHashCode() * 557 + n21.GetHashCode() * 587 + n22.GetHashCode() * 613 + n23.GetHashCode() * 643 + n24.GetHashCode() * 673 + n25.GetHashCode() * 709 + n26.GetHashCode() * 743 + n27.GetHashCode() * 773 + n28.GetHashCode() * 821 + n29.GetHashCode() * 853
                + n30.GetHashCode() * 881 + n31.GetHashCode() * 919 + n32.GetHashCode() * 953 + n33.GetHashCode() * 991 + n34.GetHashCode() * 1021;
        }

        /// <summary>
        /// Lexicographic order over n1 to n34, with earlier fields taking priority. The deepest
        /// block returns the comparison of n34, and any earlier nonzero result is returned by the
        /// trailing return. Example: two values equal in n1 to n33 whose n34 values are 3 and 7
        /// compare as negative.
        /// </summary>
        public int CompareTo(group34f other) { int a=n1.CompareTo(other.n1); if(a==0){a=n2.CompareTo(other.n2);if(a==0){a=n3.CompareTo(other.n3);if(a==0){a=n4.CompareTo(other.n4);if(a==0){a=n5.CompareTo(other.n5);if(a==0){a=n6.CompareTo(other.n6);if(a==0){a=n7.CompareTo(other.n7);if(a==0){a=n8.CompareTo(other.n8);if(a==0){a=n9.CompareTo(other.n9);if(a==0){a=n10.CompareTo(other.n10);if(a==0){a=n11.CompareTo(other.n11);if(a==0){a=n12.CompareTo(other.n12);if(a==0){a=n13.CompareTo(other.n13);if(a==0){a=n14.CompareTo(other.n14);if(a==0){a=n15.CompareTo(other.n15);if(a==0){a=n16.CompareTo(other.n16);if(a==0){a=n17.CompareTo(other.n17);if(a==0){a=n18.CompareTo(other.n18);if(a==0){a=n19.CompareTo(other.n19);if(a==0){a=n20.CompareTo(other.n20);if(a==0){a=n21.CompareTo(other.n21);if(a==0){a=n22.CompareTo(other.n22);if(a==0){a=n23.CompareTo(other.n23);if(a==0){a=n24.CompareTo(other.n24);if(a==0){a=n25.CompareTo(other.n25);if(a==0){a=n26.CompareTo(other.n26);if(a==0){a=n27.CompareTo(other.n27);if(a==0){a=n28.CompareTo(other.n28);if(a==0){a=n29.CompareTo(other.n29);if(a==0){a=n30.CompareTo(other.n30);if(a==0){a=n31.CompareTo(other.n31);if(a==0){a=n32.CompareTo(other.n32);if(a==0){a=n33.CompareTo(other.n33);if(a==0){return n34.CompareTo(other.n34);}}}}}}}}}}}}}}}}}}}}}}}}}}}}}}}}} return a; }
    }
}
