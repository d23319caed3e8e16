using System.Collections.Generic;
using System.Text;

namespace irdb
{
    /// <summary>
    /// Narrows the main loop of a compiled query over a table sorted on its clustered column.
    /// The where clause (WhereExpression.compileClusteredIndexHelper) may limit the rows to
    /// startRow..endRow (both included; the defaults cover the whole table); a join with a small
    /// table (QueryTable.compileClusteredIndexJoinHelper) may limit them to the row ranges of the
    /// clustered values it matches, added one value id at a time with addIndex().
    /// The object is passed to the compiled query (parameter clusteredIndexHelper), whose loop header
    /// (genClusteredIndexLoop) reads these fields at run time and defines mainLoopStart, mainLoopEnd
    /// and mainLoopRows for the loop over the driving table.
    /// </summary>
    public class ClusteredIndexHelper
    {
        // above this many ranges the ranges themselves are run in parallel instead of each range in parallel chunks
        public const int PARALLEL_RANGES_CUTOFF = 64;

        public int startRow = 0;
        /// <summary>
        /// Default is one below int.MaxValue, so the generated 1 + endRow does not overflow.
        /// </summary>
        public int endRow = int.MaxValue - 1;
        public InMemoryColumnBase column;
        public InMemoryIndex index;
        public QueryField queryField;
        public string table_alias;
        /// <summary>
        /// Set by the gen methods. It is read after the header is generated, to decide whether the
        /// rows inside one range are split in parallel.
        /// </summary>
        public bool parallelInnerLoop = true;
        public List<IndexRange> ranges = new List<IndexRange>();

        /// <summary>
        /// Adds the row range of clustered value id valueIndex (from column.findIndex; negative = value not
        /// in the column, nothing to add). A range runs from startRange to endRange, both included, like the
        /// index. Ranges are kept in row order, so the rows are read in table order.
        /// </summary>
        public void addIndex(int valueIndex)
        {
            if (valueIndex < 0 || index == null || column == null || index.otm_range_start == null)
            {
                return;
            }
            // Ids beyond the index or beyond the column's value count are ignored, as are the
            // empty ranges below.
            if (valueIndex >= index.otm_range_start.Length || valueIndex >= column.getValueCount())
            {
                return;
            }
            IndexRange range = new IndexRange();
            range.startRange = index.otm_range_start[valueIndex];
            range.endRange = index.otm_range_end[valueIndex];
            if (range.endRange < range.startRange)
            {
                return;
            }
            // Insertion from the end, cheap when ids arrive in row order. The scan stops at the
            // last range starting at or before the new one, so an equal start can only sit right
            // before pos.
            int pos = ranges.Count;
            while (pos > 0 && ranges[pos - 1].startRange > range.startRange)
            {
                pos--;
            }
            if (pos > 0 && ranges[pos - 1].startRange == range.startRange)
            {
                return; // same value added twice
            }
            ranges.Insert(pos, range);
        }

        /// <summary>
        /// Loop header over the driving table ts (the clustered table): defines mainLoopStart, mainLoopEnd and
        /// mainLoopRows. With join ranges it loops over them, in sequence (the rows of each range are then split
        /// in parallel chunks) or, when there are many, in parallel (parallelInnerLoop becomes false).
        /// afterCode closes what the header opened.
        /// </summary>
        public string genClusteredIndexLoop(string ts, out string afterCode)
        {
            StringBuilder code = new StringBuilder();
            if (ranges.Count == 0)
            {
                parallelInnerLoop = true;
                afterCode = "";
                code.Append("int mainLoopStart = Math.Max(0, clusteredIndexHelper.startRow);");
                // endRow is inclusive, hence 1 + endRow as the exclusive end, clamped to the row
                // count. For example, startRow 10 and endRow 19 give rows 10 to 19, which is 10
                // rows.
                code.Append("int mainLoopEnd = Math.Min(" + ts + "_rowCount, 1 + clusteredIndexHelper.endRow);");
                // Keeps mainLoopRows at zero rather than negative when the bounds cross.
                code.Append("if (mainLoopEnd < mainLoopStart) mainLoopEnd = mainLoopStart;");
                code.Append("int mainLoopRows = mainLoopEnd - mainLoopStart;");
                return code.ToString();
            }

            if (ranges.Count > PARALLEL_RANGES_CUTOFF)
            {
                parallelInnerLoop = false;
                // With many ranges, the ranges run in parallel and each range's rows run in
                // sequence, so the loop is not parallel twice. The generated code needs variables
                // parallel_options and ts followed by _rowCount in the compiled query.
                code.Append("Parallel.ForEach(clusteredIndexHelper.ranges, parallel_options, (IndexRange ci_range) => {");
                afterCode = "});";
            }
            else
            {
                parallelInnerLoop = true;
                code.Append("foreach (IndexRange ci_range in clusteredIndexHelper.ranges) {");
                afterCode = "}";
            }
            // Each range is also cut down to the where-clause bounds.
            code.Append("int mainLoopStart = Math.Max(ci_range.startRange, Math.Max(0, clusteredIndexHelper.startRow));");
            code.Append("int mainLoopEnd = Math.Min(1 + ci_range.endRange, Math.Min(" + ts + "_rowCount, 1 + clusteredIndexHelper.endRow));");
            code.Append("if (mainLoopEnd < mainLoopStart) mainLoopEnd = mainLoopStart;");
            code.Append("int mainLoopRows = mainLoopEnd - mainLoopStart;");
            return code.ToString();
        }

        /// <summary>Loop header when the loop does not run over the clustered table: all rows of ts.</summary>
        public string genNonClusteredIndexLoop(string ts, out string afterCode)
        {
            parallelInnerLoop = true;
            afterCode = "";
            return "int mainLoopStart = 0;int mainLoopEnd = " + ts + "_rowCount;int mainLoopRows = mainLoopEnd - mainLoopStart;";
        }
    }
}
