/*
 * Defines a value type that holds a fixed tuple of 84 signed 64-bit integers and gives it value
 * equality, a hash code and a total ordering, which lets it serve as a key in hashed or sorted
 * collections. The object Equals overload and the == and != operators all pass through the typed
 * Equals, which compares every field. GetHashCode folds all 84 fields into one int with a fixed
 * weight per position. CompareTo orders values field by field from n1 to n84. These agree with one
 * another: values that are equal compare as 0 and hash alike, and no call order is needed because
 * the struct keeps no state beyond its fields.
 */
using System;

namespace irdb
{
    /// <summary>
    /// All 84 fields are public and writable, so any holder can change a value in place. As a
    /// struct of 84 longs it carries 672 bytes of field data, and every pass by value copies all of
    /// it, including the parameters of Equals, CompareTo and both operators.
    /// </summary>
    public struct group84f : IEquatable<group84f>, IComparable<group84f>
    {
        /// <summary>
        /// n1 is the most significant field for CompareTo and is the one hashed with weight 1; each
        /// later field weighs less in ordering and carries a larger hash multiplier.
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
        public long n56;
        public long n57;
        public long n58;
        public long n59;
        public long n60;
        public long n61;
        public long n62;
        public long n63;
        public long n64;
        public long n65;
        public long n66;
        public long n67;
        public long n68;
        public long n69;
        public long n70;
        public long n71;
        public long n72;
        public long n73;
        public long n74;
        public long n75;
        public long n76;
        public long n77;
        public long n78;
        public long n79;
        public long n80;
        public long n81;
        public long n82;
        public long n83;
        /// <summary>
        /// n84 is compared last, so it decides order only when n1 through n83 all tie, and it
        /// carries the largest hash multiplier, 2917.
        /// </summary>
        public long n84;

        /// <summary>
        /// Assigns each parameter pK to the field nK in the same position, with no checks, since
        /// every long is accepted. The implicit parameterless struct value still exists and has all
        /// fields zero, which equals any value built here from 84 zero arguments.
        /// </summary>
        public group84f(long p1,long p2, long p3, long p4, long p5, long p6, long p7, long p8, long p9, long p10, long p11, long p12, long p13, long p14, long p15, long p16, long p17, long p18, long p19, long p20, long p21, long p22, long p23, long p24, long p25, long p26, long p27, long p28, long p29, long p30, long p31, long p32, long p33, long p34, long p35, long p36, long p37, long p38, long p39, long p40, long p41, long p42, long p43, long p44, long p45, long p46, long p47, long p48, long p49, long p50, long p51, long p52, long p53, long p54, long p55, long p56, long p57, long p58, long p59, long p60, long p61, long p62, long p63, long p64, long p65, long p66, long p67, long p68, long p69, long p70, long p71, long p72, long p73, long p74, long p75, long p76, long p77, long p78, long p79, long p80, long p81, long p82, long p83, long p84)
        {
            // The order of these assignments does not matter, because each one writes a distinct
            // field from a distinct parameter.
            n1=p1;
            n2=p2;
            n3=p3;
            n4=p4;
            n5=p5;
            n6=p6;
            n7=p7;
            n8=p8;
            n9=p9;
            n10=p10;
            n11=p11;
            n12=p12;
            n13=p13;
            n14=p14;
            n15=p15;
            n16=p16;
            n17=p17;
            n18=p18;
            n19=p19;
            n20=p20;
            n21=p21;
            n22=p22;
            n23=p23;
            n24=p24;
            n25=p25;
            n26=p26;
            n27=p27;
            n28=p28;
            n29=p29;
            n30=p30;
            n31=p31;
            n32=p32;
            n33=p33;
            n34=p34;
            n35=p35;
            n36=p36;
            n37=p37;
            n38=p38;
            n39=p39;
            n40=p40;
            n41=p41;
            n42=p42;
            n43=p43;
            n44=p44;
            n45=p45;
            n46=p46;
            n47=p47;
            n48=p48;
            n49=p49;
            n50=p50;
            n51=p51;
            n52=p52;
            n53=p53;
            n54=p54;
            n55=p55;
            n56=p56;
            n57=p57;
            n58=p58;
            n59=p59;
            n60=p60;
            n61=p61;
            n62=p62;
            n63=p63;
            n64=p64;
            n65=p65;
            n66=p66;
            n67=p67;
            n68=p68;
            n69=p69;
            n70=p70;
            n71=p71;
            n72=p72;
            n73=p73;
            n74=p74;
            n75=p75;
            n76=p76;
            n77=p77;
            n78=p78;
            n79=p79;
            n80=p80;
            n81=p81;
            n82=p82;
            n83=p83;
            n84=p84;

        }

        /// <summary>
        /// Returns false for null and for any object that is not a boxed group84f, since the type
        /// test fails for both. Otherwise it unboxes the argument and defers to the typed overload,
        /// so both overloads always give the same answer for the same contents.
        /// </summary>
        public override bool Equals(object that)
        {
            if(!(that is group84f))
            {
                return false;
            }
            // The cast unboxes a copy, and the typed Equals compares against that copy rather than
            // the boxed object itself.
            return Equals((group84f)that);
        }

        /// <summary>
        /// Compares all 84 fields pairwise and is true only when every pair matches. The &amp;&amp;
        /// chain stops at the first mismatch, so values that differ in n1 are rejected after one
        /// comparison, while equal values always cost all 84. Example: two values identical except
        /// n84 = 1 versus n84 = 2 evaluate 83 true comparisons before returning false.
        /// </summary>
        public bool Equals(group84f that)
        {
            return (this.n1 == that.n1 && this.n2 == that.n2 && this.n3 == that.n3 && this.n4 == that.n4 && this.n5 == that.n5 && this.n6 == that.n6 && this.n7 == that.n7 && this.n8 == that.n8 && this.n9 == that.n9 && this.n10 == that.n10 && this.n11 == that.n11 && this.n12 == that.n12 && this.n13 == that.n13 && this.n14 == that.n14 && this.n15 == that.n15 && this.n16 == that.n16 && this.n17 == that.n17 && this.n18 == that.n18 && this.n19 == that.n19 && this.n20 == that.n20 && this.n21 == that.n21 && this.n22 == that.n22 && this.n23 == that.n23 && this.n24 == that.n24 && this.n25 == that.n25 && this.n26 == that.n26 && this.n27 == that.n27 && this.n28 == that.n28 && this.n29 == that.n29 && this.n30 == that.n30 && this.n31 == that.n31 && this.n32 == that.n32 && this.n33 == that.n33 && this.n34 == that.n34 && this.n35 == that.n35 && this.n36 == that.n36 && this.n37 == that.n37 && this.n38 == that.n38 && this.n39 == that.n39 && this.n40 == that.n40 && this.n41 == that.n41 && this.n42 == that.n42 && this.n43 == that.n43 && this.n44 == that.n44 && this.n45 == that.n45 && this.n46 == that.n46 && this.n47 == that.n47 && this.n48 == that.n48 && this.n49 == that.n49 && this.n50 == that.n50 && this.n51 == that.n51 && this.n52 == that.n52 && this.n53 == that.n53 && this.n54 == that.n54 && this.n55 == that.n55 && this.n56 == that.n56 && this.n57 == that.n57 && this.n58 == that.n58 && this.n59 == that.n59 && this.n60 == that.n60 && this.n61 == that.n61 && this.n62 == that.n62 && this.n63 == that.n63 && this.n64 == that.n64 && this.n65 == that.n65 && this.n66 == that.n66 && this.n67 == that.n67 && this.n68 == that.n68 && this.n69 == that.n69 && this.n70 == that.n70 && this.n71 == that.n71 && this.n72 == that.n72 && this.n73 == that.n73 && this.n74 == that.n74 && this.n75 == that.n75 && this.n76 == that.n76 && this.n77 == that.n77 && this.n78 == that.n78 && this.n79 == that.n79 && this.n80 == that.n80 && this.n81 == that.n81 && this.n82 == that.n82 && this.n83 == that.n83 && this.n84 == that.n84);
        }

        /// <summary>
        /// Delegates to the typed Equals, so == agrees with Equals and with CompareTo returning 0;
        /// both operands arrive as copies.
        /// </summary>
        public static bool operator ==(group84f lhs, group84f rhs)
        {
            return lhs.Equals(rhs);
        }
        /// <summary>
        /// Defined as the exact negation of Equals, so a != b is true precisely when at least one
        /// field differs; C# requires this operator whenever == is declared.
        /// </summary>
        public static bool operator !=(group84f lhs, group84f rhs)
        {
            return !lhs.Equals(rhs);
        }

        /// <summary>
        /// Multiplies each field's long hash by a fixed weight, 1 for n1 and then increasing primes
        /// up to 2917 for n84, and adds the products into an int. A long between 0 and int.MaxValue
        /// hashes to itself, so n1 = 1 and n2 = 1 with the rest zero gives 1 + 37 = 38. Equal
        /// values always produce equal hashes, but distinct values can collide: n1 = 37 with all
        /// else 0 gives 37, and n2 = 1 with all else 0 gives 1 * 37 = 37 as well.
        /// </summary>
        public override int GetHashCode()
        {
            // Each product and the running sum are int arithmetic. Large field hashes times these
            // weights exceed the int range and, under the default unchecked context, wrap around
            // rather than throw.
            return n1.GetHashCode() + n2.GetHashCode()*37 + n3.GetHashCode()*59 + n4.GetHashCode()*79 + n5.GetHashCode()*103 + n6.GetHashCode()*131 + n7.GetHashCode()*157 + n8.GetHashCode()*181 + n9.GetHashCode()*211 + n10.GetHashCode()*239 + n11.GetHashCode()*269 + n12.GetHashCode()*293 + n13.GetHashCode()*331 + n14.GetHashCode()*359 + n15.GetHashCode()*389 + n16.GetHashCode()*421 + n17.GetHashCode()*449 + n18.GetHashCode()*479 + n19.GetHashCode()*509 + n20.GetHashCode()*557 + n21.GetHashCode()*587 + n22.GetHashCode()*613 + n23.GetHashCode()*643 + n24.GetHashCode()*673 + n25.GetHashCode()*709 + n26.GetHashCode()*743 + n27.GetHashCode()*773 + n28.GetHashCode()*821 + n29.GetHashCode()*853 + n30.GetHashCode()*881 + n31.GetHashCode()*919 + n32.GetHashCode()*953 + n33.GetHashCode()*991 + n34.GetHashCode()*1021 + n35.GetHashCode()*1051 + n36.GetHashCode()*1091 + n37.GetHashCode()*1117 + n38.GetHashCode()*1163 + n39.GetHashCode()*1201 + n40.GetHashCode()*1231 + n41.GetHashCode()*1279 + n42.GetHashCode()*1301 + n43.GetHashCode()*1327 + n44.GetHashCode()*1399 + n45.GetHashCode()*1433 + n46.GetHashCode()*1459 + n47.GetHashCode()*1489 + n48.GetHashCode()*1531 + n49.GetHashCode()*1567 + n50.GetHashCode()*1601 + n51.GetHashCode()*1621 + n52.GetHashCode()*1667 + n53.GetHashCode()*1709 + n54.GetHashCode()*1747 + n55.GetHashCode()*1787 + n56.GetHashCode()*1831 + n57.GetHashCode()*1873 + n58.GetHashCode()*1907 + n59.GetHashCode()*1951 + n60.GetHashCode()*1997 + n61.GetHashCode()*2027 + n62.GetHashCode()*2069 + n63.GetHashCode()*2099 + n64.GetHashCode()*2137 + n65.GetHashCode()*2179 + n66.GetHashCode()*2237 + n67.GetHashCode()*2269 + n68.GetHashCode()*2297 + n69.GetHashCode()*2341 + n70.GetHashCode()*2377 + n71.GetHashCode()*2399 + n72.GetHashCode()*2441 + n73.GetHashCode()*2477 + n74.GetHashCode()*2543 + n75.GetHashCode()*2591 + n76.GetHashCode()*2633 + n77.GetHashCode()*2671 + n78.GetHashCode()*2693 + n79.GetHashCode()*2719 + n80.GetHashCode()*2753 + n81.GetHashCode()*2797 + n82.GetHashCode()*2837 + n83.GetHashCode()*2879 + n84.GetHashCode()*2917;
        }

        /// <summary>
        /// Orders values lexicographically. It compares n1 first and returns the first nonzero
        /// field result, moving to the next field only on a tie. Example: values starting (1, 5,
        /// ...) and (1, 3, ...) tie on n1, then 5 versus 3 gives a positive result, so the first
        /// sorts after the second whatever n3 to n84 hold. Each step sits in its own brace block,
        /// so the local cmpres can be declared again at every step without a name clash. The sign
        /// of the result follows long.CompareTo, positive when this field is larger.
        /// </summary>
        public int CompareTo(group84f other)
        {
            { int cmpres = this.n1.CompareTo(other.n1); if(cmpres!=0) {return cmpres;} }
            { int cmpres = this.n2.CompareTo(other.n2); if(cmpres!=0) {return cmpres;} }
            { int cmpres = this.n3.CompareTo(other.n3); if(cmpres!=0) {return cmpres;} }
            { int cmpres = this.n4.CompareTo(other.n4); if(cmpres!=0) {return cmpres;} }
            { int cmpres = this.n5.CompareTo(other.n5); if(cmpres!=0) {return cmpres;} }
            { int cmpres = this.n6.CompareTo(other.n6); if(cmpres!=0) {return cmpres;} }
            { int cmpres = this.n7.CompareTo(other.n7); if(cmpres!=0) {return cmpres;} }
            { int cmpres = this.n8.CompareTo(other.n8); if(cmpres!=0) {return cmpres;} }
            { int cmpres = this.n9.CompareTo(other.n9); if(cmpres!=0) {return cmpres;} }
            { int cmpres = this.n10.CompareTo(other.n10); if(cmpres!=0) {return cmpres;} }
            { int cmpres = this.n11.CompareTo(other.n11); if(cmpres!=0) {return cmpres;} }
            { int cmpres = this.n12.CompareTo(other.n12); if(cmpres!=0) {return cmpres;} }
            { int cmpres = this.n13.CompareTo(other.n13); if(cmpres!=0) {return cmpres;} }
            { int cmpres = this.n14.CompareTo(other.n14); if(cmpres!=0) {return cmpres;} }
            { int cmpres = this.n15.CompareTo(other.n15); if(cmpres!=0) {return cmpres;} }
            { int cmpres = this.n16.CompareTo(other.n16); if(cmpres!=0) {return cmpres;} }
            { int cmpres = this.n17.CompareTo(other.n17); if(cmpres!=0) {return cmpres;} }
            { int cmpres = this.n18.CompareTo(other.n18); if(cmpres!=0) {return cmpres;} }
            { int cmpres = this.n19.CompareTo(other.n19); if(cmpres!=0) {return cmpres;} }
            { int cmpres = this.n20.CompareTo(other.n20); if(cmpres!=0) {return cmpres;} }
            { int cmpres = this.n21.CompareTo(other.n21); if(cmpres!=0) {return cmpres;} }
            { int cmpres = this.n22.CompareTo(other.n22); if(cmpres!=0) {return cmpres;} }
            { int cmpres = this.n23.CompareTo(other.n23); if(cmpres!=0) {return cmpres;} }
            { int cmpres = this.n24.CompareTo(other.n24); if(cmpres!=0) {return cmpres;} }
            { int cmpres = this.n25.CompareTo(other.n25); if(cmpres!=0) {return cmpres;} }
            { int cmpres = this.n26.CompareTo(other.n26); if(cmpres!=0) {return cmpres;} }
            { int cmpres = this.n27.CompareTo(other.n27); if(cmpres!=0) {return cmpres;} }
            { int cmpres = this.n28.CompareTo(other.n28); if(cmpres!=0) {return cmpres;} }
            { int cmpres = this.n29.CompareTo(other.n29); if(cmpres!=0) {return cmpres;} }
            { int cmpres = this.n30.CompareTo(other.n30); if(cmpres!=0) {return cmpres;} }
            { int cmpres = this.n31.CompareTo(other.n31); if(cmpres!=0) {return cmpres;} }
            { int cmpres = this.n32.CompareTo(other.n32); if(cmpres!=0) {return cmpres;} }
            { int cmpres = this.n33.CompareTo(other.n33); if(cmpres!=0) {return cmpres;} }
            { int cmpres = this.n34.CompareTo(other.n34); if(cmpres!=0) {return cmpres;} }
            { int cmpres = this.n35.CompareTo(other.n35); if(cmpres!=0) {return cmpres;} }
            { int cmpres = this.n36.CompareTo(other.n36); if(cmpres!=0) {return cmpres;} }
            { int cmpres = this.n37.CompareTo(other.n37); if(cmpres!=0) {return cmpres;} }
            { int cmpres = this.n38.CompareTo(other.n38); if(cmpres!=0) {return cmpres;} }
            { int cmpres = this.n39.CompareTo(other.n39); if(cmpres!=0) {return cmpres;} }
            { int cmpres = this.n40.CompareTo(other.n40); if(cmpres!=0) {return cmpres;} }
            { int cmpres = this.n41.CompareTo(other.n41); if(cmpres!=0) {return cmpres;} }
            { int cmpres = this.n42.CompareTo(other.n42); if(cmpres!=0) {return cmpres;} }
            { int cmpres = this.n43.CompareTo(other.n43); if(cmpres!=0) {return cmpres;} }
            { int cmpres = this.n44.CompareTo(other.n44); if(cmpres!=0) {return cmpres;} }
            { int cmpres = this.n45.CompareTo(other.n45); if(cmpres!=0) {return cmpres;} }
            { int cmpres = this.n46.CompareTo(other.n46); if(cmpres!=0) {return cmpres;} }
            { int cmpres = this.n47.CompareTo(other.n47); if(cmpres!=0) {return cmpres;} }
            { int cmpres = this.n48.CompareTo(other.n48); if(cmpres!=0) {return cmpres;} }
            { int cmpres = this.n49.CompareTo(other.n49); if(cmpres!=0) {return cmpres;} }
            { int cmpres = this.n50.CompareTo(other.n50); if(cmpres!=0) {return cmpres;} }
            { int cmpres = this.n51.CompareTo(other.n51); if(cmpres!=0) {return cmpres;} }
            { int cmpres = this.n52.CompareTo(other.n52); if(cmpres!=0) {return cmpres;} }
            { int cmpres = this.n53.CompareTo(other.n53); if(cmpres!=0) {return cmpres;} }
            { int cmpres = this.n54.CompareTo(other.n54); if(cmpres!=0) {return cmpres;} }
            { int cmpres = this.n55.CompareTo(other.n55); if(cmpres!=0) {return cmpres;} }
            { int cmpres = this.n56.CompareTo(other.n56); if(cmpres!=0) {return cmpres;} }
            { int cmpres = this.n57.CompareTo(other.n57); if(cmpres!=0) {return cmpres;} }
            { int cmpres = this.n58.CompareTo(other.n58); if(cmpres!=0) {return cmpres;} }
            { int cmpres = this.n59.CompareTo(other.n59); if(cmpres!=0) {return cmpres;} }
            { int cmpres = this.n60.CompareTo(other.n60); if(cmpres!=0) {return cmpres;} }
            { int cmpres = this.n61.CompareTo(other.n61); if(cmpres!=0) {return cmpres;} }
            { int cmpres = this.n62.CompareTo(other.n62); if(cmpres!=0) {return cmpres;} }
            { int cmpres = this.n63.CompareTo(other.n63); if(cmpres!=0) {return cmpres;} }
            { int cmpres = this.n64.CompareTo(other.n64); if(cmpres!=0) {return cmpres;} }
            { int cmpres = this.n65.CompareTo(other.n65); if(cmpres!=0) {return cmpres;} }
            { int cmpres = this.n66.CompareTo(other.n66); if(cmpres!=0) {return cmpres;} }
            { int cmpres = this.n67.CompareTo(other.n67); if(cmpres!=0) {return cmpres;} }
            { int cmpres = this.n68.CompareTo(other.n68); if(cmpres!=0) {return cmpres;} }
            { int cmpres = this.n69.CompareTo(other.n69); if(cmpres!=0) {return cmpres;} }
            { int cmpres = this.n70.CompareTo(other.n70); if(cmpres!=0) {return cmpres;} }
            { int cmpres = this.n71.CompareTo(other.n71); if(cmpres!=0) {return cmpres;} }
            { int cmpres = this.n72.CompareTo(other.n72); if(cmpres!=0) {return cmpres;} }
            { int cmpres = this.n73.CompareTo(other.n73); if(cmpres!=0) {return cmpres;} }
            { int cmpres = this.n74.CompareTo(other.n74); if(cmpres!=0) {return cmpres;} }
            { int cmpres = this.n75.CompareTo(other.n75); if(cmpres!=0) {return cmpres;} }
            { int cmpres = this.n76.CompareTo(other.n76); if(cmpres!=0) {return cmpres;} }
            { int cmpres = this.n77.CompareTo(other.n77); if(cmpres!=0) {return cmpres;} }
            { int cmpres = this.n78.CompareTo(other.n78); if(cmpres!=0) {return cmpres;} }
            { int cmpres = this.n79.CompareTo(other.n79); if(cmpres!=0) {return cmpres;} }
            { int cmpres = this.n80.CompareTo(other.n80); if(cmpres!=0) {return cmpres;} }
            { int cmpres = this.n81.CompareTo(other.n81); if(cmpres!=0) {return cmpres;} }
            { int cmpres = this.n82.CompareTo(other.n82); if(cmpres!=0) {return cmpres;} }
            { int cmpres = this.n83.CompareTo(other.n83); if(cmpres!=0) {return cmpres;} }
            { int cmpres = this.n84.CompareTo(other.n84); if(cmpres!=0) {return cmpres;} }
            // Reached only when all 84 fields tie, which is exactly when the typed Equals is true.
            // Sorted and hashed collections therefore treat the same values as duplicates.
            return 0;
        }
    }
}
