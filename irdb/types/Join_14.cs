/*
 * Turns fourteen equal-length dictionary-coded columns into one hidden combined column whose
 * values are 14-field tuples, so grouping can work on a single integer code per row. The struct
 * holds one tuple, with field-by-field equality, ordering and hashing, plus small size and type
 * helpers. constructColumn reads each row's fourteen codes and packs them into one long in mixed
 * radix. It finds the distinct packed values with either a shared bitmap or a parallel sort,
 * decodes each one back into a tuple for the value table, then maps every row to its tuple's
 * index. Rows with any empty field share one extra index past the distinct tuples.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using irdb.DictionarySlim;
using irdb.sort;

// Fast groupby etc are integer based.
// This file contains a way to map sequences of integers onto a sequence of unique ints,
// Where duplicate sequences mean lookup and reuse the same int, while new sequences get a new int.
// This is needed to allow groupby etc. to be performant.

// Specifically instantiate the sequence types we need, then write a non-generic constructor that strips the generic typed class into a faster non generic implementation.

namespace irdb
{
/// <summary>
/// One row's tuple of fourteen values. IEquatable and IComparable let columns of this type compare,
/// sort and deduplicate whole tuples. The three measuring methods at the end report string length,
/// byte size and whether any field type is a string.
/// </summary>
public struct Join_14<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14> :  IComparable<Join_14<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14>>, IEquatable<Join_14<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14>>, JSMeasurer
          where  P1 : IComparable<P1>, IEquatable<P1>
          where  P2 : IComparable<P2>, IEquatable<P2>
          where  P3 : IComparable<P3>, IEquatable<P3>
          where  P4 : IComparable<P4>, IEquatable<P4>
          where  P5 : IComparable<P5>, IEquatable<P5>
          where  P6 : IComparable<P6>, IEquatable<P6>
          where  P7 : IComparable<P7>, IEquatable<P7>
          where  P8 : IComparable<P8>, IEquatable<P8>
          where  P9 : IComparable<P9>, IEquatable<P9>
          where  P10 : IComparable<P10>, IEquatable<P10>
          where  P11 : IComparable<P11>, IEquatable<P11>
          where  P12 : IComparable<P12>, IEquatable<P12>
          where  P13 : IComparable<P13>, IEquatable<P13>
          where  P14 : IComparable<P14>, IEquatable<P14>
{
   /// <summary>
   /// Static fields of a generic struct exist separately for each closed set of type arguments, so
   /// every instantiation fetches its own fourteen equality comparers once. Equals and GetHashCode
   /// both go through these same comparers, so two tuples that compare equal also hash the same.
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
   private static IEqualityComparer<P14> p14Equality = Util.getDefaultEqualityComparer<P14>();
   /// <summary>
   /// Per-field ordering comparers, fetched once per instantiation like the equality comparers
   /// above. CompareTo uses them to order tuples field by field, starting with p1.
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
   private static IComparer<P14> p14Comp = Util.getDefaultComparer<P14>();

   /// <summary>
   /// Public mutable fields. The decoding loops in constructColumn fill a struct local field by
   /// field and then copy the whole struct into the value array, rather than calling the
   /// constructor.
   /// </summary>
   public P1 p1 ;
   public P2 p2 ;
   public P3 p3 ;
   public P4 p4 ;
   public P5 p5 ;
   public P6 p6 ;
   public P7 p7 ;
   public P8 p8 ;
   public P9 p9 ;
   public P10 p10 ;
   public P11 p11 ;
   public P12 p12 ;
   public P13 p13 ;
   public P14 p14 ;

   private Join_14(P1 p1 , P2 p2 , P3 p3 , P4 p4 , P5 p5 , P6 p6 , P7 p7 , P8 p8 , P9 p9 , P10 p10 , P11 p11 , P12 p12 , P13 p13 , P14 p14 )
   {
      this.p1 = p1 ;
      this.p2 = p2 ;
      this.p3 = p3 ;
      this.p4 = p4 ;
      this.p5 = p5 ;
      this.p6 = p6 ;
      this.p7 = p7 ;
      this.p8 = p8 ;
      this.p9 = p9 ;
      this.p10 = p10 ;
      this.p11 = p11 ;
      this.p12 = p12 ;
      this.p13 = p13 ;
      this.p14 = p14 ;
   }

    /// <summary>
    /// Compares p1 first and then each later field in turn. Because &amp;&amp; short-circuits, it
    /// stops at the first field whose comparer reports a difference, and later fields are not
    /// compared at all.
    /// </summary>
    public bool  Equals(Join_14<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14> that)   {
        return p1Equality.Equals( p1, that.p1)  &&
         p2Equality.Equals( p2, that.p2)  &&
         p3Equality.Equals( p3, that.p3)  &&
         p4Equality.Equals( p4, that.p4)  &&
         p5Equality.Equals( p5, that.p5)  &&
         p6Equality.Equals( p6, that.p6)  &&
         p7Equality.Equals( p7, that.p7)  &&
         p8Equality.Equals( p8, that.p8)  &&
         p9Equality.Equals( p9, that.p9)  &&
         p10Equality.Equals( p10, that.p10)  &&
         p11Equality.Equals( p11, that.p11)  &&
         p12Equality.Equals( p12, that.p12)  &&
         p13Equality.Equals( p13, that.p13)  &&
         p14Equality.Equals( p14, that.p14) ;
    }

   /// <summary>
   /// A struct argument cannot be null, so both operators simply forward to the field-by-field
   /// Equals with no null handling.
   /// </summary>
   public static bool operator ==(Join_14<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14> lhs, Join_14<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14> rhs)
   {
       return lhs.Equals(rhs);
   }

   public static bool operator !=(Join_14<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14> lhs, Join_14<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14> rhs)
   {
       return !lhs.Equals(rhs);
   }


   /// <summary>
   /// Lexicographic order: the first field whose comparer returns nonzero decides the result. For
   /// example, tuples that share p1 but have p2 values 3 and 5 compare as less on p2, and p3
   /// through p14 are not examined.
   /// </summary>
   public int  CompareTo(Join_14<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14> other) {
       int c;
       c = p1Comp.Compare(p1, other.p1); if (c != 0) {return c;}
       c = p2Comp.Compare(p2, other.p2); if (c != 0) {return c;}
       c = p3Comp.Compare(p3, other.p3); if (c != 0) {return c;}
       c = p4Comp.Compare(p4, other.p4); if (c != 0) {return c;}
       c = p5Comp.Compare(p5, other.p5); if (c != 0) {return c;}
       c = p6Comp.Compare(p6, other.p6); if (c != 0) {return c;}
       c = p7Comp.Compare(p7, other.p7); if (c != 0) {return c;}
       c = p8Comp.Compare(p8, other.p8); if (c != 0) {return c;}
       c = p9Comp.Compare(p9, other.p9); if (c != 0) {return c;}
       c = p10Comp.Compare(p10, other.p10); if (c != 0) {return c;}
       c = p11Comp.Compare(p11, other.p11); if (c != 0) {return c;}
       c = p12Comp.Compare(p12, other.p12); if (c != 0) {return c;}
       c = p13Comp.Compare(p13, other.p13); if (c != 0) {return c;}
       c = p14Comp.Compare(p14, other.p14); if (c != 0) {return c;}
       // Every earlier nonzero result has already returned, so reaching this line means all
       // fourteen comparers returned zero, and c is 0.
       return c;
   }

   /// <summary>
   /// Each field hash is multiplied by its own constant before summing. Swapping equal-hash values
   /// between two fields therefore usually changes the total. Because the field hashes come from
   /// the same comparers Equals uses, equal tuples always produce equal hashes.
   /// </summary>
   public override int  GetHashCode() {
   return
  p1Equality.GetHashCode(p1 ) * 40239131 +
  p2Equality.GetHashCode(p2 ) * 74293 +
  p3Equality.GetHashCode(p3 ) * 901 +
  p4Equality.GetHashCode(p4 ) * 39134129 +
  p5Equality.GetHashCode(p5 ) * 213449 +
  p6Equality.GetHashCode(p6 ) * 3812379 +
  p7Equality.GetHashCode(p7 ) * 1103 +
  p8Equality.GetHashCode(p8 ) * 1327 +
  p9Equality.GetHashCode(p9 ) * 1597 +
  p10Equality.GetHashCode(p10 ) * 1931 +
  p11Equality.GetHashCode(p11 ) * 2333 +
  p12Equality.GetHashCode(p12 ) * 2801 +
  p13Equality.GetHashCode(p13 ) * 3371 +
  p14Equality.GetHashCode(p14 ) * 4049;
   }


   /// <summary>
   /// Callers must pass InMemoryColumn&lt;Pn&gt; for each Pn, in the same order as the type
   /// parameters. The result is null when the row counts differ. On success, row i of the output
   /// holds the tuple built from row i of every input. Large inputs whose packed code fits in a
   /// long use the bitmap or sort strategy below. Large inputs that do not fit go to
   /// JoinStructConstructColumnCodeGen. Other inputs are added row by row.
   /// </summary>
   public static InMemoryColumn<Join_14<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14>> 
           constructColumn(InMemoryColumnBase p_col1, InMemoryColumnBase p_col2, InMemoryColumnBase p_col3, InMemoryColumnBase p_col4, InMemoryColumnBase p_col5, InMemoryColumnBase p_col6, InMemoryColumnBase p_col7, InMemoryColumnBase p_col8, InMemoryColumnBase p_col9, InMemoryColumnBase p_col10, InMemoryColumnBase p_col11, InMemoryColumnBase p_col12, InMemoryColumnBase p_col13, InMemoryColumnBase p_col14)
   {
      // Explicit reference casts: a column whose element type does not match the corresponding
      // type parameter throws InvalidCastException here, before any work starts.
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

      // Every column is checked against col1's row count. Any mismatch returns null instead of
      // throwing, so callers must check for null.
      if (col1.getRowCount() != col2.getRowCount()) return null;
      if (col1.getRowCount() != col3.getRowCount()) return null;
      if (col1.getRowCount() != col4.getRowCount()) return null;
      if (col1.getRowCount() != col5.getRowCount()) return null;
      if (col1.getRowCount() != col6.getRowCount()) return null;
      if (col1.getRowCount() != col7.getRowCount()) return null;
      if (col1.getRowCount() != col8.getRowCount()) return null;
      if (col1.getRowCount() != col9.getRowCount()) return null;
      if (col1.getRowCount() != col10.getRowCount()) return null;
      if (col1.getRowCount() != col11.getRowCount()) return null;
      if (col1.getRowCount() != col12.getRowCount()) return null;
      if (col1.getRowCount() != col13.getRowCount()) return null;
      if (col1.getRowCount() != col14.getRowCount()) return null;

      // The output column is created before the strategy is chosen. The two fast branches fill its
      // arrays directly, while the row-by-row branch adds tuples to it one at a time.
      InMemoryColumn<Join_14<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14>> outputCol = new InMemoryColumn<Join_14<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14>> ();

      Join_14<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14>  temp;
      // A default instance is built only so that its runtime type name can be recorded as the
      // output column's data type.
      temp = new Join_14<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14> ();

      outputCol.setDataType(temp.GetType().ToString());

      // Each xref array maps a column's integer code to its value. Indexing by a decoded digit
      // turns a packed code back into a field of the tuple.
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
      // valCount is the number of distinct values in a column. Throughout the method, a row code
      // equal to valCount is treated as that column's empty value, and valid non-empty codes run
      // from 0 to valCount - 1.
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

      // All six code views are fetched for each column. Each loop below reads only one of them per
      // column, chosen by valCount (byte, ushort or int width) and by isBitPacked (plain array or
      // packed variant).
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

      // When set, each loop reads the packed byten, ushortn or intn view for that column instead
      // of the plain array of the same width.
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

      // col1's row count is used for all columns, which is valid because every column was checked
      // above to have the same count.
      int rowCount = col1.getRowCount();
      
      
      // Product of (1 + valCount) over all fourteen columns, which is the number of possible
      // packed codes. For example, value counts 3 and 4 alone give 4 * 5 = 20. The product is kept
      // twice: nextCardinality in double so that a product too large for a long shows up as a
      // large value instead of wrapping, and groupCardinality as the long used for sizing and as a
      // sentinel.
      long groupCardinality;
      double nextCardinality;
      groupCardinality = 1 + valCount1;
      nextCardinality = 1 + valCount1;
      nextCardinality *= 1 + valCount2;
      groupCardinality *= 1 + valCount2;
      nextCardinality *= 1 + valCount3;
      groupCardinality *= 1 + valCount3;
      nextCardinality *= 1 + valCount4;
      groupCardinality *= 1 + valCount4;
      nextCardinality *= 1 + valCount5;
      groupCardinality *= 1 + valCount5;
      nextCardinality *= 1 + valCount6;
      groupCardinality *= 1 + valCount6;
      nextCardinality *= 1 + valCount7;
      groupCardinality *= 1 + valCount7;
      nextCardinality *= 1 + valCount8;
      groupCardinality *= 1 + valCount8;
      nextCardinality *= 1 + valCount9;
      groupCardinality *= 1 + valCount9;
      nextCardinality *= 1 + valCount10;
      groupCardinality *= 1 + valCount10;
      nextCardinality *= 1 + valCount11;
      groupCardinality *= 1 + valCount11;
      nextCardinality *= 1 + valCount12;
      groupCardinality *= 1 + valCount12;
      nextCardinality *= 1 + valCount13;
      groupCardinality *= 1 + valCount13;
      nextCardinality *= 1 + valCount14;
      groupCardinality *= 1 + valCount14;


      // Rows are split into 32 contiguous slices, and each iteration of a Parallel.For handles one
      // slice.
      int parallel_chunks = 32;
      // The fast path needs the packed code to fit in a long (9e18 is just below long.MaxValue,
      // about 9.22e18), more than 500,000 rows, and fast construction not disabled. Otherwise the
      // else branch further down takes over.
      if (nextCardinality < 9e18 && rowCount > 500000 && CombinedColumnConstructor.disableFastConstruction == false)
      {

         // Both strategies below must produce the same three results: the number of distinct
         // non-empty tuples, a dictionary from packed code to output index, and the decoded tuple
         // array.
         int uniqueValues = 0;
         DictionaryInt<long> lookupDict = null;
         Join_14<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14>[] outputXref = null;


         // Mixed-radix place values. radix13P is the base for column 14, and each earlier radix
         // multiplies in the next column's base, 1 + valCount. For example, if valCount13 = 2 and
         // valCount14 = 3, then radix13P = 4 and radix12P = 12. Codes 1 and 2 in columns 13 and 14
         // then contribute 1 * 4 + 2 = 6.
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
         {long c = 1;
         radix13P = c * (1 + col14.getValueCount());
         radix12P = radix13P * (1 + col13.getValueCount());
         radix11P = radix12P * (1 + col12.getValueCount());
         radix10P = radix11P * (1 + col11.getValueCount());
         radix9P = radix10P * (1 + col10.getValueCount());
         radix8P = radix9P * (1 + col9.getValueCount());
         radix7P = radix8P * (1 + col8.getValueCount());
         radix6P = radix7P * (1 + col7.getValueCount());
         radix5P = radix6P * (1 + col6.getValueCount());
         radix4P = radix5P * (1 + col5.getValueCount());
         radix3P = radix4P * (1 + col4.getValueCount());
         radix2P = radix3P * (1 + col3.getValueCount());
         radix1P = radix2P * (1 + col2.getValueCount());
         }

         // The bitmap strategy is chosen when the number of possible codes is below the cutoff and
         // is less than 64 times the row count. For example, 1,000,000 rows allow the bitmap for
         // up to 64,000,000 possible codes, as long as that is also under the cutoff. Otherwise
         // the rows' codes are sorted.
         if (groupCardinality < InMemoryDatabase.JOIN_BITMAP_CUTOFF && (groupCardinality>>6) < rowCount)
         {
            Timer t1a = new Timer("Bitmap");
            t1a.start();

            // One bit per possible packed code. The largest real code is groupCardinality - 1, and
            // its word (groupCardinality - 1) >> 5 always falls inside the array, which has spare
            // words at the end.
            int[] uniqueValueBitmap = new int[2 + (groupCardinality >> 5)];       // Empty scalar          
            Parallel.For(0, parallel_chunks, ParallelHelper.getParallelOptions(), k =>
            {
               // The bounds are computed in long so that rowCount * k cannot overflow int. The
               // last slice, k = 31, ends at exactly rowCount, so the slices cover every row with
               // no overlap.
               int startPos = (int)((long)(rowCount) * k / (parallel_chunks));
               int endPos = (int)((long)(rowCount) * (k+1) / (parallel_chunks));
               if (k == parallel_chunks) endPos = rowCount;

               long combinedValue;
               // Each task gets its own SpinWait to back off briefly when its compare-and-swap on
               // a bitmap word loses a race.
               SpinWait  mySpinner = new SpinWait();
               int localBitmapValue;
               int newBitmapValue;

               int comVal1;
               int comVal2;
               int comVal3;
               int comVal4;
               int comVal5;
               int comVal6;
               int comVal7;
               int comVal8;
               int comVal9;
               int comVal10;
               int comVal11;
               int comVal12;
               int comVal13;
               int comVal14;

               for (int inPos = startPos; inPos < endPos; inPos++)
               {
                  // The width is chosen by value count: codes up to 254 fit the byte view, and
                  // codes up to 65534 fit the ushort view. The same choice is repeated for every
                  // column in every loop, so the read always matches how the column stores its
                  // codes.
                  if (valCount1 < byte.MaxValue)
                  {
                     if (isBitPacked1) comVal1 = compiledBytesN1[inPos]; else comVal1 = compiledBytes1[inPos];
                  }
                  else if (valCount1 < ushort.MaxValue) 
                  {
                     if (isBitPacked1) comVal1 = compiledShortN1[inPos]; else comVal1 = compiledShort1[inPos];
                  }
                  else
                  { 
                     if (isBitPacked1) comVal1 = compiledIntN1[inPos]; else comVal1 = compiledInt1[inPos];
                  }
                  if (valCount2 < byte.MaxValue)
                  {
                     if (isBitPacked2) comVal2 = compiledBytesN2[inPos]; else comVal2 = compiledBytes2[inPos];
                  }
                  else if (valCount2 < ushort.MaxValue) 
                  {
                     if (isBitPacked2) comVal2 = compiledShortN2[inPos]; else comVal2 = compiledShort2[inPos];
                  }
                  else
                  { 
                     if (isBitPacked2) comVal2 = compiledIntN2[inPos]; else comVal2 = compiledInt2[inPos];
                  }
                  if (valCount3 < byte.MaxValue)
                  {
                     if (isBitPacked3) comVal3 = compiledBytesN3[inPos]; else comVal3 = compiledBytes3[inPos];
                  }
                  else if (valCount3 < ushort.MaxValue) 
                  {
                     if (isBitPacked3) comVal3 = compiledShortN3[inPos]; else comVal3 = compiledShort3[inPos];
                  }
                  else
                  { 
                     if (isBitPacked3) comVal3 = compiledIntN3[inPos]; else comVal3 = compiledInt3[inPos];
                  }
                  if (valCount4 < byte.MaxValue)
                  {
                     if (isBitPacked4) comVal4 = compiledBytesN4[inPos]; else comVal4 = compiledBytes4[inPos];
                  }
                  else if (valCount4 < ushort.MaxValue) 
                  {
                     if (isBitPacked4) comVal4 = compiledShortN4[inPos]; else comVal4 = compiledShort4[inPos];
                  }
                  else
                  { 
                     if (isBitPacked4) comVal4 = compiledIntN4[inPos]; else comVal4 = compiledInt4[inPos];
                  }
                  if (valCount5 < byte.MaxValue)
                  {
                     if (isBitPacked5) comVal5 = compiledBytesN5[inPos]; else comVal5 = compiledBytes5[inPos];
                  }
                  else if (valCount5 < ushort.MaxValue) 
                  {
                     if (isBitPacked5) comVal5 = compiledShortN5[inPos]; else comVal5 = compiledShort5[inPos];
                  }
                  else
                  { 
                     if (isBitPacked5) comVal5 = compiledIntN5[inPos]; else comVal5 = compiledInt5[inPos];
                  }
                  if (valCount6 < byte.MaxValue)
                  {
                     if (isBitPacked6) comVal6 = compiledBytesN6[inPos]; else comVal6 = compiledBytes6[inPos];
                  }
                  else if (valCount6 < ushort.MaxValue) 
                  {
                     if (isBitPacked6) comVal6 = compiledShortN6[inPos]; else comVal6 = compiledShort6[inPos];
                  }
                  else
                  { 
                     if (isBitPacked6) comVal6 = compiledIntN6[inPos]; else comVal6 = compiledInt6[inPos];
                  }
                  if (valCount7 < byte.MaxValue)
                  {
                     if (isBitPacked7) comVal7 = compiledBytesN7[inPos]; else comVal7 = compiledBytes7[inPos];
                  }
                  else if (valCount7 < ushort.MaxValue) 
                  {
                     if (isBitPacked7) comVal7 = compiledShortN7[inPos]; else comVal7 = compiledShort7[inPos];
                  }
                  else
                  { 
                     if (isBitPacked7) comVal7 = compiledIntN7[inPos]; else comVal7 = compiledInt7[inPos];
                  }
                  if (valCount8 < byte.MaxValue)
                  {
                     if (isBitPacked8) comVal8 = compiledBytesN8[inPos]; else comVal8 = compiledBytes8[inPos];
                  }
                  else if (valCount8 < ushort.MaxValue) 
                  {
                     if (isBitPacked8) comVal8 = compiledShortN8[inPos]; else comVal8 = compiledShort8[inPos];
                  }
                  else
                  { 
                     if (isBitPacked8) comVal8 = compiledIntN8[inPos]; else comVal8 = compiledInt8[inPos];
                  }
                  if (valCount9 < byte.MaxValue)
                  {
                     if (isBitPacked9) comVal9 = compiledBytesN9[inPos]; else comVal9 = compiledBytes9[inPos];
                  }
                  else if (valCount9 < ushort.MaxValue) 
                  {
                     if (isBitPacked9) comVal9 = compiledShortN9[inPos]; else comVal9 = compiledShort9[inPos];
                  }
                  else
                  { 
                     if (isBitPacked9) comVal9 = compiledIntN9[inPos]; else comVal9 = compiledInt9[inPos];
                  }
                  if (valCount10 < byte.MaxValue)
                  {
                     if (isBitPacked10) comVal10 = compiledBytesN10[inPos]; else comVal10 = compiledBytes10[inPos];
                  }
                  else if (valCount10 < ushort.MaxValue) 
                  {
                     if (isBitPacked10) comVal10 = compiledShortN10[inPos]; else comVal10 = compiledShort10[inPos];
                  }
                  else
                  { 
                     if (isBitPacked10) comVal10 = compiledIntN10[inPos]; else comVal10 = compiledInt10[inPos];
                  }
                  if (valCount11 < byte.MaxValue)
                  {
                     if (isBitPacked11) comVal11 = compiledBytesN11[inPos]; else comVal11 = compiledBytes11[inPos];
                  }
                  else if (valCount11 < ushort.MaxValue) 
                  {
                     if (isBitPacked11) comVal11 = compiledShortN11[inPos]; else comVal11 = compiledShort11[inPos];
                  }
                  else
                  { 
                     if (isBitPacked11) comVal11 = compiledIntN11[inPos]; else comVal11 = compiledInt11[inPos];
                  }
                  if (valCount12 < byte.MaxValue)
                  {
                     if (isBitPacked12) comVal12 = compiledBytesN12[inPos]; else comVal12 = compiledBytes12[inPos];
                  }
                  else if (valCount12 < ushort.MaxValue) 
                  {
                     if (isBitPacked12) comVal12 = compiledShortN12[inPos]; else comVal12 = compiledShort12[inPos];
                  }
                  else
                  { 
                     if (isBitPacked12) comVal12 = compiledIntN12[inPos]; else comVal12 = compiledInt12[inPos];
                  }
                  if (valCount13 < byte.MaxValue)
                  {
                     if (isBitPacked13) comVal13 = compiledBytesN13[inPos]; else comVal13 = compiledBytes13[inPos];
                  }
                  else if (valCount13 < ushort.MaxValue) 
                  {
                     if (isBitPacked13) comVal13 = compiledShortN13[inPos]; else comVal13 = compiledShort13[inPos];
                  }
                  else
                  { 
                     if (isBitPacked13) comVal13 = compiledIntN13[inPos]; else comVal13 = compiledInt13[inPos];
                  }
                  if (valCount14 < byte.MaxValue)
                  {
                     if (isBitPacked14) comVal14 = compiledBytesN14[inPos]; else comVal14 = compiledBytes14[inPos];
                  }
                  else if (valCount14 < ushort.MaxValue) 
                  {
                     if (isBitPacked14) comVal14 = compiledShortN14[inPos]; else comVal14 = compiledShort14[inPos];
                  }
                  else
                  { 
                     if (isBitPacked14) comVal14 = compiledIntN14[inPos]; else comVal14 = compiledInt14[inPos];
                  }
                  // Packs the fourteen codes into one long with the place values above. The sum is
                  // computed for every row, but it is used only when the row has no empty field.
                  combinedValue =
                        radix1P * comVal1 +
                   radix2P * comVal2 +
                   radix3P * comVal3 +
                   radix4P * comVal4 +
                   radix5P * comVal5 +
                   radix6P * comVal6 +
                   radix7P * comVal7 +
                   radix8P * comVal8 +
                   radix9P * comVal9 +
                   radix10P * comVal10 +
                   radix11P * comVal11 +
                   radix12P * comVal12 +
                   radix13P * comVal13 +
                   comVal14;

                  // The non-short-circuit & evaluates all fourteen tests. Only rows in which every
                  // code differs from its column's empty code set a bit, so an empty component
                  // leaves the bitmap untouched.
                  if ((comVal1 != valCount1) & (comVal2 != valCount2) & (comVal3 != valCount3) & (comVal4 != valCount4) & (comVal5 != valCount5) & (comVal6 != valCount6) & (comVal7 != valCount7) & (comVal8 != valCount8) & (comVal9 != valCount9) & (comVal10 != valCount10) & (comVal11 != valCount11) & (comVal12 != valCount12) & (comVal13 != valCount13) & (comVal14 != valCount14))   // Empty Group does not increment.
                  { 
                     do
                     {
                        // Lock-free bit set. The code reads the word, ORs in the bit, and retries
                        // until no other thread has changed the word in between. For example, code
                        // 70 goes to word 70 >> 5 = 2, bit 70 & 31 = 6. A write from another
                        // thread that is lost would simply trigger another retry.
                        localBitmapValue = uniqueValueBitmap[combinedValue >> 5];
                        newBitmapValue = localBitmapValue | 1 << (int)(combinedValue & 31);
                        if (Interlocked.CompareExchange(ref uniqueValueBitmap[combinedValue >> 5], newBitmapValue, localBitmapValue) == localBitmapValue)
                           break;
      
                        mySpinner.SpinOnce();
                      } while (true);
                  }
               }

            });

            t1a.stop();
            t1a.displayTimings();

            Timer t1b = new Timer("Bit Counter");
            t1b.start();
            // The count returned for the bitmap becomes the number of distinct non-empty tuples.
            // It sizes the dictionary and the value array.
            uniqueValues = BitCounter.CountBitsParallel(uniqueValueBitmap);
            t1b.stop();
            t1b.displayTimings();

            Timer t1c = new Timer("xref");
            t1c.start();
            lookupDict = new DictionaryInt<long>(uniqueValues);
            // The value array has one extra slot past the distinct tuples. The shown code leaves
            // that slot at its default, and it is the index given to rows that have an empty
            // field.
            outputXref = new Join_14<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14>[uniqueValues + 1];

            // Single-bit masks for positions 0 to 31. For k = 31, the shift sets the sign bit, so
            // that mask is negative, but the & test still isolates the bit.
            int[] baseBitCounterIndex = new int[32];
            for (int k = 0; k < 32; k++)
            {
               baseBitCounterIndex[k] = (1 << k);
            }

            Join_14<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14> outStruct;
            int outputCount = 0;
            long combinedValue;
            int jj = 0;
            int bitCount;
            // Words are scanned from low to high and bits from 0 to 31. Output slots are therefore
            // filled in ascending packed-code order, which is ordered by column 1's code first,
            // then column 2's, and so on.
            for (int k = 0; k < uniqueValueBitmap.Length; k++)
            {
               if (uniqueValueBitmap[k] != 0)
               {
                  bitCount = uniqueValueBitmap[k];
                  // index1 starts at word index * 32 and rises by one per bit, so it always equals
                  // the packed code that the bit being tested represents.
                  long index1 = k;
                  index1 <<= 5;
                  jj = 0;
                  while (jj < 32)
                  {
                     combinedValue = index1;
                     if ((bitCount & baseBitCounterIndex[jj]) != 0)
                     {
                        {
                           // Decoding reverses the packing. Dividing by a place value gives that
                           // column's code, and subtracting its contribution leaves the rest. For
                           // example, with the radices from the packing example, 6 / 4 gives code
                           // 1 for column 13 and leaves 2, which is column 14's code.
                           int comValue1 = (int)(combinedValue / radix1P);
                           combinedValue -= comValue1 * radix1P;
                           outStruct.p1 = xref1[comValue1];
                        }
                        {
                           int comValue2 = (int)(combinedValue / radix2P);
                           combinedValue -= comValue2 * radix2P;
                           outStruct.p2 = xref2[comValue2];
                        }
                        {
                           int comValue3 = (int)(combinedValue / radix3P);
                           combinedValue -= comValue3 * radix3P;
                           outStruct.p3 = xref3[comValue3];
                        }
                        {
                           int comValue4 = (int)(combinedValue / radix4P);
                           combinedValue -= comValue4 * radix4P;
                           outStruct.p4 = xref4[comValue4];
                        }
                        {
                           int comValue5 = (int)(combinedValue / radix5P);
                           combinedValue -= comValue5 * radix5P;
                           outStruct.p5 = xref5[comValue5];
                        }
                        {
                           int comValue6 = (int)(combinedValue / radix6P);
                           combinedValue -= comValue6 * radix6P;
                           outStruct.p6 = xref6[comValue6];
                        }
                        {
                           int comValue7 = (int)(combinedValue / radix7P);
                           combinedValue -= comValue7 * radix7P;
                           outStruct.p7 = xref7[comValue7];
                        }
                        {
                           int comValue8 = (int)(combinedValue / radix8P);
                           combinedValue -= comValue8 * radix8P;
                           outStruct.p8 = xref8[comValue8];
                        }
                        {
                           int comValue9 = (int)(combinedValue / radix9P);
                           combinedValue -= comValue9 * radix9P;
                           outStruct.p9 = xref9[comValue9];
                        }
                        {
                           int comValue10 = (int)(combinedValue / radix10P);
                           combinedValue -= comValue10 * radix10P;
                           outStruct.p10 = xref10[comValue10];
                        }
                        {
                           int comValue11 = (int)(combinedValue / radix11P);
                           combinedValue -= comValue11 * radix11P;
                           outStruct.p11 = xref11[comValue11];
                        }
                        {
                           int comValue12 = (int)(combinedValue / radix12P);
                           combinedValue -= comValue12 * radix12P;
                           outStruct.p12 = xref12[comValue12];
                        }
                        {
                           int comValue13 = (int)(combinedValue / radix13P);
                           combinedValue -= comValue13 * radix13P;
                           outStruct.p13 = xref13[comValue13];
                        }
                        {
                           // After thirteen divisions, the remainder is below 1 + valCount14, and
                           // it is column 14's code itself.
                           int comValue14 = (int)(combinedValue);
                           outStruct.p14 = xref14[comValue14];
                        }

                        outputXref[outputCount] = outStruct;

                        bool  dummy;
                        // The dictionary is expected to hand out slots in insertion order. The
                        // check throws if the new code's slot is not the next output index,
                        // because the row lookup later relies on the dictionary slot and the array
                        // slot being the same.
                        int index = lookupDict.GetOrAddValueRef(index1, out dummy);
                        if (outputCount != index)
                           throw new Exception("outputCount Different");
                        outputCount++;
                     }
                     jj++;
                     index1 += 1;
                  }

               }
            }

            t1c.stop();
            t1c.displayTimings();
         }
         else
         {

            // Now produce a unique array of join_... types. We reuse these in the output for a massive data reduction... 

            Timer t1 = new Timer("Array Setup");

            t1.start();
            // One packed code per row, filled in parallel and then sorted so that equal tuples
            // become neighbours.
            long[] workLong = new long [rowCount];

            Parallel.For(0, parallel_chunks, ParallelHelper.getParallelOptions(), k =>
            {
               int startPos = (int)((long)(rowCount) * k / (parallel_chunks));
               int endPos = (int)((long)(rowCount) * (k+1) / (parallel_chunks));
               if (k == parallel_chunks) endPos = rowCount;

               int comVal1;
               int comVal2;
               int comVal3;
               int comVal4;
               int comVal5;
               int comVal6;
               int comVal7;
               int comVal8;
               int comVal9;
               int comVal10;
               int comVal11;
               int comVal12;
               int comVal13;
               int comVal14;
               for (int i = startPos; i < endPos; i++)
               {
                  if (valCount1 < byte.MaxValue)
                  {
                     if (isBitPacked1) comVal1 = compiledBytesN1[i]; else comVal1 = compiledBytes1[i];
                  }
                  else if (valCount1 < ushort.MaxValue) 
                  {
                     if (isBitPacked1) comVal1 = compiledShortN1[i]; else comVal1 = compiledShort1[i];
                  }
                  else 
                  { 
                     if (isBitPacked1) comVal1 = compiledIntN1[i]; else comVal1 = compiledInt1[i];
                  }
                  if (valCount2 < byte.MaxValue)
                  {
                     if (isBitPacked2) comVal2 = compiledBytesN2[i]; else comVal2 = compiledBytes2[i];
                  }
                  else if (valCount2 < ushort.MaxValue) 
                  {
                     if (isBitPacked2) comVal2 = compiledShortN2[i]; else comVal2 = compiledShort2[i];
                  }
                  else 
                  { 
                     if (isBitPacked2) comVal2 = compiledIntN2[i]; else comVal2 = compiledInt2[i];
                  }
                  if (valCount3 < byte.MaxValue)
                  {
                     if (isBitPacked3) comVal3 = compiledBytesN3[i]; else comVal3 = compiledBytes3[i];
                  }
                  else if (valCount3 < ushort.MaxValue) 
                  {
                     if (isBitPacked3) comVal3 = compiledShortN3[i]; else comVal3 = compiledShort3[i];
                  }
                  else 
                  { 
                     if (isBitPacked3) comVal3 = compiledIntN3[i]; else comVal3 = compiledInt3[i];
                  }
                  if (valCount4 < byte.MaxValue)
                  {
                     if (isBitPacked4) comVal4 = compiledBytesN4[i]; else comVal4 = compiledBytes4[i];
                  }
                  else if (valCount4 < ushort.MaxValue) 
                  {
                     if (isBitPacked4) comVal4 = compiledShortN4[i]; else comVal4 = compiledShort4[i];
                  }
                  else 
                  { 
                     if (isBitPacked4) comVal4 = compiledIntN4[i]; else comVal4 = compiledInt4[i];
                  }
                  if (valCount5 < byte.MaxValue)
                  {
                     if (isBitPacked5) comVal5 = compiledBytesN5[i]; else comVal5 = compiledBytes5[i];
                  }
                  else if (valCount5 < ushort.MaxValue) 
                  {
                     if (isBitPacked5) comVal5 = compiledShortN5[i]; else comVal5 = compiledShort5[i];
                  }
                  else 
                  { 
                     if (isBitPacked5) comVal5 = compiledIntN5[i]; else comVal5 = compiledInt5[i];
                  }
                  if (valCount6 < byte.MaxValue)
                  {
                     if (isBitPacked6) comVal6 = compiledBytesN6[i]; else comVal6 = compiledBytes6[i];
                  }
                  else if (valCount6 < ushort.MaxValue) 
                  {
                     if (isBitPacked6) comVal6 = compiledShortN6[i]; else comVal6 = compiledShort6[i];
                  }
                  else 
                  { 
                     if (isBitPacked6) comVal6 = compiledIntN6[i]; else comVal6 = compiledInt6[i];
                  }
                  if (valCount7 < byte.MaxValue)
                  {
                     if (isBitPacked7) comVal7 = compiledBytesN7[i]; else comVal7 = compiledBytes7[i];
                  }
                  else if (valCount7 < ushort.MaxValue) 
                  {
                     if (isBitPacked7) comVal7 = compiledShortN7[i]; else comVal7 = compiledShort7[i];
                  }
                  else 
                  { 
                     if (isBitPacked7) comVal7 = compiledIntN7[i]; else comVal7 = compiledInt7[i];
                  }
                  if (valCount8 < byte.MaxValue)
                  {
                     if (isBitPacked8) comVal8 = compiledBytesN8[i]; else comVal8 = compiledBytes8[i];
                  }
                  else if (valCount8 < ushort.MaxValue) 
                  {
                     if (isBitPacked8) comVal8 = compiledShortN8[i]; else comVal8 = compiledShort8[i];
                  }
                  else 
                  { 
                     if (isBitPacked8) comVal8 = compiledIntN8[i]; else comVal8 = compiledInt8[i];
                  }
                  if (valCount9 < byte.MaxValue)
                  {
                     if (isBitPacked9) comVal9 = compiledBytesN9[i]; else comVal9 = compiledBytes9[i];
                  }
                  else if (valCount9 < ushort.MaxValue) 
                  {
                     if (isBitPacked9) comVal9 = compiledShortN9[i]; else comVal9 = compiledShort9[i];
                  }
                  else 
                  { 
                     if (isBitPacked9) comVal9 = compiledIntN9[i]; else comVal9 = compiledInt9[i];
                  }
                  if (valCount10 < byte.MaxValue)
                  {
                     if (isBitPacked10) comVal10 = compiledBytesN10[i]; else comVal10 = compiledBytes10[i];
                  }
                  else if (valCount10 < ushort.MaxValue) 
                  {
                     if (isBitPacked10) comVal10 = compiledShortN10[i]; else comVal10 = compiledShort10[i];
                  }
                  else 
                  { 
                     if (isBitPacked10) comVal10 = compiledIntN10[i]; else comVal10 = compiledInt10[i];
                  }
                  if (valCount11 < byte.MaxValue)
                  {
                     if (isBitPacked11) comVal11 = compiledBytesN11[i]; else comVal11 = compiledBytes11[i];
                  }
                  else if (valCount11 < ushort.MaxValue) 
                  {
                     if (isBitPacked11) comVal11 = compiledShortN11[i]; else comVal11 = compiledShort11[i];
                  }
                  else 
                  { 
                     if (isBitPacked11) comVal11 = compiledIntN11[i]; else comVal11 = compiledInt11[i];
                  }
                  if (valCount12 < byte.MaxValue)
                  {
                     if (isBitPacked12) comVal12 = compiledBytesN12[i]; else comVal12 = compiledBytes12[i];
                  }
                  else if (valCount12 < ushort.MaxValue) 
                  {
                     if (isBitPacked12) comVal12 = compiledShortN12[i]; else comVal12 = compiledShort12[i];
                  }
                  else 
                  { 
                     if (isBitPacked12) comVal12 = compiledIntN12[i]; else comVal12 = compiledInt12[i];
                  }
                  if (valCount13 < byte.MaxValue)
                  {
                     if (isBitPacked13) comVal13 = compiledBytesN13[i]; else comVal13 = compiledBytes13[i];
                  }
                  else if (valCount13 < ushort.MaxValue) 
                  {
                     if (isBitPacked13) comVal13 = compiledShortN13[i]; else comVal13 = compiledShort13[i];
                  }
                  else 
                  { 
                     if (isBitPacked13) comVal13 = compiledIntN13[i]; else comVal13 = compiledInt13[i];
                  }
                  if (valCount14 < byte.MaxValue)
                  {
                     if (isBitPacked14) comVal14 = compiledBytesN14[i]; else comVal14 = compiledBytes14[i];
                  }
                  else if (valCount14 < ushort.MaxValue) 
                  {
                     if (isBitPacked14) comVal14 = compiledShortN14[i]; else comVal14 = compiledShort14[i];
                  }
                  else 
                  { 
                     if (isBitPacked14) comVal14 = compiledIntN14[i]; else comVal14 = compiledInt14[i];
                  }
                  // Rows with any empty field are stored as groupCardinality. No real packed code
                  // can reach that value, because every real digit is below its valCount, so these
                  // rows sort after every real tuple and can be recognised afterwards.
                  if ((comVal1 == valCount1) | (comVal2 == valCount2) | (comVal3 == valCount3) | (comVal4 == valCount4) | (comVal5 == valCount5) | (comVal6 == valCount6) | (comVal7 == valCount7) | (comVal8 == valCount8) | (comVal9 == valCount9) | (comVal10 == valCount10) | (comVal11 == valCount11) | (comVal12 == valCount12) | (comVal13 == valCount13) | (comVal14 == valCount14))
                  {
                     workLong[i] = groupCardinality;
                  } 
                  else 
                  {
                     workLong[i] = radix1P * comVal1 +
                                   radix2P * comVal2 +
                                   radix3P * comVal3 +
                                   radix4P * comVal4 +
                                   radix5P * comVal5 +
                                   radix6P * comVal6 +
                                   radix7P * comVal7 +
                                   radix8P * comVal8 +
                                   radix9P * comVal9 +
                                   radix10P * comVal10 +
                                   radix11P * comVal11 +
                                   radix12P * comVal12 +
                                   radix13P * comVal13 +
                                   comVal14;
                  }
               }

            });
            t1.stop();
            t1.displayTimings();

            Timer t2 = new Timer("Sort");
            t2.start();
            // After the sort, equal codes sit next to each other and any empty-row sentinels sit
            // at the end, which makes a single linear pass enough to find the distinct values.
            PQuickSort.QuicksortParallel(workLong);
            t2.stop();
            t2.displayTimings();

            long prevValue;
            long recValue;
            List<long> xrefList = new List<long>();
            // The fast path requires more than 500,000 rows, so workLong[0] always exists.
            prevValue = workLong[0];

            // Since the sentinel sorts last, a sentinel at position 0 means every row has an empty
            // field, and the distinct count starts at zero.
            if (prevValue != groupCardinality)
            {
               uniqueValues = 1;
               xrefList.Add(prevValue);
            }
            else 
            {
               uniqueValues = 0;
            }
            // Each change from the previous value starts a new distinct value, so xrefList ends up
            // holding the distinct codes in ascending order, with the sentinel last if one
            // appeared.
            for (int i = 1; i < rowCount; i++)
            {
               recValue = workLong[i];
               if (prevValue != recValue)
               {
                  uniqueValues++;
                  xrefList.Add(recValue);
               }
               prevValue = recValue;
            }

            // A trailing sentinel was counted as a distinct value by the loop, so it is removed
            // from the count here. It stays at the end of xrefList, but every later loop stops at
            // uniqueValues and never reads it.
            if (prevValue == groupCardinality && uniqueValues > 0) 
               uniqueValues--;

            Timer t3 = new Timer("xref");
            t3.start();

            lookupDict = new DictionaryInt<long>(uniqueValues);
            outputXref = new Join_14<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14>[uniqueValues + 1];
            // Two independent jobs run at once. One decodes xrefList into tuples, with each slice
            // writing only its own slots. The other inserts the same codes into the dictionary in
            // list order, so the dictionary slot for xrefList[i] matches tuple slot i.
            Parallel.Invoke( 
               () => Parallel.For(0, parallel_chunks, ParallelHelper.getParallelOptions(), k =>
               {
                  // The slices here are over distinct values rather than rows, and use the same
                  // long arithmetic so the last slice ends at exactly uniqueValues.
                  int startPos = (int)((long)(uniqueValues) * k / (parallel_chunks));
                  int endPos = (int)((long)(uniqueValues) * (k+1) / (parallel_chunks));
                  if (k == parallel_chunks) endPos = uniqueValues;

                  Join_14<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14> newStruct;

                  {
                     int comValue1;
                     int comValue2;
                     int comValue3;
                     int comValue4;
                     int comValue5;
                     int comValue6;
                     int comValue7;
                     int comValue8;
                     int comValue9;
                     int comValue10;
                     int comValue11;
                     int comValue12;
                     int comValue13;
                     int comValue14;
                     long xrefL;
                     for (int i = startPos; i < endPos; i++)
                     {
                        xrefL = xrefList[i];

                        // This is the same mixed-radix decoding as the bitmap branch, except that
                        // each step keeps its remainder in a fresh local instead of updating one
                        // variable.
                        comValue1 = (int)(xrefL / radix1P);
                        long index1 = xrefL;
                        index1 -= comValue1 * radix1P;
                        newStruct.p1 = xref1[comValue1];

                        comValue2 = (int)(index1 / radix2P);
                        long index2 = index1;
                        index2 -= comValue2 * radix2P;
                        newStruct.p2 = xref2[comValue2];

                        comValue3 = (int)(index2 / radix3P);
                        long index3 = index2;
                        index3 -= comValue3 * radix3P;
                        newStruct.p3 = xref3[comValue3];

                        comValue4 = (int)(index3 / radix4P);
                        long index4 = index3;
                        index4 -= comValue4 * radix4P;
                        newStruct.p4 = xref4[comValue4];

                        comValue5 = (int)(index4 / radix5P);
                        long index5 = index4;
                        index5 -= comValue5 * radix5P;
                        newStruct.p5 = xref5[comValue5];

                        comValue6 = (int)(index5 / radix6P);
                        long index6 = index5;
                        index6 -= comValue6 * radix6P;
                        newStruct.p6 = xref6[comValue6];

                        comValue7 = (int)(index6 / radix7P);
                        long index7 = index6;
                        index7 -= comValue7 * radix7P;
                        newStruct.p7 = xref7[comValue7];

                        comValue8 = (int)(index7 / radix8P);
                        long index8 = index7;
                        index8 -= comValue8 * radix8P;
                        newStruct.p8 = xref8[comValue8];

                        comValue9 = (int)(index8 / radix9P);
                        long index9 = index8;
                        index9 -= comValue9 * radix9P;
                        newStruct.p9 = xref9[comValue9];

                        comValue10 = (int)(index9 / radix10P);
                        long index10 = index9;
                        index10 -= comValue10 * radix10P;
                        newStruct.p10 = xref10[comValue10];

                        comValue11 = (int)(index10 / radix11P);
                        long index11 = index10;
                        index11 -= comValue11 * radix11P;
                        newStruct.p11 = xref11[comValue11];

                        comValue12 = (int)(index11 / radix12P);
                        long index12 = index11;
                        index12 -= comValue12 * radix12P;
                        newStruct.p12 = xref12[comValue12];

                        comValue13 = (int)(index12 / radix13P);
                        long index13 = index12;
                        index13 -= comValue13 * radix13P;
                        newStruct.p13 = xref13[comValue13];

                        comValue14 = (int)(index13);
                        newStruct.p14 = xref14[comValue14];

                        outputXref[i] = newStruct;
                     }
                  }

               }),
               () =>
                  {
                     // The inserts are done sequentially on purpose: the dictionary is shared, and
                     // the slot each code receives depends on insertion order.
                     for (int xrefL = 0; xrefL < uniqueValues; xrefL++)
                     {
                        bool  dummy;
                        lookupDict.GetOrAddValueRef(xrefList[xrefL], out dummy);
                     }
                  });
            t3.stop();
            t3.displayTimings();
         }

         // Both strategies must leave exactly one dictionary entry per distinct tuple. Any other
         // count throws rather than building an inconsistent column.
         if (lookupDict.Count != uniqueValues)
            throw new Exception("Combined Column, uniqueness miscount exception");

         Timer t4 = new Timer("Lookup");

         t4.start();
      
         // One output code per row, plus one trailing slot.
         int[] outputInt = new int[rowCount + 1];       // Empty scalar will need to go to index.
      
         Parallel.For(0, parallel_chunks, ParallelHelper.getParallelOptions(), k =>
         {
            int comVal1;
            int comVal2;
            int comVal3;
            int comVal4;
            int comVal5;
            int comVal6;
            int comVal7;
            int comVal8;
            int comVal9;
            int comVal10;
            int comVal11;
            int comVal12;
            int comVal13;
            int comVal14;

            long targetLong;
            int startPos = (int)((long)(rowCount) * k / (parallel_chunks));
            int endPos = (int)((long)(rowCount) * (k+1) / (parallel_chunks));
            if (k == parallel_chunks) endPos = rowCount;
            for (int i = startPos; i < endPos; i++)
            {
               if (valCount1 < byte.MaxValue)
               {
                  if (isBitPacked1) comVal1 = compiledBytesN1[i]; else comVal1 = compiledBytes1[i];
               }
               else if (valCount1 < ushort.MaxValue) 
               {
                  if (isBitPacked1) comVal1 = compiledShortN1[i]; else comVal1 = compiledShort1[i];
               }
               else 
               { 
                  if (isBitPacked1) comVal1 = compiledIntN1[i]; else comVal1 = compiledInt1[i];
               }
               if (valCount2 < byte.MaxValue)
               {
                  if (isBitPacked2) comVal2 = compiledBytesN2[i]; else comVal2 = compiledBytes2[i];
               }
               else if (valCount2 < ushort.MaxValue) 
               {
                  if (isBitPacked2) comVal2 = compiledShortN2[i]; else comVal2 = compiledShort2[i];
               }
               else 
               { 
                  if (isBitPacked2) comVal2 = compiledIntN2[i]; else comVal2 = compiledInt2[i];
               }
               if (valCount3 < byte.MaxValue)
               {
                  if (isBitPacked3) comVal3 = compiledBytesN3[i]; else comVal3 = compiledBytes3[i];
               }
               else if (valCount3 < ushort.MaxValue) 
               {
                  if (isBitPacked3) comVal3 = compiledShortN3[i]; else comVal3 = compiledShort3[i];
               }
               else 
               { 
                  if (isBitPacked3) comVal3 = compiledIntN3[i]; else comVal3 = compiledInt3[i];
               }
               if (valCount4 < byte.MaxValue)
               {
                  if (isBitPacked4) comVal4 = compiledBytesN4[i]; else comVal4 = compiledBytes4[i];
               }
               else if (valCount4 < ushort.MaxValue) 
               {
                  if (isBitPacked4) comVal4 = compiledShortN4[i]; else comVal4 = compiledShort4[i];
               }
               else 
               { 
                  if (isBitPacked4) comVal4 = compiledIntN4[i]; else comVal4 = compiledInt4[i];
               }
               if (valCount5 < byte.MaxValue)
               {
                  if (isBitPacked5) comVal5 = compiledBytesN5[i]; else comVal5 = compiledBytes5[i];
               }
               else if (valCount5 < ushort.MaxValue) 
               {
                  if (isBitPacked5) comVal5 = compiledShortN5[i]; else comVal5 = compiledShort5[i];
               }
               else 
               { 
                  if (isBitPacked5) comVal5 = compiledIntN5[i]; else comVal5 = compiledInt5[i];
               }
               if (valCount6 < byte.MaxValue)
               {
                  if (isBitPacked6) comVal6 = compiledBytesN6[i]; else comVal6 = compiledBytes6[i];
               }
               else if (valCount6 < ushort.MaxValue) 
               {
                  if (isBitPacked6) comVal6 = compiledShortN6[i]; else comVal6 = compiledShort6[i];
               }
               else 
               { 
                  if (isBitPacked6) comVal6 = compiledIntN6[i]; else comVal6 = compiledInt6[i];
               }
               if (valCount7 < byte.MaxValue)
               {
                  if (isBitPacked7) comVal7 = compiledBytesN7[i]; else comVal7 = compiledBytes7[i];
               }
               else if (valCount7 < ushort.MaxValue) 
               {
                  if (isBitPacked7) comVal7 = compiledShortN7[i]; else comVal7 = compiledShort7[i];
               }
               else 
               { 
                  if (isBitPacked7) comVal7 = compiledIntN7[i]; else comVal7 = compiledInt7[i];
               }
               if (valCount8 < byte.MaxValue)
               {
                  if (isBitPacked8) comVal8 = compiledBytesN8[i]; else comVal8 = compiledBytes8[i];
               }
               else if (valCount8 < ushort.MaxValue) 
               {
                  if (isBitPacked8) comVal8 = compiledShortN8[i]; else comVal8 = compiledShort8[i];
               }
               else 
               { 
                  if (isBitPacked8) comVal8 = compiledIntN8[i]; else comVal8 = compiledInt8[i];
               }
               if (valCount9 < byte.MaxValue)
               {
                  if (isBitPacked9) comVal9 = compiledBytesN9[i]; else comVal9 = compiledBytes9[i];
               }
               else if (valCount9 < ushort.MaxValue) 
               {
                  if (isBitPacked9) comVal9 = compiledShortN9[i]; else comVal9 = compiledShort9[i];
               }
               else 
               { 
                  if (isBitPacked9) comVal9 = compiledIntN9[i]; else comVal9 = compiledInt9[i];
               }
               if (valCount10 < byte.MaxValue)
               {
                  if (isBitPacked10) comVal10 = compiledBytesN10[i]; else comVal10 = compiledBytes10[i];
               }
               else if (valCount10 < ushort.MaxValue) 
               {
                  if (isBitPacked10) comVal10 = compiledShortN10[i]; else comVal10 = compiledShort10[i];
               }
               else 
               { 
                  if (isBitPacked10) comVal10 = compiledIntN10[i]; else comVal10 = compiledInt10[i];
               }
               if (valCount11 < byte.MaxValue)
               {
                  if (isBitPacked11) comVal11 = compiledBytesN11[i]; else comVal11 = compiledBytes11[i];
               }
               else if (valCount11 < ushort.MaxValue) 
               {
                  if (isBitPacked11) comVal11 = compiledShortN11[i]; else comVal11 = compiledShort11[i];
               }
               else 
               { 
                  if (isBitPacked11) comVal11 = compiledIntN11[i]; else comVal11 = compiledInt11[i];
               }
               if (valCount12 < byte.MaxValue)
               {
                  if (isBitPacked12) comVal12 = compiledBytesN12[i]; else comVal12 = compiledBytes12[i];
               }
               else if (valCount12 < ushort.MaxValue) 
               {
                  if (isBitPacked12) comVal12 = compiledShortN12[i]; else comVal12 = compiledShort12[i];
               }
               else 
               { 
                  if (isBitPacked12) comVal12 = compiledIntN12[i]; else comVal12 = compiledInt12[i];
               }
               if (valCount13 < byte.MaxValue)
               {
                  if (isBitPacked13) comVal13 = compiledBytesN13[i]; else comVal13 = compiledBytes13[i];
               }
               else if (valCount13 < ushort.MaxValue) 
               {
                  if (isBitPacked13) comVal13 = compiledShortN13[i]; else comVal13 = compiledShort13[i];
               }
               else 
               { 
                  if (isBitPacked13) comVal13 = compiledIntN13[i]; else comVal13 = compiledInt13[i];
               }
               if (valCount14 < byte.MaxValue)
               {
                  if (isBitPacked14) comVal14 = compiledBytesN14[i]; else comVal14 = compiledBytes14[i];
               }
               else if (valCount14 < ushort.MaxValue) 
               {
                  if (isBitPacked14) comVal14 = compiledShortN14[i]; else comVal14 = compiledShort14[i];
               }
               else 
               { 
                  if (isBitPacked14) comVal14 = compiledIntN14[i]; else comVal14 = compiledInt14[i];
               }
               // A row with any empty field gets index uniqueValues, which is the extra default
               // slot of the value array.
               if ((comVal1 == valCount1) | (comVal2 == valCount2) | (comVal3 == valCount3) | (comVal4 == valCount4) | (comVal5 == valCount5) | (comVal6 == valCount6) | (comVal7 == valCount7) | (comVal8 == valCount8) | (comVal9 == valCount9) | (comVal10 == valCount10) | (comVal11 == valCount11) | (comVal12 == valCount12) | (comVal13 == valCount13) | (comVal14 == valCount14))
               {
                  outputInt[i] = uniqueValues;
               }
               else
               {
                  targetLong = radix1P * comVal1 +
                               radix2P * comVal2 +
                               radix3P * comVal3 +
                               radix4P * comVal4 +
                               radix5P * comVal5 +
                               radix6P * comVal6 +
                               radix7P * comVal7 +
                               radix8P * comVal8 +
                               radix9P * comVal9 +
                               radix10P * comVal10 +
                               radix11P * comVal11 +
                               radix12P * comVal12 +
                               radix13P * comVal13 +
                               comVal14;

                  // Every non-empty row's packed code was recorded by whichever strategy ran, so
                  // this lookup returns the slot of that row's tuple in outputXref.
                  outputInt[i] = lookupDict[targetLong];
               }
            }
         });

         // The trailing slot of the code array also holds the empty index, uniqueValues.
         outputInt[rowCount] = uniqueValues;

         // The output column receives its value array, row count, distinct count and per-row codes
         // first. The compiled, sorted and postCompile steps follow afterwards. The value array is
         // in ascending packed-code order.
         outputCol.setXref( outputXref);
         outputCol.setRowCount(rowCount);
         outputCol.setValueCount(uniqueValues);
      
         outputCol.setCompiledValues(outputInt);
         outputCol.setCompiled();
         outputCol.setSorted();
         outputCol.postCompile();
         t4.stop();
         t4.displayTimings();

      }
      else            // Fall back for small data...
      {
         // This is reached either because the packed code might not fit in a long, or because the
         // data is small or fast construction is disabled. Only the first case with more than
         // 500,000 rows and fast construction enabled hands off to the generated-code constructor.
         // Everything else is built row by row below.
         if ( !(nextCardinality < 9e18) && rowCount > 500000 && CombinedColumnConstructor.disableFastConstruction == false)
         {
            return (InMemoryColumn< Join_14<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14>   >)
                JoinStructConstructColumnCodeGen.constuctColumnAndExec(new List<InMemoryColumnBase> { col1, col2, col3, col4, col5, col6, col7, col8, col9, col10, col11, col12, col13, col14 });
         }

         {
            int comVal1;
            int comVal2;
            int comVal3;
            int comVal4;
            int comVal5;
            int comVal6;
            int comVal7;
            int comVal8;
            int comVal9;
            int comVal10;
            int comVal11;
            int comVal12;
            int comVal13;
            int comVal14;
            
            // A single struct is reused across rows. All fourteen fields are overwritten before
            // each Add, so no value carries over from the previous row.
            Join_14<P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14>  agg;
  
            for (int i = 0; i < rowCount; i++)
            {
               if (valCount1 < byte.MaxValue)
               {
                  if (isBitPacked1) comVal1 = compiledBytesN1[i]; else comVal1 = compiledBytes1[i];
               }
               else if (valCount1 < ushort.MaxValue) 
               {
                  if (isBitPacked1) comVal1 = compiledShortN1[i]; else comVal1 = compiledShort1[i];
               }
               else 
               { 
                  if (isBitPacked1) comVal1 = compiledIntN1[i]; else comVal1 = compiledInt1[i];
               }
               // The field is read from xref at the row's code even when that code equals
               // valCount, so each xref array must have an entry at index valCount.
               agg.p1 = xref1[comVal1];
               if (valCount2 < byte.MaxValue)
               {
                  if (isBitPacked2) comVal2 = compiledBytesN2[i]; else comVal2 = compiledBytes2[i];
               }
               else if (valCount2 < ushort.MaxValue) 
               {
                  if (isBitPacked2) comVal2 = compiledShortN2[i]; else comVal2 = compiledShort2[i];
               }
               else 
               { 
                  if (isBitPacked2) comVal2 = compiledIntN2[i]; else comVal2 = compiledInt2[i];
               }
               agg.p2 = xref2[comVal2];
               if (valCount3 < byte.MaxValue)
               {
                  if (isBitPacked3) comVal3 = compiledBytesN3[i]; else comVal3 = compiledBytes3[i];
               }
               else if (valCount3 < ushort.MaxValue) 
               {
                  if (isBitPacked3) comVal3 = compiledShortN3[i]; else comVal3 = compiledShort3[i];
               }
               else 
               { 
                  if (isBitPacked3) comVal3 = compiledIntN3[i]; else comVal3 = compiledInt3[i];
               }
               agg.p3 = xref3[comVal3];
               if (valCount4 < byte.MaxValue)
               {
                  if (isBitPacked4) comVal4 = compiledBytesN4[i]; else comVal4 = compiledBytes4[i];
               }
               else if (valCount4 < ushort.MaxValue) 
               {
                  if (isBitPacked4) comVal4 = compiledShortN4[i]; else comVal4 = compiledShort4[i];
               }
               else 
               { 
                  if (isBitPacked4) comVal4 = compiledIntN4[i]; else comVal4 = compiledInt4[i];
               }
               agg.p4 = xref4[comVal4];
               if (valCount5 < byte.MaxValue)
               {
                  if (isBitPacked5) comVal5 = compiledBytesN5[i]; else comVal5 = compiledBytes5[i];
               }
               else if (valCount5 < ushort.MaxValue) 
               {
                  if (isBitPacked5) comVal5 = compiledShortN5[i]; else comVal5 = compiledShort5[i];
               }
               else 
               { 
                  if (isBitPacked5) comVal5 = compiledIntN5[i]; else comVal5 = compiledInt5[i];
               }
               agg.p5 = xref5[comVal5];
               if (valCount6 < byte.MaxValue)
               {
                  if (isBitPacked6) comVal6 = compiledBytesN6[i]; else comVal6 = compiledBytes6[i];
               }
               else if (valCount6 < ushort.MaxValue) 
               {
                  if (isBitPacked6) comVal6 = compiledShortN6[i]; else comVal6 = compiledShort6[i];
               }
               else 
               { 
                  if (isBitPacked6) comVal6 = compiledIntN6[i]; else comVal6 = compiledInt6[i];
               }
               agg.p6 = xref6[comVal6];
               if (valCount7 < byte.MaxValue)
               {
                  if (isBitPacked7) comVal7 = compiledBytesN7[i]; else comVal7 = compiledBytes7[i];
               }
               else if (valCount7 < ushort.MaxValue) 
               {
                  if (isBitPacked7) comVal7 = compiledShortN7[i]; else comVal7 = compiledShort7[i];
               }
               else 
               { 
                  if (isBitPacked7) comVal7 = compiledIntN7[i]; else comVal7 = compiledInt7[i];
               }
               agg.p7 = xref7[comVal7];
               if (valCount8 < byte.MaxValue)
               {
                  if (isBitPacked8) comVal8 = compiledBytesN8[i]; else comVal8 = compiledBytes8[i];
               }
               else if (valCount8 < ushort.MaxValue) 
               {
                  if (isBitPacked8) comVal8 = compiledShortN8[i]; else comVal8 = compiledShort8[i];
               }
               else 
               { 
                  if (isBitPacked8) comVal8 = compiledIntN8[i]; else comVal8 = compiledInt8[i];
               }
               agg.p8 = xref8[comVal8];
               if (valCount9 < byte.MaxValue)
               {
                  if (isBitPacked9) comVal9 = compiledBytesN9[i]; else comVal9 = compiledBytes9[i];
               }
               else if (valCount9 < ushort.MaxValue) 
               {
                  if (isBitPacked9) comVal9 = compiledShortN9[i]; else comVal9 = compiledShort9[i];
               }
               else 
               { 
                  if (isBitPacked9) comVal9 = compiledIntN9[i]; else comVal9 = compiledInt9[i];
               }
               agg.p9 = xref9[comVal9];
               if (valCount10 < byte.MaxValue)
               {
                  if (isBitPacked10) comVal10 = compiledBytesN10[i]; else comVal10 = compiledBytes10[i];
               }
               else if (valCount10 < ushort.MaxValue) 
               {
                  if (isBitPacked10) comVal10 = compiledShortN10[i]; else comVal10 = compiledShort10[i];
               }
               else 
               { 
                  if (isBitPacked10) comVal10 = compiledIntN10[i]; else comVal10 = compiledInt10[i];
               }
               agg.p10 = xref10[comVal10];
               if (valCount11 < byte.MaxValue)
               {
                  if (isBitPacked11) comVal11 = compiledBytesN11[i]; else comVal11 = compiledBytes11[i];
               }
               else if (valCount11 < ushort.MaxValue) 
               {
                  if (isBitPacked11) comVal11 = compiledShortN11[i]; else comVal11 = compiledShort11[i];
               }
               else 
               { 
                  if (isBitPacked11) comVal11 = compiledIntN11[i]; else comVal11 = compiledInt11[i];
               }
               agg.p11 = xref11[comVal11];
               if (valCount12 < byte.MaxValue)
               {
                  if (isBitPacked12) comVal12 = compiledBytesN12[i]; else comVal12 = compiledBytes12[i];
               }
               else if (valCount12 < ushort.MaxValue) 
               {
                  if (isBitPacked12) comVal12 = compiledShortN12[i]; else comVal12 = compiledShort12[i];
               }
               else 
               { 
                  if (isBitPacked12) comVal12 = compiledIntN12[i]; else comVal12 = compiledInt12[i];
               }
               agg.p12 = xref12[comVal12];
               if (valCount13 < byte.MaxValue)
               {
                  if (isBitPacked13) comVal13 = compiledBytesN13[i]; else comVal13 = compiledBytes13[i];
               }
               else if (valCount13 < ushort.MaxValue) 
               {
                  if (isBitPacked13) comVal13 = compiledShortN13[i]; else comVal13 = compiledShort13[i];
               }
               else 
               { 
                  if (isBitPacked13) comVal13 = compiledIntN13[i]; else comVal13 = compiledInt13[i];
               }
               agg.p13 = xref13[comVal13];
               if (valCount14 < byte.MaxValue)
               {
                  if (isBitPacked14) comVal14 = compiledBytesN14[i]; else comVal14 = compiledBytes14[i];
               }
               else if (valCount14 < ushort.MaxValue) 
               {
                  if (isBitPacked14) comVal14 = compiledShortN14[i]; else comVal14 = compiledShort14[i];
               }
               else 
               { 
                  if (isBitPacked14) comVal14 = compiledIntN14[i]; else comVal14 = compiledInt14[i];
               }
               agg.p14 = xref14[comVal14];
               // The second argument is true when any component is empty, and it lets the column
               // treat that row as empty instead of as an ordinary tuple.
               outputCol.Add(agg, (comVal1==valCount1) | (comVal2==valCount2) | (comVal3==valCount3) | (comVal4==valCount4) | (comVal5==valCount5) | (comVal6==valCount6) | (comVal7==valCount7) | (comVal8==valCount8) | (comVal9==valCount9) | (comVal10==valCount10) | (comVal11==valCount11) | (comVal12==valCount12) | (comVal13==valCount13) | (comVal14==valCount14));
            }
         }

         // The row-by-row branch leaves building the value table and per-row codes to the column's
         // own parallel compile step, which the fast branches did by hand.
         outputCol.compileParallel();
      }
      
      // The combined name joins the fourteen source column names with "||", in argument order.
      System.Text.StringBuilder nameBuild= new System.Text.StringBuilder();
      nameBuild.Append(col1.getColumnName());
      nameBuild.Append("||");
      nameBuild.Append(col2.getColumnName());
      nameBuild.Append("||");
      nameBuild.Append(col3.getColumnName());
      nameBuild.Append("||");
      nameBuild.Append(col4.getColumnName());
      nameBuild.Append("||");
      nameBuild.Append(col5.getColumnName());
      nameBuild.Append("||");
      nameBuild.Append(col6.getColumnName());
      nameBuild.Append("||");
      nameBuild.Append(col7.getColumnName());
      nameBuild.Append("||");
      nameBuild.Append(col8.getColumnName());
      nameBuild.Append("||");
      nameBuild.Append(col9.getColumnName());
      nameBuild.Append("||");
      nameBuild.Append(col10.getColumnName());
      nameBuild.Append("||");
      nameBuild.Append(col11.getColumnName());
      nameBuild.Append("||");
      nameBuild.Append(col12.getColumnName());
      nameBuild.Append("||");
      nameBuild.Append(col13.getColumnName());
      nameBuild.Append("||");
      nameBuild.Append(col14.getColumnName());
      // The table name comes from col1 alone. The column is marked hidden and combined, so it
      // appears as a helper built from its sources rather than as an ordinary column.
      outputCol.setName(col1.getTableName(), nameBuild.ToString());
      outputCol.setHidden(true);
      outputCol.combinedColumn = true;

      return outputCol;
   }

  /// <summary>
  /// Builds the type's name in C# generic syntax from each type argument's Type.ToString, giving
  /// fully qualified names such as System.Int32.
  /// </summary>
  public static string getDataTypeCS()
  {
      System.Text.StringBuilder outputString= new System.Text.StringBuilder();
      outputString.Append("Join_14<");
      outputString.Append(typeof(P1).ToString());
      outputString.Append(",");
      outputString.Append(typeof(P2).ToString());
      outputString.Append(",");
      outputString.Append(typeof(P3).ToString());
      outputString.Append(",");
      outputString.Append(typeof(P4).ToString());
      outputString.Append(",");
      outputString.Append(typeof(P5).ToString());
      outputString.Append(",");
      outputString.Append(typeof(P6).ToString());
      outputString.Append(",");
      outputString.Append(typeof(P7).ToString());
      outputString.Append(",");
      outputString.Append(typeof(P8).ToString());
      outputString.Append(",");
      outputString.Append(typeof(P9).ToString());
      outputString.Append(",");
      outputString.Append(typeof(P10).ToString());
      outputString.Append(",");
      outputString.Append(typeof(P11).ToString());
      outputString.Append(",");
      outputString.Append(typeof(P12).ToString());
      outputString.Append(",");
      outputString.Append(typeof(P13).ToString());
      outputString.Append(",");
      outputString.Append(typeof(P14).ToString());
      outputString.Append(">");
      return outputString.ToString();
  }
   /// <summary>
   /// Sums the string length of each field's value, as reported by Util.getStringLength, across all
   /// fourteen fields.
   /// </summary>
   public int getStringLength()
   {
      return  Util.getStringLength(p1) +
              Util.getStringLength(p2) +
              Util.getStringLength(p3) +
              Util.getStringLength(p4) +
              Util.getStringLength(p5) +
              Util.getStringLength(p6) +
              Util.getStringLength(p7) +
              Util.getStringLength(p8) +
              Util.getStringLength(p9) +
              Util.getStringLength(p10) +
              Util.getStringLength(p11) +
              Util.getStringLength(p12) +
              Util.getStringLength(p13) +
              Util.getStringLength(p14);
   }

   /// <summary>
   /// Depends only on the type arguments, not on field values: it adds Util.getSize for each of P1
   /// through P14.
   /// </summary>
   public int getStructSize()
   {
      return      Util.getSize<P1>() +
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
        Util.getSize<P14>();
   }

   /// <summary>
   /// True if any of the fourteen type arguments is reported as a string type. The || stops at the
   /// first match.
   /// </summary>
   public bool  containsStrings()
   {
      return          Util.isString<P1>() ||
        Util.isString<P2>() ||
        Util.isString<P3>() ||
        Util.isString<P4>() ||
        Util.isString<P5>() ||
        Util.isString<P6>() ||
        Util.isString<P7>() ||
        Util.isString<P8>() ||
        Util.isString<P9>() ||
        Util.isString<P10>() ||
        Util.isString<P11>() ||
        Util.isString<P12>() ||
        Util.isString<P13>() ||
        Util.isString<P14>();
   }
}
}
