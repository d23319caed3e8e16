using System.Collections.Generic;
using System.Text;

namespace irdb
{
    /// <summary>
    /// COUNT(DISTINCT a, b, ...) and SUM(DISTINCT a, b, ...) over a list of columns (ExpOp.LIST).
    /// Each row's combination of value ids is packed into one key, rowIndex{kk}, the same way AggFields packs
    /// a GROUP BY: value ids times radixes (radix = product of the cardinalities before it, null id included),
    /// in 64 bit segments. One segment gives a uint or long key, more give a group{N}f struct.
    /// The generated code adds the keys of each group to a HashSet of groupType; COUNT is the set size,
    /// SUM adds up the value of the first list column over the distinct keys.
    /// </summary>
    public class SumDistinctList
    {
        public string groupType;

        private int kk;
        private int segments;
        private List<QueryField> fields = new List<QueryField>();
        private List<int> segmentOf = new List<int>();
        private List<long> radixOf = new List<long>();
        private List<long> cardinalityOf = new List<long>();
        // name of the first list column in the generated code (its xref is xref_ + this)
        private string firstUniqueName;

        private string rowIndexName()
        {
            return "rowIndex" + kk.ToString();
        }

        /// <summary>
        /// Works out the key layout for select column sc (aggregate number kk) from the cardinalities of its list
        /// columns; sets sc.compCardDatatype to the key type. msg is empty when the list can be used.
        /// </summary>
        public static SumDistinctList calculateCardinatlity(InMemoryDatabase db, InMemoryQuery query, SelectColumn sc, int kk, out string msg)
        {
            msg = "";
            SumDistinctList result = new SumDistinctList();
            result.kk = kk;
            Expression listExp = sc.getExpression();
            if (listExp == null || listExp.p2_list == null || listExp.p2_list.Count == 0)
            {
                msg = "DISTINCT list aggregate without a list of columns.";
                return null;
            }

            int segment = 0;
            long radix = 1;
            foreach (Expression element in listExp.p2_list)
            {
                if (element.getExpOp() != ExpOp.DBFIELD)
                {
                    msg = "Only columns are supported in a DISTINCT list aggregate, not " + element.ToString() + ".";
                    return null;
                }
                QueryField qf = element.getQueryField();
                InMemoryColumnBase column = query.getColumn(qf);
                if (column == null)
                {
                    msg = "Could not find column " + qf.ToString() + " used in a DISTINCT list aggregate.";
                    return null;
                }
                long cardinality = 1L + column.getValueCount();
                if (radix > 1 && radix > long.MaxValue / cardinality)
                {
                    segment++;
                    radix = 1;
                }
                result.fields.Add(qf);
                result.segmentOf.Add(segment);
                result.radixOf.Add(radix);
                result.cardinalityOf.Add(cardinality);
                radix *= cardinality;
            }
            result.segments = segment + 1;
            result.firstUniqueName = query.getUniqueName(result.fields[0]);
            if (result.segments == 1)
            {
                result.groupType = radix <= uint.MaxValue ? "uint" : "long";
            }
            else
            {
                result.groupType = "group" + result.segments.ToString() + "f";
            }
            sc.compCardDatatype = result.groupType;
            return result;
        }

        /// <summary>Declaration of the key variable (per worker).</summary>
        public string getRowIndexSetup()
        {
            return groupType + " " + rowIndexName() + "=default(" + groupType + ");";
        }

        /// <summary>Appends the code computing the key of the current row.</summary>
        public void getRowIndexCode(InMemoryDatabase db, StringBuilder code, StringBuilder radixSetup, InMemoryQuery query)
        {
            string[] segmentCode = new string[segments];
            for (int i = 0; i < fields.Count; i++)
            {
                QueryField qf = fields[i];
                string valueCode = "(long)val_" + query.getUniqueName(qf) + "[" + query.genTableCounter(qf) + "]";
                if (radixOf[i] != 1)
                {
                    valueCode = valueCode + "*" + radixOf[i].ToString() + "L";
                }
                int s = segmentOf[i];
                segmentCode[s] = segmentCode[s] == null ? valueCode : segmentCode[s] + "+" + valueCode;
            }
            code.Append(rowIndexName() + "=");
            if (segments == 1)
            {
                code.Append("(" + groupType + ")(" + segmentCode[0] + ");");
                return;
            }
            code.Append("new " + groupType + "(");
            for (int s = 0; s < segments; s++)
            {
                if (s > 0)
                {
                    code.Append(",");
                }
                code.Append(segmentCode[s]);
            }
            code.Append(");");
        }

        // value id of the first list column inside a key held in variable keyVar
        private string decodeFirstValueId(string keyVar)
        {
            string segmentValue = segments == 1 ? "(long)" + keyVar : keyVar + ".n1";
            return "(" + segmentValue + " % " + cardinalityOf[0].ToString() + "L)";
        }

        // adds to sumVar the value of the first list column of each key of set setCode, foundVar set when one is not null
        private string genSumLoop(string dataTypeCS, string setCode, string sumVar, string foundVar, InMemoryDatabase db)
        {
            string xref = "xref_" + firstUniqueName;
            StringBuilder code = new StringBuilder();
            code.Append("if (" + setCode + "!=null) { foreach (" + groupType + " sd_key in " + setCode + ") {");
            code.Append("long sd_vid=" + decodeFirstValueId("sd_key") + ";");
            code.Append("if (sd_vid < " + xref + ".Length-1) { " + sumVar + "+=(" + dataTypeCS + ")" + xref + "[sd_vid];");
            if (foundVar != null)
            {
                code.Append(foundVar + "=true;");
            }
            code.Append("} } }");
            return code.ToString();
        }

        /// <summary>SUM DISTINCT over a list, single result row: set is the HashSet of keys (code l0).</summary>
        public string genProcessOutput1Row(string dataTypeCS, string setCode, string outputType, InMemoryDatabase db, string hasRowCode)
        {
            string sum = "sd_sum" + kk.ToString();
            string found = "sd_found" + kk.ToString();
            StringBuilder code = new StringBuilder();
            code.Append(dataTypeCS + " " + sum + "=default(" + dataTypeCS + ");bool " + found + "=false;");
            code.Append(genSumLoop(dataTypeCS, setCode, sum, found, db));
            code.Append("tableResult.processOutputGen<" + dataTypeCS + ">(outputNames[" + kk.ToString() + "], " + sum + ",\"" + outputType + "\","
                + kk.ToString() + ", !" + found + ", compileResults, " + hasRowCode + ");");
            return code.ToString();
        }

        /// <summary>SUM DISTINCT over a list, one row per group (array grouping): setsCode is the HashSet[] of keys.</summary>
        public string genProcessOutputArray(string dataTypeCS, string setsCode, string outputType, InMemoryDatabase db)
        {
            string sums = "sd_sums" + kk.ToString();
            StringBuilder code = new StringBuilder();
            code.Append(dataTypeCS + "[] " + sums + "=new " + dataTypeCS + "[rowCount];");
            code.Append("for (int sd_r=0; sd_r<rowCount; sd_r++) {");
            code.Append(genSumLoop(dataTypeCS, setsCode + "[sd_r]", sums + "[sd_r]", null, db));
            code.Append("}");
            code.Append("tableResult.processOutputGen<" + dataTypeCS + ">(outputNames[" + kk.ToString() + "], " + sums + ", rowCount,\"" + outputType + "\","
                + kk.ToString() + ", compileResults);");
            return code.ToString();
        }

        /// <summary>SUM DISTINCT over a list, one row per group (hash grouping): setsCode holds blocks of 16384 HashSets.</summary>
        public string genProcessOutput2D(string dataTypeCS, string setsCode, string outputType, InMemoryDatabase db)
        {
            string sums = "sd_sums" + kk.ToString();
            StringBuilder code = new StringBuilder();
            code.Append(dataTypeCS + "[] " + sums + "=new " + dataTypeCS + "[rowCount];");
            code.Append("for (int sd_r=0; sd_r<rowCount; sd_r++) {");
            code.Append("if (" + setsCode + "[sd_r >> 14]==null) continue;");
            code.Append(genSumLoop(dataTypeCS, setsCode + "[sd_r >> 14][sd_r & 16383]", sums + "[sd_r]", null, db));
            code.Append("}");
            code.Append("tableResult.processOutputGen<" + dataTypeCS + ">(outputNames[" + kk.ToString() + "], " + sums + ", rowCount,\"" + outputType + "\","
                + kk.ToString() + ", compileResults);");
            return code.ToString();
        }
    }
}
