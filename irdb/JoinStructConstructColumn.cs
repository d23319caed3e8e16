/*
 * Builds C# source for a class that merges several dictionary-encoded columns into one hidden
 * combined column, then compiles it (or reuses a cached compile) and runs it. The generated code
 * packs each row's per-column dictionary indices into one long, or into several longs when the
 * product of dictionary sizes would overflow. It sorts those keys in parallel, keeps the distinct
 * ones, unpacks each distinct key into a struct of the joined values, and maps every row to its
 * key's entry in a dictionary. constuctColumnAndExec calls generateCode first, keys a shared cache
 * on the text before the class name is filled in, and wraps compile and run failures in
 * JoinCodeGenException carrying the source as debug text.
 */
using irdb.DictionarySlim;
using irdb.sort;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Text;


namespace irdb
{

    /// <summary>
    /// Generates optimized combined columns for joins.
    /// Merges the join columns into a single hidden column with the values
    /// being structures that hold the xref value of each of the joined columns.
    /// this uses a structure instead of a tuple, because testing showed
    /// that a structure was much faster.
    /// </summary>
    public class JoinStructConstructColumnCodeGen
    {
        public static ConcurrentDictionary<string, IJoinStructConstructColumn> compiledCode = new ConcurrentDictionary<string, IJoinStructConstructColumn>();
        
        /// <summary>
        /// Serializes the check-and-add into compiledCode after a compile; compilation itself runs
        /// outside this lock, so two threads can compile the same text and only the first result is
        /// stored.
        /// </summary>
        public static object compile_lock = new object();
        /// <summary>
        /// Holds the most recently compiled source with its class name filled in; every new
        /// compile, from any thread, overwrites it.
        /// </summary>
        public static string lastCode = "";

        public static string generateCode(List<InMemoryColumnBase> columns)
        {
            int numberOfColumns= columns.Count;
            // generate template
            System.Text.StringBuilder codeBuilder = new System.Text.StringBuilder();
            codeBuilder.Append(@"using System;
            using System.Collections.Generic;
            using System.Threading;
            using System.Text;
            using System;
            using System.Threading.Tasks;
            using irdb;
            using irdb.sort;
            using irdb.DictionarySlim;

                public class @@compiledAssemblyname  : IJoinStructConstructColumn
                {
                public  InMemoryColumnBase constructColumn(List<InMemoryColumnBase> columns){
                ");
            // Emits one typed local per column, col1 to colN, 1-based, so every later emitted name
            // carries the same suffix as its column's position.
            int i = 1;

            // unwrap the columns, for fast direct access
            for (i = 1; i <= numberOfColumns; i++)
            {
                // getDataTypeCS supplies the C# type name as text; the same text later becomes the
                // type arguments that replace Join_N.
                string datatypecs = columns[i - 1].getDataTypeCS();   
                codeBuilder.Append("InMemoryColumn<" + datatypecs + "> col" + i.ToString() + " = (InMemoryColumn<" + datatypecs + ">)columns[" + (i-1).ToString() + "];\n");
                
            }
            // The new column's values are Join_N structs, and setDataType records the runtime name
            // of that closed generic type.
            codeBuilder.Append(
             @"InMemoryColumn<Join_N> newCol = new InMemoryColumn<Join_N>();
             Join_N newValue = new Join_N();

             newCol.setDataType(newValue.GetType().ToString());");
            // unwrap the xrefs
                        i = 1;
            for (i = 1; i <= numberOfColumns; i++)
            {  // declare an array for each column's xref
  
                string datatypecs = columns[i - 1].getDataTypeCS();
                // xref{i} is indexed by a column's dictionary index and gives that index's value;
                // the unique-key pass reads it to fill the struct fields.
                codeBuilder.Append(datatypecs + " [] xref" + i.ToString() + " = col" + i.ToString() + ".xref;\n");
            }

            // find dictionary sizes
            i = 1;
            for (i = 1; i <= numberOfColumns; i++)
            {
                // valCount{i} feeds the emitted radix and null-sentinel arithmetic, where each
                // column is given 1+valCount slots.
                codeBuilder.Append("int valCount"+ i.ToString() +" = col" + i.ToString() + ".getValueCount();\n");
                }

            // extract compiled values
            i = 1;
            for (i = 1; i <= numberOfColumns; i++)
            { 
                // Each storage form (byte, ushort and int arrays, their nullable variants and the
                // bit-packed flag) is fetched for every column under numbered names such as
                // compiledBytes2; no text this method writes itself reads them, but the text
                // inserted from JoinNGenerator can address them by name.
                codeBuilder.Append("byte[] compiledBytes" + i.ToString() + " = col" + i.ToString() + ".getCompiledValuedArraybyte();\n");
            }
            i = 1;
            for (i = 1; i <= numberOfColumns; i++)
            {
                codeBuilder.Append("ushort[] compiledShort" + i.ToString() + " = col" + i.ToString() + ".getCompiledValuedArrayushort();\n");
            }
            i = 1;
            for (i = 1; i <= numberOfColumns; i++)
            {
                codeBuilder.Append("int[] compiledInt" + i.ToString() + " = col" + i.ToString() + ".getCompiledValuedArrayint();\n");
            }

            // extract compiled values nullable
            i = 1;
            for (i = 1; i <= numberOfColumns; i++)
            {
                codeBuilder.Append("byten compiledBytesN" + i.ToString() + " = col" + i.ToString() + ".getCompiledValuedArraybyten();\n");
            }
            i = 1;
            for (i = 1; i <= numberOfColumns; i++)
            {
                codeBuilder.Append("ushortn compiledShortN" + i.ToString() + " = col" + i.ToString() + ".getCompiledValuedArrayushortn();\n");
            }
            i = 1;
            for (i = 1; i <= numberOfColumns; i++)
            {
                codeBuilder.Append("intn compiledIntN" + i.ToString() + " = col" + i.ToString() + ".getCompiledValuedArrayintn();\n");
            }

            i = 1;
            for (i = 1; i <= numberOfColumns; i++)
            {
                codeBuilder.Append("bool isBitPacked" + i.ToString() + " = col" + i.ToString() + ".isBitPacked();\n");
            }

            // number of rows
            codeBuilder.Append("int rowCount = col1.getRowCount();\n");

            // find the number of groups, note : value count +1 = dictionary size
            // used to calculate the radix
            double totalUniques = 1;
            double worstCase = 1;
            long smallestWorstCaseProduct = 1;          // this is the smallest product from above that is less than MAX_LONG
            int smallestWorstCaseProductGroup = 1;      // the columnn where the smallest product starts
            int[] smallestWorstcaseGroupResets = new int[numberOfColumns];

            int j = 0;
            foreach (InMemoryColumnBase column in columns)
            {
                totalUniques = totalUniques * (1 + column.getValueCount());


                // worstCase is the running product of dictionary sizes in the current group;
                // crossing 9E+18, just below the long maximum of about 9.22E+18, starts a new
                // group holding this column alone, so each group's mixed-radix key fits in one
                // long.
                worstCase *= (1 + column.getValueCount());
                // Records the 1-based group of column j, overwritten below if this column opens a
                // new group. Example: sizes 3E9, 4E9 and 10 give 3E9, then 1.2E19, which overflows
                // so column 2 opens group 2 at 4E9, then 4E10, leaving [1,2,2].
                smallestWorstcaseGroupResets[j] = smallestWorstCaseProductGroup;
                if (worstCase > 9E+18)
                {
                    smallestWorstCaseProductGroup++;
                    worstCase = 1 + column.getValueCount();
                    smallestWorstcaseGroupResets[j] = smallestWorstCaseProductGroup;
                }


                if (smallestWorstCaseProduct < 4000000000L)
                {
                    smallestWorstCaseProduct *= (1 + column.getValueCount());
                }
                j++;
            }

            string typename = "";
            // One group packs into a plain long; more groups use a type named group{G}f whose
            // fields n1 to nG the emitted code fills, one long per group.
            if (smallestWorstCaseProductGroup == 1)
            {
                typename = "long";
            }
            else
                typename = "group" + smallestWorstCaseProductGroup.ToString() + "f";


            codeBuilder.Append("int parallel_chunks = 32;\n");

            codeBuilder.Append(
                "int uniqueValues = 0;\r\n" +
                "                DictionaryInt<GROUPTYPE> lookupDict = null;\r\n" +
                "                Join_N[] outputXref = null;");
            codeBuilder.Append("\n");


            // nullValue is the key for rows the emitted null check selects; each of its group
            // fields is set below to the product of that group's sizes, one past the largest real
            // key in that group.
            codeBuilder.Append(" GROUPTYPE nullValue = default(GROUPTYPE);");

            // construct the radicies
            codeBuilder.Append("long radix" + (numberOfColumns).ToString() + "P=1;\n"); // the last radix is always 1
            // Radices are built right to left inside each group: a group's last column gets 1 and
            // each earlier one gets the next radix times the next column's size. Example: one
            // group with valCounts 9, 4 and 2 gives radix3P=1, radix2P=3 and radix1P=15, so
            // indices (9,4,2) pack to 15*9+3*4+2=149.
            for (i = numberOfColumns - 1; i >= 1; i--)
            {
                if (smallestWorstcaseGroupResets[i - 1] != smallestWorstcaseGroupResets[i])
                {
                    codeBuilder.Append("long radix" + i.ToString() + "P=1;\n");                   
                }
                else
                       codeBuilder.Append("long radix" + i.ToString() + "P=radix" + (i + 1).ToString() + "P*(1+valCount" + (i + 1).ToString() + ");\n");

            }
            j = 0;
            // Only the first column of each group emits a line, since group numbers start at 1 and
            // j starts at 0. With the sizes above, radix 15 times size 10 gives a nullValue of
            // 150, one past the largest key 149.
            for( i = 1; i <=numberOfColumns; i++)
            {
                if (smallestWorstcaseGroupResets[i-1] != j)
                {
                    j = smallestWorstcaseGroupResets[i-1];
                    codeBuilder.Append("nullValue.n" + j.ToString() + "=radix" + i.ToString() + "P *(long)(1+valCount" + i.ToString() + "); \n");
                }
            }
                       
            codeBuilder.Append(
                "irdb.Timer arraySetupTimer = new irdb.Timer(\"Array Setup\");\r\n" +
                "                arraySetupTimer.start();");
            codeBuilder.Append("\n");

            codeBuilder.Append("GROUPTYPE [] workLong = new GROUPTYPE [rowCount];\n");

            // Rows are split into 32 ranges; the bounds use long products so rowCount*k cannot
            // overflow int. Example: 100 rows give chunk 0 rows 0-2, chunk 1 rows 3-5 and chunk 31
            // rows 96-99, so the last chunk ends at rowCount.
            codeBuilder.Append(
            " Parallel.For(0, parallel_chunks, ParallelHelper.getParallelOptions(), (long k) =>\r\n" +
            "                    {\r\n" +
            "                        int rowStart = (int)((long)rowCount * k / parallel_chunks);\r\n" +
            "                        int rowEnd = (int)((long)rowCount * (k + 1) / parallel_chunks);\r\n" +
            " \r\n " +
            "                    if (k == parallel_chunks) rowEnd = rowCount;");
            codeBuilder.Append("\n");
            
            for (i = 1; i < smallestWorstCaseProductGroup; i++)
            {
                codeBuilder.Append("long groupIndexP" + i.ToString() + " = 0;\n");
            }
            // The packing expression below reads lookup1P to lookupNP, which the text from these
            // JoinNGenerator calls must define for each row kk.
            codeBuilder.Append(JoinNGenerator.declareLookup(numberOfColumns));
            
            codeBuilder.Append(
                    "for (int kk = rowStart; kk < rowEnd; kk++)\r\n" +
            "                        { ");
            codeBuilder.Append("\n");

            codeBuilder.Append(JoinNGenerator.generateLookup(numberOfColumns));
            // Rows the emitted null check selects get nullValue as their key instead of a packed
            // one.
            codeBuilder.Append("if (");

            codeBuilder.Append(JoinNGenerator.generateLookupIsNullCheck(numberOfColumns));
            codeBuilder.Append("){\n");
            codeBuilder.Append("workLong[kk] = nullValue;\n");
            codeBuilder.Append("}else{\n");

            // Writes one assignment per group. The first column of a group opens workLong[kk].nG=,
            // later columns add a + term, and the group's last column ends the statement with its
            // bare index because its radix is 1. Groups [1,2,2] emit workLong[kk].n1=lookup1P;
            // workLong[kk].n2=radix2P*(long)lookup2P+lookup3P;
            j = 0;
            bool empty=false;
            for (i = 1; i <= numberOfColumns; i++)
            {
                if (smallestWorstcaseGroupResets[i - 1] > j)
                {
                    j = smallestWorstcaseGroupResets[i - 1];
                    codeBuilder.Append("workLong[kk].n" + j.ToString() + "=");
                    // empty suppresses the + right after a group's opening assignment and is
                    // cleared after each column.
                    empty = true;
                }
                if (!empty)
                    codeBuilder.Append("+");
                empty = false;
                if (i < numberOfColumns && smallestWorstcaseGroupResets[i - 1]==smallestWorstcaseGroupResets[i])
                {
                    codeBuilder.Append("radix" + i.ToString() + "P*(long)lookup" + i.ToString() + "P");
                    
                }
                else
                    codeBuilder.Append("lookup" + i.ToString() + "P;");
            }
            codeBuilder.Append("}\r\n                    }\r\n                });\r\n");
            codeBuilder.Append("\r\n                arraySetupTimer.stop();\r\n                arraySetupTimer.displayTimings();");
            // Sorting brings equal keys together so the scan below can find distinct keys by
            // comparing neighbours; that scan also relies on the null sentinel ending up at the
            // end.
            codeBuilder.Append("irdb.Timer sortTimer = new irdb.Timer(\"Sort\");\r\n                sortTimer.start();            \r\nirdb.sort.PQuickSort.QuicksortParallel<GROUPTYPE>(workLong);\r\n                sortTimer.stop();\r\n                sortTimer.displayTimings(); ");
            codeBuilder.Append("\n");

            // A null first key leaves the count at 0. Otherwise each change between neighbours
            // adds one key, the null sentinel included, and a trailing null is subtracted again.
            // Example: sorted [3,3,5,null,null] counts 3 and then drops to 2, with longList
            // [3,5,null]; only the first uniqueValues entries are used afterwards.
            codeBuilder.Append(
            " GROUPTYPE currentValue = workLong[0], nextValue = default(GROUPTYPE);\r\n" +
            "                    List<GROUPTYPE> longList = new List<GROUPTYPE>();\r\n" +
            "                    if (currentValue !=nullValue)\r\n" +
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
            "\r\n " +
            "                        currentValue = nextValue;\r\n" +
            "                    }\r\n" +
            "\r\n" +
            "                    if (currentValue == nullValue && uniqueValues > 0 )\r\n" +
            "                    {\r\n                        uniqueValues--;\r\n                    }\r\n" +
            "\r\n" +
            "\r\n" +
            "                    irdb.Timer xrefTimer = new irdb.Timer(\"xref\");\r\n" +
            "                    xrefTimer.start();\r\n" +
            "\r\n" +
            "                lookupDict = new DictionaryInt<GROUPTYPE>(uniqueValues);\r\n" +
            "                outputXref = new Join_N[uniqueValues + 1];\r\n" +
            "\r\n" +
            "                int outputCount = 0;\r\n" +
            "                int outputCount2 = 0;");
            codeBuilder.Append("\n");

            // Two tasks run side by side over the first uniqueValues keys of longList: one unpacks
            // each key into outputXref in parallel chunks, the other adds the keys to lookupDict
            // one at a time. Slot outputXref[uniqueValues] keeps its default value and is the
            // entry that null rows point to.
            codeBuilder.Append(
            "Parallel.Invoke(() =>\r\n" +
            "                    {\r\n" +
            "                Parallel.For(0, parallel_chunks, ParallelHelper.getParallelOptions(), (long k) =>\r\n" +
            "                {\r\n" +
            "                    int rowStart = (int)((long)uniqueValues * k / parallel_chunks);\r\n" +
            "                    int rowEnd = (int)((long)uniqueValues * (k + 1) / parallel_chunks);\r\n" +
            "                    Join_N newValueP = new Join_N();");
            codeBuilder.Append("\n");

            // Each chunk gets its own groupIndex working copies, one per group, because unpacking
            // consumes them key by key.
            for (i = 1; i <= smallestWorstCaseProductGroup; i++)
            {
                codeBuilder.Append("long groupIndex" + i.ToString()+"=0;");
            }
            codeBuilder.Append(JoinNGenerator.declareLLookup(numberOfColumns, "P"));
            codeBuilder.Append(
                "if (k == parallel_chunks) rowEnd = uniqueValues;\r\n" +
            "\r\n" +
            "                    for (int kk = rowStart; kk < rowEnd; kk++)\r\n" +
            "                    {");
            codeBuilder.Append("\n");

            for (i = 1; i <= smallestWorstCaseProductGroup; i++)
            {
                codeBuilder.Append("groupIndex" + i.ToString() + "=longList[kk].n" + i.ToString()+";");
            }
            string worstSuffix = "P";
            // Unpacking divides the group's remaining key by each column's radix and subtracts the
            // part taken; the last column keeps what is left. Example: 149 with radices 15 and 3
            // gives 149/15=9 remainder 14, then 14/3=4 remainder 2, so indices (9,4,2), each then
            // read from that column's xref.
            for (i = 1; i <= numberOfColumns; i++)
            {
                if (i < numberOfColumns)
                {
                    codeBuilder.Append("llookup" + i.ToString() + "P=(int)(groupIndex" + smallestWorstcaseGroupResets[i - 1].ToString() + "/radix" + i.ToString() + "P);\n");
                    codeBuilder.Append("groupIndex" + smallestWorstcaseGroupResets[i-1].ToString() + "-=(long)llookup" + i.ToString() + "P*radix" + i.ToString() + "P;\n");
                }
                else
                    codeBuilder.Append("llookup" + i.ToString() + worstSuffix + "=(int)(groupIndex" + smallestWorstcaseGroupResets[i-1].ToString() + ");\n");
              codeBuilder.Append("newValue" + worstSuffix + ".p" + i.ToString() + " = xref" + i.ToString() + "[llookup" + i.ToString() + worstSuffix + "];\n");
            }
            codeBuilder.Append(
  
            "   outputXref[kk] = newValueP;                           \r\n" +
            "                        }\r\n" +
            "                        });\r\n" +
            "                    }, () =>\r\n" +
            "                    {\r\n" +
            "                        bool addedKey=false;\r\n" +
            "                        for (int kk = 0; kk < uniqueValues; kk++)\r\n" +
            "                        {\r\n" +
            "                            lookupDict.GetOrAddValueRef(longList[kk], out addedKey);\r\n" +
            "                        }\r\n" +
            "                    });\r\n" +
            "                    xrefTimer.stop();\r\n" +
            "                    xrefTimer.displayTimings();\r\n                ");

            // A dictionary count below uniqueValues means the same key appeared more than once in
            // longList, so the neighbour scan and the dictionary disagree; the generated method
            // throws rather than build a column on that.
            codeBuilder.Append(
            "if (lookupDict.Count != uniqueValues)\r\n" +
            "                {\r\n" +
            "                    throw new Exception(\"Combined Column, uniqueness miscount exception\");\r\n" +
            "                }");
            codeBuilder.Append("\n");

            // outputInt holds one entry per row plus a trailing one; null rows and the trailing
            // entry get uniqueValues, the extra outputXref slot.
            codeBuilder.Append("irdb.Timer lookupTimer = new irdb.Timer(\"Lookup\");\r\n" +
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

            codeBuilder.Append("\n");
            codeBuilder.Append(JoinNGenerator.declareLookup(numberOfColumns));
            
            // groupIndexP belongs to each chunk and is rebuilt for every row with the same packing
            // as the first pass, so a row's key here equals the key that row had in workLong.
            codeBuilder.Append("GROUPTYPE groupIndexP=new GROUPTYPE();");

            codeBuilder.Append("for (int kk = rowStart; kk < rowEnd; kk++) {\n");
            codeBuilder.Append(JoinNGenerator.generateLookup(numberOfColumns));
            codeBuilder.Append("if (\n");
            codeBuilder.Append(JoinNGenerator.generateLookupIsNullCheck(numberOfColumns));
            codeBuilder.Append("){\n");
            codeBuilder.Append("outputInt[kk] = uniqueValues;\r\n                }  else\r\n                {");

           codeBuilder.Append("\n");
            j = 0;
            empty = false;
            // Emits the same packing text as the first pass but targets groupIndexP; the two loops
            // must stay in step, or keys built here would not match those stored in lookupDict.
            for (i = 1; i <= numberOfColumns; i++)
            {
                if(smallestWorstcaseGroupResets[i-1]>j)
                {
                    j=smallestWorstcaseGroupResets[i-1];
                    codeBuilder.Append("groupIndexP.n" + j.ToString() + "=");
                    empty = true;
                }
                if (!empty)
                    codeBuilder.Append("+");
                empty = false;
                if (i < numberOfColumns && smallestWorstcaseGroupResets[i-1] == smallestWorstcaseGroupResets[i])
                {
                    codeBuilder.Append("radix" + i.ToString() + "P*(long)lookup" + i.ToString() + "P");
                    
                }
                else
                    codeBuilder.Append("lookup" + i.ToString() + "P;");
            }

            // Every non-null row's key was produced by the same expression as the keys added to
            // lookupDict, so the indexer finds it.
            codeBuilder.Append("outputInt[kk] = lookupDict[groupIndexP];\r\n                }");
            codeBuilder.Append(" }\r\n                });");
            codeBuilder.Append("\n");

            // The finished column gets the unique structs as its xref, uniqueValues as its value
            // count and outputInt as its per-row compiled values, and is marked compiled and
            // sorted before postCompile.
            codeBuilder.Append(
            "outputInt[rowCount] = uniqueValues;\r\n" +
            "\r\n" +
            "            newCol.setXref(outputXref);\r\n" +
            "            newCol.setRowCount(rowCount);\r\n" +
            "            newCol.setValueCount(uniqueValues);\r\n" +
            "            newCol.setCompiledValues(outputInt);\r\n" +
            "            newCol.setCompiled();\r\n" +
            "            newCol.setSorted();\r\n" +
            "            newCol.postCompile();\r\n" +
            "\r\n" +
            "            lookupTimer.stop();\r\n" +
            "            lookupTimer.displayTimings(); ");

            codeBuilder.Append("\n");
            codeBuilder.Append(
            "StringBuilder columnName = new StringBuilder();\n");
            // The hidden column is named by joining the source column names with ||, for example
            // a||b||c, under the first column's table.
            for (i = 1; i <= numberOfColumns; i++)
            {
                if (i > 1)
                    codeBuilder.Append("columnName.Append(\"||\");\n");
                codeBuilder.Append("columnName.Append(col" + i.ToString() + ".getColumnName());\n");
            }

            codeBuilder.Append("newCol.setName(col1.getTableName(),columnName.ToString());\r\n" +
            "                newCol.setHidden(true);\r\n" +
            "                newCol.combinedColumn = true;\r\n" +
            "                return newCol;\r\n            ");
            codeBuilder.Append("}\n");
            codeBuilder.Append("}\n");

            // Placeholders are resolved only after all text is written. With one group, .n1 is
            // removed as plain text wherever it appears, including nullValue.n1 and
            // longList[kk].n1, so the keys read and write the long directly.
            codeBuilder.Replace("GROUPTYPE", typename);
            if (smallestWorstCaseProductGroup == 1)
                codeBuilder.Replace(".n1", "");

            // Join_N becomes the closed struct type, for example Join_2<int,string> for columns
            // whose getDataTypeCS text is int and string; the class-name placeholder is left for
            // the caller to fill.
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append("Join_" + numberOfColumns.ToString() + "<");
            i = 1;
            for (i = 1; i <= numberOfColumns; i++)
            {
                if (i > 1)
                    sb.Append(",");

                sb.Append(columns[i - 1].getDataTypeCS());
            }
            sb.Append(">");

            codeBuilder = codeBuilder.Replace("Join_N", sb.ToString());
            return codeBuilder.ToString();
        }

        /// <summary>
        /// Generates the source, compiles it only on a cache miss, runs constructColumn on the same
        /// columns and returns the new column. A failure to compile or to run throws
        /// JoinCodeGenException, and in the run case the original exception is kept as
        /// innerException.
        /// </summary>
        public static InMemoryColumnBase constuctColumnAndExec(List<InMemoryColumnBase> columns)
        {
            string debugText = "";
            string program = generateCode(columns);
            System.Text.StringBuilder debugTextBuilder = new System.Text.StringBuilder();

            // The key is the text before the class name is inserted, so column lists of equal
            // shape share one compiled class even though each compile gets a fresh name.
            string key = program;
            IJoinStructConstructColumn q = null;
            Timer compileTimer = new Timer("Compilation");
            bool punt = false;// only used for debugging
            if (compiledCode.ContainsKey(key))
            {
                q = compiledCode[key];
                if (InMemoryDatabase.ATTACH_CODE_TO_DEBUGTEXT)
                {
                    debugTextBuilder.AppendLine();
                    debugTextBuilder.Append(key);
                    debugTextBuilder.AppendLine();
                    debugTextBuilder.AppendLine("Hash=" + key.GetHashCode().ToString());
                }
            }
            else
            {
                // create a new class name
                string classname = InMemoryDatabase.generateClassName();
                debugTextBuilder.Append("Classname=" + classname);
                debugTextBuilder.AppendLine();

                // insert that name, generating code that we will compile
                program = program.Replace("@@compiledAssemblyname", classname);

                debugTextBuilder.Append(program);

                // save the code,   primarilly for debugging.
                lastCode = program;
                string compilerErrors = "";

                // InMemoryDatabase.useRoslyn picks the compiler; either result is cast with as, so
                // an object of another type leaves q null, the same as a failed compile.
                if (InMemoryDatabase.useRoslyn)
                {
                    RosCompile r = new RosCompile();
                    q = r.compile(program, classname, out compilerErrors) as IJoinStructConstructColumn;
                }
                else
                {
                    QueryCompiler k = new QueryCompiler();
                    q = k.compile(program, classname, out compilerErrors) as IJoinStructConstructColumn;
                }
                if (q != null)
                {
                    // The lock together with the second ContainsKey logs at most one A per stored
                    // key; a thread that loses the race still uses its own q for this call.
                    lock (compile_lock)
                    {
                        if (!compiledCode.ContainsKey(key))
                        {
                            if (InMemoryDatabase.DEBUG_COMPILATION_METHOD)
                                ConLogger.Write("A");
                            compiledCode.TryAdd(key, q);
                        }
                    }
                }
                else
                {
                    // With a null q the debug text gains this marker and any compiler errors, and
                    // the exception thrown further down carries them.
                    debugTextBuilder.Append("@@q is null");
                    debugTextBuilder.AppendLine();
                    if (compilerErrors.Length > 0)
                    {
                        debugTextBuilder.AppendLine("Compilation Errors:");
                        debugTextBuilder.AppendLine(compilerErrors);
                    }
                }
            }
            debugText = debugTextBuilder.ToString();
            // The compile timer is added to the database-wide compilation total whether this call
            // compiled or hit the cache.
            if (!InMemoryDatabase.DisableTimers)
            {
                compileTimer.stop();
                InMemoryDatabase.compilationTimer.addElapsed(compileTimer);
            }
            Timer runTimer = new Timer();
            InMemoryColumnBase queryResult = null;
            if (q != null)
            {
                if (!InMemoryDatabase.DisableTimers)
                    runTimer.start();
                try
                {
                    if (punt == false)
                    {
                        queryResult = q.constructColumn(columns);
                    }
                }
                catch (System.Exception e)
                {
                    // Exceptions from the generated code, including its uniqueness miscount, are
                    // rethrown wrapped, together with the debug text built so far.
                    string exceptionReason = "Exception Executing Query " + e.ToString();
                    debugText = debugTextBuilder.ToString();
                    throw new JoinCodeGenException(exceptionReason) { debugText = debugText, innerException = e };
                }
                if (!InMemoryDatabase.DisableTimers)
                    runTimer.stop();
                return queryResult;
            }
            else
            {
                // Reached only when q is null, that is when compilation failed or its result did
                // not implement IJoinStructConstructColumn.
                throw new JoinCodeGenException("Could not compile program for Constructing Joined Column.")
                { debugText = debugText };
            }
        }
    }
}
