/*
 * Defines a four-field composite key with field-by-field equality, lexicographic ordering and a
 * weighted hash, plus constructColumn, which joins four source columns into one combined column.
 * Each row's four integer codes, where a code equal to the column's value count marks a null, are
 * packed into one long by mixed-radix arithmetic. For more than 500,000 rows with a packable
 * range, distinct non-null keys are found through a shared bitmap or a sort, indexed in ascending
 * order, and each row is replaced by its index. Otherwise construction goes to generated code or
 * adds rows one at a time.
 */
using library;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using System.Collections.Concurrent;
using System.Text;
using irdb.sort;

namespace irdb
{
    /// <summary>
    /// A value-type key with one field per source column. Assignments copy all four fields, which
    /// lets constructColumn reuse one scratch instance while storing copies of it.
    /// </summary>
    public struct Join_4<P1, P2, P3, P4> :
   IComparable<Join_4<P1, P2, P3, P4>>,
   IEquatable<Join_4<P1, P2, P3, P4>>
   where P1 : IComparable<P1>, IEquatable<P1>
   where P2 : IComparable<P2>, IEquatable<P2>
   where P3 : IComparable<P3>, IEquatable<P3>
   where P4 : IComparable<P4>, IEquatable<P4> {
        public P1 p1;
        public P2 p2;
        public P3 p3;
        public P4 p4;

        /// <summary>
        /// These comparers are created once per closed generic type and shared by every instance.
        /// Equals and GetHashCode use the same ones, so equal keys hash alike.
        /// </summary>
        private static IEqualityComparer<P1> p1Equality = Util.getDefaultEqualityComparer<P1>();
        private static IEqualityComparer<P2> p2Equality = Util.getDefaultEqualityComparer<P2>();
        private static IEqualityComparer<P3> p3Equality = Util.getDefaultEqualityComparer<P3>();
        private static IEqualityComparer<P4> p4Equality = Util.getDefaultEqualityComparer<P4>();

        private static IComparer<P1> p1Comp = Util.getDefaultComparer<P1>();
        private static IComparer<P2> p2Comp = Util.getDefaultComparer<P2>();
        private static IComparer<P3> p3Comp = Util.getDefaultComparer<P3>();
        private static IComparer<P4> p4Comp = Util.getDefaultComparer<P4>();


        /// <summary>
        /// Copies each argument into the field at the same position, without any checks.
        /// </summary>
        private Join_4(P1 p1, P2 p2, P3 p3, P4 p4) {
            this.p1 = p1;
            this.p2 = p2;
            this.p3 = p3;
            this.p4 = p4;
        }

        /// <summary>
        /// Two keys are equal only if all four field pairs match under their comparers, checked
        /// from p1 to p4. Evaluation stops at the first mismatch.
        /// </summary>
        public bool Equals(Join_4<P1, P2, P3, P4> that) {
            return
                p1Equality.Equals(this.p1, that.p1) &&
                p2Equality.Equals(this.p2, that.p2) &&
                p3Equality.Equals(this.p3, that.p3) &&
                p4Equality.Equals(this.p4, that.p4);
        }

        /// <summary>
        /// Both operators go through Equals, so they follow the per-field comparers rather than any
        /// reference test.
        /// </summary>
        public static bool operator ==(Join_4<P1, P2, P3, P4> lhs, Join_4<P1, P2, P3, P4> rhs) {
            return lhs.Equals(rhs);
        }
        public static bool operator !=(Join_4<P1, P2, P3, P4> lhs, Join_4<P1, P2, P3, P4> rhs) {
            return !lhs.Equals(rhs);
        }

        /// <summary>
        /// Orders keys lexicographically: p1 decides unless its comparer returns 0, then p2, and so
        /// on. The first nonzero comparer result is returned as it is, so callers should test only
        /// its sign.
        /// </summary>
        public int CompareTo(Join_4<P1, P2, P3, P4> other) {
            int result;

            result = p1Comp.Compare(this.p1, other.p1);
            if (result == 0) {
                result = p2Comp.Compare(this.p2, other.p2);
                if (result == 0) {
                    result = p3Comp.Compare(this.p3, other.p3);
                    if (result == 0) {
                        result = p4Comp.Compare(this.p4, other.p4);
                    }
                }
            }
            return result;
        }


        /// <summary>
        /// A weighted sum of the four field hashes with a different multiplier per field, so
        /// swapping values between fields usually changes the result.
        /// </summary>
        override public int GetHashCode() {
            return
                p1Equality.GetHashCode(p1) * 40239131 +
                p2Equality.GetHashCode(p2) * 74293 +
                p3Equality.GetHashCode(p3) * 901 +
                p4Equality.GetHashCode(p4) * 39134129 ;
        }




        /// <summary>
        /// Builds a combined column of four-field keys from four source columns. It returns null if
        /// their row counts differ, and throws on the casts if a column's element type does not
        /// match its type parameter.
        /// </summary>
        public static InMemoryColumn<Join_4<P1, P2, P3, P4>> constructColumn(
        InMemoryColumnBase p_col1,
        InMemoryColumnBase p_col2,
        InMemoryColumnBase p_col3,
        InMemoryColumnBase p_col4
        ) {
            InMemoryColumn<P1> col1 = (InMemoryColumn<P1>)p_col1 ;
            InMemoryColumn<P2> col2 = (InMemoryColumn<P2>)p_col2 ;
            InMemoryColumn<P3> col3 = (InMemoryColumn<P3>)p_col3 ;
            InMemoryColumn<P4> col4 = (InMemoryColumn<P4>)p_col4 ;

            // col1's row count is the reference. Any column of a different length makes the method
            // return null before anything is allocated.
            if (col1.getRowCount() != col2.getRowCount()) return null;
            if (col1.getRowCount() != col3.getRowCount()) return null;
            if (col1.getRowCount() != col4.getRowCount()) return null;

            InMemoryColumn<Join_4<P1, P2, P3, P4>> result = new InMemoryColumn<Join_4<P1, P2, P3, P4>>();
            Join_4<P1, P2, P3, P4> dummy = default(Join_4<P1, P2, P3, P4>);
            result.setDataType(dummy.GetType().ToString());

            P1[] xref1 = col1.xref;
            P2[] xref2 = col2.xref;
            P3[] xref3 = col3.xref;
            P4[] xref4 = col4.xref;


          

            // A code equal to valCount marks a null in that column, so each column has 1 +
            // valCount possible codes. This also decides whether its codes are stored as bytes,
            // ushorts or ints below.
            int valCount1 = col1.getValueCount();
            int valCount2 = col2.getValueCount();
            int valCount3 = col3.getValueCount();
            int valCount4 = col4.getValueCount();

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

            int rowCount = col1.getRowCount();

       

            // Multiplies the per-column bases. With valCounts 2, 3, 4 and 5 the bases are 3, 4, 5
            // and 6, so groupCardinality is 360 possible keys. The double copy, test, is what
            // guards against a range too large for a long.
            double test = 1L;
            long groupCardinality = 1;

            test *= (1 + valCount1);
            groupCardinality *= (1 + valCount1);

            test *= (1 + valCount2);
            groupCardinality *= (1 + valCount2);

            test *= (1 + valCount3);
            groupCardinality *= (1 + valCount3);

            test *= (1 + valCount4);
            groupCardinality *= (1 + valCount4);

            int parallel_chunks = 32;

            // The packed path is allowed only when the product of bases, computed in double, is
            // below long.MaxValue converted to double.
            bool longRadix = (test < (double)long.MaxValue);
            int uniqueValues;
            Join_4<P1, P2, P3, P4>[] outputXref;
            // The packed path needs more than 500,000 rows, a packable range, and fast
            // construction left enabled. Every other input falls to the else branch at the end.
            if ((longRadix) && (rowCount) > 500000 && !CombinedColumnConstructor.disableFastConstruction) {

                uniqueValues = 0;
                DictionarySlim.DictionaryInt<long> lookupDict = null;
                outputXref = null;
                long firstElement = 1L;
                // Place values with column 4 least significant. For bases 3, 4, 5 and 6: radix3P =
                // 6, radix2P = 30 and radix1P = 120. The codes (1, 2, 3, 4) pack to 120 + 60 + 18
                // + 4 = 202, which is below 360.
                long radix3P = firstElement * (1 + col4.getValueCount());
                long radix2P = radix3P * (1 + col3.getValueCount());
                long radix1P = radix2P * (1 + col2.getValueCount());

                // The bitmap is used when the key range is below
                // InMemoryDatabase.JOIN_BITMAP_CUTOFF and has fewer than 64 possible keys per row.
                // For 360 keys, 360 >> 6 = 5 is far below any row count that reaches this point.
                if ((groupCardinality < InMemoryDatabase.JOIN_BITMAP_CUTOFF) && ((groupCardinality >> 6) < rowCount)) {
                    Timer firstTiming2 = new Timer("Bitmap");
                    firstTiming2.start();
                    // This is 32 bits per int plus two spare ints. For 360 keys: 2 + (360 >> 5) =
                    // 2 + 11 = 13 ints.
                    int arrayLength = (int)(2 + (groupCardinality >> 5));
                    int[] uniqueValueBitmap = new int[arrayLength];

                    // mark the group ID in the boolean bitmap
                    long id = 0L;

                    Parallel.For(0L, parallel_chunks, ParallelHelper.getParallelOptions(), k => {

                        // Rows are split into 32 contiguous chunks using long arithmetic, and the
                        // last chunk ends exactly at rowCount.
                        int chunk_start = (int)((rowCount * k) / parallel_chunks);
                        int chunk_end = (int)((rowCount * (k + 1)) / parallel_chunks);
                        if (k == parallel_chunks) chunk_end = rowCount;

              
                        long workLong = 0L;





                        System.Threading.SpinWait sw = new System.Threading.SpinWait();
                        int val1;
                        int val2;
                        int val3;
                        int val4;
                        int i;
                        int arrayOffset;
                        int existingValue;
                        int updatedValue;
                        int arrayIndex;
                        for (int k7 = chunk_start; k7 < chunk_end; k7++) {
                            // Chooses the code width from the value count: byte below 255, ushort
                            // below 65535, and int otherwise. It then reads the bit-packed or
                            // plain form of that width.
                            if (valCount1 < 255) {
                                val1 = isBitPacked1 ? compiledBytesN1[k7] : compiledBytes1[k7];
                            } else if (valCount1 < 65535) {
                                val1 = isBitPacked1 ? compiledShortN1[k7] : compiledShort1[k7];
                            } else {
                                val1 = isBitPacked1 ? compiledIntN1[k7] : compiledInt1[k7];
                            }

                            if (valCount2 < 255) {
                                val2 = isBitPacked2 ? compiledBytesN2[k7] : compiledBytes2[k7];
                            } else if (valCount2 < 65535) {
                                val2 = isBitPacked2 ? compiledShortN2[k7] : compiledShort2[k7];
                            } else {
                                val2 = isBitPacked2 ? compiledIntN2[k7] : compiledInt2[k7];
                            }
                            if (valCount3 < 255) {
                                val3 = isBitPacked3 ? compiledBytesN3[k7] : compiledBytes3[k7];
                            } else if (valCount3 < 65535) {
                                val3 = isBitPacked3 ? compiledShortN3[k7] : compiledShort3[k7];
                            } else {
                                val3 = isBitPacked3 ? compiledIntN3[k7] : compiledInt3[k7];
                            }
                            if (valCount4 < 255) {
                                val4 = isBitPacked4 ? compiledBytesN4[k7] : compiledBytes4[k7];
                            } else if (valCount4 < 65535) {
                                val4 = isBitPacked4 ? compiledShortN4[k7] : compiledShort4[k7];
                            } else {
                                val4 = isBitPacked4 ? compiledIntN4[k7] : compiledInt4[k7];
                            }

                            // Packs the row's four codes. Because each code is at most its
                            // column's value count, no digit carries into the next place.
                            workLong =
                            radix1P * val1 +
                            radix2P * val2 +
                            radix3P * val3 +
                            val4;

                            // Only rows whose four codes are all non-null set a bit. For key 202,
                            // the word is 202 >> 5 = 6 and the bit is 202 & 31 = 10.
                            if (!((val1 == valCount1) || (val2 == valCount2) || (val3 == valCount3) || (val4 == valCount4))) {
                                i = (int)(workLong >> 5);
                                arrayOffset = (((int)workLong) & (32 - 1));
                                existingValue = uniqueValueBitmap[i];
                                updatedValue = existingValue | (1 << arrayOffset);
                                arrayIndex = i;

                              
                                {
                                    // If another worker changed the word after it was read, this
                                    // retries with a fresh read until its bit is ORed in without
                                    // losing theirs.
                                    if (System.Threading.Interlocked.CompareExchange(ref uniqueValueBitmap[arrayIndex], updatedValue, existingValue) != existingValue) {
                                        // Wait 
                                        while (System.Threading.Interlocked.CompareExchange(ref uniqueValueBitmap[arrayIndex], updatedValue, existingValue) != existingValue) {
                                            sw.SpinOnce();
                                            existingValue = uniqueValueBitmap[arrayIndex];
                                            updatedValue = existingValue | (1 << arrayOffset);
                                        }
                                    }
                                }
                            }
                        }
                    });

                    firstTiming2.stop();
                    firstTiming2.displayTimings();

                    Timer firstTiming = new Timer("Bit Counter");
                    firstTiming.start();
                    // The number of set bits becomes the number of distinct non-null keys, which
                    // sizes outputXref and the dictionary.
                    uniqueValues = BitCounter.CountBitsParallel(uniqueValueBitmap);
                  
                    firstTiming.stop();
                    firstTiming.displayTimings();
                    Timer firstTiming3 = new Timer("xref");
                    firstTiming3.start();

                    {
                       
                        // The extra slot at index uniqueValues is reserved for null rows and keeps
                        // the default key.
                        outputXref = new Join_4<P1, P2, P3, P4>[uniqueValues + 1];

                        lookupDict = new DictionarySlim.DictionaryInt<long>((int)uniqueValues);
                        {
                            int loopLength = 32;
                            int[] possibleValues = new int[loopLength];
                            for (int k = 0; k < loopLength; k++) {
                                possibleValues[k] = 1 << k;
                            }

                            int j, workValue;
                            Join_4<P1, P2, P3, P4> dummy2 = default(Join_4<P1, P2, P3, P4>);
                            int work1, work2, work3, work4;
                            int length = uniqueValueBitmap.Length;

                            int uniqueValueCounter = 0;
                            // Walks the bitmap in ascending word and bit order, so keys, and
                            // therefore their indexes, come out in ascending order. That is
                            // lexicographic order of the codes with col1 first.
                            for (int i = 0; i < length; i++) {
                                if (uniqueValueBitmap[i] != 0) {
                                    workValue = uniqueValueBitmap[i];

                                    for (j = 0; j < loopLength; j++) {
                                        id = ((long)i << 5) + j;
                                        if ((workValue & possibleValues[j]) != 0) {
                                            long work;
                                            work = id;
                                            // Decodes by dividing by the place values. For 202:
                                            // 202 / 120 = 1 with remainder 82; 82 / 30 = 2 with
                                            // remainder 22; 22 / 6 = 3 with remainder 4. This
                                            // recovers the codes (1, 2, 3, 4).
                                            work1 = (int)(work / radix1P);
                                            work = work - (work1 * radix1P);
                                            dummy2.p1 = xref1[work1];
                                            work2 = (int)(work / radix2P);
                                            work = work - (work2 * radix2P);
                                            dummy2.p2 = xref2[work2];
                                            work3 = (int)(work / radix3P);
                                            work = work - (work3 * radix3P);
                                            dummy2.p3 = xref3[work3];
                                            work4 = (int)(work);
                                      
                                            dummy2.p4 = xref4[work4];
                                            outputXref[uniqueValueCounter] = dummy2;

                                            bool found;
                                            // The dictionary is expected to hand out sequential
                                            // indexes, so the index returned here must equal the
                                            // slot just filled. Otherwise an exception is thrown.
                                            int foundValue = lookupDict.GetOrAddValueRef(id, out found);

                                            if (uniqueValueCounter != foundValue) {
                                                throw new Exception("outputCount Different");
                                            }
                                            uniqueValueCounter++;

                                        }
                                    }
                                }
                            }
                        }
                        firstTiming3.stop();
                        firstTiming3.displayTimings();
                    }
                }
                else {
                    Timer firstTiming = new Timer("Array Setup");
                    firstTiming.start();
                    {
                        // The sort branch holds one key per row. Null rows are given
                        // groupCardinality, which sorts after every real key.
                        long[] workLong = new long[rowCount];

                        Parallel.For(0L, parallel_chunks, ParallelHelper.getParallelOptions(), k => {

                            int chunk_start = (int)((rowCount * k) / parallel_chunks);
                            int chunk_end = (int)((rowCount * (k + 1)) / parallel_chunks);
                            if (k == parallel_chunks) chunk_end = rowCount;

                            int val1, val2, val3, val4;

                            for (int k7 = chunk_start; k7 < chunk_end; k7++) {
                                if (valCount1 < 255) {
                                    val1 = isBitPacked1 ? compiledBytesN1[k7] : compiledBytes1[k7];
                                } else if (valCount1 < 65535) {
                                    val1 = isBitPacked1 ? compiledShortN1[k7] : compiledShort1[k7];
                                } else {
                                    val1 = isBitPacked1 ? compiledIntN1[k7] : compiledInt1[k7];
                                }

                                if (valCount2 < 255) {
                                    val2 = isBitPacked2 ? compiledBytesN2[k7] : compiledBytes2[k7];
                                } else if (valCount2 < 65535) {
                                    val2 = isBitPacked2 ? compiledShortN2[k7] : compiledShort2[k7];
                                } else {
                                    val2 = isBitPacked2 ? compiledIntN2[k7] : compiledInt2[k7];
                                }
                                if (valCount3 < 255) {
                                    val3 = isBitPacked3 ? compiledBytesN3[k7] : compiledBytes3[k7];
                                } else if (valCount3 < 65535) {
                                    val3 = isBitPacked3 ? compiledShortN3[k7] : compiledShort3[k7];
                                } else {
                                    val3 = isBitPacked3 ? compiledIntN3[k7] : compiledInt3[k7];
                                }
                                if (valCount4 < 255) {
                                    val4 = isBitPacked4 ? compiledBytesN4[k7] : compiledBytes4[k7];
                                } else if (valCount4 < 65535) {
                                    val4 = isBitPacked4 ? compiledShortN4[k7] : compiledShort4[k7];
                                } else {
                                    val4 = isBitPacked4 ? compiledIntN4[k7] : compiledInt4[k7];
                                }

                                // If any of the four codes is null, the row gets the sentinel, so
                                // it neither forms a group nor breaks the run counting.
                                if ((val1 == valCount1) || (val2 == valCount2) || (val3 == valCount3) || (val4 == valCount4)) {
                                    workLong[k7] = groupCardinality;
                                }
                                else {
                                    workLong[k7] = radix1P * val1 +
                                    radix2P * val2 +
                                    radix3P * val3 +
                                    val4;
                                }
                            }


                        });

                      
                        firstTiming.stop();
                        firstTiming.displayTimings();

                        Timer firstTiming2 = new Timer("Sort");
                        firstTiming2.start();

                        // After the sort, equal keys are adjacent and the null sentinel, if
                        // present, comes last.
                        PQuickSort.QuicksortParallel<long>(workLong);

                     
                        firstTiming2.stop();
                        firstTiming2.displayTimings();

                        // Counts distinct runs, adding the first key of each run to foundLong.
                        // Sorted keys [7, 7, 40, 360, 360] give foundLong [7, 40, 360] with a
                        // count of 3, which the next step brings down to 2.
                        uniqueValues = 0;
                        long prev = workLong[0];
                        long curr = 0;
                        List<long> foundLong = new List<long>();
                        if (prev != groupCardinality) {
                            uniqueValues = 1;
                            foundLong.Add(prev);
                        }
                        for (int k6 = 1; k6 < rowCount; k6++) {
                            curr = workLong[k6];
                            if (prev != curr) {
                                uniqueValues++;
                                foundLong.Add(curr);
                            }
                            prev = curr;
                        }
                        // Drops a trailing sentinel from the count. The sentinel stays at the end
                        // of foundLong, beyond the ranges the later loops read.
                        if ((prev == groupCardinality) && (uniqueValues > 0)) uniqueValues--;

                        Timer firstTiming4 = new Timer("xref");
                        firstTiming4.start();

                        lookupDict = new DictionarySlim.DictionaryInt<long>((int)uniqueValues);
                     
                        outputXref = new Join_4<P1, P2, P3, P4>[uniqueValues + 1];


                        // Decoding into outputXref and filling the dictionary run at the same
                        // time. Only the second job writes to the dictionary, and it inserts keys
                        // in ascending order so key i gets index i.
                        Parallel.Invoke(
                            () => {
                                Parallel.For(0L, parallel_chunks, ParallelHelper.getParallelOptions(), k => {
                                    int chunk_start = (int)((uniqueValues * k) / parallel_chunks);
                                    int chunk_end = (int)((uniqueValues * (k + 1)) / parallel_chunks);
                                    // Each chunk has its own scratch key, copied into outputXref
                                    // on every store.
                                    Join_4<P1, P2, P3, P4> dummy = default(Join_4<P1, P2, P3, P4>);
                                    if (k == parallel_chunks) chunk_end = (int)uniqueValues;
                                    int work1, work2, work3, work4;
                                    long idValue;
                                    for (int i = chunk_start; i < chunk_end; i++) {
                                        idValue = foundLong[i];
                                        long work;
                                        work = idValue;
                                        work1 = (int)(work / radix1P);
                                        work = work - (work1 * radix1P);
                                        dummy.p1 = xref1[work1];
                                        work2 = (int)(work / radix2P);
                                        work = work - (work2 * radix2P);
                                        dummy.p2 = xref2[work2];
                                        work3 = (int)(work / radix3P);
                                        work = work - (work3 * radix3P);
                                        dummy.p3 = xref3[work3];
                                        work4 = (int)(work);
                                      
                                        dummy.p4 = xref4[work4];
                                        outputXref[i] = dummy;
                                    }
                                });
                            },
                            () => {
                                for (int i = 0; i < uniqueValues; i++) {
                                    bool found;

                                    lookupDict.GetOrAddValueRef(foundLong[i], out found);
                                }
                            }
                        );

                        firstTiming4.stop();
                        firstTiming4.displayTimings();
                    }
                }

                // The dictionary must hold exactly one entry per distinct key before rows are
                // translated; otherwise construction stops.
                if (lookupDict.Count != uniqueValues) {
                    throw new Exception("Combined Column, uniqueness miscount exception");
                }

                Timer firstTiming5 = new Timer("Lookup");
                firstTiming5.start();

                int[] outputInt = new int[rowCount + 1];

                {
                    Parallel.For(0L, parallel_chunks, ParallelHelper.getParallelOptions(), k => {

                        int chunk_start = (int)((rowCount * k) / parallel_chunks);
                        int chunk_end = (int)((rowCount * (k + 1)) / parallel_chunks);
                        if (k == parallel_chunks) chunk_end = rowCount;

                        int val1, val2, val3, val4;

                        long workLong;
                        for (int i7 = chunk_start; i7 < chunk_end; i7++) {
                            if (valCount1 < 255) {
                                val1 = isBitPacked1 ? compiledBytesN1[i7] : compiledBytes1[i7];
                            } else if (valCount1 < 65535) {
                                val1 = isBitPacked1 ? compiledShortN1[i7] : compiledShort1[i7];
                            } else {
                                val1 = isBitPacked1 ? compiledIntN1[i7] : compiledInt1[i7];
                            }

                            if (valCount2 < 255) {
                                val2 = isBitPacked2 ? compiledBytesN2[i7] : compiledBytes2[i7];
                            } else if (valCount2 < 65535) {
                                val2 = isBitPacked2 ? compiledShortN2[i7] : compiledShort2[i7];
                            } else {
                                val2 = isBitPacked2 ? compiledIntN2[i7] : compiledInt2[i7];
                            }
                            if (valCount3 < 255) {
                                val3 = isBitPacked3 ? compiledBytesN3[i7] : compiledBytes3[i7];
                            } else if (valCount3 < 65535) {
                                val3 = isBitPacked3 ? compiledShortN3[i7] : compiledShort3[i7];
                            } else {
                                val3 = isBitPacked3 ? compiledIntN3[i7] : compiledInt3[i7];
                            }
                            if (valCount4 < 255) {
                                val4 = isBitPacked4 ? compiledBytesN4[i7] : compiledBytes4[i7];
                            } else if (valCount4 < 65535) {
                                val4 = isBitPacked4 ? compiledShortN4[i7] : compiledShort4[i7];
                            } else {
                                val4 = isBitPacked4 ? compiledIntN4[i7] : compiledInt4[i7];
                            }
           
                            // True when any one of the four codes is its column's null code.
                            bool bothIsNull = (val1 == valCount1) || (val2 == valCount2) || (val3 == valCount3) || (val4 == valCount4);
                            if (bothIsNull) {
                                // We map it to the one possibility we left free i.e. all the parameters present but the corresponding value not present
                                outputInt[i7] = uniqueValues ;
                            }
                            else {
                                workLong = radix1P * val1 +
                                        radix2P * val2 +
                                        radix3P * val3 +
                                        val4;

                                // Every non-null row's key was inserted earlier, so this lookup
                                // returns its group index.
                                outputInt[i7] = lookupDict[workLong];
                            }
                        }
                    });

                    // The trailing element is given the null index as well. The value count is set
                    // to uniqueValues, so the result's null code is uniqueValues, matching the
                    // reserved outputXref slot.
                    outputInt[rowCount] = uniqueValues;
                    result.setXref(outputXref);
                    result.setRowCount(rowCount);

                    result.setValueCount((int)uniqueValues);
                    result.setCompiledValues(outputInt);
                    result.setCompiled();
                    result.setSorted();
                    result.postCompile();
                }
                firstTiming5.stop();
                firstTiming5.displayTimings();
            }
            else {
                // For large inputs whose range does not fit in a long, the generated constructor
                // builds and returns the column. The naming at the end of this method is then not
                // applied.
                if (!longRadix && rowCount > 500000 && !CombinedColumnConstructor.disableFastConstruction) {
                    return (InMemoryColumn<Join_4<P1, P2, P3, P4>>)JoinStructConstructColumnCodeGen.constuctColumnAndExec(
            new List<InMemoryColumnBase> { col1, col2, col3, col4 });

                }

                // The row-by-row path, for 500,000 rows or fewer or when fast construction is
                // disabled. Each row's values are looked up through the source xrefs, including
                // the slot at index valCount for a null code.
                int val1, val2, val3, val4;
                for (int i7 = 0; i7 < rowCount; i7++) {
                    if (valCount1 < 255) {
                        val1 = isBitPacked1 ? compiledBytesN1[i7] : compiledBytes1[i7];
                    } else if (valCount1 < 65535) {
                        val1 = isBitPacked1 ? compiledShortN1[i7] : compiledShort1[i7];
                    } else {
                        val1 = isBitPacked1 ? compiledIntN1[i7] : compiledInt1[i7];
                    }
                    dummy.p1 = xref1[val1];
                    if (valCount2 < 255) {
                        val2 = isBitPacked2 ? compiledBytesN2[i7] : compiledBytes2[i7];
                    } else if (valCount2 < 65535) {
                        val2 = isBitPacked2 ? compiledShortN2[i7] : compiledShort2[i7];
                    } else {
                        val2 = isBitPacked2 ? compiledIntN2[i7] : compiledInt2[i7];
                    }
                    dummy.p2 = xref2[val2];
                    if (valCount3 < 255) {
                        val3 = isBitPacked3 ? compiledBytesN3[i7] : compiledBytes3[i7];
                    } else if (valCount3 < 65535) {
                        val3 = isBitPacked3 ? compiledShortN3[i7] : compiledShort3[i7];
                    } else {
                        val3 = isBitPacked3 ? compiledIntN3[i7] : compiledInt3[i7];
                    }
                    dummy.p3 = xref3[val3];
                    if (valCount4 < 255) {
                        val4 = isBitPacked4 ? compiledBytesN4[i7] : compiledBytes4[i7];
                    } else if (valCount4 < 65535) {
                        val4 = isBitPacked4 ? compiledShortN4[i7] : compiledShort4[i7];
                    } else {
                        val4 = isBitPacked4 ? compiledIntN4[i7] : compiledInt4[i7];
                    }
                    dummy.p4 = xref4[val4];
                    // Add receives a copy of dummy together with a flag that is true when any
                    // column is null. compileParallel then encodes all the rows at once.
                    result.Add(dummy, (val1 == valCount1) || (val2 == valCount2) || (val3 == valCount3) || (val4 == valCount4));
                }
                result.compileParallel();
            }

            // Names the column "c1||c2||c3||c4" from the four source names, under col1's table. It
            // is marked hidden and flagged as combined.
            StringBuilder name = new StringBuilder();
            name.Append(col1.getColumnName());
            name.Append("||");
            name.Append(col2.getColumnName());
            name.Append("||");
            name.Append(col3.getColumnName());
            name.Append("||");
            name.Append(col4.getColumnName());
            result.setName(col1.getTableName(), name.ToString());
            result.setHidden(true);
            result.combinedColumn = true;
            return result;
        }

        /// <summary>
        /// Returns a name such as Join_4&lt;System.Int32,System.String,...&gt;, built from
        /// Type.ToString of each parameter.
        /// </summary>
        public static string getDataTypeCS() {
            StringBuilder builder = new StringBuilder();
            builder.Append("Join_4<");
            builder.Append(typeof(P1).ToString());
            builder.Append(",");
            builder.Append(typeof(P2).ToString());
            builder.Append(",");
            builder.Append(typeof(P3).ToString());
            builder.Append(",");
            builder.Append(typeof(P4).ToString());
            builder.Append(">");
            return builder.ToString();
        }

        /// <summary>
        /// Sums Util.getStringLength over the four field values of this instance.
        /// </summary>
        public int getStringLength() {
            return Util.getStringLength(p1)
                + Util.getStringLength(p2)
                + Util.getStringLength(p3)
                + Util.getStringLength(p4)
                ;
        }

        /// <summary>
        /// Adds Util.getSize per type parameter, so the result depends on the types only.
        /// </summary>
        public int getStructSize() {
            return Util.getSize<P1>()
                + Util.getSize<P2>()
                + Util.getSize<P3>()
                + Util.getSize<P4>()
                ;
        }

        /// <summary>
        /// True if Util.isString holds for any of the four type parameters.
        /// </summary>
        public bool containsStrings() {
            return (Util.isString<P1>())
                || (Util.isString<P2>())
                || (Util.isString<P3>())
                || (Util.isString<P4>())
                ;
        }
    }
}
