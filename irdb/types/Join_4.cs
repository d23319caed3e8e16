/*
 * Builds a hidden combined column whose values are four-field records taken row by row from four
 * compiled columns of equal length, and defines that record's equality, ordering and hashing.
 * constructColumn reads each row's dictionary index from every input and folds the four indexes
 * into one mixed-radix long code. It finds the distinct non-null codes with either a shared bitmap
 * or a parallel sort, decodes each distinct code back into a record, and maps every row to its
 * group id. Small inputs, or inputs whose code space would not fit in a long, go to a row-by-row
 * Add path or to a generated constructor instead.
 */
using irdb.sort;
using Parquet.Schema;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace irdb
{
    //records must extend the value equality of C#
    public struct Join_4<P1, P2, P3, P4> : IComparable<Join_4<P1, P2, P3, P4>>, IEquatable<Join_4<P1, P2, P3, P4>>, JSMeasurer
        where P1 : IComparable<P1>, IEquatable<P1>
        where P2 : IComparable<P2>, IEquatable<P2>
        where P3 : IComparable<P3>, IEquatable<P3>
        where P4 : IComparable<P4>, IEquatable<P4>

    {
        /// <summary>
        /// These four fields are compared in this order by CompareTo, and constructColumn fills
        /// them from col1 to col4 in the same order.
        /// </summary>
        public P1 p1;
        public P2 p2;
        public P3 p3;
        public P4 p4;

        /// <summary>
        /// This constructor is private, so code outside the struct builds records as default values
        /// and sets p1 to p4 itself.
        /// </summary>
        private Join_4(P1 p1, P2 p2, P3 p3, P4 p4)
        {
            this.p1 = p1;
            this.p2 = p2;
            this.p3 = p3;
            this.p4 = p4;
        }

        /// <summary>
        /// Static fields of a generic struct exist once for each closed type, so each P1..P4
        /// combination fetches its comparers a single time, when that type is initialized.
        /// </summary>
        private static IEqualityComparer<P1> p1Equality = Util.getDefaultEqualityComparer<P1>();
        private static IEqualityComparer<P2> p2Equality = Util.getDefaultEqualityComparer<P2>();
        private static IEqualityComparer<P3> p3Equality = Util.getDefaultEqualityComparer<P3>();
        private static IEqualityComparer<P4> p4Equality = Util.getDefaultEqualityComparer<P4>();

        /// <summary>
        /// These comparers are used by CompareTo, paired field by field with the equality comparers
        /// above.
        /// </summary>
        private static IComparer<P1> p1Comp = Util.getDefaultComparer<P1>();
        private static IComparer<P2> p2Comp = Util.getDefaultComparer<P2>();
        private static IComparer<P3> p3Comp = Util.getDefaultComparer<P3>();
        private static IComparer<P4> p4Comp = Util.getDefaultComparer<P4>();

        //use static comparers to avoid boxing
        public bool Equals(Join_4<P1, P2, P3, P4> that)
        {
            // The result is true only when all four fields match. The && operator stops at the
            // first unequal field, so the later comparers are not called.
            return (Join_4<P1, P2, P3, P4>.p1Equality.Equals(p1, that.p1) &&
            Join_4<P1, P2, P3, P4>.p2Equality.Equals(p2, that.p2) &&
            Join_4<P1, P2, P3, P4>.p3Equality.Equals(p3, that.p3) &&
            Join_4<P1, P2, P3, P4>.p4Equality.Equals(p4, that.p4));
        }

        /// <summary>
        /// A struct has no == operator unless it declares one, so these operators forward to Equals
        /// and apply the same field-wise rule.
        /// </summary>
        public static bool operator ==(Join_4<P1, P2, P3, P4> lhs, Join_4<P1, P2, P3, P4> rhs)
        {
            return lhs.Equals(rhs);
        }

        public static bool operator !=(Join_4<P1, P2, P3, P4> lhs, Join_4<P1, P2, P3, P4> rhs)
        {
            return !(lhs.Equals(rhs));
        }

        //use generics compareTo as could be string (this saves boxing)
        //structs s1 > s2 if s1.f1 > s2.f2. If get to field t2 and s1.f2 < s2.f2 then s1 < s2

        public int CompareTo(Join_4<P1, P2, P3, P4> other)
        {
            // The comparison is lexicographic: a nonzero result from an earlier field decides it.
            // For example, (1,"b",x,y) against (1,"c",x,y) gives 0 on p1, then a negative value on
            // p2, which is returned without looking at p3 or p4.
            int a = p1Comp.Compare(p1, other.p1);

            if (a == 0)
            {

                a = p2Comp.Compare(p2, other.p2);

                if (a == 0)
                {
                    a = p3Comp.Compare(p3, other.p3);
                    if (a == 0)
                    {
                        // p4 is the last tie-breaker, so its result is returned as is.
                        return p4Comp.Compare(p4, other.p4);
                    }
                }
            }

            return a;
        }

        public override int GetHashCode()
        {
            // The hash is a weighted sum of the four field hashes, taken from the same comparers
            // that Equals uses, so equal records hash equally. In C#'s default unchecked context
            // the products and the sum wrap on overflow instead of throwing.
            return (p1Equality.GetHashCode(p1) * 40239131+ 
                        p2Equality.GetHashCode(p2) * 74293 +
                        p3Equality.GetHashCode(p3) *  901 +
                        p4Equality.GetHashCode(p4) * 39134129);
        }


    /// <summary>
    /// The four base columns must really be InMemoryColumn&lt;P1&gt; to InMemoryColumn&lt;P4&gt;,
    /// in that order, or the casts throw. The method returns null when the row counts differ.
    /// </summary>
    public static InMemoryColumn<Join_4<P1, P2, P3, P4>> constructColumn(InMemoryColumnBase p_col1, InMemoryColumnBase p_col2,
                                 InMemoryColumnBase p_col3, InMemoryColumnBase p_col4)
        {
            //build index of records. mapback using array int-> record
            InMemoryColumn<P1> col1 = (InMemoryColumn<P1>)p_col1; 
            InMemoryColumn<P2> col2 = (InMemoryColumn<P2>)p_col2;
            InMemoryColumn<P3> col3 = (InMemoryColumn<P3>)p_col3;
            InMemoryColumn<P4> col4 = (InMemoryColumn<P4>)p_col4;
 
            // Any row-count mismatch returns null instead of a column, so callers have to test the
            // result.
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
         
            //create combined column 
            InMemoryColumn<Join_4<P1, P2, P3, P4>> newColumn = new InMemoryColumn<Join_4<P1, P2, P3, P4>>();
            // This default record is used for the column's type name here and as a scratch record
            // in the row-by-row loop further down.
            Join_4<P1, P2, P3, P4> rec = new Join_4<P1, P2, P3, P4>();
            // GetType().ToString() gives the runtime generic name, with backtick arity and
            // bracketed type arguments, which is not the same form that getDataTypeCS builds.
            newColumn.setDataType(rec.GetType().ToString());

            // The xref arrays map a dictionary index back to the column's value. Decoding uses
            // them as xref1[i1] and so on.
            P1[] xref1 = col1.xref;
             P2[] xref2 = col2.xref;
             P3[] xref3 = col3.xref;
             P4[] xref4 = col4.xref;
     
            // In every pass, a row index equal to its column's value count is treated as null.
            int valCount1 = col1.getValueCount();
            int valCount2 = col2.getValueCount();
            int valCount3 = col3.getValueCount();
            int valCount4 = col4.getValueCount();

            // Every width and packing variant is fetched up front. Which one a row reads from is
            // chosen per column by its value count and by isBitPacked.
            byte[] compiledBytes1 = col1.getCompiledValuedArraybyte();
            byte[] compiledBytes2 = col2.getCompiledValuedArraybyte();
            byte[] compiledBytes3 = col3.getCompiledValuedArraybyte();
            byte[] compiledBytes4 = col4.getCompiledValuedArraybyte();
            ushort[] compiledShort1 = col1.getCompiledValuedArrayushort();
            ushort[] compiledShort2 = col2.getCompiledValuedArrayushort();
             ushort[] compiledShort3 = col3.getCompiledValuedArrayushort();
            ushort[] compiledShort4 = col4.getCompiledValuedArrayushort();
            int[] compiledInt1 = col1.getCompiledValuedArrayint();
            int[] compiledInt2 = col2.getCompiledValuedArrayint();
            int[] compiledInt3 = col3.getCompiledValuedArrayint();
            int[] compiledInt4 = col4.getCompiledValuedArrayint();
            //single bit packed
            byten compiledBytesN1 = col1.getCompiledValuedArraybyten();
            byten compiledBytesN2 = col2.getCompiledValuedArraybyten();
            byten compiledBytesN3 = col3.getCompiledValuedArraybyten();
            byten compiledBytesN4 = col4.getCompiledValuedArraybyten();
            ushortn compiledShortN1 = col1.getCompiledValuedArrayushortn();
            ushortn compiledShortN2 = col2.getCompiledValuedArrayushortn();
            ushortn compiledShortN3 = col3.getCompiledValuedArrayushortn();
            ushortn compiledShortN4 = col4.getCompiledValuedArrayushortn();
            intn compiledIntN1 = col1.getCompiledValuedArrayintn();
            intn compiledIntN2 = col2.getCompiledValuedArrayintn();
            intn compiledIntN3 = col3.getCompiledValuedArrayintn();
            intn compiledIntN4 = col4.getCompiledValuedArrayintn();
            bool isBitPacked1 = col1.isBitPacked();
            bool isBitPacked2 = col2.isBitPacked();
            bool isBitPacked3 = col3.isBitPacked();
            bool isBitPacked4 = col4.isBitPacked();

            // The checks above make col1's row count valid for all four columns.
            int rowCount = col1.getRowCount();
            int uniqueValues;

            //get upper bound on group-by cardinality, give upper bound on group-by of colx . colxy divide overall groups over parallel_chunks
            int parallel_chunks = 32; //row multiples of 256 are faster?
            // Adding 1 to each value count leaves room for the null index, so the product counts
            // every possible index tuple; value counts 2,3,4,5 give 3*4*5*6 = 360. The double
            // product is kept alongside the long one because the double does not wrap past the
            // long range, and it is the one tested below.
            double potentialCardinality_2_1 = 1 + valCount1;
            long groupCardinality = 1 + valCount1;
            double potentialCardinality_2_2 = potentialCardinality_2_1 * (1 + valCount2);
            groupCardinality *= 1 + valCount2;
            double potentialCardinality_2_3 = potentialCardinality_2_2 * (1 + valCount3);
            groupCardinality *= 1 + valCount3;
            double potentialCardinality_2_4 = potentialCardinality_2_3 * (1 + valCount4);
            groupCardinality *= 1 + valCount4;

            // The fast path needs the code space under 9e18, just below long.MaxValue (about
            // 9.22e18), so that groupCardinality and every code fit in a long. It also needs more
            // than 500000 rows and fast construction left enabled.
            if (potentialCardinality_2_4 < 9000000000000000000L && rowCount > 500000 && !CombinedColumnConstructor.disableFastConstruction)
            {
                uniqueValues = 0;

                // lookupDict maps a combined code to its group id, and outputXref holds the record
                // for each group id. Both branches fill them in ascending code order.
                DictionarySlim.DictionaryInt<long> lookupDict = null;
                Join_4<P1, P2, P3, P4>[] outputXref = null;

                //make 4 radix
                long radix4P = 1;
                long radix3P = radix4P * (1 + col4.getValueCount());
                long radix2P = radix3P * (1 + col3.getValueCount());
                long radix1P = radix2P * (1 + col2.getValueCount());

                //for cases with not huge unique values and not too sparse - linear algorithm did not get much faster with larger table
                //group cardinality can be huge as product bounded by int64. bitmap must fit in memory. 
                //groupCardinality / 64 is an upper bound on potential cardinality if lower than some degree of row sparseness
                if (groupCardinality < InMemoryDatabase.JOIN_BITMAP_CUTOFF && (groupCardinality >> 6) < rowCount) //set a one bit for each potential value
                {
                    Timer tb = new Timer("Bitmap");
                    tb.start();

                     // There is one bit per code and 32 codes per int. For groupCardinality 360
                     // this gives (360 >> 5) + 2 = 13 ints, or 416 bits, covering codes 0 to 359.
                     int[] uniqueValueBitmap = new int[(groupCardinality >> 5) + 2L];

                    long workLong = 0;

                    // Slice k covers rows from rowCount*k/32 up to rowCount*(k+1)/32. k is a long,
                    // so the products are computed in long and do not overflow int, and the slice
                    // for k = 31 ends exactly at rowCount. With 1000000 rows, k = 1 covers rows
                    // 31250 to 62499.
                    Parallel.For(0L, parallel_chunks, ParallelHelper.getParallelOptions() ,k =>
                     {

                        int pi = (int)((rowCount * (k)) / parallel_chunks);
                        int stop = (int)((rowCount * (k + 1)) / parallel_chunks);
                        if (k == parallel_chunks)
                        {
                            stop = rowCount; //make sure to complete
                        }

                        long calcVal = 0;
                        SpinWait spinwait = new SpinWait();
                        int current = 0;
                        int newValue = 0;

                        int rowValue1 = 0;
                        int rowValue2 = 0;
                        int rowValue3 = 0;
                        int rowValue4 = 0; 


                        for (; pi < stop; pi++)
                        {
                            // The storage width follows the value count: byte below 255, ushort
                            // below 65535, int above that. isBitPacked selects the packed or the
                            // plain array of that width.
                            if (valCount1 < 255)
                            {
                                rowValue1 = (isBitPacked1) ? compiledBytesN1[pi] : compiledBytes1[pi];
                            }
                            else if (valCount1 < 65535)
                            {
                                rowValue1 = (isBitPacked1) ? compiledShortN1[pi] : compiledShort1[pi];
                            }
                            else
                            {
                                rowValue1 = (isBitPacked1) ? compiledIntN1[pi] : compiledInt1[pi];
                            }
                            if (valCount2 < 255)
                            {
                                rowValue2 = (isBitPacked2) ? compiledBytesN2[pi] : compiledBytes2[pi];
                            }
                            else if (valCount2 < 65535)
                            {
                                rowValue2 = (isBitPacked2) ? compiledShortN2[pi] : compiledShort2[pi];
                            }
                            else
                            {
                                rowValue2 = (isBitPacked2) ? compiledIntN2[pi] : compiledInt2[pi];
                            }
                            if (valCount3 < 255)
                            {
                                rowValue3 = (isBitPacked3) ? compiledBytesN3[pi] : compiledBytes3[pi];
                            }
                            else if (valCount3 < 65535)
                            {
                                rowValue3 = (isBitPacked3) ? compiledShortN3[pi] : compiledShort3[pi];
                            }
                            else
                            {
                                rowValue3 = (isBitPacked3) ? compiledIntN3[pi] : compiledInt3[pi];
                            }
                            if (valCount4 < 255)
                            {
                                rowValue4 = (isBitPacked4) ? compiledBytesN4[pi] : compiledBytes4[pi];
                            }
                            else if (valCount4 < 65535)
                            {
                                rowValue4 = (isBitPacked4) ? compiledShortN4[pi] : compiledShort4[pi];
                            }
                            else
                            {
                                rowValue4 = (isBitPacked4) ? compiledIntN4[pi] : compiledInt4[pi];
                            }

                            // The code is computed even for null rows but is used only when no
                            // component is null.
                            calcVal = (radix1P * rowValue1) + (radix2P * rowValue2) + (radix3P * rowValue3) + rowValue4;

                            // A row with any null component sets no bit, so it never becomes a
                            // group.
                            if (rowValue1 != valCount1 && rowValue2 != valCount2 && rowValue3 != valCount3 && rowValue4 != valCount4) //exclude
                            {

                                // calcVal >> 5 selects the word and the low 5 bits select the bit;
                                // code 202 lands in word 6 at bit 10, since 6*32 + 10 = 202.
                                current = uniqueValueBitmap[calcVal >> 5];                  //set bit
                                                                               //noticed slowish exchange - optimistic approach
                                newValue = current | (1 << ((int)calcVal & 0b11111));       //first 5 bits are pos

                                // If another thread changed the word between the read and the
                                // write, the exchange fails and the loop rereads the word and ORs
                                // the bit in again. A plain store could overwrite a bit that
                                // another thread had just set.
                                if (Interlocked.CompareExchange(ref uniqueValueBitmap[calcVal >> 5], newValue, current) != current)
                                {
                                    do
                                    {
                                        spinwait.SpinOnce(); //helps
                                        current = uniqueValueBitmap[calcVal >> 5];
                                        newValue = current | (1 << ((int)calcVal & 0b11111));

                                    } while (Interlocked.CompareExchange(ref uniqueValueBitmap[calcVal >> 5], newValue, current) != current);
                                }
                            }
                        }
                     });

                    tb.stop();
                    tb.displayTimings();

                    Timer tsw = new Timer("Bit Counter");
                    tsw.start();
                    // The number of set bits equals the number of distinct non-null codes, which
                    // becomes the group count.
                    uniqueValues = BitCounter.CountBitsParallel(uniqueValueBitmap); //fastest of the integer count operations
                    tsw.stop();
                    tsw.displayTimings();

                    // mk lookup dictionary of in32 and keep only array of ints for output 
                    Timer t = new Timer("xref");
                    t.start();

                    lookupDict = new DictionarySlim.DictionaryInt<long>(uniqueValues);

                    // The array has one slot more than the group count. The last slot stays
                    // default and is the group id given to null rows.
                    outputXref = new Join_4<P1, P2, P3, P4>[uniqueValues + 1];
                    // These are precomputed single-bit masks, where shiftBits[j] is 1 << j.
                    int[] shiftBits = new int[32];

                    for (int i = 0; i < 32; i++)
                    {
                        shiftBits[i] = 1 << i;
                    }

                    workLong = 0;
                    int pos = 0;
                    int bit = 0;
                    int arrayPos = 0;
                    // rSetValue is reused for every group. Storing a struct into an array copies
                    // it, so later field writes do not change entries already stored.
                    Join_4<P1, P2, P3, P4> rSetValue = default;
                    int i1 = 0;
                    int i2 = 0;
                    int tPos = 0;
                    long rowPos = 0;

                    // Words are scanned in ascending order and bits from low to high, so codes are
                    // visited in ascending order and group ids follow code order. Words equal to
                    // zero are skipped whole.
                    for (int i = 0; i < uniqueValueBitmap.Length; i++)
                    {
                        if (uniqueValueBitmap[i] != 0)
                        {
                            bit = uniqueValueBitmap[i];
                            //workLong has starting address..
                            workLong = (long)i << 5;

                            for (int j = 0; j < 32; j++)
                            {
                                tPos = (int)j;
                                rowPos = workLong;

                                //check bit is set
                                if ((bit & (shiftBits[tPos])) != 0)
                                {

                                    // The code is decoded by successive division. Code 202 with
                                    // radixes 120, 30 and 6 gives 202/120 = 1 remainder 82, then
                                    // 82/30 = 2 remainder 22, then 22/6 = 3 remainder 4, so the
                                    // indexes are (1,2,3,4).
                                    i1 = (int)(rowPos / radix1P);
                                    rowPos = rowPos - (i1 * radix1P);
                                    rSetValue.p1 = xref1[i1];

                                    i2 = (int)(rowPos / radix2P);
                                    rowPos = rowPos - (i2 * radix2P);
                                    rSetValue.p2 = xref2[i2];

                                    i1 = (int)(rowPos / radix3P);
                                    rowPos = rowPos - (i1 * radix3P);
                                    rSetValue.p3 = xref3[i1];

                                    i2 = (int)rowPos;
                                    rSetValue.p4 = xref4[i2];


                                    outputXref[arrayPos] = rSetValue;


                                    // The code is registered in the dictionary here. The throw
                                    // fires whenever the returned value differs from arrayPos, so
                                    // each code's dictionary id must be the slot that holds its
                                    // record.
                                    pos = lookupDict.GetOrAddValueRef(workLong, out bool added);
                                    if (arrayPos != pos)
                                    {
                                        throw new Exception("outputCount Different");
                                    }

                                    ++arrayPos;
                                }
                                ++workLong;
                            }
                        }
                    }

                    t.stop();
                    t.displayTimings();
                }
                else
                {
                    Timer ta = new Timer("Array Setup");
                    ta.start();
                    // The sort branch stores one long code per row so that equal codes can be
                    // grouped by sorting.
                    long[] workLongArray = new long[rowCount];

                    Parallel.For(0L, parallel_chunks, ParallelHelper.getParallelOptions() , k =>
                    {

                        int pi = (int)((rowCount * (k)) / parallel_chunks);
                        int stop = (int)((rowCount * (k + 1)) / parallel_chunks);
                        if (k == parallel_chunks)
                        {
                            stop = rowCount;
                        }
                        int rowValue1 = 0;
                        int rowValue2 = 0;
                        int rowValue3 = 0;
                        int rowValue4 = 0; 

                        for (; pi < stop; pi++)
                        {
                            if (valCount1 < 255)
                            {
                                rowValue1 = (isBitPacked1) ? compiledBytesN1[pi] : compiledBytes1[pi];
                            }
                            else if (valCount1 < 65535)
                            {
                                rowValue1 = (isBitPacked1) ? compiledShortN1[pi] : compiledShort1[pi];
                            }
                            else
                            {
                                rowValue1 = (isBitPacked1) ? compiledIntN1[pi] : compiledInt1[pi];
                            }
                            if (valCount2 < 255)
                            {
                                rowValue2 = (isBitPacked2) ? compiledBytesN2[pi] : compiledBytes2[pi];
                            }
                            else if (valCount2 < 65535)
                            {
                                rowValue2 = (isBitPacked2) ? compiledShortN2[pi] : compiledShort2[pi];
                            }
                            else
                            {
                                rowValue2 = (isBitPacked2) ? compiledIntN2[pi] : compiledInt2[pi];
                            }
                            if (valCount3 < 255)
                            {
                                rowValue3 = (isBitPacked3) ? compiledBytesN3[pi] : compiledBytes3[pi];
                            }
                            else if (valCount3 < 65535)
                            {
                                rowValue3 = (isBitPacked3) ? compiledShortN3[pi] : compiledShort3[pi];
                            }
                            else
                            {
                                rowValue3 = (isBitPacked3) ? compiledIntN3[pi] : compiledInt3[pi];
                            }
                            if (valCount4 < 255)
                            {
                                rowValue4 = (isBitPacked4) ? compiledBytesN4[pi] : compiledBytes4[pi];
                            }
                            else if (valCount4 < 65535)
                            {
                                rowValue4 = (isBitPacked4) ? compiledShortN4[pi] : compiledShort4[pi];
                            }
                            else
                            {
                                rowValue4 = (isBitPacked4) ? compiledIntN4[pi] : compiledInt4[pi];
                            }


                            //if null
                            if (rowValue1 == valCount1 || rowValue2 == valCount2 || rowValue3 == valCount3 || rowValue4 == valCount4)
                            {
                                // Null rows get groupCardinality, which is larger than any code,
                                // so they sort after all non-null rows.
                                workLongArray[pi] = groupCardinality;

                            }
                            else
                            {
                                workLongArray[pi] = (radix1P * rowValue1) + (radix2P * rowValue2) + (radix3P * rowValue3) + rowValue4;
                            }

                        }
                    }
                    );

                    ta.stop();
                    ta.displayTimings();

                    //FASTEST parallel
                    Timer tf33 = new Timer("Sort");
                    tf33.start();

                    // After the sort, equal codes sit next to each other, so distinct values can
                    // be found by comparing neighbours.
                    PQuickSort.QuicksortParallel(workLongArray);        //3 times faster than introsort. 

                    tf33.stop();
                    tf33.displayTimings();


                    // This branch only runs with more than 500000 rows, so workLongArray[0]
                    // exists.
                    long currValue = groupCardinality;
                    uniqueValues = 0;
                    currValue = workLongArray[0];
                    long lastValue = 0;
                    List<long> listPos = new List<long>();
                    // The first value is counted unless it is the null sentinel. Because the
                    // sentinel sorts last, that case means every row is null and the count stays
                    // zero.
                    if (currValue != groupCardinality)
                    {
                        ++uniqueValues;
                        listPos.Add(currValue);

                    }
                    // Each change between neighbours adds a new value, appended to listPos in
                    // ascending order. Sorted [5,5,9,360,360] with groupCardinality 360 gives
                    // listPos [5,9,360] and uniqueValues 3.
                    for (int i = 1; i < rowCount; ++i)
                    {
                        lastValue = workLongArray[i];
                        if (currValue != lastValue)
                        {
                            ++uniqueValues;
                            listPos.Add(lastValue);
                        }
                        currValue = lastValue;

                    }

                    //if null value was unique then it was counted. so avoid an if statement for speed by subtracting one
                    if (currValue == groupCardinality && uniqueValues > 0)
                    {
                        --uniqueValues;
                    }

                    Timer t = new Timer("xref");
                    t.start();

                    //create mapping of group to integer based on array of unique group ids created above. 
                    lookupDict = new DictionarySlim.DictionaryInt<long>(uniqueValues);
                    outputXref = new Join_4<P1, P2, P3, P4>[uniqueValues + 1];

                    // The two actions run concurrently. One decodes codes into outputXref, the
                    // other fills lookupDict, and both only read listPos.
                    Parallel.Invoke(new System.Action(() =>
                    {
                        Parallel.For(0L, parallel_chunks, ParallelHelper.getParallelOptions() , k =>
                    {
                        Join_4<P1, P2, P3, P4> newRec = new Join_4<P1, P2, P3, P4>();
                        int i1 = 0;
                        int i2 = 0;
                        long rowPos = 0;

                        // Slices here cover the distinct codes, not the rows, using the same long
                        // arithmetic as the row slices.
                        int pi = (int)((uniqueValues * (k)) / parallel_chunks);
                        int stop = (int)((uniqueValues * (k + 1)) / parallel_chunks);
                        if (k == parallel_chunks)
                        {
                            stop = uniqueValues;
                        }

                        {
                            for (; pi < stop; ++pi)
                            {

                                rowPos = listPos[pi];

                                // The decoding is the same as in the bitmap branch, but each
                                // remainder is kept in its own variable.
                                i1 = (int)(rowPos / radix1P);

                                long rPos = rowPos - (i1 * radix1P);

                                newRec.p1 = xref1[i1];

                                i2 = (int)(rPos / radix2P);

                                long rPos2 = rPos - (i2 * radix2P);

                                newRec.p2 = xref2[i2];

                                i1 = (int)(rPos2 / radix3P);

                                long rPos3 = rPos2 - (i1 * radix3P);

                                newRec.p3 = xref3[i1];

                                i2 = (int)rPos3;

                                newRec.p4 = xref4[i2];


                                // Slot pi is the code's position in the ascending listPos, so
                                // group ids follow code order here too.
                                outputXref[pi] = newRec;

                            }
                        }

                    });

                    }),

           () =>
           {
                        // The dictionary is filled one code at a time in listPos order, the same
                        // order used for outputXref's slots.
                        for (int pi = 0; pi < uniqueValues; ++pi)
                        {
                            lookupDict.GetOrAddValueRef(listPos[pi], out bool added);
                        }
                    }
                    );

                    t.stop();
                    t.displayTimings();

                }




                // A dictionary size that differs from the counted distinct codes aborts the
                // construction.
                if (lookupDict.Count != uniqueValues)
                {
                    throw new Exception("Combined Column, uniqueness miscount exception");
                }


                Timer tA = new Timer("Lookup");
                tA.start();

                // There is one entry per row plus a trailing entry, which is set to the null id
                // after the loop.
                int[] outputInt = new int[rowCount + 1];
                //assign group ids using mapped group memberships in compiledValues
                Parallel.For(0L, parallel_chunks, ParallelHelper.getParallelOptions() , k =>
                {
                    int pi = (int)((rowCount * (k)) / parallel_chunks);
                    int stop = (int)((rowCount * (k + 1)) / parallel_chunks);
                    if (k == parallel_chunks)
                    {
                        stop = rowCount;
                    }
                    int rowValue1 = 0;
                    int rowValue2 = 0;
                    int rowValue3 = 0;
                    int rowValue4 = 0;
                    long calVal = 0;


                    for (; pi < stop; pi++)
                    {
                        if (valCount1 < 255)
                        {
                            rowValue1 = (isBitPacked1) ? compiledBytesN1[pi] : compiledBytes1[pi];
                        }
                        else if (valCount1 < 65535)
                        {
                            rowValue1 = (isBitPacked1) ? compiledShortN1[pi] : compiledShort1[pi];
                        }
                        else
                        {
                            rowValue1 = (isBitPacked1) ? compiledIntN1[pi] : compiledInt1[pi];
                        }
                        if (valCount2 < 255)
                        {
                            rowValue2 = (isBitPacked2) ? compiledBytesN2[pi] : compiledBytes2[pi];
                        }
                        else if (valCount2 < 65535)
                        {
                            rowValue2 = (isBitPacked2) ? compiledShortN2[pi] : compiledShort2[pi];
                        }
                        else
                        {
                            rowValue2 = (isBitPacked2) ? compiledIntN2[pi] : compiledInt2[pi];
                        }
                        if (valCount3 < 255)
                        {
                            rowValue3 = (isBitPacked3) ? compiledBytesN3[pi] : compiledBytes3[pi];
                        }
                        else if (valCount3 < 65535)
                        {
                            rowValue3 = (isBitPacked3) ? compiledShortN3[pi] : compiledShort3[pi];
                        }
                        else
                        {
                            rowValue3 = (isBitPacked3) ? compiledIntN3[pi] : compiledInt3[pi];
                        }
                        if (valCount4 < 255)
                        {
                            rowValue4 = (isBitPacked4) ? compiledBytesN4[pi] : compiledBytes4[pi];
                        }
                        else if (valCount4 < 65535)
                        {
                            rowValue4 = (isBitPacked4) ? compiledShortN4[pi] : compiledShort4[pi];
                        }
                        else
                        {
                            rowValue4 = (isBitPacked4) ? compiledIntN4[pi] : compiledInt4[pi];
                        }

                        //if null
                        if (rowValue1 == valCount1 || rowValue2 == valCount2 || rowValue3 == valCount3 || rowValue4 == valCount4)
                        {
                            // A null row points to group id uniqueValues, the extra default slot
                            // in outputXref.
                            outputInt[pi] = uniqueValues;

                        }
                        else
                        {
                            calVal = (radix1P * rowValue1) + (radix2P * rowValue2) + (radix3P * rowValue3) + rowValue4;

                            int gid;

                            // Every non-null row's code was collected by whichever branch ran, so
                            // this lookup finds it.
                            gid = lookupDict[calVal];

                            outputInt[pi] = (int)gid;

                        }


                    }
                }
                );

                //add null at the end
                outputInt[rowCount] = uniqueValues;


                // The decoded records, counts and per-row ids are handed to the column, which is
                // then marked compiled and sorted. Ids were assigned in ascending combined-code
                // order.
                newColumn.setXref(outputXref);
                newColumn.setRowCount(rowCount);
                newColumn.setValueCount(uniqueValues);
                newColumn.setCompiledValues(outputInt);
                newColumn.setCompiled();

                newColumn.setSorted();

                newColumn.postCompile();

                tA.stop();
                tA.displayTimings();

            }
            else //(dictionary based approach - 90% of the code is exactly same as above but types differ)
            {
                // With more than 500000 rows and a code space too large for a long, construction
                // is handed to a generated constructor, and its base-typed result is cast back to
                // this record's column type.
                if (potentialCardinality_2_4 >= 9000000000000000000L && rowCount > 500000 && !CombinedColumnConstructor.disableFastConstruction)
                {
                    //Have to do without array of groupids.
                    //issue is cardinalities are bounded by rows.
                    //Array must be faster but can't get surround multiply right
                    return (InMemoryColumn<Join_4<P1, P2, P3, P4>>) 
                     JoinStructConstructColumnCodeGen.constuctColumnAndExec(new List<InMemoryColumnBase>{col1,col2,col3,col4});
                }

                // This row-by-row path serves inputs of 500000 rows or fewer, or runs when fast
                // construction is disabled. Reading xref1[rowValue1] on a null row requires every
                // xref to have an entry at index valCount.
                int rowValue1 = 0;
                int rowValue2 = 0;
                int rowValue3 = 0;
                int rowValue4 = 0;


                for (int i = 0; i < rowCount; i++)
                {
                    if (valCount1 < 255)
                    {
                        rowValue1 = (isBitPacked1) ? compiledBytesN1[i] : compiledBytes1[i];
                    }
                    else if (valCount1 < 65535)
                    {
                        rowValue1 = (isBitPacked1) ? compiledShortN1[i] : compiledShort1[i];
                    }
                    else
                    {
                        rowValue1 = (isBitPacked1) ? compiledIntN1[i] : compiledInt1[i];
                    }

                    // Each field is filled from its column before the next column's index is read,
                    // so rec holds all four values when it is added.
                    rec.p1 = xref1[rowValue1];

                    if (valCount2 < 255)
                    {
                        rowValue2 = (isBitPacked2) ? compiledBytesN2[i] : compiledBytes2[i];
                    }
                    else if (valCount2 < 65535)
                    {
                        rowValue2 = (isBitPacked2) ? compiledShortN2[i] : compiledShort2[i];
                    }
                    else
                    {
                        rowValue2 = (isBitPacked2) ? compiledIntN2[i] : compiledInt2[i];
                    }
                    rec.p2 = xref2[rowValue2];

                    if (valCount3 < 255)
                    {
                        rowValue3 = (isBitPacked3) ? compiledBytesN3[i] : compiledBytes3[i];
                    }
                    else if (valCount3 < 65535)
                    {
                        rowValue3 = (isBitPacked3) ? compiledShortN3[i] : compiledShort3[i];
                    }
                    else
                    {
                        rowValue3 = (isBitPacked3) ? compiledIntN3[i] : compiledInt3[i];
                    }

                    rec.p3 = xref3[rowValue3];

                    if (valCount4 < 255)
                    {
                        rowValue4 = (isBitPacked4) ? compiledBytesN4[i] : compiledBytes4[i];
                    }
                    else if (valCount4 < 65535)
                    {
                        rowValue4 = (isBitPacked4) ? compiledShortN4[i] : compiledShort4[i];
                    }
                    else
                    {
                        rowValue4 = (isBitPacked4) ? compiledIntN4[i] : compiledInt4[i];
                    }

                    rec.p4 = xref4[rowValue4];


                    // The flag is true when any component is null. The non-short-circuit |
                    // evaluates all four comparisons.
                    newColumn.Add(rec, (rowValue1 == valCount1 | rowValue2 == valCount2 | rowValue3 == valCount3 | rowValue4 == valCount4));
                }
                // The compiled form is built once, after every row has been added.
                newColumn.compileParallel();

            }



            // set name etc.
            StringBuilder sb = new StringBuilder();
            // The name joins the four column names with "||" under col1's table. The column is
            // hidden and flagged as combined.
            sb.Append(col1.getColumnName());
            sb.Append("||");
            sb.Append(col2.getColumnName());
            sb.Append("||");
            sb.Append(col3.getColumnName());
            sb.Append("||");
            sb.Append(col4.getColumnName());

            newColumn.setName(col1.getTableName(), sb.ToString());
            newColumn.setHidden(true);
            newColumn.combinedColumn = true;

            return newColumn;

        }

        /// <summary>
        /// Builds a C#-style type name. For P1 = int the first argument is "System.Int32", since
        /// typeof(int).ToString() returns the full framework name.
        /// </summary>
        public static string getDataTypeCS()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("Join_4<");
            sb.Append(typeof(P1).ToString());
            sb.Append(",");
            sb.Append(typeof(P2).ToString());
            sb.Append(",");
            sb.Append(typeof(P3).ToString());
            sb.Append(",");
            sb.Append(typeof(P4).ToString());
            sb.Append(">");
            return sb.ToString();
        }


        /// <summary>
        /// The result is the sum of the four fields' string lengths as measured by
        /// Util.getStringLength.
        /// </summary>
        public int getStringLength()
        {
            return (Util.getStringLength(p1) + Util.getStringLength(p2) + Util.getStringLength(p3) + Util.getStringLength(p4));
        }

        /// <summary>
        /// The result is the sum of the four field types' sizes as given by Util.getSize, not a
        /// measured layout size.
        /// </summary>
        public int getStructSize()
        {
            return (Util.getSize<P1>() + Util.getSize<P2>() + Util.getSize<P3>() + Util.getSize<P4>());
        }

        /// <summary>
        /// The result is true when any of the four field types counts as a string for
        /// Util.isString.
        /// </summary>
        public bool containsStrings()
        {
            return Util.isString<P1>() || Util.isString<P2>() || Util.isString<P3>() || Util.isString<P4>();
        }

    }
}
