/*
 * A value type that holds a fixed tuple of 89 signed 64-bit integers and lets them be used as one
 * key for equality tests, hashing and sorting. The constructor fills the fields in positional
 * order. Equality and the == and != operators compare the fields one by one. GetHashCode mixes the
 * fields' hashes with weights that differ by position. CompareTo orders two values field by field
 * from n1 to n89, so two values compare as zero exactly when they are equal.
 */
using System;

namespace irdb
{
    /// <summary>
    /// Being a struct, each assignment, argument pass or return copies all 89 fields, 712 bytes of
    /// data. default(group89f) has every field set to zero and equals a value built with 89 zero
    /// arguments. IEquatable and IComparable let generic collections and sorts use the typed Equals
    /// and CompareTo below without boxing.
    /// </summary>
    public struct group89f:IEquatable<group89f>,IComparable<group89f>
    {
        /// <summary>
        /// The most significant field for ordering, since CompareTo checks it first. It is also the
        /// only field whose hash is added to GetHashCode's sum without a multiplier. The fields are
        /// public and writable, so any code holding a copy can change them directly.
        /// </summary>
        public System.Int64 n1;
        /// <summary>
        /// Second in ordering priority; its hash is weighted by 37. The fields after it follow the
        /// same pattern, each carrying a larger multiplier in GetHashCode and a lower priority in
        /// CompareTo.
        /// </summary>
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
        public System.Int64 n71;
        public System.Int64 n72;
        public System.Int64 n73;
        public System.Int64 n74;
        public System.Int64 n75;
        public System.Int64 n76;
        public System.Int64 n77;
        public System.Int64 n78;
        public System.Int64 n79;
        public System.Int64 n80;
        public System.Int64 n81;
        public System.Int64 n82;
        public System.Int64 n83;
        public System.Int64 n84;
        public System.Int64 n85;
        public System.Int64 n86;
        public System.Int64 n87;
        public System.Int64 n88;
        /// <summary>
        /// The least significant field: CompareTo reads it only when n1 through n88 are all equal.
        /// In the hash sum it carries the largest weight, 3163.
        /// </summary>
        public System.Int64 n89;
        /// <summary>
        /// Every argument is required and is stored positionally, so pK goes to nK. Passing two
        /// arguments in swapped order gives a value that is not equal to the intended one. It also
        /// sorts differently, because position decides the priority in CompareTo.
        /// </summary>
        public group89f(System.Int64 p1, System.Int64 p2, System.Int64 p3, System.Int64 p4, System.Int64 p5, System.Int64 p6, System.Int64 p7, System.Int64 p8, System.Int64 p9, System.Int64 p10, System.Int64 p11, System.Int64 p12, System.Int64 p13, System.Int64 p14, System.Int64 p15, System.Int64 p16, System.Int64 p17, System.Int64 p18, System.Int64 p19, System.Int64 p20, System.Int64 p21, System.Int64 p22, System.Int64 p23, System.Int64 p24, System.Int64 p25, System.Int64 p26, System.Int64 p27, System.Int64 p28, System.Int64 p29, System.Int64 p30, System.Int64 p31, System.Int64 p32, System.Int64 p33, System.Int64 p34, System.Int64 p35, System.Int64 p36, System.Int64 p37, System.Int64 p38, System.Int64 p39, System.Int64 p40, System.Int64 p41, System.Int64 p42, System.Int64 p43, System.Int64 p44, System.Int64 p45, System.Int64 p46, System.Int64 p47, System.Int64 p48, System.Int64 p49, System.Int64 p50, System.Int64 p51, System.Int64 p52, System.Int64 p53, System.Int64 p54, System.Int64 p55, System.Int64 p56, System.Int64 p57, System.Int64 p58, System.Int64 p59, System.Int64 p60, System.Int64 p61, System.Int64 p62, System.Int64 p63, System.Int64 p64, System.Int64 p65, System.Int64 p66, System.Int64 p67, System.Int64 p68, System.Int64 p69, System.Int64 p70, System.Int64 p71, System.Int64 p72, System.Int64 p73, System.Int64 p74, System.Int64 p75, System.Int64 p76, System.Int64 p77, System.Int64 p78, System.Int64 p79, System.Int64 p80, System.Int64 p81, System.Int64 p82, System.Int64 p83, System.Int64 p84, System.Int64 p85, System.Int64 p86, System.Int64 p87, System.Int64 p88, System.Int64 p89)
        {
            // A struct constructor must assign every field before it returns. These 89 assignments
            // therefore each need to stay if the field list changes, or the compiler will reject
            // the constructor.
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
            this.n71 = p71;
            this.n72 = p72;
            this.n73 = p73;
            this.n74 = p74;
            this.n75 = p75;
            this.n76 = p76;
            this.n77 = p77;
            this.n78 = p78;
            this.n79 = p79;
            this.n80 = p80;
            this.n81 = p81;
            this.n82 = p82;
            this.n83 = p83;
            this.n84 = p84;
            this.n85 = p85;
            this.n86 = p86;
            this.n87 = p87;
            this.n88 = p88;
            this.n89 = p89;
        }
    /// <summary>
    /// Handles untyped callers such as non-generic collections or object.Equals. A group89f
    /// argument arrives here boxed and is unboxed before the field comparison.
    /// </summary>
    public    override bool Equals(object that)
        {
            // The is-test is false for null and for any other type, including a boxed Int64, so
            // those inputs return false instead of throwing at the cast below.
            if (!(that is group89f)) { return false; }
            // The cast unboxes a copy of the argument, and the call resolves to the typed overload
            // below rather than recursing into this method.
            return Equals((group89f)that);
        }
    /// <summary>
    /// Equal means all 89 pairs of fields match. The &amp;&amp; chain stops at the first mismatch,
    /// so values that differ in n1 cost one comparison. Identical values cost all 89.
    /// </summary>
    public    bool Equals(group89f that)
        {
            // Field order here does not affect the result, only how soon the chain stops. The rule
            // that keeps Equals, GetHashCode and CompareTo consistent is that each one reads all
            // 89 fields.
            return n1 == that.n1&& n2 == that.n2&& n3 == that.n3&& n4 == that.n4&& n5 == that.n5&& n6 == that.n6&& n7 == that.n7&& n8 == that.n8&& n9 == that.n9&& n10 == that.n10&& n11 == that.n11&& n12 == that.n12&& n13 == that.n13&& n14 == that.n14&& n15 == that.n15&& n16 == that.n16&& n17 == that.n17&& n18 == that.n18&& n19 == that.n19&& n20 == that.n20&& n21 == that.n21&& n22 == that.n22&& n23 == that.n23&& n24 == that.n24&& n25 == that.n25&& n26 == that.n26&& n27 == that.n27&& n28 == that.n28&& n29 == that.n29&& n30 == that.n30&& n31 == that.n31&& n32 == that.n32&& n33 == that.n33&& n34 == that.n34&& n35 == that.n35&& n36 == that.n36&& n37 == that.n37&& n38 == that.n38&& n39 == that.n39&& n40 == that.n40&& n41 == that.n41&& n42 == that.n42&& n43 == that.n43&& n44 == that.n44&& n45 == that.n45&& n46 == that.n46&& n47 == that.n47&& n48 == that.n48&& n49 == that.n49&& n50 == that.n50&& n51 == that.n51&& n52 == that.n52&& n53 == that.n53&& n54 == that.n54&& n55 == that.n55&& n56 == that.n56&& n57 == that.n57&& n58 == that.n58&& n59 == that.n59&& n60 == that.n60&& n61 == that.n61&& n62 == that.n62&& n63 == that.n63&& n64 == that.n64&& n65 == that.n65&& n66 == that.n66&& n67 == that.n67&& n68 == that.n68&& n69 == that.n69&& n70 == that.n70&& n71 == that.n71&& n72 == that.n72&& n73 == that.n73&& n74 == that.n74&& n75 == that.n75&& n76 == that.n76&& n77 == that.n77&& n78 == that.n78&& n79 == that.n79&& n80 == that.n80&& n81 == that.n81&& n82 == that.n82&& n83 == that.n83&& n84 == that.n84&& n85 == that.n85&& n86 == that.n86&& n87 == that.n87&& n88 == that.n88&& n89 == that.n89;
        }
    /// <summary>
    /// Both operands are passed by value, so the operator compares copies. As a struct operator it
    /// has no null case to handle.
    /// </summary>
    public    static bool operator ==(group89f lhs,group89f rhs)
        {
            // Delegates to the typed Equals, so == and Equals cannot disagree.
            return lhs.Equals(rhs);
        }
    /// <summary>
    /// Defined as the exact negation of Equals, so for any pair exactly one of == and != is true.
    /// </summary>
    public    static bool operator !=(group89f lhs,group89f rhs)
        {
            // Negating the same typed Equals keeps != consistent with == when the field list
            // changes.
            return !lhs.Equals(rhs);
        }
    /// <summary>
    /// Built only from the fields that Equals compares, so equal values always hash equally.
    /// Unequal values can still collide. For example, if n1's hash is 37 in one value and 0 in
    /// another, while n2's hash is 0 in the first and 1 in the second, both sums come to 37 when
    /// every other field hash is the same.
    /// </summary>
    public    override int GetHashCode()
        {
            // Each field's int hash is multiplied by a weight that grows with the field index,
            // then everything is summed as int. In C#'s default unchecked context, products and
            // sums that exceed the int range wrap around instead of throwing. Because the weights
            // differ, moving a value from one field to another usually changes the result.
            return n1.GetHashCode()+n2.GetHashCode()*37+n3.GetHashCode()*59+n4.GetHashCode()*79+n5.GetHashCode()*103+n6.GetHashCode()*131+n7.GetHashCode()*157+n8.GetHashCode()*181+n9.GetHashCode()*211+n10.GetHashCode()*239+n11.GetHashCode()*269+n12.GetHashCode()*293+n13.GetHashCode()*331+n14.GetHashCode()*359+n15.GetHashCode()*389+n16.GetHashCode()*421+n17.GetHashCode()*449+n18.GetHashCode()*479+n19.GetHashCode()*509+n20.GetHashCode()*557+n21.GetHashCode()*587+n22.GetHashCode()*613+n23.GetHashCode()*643+n24.GetHashCode()*673+n25.GetHashCode()*709+n26.GetHashCode()*743+n27.GetHashCode()*773+n28.GetHashCode()*821+n29.GetHashCode()*853+n30.GetHashCode()*881+n31.GetHashCode()*919+n32.GetHashCode()*953+n33.GetHashCode()*991+n34.GetHashCode()*1021+n35.GetHashCode()*1051+n36.GetHashCode()*1091+n37.GetHashCode()*1117+n38.GetHashCode()*1163+n39.GetHashCode()*1201+n40.GetHashCode()*1231+n41.GetHashCode()*1279+n42.GetHashCode()*1301+n43.GetHashCode()*1327+n44.GetHashCode()*1399+n45.GetHashCode()*1433+n46.GetHashCode()*1459+n47.GetHashCode()*1489+n48.GetHashCode()*1531+n49.GetHashCode()*1567+n50.GetHashCode()*1601+n51.GetHashCode()*1621+n52.GetHashCode()*1667+n53.GetHashCode()*1709+n54.GetHashCode()*1747+n55.GetHashCode()*1787+n56.GetHashCode()*1831+n57.GetHashCode()*1873+n58.GetHashCode()*1907+n59.GetHashCode()*1951+n60.GetHashCode()*1997+n61.GetHashCode()*2027+n62.GetHashCode()*2069+n63.GetHashCode()*2099+n64.GetHashCode()*2137+n65.GetHashCode()*2179+n66.GetHashCode()*2237+n67.GetHashCode()*2269+n68.GetHashCode()*2297+n69.GetHashCode()*2341+n70.GetHashCode()*2377+n71.GetHashCode()*2399+n72.GetHashCode()*2441+n73.GetHashCode()*2477+n74.GetHashCode()*2543+n75.GetHashCode()*2591+n76.GetHashCode()*2633+n77.GetHashCode()*2671+n78.GetHashCode()*2693+n79.GetHashCode()*2719+n80.GetHashCode()*2753+n81.GetHashCode()*2797+n82.GetHashCode()*2837+n83.GetHashCode()*2879+n84.GetHashCode()*2917+n85.GetHashCode()*2963+n86.GetHashCode()*3011+n87.GetHashCode()*3049+n88.GetHashCode()*3089+n89.GetHashCode()*3163;
        }
        /// <summary>
        /// Orders values lexicographically by field: the first field that differs, in order n1, n2
        /// and so on, decides the result. It returns zero only when all 89 fields match, which is
        /// the same condition Equals tests. That keeps sorted collections and hash-based
        /// collections in agreement about duplicates.
        /// </summary>
        public int CompareTo(group89f other)
        {
            // Holds the result of the latest field comparison. Once it is nonzero, no deeper block
            // is entered, so it keeps that first deciding result until the final return.
            int a;
            // Int64.CompareTo yields a negative number, zero or a positive number for less, equal
            // or greater. It compares signed values, so a field holding -1 sorts before one
            // holding 0.
            a = n1.CompareTo(other.n1);
            // Each nested block is entered only while every earlier field has tied. For example,
            // if two values both have n1 = 5 but n2 is 3 in one and 7 in the other, this test
            // passes, the n2 comparison makes a negative, and every later if fails. Fields n3
            // through n89 are never read, and that negative result is what the method returns.
            if(a == 0)
            {
                // Reached only when the n1 fields are equal; each later level repeats this step
                // for the next field.
                a = n2.CompareTo(other.n2);
            if(a == 0)
            {
                a = n3.CompareTo(other.n3);
            if(a == 0)
            {
                a = n4.CompareTo(other.n4);
            if(a == 0)
            {
                a = n5.CompareTo(other.n5);
            if(a == 0)
            {
                a = n6.CompareTo(other.n6);
            if(a == 0)
            {
                a = n7.CompareTo(other.n7);
            if(a == 0)
            {
                a = n8.CompareTo(other.n8);
            if(a == 0)
            {
                a = n9.CompareTo(other.n9);
            if(a == 0)
            {
                a = n10.CompareTo(other.n10);
            if(a == 0)
            {
                a = n11.CompareTo(other.n11);
            if(a == 0)
            {
                a = n12.CompareTo(other.n12);
            if(a == 0)
            {
                a = n13.CompareTo(other.n13);
            if(a == 0)
            {
                a = n14.CompareTo(other.n14);
            if(a == 0)
            {
                a = n15.CompareTo(other.n15);
            if(a == 0)
            {
                a = n16.CompareTo(other.n16);
            if(a == 0)
            {
                a = n17.CompareTo(other.n17);
            if(a == 0)
            {
                a = n18.CompareTo(other.n18);
            if(a == 0)
            {
                a = n19.CompareTo(other.n19);
            if(a == 0)
            {
                a = n20.CompareTo(other.n20);
            if(a == 0)
            {
                a = n21.CompareTo(other.n21);
            if(a == 0)
            {
                a = n22.CompareTo(other.n22);
            if(a == 0)
            {
                a = n23.CompareTo(other.n23);
            if(a == 0)
            {
                a = n24.CompareTo(other.n24);
            if(a == 0)
            {
                a = n25.CompareTo(other.n25);
            if(a == 0)
            {
                a = n26.CompareTo(other.n26);
            if(a == 0)
            {
                a = n27.CompareTo(other.n27);
            if(a == 0)
            {
                a = n28.CompareTo(other.n28);
            if(a == 0)
            {
                a = n29.CompareTo(other.n29);
            if(a == 0)
            {
                a = n30.CompareTo(other.n30);
            if(a == 0)
            {
                a = n31.CompareTo(other.n31);
            if(a == 0)
            {
                a = n32.CompareTo(other.n32);
            if(a == 0)
            {
                a = n33.CompareTo(other.n33);
            if(a == 0)
            {
                a = n34.CompareTo(other.n34);
            if(a == 0)
            {
                a = n35.CompareTo(other.n35);
            if(a == 0)
            {
                a = n36.CompareTo(other.n36);
            if(a == 0)
            {
                a = n37.CompareTo(other.n37);
            if(a == 0)
            {
                a = n38.CompareTo(other.n38);
            if(a == 0)
            {
                a = n39.CompareTo(other.n39);
            if(a == 0)
            {
                a = n40.CompareTo(other.n40);
            if(a == 0)
            {
                a = n41.CompareTo(other.n41);
            if(a == 0)
            {
                a = n42.CompareTo(other.n42);
            if(a == 0)
            {
                a = n43.CompareTo(other.n43);
            if(a == 0)
            {
                a = n44.CompareTo(other.n44);
            if(a == 0)
            {
                a = n45.CompareTo(other.n45);
            if(a == 0)
            {
                a = n46.CompareTo(other.n46);
            if(a == 0)
            {
                a = n47.CompareTo(other.n47);
            if(a == 0)
            {
                a = n48.CompareTo(other.n48);
            if(a == 0)
            {
                a = n49.CompareTo(other.n49);
            if(a == 0)
            {
                a = n50.CompareTo(other.n50);
            if(a == 0)
            {
                a = n51.CompareTo(other.n51);
            if(a == 0)
            {
                a = n52.CompareTo(other.n52);
            if(a == 0)
            {
                a = n53.CompareTo(other.n53);
            if(a == 0)
            {
                a = n54.CompareTo(other.n54);
            if(a == 0)
            {
                a = n55.CompareTo(other.n55);
            if(a == 0)
            {
                a = n56.CompareTo(other.n56);
            if(a == 0)
            {
                a = n57.CompareTo(other.n57);
            if(a == 0)
            {
                a = n58.CompareTo(other.n58);
            if(a == 0)
            {
                a = n59.CompareTo(other.n59);
            if(a == 0)
            {
                a = n60.CompareTo(other.n60);
            if(a == 0)
            {
                a = n61.CompareTo(other.n61);
            if(a == 0)
            {
                a = n62.CompareTo(other.n62);
            if(a == 0)
            {
                a = n63.CompareTo(other.n63);
            if(a == 0)
            {
                a = n64.CompareTo(other.n64);
            if(a == 0)
            {
                a = n65.CompareTo(other.n65);
            if(a == 0)
            {
                a = n66.CompareTo(other.n66);
            if(a == 0)
            {
                a = n67.CompareTo(other.n67);
            if(a == 0)
            {
                a = n68.CompareTo(other.n68);
            if(a == 0)
            {
                a = n69.CompareTo(other.n69);
            if(a == 0)
            {
                a = n70.CompareTo(other.n70);
            if(a == 0)
            {
                a = n71.CompareTo(other.n71);
            if(a == 0)
            {
                a = n72.CompareTo(other.n72);
            if(a == 0)
            {
                a = n73.CompareTo(other.n73);
            if(a == 0)
            {
                a = n74.CompareTo(other.n74);
            if(a == 0)
            {
                a = n75.CompareTo(other.n75);
            if(a == 0)
            {
                a = n76.CompareTo(other.n76);
            if(a == 0)
            {
                a = n77.CompareTo(other.n77);
            if(a == 0)
            {
                a = n78.CompareTo(other.n78);
            if(a == 0)
            {
                a = n79.CompareTo(other.n79);
            if(a == 0)
            {
                a = n80.CompareTo(other.n80);
            if(a == 0)
            {
                a = n81.CompareTo(other.n81);
            if(a == 0)
            {
                a = n82.CompareTo(other.n82);
            if(a == 0)
            {
                a = n83.CompareTo(other.n83);
            if(a == 0)
            {
                a = n84.CompareTo(other.n84);
            if(a == 0)
            {
                a = n85.CompareTo(other.n85);
            if(a == 0)
            {
                a = n86.CompareTo(other.n86);
            if(a == 0)
            {
                a = n87.CompareTo(other.n87);
            if(a == 0)
            {
                a = n88.CompareTo(other.n88);
                // Reaching this test means n1 through n87 all tied and n88 has just been compared.
                // Only a tie on n88 lets n89 decide.
                if(a == 0)
                {
                    // The one early return: with the first 88 fields equal, the n89 comparison is
                    // the whole answer, including zero when the two values are equal in every
                    // field.
                    return n89.CompareTo(other.n89);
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
            // Reached when some field from n1 to n88 differed. The value in a is that field's
            // nonzero comparison result, since none of the deeper blocks ran to overwrite it.
            return a;
        }
    }
}
