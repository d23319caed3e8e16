/*
 * Defines a nine-field composite key value type and builds a combined column from nine
 * dictionary-encoded columns of equal length, one output row per input row. constructColumn reads
 * each row's nine per-column codes and packs them into one long using mixed-radix arithmetic. It
 * finds the distinct packed keys, decodes each one back into a Join_9 through the source xref
 * arrays, and then maps every row to the index of its key. Distinct keys come from an atomic
 * bitmap when the key space is small next to the row count, and otherwise from a parallel sort of
 * every row's key. Key spaces too large for a long go to a generated-code constructor, and small
 * inputs or a disabled fast path use row-by-row Add followed by compileParallel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using irdb.sort;

namespace irdb
{
    /// <summary>
    /// Each instance holds one value per source column. Every type parameter must be comparable and
    /// equatable with itself, so the static comparers below can be obtained for any instantiation.
    /// </summary>
    public struct Join_9<P1, P2, P3, P4, P5, P6, P7, P8, P9> : IComparable<Join_9<P1, P2, P3, P4, P5, P6, P7, P8, P9>>, IEquatable<Join_9<P1, P2, P3, P4, P5, P6, P7, P8, P9>>, JSMeasurer
        where P1 : IComparable<P1>, IEquatable<P1>
        where P2 : IComparable<P2>, IEquatable<P2>
        where P3 : IComparable<P3>, IEquatable<P3>
        where P4 : IComparable<P4>, IEquatable<P4>
        where P5 : IComparable<P5>, IEquatable<P5>
        where P6 : IComparable<P6>, IEquatable<P6>
        where P7 : IComparable<P7>, IEquatable<P7>
        where P8 : IComparable<P8>, IEquatable<P8>
        where P9 : IComparable<P9>, IEquatable<P9>
    {
        /// <summary>
        /// The fields are public and mutable because constructColumn fills them in place on one
        /// reused buffer struct, then copies that struct into an xref array or into the column.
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
        /// <summary>
        /// The equality comparers are fetched once for each closed generic type, not once per
        /// instance. Equals and GetHashCode both go through the same comparer for each field, so
        /// values that compare equal also hash alike.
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
        /// <summary>
        /// The ordering comparers, one per field, are read only by CompareTo and are kept separate
        /// from the equality comparers above.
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

        private Join_9(P1 p1, P2 p2, P3 p3, P4 p4, P5 p5, P6 p6, P7 p7, P8 p8, P9 p9)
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
        }

        /// <summary>
        /// Compares the fields in order p1 to p9 with the static equality comparers. The &amp;&amp;
        /// chain stops at the first unequal field, so later comparers are not called. The argument
        /// is a struct passed by value, so the method works on a copy.
        /// </summary>
        public bool Equals(Join_9<P1, P2, P3, P4, P5, P6, P7, P8, P9> that)
        {
            return p1Equality.Equals(this.p1, that.p1)
                   && p2Equality.Equals(this.p2, that.p2)
                   && p3Equality.Equals(this.p3, that.p3)
                   && p4Equality.Equals(this.p4, that.p4)
                   && p5Equality.Equals(this.p5, that.p5)
                   && p6Equality.Equals(this.p6, that.p6)
                   && p7Equality.Equals(this.p7, that.p7)
                   && p8Equality.Equals(this.p8, that.p8)
                   && p9Equality.Equals(this.p9, that.p9);
        }

        /// <summary>
        /// Both operators defer to Equals, so == and != follow the per-field comparers rather than
        /// a bitwise comparison of the struct.
        /// </summary>
        public static bool operator ==(Join_9<P1, P2, P3, P4, P5, P6, P7, P8, P9> lhs, Join_9<P1, P2, P3, P4, P5, P6, P7, P8, P9> rhs)
        {
            return lhs.Equals(rhs);
        }

        public static bool operator !=(Join_9<P1, P2, P3, P4, P5, P6, P7, P8, P9> lhs, Join_9<P1, P2, P3, P4, P5, P6, P7, P8, P9> rhs)
        {
            return !lhs.Equals(rhs);
        }

        /// <summary>
        /// Lexicographic order. p1 decides unless it ties, then p2 decides, and so on through p9.
        /// Example: (1,5,...) compared with (1,7,...) ties on p1, p2 returns a negative value, and
        /// p3 to p9 are never compared. The result is zero only when all nine fields tie.
        /// </summary>
        public int CompareTo(Join_9<P1, P2, P3, P4, P5, P6, P7, P8, P9> other)
        {
            var result = p1Comp.Compare(this.p1, other.p1);
            if (result == 0)
            {
                result = p2Comp.Compare(this.p2, other.p2);
                if (result == 0)
                {
                    result = p3Comp.Compare(this.p3, other.p3);
                    if (result == 0)
                    {
                        result = p4Comp.Compare(this.p4, other.p4);
                        if (result == 0)
                        {
                            result = p5Comp.Compare(this.p5, other.p5);
                            if (result == 0)
                            {
                                result = p6Comp.Compare(this.p6, other.p6);
                                if (result == 0)
                                {
                                    result = p7Comp.Compare(this.p7, other.p7);
                                    if (result == 0)
                                    {
                                        result = p8Comp.Compare(this.p8, other.p8);
                                        if (result == 0)
                                        {
                                            result = p9Comp.Compare(this.p9, other.p9);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        public override int GetHashCode()
        {
            // unchecked makes the products and the running sum wrap on overflow instead of
            // throwing, even when the project is compiled with overflow checking on.
            unchecked
            {
                // Each field's hash is multiplied by its own constant and the results are summed,
                // so swapping two values of the same type between fields usually changes the hash.
                // Only the fields that Equals inspects take part, through the same comparers.
                int hash = p1Equality.GetHashCode(p1) * 40239131;
                hash += p2Equality.GetHashCode(p2) * 74293;
                hash += p3Equality.GetHashCode(p3) * 901;
                hash += p4Equality.GetHashCode(p4) * 39134129;
                hash += p5Equality.GetHashCode(p5) * 213449;
                hash += p6Equality.GetHashCode(p6) * 3812379;
                hash += p7Equality.GetHashCode(p7) * 1103;
                hash += p8Equality.GetHashCode(p8) * 1327;
                hash += p9Equality.GetHashCode(p9) * 1597;

                return hash;
            }
        }

        /// <summary>
        /// Needs nine columns whose runtime types are InMemoryColumn of P1 to P9 in that order, all
        /// with the same row count. Returns null when the row counts differ. Otherwise returns a
        /// hidden column marked as combined and named after the nine source columns, except on the
        /// generated-code path, which returns early.
        /// </summary>
        public static InMemoryColumn<Join_9<P1, P2, P3, P4, P5, P6, P7, P8, P9>> constructColumn(InMemoryColumnBase p_col1, InMemoryColumnBase p_col2, InMemoryColumnBase p_col3, InMemoryColumnBase p_col4, InMemoryColumnBase p_col5, InMemoryColumnBase p_col6, InMemoryColumnBase p_col7, InMemoryColumnBase p_col8, InMemoryColumnBase p_col9)
        {
            // Each cast throws InvalidCastException when an argument is not the InMemoryColumn of
            // the matching type parameter. A null argument passes the cast and fails at its first
            // member call below.
            InMemoryColumn<P1> col1 = (InMemoryColumn<P1>)p_col1;
            InMemoryColumn<P2> col2 = (InMemoryColumn<P2>)p_col2;
            InMemoryColumn<P3> col3 = (InMemoryColumn<P3>)p_col3;
            InMemoryColumn<P4> col4 = (InMemoryColumn<P4>)p_col4;
            InMemoryColumn<P5> col5 = (InMemoryColumn<P5>)p_col5;
            InMemoryColumn<P6> col6 = (InMemoryColumn<P6>)p_col6;
            InMemoryColumn<P7> col7 = (InMemoryColumn<P7>)p_col7;
            InMemoryColumn<P8> col8 = (InMemoryColumn<P8>)p_col8;
            InMemoryColumn<P9> col9 = (InMemoryColumn<P9>)p_col9;

            // Every column is checked against col1's row count. The first mismatch returns null
            // before anything is allocated, so callers must test the result for null.
            if (col1.getRowCount() != col2.getRowCount())
            {
                return null;
            }
            if (col1.getRowCount() != col3.getRowCount())
            {
                return null;
            }
            if (col1.getRowCount() != col4.getRowCount())
            {
                return null;
            }
            if (col1.getRowCount() != col5.getRowCount())
            {
                return null;
            }
            if (col1.getRowCount() != col6.getRowCount())
            {
                return null;
            }
            if (col1.getRowCount() != col7.getRowCount())
            {
                return null;
            }
            if (col1.getRowCount() != col8.getRowCount())
            {
                return null;
            }
            if (col1.getRowCount() != col9.getRowCount())
            {
                return null;
            }


            // The output column is created before branching. The fast path fills it through
            // setters, and the row-by-row path fills it through Add.
            InMemoryColumn < Join_9<P1, P2, P3, P4, P5, P6, P7, P8, P9> > returnValue = new InMemoryColumn<Join_9<P1, P2, P3, P4, P5, P6, P7, P8, P9>>();
            Join_9<P1, P2, P3, P4, P5, P6, P7, P8, P9> temp;
            // temp starts as a default Join_9, and its runtime type name becomes the column's data
            // type string. The row-by-row path later reuses temp as its row buffer.
            returnValue.setDataType((temp = new Join_9<P1, P2, P3, P4, P5, P6, P7, P8, P9>()).GetType().ToString());


            // Each xref array maps a column's integer code back to its value. The decode steps
            // below index these arrays directly with codes taken from the packed key or from the
            // compiled arrays.
            P1[] xref1 =  col1.xref;
            P2[] xref2 =  col2.xref;
            P3[] xref3 =  col3.xref;
            P4[] xref4 =  col4.xref;
            P5[] xref5 =  col5.xref;
            P6[] xref6 =  col6.xref;
            P7[] xref7 =  col7.xref;
            P8[] xref8 =  col8.xref;
            P9[] xref9 =  col9.xref;


            // Each value count does three jobs: it picks the storage width, a code equal to it
            // marks an NA cell, and 1 + count is that column's digit range in the packed key.
            int valCount1 = col1.getValueCount();
            int valCount2 = col2.getValueCount();
            int valCount3 = col3.getValueCount();
            int valCount4 = col4.getValueCount();
            int valCount5 = col5.getValueCount();
            int valCount6 = col6.getValueCount();
            int valCount7 = col7.getValueCount();
            int valCount8 = col8.getValueCount();
            int valCount9 = col9.getValueCount();

            // All six storage forms are fetched for every column up front. For each row, only the
            // form that matches the column's width and isBitPacked flag is read.
            byte[] compiledBytes1 = col1.getCompiledValuedArraybyte();
            byte[] compiledBytes2 = col2.getCompiledValuedArraybyte();
            byte[] compiledBytes3 = col3.getCompiledValuedArraybyte();
            byte[] compiledBytes4 = col4.getCompiledValuedArraybyte();
            byte[] compiledBytes5 = col5.getCompiledValuedArraybyte();
            byte[] compiledBytes6 = col6.getCompiledValuedArraybyte();
            byte[] compiledBytes7 = col7.getCompiledValuedArraybyte();
            byte[] compiledBytes8 = col8.getCompiledValuedArraybyte();
            byte[] compiledBytes9 = col9.getCompiledValuedArraybyte();


            ushort[] compiledShort1 = col1.getCompiledValuedArrayushort();
            ushort[] compiledShort2 = col2.getCompiledValuedArrayushort();
            ushort[] compiledShort3 = col3.getCompiledValuedArrayushort();
            ushort[] compiledShort4 = col4.getCompiledValuedArrayushort();
            ushort[] compiledShort5 = col5.getCompiledValuedArrayushort();
            ushort[] compiledShort6 = col6.getCompiledValuedArrayushort();
            ushort[] compiledShort7 = col7.getCompiledValuedArrayushort();
            ushort[] compiledShort8 = col8.getCompiledValuedArrayushort();
            ushort[] compiledShort9 = col9.getCompiledValuedArrayushort();


            int[] compiledInt1 =  col1.getCompiledValuedArrayint();
            int[] compiledInt2 =  col2.getCompiledValuedArrayint();
            int[] compiledInt3 =  col3.getCompiledValuedArrayint();
            int[] compiledInt4 =  col4.getCompiledValuedArrayint();
            int[] compiledInt5 =  col5.getCompiledValuedArrayint();
            int[] compiledInt6 =  col6.getCompiledValuedArrayint();
            int[] compiledInt7 =  col7.getCompiledValuedArrayint();
            int[] compiledInt8 =  col8.getCompiledValuedArrayint();
            int[] compiledInt9 =  col9.getCompiledValuedArrayint();

            // The bit-packed forms are indexed by row like the plain arrays. Each read below casts
            // the element to int, so all widths meet as the same code type.
            byten compiledBytesN1 =  col1.getCompiledValuedArraybyten();
            byten compiledBytesN2 =  col2.getCompiledValuedArraybyten();
            byten compiledBytesN3 =  col3.getCompiledValuedArraybyten();
            byten compiledBytesN4 =  col4.getCompiledValuedArraybyten();
            byten compiledBytesN5 =  col5.getCompiledValuedArraybyten();
            byten compiledBytesN6 =  col6.getCompiledValuedArraybyten();
            byten compiledBytesN7 =  col7.getCompiledValuedArraybyten();
            byten compiledBytesN8 =  col8.getCompiledValuedArraybyten();
            byten compiledBytesN9 =  col9.getCompiledValuedArraybyten();
          

            ushortn compiledShortN1 =  col1.getCompiledValuedArrayushortn();
            ushortn compiledShortN2 =  col2.getCompiledValuedArrayushortn();
            ushortn compiledShortN3 =  col3.getCompiledValuedArrayushortn();
            ushortn compiledShortN4 =  col4.getCompiledValuedArrayushortn();
            ushortn compiledShortN5 =  col5.getCompiledValuedArrayushortn();
            ushortn compiledShortN6 =  col6.getCompiledValuedArrayushortn();
            ushortn compiledShortN7 =  col7.getCompiledValuedArrayushortn();
            ushortn compiledShortN8 =  col8.getCompiledValuedArrayushortn();
            ushortn compiledShortN9 =  col9.getCompiledValuedArrayushortn();
        

            intn compiledIntN1 =  col1.getCompiledValuedArrayintn();
            intn compiledIntN2 =  col2.getCompiledValuedArrayintn();
            intn compiledIntN3 =  col3.getCompiledValuedArrayintn();
            intn compiledIntN4 =  col4.getCompiledValuedArrayintn();
            intn compiledIntN5 =  col5.getCompiledValuedArrayintn();
            intn compiledIntN6 =  col6.getCompiledValuedArrayintn();
            intn compiledIntN7 =  col7.getCompiledValuedArrayintn();
            intn compiledIntN8 =  col8.getCompiledValuedArrayintn();
            intn compiledIntN9 =  col9.getCompiledValuedArrayintn();
         


            // isBitPacked chooses, for each width, between the plain array and its bit-packed
            // counterpart.
            bool isBitPacked1 =  col1.isBitPacked();
            bool isBitPacked2 =  col2.isBitPacked();
            bool isBitPacked3 =  col3.isBitPacked();
            bool isBitPacked4 =  col4.isBitPacked();
            bool isBitPacked5 =  col5.isBitPacked();
            bool isBitPacked6 =  col6.isBitPacked();
            bool isBitPacked7 =  col7.isBitPacked();
            bool isBitPacked8 =  col8.isBitPacked();
            bool isBitPacked9 =  col9.isBitPacked();

            // Every column has this row count, since the checks above return null on any mismatch.
            int rowCount = col1.getRowCount();

            // Both products multiply (1 + valueCount) over all nine columns. The double cannot
            // overflow, so it is the one tested. Only when it is below 9e18, which is under
            // long.MaxValue of about 9.22e18, does the code rely on the long product
            // groupCardinality. Example: value counts 9,9,9,9,9,1,1,1,1 give 10^5 × 2^4 =
            // 1,600,000.
            double combinedCardinalityEstimate = ((double)1 + valCount1);
            long groupCardinality =  (1L + valCount1);
            combinedCardinalityEstimate *= ((double)1 + valCount2);
            groupCardinality *= (1L + valCount2);
            combinedCardinalityEstimate *= ((double)1 + valCount3);
            groupCardinality *= (1L + valCount3);
            combinedCardinalityEstimate *= ((double)1 + valCount4);
            groupCardinality *= (1L + valCount4);
            combinedCardinalityEstimate *= ((double)1 + valCount5);
            groupCardinality *= (1L + valCount5);
            combinedCardinalityEstimate *= ((double)1 + valCount6);
            groupCardinality *= (1L + valCount6);
            combinedCardinalityEstimate *= ((double)1 + valCount7);
            groupCardinality *= (1L + valCount7);
            combinedCardinalityEstimate *= ((double)1 + valCount8);
            groupCardinality *= (1L + valCount8);
            combinedCardinalityEstimate *= ((double)1 + valCount9);
            groupCardinality *= (1L + valCount9);
            // Rows, and later the unique keys, are split into 32 contiguous chunks for each
            // Parallel.For below.
            int parallel_chunks = 32;


            // The fast path needs three things: the packed key space fits in a long, there are
            // more than 500,000 rows, and the global switch has not disabled it. Each failed
            // condition falls through to the else branch.
            if ((combinedCardinalityEstimate < 9e18) && rowCount > 500000 && !CombinedColumnConstructor.disableFastConstruction)
            {
                // Both branches below set uniqueValues, lookupDict and outputXref. The shared
                // lookup pass after them reads all three.
                int uniqueValues = 0;
                DictionarySlim.DictionaryInt<long> lookupDict = null;
                Join_9<P1, P2, P3, P4, P5, P6, P7, P8, P9>[] outputXref = null;

                // radix8P is the digit size of column 9. radix7P covers columns 8 and 9 together,
                // and so on up to radix1P, which covers columns 2 to 9. Example: with value counts
                // 2 and 3 for columns 8 and 9, radix8P = 4 and radix7P = 4 × 3 = 12.
                long radix8P = 1;
                // set the radix of each column. so this means that we can put each of these columns into the unassigned
                // bits of the Int64, which will look like the implicit primary key of this
                radix8P = radix8P * (1L + col9.getValueCount());
                long radix7P = radix8P * (1L + col8.getValueCount());
                long radix6P = radix7P * (1L + col7.getValueCount());
                long radix5P = radix6P * (1L + col6.getValueCount());
                long radix4P = radix5P * (1L + col5.getValueCount());
                long radix3P = radix4P * (1L + col4.getValueCount());
                long radix2P = radix3P * (1L + col3.getValueCount());
                // Because each digit range is 1 + valueCount, every code from 0 to valueCount fits
                // its digit. Each valid key is therefore below groupCardinality, and any two
                // different code tuples give different keys.
                long radix1P = radix2P * (1L + col2.getValueCount());



                // The bitmap is used when the key space is under the configured cutoff and
                // groupCardinality / 64 is below the row count. This keeps the bitmap, at about
                // groupCardinality / 32 ints, under roughly twice the row count and bounds the
                // cost of scanning it.
                if ((groupCardinality < InMemoryDatabase.JOIN_BITMAP_CUTOFF) && ((groupCardinality >> 6) < rowCount))
                {
                    // do perfect hashing with bitmaps
                    Timer bitmapTimer = new Timer("Bitmap");
                    bitmapTimer.start();
                    // Holds one bit per possible key. The largest valid key, groupCardinality - 1,
                    // lands in word (groupCardinality - 1) >> 5, which is within the 2 +
                    // (groupCardinality >> 5) words allocated.
                    int[] uniqueValueBitmap = new Int32[2 + (groupCardinality >> 5)];

                    // parallel first pass for unique values
                        Parallel.For(0, parallel_chunks, ParallelHelper.getParallelOptions(), 
                            k =>
                            {
                                // Locals are declared inside the lambda, so each chunk has its own
                                // copies and threads share only the read-only source arrays and
                                // the bitmap.
                                long hash64P;
                                int cellValue1, cellValue2, cellValue3, cellValue4, cellValue5, cellValue6, cellValue7, cellValue8, cellValue9;
          

                                // The chunk bounds use long multiplication so that rowCount × k
                                // cannot overflow int. Example: with 1,000,000 rows, chunk 0
                                // covers rows 0 to 31,249, and chunk 31 ends at exactly 1,000,000
                                // because rowCount × 32 / 32 = rowCount.
                                int r1 = (int)((rowCount * (long)k) / parallel_chunks);
                                int r2 = (int)((rowCount * (long)(k + 1)) / parallel_chunks);
                                if (k == parallel_chunks)
                                    r2 = rowCount;


                                int current, setValue;
                                // One SpinWait per chunk drives the back-off between failed
                                // compare-exchange attempts on the bitmap.
                                SpinWait spinWait = new SpinWait();

                                for (int rc = r1; rc < r2; rc++)
                                {
                                    // A column with fewer than 255 values keeps its codes in
                                    // bytes, including the NA code valCount, which is at most 254.
                                    // Below 65535 values it uses ushort, and larger counts use
                                    // int. Example: 300 values take the ushort branch.
                                    if (valCount1 < 255)
                                    {
                                        cellValue1 =  (int)(isBitPacked1?compiledBytesN1[rc]:compiledBytes1[rc]);
                                    }
                                    else if (valCount1 < 65535)
                                    {
                                        cellValue1 =  (int)(isBitPacked1?compiledShortN1[rc]:compiledShort1[rc]);
                                    }
                                    else
                                    {
                                        cellValue1 =  (int)(isBitPacked1?compiledIntN1[rc]:compiledInt1[rc]);
                                    }
                                    
                                    if (valCount2 < 255)
                                    {
                                        cellValue2 =  (int)(isBitPacked2?compiledBytesN2[rc]:compiledBytes2[rc]);
                                    }
                                    else if (valCount2 < 65535)
                                    {
                                        cellValue2 =  (int)(isBitPacked2?compiledShortN2[rc]:compiledShort2[rc]);
                                    }
                                    else
                                    {
                                        cellValue2 =  (int)(isBitPacked2?compiledIntN2[rc]:compiledInt2[rc]);
                                    }
                                    
                                    if (valCount3 < 255)
                                    {
                                        cellValue3 =  (int)(isBitPacked3?compiledBytesN3[rc]:compiledBytes3[rc]);
                                    }
                                    else if (valCount3 < 65535)
                                    {
                                        cellValue3 =  (int)(isBitPacked3?compiledShortN3[rc]:compiledShort3[rc]);
                                    }
                                    else
                                    {
                                        cellValue3 =  (int)(isBitPacked3?compiledIntN3[rc]:compiledInt3[rc]);
                                    }
                                    
                                    if (valCount4 < 255)
                                    {
                                        cellValue4 =  (int)(isBitPacked4?compiledBytesN4[rc]:compiledBytes4[rc]);
                                    }
                                    else if (valCount4 < 65535)
                                    {
                                        cellValue4 =  (int)(isBitPacked4?compiledShortN4[rc]:compiledShort4[rc]);
                                    }
                                    else
                                    {
                                        cellValue4 =  (int)(isBitPacked4?compiledIntN4[rc]:compiledInt4[rc]);
                                    }
                                    
                                    if (valCount5 < 255)
                                    {
                                        cellValue5 =  (int)(isBitPacked5?compiledBytesN5[rc]:compiledBytes5[rc]);
                                    }
                                    else if (valCount5 < 65535)
                                    {
                                        cellValue5 =  (int)(isBitPacked5?compiledShortN5[rc]:compiledShort5[rc]);
                                    }
                                    else
                                    {
                                        cellValue5 =  (int)(isBitPacked5?compiledIntN5[rc]:compiledInt5[rc]);
                                    }
                                    
                                    if (valCount6 < 255)
                                    {
                                        cellValue6 =  (int)(isBitPacked6?compiledBytesN6[rc]:compiledBytes6[rc]);
                                    }
                                    else if (valCount6 < 65535)
                                    {
                                        cellValue6 =  (int)(isBitPacked6?compiledShortN6[rc]:compiledShort6[rc]);
                                    }
                                    else
                                    {
                                        cellValue6 =  (int)(isBitPacked6?compiledIntN6[rc]:compiledInt6[rc]);
                                    }
                                    
                                    if (valCount7 < 255)
                                    {
                                        cellValue7 =  (int)(isBitPacked7?compiledBytesN7[rc]:compiledBytes7[rc]);
                                    }
                                    else if (valCount7 < 65535)
                                    {
                                        cellValue7 =  (int)(isBitPacked7?compiledShortN7[rc]:compiledShort7[rc]);
                                    }
                                    else
                                    {
                                        cellValue7 =  (int)(isBitPacked7?compiledIntN7[rc]:compiledInt7[rc]);
                                    }
                                    
                                    if (valCount8 < 255)
                                    {
                                        cellValue8 =  (int)(isBitPacked8?compiledBytesN8[rc]:compiledBytes8[rc]);
                                    }
                                    else if (valCount8 < 65535)
                                    {
                                        cellValue8 =  (int)(isBitPacked8?compiledShortN8[rc]:compiledShort8[rc]);
                                    }
                                    else
                                    {
                                        cellValue8 =  (int)(isBitPacked8?compiledIntN8[rc]:compiledInt8[rc]);
                                    }
                                    
                                    if (valCount9 < 255)
                                    {
                                        cellValue9 =  (int)(isBitPacked9?compiledBytesN9[rc]:compiledBytes9[rc]);
                                    }
                                    else if (valCount9 < 65535)
                                    {
                                        cellValue9 =  (int)(isBitPacked9?compiledShortN9[rc]:compiledShort9[rc]);
                                    }
                                    else
                                    {
                                        cellValue9 =  (int)(isBitPacked9?compiledIntN9[rc]:compiledInt9[rc]);
                                    }


                                    // rows holding an NA value in any column are left out of the bitmap
                                    if (cellValue1 != valCount1 &&  cellValue2 != valCount2 &&  cellValue3 != valCount3 &&  cellValue4 != valCount4 &&  cellValue5 != valCount5 &&  cellValue6 != valCount6 &&  cellValue7 != valCount7 &&  cellValue8 != valCount8 &&  cellValue9 != valCount9)
                                    {
                                        // the value of each column is offset by the radix of its position, which is the product
                                        // of the cardinalities of the columns after it, and summed to create a unique hash over all the columns.
                                        hash64P =  radix1P * cellValue1 + radix2P * cellValue2 + radix3P * cellValue3 + radix4P * cellValue4 + radix5P * cellValue5 + radix6P * cellValue6 + radix7P * cellValue7 + radix8P * cellValue8 + cellValue9;

                                        // The key picks word key >> 5 and bit key & 31. Example:
                                        // key 70 sets bit 6 (mask 64) of word 2.
                                        current = uniqueValueBitmap[hash64P >> 5];
                                        setValue = current | (1 << ((int)hash64P & ((int)31)));
                                        // Other chunks may be setting bits in the same word at the
                                        // same time. A plain read-modify-write could lose their
                                        // bits, so the new word is stored only if the word still
                                        // holds the value that was read, and otherwise the read
                                        // and OR are retried after a spin.
                                        if (Interlocked.CompareExchange(ref uniqueValueBitmap[hash64P >> 5], setValue, current) != current)
                                        {
                                            do
                                            {
                                                spinWait.SpinOnce();
                                                current = uniqueValueBitmap[hash64P >> 5];
                                                setValue = current | (1 << ((int)hash64P & ((int)31)));
                                            }
                                            while (Interlocked.CompareExchange(ref uniqueValueBitmap[hash64P >> 5], setValue, current) != current);
                                        }
                                    }
                                }
                            
                            }); //k 

                        // The timer only brackets the phase; the bitmap is complete once
                        // Parallel.For returns.
                        bitmapTimer.stop();
                        bitmapTimer.displayTimings();

                        Timer bitCountTimer = new Timer("Bit Counter");
                        bitCountTimer.start();
                        // The number of set bits equals the number of distinct non-NA key tuples,
                        // because setting a bit twice leaves one bit.
                        uniqueValues = BitCounter.CountBitsParallel(uniqueValueBitmap);
                        bitCountTimer.stop();
                        bitCountTimer.displayTimings();





                        Timer xrefTimer = new Timer("xref");
                        xrefTimer.start();
                        // The dictionary is sized for every distinct key. outputXref gets one
                        // extra slot at index uniqueValues, which is left at its default value and
                        // matches the code the lookup pass gives to NA rows.
                        lookupDict = new DictionarySlim.DictionaryInt<long>(uniqueValues);
                        outputXref = new Join_9<P1, P2, P3, P4, P5, P6, P7, P8, P9>[uniqueValues + 1];

                        // Each 'bit chunk' of 32 bits maps to discrete ranges on the integer index space.
                        int[] bits = new Int32[32];
                        // bits[k] is the mask for bit k. bits[31] is int.MinValue, and the & test
                        // below still finds that sign bit.
                        for (int k = 0; k < 32; k++)
                        {
                            bits[k] = 1 << k;
                        }

                        int b;
                        int mapPart;
                        int outputCount = 0;
                        int foundIndex;
                        long nextVal;
                        long current;
                        // A single buffer struct is reused. Assigning it to an outputXref element
                        // copies the value, so later changes to the buffer do not alter earlier
                        // slots.
                        Join_9<P1, P2, P3, P4, P5, P6, P7, P8, P9> tempStruct = new Join_9<P1, P2, P3, P4, P5, P6, P7, P8, P9>();

                        // Words are scanned in ascending order and bits from low to high, so keys
                        // come out in ascending packed order. That is the lexicographic order of
                        // the nine code tuples.
                        for (int mapIndex = 0; mapIndex < uniqueValueBitmap.Length; mapIndex++)
                        {
                            if (uniqueValueBitmap[mapIndex] != 0)
                            {
                                mapPart = uniqueValueBitmap[mapIndex];
                                // nextVal starts at the first key covered by this word and is
                                // incremented once per bit whether or not the bit is set, so it
                                // always equals mapIndex × 32 + j.
                                nextVal = ((long)mapIndex) << 5;
                                for (int j = 0; j < 32; j++)
                                {
                                    current = nextVal;
                                    if ((mapPart & bits[j]) != 0)
                                    {
                                        // Decoding repeats division and remainder from radix1P
                                        // down to radix8P. Continuing the radix example with
                                        // earlier codes zero: key 23 gives 23 / 12 = 1 (column 7),
                                        // remainder 11; 11 / 4 = 2 (column 8), remainder 3, which
                                        // is the column 9 code.
                                        b = (int)(current / radix1P);
                                        current -= (b * radix1P);
                                        tempStruct.p1 = xref1[b];

                                        b = (int)(current / radix2P);
                                        current -= (b * radix2P);
                                        tempStruct.p2 = xref2[b];

                                        b = (int)(current / radix3P);
                                        current -= (b * radix3P);
                                        tempStruct.p3 = xref3[b];


                                        b = (int)(current / radix4P);
                                        current -= (b * radix4P);
                                        tempStruct.p4 = xref4[b];


                                        b = (int)(current / radix5P);
                                        current -= (b * radix5P);
                                        tempStruct.p5 = xref5[b];


                                        b = (int)(current / radix6P);
                                        current -= (b * radix6P);
                                        tempStruct.p6 = xref6[b];


                                        b = (int)(current / radix7P);
                                        current -= (b * radix7P);
                                        tempStruct.p7 = xref7[b];


                                        b = (int)(current / radix8P);
                                        current -= (b * radix8P);
                                        tempStruct.p8 = xref8[b];

                                        // After the column 8 digit is removed, the remainder is
                                        // the column 9 code itself, since its radix is 1.
                                        b = (int)(current);
                                        tempStruct.p9 = xref9[b];

                                        outputXref[outputCount] = tempStruct;

                                        // Keys are inserted in the same order their decoded values
                                        // are written to outputXref. The returned value must equal
                                        // outputCount, otherwise an exception is thrown, so the
                                        // lookup value of each key always names its xref slot.
                                        foundIndex = lookupDict.GetOrAddValueRef(nextVal, out _);
                                        if (outputCount != foundIndex)
                                            throw new Exception("outputCount Different");
                                        outputCount++;
                                    } //current != 0
                                    nextVal++;
                                } //j loop

                            }// mapPart != 0
                        } // mapIterator loop

                        xrefTimer.stop();
                        xrefTimer.displayTimings();


                }
                else
                {


                    // Sort path: every row's key is written to an array, sorted, and deduplicated.
                    // Its memory grows with the row count instead of the key space.
                    Timer setupTimer = new Timer("Array Setup");
                    setupTimer.start();

                    // One key per row, so this array is as long as the input. Its memory is a long
                    // per row regardless of the number of distinct keys.
                    long[] workLong = new long[rowCount];

                        // Same 32-way row split as the bitmap pass. Each chunk writes only its own
                        // rows of workLong, so no synchronisation is needed.
                        Parallel.For(0, parallel_chunks, ParallelHelper.getParallelOptions(),
                            k =>
                            {
                                long hash64P;
                                int cellValue1, cellValue2, cellValue3, cellValue4, cellValue5, cellValue6, cellValue7, cellValue8, cellValue9;

                                int r1 = (int)((rowCount * (long)k) / parallel_chunks);
                                int r2 = (int)((rowCount * (long)(k + 1)) / parallel_chunks);
                                if (k == parallel_chunks)
                                    r2 = rowCount;

                                for (int rc = r1; rc < r2; rc++)
                                {
                                    // Same width and bit-packing selection as the bitmap pass. The
                                    // three row-reading loops in this method must stay consistent,
                                    // or the keys computed here will not match the ones looked up
                                    // later.
                                    if (valCount1 < 255)
                                    {
                                         cellValue1 =  (int)(isBitPacked1?compiledBytesN1[rc]:compiledBytes1[rc]);
                                    }
                                    else if (valCount1 < 65535)
                                    {
                                         cellValue1 =  (int)(isBitPacked1?compiledShortN1[rc]:compiledShort1[rc]);
                                    }
                                    else
                                    {
                                         cellValue1 =  (int)(isBitPacked1?compiledIntN1[rc]:compiledInt1[rc]);
                                    }
                                    
                                    if (valCount2 < 255)
                                    {
                                         cellValue2 =  (int)(isBitPacked2?compiledBytesN2[rc]:compiledBytes2[rc]);
                                    }
                                    else if (valCount2 < 65535)
                                    {
                                         cellValue2 =  (int)(isBitPacked2?compiledShortN2[rc]:compiledShort2[rc]);
                                    }
                                    else
                                    {
                                         cellValue2 =  (int)(isBitPacked2?compiledIntN2[rc]:compiledInt2[rc]);
                                    }
                                    
                                    if (valCount3 < 255)
                                    {
                                         cellValue3 =  (int)(isBitPacked3?compiledBytesN3[rc]:compiledBytes3[rc]);
                                    }
                                    else if (valCount3 < 65535)
                                    {
                                         cellValue3 =  (int)(isBitPacked3?compiledShortN3[rc]:compiledShort3[rc]);
                                    }
                                    else
                                    {
                                         cellValue3 =  (int)(isBitPacked3?compiledIntN3[rc]:compiledInt3[rc]);
                                    }
                                    
                                    if (valCount4 < 255)
                                    {
                                         cellValue4 =  (int)(isBitPacked4?compiledBytesN4[rc]:compiledBytes4[rc]);
                                    }
                                    else if (valCount4 < 65535)
                                    {
                                         cellValue4 =  (int)(isBitPacked4?compiledShortN4[rc]:compiledShort4[rc]);
                                    }
                                    else
                                    {
                                         cellValue4 =  (int)(isBitPacked4?compiledIntN4[rc]:compiledInt4[rc]);
                                    }

                                    if (valCount5 < 255)
                                    {
                                         cellValue5 =  (int)(isBitPacked5?compiledBytesN5[rc]:compiledBytes5[rc]);
                                    }
                                    else if (valCount5 < 65535)
                                    {
                                         cellValue5 =  (int)(isBitPacked5?compiledShortN5[rc]:compiledShort5[rc]);
                                    }
                                    else
                                    {
                                         cellValue5 =  (int)(isBitPacked5?compiledIntN5[rc]:compiledInt5[rc]);
                                    }
                                    
                                    if (valCount6 < 255)
                                    {
                                         cellValue6 =  (int)(isBitPacked6?compiledBytesN6[rc]:compiledBytes6[rc]);
                                    }
                                    else if (valCount6 < 65535)
                                    {
                                         cellValue6 =  (int)(isBitPacked6?compiledShortN6[rc]:compiledShort6[rc]);
                                    }
                                    else
                                    {
                                         cellValue6 =  (int)(isBitPacked6?compiledIntN6[rc]:compiledInt6[rc]);
                                    }

                                    if (valCount7 < 255)
                                    {
                                         cellValue7 =  (int)(isBitPacked7?compiledBytesN7[rc]:compiledBytes7[rc]);
                                    }
                                    else if (valCount7 < 65535)
                                    {
                                         cellValue7 =  (int)(isBitPacked7?compiledShortN7[rc]:compiledShort7[rc]);
                                    }
                                    else
                                    {
                                         cellValue7 =  (int)(isBitPacked7?compiledIntN7[rc]:compiledInt7[rc]);
                                    }

                                    if (valCount8 < 255)
                                    {
                                         cellValue8 =  (int)(isBitPacked8?compiledBytesN8[rc]:compiledBytes8[rc]);
                                    }
                                    else if (valCount8 < 65535)
                                    {
                                         cellValue8 =  (int)(isBitPacked8?compiledShortN8[rc]:compiledShort8[rc]);
                                    }
                                    else
                                    {
                                         cellValue8 =  (int)(isBitPacked8?compiledIntN8[rc]:compiledInt8[rc]);
                                    }

                                    if (valCount9 < 255)
                                    {
                                         cellValue9 =  (int)(isBitPacked9?compiledBytesN9[rc]:compiledBytes9[rc]);
                                    }
                                    else if (valCount9 < 65535)
                                    {
                                         cellValue9 =  (int)(isBitPacked9?compiledShortN9[rc]:compiledShort9[rc]);
                                    }
                                    else
                                    {
                                         cellValue9 =  (int)(isBitPacked9?compiledIntN9[rc]:compiledInt9[rc]);
                                    }


                                    // rows holding an NA value in any column get the group cardinality, which sorts last
                                    if (cellValue1 == valCount1 || cellValue2 == valCount2 || cellValue3 == valCount3 || cellValue4 == valCount4 || cellValue5 == valCount5 || cellValue6 == valCount6 || cellValue7 == valCount7 || cellValue8 == valCount8 || cellValue9 == valCount9)
                                    {
                                        // The sentinel groupCardinality is above every valid key,
                                        // so NA rows collect at the end of an ascending sort,
                                        // where the dedupe below discards them.
                                        workLong[rc] = groupCardinality;
                                    }
                                    else
                                    {

                                        // the value of each column is offset by the radix of its position, which is the product
                                        // of the cardinalities of the columns after it, and summed to create a unique hash over all the columns.
                                        hash64P =  radix1P * cellValue1 + radix2P * cellValue2 + radix3P * cellValue3 + radix4P * cellValue4 + radix5P * cellValue5 + radix6P * cellValue6 + radix7P * cellValue7 + radix8P * cellValue8 + cellValue9;
                                        // let's stick this in and resort later

                                        workLong[rc] = hash64P;
                                    }
                                }

                            }
                        ); 


                    setupTimer.stop();
                    setupTimer.displayTimings();



                    Timer quickSortTimer = new Timer("Sort");
                    quickSortTimer.start();
                    // The dedupe below needs equal keys to be adjacent and the sentinel to come
                    // after all valid keys.
                    PQuickSort.QuicksortParallel(workLong);
                    quickSortTimer.stop();
                    quickSortTimer.displayTimings();

                    // workLong[0] exists because this path runs only with more than 500,000 rows.
                    long lastHash = workLong[0];

                    long currentHash = 0;
                    
                    List<long> longList = new List<long>();
                    // With sentinels last, a sentinel in the first position means every row is NA.
                    // In that case uniqueValues stays 0 and longList stays empty.
                    if (lastHash != groupCardinality)
                    {

                        uniqueValues = 1;
                        longList.Add(lastHash);
                    }
                    
                    // Each change of key appends the new key once. Example: sorted keys
                    // 5,5,9,9,9,S give longList 5,9,S and uniqueValues 3, which the correction
                    // below lowers to 2.
                    for (int rowCounter = 1; rowCounter < rowCount; rowCounter++)
                    {
                        currentHash = (workLong[rowCounter]);

                        if (lastHash != currentHash)
                        {
                            longList.Add(currentHash);
                            uniqueValues++;

                        }
                        lastHash = currentHash;
                    }

                    // ok we need to correct the last value, because we sorted in terms on integers
                    // we are sure by definition that any values GE the radix of the groupCardinality
                    // are invalid, but they are always the last value in the list, where
                    // and if they exist. So we blank the last item out by decrementing the 
                    // uniqueValues by 1
                    if (lastHash == groupCardinality)
                        if (uniqueValues > 0)
                            uniqueValues--;


                    Timer xrefTimer = new Timer("xref");
                    xrefTimer.start();
                    // Sized as in the bitmap path. The extra outputXref slot at index uniqueValues
                    // stays at its default value and serves NA rows.
                    lookupDict = new DictionarySlim.DictionaryInt<long>(uniqueValues);
                    outputXref = new Join_9<P1, P2, P3, P4, P5, P6, P7, P8, P9>[uniqueValues + 1];

                        // Two branches run at the same time: one decodes keys into outputXref and
                        // the other fills lookupDict. Both only read longList, and the dictionary
                        // is touched by one branch alone.
                        Parallel.Invoke(() =>
                        {
                            Parallel.For(0, parallel_chunks, ParallelHelper.getParallelOptions(),
                                k =>
                                {
                                    // Chunks here divide the unique keys, not the rows, with the
                                    // same long multiplication against overflow.
                                    int r1 = (int)((uniqueValues * (long)k) / parallel_chunks);
                                    int r2 = (int)((uniqueValues * (long)(k + 1)) / parallel_chunks);
                                    if (k == parallel_chunks)
                                        r2 = uniqueValues;


                                    int b;
                                    // Each chunk has its own buffer struct. A single shared buffer
                                    // written from several threads would mix fields from different
                                    // keys before the copy into outputXref.
                                    Join_9<P1, P2, P3, P4, P5, P6, P7, P8, P9> tempStruct = new Join_9<P1, P2, P3, P4, P5, P6, P7, P8, P9>();
                                    long s;
                                    for (int rowCounter = r1; rowCounter < r2; rowCounter++)
                                    {
                                        s = longList[rowCounter];

                                        // Same mixed-radix decode as the bitmap path, with a new
                                        // remainder variable at each step. Slot rowCounter of
                                        // outputXref receives the value of longList[rowCounter].
                                        b  =  (int)(s / radix1P);
                                        long temp2 = s - (b * radix1P);
                                        tempStruct.p1 = xref1[b];

                                        b =  (int)(temp2 / radix2P);
                                        long temp3 = temp2 - (b * radix2P);
                                        tempStruct.p2 = xref2[b];

                                        b =  (int)(temp3  / radix3P);
                                        long temp4 = temp3 - (b * radix3P);
                                        tempStruct.p3 = xref3[b];

                                        b =  (int)(temp4  / radix4P);
                                        long temp5 = temp4 - (b * radix4P);
                                        tempStruct.p4 = xref4[b];

                                        b =  (int)(temp5  / radix5P);
                                        long temp6 = temp5 - (b * radix5P);
                                        tempStruct.p5 = xref5[b];

                                        b =  (int)(temp6  / radix6P);
                                        long temp7 = temp6 - (b * radix6P);
                                        tempStruct.p6 = xref6[b];

                                        b =  (int)(temp7  / radix7P);
                                        long temp8 = temp7 - (b * radix7P);
                                        tempStruct.p7 = xref7[b];

                                        b =  (int)(temp8  / radix8P);
                                        long temp9 = temp8 - (b * radix8P);

                                        tempStruct.p8 = xref8[b];

                                        b =  (int)(temp9);

                                        tempStruct.p9 = xref9[b];
                                        outputXref[rowCounter] = tempStruct;
                                    }



                                }
                            );
                        },
                        () =>
                        {
                            // Keys are inserted one by one in longList order. Rows later read
                            // lookupDict[key] as their xref index, and slot i holds longList[i],
                            // so the two agree when each key's stored value is its insertion
                            // position, as the bitmap path checks explicitly.
                            for (int i = 0; i < uniqueValues; i++)
                            {
                                lookupDict.GetOrAddValueRef(longList[i],out _);
                            }

                        }
                        );

                    xrefTimer.stop();
                    xrefTimer.displayTimings();
                }

                // A duplicate or missing key leaves Count different from uniqueValues. In that
                // case the build stops with an exception instead of mapping rows to the wrong
                // slots.
                if (lookupDict.Count != uniqueValues)
                    throw new Exception("Combined Column, uniqueness miscount exception");



                Timer lookupTimer = new Timer("Lookup");
                lookupTimer.start();

                // One code per row plus one trailing entry at index rowCount, which is set after
                // the loop.
                int[] outputInt = new int[rowCount+1];

                    // Final pass over all rows, split 32 ways. Each chunk writes only its own
                    // range of outputInt.
                    Parallel.For(0, parallel_chunks, ParallelHelper.getParallelOptions(),
                        k =>
                        {
                            int cellValue1, cellValue2, cellValue3, cellValue4, cellValue5, cellValue6, cellValue7, cellValue8, cellValue9;


                            int r1 = (int)((rowCount * (long)k) / parallel_chunks);
                            int r2 = (int)((rowCount * (long)(k + 1)) / parallel_chunks);
                            if (k == parallel_chunks)
                                r2 = rowCount;

                            for (int rowCounter = r1; rowCounter < r2; rowCounter++)
                            {

                                // Re-reads each row's codes with the same width selection as the
                                // earlier passes, so the key built here equals the key inserted
                                // for that row.
                                if (valCount1 < 255)
                                {
                                    cellValue1 = (int)(isBitPacked1?compiledBytesN1[rowCounter]:compiledBytes1[rowCounter]);
                                }
                                else if (valCount1 < 65535)
                                {
                                    cellValue1 = (int)(isBitPacked1?compiledShortN1[rowCounter]:compiledShort1[rowCounter]);
                                }
                                else
                                {
                                    cellValue1 = (int)(isBitPacked1?compiledIntN1[rowCounter]:compiledInt1[rowCounter]);
                                }
                                
                                if (valCount2 < 255)
                                {
                                    cellValue2 = (int)(isBitPacked2?compiledBytesN2[rowCounter]:compiledBytes2[rowCounter]);
                                }
                                else if (valCount2 < 65535)
                                {
                                    cellValue2 = (int)(isBitPacked2?compiledShortN2[rowCounter]:compiledShort2[rowCounter]);
                                }
                                else
                                {
                                    cellValue2 = (int)(isBitPacked2?compiledIntN2[rowCounter]:compiledInt2[rowCounter]);
                                }
                                
                                if (valCount3 < 255)
                                {
                                    cellValue3 = (int)(isBitPacked3?compiledBytesN3[rowCounter]:compiledBytes3[rowCounter]);
                                }
                                else if (valCount3 < 65535)
                                {
                                    cellValue3 = (int)(isBitPacked3?compiledShortN3[rowCounter]:compiledShort3[rowCounter]);
                                }
                                else
                                {
                                    cellValue3 = (int)(isBitPacked3?compiledIntN3[rowCounter]:compiledInt3[rowCounter]);
                                }
                                
                                if (valCount4 < 255)
                                {
                                    cellValue4 = (int)(isBitPacked4?compiledBytesN4[rowCounter]:compiledBytes4[rowCounter]);
                                }
                                else if (valCount4 < 65535)
                                {
                                    cellValue4 = (int)(isBitPacked4?compiledShortN4[rowCounter]:compiledShort4[rowCounter]);
                                }
                                else
                                {
                                    cellValue4 = (int)(isBitPacked4?compiledIntN4[rowCounter]:compiledInt4[rowCounter]);
                                }

                                if (valCount5 < 255)
                                {
                                    cellValue5 = (int)(isBitPacked5?compiledBytesN5[rowCounter]:compiledBytes5[rowCounter]);
                                }
                                else if (valCount5 < 65535)
                                {
                                    cellValue5 = (int)(isBitPacked5?compiledShortN5[rowCounter]:compiledShort5[rowCounter]);
                                }
                                else
                                {
                                    cellValue5 = (int)(isBitPacked5?compiledIntN5[rowCounter]:compiledInt5[rowCounter]);
                                }
                                
                                if (valCount6 < 255)
                                {
                                    cellValue6 = (int)(isBitPacked6?compiledBytesN6[rowCounter]:compiledBytes6[rowCounter]);
                                }
                                else if (valCount6 < 65535)
                                {
                                    cellValue6 = (int)(isBitPacked6?compiledShortN6[rowCounter]:compiledShort6[rowCounter]);
                                }
                                else
                                {
                                    cellValue6 = (int)(isBitPacked6?compiledIntN6[rowCounter]:compiledInt6[rowCounter]);
                                }

                                if (valCount7 < 255)
                                {
                                    cellValue7 = (int)(isBitPacked7?compiledBytesN7[rowCounter]:compiledBytes7[rowCounter]);
                                }
                                else if (valCount7 < 65535)
                                {
                                    cellValue7 = (int)(isBitPacked7?compiledShortN7[rowCounter]:compiledShort7[rowCounter]);
                                }
                                else
                                {
                                    cellValue7 = (int)(isBitPacked7?compiledIntN7[rowCounter]:compiledInt7[rowCounter]);
                                }

                                if (valCount8 < 255)
                                {
                                    cellValue8 = (int)(isBitPacked8?compiledBytesN8[rowCounter]:compiledBytes8[rowCounter]);
                                }
                                else if (valCount8 < 65535)
                                {
                                    cellValue8 = (int)(isBitPacked8?compiledShortN8[rowCounter]:compiledShort8[rowCounter]);
                                }
                                else
                                {
                                    cellValue8 = (int)(isBitPacked8?compiledIntN8[rowCounter]:compiledInt8[rowCounter]);
                                }

                                if (valCount9 < 255)
                                {
                                    cellValue9 = (int)(isBitPacked9?compiledBytesN9[rowCounter]:compiledBytes9[rowCounter]);
                                }
                                else if (valCount9 < 65535)
                                {
                                    cellValue9 = (int)(isBitPacked9?compiledShortN9[rowCounter]:compiledShort9[rowCounter]);
                                }
                                else
                                {
                                    cellValue9 = (int)(isBitPacked9?compiledIntN9[rowCounter]:compiledInt9[rowCounter]);
                                }

                                if (!(cellValue1 == valCount1 || cellValue2 == valCount2 || cellValue3 == valCount3 || cellValue4 == valCount4 || cellValue5 == valCount5 || cellValue6 == valCount6 || cellValue7 == valCount7 || cellValue8 == valCount8 || cellValue9 == valCount9))
                                {
                                    // Rebuilds the key with exactly the same formula used when the
                                    // keys were collected. Any change to the packing must be made
                                    // in all three places.
                                    long toFind = radix1P * cellValue1 + radix2P * cellValue2 + radix3P * cellValue3 + radix4P * cellValue4 + radix5P * cellValue5 + radix6P * cellValue6 + radix7P * cellValue7 + radix8P * cellValue8 + cellValue9;

                                    // Every non-NA key was inserted by one of the two branches, so
                                    // the indexer finds it. The value found is the row's index
                                    // into outputXref.
                                    outputInt[rowCounter] = lookupDict[toFind];
                                }
                                else
                                {
                                    // NA rows point at index uniqueValues, the extra default slot
                                    // reserved in outputXref.
                                    outputInt[rowCounter] = (int)uniqueValues;
                                }

                            }
                        }
                        );

                        // The trailing entry also holds the NA index uniqueValues.
                        outputInt[rowCount] = (int) uniqueValues;

                // The setters run before setCompiled, setSorted and postCompile. Both branches lay
                // out outputXref in packed-key order, which is the lexicographic order of the
                // source codes.
                returnValue.setXref(outputXref);
                returnValue.setRowCount(rowCount);
                returnValue.setValueCount(uniqueValues);

                returnValue.setCompiledValues(outputInt);
                
                returnValue.setCompiled();
                returnValue.setSorted();

                returnValue.postCompile();

                lookupTimer.stop();
                lookupTimer.displayTimings();
            }
            else 
            {
                

                // This branch is reached only when the estimate is at least 9e18, so no long radix
                // exists. The generated-code constructor builds the column and the method returns
                // it at once, without the naming and hidden flag set at the end.
                if ((!(combinedCardinalityEstimate < 9e18)) && rowCount > 500000 && !CombinedColumnConstructor.disableFastConstruction)
                {
                    // going to use expressions instead because of no radix here
                    return (InMemoryColumn<Join_9<P1, P2, P3, P4, P5, P6, P7, P8, P9>>)JoinStructConstructColumnCodeGen.constuctColumnAndExec(new List<InMemoryColumnBase>() { col1, col2, col3, col4, col5, col6, col7, col8, col9 });
                }
                else
                {
                    // Fallback for 500,000 rows or fewer, or when fast construction is disabled.
                    // It runs single-threaded and hands each row to the column's own Add and
                    // compile logic.
                    int cellValue1, cellValue2, cellValue3, cellValue4, cellValue5,cellValue6,cellValue7,cellValue8,cellValue9;

                    for (int rowCounter = 0; rowCounter < rowCount; rowCounter++)
                    {
                        if (valCount1 < 255)
                        {
                            cellValue1 = (int)(isBitPacked1 ? compiledBytesN1[rowCounter] : compiledBytes1[rowCounter]);
                        }
                        else if (valCount1 < 65535)
                        {
                            cellValue1 = (int)(isBitPacked1 ? compiledShortN1[rowCounter] : compiledShort1[rowCounter]);
                        }
                        else
                        {
                            cellValue1 = (int)(isBitPacked1 ? compiledIntN1[rowCounter] : compiledInt1[rowCounter]);
                        }
                        // An NA cell indexes xref at valCount, so each source xref must have an
                        // entry at that index for this lookup to succeed.
                        temp.p1 = xref1[cellValue1];

                        if (valCount2 < 255)
                        {
                            cellValue2 = (int)(isBitPacked2 ? compiledBytesN2[rowCounter] : compiledBytes2[rowCounter]);
                        }
                        else if (valCount2 < 65535)
                        {
                            cellValue2 = (int)(isBitPacked2 ? compiledShortN2[rowCounter] : compiledShort2[rowCounter]);
                        }
                        else
                        {
                            cellValue2 = (int)(isBitPacked2 ? compiledIntN2[rowCounter] : compiledInt2[rowCounter]);
                        }
                        temp.p2 = xref2[cellValue2];

                        if (valCount3 < 255)
                        {
                            cellValue3 = (int)(isBitPacked3 ? compiledBytesN3[rowCounter] : compiledBytes3[rowCounter]);
                        }
                        else if (valCount3 < 65535)
                        {
                            cellValue3 = (int)(isBitPacked3 ? compiledShortN3[rowCounter] : compiledShort3[rowCounter]);
                        }
                        else
                        {
                            cellValue3 = (int)(isBitPacked3 ? compiledIntN3[rowCounter] : compiledInt3[rowCounter]);
                        }
                        temp.p3 = xref3[cellValue3];

                        if (valCount4 < 255)
                        {
                            cellValue4 = (int)(isBitPacked4 ? compiledBytesN4[rowCounter] : compiledBytes4[rowCounter]);
                        }
                        else if (valCount4 < 65535)
                        {
                            cellValue4 = (int)(isBitPacked4 ? compiledShortN4[rowCounter] : compiledShort4[rowCounter]);
                        }
                        else
                        {
                            cellValue4 = (int)(isBitPacked4 ? compiledIntN4[rowCounter] : compiledInt4[rowCounter]);
                        }
                        temp.p4 = xref4[cellValue4];

                        if (valCount5 < 255)
                        {
                            cellValue5 = (int)(isBitPacked5 ? compiledBytesN5[rowCounter] : compiledBytes5[rowCounter]);
                        }
                        else if (valCount5 < 65535)
                        {
                            cellValue5 = (int)(isBitPacked5 ? compiledShortN5[rowCounter] : compiledShort5[rowCounter]);
                        }
                        else
                        {
                            cellValue5 = (int)(isBitPacked5 ? compiledIntN5[rowCounter] : compiledInt5[rowCounter]);
                        }
                        temp.p5 = xref5[cellValue5];

                        if (valCount6 < 255)
                        {
                            cellValue6 = (int)(isBitPacked6 ? compiledBytesN6[rowCounter] : compiledBytes6[rowCounter]);
                        }
                        else if (valCount6 < 65535)
                        {
                            cellValue6 = (int)(isBitPacked6 ? compiledShortN6[rowCounter] : compiledShort6[rowCounter]);
                        }
                        else
                        {
                            cellValue6 = (int)(isBitPacked6 ? compiledIntN6[rowCounter] : compiledInt6[rowCounter]);
                        }
                        temp.p6 = xref6[cellValue6];

                        if (valCount7 < 255)
                        {
                            cellValue7 = (int)(isBitPacked7 ? compiledBytesN7[rowCounter] : compiledBytes7[rowCounter]);
                        }
                        else if (valCount7 < 65535)
                        {
                            cellValue7 = (int)(isBitPacked7 ? compiledShortN7[rowCounter] : compiledShort7[rowCounter]);
                        }
                        else
                        {
                            cellValue7 = (int)(isBitPacked7 ? compiledIntN7[rowCounter] : compiledInt7[rowCounter]);
                        }
                        temp.p7 = xref7[cellValue7];

                        if (valCount8 < 255)
                        {
                            cellValue8 = (int)(isBitPacked8 ? compiledBytesN8[rowCounter] : compiledBytes8[rowCounter]);
                        }
                        else if (valCount8 < 65535)
                        {
                            cellValue8 = (int)(isBitPacked8 ? compiledShortN8[rowCounter] : compiledShort8[rowCounter]);
                        }
                        else
                        {
                            cellValue8 = (int)(isBitPacked8 ? compiledIntN8[rowCounter] : compiledInt8[rowCounter]);
                        }
                        temp.p8 = xref8[cellValue8];

                        if (valCount9 < 255)
                        {
                            cellValue9 = (int)(isBitPacked9 ? compiledBytesN9[rowCounter] : compiledBytes9[rowCounter]);
                        }
                        else if (valCount9 < 65535)
                        {
                            cellValue9 = (int)(isBitPacked9 ? compiledShortN9[rowCounter] : compiledShort9[rowCounter]);
                        }
                        else
                        {
                            cellValue9 = (int)(isBitPacked9 ? compiledIntN9[rowCounter] : compiledInt9[rowCounter]);
                        }
                        // temp is filled field by field for the current row, and every field is
                        // overwritten before it is passed on.
                        temp.p9 = xref9[cellValue9];

                        // The flag is true when any column is NA in this row. temp is passed by
                        // value, so the column receives a copy and the buffer can be refilled for
                        // the next row.
                        returnValue.Add(temp, cellValue1 == valCount1 || cellValue2 == valCount2 || cellValue3 == valCount3 || cellValue4 == valCount4 || cellValue5 == valCount5 || cellValue6 == valCount6 || cellValue7 == valCount7 || cellValue8 == valCount8 || cellValue9 == valCount9);
                    }


                    // compileParallel is called once after all rows are added and turns the
                    // accumulated values into the column's compiled form.
                    returnValue.compileParallel();
                    
                }
            }

            // The name joins the nine source column names with "||". Example: columns a to i give
            // "a||b||c||d||e||f||g||h||i".
            StringBuilder name = new StringBuilder();
            name.Append(col1.getColumnName());
            name.Append("||");
            name.Append(col2.getColumnName());
            name.Append("||");
            name.Append(col3.getColumnName());
            name.Append("||");
            name.Append(col4.getColumnName());
            name.Append("||");
            name.Append(col5.getColumnName());
            name.Append("||");
            name.Append(col6.getColumnName());
            name.Append("||");
            name.Append(col7.getColumnName());
            name.Append("||");
            name.Append(col8.getColumnName());
            name.Append("||");
            name.Append(col9.getColumnName());
            // The combined column takes col1's table name, then is hidden and flagged as combined.
            returnValue.setName(col1.getTableName(), name.ToString());
            returnValue.setHidden(true);
            returnValue.combinedColumn = true;
            return returnValue;

        }

        /// <summary>
        /// Builds a source-style type name from each parameter's Type.ToString. Example:
        /// Join_9&lt;System.Int32,...,System.String&gt;. This differs from the runtime
        /// GetType().ToString() form stored by setDataType, which carries the namespace and a
        /// backtick arity with brackets.
        /// </summary>
        static public string getDataTypeCS()
        {
            StringBuilder dataType = new StringBuilder();
            dataType.Append("Join_9<");
            dataType.Append(typeof(P1).ToString());
            dataType.Append(",");
            dataType.Append(typeof(P2).ToString());
            dataType.Append(",");
            dataType.Append(typeof(P3).ToString());
            dataType.Append(",");
            dataType.Append(typeof(P4).ToString());
            dataType.Append(",");
            dataType.Append(typeof(P5).ToString());
            dataType.Append(",");
            dataType.Append(typeof(P6).ToString());
            dataType.Append(",");
            dataType.Append(typeof(P7).ToString());
            dataType.Append(",");
            dataType.Append(typeof(P8).ToString());
            dataType.Append(",");
            dataType.Append(typeof(P9).ToString());
            dataType.Append(">");
            return dataType.ToString();
        }

        public int getStringLength()
        {
            // Sums Util.getStringLength over the nine fields of this instance.
            return Util.getStringLength<P1>(this.p1) + Util.getStringLength<P2>(this.p2) + Util.getStringLength<P3>(this.p3) + Util.getStringLength<P4>(this.p4) + Util.getStringLength<P5>(this.p5) + Util.getStringLength<P6>(this.p6) + Util.getStringLength<P7>(this.p7) + Util.getStringLength<P8>(this.p8) + Util.getStringLength<P9>(this.p9);
        }

        public int getStructSize()
        {
            // Sums Util.getSize over the nine type parameters. It depends only on the types, not
            // on the field values.
            return Util.getSize<P1>() + Util.getSize<P2>() + Util.getSize<P3>() + Util.getSize<P4>() + Util.getSize<P5>() + Util.getSize<P6>() + Util.getSize<P7>() + Util.getSize<P8>() + Util.getSize<P9>();
        }

        public bool containsStrings()
        {
            // True when Util.isString reports true for at least one of the nine type parameters.
            // The || chain stops at the first one.
            return (Util.isString<P1>() || Util.isString<P2>() || Util.isString<P3>() || Util.isString<P4>() || Util.isString<P5>() || Util.isString<P6>() || Util.isString<P7>() || Util.isString<P8>() || Util.isString<P9>());
        }
    }



}
