/*
 * Combines five dictionary-encoded columns of equal row count into one hidden column whose values
 * are five-field Join_5 tuples. Tuples compare field by field in order, and equality, ordering and
 * hashing all use the same cached comparers. When rows exceed 500000 and the product of
 * (valueCount + 1) over the columns fits in a long, constructColumn packs each row's five value
 * indices into one long. It collects the distinct codes, with either a concurrent bitmap or a
 * parallel sort, and decodes each back into a tuple for the xref. It then maps every row to its
 * code's position through a dictionary. Otherwise it hands off to generated code or adds rows one
 * at a time and compiles.
 */
using irdb.DictionarySlim;
using irdb.sort;
using System;
using System.Collections.Generic;

using System.Collections.Concurrent;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace irdb {
    /// <summary>
    /// The element type of a combined column, holding one value from each of five source columns.
    /// The last three methods supply the sizing queries of JSMeasurer.
    /// </summary>
    public struct Join_5<P1, P2, P3, P4, P5>
            : IComparable<Join_5<P1, P2, P3, P4, P5>>,
         IEquatable<Join_5<P1, P2, P3, P4, P5>>, JSMeasurer
         where P1 : IComparable<P1>, IEquatable<P1>
        where P2 : IComparable<P2>, IEquatable<P2>
        where P3 : IComparable<P3>, IEquatable<P3>
        where P4 : IComparable<P4>, IEquatable<P4>
        where P5 : IComparable<P5>, IEquatable<P5>

    {
        /// <summary>
        /// The fields are public and mutable. constructColumn fills one scratch instance field by
        /// field per row, and each assignment of that struct into an array stores a copy.
        /// </summary>
        public P1 p1;
        public P2 p2;
        public P3 p3;
        public P4 p4;
        public P5 p5;

        /// <summary>
        /// No code in this file calls this constructor. Instances here come from the default
        /// constructor followed by field assignment.
        /// </summary>
        private Join_5(P1 p1, P2 p2, P3 p3, P4 p4, P5 p5) {
            this.p1 = p1;
            this.p2 = p2;
            this.p3 = p3;
            this.p4 = p4;
            this.p5 = p5;
        }

        /// <summary>
        /// Static fields of a generic struct exist once per set of type arguments, so each closed
        /// Join_5 type caches its own five comparers. Equals and GetHashCode both use these, so
        /// equal tuples hash alike.
        /// </summary>
        private static IEqualityComparer<P1> p1Equality = Util.getDefaultEqualityComparer<P1>();
        private static IEqualityComparer<P2> p2Equality = Util.getDefaultEqualityComparer<P2>();
        private static IEqualityComparer<P3> p3Equality = Util.getDefaultEqualityComparer<P3>();
        private static IEqualityComparer<P4> p4Equality = Util.getDefaultEqualityComparer<P4>();
        private static IEqualityComparer<P5> p5Equality = Util.getDefaultEqualityComparer<P5>();
        /// <summary>
        /// Used only by CompareTo, in field order p1 to p5.
        /// </summary>
        private static IComparer<P1> p1Comp = Util.getDefaultComparer<P1>();
        private static IComparer<P2> p2Comp = Util.getDefaultComparer<P2>();
        private static IComparer<P3> p3Comp = Util.getDefaultComparer<P3>();
        private static IComparer<P4> p4Comp = Util.getDefaultComparer<P4>();
        private static IComparer<P5> p5Comp = Util.getDefaultComparer<P5>();


        /// <summary>
        /// Checks fields in order and stops at the first unequal one, so later comparers are not
        /// called once a difference is found.
        /// </summary>
        public bool Equals(Join_5<P1, P2, P3, P4, P5> that) {
            return p1Equality.Equals(p1, that.p1) 
                && p2Equality.Equals(p2, that.p2) 
                && p3Equality.Equals(p3, that.p3) 
                && p4Equality.Equals(p4, that.p4) 
                && p5Equality.Equals(p5, that.p5);
        }

        /// <summary>
        /// Delegates to Equals so both operators share its field-wise semantics.
        /// </summary>
        public static bool operator ==(Join_5<P1, P2, P3, P4, P5> lhs, Join_5<P1, P2, P3, P4, P5> rhs) {
            return lhs.Equals(rhs);
        }

        public static bool operator !=(Join_5<P1, P2, P3, P4, P5> lhs, Join_5<P1, P2, P3, P4, P5> rhs) {
            return !lhs.Equals(rhs);
        }

        /// <summary>
        /// Lexicographic order, where the first nonzero field comparison decides. For example, (1,
        /// 5, ...) against (1, 7, ...) has equal p1, so the result is the sign of comparing 5 with
        /// 7, and p3 to p5 are never read.
        /// </summary>
        public int CompareTo(Join_5<P1, P2, P3, P4, P5> other) {
            int c = p1Comp.Compare(p1, other.p1);
            if (c != 0) {
                return (c);
            }
            c = p2Comp.Compare(p2, other.p2);
            if (c != 0) {
                return (c);
            }
            c = p3Comp.Compare(p3, other.p3);
            if (c != 0) {
                return (c);
            }
            c = p4Comp.Compare(p4, other.p4);
            if(c != 0) {
                return (c);
            }
            return (p5Comp.Compare(p5, other.p5));
        }

        /// <summary>
        /// A weighted sum of the five field hashes with fixed multipliers, so swapping two
        /// equal-hash fields usually changes the result. In an unchecked context the products and
        /// the sum wrap on overflow rather than throw.
        /// </summary>
        public override int GetHashCode() {
            return (p1Equality.GetHashCode(p1) * 40239131)
                + (p2Equality.GetHashCode(p2) * 74293)
                + (p3Equality.GetHashCode(p3) * 901)
                + (p4Equality.GetHashCode(p4) * 39134129)
                + (p5Equality.GetHashCode(p5) *  213449);
        }

        /// <summary>
        /// The casts throw if a column's element type differs from its type parameter. The method
        /// returns null rather than throwing when the row counts disagree, so callers must check
        /// for null.
        /// </summary>
        public static InMemoryColumn<Join_5<P1, P2, P3, P4, P5>> constructColumn(InMemoryColumnBase p_col1, InMemoryColumnBase p_col2, InMemoryColumnBase p_col3, InMemoryColumnBase p_col4, InMemoryColumnBase p_col5) {
            InMemoryColumn<P1> col1 = (InMemoryColumn<P1>)p_col1;
            InMemoryColumn<P2> col2 = (InMemoryColumn<P2>)p_col2;
            InMemoryColumn<P3> col3 = (InMemoryColumn<P3>)p_col3;
            InMemoryColumn<P4> col4 = (InMemoryColumn<P4>)p_col4;
            InMemoryColumn<P5> col5 = (InMemoryColumn<P5>)p_col5;

            // Every column is compared against col1, so all five must share one row count before
            // any index is read.
            if(col1.getRowCount() != col2.getRowCount()) {
                return null;
            }
            if (col1.getRowCount() != col3.getRowCount()) {
                return null;
            }
            if (col1.getRowCount() != col4.getRowCount()) {
                return null;
            }
            if (col1.getRowCount() != col5.getRowCount()) {
                return null;
            }

            InMemoryColumn<Join_5<P1, P2, P3, P4, P5>> ret = new InMemoryColumn<Join_5<P1, P2, P3, P4, P5>>();

            // Serves two purposes: its runtime type name becomes the column's data type, and the
            // row-by-row path reuses it as a scratch tuple.
            Join_5<P1, P2, P3, P4, P5> temp = new Join_5<P1, P2, P3, P4, P5>();
            ret.setDataType(temp.GetType().ToString());

       

            // Each xref maps a column's value index to its value. The code decodes indices back to
            // values through these arrays.
            P1[] xref1 = col1.xref;
            P2[] xref2 = col2.xref;
            P3[] xref3 = col3.xref;
            P4[] xref4 = col4.xref;
            P5[] xref5 = col5.xref;

            // A value index equal to the column's value count marks an aggregation row. Each path
            // below checks for that index and treats such rows separately.
            int valCount1     = col1.getValueCount();
            int valCount2     = col2.getValueCount();
            int valCount3     = col3.getValueCount();
            int valCount4     = col4.getValueCount();
            int valCount5     = col5.getValueCount();

            // Six encodings are fetched per column, but each row reads only one of them. The row
            // loops choose it from the value count and the bit-packed flag.
            byte[]  compiledBytes1   = col1.getCompiledValuedArraybyte();
            byte[]  compiledBytes2   = col2.getCompiledValuedArraybyte();
            byte[]  compiledBytes3   = col3.getCompiledValuedArraybyte();
            byte[]  compiledBytes4   = col4.getCompiledValuedArraybyte();
            byte[]  compiledBytes5   = col5.getCompiledValuedArraybyte();

            ushort[] compiledShort1  = col1.getCompiledValuedArrayushort();
            ushort[] compiledShort2  = col2.getCompiledValuedArrayushort();
            ushort[] compiledShort3  = col3.getCompiledValuedArrayushort();
            ushort[] compiledShort4  = col4.getCompiledValuedArrayushort();
            ushort[] compiledShort5  = col5.getCompiledValuedArrayushort();

            int[]   compiledInt1    = col1.getCompiledValuedArrayint();
            int[]   compiledInt2    = col2.getCompiledValuedArrayint();
            int[]   compiledInt3    = col3.getCompiledValuedArrayint();
            int[]   compiledInt4     = col4.getCompiledValuedArrayint();
            int[]   compiledInt5    = col5.getCompiledValuedArrayint();

            byten   compiledBytesN1  = col1.getCompiledValuedArraybyten();
            byten   compiledBytesN2  = col2.getCompiledValuedArraybyten();
            byten   compiledBytesN3  = col3.getCompiledValuedArraybyten();
            byten   compiledBytesN4  = col4.getCompiledValuedArraybyten();
            byten   compiledBytesN5  = col5.getCompiledValuedArraybyten();

            ushortn compiledShortN1 = col1.getCompiledValuedArrayushortn();
            ushortn compiledShortN2 = col2.getCompiledValuedArrayushortn();
            ushortn compiledShortN3 = col3.getCompiledValuedArrayushortn();
            ushortn compiledShortN4 = col4.getCompiledValuedArrayushortn();
            ushortn compiledShortN5 = col5.getCompiledValuedArrayushortn();

            intn compiledIntN1 = col1.getCompiledValuedArrayintn();
            intn compiledIntN2 = col2.getCompiledValuedArrayintn();
            intn compiledIntN3 = col3.getCompiledValuedArrayintn();
            intn compiledIntN4 = col4.getCompiledValuedArrayintn();
            intn compiledIntN5 = col5.getCompiledValuedArrayintn();

            // When set, the row loops read the byten/ushortn/intn variants instead of the plain
            // arrays.
            bool isBitPacked1 = col1.isBitPacked();
            bool isBitPacked2 = col2.isBitPacked();
            bool isBitPacked3 = col3.isBitPacked();
            bool isBitPacked4 = col4.isBitPacked();
            bool isBitPacked5 = col5.isBitPacked();


            int rowCount = col1.getRowCount();

            // N5 and cardinality are the same product of (valueCount + 1) over the five columns,
            // where the +1 leaves room for the aggregation index. The double is used to test for
            // overflow because long.MaxValue is about 9.22e18, so a product under 9.0e18 fits a
            // long with margin. For example, five columns of 999 values give 1000^5 = 1e15.
            double N = 1.0 + valCount1;
            long cardinality = 1 + valCount1;
            double N2 = N * (1.0 + valCount2);
            cardinality *= (1L + valCount2);
            double N3 = N2 * (1.0 + valCount3);
            cardinality *= (1L + valCount3);
            double N4 = N3 * (1.0 + valCount4);
            cardinality *= (1L + valCount4);
            double N5 = N4 * (1.0 + valCount5);
            cardinality *= (1L + valCount5);
            // Row ranges are split into this many chunks for every Parallel.For below.
            int parallel_chunks = 32;
            bool useFastConstruct = N5 < 9.0E18;

            // Fast path: requires the product to fit, more than 500000 rows, and fast construction
            // not disabled.
            if(useFastConstruct && rowCount > 500000 && !CombinedColumnConstructor.disableFastConstruction) {


                int uniqueValues = 0;
                DictionaryInt<long> lookupDict = null;
                Join_5<P1, P2, P3, P4, P5>[] outputXref = null;

                //Radix used for combining values into a longs
                long radix0P = 1L;
                // Mixed-radix place values with p5 least significant. For value counts 3, 4, 5, 6,
                // 7: radix4P = 8, radix3P = 56, radix2P = 336, radix1P = 1680, and cardinality =
                // 6720. Indices (2, 1, 0, 3, 4) encode to 3360 + 336 + 0 + 24 + 4 = 3724, and
                // every valid code is below cardinality.
                long radix4P = radix0P * (1L + valCount5);
                long radix3P = radix4P * (1L + valCount4);
                long radix2P = radix3P * (1L + valCount3); 
                long radix1P = radix2P * (1L + valCount2); 

                // The bitmap needs about cardinality / 32 ints, while the sort path allocates
                // rowCount longs, which is 2 * rowCount ints. So cardinality >> 6 < rowCount
                // chooses the bitmap exactly when it is smaller than that array, provided it is
                // also under the configured cutoff.
                if(cardinality < InMemoryDatabase.JOIN_BITMAP_CUTOFF && (cardinality >> 6) < rowCount) {
                    Timer agg = new Timer("Bitmap");
                    agg.start();
                    // Holds one bit per possible code. The largest valid code is below
                    // cardinality, so code >> 5 always falls inside 2 + (cardinality >> 5) words.
                    int[] uniqueValueBitmap = new int[2 + (cardinality >> 5)];

                    // k is a long, so rowCount * k is computed in 64 bits without int overflow.
                    // The chunk bounds tile 0 to rowCount, and the last chunk ends at rowCount *
                    // 32 / 32 = rowCount.
                    Parallel.For(0L, parallel_chunks, ParallelHelper.getParallelOptions(), k => {
                        int myStartRow = (int)(rowCount * k / parallel_chunks);
                        int myEndRow = (int)(rowCount * (k + 1) / parallel_chunks);
                        if (k == parallel_chunks) {
                            myEndRow = rowCount;
                        }
                        //Encoded  values and index list
                        long outValIndex = 0;

                        // Each chunk has its own SpinWait, used only when a compare-exchange on a
                        // bitmap word loses a race.
                        SpinWait spin = new SpinWait();
                        int result = 0;
                        int xchange = 0;

                        int vc1 = 0;
                        int vc2 = 0;
                        int vc3 = 0;
                        int vc4 = 0;
                        int vc5 = 0;

                        for (int i = myStartRow; i < myEndRow; i++) {
                            // Chooses the index width from the value count: under 255 reads bytes,
                            // under 65535 reads ushorts, and anything larger reads ints.
                            // Bit-packed columns use the packed variant of the same width. The
                            // four blocks after this one repeat the choice for their columns.
                            if (valCount1 < 255) {
                                vc1 = isBitPacked1 ? compiledBytesN1[i] : compiledBytes1[i];
                            } else if (valCount1 < 65535) {
                                vc1 = isBitPacked1 ? compiledShortN1[i] : compiledShort1[i];
                            } else {
                                vc1 = isBitPacked1 ? compiledIntN1[i] : compiledInt1[i];
                            }

                            if (valCount2 < 255) {
                                vc2 = isBitPacked2 ? compiledBytesN2[i] : compiledBytes2[i];
                            } else if (valCount2 < 65535) {
                                vc2 = isBitPacked2 ? compiledShortN2[i] : compiledShort2[i];
                            } else {
                                vc2 = isBitPacked2 ? compiledIntN2[i] : compiledInt2[i];
                            }

                            if (valCount3 < 255) {
                                vc3 = isBitPacked3 ? compiledBytesN3[i] : compiledBytes3[i];
                            } else if (valCount3 < 65535) {
                                vc3 = isBitPacked3 ? compiledShortN3[i] : compiledShort3[i];
                            } else {
                                vc3 = isBitPacked3 ? compiledIntN3[i] : compiledInt3[i];
                            }

                            if (valCount4 < 255) {
                                vc4 = isBitPacked4 ? compiledBytesN4[i] : compiledBytes4[i];
                            } else if (valCount4 < 65535) {
                                vc4 = isBitPacked4 ? compiledShortN4[i] : compiledShort4[i];
                            } else {
                                vc4 = isBitPacked4 ? compiledIntN4[i] : compiledInt4[i];
                            }

                            if (valCount5 < 255) {
                                vc5 = isBitPacked5 ? compiledBytesN5[i] : compiledBytes5[i];
                            } else if (valCount5 < 65535) {
                                vc5 = isBitPacked5 ? compiledShortN5[i] : compiledShort5[i];
                            } else {
                                vc5 = isBitPacked5 ? compiledIntN5[i] : compiledInt5[i];
                            }

                            // Computed for every row, but only used when no index is an
                            // aggregation marker.
                            outValIndex = radix1P * vc1 + radix2P * vc2 + radix3P * vc3 + radix4P * vc4 + vc5;


                            // Only rows with all five indices valid mark a bit. Chunks can hit the
                            // same 32-bit word, so the OR is done with a compare-exchange retry
                            // loop. A plain |= could overwrite a bit set by another thread.
                            if (vc1 != valCount1 && vc2 != valCount2 && vc3 != valCount3 && vc4 != valCount4 && vc5 != valCount5) {
                                result = uniqueValueBitmap[outValIndex >> 5];
                                xchange = result | (1 << ((int)outValIndex & 31));
                                // If another thread changed the word since it was read, the loop
                                // rereads it and retries until the OR lands on a current value.
                                if (Interlocked.CompareExchange(ref uniqueValueBitmap[outValIndex >> 5], xchange, result) != result) {
                                    do {
                                        spin.SpinOnce();
                                        result = uniqueValueBitmap[outValIndex >> 5];
                                        xchange = result | (1 << ((int)outValIndex & 31));
                                    } while (Interlocked.CompareExchange(ref uniqueValueBitmap[outValIndex >> 5], xchange, result) != result);
                                }
                            }
                        }
                    });
                    agg.stop();
                    agg.displayTimings();


                    Timer t3 = new Timer("Bit Counter");
                    t3.start();
                    // Each set bit is one distinct combination, so the bit count is the number of
                    // distinct tuples.
                    uniqueValues = BitCounter.CountBitsParallel(uniqueValueBitmap);
                    t3.stop();
                    t3.displayTimings();

                    Timer t4 = new Timer("xref");
                    t4.start();

                    // outputXref gets one extra slot at index uniqueValues. That slot is left as a
                    // default tuple, and aggregation rows point to it later.
                    lookupDict = new DictionaryInt<long>(uniqueValues);
                    outputXref = new Join_5<P1, P2, P3, P4, P5>[uniqueValues+1];

                    // Single-bit masks. 1 << 31 is int.MinValue, which still tests bit 31
                    // correctly.
                    int[] tab32 = new int[32];
                    for (int i = 0; i < 32; i++) {
                        tab32[i] = 1 << i;
                    }

                    int bitIndex = 0;
                    int word = 0;
                    int outputCount = 0;
                    Join_5<P1, P2, P3, P4, P5> vt = new Join_5<P1, P2, P3, P4, P5>();
                    int i1, i2, i3, i4, i5;

                    // Scanning words and bits in increasing order visits codes in ascending order.
                    // outputXref is therefore ordered by index tuple, with p1's index most
                    // significant. bitBase advances once per bit, so it always equals the code of
                    // the current bit.
                    for (int i = 0; i < uniqueValueBitmap.Length; i++) {
                        if (uniqueValueBitmap[i] != 0) {
                            word = uniqueValueBitmap[i];
                            long bitBase = ((long)i) << 5;
                            for (bitIndex = 0; bitIndex < 32; bitIndex++) {
                                long index = bitBase;
                                if ((word & tab32[bitIndex]) != 0) {
                                    //get val array combination
                                    i1 = (int)(index / radix1P);
                                    index -= i1 * radix1P;
                                    vt.p1 = xref1[i1];
                                    i2 = (int)(index / radix2P);
                                    index -= i2 * radix2P;
                                    vt.p2 = xref2[i2];
                                    i3 = (int)(index / radix3P);
                                    index -= i3 * radix3P;
                                    vt.p3 = xref3[i3];
                                    i4 = (int)(index / radix4P);
                                    index -= i4 * radix4P;
                                    vt.p4 = xref4[i4];
                                    i5 = (int)index;                    
                                    vt.p5 = xref5[i5];

                                    //outputs for verification
                                    outputXref[outputCount] = vt;

                                    //update lookup dictionary before incrementing outputCount
                                    int q = lookupDict.GetOrAddValueRef(bitBase, out bool _);
                                    if (outputCount != q) {
                                        throw new Exception("outputCount Different");
                                    }
                                    outputCount++;
                                }
                                bitBase++;
                            }
                        }
                    }
                    t4.stop();
                    t4.displayTimings();


                } else {
                    Timer t2 = new Timer("Array Setup");
                    t2.start();
                    // Sort path: one code per row, sorted so that equal codes become adjacent.
                    long[] workLong = new long[rowCount];
                    Parallel.For(0L, parallel_chunks, ParallelHelper.getParallelOptions(), k => {
                        int myStartRow = (int)(rowCount * k / parallel_chunks);
                        int myEndRow = (int)(rowCount * (k + 1) / parallel_chunks);
                        if (k == parallel_chunks) {
                            myEndRow = rowCount;
                        }
                        //Encoded  values and index list

                        int vc1 = 0;
                        int vc2 = 0;
                        int vc3 = 0;
                        int vc4 = 0;
                        int vc5 = 0;

                        for (int i = myStartRow; i < myEndRow; i++) {


                            if (valCount1 < 255) {
                                vc1 = isBitPacked1 ? compiledBytesN1[i] : compiledBytes1[i];
                            } else if (valCount1 < 65535) {
                                vc1 = isBitPacked1 ? compiledShortN1[i] : compiledShort1[i];
                            } else {
                                vc1 = isBitPacked1 ? compiledIntN1[i] : compiledInt1[i];
                            }

                            if (valCount2 < 255) {
                                vc2 = isBitPacked2 ? compiledBytesN2[i] : compiledBytes2[i];
                            } else if (valCount2 < 65535) {
                                vc2 = isBitPacked2 ? compiledShortN2[i] : compiledShort2[i];
                            } else {
                                vc2 = isBitPacked2 ? compiledIntN2[i] : compiledInt2[i];
                            }

                            if (valCount3 < 255) {
                                vc3 = isBitPacked3 ? compiledBytesN3[i] : compiledBytes3[i];
                            } else if (valCount3 < 65535) {
                                vc3 = isBitPacked3 ? compiledShortN3[i] : compiledShort3[i];
                            } else {
                                vc3 = isBitPacked3 ? compiledIntN3[i] : compiledInt3[i];
                            }

                            if (valCount4 < 255) {
                                vc4 = isBitPacked4 ? compiledBytesN4[i] : compiledBytes4[i];
                            } else if (valCount4 < 65535) {
                                vc4 = isBitPacked4 ? compiledShortN4[i] : compiledShort4[i];
                            } else {
                                vc4 = isBitPacked4 ? compiledIntN4[i] : compiledInt4[i];
                            }

                            if (valCount5 < 255) {
                                vc5 = isBitPacked5 ? compiledBytesN5[i] : compiledBytes5[i];
                            } else if (valCount5 < 65535) {
                                vc5 = isBitPacked5 ? compiledShortN5[i] : compiledShort5[i];
                            } else {
                                vc5 = isBitPacked5 ? compiledIntN5[i] : compiledInt5[i];
                            }

                            //Aggregate place to cardinality
                            if (vc1 == valCount1 || vc2 == valCount2 || vc3 == valCount3 || vc4 == valCount4 || vc5 == valCount5) {
                                // cardinality is larger than every valid code, so after the
                                // ascending sort these aggregation rows collect at the end of
                                // workLong.
                                workLong[i] = cardinality;
                            } else {
                                workLong[i] = radix1P * vc1 + radix2P * vc2 + radix3P * vc3 + radix4P * vc4 + vc5;
                            }
                        }
                    });
                    t2.stop();
                    t2.displayTimings();

                    Timer t3 = new Timer("Sort");
                    t3.start();

                    // workLong must be fully sorted in ascending order before the duplicate scan
                    // below.
                    PQuickSort.QuicksortParallel<long>(workLong);
                    t3.stop();
                    t3.displayTimings();

                    // Safe to read index 0 because this path runs only with more than 500000 rows.
                    long previousVal = workLong[0];
                    long currentVal = 0;
                    List<long> valueList = new List<long>();

                    // Keeps one copy of each run of equal codes. The sentinel is added like any
                    // other code when present but is removed from the count afterwards. For
                    // example, [3, 3, 7, C, C] gives valueList [3, 7, C], and the count goes from
                    // 3 to 2. If every row is an aggregation row, the count stays 0.
                    if (previousVal != cardinality) {
                        uniqueValues = 1;
                        valueList.Add(previousVal);
                    }
                    for (int i = 1; i < rowCount; i++) {
                        currentVal = workLong[i];
                        if (previousVal != currentVal) {
                            valueList.Add(currentVal);
                            uniqueValues++;
                        }
                        previousVal = currentVal;
                    }
                    //don't count cardinality as a unique value
                    if (previousVal == cardinality && uniqueValues > 0) {
                        uniqueValues--;
                    }
                    Timer t4 = new Timer("xref");
                    t4.start();
                    // The sentinel can remain as the last entry of valueList, but the loops below
                    // stop at uniqueValues and never read it.
                    lookupDict = new DictionaryInt<long>(uniqueValues);
                    outputXref = new Join_5<P1, P2, P3, P4, P5>[uniqueValues+1];

                    // Both tasks only read valueList. Decoding writes disjoint slots of
                    // outputXref, while a single thread inserts codes into the dictionary in
                    // ascending order. This lets code i receive position i, which matches
                    // outputXref[i].
                    Parallel.Invoke(
                        () => {
                            Parallel.For(0L, parallel_chunks, ParallelHelper.getParallelOptions(), k => {
                                // uniqueValues * k is computed as a long because k is a long.
                                int myStartRow = (int)(uniqueValues * k / parallel_chunks);
                                int myEndRow = (int)(uniqueValues * (k + 1) / parallel_chunks);
                                // Each chunk owns its scratch tuple, so threads never share a
                                // struct being filled.
                                Join_5<P1, P2, P3, P4, P5> vt = new Join_5<P1, P2, P3, P4, P5>();
                                if (k == parallel_chunks) {
                                    myEndRow = uniqueValues;
                                }
                                long index = 0;
                                long remainder;
                                int i1, i2, i3, i4, i5;
                                for (int i = myStartRow; i < myEndRow; i++) {
                                    index = valueList[i];
                                    //get val array combination
                                    i1 = (int)(index / radix1P);

                                    // Same mixed-radix decoding as the bitmap path, with remainder
                                    // carrying what is left after each place.
                                    remainder = index - i1 * radix1P;
                                    vt.p1 = xref1[i1];

                                    i2 = (int)(remainder / radix2P);
                                    remainder -= i2 * radix2P;
                                    vt.p2 = xref2[i2];

                                    i3 = (int)(remainder / radix3P);
                                    remainder -= i3 * radix3P;
                                    vt.p3 = xref3[i3];

                                    i4 = (int)(remainder / radix4P);
                                    remainder -= i4 * radix4P;
                                    vt.p4 = xref4[i4];

                                    i5 = (int)remainder;    
                                    vt.p5 = xref5[i5];

                                    outputXref[i] = vt;
                                }
                            });
                        },
                        () => {
                            for (int i = 0; i < uniqueValues; i++) {
                               _ = lookupDict.GetOrAddValueRef(valueList[i], out bool _);
                            }
                        }
                        );




                    t4.stop();
                    t4.displayTimings();
                }

                // A final consistency check: the dictionary must hold exactly one entry per
                // distinct code, whichever path built it.
                if (lookupDict.Count != uniqueValues) {
                    throw new Exception("Combined Column, uniqueness miscount exception");
                }
                Timer t5 = new Timer("Lookup");
                t5.start();

                //Do lookups

                int[] outputInt = new int[rowCount+1];
                // Recomputes each row's indices with the same width and packing choice used above,
                // then maps each code to its position.
                Parallel.For(0L, parallel_chunks, ParallelHelper.getParallelOptions(), k => {
                    int myStartRow = (int)(rowCount * k / parallel_chunks);
                    int myEndRow = (int)(rowCount * (k + 1) / parallel_chunks);
                    if (k == parallel_chunks) {
                        myEndRow = rowCount;
                    }
                    //Encoded  values and index list

                    int vc1 = 0;
                    int vc2 = 0;
                    int vc3 = 0;
                    int vc4 = 0;
                    int vc5 = 0;
                    long outIndex = 0;


                    for (int i = myStartRow; i < myEndRow; i++) {
                        if (valCount1 < 255) {
                            vc1 = isBitPacked1 ? compiledBytesN1[i] : compiledBytes1[i];
                        } else if (valCount1 < 65535) {
                            vc1 = isBitPacked1 ? compiledShortN1[i] : compiledShort1[i];
                        } else {
                            vc1 = isBitPacked1 ? compiledIntN1[i] : compiledInt1[i];
                        }

                        if (valCount2 < 255) {
                            vc2 = isBitPacked2 ? compiledBytesN2[i] : compiledBytes2[i];
                        } else if (valCount2 < 65535) {
                            vc2 = isBitPacked2 ? compiledShortN2[i] : compiledShort2[i];
                        } else {
                            vc2 = isBitPacked2 ? compiledIntN2[i] : compiledInt2[i];
                        }

                        if (valCount3 < 255) {
                            vc3 = isBitPacked3 ? compiledBytesN3[i] : compiledBytes3[i];
                        } else if (valCount3 < 65535) {
                            vc3 = isBitPacked3 ? compiledShortN3[i] : compiledShort3[i];
                        } else {
                            vc3 = isBitPacked3 ? compiledIntN3[i] : compiledInt3[i];
                        }
                        if (valCount4 < 255) {
                            vc4 = isBitPacked4 ? compiledBytesN4[i] : compiledBytes4[i];
                        } else if (valCount4 < 65535) {
                            vc4 = isBitPacked4 ? compiledShortN4[i] : compiledShort4[i];
                        } else {
                            vc4 = isBitPacked4 ? compiledIntN4[i] : compiledInt4[i];
                        }

                        if (valCount5 < 255) {
                            vc5 = isBitPacked5 ? compiledBytesN5[i] : compiledBytes5[i];
                        } else if (valCount5 < 65535) {
                            vc5 = isBitPacked5 ? compiledShortN5[i] : compiledShort5[i];
                        } else {
                            vc5 = isBitPacked5 ? compiledIntN5[i] : compiledInt5[i];
                        }
                        
                        //Aggregate place at end
                        if (vc1 == valCount1 || vc2 == valCount2 || vc3 == valCount3 || vc4 == valCount4 || vc5 == valCount5) {
                            outputInt[i] = uniqueValues;
                        } else {
                            outIndex = radix1P * vc1 + radix2P * vc2 + radix3P * vc3 + radix4P * vc4 + vc5;
                            // Every non-aggregation code was inserted by whichever path ran above,
                            // so the indexer finds it.
                            outputInt[i] = lookupDict[(long)outIndex];

                        }
                    }
                });
                // The trailing slot also points to the aggregation position.
                outputInt[rowCount] = uniqueValues;

                // setSorted matches the ascending code order in which outputXref was filled.
                ret.setXref(outputXref);
                ret.setRowCount(rowCount);
                ret.setValueCount(uniqueValues);
                ret.setCompiledValues(outputInt);
                ret.setCompiled();
                ret.setSorted();
                ret.postCompile();
                t5.stop();
                t5.displayTimings();

            } else {
                // Handles large inputs whose product of counts might overflow a long. Unless fast
                // construction is disabled, generated code builds the column and it is returned
                // directly, so the naming at the end of this method does not run for it.
                if (!useFastConstruct && rowCount > 500000) {
                    if (false == CombinedColumnConstructor.disableFastConstruction) {

                        return (InMemoryColumn<Join_5<P1, P2, P3, P4, P5>>)JoinStructConstructColumnCodeGen.constuctColumnAndExec(new List<InMemoryColumnBase>() { col1, col2, col3, col4, col5 });
                    }
                }

                int i1;
                int i2;
                int i3;
                int i4;
                int i5;

                // Row-by-row fallback: each row's indices are turned into values and added
                // together with its aggregation flag.
                for (int i = 0; i < rowCount; i++) {
                    if (valCount1 < 255) {
                        i1 = isBitPacked1 ? compiledBytesN1[i] : compiledBytes1[i];
                    } else if (valCount1 < 65535) {
                        i1 = isBitPacked1 ? compiledShortN1[i] : compiledShort1[i];
                    } else {
                        i1 = isBitPacked1 ? compiledIntN1[i] : compiledInt1[i];
                    }
                    // The xref is read before the aggregation check. For rows whose index equals
                    // the value count, this requires each xref to have an entry at that position.
                    temp.p1 = xref1[i1];

                    if (valCount2 < 255) {
                        i2 = isBitPacked2 ? compiledBytesN2[i] : compiledBytes2[i];
                    } else if (valCount2 < 65535) {
                        i2 = isBitPacked2 ? compiledShortN2[i] : compiledShort2[i];
                    } else {
                        i2 = isBitPacked2 ? compiledIntN2[i] : compiledInt2[i];
                    }
                    temp.p2 = xref2[i2];

                    if (valCount3 < 255) {
                        i3 = isBitPacked3 ? compiledBytesN3[i] : compiledBytes3[i];
                    } else if (valCount3 < 65535) {
                        i3 = isBitPacked3 ? compiledShortN3[i] : compiledShort3[i];
                    } else {
                        i3 = isBitPacked3 ? compiledIntN3[i] : compiledInt3[i];
                    }
                    temp.p3 = xref3[i3];

                    if (valCount4 < 255) {
                        i4 = isBitPacked4 ? compiledBytesN4[i] : compiledBytes4[i];
                    } else if (valCount4 < 65535) {
                        i4 = isBitPacked4 ? compiledShortN4[i] : compiledShort4[i];
                    } else {
                        i4 = isBitPacked4 ? compiledIntN4[i] : compiledInt4[i];
                    }
                    temp.p4 = xref4[i4];

                    if (valCount5 < 255) {
                        i5 = isBitPacked5 ? compiledBytesN5[i] : compiledBytes5[i];
                    } else if (valCount5 < 65535) {
                        i5 = isBitPacked5 ? compiledShortN5[i] : compiledShort5[i];
                    } else {
                        i5 = isBitPacked5 ? compiledIntN5[i] : compiledInt5[i];
                    }
                    temp.p5 = xref5[i5];
                    // A row counts as an aggregation row if any one of its five indices is its
                    // column's marker.
                    bool isAggregation = (i1 == valCount1 || i2 == valCount2 || i3 == valCount3 || i4 == valCount4 || i5 == valCount5);
                    ret.Add(temp, isAggregation);

                }
                // Distinct values and per-row codes are built from the added rows here, in place
                // of the fast path's explicit setters.
                ret.compileParallel();
            }

            // The hidden column is named "c1||c2||c3||c4||c5" from the source column names, under
            // col1's table.
            StringBuilder s = new StringBuilder();

            s.Append(col1.getColumnName());
            s.Append("||");
            s.Append(col2.getColumnName());
            s.Append("||");
            s.Append(col3.getColumnName());
            s.Append("||");
            s.Append(col4.getColumnName());
            s.Append("||");
            s.Append(col5.getColumnName());

            ret.setName(col1.getTableName(), s.ToString());
            ret.setHidden(true);
            ret.combinedColumn = true;
            return ret;
        }

        /// <summary>
        /// Builds a C#-style name such as "Join_5&lt;System.Int32,System.String,...&gt;". This
        /// differs from GetType().ToString(), used at construction, which gives the runtime form
        /// with a backtick and square brackets.
        /// </summary>
        public static String getDataTypeCS() {
            StringBuilder sb = new StringBuilder();
            sb.Append("Join_5<");
            sb.Append(typeof(P1).ToString());
            sb.Append(",");
            sb.Append(typeof(P2).ToString());
            sb.Append(",");
            sb.Append(typeof(P3).ToString());
            sb.Append(",");
            sb.Append(typeof(P4).ToString());
            sb.Append(",");
            sb.Append(typeof(P5).ToString());
            sb.Append(">");
            return sb.ToString();
        }


        /// <summary>
        /// The sum of the five fields' string lengths as measured by Util.
        /// </summary>
        public int getStringLength() {
            return Util.getStringLength<P1>(p1) + Util.getStringLength<P2>(p2) + Util.getStringLength<P3>(p3) + Util.getStringLength<P4>(p4) + Util.getStringLength<P5>(p5);
        }

        /// <summary>
        /// Depends only on the type parameters, not on the field values: the sum of Util's size for
        /// each of the five types.
        /// </summary>
        public int getStructSize() {
            return Util.getSize<P1>() + Util.getSize<P2>() + Util.getSize<P3>() + Util.getSize<P4>()  + Util.getSize<P5>();
        }

        /// <summary>
        /// True if Util reports any of the five type parameters as a string.
        /// </summary>
        public bool containsStrings() {
            return (Util.isString<P1>() || Util.isString<P2>() || Util.isString<P3>() || Util.isString<P4>() || Util.isString<P5>());
        }

    }
}
