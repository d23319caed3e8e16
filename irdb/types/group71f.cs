/*
 * A value type that holds 71 signed 64-bit integers and acts as one composite value. Equality,
 * hashing and ordering each read every field, always in the order n1 through n71. Equals(object)
 * checks the type, unboxes, and hands off to the typed Equals. The == and != operators call that
 * same typed Equals, so all three always agree. GetHashCode adds up weighted per-field hashes, and
 * CompareTo sorts the values lexicographically with n1 as the most significant field. The struct
 * has no state beyond its public fields, and each copy of a value is independent of the others.
 */
using System;
using System.Net.Sockets;
using System.Security.Principal;
using System.Linq.Expressions;
using System.Collections.Concurrent;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Diagnostics.Eventing.Reader;
using System.Data.SqlClient;

namespace irdb
{
    /// <summary>
    /// IEquatable&lt;group71f&gt; lets generic collections such as Dictionary and HashSet compare
    /// values without boxing them, and IComparable&lt;group71f&gt; lets sorting and ordered
    /// collections use CompareTo. CompareTo returns zero exactly when all 71 fields are equal,
    /// which is the same condition Equals tests, so the ordering is consistent with equality. A
    /// value made with default(group71f) or new group71f() has all 71 fields set to zero.
    /// </summary>
    public struct group71f: IEquatable<group71f>, IComparable<group71f>
    {
        /// <summary>
        /// The fields are public and not readonly, so any holder can change them. A value changed
        /// after it was hashed into a dictionary or set has a different hash, yet the stored copy
        /// keeps its old fields, so the changed value no longer finds the stored one. n1 carries
        /// weight 1 in GetHashCode and is the first field CompareTo examines, so it decides the
        /// order before any other field.
        /// </summary>
        public System.Int64 n1;
        public System.Int64 n2;
        public System.Int64 n3;
        public System.Int64 n4;
        public System.Int64 n5;
        public System.Int64 n6;
        public System.Int64 n7;
        public System.Int64 n8;
        public System.Int64 n9;
        public System.Int64 n10;
        public System.Int64 n11;
        public System.Int64 n12;
        public System.Int64 n13;
        public System.Int64 n14;
        public System.Int64 n15;
        public System.Int64 n16;
        public System.Int64 n17;
        public System.Int64 n18;
        public System.Int64 n19;
        public System.Int64 n20;
        public System.Int64 n21;
        public System.Int64 n22;
        public System.Int64 n23;
        public System.Int64 n24;
        public System.Int64 n25;
        public System.Int64 n26;
        public System.Int64 n27;
        public System.Int64 n28;
        public System.Int64 n29;
        public System.Int64 n30;
        public System.Int64 n31;
        public System.Int64 n32;
        public System.Int64 n33;
        public System.Int64 n34;
        public System.Int64 n35;
        public System.Int64 n36;
        public System.Int64 n37;
        public System.Int64 n38;
        public System.Int64 n39;
        public System.Int64 n40;
        public System.Int64 n41;
        public System.Int64 n42;
        public System.Int64 n43;
        public System.Int64 n44;
        public System.Int64 n45;
        public System.Int64 n46;
        public System.Int64 n47;
        public System.Int64 n48;
        public System.Int64 n49;
        public System.Int64 n50;
        public System.Int64 n51;
        public System.Int64 n52;
        public System.Int64 n53;
        public System.Int64 n54;
        public System.Int64 n55;
        public System.Int64 n56;
        public System.Int64 n57;
        public System.Int64 n58;
        public System.Int64 n59;
        public System.Int64 n60;
        public System.Int64 n61;
        public System.Int64 n62;
        public System.Int64 n63;
        public System.Int64 n64;
        public System.Int64 n65;
        public System.Int64 n66;
        public System.Int64 n67;
        public System.Int64 n68;
        public System.Int64 n69;
        public System.Int64 n70;
        /// <summary>
        /// n71 is the last field CompareTo reaches, so it only matters when n1 through n70 are all
        /// equal. It carries the largest multiplier in GetHashCode.
        /// </summary>
        public System.Int64 n71;

        /// <summary>
        /// The parameters are positional: pN is copied into nN. All 71 parameters have the same
        /// type, so two swapped arguments still compile but produce a different value. That value
        /// then compares unequal to the intended one and sorts in a different place. No arguments
        /// are validated, and every Int64 value, including negatives and zero, is stored as given.
        /// </summary>
        public group71f(
              System.Int64 p1
            , System.Int64 p2
            , System.Int64 p3
            , System.Int64 p4
            , System.Int64 p5
            , System.Int64 p6
            , System.Int64 p7
            , System.Int64 p8
            , System.Int64 p9
            , System.Int64 p10
            , System.Int64 p11
            , System.Int64 p12
            , System.Int64 p13
            , System.Int64 p14
            , System.Int64 p15
            , System.Int64 p16
            , System.Int64 p17
            , System.Int64 p18
            , System.Int64 p19
            , System.Int64 p20
            , System.Int64 p21
            , System.Int64 p22
            , System.Int64 p23
            , System.Int64 p24
            , System.Int64 p25
            , System.Int64 p26
            , System.Int64 p27
            , System.Int64 p28
            , System.Int64 p29
            , System.Int64 p30
            , System.Int64 p31
            , System.Int64 p32
            , System.Int64 p33
            , System.Int64 p34
            , System.Int64 p35
            , System.Int64 p36
            , System.Int64 p37
            , System.Int64 p38
            , System.Int64 p39
            , System.Int64 p40
            , System.Int64 p41
            , System.Int64 p42
            , System.Int64 p43
            , System.Int64 p44
            , System.Int64 p45
            , System.Int64 p46
            , System.Int64 p47
            , System.Int64 p48
            , System.Int64 p49
            , System.Int64 p50
            , System.Int64 p51
            , System.Int64 p52
            , System.Int64 p53
            , System.Int64 p54
            , System.Int64 p55
            , System.Int64 p56
            , System.Int64 p57
            , System.Int64 p58
            , System.Int64 p59
            , System.Int64 p60
            , System.Int64 p61
            , System.Int64 p62
            , System.Int64 p63
            , System.Int64 p64
            , System.Int64 p65
            , System.Int64 p66
            , System.Int64 p67
            , System.Int64 p68
            , System.Int64 p69
            , System.Int64 p70
            , System.Int64 p71
       )
        {
            // Each field is assigned exactly once from its matching parameter. In C# versions
            // before 11, a struct constructor must definitely assign every field before it
            // returns, so leaving out any of these lines would stop the code compiling there.
            this.n1 = p1;
            this.n2 = p2;
            this.n3 = p3;
            this.n4 = p4;
            this.n5 = p5;
            this.n6 = p6;
            this.n7 = p7;
            this.n8 = p8;
            this.n9 = p9;
            this.n10 = p10;
            this.n11 = p11;
            this.n12 = p12;
            this.n13 = p13;
            this.n14 = p14;
            this.n15 = p15;
            this.n16 = p16;
            this.n17 = p17;
            this.n18 = p18;
            this.n19 = p19;
            this.n20 = p20;
            this.n21 = p21;
            this.n22 = p22;
            this.n23 = p23;
            this.n24 = p24;
            this.n25 = p25;
            this.n26 = p26;
            this.n27 = p27;
            this.n28 = p28;
            this.n29 = p29;
            this.n30 = p30;
            this.n31 = p31;
            this.n32 = p32;
            this.n33 = p33;
            this.n34 = p34;
            this.n35 = p35;
            this.n36 = p36;
            this.n37 = p37;
            this.n38 = p38;
            this.n39 = p39;
            this.n40 = p40;
            this.n41 = p41;
            this.n42 = p42;
            this.n43 = p43;
            this.n44 = p44;
            this.n45 = p45;
            this.n46 = p46;
            this.n47 = p47;
            this.n48 = p48;
            this.n49 = p49;
            this.n50 = p50;
            this.n51 = p51;
            this.n52 = p52;
            this.n53 = p53;
            this.n54 = p54;
            this.n55 = p55;
            this.n56 = p56;
            this.n57 = p57;
            this.n58 = p58;
            this.n59 = p59;
            this.n60 = p60;
            this.n61 = p61;
            this.n62 = p62;
            this.n63 = p63;
            this.n64 = p64;
            this.n65 = p65;
            this.n66 = p66;
            this.n67 = p67;
            this.n68 = p68;
            this.n69 = p69;
            this.n70 = p70;
            // After this last assignment, every one of the 71 fields holds the caller's value and
            // none is left at its default.
            this.n71 = p71;
        } // end of constructor

        /// <summary>
        /// This overload serves callers that only have an object, such as non-generic collections
        /// or code that boxes the struct. A null argument, or a boxed value of any other type,
        /// returns false. A boxed Int64 also returns false, even if it matches a field.
        /// </summary>
        public override bool Equals(object that)
        {
            // The is test is false for null, so a null argument never reaches the cast below.
            if (!(that is group71f))
            {
                return false;
            }
            // The cast unboxes a copy, and because the argument is now typed as group71f, the call
            // binds to the typed overload. This keeps one field-by-field rule for both entry
            // points.
            return Equals((group71f)that);
        } // end of top-level Equals
    
        /// <summary>
        /// The &amp;&amp; chain short-circuits at the first field that differs. If n1 differs, only
        /// one comparison runs. Two values that differ only in n71 are checked through all 71
        /// fields before the method returns false, and two equal values always cost 71 comparisons.
        /// </summary>
        public bool Equals(group71f that)
        {
            return
                    this.n1 == that.n1 &&
                    this.n2 == that.n2 &&
                    this.n3 == that.n3 &&
                    this.n4 == that.n4 &&
                    this.n5 == that.n5 &&
                    this.n6 == that.n6 &&
                    this.n7 == that.n7 &&
                    this.n8 == that.n8 &&
                    this.n9 == that.n9 &&
                    this.n10 == that.n10 &&
                    this.n11 == that.n11 &&
                    this.n12 == that.n12 &&
                    this.n13 == that.n13 &&
                    this.n14 == that.n14 &&
                    this.n15 == that.n15 &&
                    this.n16 == that.n16 &&
                    this.n17 == that.n17 &&
                    this.n18 == that.n18 &&
                    this.n19 == that.n19 &&
                    this.n20 == that.n20 &&
                    this.n21 == that.n21 &&
                    this.n22 == that.n22 &&
                    this.n23 == that.n23 &&
                    this.n24 == that.n24 &&
                    this.n25 == that.n25 &&
                    this.n26 == that.n26 &&
                    this.n27 == that.n27 &&
                    this.n28 == that.n28 &&
                    this.n29 == that.n29 &&
                    this.n30 == that.n30 &&
                    this.n31 == that.n31 &&
                    this.n32 == that.n32 &&
                    this.n33 == that.n33 &&
                    this.n34 == that.n34 &&
                    this.n35 == that.n35 &&
                    this.n36 == that.n36 &&
                    this.n37 == that.n37 &&
                    this.n38 == that.n38 &&
                    this.n39 == that.n39 &&
                    this.n40 == that.n40 &&
                    this.n41 == that.n41 &&
                    this.n42 == that.n42 &&
                    this.n43 == that.n43 &&
                    this.n44 == that.n44 &&
                    this.n45 == that.n45 &&
                    this.n46 == that.n46 &&
                    this.n47 == that.n47 &&
                    this.n48 == that.n48 &&
                    this.n49 == that.n49 &&
                    this.n50 == that.n50 &&
                    this.n51 == that.n51 &&
                    this.n52 == that.n52 &&
                    this.n53 == that.n53 &&
                    this.n54 == that.n54 &&
                    this.n55 == that.n55 &&
                    this.n56 == that.n56 &&
                    this.n57 == that.n57 &&
                    this.n58 == that.n58 &&
                    this.n59 == that.n59 &&
                    this.n60 == that.n60 &&
                    this.n61 == that.n61 &&
                    this.n62 == that.n62 &&
                    this.n63 == that.n63 &&
                    this.n64 == that.n64 &&
                    this.n65 == that.n65 &&
                    this.n66 == that.n66 &&
                    this.n67 == that.n67 &&
                    this.n68 == that.n68 &&
                    this.n69 == that.n69 &&
                    this.n70 == that.n70 &&
                    this.n71 == that.n71
           ;
        } // end Equals

        /// <summary>
        /// A group71f is a value type and can never be null, so the operator needs no null check
        /// and simply delegates to the typed Equals.
        /// </summary>
        public static bool operator ==(group71f lhs, group71f rhs)
        {
            return lhs.Equals(rhs);
        } // end of ==

        /// <summary>
        /// Defined as the negation of the same Equals call, so for any pair != is always the exact
        /// opposite of ==.
        /// </summary>
        public static bool operator !=(group71f lhs, group71f rhs)
        {
            return !(lhs.Equals(rhs));
        } // end of !=

        /// <summary>
        /// The hash is n1's hash plus each later field's hash multiplied by its own fixed constant,
        /// with the constants growing from 37 to 2399. Int64.GetHashCode folds the high and low 32
        /// bits together, so for small non-negative values the hash equals the value. Equal values
        /// always give equal hashes because both methods read the same fields. The additions and
        /// multiplications are in int and wrap on overflow in an unchecked context, but a checked
        /// context throws OverflowException.
        /// </summary>
        public override int GetHashCode()
        {
            // Worked example: with n2 = 1 and every other field 0, the result is 1 * 37 = 37. With
            // n1 = 37 and every other field 0, the result is also 37. These two unequal values
            // therefore collide, and a hashed collection falls back on Equals to tell them apart.
            // Swapping the values of two fields changes the result, because each field has a
            // different multiplier.
            return
                  n1.GetHashCode()                   + 
                  n2.GetHashCode() * (System.Int32)37   +
                  n3.GetHashCode() * (System.Int32)59   +
                  n4.GetHashCode() * (System.Int32)79   +
                  n5.GetHashCode() * (System.Int32)103   +
                  n6.GetHashCode() * (System.Int32)131   +
                  n7.GetHashCode() * (System.Int32)157   +
                  n8.GetHashCode() * (System.Int32)181   +
                  n9.GetHashCode() * (System.Int32)211   +
                  n10.GetHashCode() * (System.Int32)239   +
                  n11.GetHashCode() * (System.Int32)269   +
                  n12.GetHashCode() * (System.Int32)293   +
                  n13.GetHashCode() * (System.Int32)331   +
                  n14.GetHashCode() * (System.Int32)359   +
                  n15.GetHashCode() * (System.Int32)389   +
                  n16.GetHashCode() * (System.Int32)421   +
                  n17.GetHashCode() * (System.Int32)449   +
                  n18.GetHashCode() * (System.Int32)479   +
                  n19.GetHashCode() * (System.Int32)509   +
                  n20.GetHashCode() * (System.Int32)557   +
                  n21.GetHashCode() * (System.Int32)587   +
                  n22.GetHashCode() * (System.Int32)613   +
                  n23.GetHashCode() * (System.Int32)643   +
                  n24.GetHashCode() * (System.Int32)673   +
                  n25.GetHashCode() * (System.Int32)709   +
                  n26.GetHashCode() * (System.Int32)743   +
                  n27.GetHashCode() * (System.Int32)773   +
                  n28.GetHashCode() * (System.Int32)821   +
                  n29.GetHashCode() * (System.Int32)853   +
                  n30.GetHashCode() * (System.Int32)881   +
                  n31.GetHashCode() * (System.Int32)919   +
                  n32.GetHashCode() * (System.Int32)953   +
                  n33.GetHashCode() * (System.Int32)991   +
                  n34.GetHashCode() * (System.Int32)1021   +
                  n35.GetHashCode() * (System.Int32)1051   +
                  n36.GetHashCode() * (System.Int32)1091   +
                  n37.GetHashCode() * (System.Int32)1117   +
                  n38.GetHashCode() * (System.Int32)1163   +
                  n39.GetHashCode() * (System.Int32)1201   +
                  n40.GetHashCode() * (System.Int32)1231   +
                  n41.GetHashCode() * (System.Int32)1279   +
                  n42.GetHashCode() * (System.Int32)1301   +
                  n43.GetHashCode() * (System.Int32)1327   +
                  n44.GetHashCode() * (System.Int32)1399   +
                  n45.GetHashCode() * (System.Int32)1433   +
                  n46.GetHashCode() * (System.Int32)1459   +
                  n47.GetHashCode() * (System.Int32)1489   +
                  n48.GetHashCode() * (System.Int32)1531   +
                  n49.GetHashCode() * (System.Int32)1567   +
                  n50.GetHashCode() * (System.Int32)1601   +
                  n51.GetHashCode() * (System.Int32)1621   +
                  n52.GetHashCode() * (System.Int32)1667   +
                  n53.GetHashCode() * (System.Int32)1709   +
                  n54.GetHashCode() * (System.Int32)1747   +
                  n55.GetHashCode() * (System.Int32)1787   +
                  n56.GetHashCode() * (System.Int32)1831   +
                  n57.GetHashCode() * (System.Int32)1873   +
                  n58.GetHashCode() * (System.Int32)1907   +
                  n59.GetHashCode() * (System.Int32)1951   +
                  n60.GetHashCode() * (System.Int32)1997   +
                  n61.GetHashCode() * (System.Int32)2027   +
                  n62.GetHashCode() * (System.Int32)2069   +
                  n63.GetHashCode() * (System.Int32)2099   +
                  n64.GetHashCode() * (System.Int32)2137   +
                  n65.GetHashCode() * (System.Int32)2179   +
                  n66.GetHashCode() * (System.Int32)2237   +
                  n67.GetHashCode() * (System.Int32)2269   +
                  n68.GetHashCode() * (System.Int32)2297   +
                  n69.GetHashCode() * (System.Int32)2341   +
                  n70.GetHashCode() * (System.Int32)2377   +
                  n71.GetHashCode() * (System.Int32)2399
             ;
        } // end GetHashcode

        /// <summary>
        /// Compares two values lexicographically. It walks the fields from n1 to n71 and returns
        /// the first non-zero result from Int64.CompareTo, so an earlier field always outweighs
        /// every later one. For example, if this.n1 = 1 and other.n1 = 2, the result is negative
        /// whatever the other 70 fields hold. The comparison is signed, so a field of -1 sorts
        /// before 0. A negative result means this value sorts first, and a positive one means other
        /// does.
        /// </summary>
        public int CompareTo(group71f other)
        {
            // cmp holds the latest field comparison and is reused for every field, so no result
            // from an earlier field carries over once the method moves on.
            int cmp;
            // n1 is compared first because it is the most significant field. Any difference here
            // settles the whole ordering.
            cmp = n1.CompareTo( other.n1);
            // The early return is what makes the ordering lexicographic. Without it, later fields
            // would overwrite an earlier decision and the sort order would change.
            if (0 != cmp) { return cmp; }
            cmp = n2.CompareTo( other.n2);
            if (0 != cmp) { return cmp; }
            cmp = n3.CompareTo( other.n3);
            if (0 != cmp) { return cmp; }
            cmp = n4.CompareTo( other.n4);
            if (0 != cmp) { return cmp; }
            cmp = n5.CompareTo( other.n5);
            if (0 != cmp) { return cmp; }
            cmp = n6.CompareTo( other.n6);
            if (0 != cmp) { return cmp; }
            cmp = n7.CompareTo( other.n7);
            if (0 != cmp) { return cmp; }
            cmp = n8.CompareTo( other.n8);
            if (0 != cmp) { return cmp; }
            cmp = n9.CompareTo( other.n9);
            if (0 != cmp) { return cmp; }
            cmp = n10.CompareTo( other.n10);
            if (0 != cmp) { return cmp; }
            cmp = n11.CompareTo( other.n11);
            if (0 != cmp) { return cmp; }
            cmp = n12.CompareTo( other.n12);
            if (0 != cmp) { return cmp; }
            cmp = n13.CompareTo( other.n13);
            if (0 != cmp) { return cmp; }
            cmp = n14.CompareTo( other.n14);
            if (0 != cmp) { return cmp; }
            cmp = n15.CompareTo( other.n15);
            if (0 != cmp) { return cmp; }
            cmp = n16.CompareTo( other.n16);
            if (0 != cmp) { return cmp; }
            cmp = n17.CompareTo( other.n17);
            if (0 != cmp) { return cmp; }
            cmp = n18.CompareTo( other.n18);
            if (0 != cmp) { return cmp; }
            cmp = n19.CompareTo( other.n19);
            if (0 != cmp) { return cmp; }
            // By this point n1 through n19 have all compared equal. For example, two values that
            // share their first 19 fields but have n20 of 5 and 9 return a negative result here.
            cmp = n20.CompareTo( other.n20);
            if (0 != cmp) { return cmp; }
            cmp = n21.CompareTo( other.n21);
            if (0 != cmp) { return cmp; }
            cmp = n22.CompareTo( other.n22);
            if (0 != cmp) { return cmp; }
            cmp = n23.CompareTo( other.n23);
            if (0 != cmp) { return cmp; }
            cmp = n24.CompareTo( other.n24);
            if (0 != cmp) { return cmp; }
            cmp = n25.CompareTo( other.n25);
            if (0 != cmp) { return cmp; }
            cmp = n26.CompareTo( other.n26);
            if (0 != cmp) { return cmp; }
            cmp = n27.CompareTo( other.n27);
            if (0 != cmp) { return cmp; }
            cmp = n28.CompareTo( other.n28);
            if (0 != cmp) { return cmp; }
            cmp = n29.CompareTo( other.n29);
            if (0 != cmp) { return cmp; }
            cmp = n30.CompareTo( other.n30);
            if (0 != cmp) { return cmp; }
            cmp = n31.CompareTo( other.n31);
            if (0 != cmp) { return cmp; }
            cmp = n32.CompareTo( other.n32);
            if (0 != cmp) { return cmp; }
            cmp = n33.CompareTo( other.n33);
            if (0 != cmp) { return cmp; }
            cmp = n34.CompareTo( other.n34);
            if (0 != cmp) { return cmp; }
            cmp = n35.CompareTo( other.n35);
            if (0 != cmp) { return cmp; }
            cmp = n36.CompareTo( other.n36);
            if (0 != cmp) { return cmp; }
            cmp = n37.CompareTo( other.n37);
            if (0 != cmp) { return cmp; }
            cmp = n38.CompareTo( other.n38);
            if (0 != cmp) { return cmp; }
            cmp = n39.CompareTo( other.n39);
            if (0 != cmp) { return cmp; }
            // As with every step, this field is reached only when all earlier fields are equal.
            // Reordering these steps would change how values sort, though equality would stay the
            // same.
            cmp = n40.CompareTo( other.n40);
            if (0 != cmp) { return cmp; }
            cmp = n41.CompareTo( other.n41);
            if (0 != cmp) { return cmp; }
            cmp = n42.CompareTo( other.n42);
            if (0 != cmp) { return cmp; }
            cmp = n43.CompareTo( other.n43);
            if (0 != cmp) { return cmp; }
            cmp = n44.CompareTo( other.n44);
            if (0 != cmp) { return cmp; }
            cmp = n45.CompareTo( other.n45);
            if (0 != cmp) { return cmp; }
            cmp = n46.CompareTo( other.n46);
            if (0 != cmp) { return cmp; }
            cmp = n47.CompareTo( other.n47);
            if (0 != cmp) { return cmp; }
            cmp = n48.CompareTo( other.n48);
            if (0 != cmp) { return cmp; }
            cmp = n49.CompareTo( other.n49);
            if (0 != cmp) { return cmp; }
            cmp = n50.CompareTo( other.n50);
            if (0 != cmp) { return cmp; }
            cmp = n51.CompareTo( other.n51);
            if (0 != cmp) { return cmp; }
            cmp = n52.CompareTo( other.n52);
            if (0 != cmp) { return cmp; }
            cmp = n53.CompareTo( other.n53);
            if (0 != cmp) { return cmp; }
            cmp = n54.CompareTo( other.n54);
            if (0 != cmp) { return cmp; }
            cmp = n55.CompareTo( other.n55);
            if (0 != cmp) { return cmp; }
            cmp = n56.CompareTo( other.n56);
            if (0 != cmp) { return cmp; }
            cmp = n57.CompareTo( other.n57);
            if (0 != cmp) { return cmp; }
            cmp = n58.CompareTo( other.n58);
            if (0 != cmp) { return cmp; }
            cmp = n59.CompareTo( other.n59);
            if (0 != cmp) { return cmp; }
            // Values that agree on n1 through n59 are ordered by n60 here. Fields from n61 onward
            // are only read if this one is also equal.
            cmp = n60.CompareTo( other.n60);
            if (0 != cmp) { return cmp; }
            cmp = n61.CompareTo( other.n61);
            if (0 != cmp) { return cmp; }
            cmp = n62.CompareTo( other.n62);
            if (0 != cmp) { return cmp; }
            cmp = n63.CompareTo( other.n63);
            if (0 != cmp) { return cmp; }
            cmp = n64.CompareTo( other.n64);
            if (0 != cmp) { return cmp; }
            cmp = n65.CompareTo( other.n65);
            if (0 != cmp) { return cmp; }
            cmp = n66.CompareTo( other.n66);
            if (0 != cmp) { return cmp; }
            cmp = n67.CompareTo( other.n67);
            if (0 != cmp) { return cmp; }
            cmp = n68.CompareTo( other.n68);
            if (0 != cmp) { return cmp; }
            cmp = n69.CompareTo( other.n69);
            if (0 != cmp) { return cmp; }
            // n70 is the last field that gets the early-return check. An equal result here leaves
            // only n71 to decide.
            cmp = n70.CompareTo( other.n70);
            if (0 != cmp) { return cmp; }
            // The last field's result is returned directly. The method returns zero only when all
            // 71 fields match, the same condition as Equals, so sorted collections and hashed
            // collections treat the same pairs as duplicates.
            return n71.CompareTo( other.n71);
        } // end of CompareTo

    } // end of struct group71f

} // end of namespace
