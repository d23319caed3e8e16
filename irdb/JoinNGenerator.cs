/*
 * Builds C# source text for generic structs Join_n<P1,...,Pn>, which hold one value per column,
 * and for a static constructColumn method that merges n columns of equal length into one column of
 * those combined values. generateCode assembles each struct by string concatenation. It calls the
 * small helpers to stamp out one repeated fragment per field index 1..n, and calls constructColumn
 * to emit the merge method. The helpers emit code that refers to variables by shared names such as
 * lookupiiP, valCountii, radixiiP, xrefii and groupIndex, so renaming one means changing every
 * helper that emits or reads it. All text is written with the token Join_N, which is replaced by
 * the full generic name at the end; generateJoinStructs passes the result for each n from 3 to 50
 * to ConLogger.WriteLine.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace irdb
{
    /// <summary>
    /// All members are static and keep no state, so each call builds and returns a fresh string and
    /// the helpers can be called in any order.
    /// </summary>
    public class JoinNGenerator
    {
        /// <summary>
        /// Emits the body of CompareTo as nested ifs that compare p1, p2, … in turn and move to the
        /// next field only while the result is 0, which gives lexicographic order. For maxLevel 3
        /// the text is: int result=p1 compare; if (result==0){ result=p2 compare; if (result==0){
        /// return p3 compare; } } return result. The recursion stops only when currentLevel reaches
        /// maxLevel, so callers start at 1 with maxLevel at least 1.
        /// </summary>
        public static String generateCompareTo(int currentLevel, int maxLevel)
        {
            System.Text.StringBuilder returnResult = new System.Text.StringBuilder();
            // When maxLevel is 1, this "int " is thrown away, because the equal-level branch below
            // returns its own string instead of the builder.
            if (currentLevel == 1)
            {
                returnResult.Append("int ");
            }
            if (currentLevel == maxLevel)
            {
                return "return p"
                    + currentLevel + "Comp.Compare(this.p" +
                    currentLevel + ", other.p" + currentLevel + ");\n";
            }
            if (currentLevel < maxLevel)
            {
                returnResult.Append("result=p"
                    + currentLevel + "Comp.Compare(this.p" +
                    currentLevel + ", other.p" + currentLevel + ");\n");
            }
            returnResult.Append("if ( result==0 ){\n");

            returnResult.Append(generateCompareTo(currentLevel + 1, maxLevel));
            returnResult.Append("}\n");
            if (currentLevel == 1)
            {
                returnResult.Append(
                    "return result;\n "
            );
            }
            return returnResult.ToString();
        }

        /// <summary>
        /// Emits, for each field ii, code that reads row kk's value index into lookupiiP. The width
        /// follows the column's value count: a byte array below BYTE_CUTOFF, a ushort array below
        /// USHORT_CUTOFF, otherwise an int array. The N variant of that width is used when
        /// isBitPackedii is set. The fragment needs kk plus the arrays and flags that
        /// constructColumn declares earlier in the same method.
        /// </summary>
        public static String generateLookup(int n)
        {
            System.Text.StringBuilder returnResult = new System.Text.StringBuilder();
            for (int ii = 1; ii <= n; ii++)
            {
                returnResult.Append(
                    "if (valCount" + ii + " < InMemoryDatabase.BYTE_CUTOFF)\r\n                {\r\n                    " +
                    "lookup" + ii + "P = isBitPacked" + ii + "? compiledBytesN" + ii + "[kk]: compiledBytes"+ii+"[kk];" +
                    "\r\n                }\r\n                else if (" +
                    "valCount" + ii + " < InMemoryDatabase.USHORT_CUTOFF)\r\n                {\r\n                    lookup" + ii + "P = isBitPacked" + ii + "? compiledShortN" + ii + "[kk]: compiledShort" + ii + "[kk];" +
                    "\r\n                }\r\n                else\r\n                {\r\n                    lookup" + ii + "P = isBitPacked" + ii + "? compiledIntN" + ii + "[kk]:compiledInt" + ii + "[kk];" +
                    "\r\n                }"
                );
                returnResult.Append("\n");
            }
            return returnResult.ToString();

        }

        /// <summary>
        /// Emits one declaration of the n lookup variables, each set to 0; for n=2 it gives "int
        /// lookup1P=0,lookup2P=0;". Callers place it inside each parallel lambda, so every chunk
        /// works on its own copies.
        /// </summary>
        public static String declareLookup(int n)
        {
            System.Text.StringBuilder returnResult = new System.Text.StringBuilder();
            returnResult.Append("int ");
            for (int ii = 1; ii <= n; ii++)
            {
                if ( ii > 1)
                {
                    returnResult.Append(",");
                }
                returnResult.Append("lookup" + ii + "P=0");
            }
            returnResult.Append(";\n");
            return returnResult.ToString();
        }
        /// <summary>
        /// Emits the decode targets llookupii plus the suffix, with no initial values; for n=2 and
        /// suffix B it gives "int llookup1B,llookup2B;". The suffix keeps these names apart from
        /// other declarations in the generated method, and assignNewValue assigns each one before
        /// it is read.
        /// </summary>
        public static String declareLLookup(int n, string suffix) 
        {
            System.Text.StringBuilder returnResult = new System.Text.StringBuilder();
            returnResult.Append("int ");
            for (int ii = 1; ii <= n; ii++)
            {
                if (ii > 1)
                {
                    returnResult.Append(",");
                }
                returnResult.Append("llookup" + ii + suffix );
            }
            returnResult.Append(";\n");
            return returnResult.ToString();
        }

        /// <summary>
        /// Emits the inverse of generateGroupIndex. It splits the mixed-radix key in groupIndex
        /// into one index per field and copies the matching xref entry into newValue plus the
        /// suffix. Each field but the last takes groupIndex / radixiiP and then subtracts that
        /// digit times the radix; the last field takes what remains. With radices 20, 5, 1, a key
        /// of 33 gives 1, then 13 / 5 = 2, then 3. The emitted code overwrites groupIndex, so
        /// callers copy the key in first.
        /// </summary>
        public static String assignNewValue(int n, string suffix)
        {
            System.Text.StringBuilder returnResult = new System.Text.StringBuilder();
            for (int ii = 1; ii <= n; ii++)
            {
                if (ii < n)
                {
                    returnResult.Append(
                    "llookup" + ii + suffix + "=" + "(int)(groupIndex /radix" + ii + "P);\n"
                    );
                    returnResult.Append(
                        "groupIndex-=(long)" + "llookup" + ii + suffix + "*radix" + ii + "P;\n"
                    );

                }
                else
                {
                    returnResult.Append(
                    "llookup" + ii + suffix + "=" + "(int)(groupIndex);\n"
                    );
                }

                // The generated Join_N is a struct, so the caller's later store of newValue into
                // outputXref copies the fields, and reusing one newValue per chunk does not alias
                // earlier entries.
                returnResult.Append(
                     "newValue" + suffix + ".p"
                     + ii + " = xref" + ii + "[llookup" + ii + suffix + "];\n"
                );

            }

            return returnResult.ToString();
        }
        /// <summary>
        /// Emits an expression, with no semicolon, that is true when any field's index equals its
        /// column's value count, such as "lookup1P==valCount1||lookup2P==valCount2". Every caller
        /// sets such rows apart: the bitmap pass skips them, the sort pass gives them the key
        /// groupCardinality, and the lookup pass maps them to position uniqueValues.
        /// </summary>
        public static String generateLookupIsNullCheck(int n)
        {
            System.Text.StringBuilder returnResult = new System.Text.StringBuilder();

            for (int ii = 1; ii <= n; ii++)
            {
                if (ii > 1)
                {
                    returnResult.Append("||");
                }
                returnResult.Append("lookup" + ii + "P==valCount" + ii);
            }
            return returnResult.ToString();
        }

        /// <summary>
        /// Emits the mixed-radix key for the current row, ending in a semicolon. Each field but the
        /// last is scaled by its radix in long arithmetic, so the product cannot overflow int; the
        /// last field is added unscaled because its radix is 1. Example: value counts 2, 3, 4 give
        /// radices 20, 5, 1, so lookups (1,2,3) give 20+10+3 = 33, which is below groupCardinality
        /// 3*4*5 = 60.
        /// </summary>
        public static string generateGroupIndex(int n)
        {
            System.Text.StringBuilder returnResult = new System.Text.StringBuilder();

            for (int ii = 1; ii <= n; ii++)
            {
                if (ii > 1)
                {
                    returnResult.Append("+");
                }
                if ( ii < n)
                {
                    returnResult.Append("radix"+ii+"P*(long)lookup"+ii+"P");
                } else
                {
                    returnResult.Append("lookup" + ii + "P;");
                }
            }
            return returnResult.ToString();
        }

        /// <summary>
        /// Emits the static constructColumn method. It casts each argument to its typed column,
        /// returns null when a row count differs from column 1, and encodes each row's n value
        /// indexes as one long key. Large inputs whose key space fits a long take a parallel path:
        /// it finds the distinct keys, builds outputXref in ascending key order and maps each row
        /// to its position. Smaller inputs add rows one by one. Large inputs whose key space does
        /// not fit a long are handed to JoinStructConstructColumnCodeGen and returned at once. The
        /// paths that are not handed off end by naming the column.
        /// </summary>
        public static string constructColumn(int n)
        {
            System.Text.StringBuilder returnResult = new System.Text.StringBuilder();
            returnResult.Append("public static InMemoryColumn<Join_N> constructColumn(");
            for (int ii = 1; ii <= n; ii++)
            {
                if (ii > 1)
                {
                    returnResult.Append(",");
                }
                returnResult.Append("InMemoryColumnBase p_col" + ii);
            }
            returnResult.Append("){");
            returnResult.Append("\n");

            for (int ii = 1; ii <= n; ii++)
            {
                returnResult.Append(
             "InMemoryColumn<P" + ii + "> col" + ii + " = (InMemoryColumn<P" + ii + ">)p_col" + ii + ";\n");
            }

            // The loop starts at 2 because each column is compared with column 1; for n=1 no check
            // is emitted, and a mismatch makes the emitted method return null rather than throw.
            for (int ii = 2; ii <= n; ii++)
            {
                returnResult.Append("if (col1.getRowCount() != col"+ii+".getRowCount())\r\n                 {\r\n      " +
                    "               return null;\r\n                 }");
            }
             
            returnResult.Append( "InMemoryColumn<Join_N> newCol = new InMemoryColumn<Join_N>();\r\n" +
                
             "             Join_N newValue = new Join_N();\r\n\r\n" +
             "             newCol.setDataType(newValue.GetType().ToString());"
            );


            // Arrays of every width are fetched up front for each column; generateLookup later
            // picks one per field by value count and the bit-packed flag.
            for (int ii = 1; ii <= n; ii++)
            {
                returnResult.Append("P" + ii + "[] xref"+ii+" = col" + ii + ".xref;\n");
            }
            for (int ii = 1; ii <= n; ii++)
            {
                returnResult.Append("int valCount" + ii + " = col" + ii + ".getValueCount();\n");
            }
             
            for (int ii = 1; ii <= n; ii++)
            {
                returnResult.Append("byte[] compiledBytes" + ii + " = col" + ii + ".getCompiledValuedArraybyte();\n");
            }
            for (int ii = 1; ii <= n; ii++)
            {
                returnResult.Append("ushort[] compiledShort" + ii + " = col" + ii + ".getCompiledValuedArrayushort();\n");
            }
            for (int ii = 1; ii <= n; ii++)
            {
                returnResult.Append("int[] compiledInt" + ii + " = col" + ii + ".getCompiledValuedArrayint();\n");
            }
            for (int ii = 1; ii <= n; ii++)
            {
                returnResult.Append("byten compiledBytesN" + ii + " = col" + ii + ".getCompiledValuedArraybyten();\n");
            }
            for (int ii = 1; ii <= n; ii++)
            {
                returnResult.Append("ushortn compiledShortN" + ii + " = col" + ii + ".getCompiledValuedArrayushortn();\n");
            }
            for (int ii = 1; ii <= n; ii++)
            {
                returnResult.Append("intn compiledIntN" + ii + " = col" + ii + ".getCompiledValuedArrayintn();\n");
            }
            for (int ii = 1; ii <= n; ii++)
            {
                returnResult.Append("bool isBitPacked" + ii + " = col" + ii + ".isBitPacked();\n");
            }

            returnResult.Append("int rowCount = col1.getRowCount();\n");

            // The key space is the product of (1+valCount) over all fields, computed both as a
            // double and as a long. The double cannot wrap, so comparing it with 9e18, just under
            // the long maximum of about 9.22e18, tells whether the long product is exact.
            returnResult.Append("double groupCardinalityD = 1+valCount1;\n");
            returnResult.Append("long groupCardinality = 1+valCount1;\n");
            for (int ii = 2; ii <= n; ii++)
            {
                returnResult.Append("groupCardinalityD*=1+valCount" + ii + ";\n");
                returnResult.Append("groupCardinality*=1+valCount" + ii + ";\n");
            }

            // Rows are split into 32 chunks. Chunk k covers rowCount*k/32 up to rowCount*(k+1)/32,
            // computed in long to avoid int overflow. For 1,000,000 rows, chunk 5 covers 156,250
            // to 187,500, and chunk 31 ends exactly at rowCount.
            returnResult.Append("int parallel_chunks = 32;\n");
            returnResult.Append("bool useLong = groupCardinalityD<9e18;\n");
             
            // The fast path needs an exact long key space, more than 500000 rows and the static
            // disableFastConstruction flag left false; all other inputs go to the else branch near
            // the end.
            returnResult.Append("if (useLong && rowCount > 500000 && CombinedColumnConstructor.disableFastConstruction == false){\n");

            // uniqueValues, lookupDict and outputXref are declared before the strategy branch, so
            // the bitmap and the sort strategies both fill them for the shared lookup pass that
            // follows.
            returnResult.Append(
            "int uniqueValues = 0;\r\n" +
             "              DictionaryInt<long> lookupDict = null;\r\n" + 
            "             Join_N[] outputXref = null;");
            returnResult.Append("\n");
            returnResult.Append(
                "long radix" + n + "P=1;\n"
            );
            // radixnP is 1, and each earlier radix is the next one times 1+valCount of the next
            // column, walking from n down to 1. These are the place values that generateGroupIndex
            // and assignNewValue use.
            for (int ii = n - 1; ii >= 1; ii--)
            {
                returnResult.Append(
                    "long radix" + ii + "P=radix" + (ii + 1) + "P*(1+col"+(ii+1)+".getValueCount());\n"
                );
            }

            // The bitmap strategy is chosen when the key space is below JOIN_BITMAP_CUTOFF and
            // groupCardinality>>6 is less than the row count; 60,000,000 keys, for example, need
            // more than 937,500 rows. One bit per key is kept in 2 + groupCardinality/32 int
            // words, so even the highest key, groupCardinality-1, has a word.
            returnResult.Append("if (groupCardinality < InMemoryDatabase.JOIN_BITMAP_CUTOFF && (groupCardinality >> 6) < rowCount)\r\n                {\r\n                    Timer bitmapTimer = new Timer(\"Bitmap\");\r\n                    bitmapTimer.start();\r\n\r\n                    int[] uniqueValueBitmap = new int[2 + (groupCardinality >> 5)];\r\n" +
                "                    long groupIndex = 0; ");

            // Each chunk computes the key of each of its rows and sets that key's bit. Rows whose
            // index equals valCount in any field are skipped, so the bitmap holds only keys of
            // rows with a real index in every field.
            returnResult.Append(
                " Parallel.For(0, parallel_chunks, ParallelHelper.getParallelOptions(), (long k) =>\r\n                    {\r\n" +
                "                        int rowStart = (int)((long)rowCount * k / parallel_chunks);\r\n" +
                "                        int rowEnd = (int)((long)rowCount * (k + 1) / parallel_chunks);\r\n" +
                "                        \r\n" +
                "                        if (k == parallel_chunks) rowEnd = rowCount;" +
                "                       \r\n" +
                "                        long groupIndexB = 0;\r\n\r\n" +
                "                        SpinWait spin = new SpinWait();\r\n" +
                "                        Join_N newValueV = new Join_N();\r\n\r\n" +
                "                        int oldBitmapValue = 0;\r\n" +
                "                        int newBitmapValue = 0; ");
            returnResult.Append("\n");
            returnResult.Append(declareLookup(n));
            returnResult.Append("for (int kk = rowStart; kk < rowEnd; kk++){\n");
            returnResult.Append(generateLookup(n));
            returnResult.Append("groupIndexB=");
            returnResult.Append(generateGroupIndex(n));
            returnResult.Append("if(!(");
            returnResult.Append(generateLookupIsNullCheck(n));
            returnResult.Append(")){\n");
            // Words are shared between chunks, so the bit is set by compare-and-swap: read the
            // word, OR in bit groupIndexB & 31, and store only if the word is unchanged. If
            // another thread wrote the word first, the loop rereads it and retries after SpinOnce,
            // so no thread's bit is lost.
            returnResult.Append("oldBitmapValue = uniqueValueBitmap[groupIndexB >> 5];\r\n" +
                "            newBitmapValue = oldBitmapValue | 1 << ((int)groupIndexB & 31);\r\n" +
                "            if (Interlocked.CompareExchange(ref uniqueValueBitmap[groupIndexB >> 5], newBitmapValue, oldBitmapValue) != oldBitmapValue)\r\n" +
                "                do\r\n" +
                "                {\r\n" +
                "                    spin.SpinOnce();\r\n" +
                "                    oldBitmapValue = uniqueValueBitmap[groupIndexB >> 5];\r\n" +
                "                    newBitmapValue = oldBitmapValue | 1 << ((int)groupIndexB & 31);\r\n" +
                "                } while (Interlocked.CompareExchange(ref uniqueValueBitmap[groupIndexB >> 5], newBitmapValue, oldBitmapValue) != oldBitmapValue);");
            // After all chunks finish, uniqueValues is the count of set bits. outputXref gets
            // uniqueValues+1 slots; the last one stays default and matches the position
            // uniqueValues that the lookup pass gives rows with a valCount index.
            returnResult.Append(" }\r\n" +
                "                        }\r\n" +
                "                    });\r\n" +
                "                    bitmapTimer.stop();\r\n" +
                "                    bitmapTimer.displayTimings();\r\n" +
                "                    Timer bitCounterTimer = new Timer(\"Bit Counter\");\r\n" +
                "                    bitCounterTimer.start();\r\n" +
                "            uniqueValues = BitCounter.CountBitsParallel(uniqueValueBitmap);\r\n" +
                "            bitCounterTimer.stop();\r\n" +
                "            bitCounterTimer.displayTimings();\r\n" +
                "\r\n\r\n\r\n" +
                "            Timer xrefTimer = new Timer(\"xref\");\r\n" +
                "            xrefTimer.start();\r\n" +
                "      \r\n" +
                "            lookupDict = new DictionaryInt<long>(uniqueValues);\r\n" +
                "            outputXref = new Join_N[uniqueValues + 1];\r\n" +
                "            int[] bitMasks = new int[32];\r\n\r\n" +
                "            for (int kk = 0; kk < 32; kk++)\r\n" +
                "            {\r\n" +
                "                bitMasks[kk] = 1 << kk;\r\n" +
                "            }\r\n" +
                "            int jj = 0; int currentbits = 0;\r\n" +
                "            int outputCount = 0;\r\n" +
                "            Join_N newValueB = new Join_N();\r\n" +
                "            int outputCount2 = 0;");


            returnResult.Append("\n");
            returnResult.Append(declareLLookup(n,"B"));
            // Words and bits are scanned in ascending order, so keys are visited from smallest to
            // largest and outputXref is filled in key order. groupIndex3, which equals kk*32+jj,
            // is copied into groupIndex because the decode overwrites groupIndex, while
            // groupIndex3 is still needed as the dictionary key.
            returnResult.Append(
                "for (int kk = 0; kk < uniqueValueBitmap.Length; kk++)\r\n" +
                "            {\r\n" +
                "                if (uniqueValueBitmap[kk] != 0)\r\n" +
                "                {\r\n" +
                "                    currentbits = uniqueValueBitmap[kk];\r\n" +
                "                    long groupIndex3 = (((long)kk) << 5);\r\n" +
                "                    for (jj = 0; jj < 32; jj++, groupIndex3++)\r\n" +
                "                    {\r\n" +
                "                        groupIndex= groupIndex3;\r\n" +
                "                        if ((currentbits & bitMasks[jj]) != 0)\r\n" +
                "                        {\r\n" +
                "                            ");
            returnResult.Append(assignNewValue(n, "B"));
            // lookupDict must hand out positions 0, 1, 2, … in insertion order, so that a key's
            // position equals its slot in outputXref; the emitted check throws when the returned
            // position differs from outputCount.
            returnResult.Append("outputXref[outputCount] = newValueB;\r\n" +
                "                         outputCount2 = lookupDict.GetOrAddValueRef(groupIndex3, out bool addedKey);\r\n" +
                "                        if (outputCount != outputCount2)\r\n" +
                "                        {\r\n" +
                "                            throw new Exception(\"outputCount Different\");\r\n" +
                "                        }\r\n" +
                "                        outputCount++;\r\n" +
                "                       }\r\n" +
                "                }\r\n                 }\r\n" +
                "                }\r\n                xrefTimer.stop();\r\n                xrefTimer.displayTimings();                             \r\n            }");
            returnResult.Append("else { \n");

            // The sort strategy stores one key per row in workLong, using groupCardinality for
            // rows with a valCount index. That value is larger than any real key, so those rows
            // come last in ascending order.
            returnResult.Append("Timer arraySetupTimer = new Timer(\"Array Setup\");\r\n" +
                "                arraySetupTimer.start();\r\n" +
                "                long[] workLong = new long[rowCount]; ");
            returnResult.Append("\n");
            returnResult.Append(" Parallel.For(0, parallel_chunks, ParallelHelper.getParallelOptions(), (long k) =>\r\n" +
            "                    {\r\n" +
            "                        int rowStart = (int)((long)rowCount * k / parallel_chunks);\r\n" +
            "                        int rowEnd = (int)((long)rowCount * (k + 1) / parallel_chunks);\r\n" +
            "                 \r\n" +
            "                    if (k == parallel_chunks) rowEnd = rowCount;\r\n" +
            "                    long groupIndexP = 0;");
            returnResult.Append("\n");
            returnResult.Append(declareLookup(n));
            returnResult.Append(
                "for (int kk = rowStart; kk < rowEnd; kk++)\r\n" +
                "                        { ");
            returnResult.Append("\n");
            returnResult.Append(generateLookup(n));
            returnResult.Append("if (");
            returnResult.Append(generateLookupIsNullCheck(n));
            returnResult.Append("){\n");
            returnResult.Append("workLong[kk] = groupCardinality;\n");
            returnResult.Append("}else{\n");
            returnResult.Append("workLong[kk]=");
            returnResult.Append(generateGroupIndex(n));
            returnResult.Append(
                "}\r\n" +
                "                    }\r\n" +
                "                });\r\n" +
                "\r\n" +
                "                arraySetupTimer.stop();\r\n" +
                "                arraySetupTimer.displayTimings();");
            returnResult.Append(
                "Timer sortTimer = new Timer(\"Sort\");\r\n" +
                "                sortTimer.start();            \r\n" +
                "                irdb.sort.PQuickSort.QuicksortParallel<long>(workLong);\r\n" +
                "                sortTimer.stop();\r\n" +
                "                sortTimer.displayTimings(); ");
            returnResult.Append("\n");
            // The scan counts each value that differs from the one before it and appends it to
            // longList; a leading groupCardinality is not counted. If the run ends in
            // groupCardinality, that value was counted when first reached, so uniqueValues is
            // lowered and the entry lies past the range read later. Sorted keys 4,4,9,60,60 with
            // groupCardinality 60 give longList 4,9,60 and uniqueValues 2. workLong[0] is read
            // without a length check, which the rowCount > 500000 condition covers.
            returnResult.Append(
                " long currentValue = workLong[0], nextValue = 0;\r\n" +
                "                    List<long> longList = new List<long>();\r\n" +
                "                    if (currentValue != groupCardinality)\r\n" +
                "                    {\r\n" +
                "                        uniqueValues = 1;\r\n" +
                "                        longList.Add(currentValue);\r\n" +
                "                    }\r\n" +
                "\r\n" +
                "                    for (int kk = 1; kk < rowCount; kk++)\r\n" +
                "                    {\r\n" +
                "                        nextValue = workLong[kk];\r\n" +
                "                        if (currentValue != nextValue)\r\n" +
                "                        {\r\n" +
                "                            uniqueValues++;\r\n" +
                "                            longList.Add(nextValue);\r\n" +
                "                        }\r\n" +
                "\r\n" +
                "                        currentValue = nextValue;\r\n" +
                "                    }\r\n" +
                "\r\n" +
                "                    if (currentValue == groupCardinality && uniqueValues > 0 )\r\n" +
                "                    {\r\n" +
                "                        uniqueValues--;\r\n" +
                "                    }\r\n" +
                "\r\n" +
                "\r\n" +
                "                    Timer xrefTimer = new Timer(\"xref\");\r\n" +
                "                    xrefTimer.start();\r\n" +
                "\r\n" +
                "                lookupDict = new DictionaryInt<long>(uniqueValues);\r\n" +
                "                outputXref = new Join_N[uniqueValues + 1];\r\n" +
                "\r\n" +
                "                int outputCount = 0;\r\n" +
                "                int outputCount2 = 0; ");

            returnResult.Append("\n");
            // Two tasks run together. One decodes longList[kk] into outputXref[kk] over 32 chunks
            // of the unique keys. The other adds the keys to lookupDict in list order on one
            // thread, so with positions handed out in insertion order, a key's position matches
            // its outputXref slot.
            returnResult.Append("Parallel.Invoke(() =>\r\n" +
                "                    {\r\n" +
                "                Parallel.For(0, parallel_chunks, ParallelHelper.getParallelOptions(), (long k) =>\r\n                {\r\n" +
                "                    int rowStart = (int)((long)uniqueValues * k / parallel_chunks);\r\n" +
                "                    int rowEnd = (int)((long)uniqueValues * (k + 1) / parallel_chunks);\r\n" +
                "                    long groupIndex = 0;                    " +
                "\r\n                    Join_N newValueP = new Join_N();");
            returnResult.Append("\n");
            returnResult.Append(declareLLookup(n, "P"));
            returnResult.Append(
                "if (k == parallel_chunks) rowEnd = uniqueValues;\r\n" +
                "\r\n" +
                "                    for (int kk = rowStart; kk < rowEnd; kk++)\r\n" +
                "                    {\r\n" +
                "                        groupIndex = longList[kk]; ");
            returnResult.Append("\n");
            returnResult.Append(assignNewValue(n, "P"));
            returnResult.Append("   " +
                "outputXref[kk] = newValueP;                           \r\n                        }\r\n                        });\r\n                    }, () =>\r\n                    {\r\n                        for (int kk = 0; kk < uniqueValues; kk++)\r\n                        {\r\n" +
                "                            lookupDict.GetOrAddValueRef(longList[kk], out bool addedKey);\r\n" +
                "                        }\r\n                    });\r\n" +
                "                    xrefTimer.stop();\r\n" +
                "                    xrefTimer.displayTimings();\r\n                ");
            returnResult.Append("}\n");
            // Both strategies must have added exactly uniqueValues keys; otherwise the emitted
            // code throws before any row is mapped.
            returnResult.Append("if (lookupDict.Count != uniqueValues)\r\n" +
                "                {\r\n" +
                "                    throw new Exception(\"Combined Column, uniqueness miscount exception\");\r\n" +
                "                }");
            returnResult.Append("\n");
            // The lookup pass recomputes each row's key and stores its position from lookupDict,
            // or stores uniqueValues for a row with a valCount index. outputInt has rowCount+1
            // entries, and the extra final entry is also set to uniqueValues. setSorted is called
            // on a column whose outputXref was filled in ascending key order.
            returnResult.Append("Timer lookupTimer = new Timer(\"Lookup\");\r\n" +
                "\r\n" +
                "            lookupTimer.start();\r\n" +
                "\r\n" +
                "            int[] outputInt = new int[rowCount + 1];\r\n" +
                "\r\n" +
                "            Parallel.For(0, parallel_chunks, ParallelHelper.getParallelOptions(), (long k) =>\r\n" +
                "            {\r\n" +
                "                int rowStart = (int)((long)rowCount * k / parallel_chunks);\r\n" +
                "                int rowEnd = (int)((long)rowCount * (k + 1) / parallel_chunks);\r\n" +
                "               if (k == parallel_chunks) rowEnd = rowCount;");
            returnResult.Append("\n");
            returnResult.Append(declareLookup(n));
            returnResult.Append("long groupIndexP = 0;\n");
            returnResult.Append(
                "for (int kk = rowStart; kk < rowEnd; kk++) {\n");
            returnResult.Append(generateLookup(n));
            returnResult.Append("if (\n");
            returnResult.Append(generateLookupIsNullCheck(n));
            returnResult.Append("){\n");
            returnResult.Append(
                "outputInt[kk] = uniqueValues;\r\n" +
                "                }  else\r\n" +
                "                {");
            returnResult.Append("\n");
            returnResult.Append("groupIndexP=");
            returnResult.Append(generateGroupIndex(n));

            returnResult.Append(
                "outputInt[kk] = lookupDict[groupIndexP];\r\n" +
                "                }");
            returnResult.Append(" }\r\n" +
                "                });\r\n\r\n" +
                "                outputInt[rowCount] = uniqueValues;\r\n\r\n" +
                "                newCol.setXref(outputXref);\r\n" +
                "                newCol.setRowCount(rowCount);\r\n" +
                "                newCol.setValueCount(uniqueValues);\r\n" +
                "                newCol.setCompiledValues(outputInt);\r\n" +
                "                newCol.setCompiled();\r\n" +
                "                newCol.setSorted();\r\n" +
                "                newCol.postCompile();\r\n" +
                "\r\n" +
                "                lookupTimer.stop();\r\n" +
                "                lookupTimer.displayTimings();");
            returnResult.Append("\n");
            returnResult.Append("}else{\n");

            // When the key space does not fit a long but the input is large and the flag is false,
            // the columns are collected in field order and handed to
            // JoinStructConstructColumnCodeGen. Its result is cast and returned at once, so the
            // naming code after this branch does not run for it.
            returnResult.Append("\r\n" +
                "            if ((!useLong) && rowCount > 500000 && CombinedColumnConstructor.disableFastConstruction == false)\r\n" +
                "            { \r\n" +
                "                List<InMemoryColumnBase> columns = new List<InMemoryColumnBase>();");
            returnResult.Append("\n");
            for (int ii = 1; ii <= n; ii++)
            {
                returnResult.Append(
                    "columns.Add(col" + ii + ");"
                );
            }
            returnResult.Append(
                "Object tempObj = JoinStructConstructColumnCodeGen.constuctColumnAndExec(columns);\r\n" +
                "                return (InMemoryColumn<Join_N>)tempObj;\r\n" +
                "            }");
            returnResult.Append("\n");
            returnResult.Append(declareLookup(n));

            returnResult.Append(
              ";\r\n                for (int kk = 0; kk < rowCount; kk++)\r\n                    {");
             
            // The serial path repeats generateLookup's width choice inline and also copies
            // xrefii[lookupiiP] into newValue for every field, including fields whose index equals
            // valCount.
            for (int ii = 1; ii <= n; ii++)
            {
                returnResult.Append(""+
                    "if (valCount" + ii + " < InMemoryDatabase.BYTE_CUTOFF)\r\n                {\r\n                    " +
                    "lookup" + ii + "P = isBitPacked" + ii + "? compiledBytesN" + ii + "[kk]: compiledBytes" + ii + "[kk];" +
                    "\r\n                }\r\n                else if (" +
                    "valCount" + ii + " < InMemoryDatabase.USHORT_CUTOFF)\r\n                {\r\n                    lookup" + ii + "P = isBitPacked" + ii + "? compiledShortN" + ii + "[kk]: compiledShort" + ii + "[kk];" +
                    "\r\n                }\r\n                else\r\n                {\r\n                    lookup" + ii + "P = isBitPacked" + ii + "? compiledIntN" + ii + "[kk]:compiledInt" + ii + "[kk];" +
                    "\r\n                }\r\n                newValue.p"+ii+" = xref"+ii+"[lookup"+ii+"P];\n"
                );
            }
            // Each row is added with a flag that is true when any field holds its valCount index;
            // on bools the non-short-circuit | gives the same result as ||. compileParallel is
            // called once, after every row has been added.
            returnResult.Append(
                "newCol.Add(newValue, ");
            for (int ii = 1; ii <= n; ii++)
            {
                if (ii > 1)
                {
                    returnResult.Append("|");
                }
                returnResult.Append(
                    "(lookup" + ii + "P== valCount" + ii + ")"

                );
            }
            returnResult.Append(");\n");
            returnResult.Append("}\n");
            returnResult.Append("newCol.compileParallel();\n");

            returnResult.Append("}\n");

            // The hidden column is named by joining the source column names with "||" in field
            // order, such as a||b||c. It uses column 1's table name and is marked as combined.
            returnResult.Append("StringBuilder columnName = new StringBuilder();\n");
             
            for (int ii = 1; ii <= n; ii++)
            {
                if (ii > 1)
                {
                    returnResult.Append("columnName.Append(\"||\");\n");
                }
                returnResult.Append("columnName.Append(col" + ii + ".getColumnName());\n");
            }

            returnResult.Append("newCol.setName(col1.getTableName()," +
              "columnName.ToString());\r\n                newCol.setHidden(true);\r\n                newCol.combinedColumn = true;\r\n                return newCol;\r\n            ");

            returnResult.Append("}\n");
            return returnResult.ToString();
        }
        /// <summary>
        /// Emits the full struct: a declaration with one IComparable/IEquatable constraint per type
        /// parameter, public fields p1..pn, static per-field equality comparers and comparers, a
        /// constructor, Equals, == and !=, CompareTo, GetHashCode, constructColumn, getDataTypeCS
        /// and the size and string helpers. Every use of Join_N in the text is swapped for
        /// Join_n&lt;P1,...,Pn&gt; at the end.
        /// </summary>
        public static String generateCode(int n)
        {
            System.Text.StringBuilder returnResult = new System.Text.StringBuilder();

            // GetHashCode reads primes[ii-1] for every field, so this list must hold at least n
            // entries or the indexing throws; generateJoinStructs asks for n up to 50.
            List<int> primes = groupnfGenerator.getPrimes();

            returnResult.Append("public struct Join_N :\r\n" +
                 "                   IComparable<Join_N>, IEquatable<Join_N> , JSMeasurer");
            for (int ii = 1; ii <= n; ii++)
            {
                returnResult.Append(" where P" + ii + " : IComparable<P" + ii + ">, IEquatable<P" + ii + "> \n");
            }
            returnResult.Append("{\n");

            for (int ii = 1; ii <= n; ii++)
            {
                returnResult.Append("public P" + ii + " p" + ii + ";\n");
            }

            for (int ii = 1; ii <= n; ii++)
            {
                returnResult.Append("private static IEqualityComparer<P" + ii + "> p" + ii + "Equality = Util.getDefaultEqualityComparer<P" + ii + ">();\n");
            }
            for (int ii = 1; ii <= n; ii++)
            {
                returnResult.Append("private static IComparer<P" + ii + "> p" + ii + "Comp = Util.getDefaultComparer<P" + ii + ">();\n");
            }

            // The constructor is written as Join_ plus n and not as the Join_N token, because a C#
            // constructor name cannot carry type arguments, and the final Replace would otherwise
            // turn it into Join_n<P1,...>.
            returnResult.Append(" Join_" + n + "(");
            for (int ii = 1; ii <= n; ii++)
            {
                if (ii > 1)
                {
                        returnResult.Append(","); 
                }
                returnResult.Append("P"+ii+" p"+ii);
            }
            returnResult.Append(") \n{");
            for (int ii = 1; ii <= n; ii++)
            {
                returnResult.Append("this.p"+ii+"=p"+ii+";\n");
            }
            returnResult.Append("}\n");
            // Equals compares field by field with the static equality comparers joined by &&, so
            // evaluation stops at the first field that differs.
            returnResult.Append(" public bool Equals(Join_N that)\r\n                    {\r\n                    return ");
            for (int ii = 1; ii <= n; ii++)
            {
                if (ii > 1)
                {
                    returnResult.Append("&&");
                }
                returnResult.Append("p" + ii + "Equality.Equals(this.p" + ii + ", that.p"+ii+") ");
            }
            returnResult.Append(";}");

            returnResult.Append(" public static bool operator ==(Join_N lhs, Join_N rhs)\r\n" +
                "                {\r\n" +
                "                    return lhs.Equals(rhs);\r\n" +
                "                }\r\n" +
                "            public static bool operator !=(Join_N lhs, Join_N rhs)\r\n" +
                "                {\r\n" +
                "                    return !lhs.Equals(rhs);\r\n" +
                "                }\r\n               public int CompareTo(Join_N other)\r\n                {" +
                generateCompareTo(1, n) +
                "\r\n                } "
                );

            // The hash sums each field's hash times its multiplier inside unchecked, so the sum
            // wraps on overflow instead of throwing, even in a checked build.
            returnResult.Append(
 "public override int GetHashCode()\r\n" +
                    "            {\r\n" +
                    "            int result;\r\n" +
                    "            unchecked\r\n" +
                    "            {\r\n" +
                    "                result = " );
            for (int ii = 1; ii <= n; ii++)
            {
                if (ii > 1)
                {
                    returnResult.Append("+");
                }
                returnResult.Append("p" + ii + "Equality.GetHashCode(p" + ii + ")*" + primes[ii - 1]);
            }
            returnResult.Append(
";\r\n" +
                    "            }\r\n" +
                    "            return result;\r\n" +
                    "            }");

            returnResult.Append(constructColumn(n));

            // getDataTypeCS builds the name as Join_n<...> with typeof(Pi).ToString() for each
            // parameter; the literal Join_ plus n keeps this text out of reach of the final
            // Replace.
            returnResult.Append(" public static String getDataTypeCS()\r\n" +
                "            {");
            returnResult.Append("StringBuilder sb = new StringBuilder();\n");
            returnResult.Append("sb.Append(\"Join_"+n+"<\");");
            for (int ii = 1; ii <= n; ii++)
            {
                if ( ii > 1)
                {
                    returnResult.Append("sb.Append(\",\");\n");
                }
                returnResult.Append("sb.Append(typeof(P"+ii+").ToString());\n");
            }
            returnResult.Append("sb.Append(\">\");\n");
            returnResult.Append("return sb.ToString();\n");


            // getStringLength and getStructSize add up the per-field Util values, and
            // containsStrings is true when any field type passes Util.isString.
            returnResult.Append(" }\r\n\r\n" +
                "            public int getStringLength()\r\n" +
                "            {\r\n\r\n                return ");
            for (int ii = 1; ii <= n; ii++)
            {
                if ( ii > 1)
                {
                    returnResult.Append("+");
                }
                returnResult.Append("Util.getStringLength<P"+ii+">(p"+ii+")");
            }
            returnResult.Append(";}\r\n\r\n" +
                "                public int getStructSize()\r\n" +
                "                {\r\n" +
                "                    return ");
            for (int ii = 1; ii <= n; ii++)
            {
                if (ii > 1)
                {
                    returnResult.Append("+");
                }
                returnResult.Append("Util.getSize<P" + ii + ">()");
            }
            returnResult.Append(";}\r\n" +
                "            public bool containsStrings()\r\n" +
                "            {\r\n" +
                "                return ");
            for (int ii = 1; ii <= n; ii++)
            {
                if (ii > 1)
                {
                    returnResult.Append("||");
                }
                returnResult.Append("Util.isString<P" + ii + ">()");
            }

            returnResult.Append(" ;\r\n" +
                "                }\r\n               }");

            // StringBuilder.Replace swaps every Join_N in the text, including those inside
            // constructColumn, for the full generic name; for n=3, InMemoryColumn<Join_N> becomes
            // InMemoryColumn<Join_3<P1,P2,P3>>.
            StringBuilder tempReplaceBuilder = new StringBuilder();
            tempReplaceBuilder.Append("Join_" + n + "<");
            for (int ii = 1; ii <= n; ii++)
            {
                if (ii > 1)
                {
                    tempReplaceBuilder.Append(",");
                }
                tempReplaceBuilder.Append("P"+ii);
            }
            tempReplaceBuilder.Append(">");
            //Replaces struct name entirely
            returnResult = returnResult.Replace("Join_N", tempReplaceBuilder.ToString());
            return returnResult.ToString();
        }

        /// <summary>
        /// Writes one generated struct per arity from 3 through 50, each in its own WriteLine call.
        /// </summary>
        public static void generateJoinStructs()
        {
            for ( int ii=3;ii<= 50; ii++ )
            {
                ConLogger.WriteLine(generateCode(ii));
            }
        }
    }
}
