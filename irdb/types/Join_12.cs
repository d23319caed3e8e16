/*
 * The struct is a record of twelve values that compares field by field in the order p1 to p12, and
 * it serves as the row type of a hidden combined column built from twelve dictionary-encoded input
 * columns. constructColumn reads each input row's twelve value indices, and for large inputs whose
 * index space fits in a long it packs them into a single mixed-radix code. It then finds the
 * distinct codes, using either a shared bitmap updated atomically or a parallel sort of every
 * row's code. It decodes those codes, in ascending order, into the output value table and rewrites
 * each row as the rank of its code through a dictionary. Inputs whose code space is too large go
 * to a generated constructor, and small inputs are added row by row and then compiled. Equality,
 * hashing and ordering all go through comparers cached once per closed generic type in static
 * fields.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using irdb.sort;

namespace irdb
{
	//Specilized struct with inbuilt comparison based on the constructor order
	public struct Join_12<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12> : IComparable<Join_12<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12>>, IEquatable<Join_12<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12>>, JSMeasurer
		where P1 : IComparable<P1>, IEquatable<P1>
			where P2 : IComparable<P2>, IEquatable<P2>
			where P3 : IComparable<P3>, IEquatable<P3>
			where P4 : IComparable<P4>, IEquatable<P4>
			where P5 : IComparable<P5>, IEquatable<P5>
			where P6 : IComparable<P6>, IEquatable<P6>
			where P7 : IComparable<P7>, IEquatable<P7>
			where P8 : IComparable<P8>, IEquatable<P8>
			where P9 : IComparable<P9>, IEquatable<P9>
			where P10 : IComparable<P10>, IEquatable<P10>
			where P11 : IComparable<P11>, IEquatable<P11>
			where P12 : IComparable<P12>, IEquatable<P12>
		{
			/// <summary>
			/// Fields are public and mutable, so the construction code fills a single reused
			/// default instance field by field. It then stores copies of that instance, which is
			/// plain value-type assignment.
			/// </summary>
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
			/// <summary>
			/// Static fields are initialised once per closed generic type, so every instance with
			/// the same twelve type arguments shares these twelve equality comparers.
			/// </summary>
			static IEqualityComparer<P1> p1Equality = Util.getDefaultEqualityComparer<P1>();
		static IEqualityComparer<P2> p2Equality = Util.getDefaultEqualityComparer<P2>();
		static IEqualityComparer<P3> p3Equality = Util.getDefaultEqualityComparer<P3>();
		static IEqualityComparer<P4> p4Equality = Util.getDefaultEqualityComparer<P4>();
		static IEqualityComparer<P5> p5Equality = Util.getDefaultEqualityComparer<P5>();
		static IEqualityComparer<P6> p6Equality = Util.getDefaultEqualityComparer<P6>();
		static IEqualityComparer<P7> p7Equality = Util.getDefaultEqualityComparer<P7>();
		static IEqualityComparer<P8> p8Equality = Util.getDefaultEqualityComparer<P8>();
		static IEqualityComparer<P9> p9Equality = Util.getDefaultEqualityComparer<P9>();
		static IEqualityComparer<P10> p10Equality = Util.getDefaultEqualityComparer<P10>();
		static IEqualityComparer<P11> p11Equality = Util.getDefaultEqualityComparer<P11>();
		static IEqualityComparer<P12> p12Equality = Util.getDefaultEqualityComparer<P12>();

			/// <summary>
			/// The ordering comparers are cached the same way and used only by CompareTo, which
			/// walks them in field order.
			/// </summary>
			static IComparer<P1> p1Comp = Util.getDefaultComparer<P1>();
		static IComparer<P2> p2Comp = Util.getDefaultComparer<P2>();
		static IComparer<P3> p3Comp = Util.getDefaultComparer<P3>();
		static IComparer<P4> p4Comp = Util.getDefaultComparer<P4>();
		static IComparer<P5> p5Comp = Util.getDefaultComparer<P5>();
		static IComparer<P6> p6Comp = Util.getDefaultComparer<P6>();
		static IComparer<P7> p7Comp = Util.getDefaultComparer<P7>();
		static IComparer<P8> p8Comp = Util.getDefaultComparer<P8>();
		static IComparer<P9> p9Comp = Util.getDefaultComparer<P9>();
		static IComparer<P10> p10Comp = Util.getDefaultComparer<P10>();
		static IComparer<P11> p11Comp = Util.getDefaultComparer<P11>();
		static IComparer<P12> p12Comp = Util.getDefaultComparer<P12>();

			/// <summary>
			/// Assigns the twelve arguments to the fields of the same position.
			/// </summary>
			private Join_12 (P1 p1, P2 p2, P3 p3, P4 p4, P5 p5, P6 p6, P7 p7, P8 p8, P9 p9, P10 p10, P11 p11, P12 p12)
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
			}
			
			/// <summary>
			/// The result is true only when all twelve fields are equal under their cached
			/// comparers. The &amp;&amp; chain stops at the first field that differs, so later
			/// comparers are not called for that pair.
			/// </summary>
			public bool Equals(Join_12<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12> that)
			{
				return p1Equality.Equals(this.p1, that.p1)&&p2Equality.Equals(this.p2, that.p2)&&p3Equality.Equals(this.p3, that.p3)&&p4Equality.Equals(this.p4, that.p4)&&p5Equality.Equals(this.p5, that.p5)&&p6Equality.Equals(this.p6, that.p6)&&p7Equality.Equals(this.p7, that.p7)&&p8Equality.Equals(this.p8, that.p8)&&p9Equality.Equals(this.p9, that.p9)&&p10Equality.Equals(this.p10, that.p10)&&p11Equality.Equals(this.p11, that.p11)&&p12Equality.Equals(this.p12, that.p12);
			}
			
			/// <summary>
			/// Both operators delegate to Equals, so they use the same cached comparers and the
			/// same field-by-field rule.
			/// </summary>
			public static bool operator == (Join_12<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12> lhs, Join_12<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12> rhs)
			{
			    return lhs.Equals(rhs);
			}
			
			public static bool operator != (Join_12<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12> lhs, Join_12<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12> rhs)
			{
			    return !lhs.Equals(rhs);
			}
		
			/// <summary>
			/// Lexicographic ordering: the first field whose comparer gives a non-zero result
			/// decides, so p1 outranks p2, which outranks p3, and so on. This is the same
			/// significance order that the mixed-radix code in constructColumn gives the
			/// components, with column 1 weighted by the largest radix.
			/// </summary>
			public int CompareTo(Join_12<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12> other)
			{
				int compare;
				compare = p1Comp.Compare(this.p1, other.p1);
				if( compare != 0 )
				    return compare;
				compare = p2Comp.Compare(this.p2, other.p2);
				if( compare != 0 )
				    return compare;
				compare = p3Comp.Compare(this.p3, other.p3);
				if( compare != 0 )
				    return compare;
				compare = p4Comp.Compare(this.p4, other.p4);
				if( compare != 0 )
				    return compare;
				compare = p5Comp.Compare(this.p5, other.p5);
				if( compare != 0 )
				    return compare;
				compare = p6Comp.Compare(this.p6, other.p6);
				if( compare != 0 )
				    return compare;
				compare = p7Comp.Compare(this.p7, other.p7);
				if( compare != 0 )
				    return compare;
				compare = p8Comp.Compare(this.p8, other.p8);
				if( compare != 0 )
				    return compare;
				compare = p9Comp.Compare(this.p9, other.p9);
				if( compare != 0 )
				    return compare;
				compare = p10Comp.Compare(this.p10, other.p10);
				if( compare != 0 )
				    return compare;
				compare = p11Comp.Compare(this.p11, other.p11);
				if( compare != 0 )
				    return compare;
				compare = p12Comp.Compare(this.p12, other.p12);
				if( compare != 0 )
				    return compare;
				// This line is reached only when all twelve comparisons returned 0, so the method
				// returns 0 here.
				return compare;
			}
			
			/// <summary>
			/// Each field's hash, taken from the same equality comparers that Equals uses, is
			/// multiplied by its own distinct constant before summing. Two instances that swap
			/// equal values between fields of the same type therefore usually get different hashes.
			/// Equal instances always hash alike, because both sides of the contract use the same
			/// comparers.
			/// </summary>
			public override int GetHashCode()
			{
				return 	p1Equality.GetHashCode(this.p1) * 40239131
				+ p2Equality.GetHashCode(this.p2) * 74293
				+ p3Equality.GetHashCode(this.p3) * 901
				+ p4Equality.GetHashCode(this.p4) * 39134129
				+ p5Equality.GetHashCode(this.p5) * 213449
				+ p6Equality.GetHashCode(this.p6) * 3812379
				+ p7Equality.GetHashCode(this.p7) * 1103
				+ p8Equality.GetHashCode(this.p8) * 1327
				+ p9Equality.GetHashCode(this.p9) * 1597
				+ p10Equality.GetHashCode(this.p10) * 1931
				+ p11Equality.GetHashCode(this.p11) * 2333
				+ p12Equality.GetHashCode(this.p12) * 2801
				;
			}
			
			//generate a new column from supplied input columns, return null if columns are not of the same size
			public static InMemoryColumn<Join_12<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12>> constructColumn(InMemoryColumnBase  p_col1, InMemoryColumnBase  p_col2, InMemoryColumnBase  p_col3, InMemoryColumnBase  p_col4, InMemoryColumnBase  p_col5, InMemoryColumnBase  p_col6, InMemoryColumnBase  p_col7, InMemoryColumnBase  p_col8, InMemoryColumnBase  p_col9, InMemoryColumnBase  p_col10, InMemoryColumnBase  p_col11, InMemoryColumnBase  p_col12)
			{
				// Each cast throws InvalidCastException if an argument is not an InMemoryColumn of
				// the matching type parameter, so argument k must hold values of type Pk.
				InMemoryColumn<P1>  col1 = (InMemoryColumn<P1>) p_col1;
				InMemoryColumn<P2>  col2 = (InMemoryColumn<P2>) p_col2;
				InMemoryColumn<P3>  col3 = (InMemoryColumn<P3>) p_col3;
				InMemoryColumn<P4>  col4 = (InMemoryColumn<P4>) p_col4;
				InMemoryColumn<P5>  col5 = (InMemoryColumn<P5>) p_col5;
				InMemoryColumn<P6>  col6 = (InMemoryColumn<P6>) p_col6;
				InMemoryColumn<P7>  col7 = (InMemoryColumn<P7>) p_col7;
				InMemoryColumn<P8>  col8 = (InMemoryColumn<P8>) p_col8;
				InMemoryColumn<P9>  col9 = (InMemoryColumn<P9>) p_col9;
				InMemoryColumn<P10>  col10 = (InMemoryColumn<P10>) p_col10;
				InMemoryColumn<P11>  col11 = (InMemoryColumn<P11>) p_col11;
				InMemoryColumn<P12>  col12 = (InMemoryColumn<P12>) p_col12;
				// Every column is checked against col1 only, which suffices because equal counts
				// are transitive. Any mismatch returns null before anything is allocated.
				if( col1.getRowCount() != col2.getRowCount())
				{
					return null;
				}
				if( col1.getRowCount() != col3.getRowCount())
				{
					return null;
				}
				if( col1.getRowCount() != col4.getRowCount())
				{
					return null;
				}
				if( col1.getRowCount() != col5.getRowCount())
				{
					return null;
				}
				if( col1.getRowCount() != col6.getRowCount())
				{
					return null;
				}
				if( col1.getRowCount() != col7.getRowCount())
				{
					return null;
				}
				if( col1.getRowCount() != col8.getRowCount())
				{
					return null;
				}
				if( col1.getRowCount() != col9.getRowCount())
				{
					return null;
				}
				if( col1.getRowCount() != col10.getRowCount())
				{
					return null;
				}
				if( col1.getRowCount() != col11.getRowCount())
				{
					return null;
				}
				if( col1.getRowCount() != col12.getRowCount())
				{
					return null;
				}
				InMemoryColumn<Join_12<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12>> combCol = new InMemoryColumn<Join_12<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12>>();
				// This default instance is used to name the data type, and the small-input path
				// below reuses it as the per-row buffer.
				var rowValue = new Join_12<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12>();
				combCol.setDataType(rowValue.GetType().ToString());
				// The xref arrays map a column's value index to its actual value. Every decoding
				// step below reads values from them by index.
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
				// A column's value count serves two roles below. It sets the width of its index
				// array, and an index equal to it is treated as a marker that keeps the row out of
				// the distinct set.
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

				// All six index representations are fetched for every column. Per row, only one is
				// read, chosen by the column's value count and its bit-packed flag.
				byte  [] compiledBytes1 = col1.getCompiledValuedArraybyte();
				byte  [] compiledBytes2 = col2.getCompiledValuedArraybyte();
				byte  [] compiledBytes3 = col3.getCompiledValuedArraybyte();
				byte  [] compiledBytes4 = col4.getCompiledValuedArraybyte();
				byte  [] compiledBytes5 = col5.getCompiledValuedArraybyte();
				byte  [] compiledBytes6 = col6.getCompiledValuedArraybyte();
				byte  [] compiledBytes7 = col7.getCompiledValuedArraybyte();
				byte  [] compiledBytes8 = col8.getCompiledValuedArraybyte();
				byte  [] compiledBytes9 = col9.getCompiledValuedArraybyte();
				byte  [] compiledBytes10 = col10.getCompiledValuedArraybyte();
				byte  [] compiledBytes11 = col11.getCompiledValuedArraybyte();
				byte  [] compiledBytes12 = col12.getCompiledValuedArraybyte();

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

				int   [] compiledInt1 = col1.getCompiledValuedArrayint();
				int   [] compiledInt2 = col2.getCompiledValuedArrayint();
				int   [] compiledInt3 = col3.getCompiledValuedArrayint();
				int   [] compiledInt4 = col4.getCompiledValuedArrayint();
				int   [] compiledInt5 = col5.getCompiledValuedArrayint();
				int   [] compiledInt6 = col6.getCompiledValuedArrayint();
				int   [] compiledInt7 = col7.getCompiledValuedArrayint();
				int   [] compiledInt8 = col8.getCompiledValuedArrayint();
				int   [] compiledInt9 = col9.getCompiledValuedArrayint();
				int   [] compiledInt10 = col10.getCompiledValuedArrayint();
				int   [] compiledInt11 = col11.getCompiledValuedArrayint();
				int   [] compiledInt12 = col12.getCompiledValuedArrayint();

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
				
				var isBitPacked1 = col1.isBitPacked();
				var isBitPacked2 = col2.isBitPacked();
				var isBitPacked3 = col3.isBitPacked();
				var isBitPacked4 = col4.isBitPacked();
				var isBitPacked5 = col5.isBitPacked();
				var isBitPacked6 = col6.isBitPacked();
				var isBitPacked7 = col7.isBitPacked();
				var isBitPacked8 = col8.isBitPacked();
				var isBitPacked9 = col9.isBitPacked();
				var isBitPacked10 = col10.isBitPacked();
				var isBitPacked11 = col11.isBitPacked();
				var isBitPacked12 = col12.isBitPacked();
				
				// After the checks above, every column has this row count.
				int rowCount = col1.getRowCount();

				// The number of code slots is the product of (1 + value count) over all twelve
				// columns, where the +1 leaves room for the marker index. It is computed in double
				// first so that a product too large for a long can be detected before the long
				// version below is relied on.
				double groupCardinalityD = (1.0 + valCount1) 
				* (1.0+ valCount2) 
				* (1.0+ valCount3) 
				* (1.0+ valCount4) 
				* (1.0+ valCount5) 
				* (1.0+ valCount6) 
				* (1.0+ valCount7) 
				* (1.0+ valCount8) 
				* (1.0+ valCount9) 
				* (1.0+ valCount10) 
				* (1.0+ valCount11) 
				* (1.0+ valCount12) 
				;

				// This is the same product in long arithmetic. It equals radix1P times (1 +
				// valCount1), and it is one more than any code a real row can produce. The sort
				// path therefore uses it as the marker code, since it sorts after every real code.
				long groupCardinality = ((long)(1 + valCount1) 
				* (1+ valCount2) 
				* (1+ valCount3) 
				* (1+ valCount4) 
				* (1+ valCount5) 
				* (1+ valCount6) 
				* (1+ valCount7) 
				* (1+ valCount8) 
				* (1+ valCount9) 
				* (1+ valCount10) 
				* (1+ valCount11) 
				* (1+ valCount12) 
				);

				// Rows are split into 32 contiguous chunks for each parallel pass. Chunk k covers
				// rows from rowCount*k/32 up to rowCount*(k+1)/32, so consecutive chunks meet
				// exactly and the last one ends at rowCount.
				int parallel_chunks = 32;

				bool possibleBitmapConstruct;
				// The threshold 9E18 sits just under long.MaxValue, about 9.22E18, so when it
				// passes, the long product and every radix multiple below stay within range.
				if( groupCardinalityD < 9E18)
				{
					possibleBitmapConstruct = true;
				} else {
					possibleBitmapConstruct = false;
				}

				// The fast paths are taken only when the code space fits a long, the input has
				// more than 500000 rows, and fast construction has not been disabled through the
				// static flag.
				if( possibleBitmapConstruct && (rowCount >500000) && !CombinedColumnConstructor.disableFastConstruction)
				{
					int uniqueValues;
					long radix1P, radix2P, radix3P, radix4P, radix5P, radix6P, radix7P, radix8P, radix9P, radix10P, radix11P;
					// Building the radices from column 12 upward gives each column a weight equal
					// to the product of (1 + value count) of all columns after it, with column 12
					// weighted 1. Example: with value counts 4 for column 11 and 2 for column 12,
					// radix11P is 3 and radix10P is 3*5 = 15. A row with indices 1, 2 and 1 in
					// columns 10 to 12, and 0 elsewhere, gets code 15 + 6 + 1 = 22.
					long bigP = 1;		
					radix11P = bigP * ( 1 + col12.getValueCount());
					radix10P = radix11P * ( 1 + col11.getValueCount());
					radix9P = radix10P * ( 1 + col10.getValueCount());
					radix8P = radix9P * ( 1 + col9.getValueCount());
					radix7P = radix8P * ( 1 + col8.getValueCount());
					radix6P = radix7P * ( 1 + col7.getValueCount());
					radix5P = radix6P * ( 1 + col6.getValueCount());
					radix4P = radix5P * ( 1 + col5.getValueCount());
					radix3P = radix4P * ( 1 + col4.getValueCount());
					radix2P = radix3P * ( 1 + col3.getValueCount());
					radix1P = radix2P * ( 1 + col2.getValueCount());
					uniqueValues = 0;
					// Both branches below must fill these two variables. The lookup pass after the
					// branches uses the dictionary to turn a code into its rank, and the column
					// takes outputXref as its value table.
					DictionarySlim.DictionaryInt<long> lookupDict = null;
					Join_12<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12>[] outputXref= null;

					// The bitmap is chosen only under the global cutoff and when
					// groupCardinality/64 is below the row count. That keeps the bitmap, about
					// groupCardinality/32 ints, under roughly twice the number of rows, so
					// scanning it costs no more than the row passes.
					if( (groupCardinality < InMemoryDatabase.JOIN_BITMAP_CUTOFF) && ( (groupCardinality >> 6) < rowCount) )
					{
/*
	perform a fast construction by using a bitmap. We do this by
	searching the bitmap for all one bits then use the indexes
	of those find all ones to translate back to their
	N dimensional component parts to find the set of unique values
	in the output
*/
						Timer t3 = new Timer("Bitmap");
						t3.start();
						// Bit c of the code space lives in word c>>5 at bit c&31. Because >>5
						// rounds down, two spare words cover the last partial word. Example:
						// groupCardinality 100 gives 3+2 = 5 ints, which is 160 bits for codes 0
						// to 99.
						int[] uniqueValueBitmap = new int[2+(groupCardinality>>5)];
					Parallel.For (0L, parallel_chunks, ParallelHelper.getParallelOptions(),
						k => 
						{
						// k is a long, because the loop runs over 0L to 32, so rowCount*k is
						// computed in long. Example: with 1,000,000 rows, chunk 0 covers rows 0 to
						// 31249 and chunk 1 starts at 31250.
						int startK = (int) (rowCount *  k    / parallel_chunks);
						int endK   = (int) (rowCount * (k+1) / parallel_chunks);
						if( k == parallel_chunks)
						{
							endK = rowCount;
						}
						// The code accumulator and SpinWait are declared inside the lambda, so
						// each chunk has its own copy. Only the bitmap is shared between threads.
						long chr = 0;
						System.Threading.SpinWait spin1 = new System.Threading.SpinWait();
						int p1Binary, new1;
						int val1Com;
						int val2Com;
						int val3Com;
						int val4Com;
						int val5Com;
						int val6Com;
						int val7Com;
						int val8Com;
						int val9Com;
						int val10Com;
						int val11Com;
						int val12Com;
						for( int i = startK; i < endK; i++ )
							{

								// Index width follows the value count, which is also the marker
								// value. A count below 255 means indices 0 through the count fit
								// in a byte, and a count below 65535 means they fit in a ushort.
								// Otherwise int is used. The bit-packed flag then decides between
								// the packed representation and the plain array of that width.
								if( valCount1 < 255)
								{
									val1Com = isBitPacked1 ? compiledBytesN1[i] : compiledBytes1[i];
								} else if( valCount1 < 65535)
								{
									val1Com = isBitPacked1 ? compiledShortN1[i] : (int)compiledShort1[i];
								} else
								{
									val1Com = isBitPacked1 ? compiledIntN1[i] : (int)compiledInt1[i];
								}
								if( valCount2 < 255)
								{
									val2Com = isBitPacked2 ? compiledBytesN2[i] : compiledBytes2[i];
								} else if( valCount2 < 65535)
								{
									val2Com = isBitPacked2 ? compiledShortN2[i] : (int)compiledShort2[i];
								} else
								{
									val2Com = isBitPacked2 ? compiledIntN2[i] : (int)compiledInt2[i];
								}
								if( valCount3 < 255)
								{
									val3Com = isBitPacked3 ? compiledBytesN3[i] : compiledBytes3[i];
								} else if( valCount3 < 65535)
								{
									val3Com = isBitPacked3 ? compiledShortN3[i] : (int)compiledShort3[i];
								} else
								{
									val3Com = isBitPacked3 ? compiledIntN3[i] : (int)compiledInt3[i];
								}
								if( valCount4 < 255)
								{
									val4Com = isBitPacked4 ? compiledBytesN4[i] : compiledBytes4[i];
								} else if( valCount4 < 65535)
								{
									val4Com = isBitPacked4 ? compiledShortN4[i] : (int)compiledShort4[i];
								} else
								{
									val4Com = isBitPacked4 ? compiledIntN4[i] : (int)compiledInt4[i];
								}
								if( valCount5 < 255)
								{
									val5Com = isBitPacked5 ? compiledBytesN5[i] : compiledBytes5[i];
								} else if( valCount5 < 65535)
								{
									val5Com = isBitPacked5 ? compiledShortN5[i] : (int)compiledShort5[i];
								} else
								{
									val5Com = isBitPacked5 ? compiledIntN5[i] : (int)compiledInt5[i];
								}
								if( valCount6 < 255)
								{
									val6Com = isBitPacked6 ? compiledBytesN6[i] : compiledBytes6[i];
								} else if( valCount6 < 65535)
								{
									val6Com = isBitPacked6 ? compiledShortN6[i] : (int)compiledShort6[i];
								} else
								{
									val6Com = isBitPacked6 ? compiledIntN6[i] : (int)compiledInt6[i];
								}
								if( valCount7 < 255)
								{
									val7Com = isBitPacked7 ? compiledBytesN7[i] : compiledBytes7[i];
								} else if( valCount7 < 65535)
								{
									val7Com = isBitPacked7 ? compiledShortN7[i] : (int)compiledShort7[i];
								} else
								{
									val7Com = isBitPacked7 ? compiledIntN7[i] : (int)compiledInt7[i];
								}
								if( valCount8 < 255)
								{
									val8Com = isBitPacked8 ? compiledBytesN8[i] : compiledBytes8[i];
								} else if( valCount8 < 65535)
								{
									val8Com = isBitPacked8 ? compiledShortN8[i] : (int)compiledShort8[i];
								} else
								{
									val8Com = isBitPacked8 ? compiledIntN8[i] : (int)compiledInt8[i];
								}
								if( valCount9 < 255)
								{
									val9Com = isBitPacked9 ? compiledBytesN9[i] : compiledBytes9[i];
								} else if( valCount9 < 65535)
								{
									val9Com = isBitPacked9 ? compiledShortN9[i] : (int)compiledShort9[i];
								} else
								{
									val9Com = isBitPacked9 ? compiledIntN9[i] : (int)compiledInt9[i];
								}
								if( valCount10 < 255)
								{
									val10Com = isBitPacked10 ? compiledBytesN10[i] : compiledBytes10[i];
								} else if( valCount10 < 65535)
								{
									val10Com = isBitPacked10 ? compiledShortN10[i] : (int)compiledShort10[i];
								} else
								{
									val10Com = isBitPacked10 ? compiledIntN10[i] : (int)compiledInt10[i];
								}
								if( valCount11 < 255)
								{
									val11Com = isBitPacked11 ? compiledBytesN11[i] : compiledBytes11[i];
								} else if( valCount11 < 65535)
								{
									val11Com = isBitPacked11 ? compiledShortN11[i] : (int)compiledShort11[i];
								} else
								{
									val11Com = isBitPacked11 ? compiledIntN11[i] : (int)compiledInt11[i];
								}
								if( valCount12 < 255)
								{
									val12Com = isBitPacked12 ? compiledBytesN12[i] : compiledBytes12[i];
								} else if( valCount12 < 65535)
								{
									val12Com = isBitPacked12 ? compiledShortN12[i] : (int)compiledShort12[i];
								} else
								{
									val12Com = isBitPacked12 ? compiledIntN12[i] : (int)compiledInt12[i];
								}
								// The twelve indices are packed into one code by the radices
								// computed above. With the radices decreasing from radix1P to 1,
								// the code orders rows first by column 1's index, then column 2's,
								// and so on.
								chr = radix1P * val1Com + radix2P * val2Com + radix3P * val3Com + radix4P * val4Com + radix5P * val5Com + radix6P * val6Com + radix7P * val7Com + radix8P * val8Com + radix9P * val9Com + radix10P * val10Com + radix11P * val11Com + (val12Com) ;
								// A row is skipped when any component equals its column's value
								// count, which is the marker index. Such rows never set a bit and
								// so never become a distinct value.
								if( !( (val1Com == valCount1) || (val2Com == valCount2) ||  (val3Com == valCount3) ||  (val4Com == valCount4) ||  (val5Com == valCount5) ||  (val6Com == valCount6) ||  (val7Com == valCount7) ||  (val8Com == valCount8) ||  (val9Com == valCount9) ||  (val10Com == valCount10) ||  (val11Com == valCount11) ||  (val12Com == valCount12) ))
								{
									// The bit is set with a compare-and-swap loop. It reads the
									// word, ORs in the bit, and retries with a SpinWait whenever
									// another chunk changed the same word between the read and the
									// swap. Without this loop a concurrent write could erase a
									// bit. Setting an already set bit is harmless.
									p1Binary = uniqueValueBitmap[chr>>5];
									new1 = p1Binary | (1 << (int)(chr&31));
									if( Interlocked.CompareExchange(ref uniqueValueBitmap[chr>>5], new1, p1Binary) != p1Binary)
									{
										do
										{
											spin1.SpinOnce();
											p1Binary = uniqueValueBitmap[chr>>5];
											new1 = p1Binary | (1 << (int)(chr&31));
										} while (Interlocked.CompareExchange(ref uniqueValueBitmap[chr>>5], new1, p1Binary) != p1Binary);
									}
								}
							}
						} //end of parallel for loop 1
					); //end of lambda

						t3.stop();
						t3.displayTimings();
						t3 = new Timer("Bit Counter");
						t3.start();
						// Each set bit is exactly one distinct code, so the count of one bits is
						// the number of distinct value combinations, with marker rows excluded.
						uniqueValues = BitCounter.CountBitsParallel(uniqueValueBitmap);
						//count the number of 1 bits in the array
						t3.stop();
						t3.displayTimings();
						t3 = new Timer("xref");
						t3.start();
						// The dictionary is sized for the counted codes, and the output value
						// table gets one extra slot beyond them. The lookup pass gives marker rows
						// the index uniqueValues, which is that extra slot, and the table leaves
						// it at its default.
						lookupDict = new DictionarySlim.DictionaryInt<long>(uniqueValues);
						outputXref = new Join_12<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12>[uniqueValues+1];
						// oneMasks[j] holds 1<<j, so the scan below can test bit j of a word
						// without shifting each time.
						int [] oneMasks = new int[32];
						for(int i = 0; i < 32; i++)
						{
							oneMasks[i] = 1 << i;
						}
						int j = 0;
						int maskIndex = 0;
						int outputNext = 0;
						Join_12<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12> val = new Join_12<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12>();
						int aKP1, aKP2, aKP3, aKP4, aKP5, aKP6, aKP7, aKP8, aKP9, aKP10, aKP11, aKP12;
						long chrP;
						long chr;
						// Words are scanned in ascending order, and so are the bits within each
						// word, so codes come out in ascending order. Rank n in the output is
						// therefore the n-th smallest code, which is lexicographic order of the
						// component indices with column 1 most significant.
						for(int it = 0; it < uniqueValueBitmap.Length; it++)
						{
							if(uniqueValueBitmap[it] != 0)
							{
								maskIndex = uniqueValueBitmap[it];
								// chrP starts at the first code held in this word, which is the
								// word index times 32, and advances once per bit whether or not
								// that bit is set. It always equals the code of bit j.
								chrP = ((long)it) << 5;
								j = 0;
								while(j < 32)
								{
									// chr is reset to the code before each bit because the
									// decoding below consumes it by repeated division.
									chr = chrP;
									if((maskIndex & oneMasks[j]) != 0)
									{
										// Decoding reverses the packing by taking the quotient by
										// each radix as that column's index and carrying the
										// remainder forward. Example: with radix10P 15 and
										// radix11P 3, code 22 gives 22/15 = 1 with remainder 7,
										// then 7/3 = 2 with remainder 1, so column 12 gets index
										// 1.
										aKP1 = (int)(chr / radix1P);
										chr = chr - aKP1 * radix1P;
										val.p1 = xref1[aKP1];

										aKP2 = (int)(chr / radix2P);
										chr = chr - aKP2 * radix2P;
										val.p2 = xref2[aKP2];

										aKP3 = (int)(chr / radix3P);
										chr = chr - aKP3 * radix3P;
										val.p3 = xref3[aKP3];

										aKP4 = (int)(chr / radix4P);
										chr = chr - aKP4 * radix4P;
										val.p4 = xref4[aKP4];

										aKP5 = (int)(chr / radix5P);
										chr = chr - aKP5 * radix5P;
										val.p5 = xref5[aKP5];

										aKP6 = (int)(chr / radix6P);
										chr = chr - aKP6 * radix6P;
										val.p6 = xref6[aKP6];

										aKP7 = (int)(chr / radix7P);
										chr = chr - aKP7 * radix7P;
										val.p7 = xref7[aKP7];

										aKP8 = (int)(chr / radix8P);
										chr = chr - aKP8 * radix8P;
										val.p8 = xref8[aKP8];

										aKP9 = (int)(chr / radix9P);
										chr = chr - aKP9 * radix9P;
										val.p9 = xref9[aKP9];

										aKP10 = (int)(chr / radix10P);
										chr = chr - aKP10 * radix10P;
										val.p10 = xref10[aKP10];

										aKP11 = (int)(chr / radix11P);
										chr = chr - aKP11 * radix11P;
										val.p11 = xref11[aKP11];

										// The radix of column 12 is 1, so whatever remains after
										// column 11 is its index.
										aKP12 = (int)(chr);
										val.p12 = xref12[aKP12];

										// Assigning a struct stores a copy, so reusing val for the
										// next code does not change entries already written.
										outputXref[outputNext] = val;
										bool newValue;
										// Codes arrive in ascending order and each arrives only
										// once, so every insert is new. The check that follows
										// requires the dictionary to return insertion positions 0,
										// 1, 2 and so on, so that the dictionary index and the
										// outputXref slot name the same combination.
										int index = lookupDict.GetOrAddValueRef(chrP, out newValue);

										if(outputNext != index)
										{
											throw new Exception("outputCount Different");
										}

										outputNext++;
									}
									j++;
									chrP++;
								}
							}
						}
						t3.stop();
						t3.displayTimings();
					} else {
							/*
								Algorithm which accumulates and sorts indices to find unique values
							*/
							
						//calculate all possible indices of the output and save to an array
						Timer tq = new Timer("Array Setup");
						tq.start();
						// The sort path stores one code per row, with the marker code for excluded
						// rows. Each chunk writes only its own row range of this array.
						long[] workLong = new long[rowCount];
						Parallel.For (0L, parallel_chunks, ParallelHelper.getParallelOptions(),
							k => 
							{
							int startK = (int) (rowCount *  k    / parallel_chunks);
							int endK   = (int) (rowCount * (k+1) / parallel_chunks);
							if( k == parallel_chunks)
							{
								endK = rowCount;
							}
							int val1Com;
							int val2Com;
							int val3Com;
							int val4Com;
							int val5Com;
							int val6Com;
							int val7Com;
							int val8Com;
							int val9Com;
							int val10Com;
							int val11Com;
							int val12Com;
							for( int i = startK; i < endK; i++ )
								{
									if( valCount1 < 255)
									{
										val1Com = isBitPacked1 ? compiledBytesN1[i] : compiledBytes1[i];
									} else if( valCount1 < 65535)
									{
										val1Com = isBitPacked1 ? compiledShortN1[i] : compiledShort1[i];
									} else
									{
										val1Com = isBitPacked1 ? compiledIntN1[i] : compiledInt1[i];
									}
									if( valCount2 < 255)
									{
										val2Com = isBitPacked2 ? compiledBytesN2[i] : compiledBytes2[i];
									} else if( valCount2 < 65535)
									{
										val2Com = isBitPacked2 ? compiledShortN2[i] : compiledShort2[i];
									} else
									{
										val2Com = isBitPacked2 ? compiledIntN2[i] : compiledInt2[i];
									}
									if( valCount3 < 255)
									{
										val3Com = isBitPacked3 ? compiledBytesN3[i] : compiledBytes3[i];
									} else if( valCount3 < 65535)
									{
										val3Com = isBitPacked3 ? compiledShortN3[i] : compiledShort3[i];
									} else
									{
										val3Com = isBitPacked3 ? compiledIntN3[i] : compiledInt3[i];
									}
									if( valCount4 < 255)
									{
										val4Com = isBitPacked4 ? compiledBytesN4[i] : compiledBytes4[i];
									} else if( valCount4 < 65535)
									{
										val4Com = isBitPacked4 ? compiledShortN4[i] : compiledShort4[i];
									} else
									{
										val4Com = isBitPacked4 ? compiledIntN4[i] : compiledInt4[i];
									}
									if( valCount5 < 255)
									{
										val5Com = isBitPacked5 ? compiledBytesN5[i] : compiledBytes5[i];
									} else if( valCount5 < 65535)
									{
										val5Com = isBitPacked5 ? compiledShortN5[i] : compiledShort5[i];
									} else
									{
										val5Com = isBitPacked5 ? compiledIntN5[i] : compiledInt5[i];
									}
									if( valCount6 < 255)
									{
										val6Com = isBitPacked6 ? compiledBytesN6[i] : compiledBytes6[i];
									} else if( valCount6 < 65535)
									{
										val6Com = isBitPacked6 ? compiledShortN6[i] : compiledShort6[i];
									} else
									{
										val6Com = isBitPacked6 ? compiledIntN6[i] : compiledInt6[i];
									}
									if( valCount7 < 255)
									{
										val7Com = isBitPacked7 ? compiledBytesN7[i] : compiledBytes7[i];
									} else if( valCount7 < 65535)
									{
										val7Com = isBitPacked7 ? compiledShortN7[i] : compiledShort7[i];
									} else
									{
										val7Com = isBitPacked7 ? compiledIntN7[i] : compiledInt7[i];
									}
									if( valCount8 < 255)
									{
										val8Com = isBitPacked8 ? compiledBytesN8[i] : compiledBytes8[i];
									} else if( valCount8 < 65535)
									{
										val8Com = isBitPacked8 ? compiledShortN8[i] : compiledShort8[i];
									} else
									{
										val8Com = isBitPacked8 ? compiledIntN8[i] : compiledInt8[i];
									}
									if( valCount9 < 255)
									{
										val9Com = isBitPacked9 ? compiledBytesN9[i] : compiledBytes9[i];
									} else if( valCount9 < 65535)
									{
										val9Com = isBitPacked9 ? compiledShortN9[i] : compiledShort9[i];
									} else
									{
										val9Com = isBitPacked9 ? compiledIntN9[i] : compiledInt9[i];
									}
									if( valCount10 < 255)
									{
										val10Com = isBitPacked10 ? compiledBytesN10[i] : compiledBytes10[i];
									} else if( valCount10 < 65535)
									{
										val10Com = isBitPacked10 ? compiledShortN10[i] : compiledShort10[i];
									} else
									{
										val10Com = isBitPacked10 ? compiledIntN10[i] : compiledInt10[i];
									}
									if( valCount11 < 255)
									{
										val11Com = isBitPacked11 ? compiledBytesN11[i] : compiledBytes11[i];
									} else if( valCount11 < 65535)
									{
										val11Com = isBitPacked11 ? compiledShortN11[i] : compiledShort11[i];
									} else
									{
										val11Com = isBitPacked11 ? compiledIntN11[i] : compiledInt11[i];
									}
									if( valCount12 < 255)
									{
										val12Com = isBitPacked12 ? compiledBytesN12[i] : compiledBytes12[i];
									} else if( valCount12 < 65535)
									{
										val12Com = isBitPacked12 ? compiledShortN12[i] : compiledShort12[i];
									} else
									{
										val12Com = isBitPacked12 ? compiledIntN12[i] : compiledInt12[i];
									}
									
									if( val1Com == valCount1 || val2Com == valCount2 ||  val3Com == valCount3 ||  val4Com == valCount4 ||  val5Com == valCount5 ||  val6Com == valCount6 ||  val7Com == valCount7 ||  val8Com == valCount8 ||  val9Com == valCount9 ||  val10Com == valCount10 ||  val11Com == valCount11 ||  val12Com == valCount12 )
									{
										// Rows holding a marker index get groupCardinality, which
										// is larger than any real code. After sorting they collect
										// at the end, where the counting below can drop them.
										workLong[i] = groupCardinality;
									} else
									{
										workLong[i] = radix1P * val1Com + radix2P * val2Com + radix3P * val3Com + radix4P * val4Com + radix5P * val5Com + radix6P * val6Com + radix7P * val7Com + radix8P * val8Com + radix9P * val9Com + radix10P * val10Com + radix11P * val11Com + val12Com ;
									}
								}
							} //end of lambda
						); //end of Parallel.For loop 1
						tq.stop();
						tq.displayTimings();
						
						Timer tt2 = new Timer("Sort");
						tt2.start();

						// The deduplication below relies on the sort placing equal codes next to
						// each other and the marker code last. workLong[0] exists because this
						// path requires more than 500000 rows.
						PQuickSort.QuicksortParallel(workLong);
						tt2.stop();
						tt2.displayTimings();
						long currentValue = workLong[0];
						
						long sortedG;
						List<long> gList;
						gList = new System.Collections.Generic.List<long>();
						// The first code counts as a distinct value only if it is not the marker.
						// If even the first sorted code is the marker, every row is excluded and
						// uniqueValues stays 0.
						if (currentValue != groupCardinality)
						{
							uniqueValues = 1;
							gList.Add(currentValue);
						}
						
						// Each change of value in the sorted run appends one new distinct code to
						// gList, so gList lists the distinct codes in ascending order. The marker
						// may be appended last, because this loop does not exclude it.
						for (int gIt = 1; gIt < rowCount; gIt++)
						{
							sortedG = workLong[gIt];
							if (currentValue != sortedG)
							{
								uniqueValues++;
								gList.Add(sortedG);
							}
							currentValue = sortedG;
						}
						// When the last sorted code is the marker it was counted by the loop, so
						// it is taken back out here. gList still holds it at position
						// uniqueValues, but every later loop stops before that position.
						if( currentValue == groupCardinality && uniqueValues > 0)
							uniqueValues --;
						
						Timer xrefTimer = new Timer("xref");
						xrefTimer.start();

						lookupDict = new DictionarySlim.DictionaryInt<long>(uniqueValues);

						outputXref = new Join_12<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12>[uniqueValues+1];
						// Two tasks run side by side: parallel decoding of gList into outputXref,
						// and sequential filling of the dictionary. Both only read gList, and each
						// writes its own structure.
						Parallel.Invoke( () => {
							Parallel.For (0L, parallel_chunks, ParallelHelper.getParallelOptions(),
								k => 
								{
								// Chunks divide the distinct codes rather than the rows, and
								// uniqueValues*k is computed in long since k is a long.
								int startRe = (int) (uniqueValues*  k    / parallel_chunks);
								int endRe   = (int) (uniqueValues * (k+1) / parallel_chunks);
								if( k == parallel_chunks)
								{
									endRe = uniqueValues;
								}
								int aKP1, aKP2, aKP3, aKP4, aKP5, aKP6, aKP7, aKP8, aKP9, aKP10, aKP11, aKP12;
								long tempL;
								// Each chunk decodes into its own val and stores a copy per slot,
								// so slot i of outputXref holds the decoded value of gList[i].
								Join_12<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12> val = new Join_12<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12>();
								for(int i = startRe; i < endRe; i++)
								{
									tempL = gList[i];

									aKP1 = (int) (tempL / radix1P);
									tempL = tempL - aKP1 * radix1P;
									val.p1 = xref1[aKP1];

									aKP2 = (int) (tempL / radix2P);
									tempL = tempL - aKP2 * radix2P;
									val.p2 = xref2[aKP2];

									aKP3 = (int) (tempL / radix3P);
									tempL = tempL - aKP3 * radix3P;
									val.p3 = xref3[aKP3];

									aKP4 = (int) (tempL / radix4P);
									tempL = tempL - aKP4 * radix4P;
									val.p4 = xref4[aKP4];

									aKP5 = (int) (tempL / radix5P);
									tempL = tempL - aKP5 * radix5P;
									val.p5 = xref5[aKP5];

									aKP6 = (int) (tempL / radix6P);
									tempL = tempL - aKP6 * radix6P;
									val.p6 = xref6[aKP6];

									aKP7 = (int) (tempL / radix7P);
									tempL = tempL - aKP7 * radix7P;
									val.p7 = xref7[aKP7];

									aKP8 = (int) (tempL / radix8P);
									tempL = tempL - aKP8 * radix8P;
									val.p8 = xref8[aKP8];

									aKP9 = (int) (tempL / radix9P);
									tempL = tempL - aKP9 * radix9P;
									val.p9 = xref9[aKP9];

									aKP10 = (int) (tempL / radix10P);
									tempL = tempL - aKP10 * radix10P;
									val.p10 = xref10[aKP10];

									aKP11 = (int) (tempL / radix11P);
									tempL = tempL - aKP11 * radix11P;
									val.p11 = xref11[aKP11];

									aKP12 = (int) (tempL);
									val.p12 = xref12[aKP12];

									outputXref[i] = val;
								}
							} //end of lambda
							); //end of Parallel.For loop 1
						}
						,() => { 
							//fill the lookup dictionary alongside the xref construction
							for(int i = 0; i < uniqueValues; i++)
							{
								bool newValue;
								// The dictionary is filled sequentially and in gList order, so
								// code gList[i] gets index i. That matches slot i of outputXref
								// written by the parallel task.
								lookupDict.GetOrAddValueRef(gList[i], out newValue);
							}
                        } );
						
						xrefTimer.stop();
						xrefTimer.displayTimings();	
					}
					// Both branches must leave exactly one dictionary entry per counted distinct
					// code. Any other count throws before row indices are written.
					if(lookupDict.Count != uniqueValues)
					{
						throw new Exception("Combined Column, uniqueness miscount exception");
					}
						Timer tq2 = new Timer("Lookup");
						tq2.start();
						// There is one output index per row plus one trailing slot, and that slot
						// is set to uniqueValues after the pass.
						int[] outputInt  = new int[rowCount+1];
						// This pass recomputes each row's code from its twelve indices, chunked as
						// before, and writes each row to its own slot of outputInt only.
						Parallel.For (0L, parallel_chunks, ParallelHelper.getParallelOptions(),

							k => 
							{
							int startK = (int) (rowCount *  k    / parallel_chunks);
							int endK   = (int) (rowCount * (k+1) / parallel_chunks);
							if( k == parallel_chunks)
							{
								endK = rowCount;
							}
							int val1Com;
							int val2Com;
							int val3Com;
							int val4Com;
							int val5Com;
							int val6Com;
							int val7Com;
							int val8Com;
							int val9Com;
							int val10Com;
							int val11Com;
							int val12Com;
							long chrD;
							for( int i = startK; i < endK; i++ )
								{

									if( valCount1 < 255)
									{
										val1Com = isBitPacked1 ? compiledBytesN1[i] : compiledBytes1[i];
									} else if( valCount1 < 65535)
									{
										val1Com = isBitPacked1 ? compiledShortN1[i] : compiledShort1[i];
									} else
									{
										val1Com = isBitPacked1 ? compiledIntN1[i] : compiledInt1[i];
									}
									if( valCount2 < 255)
									{
										val2Com = isBitPacked2 ? compiledBytesN2[i] : compiledBytes2[i];
									} else if( valCount2 < 65535)
									{
										val2Com = isBitPacked2 ? compiledShortN2[i] : compiledShort2[i];
									} else
									{
										val2Com = isBitPacked2 ? compiledIntN2[i] : compiledInt2[i];
									}
									if( valCount3 < 255)
									{
										val3Com = isBitPacked3 ? compiledBytesN3[i] : compiledBytes3[i];
									} else if( valCount3 < 65535)
									{
										val3Com = isBitPacked3 ? compiledShortN3[i] : compiledShort3[i];
									} else
									{
										val3Com = isBitPacked3 ? compiledIntN3[i] : compiledInt3[i];
									}
									if( valCount4 < 255)
									{
										val4Com = isBitPacked4 ? compiledBytesN4[i] : compiledBytes4[i];
									} else if( valCount4 < 65535)
									{
										val4Com = isBitPacked4 ? compiledShortN4[i] : compiledShort4[i];
									} else
									{
										val4Com = isBitPacked4 ? compiledIntN4[i] : compiledInt4[i];
									}
									if( valCount5 < 255)
									{
										val5Com = isBitPacked5 ? compiledBytesN5[i] : compiledBytes5[i];
									} else if( valCount5 < 65535)
									{
										val5Com = isBitPacked5 ? compiledShortN5[i] : compiledShort5[i];
									} else
									{
										val5Com = isBitPacked5 ? compiledIntN5[i] : compiledInt5[i];
									}
									if( valCount6 < 255)
									{
										val6Com = isBitPacked6 ? compiledBytesN6[i] : compiledBytes6[i];
									} else if( valCount6 < 65535)
									{
										val6Com = isBitPacked6 ? compiledShortN6[i] : compiledShort6[i];
									} else
									{
										val6Com = isBitPacked6 ? compiledIntN6[i] : compiledInt6[i];
									}
									if( valCount7 < 255)
									{
										val7Com = isBitPacked7 ? compiledBytesN7[i] : compiledBytes7[i];
									} else if( valCount7 < 65535)
									{
										val7Com = isBitPacked7 ? compiledShortN7[i] : compiledShort7[i];
									} else
									{
										val7Com = isBitPacked7 ? compiledIntN7[i] : compiledInt7[i];
									}
									if( valCount8 < 255)
									{
										val8Com = isBitPacked8 ? compiledBytesN8[i] : compiledBytes8[i];
									} else if( valCount8 < 65535)
									{
										val8Com = isBitPacked8 ? compiledShortN8[i] : compiledShort8[i];
									} else
									{
										val8Com = isBitPacked8 ? compiledIntN8[i] : compiledInt8[i];
									}
									if( valCount9 < 255)
									{
										val9Com = isBitPacked9 ? compiledBytesN9[i] : compiledBytes9[i];
									} else if( valCount9 < 65535)
									{
										val9Com = isBitPacked9 ? compiledShortN9[i] : compiledShort9[i];
									} else
									{
										val9Com = isBitPacked9 ? compiledIntN9[i] : compiledInt9[i];
									}
									if( valCount10 < 255)
									{
										val10Com = isBitPacked10 ? compiledBytesN10[i] : compiledBytes10[i];
									} else if( valCount10 < 65535)
									{
										val10Com = isBitPacked10 ? compiledShortN10[i] : compiledShort10[i];
									} else
									{
										val10Com = isBitPacked10 ? compiledIntN10[i] : compiledInt10[i];
									}
									if( valCount11 < 255)
									{
										val11Com = isBitPacked11 ? compiledBytesN11[i] : compiledBytes11[i];
									} else if( valCount11 < 65535)
									{
										val11Com = isBitPacked11 ? compiledShortN11[i] : compiledShort11[i];
									} else
									{
										val11Com = isBitPacked11 ? compiledIntN11[i] : compiledInt11[i];
									}
									if( valCount12 < 255)
									{
										val12Com = isBitPacked12 ? compiledBytesN12[i] : compiledBytes12[i];
									} else if( valCount12 < 65535)
									{
										val12Com = isBitPacked12 ? compiledShortN12[i] : compiledShort12[i];
									} else
									{
										val12Com = isBitPacked12 ? compiledIntN12[i] : compiledInt12[i];
									}
									
									// Marker rows get index uniqueValues, the extra slot of the
									// output table. This follows the input rule that an index
									// equal to the value count is the marker.
									if( val1Com == valCount1 || val2Com == valCount2 ||  val3Com == valCount3 ||  val4Com == valCount4 ||  val5Com == valCount5 ||  val6Com == valCount6 ||  val7Com == valCount7 ||  val8Com == valCount8 ||  val9Com == valCount9 ||  val10Com == valCount10 ||  val11Com == valCount11 ||  val12Com == valCount12 )
									{
										outputInt[i] = uniqueValues;
									} else
									{
										// The code is packed exactly as in the first pass, so it
										// is one of the keys already in the dictionary. The
										// indexer then returns its rank among the distinct codes.
										chrD = radix1P * val1Com + radix2P * val2Com + radix3P * val3Com + radix4P * val4Com + radix5P * val5Com + radix6P * val6Com + radix7P * val7Com + radix8P * val8Com + radix9P * val9Com + radix10P * val10Com + radix11P * val11Com + val12Com ;
										outputInt[i] = lookupDict[chrD];
									}
								}
							} //end of lambda
						); //end of Parallel.For loop 1
					// The extra slot of the row index array also gets the marker index.
					outputInt[rowCount] = uniqueValues;
					// The column receives the decoded values, counts and row indices in that
					// order. It is then marked compiled and sorted, with the sorted mark following
					// the ascending-code order of the value table.
					combCol.setXref(outputXref);
					combCol.setRowCount(rowCount);
					combCol.setValueCount(uniqueValues);
					combCol.setCompiledValues(outputInt);
					combCol.setCompiled();
					combCol.setSorted();
					combCol.postCompile();
					tq2.stop();
					tq2.displayTimings();		
				}  else
				{
					// With more than 500000 rows, fast construction enabled and the code space too
					// large for the long packing, the build is handed to
					// JoinStructConstructColumnCodeGen.constuctColumnAndExec with the twelve
					// columns in order. This return skips the naming steps at the end of the
					// method.
					if( !possibleBitmapConstruct && (rowCount >500000) && !CombinedColumnConstructor.disableFastConstruction)
					{
						return (InMemoryColumn<Join_12<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12>>) JoinStructConstructColumnCodeGen.constuctColumnAndExec(new List<InMemoryColumnBase>(new InMemoryColumnBase[]{col1,col2,col3,col4,col5,col6,col7,col8,col9,col10,col11,col12}));
					} else
					{
						// This sequential path handles inputs of 500000 rows or fewer and any
						// input while fast construction is disabled. It builds the actual value of
						// each row and lets the column assign indices itself.
						int val1Com;
						int val2Com;
						int val3Com;
						int val4Com;
						int val5Com;
						int val6Com;
						int val7Com;
						int val8Com;
						int val9Com;
						int val10Com;
						int val11Com;
						int val12Com;
							for (int i = 0; i < rowCount; i++)
							{
									if( valCount1 < 255)
									{
										val1Com = isBitPacked1 ? compiledBytesN1[i] : compiledBytes1[i];
									} else if( valCount1 < 65535)
									{
										val1Com = isBitPacked1 ? compiledShortN1[i] : compiledShort1[i];
									} else
									{
										val1Com = isBitPacked1 ? compiledIntN1[i] : compiledInt1[i];
									}
									// Marker rows also reach this lookup, so xref1 is read at
									// indices up to and including valCount1. The same holds for
									// each column below.
									rowValue.p1 = xref1[val1Com];
									if( valCount2 < 255)
									{
										val2Com = isBitPacked2 ? compiledBytesN2[i] : compiledBytes2[i];
									} else if( valCount2 < 65535)
									{
										val2Com = isBitPacked2 ? compiledShortN2[i] : compiledShort2[i];
									} else
									{
										val2Com = isBitPacked2 ? compiledIntN2[i] : compiledInt2[i];
									}
									rowValue.p2 = xref2[val2Com];
									if( valCount3 < 255)
									{
										val3Com = isBitPacked3 ? compiledBytesN3[i] : compiledBytes3[i];
									} else if( valCount3 < 65535)
									{
										val3Com = isBitPacked3 ? compiledShortN3[i] : compiledShort3[i];
									} else
									{
										val3Com = isBitPacked3 ? compiledIntN3[i] : compiledInt3[i];
									}
									rowValue.p3 = xref3[val3Com];
									if( valCount4 < 255)
									{
										val4Com = isBitPacked4 ? compiledBytesN4[i] : compiledBytes4[i];
									} else if( valCount4 < 65535)
									{
										val4Com = isBitPacked4 ? compiledShortN4[i] : compiledShort4[i];
									} else
									{
										val4Com = isBitPacked4 ? compiledIntN4[i] : compiledInt4[i];
									}
									rowValue.p4 = xref4[val4Com];
									if( valCount5 < 255)
									{
										val5Com = isBitPacked5 ? compiledBytesN5[i] : compiledBytes5[i];
									} else if( valCount5 < 65535)
									{
										val5Com = isBitPacked5 ? compiledShortN5[i] : compiledShort5[i];
									} else
									{
										val5Com = isBitPacked5 ? compiledIntN5[i] : compiledInt5[i];
									}
									rowValue.p5 = xref5[val5Com];
									if( valCount6 < 255)
									{
										val6Com = isBitPacked6 ? compiledBytesN6[i] : compiledBytes6[i];
									} else if( valCount6 < 65535)
									{
										val6Com = isBitPacked6 ? compiledShortN6[i] : compiledShort6[i];
									} else
									{
										val6Com = isBitPacked6 ? compiledIntN6[i] : compiledInt6[i];
									}
									rowValue.p6 = xref6[val6Com];
									if( valCount7 < 255)
									{
										val7Com = isBitPacked7 ? compiledBytesN7[i] : compiledBytes7[i];
									} else if( valCount7 < 65535)
									{
										val7Com = isBitPacked7 ? compiledShortN7[i] : compiledShort7[i];
									} else
									{
										val7Com = isBitPacked7 ? compiledIntN7[i] : compiledInt7[i];
									}
									rowValue.p7 = xref7[val7Com];
									if( valCount8 < 255)
									{
										val8Com = isBitPacked8 ? compiledBytesN8[i] : compiledBytes8[i];
									} else if( valCount8 < 65535)
									{
										val8Com = isBitPacked8 ? compiledShortN8[i] : compiledShort8[i];
									} else
									{
										val8Com = isBitPacked8 ? compiledIntN8[i] : compiledInt8[i];
									}
									rowValue.p8 = xref8[val8Com];
									if( valCount9 < 255)
									{
										val9Com = isBitPacked9 ? compiledBytesN9[i] : compiledBytes9[i];
									} else if( valCount9 < 65535)
									{
										val9Com = isBitPacked9 ? compiledShortN9[i] : compiledShort9[i];
									} else
									{
										val9Com = isBitPacked9 ? compiledIntN9[i] : compiledInt9[i];
									}
									rowValue.p9 = xref9[val9Com];
									if( valCount10 < 255)
									{
										val10Com = isBitPacked10 ? compiledBytesN10[i] : compiledBytes10[i];
									} else if( valCount10 < 65535)
									{
										val10Com = isBitPacked10 ? compiledShortN10[i] : compiledShort10[i];
									} else
									{
										val10Com = isBitPacked10 ? compiledIntN10[i] : compiledInt10[i];
									}
									rowValue.p10 = xref10[val10Com];
									if( valCount11 < 255)
									{
										val11Com = isBitPacked11 ? compiledBytesN11[i] : compiledBytes11[i];
									} else if( valCount11 < 65535)
									{
										val11Com = isBitPacked11 ? compiledShortN11[i] : compiledShort11[i];
									} else
									{
										val11Com = isBitPacked11 ? compiledIntN11[i] : compiledInt11[i];
									}
									rowValue.p11 = xref11[val11Com];
									if( valCount12 < 255)
									{
										val12Com = isBitPacked12 ? compiledBytesN12[i] : compiledBytes12[i];
									} else if( valCount12 < 65535)
									{
										val12Com = isBitPacked12 ? compiledShortN12[i] : compiledShort12[i];
									} else
									{
										val12Com = isBitPacked12 ? compiledIntN12[i] : compiledInt12[i];
									}
									rowValue.p12 = xref12[val12Com];
									// rowValue is copied into the column by value. The flag is
									// true when any component index equals its column's marker
									// value, computed with non-short-circuit | so every comparison
									// is evaluated.
									combCol.Add(rowValue,   val1Com == valCount1 | val2Com == valCount2
							| val3Com == valCount3 | val4Com == valCount4 | val5Com == valCount5
							| val6Com == valCount6 | val7Com == valCount7 | val8Com == valCount8
							| val9Com == valCount9 | val10Com == valCount10 | val11Com == valCount11
							| val12Com == valCount12);
						}
						// Once all rows have been added, the column compiles its own value table
						// and row indices.
						combCol.compileParallel();
					}
				} //sparse bitmap / fast
				// The combined name joins the twelve source column names with "||" in argument
				// order. An example is a||b||…||l.
				StringBuilder sb = new StringBuilder();
				sb.Append(col1.getColumnName());
				sb.Append("||");
				sb.Append(col2.getColumnName());
				sb.Append("||");
				sb.Append(col3.getColumnName());
				sb.Append("||");
				sb.Append(col4.getColumnName());
				sb.Append("||");
				sb.Append(col5.getColumnName());
				sb.Append("||");
				sb.Append(col6.getColumnName());
				sb.Append("||");
				sb.Append(col7.getColumnName());
				sb.Append("||");
				sb.Append(col8.getColumnName());
				sb.Append("||");
				sb.Append(col9.getColumnName());
				sb.Append("||");
				sb.Append(col10.getColumnName());
				sb.Append("||");
				sb.Append(col11.getColumnName());
				sb.Append("||");
				sb.Append(col12.getColumnName());
				// The table name comes from the first column alone.
				combCol.setName(col1.getTableName(),sb.ToString() );
				// Both the fast and sequential paths end here, marking the result hidden and
				// flagging it as a combined column before returning it.
				combCol.setHidden(true);
				combCol.combinedColumn = true;
				return combCol;
			}
			
			
			/// <summary>
			/// Builds the type name from each type argument's Type.ToString in parameter order.
			/// With Int32 for every parameter, for example, it gives
			/// Join_12&lt;System.Int32,…,System.Int32&gt;.
			/// </summary>
			public static String getDataTypeCS()
			{
				StringBuilder sb = new StringBuilder();
				sb.Append("Join_12<");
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
				sb.Append(">");
				return sb.ToString();
			}
			
			/// <summary>
			/// Adds up Util.getStringLength for each of the twelve field values of this instance,
			/// in field order.
			/// </summary>
			public int getStringLength()
			{
				int strL = Util.getStringLength(p1);
				strL += Util.getStringLength(p2);
				strL += Util.getStringLength(p3);
				strL += Util.getStringLength(p4);
				strL += Util.getStringLength(p5);
				strL += Util.getStringLength(p6);
				strL += Util.getStringLength(p7);
				strL += Util.getStringLength(p8);
				strL += Util.getStringLength(p9);
				strL += Util.getStringLength(p10);
				strL += Util.getStringLength(p11);
				strL += Util.getStringLength(p12);
				return strL;
			}
			
			/// <summary>
			/// The result depends only on the twelve type arguments, not on field values. It is the
			/// sum of Util.getSize for each of them.
			/// </summary>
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
;
			}

			/// <summary>
			/// Returns true as soon as Util.isString reports any one of the twelve type arguments.
			/// The check looks only at types, so every instance of the same closed type gives the
			/// same answer.
			/// </summary>
			public bool containsStrings()
			{
				return ( Util.isString<P1>()
				||  Util.isString<P2>()
				||  Util.isString<P3>()
				||  Util.isString<P4>()
				||  Util.isString<P5>()
				||  Util.isString<P6>()
				||  Util.isString<P7>()
				||  Util.isString<P8>()
				||  Util.isString<P9>()
				||  Util.isString<P10>()
				||  Util.isString<P11>()
				||  Util.isString<P12>()

				);
				
			}
	}
}
