/*
 * Combines fifteen dictionary-encoded columns into one column whose values are 15-field tuples,
 * one per row, and defines that tuple type with fieldwise equality, lexicographic ordering and
 * hashing. constructColumn reads each source column's per-row codes, which are byte, ushort or int
 * wide and either plain or bit-packed, and packs the fifteen codes of a row into one long by
 * mixed-radix arithmetic. It finds the distinct packed keys with either a concurrent bitmap or a
 * parallel sort, decodes each key back into a tuple through the columns' xref arrays, and then
 * maps every row to the index of its tuple. In the fast path, rows where any source code equals
 * that column's value count are kept out of the distinct set and receive a code equal to the new
 * value count. When the key space cannot fit in a long, construction is handed to a code-generated
 * constructor, and small or disabled inputs fall back to adding tuples row by row.
 */
using irdb.sort;
using irdb.DictionarySlim;

using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace irdb {
/// <summary>
/// Value tuple of fifteen fields, each type constrained to be comparable and equatable with itself
/// so the tuple can be ordered and compared field by field. Because it is a struct, assigning an
/// instance copies all fifteen fields, which is what lets the construction code reuse one working
/// instance while filling an output array.
/// </summary>
public struct Join_15
  <P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14,P15>
  : System.IComparable<Join_15<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14,P15>>, System.IEquatable<Join_15<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14,P15>>
  ,JSMeasurer where P1 : System.IComparable<P1>, System.IEquatable<P1> where P2 : System.IComparable<P2>, System.IEquatable<P2> where P3 : System.IComparable<P3>, System.IEquatable<P3> where P4 : System.IComparable<P4>, System.IEquatable<P4> where P5 : System.IComparable<P5>, System.IEquatable<P5> where P6 : System.IComparable<P6>, System.IEquatable<P6> where P7 : System.IComparable<P7>, System.IEquatable<P7> where P8 : System.IComparable<P8>, System.IEquatable<P8> where P9 : System.IComparable<P9>, System.IEquatable<P9> where P10 : System.IComparable<P10>, System.IEquatable<P10> where P11 : System.IComparable<P11>, System.IEquatable<P11> where P12 : System.IComparable<P12>, System.IEquatable<P12> where P13 : System.IComparable<P13>, System.IEquatable<P13> where P14 : System.IComparable<P14>, System.IEquatable<P14> where P15 : System.IComparable<P15>, System.IEquatable<P15>{
  /// <summary>
  /// Public, mutable fields: the fast construction paths fill them directly on a reused working
  /// instance instead of going through the private constructor.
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
  public P14 p14;
  public P15 p15;
  /// <summary>
  /// These comparers are static, so each closed generic form of the struct holds one set, shared by
  /// all of its instances. Equals and GetHashCode both go through them, which keeps tuples that
  /// compare equal hashing to the same value.
  /// </summary>
  static System.Collections.Generic.IEqualityComparer<P1> p1Equality
    = Util.getDefaultEqualityComparer<P1>();
  static System.Collections.Generic.IEqualityComparer<P2> p2Equality
    = Util.getDefaultEqualityComparer<P2>();
  static System.Collections.Generic.IEqualityComparer<P3> p3Equality
    = Util.getDefaultEqualityComparer<P3>();
  static System.Collections.Generic.IEqualityComparer<P4> p4Equality
    = Util.getDefaultEqualityComparer<P4>();
  static System.Collections.Generic.IEqualityComparer<P5> p5Equality
    = Util.getDefaultEqualityComparer<P5>();
  static System.Collections.Generic.IEqualityComparer<P6> p6Equality
    = Util.getDefaultEqualityComparer<P6>();
  static System.Collections.Generic.IEqualityComparer<P7> p7Equality
    = Util.getDefaultEqualityComparer<P7>();
  static System.Collections.Generic.IEqualityComparer<P8> p8Equality
    = Util.getDefaultEqualityComparer<P8>();
  static System.Collections.Generic.IEqualityComparer<P9> p9Equality
    = Util.getDefaultEqualityComparer<P9>();
  static System.Collections.Generic.IEqualityComparer<P10> p10Equality
    = Util.getDefaultEqualityComparer<P10>();
  static System.Collections.Generic.IEqualityComparer<P11> p11Equality
    = Util.getDefaultEqualityComparer<P11>();
  static System.Collections.Generic.IEqualityComparer<P12> p12Equality
    = Util.getDefaultEqualityComparer<P12>();
  static System.Collections.Generic.IEqualityComparer<P13> p13Equality
    = Util.getDefaultEqualityComparer<P13>();
  static System.Collections.Generic.IEqualityComparer<P14> p14Equality
    = Util.getDefaultEqualityComparer<P14>();
  static System.Collections.Generic.IEqualityComparer<P15> p15Equality
    = Util.getDefaultEqualityComparer<P15>();
  /// <summary>
  /// Per-field orderings used by CompareTo; like the equality comparers, there is one set for each
  /// closed generic form of the struct.
  /// </summary>
  static System.Collections.Generic.IComparer<P1> p1Comp
    = Util.getDefaultComparer<P1>();
  static System.Collections.Generic.IComparer<P2> p2Comp
    = Util.getDefaultComparer<P2>();
  static System.Collections.Generic.IComparer<P3> p3Comp
    = Util.getDefaultComparer<P3>();
  static System.Collections.Generic.IComparer<P4> p4Comp
    = Util.getDefaultComparer<P4>();
  static System.Collections.Generic.IComparer<P5> p5Comp
    = Util.getDefaultComparer<P5>();
  static System.Collections.Generic.IComparer<P6> p6Comp
    = Util.getDefaultComparer<P6>();
  static System.Collections.Generic.IComparer<P7> p7Comp
    = Util.getDefaultComparer<P7>();
  static System.Collections.Generic.IComparer<P8> p8Comp
    = Util.getDefaultComparer<P8>();
  static System.Collections.Generic.IComparer<P9> p9Comp
    = Util.getDefaultComparer<P9>();
  static System.Collections.Generic.IComparer<P10> p10Comp
    = Util.getDefaultComparer<P10>();
  static System.Collections.Generic.IComparer<P11> p11Comp
    = Util.getDefaultComparer<P11>();
  static System.Collections.Generic.IComparer<P12> p12Comp
    = Util.getDefaultComparer<P12>();
  static System.Collections.Generic.IComparer<P13> p13Comp
    = Util.getDefaultComparer<P13>();
  static System.Collections.Generic.IComparer<P14> p14Comp
    = Util.getDefaultComparer<P14>();
  static System.Collections.Generic.IComparer<P15> p15Comp
    = Util.getDefaultComparer<P15>();
  /// <summary>
  /// Called only by the row-by-row fallback in constructColumn; it copies each argument into the
  /// field of the same name and position.
  /// </summary>
  private Join_15(
    P1 p1,
    P2 p2,
    P3 p3,
    P4 p4,
    P5 p5,
    P6 p6,
    P7 p7,
    P8 p8,
    P9 p9,
    P10 p10,
    P11 p11,
    P12 p12,
    P13 p13,
    P14 p14,
    P15 p15
    )
    {
      this.p1=p1;
      this.p2=p2;
      this.p3=p3;
      this.p4=p4;
      this.p5=p5;
      this.p6=p6;
      this.p7=p7;
      this.p8=p8;
      this.p9=p9;
      this.p10=p10;
      this.p11=p11;
      this.p12=p12;
      this.p13=p13;
      this.p14=p14;
      this.p15=p15;
    }
  /// <summary>
  /// Field-by-field equality through the static equality comparers. The &amp;&amp; chain stops at
  /// the first field that differs, so p1 is checked first and p15 only when the first fourteen
  /// fields are all equal.
  /// </summary>
  public bool Equals(
      Join_15<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14,P15> that) {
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
      p13Equality.Equals(this.p13, that.p13) &&
      p14Equality.Equals(this.p14, that.p14) &&
      p15Equality.Equals(this.p15, that.p15);
  }
  /// <summary>
  /// Both operators delegate to Equals, so they use the same per-field comparers as Equals does.
  /// </summary>
  public static bool operator == (
      Join_15<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14,P15> lhs,
      Join_15<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14,P15> rhs) {
    return lhs.Equals(rhs);
  }
  /// <summary>
  /// Exact negation of Equals for the same pair of tuples.
  /// </summary>
  public static bool operator != (
      Join_15<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14,P15> lhs,
      Join_15<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14,P15> rhs) {
    return !lhs.Equals(rhs);
  }
  /// <summary>
  /// Lexicographic ordering: p1 decides unless it ties, then p2, and so on down to p15, whose
  /// result is returned as is. For example, two tuples equal in p1 and p2 but holding 2 and 5 in p3
  /// return the p3 comparison's negative result, whatever the later fields hold.
  /// </summary>
  public int CompareTo(
      Join_15<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14,P15> other) {
    int cmp;
    // Each field's comparison is returned as soon as it is nonzero, so later comparers are not
    // called for that pair.
    cmp = p1Comp.Compare(this.p1, other.p1);
    if (cmp != 0) { return cmp; }
    cmp = p2Comp.Compare(this.p2, other.p2);
    if (cmp != 0) { return cmp; }
    cmp = p3Comp.Compare(this.p3, other.p3);
    if (cmp != 0) { return cmp; }
    cmp = p4Comp.Compare(this.p4, other.p4);
    if (cmp != 0) { return cmp; }
    cmp = p5Comp.Compare(this.p5, other.p5);
    if (cmp != 0) { return cmp; }
    cmp = p6Comp.Compare(this.p6, other.p6);
    if (cmp != 0) { return cmp; }
    cmp = p7Comp.Compare(this.p7, other.p7);
    if (cmp != 0) { return cmp; }
    cmp = p8Comp.Compare(this.p8, other.p8);
    if (cmp != 0) { return cmp; }
    cmp = p9Comp.Compare(this.p9, other.p9);
    if (cmp != 0) { return cmp; }
    cmp = p10Comp.Compare(this.p10, other.p10);
    if (cmp != 0) { return cmp; }
    cmp = p11Comp.Compare(this.p11, other.p11);
    if (cmp != 0) { return cmp; }
    cmp = p12Comp.Compare(this.p12, other.p12);
    if (cmp != 0) { return cmp; }
    cmp = p13Comp.Compare(this.p13, other.p13);
    if (cmp != 0) { return cmp; }
    cmp = p14Comp.Compare(this.p14, other.p14);
    if (cmp != 0) { return cmp; }
    // All fourteen earlier fields tied, so the last field's result, possibly zero, is the whole
    // answer.
    cmp = p15Comp.Compare(this.p15, other.p15);
    return cmp;
  }
  /// <summary>
  /// Weighted sum of the fifteen field hashes, each taken from the same comparer that Equals uses,
  /// so equal tuples always produce equal hashes.
  /// </summary>
  public override int GetHashCode() {
    // The products and the sum wrap on overflow here instead of throwing an exception.
    unchecked {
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
        p13Equality.GetHashCode(this.p13) * 3371 +
        p14Equality.GetHashCode(this.p14) * 4049 +
        p15Equality.GetHashCode(this.p15) * 4861 ;
    }
  }
  /// <summary>
  /// Builds the combined column from fifteen columns that must line up row by row. Each argument is
  /// cast to the column type matching its type parameter, so a column of another element type fails
  /// with a cast exception. Returns null when any row count differs from the first column's;
  /// otherwise returns the column of tuples, with codes and distinct values set by whichever
  /// construction path runs.
  /// </summary>
  public static InMemoryColumn<
      Join_15<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14,P15>>
      constructColumn(
                      InMemoryColumnBase p_col1,
                      InMemoryColumnBase p_col2,
                      InMemoryColumnBase p_col3,
                      InMemoryColumnBase p_col4,
                      InMemoryColumnBase p_col5,
                      InMemoryColumnBase p_col6,
                      InMemoryColumnBase p_col7,
                      InMemoryColumnBase p_col8,
                      InMemoryColumnBase p_col9,
                      InMemoryColumnBase p_col10,
                      InMemoryColumnBase p_col11,
                      InMemoryColumnBase p_col12,
                      InMemoryColumnBase p_col13,
                      InMemoryColumnBase p_col14,
                      InMemoryColumnBase p_col15
                      ) {
    // Casting converts the untyped arguments so their xref arrays can be read as arrays of the
    // matching type parameter.
    InMemoryColumn<
        P1> col1
      = (InMemoryColumn<P1>) p_col1;
    InMemoryColumn<
        P2> col2
      = (InMemoryColumn<P2>) p_col2;
    InMemoryColumn<
        P3> col3
      = (InMemoryColumn<P3>) p_col3;
    InMemoryColumn<
        P4> col4
      = (InMemoryColumn<P4>) p_col4;
    InMemoryColumn<
        P5> col5
      = (InMemoryColumn<P5>) p_col5;
    InMemoryColumn<
        P6> col6
      = (InMemoryColumn<P6>) p_col6;
    InMemoryColumn<
        P7> col7
      = (InMemoryColumn<P7>) p_col7;
    InMemoryColumn<
        P8> col8
      = (InMemoryColumn<P8>) p_col8;
    InMemoryColumn<
        P9> col9
      = (InMemoryColumn<P9>) p_col9;
    InMemoryColumn<
        P10> col10
      = (InMemoryColumn<P10>) p_col10;
    InMemoryColumn<
        P11> col11
      = (InMemoryColumn<P11>) p_col11;
    InMemoryColumn<
        P12> col12
      = (InMemoryColumn<P12>) p_col12;
    InMemoryColumn<
        P13> col13
      = (InMemoryColumn<P13>) p_col13;
    InMemoryColumn<
        P14> col14
      = (InMemoryColumn<P14>) p_col14;
    InMemoryColumn<
        P15> col15
      = (InMemoryColumn<P15>) p_col15;
    // Every column is compared with the first; a single mismatch returns null before the output
    // column or any working array is allocated.
    if (col1.getRowCount() != col2.getRowCount()) { return null; }
    if (col1.getRowCount() != col3.getRowCount()) { return null; }
    if (col1.getRowCount() != col4.getRowCount()) { return null; }
    if (col1.getRowCount() != col5.getRowCount()) { return null; }
    if (col1.getRowCount() != col6.getRowCount()) { return null; }
    if (col1.getRowCount() != col7.getRowCount()) { return null; }
    if (col1.getRowCount() != col8.getRowCount()) { return null; }
    if (col1.getRowCount() != col9.getRowCount()) { return null; }
    if (col1.getRowCount() != col10.getRowCount()) { return null; }
    if (col1.getRowCount() != col11.getRowCount()) { return null; }
    if (col1.getRowCount() != col12.getRowCount()) { return null; }
    if (col1.getRowCount() != col13.getRowCount()) { return null; }
    if (col1.getRowCount() != col14.getRowCount()) { return null; }
    if (col1.getRowCount() != col15.getRowCount()) { return null; }
    // The result column; the fast path fills its xref and codes in bulk, while the fallback adds
    // tuples one at a time and compiles afterwards.
    InMemoryColumn<
        Join_15<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14,P15>>
      returnCol = new InMemoryColumn<
        Join_15<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14,P15>>();

    // A default tuple is created only so GetType can supply the runtime name of this closed
    // generic struct as the column's data type.
    Join_15<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14,P15> tup = default;
    returnCol.setDataType(tup.GetType().ToString());
    // Each xref array maps a column's per-row code to its actual value; every decoding step below
    // ends with a lookup in one of these.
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
    // Value counts drive three things below: the storage width used for a column's codes, the
    // radix of that column's digit in the packed key, and the code that marks a row as left out,
    // which is a code equal to the count.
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
    // Every width and packing variant is fetched up front for each column; the row loops then pick
    // one per column from its value count and isBitPacked flag, and only the chosen one is ever
    // indexed.
    byte[] compiledBytes1
      = col1.getCompiledValuedArraybyte();
    byte[] compiledBytes2
      = col2.getCompiledValuedArraybyte();
    byte[] compiledBytes3
      = col3.getCompiledValuedArraybyte();
    byte[] compiledBytes4
      = col4.getCompiledValuedArraybyte();
    byte[] compiledBytes5
      = col5.getCompiledValuedArraybyte();
    byte[] compiledBytes6
      = col6.getCompiledValuedArraybyte();
    byte[] compiledBytes7
      = col7.getCompiledValuedArraybyte();
    byte[] compiledBytes8
      = col8.getCompiledValuedArraybyte();
    byte[] compiledBytes9
      = col9.getCompiledValuedArraybyte();
    byte[] compiledBytes10
      = col10.getCompiledValuedArraybyte();
    byte[] compiledBytes11
      = col11.getCompiledValuedArraybyte();
    byte[] compiledBytes12
      = col12.getCompiledValuedArraybyte();
    byte[] compiledBytes13
      = col13.getCompiledValuedArraybyte();
    byte[] compiledBytes14
      = col14.getCompiledValuedArraybyte();
    byte[] compiledBytes15
      = col15.getCompiledValuedArraybyte();
    ushort[] compiledShort1
      = col1.getCompiledValuedArrayushort();
    ushort[] compiledShort2
      = col2.getCompiledValuedArrayushort();
    ushort[] compiledShort3
      = col3.getCompiledValuedArrayushort();
    ushort[] compiledShort4
      = col4.getCompiledValuedArrayushort();
    ushort[] compiledShort5
      = col5.getCompiledValuedArrayushort();
    ushort[] compiledShort6
      = col6.getCompiledValuedArrayushort();
    ushort[] compiledShort7
      = col7.getCompiledValuedArrayushort();
    ushort[] compiledShort8
      = col8.getCompiledValuedArrayushort();
    ushort[] compiledShort9
      = col9.getCompiledValuedArrayushort();
    ushort[] compiledShort10
      = col10.getCompiledValuedArrayushort();
    ushort[] compiledShort11
      = col11.getCompiledValuedArrayushort();
    ushort[] compiledShort12
      = col12.getCompiledValuedArrayushort();
    ushort[] compiledShort13
      = col13.getCompiledValuedArrayushort();
    ushort[] compiledShort14
      = col14.getCompiledValuedArrayushort();
    ushort[] compiledShort15
      = col15.getCompiledValuedArrayushort();
    int[] compiledInt1
      = col1.getCompiledValuedArrayint();
    int[] compiledInt2
      = col2.getCompiledValuedArrayint();
    int[] compiledInt3
      = col3.getCompiledValuedArrayint();
    int[] compiledInt4
      = col4.getCompiledValuedArrayint();
    int[] compiledInt5
      = col5.getCompiledValuedArrayint();
    int[] compiledInt6
      = col6.getCompiledValuedArrayint();
    int[] compiledInt7
      = col7.getCompiledValuedArrayint();
    int[] compiledInt8
      = col8.getCompiledValuedArrayint();
    int[] compiledInt9
      = col9.getCompiledValuedArrayint();
    int[] compiledInt10
      = col10.getCompiledValuedArrayint();
    int[] compiledInt11
      = col11.getCompiledValuedArrayint();
    int[] compiledInt12
      = col12.getCompiledValuedArrayint();
    int[] compiledInt13
      = col13.getCompiledValuedArrayint();
    int[] compiledInt14
      = col14.getCompiledValuedArrayint();
    int[] compiledInt15
      = col15.getCompiledValuedArrayint();
    // Bit-packed code holders, indexed per row like the plain arrays and read when the column
    // reports isBitPacked.
    byten compiledBytesN1
    = col1.getCompiledValuedArraybyten();
    byten compiledBytesN2
    = col2.getCompiledValuedArraybyten();
    byten compiledBytesN3
    = col3.getCompiledValuedArraybyten();
    byten compiledBytesN4
    = col4.getCompiledValuedArraybyten();
    byten compiledBytesN5
    = col5.getCompiledValuedArraybyten();
    byten compiledBytesN6
    = col6.getCompiledValuedArraybyten();
    byten compiledBytesN7
    = col7.getCompiledValuedArraybyten();
    byten compiledBytesN8
    = col8.getCompiledValuedArraybyten();
    byten compiledBytesN9
    = col9.getCompiledValuedArraybyten();
    byten compiledBytesN10
    = col10.getCompiledValuedArraybyten();
    byten compiledBytesN11
    = col11.getCompiledValuedArraybyten();
    byten compiledBytesN12
    = col12.getCompiledValuedArraybyten();
    byten compiledBytesN13
    = col13.getCompiledValuedArraybyten();
    byten compiledBytesN14
    = col14.getCompiledValuedArraybyten();
    byten compiledBytesN15
    = col15.getCompiledValuedArraybyten();
    ushortn compiledShortN1
      = col1.getCompiledValuedArrayushortn();
    ushortn compiledShortN2
      = col2.getCompiledValuedArrayushortn();
    ushortn compiledShortN3
      = col3.getCompiledValuedArrayushortn();
    ushortn compiledShortN4
      = col4.getCompiledValuedArrayushortn();
    ushortn compiledShortN5
      = col5.getCompiledValuedArrayushortn();
    ushortn compiledShortN6
      = col6.getCompiledValuedArrayushortn();
    ushortn compiledShortN7
      = col7.getCompiledValuedArrayushortn();
    ushortn compiledShortN8
      = col8.getCompiledValuedArrayushortn();
    ushortn compiledShortN9
      = col9.getCompiledValuedArrayushortn();
    ushortn compiledShortN10
      = col10.getCompiledValuedArrayushortn();
    ushortn compiledShortN11
      = col11.getCompiledValuedArrayushortn();
    ushortn compiledShortN12
      = col12.getCompiledValuedArrayushortn();
    ushortn compiledShortN13
      = col13.getCompiledValuedArrayushortn();
    ushortn compiledShortN14
      = col14.getCompiledValuedArrayushortn();
    ushortn compiledShortN15
      = col15.getCompiledValuedArrayushortn();
    intn compiledIntN1
      = col1.getCompiledValuedArrayintn();
    intn compiledIntN2
      = col2.getCompiledValuedArrayintn();
    intn compiledIntN3
      = col3.getCompiledValuedArrayintn();
    intn compiledIntN4
      = col4.getCompiledValuedArrayintn();
    intn compiledIntN5
      = col5.getCompiledValuedArrayintn();
    intn compiledIntN6
      = col6.getCompiledValuedArrayintn();
    intn compiledIntN7
      = col7.getCompiledValuedArrayintn();
    intn compiledIntN8
      = col8.getCompiledValuedArrayintn();
    intn compiledIntN9
      = col9.getCompiledValuedArrayintn();
    intn compiledIntN10
      = col10.getCompiledValuedArrayintn();
    intn compiledIntN11
      = col11.getCompiledValuedArrayintn();
    intn compiledIntN12
      = col12.getCompiledValuedArrayintn();
    intn compiledIntN13
      = col13.getCompiledValuedArrayintn();
    intn compiledIntN14
      = col14.getCompiledValuedArrayintn();
    intn compiledIntN15
      = col15.getCompiledValuedArrayintn();
    // Packing flags are read once here so the per-row loops only test local booleans.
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
    // The common row count, already checked equal across all fifteen columns.
    int rowCount = col1.getRowCount();
    //outputs and indexes
    int i1=0;
    // Codes and decoded values used only by the sequential fallback loop; the parallel loops
    // declare their own locals, so threads never share these.
    int val1, val2, val3, val4, val5, val6, val7, val8,
      val9, val10, val11, val12, val13, val14, val15;
    P1  temp1;
    P2  temp2;
    P3  temp3;
    P4  temp4;
    P5  temp5;
    P6  temp6;
    P7  temp7;
    P8  temp8;
    P9  temp9;
    P10 temp10;
    P11 temp11;
    P12 temp12;
    P13 temp13;
    P14 temp14;
    P15 temp15;
    // Running product of (1 + value count) in double precision; groupCardinality15 is the size of
    // the whole packed-key space and, as a double, can represent it even beyond the long range.
    // Example: first three columns with 2, 3 and 4 values give 3, 12 and 60.
    double groupCardinality1 = 1 + valCount1;
    double groupCardinality2 = groupCardinality1 * (1+valCount2);
    double groupCardinality3 = groupCardinality2 * (1+valCount3);
    double groupCardinality4 = groupCardinality3 * (1+valCount4);
    double groupCardinality5 = groupCardinality4 * (1+valCount5);
    double groupCardinality6 = groupCardinality5 * (1+valCount6);
    double groupCardinality7 = groupCardinality6 * (1+valCount7);
    double groupCardinality8 = groupCardinality7 * (1+valCount8);
    double groupCardinality9 = groupCardinality8 * (1+valCount9);
    double groupCardinality10 = groupCardinality9 * (1+valCount10);
    double groupCardinality11 = groupCardinality10 * (1+valCount11);
    double groupCardinality12 = groupCardinality11 * (1+valCount12);
    double groupCardinality13 = groupCardinality12 * (1+valCount13);
    double groupCardinality14 = groupCardinality13 * (1+valCount14);
    double groupCardinality15 = groupCardinality14 * (1+valCount15);
    // The same product as an exact long: the exclusive upper bound of valid packed keys, the size
    // basis of the bitmap, and the marker value for left-out rows in the sort variant. The first
    // factor is 1L, so every multiplication is carried out in long arithmetic.
    long groupCardinality = (1L+valCount1) * (1+valCount2) * (1+valCount3)
      * (1+valCount4) * (1+valCount5) * (1+valCount6) * (1+valCount7)
      * (1+valCount8) * (1+valCount9) * (1+valCount10) * (1+valCount11)
      * (1+valCount12) * (1+valCount13) * (1+valCount14) * (1+valCount15);
    // Each Parallel.For below splits its range into 32 chunks, independent of how many cores the
    // machine has.
    int parallel_chunks = 32;
    // Packing is used only when the key space is below 9e18, under the long maximum of about
    // 9.22e18, so every packed key and the marker value fit in a long.
    bool convertLongToTuple
      =  (groupCardinality15 < 9000000000000000000L) ;
    // Fast path: packed keys fit, there are more than 500,000 rows, and the global switch does not
    // disable fast construction.
    if (convertLongToTuple && rowCount > 500000 &&
        !CombinedColumnConstructor.disableFastConstruction) {
        // Number of distinct packed keys among the rows that are not left out; it becomes the new
        // column's value count.
        int uniqueValues = 0;
        // Filled by whichever variant runs below, then read by the per-row lookup that follows
        // both variants.
        DictionaryInt<long> lookupDict = null;
        Join_15<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,
          P11,P12,P13,P14,P15>[] outputXref
          = null;
        // Mixed-radix place values, built from the last column back: column 15 is the units digit,
        // and each earlier place value is the next one times (1 + the later column's value count).
        // Example with columns 13 to 15 holding 3, 4 and 5 values: radix15P is 1, radix14P is 6,
        // and radix13P is 6 * 5 = 30.
        long radix15P=1L;
        long radix14P = radix15P * (1 + col15.getValueCount());
        long radix13P = radix14P * (1 + col14.getValueCount());
        long radix12P = radix13P * (1 + col13.getValueCount());
        long radix11P = radix12P * (1 + col12.getValueCount());
        long radix10P = radix11P * (1 + col11.getValueCount());
        long radix9P = radix10P * (1 + col10.getValueCount());
        long radix8P = radix9P * (1 + col9.getValueCount());
        long radix7P = radix8P * (1 + col8.getValueCount());
        long radix6P = radix7P * (1 + col7.getValueCount());
        long radix5P = radix6P * (1 + col6.getValueCount());
        long radix4P = radix5P * (1 + col5.getValueCount());
        long radix3P = radix4P * (1 + col4.getValueCount());
        long radix2P = radix3P * (1 + col3.getValueCount());
        // Column 1 is the top digit, so its own count is never a factor of a place value; it only
        // bounds the key space through groupCardinality.
        long radix1P = radix2P * (1 + col2.getValueCount());
        // Bitmap variant: taken when the key space is below the configured cutoff and under 64
        // times the row count. The bitmap then needs about groupCardinality / 8 bytes, less than
        // the 8 bytes per row that the sort variant's long array takes.
        if (groupCardinality < InMemoryDatabase.JOIN_BITMAP_CUTOFF &&
            groupCardinality >> 6 < rowCount) {
          // Timers only measure and print each phase; they have no effect on the result.
          Timer t = new Timer("Bitmap");
          t.start();
          // One bit per possible packed key, 32 keys per int: key k lives in word k >> 5 at bit k
          // & 31. The largest key, groupCardinality - 1, falls inside the first (groupCardinality
          // >> 5) + 1 words, and one more word is allocated. Example: groupCardinality 100 gives 5
          // words, and key 99 is word 3, bit 3.
          int[] uniqueValueBitmap
            = new int[(groupCardinality >> 5)+2];
          long range=0L;
          // Each chunk marks the keys of its own rows; different chunks can write the same word,
          // so bits are set with compare-and-swap.
          Parallel.For(0, parallel_chunks,
                       ParallelHelper.getParallelOptions(),
                       k => {
                         // Chunk bounds are computed in long so rowCount * (k + 1) cannot overflow
                         // int. For 1,000,000 rows, chunk 0 covers rows 0 to 31,249 and chunk 31
                         // ends exactly at rowCount, so the chunks cover every row once.
                         int b1 = (int)(((long)rowCount)*k/parallel_chunks);
                         int e1 = (int)(((long)rowCount)*(k+1)/parallel_chunks);
                         if (k == parallel_chunks) { e1 = rowCount; }
                         long vt;
                         var wait = new SpinWait();
                         int localValue=0;
                         int newValue=0;
                         int v1, v2, v3, v4, v5, v6, v7, v8,
                         v9, v10, v11, v12, v13, v14, v15;

                         // For each row: read every column's code at the width its value count
                         // implies, pack the codes into a key, then set the key's bit unless the
                         // row is left out.
                         for (int j = b1; j < e1; j++) {
                           // Codes of a column with fewer than 255 values are read as bytes, fewer
                           // than 65535 as ushorts, otherwise as ints; the same three-way choice
                           // repeats for every column in each of the row loops in this method.
                           if (valCount1 < 255) {
                             v1 = isBitPacked1 ?
                               compiledBytesN1[j] : compiledBytes1[j];
                           } else if (valCount1 < 65535) {
                             v1 = isBitPacked1 ?
                               compiledShortN1[j] : compiledShort1[j];
                           } else {
                             v1 = isBitPacked1 ?
                               compiledIntN1[j] : compiledInt1[j];
                           }
                           if (valCount2 < 255) {
                             v2 = isBitPacked2 ?
                               compiledBytesN2[j] : compiledBytes2[j];
                           } else if (valCount2 < 65535) {
                             v2 = isBitPacked2 ?
                               compiledShortN2[j] : compiledShort2[j];
                           } else {
                             v2 = isBitPacked2 ?
                               compiledIntN2[j] : compiledInt2[j];
                           }
                           if (valCount3 < 255) {
                             v3 = isBitPacked3 ?
                               compiledBytesN3[j] : compiledBytes3[j];
                           } else if (valCount3 < 65535) {
                             v3 = isBitPacked3 ?
                               compiledShortN3[j] : compiledShort3[j];
                           } else {
                             v3 = isBitPacked3 ?
                               compiledIntN3[j] : compiledInt3[j];
                           }
                           if (valCount4 < 255) {
                             v4 = isBitPacked4 ?
                               compiledBytesN4[j] : compiledBytes4[j];
                           } else if (valCount4 < 65535) {
                             v4 = isBitPacked4 ?
                               compiledShortN4[j] : compiledShort4[j];
                           } else {
                             v4 = isBitPacked4 ?
                               compiledIntN4[j] : compiledInt4[j];
                           }
                           if (valCount5 < 255) {
                             v5 = isBitPacked5 ?
                               compiledBytesN5[j] : compiledBytes5[j];
                           } else if (valCount5 < 65535) {
                             v5 = isBitPacked5 ?
                               compiledShortN5[j] : compiledShort5[j];
                           } else {
                             v5 = isBitPacked5 ?
                               compiledIntN5[j] : compiledInt5[j];
                           }
                           if (valCount6 < 255) {
                             v6 = isBitPacked6 ?
                               compiledBytesN6[j] : compiledBytes6[j];
                           } else if (valCount6 < 65535) {
                             v6 = isBitPacked6 ?
                               compiledShortN6[j] : compiledShort6[j];
                           } else {
                             v6 = isBitPacked6 ?
                               compiledIntN6[j] : compiledInt6[j];
                           }
                           if (valCount7 < 255) {
                             v7 = isBitPacked7 ?
                               compiledBytesN7[j] : compiledBytes7[j];
                           } else if (valCount7 < 65535) {
                             v7 = isBitPacked7 ?
                               compiledShortN7[j] : compiledShort7[j];
                           } else {
                             v7 = isBitPacked7 ?
                               compiledIntN7[j] : compiledInt7[j];
                           }
                           if (valCount8 < 255) {
                             v8 = isBitPacked8 ?
                               compiledBytesN8[j] : compiledBytes8[j];
                           } else if (valCount8 < 65535) {
                             v8 = isBitPacked8 ?
                               compiledShortN8[j] : compiledShort8[j];
                           } else {
                             v8 = isBitPacked8 ?
                               compiledIntN8[j] : compiledInt8[j];
                           }
                           if (valCount9 < 255) {
                             v9 = isBitPacked9 ?
                               compiledBytesN9[j] : compiledBytes9[j];
                           } else if (valCount9 < 65535) {
                             v9 = isBitPacked9 ?
                               compiledShortN9[j] : compiledShort9[j];
                           } else {
                             v9 = isBitPacked9 ?
                               compiledIntN9[j] : compiledInt9[j];
                           }
                           if (valCount10 < 255) {
                             v10 = isBitPacked10 ?
                               compiledBytesN10[j] : compiledBytes10[j];
                           } else if (valCount10 < 65535) {
                             v10 = isBitPacked10 ?
                               compiledShortN10[j] : compiledShort10[j];
                           } else {
                             v10 = isBitPacked10 ?
                               compiledIntN10[j] : compiledInt10[j];
                           }
                           if (valCount11 < 255) {
                             v11 = isBitPacked11 ?
                               compiledBytesN11[j] : compiledBytes11[j];
                           } else if (valCount11 < 65535) {
                             v11 = isBitPacked11 ?
                               compiledShortN11[j] : compiledShort11[j];
                           } else {
                             v11 = isBitPacked11 ?
                               compiledIntN11[j] : compiledInt11[j];
                           }
                           if (valCount12 < 255) {
                             v12 = isBitPacked12 ?
                               compiledBytesN12[j] : compiledBytes12[j];
                           } else if (valCount12 < 65535) {
                             v12 = isBitPacked12 ?
                               compiledShortN12[j] : compiledShort12[j];
                           } else {
                             v12 = isBitPacked12 ?
                               compiledIntN12[j] : compiledInt12[j];
                           }
                           if (valCount13 < 255) {
                             v13 = isBitPacked13 ?
                               compiledBytesN13[j] : compiledBytes13[j];
                           } else if (valCount13 < 65535) {
                             v13 = isBitPacked13 ?
                               compiledShortN13[j] : compiledShort13[j];
                           } else {
                             v13 = isBitPacked13 ?
                               compiledIntN13[j] : compiledInt13[j];
                           }
                           if (valCount14 < 255) {
                             v14 = isBitPacked14 ?
                               compiledBytesN14[j] : compiledBytes14[j];
                           } else if (valCount14 < 65535) {
                             v14 = isBitPacked14 ?
                               compiledShortN14[j] : compiledShort14[j];
                           } else {
                             v14 = isBitPacked14 ?
                               compiledIntN14[j] : compiledInt14[j];
                           }
                           // Column 15's code becomes the units digit of the key.
                           if (valCount15 < 255) {
                             v15 = isBitPacked15 ?
                               compiledBytesN15[j] : compiledBytes15[j];
                           } else if (valCount15 < 65535) {
                             v15 = isBitPacked15 ?
                               compiledShortN15[j] : compiledShort15[j];
                           } else {
                             v15 = isBitPacked15 ?
                               compiledIntN15[j] : compiledInt15[j];
                           }
                           // Packs the fifteen codes into one long. With the example place values
                           // 30, 6 and 1 for columns 13 to 15, codes 2, 3 and 4 add 60 + 18 + 4 =
                           // 82 to the higher columns' terms.
                           vt = (radix1P*v1 + radix2P*v2 + radix3P*v3 + radix4P*v4 + radix5P*v5 + radix6P*v6 + radix7P*v7 + radix8P*v8 + radix9P*v9 + radix10P*v10 + radix11P*v11 + radix12P*v12 + radix13P*v13 + radix14P*v14 + v15);
                           // A code equal to its column's value count leaves the whole row out of
                           // the distinct set; the key computed above is then simply not marked.
                           if ((v1==valCount1)||(v2==valCount2)||(v3==valCount3)||(v4==valCount4)||(v5==valCount5)||(v6==valCount6)||(v7==valCount7)||(v8==valCount8)||(v9==valCount9)||(v10==valCount10)||(v11==valCount11)||(v12==valCount12)||(v13==valCount13)||(v14==valCount14)||(v15==valCount15)) {
                           } else {
                             //concurrent bit mask
                             localValue
                               = uniqueValueBitmap[vt>>5];
                             // Word and bit for key vt: for vt = 82 the word is 82 >> 5 = 2 and
                             // the bit is 82 & 31 = 18.
                             newValue
                               = localValue
                               | (1<<((int)vt & 31));
                             // The word is replaced only if no other thread changed it since it
                             // was read; a mismatch means another chunk set a bit in the same
                             // word, so the retry loop rereads it and ORs the bit in again.
                             if (Interlocked
                                 .CompareExchange(ref
                                                  uniqueValueBitmap[vt>>5],
                                                  newValue,
                                                  localValue)
                                 != localValue) {
                               // SpinWait backs off between retries, and the loop ends only once a
                               // compare-and-swap succeeds, so no concurrently set bit is lost.
                               // Setting a bit that is already on changes nothing, which is how
                               // duplicate keys collapse to one.
                               do {
                                 wait.SpinOnce();
                                 localValue
                                   = uniqueValueBitmap[vt>>5];
                                 newValue
                                   = localValue
                                   | (1
                                      << ((int)vt
                                          & 31));
                               } while (Interlocked
                                        .CompareExchange(ref
                                                         uniqueValueBitmap[vt>>5],
                                                         newValue,
                                                         localValue)
                                        != localValue);
                             }
                           }
                         }
                       });
          t.stop();
          t.displayTimings();
          Timer t2 = new Timer("Bit Counter");
          t2.start();
          // The number of set bits is taken as the count of distinct keys; the check after both
          // variants requires the dictionary to end with exactly that many entries.
          uniqueValues
            = BitCounter.CountBitsParallel(uniqueValueBitmap);
          t2.stop();
          t2.displayTimings();
          { Timer t4 = new Timer("xref");
            t4.start();
          // Maps each packed key to the index of its tuple, created with the expected number of
          // distinct keys.
          lookupDict = new DictionaryInt<long>(uniqueValues);
          // One slot more than the distinct count: the extra slot at index uniqueValues is never
          // written, stays a default tuple, and is what left-out rows point to.
          outputXref = new
            Join_15<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14,P15>
            [uniqueValues+1];
          // this code goes through all the potential cells in the space
          // and puts them in an list if they are really there.

          int[] idLookup = new int[32];
          int intPair;
          int intValue;
          int intIndex;
          Join_15<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14,P15>
            outputXrefElement
            = new Join_15<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,
                          P11,P12,P13,P14,P15>();

          // idLookup[k] holds the single-bit mask 1 << k; the mask for bit 31 is a negative int,
          // which still tests correctly with &.
          for (int k = 0; k < 32; k++) { idLookup[k] = 1 << k; }
          intPair = 0;
          intValue = 0;
          intIndex = 0;
          outputXrefElement
            = new Join_15<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,
                          P11,P12,P13,P14,P15>();
          // Walks the bitmap in ascending word and bit order, so tuples come out in ascending
          // packed-key order. Because every digit is below its radix, that order is by column 1
          // code first, then column 2, and so on.
          for (int k1 = 0; k1 < uniqueValueBitmap.Length; k1++) {
            if (uniqueValueBitmap[k1] !=0) {
              intValue  = uniqueValueBitmap[k1];
              // groupIndex starts as the key of bit 0 in this word and advances with each bit
              // tested, so it always equals the key of the bit being examined.
              long groupIndex = ((long)k1) << 5;
              intPair = 0;
              while (intPair < 32) {
                // range is reset from groupIndex for every bit, because the decoding steps below
                // consume it.
                range = groupIndex;
                if ((intValue & idLookup[intPair]) != 0) {
                  // Decoding divides by each place value from the highest down, keeping the
                  // remainder for the next column. With place values 30, 6 and 1, key 82 gives 82
                  // / 30 = 2 remainder 22, then 22 / 6 = 3 remainder 4, and 4 is the column 15
                  // code, recovering 2, 3 and 4.
                  int id1 = (int)(range/radix1P);
                  range -= id1 * radix1P;
                  outputXrefElement.p1
                    = xref1[id1];
                  int id2 = (int)(range/radix2P);
                  range -= id2 * radix2P;
                  outputXrefElement.p2
                    = xref2[id2];
                  int id3 = (int)(range/radix3P);
                  range -= id3 * radix3P;
                  outputXrefElement.p3
                    = xref3[id3];
                  int id4 = (int)(range/radix4P);
                  range -= id4 * radix4P;
                  outputXrefElement.p4
                    = xref4[id4];
                  int id5 = (int)(range/radix5P);
                  range -= id5 * radix5P;
                  outputXrefElement.p5
                    = xref5[id5];
                  int id6 = (int)(range/radix6P);
                  range -= id6 * radix6P;
                  outputXrefElement.p6
                    = xref6[id6];
                  int id7 = (int)(range/radix7P);
                  range -= id7 * radix7P;
                  outputXrefElement.p7
                    = xref7[id7];
                  int id8 = (int)(range/radix8P);
                  range -= id8 * radix8P;
                  outputXrefElement.p8
                    = xref8[id8];
                  int id9 = (int)(range/radix9P);
                  range -= id9 * radix9P;
                  outputXrefElement.p9
                    = xref9[id9];
                  int id10 = (int)(range/radix10P);
                  range -= id10 * radix10P;
                  outputXrefElement.p10
                    = xref10[id10];
                  int id11 = (int)(range/radix11P);
                  range -= id11 * radix11P;
                  outputXrefElement.p11
                    = xref11[id11];
                  int id12 = (int)(range/radix12P);
                  range -= id12 * radix12P;
                  outputXrefElement.p12
                    = xref12[id12];
                  int id13 = (int)(range/radix13P);
                  range -= id13 * radix13P;
                  outputXrefElement.p13
                    = xref13[id13];
                  int id14 = (int)(range/radix14P);
                  range -= id14 * radix14P;
                  outputXrefElement.p14
                    = xref14[id14];
                  // What remains after the column 14 step is the units digit, which is column 15's
                  // code, so no division is needed.
                  int id15 = (int)(range);
                  outputXrefElement.p15
                    = xref15[id15];
                  // Storing the struct copies it, so reusing outputXrefElement for the next key
                  // leaves stored entries unchanged.
                  outputXref[intIndex]
                    = outputXrefElement;
                  bool flag;
                  // The packed key is inserted into the dictionary in the same order tuples are
                  // stored, and the index returned for it must equal the tuple's position;
                  // otherwise an exception is thrown, which keeps dictionary lookups and
                  // outputXref aligned.
                  int dictIndex = lookupDict.GetOrAddValueRef(groupIndex,  out flag);
                  if (intIndex != dictIndex) {
                    throw new System.Exception
                      ("outputCount Different");
                  }
                  // Advances only for set bits, so intIndex counts the tuples stored so far.
                  intIndex++;
                }
                // Moves to the next bit of the word whether or not this one was set, keeping
                // groupIndex in step.
                intPair++;
                groupIndex++;
              }
            }
          }
          t4.stop();
          t4.displayTimings();
        }
        } else {
          // Sort variant, for key spaces the bitmap is not used for: every row's key is written to
          // a long array, the array is sorted, and the distinct values are read off in order.
          Timer t = new Timer("Array Setup");
          t.start();
          // One key per row, 8 bytes each; this array is what the bitmap variant's size test is
          // weighed against.
          long[] workLong = new long[rowCount];
          Parallel.For(0,
                       parallel_chunks,
                       ParallelHelper.getParallelOptions(),
                       k => {
                         // Same long-arithmetic chunk bounds as the bitmap pass, so each row is
                         // written by exactly one chunk and no locking is needed.
                         int b1 = (int)(((long)rowCount)*k/parallel_chunks);
                         int e1 = (int)(((long)rowCount)*(k+1)/parallel_chunks);
                         if (k == parallel_chunks) { e1 = rowCount; }
                         int val1, val2, val3, val4, val5, val6, val7, val8,
                         val9, val10, val11, val12, val13, val14, val15;
                         for (int j = b1; j < e1; j++) {
                           if (valCount1 < 255) {
                             val1 =
                               isBitPacked1 ?
                               compiledBytesN1[j] : compiledBytes1[j];
                           } else if (valCount1 < 65535) {
                             val1 =
                               isBitPacked1 ?
                               compiledShortN1[j] : compiledShort1[j];
                           } else {
                             val1 =
                               isBitPacked1 ?
                               compiledIntN1[j] : compiledInt1[j];
                           }
                           if (valCount2 < 255) {
                             val2 =
                               isBitPacked2 ?
                               compiledBytesN2[j] : compiledBytes2[j];
                           } else if (valCount2 < 65535) {
                             val2 =
                               isBitPacked2 ?
                               compiledShortN2[j] : compiledShort2[j];
                           } else {
                             val2 =
                               isBitPacked2 ?
                               compiledIntN2[j] : compiledInt2[j];
                           }
                           if (valCount3 < 255) {
                             val3 =
                               isBitPacked3 ?
                               compiledBytesN3[j] : compiledBytes3[j];
                           } else if (valCount3 < 65535) {
                             val3 =
                               isBitPacked3 ?
                               compiledShortN3[j] : compiledShort3[j];
                           } else {
                             val3 =
                               isBitPacked3 ?
                               compiledIntN3[j] : compiledInt3[j];
                           }
                           if (valCount4 < 255) {
                             val4 =
                               isBitPacked4 ?
                               compiledBytesN4[j] : compiledBytes4[j];
                           } else if (valCount4 < 65535) {
                             val4 =
                               isBitPacked4 ?
                               compiledShortN4[j] : compiledShort4[j];
                           } else {
                             val4 =
                               isBitPacked4 ?
                               compiledIntN4[j] : compiledInt4[j];
                           }
                           if (valCount5 < 255) {
                             val5 =
                               isBitPacked5 ?
                               compiledBytesN5[j] : compiledBytes5[j];
                           } else if (valCount5 < 65535) {
                             val5 =
                               isBitPacked5 ?
                               compiledShortN5[j] : compiledShort5[j];
                           } else {
                             val5 =
                               isBitPacked5 ?
                               compiledIntN5[j] : compiledInt5[j];
                           }
                           if (valCount6 < 255) {
                             val6 =
                               isBitPacked6 ?
                               compiledBytesN6[j] : compiledBytes6[j];
                           } else if (valCount6 < 65535) {
                             val6 =
                               isBitPacked6 ?
                               compiledShortN6[j] : compiledShort6[j];
                           } else {
                             val6 =
                               isBitPacked6 ?
                               compiledIntN6[j] : compiledInt6[j];
                           }
                           if (valCount7 < 255) {
                             val7 =
                               isBitPacked7 ?
                               compiledBytesN7[j] : compiledBytes7[j];
                           } else if (valCount7 < 65535) {
                             val7 =
                               isBitPacked7 ?
                               compiledShortN7[j] : compiledShort7[j];
                           } else {
                             val7 =
                               isBitPacked7 ?
                               compiledIntN7[j] : compiledInt7[j];
                           }
                           if (valCount8 < 255) {
                             val8 =
                               isBitPacked8 ?
                               compiledBytesN8[j] : compiledBytes8[j];
                           } else if (valCount8 < 65535) {
                             val8 =
                               isBitPacked8 ?
                               compiledShortN8[j] : compiledShort8[j];
                           } else {
                             val8 =
                               isBitPacked8 ?
                               compiledIntN8[j] : compiledInt8[j];
                           }
                           if (valCount9 < 255) {
                             val9 =
                               isBitPacked9 ?
                               compiledBytesN9[j] : compiledBytes9[j];
                           } else if (valCount9 < 65535) {
                             val9 =
                               isBitPacked9 ?
                               compiledShortN9[j] : compiledShort9[j];
                           } else {
                             val9 =
                               isBitPacked9 ?
                               compiledIntN9[j] : compiledInt9[j];
                           }
                           if (valCount10 < 255) {
                             val10 =
                               isBitPacked10 ?
                               compiledBytesN10[j] : compiledBytes10[j];
                           } else if (valCount10 < 65535) {
                             val10 =
                               isBitPacked10 ?
                               compiledShortN10[j] : compiledShort10[j];
                           } else {
                             val10 =
                               isBitPacked10 ?
                               compiledIntN10[j] : compiledInt10[j];
                           }
                           if (valCount11 < 255) {
                             val11 =
                               isBitPacked11 ?
                               compiledBytesN11[j] : compiledBytes11[j];
                           } else if (valCount11 < 65535) {
                             val11 =
                               isBitPacked11 ?
                               compiledShortN11[j] : compiledShort11[j];
                           } else {
                             val11 =
                               isBitPacked11 ?
                               compiledIntN11[j] : compiledInt11[j];
                           }
                           if (valCount12 < 255) {
                             val12 =
                               isBitPacked12 ?
                               compiledBytesN12[j] : compiledBytes12[j];
                           } else if (valCount12 < 65535) {
                             val12 =
                               isBitPacked12 ?
                               compiledShortN12[j] : compiledShort12[j];
                           } else {
                             val12 =
                               isBitPacked12 ?
                               compiledIntN12[j] : compiledInt12[j];
                           }
                           if (valCount13 < 255) {
                             val13 =
                               isBitPacked13 ?
                               compiledBytesN13[j] : compiledBytes13[j];
                           } else if (valCount13 < 65535) {
                             val13 =
                               isBitPacked13 ?
                               compiledShortN13[j] : compiledShort13[j];
                           } else {
                             val13 =
                               isBitPacked13 ?
                               compiledIntN13[j] : compiledInt13[j];
                           }
                           if (valCount14 < 255) {
                             val14 =
                               isBitPacked14 ?
                               compiledBytesN14[j] : compiledBytes14[j];
                           } else if (valCount14 < 65535) {
                             val14 =
                               isBitPacked14 ?
                               compiledShortN14[j] : compiledShort14[j];
                           } else {
                             val14 =
                               isBitPacked14 ?
                               compiledIntN14[j] : compiledInt14[j];
                           }
                           if (valCount15 < 255) {
                             val15 =
                               isBitPacked15 ?
                               compiledBytesN15[j] : compiledBytes15[j];
                           } else if (valCount15 < 65535) {
                             val15 =
                               isBitPacked15 ?
                               compiledShortN15[j] : compiledShort15[j];
                           } else {
                             val15 =
                               isBitPacked15 ?
                               compiledIntN15[j] : compiledInt15[j];
                           }
                           // Same left-out test as the bitmap variant, applied per row before the
                           // key is stored.
                           if ((val1==valCount1)||(val2==valCount2)||(val3==valCount3)||(val4==valCount4)||(val5==valCount5)||(val6==valCount6)||(val7==valCount7)||(val8==valCount8)||(val9==valCount9)||(val10==valCount10)||(val11==valCount11)||(val12==valCount12)||(val13==valCount13)||(val14==valCount14)||(val15==valCount15)) {
                             // Left-out rows get groupCardinality, one above the largest valid
                             // key, so after sorting they all gather at the end, where the scan
                             // can drop them.
                             workLong[j] = groupCardinality;
                           } else {
                             // Same packing as the bitmap variant; the largest possible result is
                             // groupCardinality - 1.
                             workLong[j] =
                               radix1P*val1 +
                               radix2P*val2 +
                               radix3P*val3 +
                               radix4P*val4 +
                               radix5P*val5 +
                               radix6P*val6 +
                               radix7P*val7 +
                               radix8P*val8 +
                               radix9P*val9 +
                               radix10P*val10 +
                               radix11P*val11 +
                               radix12P*val12 +
                               radix13P*val13 +
                               radix14P*val14 +
                               val15;
                           }
                         }
                       });
          t.stop();
          t.displayTimings();

          Timer t2 = new Timer("Sort");
          t2.start();
          // Sorts in place across threads, which puts equal keys next to each other.
          PQuickSort.QuicksortParallel(workLong);
          t2.stop();
          t2.displayTimings();

          // The row count is above 500,000 on this path, so index 0 always exists.
          long pre_val = workLong[0];
          long long_val = 0L;
          // Skip any values higher than groupCardinality
          // we have no space to write them to

          System.Collections.Generic.List<long> outputList
            = new System.Collections.Generic.List<long>();
          // The first value starts the distinct list unless it is already the marker, which after
          // sorting means every row was left out; uniqueValues then stays 0.
          if (pre_val != groupCardinality) {
            uniqueValues = 1;
            outputList.Add(pre_val);
          }
          // Adds each value that differs from the one before it; the marker, if present, is added
          // and counted once as the final entry.
          for (i1 = 1; i1 < rowCount; i1++) {
            long_val = workLong[i1];
            if (pre_val != long_val) {
              outputList.Add(long_val);
              uniqueValues++;
            }
            pre_val = long_val;
          }
          // Removes the marker from the count. Example: sorted keys 3, 3, 7, M, M, with M the
          // marker, give the list 3, 7, M and a count of 3, reduced to 2; M stays in the list, but
          // every later loop stops at uniqueValues.
          if (pre_val == groupCardinality && uniqueValues >0) {
            uniqueValues--;
          }
          {
            Timer t4 = new Timer("xref");
            t4.start();
          // Created with the final distinct count, after the marker has been taken out of it.
          lookupDict = new DictionaryInt<long>(uniqueValues);
          // Again one slot more than the distinct count, left as a default tuple for left-out
          // rows.
          outputXref
            = new Join_15<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14,P15>
            [uniqueValues+1];
          // Two independent tasks run at the same time: one decodes keys into tuples, the other
          // fills the dictionary. Both only read outputList, which is no longer modified at this
          // point.
          Parallel.Invoke(
                          () => {
                            Parallel.For(0,
                                         parallel_chunks,
                                         ParallelHelper.getParallelOptions(),
                                         k => {
                                           // These chunks split the distinct keys rather than the
                                           // rows, with the same long arithmetic for the bounds.
                                           int b1 = (int)(((long)uniqueValues)*k/parallel_chunks);
                                           int e1 = (int)(((long)uniqueValues)*(k+1)/parallel_chunks);
                                           if (k == parallel_chunks) { e1 = uniqueValues; }
                                           // Each chunk has its own working tuple, so chunks never
                                           // write the same instance; storing it into outputXref
                                           // copies it.
                                           Join_15<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14,P15>
                                           localXref
                                             = new Join_15<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14,P15>();
                                           int id1,id2,id3,id4,id5,id6,id7,id8,
                                           id9,id10,id11,id12,id13,id14,id15;
                                           for (int j = b1; j < e1; j++) {
                                             long local = outputList[j];
                                             // Same divide-and-keep-remainder decoding as the
                                             // bitmap variant, using a fresh temporary for each
                                             // step instead of one reused variable.
                                             id1 = (int)(local/radix1P);
                                             long temp = local - id1 * radix1P;
                                             localXref.p1
                                               = xref1[id1];
                                             id2 = (int)(temp/radix2P);
                                             long temp1 = temp - id2 * radix2P;
                                             localXref.p2
                                               = xref2[id2];
                                             id3 = (int)(temp1/radix3P);
                                             long temp2 = temp1 - id3 * radix3P;
                                             localXref.p3
                                               = xref3[id3];
                                             id4 = (int)(temp2/radix4P);
                                             long temp3 = temp2 - id4 * radix4P;
                                             localXref.p4
                                               = xref4[id4];
                                             id5 = (int)(temp3/radix5P);
                                             long temp4 = temp3 - id5 * radix5P;
                                             localXref.p5
                                               = xref5[id5];
                                             id6 = (int)(temp4/radix6P);
                                             long temp5 = temp4 - id6 * radix6P;
                                             localXref.p6
                                               = xref6[id6];
                                             id7 = (int)(temp5/radix7P);
                                             long temp6 = temp5 - id7 * radix7P;
                                             localXref.p7
                                               = xref7[id7];
                                             id8 = (int)(temp6/radix8P);
                                             long temp7 = temp6 - id8 * radix8P;
                                             localXref.p8
                                               = xref8[id8];
                                             id9 = (int)(temp7/radix9P);
                                             long temp8 = temp7 - id9 * radix9P;
                                             localXref.p9
                                               = xref9[id9];
                                             id10 = (int)(temp8/radix10P);
                                             long temp9 = temp8 - id10 * radix10P;
                                             localXref.p10
                                               = xref10[id10];
                                             id11 = (int)(temp9/radix11P);
                                             long temp10 = temp9 - id11 * radix11P;
                                             localXref.p11
                                               = xref11[id11];
                                             id12 = (int)(temp10/radix12P);
                                             long temp11 = temp10 - id12*radix12P;
                                             localXref.p12
                                               = xref12[id12];
                                             id13 = (int)(temp11/radix13P);
                                             long temp12 = temp11 - id13 * radix13P;
                                             localXref.p13
                                               = xref13[id13];
                                             id14 = (int)(temp12/radix14P);
                                             long temp13 = temp12 - id14 * radix14P;
                                             localXref.p14
                                               = xref14[id14];
                                             // The last remainder is column 15's code.
                                             id15 = (int)(temp13);
                                             localXref.p15
                                               = xref15[id15];
                                             // Entry j is the tuple of the j-th smallest key, so
                                             // outputXref is in ascending key order, as in the
                                             // bitmap variant.
                                             outputXref[j] = localXref;
                                           }
                                         });
                          },
                          () => {
                            // Keys are inserted one by one in ascending order, the same order
                            // outputXref uses; the bitmap variant's check shows the dictionary is
                            // expected to hand out indices in insertion order. This task is
                            // sequential, so the insertion order is exactly the list order.
                            for (int j = 0; j < uniqueValues; j++) {
                              bool flag;
                              lookupDict.GetOrAddValueRef(outputList[j], out flag);
                            }
                          });
          t4.stop();
          t4.displayTimings();
          }
        }
        // Either variant must end with one dictionary entry per distinct key; otherwise
        // construction stops with an exception before any codes are produced.
        if (lookupDict.Count != uniqueValues) {
          throw new System.Exception
            ("Combined Column, uniqueness miscount exception");
        }
      // From here both variants share the same per-row lookup.
      Timer t3 = new Timer("Lookup");
      t3.start();
      // One code per row plus a final slot, which is set to uniqueValues after the loop.
      int[] outputInt = new int[rowCount+1];
      // Recomputes each row's packed key and maps it through the dictionary to its tuple index;
      // chunks write disjoint slots of outputInt.
      Parallel.For(0,
                   parallel_chunks,
                   ParallelHelper.getParallelOptions(),
                   k => {
                     // Same 32-way split of the rows as the earlier passes.
                     int b1 = (int)(((long)rowCount)*k/parallel_chunks);
                     int e1 = (int)(((long)rowCount)*(k+1)/parallel_chunks);
                     if (k == parallel_chunks) { e1 = rowCount; }
                     int val1, val2, val3, val4, val5, val6, val7, val8,
                     val9, val10, val11, val12, val13, val14, val15;
                     long long_val;
                     for (int j1 = b1; j1 < e1; j1++) {
                       if (valCount1 < 255) {
                         val1
                           = isBitPacked1 ?
                           compiledBytesN1[j1] : compiledBytes1[j1];
                       } else if (valCount1 < 65535) {
                         val1
                           = isBitPacked1 ?
                           compiledShortN1[j1] : compiledShort1[j1];
                       } else {
                         val1
                           = isBitPacked1 ?
                           compiledIntN1[j1] : compiledInt1[j1];
                       }
                       if (valCount2 < 255) {
                         val2
                           = isBitPacked2 ?
                           compiledBytesN2[j1] : compiledBytes2[j1];
                       } else if (valCount2 < 65535) {
                         val2
                           = isBitPacked2 ?
                           compiledShortN2[j1] : compiledShort2[j1];
                       } else {
                         val2
                           = isBitPacked2 ?
                           compiledIntN2[j1] : compiledInt2[j1];
                       }
                       if (valCount3 < 255) {
                         val3
                           = isBitPacked3 ?
                           compiledBytesN3[j1] : compiledBytes3[j1];
                       } else if (valCount3 < 65535) {
                         val3
                           = isBitPacked3 ?
                           compiledShortN3[j1] : compiledShort3[j1];
                       } else {
                         val3
                           = isBitPacked3 ?
                           compiledIntN3[j1] : compiledInt3[j1];
                       }
                       if (valCount4 < 255) {
                         val4
                           = isBitPacked4 ?
                           compiledBytesN4[j1] : compiledBytes4[j1];
                       } else if (valCount4 < 65535) {
                         val4
                           = isBitPacked4 ?
                           compiledShortN4[j1] : compiledShort4[j1];
                       } else {
                         val4
                           = isBitPacked4 ?
                           compiledIntN4[j1] : compiledInt4[j1];
                       }
                       if (valCount5 < 255) {
                         val5
                           = isBitPacked5 ?
                           compiledBytesN5[j1] : compiledBytes5[j1];
                       } else if (valCount5 < 65535) {
                         val5
                           = isBitPacked5 ?
                           compiledShortN5[j1] : compiledShort5[j1];
                       } else {
                         val5
                           = isBitPacked5 ?
                           compiledIntN5[j1] : compiledInt5[j1];
                       }
                       if (valCount6 < 255) {
                         val6
                           = isBitPacked6 ?
                           compiledBytesN6[j1] : compiledBytes6[j1];
                       } else if (valCount6 < 65535) {
                         val6
                           = isBitPacked6 ?
                           compiledShortN6[j1] : compiledShort6[j1];
                       } else {
                         val6
                           = isBitPacked6 ?
                           compiledIntN6[j1] : compiledInt6[j1];
                       }
                       if (valCount7 < 255) {
                         val7
                           = isBitPacked7 ?
                           compiledBytesN7[j1] : compiledBytes7[j1];
                       } else if (valCount7 < 65535) {
                         val7
                           = isBitPacked7 ?
                           compiledShortN7[j1] : compiledShort7[j1];
                       } else {
                         val7
                           = isBitPacked7 ?
                           compiledIntN7[j1] : compiledInt7[j1];
                       }
                       if (valCount8 < 255) {
                         val8
                           = isBitPacked8 ?
                           compiledBytesN8[j1] : compiledBytes8[j1];
                       } else if (valCount8 < 65535) {
                         val8
                           = isBitPacked8 ?
                           compiledShortN8[j1] : compiledShort8[j1];
                       } else {
                         val8
                           = isBitPacked8 ?
                           compiledIntN8[j1] : compiledInt8[j1];
                       }
                       if (valCount9 < 255) {
                         val9
                           = isBitPacked9 ?
                           compiledBytesN9[j1] : compiledBytes9[j1];
                       } else if (valCount9 < 65535) {
                         val9
                           = isBitPacked9 ?
                           compiledShortN9[j1] : compiledShort9[j1];
                       } else {
                         val9
                           = isBitPacked9 ?
                           compiledIntN9[j1] : compiledInt9[j1];
                       }
                       if (valCount10 < 255) {
                         val10
                           = isBitPacked10 ?
                           compiledBytesN10[j1] : compiledBytes10[j1];
                       } else if (valCount10 < 65535) {
                         val10
                           = isBitPacked10 ?
                           compiledShortN10[j1] : compiledShort10[j1];
                       } else {
                         val10
                           = isBitPacked10 ?
                           compiledIntN10[j1] : compiledInt10[j1];
                       }
                       if (valCount11 < 255) {
                         val11
                           = isBitPacked11 ?
                           compiledBytesN11[j1] : compiledBytes11[j1];
                       } else if (valCount11 < 65535) {
                         val11
                           = isBitPacked11 ?
                           compiledShortN11[j1] : compiledShort11[j1];
                       } else {
                         val11
                           = isBitPacked11 ?
                           compiledIntN11[j1] : compiledInt11[j1];
                       }
                       if (valCount12 < 255) {
                         val12
                           = isBitPacked12 ?
                           compiledBytesN12[j1] : compiledBytes12[j1];
                       } else if (valCount12 < 65535) {
                         val12
                           = isBitPacked12 ?
                           compiledShortN12[j1] : compiledShort12[j1];
                       } else {
                         val12
                           = isBitPacked12 ?
                           compiledIntN12[j1] : compiledInt12[j1];
                       }
                       if (valCount13 < 255) {
                         val13
                           = isBitPacked13 ?
                           compiledBytesN13[j1] : compiledBytes13[j1];
                       } else if (valCount13 < 65535) {
                         val13
                           = isBitPacked13 ?
                           compiledShortN13[j1] : compiledShort13[j1];
                       } else {
                         val13
                           = isBitPacked13 ?
                           compiledIntN13[j1] : compiledInt13[j1];
                       }
                       if (valCount14 < 255) {
                         val14
                           = isBitPacked14 ?
                           compiledBytesN14[j1] : compiledBytes14[j1];
                       } else if (valCount14 < 65535) {
                         val14
                           = isBitPacked14 ?
                           compiledShortN14[j1] : compiledShort14[j1];
                       } else {
                         val14
                           = isBitPacked14 ?
                           compiledIntN14[j1] : compiledInt14[j1];
                       }
                       if (valCount15 < 255) {
                         val15
                           = isBitPacked15 ?
                           compiledBytesN15[j1] : compiledBytes15[j1];
                       } else if (valCount15 < 65535) {
                         val15
                           = isBitPacked15 ?
                           compiledShortN15[j1] : compiledShort15[j1];
                       } else {
                         val15
                           = isBitPacked15 ?
                           compiledIntN15[j1] : compiledInt15[j1];
                       }
                       // Same left-out test as before, so exactly the rows kept out of the
                       // distinct set reach this branch.
                       if ((val1==valCount1)||(val2==valCount2)||(val3==valCount3)||(val4==valCount4)||(val5==valCount5)||(val6==valCount6)||(val7==valCount7)||(val8==valCount8)||(val9==valCount9)||(val10==valCount10)||(val11==valCount11)||(val12==valCount12)||(val13==valCount13)||(val14==valCount14)||(val15==valCount15)) {
                         // Left-out rows get uniqueValues, the same code-equals-count convention
                         // the source columns use, pointing at the extra default slot of
                         // outputXref.
                         outputInt[j1] = uniqueValues;
                       } else {
                         // Rebuilds the key exactly as the distinct pass did, so it matches an
                         // entry inserted into the dictionary.
                         long_val =
                           radix1P*val1 +
                           radix2P*val2 +
                           radix3P*val3 +
                           radix4P*val4 +
                           radix5P*val5 +
                           radix6P*val6 +
                           radix7P*val7 +
                           radix8P*val8 +
                           radix9P*val9 +
                           radix10P*val10 +
                           radix11P*val11 +
                           radix12P*val12 +
                           radix13P*val13 +
                           radix14P*val14 +
                           val15;
                         // Every key of a row that is not left out was inserted by one of the
                         // variants, so this finds its tuple index.
                         outputInt[j1] = lookupDict[long_val];
                       }
                     }
                   });
      // The final extra slot carries uniqueValues, the same value as a left-out row.
      outputInt[rowCount] = uniqueValues;
      // Publishes the distinct tuples, the per-row codes and the counts to the column, then marks
      // it compiled and sorted; the xref is in ascending packed-key order as built above.
      returnCol.setXref(outputXref);
      returnCol.setRowCount(rowCount);
      // The distinct count becomes the value count, so uniqueValues is also the output's left-out
      // code.
      returnCol.setValueCount(uniqueValues);
      returnCol.setCompiledValues(outputInt);
      returnCol.setCompiled();
      returnCol.setSorted();
      returnCol.postCompile();
      t3.stop();
      t3.displayTimings();
    } else {
      // Key space too large to pack into a long, with a large input and fast construction enabled.
      // Construction goes to the code-generated constructor with the fifteen original columns, and
      // its result is returned directly, so the name and flags set at the end of this method are
      // not set by it on this path.
      if (!convertLongToTuple &&
          rowCount > 500000 &&
          !CombinedColumnConstructor.disableFastConstruction) {
        // The code-generated result comes back untyped and is cast to the tuple column type.
        return
          (InMemoryColumn<Join_15<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14,P15>>)
          JoinStructConstructColumnCodeGen.constuctColumnAndExec(
                 new System.Collections.Generic.List<InMemoryColumnBase>() {
                   p_col1, p_col2,  p_col3, p_col4, p_col5, p_col6, p_col7,
                     p_col8, p_col9, p_col10, p_col11, p_col12, p_col13, p_col14,
                     p_col15
                 });
      }
      // Reached with at most 500,000 rows or when fast construction is disabled: each row's
      // fifteen codes are decoded to values through xref, and a new tuple is added for the row,
      // one row at a time on this thread.
      for (i1 = 0; i1 < rowCount; i1++) {
        if (valCount1 < 255) {
          val1 = isBitPacked1 ?
            compiledBytesN1[i1] : compiledBytes1[i1];
        } else if (valCount1 < 65535) {
          val1 = isBitPacked1 ?
            compiledShortN1[i1] : compiledShort1[i1];
        } else {
          val1 = isBitPacked1 ?
            compiledIntN1[i1] : compiledInt1[i1];
        }
        // Each value is looked up as soon as its code is read, so temp1 to temp15 hold the row's
        // fifteen values by the time the tuple is built.
        temp1 = (P1) xref1[val1];
        if (valCount2 < 255) {
          val2
            = isBitPacked2 ?
            compiledBytesN2[i1] : compiledBytes2[i1];
        } else if (valCount2 < 65535) {
          val2
            = isBitPacked2 ?
            compiledShortN2[i1] : compiledShort2[i1];
        } else {
          val2
            = isBitPacked2 ?
            compiledIntN2[i1] : compiledInt2[i1];
        }
        temp2 = (P2) xref2[val2];
        if (valCount3 < 255) {
          val3
            = isBitPacked3 ?
            compiledBytesN3[i1] : compiledBytes3[i1];
        } else if (valCount3 < 65535) {
          val3
            = isBitPacked3 ?
            compiledShortN3[i1] : compiledShort3[i1];
        } else {
          val3
            = isBitPacked3 ?
            compiledIntN3[i1] : compiledInt3[i1];
        }
        temp3 = (P3) xref3[val3];
        if (valCount4 < 255) {
          val4
            = isBitPacked4 ?
            compiledBytesN4[i1] : compiledBytes4[i1];
        } else if (valCount4 < 65535) {
          val4
            = isBitPacked4 ?
            compiledShortN4[i1] : compiledShort4[i1];
        } else {
          val4
            = isBitPacked4 ?
            compiledIntN4[i1] : compiledInt4[i1];
        }
        temp4 = (P4) xref4[val4];
        if (valCount5 < 255) {
          val5
            = isBitPacked5 ?
            compiledBytesN5[i1] : compiledBytes5[i1];
        } else if (valCount5 < 65535) {
          val5
            = isBitPacked5 ?
            compiledShortN5[i1] : compiledShort5[i1];
        } else {
          val5
            = isBitPacked5 ?
            compiledIntN5[i1] : compiledInt5[i1];
        }
        temp5 = (P5) xref5[val5];
        if (valCount6 < 255) {
          val6
            = isBitPacked6 ?
            compiledBytesN6[i1] : compiledBytes6[i1];
        } else if (valCount6 < 65535) {
          val6
            = isBitPacked6 ?
            compiledShortN6[i1] : compiledShort6[i1];
        } else {
          val6
            = isBitPacked6 ?
            compiledIntN6[i1] : compiledInt6[i1];
        }
        temp6 = (P6) xref6[val6];
        if (valCount7 < 255) {
          val7
            = isBitPacked7 ?
            compiledBytesN7[i1] : compiledBytes7[i1];
        } else if (valCount7 < 65535) {
          val7
            = isBitPacked7 ?
            compiledShortN7[i1] : compiledShort7[i1];
        } else {
          val7
            = isBitPacked7 ?
            compiledIntN7[i1] : compiledInt7[i1];
        }
        temp7 = (P7) xref7[val7];
        if (valCount8 < 255) {
          val8
            = isBitPacked8 ?
            compiledBytesN8[i1] : compiledBytes8[i1];
        } else if (valCount8 < 65535) {
          val8
            = isBitPacked8 ?
            compiledShortN8[i1] : compiledShort8[i1];
        } else {
          val8
            = isBitPacked8 ?
            compiledIntN8[i1] : compiledInt8[i1];
        }
        temp8 = (P8) xref8[val8];
        if (valCount9 < 255) {
          val9
            = isBitPacked9 ?
            compiledBytesN9[i1] : compiledBytes9[i1];
        } else if (valCount9 < 65535) {
          val9
            = isBitPacked9 ?
            compiledShortN9[i1] : compiledShort9[i1];
        } else {
          val9
            = isBitPacked9 ?
            compiledIntN9[i1] : compiledInt9[i1];
        }
        temp9 = (P9) xref9[val9];
        if (valCount10 < 255) {
          val10
            = isBitPacked10 ?
            compiledBytesN10[i1] : compiledBytes10[i1];
        } else if (valCount10 < 65535) {
          val10
            = isBitPacked10 ?
            compiledShortN10[i1] : compiledShort10[i1];
        } else {
          val10
            = isBitPacked10 ?
            compiledIntN10[i1] : compiledInt10[i1];
        }
        temp10 = (P10) xref10[val10];
        if (valCount11 < 255) {
          val11
            = isBitPacked11 ?
            compiledBytesN11[i1] : compiledBytes11[i1];
        } else if (valCount11 < 65535) {
          val11
            = isBitPacked11 ?
            compiledShortN11[i1] : compiledShort11[i1];
        } else {
          val11
            = isBitPacked11 ?
            compiledIntN11[i1] : compiledInt11[i1];
        }
        temp11 = (P11) xref11[val11];
        if (valCount12 < 255) {
          val12
            = isBitPacked12 ?
            compiledBytesN12[i1] : compiledBytes12[i1];
        } else if (valCount12 < 65535) {
          val12
            = isBitPacked12 ?
            compiledShortN12[i1] : compiledShort12[i1];
        } else {
          val12
            = isBitPacked12 ?
            compiledIntN12[i1] : compiledInt12[i1];
        }
        temp12 = (P12) xref12[val12];
        if (valCount13 < 255) {
          val13
            = isBitPacked13 ?
            compiledBytesN13[i1] : compiledBytes13[i1];
        } else if (valCount13 < 65535) {
          val13
            = isBitPacked13 ?
            compiledShortN13[i1] : compiledShort13[i1];
        } else {
          val13
            = isBitPacked13 ?
            compiledIntN13[i1] : compiledInt13[i1];
        }
        temp13 = (P13) xref13[val13];
        if (valCount14 < 255) {
          val14
            = isBitPacked14 ?
            compiledBytesN14[i1] : compiledBytes14[i1];
        } else if (valCount14 < 65535) {
          val14
            = isBitPacked14 ?
            compiledShortN14[i1] : compiledShort14[i1];
        } else {
          val14
            = isBitPacked14 ?
            compiledIntN14[i1] : compiledInt14[i1];
        }
        temp14 = (P14) xref14[val14];
        if (valCount15 < 255) {
          val15
            = isBitPacked15 ?
            compiledBytesN15[i1] : compiledBytes15[i1];
        } else if (valCount15 < 65535) {
          val15
            = isBitPacked15 ?
            compiledShortN15[i1] : compiledShort15[i1];
        } else {
          val15
            = isBitPacked15 ?
            compiledIntN15[i1] : compiledInt15[i1];
        }
        temp15 = (P15) xref15[val15];
        // The second argument is true when any of the fifteen codes equals its column's value
        // count, the same condition the fast path uses to leave a row out; the non-short-circuit |
        // evaluates all fifteen tests.
        returnCol.Add(new Join_15<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14,P15>(temp1,temp2,temp3,temp4,temp5,temp6,temp7,temp8,temp9,temp10,temp11,temp12,temp13,temp14,temp15), (val1 == valCount1) | (val2 == valCount2) | (val3 == valCount3) | (val4 == valCount4) | (val5 == valCount5) | (val6 == valCount6) | (val7 == valCount7) | (val8 == valCount8) | (val9 == valCount9) | (val10 == valCount10) | (val11 == valCount11) | (val12 == valCount12) | (val13 == valCount13) | (val14 == valCount14) | (val15 == valCount15) );
      }
      // Compiles the column from the tuples added above, in parallel.
      returnCol.compileParallel();
    }
    // The name is the fifteen source column names joined with ||, set under the first column's
    // table name.
    System.Text.StringBuilder sb
      = new System.Text.StringBuilder();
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
    sb.Append("||");
    sb.Append(col14.getColumnName());
    sb.Append("||");
    sb.Append(col15.getColumnName());
    returnCol
    .setName(col1.getTableName(),
             sb.ToString());
    // Flags the result as hidden and as a combined column.
    returnCol.setHidden(true);
    returnCol.combinedColumn = true;
    return returnCol;
  }
  /// <summary>
  /// Builds a type string such as Join_15&lt;System.Int32,System.String,...&gt; from each type
  /// parameter's Type.ToString, in field order.
  /// </summary>
  public static string getDataTypeCS() {
    System.Text.StringBuilder returnString
      = new System.Text.StringBuilder();
    returnString.Append("Join_15<");
    returnString.Append(typeof(P1).ToString());
    returnString.Append(",");
    returnString.Append(typeof(P2).ToString());
    returnString.Append(",");
    returnString.Append(typeof(P3).ToString());
    returnString.Append(",");
    returnString.Append(typeof(P4).ToString());
    returnString.Append(",");
    returnString.Append(typeof(P5).ToString());
    returnString.Append(",");
    returnString.Append(typeof(P6).ToString());
    returnString.Append(",");
    returnString.Append(typeof(P7).ToString());
    returnString.Append(",");
    returnString.Append(typeof(P8).ToString());
    returnString.Append(",");
    returnString.Append(typeof(P9).ToString());
    returnString.Append(",");
    returnString.Append(typeof(P10).ToString());
    returnString.Append(",");
    returnString.Append(typeof(P11).ToString());
    returnString.Append(",");
    returnString.Append(typeof(P12).ToString());
    returnString.Append(",");
    returnString.Append(typeof(P13).ToString());
    returnString.Append(",");
    returnString.Append(typeof(P14).ToString());
    returnString.Append(",");
    returnString.Append(typeof(P15).ToString());
    returnString.Append(">");
    return returnString.ToString();
  }
  /// <summary>
  /// Sums Util.getStringLength over the fifteen fields, each call made with its field's static type
  /// and current value.
  /// </summary>
  public int getStringLength() {
    return Util.getStringLength<P1>(p1) +
      Util.getStringLength<P2>(p2) +
      Util.getStringLength<P3>(p3) +
      Util.getStringLength<P4>(p4) +
      Util.getStringLength<P5>(p5) +
      Util.getStringLength<P6>(p6) +
      Util.getStringLength<P7>(p7) +
      Util.getStringLength<P8>(p8) +
      Util.getStringLength<P9>(p9) +
      Util.getStringLength<P10>(p10) +
      Util.getStringLength<P11>(p11) +
      Util.getStringLength<P12>(p12) +
      Util.getStringLength<P13>(p13) +
      Util.getStringLength<P14>(p14) +
      Util.getStringLength<P15>(p15);
  }
   /// <summary>
   /// Sums Util.getSize over the fifteen type parameters; the result depends only on the types, not
   /// on the field values.
   /// </summary>
   public int getStructSize() {
    return Util.getSize<P1>() +
      Util.getSize<P2>() +
      Util.getSize<P3>() +
      Util.getSize<P4>() +
      Util.getSize<P5>() +
      Util.getSize<P6>() +
      Util.getSize<P7>() +
      Util.getSize<P8>() +
      Util.getSize<P9>() +
      Util.getSize<P10>() +
      Util.getSize<P11>() +
      Util.getSize<P12>() +
      Util.getSize<P13>() +
      Util.getSize<P14>() +
      Util.getSize<P15>() ;
  }
   /// <summary>
   /// True if Util.isString holds for any type parameter; evaluation stops at the first one that
   /// does.
   /// </summary>
   public bool containsStrings() {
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
      ;
  }
  }
 }
