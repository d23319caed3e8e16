/*
 * Defines a 21-field value tuple used as the element type of a combined column, with field-wise
 * equality, lexicographic ordering and hashing driven by per-type comparers held in static fields.
 * Its main routine, constructColumn, takes 21 equally long columns, each of which stores a small
 * integer code per row that indexes its xref value table, and builds one hidden column whose
 * values are the distinct 21-field combinations that occur row by row. Large inputs whose combined
 * code space fits in a long take a parallel path: each row's codes are packed into one mixed-radix
 * key, distinct keys are found with an atomic bitmap or a parallel sort, each distinct key is
 * decoded back into a tuple, and every row is then mapped to its tuple's index. Other inputs go to
 * a generated constructor or are added row by row and compiled by the column itself. The remaining
 * members report the tuple's type name, string length, size and whether any field type is a
 * string.
 */
using System;
using System.Collections.Generic;
using System.Text;

using System.Threading;
using System.Threading.Tasks;

using irdb.sort;


namespace irdb {
  /// <summary>
  /// A value type holding one value of each of the 21 parameter types. Each parameter must be
  /// comparable and equatable with itself so the static comparers below can order and match every
  /// field. Instances live in value tables and dictionaries, so Equals, CompareTo and GetHashCode
  /// must stay consistent with one another whenever a field or its comparer changes.
  /// </summary>
  public struct Join_21<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13, P14, P15, P16, P17, P18, P19, P20, P21> : IComparable<Join_21<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13, P14, P15, P16, P17, P18, P19, P20, P21>>
  	,System.IEquatable<Join_21<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13, P14, P15, P16, P17, P18, P19, P20, P21>>
  	,JSMeasurer

													 where P1 : IComparable<P1>, System.IEquatable<P1> 													 where P2 : IComparable<P2>, System.IEquatable<P2> 													 where P3 : IComparable<P3>, System.IEquatable<P3> 													 where P4 : IComparable<P4>, System.IEquatable<P4> 													 where P5 : IComparable<P5>, System.IEquatable<P5> 													 where P6 : IComparable<P6>, System.IEquatable<P6> 													 where P7 : IComparable<P7>, System.IEquatable<P7> 													 where P8 : IComparable<P8>, System.IEquatable<P8> 													 where P9 : IComparable<P9>, System.IEquatable<P9> 													 where P10 : IComparable<P10>, System.IEquatable<P10> 													 where P11 : IComparable<P11>, System.IEquatable<P11> 													 where P12 : IComparable<P12>, System.IEquatable<P12> 													 where P13 : IComparable<P13>, System.IEquatable<P13> 													 where P14 : IComparable<P14>, System.IEquatable<P14> 													 where P15 : IComparable<P15>, System.IEquatable<P15> 													 where P16 : IComparable<P16>, System.IEquatable<P16> 													 where P17 : IComparable<P17>, System.IEquatable<P17> 													 where P18 : IComparable<P18>, System.IEquatable<P18> 													 where P19 : IComparable<P19>, System.IEquatable<P19> 													 where P20 : IComparable<P20>, System.IEquatable<P20> 													 where P21 : IComparable<P21>, System.IEquatable<P21>
	{
		// One equality comparer per field type, fetched from Util when the closed generic type is
		// first used. Static fields of a generic struct exist once per set of type arguments, so a
		// Join_21 over other types gets its own comparers. Equals and GetHashCode both read these,
		// which keeps tuples that compare equal hashing alike.
		private static System.Collections.Generic.IEqualityComparer<P1> p1Equality = Util.getDefaultEqualityComparer<P1>();
		private static System.Collections.Generic.IEqualityComparer<P2> p2Equality = Util.getDefaultEqualityComparer<P2>();
		private static System.Collections.Generic.IEqualityComparer<P3> p3Equality = Util.getDefaultEqualityComparer<P3>();
		private static System.Collections.Generic.IEqualityComparer<P4> p4Equality = Util.getDefaultEqualityComparer<P4>();
		private static System.Collections.Generic.IEqualityComparer<P5> p5Equality = Util.getDefaultEqualityComparer<P5>();
		private static System.Collections.Generic.IEqualityComparer<P6> p6Equality = Util.getDefaultEqualityComparer<P6>();
		private static System.Collections.Generic.IEqualityComparer<P7> p7Equality = Util.getDefaultEqualityComparer<P7>();
		private static System.Collections.Generic.IEqualityComparer<P8> p8Equality = Util.getDefaultEqualityComparer<P8>();
		private static System.Collections.Generic.IEqualityComparer<P9> p9Equality = Util.getDefaultEqualityComparer<P9>();
		private static System.Collections.Generic.IEqualityComparer<P10> p10Equality = Util.getDefaultEqualityComparer<P10>();
		private static System.Collections.Generic.IEqualityComparer<P11> p11Equality = Util.getDefaultEqualityComparer<P11>();
		private static System.Collections.Generic.IEqualityComparer<P12> p12Equality = Util.getDefaultEqualityComparer<P12>();
		private static System.Collections.Generic.IEqualityComparer<P13> p13Equality = Util.getDefaultEqualityComparer<P13>();
		private static System.Collections.Generic.IEqualityComparer<P14> p14Equality = Util.getDefaultEqualityComparer<P14>();
		private static System.Collections.Generic.IEqualityComparer<P15> p15Equality = Util.getDefaultEqualityComparer<P15>();
		private static System.Collections.Generic.IEqualityComparer<P16> p16Equality = Util.getDefaultEqualityComparer<P16>();
		private static System.Collections.Generic.IEqualityComparer<P17> p17Equality = Util.getDefaultEqualityComparer<P17>();
		private static System.Collections.Generic.IEqualityComparer<P18> p18Equality = Util.getDefaultEqualityComparer<P18>();
		private static System.Collections.Generic.IEqualityComparer<P19> p19Equality = Util.getDefaultEqualityComparer<P19>();
		private static System.Collections.Generic.IEqualityComparer<P20> p20Equality = Util.getDefaultEqualityComparer<P20>();
		private static System.Collections.Generic.IEqualityComparer<P21> p21Equality = Util.getDefaultEqualityComparer<P21>();
		
		// Matching ordering comparers, shared by all instances of the same closed type. CompareTo
		// walks them from p1 to p21, so p1 is the most significant field.
		private static System.Collections.Generic.IComparer<P1> p1Comp = Util.getDefaultComparer<P1>();
		private static System.Collections.Generic.IComparer<P2> p2Comp = Util.getDefaultComparer<P2>();
		private static System.Collections.Generic.IComparer<P3> p3Comp = Util.getDefaultComparer<P3>();
		private static System.Collections.Generic.IComparer<P4> p4Comp = Util.getDefaultComparer<P4>();
		private static System.Collections.Generic.IComparer<P5> p5Comp = Util.getDefaultComparer<P5>();
		private static System.Collections.Generic.IComparer<P6> p6Comp = Util.getDefaultComparer<P6>();
		private static System.Collections.Generic.IComparer<P7> p7Comp = Util.getDefaultComparer<P7>();
		private static System.Collections.Generic.IComparer<P8> p8Comp = Util.getDefaultComparer<P8>();
		private static System.Collections.Generic.IComparer<P9> p9Comp = Util.getDefaultComparer<P9>();
		private static System.Collections.Generic.IComparer<P10> p10Comp = Util.getDefaultComparer<P10>();
		private static System.Collections.Generic.IComparer<P11> p11Comp = Util.getDefaultComparer<P11>();
		private static System.Collections.Generic.IComparer<P12> p12Comp = Util.getDefaultComparer<P12>();
		private static System.Collections.Generic.IComparer<P13> p13Comp = Util.getDefaultComparer<P13>();
		private static System.Collections.Generic.IComparer<P14> p14Comp = Util.getDefaultComparer<P14>();
		private static System.Collections.Generic.IComparer<P15> p15Comp = Util.getDefaultComparer<P15>();
		private static System.Collections.Generic.IComparer<P16> p16Comp = Util.getDefaultComparer<P16>();
		private static System.Collections.Generic.IComparer<P17> p17Comp = Util.getDefaultComparer<P17>();
		private static System.Collections.Generic.IComparer<P18> p18Comp = Util.getDefaultComparer<P18>();
		private static System.Collections.Generic.IComparer<P19> p19Comp = Util.getDefaultComparer<P19>();
		private static System.Collections.Generic.IComparer<P20> p20Comp = Util.getDefaultComparer<P20>();
		private static System.Collections.Generic.IComparer<P21> p21Comp = Util.getDefaultComparer<P21>();

		// The fields are public and mutable. constructColumn fills them one by one on a reused
		// local tuple rather than calling the constructor, and callers can read them directly.
		public P1 p1;
		public P2 p2;
		public P3 p3;
		public P4 p4;
		public P5 p5;
		public P6 p6;
		public P7 p7;
		public P8 p8;
		public P9 p9;
		public P10 p10;
		public P11 p11;
		public P12 p12;
		public P13 p13;
		public P14 p14;
		public P15 p15;
		public P16 p16;
		public P17 p17;
		public P18 p18;
		public P19 p19;
		public P20 p20;
		public P21 p21;

 		// Private, so only code inside the struct can call it; constructColumn builds its tuples
 		// from the parameterless default value plus field writes rather than through this
 		// constructor.
 		private Join_21(P1 p1, P2 p2, P3 p3, P4 p4, P5 p5, P6 p6, P7 p7, P8 p8, P9 p9, P10 p10, P11 p11, P12 p12, P13 p13, P14 p14, P15 p15, P16 p16, P17 p17, P18 p18, P19 p19, P20 p20, P21 p21)
		{
			this.p1 = p1;
			this.p2 = p2;
			this.p3 = p3;
			this.p4 = p4;
			this.p5 = p5;
			this.p6 = p6;
			this.p7 = p7;
			this.p8 = p8;
			this.p9 = p9;
			this.p10 = p10;
			this.p11 = p11;
			this.p12 = p12;
			this.p13 = p13;
			this.p14 = p14;
			this.p15 = p15;
			this.p16 = p16;
			this.p17 = p17;
			this.p18 = p18;
			this.p19 = p19;
			this.p20 = p20;
			this.p21 = p21;
		}

		// Field-by-field equality using each field's comparer. The && chain stops at the first
		// field that differs, so the cost depends on how early two tuples diverge, and p21 is only
		// compared when the first 20 fields match.
		public bool Equals(Join_21<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13, P14, P15, P16, P17, P18, P19, P20, P21> that)
		{
			return p1Equality.Equals(this.p1, that.p1)
				&& p2Equality.Equals(this.p2, that.p2)
				&& p3Equality.Equals(this.p3, that.p3)
				&& p4Equality.Equals(this.p4, that.p4)
				&& p5Equality.Equals(this.p5, that.p5)
				&& p6Equality.Equals(this.p6, that.p6)
				&& p7Equality.Equals(this.p7, that.p7)
				&& p8Equality.Equals(this.p8, that.p8)
				&& p9Equality.Equals(this.p9, that.p9)
				&& p10Equality.Equals(this.p10, that.p10)
				&& p11Equality.Equals(this.p11, that.p11)
				&& p12Equality.Equals(this.p12, that.p12)
				&& p13Equality.Equals(this.p13, that.p13)
				&& p14Equality.Equals(this.p14, that.p14)
				&& p15Equality.Equals(this.p15, that.p15)
				&& p16Equality.Equals(this.p16, that.p16)
				&& p17Equality.Equals(this.p17, that.p17)
				&& p18Equality.Equals(this.p18, that.p18)
				&& p19Equality.Equals(this.p19, that.p19)
				&& p20Equality.Equals(this.p20, that.p20)
				&& p21Equality.Equals(this.p21, that.p21);
		}
		
		// Delegates to Equals, so == on two tuples follows the per-field comparers rather than a
		// bitwise comparison of the struct.
		public static bool operator ==(Join_21<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13, P14, P15, P16, P17, P18, P19, P20, P21> lhs, Join_21<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13, P14, P15, P16, P17, P18, P19, P20, P21> rhs)
        {
            return lhs.Equals(rhs);
        }

        // Exact negation of Equals, which keeps the two operators consistent with each other.
        public static bool operator !=(Join_21<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13, P14, P15, P16, P17, P18, P19, P20, P21> lhs, Join_21<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13, P14, P15, P16, P17, P18, P19, P20, P21> rhs)
        {
            return !(lhs.Equals(rhs));
        }

		// Lexicographic comparison. The first field whose comparer returns non-zero decides the
		// result, and later fields are consulted only on ties. For example, if p1 differs, the
		// answer is p1's comparison no matter what p2 to p21 hold.
		public int CompareTo(Join_21<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13, P14, P15, P16, P17, P18, P19, P20, P21> other)
		{
			int temp;

			// Each step returns the raw comparer result, so callers should test only its sign and
			// should not expect exactly -1 or 1.
			temp = p1Comp.Compare(p1, other.p1);
			if (temp != 0)
				return temp;

			temp = p2Comp.Compare(p2, other.p2);
			if (temp != 0)
				return temp;

			temp = p3Comp.Compare(p3, other.p3);
			if (temp != 0)
				return temp;

			temp = p4Comp.Compare(p4, other.p4);
			if (temp != 0)
				return temp;

			temp = p5Comp.Compare(p5, other.p5);
			if (temp != 0)
				return temp;

			temp = p6Comp.Compare(p6, other.p6);
			if (temp != 0)
				return temp;

			temp = p7Comp.Compare(p7, other.p7);
			if (temp != 0)
				return temp;

			temp = p8Comp.Compare(p8, other.p8);
			if (temp != 0)
				return temp;

			temp = p9Comp.Compare(p9, other.p9);
			if (temp != 0)
				return temp;

			temp = p10Comp.Compare(p10, other.p10);
			if (temp != 0)
				return temp;

			temp = p11Comp.Compare(p11, other.p11);
			if (temp != 0)
				return temp;

			temp = p12Comp.Compare(p12, other.p12);
			if (temp != 0)
				return temp;

			temp = p13Comp.Compare(p13, other.p13);
			if (temp != 0)
				return temp;

			temp = p14Comp.Compare(p14, other.p14);
			if (temp != 0)
				return temp;

			temp = p15Comp.Compare(p15, other.p15);
			if (temp != 0)
				return temp;

			temp = p16Comp.Compare(p16, other.p16);
			if (temp != 0)
				return temp;

			temp = p17Comp.Compare(p17, other.p17);
			if (temp != 0)
				return temp;

			temp = p18Comp.Compare(p18, other.p18);
			if (temp != 0)
				return temp;

			temp = p19Comp.Compare(p19, other.p19);
			if (temp != 0)
				return temp;

			temp = p20Comp.Compare(p20, other.p20);
			if (temp != 0)
				return temp;

			// The last field needs no tie test: its comparison is the final answer, and 0 here
			// means all 21 fields compared equal.
			return p21Comp.Compare(p21, other.p21);
		}
		
		// Weighted sum of the per-field hash codes, each scaled by its own fixed multiplier so the
		// fields do not all contribute with the same weight. It uses the same equality comparers
		// as Equals, so tuples that Equals treats as equal get the same hash. Under unchecked
		// arithmetic, the C# default, the products and the sum wrap around instead of throwing.
		public override int GetHashCode()
		{
			return p1Equality.GetHashCode(p1) * 40239131
				+ p2Equality.GetHashCode(p2) * 74293
				+ p3Equality.GetHashCode(p3) * 901
				+ p4Equality.GetHashCode(p4) * 39134129
				+ p5Equality.GetHashCode(p5) * 213449
				+ p6Equality.GetHashCode(p6) * 3812379
				+ p7Equality.GetHashCode(p7) * 1103
				+ p8Equality.GetHashCode(p8) * 1327
				+ p9Equality.GetHashCode(p9) * 1597
				+ p10Equality.GetHashCode(p10) * 1931
				+ p11Equality.GetHashCode(p11) * 2333
				+ p12Equality.GetHashCode(p12) * 2801
				+ p13Equality.GetHashCode(p13) * 3371
				+ p14Equality.GetHashCode(p14) * 4049
				+ p15Equality.GetHashCode(p15) * 4861
				+ p16Equality.GetHashCode(p16) * 5839
				+ p17Equality.GetHashCode(p17) * 7013
				+ p18Equality.GetHashCode(p18) * 8419
				+ p19Equality.GetHashCode(p19) * 10103
				+ p20Equality.GetHashCode(p20) * 12143
				+ p21Equality.GetHashCode(p21) * 14591;
		}

		// Builds a combined column from 21 source columns in which row j of the result holds the
		// tuple of the 21 values at row j. It returns null when any row count differs from the
		// first column's. The argument order sets the field order and, through CompareTo and the
		// mixed-radix keys below, which column is most significant.
		public static InMemoryColumn<Join_21<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13, P14, P15, P16, P17, P18, P19, P20, P21>> constructColumn(InMemoryColumnBase p_col1, InMemoryColumnBase p_col2, InMemoryColumnBase p_col3, InMemoryColumnBase p_col4, InMemoryColumnBase p_col5, InMemoryColumnBase p_col6, InMemoryColumnBase p_col7, InMemoryColumnBase p_col8, InMemoryColumnBase p_col9, 			InMemoryColumnBase p_col10, InMemoryColumnBase p_col11, InMemoryColumnBase p_col12, InMemoryColumnBase p_col13, InMemoryColumnBase p_col14, InMemoryColumnBase p_col15, InMemoryColumnBase p_col16, InMemoryColumnBase p_col17, InMemoryColumnBase p_col18, InMemoryColumnBase p_col19, 			InMemoryColumnBase p_col20, InMemoryColumnBase p_col21)
		{
			// Downcasts each base column to its typed form. A column whose element type does not
			// match the corresponding type parameter makes the cast throw InvalidCastException
			// before any work starts.
			InMemoryColumn<P1> col1 = (InMemoryColumn<P1>)p_col1;
			InMemoryColumn<P2> col2 = (InMemoryColumn<P2>)p_col2;
			InMemoryColumn<P3> col3 = (InMemoryColumn<P3>)p_col3;
			InMemoryColumn<P4> col4 = (InMemoryColumn<P4>)p_col4;
			InMemoryColumn<P5> col5 = (InMemoryColumn<P5>)p_col5;
			InMemoryColumn<P6> col6 = (InMemoryColumn<P6>)p_col6;
			InMemoryColumn<P7> col7 = (InMemoryColumn<P7>)p_col7;
			InMemoryColumn<P8> col8 = (InMemoryColumn<P8>)p_col8;
			InMemoryColumn<P9> col9 = (InMemoryColumn<P9>)p_col9;
			InMemoryColumn<P10> col10 = (InMemoryColumn<P10>)p_col10;
			InMemoryColumn<P11> col11 = (InMemoryColumn<P11>)p_col11;
			InMemoryColumn<P12> col12 = (InMemoryColumn<P12>)p_col12;
			InMemoryColumn<P13> col13 = (InMemoryColumn<P13>)p_col13;
			InMemoryColumn<P14> col14 = (InMemoryColumn<P14>)p_col14;
			InMemoryColumn<P15> col15 = (InMemoryColumn<P15>)p_col15;
			InMemoryColumn<P16> col16 = (InMemoryColumn<P16>)p_col16;
			InMemoryColumn<P17> col17 = (InMemoryColumn<P17>)p_col17;
			InMemoryColumn<P18> col18 = (InMemoryColumn<P18>)p_col18;
			InMemoryColumn<P19> col19 = (InMemoryColumn<P19>)p_col19;
			InMemoryColumn<P20> col20 = (InMemoryColumn<P20>)p_col20;
			InMemoryColumn<P21> col21 = (InMemoryColumn<P21>)p_col21;




			// Every column is checked against col1's row count, so one mismatch anywhere returns
			// null before the result column is created. Callers must handle that null.
			if (col1.getRowCount() != col2.getRowCount())
				return null;

			if (col1.getRowCount() != col3.getRowCount())
				return null;

			if (col1.getRowCount() != col4.getRowCount())
				return null;

			if (col1.getRowCount() != col5.getRowCount())
				return null;

			if (col1.getRowCount() != col6.getRowCount())
				return null;

			if (col1.getRowCount() != col7.getRowCount())
				return null;

			if (col1.getRowCount() != col8.getRowCount())
				return null;

			if (col1.getRowCount() != col9.getRowCount())
				return null;

			if (col1.getRowCount() != col10.getRowCount())
				return null;

			if (col1.getRowCount() != col11.getRowCount())
				return null;

			if (col1.getRowCount() != col12.getRowCount())
				return null;

			if (col1.getRowCount() != col13.getRowCount())
				return null;

			if (col1.getRowCount() != col14.getRowCount())
				return null;

			if (col1.getRowCount() != col15.getRowCount())
				return null;

			if (col1.getRowCount() != col16.getRowCount())
				return null;

			if (col1.getRowCount() != col17.getRowCount())
				return null;

			if (col1.getRowCount() != col18.getRowCount())
				return null;

			if (col1.getRowCount() != col19.getRowCount())
				return null;

			if (col1.getRowCount() != col20.getRowCount())
				return null;

			if (col1.getRowCount() != col21.getRowCount())
				return null;

			// The result column. One of the three branches below fills it, and it is then named
			// and flagged at the end of the method.
			InMemoryColumn<Join_21<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13, P14, P15, P16, P17, P18, P19, P20, P21>> abc = new InMemoryColumn<Join_21<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13, P14, P15, P16, P17, P18, P19, P20, P21>>();
			Join_21<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13, P14, P15, P16, P17, P18, P19, P20, P21> work;
			// A default tuple used to record the runtime type name on the result column. The
			// row-by-row branch later reuses this same local and overwrites all 21 fields for each
			// row before adding it.
			work = new Join_21<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13, P14, P15, P16, P17, P18, P19, P20, P21>();
			// GetType().ToString() yields the runtime name of the closed generic type, including
			// its type arguments, so the stored data type differs for each combination of field
			// types.
			abc.setDataType(work.GetType().ToString());
			
			// Each xref array maps a column's integer value code to the actual value. Every decode
			// in this method is xrefN[code].
			P1[] xref1 = col1.xref;
			P2[] xref2 = col2.xref;
			P3[] xref3 = col3.xref;
			P4[] xref4 = col4.xref;
			P5[] xref5 = col5.xref;
			P6[] xref6 = col6.xref;
			P7[] xref7 = col7.xref;
			P8[] xref8 = col8.xref;
			P9[] xref9 = col9.xref;
			P10[] xref10 = col10.xref;
			P11[] xref11 = col11.xref;
			P12[] xref12 = col12.xref;
			P13[] xref13 = col13.xref;
			P14[] xref14 = col14.xref;
			P15[] xref15 = col15.xref;
			P16[] xref16 = col16.xref;
			P17[] xref17 = col17.xref;
			P18[] xref18 = col18.xref;
			P19[] xref19 = col19.xref;
			P20[] xref20 = col20.xref;
			P21[] xref21 = col21.xref;
			
			// Per-column count of distinct values. It does two jobs: it picks the width of the
			// code array that is read below, and a code equal to it is a reserved marker that
			// every branch treats separately from ordinary values.
			int valCount1 = col1.getValueCount();			
			int valCount2 = col2.getValueCount();			
			int valCount3 = col3.getValueCount();			
			int valCount4 = col4.getValueCount();			
			int valCount5 = col5.getValueCount();			
			int valCount6 = col6.getValueCount();			
			int valCount7 = col7.getValueCount();			
			int valCount8 = col8.getValueCount();			
			int valCount9 = col9.getValueCount();			
			int valCount10 = col10.getValueCount();			
			int valCount11 = col11.getValueCount();			
			int valCount12 = col12.getValueCount();			
			int valCount13 = col13.getValueCount();			
			int valCount14 = col14.getValueCount();			
			int valCount15 = col15.getValueCount();			
			int valCount16 = col16.getValueCount();			
			int valCount17 = col17.getValueCount();			
			int valCount18 = col18.getValueCount();			
			int valCount19 = col19.getValueCount();			
			int valCount20 = col20.getValueCount();			
			int valCount21 = col21.getValueCount();			
			
			// Byte codes, read for columns with fewer than 255 distinct values. For each column,
			// only one of the three widths is read, chosen by its value count.
			byte[] compiledBytes1 = col1.getCompiledValuedArraybyte();
			byte[] compiledBytes2 = col2.getCompiledValuedArraybyte();
			byte[] compiledBytes3 = col3.getCompiledValuedArraybyte();
			byte[] compiledBytes4 = col4.getCompiledValuedArraybyte();
			byte[] compiledBytes5 = col5.getCompiledValuedArraybyte();
			byte[] compiledBytes6 = col6.getCompiledValuedArraybyte();
			byte[] compiledBytes7 = col7.getCompiledValuedArraybyte();
			byte[] compiledBytes8 = col8.getCompiledValuedArraybyte();
			byte[] compiledBytes9 = col9.getCompiledValuedArraybyte();
			byte[] compiledBytes10 = col10.getCompiledValuedArraybyte();
			byte[] compiledBytes11 = col11.getCompiledValuedArraybyte();
			byte[] compiledBytes12 = col12.getCompiledValuedArraybyte();
			byte[] compiledBytes13 = col13.getCompiledValuedArraybyte();
			byte[] compiledBytes14 = col14.getCompiledValuedArraybyte();
			byte[] compiledBytes15 = col15.getCompiledValuedArraybyte();
			byte[] compiledBytes16 = col16.getCompiledValuedArraybyte();
			byte[] compiledBytes17 = col17.getCompiledValuedArraybyte();
			byte[] compiledBytes18 = col18.getCompiledValuedArraybyte();
			byte[] compiledBytes19 = col19.getCompiledValuedArraybyte();
			byte[] compiledBytes20 = col20.getCompiledValuedArraybyte();
			byte[] compiledBytes21 = col21.getCompiledValuedArraybyte();
			
			// Unsigned-short codes, read for columns whose value count is at least 255 and below
			// 65535.
			ushort[] compiledShort1 = col1.getCompiledValuedArrayushort();
			ushort[] compiledShort2 = col2.getCompiledValuedArrayushort();
			ushort[] compiledShort3 = col3.getCompiledValuedArrayushort();
			ushort[] compiledShort4 = col4.getCompiledValuedArrayushort();
			ushort[] compiledShort5 = col5.getCompiledValuedArrayushort();
			ushort[] compiledShort6 = col6.getCompiledValuedArrayushort();
			ushort[] compiledShort7 = col7.getCompiledValuedArrayushort();
			ushort[] compiledShort8 = col8.getCompiledValuedArrayushort();
			ushort[] compiledShort9 = col9.getCompiledValuedArrayushort();
			ushort[] compiledShort10 = col10.getCompiledValuedArrayushort();
			ushort[] compiledShort11 = col11.getCompiledValuedArrayushort();
			ushort[] compiledShort12 = col12.getCompiledValuedArrayushort();
			ushort[] compiledShort13 = col13.getCompiledValuedArrayushort();
			ushort[] compiledShort14 = col14.getCompiledValuedArrayushort();
			ushort[] compiledShort15 = col15.getCompiledValuedArrayushort();
			ushort[] compiledShort16 = col16.getCompiledValuedArrayushort();
			ushort[] compiledShort17 = col17.getCompiledValuedArrayushort();
			ushort[] compiledShort18 = col18.getCompiledValuedArrayushort();
			ushort[] compiledShort19 = col19.getCompiledValuedArrayushort();
			ushort[] compiledShort20 = col20.getCompiledValuedArrayushort();
			ushort[] compiledShort21 = col21.getCompiledValuedArrayushort();
			
			// Int codes, read for columns with 65535 or more distinct values.
			int[] compiledInt1 = col1.getCompiledValuedArrayint();
			int[] compiledInt2 = col2.getCompiledValuedArrayint();
			int[] compiledInt3 = col3.getCompiledValuedArrayint();
			int[] compiledInt4 = col4.getCompiledValuedArrayint();
			int[] compiledInt5 = col5.getCompiledValuedArrayint();
			int[] compiledInt6 = col6.getCompiledValuedArrayint();
			int[] compiledInt7 = col7.getCompiledValuedArrayint();
			int[] compiledInt8 = col8.getCompiledValuedArrayint();
			int[] compiledInt9 = col9.getCompiledValuedArrayint();
			int[] compiledInt10 = col10.getCompiledValuedArrayint();
			int[] compiledInt11 = col11.getCompiledValuedArrayint();
			int[] compiledInt12 = col12.getCompiledValuedArrayint();
			int[] compiledInt13 = col13.getCompiledValuedArrayint();
			int[] compiledInt14 = col14.getCompiledValuedArrayint();
			int[] compiledInt15 = col15.getCompiledValuedArrayint();
			int[] compiledInt16 = col16.getCompiledValuedArrayint();
			int[] compiledInt17 = col17.getCompiledValuedArrayint();
			int[] compiledInt18 = col18.getCompiledValuedArrayint();
			int[] compiledInt19 = col19.getCompiledValuedArrayint();
			int[] compiledInt20 = col20.getCompiledValuedArrayint();
			int[] compiledInt21 = col21.getCompiledValuedArrayint();
			
			
			// Bit-packed counterparts of the three code arrays, indexed like arrays. The column's
			// isBitPacked flag decides whether these or the plain arrays are read, at the same
			// width as above.
			byten compiledBytesN1 = col1.getCompiledValuedArraybyten();
			byten compiledBytesN2 = col2.getCompiledValuedArraybyten();
			byten compiledBytesN3 = col3.getCompiledValuedArraybyten();
			byten compiledBytesN4 = col4.getCompiledValuedArraybyten();
			byten compiledBytesN5 = col5.getCompiledValuedArraybyten();
			byten compiledBytesN6 = col6.getCompiledValuedArraybyten();
			byten compiledBytesN7 = col7.getCompiledValuedArraybyten();
			byten compiledBytesN8 = col8.getCompiledValuedArraybyten();
			byten compiledBytesN9 = col9.getCompiledValuedArraybyten();
			byten compiledBytesN10 = col10.getCompiledValuedArraybyten();
			byten compiledBytesN11 = col11.getCompiledValuedArraybyten();
			byten compiledBytesN12 = col12.getCompiledValuedArraybyten();
			byten compiledBytesN13 = col13.getCompiledValuedArraybyten();
			byten compiledBytesN14 = col14.getCompiledValuedArraybyten();
			byten compiledBytesN15 = col15.getCompiledValuedArraybyten();
			byten compiledBytesN16 = col16.getCompiledValuedArraybyten();
			byten compiledBytesN17 = col17.getCompiledValuedArraybyten();
			byten compiledBytesN18 = col18.getCompiledValuedArraybyten();
			byten compiledBytesN19 = col19.getCompiledValuedArraybyten();
			byten compiledBytesN20 = col20.getCompiledValuedArraybyten();
			byten compiledBytesN21 = col21.getCompiledValuedArraybyten();
			
			ushortn compiledShortN1 = col1.getCompiledValuedArrayushortn();
			ushortn compiledShortN2 = col2.getCompiledValuedArrayushortn();
			ushortn compiledShortN3 = col3.getCompiledValuedArrayushortn();
			ushortn compiledShortN4 = col4.getCompiledValuedArrayushortn();
			ushortn compiledShortN5 = col5.getCompiledValuedArrayushortn();
			ushortn compiledShortN6 = col6.getCompiledValuedArrayushortn();
			ushortn compiledShortN7 = col7.getCompiledValuedArrayushortn();
			ushortn compiledShortN8 = col8.getCompiledValuedArrayushortn();
			ushortn compiledShortN9 = col9.getCompiledValuedArrayushortn();
			ushortn compiledShortN10 = col10.getCompiledValuedArrayushortn();
			ushortn compiledShortN11 = col11.getCompiledValuedArrayushortn();
			ushortn compiledShortN12 = col12.getCompiledValuedArrayushortn();
			ushortn compiledShortN13 = col13.getCompiledValuedArrayushortn();
			ushortn compiledShortN14 = col14.getCompiledValuedArrayushortn();
			ushortn compiledShortN15 = col15.getCompiledValuedArrayushortn();
			ushortn compiledShortN16 = col16.getCompiledValuedArrayushortn();
			ushortn compiledShortN17 = col17.getCompiledValuedArrayushortn();
			ushortn compiledShortN18 = col18.getCompiledValuedArrayushortn();
			ushortn compiledShortN19 = col19.getCompiledValuedArrayushortn();
			ushortn compiledShortN20 = col20.getCompiledValuedArrayushortn();
			ushortn compiledShortN21 = col21.getCompiledValuedArrayushortn();
			
			intn compiledIntN1 = col1.getCompiledValuedArrayintn();
			intn compiledIntN2 = col2.getCompiledValuedArrayintn();
			intn compiledIntN3 = col3.getCompiledValuedArrayintn();
			intn compiledIntN4 = col4.getCompiledValuedArrayintn();
			intn compiledIntN5 = col5.getCompiledValuedArrayintn();
			intn compiledIntN6 = col6.getCompiledValuedArrayintn();
			intn compiledIntN7 = col7.getCompiledValuedArrayintn();
			intn compiledIntN8 = col8.getCompiledValuedArrayintn();
			intn compiledIntN9 = col9.getCompiledValuedArrayintn();
			intn compiledIntN10 = col10.getCompiledValuedArrayintn();
			intn compiledIntN11 = col11.getCompiledValuedArrayintn();
			intn compiledIntN12 = col12.getCompiledValuedArrayintn();
			intn compiledIntN13 = col13.getCompiledValuedArrayintn();
			intn compiledIntN14 = col14.getCompiledValuedArrayintn();
			intn compiledIntN15 = col15.getCompiledValuedArrayintn();
			intn compiledIntN16 = col16.getCompiledValuedArrayintn();
			intn compiledIntN17 = col17.getCompiledValuedArrayintn();
			intn compiledIntN18 = col18.getCompiledValuedArrayintn();
			intn compiledIntN19 = col19.getCompiledValuedArrayintn();
			intn compiledIntN20 = col20.getCompiledValuedArrayintn();
			intn compiledIntN21 = col21.getCompiledValuedArrayintn();
			
			// Per-column flag choosing between the packed and plain code arrays. It is tested
			// inside every row loop, once per row and per column.
			bool isBitPacked1 = col1.isBitPacked();
			bool isBitPacked2 = col2.isBitPacked();
			bool isBitPacked3 = col3.isBitPacked();
			bool isBitPacked4 = col4.isBitPacked();
			bool isBitPacked5 = col5.isBitPacked();
			bool isBitPacked6 = col6.isBitPacked();
			bool isBitPacked7 = col7.isBitPacked();
			bool isBitPacked8 = col8.isBitPacked();
			bool isBitPacked9 = col9.isBitPacked();
			bool isBitPacked10 = col10.isBitPacked();
			bool isBitPacked11 = col11.isBitPacked();
			bool isBitPacked12 = col12.isBitPacked();
			bool isBitPacked13 = col13.isBitPacked();
			bool isBitPacked14 = col14.isBitPacked();
			bool isBitPacked15 = col15.isBitPacked();
			bool isBitPacked16 = col16.isBitPacked();
			bool isBitPacked17 = col17.isBitPacked();
			bool isBitPacked18 = col18.isBitPacked();
			bool isBitPacked19 = col19.isBitPacked();
			bool isBitPacked20 = col20.isBitPacked();
			bool isBitPacked21 = col21.isBitPacked();
			
			// After the checks above, all columns share this count, so it bounds every row loop
			// and sizes the row-to-index output.
			int rowCount = col1.getRowCount();
			// Double-precision estimate of the product of (1 + value count) over all 21 columns. A
			// double does not wrap on overflow the way the long product can, so the branches below
			// use it to decide whether long keys can be used.
			double rough = 1; 
			// Exact size of the mixed-radix key space as a long, one more than the largest
			// possible key. It is trusted only when rough is below 9e18, which is under
			// long.MaxValue (about 9.22e18), so in the fast path this product and every place
			// value derived from it fit without wrapping.
			long groupCardinality = 1;
			// Each column contributes (1 + value count) because its codes run from 0 to the value
			// count inclusive, the top one being the reserved marker. For example, three columns
			// with 2, 3 and 4 distinct values would give 3 * 4 * 5 = 60 keys.
			rough *= (1+valCount1);
			groupCardinality *= 1+valCount1;
			rough *= (1+valCount2);
			groupCardinality *= 1+valCount2;
			rough *= (1+valCount3);
			groupCardinality *= 1+valCount3;
			rough *= (1+valCount4);
			groupCardinality *= 1+valCount4;
			rough *= (1+valCount5);
			groupCardinality *= 1+valCount5;
			rough *= (1+valCount6);
			groupCardinality *= 1+valCount6;
			rough *= (1+valCount7);
			groupCardinality *= 1+valCount7;
			rough *= (1+valCount8);
			groupCardinality *= 1+valCount8;
			rough *= (1+valCount9);
			groupCardinality *= 1+valCount9;
			rough *= (1+valCount10);
			groupCardinality *= 1+valCount10;
			rough *= (1+valCount11);
			groupCardinality *= 1+valCount11;
			rough *= (1+valCount12);
			groupCardinality *= 1+valCount12;
			rough *= (1+valCount13);
			groupCardinality *= 1+valCount13;
			rough *= (1+valCount14);
			groupCardinality *= 1+valCount14;
			rough *= (1+valCount15);
			groupCardinality *= 1+valCount15;
			rough *= (1+valCount16);
			groupCardinality *= 1+valCount16;
			rough *= (1+valCount17);
			groupCardinality *= 1+valCount17;
			rough *= (1+valCount18);
			groupCardinality *= 1+valCount18;
			rough *= (1+valCount19);
			groupCardinality *= 1+valCount19;
			rough *= (1+valCount20);
			groupCardinality *= 1+valCount20;
			rough *= (1+valCount21);
			groupCardinality *= 1+valCount21;
			
			
			// Row ranges are split into this fixed number of chunks for Parallel.For. The split
			// does not depend on the processor count; the options from ParallelHelper decide how
			// many chunks run at once.
			int parallel_chunks = 32;
			// Fast path: the key space fits a long, there are more than 500,000 rows, and the
			// static switch on CombinedColumnConstructor has not turned it off. Smaller inputs
			// fall to the row-by-row branch, and large inputs with huge key spaces go to the
			// generated constructor.
			if (rough < 9e18 && rowCount > 500000 && !CombinedColumnConstructor.disableFastConstruction)
			{
				

				// Number of distinct keys among rows with no reserved code. It becomes the
				// result's value count and the index given to rows that hold a reserved code.
				int uniqueValues = 0;
				// Maps each distinct key to its position in outputXref. Both fast-path branches
				// insert keys in ascending order, so position j in the dictionary matches tuple j
				// in outputXref.
				DictionarySlim.DictionaryInt<long> lookupDict = null;
				// Value table of the result: one tuple per distinct key, plus one extra default
				// slot at index uniqueValues that the reserved rows point to.
				Join_21<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13, P14, P15, P16, P17, P18, P19, P20, P21>[] outputXref = null;
				
				long radix1P;
				long radix2P;
				long radix3P;
				long radix4P;
				long radix5P;
				long radix6P;
				long radix7P;
				long radix8P;
				long radix9P;
				long radix10P;
				long radix11P;
				long radix12P;
				long radix13P;
				long radix14P;
				long radix15P;
				long radix16P;
				long radix17P;
				long radix18P;
				long radix19P;
				long radix20P;
				
				// Mixed-radix place values, built from the last column backwards. radixNP is the
				// product of (1 + value count) over columns N+1 to 21, and column 21's code is the
				// ones digit. Column 1 gets the largest place value, so key order follows code
				// order column by column, with column 1 first.
				radix20P = 1L * (1+col21.getValueCount());
				radix19P = radix20P * (1+col20.getValueCount());
				radix18P = radix19P * (1+col19.getValueCount());
				radix17P = radix18P * (1+col18.getValueCount());
				radix16P = radix17P * (1+col17.getValueCount());
				radix15P = radix16P * (1+col16.getValueCount());
				radix14P = radix15P * (1+col15.getValueCount());
				radix13P = radix14P * (1+col14.getValueCount());
				radix12P = radix13P * (1+col13.getValueCount());
				radix11P = radix12P * (1+col12.getValueCount());
				radix10P = radix11P * (1+col11.getValueCount());
				radix9P = radix10P * (1+col10.getValueCount());
				radix8P = radix9P * (1+col9.getValueCount());
				radix7P = radix8P * (1+col8.getValueCount());
				radix6P = radix7P * (1+col7.getValueCount());
				radix5P = radix6P * (1+col6.getValueCount());
				radix4P = radix5P * (1+col5.getValueCount());
				radix3P = radix4P * (1+col4.getValueCount());
				radix2P = radix3P * (1+col3.getValueCount());
				// radix1P times (1 + col1's value count) equals groupCardinality. For the last two
				// columns, with value counts 2 and 3, radix20P is 4, so codes (1, 2) add 1 * 4 + 2
				// = 6 to the key, and decoding divides 6 by 4 to get 1 back with remainder 2.
				radix1P = radix2P * (1+col2.getValueCount());
				
				// Uses a bitmap when the key space is below the configured cutoff and its size
				// divided by 64 is smaller than the row count, which keeps the bitmap small next
				// to the row data. Otherwise the distinct keys are found by sorting one key per
				// row. Example: with 1,000,000 rows, a key space of 50,000,000 passes the second
				// test because 50,000,000 >> 6 is 781,250.
				if (groupCardinality < InMemoryDatabase.JOIN_BITMAP_CUTOFF && groupCardinality >> 6 < rowCount)
				{
					// may be more efficient to use bit mapping since less bytes to merge below
					// only good if significant number of CPUs since bitcount may be slowish
					
					// perform bitmap test...
					Timer test = new Timer("Bitmap");
					test.start();

					// One bit per possible key, 32 per int. groupCardinality >> 5 words plus two
					// covers every key from 0 to groupCardinality - 1. The new array is zeroed, so
					// only keys that occur get a bit set.
					int[] uniqueValueBitmap = new int[2 + (groupCardinality >> 5)];
					long output = 0;

					// Each chunk scans its own row range. The chunks share only the bitmap, and
					// every write to it goes through the compare-and-swap loop below.
					Parallel.For(0L, parallel_chunks, ParallelHelper.getParallelOptions(), k =>
					{

						// Chunk bounds are computed with a long k, so rowCount * k cannot overflow
						// an int. Example: 1,000,000 rows give chunk 0 the rows 0 to 31,249, and
						// chunk 31 ends exactly at rowCount, so the ranges cover every row once.
						int start = (int)(rowCount * (k) / parallel_chunks);
						int end = (int)(rowCount * (k + 1) / parallel_chunks);
						if (k == parallel_chunks)
						{
							end = rowCount;
						}

						// Per-chunk key variable, declared inside the lambda so chunks never share
						// it.
						long work = 0;

						// Backs off between failed compare-and-swap attempts when another chunk
						// has changed the same bitmap word.
						SpinWait spinner = new SpinWait();
						int prev;
						int prev2;
						int lV1 = 0;
						int lV2 = 0;
						int lV3 = 0;
						int lV4 = 0;
						int lV5 = 0;
						int lV6 = 0;
						int lV7 = 0;
						int lV8 = 0;
						int lV9 = 0;
						int lV10 = 0;
						int lV11 = 0;
						int lV12 = 0;
						int lV13 = 0;
						int lV14 = 0;
						int lV15 = 0;
						int lV16 = 0;
						int lV17 = 0;
						int lV18 = 0;
						int lV19 = 0;
						int lV20 = 0;
						int lV21 = 0;
						
						for (int j = start; j < end; j++)
						{
							// Code width follows the value count: under 255 reads bytes, under
							// 65535 reads unsigned shorts, and anything larger reads ints, each
							// from the packed or plain array as flagged. The same selection
							// repeats for all 21 columns and must match how each column stored its
							// codes.
							if (valCount1 < 255)
								lV1 = isBitPacked1 ? compiledBytesN1[j] : compiledBytes1[j];
							else if (valCount1 < 65535)
								lV1 = isBitPacked1 ? compiledShortN1[j] : compiledShort1[j];
							else
								lV1 = isBitPacked1 ? compiledIntN1[j] : compiledInt1[j];
							if (valCount2 < 255)
								lV2 = isBitPacked2 ? compiledBytesN2[j] : compiledBytes2[j];
							else if (valCount2 < 65535)
								lV2 = isBitPacked2 ? compiledShortN2[j] : compiledShort2[j];
							else
								lV2 = isBitPacked2 ? compiledIntN2[j] : compiledInt2[j];
							if (valCount3 < 255)
								lV3 = isBitPacked3 ? compiledBytesN3[j] : compiledBytes3[j];
							else if (valCount3 < 65535)
								lV3 = isBitPacked3 ? compiledShortN3[j] : compiledShort3[j];
							else
								lV3 = isBitPacked3 ? compiledIntN3[j] : compiledInt3[j];
							if (valCount4 < 255)
								lV4 = isBitPacked4 ? compiledBytesN4[j] : compiledBytes4[j];
							else if (valCount4 < 65535)
								lV4 = isBitPacked4 ? compiledShortN4[j] : compiledShort4[j];
							else
								lV4 = isBitPacked4 ? compiledIntN4[j] : compiledInt4[j];
							if (valCount5 < 255)
								lV5 = isBitPacked5 ? compiledBytesN5[j] : compiledBytes5[j];
							else if (valCount5 < 65535)
								lV5 = isBitPacked5 ? compiledShortN5[j] : compiledShort5[j];
							else
								lV5 = isBitPacked5 ? compiledIntN5[j] : compiledInt5[j];
							if (valCount6 < 255)
								lV6 = isBitPacked6 ? compiledBytesN6[j] : compiledBytes6[j];
							else if (valCount6 < 65535)
								lV6 = isBitPacked6 ? compiledShortN6[j] : compiledShort6[j];
							else
								lV6 = isBitPacked6 ? compiledIntN6[j] : compiledInt6[j];
							if (valCount7 < 255)
								lV7 = isBitPacked7 ? compiledBytesN7[j] : compiledBytes7[j];
							else if (valCount7 < 65535)
								lV7 = isBitPacked7 ? compiledShortN7[j] : compiledShort7[j];
							else
								lV7 = isBitPacked7 ? compiledIntN7[j] : compiledInt7[j];
							if (valCount8 < 255)
								lV8 = isBitPacked8 ? compiledBytesN8[j] : compiledBytes8[j];
							else if (valCount8 < 65535)
								lV8 = isBitPacked8 ? compiledShortN8[j] : compiledShort8[j];
							else
								lV8 = isBitPacked8 ? compiledIntN8[j] : compiledInt8[j];
							if (valCount9 < 255)
								lV9 = isBitPacked9 ? compiledBytesN9[j] : compiledBytes9[j];
							else if (valCount9 < 65535)
								lV9 = isBitPacked9 ? compiledShortN9[j] : compiledShort9[j];
							else
								lV9 = isBitPacked9 ? compiledIntN9[j] : compiledInt9[j];
							if (valCount10 < 255)
								lV10 = isBitPacked10 ? compiledBytesN10[j] : compiledBytes10[j];
							else if (valCount10 < 65535)
								lV10 = isBitPacked10 ? compiledShortN10[j] : compiledShort10[j];
							else
								lV10 = isBitPacked10 ? compiledIntN10[j] : compiledInt10[j];
							if (valCount11 < 255)
								lV11 = isBitPacked11 ? compiledBytesN11[j] : compiledBytes11[j];
							else if (valCount11 < 65535)
								lV11 = isBitPacked11 ? compiledShortN11[j] : compiledShort11[j];
							else
								lV11 = isBitPacked11 ? compiledIntN11[j] : compiledInt11[j];
							if (valCount12 < 255)
								lV12 = isBitPacked12 ? compiledBytesN12[j] : compiledBytes12[j];
							else if (valCount12 < 65535)
								lV12 = isBitPacked12 ? compiledShortN12[j] : compiledShort12[j];
							else
								lV12 = isBitPacked12 ? compiledIntN12[j] : compiledInt12[j];
							if (valCount13 < 255)
								lV13 = isBitPacked13 ? compiledBytesN13[j] : compiledBytes13[j];
							else if (valCount13 < 65535)
								lV13 = isBitPacked13 ? compiledShortN13[j] : compiledShort13[j];
							else
								lV13 = isBitPacked13 ? compiledIntN13[j] : compiledInt13[j];
							if (valCount14 < 255)
								lV14 = isBitPacked14 ? compiledBytesN14[j] : compiledBytes14[j];
							else if (valCount14 < 65535)
								lV14 = isBitPacked14 ? compiledShortN14[j] : compiledShort14[j];
							else
								lV14 = isBitPacked14 ? compiledIntN14[j] : compiledInt14[j];
							if (valCount15 < 255)
								lV15 = isBitPacked15 ? compiledBytesN15[j] : compiledBytes15[j];
							else if (valCount15 < 65535)
								lV15 = isBitPacked15 ? compiledShortN15[j] : compiledShort15[j];
							else
								lV15 = isBitPacked15 ? compiledIntN15[j] : compiledInt15[j];
							if (valCount16 < 255)
								lV16 = isBitPacked16 ? compiledBytesN16[j] : compiledBytes16[j];
							else if (valCount16 < 65535)
								lV16 = isBitPacked16 ? compiledShortN16[j] : compiledShort16[j];
							else
								lV16 = isBitPacked16 ? compiledIntN16[j] : compiledInt16[j];
							if (valCount17 < 255)
								lV17 = isBitPacked17 ? compiledBytesN17[j] : compiledBytes17[j];
							else if (valCount17 < 65535)
								lV17 = isBitPacked17 ? compiledShortN17[j] : compiledShort17[j];
							else
								lV17 = isBitPacked17 ? compiledIntN17[j] : compiledInt17[j];
							if (valCount18 < 255)
								lV18 = isBitPacked18 ? compiledBytesN18[j] : compiledBytes18[j];
							else if (valCount18 < 65535)
								lV18 = isBitPacked18 ? compiledShortN18[j] : compiledShort18[j];
							else
								lV18 = isBitPacked18 ? compiledIntN18[j] : compiledInt18[j];
							if (valCount19 < 255)
								lV19 = isBitPacked19 ? compiledBytesN19[j] : compiledBytes19[j];
							else if (valCount19 < 65535)
								lV19 = isBitPacked19 ? compiledShortN19[j] : compiledShort19[j];
							else
								lV19 = isBitPacked19 ? compiledIntN19[j] : compiledInt19[j];
							if (valCount20 < 255)
								lV20 = isBitPacked20 ? compiledBytesN20[j] : compiledBytes20[j];
							else if (valCount20 < 65535)
								lV20 = isBitPacked20 ? compiledShortN20[j] : compiledShort20[j];
							else
								lV20 = isBitPacked20 ? compiledIntN20[j] : compiledInt20[j];
							if (valCount21 < 255)
								lV21 = isBitPacked21 ? compiledBytesN21[j] : compiledBytes21[j];
							else if (valCount21 < 65535)
								lV21 = isBitPacked21 ? compiledShortN21[j] : compiledShort21[j];
							else
								lV21 = isBitPacked21 ? compiledIntN21[j] : compiledInt21[j];
							
							// Combines the 21 codes into one mixed-radix key. Each lV is
							// multiplied by a long place value, so the products and the sum are
							// computed in long arithmetic. Distinct code combinations give
							// distinct keys because every code is smaller than its column's base
							// (1 + value count).
							work =  lV1 * radix1P 
								+ lV2 * radix2P 
								+ lV3 * radix3P 
								+ lV4 * radix4P 
								+ lV5 * radix5P 
								+ lV6 * radix6P 
								+ lV7 * radix7P 
								+ lV8 * radix8P 
								+ lV9 * radix9P 
								+ lV10 * radix10P 
								+ lV11 * radix11P 
								+ lV12 * radix12P 
								+ lV13 * radix13P 
								+ lV14 * radix14P 
								+ lV15 * radix15P 
								+ lV16 * radix16P 
								+ lV17 * radix17P 
								+ lV18 * radix18P 
								+ lV19 * radix19P 
								+ lV20 * radix20P 
								+ lV21;
							

							// Rows with a reserved code in any column are left out of the bitmap,
							// so they never become a distinct value. The lookup pass later maps
							// them to uniqueValues.
							if (lV1 != valCount1 && lV2 != valCount2 && lV3 != valCount3 && lV4 != valCount4 && lV5 != valCount5 && lV6 != valCount6 && lV7 != valCount7 && lV8 != valCount8 && lV9 != valCount9 && lV10 != valCount10 && lV11 != valCount11 && lV12 != valCount12 && lV13 != valCount13 && lV14 != valCount14 && lV15 != valCount15 && lV16 != valCount16 && lV17 != valCount17 && lV18 != valCount18 && lV19 != valCount19 && lV20 != valCount20 && lV21 != valCount21)
							{
								// The key's word is work >> 5 and its bit is the low five bits;
								// key 70, for example, sets bit 6 of word 2.
								prev = uniqueValueBitmap[work >> 5];
								prev2 = prev | (1 << ((int)work & 0x1F));
								
								// Sets the bit atomically. The OR is written only if the word
								// still holds the value that was read, because another chunk may
								// be setting a different bit in the same word. On failure the loop
								// rereads the word and retries until the swap succeeds.
								if (Interlocked.CompareExchange(ref  uniqueValueBitmap[work >> 5], prev2, prev) != prev)
								{
									do
									{
										// Waits briefly before retrying. The word is then reread
										// because a failed swap means another chunk changed it.
										spinner.SpinOnce();

										prev = uniqueValueBitmap[work >> 5];
										prev2 = prev | (1 << ((int)work & 0x1F));
									}
									while (Interlocked.CompareExchange(ref  uniqueValueBitmap[work >> 5], prev2, prev) != prev
										);
								}
							}
						}
					});

					test.stop();
					test.displayTimings();
					
					Timer test2 = new Timer("Bit Counter");
					test2.start();
					
					// The number of set bits equals the number of distinct keys. It is counted in
					// parallel over the whole bitmap.
					uniqueValues = BitCounter.CountBitsParallel(uniqueValueBitmap);

					test2.stop();
					test2.displayTimings();
					
					Timer test3 = new Timer("xref");
					test3.start();
					
					// Dictionary sized up front for the exact number of keys it will receive.
					lookupDict = new DictionarySlim.DictionaryInt<long>(uniqueValues);

					// Holds uniqueValues + 1 entries. The last one is never written here, so it
					// stays a default tuple and serves as the value at the reserved index.
					outputXref = new Join_21<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13, P14, P15, P16, P17, P18, P19, P20, P21>[uniqueValues + 1];

					// Single-bit masks for positions 0 to 31, used to test each bit of a bitmap
					// word.
					int[] bitArray = new int[32];
					for (int j = 0; j < 32; j++) {
						bitArray[j] = 1 << j;
					}
					
					int j2 = 0;
					int block = 0;
					int newBlock;
					Join_21<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13, P14, P15, P16, P17, P18, P19, P20, P21> work2 = new Join_21<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13, P14, P15, P16, P17, P18, P19, P20, P21>();
					int outputCount = 0;

					// Sequential scan of the bitmap from the lowest word up, so set bits, and
					// therefore keys, come out in ascending order. outputCount numbers them 0, 1,
					// 2 and so on.
					for (int k = 0; k < uniqueValueBitmap.Length; k++)
					{
						// Empty words are skipped whole, which saves work when keys are sparse.
						if (uniqueValueBitmap[k] != 0) 
						{
							newBlock = uniqueValueBitmap[k];
							// Key of bit 0 of word k. It is incremented once per bit below, so it
							// equals k * 32 + j2 throughout the inner loop.
							long blockStart = ((long)k) << 5;

							j2 = 0;

							while (j2 < 32) 
							{
								// output holds the candidate key for this bit position; it is
								// decoded only if the bit is set.
								output = blockStart;
								if ((newBlock & bitArray[j2]) != 0) {

									long temp = output;
									
									// Peels the digits off the key from the largest place value
									// down. Each division gives one column's code, and the
									// subtraction leaves the remainder for the next column. The
									// codes index each column's xref to recover the field values.
									int subVal1 = (int) (temp / radix1P);
									temp -= subVal1 * radix1P;
									work2.p1 = xref1[subVal1];
									int subVal2 = (int) (temp / radix2P);
									temp -= subVal2 * radix2P;
									work2.p2 = xref2[subVal2];
									int subVal3 = (int) (temp / radix3P);
									temp -= subVal3 * radix3P;
									work2.p3 = xref3[subVal3];
									int subVal4 = (int) (temp / radix4P);
									temp -= subVal4 * radix4P;
									work2.p4 = xref4[subVal4];
									int subVal5 = (int) (temp / radix5P);
									temp -= subVal5 * radix5P;
									work2.p5 = xref5[subVal5];
									int subVal6 = (int) (temp / radix6P);
									temp -= subVal6 * radix6P;
									work2.p6 = xref6[subVal6];
									int subVal7 = (int) (temp / radix7P);
									temp -= subVal7 * radix7P;
									work2.p7 = xref7[subVal7];
									int subVal8 = (int) (temp / radix8P);
									temp -= subVal8 * radix8P;
									work2.p8 = xref8[subVal8];
									int subVal9 = (int) (temp / radix9P);
									temp -= subVal9 * radix9P;
									work2.p9 = xref9[subVal9];
									int subVal10 = (int) (temp / radix10P);
									temp -= subVal10 * radix10P;
									work2.p10 = xref10[subVal10];
									int subVal11 = (int) (temp / radix11P);
									temp -= subVal11 * radix11P;
									work2.p11 = xref11[subVal11];
									int subVal12 = (int) (temp / radix12P);
									temp -= subVal12 * radix12P;
									work2.p12 = xref12[subVal12];
									int subVal13 = (int) (temp / radix13P);
									temp -= subVal13 * radix13P;
									work2.p13 = xref13[subVal13];
									int subVal14 = (int) (temp / radix14P);
									temp -= subVal14 * radix14P;
									work2.p14 = xref14[subVal14];
									int subVal15 = (int) (temp / radix15P);
									temp -= subVal15 * radix15P;
									work2.p15 = xref15[subVal15];
									int subVal16 = (int) (temp / radix16P);
									temp -= subVal16 * radix16P;
									work2.p16 = xref16[subVal16];
									int subVal17 = (int) (temp / radix17P);
									temp -= subVal17 * radix17P;
									work2.p17 = xref17[subVal17];
									int subVal18 = (int) (temp / radix18P);
									temp -= subVal18 * radix18P;
									work2.p18 = xref18[subVal18];
									int subVal19 = (int) (temp / radix19P);
									temp -= subVal19 * radix19P;
									work2.p19 = xref19[subVal19];
									int subVal20 = (int) (temp / radix20P);
									temp -= subVal20 * radix20P;
									work2.p20 = xref20[subVal20];
									// What remains after radix20P is the ones digit, column 21's
									// code, so it needs no division.
									int subVal21 = (int) (temp);
									work2.p21 = xref21[subVal21];
									// work2 is a struct, so storing it in the array copies its
									// current field values. Overwriting work2 for the next key
									// leaves the stored entries unchanged.
									outputXref[outputCount] = work2;
									
									bool outputNew;
									// The dictionary is expected to hand out indexes in insertion
									// order, so the n-th distinct key added gets index n and
									// matches outputXref[n].
									int lookupIndex = lookupDict.GetOrAddValueRef(blockStart, out outputNew);
									// Guards that correspondence. If the dictionary returned any
									// other index, rows would point at the wrong tuples, so
									// construction throws instead.
									if (outputCount != lookupIndex)
										throw new System.Exception("outputCount Different");
									outputCount++;
								}
								j2++;
								// Advances the candidate key in step with j2, whether or not the
								// bit was set.
								blockStart++;
							}
						}
					}


					test3.stop();
					test3.displayTimings();
				}
				else
				{
					// try sorting instead.

					Timer loadingArray = new Timer("Array Setup");
					loadingArray.start();

					// One long key per row. Rows with a reserved code get groupCardinality, one
					// more than any real key, so after sorting they sit together at the end.
					long[] workLong = new long[rowCount];

					// Fills disjoint row ranges of workLong in parallel. Each chunk writes only
					// its own indexes, so no locking is needed.
					Parallel.For(0L, parallel_chunks, ParallelHelper.getParallelOptions(), k =>
					{
						// Same chunking as the bitmap pass; the long k keeps the products in long
						// range.
						int start = (int)(rowCount * (k) / parallel_chunks);
						int end = (int)(rowCount * (k + 1) / parallel_chunks);
						if (k == parallel_chunks)
						{
							end = rowCount;
						}
						
						int lV1 = 0;
						int lV2 = 0;
						int lV3 = 0;
						int lV4 = 0;
						int lV5 = 0;
						int lV6 = 0;
						int lV7 = 0;
						int lV8 = 0;
						int lV9 = 0;
						int lV10 = 0;
						int lV11 = 0;
						int lV12 = 0;
						int lV13 = 0;
						int lV14 = 0;
						int lV15 = 0;
						int lV16 = 0;
						int lV17 = 0;
						int lV18 = 0;
						int lV19 = 0;
						int lV20 = 0;
						int lV21 = 0;
						
						for (int j = start; j < end; j++)
						{
							if (valCount1 < 255)
								lV1 = isBitPacked1 ? compiledBytesN1[j] : compiledBytes1[j];
							else if (valCount1 < 65535)
								lV1 = isBitPacked1 ? compiledShortN1[j] : compiledShort1[j];
							else
								lV1 = isBitPacked1 ? compiledIntN1[j] : compiledInt1[j];
							if (valCount2 < 255)
								lV2 = isBitPacked2 ? compiledBytesN2[j] : compiledBytes2[j];
							else if (valCount2 < 65535)
								lV2 = isBitPacked2 ? compiledShortN2[j] : compiledShort2[j];
							else
								lV2 = isBitPacked2 ? compiledIntN2[j] : compiledInt2[j];
							if (valCount3 < 255)
								lV3 = isBitPacked3 ? compiledBytesN3[j] : compiledBytes3[j];
							else if (valCount3 < 65535)
								lV3 = isBitPacked3 ? compiledShortN3[j] : compiledShort3[j];
							else
								lV3 = isBitPacked3 ? compiledIntN3[j] : compiledInt3[j];
							if (valCount4 < 255)
								lV4 = isBitPacked4 ? compiledBytesN4[j] : compiledBytes4[j];
							else if (valCount4 < 65535)
								lV4 = isBitPacked4 ? compiledShortN4[j] : compiledShort4[j];
							else
								lV4 = isBitPacked4 ? compiledIntN4[j] : compiledInt4[j];
							if (valCount5 < 255)
								lV5 = isBitPacked5 ? compiledBytesN5[j] : compiledBytes5[j];
							else if (valCount5 < 65535)
								lV5 = isBitPacked5 ? compiledShortN5[j] : compiledShort5[j];
							else
								lV5 = isBitPacked5 ? compiledIntN5[j] : compiledInt5[j];
							if (valCount6 < 255)
								lV6 = isBitPacked6 ? compiledBytesN6[j] : compiledBytes6[j];
							else if (valCount6 < 65535)
								lV6 = isBitPacked6 ? compiledShortN6[j] : compiledShort6[j];
							else
								lV6 = isBitPacked6 ? compiledIntN6[j] : compiledInt6[j];
							if (valCount7 < 255)
								lV7 = isBitPacked7 ? compiledBytesN7[j] : compiledBytes7[j];
							else if (valCount7 < 65535)
								lV7 = isBitPacked7 ? compiledShortN7[j] : compiledShort7[j];
							else
								lV7 = isBitPacked7 ? compiledIntN7[j] : compiledInt7[j];
							if (valCount8 < 255)
								lV8 = isBitPacked8 ? compiledBytesN8[j] : compiledBytes8[j];
							else if (valCount8 < 65535)
								lV8 = isBitPacked8 ? compiledShortN8[j] : compiledShort8[j];
							else
								lV8 = isBitPacked8 ? compiledIntN8[j] : compiledInt8[j];
							if (valCount9 < 255)
								lV9 = isBitPacked9 ? compiledBytesN9[j] : compiledBytes9[j];
							else if (valCount9 < 65535)
								lV9 = isBitPacked9 ? compiledShortN9[j] : compiledShort9[j];
							else
								lV9 = isBitPacked9 ? compiledIntN9[j] : compiledInt9[j];
							if (valCount10 < 255)
								lV10 = isBitPacked10 ? compiledBytesN10[j] : compiledBytes10[j];
							else if (valCount10 < 65535)
								lV10 = isBitPacked10 ? compiledShortN10[j] : compiledShort10[j];
							else
								lV10 = isBitPacked10 ? compiledIntN10[j] : compiledInt10[j];
							if (valCount11 < 255)
								lV11 = isBitPacked11 ? compiledBytesN11[j] : compiledBytes11[j];
							else if (valCount11 < 65535)
								lV11 = isBitPacked11 ? compiledShortN11[j] : compiledShort11[j];
							else
								lV11 = isBitPacked11 ? compiledIntN11[j] : compiledInt11[j];
							if (valCount12 < 255)
								lV12 = isBitPacked12 ? compiledBytesN12[j] : compiledBytes12[j];
							else if (valCount12 < 65535)
								lV12 = isBitPacked12 ? compiledShortN12[j] : compiledShort12[j];
							else
								lV12 = isBitPacked12 ? compiledIntN12[j] : compiledInt12[j];
							if (valCount13 < 255)
								lV13 = isBitPacked13 ? compiledBytesN13[j] : compiledBytes13[j];
							else if (valCount13 < 65535)
								lV13 = isBitPacked13 ? compiledShortN13[j] : compiledShort13[j];
							else
								lV13 = isBitPacked13 ? compiledIntN13[j] : compiledInt13[j];
							if (valCount14 < 255)
								lV14 = isBitPacked14 ? compiledBytesN14[j] : compiledBytes14[j];
							else if (valCount14 < 65535)
								lV14 = isBitPacked14 ? compiledShortN14[j] : compiledShort14[j];
							else
								lV14 = isBitPacked14 ? compiledIntN14[j] : compiledInt14[j];
							if (valCount15 < 255)
								lV15 = isBitPacked15 ? compiledBytesN15[j] : compiledBytes15[j];
							else if (valCount15 < 65535)
								lV15 = isBitPacked15 ? compiledShortN15[j] : compiledShort15[j];
							else
								lV15 = isBitPacked15 ? compiledIntN15[j] : compiledInt15[j];
							if (valCount16 < 255)
								lV16 = isBitPacked16 ? compiledBytesN16[j] : compiledBytes16[j];
							else if (valCount16 < 65535)
								lV16 = isBitPacked16 ? compiledShortN16[j] : compiledShort16[j];
							else
								lV16 = isBitPacked16 ? compiledIntN16[j] : compiledInt16[j];
							if (valCount17 < 255)
								lV17 = isBitPacked17 ? compiledBytesN17[j] : compiledBytes17[j];
							else if (valCount17 < 65535)
								lV17 = isBitPacked17 ? compiledShortN17[j] : compiledShort17[j];
							else
								lV17 = isBitPacked17 ? compiledIntN17[j] : compiledInt17[j];
							if (valCount18 < 255)
								lV18 = isBitPacked18 ? compiledBytesN18[j] : compiledBytes18[j];
							else if (valCount18 < 65535)
								lV18 = isBitPacked18 ? compiledShortN18[j] : compiledShort18[j];
							else
								lV18 = isBitPacked18 ? compiledIntN18[j] : compiledInt18[j];
							if (valCount19 < 255)
								lV19 = isBitPacked19 ? compiledBytesN19[j] : compiledBytes19[j];
							else if (valCount19 < 65535)
								lV19 = isBitPacked19 ? compiledShortN19[j] : compiledShort19[j];
							else
								lV19 = isBitPacked19 ? compiledIntN19[j] : compiledInt19[j];
							if (valCount20 < 255)
								lV20 = isBitPacked20 ? compiledBytesN20[j] : compiledBytes20[j];
							else if (valCount20 < 65535)
								lV20 = isBitPacked20 ? compiledShortN20[j] : compiledShort20[j];
							else
								lV20 = isBitPacked20 ? compiledIntN20[j] : compiledInt20[j];
							if (valCount21 < 255)
								lV21 = isBitPacked21 ? compiledBytesN21[j] : compiledBytes21[j];
							else if (valCount21 < 65535)
								lV21 = isBitPacked21 ? compiledShortN21[j] : compiledShort21[j];
							else
								lV21 = isBitPacked21 ? compiledIntN21[j] : compiledInt21[j];
							
							// Any reserved code sends the row to the groupCardinality marker
							// instead of a computed key.
							if (lV1 == valCount1 || lV2 == valCount2 || lV3 == valCount3 || lV4 == valCount4 || lV5 == valCount5 || lV6 == valCount6 || lV7 == valCount7 || lV8 == valCount8 || lV9 == valCount9 || lV10 == valCount10 || lV11 == valCount11 || lV12 == valCount12 || lV13 == valCount13 || lV14 == valCount14 || lV15 == valCount15 || lV16 == valCount16 || lV17 == valCount17 || lV18 == valCount18 || lV19 == valCount19 || lV20 == valCount20 || lV21 == valCount21) 
							{
								workLong[j] = groupCardinality;
							}
							else
							{
								// Same mixed-radix key as in the bitmap branch. Both branches and
								// the lookup pass must compute it identically, or the
								// lookupDict[work] lookup below fails.
								workLong[j] =  lV1 * radix1P 
									+ lV2 * radix2P 
									+ lV3 * radix3P 
									+ lV4 * radix4P 
									+ lV5 * radix5P 
									+ lV6 * radix6P 
									+ lV7 * radix7P 
									+ lV8 * radix8P 
									+ lV9 * radix9P 
									+ lV10 * radix10P 
									+ lV11 * radix11P 
									+ lV12 * radix12P 
									+ lV13 * radix13P 
									+ lV14 * radix14P 
									+ lV15 * radix15P 
									+ lV16 * radix16P 
									+ lV17 * radix17P 
									+ lV18 * radix18P 
									+ lV19 * radix19P 
									+ lV20 * radix20P 
									+ lV21;
							}
						}
					});
				
				
					loadingArray.stop();
					loadingArray.displayTimings();
					
					
					Timer sortTimer = new Timer("Sort");
					sortTimer.start();
					
					// Sorts the keys in place, in parallel. Equal keys become adjacent, which the
					// distinct count below depends on.
					PQuickSort.QuicksortParallel<long>(workLong);
					
					sortTimer.stop();
					sortTimer.displayTimings();
					
					// rowCount is above 500,000 on this path, so workLong has a first element.
					long prevValue = workLong[0];
					long nextValue = 0;
					
					// Distinct keys in ascending order. It may end with the marker, which is
					// excluded from uniqueValues.
					var longList = new List<long>();
					
					// If even the smallest key is the marker, every row holds a reserved code and
					// uniqueValues stays 0.
					if (prevValue != groupCardinality) {
						uniqueValues = 1;
						longList.Add(prevValue);
					}
					
					// Counts each change between neighbours and collects the new key. When the
					// marker follows real keys it is also collected and counted, and the
					// correction after the loop undoes that. Example: sorted keys 3, 3, 7, M, M,
					// with M the marker, give the list 3, 7, M and a count of 3.
					for (int k = 1; k < rowCount; k++)
					{
						nextValue = workLong[k];
						if (prevValue != nextValue) 
						{
							longList.Add(nextValue);
							uniqueValues++;
						}
						
						prevValue = nextValue;
					}
					
					// Removes the marker from the count when it ended the sorted run. In the
					// example above the count drops to 2, and only longList[0] and longList[1] are
					// used below. When every row was the marker, the count is already 0 and is
					// left alone.
					if (prevValue == groupCardinality && uniqueValues > 0)
						uniqueValues--;
					
					Timer test3 = new Timer("xref");
					test3.start();

					// Sized for the keys that will actually be inserted, not counting the marker.
					lookupDict = new DictionarySlim.DictionaryInt<long>(uniqueValues);
					outputXref = new Join_21<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13, P14, P15, P16, P17, P18, P19, P20, P21>[uniqueValues + 1];
					
					// Runs two independent jobs at once: decoding the distinct keys into tuples,
					// and inserting the same keys into lookupDict. They write to different
					// structures, and a single thread fills the dictionary in list order, so its
					// indexes line up with outputXref positions.
					Parallel.Invoke(
					() =>
					{
						Parallel.For(0L, parallel_chunks, ParallelHelper.getParallelOptions(),
						k =>
						{
							// Splits the distinct keys, not the rows, into chunks. The long cast
							// keeps uniqueValues * k from overflowing.
							int start = (int)(((long)uniqueValues * k) / parallel_chunks);
							int end = (int)(((long)uniqueValues * (k + 1)) / parallel_chunks);
							if (k == parallel_chunks)
							{
								end = uniqueValues;
							}
							
							int subVal1;
							long temp;
							int subVal2;
							long temp2;
							int subVal3;
							long temp3;
							int subVal4;
							long temp4;
							int subVal5;
							long temp5;
							int subVal6;
							long temp6;
							int subVal7;
							long temp7;
							int subVal8;
							long temp8;
							int subVal9;
							long temp9;
							int subVal10;
							long temp10;
							int subVal11;
							long temp11;
							int subVal12;
							long temp12;
							int subVal13;
							long temp13;
							int subVal14;
							long temp14;
							int subVal15;
							long temp15;
							int subVal16;
							long temp16;
							int subVal17;
							long temp17;
							int subVal18;
							long temp18;
							int subVal19;
							long temp19;
							int subVal20;
							long temp20;
							int subVal21;
							Join_21<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13, P14, P15, P16, P17, P18, P19, P20, P21> work;
							// Each chunk has its own tuple, written field by field and then copied
							// into outputXref[j].
							work = new Join_21<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13, P14, P15, P16, P17, P18, P19, P20, P21>();
							
							for (int j = start; j < end; j++)
							{
								// Decodes the j-th distinct key the same way as the bitmap branch,
								// but keeps each remainder in its own variable instead of updating
								// one.
								long workL = longList[j];
								// Division by the largest place value yields column 1's code.
								// Since the key is below groupCardinality, the quotient is a valid
								// index into xref1 and fits in an int.
								subVal1 = (int) (workL / radix1P);
								temp = workL - (subVal1 * radix1P);
								work.p1 = xref1[subVal1];
								subVal2 = (int) (temp / radix2P);
								temp2 = temp - (subVal2 * radix2P);
								work.p2 = xref2[subVal2];
								subVal3 = (int) (temp2 / radix3P);
								temp3 = temp2 - (subVal3 * radix3P);
								work.p3 = xref3[subVal3];
								subVal4 = (int) (temp3 / radix4P);
								temp4 = temp3 - (subVal4 * radix4P);
								work.p4 = xref4[subVal4];
								subVal5 = (int) (temp4 / radix5P);
								temp5 = temp4 - (subVal5 * radix5P);
								work.p5 = xref5[subVal5];
								subVal6 = (int) (temp5 / radix6P);
								temp6 = temp5 - (subVal6 * radix6P);
								work.p6 = xref6[subVal6];
								subVal7 = (int) (temp6 / radix7P);
								temp7 = temp6 - (subVal7 * radix7P);
								work.p7 = xref7[subVal7];
								subVal8 = (int) (temp7 / radix8P);
								temp8 = temp7 - (subVal8 * radix8P);
								work.p8 = xref8[subVal8];
								subVal9 = (int) (temp8 / radix9P);
								temp9 = temp8 - (subVal9 * radix9P);
								work.p9 = xref9[subVal9];
								subVal10 = (int) (temp9 / radix10P);
								temp10 = temp9 - (subVal10 * radix10P);
								work.p10 = xref10[subVal10];
								subVal11 = (int) (temp10 / radix11P);
								temp11 = temp10 - (subVal11 * radix11P);
								work.p11 = xref11[subVal11];
								subVal12 = (int) (temp11 / radix12P);
								temp12 = temp11 - (subVal12 * radix12P);
								work.p12 = xref12[subVal12];
								subVal13 = (int) (temp12 / radix13P);
								temp13 = temp12 - (subVal13 * radix13P);
								work.p13 = xref13[subVal13];
								subVal14 = (int) (temp13 / radix14P);
								temp14 = temp13 - (subVal14 * radix14P);
								work.p14 = xref14[subVal14];
								subVal15 = (int) (temp14 / radix15P);
								temp15 = temp14 - (subVal15 * radix15P);
								work.p15 = xref15[subVal15];
								subVal16 = (int) (temp15 / radix16P);
								temp16 = temp15 - (subVal16 * radix16P);
								work.p16 = xref16[subVal16];
								subVal17 = (int) (temp16 / radix17P);
								temp17 = temp16 - (subVal17 * radix17P);
								work.p17 = xref17[subVal17];
								subVal18 = (int) (temp17 / radix18P);
								temp18 = temp17 - (subVal18 * radix18P);
								work.p18 = xref18[subVal18];
								subVal19 = (int) (temp18 / radix19P);
								temp19 = temp18 - (subVal19 * radix19P);
								work.p19 = xref19[subVal19];
								subVal20 = (int) (temp19 / radix20P);
								temp20 = temp19 - (subVal20 * radix20P);
								work.p20 = xref20[subVal20];
								subVal21 = (int) (temp20);
								work.p21 = xref21[subVal21];
								// Each j belongs to exactly one chunk, so the parallel writes
								// never touch the same slot.
								outputXref[j] = work;
							}
						});
					},
					() =>
					{
						// Inserts keys in ascending order, so the key at longList[j] receives
						// index j.
						for (int j = 0; j < uniqueValues; j++)
						{
							bool outputNew;
							lookupDict.GetOrAddValueRef(longList[j], out outputNew);
						}
					}
					);
					
					test3.stop();
					test3.displayTimings();
	
				}
				
				// Both branches must have added exactly uniqueValues keys. A different count means
				// the distinct count and the dictionary disagree, and construction stops with an
				// exception.
				if (lookupDict.Count != uniqueValues)
				{
					throw new System.Exception("Combined Column, uniqueness miscount exception");
				}
				
				Timer test4 = new Timer("Lookup");
				test4.start();

				// Row-to-index array for the result, with one extra entry past the last row.
				int[] outputInt = new int[rowCount + 1];

				// Recomputes each row's key in parallel and replaces it with the index of its
				// tuple. Each chunk writes only its own rows.
				Parallel.For(0L, parallel_chunks, ParallelHelper.getParallelOptions(), k =>
				{
					int start = (int)(rowCount * (k) / parallel_chunks);
					int end = (int)(rowCount * (k + 1) / parallel_chunks);
					if (k == parallel_chunks)
					{
						end = rowCount;
					}
					
					int lV1 = 0;
					int lV2 = 0;
					int lV3 = 0;
					int lV4 = 0;
					int lV5 = 0;
					int lV6 = 0;
					int lV7 = 0;
					int lV8 = 0;
					int lV9 = 0;
					int lV10 = 0;
					int lV11 = 0;
					int lV12 = 0;
					int lV13 = 0;
					int lV14 = 0;
					int lV15 = 0;
					int lV16 = 0;
					int lV17 = 0;
					int lV18 = 0;
					int lV19 = 0;
					int lV20 = 0;
					int lV21 = 0;
					// Holds the key for one row at a time; each chunk has its own copy inside the
					// lambda.
					long work = 0;

					for (int j = start; j < end; j++)
					{
						if (valCount1 < 255)
							lV1 = isBitPacked1 ? compiledBytesN1[j] : compiledBytes1[j];
						else if (valCount1 < 65535)
							lV1 = isBitPacked1 ? compiledShortN1[j] : compiledShort1[j];
						else
							lV1 = isBitPacked1 ? compiledIntN1[j] : compiledInt1[j];
						if (valCount2 < 255)
							lV2 = isBitPacked2 ? compiledBytesN2[j] : compiledBytes2[j];
						else if (valCount2 < 65535)
							lV2 = isBitPacked2 ? compiledShortN2[j] : compiledShort2[j];
						else
							lV2 = isBitPacked2 ? compiledIntN2[j] : compiledInt2[j];
						if (valCount3 < 255)
							lV3 = isBitPacked3 ? compiledBytesN3[j] : compiledBytes3[j];
						else if (valCount3 < 65535)
							lV3 = isBitPacked3 ? compiledShortN3[j] : compiledShort3[j];
						else
							lV3 = isBitPacked3 ? compiledIntN3[j] : compiledInt3[j];
						if (valCount4 < 255)
							lV4 = isBitPacked4 ? compiledBytesN4[j] : compiledBytes4[j];
						else if (valCount4 < 65535)
							lV4 = isBitPacked4 ? compiledShortN4[j] : compiledShort4[j];
						else
							lV4 = isBitPacked4 ? compiledIntN4[j] : compiledInt4[j];
						if (valCount5 < 255)
							lV5 = isBitPacked5 ? compiledBytesN5[j] : compiledBytes5[j];
						else if (valCount5 < 65535)
							lV5 = isBitPacked5 ? compiledShortN5[j] : compiledShort5[j];
						else
							lV5 = isBitPacked5 ? compiledIntN5[j] : compiledInt5[j];
						if (valCount6 < 255)
							lV6 = isBitPacked6 ? compiledBytesN6[j] : compiledBytes6[j];
						else if (valCount6 < 65535)
							lV6 = isBitPacked6 ? compiledShortN6[j] : compiledShort6[j];
						else
							lV6 = isBitPacked6 ? compiledIntN6[j] : compiledInt6[j];
						if (valCount7 < 255)
							lV7 = isBitPacked7 ? compiledBytesN7[j] : compiledBytes7[j];
						else if (valCount7 < 65535)
							lV7 = isBitPacked7 ? compiledShortN7[j] : compiledShort7[j];
						else
							lV7 = isBitPacked7 ? compiledIntN7[j] : compiledInt7[j];
						if (valCount8 < 255)
							lV8 = isBitPacked8 ? compiledBytesN8[j] : compiledBytes8[j];
						else if (valCount8 < 65535)
							lV8 = isBitPacked8 ? compiledShortN8[j] : compiledShort8[j];
						else
							lV8 = isBitPacked8 ? compiledIntN8[j] : compiledInt8[j];
						if (valCount9 < 255)
							lV9 = isBitPacked9 ? compiledBytesN9[j] : compiledBytes9[j];
						else if (valCount9 < 65535)
							lV9 = isBitPacked9 ? compiledShortN9[j] : compiledShort9[j];
						else
							lV9 = isBitPacked9 ? compiledIntN9[j] : compiledInt9[j];
						if (valCount10 < 255)
							lV10 = isBitPacked10 ? compiledBytesN10[j] : compiledBytes10[j];
						else if (valCount10 < 65535)
							lV10 = isBitPacked10 ? compiledShortN10[j] : compiledShort10[j];
						else
							lV10 = isBitPacked10 ? compiledIntN10[j] : compiledInt10[j];
						if (valCount11 < 255)
							lV11 = isBitPacked11 ? compiledBytesN11[j] : compiledBytes11[j];
						else if (valCount11 < 65535)
							lV11 = isBitPacked11 ? compiledShortN11[j] : compiledShort11[j];
						else
							lV11 = isBitPacked11 ? compiledIntN11[j] : compiledInt11[j];
						if (valCount12 < 255)
							lV12 = isBitPacked12 ? compiledBytesN12[j] : compiledBytes12[j];
						else if (valCount12 < 65535)
							lV12 = isBitPacked12 ? compiledShortN12[j] : compiledShort12[j];
						else
							lV12 = isBitPacked12 ? compiledIntN12[j] : compiledInt12[j];
						if (valCount13 < 255)
							lV13 = isBitPacked13 ? compiledBytesN13[j] : compiledBytes13[j];
						else if (valCount13 < 65535)
							lV13 = isBitPacked13 ? compiledShortN13[j] : compiledShort13[j];
						else
							lV13 = isBitPacked13 ? compiledIntN13[j] : compiledInt13[j];
						if (valCount14 < 255)
							lV14 = isBitPacked14 ? compiledBytesN14[j] : compiledBytes14[j];
						else if (valCount14 < 65535)
							lV14 = isBitPacked14 ? compiledShortN14[j] : compiledShort14[j];
						else
							lV14 = isBitPacked14 ? compiledIntN14[j] : compiledInt14[j];
						if (valCount15 < 255)
							lV15 = isBitPacked15 ? compiledBytesN15[j] : compiledBytes15[j];
						else if (valCount15 < 65535)
							lV15 = isBitPacked15 ? compiledShortN15[j] : compiledShort15[j];
						else
							lV15 = isBitPacked15 ? compiledIntN15[j] : compiledInt15[j];
						if (valCount16 < 255)
							lV16 = isBitPacked16 ? compiledBytesN16[j] : compiledBytes16[j];
						else if (valCount16 < 65535)
							lV16 = isBitPacked16 ? compiledShortN16[j] : compiledShort16[j];
						else
							lV16 = isBitPacked16 ? compiledIntN16[j] : compiledInt16[j];
						if (valCount17 < 255)
							lV17 = isBitPacked17 ? compiledBytesN17[j] : compiledBytes17[j];
						else if (valCount17 < 65535)
							lV17 = isBitPacked17 ? compiledShortN17[j] : compiledShort17[j];
						else
							lV17 = isBitPacked17 ? compiledIntN17[j] : compiledInt17[j];
						if (valCount18 < 255)
							lV18 = isBitPacked18 ? compiledBytesN18[j] : compiledBytes18[j];
						else if (valCount18 < 65535)
							lV18 = isBitPacked18 ? compiledShortN18[j] : compiledShort18[j];
						else
							lV18 = isBitPacked18 ? compiledIntN18[j] : compiledInt18[j];
						if (valCount19 < 255)
							lV19 = isBitPacked19 ? compiledBytesN19[j] : compiledBytes19[j];
						else if (valCount19 < 65535)
							lV19 = isBitPacked19 ? compiledShortN19[j] : compiledShort19[j];
						else
							lV19 = isBitPacked19 ? compiledIntN19[j] : compiledInt19[j];
						if (valCount20 < 255)
							lV20 = isBitPacked20 ? compiledBytesN20[j] : compiledBytes20[j];
						else if (valCount20 < 65535)
							lV20 = isBitPacked20 ? compiledShortN20[j] : compiledShort20[j];
						else
							lV20 = isBitPacked20 ? compiledIntN20[j] : compiledInt20[j];
						if (valCount21 < 255)
							lV21 = isBitPacked21 ? compiledBytesN21[j] : compiledBytes21[j];
						else if (valCount21 < 65535)
							lV21 = isBitPacked21 ? compiledShortN21[j] : compiledShort21[j];
						else
							lV21 = isBitPacked21 ? compiledIntN21[j] : compiledInt21[j];
						
						// Rows with any reserved code get index uniqueValues. That is the default
						// tuple slot in outputXref and, because the result's value count is set to
						// uniqueValues, also the reserved code of the new column, so the result
						// follows the same marker convention as its inputs.
						if (lV1 == valCount1 || lV2 == valCount2 || lV3 == valCount3 || lV4 == valCount4 || lV5 == valCount5 || lV6 == valCount6 || lV7 == valCount7 || lV8 == valCount8 || lV9 == valCount9 || lV10 == valCount10 || lV11 == valCount11 || lV12 == valCount12 || lV13 == valCount13 || lV14 == valCount14 || lV15 == valCount15 || lV16 == valCount16 || lV17 == valCount17 || lV18 == valCount18 || lV19 == valCount19 || lV20 == valCount20 || lV21 == valCount21) 
						{
							outputInt[j] = uniqueValues;
						}
						else
						{
							work = lV1 * radix1P 
								+ lV2 * radix2P 
								+ lV3 * radix3P 
								+ lV4 * radix4P 
								+ lV5 * radix5P 
								+ lV6 * radix6P 
								+ lV7 * radix7P 
								+ lV8 * radix8P 
								+ lV9 * radix9P 
								+ lV10 * radix10P 
								+ lV11 * radix11P 
								+ lV12 * radix12P 
								+ lV13 * radix13P 
								+ lV14 * radix14P 
								+ lV15 * radix15P 
								+ lV16 * radix16P 
								+ lV17 * radix17P 
								+ lV18 * radix18P 
								+ lV19 * radix19P 
								+ lV20 * radix20P 
								+ lV21;
							// Every key computed here was recorded by the earlier pass, because
							// both passes skip the same reserved rows and compute the same key.
							// The indexer returns the tuple's position in outputXref.
							outputInt[j] = lookupDict[work];
						}
					}

				});
				
				// The extra trailing entry is set to the reserved index as well.
				outputInt[rowCount] = uniqueValues;

				
				// Installs the distinct tuples, in ascending key order, as the result's value
				// table.
				abc.setXref(outputXref);
				
				abc.setRowCount(rowCount);
				// The new value count is the distinct tuple count, so code uniqueValues is the
				// result's reserved code.
				abc.setValueCount(uniqueValues);
				abc.setCompiledValues(outputInt);
				
				// Marks the column as already compiled and sorted. Its tuples are in ascending key
				// order, which orders them by column 1's code, then column 2's, and so on down to
				// column 21.
				abc.setCompiled();
				abc.setSorted();
				abc.postCompile();
				
				test4.stop();
				test4.displayTimings();

			}
			else
			{
				// The key space is too large for long keys but the input is large, so construction
				// is handed to JoinStructConstructColumnCodeGen with the 21 columns in argument
				// order. Its result is cast back to this tuple's column type and returned
				// directly, so the naming and flags set at the end of this method are not applied
				// here.
				if (rough >= 9e18 && rowCount > 500000 && !CombinedColumnConstructor.disableFastConstruction)
				{
					List<InMemoryColumnBase> args = new List<InMemoryColumnBase>() { col1, col2, col3, col4, col5, 		col6, col7, col8, col9, col10, 		col11, col12, col13, col14, col15, 		col16, col17, col18, col19, col20, 		col21 };
					return (InMemoryColumn<Join_21<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13, P14, P15, P16, P17, P18, P19, P20, P21>>) 									JoinStructConstructColumnCodeGen.constuctColumnAndExec(args);
				}
				
				// Codes of the current row. They are kept after decoding so the reserved test
				// passed to Add can compare each one with its column's value count.
				int valNum1;
				int valNum2;
				int valNum3;
				int valNum4;
				int valNum5;
				int valNum6;
				int valNum7;
				int valNum8;
				int valNum9;
				int valNum10;
				int valNum11;
				int valNum12;
				int valNum13;
				int valNum14;
				int valNum15;
				int valNum16;
				int valNum17;
				int valNum18;
				int valNum19;
				int valNum20;
				int valNum21;

				// Row-by-row branch for inputs of 500,000 rows or fewer, or when fast construction
				// is disabled. Each row's codes are decoded to values through xref, and the tuple
				// is appended to the result.
				for (int j = 0; j < rowCount; j++)
				{

					
					// Same width and packing rule as the fast path. Each field is decoded right
					// after its code is read.
					if (valCount1 < 255)
						valNum1 = isBitPacked1 ? compiledBytesN1[j] : compiledBytes1[j];
					else if (valCount1 < 65535)
						valNum1 = isBitPacked1 ? compiledShortN1[j] : compiledShort1[j];
					else
						valNum1 = isBitPacked1 ? compiledIntN1[j] : compiledInt1[j];
					work.p1 = xref1[valNum1];
					
					
					if (valCount2 < 255)
						valNum2 = isBitPacked2 ? compiledBytesN2[j] : compiledBytes2[j];
					else if (valCount2 < 65535)
						valNum2 = isBitPacked2 ? compiledShortN2[j] : compiledShort2[j];
					else
						valNum2 = isBitPacked2 ? compiledIntN2[j] : compiledInt2[j];
					work.p2 = xref2[valNum2];
					
					
					if (valCount3 < 255)
						valNum3 = isBitPacked3 ? compiledBytesN3[j] : compiledBytes3[j];
					else if (valCount3 < 65535)
						valNum3 = isBitPacked3 ? compiledShortN3[j] : compiledShort3[j];
					else
						valNum3 = isBitPacked3 ? compiledIntN3[j] : compiledInt3[j];
					work.p3 = xref3[valNum3];
					
					
					if (valCount4 < 255)
						valNum4 = isBitPacked4 ? compiledBytesN4[j] : compiledBytes4[j];
					else if (valCount4 < 65535)
						valNum4 = isBitPacked4 ? compiledShortN4[j] : compiledShort4[j];
					else
						valNum4 = isBitPacked4 ? compiledIntN4[j] : compiledInt4[j];
					work.p4 = xref4[valNum4];
					
					
					if (valCount5 < 255)
						valNum5 = isBitPacked5 ? compiledBytesN5[j] : compiledBytes5[j];
					else if (valCount5 < 65535)
						valNum5 = isBitPacked5 ? compiledShortN5[j] : compiledShort5[j];
					else
						valNum5 = isBitPacked5 ? compiledIntN5[j] : compiledInt5[j];
					work.p5 = xref5[valNum5];
					
					
					if (valCount6 < 255)
						valNum6 = isBitPacked6 ? compiledBytesN6[j] : compiledBytes6[j];
					else if (valCount6 < 65535)
						valNum6 = isBitPacked6 ? compiledShortN6[j] : compiledShort6[j];
					else
						valNum6 = isBitPacked6 ? compiledIntN6[j] : compiledInt6[j];
					work.p6 = xref6[valNum6];
					
					
					if (valCount7 < 255)
						valNum7 = isBitPacked7 ? compiledBytesN7[j] : compiledBytes7[j];
					else if (valCount7 < 65535)
						valNum7 = isBitPacked7 ? compiledShortN7[j] : compiledShort7[j];
					else
						valNum7 = isBitPacked7 ? compiledIntN7[j] : compiledInt7[j];
					work.p7 = xref7[valNum7];
					
					
					if (valCount8 < 255)
						valNum8 = isBitPacked8 ? compiledBytesN8[j] : compiledBytes8[j];
					else if (valCount8 < 65535)
						valNum8 = isBitPacked8 ? compiledShortN8[j] : compiledShort8[j];
					else
						valNum8 = isBitPacked8 ? compiledIntN8[j] : compiledInt8[j];
					work.p8 = xref8[valNum8];
					
					
					if (valCount9 < 255)
						valNum9 = isBitPacked9 ? compiledBytesN9[j] : compiledBytes9[j];
					else if (valCount9 < 65535)
						valNum9 = isBitPacked9 ? compiledShortN9[j] : compiledShort9[j];
					else
						valNum9 = isBitPacked9 ? compiledIntN9[j] : compiledInt9[j];
					work.p9 = xref9[valNum9];
					
					
					if (valCount10 < 255)
						valNum10 = isBitPacked10 ? compiledBytesN10[j] : compiledBytes10[j];
					else if (valCount10 < 65535)
						valNum10 = isBitPacked10 ? compiledShortN10[j] : compiledShort10[j];
					else
						valNum10 = isBitPacked10 ? compiledIntN10[j] : compiledInt10[j];
					work.p10 = xref10[valNum10];
					
					
					if (valCount11 < 255)
						valNum11 = isBitPacked11 ? compiledBytesN11[j] : compiledBytes11[j];
					else if (valCount11 < 65535)
						valNum11 = isBitPacked11 ? compiledShortN11[j] : compiledShort11[j];
					else
						valNum11 = isBitPacked11 ? compiledIntN11[j] : compiledInt11[j];
					work.p11 = xref11[valNum11];
					
					
					if (valCount12 < 255)
						valNum12 = isBitPacked12 ? compiledBytesN12[j] : compiledBytes12[j];
					else if (valCount12 < 65535)
						valNum12 = isBitPacked12 ? compiledShortN12[j] : compiledShort12[j];
					else
						valNum12 = isBitPacked12 ? compiledIntN12[j] : compiledInt12[j];
					work.p12 = xref12[valNum12];
					
					
					if (valCount13 < 255)
						valNum13 = isBitPacked13 ? compiledBytesN13[j] : compiledBytes13[j];
					else if (valCount13 < 65535)
						valNum13 = isBitPacked13 ? compiledShortN13[j] : compiledShort13[j];
					else
						valNum13 = isBitPacked13 ? compiledIntN13[j] : compiledInt13[j];
					work.p13 = xref13[valNum13];
					
					
					if (valCount14 < 255)
						valNum14 = isBitPacked14 ? compiledBytesN14[j] : compiledBytes14[j];
					else if (valCount14 < 65535)
						valNum14 = isBitPacked14 ? compiledShortN14[j] : compiledShort14[j];
					else
						valNum14 = isBitPacked14 ? compiledIntN14[j] : compiledInt14[j];
					work.p14 = xref14[valNum14];
					
					
					if (valCount15 < 255)
						valNum15 = isBitPacked15 ? compiledBytesN15[j] : compiledBytes15[j];
					else if (valCount15 < 65535)
						valNum15 = isBitPacked15 ? compiledShortN15[j] : compiledShort15[j];
					else
						valNum15 = isBitPacked15 ? compiledIntN15[j] : compiledInt15[j];
					work.p15 = xref15[valNum15];
					
					
					if (valCount16 < 255)
						valNum16 = isBitPacked16 ? compiledBytesN16[j] : compiledBytes16[j];
					else if (valCount16 < 65535)
						valNum16 = isBitPacked16 ? compiledShortN16[j] : compiledShort16[j];
					else
						valNum16 = isBitPacked16 ? compiledIntN16[j] : compiledInt16[j];
					work.p16 = xref16[valNum16];
					
					
					if (valCount17 < 255)
						valNum17 = isBitPacked17 ? compiledBytesN17[j] : compiledBytes17[j];
					else if (valCount17 < 65535)
						valNum17 = isBitPacked17 ? compiledShortN17[j] : compiledShort17[j];
					else
						valNum17 = isBitPacked17 ? compiledIntN17[j] : compiledInt17[j];
					work.p17 = xref17[valNum17];
					
					
					if (valCount18 < 255)
						valNum18 = isBitPacked18 ? compiledBytesN18[j] : compiledBytes18[j];
					else if (valCount18 < 65535)
						valNum18 = isBitPacked18 ? compiledShortN18[j] : compiledShort18[j];
					else
						valNum18 = isBitPacked18 ? compiledIntN18[j] : compiledInt18[j];
					work.p18 = xref18[valNum18];
					
					
					if (valCount19 < 255)
						valNum19 = isBitPacked19 ? compiledBytesN19[j] : compiledBytes19[j];
					else if (valCount19 < 65535)
						valNum19 = isBitPacked19 ? compiledShortN19[j] : compiledShort19[j];
					else
						valNum19 = isBitPacked19 ? compiledIntN19[j] : compiledInt19[j];
					work.p19 = xref19[valNum19];
					
					
					if (valCount20 < 255)
						valNum20 = isBitPacked20 ? compiledBytesN20[j] : compiledBytes20[j];
					else if (valCount20 < 65535)
						valNum20 = isBitPacked20 ? compiledShortN20[j] : compiledShort20[j];
					else
						valNum20 = isBitPacked20 ? compiledIntN20[j] : compiledInt20[j];
					work.p20 = xref20[valNum20];
					
					
					if (valCount21 < 255)
						valNum21 = isBitPacked21 ? compiledBytesN21[j] : compiledBytes21[j];
					else if (valCount21 < 65535)
						valNum21 = isBitPacked21 ? compiledShortN21[j] : compiledShort21[j];
					else
						valNum21 = isBitPacked21 ? compiledIntN21[j] : compiledInt21[j];
					work.p21 = xref21[valNum21];

					
					// The second argument is true when any column's code is the reserved one. The
					// non-short-circuit | evaluates all 21 comparisons, which has no side effects.
					abc.Add(work, (valNum1 == valCount1 | valNum2 == valCount2 | valNum3 == valCount3 | valNum4 == valCount4 | valNum5 == valCount5 | valNum6 == valCount6 | valNum7 == valCount7 | valNum8 == valCount8 | valNum9 == valCount9 | valNum10 == valCount10 | valNum11 == valCount11 | valNum12 == valCount12 | valNum13 == valCount13 | valNum14 == valCount14 | valNum15 == valCount15 | valNum16 == valCount16 | valNum17 == valCount17 | valNum18 == valCount18 | valNum19 == valCount19 | valNum20 == valCount20 | valNum21 == valCount21));
				}
				
				// Compiles the appended tuples inside the column; the fast path instead hands it
				// an already compiled value table and codes.
				abc.compileParallel();
			}
				
			// The combined column's name is the source column names joined with "||" in argument
			// order, for example a||b||...||u for columns named a to u.
			StringBuilder combinedColumnName = new StringBuilder();
			
				combinedColumnName.Append(col1.getColumnName());
				combinedColumnName.Append("||");				
				combinedColumnName.Append(col2.getColumnName());
				combinedColumnName.Append("||");				
				combinedColumnName.Append(col3.getColumnName());
				combinedColumnName.Append("||");				
				combinedColumnName.Append(col4.getColumnName());
				combinedColumnName.Append("||");				
				combinedColumnName.Append(col5.getColumnName());
				combinedColumnName.Append("||");				
				combinedColumnName.Append(col6.getColumnName());
				combinedColumnName.Append("||");				
				combinedColumnName.Append(col7.getColumnName());
				combinedColumnName.Append("||");				
				combinedColumnName.Append(col8.getColumnName());
				combinedColumnName.Append("||");				
				combinedColumnName.Append(col9.getColumnName());
				combinedColumnName.Append("||");				
				combinedColumnName.Append(col10.getColumnName());
				combinedColumnName.Append("||");				
				combinedColumnName.Append(col11.getColumnName());
				combinedColumnName.Append("||");				
				combinedColumnName.Append(col12.getColumnName());
				combinedColumnName.Append("||");				
				combinedColumnName.Append(col13.getColumnName());
				combinedColumnName.Append("||");				
				combinedColumnName.Append(col14.getColumnName());
				combinedColumnName.Append("||");				
				combinedColumnName.Append(col15.getColumnName());
				combinedColumnName.Append("||");				
				combinedColumnName.Append(col16.getColumnName());
				combinedColumnName.Append("||");				
				combinedColumnName.Append(col17.getColumnName());
				combinedColumnName.Append("||");				
				combinedColumnName.Append(col18.getColumnName());
				combinedColumnName.Append("||");				
				combinedColumnName.Append(col19.getColumnName());
				combinedColumnName.Append("||");				
				combinedColumnName.Append(col20.getColumnName());
				combinedColumnName.Append("||");				
				combinedColumnName.Append(col21.getColumnName());
							
			// Only col1's table name is used for the result.
			abc.setName(col1.getTableName(), combinedColumnName.ToString());
			abc.setHidden(true);
			abc.combinedColumn = true;

			return abc;
		}

		// Builds a type name of the form Join_21<T1,...,T21> from each parameter's
		// Type.ToString(), which gives full names such as System.Int32, joined by commas without
		// spaces.
		public static string getDataTypeCS()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(@"Join_21<");
			// Type arguments appear in field order, p1 first, matching the declaration order of
			// the struct.
			sb.Append(typeof(P1).ToString());
			sb.Append(",");	
			sb.Append(typeof(P2).ToString());
			sb.Append(",");	
			sb.Append(typeof(P3).ToString());
			sb.Append(",");	
			sb.Append(typeof(P4).ToString());
			sb.Append(",");	
			sb.Append(typeof(P5).ToString());
			sb.Append(",");	
			sb.Append(typeof(P6).ToString());
			sb.Append(",");	
			sb.Append(typeof(P7).ToString());
			sb.Append(",");	
			sb.Append(typeof(P8).ToString());
			sb.Append(",");	
			sb.Append(typeof(P9).ToString());
			sb.Append(",");	
			sb.Append(typeof(P10).ToString());
			sb.Append(",");	
			sb.Append(typeof(P11).ToString());
			sb.Append(",");	
			sb.Append(typeof(P12).ToString());
			sb.Append(",");	
			sb.Append(typeof(P13).ToString());
			sb.Append(",");	
			sb.Append(typeof(P14).ToString());
			sb.Append(",");	
			sb.Append(typeof(P15).ToString());
			sb.Append(",");	
			sb.Append(typeof(P16).ToString());
			sb.Append(",");	
			sb.Append(typeof(P17).ToString());
			sb.Append(",");	
			sb.Append(typeof(P18).ToString());
			sb.Append(",");	
			sb.Append(typeof(P19).ToString());
			sb.Append(",");	
			sb.Append(typeof(P20).ToString());
			sb.Append(",");	
			sb.Append(typeof(P21).ToString());
			sb.Append(">");
			return sb.ToString();
		}

		// Sum of Util's string length for each of the 21 fields. Each contribution depends on that
		// field's current value as Util measures it.
		public int getStringLength()
		{
			return 	  Util.getStringLength(p1)
				+ Util.getStringLength(p2)
				+ Util.getStringLength(p3)
				+ Util.getStringLength(p4)
				+ Util.getStringLength(p5)
				+ Util.getStringLength(p6)
				+ Util.getStringLength(p7)
				+ Util.getStringLength(p8)
				+ Util.getStringLength(p9)
				+ Util.getStringLength(p10)
				+ Util.getStringLength(p11)
				+ Util.getStringLength(p12)
				+ Util.getStringLength(p13)
				+ Util.getStringLength(p14)
				+ Util.getStringLength(p15)
				+ Util.getStringLength(p16)
				+ Util.getStringLength(p17)
				+ Util.getStringLength(p18)
				+ Util.getStringLength(p19)
				+ Util.getStringLength(p20)
				+ Util.getStringLength(p21);
		}

		// Sums Util's per-type size over the 21 parameter types. It depends only on the type
		// arguments, not on field values, so every instance of one closed type returns the same
		// number.
		public int getStructSize()
		{
			return Util.getSize<P1>()
				+ Util.getSize<P2>()
				+ Util.getSize<P3>()
				+ Util.getSize<P4>()
				+ Util.getSize<P5>()
				+ Util.getSize<P6>()
				+ Util.getSize<P7>()
				+ Util.getSize<P8>()
				+ Util.getSize<P9>()
				+ Util.getSize<P10>()
				+ Util.getSize<P11>()
				+ Util.getSize<P12>()
				+ Util.getSize<P13>()
				+ Util.getSize<P14>()
				+ Util.getSize<P15>()
				+ Util.getSize<P16>()
				+ Util.getSize<P17>()
				+ Util.getSize<P18>()
				+ Util.getSize<P19>()
				+ Util.getSize<P20>()
				+ Util.getSize<P21>();
		}

		// True as soon as Util reports any parameter type as a string; the || chain stops at the
		// first match. Like getStructSize, it depends only on the type arguments.
		public bool containsStrings()
		{
			return Util.isString<P1>()
				|| Util.isString<P2>()
				|| Util.isString<P3>()
				|| Util.isString<P4>()
				|| Util.isString<P5>()
				|| Util.isString<P6>()
				|| Util.isString<P7>()
				|| Util.isString<P8>()
				|| Util.isString<P9>()
				|| Util.isString<P10>()
				|| Util.isString<P11>()
				|| Util.isString<P12>()
				|| Util.isString<P13>()
				|| Util.isString<P14>()
				|| Util.isString<P15>()
				|| Util.isString<P16>()
				|| Util.isString<P17>()
				|| Util.isString<P18>()
				|| Util.isString<P19>()
				|| Util.isString<P20>()
				|| Util.isString<P21>();
		}
	}
}
