using System.Collections.Generic;
using System.Text;

namespace irdb
{
    /// <summary>
    /// Prepares the "x IN (subquery)" tests of a query that is compiled to C#.
    /// The constructor walks the query (select list and where clause); each IN subquery runs its subquery
    /// and adds the result column to columns (its index is the one the expression's code reads). The lists
    /// are passed to the compiled query as the parameters insubs, insubsarr and inshortvalues:
    ///   columns[i]     - the subquery result column,
    ///   arr_lookups[i] - a bitmap over value ids for the test, when one was built (else null),
    ///   shortValues[i] - a short list of matching value ids, when one was built (else null).
    /// genSetupCode() declares a typed variable insub_col{i} per result column.
    /// </summary>
    public class InSubqueryCodeGenerator
    {
        public List<InMemoryColumnBase> columns = new List<InMemoryColumnBase>();
        public List<uint[]> arr_lookups = new List<uint[]>();
        public List<int[]> shortValues = new List<int[]>();

        public InSubqueryCodeGenerator(InMemoryDatabase db, InMemoryQuery query)
        {
            // With a null query all lists stay empty and genSetupCode returns an empty string.
            if (query != null)
            {
                query.compileInSubQueries(db, this);
            }
        }

        /// <summary>Declarations of the variables of every registered IN subquery.</summary>
        public string genSetupCode()
        {
            // subqueries registered by adding their column directly have no lookups: keep the lists aligned
            while (arr_lookups.Count < columns.Count)
            {
                arr_lookups.Add(null);
            }
            while (shortValues.Count < columns.Count)
            {
                shortValues.Add(null);
            }
            StringBuilder code = new StringBuilder();
            for (int i = 0; i < columns.Count; i++)
            {
                string idx = i.ToString();
                // A null column gets no insub_col declaration, but still its arr and short
                // variables, so index i keeps matching the expression code.
                if (columns[i] != null)
                {
                    string csType = columns[i].getDataTypeCS();
                    // The cast only succeeds when the column's runtime type is InMemoryColumn of
                    // the type named by getDataTypeCS.
                    code.Append("InMemoryColumn<" + csType + "> insub_col" + idx + " = (InMemoryColumn<" + csType + ">)insubs[" + idx + "];");
                }
                code.Append("uint[] insub_arr" + idx + " = insubsarr[" + idx + "];");
                code.Append("int[] insub_short" + idx + " = inshortvalues[" + idx + "];");
            }
            return code.ToString();
        }
    }
}
