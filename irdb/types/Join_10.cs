/*
 * Defines a ten-field value tuple that is compared, ordered and hashed field by field, and builds
 * a hidden combined column from ten compiled columns of equal length. For large inputs whose
 * combined code space fits in a 64-bit integer, each row's ten per-column codes are packed into
 * one mixed-radix key. Distinct keys are found with a shared bitmap or a parallel sort, then
 * decoded back into tuples and numbered through a dictionary, and every row is mapped to its
 * number. Larger code spaces go to a generated constructor, and small inputs are appended row by
 * row and then compiled.
 */
using irdb.DictionarySlim;
using irdb.sort;
using System;
using System.Collections.Generic;
using System.Numerics;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace irdb
{
    /// <summary>
    /// Value tuple of ten fields. Equality, ordering and hashing all go through static per-type
    /// comparers. The three size helpers at the end of the struct serve its JSMeasurer side.
    /// </summary>
    public struct Join_10<
    P1, P2, P3, P4, P5, P6, P7, P8, P9, P10
  > : System.IComparable<Join_10<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10>>, System.IEquatable<Join_10<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10>>, JSMeasurer where P1 : IComparable<P1>, IEquatable<P1> where P2 : IComparable<P2>, IEquatable<P2> where P3 : IComparable<P3>, IEquatable<P3> where P4 : IComparable<P4>, IEquatable<P4> where P5 : IComparable<P5>, IEquatable<P5> where P6 : IComparable<P6>, IEquatable<P6> where P7 : IComparable<P7>, IEquatable<P7> where P8 : IComparable<P8>, IEquatable<P8> where P9 : IComparable<P9>, IEquatable<P9> where P10 : IComparable<P10>, IEquatable<P10>
    {
        /// <summary>
        /// Fields are public and mutable. constructColumn keeps one scratch instance and overwrites
        /// its fields for every decoded row or key.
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

        /// <summary>
        /// Private, so code outside this struct builds instances from default and then assigns the
        /// fields, as constructColumn does.
        /// </summary>
        private Join_10(P1 p1, P2 p2, P3 p3, P4 p4, P5 p5, P6 p6, P7 p7, P8 p8, P9 p9, P10 p10)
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
        }

      /// <summary>
      /// Equality comparers are resolved once per closed generic type and shared by every instance
      /// and thread. Equals and GetHashCode both use them, so tuples that compare equal also hash
      /// alike.
      /// </summary>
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

      /// <summary>
      /// Compares the fields in order p1 to p10 and stops at the first pair that is not equal.
      /// </summary>
      public bool Equals(Join_10<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10> that)
      { 
        return p1Equality.Equals(p1, that.p1) &&
    p2Equality.Equals(p2, that.p2) &&
    p3Equality.Equals(p3, that.p3) &&
    p4Equality.Equals(p4, that.p4) &&
    p5Equality.Equals(p5, that.p5) &&
    p6Equality.Equals(p6, that.p6) &&
    p7Equality.Equals(p7, that.p7) &&
    p8Equality.Equals(p8, that.p8) &&
    p9Equality.Equals(p9, that.p9) &&
    p10Equality.Equals(p10, that.p10);
      }

      /// <summary>
      /// Both operators delegate to Equals, so they follow the same per-field equality comparers.
      /// </summary>
      public static bool operator == (Join_10<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10> lhs, Join_10<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10> rhs)
      {
        return lhs.Equals(rhs);
      }

      public static bool operator != (Join_10<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10> lhs, Join_10<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10> rhs)
      {
        return !lhs.Equals(rhs);
      }

      /// <summary>
      /// Ordering comparers, also built once per closed type; CompareTo is the only method that
      /// uses them.
      /// </summary>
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

      /// <summary>
      /// Lexicographic order: the first field that differs decides the sign, and later fields only
      /// break ties. For example, a tuple starting (1, 9, ...) sorts before one starting (2, 0,
      /// ...) because p1 alone decides. The result is 0 only when all ten comparisons return 0.
      /// </summary>
      public int CompareTo(Join_10<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10> other)
      { 
        int compareVal;
        compareVal = p1Comp.Compare(p1, other.p1);
        if (compareVal != 0)
          return compareVal;
        compareVal = p2Comp.Compare(p2, other.p2);
        if (compareVal != 0)
          return compareVal;
        compareVal = p3Comp.Compare(p3, other.p3);
        if (compareVal != 0)
          return compareVal;
        compareVal = p4Comp.Compare(p4, other.p4);
        if (compareVal != 0)
          return compareVal;
        compareVal = p5Comp.Compare(p5, other.p5);
        if (compareVal != 0)
          return compareVal;
        compareVal = p6Comp.Compare(p6, other.p6);
        if (compareVal != 0)
          return compareVal;
        compareVal = p7Comp.Compare(p7, other.p7);
        if (compareVal != 0)
          return compareVal;
        compareVal = p8Comp.Compare(p8, other.p8);
        if (compareVal != 0)
          return compareVal;
        compareVal = p9Comp.Compare(p9, other.p9);
        if (compareVal != 0)
          return compareVal;
        compareVal = p10Comp.Compare(p10, other.p10);
        if (compareVal != 0)
          return compareVal;
        return 0;
      }

      /// <summary>
      /// Each field's hash is scaled by its own multiplier before the ten are summed. As a result,
      /// the same value placed in a different field adds a different amount.
      /// </summary>
      public override int GetHashCode()
      { 
        return p1Equality.GetHashCode(p1) * 40239131 +
    p2Equality.GetHashCode(p2) * 74293 +
    p3Equality.GetHashCode(p3) * 901 +
    p4Equality.GetHashCode(p4) * 39134129 +
    p5Equality.GetHashCode(p5) * 213449 +
    p6Equality.GetHashCode(p6) * 3812379 +
    p7Equality.GetHashCode(p7) * 1103 +
    p8Equality.GetHashCode(p8) * 1327 +
    p9Equality.GetHashCode(p9) * 1597 +
    p10Equality.GetHashCode(p10) * 1931;
      }

      /// <summary>
      /// Builds the combined column. Every argument must be an InMemoryColumn of the matching
      /// element type, or the casts below throw InvalidCastException.
      /// </summary>
      public static InMemoryColumn<Join_10<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10>> constructColumn(InMemoryColumnBase p_col1, InMemoryColumnBase p_col2, InMemoryColumnBase p_col3, InMemoryColumnBase p_col4, InMemoryColumnBase p_col5, InMemoryColumnBase p_col6, InMemoryColumnBase p_col7, InMemoryColumnBase p_col8, InMemoryColumnBase p_col9, InMemoryColumnBase p_col10)
      {
        InMemoryColumn<P1> col1 = (InMemoryColumn<P1>) p_col1;
        InMemoryColumn<P2> col2 = (InMemoryColumn<P2>) p_col2;
        InMemoryColumn<P3> col3 = (InMemoryColumn<P3>) p_col3;
        InMemoryColumn<P4> col4 = (InMemoryColumn<P4>) p_col4;
        InMemoryColumn<P5> col5 = (InMemoryColumn<P5>) p_col5;
        InMemoryColumn<P6> col6 = (InMemoryColumn<P6>) p_col6;
        InMemoryColumn<P7> col7 = (InMemoryColumn<P7>) p_col7;
        InMemoryColumn<P8> col8 = (InMemoryColumn<P8>) p_col8;
        InMemoryColumn<P9> col9 = (InMemoryColumn<P9>) p_col9;
        InMemoryColumn<P10> col10 = (InMemoryColumn<P10>) p_col10;
        // Each column's row count is checked against col1's. Any mismatch returns null instead of
        // throwing, so callers must test the result.
        if(col1.getRowCount()!=col2.getRowCount())
          return null;
        if(col1.getRowCount()!=col3.getRowCount())
          return null;
        if(col1.getRowCount()!=col4.getRowCount())
          return null;
        if(col1.getRowCount()!=col5.getRowCount())
          return null;
        if(col1.getRowCount()!=col6.getRowCount())
          return null;
        if(col1.getRowCount()!=col7.getRowCount())
          return null;
        if(col1.getRowCount()!=col8.getRowCount())
          return null;
        if(col1.getRowCount()!=col9.getRowCount())
          return null;
        if(col1.getRowCount()!=col10.getRowCount())
          return null;
        // Created empty. The fast path fills it through the setters near the end, and the
        // row-by-row path fills it through Add.
        InMemoryColumn<Join_10<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10>> outputColumn = new InMemoryColumn<Join_10<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10>>();
        // vdt serves two purposes: its runtime type name labels the output column, and the
        // row-by-row path reuses it as the scratch tuple for each row.
        Join_10<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10> vdt = default(Join_10<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10>);
        outputColumn.setDataType(vdt.GetType().ToString());
        // xref turns a column's integer code into its value. Decoding code n of column k is
        // xrefk[n], both here and when building outputXref.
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
        // Value count per column. A code equal to this count is a special code: the fast paths
        // keep it out of the key space, and the row-by-row path reports it through Add's flag.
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
        // All six storage views are fetched up front. Each row reads only the view chosen by value
        // count and bit-packing, so the other views are never indexed.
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
        // The N variants are indexed like arrays and are read instead of the plain arrays whenever
        // the column reports itself as bit-packed.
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
        // Taken from col1; the checks above make it the row count of all ten columns.
        int rowCount = col1.getRowCount();
        // groupCardinality is the product of (1 + value count) over all ten columns, which is the
        // size of the mixed-radix key space including each column's special code. For example,
        // value counts of 3 and 4 on two columns, with every other column at 0, give 4 * 5 = 20
        // possible keys.
        Int64 groupCardinality = 1 + valCount1;
        // The same product in double cannot wrap, so it serves as the overflow test. The Int64
        // product is used only when this double stays under 9e18, which is just below
        // Int64.MaxValue.
        double groupCardinalityTest = 1 + valCount1;
        groupCardinalityTest *= (1 + valCount2);
        groupCardinality = groupCardinality * (1 + valCount2);
        groupCardinalityTest *= (1 + valCount3);
        groupCardinality = groupCardinality * (1 + valCount3);
        groupCardinalityTest *= (1 + valCount4);
        groupCardinality = groupCardinality * (1 + valCount4);
        groupCardinalityTest *= (1 + valCount5);
        groupCardinality = groupCardinality * (1 + valCount5);
        groupCardinalityTest *= (1 + valCount6);
        groupCardinality = groupCardinality * (1 + valCount6);
        groupCardinalityTest *= (1 + valCount7);
        groupCardinality = groupCardinality * (1 + valCount7);
        groupCardinalityTest *= (1 + valCount8);
        groupCardinality = groupCardinality * (1 + valCount8);
        groupCardinalityTest *= (1 + valCount9);
        groupCardinality = groupCardinality * (1 + valCount9);
        groupCardinalityTest *= (1 + valCount10);
        groupCardinality = groupCardinality * (1 + valCount10);
        // Every parallel stage splits its range into this many contiguous chunks. Chunk k covers
        // [n*k/32, n*(k+1)/32), computed in Int64 because k is Int64, so the last chunk ends
        // exactly at n.
        int parallel_chunks = 32;
        // Becomes the number of distinct non-special tuples, which is also the output's value
        // count and its special code.
        Int32 uniqueValues;
        /*
         * Fast Construction Section Start
         */
        bool cardinalityFits = groupCardinalityTest < 9e18;
        // Fast construction needs a key space that fits in Int64, more than 500,000 rows, and the
        // global switch left on. Otherwise control falls to the else branch near the end.
        if(cardinalityFits && rowCount > 500_000 && !CombinedColumnConstructor.disableFastConstruction)
        {
          // Starts at zero because the sort path raises it to one only when the first sorted key
          // is a real one.
          uniqueValues = 0;
          DictionaryInt<Int64> lookupDict = null;
          Join_10<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10>[] outputXref = null;
          // Radix weights for the key. Column 10 is least significant, with weight 1, and each
          // weight is the previous one times (1 + value count) of the column after it. With value
          // counts 4 for column 10 and 2 for column 9, radix10P = 1, radix9P = 5 and radix8P = 15,
          // so codes 1 and 3 in columns 9 and 10 add 1*5 + 3*1 = 8.
          Int64 radix10P = 1;
          Int64 radix9P = radix10P * (1 + col10.getValueCount());
          Int64 radix8P = radix9P * (1 + col9.getValueCount());
          Int64 radix7P = radix8P * (1 + col8.getValueCount());
          Int64 radix6P = radix7P * (1 + col7.getValueCount());
          Int64 radix5P = radix6P * (1 + col6.getValueCount());
          Int64 radix4P = radix5P * (1 + col5.getValueCount());
          Int64 radix3P = radix4P * (1 + col4.getValueCount());
          Int64 radix2P = radix3P * (1 + col3.getValueCount());
          Int64 radix1P = radix2P * (1 + col2.getValueCount());
          // The bitmap path needs fewer than a billion possible keys, which keeps the bitmap under
          // about 125 MB of ints. It also needs groupCardinality/64 < rowCount, so the bitmap is
          // small relative to the rows. Otherwise distinct keys are found by sorting.
          if(groupCardinality < 1_000_000_000 && (groupCardinality>>6) < rowCount)
          {
            // Each Timer pair only measures and prints a stage; it has no effect on the column
            // being built.
            Timer ti = new Timer("Bitmap");
            ti.start();
            // One bit per possible key: key cb lives in word cb>>5 at bit cb&31. The two extra
            // words cover the rounding down of the shift.
            int[] uniqueValueBitmap = new int[2 + ((groupCardinality >> 5))];
            Int64 compoundBitmap = 0;
            // Rows in different chunks can set bits in the same word, which is why bits are set
            // with the compare-and-swap below rather than a plain OR.
            Parallel.For(0, (Int64) parallel_chunks, ParallelHelper.getParallelOptions(), k => {
              int start = (int) (rowCount * k / parallel_chunks);
              int pastEnd = (int) (rowCount * (k + 1) / parallel_chunks);
              if(k == parallel_chunks)
                pastEnd = rowCount;
              Int64 cb = 0;
              // Each chunk has its own SpinWait, so back-off under contention is tracked per
              // worker.
              SpinWait spinner = new SpinWait();
              int currentValue = 0;
              int newValue = 0;
              int compBit1 = 0;
              int compBit2 = 0;
              int compBit3 = 0;
              int compBit4 = 0;
              int compBit5 = 0;
              int compBit6 = 0;
              int compBit7 = 0;
              int compBit8 = 0;
              int compBit9 = 0;
              int compBit10 = 0;
              for(int i = start; i < pastEnd; ++i)
              {
                // Code width follows the value count. Under 255 the codes are read as bytes, under
                // 65535 as ushorts, and otherwise as ints; bit-packed columns read the matching N
                // view. The same choice is repeated for all ten columns in every pass.
                if(valCount1 < 255)
                {
                  compBit1 = isBitPacked1 ? compiledBytesN1[i] : compiledBytes1[i];
                }
                else if(valCount1 < 65535)
                {
                  compBit1 = isBitPacked1? compiledShortN1[i] : compiledShort1[i];
                }
                else 
                {
                  compBit1 = isBitPacked1 ? compiledIntN1[i] : compiledInt1[i];
                }
                if(valCount2 < 255)
                {
                  compBit2 = isBitPacked2 ? compiledBytesN2[i] : compiledBytes2[i];
                }
                else if(valCount2 < 65535)
                {
                  compBit2 = isBitPacked2? compiledShortN2[i] : compiledShort2[i];
                }
                else 
                {
                  compBit2 = isBitPacked2 ? compiledIntN2[i] : compiledInt2[i];
                }
                if(valCount3 < 255)
                {
                  compBit3 = isBitPacked3 ? compiledBytesN3[i] : compiledBytes3[i];
                }
                else if(valCount3 < 65535)
                {
                  compBit3 = isBitPacked3? compiledShortN3[i] : compiledShort3[i];
                }
                else 
                {
                  compBit3 = isBitPacked3 ? compiledIntN3[i] : compiledInt3[i];
                }
                if(valCount4 < 255)
                {
                  compBit4 = isBitPacked4 ? compiledBytesN4[i] : compiledBytes4[i];
                }
                else if(valCount4 < 65535)
                {
                  compBit4 = isBitPacked4? compiledShortN4[i] : compiledShort4[i];
                }
                else 
                {
                  compBit4 = isBitPacked4 ? compiledIntN4[i] : compiledInt4[i];
                }
                if(valCount5 < 255)
                {
                  compBit5 = isBitPacked5 ? compiledBytesN5[i] : compiledBytes5[i];
                }
                else if(valCount5 < 65535)
                {
                  compBit5 = isBitPacked5? compiledShortN5[i] : compiledShort5[i];
                }
                else 
                {
                  compBit5 = isBitPacked5 ? compiledIntN5[i] : compiledInt5[i];
                }
                if(valCount6 < 255)
                {
                  compBit6 = isBitPacked6 ? compiledBytesN6[i] : compiledBytes6[i];
                }
                else if(valCount6 < 65535)
                {
                  compBit6 = isBitPacked6? compiledShortN6[i] : compiledShort6[i];
                }
                else 
                {
                  compBit6 = isBitPacked6 ? compiledIntN6[i] : compiledInt6[i];
                }
                if(valCount7 < 255)
                {
                  compBit7 = isBitPacked7 ? compiledBytesN7[i] : compiledBytes7[i];
                }
                else if(valCount7 < 65535)
                {
                  compBit7 = isBitPacked7? compiledShortN7[i] : compiledShort7[i];
                }
                else 
                {
                  compBit7 = isBitPacked7 ? compiledIntN7[i] : compiledInt7[i];
                }
                if(valCount8 < 255)
                {
                  compBit8 = isBitPacked8 ? compiledBytesN8[i] : compiledBytes8[i];
                }
                else if(valCount8 < 65535)
                {
                  compBit8 = isBitPacked8? compiledShortN8[i] : compiledShort8[i];
                }
                else 
                {
                  compBit8 = isBitPacked8 ? compiledIntN8[i] : compiledInt8[i];
                }
                if(valCount9 < 255)
                {
                  compBit9 = isBitPacked9 ? compiledBytesN9[i] : compiledBytes9[i];
                }
                else if(valCount9 < 65535)
                {
                  compBit9 = isBitPacked9? compiledShortN9[i] : compiledShort9[i];
                }
                else 
                {
                  compBit9 = isBitPacked9 ? compiledIntN9[i] : compiledInt9[i];
                }
                if(valCount10 < 255)
                {
                  compBit10 = isBitPacked10 ? compiledBytesN10[i] : compiledBytes10[i];
                }
                else if(valCount10 < 65535)
                {
                  compBit10 = isBitPacked10? compiledShortN10[i] : compiledShort10[i];
                }
                else 
                {
                  compBit10 = isBitPacked10 ? compiledIntN10[i] : compiledInt10[i];
                }
                // Packs the ten codes into one key using the radix weights. As long as each code
                // is at most its column's value count, distinct code tuples give distinct keys,
                // all below groupCardinality.
                cb = radix1P*compBit1+radix2P*compBit2+radix3P*compBit3+radix4P*compBit4+radix5P*compBit5+radix6P*compBit6+radix7P*compBit7+radix8P*compBit8+radix9P*compBit9+radix10P*compBit10;
                // Rows holding any special code are left out of the bitmap. They get the output's
                // special code in the lookup pass instead.
                if(compBit1 != valCount1 && compBit2 != valCount2 && compBit3 != valCount3 && compBit4 != valCount4 && compBit5 != valCount5 && compBit6 != valCount6 && compBit7 != valCount7 && compBit8 != valCount8 && compBit9 != valCount9 && compBit10 != valCount10)
                {
                // Optimistic update: the OR is written only if the word is unchanged since it was
                // read. Otherwise the loop spins, rereads and retries, so a bit set at the same
                // moment by another chunk is never lost.
                currentValue = uniqueValueBitmap[cb >> 5];
                // For cb = 70, this is word 70>>5 = 2 with mask 1 << 6.
                newValue = (int) (currentValue | (( 1 << ((int) cb & 31))));
                if(Interlocked.CompareExchange(ref uniqueValueBitmap[cb>>5], newValue, currentValue) != currentValue)
                {
                  do
                  {
                    spinner.SpinOnce();
                  currentValue = uniqueValueBitmap[cb >> 5];
                  newValue = (int) (currentValue | (( 1 << ((int) cb & 31))));
                  } while(Interlocked.CompareExchange(ref uniqueValueBitmap[cb >> 5], newValue, currentValue) != currentValue);
                }
                }
              }
              });
            ti.stop();
            ti.displayTimings();

            Timer tc = new Timer("Bit Counter");
            tc.start();
            // The number of set bits equals the number of distinct non-special tuples in the
            // input.
            uniqueValues = BitCounter.CountBitsParallel(uniqueValueBitmap);
            tc.stop();
            tc.displayTimings();



            Timer t3 = new Timer("xref");
            t3.start();

            // The dictionary is sized for the exact count. outputXref gets one extra slot at index
            // uniqueValues; nothing writes it, so it stays default and is the entry behind the
            // special output code.
            lookupDict = new DictionarySlim.DictionaryInt<Int64>(uniqueValues);
            outputXref = new Join_10<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10>[uniqueValues + 1];
            // Single-bit masks, so bit pos of a word can be tested with one AND.
            int[] radixPos = new int[32];
            for (int radixPower = 0; radixPower < 32; radixPower++)
            {
                radixPos[radixPower] = 1 << radixPower;
            }
            int outputCount = 0;
            int test1;
            int test2;
            int test3;
            int test4;
            int test5;
            int test6;
            int test7;
            int test8;
            int test9;
            int test10;
            int pos;
            int bitMapValue = 0;
            Join_10<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10> vt = default(Join_10<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10>);
            int outputCountID = 0;
            // Words are scanned in ascending order and bits from low to high, so keys come out in
            // ascending numeric order. Because column 1 carries the largest weight, that is also
            // lexicographic order of the code tuples, and ids are handed out in that order.
            for(int j = 0; j < uniqueValueBitmap.Length; ++j)
            {
              if(uniqueValueBitmap[j] != 0)
              {
                bitMapValue = uniqueValueBitmap[j];
                // rangeValue is the key of bit 0 of word j. It advances by one for each bit
                // position, whether or not that bit is set.
                Int64 rangeValue = ((Int64) j) << 5;
                compoundBitmap = rangeValue;
                for(pos = 0; pos < 32; ++pos)
                {

                  // Restarted from the current key at each bit because the decoding below consumes
                  // it.
                  compoundBitmap = rangeValue;
                if((bitMapValue & radixPos[pos]) != 0)
                {
                  // Decodes by successive division. The quotient by radix1P is column 1's code,
                  // the remainder moves on to radix2P, and whatever is left after radix9P is
                  // column 10's code. Key 8 with the earlier example radixes gives 8/5 = 1 for
                  // column 9 and 3 for column 10.
                  test1 = (int) (compoundBitmap / radix1P);
                  compoundBitmap = compoundBitmap - test1 * radix1P;
                  vt.p1 = xref1[test1];
                  test2 = (int) (compoundBitmap / radix2P);
                  compoundBitmap = compoundBitmap - test2 * radix2P;
                  vt.p2 = xref2[test2];
                  test3 = (int) (compoundBitmap / radix3P);
                  compoundBitmap = compoundBitmap - test3 * radix3P;
                  vt.p3 = xref3[test3];
                  test4 = (int) (compoundBitmap / radix4P);
                  compoundBitmap = compoundBitmap - test4 * radix4P;
                  vt.p4 = xref4[test4];
                  test5 = (int) (compoundBitmap / radix5P);
                  compoundBitmap = compoundBitmap - test5 * radix5P;
                  vt.p5 = xref5[test5];
                  test6 = (int) (compoundBitmap / radix6P);
                  compoundBitmap = compoundBitmap - test6 * radix6P;
                  vt.p6 = xref6[test6];
                  test7 = (int) (compoundBitmap / radix7P);
                  compoundBitmap = compoundBitmap - test7 * radix7P;
                  vt.p7 = xref7[test7];
                  test8 = (int) (compoundBitmap / radix8P);
                  compoundBitmap = compoundBitmap - test8 * radix8P;
                  vt.p8 = xref8[test8];
                  test9 = (int) (compoundBitmap / radix9P);
                  compoundBitmap = compoundBitmap - test9 * radix9P;
                  vt.p9 = xref9[test9];
                  test10 = (int) compoundBitmap;
                  vt.p10 = xref10[test10];


                  // vt is a struct, so this assignment copies its current fields into the array
                  // slot. Reusing vt for the next key leaves stored entries untouched.
                  outputXref[outputCount] = vt;
                  // Adds the key and takes back the id the dictionary returns. The code requires
                  // that id to equal the tuple's slot in outputXref, so ids must be issued in
                  // insertion order from 0; any mismatch throws.
                  outputCountID = lookupDict.GetOrAddValueRef(rangeValue, out _);
                  if(outputCount != outputCountID)
                    throw new Exception("outputCount Different");
                  ++outputCount;
                }
                  ++rangeValue;
                
                }

              }
            }
          t3.stop();
          t3.displayTimings();
          }
          else
          {

          // Sort path: one Int64 key is stored per row, the keys are sorted in parallel, and a
          // linear scan then finds the distinct values.
          Timer ts = new Timer("Array Setup");
          ts.start();
          // One key per row, so this stage needs rowCount * 8 bytes in addition to the input
          // columns.
          Int64[] workLong = new Int64[rowCount];
          
          Parallel.For(0, (Int64) parallel_chunks, ParallelHelper.getParallelOptions(), k => {
            int start = (int) (rowCount * k / parallel_chunks);
            int pastEnd = (int) (rowCount * (k + 1) / parallel_chunks);
            if(k == parallel_chunks)
              pastEnd = rowCount;
            int compBit1 = 0;
            int compBit2 = 0;
            int compBit3 = 0;
            int compBit4 = 0;
            int compBit5 = 0;
            int compBit6 = 0;
            int compBit7 = 0;
            int compBit8 = 0;
            int compBit9 = 0;
            int compBit10 = 0;
            for(int i = start; i < pastEnd; ++i)
            {
              // Same code-width and bit-packing choice as in the bitmap pass, so both passes build
              // identical keys.
              if(valCount1 < 255)
              {
                compBit1 = isBitPacked1 ? compiledBytesN1[i] : compiledBytes1[i];
              }
              else if(valCount1 < 65535)
              {
                compBit1 = isBitPacked1? compiledShortN1[i] : compiledShort1[i];
              }
              else 
              {
                compBit1 = isBitPacked1 ? compiledIntN1[i] : compiledInt1[i];
              }
              if(valCount2 < 255)
              {
                compBit2 = isBitPacked2 ? compiledBytesN2[i] : compiledBytes2[i];
              }
              else if(valCount2 < 65535)
              {
                compBit2 = isBitPacked2? compiledShortN2[i] : compiledShort2[i];
              }
              else 
              {
                compBit2 = isBitPacked2 ? compiledIntN2[i] : compiledInt2[i];
              }
              if(valCount3 < 255)
              {
                compBit3 = isBitPacked3 ? compiledBytesN3[i] : compiledBytes3[i];
              }
              else if(valCount3 < 65535)
              {
                compBit3 = isBitPacked3? compiledShortN3[i] : compiledShort3[i];
              }
              else 
              {
                compBit3 = isBitPacked3 ? compiledIntN3[i] : compiledInt3[i];
              }
              if(valCount4 < 255)
              {
                compBit4 = isBitPacked4 ? compiledBytesN4[i] : compiledBytes4[i];
              }
              else if(valCount4 < 65535)
              {
                compBit4 = isBitPacked4? compiledShortN4[i] : compiledShort4[i];
              }
              else 
              {
                compBit4 = isBitPacked4 ? compiledIntN4[i] : compiledInt4[i];
              }
              if(valCount5 < 255)
              {
                compBit5 = isBitPacked5 ? compiledBytesN5[i] : compiledBytes5[i];
              }
              else if(valCount5 < 65535)
              {
                compBit5 = isBitPacked5? compiledShortN5[i] : compiledShort5[i];
              }
              else 
              {
                compBit5 = isBitPacked5 ? compiledIntN5[i] : compiledInt5[i];
              }
              if(valCount6 < 255)
              {
                compBit6 = isBitPacked6 ? compiledBytesN6[i] : compiledBytes6[i];
              }
              else if(valCount6 < 65535)
              {
                compBit6 = isBitPacked6? compiledShortN6[i] : compiledShort6[i];
              }
              else 
              {
                compBit6 = isBitPacked6 ? compiledIntN6[i] : compiledInt6[i];
              }
              if(valCount7 < 255)
              {
                compBit7 = isBitPacked7 ? compiledBytesN7[i] : compiledBytes7[i];
              }
              else if(valCount7 < 65535)
              {
                compBit7 = isBitPacked7? compiledShortN7[i] : compiledShort7[i];
              }
              else 
              {
                compBit7 = isBitPacked7 ? compiledIntN7[i] : compiledInt7[i];
              }
              if(valCount8 < 255)
              {
                compBit8 = isBitPacked8 ? compiledBytesN8[i] : compiledBytes8[i];
              }
              else if(valCount8 < 65535)
              {
                compBit8 = isBitPacked8? compiledShortN8[i] : compiledShort8[i];
              }
              else 
              {
                compBit8 = isBitPacked8 ? compiledIntN8[i] : compiledInt8[i];
              }
              if(valCount9 < 255)
              {
                compBit9 = isBitPacked9 ? compiledBytesN9[i] : compiledBytes9[i];
              }
              else if(valCount9 < 65535)
              {
                compBit9 = isBitPacked9? compiledShortN9[i] : compiledShort9[i];
              }
              else 
              {
                compBit9 = isBitPacked9 ? compiledIntN9[i] : compiledInt9[i];
              }
              if(valCount10 < 255)
              {
                compBit10 = isBitPacked10 ? compiledBytesN10[i] : compiledBytes10[i];
              }
              else if(valCount10 < 65535)
              {
                compBit10 = isBitPacked10? compiledShortN10[i] : compiledShort10[i];
              }
              else 
              {
                compBit10 = isBitPacked10 ? compiledIntN10[i] : compiledInt10[i];
              }
              // A row with any special code gets groupCardinality, which is larger than every real
              // key, so all such rows sort together to the end.
              if(compBit1 == valCount1 || compBit2 == valCount2 || compBit3 == valCount3 || compBit4 == valCount4 || compBit5 == valCount5 || compBit6 == valCount6 || compBit7 == valCount7 || compBit8 == valCount8 || compBit9 == valCount9 || compBit10 == valCount10)
              {
                workLong[i] = groupCardinality;
              }
              else
              {
                workLong[i] = radix1P*compBit1+radix2P*compBit2+radix3P*compBit3+radix4P*compBit4+radix5P*compBit5+radix6P*compBit6+radix7P*compBit7+radix8P*compBit8+radix9P*compBit9+radix10P*compBit10;
              }
            }
          });
          
          ts.stop();
          ts.displayTimings();


          Timer to = new Timer("Sort");
          to.start();
          // After sorting, equal keys are adjacent and ascending. The distinct scan and the id
          // order both depend on this.
          PQuickSort.QuicksortParallel(workLong);
          to.stop();
          to.displayTimings();

          // Counts distinct keys by comparing neighbours. The first key counts only if it is real.
          // Every later change of value is counted and kept, including the step into the trailing
          // groupCardinality block, which is subtracted once below. Sorted keys 3, 3, 7, G, G give
          // the list 3, 7, G and a count of 3, reduced to 2.
          Int64 current = workLong[0], next = 0;
          List<Int64> uniqueValueList = new List<Int64>();
          if(current != groupCardinality)
          {
            uniqueValues = 1;
            uniqueValueList.Add(current);
          }
          for(int i = 1; i < rowCount; ++i)
          {
            next = workLong[i];
            if(current != next)
            {
              uniqueValues++;
              uniqueValueList.Add(next);
            }
            current = next;
          }
          // If every row was special, the first key was not counted and no change followed. The
          // count then stays 0, and the guard keeps it from going negative.
          if(current == groupCardinality && uniqueValues > 0)
          {
            uniqueValues--;
          }

          Timer t3 = new Timer("xref");
          t3.start();

          // Sized as in the bitmap path; the extra outputXref slot at index uniqueValues is not
          // written and stays default.
          lookupDict = new DictionarySlim.DictionaryInt<Int64>(uniqueValues);
          outputXref = new Join_10<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10>[uniqueValues + 1];
          // Two independent jobs run side by side: parallel decoding of keys into outputXref, and
          // single-threaded insertion of the same keys into the dictionary. Both walk
          // uniqueValueList in order, so the key at list index j lands in outputXref[j] and, with
          // insertion-order ids, gets id j.
          Parallel.Invoke(() =>
          {
            Parallel.For(0, (Int64) parallel_chunks, ParallelHelper.getParallelOptions(), k =>
          {
            // These chunks split the distinct keys, not the rows. uniqueValues * k is computed in
            // Int64 because k is Int64.
            int start = (int) (uniqueValues * k / parallel_chunks);
            int pastEnd = (int) (uniqueValues * (k + 1) / parallel_chunks);
            Join_10<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10> vt;
            vt = default(Join_10<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10>);
            if(k == parallel_chunks)
              pastEnd = uniqueValues;
            int test1;
            int test2;
            int test3;
            int test4;
            int test5;
            int test6;
            int test7;
            int test8;
            int test9;
            int test10;
            for(int j = start; j < pastEnd; ++j)
            {
              // Same successive-division decoding as the bitmap path, with a fresh remainder
              // variable at each step.
              Int64 hashedValue = uniqueValueList[j];
              test1 = (int) (hashedValue / radix1P);
              Int64 compoundBitmap2 = hashedValue - test1 * radix1P;
              vt.p1 = xref1[test1];
              test2 = (int) (compoundBitmap2 / radix2P);
              Int64 compoundBitmap3 = compoundBitmap2 - test2 * radix2P;
              vt.p2 = xref2[test2];
              test3 = (int) (compoundBitmap3 / radix3P);
              Int64 compoundBitmap4 = compoundBitmap3 - test3 * radix3P;
              vt.p3 = xref3[test3];
              test4 = (int) (compoundBitmap4 / radix4P);
              Int64 compoundBitmap5 = compoundBitmap4 - test4 * radix4P;
              vt.p4 = xref4[test4];
              test5 = (int) (compoundBitmap5 / radix5P);
              Int64 compoundBitmap6 = compoundBitmap5 - test5 * radix5P;
              vt.p5 = xref5[test5];
              test6 = (int) (compoundBitmap6 / radix6P);
              Int64 compoundBitmap7 = compoundBitmap6 - test6 * radix6P;
              vt.p6 = xref6[test6];
              test7 = (int) (compoundBitmap7 / radix7P);
              Int64 compoundBitmap8 = compoundBitmap7 - test7 * radix7P;
              vt.p7 = xref7[test7];
              test8 = (int) (compoundBitmap8 / radix8P);
              Int64 compoundBitmap9 = compoundBitmap8 - test8 * radix8P;
              vt.p8 = xref8[test8];
              test9 = (int) (compoundBitmap9 / radix9P);
              Int64 compoundBitmap10 = compoundBitmap9 - test9 * radix9P;
              vt.p9 = xref9[test9];
              test10 = (int) compoundBitmap10;
              vt.p10 = xref10[test10];
              outputXref[j] = vt;
            }
          });
        },() =>
        {
        // Runs on one thread so keys are inserted strictly in list order. Only the first
        // uniqueValues entries are used, which leaves out any trailing groupCardinality entry.
        for(int i = 0; i < uniqueValues; ++i)
        {
          bool sa;
          Int64 val = uniqueValueList[i];
          lookupDict.GetOrAddValueRef(val, out sa);
        }
        });
        
        t3.stop();
        t3.displayTimings();
        }
        // Shared check for both fast paths: the dictionary must hold exactly one entry per
        // distinct key, or construction stops with an exception.
        if(lookupDict.Count != uniqueValues)
          throw new System.Exception("Combined Column, uniqueness miscount exception");
        Timer t2 = new Timer("Lookup");
        t2.start();

        // One output code per row, plus a trailing slot that is set to the special code after the
        // loop.
        int[] outputInt = new int[rowCount + 1];
        // The dictionary is only read in this pass, so the chunks look keys up in parallel.
        Parallel.For(0, (Int64) parallel_chunks, ParallelHelper.getParallelOptions(), k => {
          int start = (int) (rowCount * k / parallel_chunks);
          int pastEnd = (int) (rowCount * (k + 1) / parallel_chunks);
          if(k == parallel_chunks)
            pastEnd = rowCount;
          int compBit1 = 0;
          int compBit2 = 0;
          int compBit3 = 0;
          int compBit4 = 0;
          int compBit5 = 0;
          int compBit6 = 0;
          int compBit7 = 0;
          int compBit8 = 0;
          int compBit9 = 0;
          int compBit10 = 0;
          Int64 cb = 0;
          for(int i = start; i < pastEnd; ++i)
          {
              // Reads the codes exactly as the key-building passes did; a different width choice
              // here would produce keys the dictionary does not hold.
              if(valCount1 < 255)
              {
                compBit1 = isBitPacked1 ? compiledBytesN1[i] : compiledBytes1[i];
              }
              else if(valCount1 < 65535)
              {
                compBit1 = isBitPacked1? compiledShortN1[i] : compiledShort1[i];
              }
              else 
              {
                compBit1 = isBitPacked1 ? compiledIntN1[i] : compiledInt1[i];
              }
              if(valCount2 < 255)
              {
                compBit2 = isBitPacked2 ? compiledBytesN2[i] : compiledBytes2[i];
              }
              else if(valCount2 < 65535)
              {
                compBit2 = isBitPacked2? compiledShortN2[i] : compiledShort2[i];
              }
              else 
              {
                compBit2 = isBitPacked2 ? compiledIntN2[i] : compiledInt2[i];
              }
              if(valCount3 < 255)
              {
                compBit3 = isBitPacked3 ? compiledBytesN3[i] : compiledBytes3[i];
              }
              else if(valCount3 < 65535)
              {
                compBit3 = isBitPacked3? compiledShortN3[i] : compiledShort3[i];
              }
              else 
              {
                compBit3 = isBitPacked3 ? compiledIntN3[i] : compiledInt3[i];
              }
              if(valCount4 < 255)
              {
                compBit4 = isBitPacked4 ? compiledBytesN4[i] : compiledBytes4[i];
              }
              else if(valCount4 < 65535)
              {
                compBit4 = isBitPacked4? compiledShortN4[i] : compiledShort4[i];
              }
              else 
              {
                compBit4 = isBitPacked4 ? compiledIntN4[i] : compiledInt4[i];
              }
              if(valCount5 < 255)
              {
                compBit5 = isBitPacked5 ? compiledBytesN5[i] : compiledBytes5[i];
              }
              else if(valCount5 < 65535)
              {
                compBit5 = isBitPacked5? compiledShortN5[i] : compiledShort5[i];
              }
              else 
              {
                compBit5 = isBitPacked5 ? compiledIntN5[i] : compiledInt5[i];
              }
              if(valCount6 < 255)
              {
                compBit6 = isBitPacked6 ? compiledBytesN6[i] : compiledBytes6[i];
              }
              else if(valCount6 < 65535)
              {
                compBit6 = isBitPacked6? compiledShortN6[i] : compiledShort6[i];
              }
              else 
              {
                compBit6 = isBitPacked6 ? compiledIntN6[i] : compiledInt6[i];
              }
              if(valCount7 < 255)
              {
                compBit7 = isBitPacked7 ? compiledBytesN7[i] : compiledBytes7[i];
              }
              else if(valCount7 < 65535)
              {
                compBit7 = isBitPacked7? compiledShortN7[i] : compiledShort7[i];
              }
              else 
              {
                compBit7 = isBitPacked7 ? compiledIntN7[i] : compiledInt7[i];
              }
              if(valCount8 < 255)
              {
                compBit8 = isBitPacked8 ? compiledBytesN8[i] : compiledBytes8[i];
              }
              else if(valCount8 < 65535)
              {
                compBit8 = isBitPacked8? compiledShortN8[i] : compiledShort8[i];
              }
              else 
              {
                compBit8 = isBitPacked8 ? compiledIntN8[i] : compiledInt8[i];
              }
              if(valCount9 < 255)
              {
                compBit9 = isBitPacked9 ? compiledBytesN9[i] : compiledBytes9[i];
              }
              else if(valCount9 < 65535)
              {
                compBit9 = isBitPacked9? compiledShortN9[i] : compiledShort9[i];
              }
              else 
              {
                compBit9 = isBitPacked9 ? compiledIntN9[i] : compiledInt9[i];
              }
              if(valCount10 < 255)
              {
                compBit10 = isBitPacked10 ? compiledBytesN10[i] : compiledBytes10[i];
              }
              else if(valCount10 < 65535)
              {
                compBit10 = isBitPacked10? compiledShortN10[i] : compiledShort10[i];
              }
              else 
              {
                compBit10 = isBitPacked10 ? compiledIntN10[i] : compiledInt10[i];
              }
            // A row with any special input code gets uniqueValues, the output's special code,
            // which indexes the extra default slot of outputXref.
            if(compBit1 == valCount1 || compBit2 == valCount2 || compBit3 == valCount3 || compBit4 == valCount4 || compBit5 == valCount5 || compBit6 == valCount6 || compBit7 == valCount7 || compBit8 == valCount8 || compBit9 == valCount9 || compBit10 == valCount10)
            {
              outputInt[i] = uniqueValues;
            }
            else
            {
                // Rebuilds the same key as the earlier pass and maps it to its id. Every
                // non-special row's key was collected there, so each lookup is for a key the
                // dictionary holds.
                cb = radix1P*compBit1+radix2P*compBit2+radix3P*compBit3+radix4P*compBit4+radix5P*compBit5+radix6P*compBit6+radix7P*compBit7+radix8P*compBit8+radix9P*compBit9+radix10P*compBit10;
                outputInt[i] = lookupDict[cb];
            }
            }
          });
        // The trailing slot past the last row also holds the special code.
        outputInt[rowCount] = uniqueValues;
        // The finished codes and xref are installed directly, with the compiled and sorted flags
        // set here. By contrast, the row-by-row path below calls compileParallel.
        outputColumn.setXref(outputXref);
        outputColumn.setRowCount(rowCount);
        outputColumn.setValueCount(uniqueValues);
        outputColumn.setCompiledValues(outputInt);
        outputColumn.setCompiled();
        // In both fast paths, outputXref is filled in ascending key order, which is lexicographic
        // order of the code tuples.
        outputColumn.setSorted();
        outputColumn.postCompile();
        t2.stop();
        t2.displayTimings();





        }
        /*
         * Fast Construction Section End
         */
        else
        {
        // Fast construction was declined. If the only reason is a key space too large for Int64 on
        // a large input, the generated constructor builds the column from the ten columns in
        // order. Its result is returned at once, skipping the naming step at the end.
        if(!cardinalityFits && rowCount > 500_000 && !CombinedColumnConstructor.disableFastConstruction)
        {
          List<InMemoryColumnBase> colList = new List<InMemoryColumnBase>();
          colList.Add(col1);
          colList.Add(col2);
          colList.Add(col3);
          colList.Add(col4);
          colList.Add(col5);
          colList.Add(col6);
          colList.Add(col7);
          colList.Add(col8);
          colList.Add(col9);
          colList.Add(col10);
          return (InMemoryColumn<Join_10<P1, P2, P3, P4, P5, P6, P7, P8, P9, P10>>) JoinStructConstructColumnCodeGen.constuctColumnAndExec(colList);
        }
        // Row-by-row path for small inputs or when fast construction is switched off: each row is
        // decoded to its ten values and appended.
        int test1 = 0;
        int test2 = 0;
        int test3 = 0;
        int test4 = 0;
        int test5 = 0;
        int test6 = 0;
        int test7 = 0;
        int test8 = 0;
        int test9 = 0;
        int test10 = 0;
        for(int i = 0; i < rowCount; ++i)
        {
            if(valCount1 < 255)
              {
                test1 = isBitPacked1 ? compiledBytesN1[i] : compiledBytes1[i];
              }
              else if(valCount1 < 65535)
              {
                test1 = isBitPacked1? compiledShortN1[i] : compiledShort1[i];
              }
              else 
              {
                test1 = isBitPacked1 ? compiledIntN1[i] : compiledInt1[i];
              }
              // Each field is decoded as soon as its code is read. vdt is reused across rows, with
              // only its fields overwritten.
              vdt.p1 = xref1[test1];
              if(valCount2 < 255)
              {
                test2 = isBitPacked2 ? compiledBytesN2[i] : compiledBytes2[i];
              }
              else if(valCount2 < 65535)
              {
                test2 = isBitPacked2? compiledShortN2[i] : compiledShort2[i];
              }
              else 
              {
                test2 = isBitPacked2 ? compiledIntN2[i] : compiledInt2[i];
              }
              vdt.p2 = xref2[test2];
              if(valCount3 < 255)
              {
                test3 = isBitPacked3 ? compiledBytesN3[i] : compiledBytes3[i];
              }
              else if(valCount3 < 65535)
              {
                test3 = isBitPacked3? compiledShortN3[i] : compiledShort3[i];
              }
              else 
              {
                test3 = isBitPacked3 ? compiledIntN3[i] : compiledInt3[i];
              }
              vdt.p3 = xref3[test3];
              if(valCount4 < 255)
              {
                test4 = isBitPacked4 ? compiledBytesN4[i] : compiledBytes4[i];
              }
              else if(valCount4 < 65535)
              {
                test4 = isBitPacked4? compiledShortN4[i] : compiledShort4[i];
              }
              else 
              {
                test4 = isBitPacked4 ? compiledIntN4[i] : compiledInt4[i];
              }
              vdt.p4 = xref4[test4];
              if(valCount5 < 255)
              {
                test5 = isBitPacked5 ? compiledBytesN5[i] : compiledBytes5[i];
              }
              else if(valCount5 < 65535)
              {
                test5 = isBitPacked5? compiledShortN5[i] : compiledShort5[i];
              }
              else 
              {
                test5 = isBitPacked5 ? compiledIntN5[i] : compiledInt5[i];
              }
              vdt.p5 = xref5[test5];
              if(valCount6 < 255)
              {
                test6 = isBitPacked6 ? compiledBytesN6[i] : compiledBytes6[i];
              }
              else if(valCount6 < 65535)
              {
                test6 = isBitPacked6? compiledShortN6[i] : compiledShort6[i];
              }
              else 
              {
                test6 = isBitPacked6 ? compiledIntN6[i] : compiledInt6[i];
              }
              vdt.p6 = xref6[test6];
              if(valCount7 < 255)
              {
                test7 = isBitPacked7 ? compiledBytesN7[i] : compiledBytes7[i];
              }
              else if(valCount7 < 65535)
              {
                test7 = isBitPacked7? compiledShortN7[i] : compiledShort7[i];
              }
              else 
              {
                test7 = isBitPacked7 ? compiledIntN7[i] : compiledInt7[i];
              }
              vdt.p7 = xref7[test7];
              if(valCount8 < 255)
              {
                test8 = isBitPacked8 ? compiledBytesN8[i] : compiledBytes8[i];
              }
              else if(valCount8 < 65535)
              {
                test8 = isBitPacked8? compiledShortN8[i] : compiledShort8[i];
              }
              else 
              {
                test8 = isBitPacked8 ? compiledIntN8[i] : compiledInt8[i];
              }
              vdt.p8 = xref8[test8];
              if(valCount9 < 255)
              {
                test9 = isBitPacked9 ? compiledBytesN9[i] : compiledBytes9[i];
              }
              else if(valCount9 < 65535)
              {
                test9 = isBitPacked9? compiledShortN9[i] : compiledShort9[i];
              }
              else 
              {
                test9 = isBitPacked9 ? compiledIntN9[i] : compiledInt9[i];
              }
              vdt.p9 = xref9[test9];
              if(valCount10 < 255)
              {
                test10 = isBitPacked10 ? compiledBytesN10[i] : compiledBytes10[i];
              }
              else if(valCount10 < 65535)
              {
                test10 = isBitPacked10? compiledShortN10[i] : compiledShort10[i];
              }
              else 
              {
                test10 = isBitPacked10 ? compiledIntN10[i] : compiledInt10[i];
              }
              vdt.p10 = xref10[test10];
                // The second argument is true when any of the ten codes equals its column's value
                // count. Non-short-circuit | evaluates all ten comparisons, with the same result
                // as ||.
                outputColumn.Add(vdt, (test1 == valCount1) | (test2 == valCount2) | (test3 == valCount3) | (test4 == valCount4) | (test5 == valCount5) | (test6 == valCount6) | (test7 == valCount7) | (test8 == valCount8) | (test9 == valCount9) | (test10 == valCount10));
            }
        // Turns the appended rows into the column's coded form after the last Add.
        outputColumn.compileParallel();
        }
        // Every path that reaches this point names the result after its inputs. The table comes
        // from col1 and the name is the ten column names joined with "||", such as
        // a||b||c||d||e||f||g||h||i||j. The column is then hidden and flagged as combined.
        StringBuilder vb = new StringBuilder();

        vb.Append(col1.getColumnName());
        vb.Append("||");
        vb.Append(col2.getColumnName());
        vb.Append("||");
        vb.Append(col3.getColumnName());
        vb.Append("||");
        vb.Append(col4.getColumnName());
        vb.Append("||");
        vb.Append(col5.getColumnName());
        vb.Append("||");
        vb.Append(col6.getColumnName());
        vb.Append("||");
        vb.Append(col7.getColumnName());
        vb.Append("||");
        vb.Append(col8.getColumnName());
        vb.Append("||");
        vb.Append(col9.getColumnName());
        vb.Append("||");
        vb.Append(col10.getColumnName());
        outputColumn.setName(col1.getTableName(), vb.ToString());
        outputColumn.setHidden(true);
        outputColumn.combinedColumn = true;
        return outputColumn;
      }

        /// <summary>
        /// Builds a C#-style type name from the runtime names of the ten type arguments, such as
        /// Join_10&lt;System.Int32,System.String,...&gt;, with no spaces after the commas.
        /// </summary>
        public static string getDataTypeCS() {
          StringBuilder vc = new StringBuilder();
          vc.Append("Join_10<");
          vc.Append(typeof(P1).ToString());
          vc.Append(",");
          vc.Append(typeof(P2).ToString());
          vc.Append(",");
          vc.Append(typeof(P3).ToString());
          vc.Append(",");
          vc.Append(typeof(P4).ToString());
          vc.Append(",");
          vc.Append(typeof(P5).ToString());
          vc.Append(",");
          vc.Append(typeof(P6).ToString());
          vc.Append(",");
          vc.Append(typeof(P7).ToString());
          vc.Append(",");
          vc.Append(typeof(P8).ToString());
          vc.Append(",");
          vc.Append(typeof(P9).ToString());
          vc.Append(",");
          vc.Append(typeof(P10).ToString());
          vc.Append(">");
        return vc.ToString();
      }

    /// <summary>
    /// Sum of the ten fields' string lengths as Util measures each type; no separators between
    /// fields are counted.
    /// </summary>
    public int getStringLength()
    {
      return Util.getStringLength<P1>(p1) + 
        Util.getStringLength<P2>(p2) +
        Util.getStringLength<P3>(p3) +
        Util.getStringLength<P4>(p4) +
        Util.getStringLength<P5>(p5) +
        Util.getStringLength<P6>(p6) +
        Util.getStringLength<P7>(p7) +
        Util.getStringLength<P8>(p8) +
        Util.getStringLength<P9>(p9) +
        Util.getStringLength<P10>(p10);
    }

    /// <summary>
    /// Sum of Util's size for each of the ten type arguments. The result depends only on the types,
    /// never on field values.
    /// </summary>
    public int getStructSize()
    {
      return Util.getSize<P1>() + Util.getSize<P2>() + Util.getSize<P3>() + Util.getSize<P4>() + Util.getSize<P5>() + Util.getSize<P6>() + Util.getSize<P7>() + Util.getSize<P8>() + Util.getSize<P9>() + Util.getSize<P10>();
    }

    /// <summary>
    /// True if Util reports any of the ten type arguments as a string type; the || chain stops at
    /// the first match.
    /// </summary>
    public bool containsStrings()
    {
      return Util.isString<P1>() || Util.isString<P2>() || Util.isString<P3>() || Util.isString<P4>() || Util.isString<P5>() || Util.isString<P6>() || Util.isString<P7>() || Util.isString<P8>() || Util.isString<P9>() || Util.isString<P10>();
    }

    }
}
