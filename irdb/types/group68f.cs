/*
 * A value type holding 68 long numbers that is compared, hashed and ordered strictly by those
 * numbers, so it can serve as a key in hashed collections or as an element in sorted ones. The
 * constructor fills n1..n68 from p1..p68 in order. Equals, the == and != operators and CompareTo
 * all look at the same 68 fields, so two values that are equal also compare as zero. GetHashCode
 * reads the same fields, which keeps equal values on equal hashes.
 */
using System;

namespace irdb {
/// <summary>
/// Because it is a struct, assignment and passing by value copy all 68 fields, and
/// default(group68f) has every field zero, which equals group68f(0, 0, ..., 0).
/// </summary>
public struct group68f : IEquatable<group68f>, IComparable<group68f> {
	/// <summary>
	/// The fields are public and writable, so a value stored as a key in a hashed or sorted
	/// collection must not be changed in place. A changed value no longer matches the hash or
	/// position it was stored under.
	/// </summary>
	public long n1, n2, n3, n4, n5, n6, n7, n8, n9, n10, n11, n12, n13, n14, n15, n16, n17, n18, n19, n20, n21, n22, n23, n24, n25, n26, n27, n28, n29, n30, n31, n32, n33, n34, n35, n36, n37, n38, n39, n40, n41, n42, n43, n44, n45, n46, n47, n48, n49, n50, n51, n52, n53, n54, n55, n56, n57, n58, n59, n60, n61, n62, n63, n64, n65, n66, n67, n68;

	/// <summary>
	/// Argument position is significant: pk lands in nk, and CompareTo weighs n1 most. For example,
	/// swapping the values given as p1 and p2 can change both the sort order and the hash.
	/// </summary>
	public group68f(long p1, long p2, long p3, long p4, long p5, long p6, long p7, long p8, long p9, long p10, long p11, long p12, long p13, long p14, long p15, long p16, long p17, long p18, long p19, long p20, long p21, long p22, long p23, long p24, long p25, long p26, long p27, long p28, long p29, long p30, long p31, long p32, long p33, long p34, long p35, long p36, long p37, long p38, long p39, long p40, long p41, long p42, long p43, long p44, long p45, long p46, long p47, long p48, long p49, long p50, long p51, long p52, long p53, long p54, long p55, long p56, long p57, long p58, long p59, long p60, long p61, long p62, long p63, long p64, long p65, long p66, long p67, long p68) {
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
	}

	/// <summary>
	/// A null argument or a boxed value of any other type fails the is test and gives false. A
	/// boxed group68f is unboxed by the cast and compared field by field through the typed
	/// overload.
	/// </summary>
	public override bool Equals(object that) {
		if (!(that is group68f))  return false;
		return this.Equals((group68f) that);
	}

	/// <summary>
	/// The &amp;&amp; chain stops at the first field that differs, so a mismatch in n1 costs one
	/// comparison while a full match costs 68. The result is true only when every field pair is
	/// equal.
	/// </summary>
	public bool Equals(group68f that) {
		return this.n1 == that.n1 && this.n2 == that.n2 && this.n3 == that.n3 && this.n4 == that.n4 && this.n5 == that.n5 && this.n6 == that.n6 && this.n7 == that.n7 && this.n8 == that.n8 && this.n9 == that.n9 && this.n10 == that.n10 && this.n11 == that.n11 && this.n12 == that.n12 && this.n13 == that.n13 && this.n14 == that.n14 && this.n15 == that.n15 && this.n16 == that.n16 && this.n17 == that.n17 && this.n18 == that.n18 && this.n19 == that.n19 && this.n20 == that.n20 && this.n21 == that.n21 && this.n22 == that.n22 && this.n23 == that.n23 && this.n24 == that.n24 && this.n25 == that.n25 && this.n26 == that.n26 && this.n27 == that.n27 && this.n28 == that.n28 && this.n29 == that.n29 && this.n30 == that.n30 && this.n31 == that.n31 && this.n32 == that.n32 && this.n33 == that.n33 && this.n34 == that.n34 && this.n35 == that.n35 && this.n36 == that.n36 && this.n37 == that.n37 && this.n38 == that.n38 && this.n39 == that.n39 && this.n40 == that.n40 && this.n41 == that.n41 && this.n42 == that.n42 && this.n43 == that.n43 && this.n44 == that.n44 && this.n45 == that.n45 && this.n46 == that.n46 && this.n47 == that.n47 && this.n48 == that.n48 && this.n49 == that.n49 && this.n50 == that.n50 && this.n51 == that.n51 && this.n52 == that.n52 && this.n53 == that.n53 && this.n54 == that.n54 && this.n55 == that.n55 && this.n56 == that.n56 && this.n57 == that.n57 && this.n58 == that.n58 && this.n59 == that.n59 && this.n60 == that.n60 && this.n61 == that.n61 && this.n62 == that.n62 && this.n63 == that.n63 && this.n64 == that.n64 && this.n65 == that.n65 && this.n66 == that.n66 && this.n67 == that.n67 && this.n68 == that.n68;
	}

	/// <summary>
	/// Both operators route through Equals(group68f), so ==, != and Equals cannot disagree. Because
	/// the struct is copied on each call, neither side can be null.
	/// </summary>
	public static bool operator ==(group68f lhs, group68f rhs) {
		return lhs.Equals(rhs);
	}

	public static bool operator !=(group68f lhs, group68f rhs) {
		return !lhs.Equals(rhs);
	}

	/// <summary>
	/// Each field's hash is scaled by its own multiplier and the products are summed, so the same
	/// number in different fields weighs differently. For example, n1 = 5 with the rest zero gives
	/// 5, while n2 = 5 with the rest zero gives 5 * 37 = 185. In the default unchecked context the
	/// sum wraps around on overflow instead of throwing. Equal values always produce equal hashes
	/// because only the fields feed the sum, but different values may still collide.
	/// </summary>
	public override int GetHashCode() {
		return this.n1.GetHashCode() + this.n2.GetHashCode()*37 + this.n3.GetHashCode()*59 + this.n4.GetHashCode()*79 + this.n5.GetHashCode()*103 + this.n6.GetHashCode()*131 + this.n7.GetHashCode()*157 + this.n8.GetHashCode()*181 + this.n9.GetHashCode()*211 + this.n10.GetHashCode()*239 + this.n11.GetHashCode()*269 + this.n12.GetHashCode()*293 + this.n13.GetHashCode()*331 + this.n14.GetHashCode()*359 + this.n15.GetHashCode()*389 + this.n16.GetHashCode()*421 + this.n17.GetHashCode()*449 + this.n18.GetHashCode()*479 + this.n19.GetHashCode()*509 + this.n20.GetHashCode()*557 + this.n21.GetHashCode()*587 + this.n22.GetHashCode()*613 + this.n23.GetHashCode()*643 + this.n24.GetHashCode()*673 + this.n25.GetHashCode()*709 + this.n26.GetHashCode()*743 + this.n27.GetHashCode()*773 + this.n28.GetHashCode()*821 + this.n29.GetHashCode()*853 + this.n30.GetHashCode()*881 + this.n31.GetHashCode()*919 + this.n32.GetHashCode()*953 + this.n33.GetHashCode()*991 + this.n34.GetHashCode()*1021 + this.n35.GetHashCode()*1051 + this.n36.GetHashCode()*1091 + this.n37.GetHashCode()*1117 + this.n38.GetHashCode()*1163 + this.n39.GetHashCode()*1201 + this.n40.GetHashCode()*1231 + this.n41.GetHashCode()*1279 + this.n42.GetHashCode()*1301 + this.n43.GetHashCode()*1327 + this.n44.GetHashCode()*1399 + this.n45.GetHashCode()*1433 + this.n46.GetHashCode()*1459 + this.n47.GetHashCode()*1489 + this.n48.GetHashCode()*1531 + this.n49.GetHashCode()*1567 + this.n50.GetHashCode()*1601 + this.n51.GetHashCode()*1621 + this.n52.GetHashCode()*1667 + this.n53.GetHashCode()*1709 + this.n54.GetHashCode()*1747 + this.n55.GetHashCode()*1787 + this.n56.GetHashCode()*1831 + this.n57.GetHashCode()*1873 + this.n58.GetHashCode()*1907 + this.n59.GetHashCode()*1951 + this.n60.GetHashCode()*1997 + this.n61.GetHashCode()*2027 + this.n62.GetHashCode()*2069 + this.n63.GetHashCode()*2099 + this.n64.GetHashCode()*2137 + this.n65.GetHashCode()*2179 + this.n66.GetHashCode()*2237 + this.n67.GetHashCode()*2269 + this.n68.GetHashCode()*2297;
	}

	/// <summary>
	/// Orders values lexicographically, with n1 as the most significant field and n68 as the least.
	/// The first field pair that differs decides the result, and its sign is returned unchanged
	/// from long.CompareTo. For example, (1, 9, ...) against (2, 0, ...) is negative after checking
	/// only n1. This comparison returns zero exactly when Equals returns true.
	/// </summary>
	public int CompareTo(group68f other) {
		int cmp;
		// Each step assigns cmp and tests it in one expression, so a nonzero result returns at
		// once and later fields are never read.
		if (0 != (cmp = n1.CompareTo(other.n1))) return cmp;
		if (0 != (cmp = n2.CompareTo(other.n2))) return cmp;
		if (0 != (cmp = n3.CompareTo(other.n3))) return cmp;
		if (0 != (cmp = n4.CompareTo(other.n4))) return cmp;
		if (0 != (cmp = n5.CompareTo(other.n5))) return cmp;
		if (0 != (cmp = n6.CompareTo(other.n6))) return cmp;
		if (0 != (cmp = n7.CompareTo(other.n7))) return cmp;
		if (0 != (cmp = n8.CompareTo(other.n8))) return cmp;
		if (0 != (cmp = n9.CompareTo(other.n9))) return cmp;
		if (0 != (cmp = n10.CompareTo(other.n10))) return cmp;
		if (0 != (cmp = n11.CompareTo(other.n11))) return cmp;
		if (0 != (cmp = n12.CompareTo(other.n12))) return cmp;
		if (0 != (cmp = n13.CompareTo(other.n13))) return cmp;
		if (0 != (cmp = n14.CompareTo(other.n14))) return cmp;
		if (0 != (cmp = n15.CompareTo(other.n15))) return cmp;
		if (0 != (cmp = n16.CompareTo(other.n16))) return cmp;
		if (0 != (cmp = n17.CompareTo(other.n17))) return cmp;
		if (0 != (cmp = n18.CompareTo(other.n18))) return cmp;
		if (0 != (cmp = n19.CompareTo(other.n19))) return cmp;
		if (0 != (cmp = n20.CompareTo(other.n20))) return cmp;
		if (0 != (cmp = n21.CompareTo(other.n21))) return cmp;
		if (0 != (cmp = n22.CompareTo(other.n22))) return cmp;
		if (0 != (cmp = n23.CompareTo(other.n23))) return cmp;
		if (0 != (cmp = n24.CompareTo(other.n24))) return cmp;
		if (0 != (cmp = n25.CompareTo(other.n25))) return cmp;
		if (0 != (cmp = n26.CompareTo(other.n26))) return cmp;
		if (0 != (cmp = n27.CompareTo(other.n27))) return cmp;
		if (0 != (cmp = n28.CompareTo(other.n28))) return cmp;
		if (0 != (cmp = n29.CompareTo(other.n29))) return cmp;
		if (0 != (cmp = n30.CompareTo(other.n30))) return cmp;
		if (0 != (cmp = n31.CompareTo(other.n31))) return cmp;
		if (0 != (cmp = n32.CompareTo(other.n32))) return cmp;
		if (0 != (cmp = n33.CompareTo(other.n33))) return cmp;
		if (0 != (cmp = n34.CompareTo(other.n34))) return cmp;
		if (0 != (cmp = n35.CompareTo(other.n35))) return cmp;
		if (0 != (cmp = n36.CompareTo(other.n36))) return cmp;
		if (0 != (cmp = n37.CompareTo(other.n37))) return cmp;
		if (0 != (cmp = n38.CompareTo(other.n38))) return cmp;
		if (0 != (cmp = n39.CompareTo(other.n39))) return cmp;
		if (0 != (cmp = n40.CompareTo(other.n40))) return cmp;
		if (0 != (cmp = n41.CompareTo(other.n41))) return cmp;
		if (0 != (cmp = n42.CompareTo(other.n42))) return cmp;
		if (0 != (cmp = n43.CompareTo(other.n43))) return cmp;
		if (0 != (cmp = n44.CompareTo(other.n44))) return cmp;
		if (0 != (cmp = n45.CompareTo(other.n45))) return cmp;
		if (0 != (cmp = n46.CompareTo(other.n46))) return cmp;
		if (0 != (cmp = n47.CompareTo(other.n47))) return cmp;
		if (0 != (cmp = n48.CompareTo(other.n48))) return cmp;
		if (0 != (cmp = n49.CompareTo(other.n49))) return cmp;
		if (0 != (cmp = n50.CompareTo(other.n50))) return cmp;
		if (0 != (cmp = n51.CompareTo(other.n51))) return cmp;
		if (0 != (cmp = n52.CompareTo(other.n52))) return cmp;
		if (0 != (cmp = n53.CompareTo(other.n53))) return cmp;
		if (0 != (cmp = n54.CompareTo(other.n54))) return cmp;
		if (0 != (cmp = n55.CompareTo(other.n55))) return cmp;
		if (0 != (cmp = n56.CompareTo(other.n56))) return cmp;
		if (0 != (cmp = n57.CompareTo(other.n57))) return cmp;
		if (0 != (cmp = n58.CompareTo(other.n58))) return cmp;
		if (0 != (cmp = n59.CompareTo(other.n59))) return cmp;
		if (0 != (cmp = n60.CompareTo(other.n60))) return cmp;
		if (0 != (cmp = n61.CompareTo(other.n61))) return cmp;
		if (0 != (cmp = n62.CompareTo(other.n62))) return cmp;
		if (0 != (cmp = n63.CompareTo(other.n63))) return cmp;
		if (0 != (cmp = n64.CompareTo(other.n64))) return cmp;
		if (0 != (cmp = n65.CompareTo(other.n65))) return cmp;
		if (0 != (cmp = n66.CompareTo(other.n66))) return cmp;
		if (0 != (cmp = n67.CompareTo(other.n67))) return cmp;
		if (0 != (cmp = n68.CompareTo(other.n68))) return cmp;
		// Reaching this line means all 68 pairs compared equal, so cmp is zero here.
		return cmp;
	}
}

} // irdb
