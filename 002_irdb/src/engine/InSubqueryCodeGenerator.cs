using System;
using System.Collections.Generic;
using System.Text;

namespace irdb
{
    /// <summary>
    /// Prepares the "x IN (subquery)" tests of a query that is compiled to C#.
    /// The constructor walks the query (select list and where clause); each IN subquery registers the
    /// column of its (already executed) subquery result with addInSubquery(), and, when x is a plain
    /// table column, that column too. For each one it keeps:
    ///   columns[i]     - the subquery result column (parameter "insubs" of the compiled query),
    ///   arr_lookups[i] - a bitmap over the value ids of the outer column, bit set = value is in the
    ///                    result (parameter "insubsarr"), or null when x is not a table column,
    ///   shortValues[i] - the matching value ids, sorted, when there are only a few of them (parameter
    ///                    "inshortvalues"), else null.
    /// genSetupCode() declares the variables the generated test reads (see getCodeFragment()).
    /// </summary>
    public class InSubqueryCodeGenerator
    {
        public const int MAX_SHORT_VALUES = 8;

        public List<InMemoryColumnBase> columns = new List<InMemoryColumnBase>();
        public List<uint[]> arr_lookups = new List<uint[]>();
        public List<int[]> shortValues = new List<int[]>();

        private InMemoryDatabase db;
        private InMemoryQuery query;

        public InSubqueryCodeGenerator(InMemoryDatabase db, InMemoryQuery query)
        {
            this.db = db;
            this.query = query;
            if (query != null)
            {
                query.compileInSubQueries(db, this);
            }
        }

        /// <summary>
        /// Registers an IN subquery. subqueryColumn is the (compiled) result column of the subquery;
        /// outerColumn is the table column tested against it, or null when the tested value is an expression.
        /// Returns the index of the lookup (used in the variable names of the generated code).
        /// </summary>
        public int addInSubquery(InMemoryColumnBase outerColumn, InMemoryColumnBase subqueryColumn)
        {
            int index = columns.Count;
            columns.Add(subqueryColumn);
            if (outerColumn == null || subqueryColumn == null)
            {
                arr_lookups.Add(null);
                shortValues.Add(null);
                return index;
            }

            // value ids 0..valueCount-1 of the outer column; id valueCount (last xref entry) is NULL and never matches
            int valueCount = outerColumn.getValueCount();
            Array outerXref = outerColumn.getXref() as Array;
            uint[] lookup = new uint[1 + ((valueCount + 1) >> 5)];
            List<int> matches = new List<int>();
            if (outerXref != null && subqueryColumn.getValueCount() > 0)
            {
                Type subqueryType = subqueryColumn.getBaseType();
                int end = Math.Min(valueCount, outerXref.Length);
                for (int valueId = 0; valueId < end; valueId++)
                {
                    object value = outerXref.GetValue(valueId);
                    if (value == null)
                    {
                        continue;
                    }
                    if (value.GetType() != subqueryType)
                    {
                        try
                        {
                            value = Convert.ChangeType(value, subqueryType);
                        }
                        catch (Exception)
                        {
                            continue;
                        }
                    }
                    if (subqueryColumn.findIndex(value) >= 0)
                    {
                        lookup[valueId >> 5] |= 1u << (valueId & 31);
                        matches.Add(valueId);
                    }
                }
            }
            arr_lookups.Add(lookup);
            shortValues.Add(matches.Count <= MAX_SHORT_VALUES ? matches.ToArray() : null);
            return index;
        }

        /// <summary>Declarations of the lookup variables of every registered IN subquery.</summary>
        public string genSetupCode()
        {
            StringBuilder code = new StringBuilder();
            for (int i = 0; i < columns.Count; i++)
            {
                string idx = i.ToString();
                if (columns[i] != null)
                {
                    string csType = columns[i].getDataTypeCS();
                    code.Append("InMemoryColumn<" + csType + "> insub_col" + idx + " = (InMemoryColumn<" + csType + ">)insubs[" + idx + "];");
                }
                code.Append("uint[] insub_arr" + idx + " = insubsarr[" + idx + "];");
                code.Append("int[] insub_short" + idx + " = inshortvalues[" + idx + "];");
            }
            return code.ToString();
        }

        /// <summary>
        /// C# test of IN subquery index: with a lookup bitmap valueCode must be the value id of the outer
        /// column; without one it must be the value itself, looked up in the result column.
        /// </summary>
        public string getCodeFragment(int index, string valueCode)
        {
            string idx = index.ToString();
            int[] shortList = shortValues[index];
            if (arr_lookups[index] != null)
            {
                if (shortList != null)
                {
                    if (shortList.Length == 0)
                    {
                        return "false";
                    }
                    StringBuilder test = new StringBuilder("(");
                    for (int k = 0; k < shortList.Length; k++)
                    {
                        if (k > 0)
                        {
                            test.Append("||");
                        }
                        test.Append("(" + valueCode + ")==" + shortList[k].ToString());
                    }
                    test.Append(")");
                    return test.ToString();
                }
                return "((insub_arr" + idx + "[(" + valueCode + ") >> 5] & (1u << ((" + valueCode + ") & 31))) != 0)";
            }
            return "(insub_col" + idx + ".findIndex(" + valueCode + ") >= 0)";
        }
    }
}
