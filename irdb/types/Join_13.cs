/*
 * Defines a thirteen-field value struct used as the row value of a column that combines thirteen
 * in-memory columns, and builds that combined column. Equality, hashing and ordering work field by
 * field through comparers cached once per closed generic type, and ordering is lexicographic from
 * p1 to p13. constructColumn reads each source column's per-row codes and distinct-value tables
 * (xref) and packs the thirteen codes of a row into one mixed-radix long. On large inputs it finds
 * the distinct keys with either a bit set or a parallel sort, decodes them back into struct values
 * and maps every row to its distinct-value code. Smaller inputs, or runs with fast construction
 * switched off, add each row's struct to the output column and let the column compile itself, and
 * key spaces too large for a long go to a generated-code constructor. The last three members
 * report the struct's text length, byte size and whether it holds strings, and getDataTypeCS
 * builds its type name.
 */
namespace irdb;

public struct Join_13<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13> :
	IComparable<Join_13<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13>>,
	IEquatable<Join_13<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13>>,
	JSMeasurer
	where P1: IComparable<P1>, IEquatable<P1>
	where P2: IComparable<P2>, IEquatable<P2>
	where P3: IComparable<P3>, IEquatable<P3>
	where P4: IComparable<P4>, IEquatable<P4>
	where P5: IComparable<P5>, IEquatable<P5>
	where P6: IComparable<P6>, IEquatable<P6>
	where P7: IComparable<P7>, IEquatable<P7>
	where P8: IComparable<P8>, IEquatable<P8>
	where P9: IComparable<P9>, IEquatable<P9>
	where P10: IComparable<P10>, IEquatable<P10>
	where P11: IComparable<P11>, IEquatable<P11>
	where P12: IComparable<P12>, IEquatable<P12>
	where P13: IComparable<P13>, IEquatable<P13>
{
	/// <summary>
	/// One equality comparer per field type, fetched from Util when the closed generic type is
	/// first used and then shared by every instance of that type. Equals and GetHashCode both go
	/// through these comparers rather than calling the values directly, so the two agree on which
	/// values count as equal.
	/// </summary>
	private static IEqualityComparer<P1> p1Equality = Util.getDefaultEqualityComparer<P1>();
	private static IEqualityComparer<P2> p2Equality = Util.getDefaultEqualityComparer<P2>();
	private static IEqualityComparer<P3> p3Equality = Util.getDefaultEqualityComparer<P3>();
	private static IEqualityComparer<P4> p4Equality = Util.getDefaultEqualityComparer<P4>();
	private static IEqualityComparer<P5> p5Equality = Util.getDefaultEqualityComparer<P5>();
	private static IEqualityComparer<P6> p6Equality = Util.getDefaultEqualityComparer<P6>();
	private static IEqualityComparer<P7> p7Equality = Util.getDefaultEqualityComparer<P7>();
	private static IEqualityComparer<P8> p8Equality = Util.getDefaultEqualityComparer<P8>();
	private static IEqualityComparer<P9> p9Equality = Util.getDefaultEqualityComparer<P9>();
	private static IEqualityComparer<P10> p10Equality = Util.getDefaultEqualityComparer<P10>();
	private static IEqualityComparer<P11> p11Equality = Util.getDefaultEqualityComparer<P11>();
	private static IEqualityComparer<P12> p12Equality = Util.getDefaultEqualityComparer<P12>();
	private static IEqualityComparer<P13> p13Equality = Util.getDefaultEqualityComparer<P13>();

	/// <summary>
	/// Matching comparers used only by CompareTo; they are kept apart from the equality comparers
	/// above, so ordering follows whatever comparer Util hands back for each type.
	/// </summary>
	private static IComparer<P1> p1Comp = Util.getDefaultComparer<P1>();
	private static IComparer<P2> p2Comp = Util.getDefaultComparer<P2>();
	private static IComparer<P3> p3Comp = Util.getDefaultComparer<P3>();
	private static IComparer<P4> p4Comp = Util.getDefaultComparer<P4>();
	private static IComparer<P5> p5Comp = Util.getDefaultComparer<P5>();
	private static IComparer<P6> p6Comp = Util.getDefaultComparer<P6>();
	private static IComparer<P7> p7Comp = Util.getDefaultComparer<P7>();
	private static IComparer<P8> p8Comp = Util.getDefaultComparer<P8>();
	private static IComparer<P9> p9Comp = Util.getDefaultComparer<P9>();
	private static IComparer<P10> p10Comp = Util.getDefaultComparer<P10>();
	private static IComparer<P11> p11Comp = Util.getDefaultComparer<P11>();
	private static IComparer<P12> p12Comp = Util.getDefaultComparer<P12>();
	private static IComparer<P13> p13Comp = Util.getDefaultComparer<P13>();

	/// <summary>
	/// The thirteen values are public and mutable: constructColumn keeps one scratch instance,
	/// overwrites its fields for each row or key, and then stores it, and storing a struct into an
	/// array slot copies all thirteen values.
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
	public P13 p13;
	private Join_13(P1 p1, P2 p2, P3 p3, P4 p4, P5 p5, P6 p6, P7 p7, P8 p8, P9 p9, P10 p10, P11 p11, P12 p12, P13 p13)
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
	}

	/// <summary>
	/// Fields are compared in order from p1 to p13, and &amp;&amp; stops at the first pair that
	/// differs, so a mismatch in p1 costs a single comparer call.
	/// </summary>
	public bool Equals(
		Join_13<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13> that)
	{
		return 
			p1Equality.Equals(this.p1, that.p1) &&
			p2Equality.Equals(this.p2, that.p2) &&
			p3Equality.Equals(this.p3, that.p3) &&
			p4Equality.Equals(this.p4, that.p4) &&
			p5Equality.Equals(this.p5, that.p5) &&
			p6Equality.Equals(this.p6, that.p6) &&
			p7Equality.Equals(this.p7, that.p7) &&
			p8Equality.Equals(this.p8, that.p8) &&
			p9Equality.Equals(this.p9, that.p9) &&
			p10Equality.Equals(this.p10, that.p10) &&
			p11Equality.Equals(this.p11, that.p11) &&
			p12Equality.Equals(this.p12, that.p12) &&
			p13Equality.Equals(this.p13, that.p13);
	}

	/// <summary>
	/// Value equality, not identity: two separately built instances holding the same thirteen
	/// values compare equal, and != is simply its negation.
	/// </summary>
	public static bool operator ==(
		Join_13<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13> lhs,
		Join_13<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13> rhs)
	{
		return lhs.Equals(rhs);
	}

	public static bool operator !=(
		Join_13<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13> lhs,
		Join_13<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13> rhs)
	{
		return !lhs.Equals(rhs);
	}

	/// <summary>
	/// Lexicographic order: p1 decides unless it ties, then p2, and so on down to p13; each deeper
	/// comparison runs only while every earlier one returned 0.
	/// </summary>
	public int CompareTo(
		Join_13<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13> other)
	{
		// For (1, 5, ...) against (1, 7, ...), p1Comp returns 0, p2Comp returns a negative number,
		// and that sign is returned without calling the comparers for p3 to p13.
		int result = p1Comp.Compare(this.p1, other.p1);

		if (result == 0) {
			result = p2Comp.Compare(this.p2, other.p2);

			if (result == 0) {
				result = p3Comp.Compare(this.p3, other.p3);

				if (result == 0) {
					result = p4Comp.Compare(this.p4, other.p4);

					if (result == 0) {
						result = p5Comp.Compare(this.p5, other.p5);

						if (result == 0) {
							result = p6Comp.Compare(this.p6, other.p6);

							if (result == 0) {
								result = p7Comp.Compare(this.p7, other.p7);

								if (result == 0) {
									result = p8Comp.Compare(this.p8, other.p8);

									if (result == 0) {
										result = p9Comp.Compare(this.p9, other.p9);

										if (result == 0) {
											result = p10Comp.Compare(this.p10, other.p10);

											if (result == 0) {
												result = p11Comp.Compare(this.p11, other.p11);

												if (result == 0) {
													result = p12Comp.Compare(this.p12, other.p12);

													if (result == 0) {
														result = p13Comp.Compare(this.p13, other.p13);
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

		// Zero here means every one of the thirteen comparers reported a tie.
		return result;
	}

	/// <summary>
	/// Each field's hash is scaled by its own multiplier before the sum, so the same values placed
	/// in different fields usually give different hashes; equal structs always hash alike because
	/// the same equality comparers serve Equals.
	/// </summary>
	public override int GetHashCode()
	{
		return
			p1Equality.GetHashCode(this.p1) * 40239131 +
			p2Equality.GetHashCode(this.p2) * 74293 +
			p3Equality.GetHashCode(this.p3) * 901 +
			p4Equality.GetHashCode(this.p4) * 39134129 +
			p5Equality.GetHashCode(this.p5) * 213449 +
			p6Equality.GetHashCode(this.p6) * 3812379 +
			p7Equality.GetHashCode(this.p7) * 1103 +
			p8Equality.GetHashCode(this.p8) * 1327 +
			p9Equality.GetHashCode(this.p9) * 1597 +
			p10Equality.GetHashCode(this.p10) * 1931 +
			p11Equality.GetHashCode(this.p11) * 2333 +
			p12Equality.GetHashCode(this.p12) * 2801 +
			p13Equality.GetHashCode(this.p13) * 3371;
	}

	/// <summary>
	/// Builds one hidden combined column whose values are Join_13 tuples taken row by row from
	/// thirteen source columns. The arguments must be InMemoryColumn of P1 to P13 in that order, or
	/// the casts below throw; all thirteen must have the same row count, or the method returns null
	/// before building anything.
	/// </summary>
	public static InMemoryColumn<Join_13<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13>> constructColumn(
		InMemoryColumnBase p_col1, InMemoryColumnBase p_col2, InMemoryColumnBase p_col3, InMemoryColumnBase p_col4, InMemoryColumnBase p_col5, InMemoryColumnBase p_col6, InMemoryColumnBase p_col7, InMemoryColumnBase p_col8, InMemoryColumnBase p_col9, InMemoryColumnBase p_col10, InMemoryColumnBase p_col11, InMemoryColumnBase p_col12, InMemoryColumnBase p_col13)
	{
		// Explicit casts: a source column of another element type raises InvalidCastException here
		// rather than producing a wrong column later.
		InMemoryColumn<P1>? col1 = (InMemoryColumn<P1>)p_col1;
		InMemoryColumn<P2>? col2 = (InMemoryColumn<P2>)p_col2;
		InMemoryColumn<P3>? col3 = (InMemoryColumn<P3>)p_col3;
		InMemoryColumn<P4>? col4 = (InMemoryColumn<P4>)p_col4;
		InMemoryColumn<P5>? col5 = (InMemoryColumn<P5>)p_col5;
		InMemoryColumn<P6>? col6 = (InMemoryColumn<P6>)p_col6;
		InMemoryColumn<P7>? col7 = (InMemoryColumn<P7>)p_col7;
		InMemoryColumn<P8>? col8 = (InMemoryColumn<P8>)p_col8;
		InMemoryColumn<P9>? col9 = (InMemoryColumn<P9>)p_col9;
		InMemoryColumn<P10>? col10 = (InMemoryColumn<P10>)p_col10;
		InMemoryColumn<P11>? col11 = (InMemoryColumn<P11>)p_col11;
		InMemoryColumn<P12>? col12 = (InMemoryColumn<P12>)p_col12;
		InMemoryColumn<P13>? col13 = (InMemoryColumn<P13>)p_col13;

		// Every column is checked against col1, so a single mismatch anywhere makes the whole call
		// return null.
		if (col1!.getRowCount() != col2!.getRowCount()) {
			return null;
		}
		if (col1!.getRowCount() != col3!.getRowCount()) {
			return null;
		}
		if (col1!.getRowCount() != col4!.getRowCount()) {
			return null;
		}
		if (col1!.getRowCount() != col5!.getRowCount()) {
			return null;
		}
		if (col1!.getRowCount() != col6!.getRowCount()) {
			return null;
		}
		if (col1!.getRowCount() != col7!.getRowCount()) {
			return null;
		}
		if (col1!.getRowCount() != col8!.getRowCount()) {
			return null;
		}
		if (col1!.getRowCount() != col9!.getRowCount()) {
			return null;
		}
		if (col1!.getRowCount() != col10!.getRowCount()) {
			return null;
		}
		if (col1!.getRowCount() != col11!.getRowCount()) {
			return null;
		}
		if (col1!.getRowCount() != col12!.getRowCount()) {
			return null;
		}
		if (col1!.getRowCount() != col13!.getRowCount()) {
			return null;
		}
		InMemoryColumn<Join_13<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13>> outputColumn = new();

		Join_13<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13> dummy = new Join_13<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13>();
		// The data type string is the runtime type name of a default Join_13 with these type
		// arguments. The same default instance is reused later as the scratch value in the
		// row-by-row path.
		outputColumn.setDataType(dummy.GetType().ToString());

		// Each xref array maps a per-row code to a distinct value of its column; indexing xrefN
		// with a row's code gives that row's value for field N.
		P1?[] xref1 = col1!.xref;
		P2?[] xref2 = col2!.xref;
		P3?[] xref3 = col3!.xref;
		P4?[] xref4 = col4!.xref;
		P5?[] xref5 = col5!.xref;
		P6?[] xref6 = col6!.xref;
		P7?[] xref7 = col7!.xref;
		P8?[] xref8 = col8!.xref;
		P9?[] xref9 = col9!.xref;
		P10?[] xref10 = col10!.xref;
		P11?[] xref11 = col11!.xref;
		P12?[] xref12 = col12!.xref;
		P13?[] xref13 = col13!.xref;
		// valCount is the column's number of distinct values. A row code equal to valCount is a
		// reserved code one past the real distinct values, and every row loop below tests for it
		// and handles such rows apart.
		int valCount1 = col1!.getValueCount();
		int valCount2 = col2!.getValueCount();
		int valCount3 = col3!.getValueCount();
		int valCount4 = col4!.getValueCount();
		int valCount5 = col5!.getValueCount();
		int valCount6 = col6!.getValueCount();
		int valCount7 = col7!.getValueCount();
		int valCount8 = col8!.getValueCount();
		int valCount9 = col9!.getValueCount();
		int valCount10 = col10!.getValueCount();
		int valCount11 = col11!.getValueCount();
		int valCount12 = col12!.getValueCount();
		int valCount13 = col13!.getValueCount();

		// Codes are stored in one of several layouts; the reads below pick the width from
		// valCount, so only the array of the matching width is ever indexed and the others may be
		// null.
		byte[]? compiledBytes1 = col1!.getCompiledValuedArraybyte();
		byte[]? compiledBytes2 = col2!.getCompiledValuedArraybyte();
		byte[]? compiledBytes3 = col3!.getCompiledValuedArraybyte();
		byte[]? compiledBytes4 = col4!.getCompiledValuedArraybyte();
		byte[]? compiledBytes5 = col5!.getCompiledValuedArraybyte();
		byte[]? compiledBytes6 = col6!.getCompiledValuedArraybyte();
		byte[]? compiledBytes7 = col7!.getCompiledValuedArraybyte();
		byte[]? compiledBytes8 = col8!.getCompiledValuedArraybyte();
		byte[]? compiledBytes9 = col9!.getCompiledValuedArraybyte();
		byte[]? compiledBytes10 = col10!.getCompiledValuedArraybyte();
		byte[]? compiledBytes11 = col11!.getCompiledValuedArraybyte();
		byte[]? compiledBytes12 = col12!.getCompiledValuedArraybyte();
		byte[]? compiledBytes13 = col13!.getCompiledValuedArraybyte();
		ushort[]? compiledShort1 = col1!.getCompiledValuedArrayushort();
		ushort[]? compiledShort2 = col2!.getCompiledValuedArrayushort();
		ushort[]? compiledShort3 = col3!.getCompiledValuedArrayushort();
		ushort[]? compiledShort4 = col4!.getCompiledValuedArrayushort();
		ushort[]? compiledShort5 = col5!.getCompiledValuedArrayushort();
		ushort[]? compiledShort6 = col6!.getCompiledValuedArrayushort();
		ushort[]? compiledShort7 = col7!.getCompiledValuedArrayushort();
		ushort[]? compiledShort8 = col8!.getCompiledValuedArrayushort();
		ushort[]? compiledShort9 = col9!.getCompiledValuedArrayushort();
		ushort[]? compiledShort10 = col10!.getCompiledValuedArrayushort();
		ushort[]? compiledShort11 = col11!.getCompiledValuedArrayushort();
		ushort[]? compiledShort12 = col12!.getCompiledValuedArrayushort();
		ushort[]? compiledShort13 = col13!.getCompiledValuedArrayushort();
		int[]? compiledInt1 = col1!.getCompiledValuedArrayint();
		int[]? compiledInt2 = col2!.getCompiledValuedArrayint();
		int[]? compiledInt3 = col3!.getCompiledValuedArrayint();
		int[]? compiledInt4 = col4!.getCompiledValuedArrayint();
		int[]? compiledInt5 = col5!.getCompiledValuedArrayint();
		int[]? compiledInt6 = col6!.getCompiledValuedArrayint();
		int[]? compiledInt7 = col7!.getCompiledValuedArrayint();
		int[]? compiledInt8 = col8!.getCompiledValuedArrayint();
		int[]? compiledInt9 = col9!.getCompiledValuedArrayint();
		int[]? compiledInt10 = col10!.getCompiledValuedArrayint();
		int[]? compiledInt11 = col11!.getCompiledValuedArrayint();
		int[]? compiledInt12 = col12!.getCompiledValuedArrayint();
		int[]? compiledInt13 = col13!.getCompiledValuedArrayint();

		// Bit-packed accessors for the same three widths, indexed like arrays and read instead of
		// the plain arrays when the column reports isBitPacked.
		byten compiledBytesN1 = col1!.getCompiledValuedArraybyten();
		byten compiledBytesN2 = col2!.getCompiledValuedArraybyten();
		byten compiledBytesN3 = col3!.getCompiledValuedArraybyten();
		byten compiledBytesN4 = col4!.getCompiledValuedArraybyten();
		byten compiledBytesN5 = col5!.getCompiledValuedArraybyten();
		byten compiledBytesN6 = col6!.getCompiledValuedArraybyten();
		byten compiledBytesN7 = col7!.getCompiledValuedArraybyten();
		byten compiledBytesN8 = col8!.getCompiledValuedArraybyten();
		byten compiledBytesN9 = col9!.getCompiledValuedArraybyten();
		byten compiledBytesN10 = col10!.getCompiledValuedArraybyten();
		byten compiledBytesN11 = col11!.getCompiledValuedArraybyten();
		byten compiledBytesN12 = col12!.getCompiledValuedArraybyten();
		byten compiledBytesN13 = col13!.getCompiledValuedArraybyten();
		ushortn compiledShortN1 = col1!.getCompiledValuedArrayushortn();
		ushortn compiledShortN2 = col2!.getCompiledValuedArrayushortn();
		ushortn compiledShortN3 = col3!.getCompiledValuedArrayushortn();
		ushortn compiledShortN4 = col4!.getCompiledValuedArrayushortn();
		ushortn compiledShortN5 = col5!.getCompiledValuedArrayushortn();
		ushortn compiledShortN6 = col6!.getCompiledValuedArrayushortn();
		ushortn compiledShortN7 = col7!.getCompiledValuedArrayushortn();
		ushortn compiledShortN8 = col8!.getCompiledValuedArrayushortn();
		ushortn compiledShortN9 = col9!.getCompiledValuedArrayushortn();
		ushortn compiledShortN10 = col10!.getCompiledValuedArrayushortn();
		ushortn compiledShortN11 = col11!.getCompiledValuedArrayushortn();
		ushortn compiledShortN12 = col12!.getCompiledValuedArrayushortn();
		ushortn compiledShortN13 = col13!.getCompiledValuedArrayushortn();
		intn compiledIntN1 = col1!.getCompiledValuedArrayintn();
		intn compiledIntN2 = col2!.getCompiledValuedArrayintn();
		intn compiledIntN3 = col3!.getCompiledValuedArrayintn();
		intn compiledIntN4 = col4!.getCompiledValuedArrayintn();
		intn compiledIntN5 = col5!.getCompiledValuedArrayintn();
		intn compiledIntN6 = col6!.getCompiledValuedArrayintn();
		intn compiledIntN7 = col7!.getCompiledValuedArrayintn();
		intn compiledIntN8 = col8!.getCompiledValuedArrayintn();
		intn compiledIntN9 = col9!.getCompiledValuedArrayintn();
		intn compiledIntN10 = col10!.getCompiledValuedArrayintn();
		intn compiledIntN11 = col11!.getCompiledValuedArrayintn();
		intn compiledIntN12 = col12!.getCompiledValuedArrayintn();
		intn compiledIntN13 = col13!.getCompiledValuedArrayintn();

		bool isBitPacked1 = col1!.isBitPacked();
		bool isBitPacked2 = col2!.isBitPacked();
		bool isBitPacked3 = col3!.isBitPacked();
		bool isBitPacked4 = col4!.isBitPacked();
		bool isBitPacked5 = col5!.isBitPacked();
		bool isBitPacked6 = col6!.isBitPacked();
		bool isBitPacked7 = col7!.isBitPacked();
		bool isBitPacked8 = col8!.isBitPacked();
		bool isBitPacked9 = col9!.isBitPacked();
		bool isBitPacked10 = col10!.isBitPacked();
		bool isBitPacked11 = col11!.isBitPacked();
		bool isBitPacked12 = col12!.isBitPacked();
		bool isBitPacked13 = col13!.isBitPacked();

		int rowCount = col1!.getRowCount();

		// Size of the combined key space, counting the reserved code as one more value per column:
		// the product of (1 + valCount) over all thirteen columns. The double copy drives the size
		// test below without overflowing; the long copy is exact whenever that test passes and is
		// used as the key count and as the sentinel key.
		double approximateCardinality = 1 + valCount1;
		long groupCardinality = 1 + valCount1;
		approximateCardinality *= 1 + valCount2;
		groupCardinality *= 1 + valCount2;
		approximateCardinality *= 1 + valCount3;
		groupCardinality *= 1 + valCount3;
		approximateCardinality *= 1 + valCount4;
		groupCardinality *= 1 + valCount4;
		approximateCardinality *= 1 + valCount5;
		groupCardinality *= 1 + valCount5;
		approximateCardinality *= 1 + valCount6;
		groupCardinality *= 1 + valCount6;
		approximateCardinality *= 1 + valCount7;
		groupCardinality *= 1 + valCount7;
		approximateCardinality *= 1 + valCount8;
		groupCardinality *= 1 + valCount8;
		approximateCardinality *= 1 + valCount9;
		groupCardinality *= 1 + valCount9;
		approximateCardinality *= 1 + valCount10;
		groupCardinality *= 1 + valCount10;
		approximateCardinality *= 1 + valCount11;
		groupCardinality *= 1 + valCount11;
		approximateCardinality *= 1 + valCount12;
		groupCardinality *= 1 + valCount12;
		approximateCardinality *= 1 + valCount13;
		groupCardinality *= 1 + valCount13;

		// Each parallel stage splits its range into this many contiguous chunks; chunk k covers
		// rowCount*k/32 up to rowCount*(k+1)/32, so the chunks tile the range exactly and the last
		// one ends at rowCount. k is a long, so rowCount*k is computed in long.
		int parallel_chunks = 32;

		// Fast path: the key space must stay under 9e18 so every packed key fits in a signed long,
		// whose maximum is about 9.22e18; the input must exceed 500000 rows; and the global switch
		// must not disable fast construction.
		if (
			approximateCardinality < 9e18 &&
			rowCount > 500000 &&
			!CombinedColumnConstructor.disableFastConstruction
		) {
			// Both fast-path routes produce the same three results: uniqueValues, lookupDict from
			// packed key to output code, and outputXref from output code to tuple.
			int uniqueValues = 0;
			irdb.DictionarySlim.DictionaryInt<long> lookupDict = null;
			Join_13<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13>[]? outputXref = null;

			long radix = 1;

			// Mixed-radix place values: field 13 has weight 1, field 12 weight (1 + valCount13),
			// field 11 weight (1 + valCount13)(1 + valCount12), and so on up to radix1. With
			// valCount13 = 2 and valCount12 = 3, radix12 = 3 and radix11 = 12, so codes (1, 2, 1)
			// for fields 11 to 13 pack to 12 + 6 + 1 = 19, and dividing 19 by 12, then the
			// remainder 7 by 3, gives back 1, 2, 1.
			long radix12 = radix * (1 + valCount13);
			long radix11 = radix12 * (1 + valCount12);
			long radix10 = radix11 * (1 + valCount11);
			long radix9 = radix10 * (1 + valCount10);
			long radix8 = radix9 * (1 + valCount9);
			long radix7 = radix8 * (1 + valCount8);
			long radix6 = radix7 * (1 + valCount7);
			long radix5 = radix6 * (1 + valCount6);
			long radix4 = radix5 * (1 + valCount5);
			long radix3 = radix4 * (1 + valCount4);
			long radix2 = radix3 * (1 + valCount3);
			long radix1 = radix2 * (1 + valCount2);

			// Bit-set route when the key space is under the database cutoff and groupCardinality
			// >> 6 < rowCount, that is fewer than 64 possible keys per row, so the bitmap costs
			// under 8 bytes per row. With 600000 rows this admits key spaces up to about 38.4
			// million.
			if (groupCardinality < InMemoryDatabase.JOIN_BITMAP_CUTOFF && (groupCardinality >> 6) < rowCount) {
				Timer t1 = new Timer("Bitmap");
				t1.start();
				// One bit per possible key in 32-bit words; key k lives in word k >> 5 at bit k &
				// 31. The two spare words keep the top key inside the array: groupCardinality =
				// 100 gives 5 words (160 bits), and the largest key, 99, falls in word 3.
				int[] uniqueValueBitmap = new int[2 + (groupCardinality >> 5)];

				long key = 0L;
				// Each chunk marks the keys of its rows. Chunks can hit the same word, so bits are
				// set with a compare-and-swap loop; a plain read, OR and write could drop a bit
				// another thread set in between.
				Parallel.For(0L, parallel_chunks, ParallelHelper.getParallelOptions(), k => {
					int lc = (int)((rowCount * k) / parallel_chunks);
					int uc = (int)((rowCount * (k + 1)) / parallel_chunks);
					if (k == parallel_chunks) {
						uc = rowCount;
					}
					// Per-chunk locals: the packed key, the word read and the word to write for
					// the swap, a SpinWait to back off between retries, and the current codes;
					// keeping them inside the lambda stops chunks from sharing them.
					long radixKey = 0;
					SpinWait w = new SpinWait();
					int orbv = 0;
					int norbv = 0;
					int index1 = 0;
					int index2 = 0;
					int index3 = 0;
					int index4 = 0;
					int index5 = 0;
					int index6 = 0;
					int index7 = 0;
					int index8 = 0;
					int index9 = 0;
					int index10 = 0;
					int index11 = 0;
					int index12 = 0;
					int index13 = 0;
					for (int i = lc; i < uc; i++) {
						// Code width follows valCount: below 255 every code from 0 to valCount
						// fits in a byte, below 65535 in a ushort, otherwise the int layout is
						// read; bit-packed columns are read through the packed accessor of the
						// same width. The same choice repeats for every column and in every later
						// row loop.
						if (valCount1 < 255) {
							index1 = isBitPacked1 ? compiledBytesN1[i] : compiledBytes1![i];
						}
						else if (valCount1 < 65535) {
							index1 = isBitPacked1 ? compiledShortN1[i] : compiledShort1![i];
						}
						else {
							index1 = isBitPacked1 ? compiledIntN1[i] : compiledInt1![i];
						}
						if (valCount2 < 255) {
							index2 = isBitPacked2 ? compiledBytesN2[i] : compiledBytes2![i];
						}
						else if (valCount2 < 65535) {
							index2 = isBitPacked2 ? compiledShortN2[i] : compiledShort2![i];
						}
						else {
							index2 = isBitPacked2 ? compiledIntN2[i] : compiledInt2![i];
						}
						if (valCount3 < 255) {
							index3 = isBitPacked3 ? compiledBytesN3[i] : compiledBytes3![i];
						}
						else if (valCount3 < 65535) {
							index3 = isBitPacked3 ? compiledShortN3[i] : compiledShort3![i];
						}
						else {
							index3 = isBitPacked3 ? compiledIntN3[i] : compiledInt3![i];
						}
						if (valCount4 < 255) {
							index4 = isBitPacked4 ? compiledBytesN4[i] : compiledBytes4![i];
						}
						else if (valCount4 < 65535) {
							index4 = isBitPacked4 ? compiledShortN4[i] : compiledShort4![i];
						}
						else {
							index4 = isBitPacked4 ? compiledIntN4[i] : compiledInt4![i];
						}
						if (valCount5 < 255) {
							index5 = isBitPacked5 ? compiledBytesN5[i] : compiledBytes5![i];
						}
						else if (valCount5 < 65535) {
							index5 = isBitPacked5 ? compiledShortN5[i] : compiledShort5![i];
						}
						else {
							index5 = isBitPacked5 ? compiledIntN5[i] : compiledInt5![i];
						}
						if (valCount6 < 255) {
							index6 = isBitPacked6 ? compiledBytesN6[i] : compiledBytes6![i];
						}
						else if (valCount6 < 65535) {
							index6 = isBitPacked6 ? compiledShortN6[i] : compiledShort6![i];
						}
						else {
							index6 = isBitPacked6 ? compiledIntN6[i] : compiledInt6![i];
						}
						if (valCount7 < 255) {
							index7 = isBitPacked7 ? compiledBytesN7[i] : compiledBytes7![i];
						}
						else if (valCount7 < 65535) {
							index7 = isBitPacked7 ? compiledShortN7[i] : compiledShort7![i];
						}
						else {
							index7 = isBitPacked7 ? compiledIntN7[i] : compiledInt7![i];
						}
						if (valCount8 < 255) {
							index8 = isBitPacked8 ? compiledBytesN8[i] : compiledBytes8![i];
						}
						else if (valCount8 < 65535) {
							index8 = isBitPacked8 ? compiledShortN8[i] : compiledShort8![i];
						}
						else {
							index8 = isBitPacked8 ? compiledIntN8[i] : compiledInt8![i];
						}
						if (valCount9 < 255) {
							index9 = isBitPacked9 ? compiledBytesN9[i] : compiledBytes9![i];
						}
						else if (valCount9 < 65535) {
							index9 = isBitPacked9 ? compiledShortN9[i] : compiledShort9![i];
						}
						else {
							index9 = isBitPacked9 ? compiledIntN9[i] : compiledInt9![i];
						}
						if (valCount10 < 255) {
							index10 = isBitPacked10 ? compiledBytesN10[i] : compiledBytes10![i];
						}
						else if (valCount10 < 65535) {
							index10 = isBitPacked10 ? compiledShortN10[i] : compiledShort10![i];
						}
						else {
							index10 = isBitPacked10 ? compiledIntN10[i] : compiledInt10![i];
						}
						if (valCount11 < 255) {
							index11 = isBitPacked11 ? compiledBytesN11[i] : compiledBytes11![i];
						}
						else if (valCount11 < 65535) {
							index11 = isBitPacked11 ? compiledShortN11[i] : compiledShort11![i];
						}
						else {
							index11 = isBitPacked11 ? compiledIntN11[i] : compiledInt11![i];
						}
						if (valCount12 < 255) {
							index12 = isBitPacked12 ? compiledBytesN12[i] : compiledBytes12![i];
						}
						else if (valCount12 < 65535) {
							index12 = isBitPacked12 ? compiledShortN12[i] : compiledShort12![i];
						}
						else {
							index12 = isBitPacked12 ? compiledIntN12[i] : compiledInt12![i];
						}
						if (valCount13 < 255) {
							index13 = isBitPacked13 ? compiledBytesN13[i] : compiledBytes13![i];
						}
						else if (valCount13 < 65535) {
							index13 = isBitPacked13 ? compiledShortN13[i] : compiledShort13![i];
						}
						else {
							index13 = isBitPacked13 ? compiledIntN13[i] : compiledInt13![i];
						}

						// Pack the thirteen codes with the place values above; each code is at
						// most its valCount, so the key is below groupCardinality and names a bit
						// inside the bitmap.
						radixKey =
							radix1 * index1 +
							radix2 * index2 +
							radix3 * index3 +
							radix4 * index4 +
							radix5 * index5 +
							radix6 * index6 +
							radix7 * index7 +
							radix8 * index8 +
							radix9 * index9 +
							radix10 * index10 +
							radix11 * index11 +
							radix12 * index12 +
							index13;

						// Only rows with no reserved code in any column are marked; a row with one
						// or more reserved codes gets no key here and receives the extra output
						// code in the lookup pass.
						if (
							index1 != valCount1 &&
							index2 != valCount2 &&
							index3 != valCount3 &&
							index4 != valCount4 &&
							index5 != valCount5 &&
							index6 != valCount6 &&
							index7 != valCount7 &&
							index8 != valCount8 &&
							index9 != valCount9 &&
							index10 != valCount10 &&
							index11 != valCount11 &&
							index12 != valCount12 &&
							index13 != valCount13
						) {
							// Read the word, form it with this row's bit set, and try to publish
							// it; CompareExchange writes only if the word still equals the value
							// read.
							orbv = uniqueValueBitmap[radixKey >> 5];
							norbv = orbv | (1 << ((int)radixKey & 0x1f));

							// On failure another chunk changed the word, so re-read it and retry
							// until this thread's write lands. Setting a bit that is already set
							// changes nothing, so duplicate keys need no extra test.
							if (Interlocked.CompareExchange(ref uniqueValueBitmap[radixKey >> 5], norbv, orbv) != orbv) {
								do {
									w.SpinOnce();
									orbv = uniqueValueBitmap[radixKey >> 5];
									norbv = orbv | (1 << ((int)radixKey & 0x1f));
								}
								while (Interlocked.CompareExchange(ref uniqueValueBitmap[radixKey >> 5], norbv, orbv) != orbv);
							}
						}
					}
				});
				t1.stop();
				t1.displayTimings();

				Timer t1b = new Timer("Bit Counter");
				t1b.start();
				// Each set bit is one distinct tuple present in the rows, so the bitmap's
				// population count is the number of distinct output values.
				uniqueValues = BitCounter.CountBitsParallel(uniqueValueBitmap);
				t1b.stop();
				t1b.displayTimings();

				Timer t2 = new Timer("xref");
				t2.start();

				// Maps a packed key to its output code; sized in advance to the known number of
				// distinct keys.
				lookupDict = new irdb.DictionarySlim.DictionaryInt<long>(uniqueValues);

				// One slot per distinct tuple plus a last slot at index uniqueValues, which keeps
				// its default value and is the code given to rows that carry a reserved code.
				outputXref = new Join_13<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13>[uniqueValues + 1];
				// Masks 1 << i for i from 0 to 31; the entry for 31 is negative as an int but
				// still isolates the top bit under &.
				int[] powersOfTwo = new int[32];

				for (int i = 0; i < 32; i++)
				{
					powersOfTwo[i] = 1 << i;
				}
				int bitCounter = 0;
				int outputCount = 0;
				int currentBit = 0;
				int recordCounter = 0;
				Join_13<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13> dummy1 = new Join_13<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13>();

				int index = 0;

				// Single-threaded scan in ascending word and bit order, so output codes are
				// assigned in ascending key order, which orders the code tuples by field 1 first,
				// then field 2, and so on.
				for (int k = 0; k < uniqueValueBitmap.Length; k++) {
					if (uniqueValueBitmap[k] != 0) {
						bitCounter = uniqueValueBitmap[k];
						// Key of bit 0 in word k is k * 32; it rises by one for each bit examined
						// below.
						long bitCounterXlate = (long)k << 5;
						currentBit = 0;

						while (currentBit < 32) {
							key = bitCounterXlate;
							if ((bitCounter & powersOfTwo[currentBit]) != 0) {
								// Decode the key into thirteen codes by dividing by each place
								// value and keeping the remainder, then fetch each field's value
								// from its xref array; no decoded code is a reserved one, because
								// rows holding one were never marked.
								index = (int)(key / radix1);
								key -= index * radix1;
								dummy1.p1 = xref1[index]!;
								index = (int)(key / radix2);
								key -= index * radix2;
								dummy1.p2 = xref2[index]!;
								index = (int)(key / radix3);
								key -= index * radix3;
								dummy1.p3 = xref3[index]!;
								index = (int)(key / radix4);
								key -= index * radix4;
								dummy1.p4 = xref4[index]!;
								index = (int)(key / radix5);
								key -= index * radix5;
								dummy1.p5 = xref5[index]!;
								index = (int)(key / radix6);
								key -= index * radix6;
								dummy1.p6 = xref6[index]!;
								index = (int)(key / radix7);
								key -= index * radix7;
								dummy1.p7 = xref7[index]!;
								index = (int)(key / radix8);
								key -= index * radix8;
								dummy1.p8 = xref8[index]!;
								index = (int)(key / radix9);
								key -= index * radix9;
								dummy1.p9 = xref9[index]!;
								index = (int)(key / radix10);
								key -= index * radix10;
								dummy1.p10 = xref10[index]!;
								index = (int)(key / radix11);
								key -= index * radix11;
								dummy1.p11 = xref11[index]!;
								index = (int)(key / radix12);
								key -= index * radix12;
								dummy1.p12 = xref12[index]!;
								index = (int)key;
								dummy1.p13 = xref13[index]!;

								// Stores a copy of the scratch struct, so refilling dummy1 for the
								// next key leaves this slot unchanged.
								outputXref[outputCount] = dummy1;

								// Registers the key and demands that the dictionary hand back the
								// same number as the slot just filled in outputXref; a mismatch
								// throws, since rows would otherwise be mapped to the wrong tuple.
								recordCounter = lookupDict.GetOrAddValueRef(bitCounterXlate, out bool added);
								if (outputCount != recordCounter) {
									throw new Exception("outputCount Different");
								}
								outputCount += 1;
							}
							currentBit += 1;
							bitCounterXlate += 1;
						}
					}
				}
				t2.stop();
				t2.displayTimings();
			}
			else {
				// Sort route: compute one packed key per row, sort the keys, and read the distinct
				// ones off the sorted run. It needs one long per row, 8 bytes each, whatever the
				// size of the key space.
				Timer t1 = new Timer("Array Setup");
				t1.start();
				long[] workLong = new long[rowCount];
				Parallel.For(0L, parallel_chunks, ParallelHelper.getParallelOptions(), k => {
					int lc = (int)((rowCount * k) / parallel_chunks);
					int uc = (int)((rowCount * (k + 1)) / parallel_chunks);
					if (k == parallel_chunks) {
						uc = rowCount;
					}
					int index1 = 0;
					int index2 = 0;
					int index3 = 0;
					int index4 = 0;
					int index5 = 0;
					int index6 = 0;
					int index7 = 0;
					int index8 = 0;
					int index9 = 0;
					int index10 = 0;
					int index11 = 0;
					int index12 = 0;
					int index13 = 0;
					for (int i = lc; i < uc; i++) {
						if (valCount1 < 255) {
							index1 = isBitPacked1 ? compiledBytesN1[i] : compiledBytes1![i];
						}
						else if (valCount1 < 65535) {
							index1 = isBitPacked1 ? compiledShortN1[i] : compiledShort1![i];
						}
						else {
							index1 = isBitPacked1 ? compiledIntN1[i] : compiledInt1![i];
						}
						if (valCount2 < 255) {
							index2 = isBitPacked2 ? compiledBytesN2[i] : compiledBytes2![i];
						}
						else if (valCount2 < 65535) {
							index2 = isBitPacked2 ? compiledShortN2[i] : compiledShort2![i];
						}
						else {
							index2 = isBitPacked2 ? compiledIntN2[i] : compiledInt2![i];
						}
						if (valCount3 < 255) {
							index3 = isBitPacked3 ? compiledBytesN3[i] : compiledBytes3![i];
						}
						else if (valCount3 < 65535) {
							index3 = isBitPacked3 ? compiledShortN3[i] : compiledShort3![i];
						}
						else {
							index3 = isBitPacked3 ? compiledIntN3[i] : compiledInt3![i];
						}
						if (valCount4 < 255) {
							index4 = isBitPacked4 ? compiledBytesN4[i] : compiledBytes4![i];
						}
						else if (valCount4 < 65535) {
							index4 = isBitPacked4 ? compiledShortN4[i] : compiledShort4![i];
						}
						else {
							index4 = isBitPacked4 ? compiledIntN4[i] : compiledInt4![i];
						}
						if (valCount5 < 255) {
							index5 = isBitPacked5 ? compiledBytesN5[i] : compiledBytes5![i];
						}
						else if (valCount5 < 65535) {
							index5 = isBitPacked5 ? compiledShortN5[i] : compiledShort5![i];
						}
						else {
							index5 = isBitPacked5 ? compiledIntN5[i] : compiledInt5![i];
						}
						if (valCount6 < 255) {
							index6 = isBitPacked6 ? compiledBytesN6[i] : compiledBytes6![i];
						}
						else if (valCount6 < 65535) {
							index6 = isBitPacked6 ? compiledShortN6[i] : compiledShort6![i];
						}
						else {
							index6 = isBitPacked6 ? compiledIntN6[i] : compiledInt6![i];
						}
						if (valCount7 < 255) {
							index7 = isBitPacked7 ? compiledBytesN7[i] : compiledBytes7![i];
						}
						else if (valCount7 < 65535) {
							index7 = isBitPacked7 ? compiledShortN7[i] : compiledShort7![i];
						}
						else {
							index7 = isBitPacked7 ? compiledIntN7[i] : compiledInt7![i];
						}
						if (valCount8 < 255) {
							index8 = isBitPacked8 ? compiledBytesN8[i] : compiledBytes8![i];
						}
						else if (valCount8 < 65535) {
							index8 = isBitPacked8 ? compiledShortN8[i] : compiledShort8![i];
						}
						else {
							index8 = isBitPacked8 ? compiledIntN8[i] : compiledInt8![i];
						}
						if (valCount9 < 255) {
							index9 = isBitPacked9 ? compiledBytesN9[i] : compiledBytes9![i];
						}
						else if (valCount9 < 65535) {
							index9 = isBitPacked9 ? compiledShortN9[i] : compiledShort9![i];
						}
						else {
							index9 = isBitPacked9 ? compiledIntN9[i] : compiledInt9![i];
						}
						if (valCount10 < 255) {
							index10 = isBitPacked10 ? compiledBytesN10[i] : compiledBytes10![i];
						}
						else if (valCount10 < 65535) {
							index10 = isBitPacked10 ? compiledShortN10[i] : compiledShort10![i];
						}
						else {
							index10 = isBitPacked10 ? compiledIntN10[i] : compiledInt10![i];
						}
						if (valCount11 < 255) {
							index11 = isBitPacked11 ? compiledBytesN11[i] : compiledBytes11![i];
						}
						else if (valCount11 < 65535) {
							index11 = isBitPacked11 ? compiledShortN11[i] : compiledShort11![i];
						}
						else {
							index11 = isBitPacked11 ? compiledIntN11[i] : compiledInt11![i];
						}
						if (valCount12 < 255) {
							index12 = isBitPacked12 ? compiledBytesN12[i] : compiledBytes12![i];
						}
						else if (valCount12 < 65535) {
							index12 = isBitPacked12 ? compiledShortN12[i] : compiledShort12![i];
						}
						else {
							index12 = isBitPacked12 ? compiledIntN12[i] : compiledInt12![i];
						}
						if (valCount13 < 255) {
							index13 = isBitPacked13 ? compiledBytesN13[i] : compiledBytes13![i];
						}
						else if (valCount13 < 65535) {
							index13 = isBitPacked13 ? compiledShortN13[i] : compiledShort13![i];
						}
						else {
							index13 = isBitPacked13 ? compiledIntN13[i] : compiledInt13![i];
						}

						// Rows with any reserved code get groupCardinality as their key. Every
						// real key is at most groupCardinality - 1, so after sorting these rows
						// gather at the end, where the counting pass can drop them.
						if (
							index1 == valCount1 ||
							index2 == valCount2 ||
							index3 == valCount3 ||
							index4 == valCount4 ||
							index5 == valCount5 ||
							index6 == valCount6 ||
							index7 == valCount7 ||
							index8 == valCount8 ||
							index9 == valCount9 ||
							index10 == valCount10 ||
							index11 == valCount11 ||
							index12 == valCount12 ||
							index13 == valCount13
						) {
							workLong[i] = groupCardinality;
						}
						else {
							// Same packing as the bitmap route, so a key here decodes with the
							// same divisions later.
							workLong[i] =
								radix1 * index1 +
								radix2 * index2 +
								radix3 * index3 +
								radix4 * index4 +
								radix5 * index5 +
								radix6 * index6 +
								radix7 * index7 +
								radix8 * index8 +
								radix9 * index9 +
								radix10 * index10 +
								radix11 * index11 +
								radix12 * index12 +
								index13;
						}
					}
				});
				t1.stop();
				t1.displayTimings();

				Timer t2 = new Timer("Sort");
				t2.start();
				// Ascending order puts equal keys next to each other, which the single counting
				// pass below relies on.
				irdb.sort.PQuickSort.QuicksortParallel<long>(workLong);
				t2.stop();
				t2.displayTimings();

				// Count the distinct sorted keys and append each new one to longList. The first
				// key counts only when it is not the sentinel; after that every change of value
				// counts, including the sentinel once if any row had a reserved code. For sorted
				// keys 3, 3, 7, G, G, where G is groupCardinality, the pass counts 3, 7 and G for
				// a total of 3.
				long aggregate = workLong[0];
				long next = 0L;
				List<long> longList = new();
				if (aggregate != groupCardinality) {
					uniqueValues = 1;
					longList.Add(aggregate);
				}
				for (int i = 1; i < rowCount; i++) {
					next = workLong[i];
					if (aggregate != next) {
						uniqueValues++;
						longList.Add(next);
					}
					aggregate = next;
				}
				// A run ending in the sentinel counted it once above, so remove it: the example
				// above ends at 2. If every row held the sentinel the count is still 0 and stays
				// 0. longList may keep the sentinel as its last element, but only its first
				// uniqueValues entries are read.
				if (aggregate == groupCardinality && uniqueValues > 0) {
					uniqueValues--;
				}

				Timer t2b = new Timer("xref");
				t2b.start();

				lookupDict = new irdb.DictionarySlim.DictionaryInt<long>(uniqueValues);

				// Same layout as the bitmap route: one slot per distinct key plus the trailing
				// default slot for rows with a reserved code.
				outputXref = new Join_13<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13>[uniqueValues + 1];

				// Two jobs run together: the first decodes longList into outputXref in parallel
				// chunks, the second inserts the same keys into lookupDict in ascending order on
				// one thread. Both only read longList, and the lookup pass treats the dictionary's
				// value for a key as its slot in outputXref, so insertion order must follow slot
				// order.
				Parallel.Invoke(() => {
					Parallel.For(0L, parallel_chunks, ParallelHelper.getParallelOptions(), k => {
						int lc = (int)((uniqueValues * k) / parallel_chunks);
						int uc = (int)((uniqueValues * (k + 1)) / parallel_chunks);
						// Each chunk owns its scratch struct; one instance shared across chunks
						// would let threads overwrite each other's fields before the copy into
						// outputXref.
						Join_13<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13> dummy2 = new Join_13<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13>();
						if (k == parallel_chunks) {
							uc = uniqueValues;
						}
						int idx1, idx2, idx3, idx4, idx5, idx6, idx7, idx8, idx9, idx10, idx11, idx12, idx13;
						for (int i = lc; i < uc; i += 1) {
							// Same division-and-remainder decode as the bitmap route, starting
							// from the i-th distinct key.
							long index = longList[i];
							idx1 = (int)(index / radix1);
							long key = index - (idx1 * radix1);
							dummy2.p1 = xref1[idx1]!;
							idx2 = (int)(key / radix2);
							key -= idx2 * radix2;
							dummy2.p2 = xref2[idx2]!;
							idx3 = (int)(key / radix3);
							key -= idx3 * radix3;
							dummy2.p3 = xref3[idx3]!;
							idx4 = (int)(key / radix4);
							key -= idx4 * radix4;
							dummy2.p4 = xref4[idx4]!;
							idx5 = (int)(key / radix5);
							key -= idx5 * radix5;
							dummy2.p5 = xref5[idx5]!;
							idx6 = (int)(key / radix6);
							key -= idx6 * radix6;
							dummy2.p6 = xref6[idx6]!;
							idx7 = (int)(key / radix7);
							key -= idx7 * radix7;
							dummy2.p7 = xref7[idx7]!;
							idx8 = (int)(key / radix8);
							key -= idx8 * radix8;
							dummy2.p8 = xref8[idx8]!;
							idx9 = (int)(key / radix9);
							key -= idx9 * radix9;
							dummy2.p9 = xref9[idx9]!;
							idx10 = (int)(key / radix10);
							key -= idx10 * radix10;
							dummy2.p10 = xref10[idx10]!;
							idx11 = (int)(key / radix11);
							key -= idx11 * radix11;
							dummy2.p11 = xref11[idx11]!;
							idx12 = (int)(key / radix12);
							key -= idx12 * radix12;
							dummy2.p12 = xref12[idx12]!;
							idx13 = (int)key;
							dummy2.p13 = xref13[idx13]!;


							outputXref[i] = dummy2;
						}
					});
				}, () => {
					// Keys are inserted in the same ascending order as the slots of outputXref;
					// only the insertion matters, so the returned value and the added flag are
					// discarded.
					for (int i = 0; i < uniqueValues; i++) {
						_ = lookupDict.GetOrAddValueRef(longList[i], out bool added);
					}
				});
				t2b.stop();
				t2b.displayTimings();
			}

			// Both routes must leave exactly one dictionary entry per distinct key; any other
			// count means a key was missed or added twice, and construction stops with an
			// exception.
			if (lookupDict.Count != uniqueValues) {
				throw new Exception("Combined Column, uniqueness miscount exception");
			}
			Timer t3 = new Timer("Lookup");
			t3.start();
			// One code per row plus one trailing entry, filled after the loop.
			int[] outputInt = new int[rowCount + 1];
			// Second pass over the rows: recompute each row's packed key and replace it with its
			// output code from lookupDict. Chunks write disjoint ranges of outputInt, so no
			// locking is needed.
			Parallel.For(0L, parallel_chunks, ParallelHelper.getParallelOptions(), k => {
				int lc = (int)((rowCount * k) / parallel_chunks);
				int uc = (int)((rowCount * (k + 1)) / parallel_chunks);
				if (k == parallel_chunks) {
					uc = rowCount;
				}
				int index1 = 0;
				int index2 = 0;
				int index3 = 0;
				int index4 = 0;
				int index5 = 0;
				int index6 = 0;
				int index7 = 0;
				int index8 = 0;
				int index9 = 0;
				int index10 = 0;
				int index11 = 0;
				int index12 = 0;
				int index13 = 0;
				long radixKey;
				for (int i = lc; i < uc; i++) {
					if (valCount1 < 255) {
						index1 = isBitPacked1 ? compiledBytesN1[i] : compiledBytes1![i];
					}
					else if (valCount1 < 65535) {
						index1 = isBitPacked1 ? compiledShortN1[i] : compiledShort1![i];
					}
					else {
						index1 = isBitPacked1 ? compiledIntN1[i] : compiledInt1![i];
					}
					if (valCount2 < 255) {
						index2 = isBitPacked2 ? compiledBytesN2[i] : compiledBytes2![i];
					}
					else if (valCount2 < 65535) {
						index2 = isBitPacked2 ? compiledShortN2[i] : compiledShort2![i];
					}
					else {
						index2 = isBitPacked2 ? compiledIntN2[i] : compiledInt2![i];
					}
					if (valCount3 < 255) {
						index3 = isBitPacked3 ? compiledBytesN3[i] : compiledBytes3![i];
					}
					else if (valCount3 < 65535) {
						index3 = isBitPacked3 ? compiledShortN3[i] : compiledShort3![i];
					}
					else {
						index3 = isBitPacked3 ? compiledIntN3[i] : compiledInt3![i];
					}
					if (valCount4 < 255) {
						index4 = isBitPacked4 ? compiledBytesN4[i] : compiledBytes4![i];
					}
					else if (valCount4 < 65535) {
						index4 = isBitPacked4 ? compiledShortN4[i] : compiledShort4![i];
					}
					else {
						index4 = isBitPacked4 ? compiledIntN4[i] : compiledInt4![i];
					}
					if (valCount5 < 255) {
						index5 = isBitPacked5 ? compiledBytesN5[i] : compiledBytes5![i];
					}
					else if (valCount5 < 65535) {
						index5 = isBitPacked5 ? compiledShortN5[i] : compiledShort5![i];
					}
					else {
						index5 = isBitPacked5 ? compiledIntN5[i] : compiledInt5![i];
					}
					if (valCount6 < 255) {
						index6 = isBitPacked6 ? compiledBytesN6[i] : compiledBytes6![i];
					}
					else if (valCount6 < 65535) {
						index6 = isBitPacked6 ? compiledShortN6[i] : compiledShort6![i];
					}
					else {
						index6 = isBitPacked6 ? compiledIntN6[i] : compiledInt6![i];
					}
					if (valCount7 < 255) {
						index7 = isBitPacked7 ? compiledBytesN7[i] : compiledBytes7![i];
					}
					else if (valCount7 < 65535) {
						index7 = isBitPacked7 ? compiledShortN7[i] : compiledShort7![i];
					}
					else {
						index7 = isBitPacked7 ? compiledIntN7[i] : compiledInt7![i];
					}
					if (valCount8 < 255) {
						index8 = isBitPacked8 ? compiledBytesN8[i] : compiledBytes8![i];
					}
					else if (valCount8 < 65535) {
						index8 = isBitPacked8 ? compiledShortN8[i] : compiledShort8![i];
					}
					else {
						index8 = isBitPacked8 ? compiledIntN8[i] : compiledInt8![i];
					}
					if (valCount9 < 255) {
						index9 = isBitPacked9 ? compiledBytesN9[i] : compiledBytes9![i];
					}
					else if (valCount9 < 65535) {
						index9 = isBitPacked9 ? compiledShortN9[i] : compiledShort9![i];
					}
					else {
						index9 = isBitPacked9 ? compiledIntN9[i] : compiledInt9![i];
					}
					if (valCount10 < 255) {
						index10 = isBitPacked10 ? compiledBytesN10[i] : compiledBytes10![i];
					}
					else if (valCount10 < 65535) {
						index10 = isBitPacked10 ? compiledShortN10[i] : compiledShort10![i];
					}
					else {
						index10 = isBitPacked10 ? compiledIntN10[i] : compiledInt10![i];
					}
					if (valCount11 < 255) {
						index11 = isBitPacked11 ? compiledBytesN11[i] : compiledBytes11![i];
					}
					else if (valCount11 < 65535) {
						index11 = isBitPacked11 ? compiledShortN11[i] : compiledShort11![i];
					}
					else {
						index11 = isBitPacked11 ? compiledIntN11[i] : compiledInt11![i];
					}
					if (valCount12 < 255) {
						index12 = isBitPacked12 ? compiledBytesN12[i] : compiledBytes12![i];
					}
					else if (valCount12 < 65535) {
						index12 = isBitPacked12 ? compiledShortN12[i] : compiledShort12![i];
					}
					else {
						index12 = isBitPacked12 ? compiledIntN12[i] : compiledInt12![i];
					}
					if (valCount13 < 255) {
						index13 = isBitPacked13 ? compiledBytesN13[i] : compiledBytes13![i];
					}
					else if (valCount13 < 65535) {
						index13 = isBitPacked13 ? compiledShortN13[i] : compiledShort13![i];
					}
					else {
						index13 = isBitPacked13 ? compiledIntN13[i] : compiledInt13![i];
					}
					// Same reserved-code test as in the key passes, so exactly the rows left
					// without a key there are sent to the extra slot here.
					if (
						index1 == valCount1 ||
						index2 == valCount2 ||
						index3 == valCount3 ||
						index4 == valCount4 ||
						index5 == valCount5 ||
						index6 == valCount6 ||
						index7 == valCount7 ||
						index8 == valCount8 ||
						index9 == valCount9 ||
						index10 == valCount10 ||
						index11 == valCount11 ||
						index12 == valCount12 ||
						index13 == valCount13
					) {
						// The row maps to the trailing default slot of outputXref at index
						// uniqueValues.
						outputInt[i] = uniqueValues;
					}
					else {
						radixKey =
							radix1 * index1 +
							radix2 * index2 +
							radix3 * index3 +
							radix4 * index4 +
							radix5 * index5 +
							radix6 * index6 +
							radix7 * index7 +
							radix8 * index8 +
							radix9 * index9 +
							radix10 * index10 +
							radix11 * index11 +
							radix12 * index12 +
							index13;
						// Every such key was recorded by the distinct-key pass, so the indexer
						// finds it; the value is this row's slot in outputXref.
						outputInt[i] = lookupDict[radixKey];
					}
				}
			});
			// The entry after the last row also holds uniqueValues, the code of the trailing slot.
			outputInt[rowCount] = uniqueValues;
			// Hand the finished encoding straight to the column: distinct tuples, per-row codes
			// and counts, then mark it compiled and sorted rather than having it rebuild them from
			// added rows.
			outputColumn.setXref(outputXref!);
			outputColumn.setRowCount(rowCount);
			outputColumn.setValueCount(uniqueValues);
			outputColumn.setCompiledValues(outputInt);
			outputColumn.setCompiled();
			outputColumn.setSorted();
			outputColumn.postCompile();

			t3.stop();
			t3.displayTimings();
		}
		else {
			// Outside the fast path. A key space of 9e18 or more cannot be packed into a long, so
			// large inputs with fast construction enabled go to the generated-code constructor,
			// and its column is returned as it comes back, without the naming applied below.
			if (
				!(approximateCardinality < 9e18) &&
				rowCount > 500000 &&
				!CombinedColumnConstructor.disableFastConstruction
			) {
				return (InMemoryColumn<Join_13<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13>>)
					JoinStructConstructColumnCodeGen.constuctColumnAndExec(new List<InMemoryColumnBase>(){col1, col2, col3, col4, col5, col6, col7, col8, col9, col10, col11, col12, col13});
			}
			// Row-by-row route, used for inputs of at most 500000 rows or when fast construction
			// is disabled: decode each row's thirteen values into the reused default struct and
			// append it to the output column.
			int index1 = 0;
			int index2 = 0;
			int index3 = 0;
			int index4 = 0;
			int index5 = 0;
			int index6 = 0;
			int index7 = 0;
			int index8 = 0;
			int index9 = 0;
			int index10 = 0;
			int index11 = 0;
			int index12 = 0;
			int index13 = 0;
			for (int i = 0; i < rowCount; i++) {
				if (valCount1 < 255) {
					index1 = isBitPacked1 ? compiledBytesN1[i] : compiledBytes1![i];
				}
				else if (valCount1 < 65535) {
					index1 = isBitPacked1 ? compiledShortN1[i] : compiledShort1![i];
				}
				else {
					index1 = isBitPacked1 ? compiledIntN1[i] : compiledInt1![i];
				}
				// The code is used as an xref index even when it is the reserved code, so this
				// read relies on xref holding an entry at index valCount.
				dummy.p1 = xref1[index1]!;
				if (valCount2 < 255) {
					index2 = isBitPacked2 ? compiledBytesN2[i] : compiledBytes2![i];
				}
				else if (valCount2 < 65535) {
					index2 = isBitPacked2 ? compiledShortN2[i] : compiledShort2![i];
				}
				else {
					index2 = isBitPacked2 ? compiledIntN2[i] : compiledInt2![i];
				}
				dummy.p2 = xref2[index2]!;
				if (valCount3 < 255) {
					index3 = isBitPacked3 ? compiledBytesN3[i] : compiledBytes3![i];
				}
				else if (valCount3 < 65535) {
					index3 = isBitPacked3 ? compiledShortN3[i] : compiledShort3![i];
				}
				else {
					index3 = isBitPacked3 ? compiledIntN3[i] : compiledInt3![i];
				}
				dummy.p3 = xref3[index3]!;
				if (valCount4 < 255) {
					index4 = isBitPacked4 ? compiledBytesN4[i] : compiledBytes4![i];
				}
				else if (valCount4 < 65535) {
					index4 = isBitPacked4 ? compiledShortN4[i] : compiledShort4![i];
				}
				else {
					index4 = isBitPacked4 ? compiledIntN4[i] : compiledInt4![i];
				}
				dummy.p4 = xref4[index4]!;
				if (valCount5 < 255) {
					index5 = isBitPacked5 ? compiledBytesN5[i] : compiledBytes5![i];
				}
				else if (valCount5 < 65535) {
					index5 = isBitPacked5 ? compiledShortN5[i] : compiledShort5![i];
				}
				else {
					index5 = isBitPacked5 ? compiledIntN5[i] : compiledInt5![i];
				}
				dummy.p5 = xref5[index5]!;
				if (valCount6 < 255) {
					index6 = isBitPacked6 ? compiledBytesN6[i] : compiledBytes6![i];
				}
				else if (valCount6 < 65535) {
					index6 = isBitPacked6 ? compiledShortN6[i] : compiledShort6![i];
				}
				else {
					index6 = isBitPacked6 ? compiledIntN6[i] : compiledInt6![i];
				}
				dummy.p6 = xref6[index6]!;
				if (valCount7 < 255) {
					index7 = isBitPacked7 ? compiledBytesN7[i] : compiledBytes7![i];
				}
				else if (valCount7 < 65535) {
					index7 = isBitPacked7 ? compiledShortN7[i] : compiledShort7![i];
				}
				else {
					index7 = isBitPacked7 ? compiledIntN7[i] : compiledInt7![i];
				}
				dummy.p7 = xref7[index7]!;
				if (valCount8 < 255) {
					index8 = isBitPacked8 ? compiledBytesN8[i] : compiledBytes8![i];
				}
				else if (valCount8 < 65535) {
					index8 = isBitPacked8 ? compiledShortN8[i] : compiledShort8![i];
				}
				else {
					index8 = isBitPacked8 ? compiledIntN8[i] : compiledInt8![i];
				}
				dummy.p8 = xref8[index8]!;
				if (valCount9 < 255) {
					index9 = isBitPacked9 ? compiledBytesN9[i] : compiledBytes9![i];
				}
				else if (valCount9 < 65535) {
					index9 = isBitPacked9 ? compiledShortN9[i] : compiledShort9![i];
				}
				else {
					index9 = isBitPacked9 ? compiledIntN9[i] : compiledInt9![i];
				}
				dummy.p9 = xref9[index9]!;
				if (valCount10 < 255) {
					index10 = isBitPacked10 ? compiledBytesN10[i] : compiledBytes10![i];
				}
				else if (valCount10 < 65535) {
					index10 = isBitPacked10 ? compiledShortN10[i] : compiledShort10![i];
				}
				else {
					index10 = isBitPacked10 ? compiledIntN10[i] : compiledInt10![i];
				}
				dummy.p10 = xref10[index10]!;
				if (valCount11 < 255) {
					index11 = isBitPacked11 ? compiledBytesN11[i] : compiledBytes11![i];
				}
				else if (valCount11 < 65535) {
					index11 = isBitPacked11 ? compiledShortN11[i] : compiledShort11![i];
				}
				else {
					index11 = isBitPacked11 ? compiledIntN11[i] : compiledInt11![i];
				}
				dummy.p11 = xref11[index11]!;
				if (valCount12 < 255) {
					index12 = isBitPacked12 ? compiledBytesN12[i] : compiledBytes12![i];
				}
				else if (valCount12 < 65535) {
					index12 = isBitPacked12 ? compiledShortN12[i] : compiledShort12![i];
				}
				else {
					index12 = isBitPacked12 ? compiledIntN12[i] : compiledInt12![i];
				}
				dummy.p12 = xref12[index12]!;
				if (valCount13 < 255) {
					index13 = isBitPacked13 ? compiledBytesN13[i] : compiledBytes13![i];
				}
				else if (valCount13 < 65535) {
					index13 = isBitPacked13 ? compiledShortN13[i] : compiledShort13![i];
				}
				else {
					index13 = isBitPacked13 ? compiledIntN13[i] : compiledInt13![i];
				}
				dummy.p13 = xref13[index13]!;
				// The flag sent with each row is true when any field carries the reserved code;
				// the non-short-circuit | evaluates all thirteen tests, which have no side
				// effects.
				outputColumn.Add(
					dummy, 
					index1 == valCount1 |
					index2 == valCount2 |
					index3 == valCount3 |
					index4 == valCount4 |
					index5 == valCount5 |
					index6 == valCount6 |
					index7 == valCount7 |
					index8 == valCount8 |
					index9 == valCount9 |
					index10 == valCount10 |
					index11 == valCount11 |
					index12 == valCount12 |
					index13 == valCount13
				);
			}

			// The column derives its own distinct values and row codes from the rows added above.
			outputColumn.compileParallel();
		}
		// The name joins the thirteen source column names with "||" in argument order and is filed
		// under col1's table; columns a, b, ..., m give a||b||...||m.
		System.Text.StringBuilder sb = new();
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
		sb.Append("||");
		sb.Append(col13.getColumnName());
		outputColumn.setName(col1.getTableName(), sb.ToString());
		// Both flags are set on the fast path and the row-by-row path alike; only the
		// generated-code route returns before reaching them.
		outputColumn.setHidden(true);
		outputColumn.combinedColumn = true;
		return outputColumn;
	}

	/// <summary>
	/// Builds the type name from each type argument's Type.ToString(), comma separated with no
	/// spaces; with P1 to P13 all int it yields
	/// Join_13&lt;System.Int32,System.Int32,...,System.Int32&gt;.
	/// </summary>
	public static string getDataTypeCS()
	{
		System.Text.StringBuilder sb = new();
		sb.Append("Join_13<");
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
		sb.Append(">");
		return sb.ToString();
	}

	/// <summary>
	/// Sum of Util's string lengths for the thirteen current field values, so it changes when the
	/// values change.
	/// </summary>
	public int getStringLength()
	{
		return Util.getStringLength(p1) + Util.getStringLength(p2) + Util.getStringLength(p3) + Util.getStringLength(p4) + Util.getStringLength(p5) + Util.getStringLength(p6) + Util.getStringLength(p7) + Util.getStringLength(p8) + Util.getStringLength(p9) + Util.getStringLength(p10) + Util.getStringLength(p11) + Util.getStringLength(p12) + Util.getStringLength(p13);
	}

	/// <summary>
	/// Depends only on the type arguments, not on the field values: the sum of Util.getSize over
	/// the thirteen types.
	/// </summary>
	public int getStructSize()
	{
		return Util.getSize<P1>() + Util.getSize<P2>() + Util.getSize<P3>() + Util.getSize<P4>() + Util.getSize<P5>() + Util.getSize<P6>() + Util.getSize<P7>() + Util.getSize<P8>() + Util.getSize<P9>() + Util.getSize<P10>() + Util.getSize<P11>() + Util.getSize<P12>() + Util.getSize<P13>();
	}

	/// <summary>
	/// True as soon as Util.isString reports any one of the thirteen types as a string; || stops at
	/// the first match.
	/// </summary>
	public bool containsStrings()
	{
		return Util.isString<P1>() || Util.isString<P2>() || Util.isString<P3>() || Util.isString<P4>() || Util.isString<P5>() || Util.isString<P6>() || Util.isString<P7>() || Util.isString<P8>() || Util.isString<P9>() || Util.isString<P10>() || Util.isString<P11>() || Util.isString<P12>() || Util.isString<P13>();
	}
}
