/*
 * Holds a fixed tuple of 76 signed 64-bit integers as one value type and gives it field-by-field
 * value semantics, so it can be compared for equality, hashed and sorted. The constructor fills
 * the fields by position. Equals, the == and != operators, GetHashCode and CompareTo all read
 * every field in the same n1-to-n76 order. Equality and ordering agree: CompareTo returns zero
 * exactly when Equals returns true, and equal values always hash alike because the hash sums a
 * term from every field. No state is shared between instances, and no call order is required.
 */
using System;

namespace irdb
{
    /// <summary>
    /// As a struct, every assignment, argument pass or collection insertion copies all 76 fields
    /// (608 bytes). The fields stay publicly writable, so changing a copy never alters a value
    /// already stored elsewhere, such as a key held by a dictionary. The default value, from new
    /// group76f() or default, has every field zero.
    /// </summary>
    public struct group76f : IEquatable<group76f>, IComparable<group76f>
    {
        /// <summary>
        /// n1 is the most significant field for CompareTo and carries weight 1 in GetHashCode. Its
        /// value alone decides the order whenever it differs between two instances.
        /// </summary>
        public long n1;
        /// <summary>
        /// n2 is weighted by 37 in the hash, so swapping the values of n1 and n2 normally changes
        /// the hash. A small non-negative long hashes to itself, so counting only these two fields,
        /// (1,2) gives 1+74=75 while (2,1) gives 2+37=39.
        /// </summary>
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
        /// <summary>
        /// n76 is compared last and carries the largest multiplier, 2633. It only affects ordering
        /// when all 75 earlier fields are equal.
        /// </summary>
        public long n76;


        /// <summary>
        /// Parameter pk lands in field nk with no checks or conversion, so any long is kept as
        /// given, including negatives, long.MinValue and long.MaxValue. Swapping two arguments
        /// produces a different value that neither Equals nor CompareTo treats as the same. Every
        /// field must be passed here, while the parameterless default still yields all zeros.
        /// </summary>
        public group76f(long p1, long p2, long p3, long p4, long p5, long p6, long p7, long p8, long p9, long p10, long p11, long p12, long p13, long p14, long p15, long p16, long p17, long p18, long p19, long p20, long p21, long p22, long p23, long p24, long p25, long p26, long p27, long p28, long p29, long p30, long p31, long p32, long p33, long p34, long p35, long p36, long p37, long p38, long p39, long p40, long p41, long p42, long p43, long p44, long p45, long p46, long p47, long p48, long p49, long p50, long p51, long p52, long p53, long p54, long p55, long p56, long p57, long p58, long p59, long p60, long p61, long p62, long p63, long p64, long p65, long p66, long p67, long p68, long p69, long p70, long p71, long p72, long p73, long p74, long p75, long p76)
        {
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
        }

        public override bool Equals(object that)
        {
	        // The type test fails for null and for any boxed object that is not a group76f, so
	        // those cases return false instead of throwing. A boxed group76f passes and is unboxed
	        // into a copy for the typed overload.
	        if (!(that is group76f)) { return false;}
	    	return this.Equals((group76f)that);
        }

        /// <summary>
        /// This typed overload is used directly by the operators and by collections that look for
        /// IEquatable, which avoids boxing the 608-byte value.
        /// </summary>
        public bool Equals(group76f that)
        {
    	    // The && chain walks n1 to n76 and stops at the first field that differs. Two values
    	    // that differ in n1 cost one comparison, while equal values cost all 76. The result is
    	    // true only when every field matches.
    	    return  this.n1.Equals(that.n1) && 
		    this.n2.Equals(that.n2) && 
		    this.n3.Equals(that.n3) && 
		    this.n4.Equals(that.n4) && 
		    this.n5.Equals(that.n5) && 
		    this.n6.Equals(that.n6) && 
		    this.n7.Equals(that.n7) && 
		    this.n8.Equals(that.n8) && 
		    this.n9.Equals(that.n9) && 
		    this.n10.Equals(that.n10) && 
		    this.n11.Equals(that.n11) && 
		    this.n12.Equals(that.n12) && 
		    this.n13.Equals(that.n13) && 
		    this.n14.Equals(that.n14) && 
		    this.n15.Equals(that.n15) && 
		    this.n16.Equals(that.n16) && 
		    this.n17.Equals(that.n17) && 
		    this.n18.Equals(that.n18) && 
		    this.n19.Equals(that.n19) && 
		    this.n20.Equals(that.n20) && 
		    this.n21.Equals(that.n21) && 
		    this.n22.Equals(that.n22) && 
		    this.n23.Equals(that.n23) && 
		    this.n24.Equals(that.n24) && 
		    this.n25.Equals(that.n25) && 
		    this.n26.Equals(that.n26) && 
		    this.n27.Equals(that.n27) && 
		    this.n28.Equals(that.n28) && 
		    this.n29.Equals(that.n29) && 
		    this.n30.Equals(that.n30) && 
		    this.n31.Equals(that.n31) && 
		    this.n32.Equals(that.n32) && 
		    this.n33.Equals(that.n33) && 
		    this.n34.Equals(that.n34) && 
		    this.n35.Equals(that.n35) && 
		    this.n36.Equals(that.n36) && 
		    this.n37.Equals(that.n37) && 
		    this.n38.Equals(that.n38) && 
		    this.n39.Equals(that.n39) && 
		    this.n40.Equals(that.n40) && 
		    this.n41.Equals(that.n41) && 
		    this.n42.Equals(that.n42) && 
		    this.n43.Equals(that.n43) && 
		    this.n44.Equals(that.n44) && 
		    this.n45.Equals(that.n45) && 
		    this.n46.Equals(that.n46) && 
		    this.n47.Equals(that.n47) && 
		    this.n48.Equals(that.n48) && 
		    this.n49.Equals(that.n49) && 
		    this.n50.Equals(that.n50) && 
		    this.n51.Equals(that.n51) && 
		    this.n52.Equals(that.n52) && 
		    this.n53.Equals(that.n53) && 
		    this.n54.Equals(that.n54) && 
		    this.n55.Equals(that.n55) && 
		    this.n56.Equals(that.n56) && 
		    this.n57.Equals(that.n57) && 
		    this.n58.Equals(that.n58) && 
		    this.n59.Equals(that.n59) && 
		    this.n60.Equals(that.n60) && 
		    this.n61.Equals(that.n61) && 
		    this.n62.Equals(that.n62) && 
		    this.n63.Equals(that.n63) && 
		    this.n64.Equals(that.n64) && 
		    this.n65.Equals(that.n65) && 
		    this.n66.Equals(that.n66) && 
		    this.n67.Equals(that.n67) && 
		    this.n68.Equals(that.n68) && 
		    this.n69.Equals(that.n69) && 
		    this.n70.Equals(that.n70) && 
		    this.n71.Equals(that.n71) && 
		    this.n72.Equals(that.n72) && 
		    this.n73.Equals(that.n73) && 
		    this.n74.Equals(that.n74) && 
		    this.n75.Equals(that.n75) && 
		    this.n76.Equals(that.n76) ;
        }
        
        /// <summary>
        /// Both operators delegate to the typed Equals, so they always agree with it and with each
        /// other. Both operands are copied in by value.
        /// </summary>
        public static bool operator ==(group76f lhs, group76f rhs) { return  lhs.Equals(rhs); }
        public static bool operator !=(group76f lhs, group76f rhs) { return !lhs.Equals(rhs); }

        /// <summary>
        /// Produces the int bucket key that hashed collections such as Dictionary and HashSet use
        /// before calling Equals.
        /// </summary>
        public override int GetHashCode()
        {
            // Each field's 32-bit hash is multiplied by its own increasing prime (1, 37, 59 …
            // 2633), and the 76 products are summed as int. In the default unchecked context,
            // overflow wraps around rather than throwing. Because every field contributes, equal
            // values hash equally, matching Equals. Different values can still collide: n1=37 with
            // the rest zero and n2=1 with the rest zero both give 37, so hashed collections rely
            // on Equals to tell them apart.
            return 
		this.n1.GetHashCode() + 
		this.n2.GetHashCode()*37 + 
		this.n3.GetHashCode()*59 + 
		this.n4.GetHashCode()*79 + 
		this.n5.GetHashCode()*103 + 
		this.n6.GetHashCode()*131 + 
		this.n7.GetHashCode()*157 + 
		this.n8.GetHashCode()*181 + 
		this.n9.GetHashCode()*211 + 
		this.n10.GetHashCode()*239 + 
		this.n11.GetHashCode()*269 + 
		this.n12.GetHashCode()*293 + 
		this.n13.GetHashCode()*331 + 
		this.n14.GetHashCode()*359 + 
		this.n15.GetHashCode()*389 + 
		this.n16.GetHashCode()*421 + 
		this.n17.GetHashCode()*449 + 
		this.n18.GetHashCode()*479 + 
		this.n19.GetHashCode()*509 + 
		this.n20.GetHashCode()*557 + 
		this.n21.GetHashCode()*587 + 
		this.n22.GetHashCode()*613 + 
		this.n23.GetHashCode()*643 + 
		this.n24.GetHashCode()*673 + 
		this.n25.GetHashCode()*709 + 
		this.n26.GetHashCode()*743 + 
		this.n27.GetHashCode()*773 + 
		this.n28.GetHashCode()*821 + 
		this.n29.GetHashCode()*853 + 
		this.n30.GetHashCode()*881 + 
		this.n31.GetHashCode()*919 + 
		this.n32.GetHashCode()*953 + 
		this.n33.GetHashCode()*991 + 
		this.n34.GetHashCode()*1021 + 
		this.n35.GetHashCode()*1051 + 
		this.n36.GetHashCode()*1091 + 
		this.n37.GetHashCode()*1117 + 
		this.n38.GetHashCode()*1163 + 
		this.n39.GetHashCode()*1201 + 
		this.n40.GetHashCode()*1231 + 
		this.n41.GetHashCode()*1279 + 
		this.n42.GetHashCode()*1301 + 
		this.n43.GetHashCode()*1327 + 
		this.n44.GetHashCode()*1399 + 
		this.n45.GetHashCode()*1433 + 
		this.n46.GetHashCode()*1459 + 
		this.n47.GetHashCode()*1489 + 
		this.n48.GetHashCode()*1531 + 
		this.n49.GetHashCode()*1567 + 
		this.n50.GetHashCode()*1601 + 
		this.n51.GetHashCode()*1621 + 
		this.n52.GetHashCode()*1667 + 
		this.n53.GetHashCode()*1709 + 
		this.n54.GetHashCode()*1747 + 
		this.n55.GetHashCode()*1787 + 
		this.n56.GetHashCode()*1831 + 
		this.n57.GetHashCode()*1873 + 
		this.n58.GetHashCode()*1907 + 
		this.n59.GetHashCode()*1951 + 
		this.n60.GetHashCode()*1997 + 
		this.n61.GetHashCode()*2027 + 
		this.n62.GetHashCode()*2069 + 
		this.n63.GetHashCode()*2099 + 
		this.n64.GetHashCode()*2137 + 
		this.n65.GetHashCode()*2179 + 
		this.n66.GetHashCode()*2237 + 
		this.n67.GetHashCode()*2269 + 
		this.n68.GetHashCode()*2297 + 
		this.n69.GetHashCode()*2341 + 
		this.n70.GetHashCode()*2377 + 
		this.n71.GetHashCode()*2399 + 
		this.n72.GetHashCode()*2441 + 
		this.n73.GetHashCode()*2477 + 
		this.n74.GetHashCode()*2543 + 
		this.n75.GetHashCode()*2591 + 
		this.n76.GetHashCode()*2633 ;
        }

        /// <summary>
        /// Orders lexicographically with n1 as the most significant field, like comparing two
        /// 76-digit numbers digit by digit, using signed comparison on each long. For example,
        /// (n1=1, n2=100, …) sorts before (n1=2, n2=0, …) because n1 decides and n2 is never read.
        /// </summary>
        public int CompareTo(group76f other)
        {
            // r holds the latest field comparison. Its sign, negative when this instance is
            // smaller, is returned unchanged as soon as a field differs.
            int r;
	        // n1 is checked first. Each later line runs only while all earlier fields compare
	        // equal.
	        r=n1.CompareTo(other.n1); if (r!=0) { return r; }
	        r=n2.CompareTo(other.n2); if (r!=0) { return r; }
	        r=n3.CompareTo(other.n3); if (r!=0) { return r; }
	        r=n4.CompareTo(other.n4); if (r!=0) { return r; }
	        r=n5.CompareTo(other.n5); if (r!=0) { return r; }
	        r=n6.CompareTo(other.n6); if (r!=0) { return r; }
	        r=n7.CompareTo(other.n7); if (r!=0) { return r; }
	        r=n8.CompareTo(other.n8); if (r!=0) { return r; }
	        r=n9.CompareTo(other.n9); if (r!=0) { return r; }
	        r=n10.CompareTo(other.n10); if (r!=0) { return r; }
	        r=n11.CompareTo(other.n11); if (r!=0) { return r; }
	        r=n12.CompareTo(other.n12); if (r!=0) { return r; }
	        r=n13.CompareTo(other.n13); if (r!=0) { return r; }
	        r=n14.CompareTo(other.n14); if (r!=0) { return r; }
	        r=n15.CompareTo(other.n15); if (r!=0) { return r; }
	        r=n16.CompareTo(other.n16); if (r!=0) { return r; }
	        r=n17.CompareTo(other.n17); if (r!=0) { return r; }
	        r=n18.CompareTo(other.n18); if (r!=0) { return r; }
	        r=n19.CompareTo(other.n19); if (r!=0) { return r; }
	        r=n20.CompareTo(other.n20); if (r!=0) { return r; }
	        r=n21.CompareTo(other.n21); if (r!=0) { return r; }
	        r=n22.CompareTo(other.n22); if (r!=0) { return r; }
	        r=n23.CompareTo(other.n23); if (r!=0) { return r; }
	        r=n24.CompareTo(other.n24); if (r!=0) { return r; }
	        r=n25.CompareTo(other.n25); if (r!=0) { return r; }
	        r=n26.CompareTo(other.n26); if (r!=0) { return r; }
	        r=n27.CompareTo(other.n27); if (r!=0) { return r; }
	        r=n28.CompareTo(other.n28); if (r!=0) { return r; }
	        r=n29.CompareTo(other.n29); if (r!=0) { return r; }
	        r=n30.CompareTo(other.n30); if (r!=0) { return r; }
	        r=n31.CompareTo(other.n31); if (r!=0) { return r; }
	        r=n32.CompareTo(other.n32); if (r!=0) { return r; }
	        r=n33.CompareTo(other.n33); if (r!=0) { return r; }
	        r=n34.CompareTo(other.n34); if (r!=0) { return r; }
	        r=n35.CompareTo(other.n35); if (r!=0) { return r; }
	        r=n36.CompareTo(other.n36); if (r!=0) { return r; }
	        r=n37.CompareTo(other.n37); if (r!=0) { return r; }
	        r=n38.CompareTo(other.n38); if (r!=0) { return r; }
	        r=n39.CompareTo(other.n39); if (r!=0) { return r; }
	        r=n40.CompareTo(other.n40); if (r!=0) { return r; }
	        r=n41.CompareTo(other.n41); if (r!=0) { return r; }
	        r=n42.CompareTo(other.n42); if (r!=0) { return r; }
	        r=n43.CompareTo(other.n43); if (r!=0) { return r; }
	        r=n44.CompareTo(other.n44); if (r!=0) { return r; }
	        r=n45.CompareTo(other.n45); if (r!=0) { return r; }
	        r=n46.CompareTo(other.n46); if (r!=0) { return r; }
	        r=n47.CompareTo(other.n47); if (r!=0) { return r; }
	        r=n48.CompareTo(other.n48); if (r!=0) { return r; }
	        r=n49.CompareTo(other.n49); if (r!=0) { return r; }
	        r=n50.CompareTo(other.n50); if (r!=0) { return r; }
	        r=n51.CompareTo(other.n51); if (r!=0) { return r; }
	        r=n52.CompareTo(other.n52); if (r!=0) { return r; }
	        r=n53.CompareTo(other.n53); if (r!=0) { return r; }
	        r=n54.CompareTo(other.n54); if (r!=0) { return r; }
	        r=n55.CompareTo(other.n55); if (r!=0) { return r; }
	        r=n56.CompareTo(other.n56); if (r!=0) { return r; }
	        r=n57.CompareTo(other.n57); if (r!=0) { return r; }
	        r=n58.CompareTo(other.n58); if (r!=0) { return r; }
	        r=n59.CompareTo(other.n59); if (r!=0) { return r; }
	        r=n60.CompareTo(other.n60); if (r!=0) { return r; }
	        r=n61.CompareTo(other.n61); if (r!=0) { return r; }
	        r=n62.CompareTo(other.n62); if (r!=0) { return r; }
	        r=n63.CompareTo(other.n63); if (r!=0) { return r; }
	        r=n64.CompareTo(other.n64); if (r!=0) { return r; }
	        r=n65.CompareTo(other.n65); if (r!=0) { return r; }
	        r=n66.CompareTo(other.n66); if (r!=0) { return r; }
	        r=n67.CompareTo(other.n67); if (r!=0) { return r; }
	        r=n68.CompareTo(other.n68); if (r!=0) { return r; }
	        r=n69.CompareTo(other.n69); if (r!=0) { return r; }
	        r=n70.CompareTo(other.n70); if (r!=0) { return r; }
	        r=n71.CompareTo(other.n71); if (r!=0) { return r; }
	        r=n72.CompareTo(other.n72); if (r!=0) { return r; }
	        r=n73.CompareTo(other.n73); if (r!=0) { return r; }
	        r=n74.CompareTo(other.n74); if (r!=0) { return r; }
	        r=n75.CompareTo(other.n75); if (r!=0) { return r; }
	        // n76 is reached only if n1 through n75 are all equal, which makes it the final
	        // tiebreaker.
	        r=n76.CompareTo(other.n76); if (r!=0) { return r; }
            // Zero is returned only when all 76 fields are equal, the same condition under which
            // Equals returns true, so sorting and equality agree. No < or > operators are defined,
            // so ordering goes through CompareTo or a comparer that calls it.
            return 0;
        }
    }
}
