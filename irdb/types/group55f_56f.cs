/*
 * Defines two fixed-width value keys, one of 55 and one of 56 signed 64-bit integers, that can be
 * compared for equality, hashed and ordered. Each struct is filled positionally by its
 * constructor, with parameter pK stored in field nK, and every other member reads those same
 * fields in the same order. Equality checks every field, the hash mixes every field with a rising
 * series of multipliers, and ordering is lexicographic from n1 to the last field, so all three
 * agree on which values are the same. The two types share no state and never treat each other's
 * values as equal.
 */
using Antlr4.Runtime;
using System;
using System.Numerics;
using System.Runtime.Caching;

namespace irdb
{
    /// <summary>
    /// Holds exactly 55 long values as public, writable fields, 440 bytes of field data;
    /// default(group55f) has every field zero and equals a value built by passing 55 zeros to the
    /// constructor. Because the hash and the order both follow the fields, a value stored as a
    /// dictionary key or in a sorted collection must not be changed in place while it sits there.
    /// </summary>
    public struct group55f
        : System.IEquatable<group55f>, System.IComparable<group55f>
    {

        /// <summary>
        /// n1 is the most significant position for ordering: CompareTo looks at it first, and its
        /// hash term carries multiplier 1, the smallest.
        /// </summary>
        public long n1;
        public long n2;
        public long n3;
        public long n4;
        public long n5;
        public long n6;
        public long n7;
        public long n8;
        public long n9;
        public long n10;
        public long n11;
        public long n12;
        public long n13;
        public long n14;
        public long n15;
        public long n16;
        public long n17;
        public long n18;
        public long n19;
        public long n20;
        public long n21;
        public long n22;
        public long n23;
        public long n24;
        public long n25;
        public long n26;
        public long n27;
        public long n28;
        public long n29;
        public long n30;
        public long n31;
        public long n32;
        public long n33;
        public long n34;
        public long n35;
        public long n36;
        public long n37;
        public long n38;
        public long n39;
        public long n40;
        public long n41;
        public long n42;
        public long n43;
        public long n44;
        public long n45;
        public long n46;
        public long n47;
        public long n48;
        public long n49;
        public long n50;
        public long n51;
        public long n52;
        public long n53;
        public long n54;
        /// <summary>
        /// n55 is the last field and the least significant for ordering; it only decides CompareTo
        /// when n1 through n54 are all equal.
        /// </summary>
        public long n55;
        /// <summary>
        /// Takes all 55 values in field order with no defaults or checks, so every long value,
        /// including negatives, zero and long.MinValue, is stored as given. Swapping two arguments
        /// gives a different key unless the two values are equal.
        /// </summary>
        public group55f(long p1, long p2, long p3, long p4, long p5, long p6, long p7,
                        long p8, long p9, long p10, long p11, long p12, long p13, long p14,
                        long p15, long p16, long p17, long p18, long p19, long p20, long p21,
                        long p22, long p23, long p24, long p25, long p26, long p27, long p28,
                        long p29, long p30, long p31, long p32, long p33, long p34, long p35,
                        long p36, long p37, long p38, long p39, long p40, long p41, long p42,
                        long p43, long p44, long p45, long p46, long p47, long p48, long p49,
                        long p50, long p51, long p52, long p53, long p54, long p55)
        {
            // Each parameter pK lands in field nK; adding a field means adding a parameter and an
            // assignment here as well as matching terms in Equals, GetHashCode and CompareTo, or
            // the members will disagree about which values are equal.
            this.n1 = p1; this.n2 = p2; this.n3 = p3; this.n4 = p4; this.n5 = p5; this.n6 = p6;
            this.n7 = p7; this.n8 = p8; this.n9 = p9; this.n10 = p10; this.n11 = p11;
            this.n12 = p12; this.n13 = p13; this.n14 = p14; this.n15 = p15; this.n16 = p16;
            this.n17 = p17; this.n18 = p18; this.n19 = p19; this.n20 = p20; this.n21 = p21;
            this.n22 = p22; this.n23 = p23; this.n24 = p24; this.n25 = p25; this.n26 = p26;
            this.n27 = p27; this.n28 = p28; this.n29 = p29; this.n30 = p30; this.n31 = p31;
            this.n32 = p32; this.n33 = p33; this.n34 = p34; this.n35 = p35; this.n36 = p36;
            this.n37 = p37; this.n38 = p38; this.n39 = p39; this.n40 = p40; this.n41 = p41;
            this.n42 = p42; this.n43 = p43; this.n44 = p44; this.n45 = p45; this.n46 = p46;
            this.n47 = p47; this.n48 = p48; this.n49 = p49; this.n50 = p50; this.n51 = p51;
            this.n52 = p52; this.n53 = p53; this.n54 = p54; this.n55 = p55;
        }
        /// <summary>
        /// Object overload for non-generic callers; it returns false for null and for any other
        /// type, including group56f, and otherwise unboxes and defers to the typed Equals so both
        /// overloads agree.
        /// </summary>
        public override bool Equals(Object that)
        {
            // The is test is false for a null reference, so a null argument yields false instead
            // of an exception from the unboxing cast below.
            if (!(that is group55f))
                return false;
            // The cast unboxes a copy of the 55 fields; it cannot fail here because the type test
            // above already passed.
            return this.Equals((group55f)that);
        }
        /// <summary>
        /// Typed equality used by IEquatable consumers such as generic collections, and by both
        /// operators; it avoids boxing.
        /// </summary>
        public bool Equals(group55f that)
        {
            // Compares fields from n1 upward with short-circuit &&, so it returns false at the
            // first mismatch; two values differing only in n3 stop after three comparisons. It
            // returns true only when all 55 pairs match, the same condition under which CompareTo
            // returns zero.
            return this.n1 == that.n1 && this.n2 == that.n2 && this.n3 == that.n3
                && this.n4 == that.n4 && this.n5 == that.n5 && this.n6 == that.n6
                && this.n7 == that.n7 && this.n8 == that.n8 && this.n9 == that.n9
                && this.n10 == that.n10 && this.n11 == that.n11 && this.n12 == that.n12
                && this.n13 == that.n13 && this.n14 == that.n14 && this.n15 == that.n15
                && this.n16 == that.n16 && this.n17 == that.n17 && this.n18 == that.n18
                && this.n19 == that.n19 && this.n20 == that.n20 && this.n21 == that.n21
                && this.n22 == that.n22 && this.n23 == that.n23 && this.n24 == that.n24
                && this.n25 == that.n25 && this.n26 == that.n26 && this.n27 == that.n27
                && this.n28 == that.n28 && this.n29 == that.n29 && this.n30 == that.n30
                && this.n31 == that.n31 && this.n32 == that.n32 && this.n33 == that.n33
                && this.n34 == that.n34 && this.n35 == that.n35 && this.n36 == that.n36
                && this.n37 == that.n37 && this.n38 == that.n38 && this.n39 == that.n39
                && this.n40 == that.n40 && this.n41 == that.n41 && this.n42 == that.n42
                && this.n43 == that.n43 && this.n44 == that.n44 && this.n45 == that.n45
                && this.n46 == that.n46 && this.n47 == that.n47 && this.n48 == that.n48
                && this.n49 == that.n49 && this.n50 == that.n50 && this.n51 == that.n51
                && this.n52 == that.n52 && this.n53 == that.n53 && this.n54 == that.n54
                && this.n55 == that.n55;
        }
        /// <summary>
        /// Value equality, not identity: both operands are passed by value, so each call copies the
        /// two structs before comparing fields.
        /// </summary>
        public static bool operator == (group55f lhs, group55f rhs)
        {
            return lhs.Equals(rhs);
        }
        /// <summary>
        /// Defined as the exact negation of Equals, so for any pair exactly one of == and != is
        /// true.
        /// </summary>
        public static bool operator != (group55f lhs, group55f rhs)
        {
            return !lhs.Equals(rhs);
        }
        /// <summary>
        /// Hash built from every field, so any two values that Equals reports as equal get the same
        /// hash, which dictionaries and hash sets rely on.
        /// </summary>
        public override int GetHashCode()
        {
            // Each field's long hash is multiplied by its own multiplier and the products are
            // summed in int arithmetic, which wraps on overflow in the default unchecked context.
            // For small non-negative longs the long hash is the value itself: with n1 = 1, n2 = 2
            // and all other fields 0 the result is 1 + 37 * 2 = 75, while n1 = 2, n2 = 1 gives 2 +
            // 37 * 1 = 39, so the position of a value matters. Different values can still collide,
            // so callers must confirm with Equals.
            return this.n1.GetHashCode() + 37 * this.n2.GetHashCode() + 59 * this.n3.GetHashCode()
                + 79 * this.n4.GetHashCode() + 103 * this.n5.GetHashCode() + 131 * this.n6.GetHashCode()
                + 157 * this.n7.GetHashCode() + 181 * this.n8.GetHashCode() + 211 * this.n9.GetHashCode()
                + 239 * this.n10.GetHashCode() + 269 * this.n11.GetHashCode()
                + 293 * this.n12.GetHashCode() + 331 * this.n13.GetHashCode()
                + 359 * this.n14.GetHashCode() + 389 * this.n15.GetHashCode()
                + 421 * this.n16.GetHashCode() + 449 * this.n17.GetHashCode()
                + 479 * this.n18.GetHashCode() + 509 * this.n19.GetHashCode()
                + 557 * this.n20.GetHashCode() + 587 * this.n21.GetHashCode()
                + 613 * this.n22.GetHashCode() + 643 * this.n23.GetHashCode()
                + 673 * this.n24.GetHashCode() + 709 * this.n25.GetHashCode()
                + 743 * this.n26.GetHashCode() + 773 * this.n27.GetHashCode()
                + 821 * this.n28.GetHashCode() + 853 * this.n29.GetHashCode()
                + 881 * this.n30.GetHashCode() + 919 * this.n31.GetHashCode()
                + 953 * this.n32.GetHashCode() + 991 * this.n33.GetHashCode()
                + 1021 * this.n34.GetHashCode() + 1051 * this.n35.GetHashCode()
                + 1091 * this.n36.GetHashCode() + 1117 * this.n37.GetHashCode()
                + 1163 * this.n38.GetHashCode() + 1201 * this.n39.GetHashCode()
                + 1231 * this.n40.GetHashCode() + 1279 * this.n41.GetHashCode()
                + 1301 * this.n42.GetHashCode() + 1327 * this.n43.GetHashCode()
                + 1399 * this.n44.GetHashCode() + 1433 * this.n45.GetHashCode()
                + 1459 * this.n46.GetHashCode() + 1489 * this.n47.GetHashCode()
                + 1531 * this.n48.GetHashCode() + 1567 * this.n49.GetHashCode()
                + 1601 * this.n50.GetHashCode() + 1621 * this.n51.GetHashCode()
                + 1667 * this.n52.GetHashCode() + 1709 * this.n53.GetHashCode()
                + 1747 * this.n54.GetHashCode() + 1787 * this.n55.GetHashCode();
        }
        /// <summary>
        /// Orders values lexicographically with n1 most significant: the first field whose values
        /// differ decides the result, and later fields are not read. For example, n1 = 1, n2 = 900
        /// against n1 = 2, n2 = 0 returns a negative value because n1 decides, even though n2 is
        /// much larger. Each field comparison is signed, so -5 sorts before 0.
        /// </summary>
        public int CompareTo(group55f other)
        {
            // Holds the latest field comparison; its sign, negative, zero or positive, is passed
            // through unchanged as the method's result.
            int cmp;
            cmp = this.n1.CompareTo(other.n1);
            if (cmp != 0) return cmp;
            cmp = this.n2.CompareTo(other.n2);
            if (cmp != 0) return cmp;
            cmp = this.n3.CompareTo(other.n3);
            if (cmp != 0) return cmp;
            cmp = this.n4.CompareTo(other.n4);
            if (cmp != 0) return cmp;
            cmp = this.n5.CompareTo(other.n5);
            if (cmp != 0) return cmp;
            cmp = this.n6.CompareTo(other.n6);
            if (cmp != 0) return cmp;
            cmp = this.n7.CompareTo(other.n7);
            if (cmp != 0) return cmp;
            cmp = this.n8.CompareTo(other.n8);
            if (cmp != 0) return cmp;
            cmp = this.n9.CompareTo(other.n9);
            if (cmp != 0) return cmp;
            cmp = this.n10.CompareTo(other.n10);
            if (cmp != 0) return cmp;
            cmp = this.n11.CompareTo(other.n11);
            if (cmp != 0) return cmp;
            cmp = this.n12.CompareTo(other.n12);
            if (cmp != 0) return cmp;
            cmp = this.n13.CompareTo(other.n13);
            if (cmp != 0) return cmp;
            cmp = this.n14.CompareTo(other.n14);
            if (cmp != 0) return cmp;
            cmp = this.n15.CompareTo(other.n15);
            if (cmp != 0) return cmp;
            cmp = this.n16.CompareTo(other.n16);
            if (cmp != 0) return cmp;
            cmp = this.n17.CompareTo(other.n17);
            if (cmp != 0) return cmp;
            cmp = this.n18.CompareTo(other.n18);
            if (cmp != 0) return cmp;
            cmp = this.n19.CompareTo(other.n19);
            if (cmp != 0) return cmp;
            cmp = this.n20.CompareTo(other.n20);
            if (cmp != 0) return cmp;
            cmp = this.n21.CompareTo(other.n21);
            if (cmp != 0) return cmp;
            cmp = this.n22.CompareTo(other.n22);
            if (cmp != 0) return cmp;
            cmp = this.n23.CompareTo(other.n23);
            if (cmp != 0) return cmp;
            cmp = this.n24.CompareTo(other.n24);
            if (cmp != 0) return cmp;
            cmp = this.n25.CompareTo(other.n25);
            if (cmp != 0) return cmp;
            cmp = this.n26.CompareTo(other.n26);
            if (cmp != 0) return cmp;
            cmp = this.n27.CompareTo(other.n27);
            if (cmp != 0) return cmp;
            cmp = this.n28.CompareTo(other.n28);
            if (cmp != 0) return cmp;
            cmp = this.n29.CompareTo(other.n29);
            if (cmp != 0) return cmp;
            cmp = this.n30.CompareTo(other.n30);
            if (cmp != 0) return cmp;
            cmp = this.n31.CompareTo(other.n31);
            if (cmp != 0) return cmp;
            cmp = this.n32.CompareTo(other.n32);
            if (cmp != 0) return cmp;
            cmp = this.n33.CompareTo(other.n33);
            if (cmp != 0) return cmp;
            cmp = this.n34.CompareTo(other.n34);
            if (cmp != 0) return cmp;
            cmp = this.n35.CompareTo(other.n35);
            if (cmp != 0) return cmp;
            cmp = this.n36.CompareTo(other.n36);
            if (cmp != 0) return cmp;
            cmp = this.n37.CompareTo(other.n37);
            if (cmp != 0) return cmp;
            cmp = this.n38.CompareTo(other.n38);
            if (cmp != 0) return cmp;
            cmp = this.n39.CompareTo(other.n39);
            if (cmp != 0) return cmp;
            cmp = this.n40.CompareTo(other.n40);
            if (cmp != 0) return cmp;
            cmp = this.n41.CompareTo(other.n41);
            if (cmp != 0) return cmp;
            cmp = this.n42.CompareTo(other.n42);
            if (cmp != 0) return cmp;
            cmp = this.n43.CompareTo(other.n43);
            if (cmp != 0) return cmp;
            cmp = this.n44.CompareTo(other.n44);
            if (cmp != 0) return cmp;
            cmp = this.n45.CompareTo(other.n45);
            if (cmp != 0) return cmp;
            cmp = this.n46.CompareTo(other.n46);
            if (cmp != 0) return cmp;
            cmp = this.n47.CompareTo(other.n47);
            if (cmp != 0) return cmp;
            cmp = this.n48.CompareTo(other.n48);
            if (cmp != 0) return cmp;
            cmp = this.n49.CompareTo(other.n49);
            if (cmp != 0) return cmp;
            cmp = this.n50.CompareTo(other.n50);
            if (cmp != 0) return cmp;
            cmp = this.n51.CompareTo(other.n51);
            if (cmp != 0) return cmp;
            cmp = this.n52.CompareTo(other.n52);
            if (cmp != 0) return cmp;
            cmp = this.n53.CompareTo(other.n53);
            if (cmp != 0) return cmp;
            cmp = this.n54.CompareTo(other.n54);
            if (cmp != 0) return cmp;
            // The last field is reached only when n1 to n54 all tie.
            cmp = this.n55.CompareTo(other.n55);
            if (cmp != 0) return cmp;
            // Every field compared equal by now, so cmp is zero and the two values are also equal
            // under Equals.
            return cmp;
        }
    }

    /// <summary>
    /// Same layout and behaviour as group55f with one more field, n56, giving 448 bytes of field
    /// data; it is a separate type, so its values never equal or compare with group55f values, and
    /// converting between them must be done field by field.
    /// </summary>
    public struct group56f
        : System.IEquatable<group56f>, System.IComparable<group56f>
    {

        /// <summary>
        /// As in group55f, n1 decides ordering first and carries hash multiplier 1.
        /// </summary>
        public long n1;
        public long n2;
        public long n3;
        public long n4;
        public long n5;
        public long n6;
        public long n7;
        public long n8;
        public long n9;
        public long n10;
        public long n11;
        public long n12;
        public long n13;
        public long n14;
        public long n15;
        public long n16;
        public long n17;
        public long n18;
        public long n19;
        public long n20;
        public long n21;
        public long n22;
        public long n23;
        public long n24;
        public long n25;
        public long n26;
        public long n27;
        public long n28;
        public long n29;
        public long n30;
        public long n31;
        public long n32;
        public long n33;
        public long n34;
        public long n35;
        public long n36;
        public long n37;
        public long n38;
        public long n39;
        public long n40;
        public long n41;
        public long n42;
        public long n43;
        public long n44;
        public long n45;
        public long n46;
        public long n47;
        public long n48;
        public long n49;
        public long n50;
        public long n51;
        public long n52;
        public long n53;
        public long n54;
        public long n55;
        /// <summary>
        /// n56 is the extra field over group55f: it is the least significant position for ordering,
        /// hashed with multiplier 1831, and checked last in Equals.
        /// </summary>
        public long n56;
        /// <summary>
        /// Takes 56 values in field order with no validation; argument pK becomes field nK, so
        /// passing the same numbers in a different order builds a different key.
        /// </summary>
        public group56f(long p1, long p2, long p3, long p4, long p5, long p6, long p7,
                        long p8, long p9, long p10, long p11, long p12, long p13, long p14,
                        long p15, long p16, long p17, long p18, long p19, long p20, long p21,
                        long p22, long p23, long p24, long p25, long p26, long p27, long p28,
                        long p29, long p30, long p31, long p32, long p33, long p34, long p35,
                        long p36, long p37, long p38, long p39, long p40, long p41, long p42,
                        long p43, long p44, long p45, long p46, long p47, long p48, long p49,
                        long p50, long p51, long p52, long p53, long p54, long p55, long p56)
        {
            // Keep these assignments, the Equals chain, the hash terms and the CompareTo steps
            // listing the same 56 fields; a field left out of one of them would make equal values
            // hash or sort differently.
            this.n1 = p1; this.n2 = p2; this.n3 = p3; this.n4 = p4; this.n5 = p5; this.n6 = p6;
            this.n7 = p7; this.n8 = p8; this.n9 = p9; this.n10 = p10; this.n11 = p11;
            this.n12 = p12; this.n13 = p13; this.n14 = p14; this.n15 = p15; this.n16 = p16;
            this.n17 = p17; this.n18 = p18; this.n19 = p19; this.n20 = p20; this.n21 = p21;
            this.n22 = p22; this.n23 = p23; this.n24 = p24; this.n25 = p25; this.n26 = p26;
            this.n27 = p27; this.n28 = p28; this.n29 = p29; this.n30 = p30; this.n31 = p31;
            this.n32 = p32; this.n33 = p33; this.n34 = p34; this.n35 = p35; this.n36 = p36;
            this.n37 = p37; this.n38 = p38; this.n39 = p39; this.n40 = p40; this.n41 = p41;
            this.n42 = p42; this.n43 = p43; this.n44 = p44; this.n45 = p45; this.n46 = p46;
            this.n47 = p47; this.n48 = p48; this.n49 = p49; this.n50 = p50; this.n51 = p51;
            this.n52 = p52; this.n53 = p53; this.n54 = p54; this.n55 = p55; this.n56 = p56;
        }
        /// <summary>
        /// Returns false for null, for boxed group55f values and for any other type; otherwise it
        /// unboxes and reuses the typed overload.
        /// </summary>
        public override bool Equals(Object that)
        {
            // A null reference fails the is test, so no unboxing of null is attempted.
            if (!(that is group56f))
                return false;
            return this.Equals((group56f)that);
        }
        /// <summary>
        /// Typed overload used by generic collections and by the operators, avoiding the boxing the
        /// object overload needs.
        /// </summary>
        public bool Equals(group56f that)
        {
            // Stops at the first differing field from n1 onward and is true only when all 56 pairs
            // match, including the final n56 pair that group55f lacks.
            return this.n1 == that.n1 && this.n2 == that.n2 && this.n3 == that.n3
                && this.n4 == that.n4 && this.n5 == that.n5 && this.n6 == that.n6
                && this.n7 == that.n7 && this.n8 == that.n8 && this.n9 == that.n9
                && this.n10 == that.n10 && this.n11 == that.n11 && this.n12 == that.n12
                && this.n13 == that.n13 && this.n14 == that.n14 && this.n15 == that.n15
                && this.n16 == that.n16 && this.n17 == that.n17 && this.n18 == that.n18
                && this.n19 == that.n19 && this.n20 == that.n20 && this.n21 == that.n21
                && this.n22 == that.n22 && this.n23 == that.n23 && this.n24 == that.n24
                && this.n25 == that.n25 && this.n26 == that.n26 && this.n27 == that.n27
                && this.n28 == that.n28 && this.n29 == that.n29 && this.n30 == that.n30
                && this.n31 == that.n31 && this.n32 == that.n32 && this.n33 == that.n33
                && this.n34 == that.n34 && this.n35 == that.n35 && this.n36 == that.n36
                && this.n37 == that.n37 && this.n38 == that.n38 && this.n39 == that.n39
                && this.n40 == that.n40 && this.n41 == that.n41 && this.n42 == that.n42
                && this.n43 == that.n43 && this.n44 == that.n44 && this.n45 == that.n45
                && this.n46 == that.n46 && this.n47 == that.n47 && this.n48 == that.n48
                && this.n49 == that.n49 && this.n50 == that.n50 && this.n51 == that.n51
                && this.n52 == that.n52 && this.n53 == that.n53 && this.n54 == that.n54
                && this.n55 == that.n55 && this.n56 == that.n56;
        }
        /// <summary>
        /// Delegates to Equals, so == compares all fields by value; each operand is copied on the
        /// call.
        /// </summary>
        public static bool operator == (group56f lhs, group56f rhs)
        {
            return lhs.Equals(rhs);
        }
        /// <summary>
        /// Always the negation of Equals, so exactly one of == and != holds for any pair.
        /// </summary>
        public static bool operator != (group56f lhs, group56f rhs)
        {
            return !lhs.Equals(rhs);
        }
        /// <summary>
        /// Equal values produce equal hashes because every field contributes and the same
        /// multipliers apply to both operands.
        /// </summary>
        public override int GetHashCode()
        {
            // The first 55 terms use the same multipliers as group55f, and n56 adds 1831 times its
            // hash; sums wrap in int arithmetic. A value with only n56 = 1 set hashes to 1831. A
            // group56f whose n56 is 0 hashes to the same number as a group55f with the same first
            // 55 fields, which does not make them equal since Equals checks the type first.
            return this.n1.GetHashCode() + 37 * this.n2.GetHashCode() + 59 * this.n3.GetHashCode()
                + 79 * this.n4.GetHashCode() + 103 * this.n5.GetHashCode() + 131 * this.n6.GetHashCode()
                + 157 * this.n7.GetHashCode() + 181 * this.n8.GetHashCode() + 211 * this.n9.GetHashCode()
                + 239 * this.n10.GetHashCode() + 269 * this.n11.GetHashCode()
                + 293 * this.n12.GetHashCode() + 331 * this.n13.GetHashCode()
                + 359 * this.n14.GetHashCode() + 389 * this.n15.GetHashCode()
                + 421 * this.n16.GetHashCode() + 449 * this.n17.GetHashCode()
                + 479 * this.n18.GetHashCode() + 509 * this.n19.GetHashCode()
                + 557 * this.n20.GetHashCode() + 587 * this.n21.GetHashCode()
                + 613 * this.n22.GetHashCode() + 643 * this.n23.GetHashCode()
                + 673 * this.n24.GetHashCode() + 709 * this.n25.GetHashCode()
                + 743 * this.n26.GetHashCode() + 773 * this.n27.GetHashCode()
                + 821 * this.n28.GetHashCode() + 853 * this.n29.GetHashCode()
                + 881 * this.n30.GetHashCode() + 919 * this.n31.GetHashCode()
                + 953 * this.n32.GetHashCode() + 991 * this.n33.GetHashCode()
                + 1021 * this.n34.GetHashCode() + 1051 * this.n35.GetHashCode()
                + 1091 * this.n36.GetHashCode() + 1117 * this.n37.GetHashCode()
                + 1163 * this.n38.GetHashCode() + 1201 * this.n39.GetHashCode()
                + 1231 * this.n40.GetHashCode() + 1279 * this.n41.GetHashCode()
                + 1301 * this.n42.GetHashCode() + 1327 * this.n43.GetHashCode()
                + 1399 * this.n44.GetHashCode() + 1433 * this.n45.GetHashCode()
                + 1459 * this.n46.GetHashCode() + 1489 * this.n47.GetHashCode()
                + 1531 * this.n48.GetHashCode() + 1567 * this.n49.GetHashCode()
                + 1601 * this.n50.GetHashCode() + 1621 * this.n51.GetHashCode()
                + 1667 * this.n52.GetHashCode() + 1709 * this.n53.GetHashCode()
                + 1747 * this.n54.GetHashCode() + 1787 * this.n55.GetHashCode()
                + 1831 * this.n56.GetHashCode();
        }
        /// <summary>
        /// Lexicographic order over n1 to n56 with the same sign convention as group55f; a value
        /// with n1 = 0 sorts before one with n1 = 1 whatever the other 55 fields hold.
        /// </summary>
        public int CompareTo(group56f other)
        {
            int cmp;
            // n1 is compared first; if it differs, no later field is read.
            cmp = this.n1.CompareTo(other.n1);
            if (cmp != 0) return cmp;
            cmp = this.n2.CompareTo(other.n2);
            if (cmp != 0) return cmp;
            cmp = this.n3.CompareTo(other.n3);
            if (cmp != 0) return cmp;
            cmp = this.n4.CompareTo(other.n4);
            if (cmp != 0) return cmp;
            cmp = this.n5.CompareTo(other.n5);
            if (cmp != 0) return cmp;
            cmp = this.n6.CompareTo(other.n6);
            if (cmp != 0) return cmp;
            cmp = this.n7.CompareTo(other.n7);
            if (cmp != 0) return cmp;
            cmp = this.n8.CompareTo(other.n8);
            if (cmp != 0) return cmp;
            cmp = this.n9.CompareTo(other.n9);
            if (cmp != 0) return cmp;
            cmp = this.n10.CompareTo(other.n10);
            if (cmp != 0) return cmp;
            cmp = this.n11.CompareTo(other.n11);
            if (cmp != 0) return cmp;
            cmp = this.n12.CompareTo(other.n12);
            if (cmp != 0) return cmp;
            cmp = this.n13.CompareTo(other.n13);
            if (cmp != 0) return cmp;
            cmp = this.n14.CompareTo(other.n14);
            if (cmp != 0) return cmp;
            cmp = this.n15.CompareTo(other.n15);
            if (cmp != 0) return cmp;
            cmp = this.n16.CompareTo(other.n16);
            if (cmp != 0) return cmp;
            cmp = this.n17.CompareTo(other.n17);
            if (cmp != 0) return cmp;
            cmp = this.n18.CompareTo(other.n18);
            if (cmp != 0) return cmp;
            cmp = this.n19.CompareTo(other.n19);
            if (cmp != 0) return cmp;
            cmp = this.n20.CompareTo(other.n20);
            if (cmp != 0) return cmp;
            cmp = this.n21.CompareTo(other.n21);
            if (cmp != 0) return cmp;
            cmp = this.n22.CompareTo(other.n22);
            if (cmp != 0) return cmp;
            cmp = this.n23.CompareTo(other.n23);
            if (cmp != 0) return cmp;
            cmp = this.n24.CompareTo(other.n24);
            if (cmp != 0) return cmp;
            cmp = this.n25.CompareTo(other.n25);
            if (cmp != 0) return cmp;
            cmp = this.n26.CompareTo(other.n26);
            if (cmp != 0) return cmp;
            cmp = this.n27.CompareTo(other.n27);
            if (cmp != 0) return cmp;
            cmp = this.n28.CompareTo(other.n28);
            if (cmp != 0) return cmp;
            cmp = this.n29.CompareTo(other.n29);
            if (cmp != 0) return cmp;
            cmp = this.n30.CompareTo(other.n30);
            if (cmp != 0) return cmp;
            cmp = this.n31.CompareTo(other.n31);
            if (cmp != 0) return cmp;
            cmp = this.n32.CompareTo(other.n32);
            if (cmp != 0) return cmp;
            cmp = this.n33.CompareTo(other.n33);
            if (cmp != 0) return cmp;
            cmp = this.n34.CompareTo(other.n34);
            if (cmp != 0) return cmp;
            cmp = this.n35.CompareTo(other.n35);
            if (cmp != 0) return cmp;
            cmp = this.n36.CompareTo(other.n36);
            if (cmp != 0) return cmp;
            cmp = this.n37.CompareTo(other.n37);
            if (cmp != 0) return cmp;
            cmp = this.n38.CompareTo(other.n38);
            if (cmp != 0) return cmp;
            cmp = this.n39.CompareTo(other.n39);
            if (cmp != 0) return cmp;
            cmp = this.n40.CompareTo(other.n40);
            if (cmp != 0) return cmp;
            cmp = this.n41.CompareTo(other.n41);
            if (cmp != 0) return cmp;
            cmp = this.n42.CompareTo(other.n42);
            if (cmp != 0) return cmp;
            cmp = this.n43.CompareTo(other.n43);
            if (cmp != 0) return cmp;
            cmp = this.n44.CompareTo(other.n44);
            if (cmp != 0) return cmp;
            cmp = this.n45.CompareTo(other.n45);
            if (cmp != 0) return cmp;
            cmp = this.n46.CompareTo(other.n46);
            if (cmp != 0) return cmp;
            cmp = this.n47.CompareTo(other.n47);
            if (cmp != 0) return cmp;
            cmp = this.n48.CompareTo(other.n48);
            if (cmp != 0) return cmp;
            cmp = this.n49.CompareTo(other.n49);
            if (cmp != 0) return cmp;
            cmp = this.n50.CompareTo(other.n50);
            if (cmp != 0) return cmp;
            cmp = this.n51.CompareTo(other.n51);
            if (cmp != 0) return cmp;
            cmp = this.n52.CompareTo(other.n52);
            if (cmp != 0) return cmp;
            cmp = this.n53.CompareTo(other.n53);
            if (cmp != 0) return cmp;
            cmp = this.n54.CompareTo(other.n54);
            if (cmp != 0) return cmp;
            cmp = this.n55.CompareTo(other.n55);
            if (cmp != 0) return cmp;
            // n56 is reached only when the first 55 fields tie, so it acts as the final
            // tie-breaker.
            cmp = this.n56.CompareTo(other.n56);
            if (cmp != 0) return cmp;
            // cmp is zero here, meaning every field matched; this is the same case in which Equals
            // returns true, so sorting and hashing agree on equal values.
            return cmp;
        }
    }
}
