/*
 * Defines a three-part composite value that orders lexicographically by p1, then p2, then p3, and
 * builds a hidden combined column from three dictionary-encoded in-memory columns of equal row
 * count. constructColumn reads each row's per-column codes and merges them into one mixed-radix
 * long key. It chooses byte, ushort or int storage, packed or plain, from each column's value
 * count. With over 500000 rows and a key space that fits a long, it finds the distinct keys with a
 * shared bitmap or a parallel sort, maps them to dense indices through a dictionary, and rewrites
 * every row as an index. Otherwise it adds rows one at a time or hands off to
 * JoinStructConstructColumnCodeGen. The remaining methods report the composite's type name, size
 * and string content.
 */
using irdb.DictionarySlim;
using irdb.sort;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace irdb
{
    /// <summary>
    /// Holds one row's three column values. Equality, ordering and hashing all go through the
    /// static comparers obtained from Util, not through the parts' own methods.
    /// </summary>
    public struct Join_3<P1, P2, P3> : IComparable<Join_3<P1, P2, P3>>, IEquatable<Join_3<P1, P2, P3>>, JSMeasurer
        where P1 : IComparable<P1>, IEquatable<P1>
        where P2 : IComparable<P2>, IEquatable<P2>
        where P3 : IComparable<P3>, IEquatable<P3>
    {
        public P1 p1;
        public P2 p2;
        public P3 p3;
        /// <summary>
        /// Static fields of a generic type exist once per P1/P2/P3 combination, so each comparer is
        /// fetched once per combination and shared by every instance.
        /// </summary>
        private static IEqualityComparer<P1> p1Equality = Util.getDefaultEqualityComparer<P1>();
        private static IEqualityComparer<P2> p2Equality = Util.getDefaultEqualityComparer<P2>();
        private static IEqualityComparer<P3> p3Equality = Util.getDefaultEqualityComparer<P3>();
        private static IComparer<P1> p1Comp = Util.getDefaultComparer<P1>();
        private static IComparer<P2> p2Comp = Util.getDefaultComparer<P2>();
        private static IComparer<P3> p3Comp = Util.getDefaultComparer<P3>();

        /// <summary>
        /// Private, so code outside the struct builds values with the default constructor and sets
        /// the public fields, as constructColumn does.
        /// </summary>
        private Join_3(P1 p1, P2 p2, P3 p3)
        {
            this.p1 = p1;
            this.p2 = p2;
            this.p3 = p3;
        }

        /// <summary>
        /// Two values are equal only when all three parts are equal under their per-type comparers;
        /// both operators below delegate here.
        /// </summary>
        public bool Equals(Join_3<P1, P2, P3> that)
        {
            return (p1Equality.Equals(this.p1, that.p1)) && 
                (p2Equality.Equals(this.p2, that.p2)) &&
                (p3Equality.Equals(this.p3, that.p3));
        }

        public static bool operator ==(Join_3<P1, P2, P3> lhs, Join_3<P1, P2, P3> rhs) { return lhs.Equals(rhs); }
        public static bool operator !=(Join_3<P1, P2, P3> lhs, Join_3<P1, P2, P3> rhs) { return !lhs.Equals(rhs); }

        /// <summary>
        /// Lexicographic order: p2 is compared only when p1 ties, and p3 only when p2 also ties, so
        /// (1,9,9) sorts before (2,0,0).
        /// </summary>
        public int CompareTo(Join_3<P1, P2, P3> other)
        {
            int res1 = p1Comp.Compare(this.p1, other.p1);
            if (res1 == 0)
            {
                int res2 = p2Comp.Compare(this.p2, other.p2);
                if (res2 == 0)
                {
                    return p3Comp.Compare(this.p3, other.p3);
                }
                else
                    return res2;
            }
            return res1;
        }

        /// <summary>
        /// Weights each part's hash by a different constant and sums them, letting int arithmetic
        /// wrap. Equal values hash alike because each part uses the same comparer as Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return p1Equality.GetHashCode(this.p1) * 40239131 + p2Equality.GetHashCode(this.p2) * 74293 + p3Equality.GetHashCode(this.p3) * 901;
        }

        /// <summary>
        /// Returns null when the three columns do not share a row count; a cast throws if a column
        /// is not an InMemoryColumn of the matching type parameter.
        /// </summary>
        public static InMemoryColumn<Join_3<P1, P2, P3>> constructColumn(InMemoryColumnBase p_col1, 
            InMemoryColumnBase p_col2,
            InMemoryColumnBase p_col3)
        {
            InMemoryColumn<P1> col1 = (InMemoryColumn<P1>)p_col1;
            InMemoryColumn<P2> col2 = (InMemoryColumn<P2>)p_col2;
            InMemoryColumn<P3> col3 = (InMemoryColumn<P3>)p_col3;

            if (col1.getRowCount() != col2.getRowCount())
                return null;
            if (col1.getRowCount() != col3.getRowCount())
                return null;

            InMemoryColumn<Join_3<P1, P2, P3>> result = new InMemoryColumn<Join_3<P1, P2, P3>>();

            // A default instance names the result's data type and, in the sequential path, is
            // refilled for every row before being added.
            Join_3<P1, P2, P3> ret = new Join_3<P1, P2, P3>();
            result.setDataType(ret.GetType().ToString());

            // The xref arrays turn a column's code back into its value. A code equal to the
            // column's value count is that column's special code.
            P1[] xref1 = col1.xref;
            P2[] xref2 = col2.xref;
            P3[] xref3 = col3.xref;

            // Each value count picks which array below holds that column's codes: under 255 the
            // byte array, under 65535 the ushort array, otherwise the int array, using the packed
            // variant when isBitPacked is set. Codes run up to the value count itself, so 254
            // values use codes 0..254, which still fit a byte.
            int valCount1 = col1.getValueCount();
            int valCount2 = col2.getValueCount();
            int valCount3 = col3.getValueCount();

            byte[] compiledBytes1 = col1.getCompiledValuedArraybyte();
            byte[] compiledBytes2 = col2.getCompiledValuedArraybyte();
            byte[] compiledBytes3 = col3.getCompiledValuedArraybyte();

            ushort[] compiledShort1 = col1.getCompiledValuedArrayushort();
            ushort[] compiledShort2 = col2.getCompiledValuedArrayushort();
            ushort[] compiledShort3 = col3.getCompiledValuedArrayushort();

            int[] compiledInt1 = col1.getCompiledValuedArrayint();
            int[] compiledInt2 = col2.getCompiledValuedArrayint();
            int[] compiledInt3 = col3.getCompiledValuedArrayint();

            byten compiledBytesN1 = col1.getCompiledValuedArraybyten();
            byten compiledBytesN2 = col2.getCompiledValuedArraybyten();
            byten compiledBytesN3 = col3.getCompiledValuedArraybyten();

            ushortn compiledShortN1 = col1.getCompiledValuedArrayushortn();
            ushortn compiledShortN2 = col2.getCompiledValuedArrayushortn();
            ushortn compiledShortN3 = col3.getCompiledValuedArrayushortn();

            intn compiledIntN1 = col1.getCompiledValuedArrayintn();
            intn compiledIntN2 = col2.getCompiledValuedArrayintn();
            intn compiledIntN3 = col3.getCompiledValuedArrayintn();

            bool isBitPacked1 = col1.isBitPacked();
            bool isBitPacked2 = col2.isBitPacked();
            bool isBitPacked3 = col3.isBitPacked();

            int rowCount = col1.getRowCount();

            /**
             * Choose either the algorithmic approach, or the parallel approach */

            double paralOptNumber = (1 + (double)valCount1) * (1 + (double)valCount2) * (1 + (double)valCount3);
            // Each column contributes a radix of its value count plus one, leaving room for the
            // special code. The double product checks whether the key space fits a long before the
            // long product is trusted; counts 3, 4 and 2 give 4*5*3 = 60 keys.
            long groupCardinality = (long)(1 + valCount1) * (1 + valCount2) * (1 + valCount3);

            // The parallel path needs a key space under 9e18, more than 500000 rows and fast
            // construction enabled. A key space that is too large with many rows goes to
            // JoinStructConstructColumnCodeGen in the else branch.
            if (paralOptNumber < 9e18 && rowCount > 500000 && !CombinedColumnConstructor.disableFastConstruction)
            {
                //parallel approach
                int uniqueValues = 0;
                // Both branches below fill these: lookupDict maps each distinct key to its dense
                // index, and outputXref holds the decoded composite at that index.
                DictionaryInt<long> lookupDict = null;
                Join_3<P1, P2, P3>[] outputXref = null;

                // These are the mixed-radix strides; a row's key is cc1*valueCount1TimesV2TimesV3
                // + dd*valueCount2TimesV3 + dd1. With counts 3, 4 and 2 the strides are 15 and 3,
                // so codes (2,1,0) give 33. Dividing 33 by 15, then the remainder 3 by 3, recovers
                // (2,1,0). Ascending keys therefore follow the lexicographic order of the code
                // triples.
                long valueCount2TimesV3 = (long)1 * (1 + col3.getValueCount());
                long valueCount1TimesV2TimesV3 = valueCount2TimesV3 * (1 + col2.getValueCount());

                // Rows, and later distinct keys, are split into 32 contiguous ranges, one per
                // Parallel.For iteration. Range k runs from rowCount*k/32 up to rowCount*(k+1)/32,
                // computed in long because k is long.
                int parallel_chunks = 32;

                // A bitmap with one bit per possible key is used only when the key space is under
                // JOIN_BITMAP_CUTOFF and the key space divided by 64 is less than the row count.
                // Otherwise every row's key is sorted.
                if (groupCardinality < InMemoryDatabase.JOIN_BITMAP_CUTOFF && (groupCardinality >> 6) < rowCount)
                {
                    //very small domain of answers, lets just use bitmaps
                    Timer j1 = new Timer("Bitmap");
                    j1.start();
                    // One bit per key, stored in 32-bit words, plus spare words for the remainder
                    // lost by the shift; 1000 keys give 2 + 31 = 33 words, or 1056 bits.
                    int bitmapSize = 2 + (int)(groupCardinality >> 5);
                    int[] uniqueValueBitmap = new int[bitmapSize];

                    Parallel.For(0L, parallel_chunks, ParallelHelper.getParallelOptions(), k =>
                    {
                        long apos = rowCount * k / parallel_chunks;
                        long bpos = rowCount * (k + 1) / parallel_chunks;

                        if (k == parallel_chunks)
                            bpos = rowCount;

                        long output = 0;
                        var sw = new SpinWait();

                        int cc1 = 0;
                        int dd = 0;
                        int dd1 = 0;

                        for (int i = (int)apos; i < bpos; i++)
                        {
                            if (valCount1 < (1 << 8) - 1)
                            {
                                cc1 = isBitPacked1 ? compiledBytesN1[i] : compiledBytes1[i];
                            }
                            else if (valCount1 < (1 << 16) - 1)
                            {
                                cc1 = isBitPacked1 ? compiledShortN1[i] : compiledShort1[i];
                            }
                            else
                            {
                                cc1 = isBitPacked1 ? compiledIntN1[i] : compiledInt1[i];
                            }

                            if (valCount2 < (1 << 8) - 1)
                            {
                                dd = isBitPacked2 ? compiledBytesN2[i] : compiledBytes2[i];
                            }
                            else if (valCount2 < (1 << 16) - 1)
                            {
                                dd = isBitPacked2 ? compiledShortN2[i] : compiledShort2[i];
                            }
                            else
                            {
                                dd = isBitPacked2 ? compiledIntN2[i] : compiledInt2[i];
                            }

                            if (valCount3 < (1 << 8) - 1)
                            {
                                dd1 = isBitPacked3 ? compiledBytesN3[i] : compiledBytes3[i];
                            }
                            else if (valCount3 < (1 << 16) - 1)
                            {
                                dd1 = isBitPacked3 ? compiledShortN3[i] : compiledShort3[i];
                            }
                            else
                            {
                                dd1 = isBitPacked3 ? compiledIntN3[i] : compiledInt3[i];
                            }

                            // This is the same key formula used in every pass; it is computed in
                            // long because the strides are long.
                            output = (long)valueCount1TimesV2TimesV3 * cc1 + 
                                (long)valueCount2TimesV3 * dd +
                                dd1;

                            // A row holding a special code in any column sets no bit, so it never
                            // becomes a distinct value.
                            if (cc1 == valCount1 || dd == valCount2 || dd1 == valCount3)
                            {
                                //special character
                            }
                            else
                            {
                                // Several chunks can set bits in the same word, so the bit is
                                // merged by compare-and-swap. If another thread changed the word
                                // between the read and the swap, the loop re-reads and retries
                                // after a spin; a plain store could erase that thread's bit.
                                int tmp1 = uniqueValueBitmap[output >> 5];
                                int tmp2 = tmp1 | (1 << ((int)(output & 31)));
                                if (Interlocked.CompareExchange(ref uniqueValueBitmap[output >> 5], tmp2, tmp1) != tmp1)
                                {
                                    do
                                    {
                                        sw.SpinOnce();
                                        tmp1 = uniqueValueBitmap[output >> 5];
                                        tmp2 = tmp1 | (1 << ((int)(output & 31)));
                                    }
                                    while (Interlocked.CompareExchange(ref uniqueValueBitmap[output >> 5], tmp2, tmp1) != tmp1);
                                }
                            }
                        }
                    });
                    j1.stop();
                    j1.displayTimings();

                    Timer c1 = new Timer("Bit Counter");
                    c1.start();
                    // The number of set bits is the number of distinct non-special keys, and it
                    // becomes the result's value count.
                    uniqueValues = BitCounter.CountBitsParallel(uniqueValueBitmap);
                    c1.stop();
                    c1.displayTimings();

                    Timer tt2 = new Timer("xref");
                    tt2.start();
                    lookupDict = new DictionaryInt<long>(uniqueValues);
                    // There is one slot beyond the distinct values because rows with a special
                    // code are later given index uniqueValues.
                    outputXref = new Join_3<P1, P2, P3>[uniqueValues + 1];
                    // powers[31] is 1<<31, which is negative as an int, but the AND test still
                    // isolates bit 31.
                    int[] powers = new int[32];
                    for (int i = 0; i < 32; i++)
                        powers[i] = (1 << i);

                    int k1 = 0;
                    int k2 = 0;
                    int outputCount = 0;
                    long pos = 0;
                    long output = 0;
                    Join_3<P1, P2, P3> tmp = new Join_3<P1, P2, P3>();
                    int newret = 0;
                    int correspondingGroup;
                    int correspondingRecord;

                    // Scanning words and then bits from low to high visits keys in ascending
                    // order, so outputXref is filled in lexicographic code order.
                    for (int i = 0; i < uniqueValueBitmap.Length; i++)
                    {
                        if (uniqueValueBitmap[i] != 0)
                        {
                            k2 = uniqueValueBitmap[i];
                            pos = ((long)i << 5);
                            for (k1 = 0; k1 < 32; k1++)
                            {
                                output = pos;
                                if ((k2 & powers[k1]) != 0)
                                {
                                    // Decodes the key with the strides used to build it. The
                                    // quotient by the large stride is the first code, the
                                    // remainder divided by the middle stride is the second, and
                                    // what is left is the third.
                                    correspondingGroup = (int)(output / valueCount1TimesV2TimesV3);
                                    output -= (long)valueCount1TimesV2TimesV3 * correspondingGroup;
                                    tmp.p1 = xref1[correspondingGroup];
                                    correspondingRecord = (int)(output / valueCount2TimesV3);
                                    output -= (long)valueCount2TimesV3 * correspondingRecord;
                                    tmp.p2 = xref2[correspondingRecord];
                                    tmp.p3 = xref3[output]; //aready isolated what we're looking for
                                    outputXref[outputCount] = tmp;
                                    // GetOrAddValueRef must return outputCount for this new key,
                                    // which ties the dictionary's answer for a key to its slot in
                                    // outputXref. Any mismatch throws.
                                    newret = lookupDict.GetOrAddValueRef(pos, out _);
                                    if (outputCount != newret)
                                    {
                                        throw new Exception("outputCount Different");
                                    }
                                    outputCount++;
                                }
                                // pos advances for every bit, set or not, so it always equals the
                                // key of the bit being tested.
                                pos++;
                            }
                        }
                    }
                    tt2.stop();
                    tt2.displayTimings();
                }
                else
                {
                    Timer ret1 = new Timer("Array Setup");
                    ret1.start();
                    // Holds one long key per row. Rows with a special code get groupCardinality,
                    // which is larger than any real key, so after sorting they all sit at the end.
                    long[] workLong = new long[rowCount];

                    Parallel.For(0L, parallel_chunks, ParallelHelper.getParallelOptions(), k =>
                    {
                        long apos = rowCount * k / parallel_chunks;
                        long bpos = rowCount * (k + 1) / parallel_chunks;

                        if (k == parallel_chunks)
                        {
                            bpos = rowCount;
                        }

                        int cc1;
                        int dd;
                        int dd1;

                        for (int i = (int)apos; i < bpos; i++)
                        {
                            if (valCount1 < (1 << 8) - 1)
                            {
                                cc1 = isBitPacked1 ? compiledBytesN1[i] : compiledBytes1[i];
                            }
                            else if (valCount1 < (1 << 16) - 1)
                            {
                                cc1 = isBitPacked1 ? compiledShortN1[i] : compiledShort1[i];
                            }
                            else
                            {
                                cc1 = isBitPacked1 ? compiledIntN1[i] : compiledInt1[i];
                            }

                            if (valCount2 < (1 << 8) - 1)
                            {
                                dd = isBitPacked2 ? compiledBytesN2[i] : compiledBytes2[i];
                            }
                            else if (valCount2 < (1 << 16) - 1)
                            {
                                dd = isBitPacked2 ? compiledShortN2[i] : compiledShort2[i];
                            }
                            else
                            {
                                dd = isBitPacked2 ? compiledIntN2[i] : compiledInt2[i];
                            }

                            if (valCount3 < (1 << 8) - 1)
                            {
                                dd1 = isBitPacked3 ? compiledBytesN3[i] : compiledBytes3[i];
                            }
                            else if (valCount3 < (1 << 16) - 1)
                            {
                                dd1 = isBitPacked3 ? compiledShortN3[i] : compiledShort3[i];
                            }
                            else
                            {
                                dd1 = isBitPacked3 ? compiledIntN3[i] : compiledInt3[i];
                            }

                            if (cc1 == valCount1 || dd == valCount2 || dd1 == valCount3)
                            {
                                //special character
                                workLong[i] = groupCardinality;
                            }
                            else
                            {
                                workLong[i] = (long)valueCount1TimesV2TimesV3 * cc1 + 
                                    (long)valueCount2TimesV3 * dd +
                                    dd1;
                            }
                        }
                    });
                    ret1.stop();
                    ret1.displayTimings();

                    Timer jj1 = new Timer("Sort");
                    jj1.start();
                    // Sorting puts equal keys next to each other, so distinct keys can be counted
                    // in one pass and come out in ascending order.
                    PQuickSort.QuicksortParallel(workLong);
                    jj1.stop();
                    jj1.displayTimings();

                    // Counts and collects each distinct key. The first entry counts only if it is
                    // not special; if it is special, every row is special and uniqueValues stays
                    // 0. A special value at the end was counted and added like a new key, so it is
                    // removed from the count below but stays as an unused last entry of longList.
                    long old = workLong[0];
                    long newer = 0;
                    List<long> longList = new List<long>();
                    if (old != groupCardinality)
                    {
                        uniqueValues = 1;
                        longList.Add(old);
                    }

                    for (int i = 1; i < rowCount; i++)
                    {
                        newer = workLong[i];
                        if (old != newer)
                        {
                            uniqueValues++;
                            longList.Add(newer);
                        }
                        old = newer;
                    }

                    if (old == groupCardinality && uniqueValues > 0)
                    {
                        uniqueValues--;
                    }

                    Timer tt = new Timer("xref");
                    tt.start();
                    lookupDict = new DictionaryInt<long>(uniqueValues);
                    outputXref = new Join_3<P1, P2, P3>[uniqueValues + 1];

                    // Decoding keys into outputXref and inserting them into the dictionary run
                    // side by side; both only read longList and uniqueValues. Insertion goes one
                    // key at a time in longList order, the same order outputXref uses, because the
                    // row lookup treats lookupDict[key] as the key's outputXref slot.
                    Parallel.Invoke(()=> { 
                    Parallel.For(0L, parallel_chunks, ParallelHelper.getParallelOptions(), k =>
                    {
                        // Only the first uniqueValues entries of longList are decoded, which
                        // leaves out a trailing special key.
                        long apos = uniqueValues * k / parallel_chunks;
                        long bpos = uniqueValues * (k + 1) / parallel_chunks;
                        Join_3<P1, P2, P3> tmp1 = new Join_3<P1, P2, P3>();
                        int correspondingGroup;
                        int correspondingRecord;

                        if (k == parallel_chunks)
                        {
                            bpos = uniqueValues;
                        }

                        for (int i = (int)apos; i < bpos; i++)
                        {
                            long pos = longList[i];
                            correspondingGroup = (int)(pos / valueCount1TimesV2TimesV3);
                            long tmp = pos - (long)correspondingGroup * valueCount1TimesV2TimesV3;
                            tmp1.p1 = xref1[correspondingGroup];
                            correspondingRecord = (int)(tmp / valueCount2TimesV3);
                            long tmp2 = tmp - (long)correspondingRecord * valueCount2TimesV3;
                            tmp1.p2 = xref2[correspondingRecord];
                            int position = (int)tmp2;
                            tmp1.p3 = xref3[position]; //aready isolated what we're looking for
                            outputXref[i] = tmp1;
                        }
                        ;
                    });
                    },()=> {
                    for (int i = 0; i < uniqueValues; i++)
                    {
                        int newRef = lookupDict.GetOrAddValueRef(longList[i], out bool exists);
                    }
                    });
                        tt.stop();
                    tt.displayTimings();
                }

                // Both branches must leave exactly one dictionary entry per distinct key;
                // otherwise construction throws.
                if (lookupDict.Count != uniqueValues)
                {
                    throw new Exception("Combined Column, uniqueness miscount exception");
                }

                Timer l1 = new Timer("Lookup");
                l1.start();
                // Holds one entry per row plus a trailing slot, which is set to uniqueValues after
                // the loop.
                int[] outputInt = new int[rowCount + 1];
                Parallel.For(0L, parallel_chunks, ParallelHelper.getParallelOptions(), k =>
                {
                    long apos = rowCount * k / parallel_chunks;
                    long bpos = rowCount * (k + 1) / parallel_chunks;

                    if (k == parallel_chunks)
                    {
                        bpos = rowCount;
                    }

                    int cc = 0;
                    int dd = 0;
                    int dd1 = 0;
                    long result = 0;

                    for (int i = (int)apos; i < bpos; i++)
                    {
                        if (valCount1 < (1 << 8) - 1)
                        {
                            cc = isBitPacked1 ? compiledBytesN1[i] : compiledBytes1[i];
                        }
                        else if (valCount1 < (1 << 16) - 1)
                        {
                            cc = isBitPacked1 ? compiledShortN1[i] : compiledShort1[i];
                        }
                        else
                        {
                            cc = isBitPacked1 ? compiledIntN1[i] : compiledInt1[i];
                        }

                        if (valCount2 < (1 << 8) - 1)
                        {
                            dd = isBitPacked2 ? compiledBytesN2[i] : compiledBytes2[i];
                        }
                        else if (valCount2 < (1 << 16) - 1)
                        {
                            dd = isBitPacked2 ? compiledShortN2[i] : compiledShort2[i];
                        }
                        else
                        {
                            dd = isBitPacked2 ? compiledIntN2[i] : compiledInt2[i];
                        }

                        if (valCount3 < (1 << 8) - 1)
                        {
                            dd1 = isBitPacked3 ? compiledBytesN3[i] : compiledBytes3[i];
                        }
                        else if (valCount3 < (1 << 16) - 1)
                        {
                            dd1 = isBitPacked3 ? compiledShortN3[i] : compiledShort3[i];
                        }
                        else
                        {
                            dd1 = isBitPacked3 ? compiledIntN3[i] : compiledInt3[i];
                        }

                        // A row with a special code in any column maps to uniqueValues, the extra
                        // slot of outputXref. Any other row rebuilds its key and looks up its
                        // dense index; codes (2,1,0) under counts 3, 4 and 2 look up key 33.
                        if (cc == valCount1 || dd == valCount2 || dd1 == valCount3)
                        {
                            outputInt[i] = uniqueValues;
                        }
                        else
                        {
                            result = (long)valueCount1TimesV2TimesV3 * cc +
                                (long)valueCount2TimesV3 * dd + dd1;
                            outputInt[i] = lookupDict[result];
                        }
                    }
                }
                );

                outputInt[rowCount] = uniqueValues;

                // The result receives already-encoded data: an xref of uniqueValues+1 entries, one
                // index per row and a value count of uniqueValues. Indices follow ascending key
                // order, which is lexicographic code order, and that is the ordering setSorted is
                // asserted on.
                result.setXref(outputXref);
                result.setRowCount(rowCount);
                result.setValueCount(uniqueValues);
                result.setCompiledValues(outputInt);

                result.setCompiled(); //no additional compilation needed
                result.setSorted();   //already ordered

                result.postCompile();
                l1.stop();
                l1.displayTimings();
            }
            else
            {
                // Reached whenever the parallel path is skipped. If the reason is an oversized key
                // space on a large column, construction goes to JoinStructConstructColumnCodeGen
                // instead of the row-by-row loop.
                if(!(paralOptNumber < 9e18) && rowCount > 500000 && !CombinedColumnConstructor.disableFastConstruction)
                {
                    return (InMemoryColumn<Join_3<P1, P2, P3>>)JoinStructConstructColumnCodeGen.constuctColumnAndExec(new List<InMemoryColumnBase>() { col1, col2, col3 });
                }
                //sequential approach
                int tempResult1 = 0;
                // This is the row-by-row fallback. It decodes each column's code with the same
                // width rules, looks up the value, and adds the composite with a flag set when any
                // column holds its special code. Because xrefN is indexed with the special code
                // too, each xref array needs an entry at index valCount.
                int tempResult2 = 0;
                int tempResult3 = 0;
                for (int i = 0; i < rowCount; i++)
                {
                    if (valCount1 < (1 << 8) - 1)
                    {
                        tempResult1 = isBitPacked1 ? compiledBytesN1[i] : compiledBytes1[i];
                    }
                    else if (valCount1 < (1 << 16) - 1)
                    {
                        tempResult1 = isBitPacked1 ? compiledShortN1[i] : compiledShort1[i];
                    }
                    else
                    {
                        tempResult1 = isBitPacked1 ? compiledIntN1[i] : compiledInt1[i];
                    }
                    ret.p1 = xref1[tempResult1];

                    if (valCount2 < (1 << 8) - 1)
                    {
                        tempResult2 = isBitPacked2 ? compiledBytesN2[i] : compiledBytes2[i];
                    }
                    else if (valCount2 < (1 << 16) - 1)
                    {
                        tempResult2 = isBitPacked2 ? compiledShortN2[i] : compiledShort2[i];
                    }
                    else
                    {
                        tempResult2 = isBitPacked2 ? compiledIntN2[i] : compiledInt2[i];
                    }
                    ret.p2 = xref2[tempResult2];

                    if (valCount3 < (1 << 8) - 1)
                    {
                        tempResult3 = isBitPacked3 ? compiledBytesN3[i] : compiledBytes3[i];
                    }
                    else if (valCount3 < (1 << 16) - 1)
                    {
                        tempResult3 = isBitPacked3 ? compiledShortN3[i] : compiledShort3[i];
                    }
                    else
                    {
                        tempResult3 = isBitPacked3 ? compiledIntN3[i] : compiledInt3[i];
                    }
                    ret.p3 = xref3[tempResult3];
                    result.Add(ret, (tempResult1 == valCount1) | (tempResult2 == valCount2) | (tempResult3 == valCount3));
                }
                // Unlike the parallel path, this result is compiled afterwards from the rows added
                // above.
                result.compileParallel();
            }

            // The combined column takes the first column's table and a name that joins the three
            // column names with ||, such as a||b||c. It is hidden and flagged as combined.
            StringBuilder sb = new StringBuilder();
            sb.Append(col1.getColumnName());
            sb.Append("||");
            sb.Append(col2.getColumnName());
            sb.Append("||");
            sb.Append(col3.getColumnName());
            result.setName(col1.getTableName(), sb.ToString());
            result.setHidden(true);
            result.combinedColumn = true;

            return result;
        }

        /// <summary>
        /// Builds the C# spelling of this closed type from each parameter's Type.ToString, such as
        /// Join_3&lt;System.Int32,System.String,System.Int64&gt;.
        /// </summary>
        public static string getDataTypeCS()
        {
            StringBuilder ret = new StringBuilder();
            ret.Append("Join_3<");
            ret.Append(typeof(P1).ToString());
            ret.Append(",");
            ret.Append(typeof(P2).ToString());
            ret.Append(",");
            ret.Append(typeof(P3).ToString());
            ret.Append(">");
            return ret.ToString();
        }

        /// <summary>
        /// Sums the three parts' string lengths as measured by Util.
        /// </summary>
        public int getStringLength()
        {
            return Util.getStringLength<P1>(p1) + Util.getStringLength<P2>(p2) + Util.getStringLength<P3>(p3);
        }

        /// <summary>
        /// Sums the three parts' sizes from Util without adding any padding.
        /// </summary>
        public int getStructSize()
        {
            return Util.getSize<P1>() + Util.getSize<P2>() + Util.getSize<P3>();
        }

        public bool containsStrings()
        {
            // True if any of the three part types counts as a string by Util's test.
            return Util.isString<P1>() || Util.isString<P2>() || Util.isString<P3>();
        }
    }
}
