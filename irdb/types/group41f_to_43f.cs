/*
 * Defines three value types holding 41, 42 and 43 signed 64-bit integers. Each gives field-wise
 * equality, a matching hash code and a lexicographic ordering, so instances can serve as
 * dictionary or hash-set keys and be sorted. The three structs follow one pattern and differ only
 * in field count: the constructor copies each argument pN into field nN, Equals(Object) narrows to
 * the typed Equals, and the == and != operators defer to that typed Equals. GetHashCode weights
 * every field by a multiplier fixed for its position, and CompareTo walks the fields from n1
 * upward. The structs share no state and need no call order, since each instance is a
 * self-contained value.
 */
using System;
using Antlr4.Runtime;

namespace irdb
{
	// Auto generated group funcs

	public struct group41f : IEquatable<group41f>, IComparable<group41f>
	{
		/// <summary>
		/// Public, writable fields n1 to n41, where position matters: CompareTo ranks n1 highest
		/// and GetHashCode gives each position its own multiplier. A default-constructed value has
		/// every field zero and equals new group41f built with all 41 arguments zero. Because this
		/// is a struct, assignment copies all 41 fields, so changing a field on one variable leaves
		/// any copy already stored in a collection untouched.
		/// </summary>
		public Int64 n1, n2, n3, n4, n5, n6, n7, n8, n9, n10, n11, n12, n13, n14, n15, n16, n17, n18, n19, n20, n21, n22, n23, n24, n25, n26, n27, n28, n29, n30, n31, n32, n33, n34, n35, n36, n37, n38, n39, n40, n41;

		/// <summary>
		/// Assigns each argument pN to the field of the same index with no checks, so every Int64
		/// value, including zero and negatives, is accepted. The parameter order is the field
		/// order, so swapping two arguments yields an unequal value that usually sorts and hashes
		/// differently.
		/// </summary>
		public group41f(Int64 p1, Int64 p2, Int64 p3, Int64 p4, Int64 p5, Int64 p6, Int64 p7, Int64 p8, Int64 p9, Int64 p10, Int64 p11, Int64 p12, Int64 p13, Int64 p14, Int64 p15, Int64 p16, Int64 p17, Int64 p18, Int64 p19, Int64 p20, Int64 p21, Int64 p22, Int64 p23, Int64 p24, Int64 p25, Int64 p26, Int64 p27, Int64 p28, Int64 p29, Int64 p30, Int64 p31, Int64 p32, Int64 p33, Int64 p34, Int64 p35, Int64 p36, Int64 p37, Int64 p38, Int64 p39, Int64 p40, Int64 p41)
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
			n32 = p32;
			n33 = p33;
			n34 = p34;
			n35 = p35;
			n36 = p36;
			n37 = p37;
			n38 = p38;
			n39 = p39;
			n40 = p40;
			n41 = p41;
		}

		/// <summary>
		/// Returns false for null and for any object that is not a boxed group41f, including a
		/// group42f or group43f whose first 41 fields match. Otherwise it unboxes and defers to the
		/// typed Equals, so both overloads agree.
		/// </summary>
		public override bool Equals(Object that)
		{
			if (!(that is group41f))
			{
				return false;
			}
			// The is-check above guarantees this unboxing cast cannot throw.
			return Equals((group41f) that);
		}

		/// <summary>
		/// Two values are equal only when all 41 fields match pairwise. The &amp;&amp; chain stops
		/// at the first differing field, so values that differ in n1 cost one comparison while
		/// fully equal values cost 41.
		/// </summary>
		public bool Equals(group41f that)
		{
			return n1 == that.n1 && n2 == that.n2 && n3 == that.n3 && n4 == that.n4 && n5 == that.n5 && n6 == that.n6 && n7 == that.n7 && n8 == that.n8 && n9 == that.n9 && n10 == that.n10 && n11 == that.n11 && n12 == that.n12 && n13 == that.n13 && n14 == that.n14 && n15 == that.n15 && n16 == that.n16 && n17 == that.n17 && n18 == that.n18 && n19 == that.n19 && n20 == that.n20 && n21 == that.n21 && n22 == that.n22 && n23 == that.n23 && n24 == that.n24 && n25 == that.n25 && n26 == that.n26 && n27 == that.n27 && n28 == that.n28 && n29 == that.n29 && n30 == that.n30 && n31 == that.n31 && n32 == that.n32 && n33 == that.n33 && n34 == that.n34 && n35 == that.n35 && n36 == that.n36 && n37 == that.n37 && n38 == that.n38 && n39 == that.n39 && n40 == that.n40 && n41 == that.n41;
		}

		/// <summary>
		/// Both operators route through the typed Equals, so == and != never disagree with it and
		/// involve no boxing.
		/// </summary>
		public static bool operator ==(group41f lhs, group41f rhs)
		{
			return lhs.Equals(rhs);
		}

		/// <summary>
		/// Defined as the exact negation of ==, which C# requires to be declared alongside it.
		/// </summary>
		public static bool operator !=(group41f lhs, group41f rhs)
		{
			return !(lhs.Equals(rhs));
		}

		/// <summary>
		/// Keeps the hash contract with Equals: equal values have equal fields, hence equal
		/// per-field hashes and an equal sum. Each field's Int64 hash is multiplied by a weight
		/// fixed for its position, and the products are added in int arithmetic, which wraps on
		/// overflow in the default unchecked context rather than throwing.
		/// </summary>
		public override int GetHashCode()
		{
			// Worked example: with n1 = 1 and every other field 0 the result is 1, while n2 = 1
			// with the rest 0 gives 37, so moving a value between positions usually changes the
			// hash. All-zero input hashes to 0. n1 carries weight 1, and the weights for n2 to n41
			// are the same ones the two larger structs below use for those positions.
			return n1.GetHashCode() + n2.GetHashCode() * 37 +  n3.GetHashCode() * 59 +  n4.GetHashCode() * 79 +  n5.GetHashCode() * 103 +  n6.GetHashCode() * 131 +  n7.GetHashCode() * 157 +  n8.GetHashCode() * 181 +  n9.GetHashCode() * 211 +  n10.GetHashCode() * 239 +  n11.GetHashCode() * 269 +  n12.GetHashCode() * 293 +  n13.GetHashCode() * 331 +  n14.GetHashCode() * 359 +  n15.GetHashCode() * 389 +  n16.GetHashCode() * 421 +  n17.GetHashCode() * 449 +  n18.GetHashCode() * 479 +  n19.GetHashCode() * 509 +  n20.GetHashCode() * 557 +  n21.GetHashCode() * 587 +  n22.GetHashCode() * 613 +  n23.GetHashCode() * 643 +  n24.GetHashCode() * 673 +  n25.GetHashCode() * 709 +  n26.GetHashCode() * 743 +  n27.GetHashCode() * 773 +  n28.GetHashCode() * 821 +  n29.GetHashCode() * 853 +  n30.GetHashCode() * 881 +  n31.GetHashCode() * 919 +  n32.GetHashCode() * 953 +  n33.GetHashCode() * 991 +  n34.GetHashCode() * 1021 +  n35.GetHashCode() * 1051 +  n36.GetHashCode() * 1091 +  n37.GetHashCode() * 1117 +  n38.GetHashCode() * 1163 +  n39.GetHashCode() * 1201 +  n40.GetHashCode() * 1231 +  n41.GetHashCode() * 1279;
		}

		/// <summary>
		/// Orders lexicographically: fields are compared from n1 to n41 and the first nonzero
		/// Int64.CompareTo result is returned, so later fields only break ties. Example: a with n1
		/// = 1, n2 = 9 sorts before b with n1 = 2, n2 = 0, and the negative result comes from n1
		/// alone.
		/// </summary>
		public int CompareTo(group41f other)
		{
			int compareVal;
			compareVal = n1.CompareTo(other.n1);
			if (compareVal != 0) return compareVal;
			compareVal = n2.CompareTo(other.n2);
			if (compareVal != 0) return compareVal;
			compareVal = n3.CompareTo(other.n3);
			if (compareVal != 0) return compareVal;
			compareVal = n4.CompareTo(other.n4);
			if (compareVal != 0) return compareVal;
			compareVal = n5.CompareTo(other.n5);
			if (compareVal != 0) return compareVal;
			compareVal = n6.CompareTo(other.n6);
			if (compareVal != 0) return compareVal;
			compareVal = n7.CompareTo(other.n7);
			if (compareVal != 0) return compareVal;
			compareVal = n8.CompareTo(other.n8);
			if (compareVal != 0) return compareVal;
			compareVal = n9.CompareTo(other.n9);
			if (compareVal != 0) return compareVal;
			compareVal = n10.CompareTo(other.n10);
			if (compareVal != 0) return compareVal;
			compareVal = n11.CompareTo(other.n11);
			if (compareVal != 0) return compareVal;
			compareVal = n12.CompareTo(other.n12);
			if (compareVal != 0) return compareVal;
			compareVal = n13.CompareTo(other.n13);
			if (compareVal != 0) return compareVal;
			compareVal = n14.CompareTo(other.n14);
			if (compareVal != 0) return compareVal;
			compareVal = n15.CompareTo(other.n15);
			if (compareVal != 0) return compareVal;
			compareVal = n16.CompareTo(other.n16);
			if (compareVal != 0) return compareVal;
			compareVal = n17.CompareTo(other.n17);
			if (compareVal != 0) return compareVal;
			compareVal = n18.CompareTo(other.n18);
			if (compareVal != 0) return compareVal;
			compareVal = n19.CompareTo(other.n19);
			if (compareVal != 0) return compareVal;
			compareVal = n20.CompareTo(other.n20);
			if (compareVal != 0) return compareVal;
			compareVal = n21.CompareTo(other.n21);
			if (compareVal != 0) return compareVal;
			compareVal = n22.CompareTo(other.n22);
			if (compareVal != 0) return compareVal;
			compareVal = n23.CompareTo(other.n23);
			if (compareVal != 0) return compareVal;
			compareVal = n24.CompareTo(other.n24);
			if (compareVal != 0) return compareVal;
			compareVal = n25.CompareTo(other.n25);
			if (compareVal != 0) return compareVal;
			compareVal = n26.CompareTo(other.n26);
			if (compareVal != 0) return compareVal;
			compareVal = n27.CompareTo(other.n27);
			if (compareVal != 0) return compareVal;
			compareVal = n28.CompareTo(other.n28);
			if (compareVal != 0) return compareVal;
			compareVal = n29.CompareTo(other.n29);
			if (compareVal != 0) return compareVal;
			compareVal = n30.CompareTo(other.n30);
			if (compareVal != 0) return compareVal;
			compareVal = n31.CompareTo(other.n31);
			if (compareVal != 0) return compareVal;
			compareVal = n32.CompareTo(other.n32);
			if (compareVal != 0) return compareVal;
			compareVal = n33.CompareTo(other.n33);
			if (compareVal != 0) return compareVal;
			compareVal = n34.CompareTo(other.n34);
			if (compareVal != 0) return compareVal;
			compareVal = n35.CompareTo(other.n35);
			if (compareVal != 0) return compareVal;
			compareVal = n36.CompareTo(other.n36);
			if (compareVal != 0) return compareVal;
			compareVal = n37.CompareTo(other.n37);
			if (compareVal != 0) return compareVal;
			compareVal = n38.CompareTo(other.n38);
			if (compareVal != 0) return compareVal;
			compareVal = n39.CompareTo(other.n39);
			if (compareVal != 0) return compareVal;
			compareVal = n40.CompareTo(other.n40);
			if (compareVal != 0) return compareVal;
			compareVal = n41.CompareTo(other.n41);
			if (compareVal != 0) return compareVal;
			// Reached only when all 41 fields match, so CompareTo returns 0 exactly when Equals
			// returns true, which keeps sorting consistent with equality.
			return 0;
		}

	}
	/// <summary>
	/// The same kind of value with one more field, n42, which is compared last and so matters only
	/// when n1 through n41 tie. No conversion between group41f and group42f is defined, so a
	/// group41f never equals or compares to a group42f.
	/// </summary>
	public struct group42f : IEquatable<group42f>, IComparable<group42f>
	{
		public Int64 n1, n2, n3, n4, n5, n6, n7, n8, n9, n10, n11, n12, n13, n14, n15, n16, n17, n18, n19, n20, n21, n22, n23, n24, n25, n26, n27, n28, n29, n30, n31, n32, n33, n34, n35, n36, n37, n38, n39, n40, n41, n42;

		/// <summary>
		/// Copies p1 to p42 into n1 to n42 in order without validation. The added p42 is the last
		/// parameter, so an argument list written for group41f carries over with one value
		/// appended.
		/// </summary>
		public group42f(Int64 p1, Int64 p2, Int64 p3, Int64 p4, Int64 p5, Int64 p6, Int64 p7, Int64 p8, Int64 p9, Int64 p10, Int64 p11, Int64 p12, Int64 p13, Int64 p14, Int64 p15, Int64 p16, Int64 p17, Int64 p18, Int64 p19, Int64 p20, Int64 p21, Int64 p22, Int64 p23, Int64 p24, Int64 p25, Int64 p26, Int64 p27, Int64 p28, Int64 p29, Int64 p30, Int64 p31, Int64 p32, Int64 p33, Int64 p34, Int64 p35, Int64 p36, Int64 p37, Int64 p38, Int64 p39, Int64 p40, Int64 p41, Int64 p42)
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
			n32 = p32;
			n33 = p33;
			n34 = p34;
			n35 = p35;
			n36 = p36;
			n37 = p37;
			n38 = p38;
			n39 = p39;
			n40 = p40;
			n41 = p41;
			n42 = p42;
		}

		/// <summary>
		/// Works like the group41f overload: null or any other boxed type, including group41f or
		/// group43f, gives false. A boxed group42f is unboxed and compared field by field.
		/// </summary>
		public override bool Equals(Object that)
		{
			if (!(that is group42f))
			{
				return false;
			}
			return Equals((group42f) that);
		}

		/// <summary>
		/// All 42 fields must match, and evaluation stops at the first mismatch while scanning from
		/// n1.
		/// </summary>
		public bool Equals(group42f that)
		{
			return n1 == that.n1 && n2 == that.n2 && n3 == that.n3 && n4 == that.n4 && n5 == that.n5 && n6 == that.n6 && n7 == that.n7 && n8 == that.n8 && n9 == that.n9 && n10 == that.n10 && n11 == that.n11 && n12 == that.n12 && n13 == that.n13 && n14 == that.n14 && n15 == that.n15 && n16 == that.n16 && n17 == that.n17 && n18 == that.n18 && n19 == that.n19 && n20 == that.n20 && n21 == that.n21 && n22 == that.n22 && n23 == that.n23 && n24 == that.n24 && n25 == that.n25 && n26 == that.n26 && n27 == that.n27 && n28 == that.n28 && n29 == that.n29 && n30 == that.n30 && n31 == that.n31 && n32 == that.n32 && n33 == that.n33 && n34 == that.n34 && n35 == that.n35 && n36 == that.n36 && n37 == that.n37 && n38 == that.n38 && n39 == that.n39 && n40 == that.n40 && n41 == that.n41 && n42 == that.n42;
		}

		/// <summary>
		/// Delegates to the typed Equals, and != below is its negation, so the three always agree.
		/// </summary>
		public static bool operator ==(group42f lhs, group42f rhs)
		{
			return lhs.Equals(rhs);
		}

		public static bool operator !=(group42f lhs, group42f rhs)
		{
			return !(lhs.Equals(rhs));
		}

		/// <summary>
		/// Uses the same weighted sum as group41f for n1 to n41, plus n42 weighted by 1301. When
		/// n42 is zero its Int64 hash is zero too, so a group42f hashes the same as a group41f
		/// holding the same first 41 values; this does no harm because the two types never compare
		/// equal.
		/// </summary>
		public override int GetHashCode()
		{
			return n1.GetHashCode() + n2.GetHashCode() * 37 +  n3.GetHashCode() * 59 +  n4.GetHashCode() * 79 +  n5.GetHashCode() * 103 +  n6.GetHashCode() * 131 +  n7.GetHashCode() * 157 +  n8.GetHashCode() * 181 +  n9.GetHashCode() * 211 +  n10.GetHashCode() * 239 +  n11.GetHashCode() * 269 +  n12.GetHashCode() * 293 +  n13.GetHashCode() * 331 +  n14.GetHashCode() * 359 +  n15.GetHashCode() * 389 +  n16.GetHashCode() * 421 +  n17.GetHashCode() * 449 +  n18.GetHashCode() * 479 +  n19.GetHashCode() * 509 +  n20.GetHashCode() * 557 +  n21.GetHashCode() * 587 +  n22.GetHashCode() * 613 +  n23.GetHashCode() * 643 +  n24.GetHashCode() * 673 +  n25.GetHashCode() * 709 +  n26.GetHashCode() * 743 +  n27.GetHashCode() * 773 +  n28.GetHashCode() * 821 +  n29.GetHashCode() * 853 +  n30.GetHashCode() * 881 +  n31.GetHashCode() * 919 +  n32.GetHashCode() * 953 +  n33.GetHashCode() * 991 +  n34.GetHashCode() * 1021 +  n35.GetHashCode() * 1051 +  n36.GetHashCode() * 1091 +  n37.GetHashCode() * 1117 +  n38.GetHashCode() * 1163 +  n39.GetHashCode() * 1201 +  n40.GetHashCode() * 1231 +  n41.GetHashCode() * 1279 +  n42.GetHashCode() * 1301;
		}

		/// <summary>
		/// Lexicographic, from n1 first to n42 last. Example: two values equal in n1 to n41, with
		/// n42 of -5 and 3, give a negative result, because Int64.CompareTo orders signed values
		/// numerically.
		/// </summary>
		public int CompareTo(group42f other)
		{
			int compareVal;
			compareVal = n1.CompareTo(other.n1);
			if (compareVal != 0) return compareVal;
			compareVal = n2.CompareTo(other.n2);
			if (compareVal != 0) return compareVal;
			compareVal = n3.CompareTo(other.n3);
			if (compareVal != 0) return compareVal;
			compareVal = n4.CompareTo(other.n4);
			if (compareVal != 0) return compareVal;
			compareVal = n5.CompareTo(other.n5);
			if (compareVal != 0) return compareVal;
			compareVal = n6.CompareTo(other.n6);
			if (compareVal != 0) return compareVal;
			compareVal = n7.CompareTo(other.n7);
			if (compareVal != 0) return compareVal;
			compareVal = n8.CompareTo(other.n8);
			if (compareVal != 0) return compareVal;
			compareVal = n9.CompareTo(other.n9);
			if (compareVal != 0) return compareVal;
			compareVal = n10.CompareTo(other.n10);
			if (compareVal != 0) return compareVal;
			compareVal = n11.CompareTo(other.n11);
			if (compareVal != 0) return compareVal;
			compareVal = n12.CompareTo(other.n12);
			if (compareVal != 0) return compareVal;
			compareVal = n13.CompareTo(other.n13);
			if (compareVal != 0) return compareVal;
			compareVal = n14.CompareTo(other.n14);
			if (compareVal != 0) return compareVal;
			compareVal = n15.CompareTo(other.n15);
			if (compareVal != 0) return compareVal;
			compareVal = n16.CompareTo(other.n16);
			if (compareVal != 0) return compareVal;
			compareVal = n17.CompareTo(other.n17);
			if (compareVal != 0) return compareVal;
			compareVal = n18.CompareTo(other.n18);
			if (compareVal != 0) return compareVal;
			compareVal = n19.CompareTo(other.n19);
			if (compareVal != 0) return compareVal;
			compareVal = n20.CompareTo(other.n20);
			if (compareVal != 0) return compareVal;
			compareVal = n21.CompareTo(other.n21);
			if (compareVal != 0) return compareVal;
			compareVal = n22.CompareTo(other.n22);
			if (compareVal != 0) return compareVal;
			compareVal = n23.CompareTo(other.n23);
			if (compareVal != 0) return compareVal;
			compareVal = n24.CompareTo(other.n24);
			if (compareVal != 0) return compareVal;
			compareVal = n25.CompareTo(other.n25);
			if (compareVal != 0) return compareVal;
			compareVal = n26.CompareTo(other.n26);
			if (compareVal != 0) return compareVal;
			compareVal = n27.CompareTo(other.n27);
			if (compareVal != 0) return compareVal;
			compareVal = n28.CompareTo(other.n28);
			if (compareVal != 0) return compareVal;
			compareVal = n29.CompareTo(other.n29);
			if (compareVal != 0) return compareVal;
			compareVal = n30.CompareTo(other.n30);
			if (compareVal != 0) return compareVal;
			compareVal = n31.CompareTo(other.n31);
			if (compareVal != 0) return compareVal;
			compareVal = n32.CompareTo(other.n32);
			if (compareVal != 0) return compareVal;
			compareVal = n33.CompareTo(other.n33);
			if (compareVal != 0) return compareVal;
			compareVal = n34.CompareTo(other.n34);
			if (compareVal != 0) return compareVal;
			compareVal = n35.CompareTo(other.n35);
			if (compareVal != 0) return compareVal;
			compareVal = n36.CompareTo(other.n36);
			if (compareVal != 0) return compareVal;
			compareVal = n37.CompareTo(other.n37);
			if (compareVal != 0) return compareVal;
			compareVal = n38.CompareTo(other.n38);
			if (compareVal != 0) return compareVal;
			compareVal = n39.CompareTo(other.n39);
			if (compareVal != 0) return compareVal;
			compareVal = n40.CompareTo(other.n40);
			if (compareVal != 0) return compareVal;
			compareVal = n41.CompareTo(other.n41);
			if (compareVal != 0) return compareVal;
			compareVal = n42.CompareTo(other.n42);
			if (compareVal != 0) return compareVal;
			// Returns zero only when every one of the 42 fields is equal, matching Equals.
			return 0;
		}

	}
	/// <summary>
	/// The third variant, with 43 fields: n43 is compared last in CompareTo and weighted by 1327 in
	/// GetHashCode, and all other members mirror the two structs above.
	/// </summary>
	public struct group43f : IEquatable<group43f>, IComparable<group43f>
	{
		/// <summary>
		/// Field positions n1 to n43 define both equality and sort order, and the default value has
		/// all 43 fields zero.
		/// </summary>
		public Int64 n1, n2, n3, n4, n5, n6, n7, n8, n9, n10, n11, n12, n13, n14, n15, n16, n17, n18, n19, n20, n21, n22, n23, n24, n25, n26, n27, n28, n29, n30, n31, n32, n33, n34, n35, n36, n37, n38, n39, n40, n41, n42, n43;

		/// <summary>
		/// Positional copy of p1 to p43 with no checks. All 43 arguments must be supplied, since no
		/// shorter overload exists.
		/// </summary>
		public group43f(Int64 p1, Int64 p2, Int64 p3, Int64 p4, Int64 p5, Int64 p6, Int64 p7, Int64 p8, Int64 p9, Int64 p10, Int64 p11, Int64 p12, Int64 p13, Int64 p14, Int64 p15, Int64 p16, Int64 p17, Int64 p18, Int64 p19, Int64 p20, Int64 p21, Int64 p22, Int64 p23, Int64 p24, Int64 p25, Int64 p26, Int64 p27, Int64 p28, Int64 p29, Int64 p30, Int64 p31, Int64 p32, Int64 p33, Int64 p34, Int64 p35, Int64 p36, Int64 p37, Int64 p38, Int64 p39, Int64 p40, Int64 p41, Int64 p42, Int64 p43)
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
			n32 = p32;
			n33 = p33;
			n34 = p34;
			n35 = p35;
			n36 = p36;
			n37 = p37;
			n38 = p38;
			n39 = p39;
			n40 = p40;
			n41 = p41;
			n42 = p42;
			n43 = p43;
		}

		/// <summary>
		/// Returns false for null or any object that is not a boxed group43f. Otherwise it unboxes,
		/// which cannot fail after the is-check, and defers to the typed Equals.
		/// </summary>
		public override bool Equals(Object that)
		{
			if (!(that is group43f))
			{
				return false;
			}
			return Equals((group43f) that);
		}

		/// <summary>
		/// Compares all 43 fields pairwise, stopping at the first one that differs.
		/// </summary>
		public bool Equals(group43f that)
		{
			return n1 == that.n1 && n2 == that.n2 && n3 == that.n3 && n4 == that.n4 && n5 == that.n5 && n6 == that.n6 && n7 == that.n7 && n8 == that.n8 && n9 == that.n9 && n10 == that.n10 && n11 == that.n11 && n12 == that.n12 && n13 == that.n13 && n14 == that.n14 && n15 == that.n15 && n16 == that.n16 && n17 == that.n17 && n18 == that.n18 && n19 == that.n19 && n20 == that.n20 && n21 == that.n21 && n22 == that.n22 && n23 == that.n23 && n24 == that.n24 && n25 == that.n25 && n26 == that.n26 && n27 == that.n27 && n28 == that.n28 && n29 == that.n29 && n30 == that.n30 && n31 == that.n31 && n32 == that.n32 && n33 == that.n33 && n34 == that.n34 && n35 == that.n35 && n36 == that.n36 && n37 == that.n37 && n38 == that.n38 && n39 == that.n39 && n40 == that.n40 && n41 == that.n41 && n42 == that.n42 && n43 == that.n43;
		}

		/// <summary>
		/// Routes through the typed Equals, so == and != stay consistent with Equals and with each
		/// other.
		/// </summary>
		public static bool operator ==(group43f lhs, group43f rhs)
		{
			return lhs.Equals(rhs);
		}

		public static bool operator !=(group43f lhs, group43f rhs)
		{
			return !(lhs.Equals(rhs));
		}

		/// <summary>
		/// Weighted sum in wrapping int arithmetic, as in the structs above. Example: n43 = 1 with
		/// the rest zero gives 1327, and n1 = 1327 with the rest zero also gives 1327. This shows
		/// that distinct values can collide, so hash-based lookups still rely on Equals to tell
		/// them apart.
		/// </summary>
		public override int GetHashCode()
		{
			return n1.GetHashCode() + n2.GetHashCode() * 37 +  n3.GetHashCode() * 59 +  n4.GetHashCode() * 79 +  n5.GetHashCode() * 103 +  n6.GetHashCode() * 131 +  n7.GetHashCode() * 157 +  n8.GetHashCode() * 181 +  n9.GetHashCode() * 211 +  n10.GetHashCode() * 239 +  n11.GetHashCode() * 269 +  n12.GetHashCode() * 293 +  n13.GetHashCode() * 331 +  n14.GetHashCode() * 359 +  n15.GetHashCode() * 389 +  n16.GetHashCode() * 421 +  n17.GetHashCode() * 449 +  n18.GetHashCode() * 479 +  n19.GetHashCode() * 509 +  n20.GetHashCode() * 557 +  n21.GetHashCode() * 587 +  n22.GetHashCode() * 613 +  n23.GetHashCode() * 643 +  n24.GetHashCode() * 673 +  n25.GetHashCode() * 709 +  n26.GetHashCode() * 743 +  n27.GetHashCode() * 773 +  n28.GetHashCode() * 821 +  n29.GetHashCode() * 853 +  n30.GetHashCode() * 881 +  n31.GetHashCode() * 919 +  n32.GetHashCode() * 953 +  n33.GetHashCode() * 991 +  n34.GetHashCode() * 1021 +  n35.GetHashCode() * 1051 +  n36.GetHashCode() * 1091 +  n37.GetHashCode() * 1117 +  n38.GetHashCode() * 1163 +  n39.GetHashCode() * 1201 +  n40.GetHashCode() * 1231 +  n41.GetHashCode() * 1279 +  n42.GetHashCode() * 1301 +  n43.GetHashCode() * 1327;
		}

		/// <summary>
		/// Applies the same lexicographic rule across 43 fields. Any nonzero result is exactly what
		/// Int64.CompareTo returned for the first field that differs.
		/// </summary>
		public int CompareTo(group43f other)
		{
			int compareVal;
			compareVal = n1.CompareTo(other.n1);
			if (compareVal != 0) return compareVal;
			compareVal = n2.CompareTo(other.n2);
			if (compareVal != 0) return compareVal;
			compareVal = n3.CompareTo(other.n3);
			if (compareVal != 0) return compareVal;
			compareVal = n4.CompareTo(other.n4);
			if (compareVal != 0) return compareVal;
			compareVal = n5.CompareTo(other.n5);
			if (compareVal != 0) return compareVal;
			compareVal = n6.CompareTo(other.n6);
			if (compareVal != 0) return compareVal;
			compareVal = n7.CompareTo(other.n7);
			if (compareVal != 0) return compareVal;
			compareVal = n8.CompareTo(other.n8);
			if (compareVal != 0) return compareVal;
			compareVal = n9.CompareTo(other.n9);
			if (compareVal != 0) return compareVal;
			compareVal = n10.CompareTo(other.n10);
			if (compareVal != 0) return compareVal;
			compareVal = n11.CompareTo(other.n11);
			if (compareVal != 0) return compareVal;
			compareVal = n12.CompareTo(other.n12);
			if (compareVal != 0) return compareVal;
			compareVal = n13.CompareTo(other.n13);
			if (compareVal != 0) return compareVal;
			compareVal = n14.CompareTo(other.n14);
			if (compareVal != 0) return compareVal;
			compareVal = n15.CompareTo(other.n15);
			if (compareVal != 0) return compareVal;
			compareVal = n16.CompareTo(other.n16);
			if (compareVal != 0) return compareVal;
			compareVal = n17.CompareTo(other.n17);
			if (compareVal != 0) return compareVal;
			compareVal = n18.CompareTo(other.n18);
			if (compareVal != 0) return compareVal;
			compareVal = n19.CompareTo(other.n19);
			if (compareVal != 0) return compareVal;
			compareVal = n20.CompareTo(other.n20);
			if (compareVal != 0) return compareVal;
			compareVal = n21.CompareTo(other.n21);
			if (compareVal != 0) return compareVal;
			compareVal = n22.CompareTo(other.n22);
			if (compareVal != 0) return compareVal;
			compareVal = n23.CompareTo(other.n23);
			if (compareVal != 0) return compareVal;
			compareVal = n24.CompareTo(other.n24);
			if (compareVal != 0) return compareVal;
			compareVal = n25.CompareTo(other.n25);
			if (compareVal != 0) return compareVal;
			compareVal = n26.CompareTo(other.n26);
			if (compareVal != 0) return compareVal;
			compareVal = n27.CompareTo(other.n27);
			if (compareVal != 0) return compareVal;
			compareVal = n28.CompareTo(other.n28);
			if (compareVal != 0) return compareVal;
			compareVal = n29.CompareTo(other.n29);
			if (compareVal != 0) return compareVal;
			compareVal = n30.CompareTo(other.n30);
			if (compareVal != 0) return compareVal;
			compareVal = n31.CompareTo(other.n31);
			if (compareVal != 0) return compareVal;
			compareVal = n32.CompareTo(other.n32);
			if (compareVal != 0) return compareVal;
			compareVal = n33.CompareTo(other.n33);
			if (compareVal != 0) return compareVal;
			compareVal = n34.CompareTo(other.n34);
			if (compareVal != 0) return compareVal;
			compareVal = n35.CompareTo(other.n35);
			if (compareVal != 0) return compareVal;
			compareVal = n36.CompareTo(other.n36);
			if (compareVal != 0) return compareVal;
			compareVal = n37.CompareTo(other.n37);
			if (compareVal != 0) return compareVal;
			compareVal = n38.CompareTo(other.n38);
			if (compareVal != 0) return compareVal;
			compareVal = n39.CompareTo(other.n39);
			if (compareVal != 0) return compareVal;
			compareVal = n40.CompareTo(other.n40);
			if (compareVal != 0) return compareVal;
			compareVal = n41.CompareTo(other.n41);
			if (compareVal != 0) return compareVal;
			compareVal = n42.CompareTo(other.n42);
			if (compareVal != 0) return compareVal;
			compareVal = n43.CompareTo(other.n43);
			if (compareVal != 0) return compareVal;
			// Zero here means all 43 fields are equal, the same condition under which Equals
			// returns true.
			return 0;
		}

	}

}
