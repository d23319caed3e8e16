/*
 * Stores 54 signed 64-bit integers as a single value type with field-by-field equality, a
 * weighted-sum hash and a lexicographic ordering. The three operations cover n1 through n54 alike,
 * which keeps them consistent: Equal values hash equally, and CompareTo yields 0 exactly when
 * Equals is true. The layout and methods match the 53-field struct plus one more field, n54. That
 * field is compared last, and its hash weight, 1747, follows n53's 1709. Instances share no state
 * and need no setup; the all-zero default is a valid value.
 */
namespace irdb
{
	/// <summary>
	/// With 54 Int64 fields the struct carries 432 bytes of data, all copied on assignment and
	/// whenever it is passed by value, as both operators and the typed Equals and CompareTo
	/// parameters do.
	/// </summary>
	public struct group54f : System.IEquatable<group54f>, System.IComparable<group54f>
	{
		/// <summary>
		/// n1 is the most significant field for ordering and the only field hashed without a
		/// multiplier.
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
		/// <summary>
		/// n54 is the least significant field: CompareTo reaches it only when n1..n53 are all
		/// equal, and it adds n54's hash times 1747 to the sum.
		/// </summary>
		public System.Int64 n54;

		/// <summary>
		/// Copies p1..p54 into n1..n54 in order without validation; argument order is the field
		/// order, so swapping two arguments yields a different value that is neither Equal nor
		/// CompareTo-equal.
		/// </summary>
		public group54f(System.Int64 p1, System.Int64 p2, System.Int64 p3, System.Int64 p4, System.Int64 p5, System.Int64 p6, System.Int64 p7, System.Int64 p8, System.Int64 p9, System.Int64 p10, System.Int64 p11, System.Int64 p12, System.Int64 p13, System.Int64 p14, System.Int64 p15, System.Int64 p16, System.Int64 p17, System.Int64 p18, System.Int64 p19, System.Int64 p20, System.Int64 p21, System.Int64 p22, System.Int64 p23, System.Int64 p24, System.Int64 p25, System.Int64 p26, System.Int64 p27, System.Int64 p28, System.Int64 p29, System.Int64 p30, System.Int64 p31, System.Int64 p32, System.Int64 p33, System.Int64 p34, System.Int64 p35, System.Int64 p36, System.Int64 p37, System.Int64 p38, System.Int64 p39, System.Int64 p40, System.Int64 p41, System.Int64 p42, System.Int64 p43, System.Int64 p44, System.Int64 p45, System.Int64 p46, System.Int64 p47, System.Int64 p48, System.Int64 p49, System.Int64 p50, System.Int64 p51, System.Int64 p52, System.Int64 p53, System.Int64 p54)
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
			n44 = p44;
			n45 = p45;
			n46 = p46;
			n47 = p47;
			n48 = p48;
			n49 = p49;
			n50 = p50;
			n51 = p51;
			n52 = p52;
			n53 = p53;
			n54 = p54;
		}

		/// <summary>
		/// Gives false for null or any object that is not a boxed group54f; otherwise it compares
		/// an unboxed copy through the typed overload.
		/// </summary>
		public override bool Equals(object that) { return (!(that is group54f)) ? false : this.Equals((group54f)that); }

		public bool Equals(group54f that)
		{
			// Compares n1 through n54 in order and stops at the first unequal pair; only a match
			// on every one of the 54 fields yields true.
			return (n1 == that.n1) && (n2 == that.n2) && (n3 == that.n3) && (n4 == that.n4) && (n5 == that.n5) && (n6 == that.n6) && (n7 == that.n7) && (n8 == that.n8) && (n9 == that.n9) && (n10 == that.n10) && (n11 == that.n11) && (n12 == that.n12) && (n13 == that.n13) && (n14 == that.n14) && (n15 == that.n15) && (n16 == that.n16) && (n17 == that.n17) && (n18 == that.n18) && (n19 == that.n19) && (n20 == that.n20) && (n21 == that.n21) && (n22 == that.n22) && (n23 == that.n23) && (n24 == that.n24) && (n25 == that.n25) && (n26 == that.n26) && (n27 == that.n27) && (n28 == that.n28) && (n29 == that.n29) && (n30 == that.n30) && (n31 == that.n31) && (n32 == that.n32) && (n33 == that.n33) && (n34 == that.n34) && (n35 == that.n35) && (n36 == that.n36) && (n37 == that.n37) && (n38 == that.n38) && (n39 == that.n39) && (n40 == that.n40) && (n41 == that.n41) && (n42 == that.n42) && (n43 == that.n43) && (n44 == that.n44) && (n45 == that.n45) && (n46 == that.n46) && (n47 == that.n47) && (n48 == that.n48) && (n49 == that.n49) && (n50 == that.n50) && (n51 == that.n51) && (n52 == that.n52) && (n53 == that.n53) && (n54 == that.n54);
		}

		/// <summary>
		/// == and != both forward to Equals(group54f), so all equality paths share one definition.
		/// </summary>
		public static bool operator ==(group54f lhs, group54f rhs) { return lhs.Equals(rhs); }

		public static bool operator !=(group54f lhs, group54f rhs) { return !lhs.Equals(rhs); }

		public override System.Int32 GetHashCode()
		{
			// Multiplies each field's Int64 hash by a distinct fixed weight, from 1 for n1 to 1747
			// for n54, and adds the products as Int32 values that wrap around on overflow in the
			// default unchecked context. For example, a value whose fields are all zero except n54
			// = 1 hashes to 1747. The same value with n1 = 1 instead hashes to 1, so values that
			// differ only by which field holds a number tend to land in different buckets.
			return n1.GetHashCode() + (n2.GetHashCode() * 37) + (n3.GetHashCode() * 59) + (n4.GetHashCode() * 79) + (n5.GetHashCode() * 103) + (n6.GetHashCode() * 131) + (n7.GetHashCode() * 157) + (n8.GetHashCode() * 181) + (n9.GetHashCode() * 211) + (n10.GetHashCode() * 239) + (n11.GetHashCode() * 269) + (n12.GetHashCode() * 293) + (n13.GetHashCode() * 331) + (n14.GetHashCode() * 359) + (n15.GetHashCode() * 389) + (n16.GetHashCode() * 421) + (n17.GetHashCode() * 449) + (n18.GetHashCode() * 479) + (n19.GetHashCode() * 509) + (n20.GetHashCode() * 557) + (n21.GetHashCode() * 587) + (n22.GetHashCode() * 613) + (n23.GetHashCode() * 643) + (n24.GetHashCode() * 673) + (n25.GetHashCode() * 709) + (n26.GetHashCode() * 743) + (n27.GetHashCode() * 773) + (n28.GetHashCode() * 821) + (n29.GetHashCode() * 853) + (n30.GetHashCode() * 881) + (n31.GetHashCode() * 919) + (n32.GetHashCode() * 953) + (n33.GetHashCode() * 991) + (n34.GetHashCode() * 1021) + (n35.GetHashCode() * 1051) + (n36.GetHashCode() * 1091) + (n37.GetHashCode() * 1117) + (n38.GetHashCode() * 1163) + (n39.GetHashCode() * 1201) + (n40.GetHashCode() * 1231) + (n41.GetHashCode() * 1279) + (n42.GetHashCode() * 1301) + (n43.GetHashCode() * 1327) + (n44.GetHashCode() * 1399) + (n45.GetHashCode() * 1433) + (n46.GetHashCode() * 1459) + (n47.GetHashCode() * 1489) + (n48.GetHashCode() * 1531) + (n49.GetHashCode() * 1567) + (n50.GetHashCode() * 1601) + (n51.GetHashCode() * 1621) + (n52.GetHashCode() * 1667) + (n53.GetHashCode() * 1709) + (n54.GetHashCode() * 1747);
		}

		public System.Int32 CompareTo(group54f other)
		{
			int ret;

			// Walks the fields from n1 to n54 and returns the first nonzero result, which gives
			// lexicographic order. For example, two values that are equal up to n53 but have n54 =
			// -5 and n54 = 3 compare as negative at the final step.
			ret = n1.CompareTo(other.n1);
			if (ret != 0) return ret;
			ret = n2.CompareTo(other.n2);
			if (ret != 0) return ret;
			ret = n3.CompareTo(other.n3);
			if (ret != 0) return ret;
			ret = n4.CompareTo(other.n4);
			if (ret != 0) return ret;
			ret = n5.CompareTo(other.n5);
			if (ret != 0) return ret;
			ret = n6.CompareTo(other.n6);
			if (ret != 0) return ret;
			ret = n7.CompareTo(other.n7);
			if (ret != 0) return ret;
			ret = n8.CompareTo(other.n8);
			if (ret != 0) return ret;
			ret = n9.CompareTo(other.n9);
			if (ret != 0) return ret;
			ret = n10.CompareTo(other.n10);
			if (ret != 0) return ret;
			ret = n11.CompareTo(other.n11);
			if (ret != 0) return ret;
			ret = n12.CompareTo(other.n12);
			if (ret != 0) return ret;
			ret = n13.CompareTo(other.n13);
			if (ret != 0) return ret;
			ret = n14.CompareTo(other.n14);
			if (ret != 0) return ret;
			ret = n15.CompareTo(other.n15);
			if (ret != 0) return ret;
			ret = n16.CompareTo(other.n16);
			if (ret != 0) return ret;
			ret = n17.CompareTo(other.n17);
			if (ret != 0) return ret;
			ret = n18.CompareTo(other.n18);
			if (ret != 0) return ret;
			ret = n19.CompareTo(other.n19);
			if (ret != 0) return ret;
			ret = n20.CompareTo(other.n20);
			if (ret != 0) return ret;
			ret = n21.CompareTo(other.n21);
			if (ret != 0) return ret;
			ret = n22.CompareTo(other.n22);
			if (ret != 0) return ret;
			ret = n23.CompareTo(other.n23);
			if (ret != 0) return ret;
			ret = n24.CompareTo(other.n24);
			if (ret != 0) return ret;
			ret = n25.CompareTo(other.n25);
			if (ret != 0) return ret;
			ret = n26.CompareTo(other.n26);
			if (ret != 0) return ret;
			ret = n27.CompareTo(other.n27);
			if (ret != 0) return ret;
			ret = n28.CompareTo(other.n28);
			if (ret != 0) return ret;
			ret = n29.CompareTo(other.n29);
			if (ret != 0) return ret;
			ret = n30.CompareTo(other.n30);
			if (ret != 0) return ret;
			ret = n31.CompareTo(other.n31);
			if (ret != 0) return ret;
			ret = n32.CompareTo(other.n32);
			if (ret != 0) return ret;
			ret = n33.CompareTo(other.n33);
			if (ret != 0) return ret;
			ret = n34.CompareTo(other.n34);
			if (ret != 0) return ret;
			ret = n35.CompareTo(other.n35);
			if (ret != 0) return ret;
			ret = n36.CompareTo(other.n36);
			if (ret != 0) return ret;
			ret = n37.CompareTo(other.n37);
			if (ret != 0) return ret;
			ret = n38.CompareTo(other.n38);
			if (ret != 0) return ret;
			ret = n39.CompareTo(other.n39);
			if (ret != 0) return ret;
			ret = n40.CompareTo(other.n40);
			if (ret != 0) return ret;
			ret = n41.CompareTo(other.n41);
			if (ret != 0) return ret;
			ret = n42.CompareTo(other.n42);
			if (ret != 0) return ret;
			ret = n43.CompareTo(other.n43);
			if (ret != 0) return ret;
			ret = n44.CompareTo(other.n44);
			if (ret != 0) return ret;
			ret = n45.CompareTo(other.n45);
			if (ret != 0) return ret;
			ret = n46.CompareTo(other.n46);
			if (ret != 0) return ret;
			ret = n47.CompareTo(other.n47);
			if (ret != 0) return ret;
			ret = n48.CompareTo(other.n48);
			if (ret != 0) return ret;
			ret = n49.CompareTo(other.n49);
			if (ret != 0) return ret;
			ret = n50.CompareTo(other.n50);
			if (ret != 0) return ret;
			ret = n51.CompareTo(other.n51);
			if (ret != 0) return ret;
			ret = n52.CompareTo(other.n52);
			if (ret != 0) return ret;
			ret = n53.CompareTo(other.n53);
			if (ret != 0) return ret;
			// Returns n54's result as is, so 0 means all 54 fields are equal, matching Equals and
			// keeping sorted collections consistent with equality.
			return n54.CompareTo(other.n54);
		}
	}
}
