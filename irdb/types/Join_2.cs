/*
 * Builds a combined column whose value for each row is the pair of two input columns' values, and
 * defines the pair struct Join_2 with equality, ordering and hashing over both fields. Each input
 * row is read as a compiled integer code, where a code equal to the column's value count marks a
 * row with no value; the two codes are packed into one long key g = j1*(1+valCount2)+j2. Above
 * 500,000 rows the distinct keys are found either with a shared bitmap or by sorting every key. A
 * dictionary then maps each key to a dense output code, and a parallel pass writes one code per
 * row. Smaller inputs go row by row through InMemoryColumn.Add and compileParallel; test1 and
 * constructColumn take these same steps.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks; // Needed for parallel task support
using System.Threading;

namespace irdb {
    // Multi-Column Group Join code

    public struct Join_2<P1,P2> : IComparable<Join_2<P1,P2>>, IEquatable<Join_2<P1,P2>>, JSMeasurer
        where P1 : IComparable<P1>, IEquatable<P1>
        where P2 : IComparable<P2>, IEquatable<P2>
    {

        /// <summary>
        /// p1 and p2 hold the pair; equality, ordering and hashing all read both fields, p1 first
        /// and then p2.
        /// </summary>
        public P1 p1;
        public P2 p2;

        /// <summary>
        /// Statics in a generic struct exist once per closed P1,P2 combination, so these comparers
        /// are fetched once per type pair and shared by all its values.
        /// </summary>
        private static System.StringComparer stringComparer = InMemoryDatabase.sComparer;
        /// <summary>
        /// Equals and GetHashCode both go through these comparers, so two pairs that compare equal
        /// also hash alike, provided Util's comparer keeps that rule.
        /// </summary>
        private static System.Collections.Generic.IEqualityComparer<P1> p1Equality = Util.getDefaultEqualityComparer<P1>();
        private static System.Collections.Generic.IEqualityComparer<P2> p2Equality = Util.getDefaultEqualityComparer<P2>();

        /// <summary>
        /// CompareTo takes its order from these comparers, one per element type, as Util supplies
        /// them.
        /// </summary>
        private static System.Collections.Generic.IComparer<P1> p1Comp = Util.getDefaultComparer<P1>();
        private static System.Collections.Generic.IComparer<P2> p2Comp = Util.getDefaultComparer<P2>();


        /// <summary>
        /// Sets both fields; a Join_2 made with the parameterless form, as below, holds the types'
        /// default values instead.
        /// </summary>
        public Join_2(P1 p1, P2 p2) {

            this.p1 = p1;
            this.p2 = p2;

        }


        /// <summary>
        /// Two pairs are equal only if both fields match; the &amp;&amp; skips the second comparer
        /// once the first finds a difference.
        /// </summary>
        public bool Equals(Join_2<P1,P2> that)
        {
            return p1Equality.Equals(this.p1, that.p1) && p2Equality.Equals(this.p2, that.p2);
        }

        /// <summary>
        /// Lexicographic order: p1 decides and p2 only breaks ties. For example (1,9) sorts before
        /// (2,0), and (1,3) before (1,5).
        /// </summary>
        public int CompareTo(Join_2<P1,P2> other)
        {
            int tmpVar;
            tmpVar = p1Comp.Compare(this.p1, other.p1);
            if( tmpVar == 0)
            { return p2Comp.Compare(this.p2, other.p2);}
            else
            {return tmpVar;}
        }

        /// <summary>
        /// Routes to Equals, so == on pairs compares the field values through the equality
        /// comparers.
        /// </summary>
        public static bool operator == (Join_2<P1,P2> lhs, Join_2<P1,P2> rhs) {
            return lhs.Equals(rhs);
        }

        public static bool operator != (Join_2<P1,P2> lhs, Join_2<P1,P2> rhs) {
            return !(lhs.Equals(rhs));
        }

        /// <summary>
        /// Mixes the two field hashes; the product may overflow and wrap under C#'s default
        /// unchecked arithmetic. Because only p1's hash is scaled, (a,b) and (b,a) usually hash
        /// differently.
        /// </summary>
        public override int GetHashCode()
        {
            return p1Equality.GetHashCode(p1)*392131 + p2Equality.GetHashCode(p2);
        }



        // construct a group join over two columns, compiling into bit packed columns if possible.
        public static InMemoryColumn<Join_2<P1, P2>> test1(InMemoryColumnBase p_col1, InMemoryColumnBase p_col2, out string errors, out string debugText) {
            // Both out strings start empty, and nothing below assigns them again.
            errors = "";
            debugText = "";

            // The casts throw InvalidCastException if a column is not an InMemoryColumn of the
            // matching element type.
            InMemoryColumn<P1> col1 = (InMemoryColumn<P1>)p_col1;
            InMemoryColumn<P2> col2 = (InMemoryColumn<P2>)p_col2;

            // Columns of different length cannot be paired row by row, so the method returns null
            // and the caller has to check for it.
            if (col1.getRowCount() != col2.getRowCount()) {
                return null;
            }

            if (InMemoryDatabase.JOIN_COLUMN_CONSTRUCTION) {
                ConLogger.WriteLine("Constructing column with " + p_col1.getColumnName() + "," + p_col2.getColumnName());
            }

            // returnColumn is filled by one of the two paths below, then named and flagged after
            // the branch.
            InMemoryColumn<Join_2<P1,P2>> returnColumn = new InMemoryColumn<Join_2<P1,P2>>();

            // temp_Join_2 is scratch space: its fields are overwritten before each store, and
            // because Join_2 is a struct every stored copy is independent of it.
            Join_2<P1,P2> temp_Join_2 = new Join_2<P1,P2>();

            returnColumn.setDataType(temp_Join_2.GetType().ToString());

            // Code valCount itself marks a row with no value; every pass below compares each row's
            // code with it.
            int valCount1 = col1.getValueCount();
            int valCount2 = col2.getValueCount();

            // xref maps a code to its value; the small path also indexes it with the no-value code
            // valCount, so each xref must hold at least valCount+1 entries.
            P1[] xref1 = col1.xref;
            P2[] xref2 = col2.xref;

            // All twelve compiled arrays are fetched up front; per row only the one matching the
            // column's width and packing is read.
            byte[] compiledBytes1 = col1.getCompiledValuedArraybyte();
            byte[] compiledBytes2 = col2.getCompiledValuedArraybyte();
            ushort[] compiledShort1 = col1.getCompiledValuedArrayushort();
            ushort[] compiledShort2 = col2.getCompiledValuedArrayushort();
            int[] compiledInt1 = col1.getCompiledValuedArrayint();
            int[] compiledInt2 = col2.getCompiledValuedArrayint();

            byten compiledBytesN1 = col1.getCompiledValuedArraybyten();
            byten compiledBytesN2 = col2.getCompiledValuedArraybyten();
            ushortn compiledShortN1 = col1.getCompiledValuedArrayushortn();
            ushortn compiledShortN2 = col2.getCompiledValuedArrayushortn();
            intn compiledIntN1 = col1.getCompiledValuedArrayintn();
            intn compiledIntN2 = col2.getCompiledValuedArrayintn();

            bool isBitPacked1 = col1.isBitPacked();
            bool isBitPacked2 = col2.isBitPacked();

            // Both columns have this row count, as checked above.
            int rowCount = col1.getRowCount();

            int j1code = 0,j2code = 0;


            // Every parallel pass splits its range into this many contiguous chunks, one per
            // Parallel.For iteration.
            int parallel_chunks = 32; // 32

            // Computed in long so the product cannot overflow int. Every real key
            // j1*(1+valCount2)+j2 with j1<valCount1 and j2<valCount2 is below it, so it also
            // serves as a key larger than any real one. Example: valCount1=3 and valCount2=4 give
            // 20, while the largest real key is 2*5+3=13.
            long groupCardinality = 1+valCount1;
            groupCardinality *= 1+valCount2;
            // The fast path runs only for more than 500,000 rows and only when
            // CombinedColumnConstructor.disableFastConstruction is false; otherwise rows are added
            // one at a time.
            if (col1.getRowCount() > 500000 && !CombinedColumnConstructor.disableFastConstruction){

                // Either distinct-key strategy sets these three, and the shared lookup stage after
                // the branch reads them.
                int uniqueValues = 0;
                DictionarySlim.DictionaryInt<long> lookupDict = null;
                Join_2<P1,P2>[] outputXref = null;


                // The bitmap is chosen only when the key space is below JOIN_BITMAP_CUTOFF and has
                // fewer 64-key blocks than there are rows. Example: 1,000,000 rows and
                // groupCardinality 20,000,000 give 312,500 blocks, under 1,000,000, so the bitmap
                // is used if the cutoff allows.
                if (groupCardinality < InMemoryDatabase.JOIN_BITMAP_CUTOFF && groupCardinality/64 < rowCount){

                    Timer t1 = new Timer("Bitmap");
                    t1.start();

                    // One bit per possible key, 32 keys per int; the two extra words cover the
                    // remainder of groupCardinality/32.
                    int[] uniqueValueBitmap = new int[2+(groupCardinality/32)];

                    long j;
                    // radix1 is the multiplier of the first code; 1+valCount2 leaves room for
                    // every second code 0..valCount2, so distinct pairs never pack to the same
                    // key.
                    long radix1 = 1+valCount2;
                    System.Threading.Tasks.Parallel.For(0L, parallel_chunks, ParallelHelper.getParallelOptions(), k =>
                    {
                        // k is long, so rowCount*k is computed in long and cannot overflow.
                        // Example: rowCount=1,000,000 and k=1 cover rows 31,250 to 62,499; k=31
                        // ends at rowCount, so the chunks cover every row exactly once.
                        int kstart = (int)(rowCount*k/parallel_chunks);
                        int kend = (int)(rowCount*(k+1)/parallel_chunks);
                        if (k == parallel_chunks) {
                            kend = rowCount;
                        }

                        int j1 = 0;
                        int j2 = 0;

                        long g1 = 0;
                        SpinWait sw = new SpinWait();
                        int oldB;
                        int newB;

                        for (int r = kstart; r < kend; r++) {
                            // Width rule: fewer than 255 values read bytes, fewer than 65535 read
                            // ushorts, otherwise ints, using the bit-packed variant when the
                            // column is packed.
                            if (valCount1 < 255) {
                                j1 = isBitPacked1 ? compiledBytesN1[r] : compiledBytes1[r];
                            } else if (valCount1 < 65535) {
                                j1 = isBitPacked1 ? compiledShortN1[r] : compiledShort1[r];
                            } else {
                                j1 = isBitPacked1 ? compiledIntN1[r] : compiledInt1[r];
                            }

                            if (valCount2 < 255) {
                                j2 = isBitPacked2 ? compiledBytesN2[r] : compiledBytes2[r];
                            } else if (valCount2 < 65535) {
                                j2 = isBitPacked2 ? compiledShortN2[r] : compiledShort2[r];
                            } else {
                                j2 = isBitPacked2 ? compiledIntN2[r] : compiledInt2[r];
                            }

                            // Rows where either code is the no-value marker set no bit; the lookup
                            // stage later gives them code uniqueValues.
                            if (j1 != valCount1 && j2 != valCount2) {

                                // Example: radix1=5, j1=2 and j2=3 give g1=13, which is bit 13 of
                                // word 0; g1=37 would be bit 5 of word 1.
                                g1 = j1 * radix1 + j2;
                                oldB = uniqueValueBitmap[g1>>5];
                                newB = oldB | (1<<((int)g1 & 0x1F));
                                // Several chunks can set bits in the same int at once, so the OR
                                // is published with CompareExchange; if another thread changed the
                                // word first, the loop rereads it and retries, so neither thread's
                                // bit is lost.
                                if (Interlocked.CompareExchange(
                                                        ref uniqueValueBitmap[g1>>5],
                                                        newB,
                                                        oldB
                                                ) != oldB) {
                                    do {
                                        // SpinWait backs off between retries while the word is
                                        // contended.
                                        sw.SpinOnce();
                                        oldB = uniqueValueBitmap[g1>>5];
                                        newB = oldB | (1<<((int)g1 & 0x1F));
                                    } while (Interlocked.CompareExchange(
                                                ref uniqueValueBitmap[g1>>5],
                                                newB,
                                                oldB
                                        ) != oldB);

                                }

                            }

                        }

                    }
                    );

                    t1.stop();
                    t1.displayTimings();


                    Timer t2 = new Timer("Bit Counter");
                    t2.start();

                    // The number of set bits is the number of distinct pairs without a missing
                    // value, which sizes the dictionary and outputXref.
                    uniqueValues = BitCounter.CountBitsParallel(uniqueValueBitmap);

                    t2.stop();
                    t2.displayTimings();


                    // now get xref

                    Timer t3 = new Timer("xref");
                    t3.start();


                    lookupDict   = new DictionarySlim.DictionaryInt<long>(uniqueValues);
                    // The extra slot at index uniqueValues stands for the no-value code given to
                    // null rows; it keeps the default Join_2.
                    outputXref = new Join_2<P1, P2>[uniqueValues + 1];

                    // powers[i] is the mask for bit i, used to test each bit of a word in turn.
                    int[] powers = new int[32];
                    for (int i = 0; i < 32; i++) {
                        powers[i] = 1 << i;
                    }

                    int i1;
                    int uValue;
                    uint outputCount = 0;
                    int pointerOutput = 0;

                    // Words are scanned in order and bits from low to high, so keys are visited in
                    // ascending order and outputXref ends up ordered by first code, then by second
                    // code.
                    for (int i = 0; i < uniqueValueBitmap.Length; i++) {
                        // Zero words are skipped without testing their 32 bits.
                        if (uniqueValueBitmap[i] != 0) {
                            uValue = uniqueValueBitmap[i];

                            // j is the key of bit 0 of word i; it advances together with i1, so it
                            // always equals i*32+i1.
                            j = ((long)i) * 32;
                            i1 = 0;
                            while (i1 < 32) {

                                if ((uValue & powers[i1]) != 0) {

                                    // Decoding inverts the packing: with radix1=5 and key 13,
                                    // j1code=13/5=2 and j2code=13-10=3.
                                    j1code = (int)(j/radix1);
                                    j2code = (int)(j - j1code*radix1);

                                    temp_Join_2.p1 = xref1[j1code];
                                    temp_Join_2.p2 = xref2[j2code];
                                    outputXref[pointerOutput] = temp_Join_2;

                                    bool exists;
                                    // The lookup stage takes lookupDict[key] as the row's output
                                    // code, so the value kept for key j must be its index in
                                    // outputXref; the check below throws if the dictionary gives
                                    // any other number.
                                    outputCount = (uint) lookupDict.GetOrAddValueRef(j, out exists);


                                    if (pointerOutput != outputCount) {
                                        throw new Exception("outputCount Different");
                                    }


                                    // Once every set bit is visited, pointerOutput equals
                                    // uniqueValues.
                                    pointerOutput++;

                                }

                                i1++;
                                j++;
                            }

                        }

                    }

                    t3.stop();
                    t3.displayTimings();
                } else {

                    Timer t1 = new Timer("Array Setup");
                    t1.start();


                    // One long per row, holding its packed key or groupCardinality for a row
                    // without a value.
                    long[] workLong = new long[rowCount];

                    // Used when the key space is too big for the bitmap; the cost is one sort of
                    // rowCount longs instead.
                    long radix1 = 1+valCount2;
                    System.Threading.Tasks.Parallel.For(0L, parallel_chunks, ParallelHelper.getParallelOptions(), k =>
                    {
                        int kstart = (int)(rowCount*k/parallel_chunks);
                        int kend = (int)(rowCount*(k+1)/parallel_chunks);
                        if (k == parallel_chunks) {
                            kend = rowCount;
                        }

                        int j1 = 0, j2 = 0;

                        for (int r = kstart; r < kend; r++) {
                            if (valCount1 < 255) {
                                j1 = isBitPacked1 ? compiledBytesN1[r] : compiledBytes1[r];
                            } else if (valCount1 < 65535) {
                                j1 = isBitPacked1 ? compiledShortN1[r] : compiledShort1[r];
                            } else {
                                j1 = isBitPacked1 ? compiledIntN1[r] : compiledInt1[r];
                            }

                            if (valCount2 < 255) {
                                j2 = isBitPacked2 ? compiledBytesN2[r] : compiledBytes2[r];
                            } else if (valCount2 < 65535) {
                                j2 = isBitPacked2 ? compiledShortN2[r] : compiledShort2[r];
                            } else {
                                j2 = isBitPacked2 ? compiledIntN2[r] : compiledInt2[r];
                            }


                            // groupCardinality is above every real key, so these rows sort to the
                            // end; the scan below may list it last, but uniqueValues is reduced so
                            // later loops never reach that entry.
                            if (j1 == valCount1 || j2 == valCount2) {
                                workLong[r] = groupCardinality;
                            } else {
                                workLong[r] = radix1 * j1 + j2;
                            }

                        }

                    }
                    );

                    t1.stop();
                    t1.displayTimings();


                    Timer t2 = new Timer("Sort");
                    t2.start();

                    // After the ascending sort, equal keys sit next to each other, so distinct
                    // keys come out of one linear scan, in ascending order as in the bitmap path.
                    sort.PQuickSort.QuicksortParallel<long>(workLong);

                    t2.stop();
                    t2.displayTimings();


                    // workLong[0] is read without a length check, so this path needs at least one
                    // row, which the 500,000-row threshold provides.
                    long lastGroup = workLong[0];
                    long nextGroup = 0;
                    List<long> distinctlondInts = new List<long>();

                    // If the smallest key is already groupCardinality, every row lacks a value and
                    // no distinct key exists.
                    if (lastGroup != groupCardinality) {
                        uniqueValues = 1;
                        distinctlondInts.Add(lastGroup);
                    } else {
                        uniqueValues = 0;
                    }

                    // Each change between neighbours starts a new group, and distinctlondInts gets
                    // each key once. Example: sorted 3,3,7,20,20 with groupCardinality 20 yields
                    // list 3,7,20 and count 3, reduced to 2 below.
                    for (int r = 1; r < rowCount; r++) {
                        nextGroup = workLong[r];
                        if (lastGroup != nextGroup) {
                            // new group.
                            uniqueValues++;
                            distinctlondInts.Add(nextGroup);

                        }

                        lastGroup = nextGroup;
                    }

                    // the excluded group sorts last, so drop it from the count.
                    if (lastGroup == groupCardinality && uniqueValues > 0) {
                        uniqueValues--;
                    }

                    // calculate the xref

                    Timer t3 = new Timer("xref");
                    t3.start();


                    lookupDict   = new DictionarySlim.DictionaryInt<long>(uniqueValues);
                    // As in the bitmap path, slot uniqueValues is reserved for the no-value code.
                    outputXref = new Join_2<P1, P2>[uniqueValues + 1];

                    // The two actions write different structures, outputXref in one and lookupDict
                    // in the other, and both only read distinctlondInts, so they run concurrently.
                    Parallel.Invoke(

                        () => {
                            System.Threading.Tasks.Parallel.For(0L, parallel_chunks, ParallelHelper.getParallelOptions(), k =>
                            {
                                // These chunks split the distinct keys rather than rows; each
                                // chunk writes only its own outputXref slots, so no locking is
                                // needed.
                                int kstart = (int)(uniqueValues*k/parallel_chunks);
                                int kend = (int)(uniqueValues*(k+1)/parallel_chunks);

                                long radix = 1+valCount2;

                                // Each chunk has its own scratch pair; a shared one could be
                                // overwritten by another thread between assignment and store.
                                Join_2<P1,P2> tempJoin_2 = new Join_2<P1,P2>();


                                if (k == parallel_chunks) {
                                    kend = uniqueValues;
                                }

                                int j1;
                                int j2;


                                for (int r = kstart; r < kend; r++) {
                                    long g1 = distinctlondInts[r];


                                    // Same decoding as the bitmap path: key 13 with radix 5 gives
                                    // j1=2 and j2=3.
                                    j1 = (int)(g1/radix);
                                    j2 = (int)(g1 - j1*radix);

                                    tempJoin_2.p1 = xref1[j1];
                                    tempJoin_2.p2 = xref2[j2];
                                    outputXref[r] = tempJoin_2;

                                }
                            }
                            );
                        },
                        () => {
                            // add into lookup dictionary

                            for (int n = 0; n < uniqueValues; n++) {

                                // outputXref slot n holds the pair for distinctlondInts[n], and
                                // the lookup stage uses lookupDict[key] as that index, so the
                                // value kept for the n-th added key must be n; the loop adds keys
                                // in list order from a single thread.
                                lookupDict.GetOrAddValueRef(distinctlondInts[n], out bool exists);
                            }
                        }
                    );


                    t3.stop();
                    t3.displayTimings();
                }


                // bug fix. this can occur when there are null values in the input (dist.getValueCount).
                if (lookupDict.Count != uniqueValues) {
                    // A key count different from uniqueValues would leave the dense codes
                    // 0..uniqueValues-1 out of line with outputXref, so construction stops with an
                    // exception.
                    throw new Exception("Combined Column, uniqueness miscount exception");
                }


                Timer t4 = new Timer("Lookup");
                t4.start();

                // One code per row plus a trailing slot at index rowCount.
                int[] outputInt = new int[rowCount+1];


                System.Threading.Tasks.Parallel.For(0L, parallel_chunks, ParallelHelper.getParallelOptions(), k =>
                {
                    int kstart = (int)(rowCount*k/parallel_chunks);
                    int kend = (int)(rowCount*(k+1)/parallel_chunks);
                    if (k == parallel_chunks) {
                        kend = rowCount;
                    }

                    int j1 = 0;
                    int j2 = 0;
                    long g1 = 0;
                    // The same radix as when the keys were built; any other multiplier would form
                    // keys that are missing from lookupDict.
                    long radix1 = 1+valCount2;

                    for (int r = kstart; r < kend; r++) {

                        if (valCount1 < 255) {
                            j1 = isBitPacked1 ? compiledBytesN1[r] : compiledBytes1[r];
                        } else if (valCount1 < 65535) {
                            j1 = isBitPacked1 ? compiledShortN1[r] : compiledShort1[r];
                        } else {
                            j1 = isBitPacked1 ? compiledIntN1[r] : compiledInt1[r];
                        }

                        if (valCount2 < 255) {
                            j2 = isBitPacked2 ? compiledBytesN2[r] : compiledBytes2[r];
                        } else if (valCount2 < 65535) {
                            j2 = isBitPacked2 ? compiledShortN2[r] : compiledShort2[r];
                        } else {
                            j2 = isBitPacked2 ? compiledIntN2[r] : compiledInt2[r];
                        }


                        // Null rows get code uniqueValues, one past the last real code, matching
                        // the spare outputXref slot.
                        if (j1 == valCount1 || j2 == valCount2) {
                            outputInt[r] = uniqueValues;
                        } else {
                            g1 = radix1*j1 + j2;
                            // Both paths enter every non-null key into lookupDict, so this indexer
                            // finds it. Example: with distinct keys 3, 7 and 13, a row with key 7
                            // gets code 1.
                            outputInt[r] = lookupDict[g1];
                        }
                    }
                }
                );

                // The trailing slot gets the same code as null rows.
                outputInt[rowCount] = uniqueValues; //  "NOT A VALUE";


                // Xref, counts and codes are all set before setCompiled, setSorted and postCompile
                // run on the column.
                returnColumn.setXref(outputXref);
                returnColumn.setRowCount(rowCount);
                returnColumn.setValueCount(uniqueValues);
                returnColumn.setCompiledValues(outputInt);

                returnColumn.setCompiled();
                returnColumn.setSorted();
                returnColumn.postCompile();

                t4.stop();
                t4.displayTimings();

            } else {
                // Small path: each row's pair is built from the two xrefs and added with a flag
                // that is true when either code is the no-value marker; compileParallel then
                // assigns the codes.
                for (int r = 0; r < rowCount; r++) {
                    if (valCount1 < 255) {
                        j1code = isBitPacked1 ? compiledBytesN1[r] : compiledBytes1[r];
                    } else if (valCount1 < 65535) {
                        j1code = isBitPacked1 ? compiledShortN1[r] : compiledShort1[r];
                    } else {
                        j1code = isBitPacked1 ? compiledIntN1[r] : compiledInt1[r];
                    }

                    if (valCount2 < 255) {
                        j2code = isBitPacked2 ? compiledBytesN2[r] : compiledBytes2[r];
                    } else if (valCount2 < 65535) {
                        j2code = isBitPacked2 ? compiledShortN2[r] : compiledShort2[r];
                    } else {
                        j2code = isBitPacked2 ? compiledIntN2[r] : compiledInt2[r];
                    }

                    temp_Join_2.p1 = xref1[j1code];
                    temp_Join_2.p2 = xref2[j2code];

                    returnColumn.Add(temp_Join_2, (j1code == valCount1 | j2code == valCount2));
                }

                returnColumn.compileParallel();
            }


            // The name joins both column names with "||", for example "a||b", under the first
            // column's table.
            returnColumn.setName(col1.getTableName(), col1.getColumnName() + "||" + col2.getColumnName());
            // The result is hidden and flagged as a combined column before it is returned.
            returnColumn.setHidden(true);

            returnColumn.combinedColumn = true;

            return returnColumn;

        }



        // construct a group join over two columns, compiling into bit packed columns if possible.
        public static InMemoryColumn<Join_2<P1, P2>> constructColumn(InMemoryColumnBase p_col1, InMemoryColumnBase p_col2) {


            // Follows the same steps as test1 without the out strings; a column of another element
            // type makes the cast throw InvalidCastException.
            InMemoryColumn<P1> col1 = (InMemoryColumn<P1>)p_col1;
            InMemoryColumn<P2> col2 = (InMemoryColumn<P2>)p_col2;

            // Unequal row counts return null, so callers must test the result.
            if (col1.getRowCount() != col2.getRowCount()) {
                return null;
            }

            if (InMemoryDatabase.JOIN_COLUMN_CONSTRUCTION) {
                ConLogger.WriteLine("Constructing column with " + p_col1.getColumnName() + "," + p_col2.getColumnName());
            }

            InMemoryColumn<Join_2<P1,P2>> returnColumn = new InMemoryColumn<Join_2<P1,P2>>();

            Join_2<P1,P2> temp_Join_2 = new Join_2<P1,P2>();

            returnColumn.setDataType(temp_Join_2.GetType().ToString());

            // valCount is both the number of distinct values and the code that marks a missing
            // value in the compiled arrays.
            int valCount1 = col1.getValueCount();
            int valCount2 = col2.getValueCount();

            P1[] xref1 = col1.xref;
            P2[] xref2 = col2.xref;

            byte[] compiledBytes1 = col1.getCompiledValuedArraybyte();
            byte[] compiledBytes2 = col2.getCompiledValuedArraybyte();
            ushort[] compiledShort1 = col1.getCompiledValuedArrayushort();
            ushort[] compiledShort2 = col2.getCompiledValuedArrayushort();
            int[] compiledInt1 = col1.getCompiledValuedArrayint();
            int[] compiledInt2 = col2.getCompiledValuedArrayint();

            byten compiledBytesN1 = col1.getCompiledValuedArraybyten();
            byten compiledBytesN2 = col2.getCompiledValuedArraybyten();
            ushortn compiledShortN1 = col1.getCompiledValuedArrayushortn();
            ushortn compiledShortN2 = col2.getCompiledValuedArrayushortn();
            intn compiledIntN1 = col1.getCompiledValuedArrayintn();
            intn compiledIntN2 = col2.getCompiledValuedArrayintn();

            bool isBitPacked1 = col1.isBitPacked();
            bool isBitPacked2 = col2.isBitPacked();

            int rowCount = col1.getRowCount();

            int j1code = 0,j2code = 0;


            int parallel_chunks = 32; // 32

            // (1+valCount1)*(1+valCount2) in long; it is above every real key and marks null rows
            // in the sort path.
            long groupCardinality = 1+valCount1;
            groupCardinality *= 1+valCount2;
            // Only inputs over 500,000 rows with fast construction enabled take the parallel path.
            if (col1.getRowCount() > 500000 && !CombinedColumnConstructor.disableFastConstruction){

                int uniqueValues = 0;
                DictionarySlim.DictionaryInt<long> lookupDict = null;
                Join_2<P1,P2>[] outputXref = null;


                // Bitmap when the key space is under JOIN_BITMAP_CUTOFF and groupCardinality/64 is
                // below the row count; otherwise sort every row's key.
                if (groupCardinality < InMemoryDatabase.JOIN_BITMAP_CUTOFF && groupCardinality/64 < rowCount){

                    Timer t1 = new Timer("Bitmap");
                    t1.start();

                    // 32 keys per int; key g is bit g&31 of word g>>5.
                    int[] uniqueValueBitmap = new int[2+(groupCardinality/32)];

                    long j;
                    long radix1 = 1+valCount2;
                    System.Threading.Tasks.Parallel.For(0L, parallel_chunks, ParallelHelper.getParallelOptions(), k =>
                    {
                        // Chunk k covers rows rowCount*k/32 up to rowCount*(k+1)/32, and chunk 31
                        // ends at rowCount.
                        int kstart = (int)(rowCount*k/parallel_chunks);
                        int kend = (int)(rowCount*(k+1)/parallel_chunks);
                        if (k == parallel_chunks) {
                            kend = rowCount;
                        }

                        int j1 = 0;
                        int j2 = 0;

                        long g1 = 0;
                        SpinWait sw = new SpinWait();
                        int oldB;
                        int newB;

                        for (int r = kstart; r < kend; r++) {
                            if (valCount1 < 255) {
                                j1 = isBitPacked1 ? compiledBytesN1[r] : compiledBytes1[r];
                            } else if (valCount1 < 65535) {
                                j1 = isBitPacked1 ? compiledShortN1[r] : compiledShort1[r];
                            } else {
                                j1 = isBitPacked1 ? compiledIntN1[r] : compiledInt1[r];
                            }

                            if (valCount2 < 255) {
                                j2 = isBitPacked2 ? compiledBytesN2[r] : compiledBytes2[r];
                            } else if (valCount2 < 65535) {
                                j2 = isBitPacked2 ? compiledShortN2[r] : compiledShort2[r];
                            } else {
                                j2 = isBitPacked2 ? compiledIntN2[r] : compiledInt2[r];
                            }

                            // Pairs with a missing side are left out of the bitmap and get the
                            // no-value code later.
                            if (j1 != valCount1 && j2 != valCount2) {

                                g1 = j1 * radix1 + j2;
                                oldB = uniqueValueBitmap[g1>>5];
                                newB = oldB | (1<<((int)g1 & 0x1F));
                                // The CompareExchange retry keeps concurrent ORs into one word
                                // from losing each other's bits.
                                if (Interlocked.CompareExchange(
                                                        ref uniqueValueBitmap[g1>>5],
                                                        newB,
                                                        oldB
                                                ) != oldB) {
                                    do {
                                        sw.SpinOnce();
                                        oldB = uniqueValueBitmap[g1>>5];
                                        newB = oldB | (1<<((int)g1 & 0x1F));
                                    } while (Interlocked.CompareExchange(
                                                ref uniqueValueBitmap[g1>>5],
                                                newB,
                                                oldB
                                        ) != oldB);

                                }

                            }

                        }

                    }
                    );

                    t1.stop();
                    t1.displayTimings();


                    Timer t2 = new Timer("Bit Counter");
                    t2.start();

                    // Set-bit count equals the number of distinct non-null pairs.
                    uniqueValues = BitCounter.CountBitsParallel(uniqueValueBitmap);

                    t2.stop();
                    t2.displayTimings();


                    // now get xref

                    Timer t3 = new Timer("xref");
                    t3.start();


                    lookupDict   = new DictionarySlim.DictionaryInt<long>(uniqueValues);
                    outputXref = new Join_2<P1, P2>[uniqueValues + 1];

                    int[] powers = new int[32];
                    for (int i = 0; i < 32; i++) {
                        powers[i] = 1 << i;
                    }

                    int i1;
                    int uValue;
                    uint outputCount = 0;
                    int pointerOutput = 0;

                    // An ascending scan of words and bits gives ascending keys, so outputXref
                    // index and dictionary value grow together.
                    for (int i = 0; i < uniqueValueBitmap.Length; i++) {
                        if (uniqueValueBitmap[i] != 0) {
                            uValue = uniqueValueBitmap[i];

                            j = ((long)i) * 32;
                            i1 = 0;
                            while (i1 < 32) {

                                if ((uValue & powers[i1]) != 0) {

                                    j1code = (int)(j/radix1);
                                    j2code = (int)(j - j1code*radix1);

                                    temp_Join_2.p1 = xref1[j1code];
                                    temp_Join_2.p2 = xref2[j2code];
                                    outputXref[pointerOutput] = temp_Join_2;

                                    bool exists;
                                    // The value the dictionary gives key j must equal
                                    // pointerOutput, because the lookup stage uses it as the
                                    // output code.
                                    outputCount = (uint) lookupDict.GetOrAddValueRef(j, out exists);


                                    if (pointerOutput != outputCount) {
                                        throw new Exception("outputCount Different");
                                    }


                                    pointerOutput++;

                                }

                                i1++;
                                j++;
                            }

                        }

                    }

                    t3.stop();
                    t3.displayTimings();
                } else {

                    Timer t1 = new Timer("Array Setup");
                    t1.start();


                    // Holds every row's packed key for sorting; 8 bytes per row.
                    long[] workLong = new long[rowCount];

                    long radix1 = 1+valCount2;
                    System.Threading.Tasks.Parallel.For(0L, parallel_chunks, ParallelHelper.getParallelOptions(), k =>
                    {
                        int kstart = (int)(rowCount*k/parallel_chunks);
                        int kend = (int)(rowCount*(k+1)/parallel_chunks);
                        if (k == parallel_chunks) {
                            kend = rowCount;
                        }

                        int j1 = 0, j2 = 0;

                        for (int r = kstart; r < kend; r++) {
                            if (valCount1 < 255) {
                                j1 = isBitPacked1 ? compiledBytesN1[r] : compiledBytes1[r];
                            } else if (valCount1 < 65535) {
                                j1 = isBitPacked1 ? compiledShortN1[r] : compiledShort1[r];
                            } else {
                                j1 = isBitPacked1 ? compiledIntN1[r] : compiledInt1[r];
                            }

                            if (valCount2 < 255) {
                                j2 = isBitPacked2 ? compiledBytesN2[r] : compiledBytes2[r];
                            } else if (valCount2 < 65535) {
                                j2 = isBitPacked2 ? compiledShortN2[r] : compiledShort2[r];
                            } else {
                                j2 = isBitPacked2 ? compiledIntN2[r] : compiledInt2[r];
                            }


                            // Null rows take groupCardinality so they sort after every real key.
                            if (j1 == valCount1 || j2 == valCount2) {
                                workLong[r] = groupCardinality;
                            } else {
                                workLong[r] = radix1 * j1 + j2;
                            }

                        }

                    }
                    );

                    t1.stop();
                    t1.displayTimings();


                    Timer t2 = new Timer("Sort");
                    t2.start();

                    // Sorting in place groups equal keys for the scan below.
                    sort.PQuickSort.QuicksortParallel<long>(workLong);

                    t2.stop();
                    t2.displayTimings();


                    // Needs at least one row; the threshold above guarantees it.
                    long lastGroup = workLong[0];
                    long nextGroup = 0;
                    List<long> distinctlondInts = new List<long>();

                    if (lastGroup != groupCardinality) {
                        uniqueValues = 1;
                        distinctlondInts.Add(lastGroup);
                    } else {
                        uniqueValues = 0;
                    }

                    for (int r = 1; r < rowCount; r++) {
                        nextGroup = workLong[r];
                        if (lastGroup != nextGroup) {
                            // new group.
                            uniqueValues++;
                            // Keys are added in ascending order, each once.
                            distinctlondInts.Add(nextGroup);

                        }

                        lastGroup = nextGroup;
                    }

                    // the excluded group sorts last, so drop it from the count.
                    if (lastGroup == groupCardinality && uniqueValues > 0) {
                        uniqueValues--;
                    }

                    // calculate the xref

                    Timer t3 = new Timer("xref");
                    t3.start();


                    lookupDict   = new DictionarySlim.DictionaryInt<long>(uniqueValues);
                    outputXref = new Join_2<P1, P2>[uniqueValues + 1];

                    // outputXref and lookupDict are filled concurrently from the read-only
                    // distinctlondInts list.
                    Parallel.Invoke(

                        () => {
                            System.Threading.Tasks.Parallel.For(0L, parallel_chunks, ParallelHelper.getParallelOptions(), k =>
                            {
                                // Splits the distinct keys into 32 chunks; each chunk writes
                                // disjoint outputXref slots.
                                int kstart = (int)(uniqueValues*k/parallel_chunks);
                                int kend = (int)(uniqueValues*(k+1)/parallel_chunks);

                                long radix = 1+valCount2;

                                // Per-chunk scratch pair, so threads never share one.
                                Join_2<P1,P2> tempJoin_2 = new Join_2<P1,P2>();


                                if (k == parallel_chunks) {
                                    kend = uniqueValues;
                                }

                                int j1;
                                int j2;


                                for (int r = kstart; r < kend; r++) {
                                    long g1 = distinctlondInts[r];


                                    j1 = (int)(g1/radix);
                                    j2 = (int)(g1 - j1*radix);

                                    tempJoin_2.p1 = xref1[j1];
                                    tempJoin_2.p2 = xref2[j2];
                                    outputXref[r] = tempJoin_2;

                                }
                            }
                            );
                        },
                        () => {
                            // add into lookup dictionary

                            for (int n = 0; n < uniqueValues; n++) {

                                // The n-th key added must receive value n, its index in
                                // outputXref.
                                lookupDict.GetOrAddValueRef(distinctlondInts[n], out bool exists);
                            }
                        }
                    );


                    t3.stop();
                    t3.displayTimings();
                }


                // bug fix. this can occur when there are null values in the input (dist.getValueCount).
                if (lookupDict.Count != uniqueValues) {
                    // Stops construction when dictionary size and distinct count disagree.
                    throw new Exception("Combined Column, uniqueness miscount exception");
                }


                Timer t4 = new Timer("Lookup");
                t4.start();

                // rowCount+1 codes: one per row and a trailing no-value code.
                int[] outputInt = new int[rowCount+1];


                System.Threading.Tasks.Parallel.For(0L, parallel_chunks, ParallelHelper.getParallelOptions(), k =>
                {
                    int kstart = (int)(rowCount*k/parallel_chunks);
                    int kend = (int)(rowCount*(k+1)/parallel_chunks);
                    if (k == parallel_chunks) {
                        kend = rowCount;
                    }

                    int j1 = 0;
                    int j2 = 0;
                    long g1 = 0;
                    long radix1 = 1+valCount2;

                    for (int r = kstart; r < kend; r++) {

                        if (valCount1 < 255) {
                            j1 = isBitPacked1 ? compiledBytesN1[r] : compiledBytes1[r];
                        } else if (valCount1 < 65535) {
                            j1 = isBitPacked1 ? compiledShortN1[r] : compiledShort1[r];
                        } else {
                            j1 = isBitPacked1 ? compiledIntN1[r] : compiledInt1[r];
                        }

                        if (valCount2 < 255) {
                            j2 = isBitPacked2 ? compiledBytesN2[r] : compiledBytes2[r];
                        } else if (valCount2 < 65535) {
                            j2 = isBitPacked2 ? compiledShortN2[r] : compiledShort2[r];
                        } else {
                            j2 = isBitPacked2 ? compiledIntN2[r] : compiledInt2[r];
                        }


                        if (j1 == valCount1 || j2 == valCount2) {
                            // No-value rows get uniqueValues, which indexes the spare xref slot.
                            outputInt[r] = uniqueValues;
                        } else {
                            g1 = radix1*j1 + j2;
                            // Maps the row's packed key to its dense code; for keys 3, 7, 13 the
                            // key 13 gives code 2.
                            outputInt[r] = lookupDict[g1];
                        }
                    }
                }
                );

                // The trailing slot repeats the no-value code.
                outputInt[rowCount] = uniqueValues; //  "NOT A VALUE";


                returnColumn.setXref(outputXref);
                returnColumn.setRowCount(rowCount);
                returnColumn.setValueCount(uniqueValues);
                returnColumn.setCompiledValues(outputInt);

                returnColumn.setCompiled();
                returnColumn.setSorted();
                returnColumn.postCompile();

                t4.stop();
                t4.displayTimings();

            } else {
                // Row-by-row path for small inputs or when fast construction is disabled.
                for (int r = 0; r < rowCount; r++) {
                    if (valCount1 < 255) {
                        j1code = isBitPacked1 ? compiledBytesN1[r] : compiledBytes1[r];
                    } else if (valCount1 < 65535) {
                        j1code = isBitPacked1 ? compiledShortN1[r] : compiledShort1[r];
                    } else {
                        j1code = isBitPacked1 ? compiledIntN1[r] : compiledInt1[r];
                    }

                    if (valCount2 < 255) {
                        j2code = isBitPacked2 ? compiledBytesN2[r] : compiledBytes2[r];
                    } else if (valCount2 < 65535) {
                        j2code = isBitPacked2 ? compiledShortN2[r] : compiledShort2[r];
                    } else {
                        j2code = isBitPacked2 ? compiledIntN2[r] : compiledInt2[r];
                    }

                    temp_Join_2.p1 = xref1[j1code];
                    temp_Join_2.p2 = xref2[j2code];

                    // The flag is true when either side's code is the no-value marker.
                    returnColumn.Add(temp_Join_2, (j1code == valCount1 || j2code == valCount2));
                }

                returnColumn.compileParallel();
            }


            // Named "col1||col2" in the first column's table, hidden and flagged as combined.
            returnColumn.setName(col1.getTableName(), col1.getColumnName() + "||" + col2.getColumnName());
            returnColumn.setHidden(true);
            returnColumn.combinedColumn = true;

            return returnColumn;

        }

        /// <summary>
        /// Builds the C# type name from the runtime names, for example
        /// "Join_2&lt;System.Int32,System.String&gt;" for int and string.
        /// </summary>
        public static string getDataTypeCS()
        {
            return "Join_2<" + typeof(P1).ToString()  + "," + typeof(P2).ToString() + ">";

        }


        /// <summary>
        /// Adds the two fields' lengths as Util.getStringLength reports them.
        /// </summary>
        public int getStringLength()
        {
            return (Util.getStringLength<P1>(p1) + Util.getStringLength<P2>(p2));

        }

        /// <summary>
        /// Adds the two element sizes from Util.getSize, with no allowance for padding.
        /// </summary>
        public int getStructSize()
        {

            return (Util.getSize<P1>() +  Util.getSize<P2>());

        }

        /// <summary>
        /// True when either element type counts as a string for Util.isString.
        /// </summary>
        public bool containsStrings() {
            return Util.isString<P1>() || Util.isString<P2>();

        }


    }
}
