/*
 * Turns per-group values collected by a query into a new result column of an in-memory table. For
 * each output record it computes one of four results from that record's list: a GROUP_CONCAT
 * string, a PERCENTILE_CONT double, or a MODE or PERCENTILE_DISC value. The processOutputSLS and
 * processOutputSLS2D overloads receive lists of byte, ushort or int positions that point into a
 * shared xref value array. processOutputCSL and processOutputCSL2D receive lists of the values
 * themselves. The 2D variants read the same per-record lists from an array of 16384-entry chunks.
 * Every method ends by naming the column, setting its data type, optionally compiling it and
 * inserting it at colPos through addColumnFromQuery.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Parquet;
using Parquet.Data;
using System.Collections.Concurrent;

namespace irdb
{
    /// <summary>
    /// Holds only static extension methods on InMemoryTable and keeps no state between calls. Each
    /// call depends on its arguments, the target table and, on the string paths, the shared
    /// InMemoryDatabase.sComparer.
    /// </summary>
    public static class StatsListOutput
    {
        /// <summary>
        /// Generic StatsList output handler for List&lt;byte&gt; values.
        /// </summary>
        public static void processOutputSLS<T>(this InMemoryTable table, string outputName,
            List<byte>[] results, int records, string outputDatatype, T[] xref, int colPos, bool compileResult, StatsList statsList) where T: IComparable<T>, IEquatable<T>
        {
            // Builds one output column from per-record lists of byte positions into xref, the
            // array holding the candidate values. statsList.aggop picks the branch and with it the
            // column element type: string for GROUP_CONCAT, double for PERCENTILE_CONT and T for
            // the rest. Only the first records entries of results are read, so results may be
            // longer than records but not shorter.
            AggOp operation = statsList.aggop;
            // Typed as the base class because the branches create columns of different element
            // types. The shared tail after the branches needs only setName, setDataType, compile
            // and getDataType.
            InMemoryColumnBase column = null;
            // The fraction and separator are copied from statsList before branching. percentage is
            // read only by the percentile branches, and separator only by GROUP_CONCAT.
            double percentage = statsList.percentage;
            string separator = statsList.separator;

            // GROUP_CONCAT produces text for any T, so this branch builds an
            // InMemoryColumn<string>.
            if (operation == AggOp.GROUP_CONCAT)
            {
                var tcolumn = new InMemoryColumn<string>();
                // The same StringBuilder instance is passed to calculateGroupConcat for every
                // record in the loop, so all rows go through one buffer.
                StringBuilder sb = new StringBuilder();
                // Walks record numbers 0 to records-1, and the entry added on iteration i becomes
                // row i of the column.
                for (int resultLoop = 0; resultLoop < records; resultLoop++)
                {
                    List<byte> bitsSet = results[resultLoop];
                    // A null or empty list still produces a null entry, which keeps every later
                    // row at its record number. Non-empty lists are joined by calculateGroupConcat
                    // from the xref values they point to, using separator and the isDistinct flag.
                    if (bitsSet == null || bitsSet.Count == 0)
                        tcolumn.addNull();
                    else
                        tcolumn.Add(StatsList.calculateGroupConcat(bitsSet, separator, xref, sb, statsList.isDistinct), false);
                }
                column = tcolumn;
            }
            else if (operation == AggOp.PERCENTILE_CONT)
            {
                // Results of this operation are stored as double whatever T is.
                var tcolumn = new InMemoryColumn<double>();
                // The ordering expression's type, with any nullable form reduced to its base type,
                // tells which concrete array xref really is. A nullable INT and a plain INT both
                // take the INT case.
                ExpData datatype = statsList.expDataOrderBy.removeNullableType();

                switch (datatype)
                {
                    // DATE shares this case, so for date ordering xref must be a double[]. Any
                    // other array type makes the cast below throw InvalidCastException.
                    case ExpData.DOUBLE:
                    case ExpData.DATE:
                        {
                            // Casting through object lets the compiler accept the conversion from
                            // the generic T[]. At run time it succeeds only when T is exactly
                            // double.
                            double[] _xref = (double[])(object)xref;
                            // Same null-or-empty rule as GROUP_CONCAT. Each non-empty list goes to
                            // the double[] overload of calculateCont together with the fraction
                            // from statsList.
                            for (int resultLoop = 0; resultLoop < records; resultLoop++)
                            {
                                List<byte> bitsSet = results[resultLoop];
                                if (bitsSet == null || bitsSet.Count == 0)
                                    tcolumn.addNull();
                                else
                                    tcolumn.Add(StatsList.calculateCont(bitsSet, percentage, _xref), false);
                            }
                        }
                        break;

                    // Float ordering values use the float[] overload of calculateCont, but the
                    // entry stored is still a double.
                    case ExpData.SINGLE:
                        {
                            float[] _xref = (float[])(object)xref;
                            for (int resultLoop = 0; resultLoop < records; resultLoop++)
                            {
                                List<byte> bitsSet = results[resultLoop];
                                if (bitsSet == null || bitsSet.Count == 0)
                                    tcolumn.addNull();
                                else
                                    tcolumn.Add(StatsList.calculateCont(bitsSet, percentage, _xref), false);
                            }
                        }
                        break;

                    // Decimal inputs are also stored as a double entry, so the column carries
                    // double precision rather than decimal precision.
                    case ExpData.DECIMAL:
                        {
                            decimal[] _xref = (decimal[])(object)xref;
                            for (int resultLoop = 0; resultLoop < records; resultLoop++)
                            {
                                List<byte> bitsSet = results[resultLoop];
                                if (bitsSet == null || bitsSet.Count == 0)
                                    tcolumn.addNull();
                                else
                                    tcolumn.Add(StatsList.calculateCont(bitsSet, percentage, _xref), false);
                            }
                        }
                        break;

                    // The integer cases that follow differ only in the array type xref is cast to
                    // and the calculateCont overload that gets chosen.
                    case ExpData.INT:
                        {
                            int[] _xref = (int[])(object)xref;
                            for (int resultLoop = 0; resultLoop < records; resultLoop++)
                            {
                                List<byte> bitsSet = results[resultLoop];
                                if (bitsSet == null || bitsSet.Count == 0)
                                    tcolumn.addNull();
                                else
                                    tcolumn.Add(StatsList.calculateCont(bitsSet, percentage, _xref), false);
                            }
                        }
                        break;

                    case ExpData.LONG:
                        {
                            long[] _xref = (long[])(object)xref;
                            for (int resultLoop = 0; resultLoop < records; resultLoop++)
                            {
                                List<byte> bitsSet = results[resultLoop];
                                if (bitsSet == null || bitsSet.Count == 0)
                                    tcolumn.addNull();
                                else
                                    tcolumn.Add(StatsList.calculateCont(bitsSet, percentage, _xref), false);
                            }
                        }
                        break;

                    case ExpData.SHORT:
                        {
                            short[] _xref = (short[])(object)xref;
                            for (int resultLoop = 0; resultLoop < records; resultLoop++)
                            {
                                List<byte> bitsSet = results[resultLoop];
                                if (bitsSet == null || bitsSet.Count == 0)
                                    tcolumn.addNull();
                                else
                                    tcolumn.Add(StatsList.calculateCont(bitsSet, percentage, _xref), false);
                            }
                        }
                        break;

                    // BYTE here names the type of the ordered values in xref. It is unrelated to
                    // the byte positions held in results.
                    case ExpData.BYTE:
                        {
                            byte[] _xref = (byte[])(object)xref;
                            for (int resultLoop = 0; resultLoop < records; resultLoop++)
                            {
                                List<byte> bitsSet = results[resultLoop];
                                if (bitsSet == null || bitsSet.Count == 0)
                                    tcolumn.addNull();
                                else
                                    tcolumn.Add(StatsList.calculateCont(bitsSet, percentage, _xref), false);
                            }
                        }
                        break;
                }
                column = tcolumn;
            }
            else
            {
                // MODE and PERCENTILE_DISC take their results from xref, so the column keeps T,
                // the element type of xref.
                InMemoryColumn<T> tcolumn = new InMemoryColumn<T>();
                for (int resultLoop = 0; resultLoop < records; resultLoop++)
                {
                    List<byte> bitsSet = results[resultLoop];
                    if (bitsSet == null || bitsSet.Count == 0)
                        tcolumn.addNull();
                    else
                    {
                        // This switch handles only MODE and PERCENTILE_DISC for non-empty rows.
                        switch (operation)
                        {
                            case AggOp.MODE:
                                {
                                    // calculateMode yields a byte position, not a value: a result
                                    // of 3 stores xref[3]. The position must be below xref.Length
                                    // or the lookup throws.
                                    byte index = StatsList.calculateMode(bitsSet);
                                    // The flag passed to Add is true exactly when the chosen
                                    // position is the last slot of xref, for example position 9
                                    // when xref has 10 entries. Every Add outside the index-based
                                    // MODE cases passes false.
                                    tcolumn.Add(xref[index], index == xref.Length-1);
                                }
                                break;

                            case AggOp.PERCENTILE_DISC:
                                {
                                    // calculateDisc receives xref itself along with the positions
                                    // and hands back a T, so no separate lookup by position
                                    // happens here.
                                    T value = StatsList.calculateDisc(bitsSet, xref, percentage);
                                    tcolumn.Add(value, false);
                                }
                                break;
                        }
                    }
                }
                column = tcolumn;
            }

            // Naming and typing come before compile and before insertion. The type handed to
            // addColumnFromQuery is read back from the column through getDataType, so setDataType
            // has to run before that call.
            column.setName(table.getTableName(), outputName);
            column.setDataType(outputDatatype);
            // When compileResult is false, the column is inserted without compile being called.
            if (compileResult)
                column.compile();
            // Places the finished column under outputName at index colPos of the table this method
            // extends.
            table.addColumnFromQuery(outputName, column.getDataType(), column, colPos);
        }

/// <summary>
/// Generic StatsList output handler for List&lt;ushort&gt; values.
/// </summary>
public static void processOutputSLS<T>(this InMemoryTable table, string outputName,
    List<ushort>[] results, int records, string outputDatatype, T[] xref, int colPos, bool compileResult, StatsList statsList) where T: IComparable<T>, IEquatable<T>
{
    // Same flow as the byte overload, except that each list holds ushort positions, so xref
    // entries up to index 65535 can be reached.
    AggOp operation = statsList.aggop;
    InMemoryColumnBase column = null;
    double percentage = statsList.percentage;
    string separator = statsList.separator;

    // Created before the operation test, so it is allocated on every call even though only the
    // GROUP_CONCAT loop uses it. That loop hands this one instance to each row's
    // calculateGroupConcat call.
    StringBuilder sb = new StringBuilder();
    if (operation == AggOp.GROUP_CONCAT)
    {
        var tcolumn = new InMemoryColumn<string>();
        for (int resultLoop = 0; resultLoop < records; resultLoop++)
        {
            List<ushort> bitsSet = results[resultLoop];
            // A missing or empty list becomes a null entry, so row i still lines up with
            // results[i].
            if (bitsSet == null || bitsSet.Count == 0)
                tcolumn.addNull();
            else
                tcolumn.Add(StatsList.calculateGroupConcat(bitsSet, separator, xref, sb, statsList.isDistinct), false);
        }
        column = tcolumn;
    }
    else if (operation == AggOp.PERCENTILE_CONT)
    {
        // Percentile results go into a double column regardless of T.
        var tcolumn = new InMemoryColumn<double>();
        // Nullable variants collapse onto their base type, so one case serves both forms.
        ExpData datatype = statsList.expDataOrderBy.removeNullableType();

        switch (datatype)
        {
            // Date ordering values are read from a double[] xref, as in the byte overload.
            case ExpData.DOUBLE:
            case ExpData.DATE:
                {
                    // The cast through object throws InvalidCastException unless T is double.
                    double[] _xref = (double[])(object)xref;
                    for (int resultLoop = 0; resultLoop < records; resultLoop++)
                    {
                        List<ushort> bitsSet = results[resultLoop];
                        if (bitsSet == null || bitsSet.Count == 0)
                            tcolumn.addNull();
                        else
                            tcolumn.Add(StatsList.calculateCont(bitsSet, percentage, _xref), false);
                    }
                }
                break;

            // The float case also stores its calculateCont result as a double.
            case ExpData.SINGLE:
                {
                    float[] _xref = (float[])(object)xref;
                    for (int resultLoop = 0; resultLoop < records; resultLoop++)
                    {
                        List<ushort> bitsSet = results[resultLoop];
                        if (bitsSet == null || bitsSet.Count == 0)
                            tcolumn.addNull();
                        else
                            tcolumn.Add(StatsList.calculateCont(bitsSet, percentage, _xref), false);
                    }
                }
                break;

            // Decimal positions are resolved against a decimal[] xref, and the stored entry is a
            // double.
            case ExpData.DECIMAL:
                {
                    decimal[] _xref = (decimal[])(object)xref;
                    for (int resultLoop = 0; resultLoop < records; resultLoop++)
                    {
                        List<ushort> bitsSet = results[resultLoop];
                        if (bitsSet == null || bitsSet.Count == 0)
                            tcolumn.addNull();
                        else
                            tcolumn.Add(StatsList.calculateCont(bitsSet, percentage, _xref), false);
                    }
                }
                break;

            case ExpData.INT:
                {
                    int[] _xref = (int[])(object)xref;
                    for (int resultLoop = 0; resultLoop < records; resultLoop++)
                    {
                        List<ushort> bitsSet = results[resultLoop];
                        if (bitsSet == null || bitsSet.Count == 0)
                            tcolumn.addNull();
                        else
                            tcolumn.Add(StatsList.calculateCont(bitsSet, percentage, _xref), false);
                    }
                }
                break;

            case ExpData.LONG:
                {
                    long[] _xref = (long[])(object)xref;
                    for (int resultLoop = 0; resultLoop < records; resultLoop++)
                    {
                        List<ushort> bitsSet = results[resultLoop];
                        if (bitsSet == null || bitsSet.Count == 0)
                            tcolumn.addNull();
                        else
                            tcolumn.Add(StatsList.calculateCont(bitsSet, percentage, _xref), false);
                    }
                }
                break;

            case ExpData.SHORT:
                {
                    short[] _xref = (short[])(object)xref;
                    for (int resultLoop = 0; resultLoop < records; resultLoop++)
                    {
                        List<ushort> bitsSet = results[resultLoop];
                        if (bitsSet == null || bitsSet.Count == 0)
                            tcolumn.addNull();
                        else
                            tcolumn.Add(StatsList.calculateCont(bitsSet, percentage, _xref), false);
                    }
                }
                break;

            // byte[] here refers to the ordered values, not to the ushort positions in results.
            case ExpData.BYTE:
                {
                    byte[] _xref = (byte[])(object)xref;
                    for (int resultLoop = 0; resultLoop < records; resultLoop++)
                    {
                        List<ushort> bitsSet = results[resultLoop];
                        if (bitsSet == null || bitsSet.Count == 0)
                            tcolumn.addNull();
                        else
                            tcolumn.Add(StatsList.calculateCont(bitsSet, percentage, _xref), false);
                    }
                }
                break;
        }
        column = tcolumn;
    }
    else
    {
        // MODE and PERCENTILE_DISC keep T as the element type because their results come from
        // xref.
        InMemoryColumn<T> tcolumn = new InMemoryColumn<T>();
        for (int resultLoop = 0; resultLoop < records; resultLoop++)
        {
            List<ushort> bitsSet = results[resultLoop];
            if (bitsSet == null || bitsSet.Count == 0)
                tcolumn.addNull();
            else
            {
                switch (operation)
                {
                    case AggOp.MODE:
                        {
                            // calculateMode returns a ushort position, and xref[index] turns it
                            // into the stored value. For example, index 300 reads xref[300], a
                            // slot that byte positions could not address.
                            ushort index = StatsList.calculateMode(bitsSet);
                            // Add's second argument is true only for the last xref slot, as in the
                            // byte overload.
                            tcolumn.Add(xref[index], index == xref.Length-1);
                        }
                        break;

                    case AggOp.PERCENTILE_DISC:
                        {
                            // Returns a T computed from the positions and xref together.
                            T value = StatsList.calculateDisc(bitsSet, xref, percentage);
                            tcolumn.Add(value, false);
                        }
                        break;
                }
            }
        }
        column = tcolumn;
    }

    // Here the type is set before the name. Either way both are done before compile and before the
    // column reaches the table.
    column.setDataType(outputDatatype);
    column.setName(table.getTableName(), outputName);
    if (compileResult)
        column.compile();
    // The type argument is read from the column after setDataType, then the column is inserted at
    // colPos.
    table.addColumnFromQuery(outputName, column.getDataType(), column, colPos);
}

/// <summary>
/// Generic StatsList output handler for List&lt;int&gt; values.
/// </summary>
public static void processOutputSLS<T>(this InMemoryTable table, string outputName,
    List<int>[] results, int records, string outputDatatype, T[] xref, int colPos, bool compileResult, StatsList statsList) where T: IComparable<T>, IEquatable<T>
{
    // Int-position variant of processOutputSLS. The lists hold int positions, so xref can be
    // indexed across its whole length. Branch choice, null handling and the finishing steps match
    // the byte and ushort overloads.
    AggOp operation = statsList.aggop;
    InMemoryColumnBase column = null;
    double percentage = statsList.percentage;
    string separator = statsList.separator;

    if (operation == AggOp.GROUP_CONCAT)
    {
        var tcolumn = new InMemoryColumn<string>();
        // Allocated inside the GROUP_CONCAT branch, so other operations do not create it. Every
        // row's call receives this same instance.
        StringBuilder sb = new StringBuilder();
        for (int resultLoop = 0; resultLoop < records; resultLoop++)
        {
            List<int> bitsSet = results[resultLoop];
            // Null or empty lists give null rows. The others are joined from the xref values they
            // point to.
            if (bitsSet == null || bitsSet.Count == 0)
                tcolumn.addNull();
            else
                tcolumn.Add(StatsList.calculateGroupConcat(bitsSet, separator, xref, sb, statsList.isDistinct), false);
        }
        column = tcolumn;
    }
    else if (operation == AggOp.PERCENTILE_CONT)
    {
        // Double column for every ordering type.
        var tcolumn = new InMemoryColumn<double>();
        // removeNullableType folds nullable ordering types onto the plain cases below.
        ExpData datatype = statsList.expDataOrderBy.removeNullableType();

        switch (datatype)
        {
            // DATE rides the DOUBLE case, so it requires a double[] xref.
            case ExpData.DOUBLE:
            case ExpData.DATE:
                {
                    // Throws InvalidCastException at this cast if T is not double.
                    double[] _xref = (double[])(object)xref;
                    for (int resultLoop = 0; resultLoop < records; resultLoop++)
                    {
                        List<int> bitsSet = results[resultLoop];
                        if (bitsSet == null || bitsSet.Count == 0)
                            tcolumn.addNull();
                        else
                            tcolumn.Add(StatsList.calculateCont(bitsSet, percentage, _xref), false);
                    }
                }
                break;

            // float[] xref; the stored result is a double.
            case ExpData.SINGLE:
                {
                    float[] _xref = (float[])(object)xref;
                    for (int resultLoop = 0; resultLoop < records; resultLoop++)
                    {
                        List<int> bitsSet = results[resultLoop];
                        if (bitsSet == null || bitsSet.Count == 0)
                            tcolumn.addNull();
                        else
                            tcolumn.Add(StatsList.calculateCont(bitsSet, percentage, _xref), false);
                    }
                }
                break;

            // decimal[] xref; the stored result is a double.
            case ExpData.DECIMAL:
                {
                    decimal[] _xref = (decimal[])(object)xref;
                    for (int resultLoop = 0; resultLoop < records; resultLoop++)
                    {
                        List<int> bitsSet = results[resultLoop];
                        if (bitsSet == null || bitsSet.Count == 0)
                            tcolumn.addNull();
                        else
                            tcolumn.Add(StatsList.calculateCont(bitsSet, percentage, _xref), false);
                    }
                }
                break;

            // int[] xref. The element type of xref and the int positions in results are
            // independent of each other.
            case ExpData.INT:
                {
                    int[] _xref = (int[])(object)xref;
                    for (int resultLoop = 0; resultLoop < records; resultLoop++)
                    {
                        List<int> bitsSet = results[resultLoop];
                        if (bitsSet == null || bitsSet.Count == 0)
                            tcolumn.addNull();
                        else
                            tcolumn.Add(StatsList.calculateCont(bitsSet, percentage, _xref), false);
                    }
                }
                break;

            case ExpData.LONG:
                {
                    long[] _xref = (long[])(object)xref;
                    for (int resultLoop = 0; resultLoop < records; resultLoop++)
                    {
                        List<int> bitsSet = results[resultLoop];
                        if (bitsSet == null || bitsSet.Count == 0)
                            tcolumn.addNull();
                        else
                            tcolumn.Add(StatsList.calculateCont(bitsSet, percentage, _xref), false);
                    }
                }
                break;

            case ExpData.SHORT:
                {
                    short[] _xref = (short[])(object)xref;
                    for (int resultLoop = 0; resultLoop < records; resultLoop++)
                    {
                        List<int> bitsSet = results[resultLoop];
                        if (bitsSet == null || bitsSet.Count == 0)
                            tcolumn.addNull();
                        else
                            tcolumn.Add(StatsList.calculateCont(bitsSet, percentage, _xref), false);
                    }
                }
                break;

            // Ordered byte values, addressed by int positions.
            case ExpData.BYTE:
                {
                    byte[] _xref = (byte[])(object)xref;
                    for (int resultLoop = 0; resultLoop < records; resultLoop++)
                    {
                        List<int> bitsSet = results[resultLoop];
                        if (bitsSet == null || bitsSet.Count == 0)
                            tcolumn.addNull();
                        else
                            tcolumn.Add(StatsList.calculateCont(bitsSet, percentage, _xref), false);
                    }
                }
                break;
        }
        column = tcolumn;
    }
    else
    {
        // T column for MODE and PERCENTILE_DISC.
        InMemoryColumn<T> tcolumn = new InMemoryColumn<T>();
        for (int resultLoop = 0; resultLoop < records; resultLoop++)
        {
            List<int> bitsSet = results[resultLoop];
            if (bitsSet == null || bitsSet.Count == 0)
                tcolumn.addNull();
            else
            {
                switch (operation)
                {
                    case AggOp.MODE:
                        {
                            // calculateMode returns an int position. A negative value, or one at
                            // or beyond xref.Length, makes xref[index] throw
                            // IndexOutOfRangeException.
                            int index = StatsList.calculateMode(bitsSet);
                            // The flag is true when index equals xref.Length-1; for a 5-entry xref
                            // that is index 4.
                            tcolumn.Add(xref[index], index == xref.Length-1);
                        }
                        break;

                    case AggOp.PERCENTILE_DISC:
                        {
                            // Uses the local copy of the fraction taken from statsList at the
                            // start.
                            T value = StatsList.calculateDisc(bitsSet, xref, percentage);
                            tcolumn.Add(value, false);
                        }
                        break;
                }
            }
        }
        column = tcolumn;
    }

    // Same finishing order as the ushort overload: type, name, optional compile, then insertion.
    column.setDataType(outputDatatype);
    column.setName(table.getTableName(), outputName);
    if (compileResult)
        column.compile();
    // The column lands at position colPos under outputName.
    table.addColumnFromQuery(outputName, column.getDataType(), column, colPos);
}

        /// <summary>
        /// Generic StatsList output handler for 2D List&lt;byte&gt; values (chunked arrays).
        /// </summary>
        public static void processOutputSLS2D<T>(this InMemoryTable table, string outputName,
            List<byte>[][] results, int records, string outputDatatype, T[] xref, int colPos, bool compileResult, StatsList statsList) where T: IComparable<T>, IEquatable<T>
        {
            // Same aggregation as the one-dimensional byte overload, but results is split into
            // chunks of 16384 lists. Record i lives at results[i >> 14][i & 0x3FFF], so record
            // 20000 is in chunk 1 at slot 3616.
            AggOp operation = statsList.aggop;
            // These locals live outside the loops because array has to survive from one iteration
            // to the next. It is replaced only when a new chunk begins.
            int arrayPosition = 0;
            // Starts null and is first set while record 0 is processed. Every loop in this method
            // begins at 0, so no slot is read before a chunk is loaded.
            List<byte>[] array = null;
            List<byte> bitsSet = null;
            // Typed as the base class so any of the three column kinds can flow into the shared
            // tail.
            InMemoryColumnBase column = null;
            double percentage = statsList.percentage;
            string separator = statsList.separator;

            // With records = 0 none of the loops run, no chunk is read and the column ends up with
            // no entries.
            if (operation == AggOp.GROUP_CONCAT)
            {
                var tcolumn = new InMemoryColumn<string>();
                // Shared buffer handed to every row's calculateGroupConcat call.
                StringBuilder sb = new StringBuilder();
                for (int resultLoop = 0; resultLoop < records; resultLoop++)
                {
                    // The low 14 bits are the slot within a chunk, from 0 to 16383; for example,
                    // record 40000 gives slot 7232.
                    arrayPosition = (resultLoop & 0x3FFF);
                    // Slot 0 marks the start of a chunk, so the chunk is fetched only then,
                    // indexed by the high bits. With records = 40000, chunks 0, 1 and 2 are
                    // loaded, and chunk 2 must hold at least 7232 lists.
                    if (arrayPosition == 0)
                        array = results[resultLoop >> 14];
                    // Reads this record's list from the cached chunk.
                    bitsSet = array[arrayPosition];
                    // Null or empty lists still add a null row so record numbers stay aligned.
                    if (bitsSet == null || bitsSet.Count == 0)
                        tcolumn.addNull();
                    else
                        tcolumn.Add(StatsList.calculateGroupConcat(bitsSet, separator, xref, sb, statsList.isDistinct), false);
                }
                column = tcolumn;
            }
            else if (operation == AggOp.PERCENTILE_CONT)
            {
                // Double column for percentile results.
                var tcolumn = new InMemoryColumn<double>();
                // Nullable forms fold onto the plain cases.
                ExpData datatype = statsList.expDataOrderBy.removeNullableType();

                switch (datatype)
                {
                    // Date values are read from a double[] xref.
                    case ExpData.DOUBLE:
                    case ExpData.DATE:
                        {
                            // The cast through object throws unless T is double.
                            double[] _xref = (double[])(object)xref;

                            // Each typed loop restarts at record 0, which reloads chunk 0 before
                            // any slot is read.
                            for (int resultLoop = 0; resultLoop < records; resultLoop++)
                            {
                                // Same slot and chunk arithmetic as the GROUP_CONCAT loop.
                                arrayPosition = (resultLoop & 0x3FFF);
                                if (arrayPosition == 0)
                                    array = results[resultLoop >> 14];
                                bitsSet = array[arrayPosition];
                                if (bitsSet == null || bitsSet.Count == 0)
                                    tcolumn.addNull();
                                else
                                    tcolumn.Add(StatsList.calculateCont(bitsSet, percentage, _xref), false);
                            }
                        }
                        break;

                    // float[] xref, stored as a double result.
                    case ExpData.SINGLE:
                        {
                            float[] _xref = (float[])(object)xref;

                            for (int resultLoop = 0; resultLoop < records; resultLoop++)
                            {
                                arrayPosition = (resultLoop & 0x3FFF);
                                if (arrayPosition == 0)
                                    array = results[resultLoop >> 14];
                                bitsSet = array[arrayPosition];
                                if (bitsSet == null || bitsSet.Count == 0)
                                    tcolumn.addNull();
                                else
                                    tcolumn.Add(StatsList.calculateCont(bitsSet, percentage, _xref), false);
                            }
                        }
                        break;

                    // decimal[] xref, stored as a double result.
                    case ExpData.DECIMAL:
                        {
                            decimal[] _xref = (decimal[])(object)xref;

                            for (int resultLoop = 0; resultLoop < records; resultLoop++)
                            {
                                arrayPosition = (resultLoop & 0x3FFF);
                                if (arrayPosition == 0)
                                    array = results[resultLoop >> 14];
                                bitsSet = array[arrayPosition];
                                if (bitsSet == null || bitsSet.Count == 0)
                                    tcolumn.addNull();
                                else
                                    tcolumn.Add(StatsList.calculateCont(bitsSet, percentage, _xref), false);
                            }
                        }
                        break;

                    // LONG comes before INT in this switch. The order of case labels does not
                    // change which one matches.
                    case ExpData.LONG:
                        {
                            long[] _xref = (long[])(object)xref;

                            for (int resultLoop = 0; resultLoop < records; resultLoop++)
                            {
                                arrayPosition = (resultLoop & 0x3FFF);
                                if (arrayPosition == 0)
                                    array = results[resultLoop >> 14];
                                bitsSet = array[arrayPosition];
                                if (bitsSet == null || bitsSet.Count == 0)
                                    tcolumn.addNull();
                                else
                                    tcolumn.Add(StatsList.calculateCont(bitsSet, percentage, _xref), false);
                            }
                        }
                        break;

                    case ExpData.INT:
                        {
                            int[] _xref = (int[])(object)xref;

                            for (int resultLoop = 0; resultLoop < records; resultLoop++)
                            {
                                arrayPosition = (resultLoop & 0x3FFF);
                                if (arrayPosition == 0)
                                    array = results[resultLoop >> 14];
                                bitsSet = array[arrayPosition];
                                if (bitsSet == null || bitsSet.Count == 0)
                                    tcolumn.addNull();
                                else
                                    tcolumn.Add(StatsList.calculateCont(bitsSet, percentage, _xref), false);
                            }
                        }
                        break;

                    case ExpData.SHORT:
                        {
                            short[] _xref = (short[])(object)xref;

                            for (int resultLoop = 0; resultLoop < records; resultLoop++)
                            {
                                arrayPosition = (resultLoop & 0x3FFF);
                                if (arrayPosition == 0)
                                    array = results[resultLoop >> 14];
                                bitsSet = array[arrayPosition];
                                if (bitsSet == null || bitsSet.Count == 0)
                                    tcolumn.addNull();
                                else
                                    tcolumn.Add(StatsList.calculateCont(bitsSet, percentage, _xref), false);
                            }
                        }
                        break;

                    // BYTE refers to the ordered values, not the byte positions in the chunks.
                    case ExpData.BYTE:
                        {
                            byte[] _xref = (byte[])(object)xref;

                            for (int resultLoop = 0; resultLoop < records; resultLoop++)
                            {
                                arrayPosition = (resultLoop & 0x3FFF);
                                if (arrayPosition == 0)
                                    array = results[resultLoop >> 14];
                                bitsSet = array[arrayPosition];
                                if (bitsSet == null || bitsSet.Count == 0)
                                    tcolumn.addNull();
                                else
                                    tcolumn.Add(StatsList.calculateCont(bitsSet, percentage, _xref), false);
                            }
                        }
                        break;
                }
                column = tcolumn;
            }
            else
            {
                // MODE and PERCENTILE_DISC keep the element type T.
                InMemoryColumn<T> tcolumn = new InMemoryColumn<T>();
                for (int resultLoop = 0; resultLoop < records; resultLoop++)
                {
                    // Slot within the current chunk.
                    arrayPosition = (resultLoop & 0x3FFF);
                    // A new chunk is fetched whenever the slot wraps to 0.
                    if (arrayPosition == 0)
                        array = results[resultLoop >> 14];
                    bitsSet = array[arrayPosition];
                    if (bitsSet == null || bitsSet.Count == 0)
                        tcolumn.addNull();
                    else
                    {
                        switch (operation)
                        {
                            case AggOp.MODE:
                                {
                                    // calculateMode returns a byte position, which is looked up in
                                    // xref.
                                    byte index = StatsList.calculateMode(bitsSet);
                                    // The flag is true only for the last xref slot.
                                    tcolumn.Add(xref[index], index == xref.Length-1);
                                }
                                break;

                            case AggOp.PERCENTILE_DISC:
                                {
                                    // Reads statsList.percentage directly instead of the local
                                    // copy; that copy was taken from the same field earlier in
                                    // this call.
                                    T value = StatsList.calculateDisc(bitsSet, xref, statsList.percentage);
                                    tcolumn.Add(value, false);
                                }
                                break;
                        }
                    }
                }
                column = tcolumn;
            }

            // Type, then name, then optional compile. addColumnFromQuery reads the type back from
            // the column.
            column.setDataType(outputDatatype);
            column.setName(table.getTableName(), outputName);
            if (compileResult)
                column.compile();
            // Inserts the column at colPos.
            table.addColumnFromQuery(outputName, column.getDataType(), column, colPos);
        }

        /// <summary>
        /// Generic StatsList output handler for 2D List&lt;ushort&gt; values (chunked arrays).
        /// </summary>
        public static void processOutputSLS2D<T>(this InMemoryTable table, string outputName,
            List<ushort>[][] results, int records, string outputDatatype, T[] xref, int colPos, bool compileResult, StatsList statsList) where T: IComparable<T>, IEquatable<T>
        {
            // Chunked counterpart of the ushort processOutputSLS. It takes ushort positions into
            // xref, with results split into chunks of 16384 lists addressed as results[i >> 14][i
            // & 0x3FFF]. Record 16384 is slot 0 of chunk 1.
            AggOp operation = statsList.aggop;
            // Slot index inside the current chunk, recomputed on every iteration.
            int arrayPosition = 0;
            // The current chunk. It is kept across iterations and replaced when the slot returns
            // to 0.
            List<ushort>[] array = null;
            // List for the current record, reassigned on every iteration.
            List<ushort> bitsSet = null;
            InMemoryColumnBase column = null;
            double percentage = statsList.percentage;
            string separator = statsList.separator;

            // With records = 0 this branch, like the others, adds no entries.
            if (operation == AggOp.GROUP_CONCAT)
            {
                var tcolumn = new InMemoryColumn<string>();
                // One buffer for every row's concatenation.
                StringBuilder sb = new StringBuilder();
                for (int resultLoop = 0; resultLoop < records; resultLoop++)
                {
                    // For example, record 16390 lands in slot 6.
                    arrayPosition = (resultLoop & 0x3FFF);
                    // Chunk 1 is loaded at record 16384 because 16384 >> 14 = 1.
                    if (arrayPosition == 0)
                        array = results[resultLoop >> 14];
                    bitsSet = array[arrayPosition];
                    // Null or empty lists add a null row.
                    if (bitsSet == null || bitsSet.Count == 0)
                        tcolumn.addNull();
                    else
                        tcolumn.Add(StatsList.calculateGroupConcat(bitsSet, separator, xref, sb, statsList.isDistinct), false);
                }
                column = tcolumn;
            }
            else if (operation == AggOp.PERCENTILE_CONT)
            {
                // Double output column.
                var tcolumn = new InMemoryColumn<double>();
                // Nullable ordering types fold onto the plain cases.
                ExpData datatype = statsList.expDataOrderBy.removeNullableType();

                switch (datatype)
                {
                    // Date values come from a double[] xref.
                    case ExpData.DOUBLE:
                    case ExpData.DATE:
                        {
                            // Fails with InvalidCastException unless T is double.
                            double[] _xref = (double[])(object)xref;

                            // Restarting at record 0 loads chunk 0 first.
                            for (int resultLoop = 0; resultLoop < records; resultLoop++)
                            {
                                arrayPosition = (resultLoop & 0x3FFF);
                                if (arrayPosition == 0)
                                    array = results[resultLoop >> 14];
                                bitsSet = array[arrayPosition];
                                if (bitsSet == null || bitsSet.Count == 0)
                                    tcolumn.addNull();
                                else
                                    tcolumn.Add(StatsList.calculateCont(bitsSet, percentage, _xref), false);
                            }
                        }
                        break;

                    // float[] xref with a double result.
                    case ExpData.SINGLE:
                        {
                            float[] _xref = (float[])(object)xref;

                            for (int resultLoop = 0; resultLoop < records; resultLoop++)
                            {
                                arrayPosition = (resultLoop & 0x3FFF);
                                if (arrayPosition == 0)
                                    array = results[resultLoop >> 14];
                                bitsSet = array[arrayPosition];
                                if (bitsSet == null || bitsSet.Count == 0)
                                    tcolumn.addNull();
                                else
                                    tcolumn.Add(StatsList.calculateCont(bitsSet, percentage, _xref), false);
                            }
                        }
                        break;

                    // decimal[] xref with a double result.
                    case ExpData.DECIMAL:
                        {
                            decimal[] _xref = (decimal[])(object)xref;

                            for (int resultLoop = 0; resultLoop < records; resultLoop++)
                            {
                                arrayPosition = (resultLoop & 0x3FFF);
                                if (arrayPosition == 0)
                                    array = results[resultLoop >> 14];
                                bitsSet = array[arrayPosition];
                                if (bitsSet == null || bitsSet.Count == 0)
                                    tcolumn.addNull();
                                else
                                    tcolumn.Add(StatsList.calculateCont(bitsSet, percentage, _xref), false);
                            }
                        }
                        break;

                    case ExpData.LONG:
                        {
                            long[] _xref = (long[])(object)xref;

                            for (int resultLoop = 0; resultLoop < records; resultLoop++)
                            {
                                arrayPosition = (resultLoop & 0x3FFF);
                                if (arrayPosition == 0)
                                    array = results[resultLoop >> 14];
                                bitsSet = array[arrayPosition];
                                if (bitsSet == null || bitsSet.Count == 0)
                                    tcolumn.addNull();
                                else
                                    tcolumn.Add(StatsList.calculateCont(bitsSet, percentage, _xref), false);
                            }
                        }
                        break;

                    case ExpData.INT:
                        {
                            int[] _xref = (int[])(object)xref;

                            for (int resultLoop = 0; resultLoop < records; resultLoop++)
                            {
                                arrayPosition = (resultLoop & 0x3FFF);
                                if (arrayPosition == 0)
                                    array = results[resultLoop >> 14];
                                bitsSet = array[arrayPosition];
                                if (bitsSet == null || bitsSet.Count == 0)
                                    tcolumn.addNull();
                                else
                                    tcolumn.Add(StatsList.calculateCont(bitsSet, percentage, _xref), false);
                            }
                        }
                        break;

                    case ExpData.SHORT:
                        {
                            short[] _xref = (short[])(object)xref;

                            for (int resultLoop = 0; resultLoop < records; resultLoop++)
                            {
                                arrayPosition = (resultLoop & 0x3FFF);
                                if (arrayPosition == 0)
                                    array = results[resultLoop >> 14];
                                bitsSet = array[arrayPosition];
                                if (bitsSet == null || bitsSet.Count == 0)
                                    tcolumn.addNull();
                                else
                                    tcolumn.Add(StatsList.calculateCont(bitsSet, percentage, _xref), false);
                            }
                        }
                        break;

                    // byte[] holds the ordered values; positions are still ushort.
                    case ExpData.BYTE:
                        {
                            byte[] _xref = (byte[])(object)xref;

                            for (int resultLoop = 0; resultLoop < records; resultLoop++)
                            {
                                arrayPosition = (resultLoop & 0x3FFF);
                                if (arrayPosition == 0)
                                    array = results[resultLoop >> 14];
                                bitsSet = array[arrayPosition];
                                if (bitsSet == null || bitsSet.Count == 0)
                                    tcolumn.addNull();
                                else
                                    tcolumn.Add(StatsList.calculateCont(bitsSet, percentage, _xref), false);
                            }
                        }
                        break;
                }
                column = tcolumn;
            }
            else
            {
                // T column for the value-returning operations.
                InMemoryColumn<T> tcolumn = new InMemoryColumn<T>();
                for (int resultLoop = 0; resultLoop < records; resultLoop++)
                {
                    arrayPosition = (resultLoop & 0x3FFF);
                    // Chunk refresh on slot 0.
                    if (arrayPosition == 0)
                        array = results[resultLoop >> 14];
                    bitsSet = array[arrayPosition];
                    if (bitsSet == null || bitsSet.Count == 0)
                        tcolumn.addNull();
                    else
                    {
                        switch (operation)
                        {
                            case AggOp.MODE:
                                {
                                    // calculateMode returns a ushort position into xref.
                                    ushort index = StatsList.calculateMode(bitsSet);
                                    // true only when the position is xref.Length-1.
                                    tcolumn.Add(xref[index], index == xref.Length-1);
                                }
                                break;

                            case AggOp.PERCENTILE_DISC:
                                {
                                    // Fraction read straight from statsList.
                                    T value = StatsList.calculateDisc(bitsSet, xref, statsList.percentage);
                                    tcolumn.Add(value, false);
                                }
                                break;
                        }
                    }
                }
                column = tcolumn;
            }

            // Same finishing order as the other chunked overloads.
            column.setDataType(outputDatatype);
            column.setName(table.getTableName(), outputName);
            if (compileResult)
                column.compile();
            // Inserts the column at colPos.
            table.addColumnFromQuery(outputName, column.getDataType(), column, colPos);
        }

        /// <summary>
        /// Generic StatsList output handler for 2D List&lt;int&gt; values (chunked arrays).
        /// </summary>
        public static void processOutputSLS2D<T>(this InMemoryTable table, string outputName,
            List<int>[][] results, int records, string outputDatatype, T[] xref, int colPos, bool compileResult, StatsList statsList) where T: IComparable<T>, IEquatable<T>
        {
            // Chunked counterpart of the int processOutputSLS. It takes int positions into xref,
            // with the per-record lists stored in chunks of 16384 and found at results[i >> 14][i
            // & 0x3FFF]. With records = 16385, chunk 0 is fully used and chunk 1 needs one slot.
            AggOp operation = statsList.aggop;
            int arrayPosition = 0;
            // The cached chunk, set only at slot 0 and read on every iteration.
            List<int>[] array = null;
            List<int> bitsSet = null;
            InMemoryColumnBase column = null;
            double percentage = statsList.percentage;
            // Used only by the GROUP_CONCAT loop.
            string separator = statsList.separator;

            if (operation == AggOp.GROUP_CONCAT)
            {
                var tcolumn = new InMemoryColumn<string>();
                // Shared across all rows of the loop.
                StringBuilder sb = new StringBuilder();
                for (int resultLoop = 0; resultLoop < records; resultLoop++)
                {
                    // Slot inside the chunk, from 0 to 16383.
                    arrayPosition = (resultLoop & 0x3FFF);
                    // Loads the next chunk when a slot-0 record is reached.
                    if (arrayPosition == 0)
                        array = results[resultLoop >> 14];
                    bitsSet = array[arrayPosition];
                    // A null or empty list adds a null entry.
                    if (bitsSet == null || bitsSet.Count == 0)
                        tcolumn.addNull();
                    else
                        tcolumn.Add(StatsList.calculateGroupConcat(bitsSet, separator, xref, sb, statsList.isDistinct), false);
                }
                column = tcolumn;
            }
            else if (operation == AggOp.PERCENTILE_CONT)
            {
                // Double column whatever T is.
                var tcolumn = new InMemoryColumn<double>();
                // Strips any nullable form before matching.
                ExpData datatype = statsList.expDataOrderBy.removeNullableType();

                switch (datatype)
                {
                    // DATE shares the double[] path.
                    case ExpData.DOUBLE:
                    case ExpData.DATE:
                        {
                            // Requires T to be double.
                            double[] _xref = (double[])(object)xref;

                            // Starts again at record 0 so that chunk 0 is reloaded.
                            for (int resultLoop = 0; resultLoop < records; resultLoop++)
                            {
                                arrayPosition = (resultLoop & 0x3FFF);
                                if (arrayPosition == 0)
                                    array = results[resultLoop >> 14];
                                bitsSet = array[arrayPosition];
                                if (bitsSet == null || bitsSet.Count == 0)
                                    tcolumn.addNull();
                                else
                                    tcolumn.Add(StatsList.calculateCont(bitsSet, percentage, _xref), false);
                            }
                        }
                        break;

                    case ExpData.SINGLE:
                        {
                            // float[] xref.
                            float[] _xref = (float[])(object)xref;

                            for (int resultLoop = 0; resultLoop < records; resultLoop++)
                            {
                                arrayPosition = (resultLoop & 0x3FFF);
                                if (arrayPosition == 0)
                                    array = results[resultLoop >> 14];
                                bitsSet = array[arrayPosition];
                                if (bitsSet == null || bitsSet.Count == 0)
                                    tcolumn.addNull();
                                else
                                    tcolumn.Add(StatsList.calculateCont(bitsSet, percentage, _xref), false);
                            }
                        }
                        break;

                    case ExpData.DECIMAL:
                        {
                            // decimal[] xref.
                            decimal[] _xref = (decimal[])(object)xref;

                            for (int resultLoop = 0; resultLoop < records; resultLoop++)
                            {
                                arrayPosition = (resultLoop & 0x3FFF);
                                if (arrayPosition == 0)
                                    array = results[resultLoop >> 14];
                                bitsSet = array[arrayPosition];
                                if (bitsSet == null || bitsSet.Count == 0)
                                    tcolumn.addNull();
                                else
                                    tcolumn.Add(StatsList.calculateCont(bitsSet, percentage, _xref), false);
                            }
                        }
                        break;

                    case ExpData.LONG:
                        {
                            // long[] xref.
                            long[] _xref = (long[])(object)xref;

                            for (int resultLoop = 0; resultLoop < records; resultLoop++)
                            {
                                arrayPosition = (resultLoop & 0x3FFF);
                                if (arrayPosition == 0)
                                    array = results[resultLoop >> 14];
                                bitsSet = array[arrayPosition];
                                if (bitsSet == null || bitsSet.Count == 0)
                                    tcolumn.addNull();
                                else
                                    tcolumn.Add(StatsList.calculateCont(bitsSet, percentage, _xref), false);
                            }
                        }
                        break;

                    case ExpData.INT:
                        {
                            // int[] xref, indexed by int positions.
                            int[] _xref = (int[])(object)xref;

                            for (int resultLoop = 0; resultLoop < records; resultLoop++)
                            {
                                arrayPosition = (resultLoop & 0x3FFF);
                                if (arrayPosition == 0)
                                    array = results[resultLoop >> 14];
                                bitsSet = array[arrayPosition];
                                if (bitsSet == null || bitsSet.Count == 0)
                                    tcolumn.addNull();
                                else
                                    tcolumn.Add(StatsList.calculateCont(bitsSet, percentage, _xref), false);
                            }
                        }
                        break;

                    case ExpData.SHORT:
                        {
                            short[] _xref = (short[])(object)xref;

                            for (int resultLoop = 0; resultLoop < records; resultLoop++)
                            {
                                arrayPosition = (resultLoop & 0x3FFF);
                                if (arrayPosition == 0)
                                    array = results[resultLoop >> 14];
                                bitsSet = array[arrayPosition];
                                if (bitsSet == null || bitsSet.Count == 0)
                                    tcolumn.addNull();
                                else
                                    tcolumn.Add(StatsList.calculateCont(bitsSet, percentage, _xref), false);
                            }
                        }
                        break;

                    case ExpData.BYTE:
                        {
                            // Ordered byte values.
                            byte[] _xref = (byte[])(object)xref;

                            for (int resultLoop = 0; resultLoop < records; resultLoop++)
                            {
                                arrayPosition = (resultLoop & 0x3FFF);
                                if (arrayPosition == 0)
                                    array = results[resultLoop >> 14];
                                bitsSet = array[arrayPosition];
                                if (bitsSet == null || bitsSet.Count == 0)
                                    tcolumn.addNull();
                                else
                                    tcolumn.Add(StatsList.calculateCont(bitsSet, percentage, _xref), false);
                            }
                        }
                        break;
                }
                column = tcolumn;
            }
            else
            {
                // Keeps T for MODE and PERCENTILE_DISC.
                InMemoryColumn<T> tcolumn = new InMemoryColumn<T>();
                for (int resultLoop = 0; resultLoop < records; resultLoop++)
                {
                    arrayPosition = (resultLoop & 0x3FFF);
                    // Chunk refresh on slot 0.
                    if (arrayPosition == 0)
                        array = results[resultLoop >> 14];
                    bitsSet = array[arrayPosition];
                    if (bitsSet == null || bitsSet.Count == 0)
                        tcolumn.addNull();
                    else
                    {
                        switch (operation)
                        {
                            case AggOp.MODE:
                                {
                                    // An int position from calculateMode must lie within xref.
                                    int index = StatsList.calculateMode(bitsSet);
                                    // true when the position is the last xref slot.
                                    tcolumn.Add(xref[index], index == xref.Length-1);
                                }
                                break;

                            case AggOp.PERCENTILE_DISC:
                                {
                                    // Uses the statsList field directly.
                                    T value = StatsList.calculateDisc(bitsSet, xref, statsList.percentage);
                                    tcolumn.Add(value, false);
                                }
                                break;
                        }
                    }
                }
                column = tcolumn;
            }

            // Type, name, optional compile.
            column.setDataType(outputDatatype);
            column.setName(table.getTableName(), outputName);
            if (compileResult)
                column.compile();
            // Inserts the column at colPos.
            table.addColumnFromQuery(outputName, column.getDataType(), column, colPos);
        }

        /// <summary>
        /// Generic StatsList output handler for List&lt;T&gt; values.
        /// </summary>
        public static void processOutputCSL<T>(this InMemoryTable table, string outputName,
            List<T>[] results, int records, string outputDatatype, int colPos, bool compileResult, StatsList statsList) where T: IComparable<T>, IEquatable<T>
        {
            // Variant in which each results[i] holds the collected values themselves rather than
            // positions into a lookup array, so there is no xref parameter and T is the value
            // type. String values take their own paths, which pass InMemoryDatabase.sComparer.
            // Null handling and the finishing steps match the index-based overloads.
            AggOp operation = statsList.aggop;
            InMemoryColumnBase column = null;
            double percentage = statsList.percentage;
            string separator = statsList.separator;

            if (operation == AggOp.GROUP_CONCAT)
            {
                // GROUP_CONCAT output is text.
                var tcolumn = new InMemoryColumn<string>();
                // Compared as stored, without removeNullableType, unlike the PERCENTILE_CONT test
                // further down.
                ExpData datatype = statsList.expDataOrderBy;
                // One buffer shared by every row's concatenation.
                StringBuilder sb = new StringBuilder();

                // For strings, each list is recast so that the calculateGroupConcat overload
                // taking a comparer is used.
                if (datatype == ExpData.STRING)
                {
                    for (int resultLoop = 0; resultLoop < records; resultLoop++)
                    {
                        // A null entry survives the cast through object and becomes a null row. A
                        // non-null list casts only when T is string.
                        List<string> strings = (List<string>)(object)results[resultLoop];
                        if (strings == null || strings.Count == 0)
                            tcolumn.addNull();
                        else
                            tcolumn.Add(StatsList.calculateGroupConcat(strings, separator, InMemoryDatabase.sComparer, sb, statsList.isDistinct), false);
                    }
                }
                else
                {
                    // Other value types use the generic overload, which takes no comparer.
                    for (int resultLoop = 0; resultLoop < records; resultLoop++)
                    {
                        List<T> array = results[resultLoop];
                        if (array == null || array.Count == 0)
                            tcolumn.addNull();
                        else
                            tcolumn.Add(StatsList.calculateGroupConcat(array, separator, sb, statsList.isDistinct), false);
                    }
                }
                column = tcolumn;
            }
            else if (operation == AggOp.PERCENTILE_CONT)
            {
                // Percentile results go into a double column.
                var tcolumn = new InMemoryColumn<double>();
                // Nullable ordering types fold onto the plain cases.
                ExpData datatype = statsList.expDataOrderBy.removeNullableType();

                switch (datatype)
                {
                    // DATE values are expected in List<double> form.
                    case ExpData.DOUBLE:
                    case ExpData.DATE:
                        for (int resultLoop = 0; resultLoop < records; resultLoop++)
                        {
                            // A null list casts to null and becomes a null row. A non-null list of
                            // another element type makes this cast throw.
                            List<double> doubles = (List<double>)(object)results[resultLoop];
                            if (doubles == null || doubles.Count == 0)
                                tcolumn.addNull();
                            else
                                tcolumn.Add(StatsList.calculateCont(doubles, percentage), false);
                        }
                        break;

                    // List<float> lists; the stored result is a double.
                    case ExpData.SINGLE:
                        for (int resultLoop = 0; resultLoop < records; resultLoop++)
                        {
                            List<float> floats = (List<float>)(object)results[resultLoop];
                            if (floats == null || floats.Count == 0)
                                tcolumn.addNull();
                            else
                                tcolumn.Add(StatsList.calculateCont(floats, percentage), false);
                        }
                        break;

                    // List<decimal> lists; the stored result is a double.
                    case ExpData.DECIMAL:
                        for (int resultLoop = 0; resultLoop < records; resultLoop++)
                        {
                            List<decimal> decimals = (List<decimal>)(object)results[resultLoop];
                            if (decimals == null || decimals.Count == 0)
                                tcolumn.addNull();
                            else
                                tcolumn.Add(StatsList.calculateCont(decimals, percentage), false);
                        }
                        break;

                    // List<int> lists, valid only when T is int.
                    case ExpData.INT:
                        for (int resultLoop = 0; resultLoop < records; resultLoop++)
                        {
                            List<int> ints = (List<int>)(object)results[resultLoop];
                            if (ints == null || ints.Count == 0)
                                tcolumn.addNull();
                            else
                                tcolumn.Add(StatsList.calculateCont(ints, percentage), false);
                        }
                        break;

                    // List<long> lists.
                    case ExpData.LONG:
                        for (int resultLoop = 0; resultLoop < records; resultLoop++)
                        {
                            List<long> longs = (List<long>)(object)results[resultLoop];
                            if (longs == null || longs.Count == 0)
                                tcolumn.addNull();
                            else
                                tcolumn.Add(StatsList.calculateCont(longs, percentage), false);
                        }
                        break;

                    // List<short> lists.
                    case ExpData.SHORT:
                        for (int resultLoop = 0; resultLoop < records; resultLoop++)
                        {
                            List<short> shorts = (List<short>)(object)results[resultLoop];
                            if (shorts == null || shorts.Count == 0)
                                tcolumn.addNull();
                            else
                                tcolumn.Add(StatsList.calculateCont(shorts, percentage), false);
                        }
                        break;

                    // BYTE is the type of the collected values here.
                    case ExpData.BYTE:
                        for (int resultLoop = 0; resultLoop < records; resultLoop++)
                        {
                            List<byte> array = (List<byte>)(object)results[resultLoop];
                            if (array == null || array.Count == 0)
                                tcolumn.addNull();
                            else
                                tcolumn.Add(StatsList.calculateCont(array, percentage), false);
                        }
                        break;
                }
                column = tcolumn;
            }
            else if (statsList.expDataOrderBy == ExpData.STRING)
            {
                // String MODE and PERCENTILE_DISC reach this branch. GROUP_CONCAT and
                // PERCENTILE_CONT are tested first, so they never get here.
                var tcolumn = new InMemoryColumn<string>();
                // The whole results array is recast once. This succeeds only when T is string.
                List<string>[] stringsForStrings = (List<string>[])(object)results;
                for (int resultLoop = 0; resultLoop < records; resultLoop++)
                {
                    List<string> strings = stringsForStrings[resultLoop];
                    // Null or empty lists become null rows.
                    if (strings == null || strings.Count == 0)
                        tcolumn.addNull();
                    else
                    {
                        switch (operation)
                        {
                            case AggOp.MODE:
                                {
                                    // calculateMode receives sComparer, so string equality follows
                                    // that comparer.
                                    string o = StatsList.calculateMode(strings, InMemoryDatabase.sComparer);
                                    tcolumn.Add(o, false);
                                }
                                break;

                            case AggOp.PERCENTILE_DISC:
                                {
                                    // The fraction is passed together with sComparer for string
                                    // values.
                                    var value = StatsList.calculateDisc(strings, percentage, InMemoryDatabase.sComparer);
                                    tcolumn.Add(value, false);
                                }
                                break;
                        }
                    }
                }
                column = tcolumn;
            }
            else
            {
                // The remaining value types keep T as the column element and call the MODE and
                // PERCENTILE_DISC overloads that take no comparer.
                InMemoryColumn<T> tcolumn = new InMemoryColumn<T>();
                for (int resultLoop = 0; resultLoop < records; resultLoop++)
                {
                    List<T> array = results[resultLoop];
                    if (array == null || array.Count == 0)
                        tcolumn.addNull();
                    else
                    {
                        switch (operation)
                        {
                            case AggOp.MODE:
                                {
                                    // Returns the value itself, so there is no xref lookup and no
                                    // last-slot flag; false is passed instead.
                                    var value = StatsList.calculateMode(array);
                                    tcolumn.Add(value, false);
                                }
                                break;

                            case AggOp.PERCENTILE_DISC:
                                {
                                    // The percentile value is computed from the list alone.
                                    var value = StatsList.calculateDisc(array, percentage);
                                    tcolumn.Add(value, false);
                                }
                                break;
                        }
                    }
                }
                column = tcolumn;
            }

            // Name, type, optional compile, then insertion at colPos.
            column.setName(table.getTableName(), outputName);
            column.setDataType(outputDatatype);
            // compile runs only when compileResult is true.
            if (compileResult)
                column.compile();
            // The type argument is read back from the column.
            table.addColumnFromQuery(outputName, column.getDataType(), column, colPos);
        }

        /// <summary>
        /// Generic StatsList output handler for 2D List&lt;T&gt; values (nested arrays).
        /// </summary>
        public static void processOutputCSL2D<T>(this InMemoryTable table, string outputName,
            List<T>[][] results, int records, string outputDatatype, int colPos, bool compileResult, StatsList statsList) where T: IComparable<T>, IEquatable<T>
        {
            // Chunked form of processOutputCSL. The per-record value lists sit in chunks of 16384
            // and are found at results[i >> 14][i & 0x3FFF]. The branches and casts match the
            // one-dimensional method.
            AggOp operation = statsList.aggop;
            // Slot inside the current chunk.
            int arrayPosition = 0;
            // Cached chunk, replaced only at slot 0.
            List<T>[] array = null;
            // Despite its name, this holds values of type T, not positions.
            List<T> bitsSet = null;
            InMemoryColumnBase column = null;
            double percentage = statsList.percentage;
            string separator = statsList.separator;

            // With records = 0 no chunk is touched and the column stays empty.
            if (operation == AggOp.GROUP_CONCAT)
            {
                var tcolumn = new InMemoryColumn<string>();
                // Compared without removing a nullable form.
                ExpData datatype = statsList.expDataOrderBy;
                // One buffer for all rows.
                StringBuilder sb = new StringBuilder();
                if (datatype == ExpData.STRING)
                {
                    // Declared outside the loop and overwritten for every record.
                    List<string> strings = null;
                    for (int resultLoop = 0; resultLoop < records; resultLoop++)
                    {
                        // For example, record 16400 is slot 16 of chunk 1.
                        arrayPosition = (resultLoop & 0x3FFF);
                        // Fetches the next chunk when the slot wraps to 0.
                        if (arrayPosition == 0)
                            array = results[resultLoop >> 14];
                        // The cast through object works only when T is string; null entries pass
                        // through as null.
                        strings = (List<string>)(object)array[arrayPosition];
                        if (strings == null || strings.Count == 0)
                            tcolumn.addNull();
                        else
                            tcolumn.Add(StatsList.calculateGroupConcat(strings, separator, InMemoryDatabase.sComparer, sb, statsList.isDistinct), false);
                    }
                }
                else
                {
                    // Holds each record's list for the comparer-free concatenation.
                    List<T> anyset = null;
                    for (int resultLoop = 0; resultLoop < records; resultLoop++)
                    {
                        // Same chunk arithmetic as the string loop.
                        arrayPosition = (resultLoop & 0x3FFF);
                        if (arrayPosition == 0)
                            array = results[resultLoop >> 14];
                        anyset = array[arrayPosition];
                        // Null or empty lists produce null rows.
                        if (anyset == null || anyset.Count == 0)
                            tcolumn.addNull();
                        else
                            tcolumn.Add(StatsList.calculateGroupConcat(anyset, separator, sb, statsList.isDistinct), false);
                    }
                }
                column = tcolumn;
            }
            else if (operation == AggOp.PERCENTILE_CONT)
            {
                // Double output column.
                var tcolumn = new InMemoryColumn<double>();
                // Nullable types fold onto the plain cases.
                ExpData datatype = statsList.expDataOrderBy.removeNullableType();

                switch (datatype)
                {
                    // This case has no braces, so doubles is scoped to the whole switch block. The
                    // other cases wrap their locals in braces, which lets each of them declare
                    // anyset.
                    case ExpData.DOUBLE:
                    case ExpData.DATE:
                        List<double> doubles = null;
                        // Begins at record 0 so that chunk 0 is loaded.
                        for (int resultLoop = 0; resultLoop < records; resultLoop++)
                        {
                            arrayPosition = (resultLoop & 0x3FFF);
                            if (arrayPosition == 0)
                                array = results[resultLoop >> 14];
                            // A null entry casts to null; a non-null entry requires T to be
                            // double.
                            doubles = (List<double>)(object)array[arrayPosition];
                            if (doubles == null || doubles.Count == 0)
                                tcolumn.addNull();
                            else
                                tcolumn.Add(StatsList.calculateCont(doubles, percentage), false);
                        }
                        break;

                    case ExpData.SINGLE:
                        {
                            // List<float> form of the values.
                            List<float> anyset = null;
                            for (int resultLoop = 0; resultLoop < records; resultLoop++)
                            {
                                arrayPosition = (resultLoop & 0x3FFF);
                                if (arrayPosition == 0)
                                    array = results[resultLoop >> 14];
                                anyset = (List<float>)(object)array[arrayPosition];
                                if (anyset == null || anyset.Count == 0)
                                    tcolumn.addNull();
                                else
                                    tcolumn.Add(StatsList.calculateCont(anyset, percentage), false);
                            }
                        }
                        break;

                    case ExpData.DECIMAL:
                        {
                            // List<decimal> form of the values.
                            List<decimal> anyset = null;
                            for (int resultLoop = 0; resultLoop < records; resultLoop++)
                            {
                                arrayPosition = (resultLoop & 0x3FFF);
                                if (arrayPosition == 0)
                                    array = results[resultLoop >> 14];
                                anyset = (List<decimal>)(object)array[arrayPosition];
                                if (anyset == null || anyset.Count == 0)
                                    tcolumn.addNull();
                                else
                                    tcolumn.Add(StatsList.calculateCont(anyset, percentage), false);
                            }
                        }
                        break;

                    case ExpData.LONG:
                        {
                            // List<long> form of the values.
                            List<long> anyset = null;
                            for (int resultLoop = 0; resultLoop < records; resultLoop++)
                            {
                                arrayPosition = (resultLoop & 0x3FFF);
                                if (arrayPosition == 0)
                                    array = results[resultLoop >> 14];
                                anyset = (List<long>)(object)array[arrayPosition];
                                if (anyset == null || anyset.Count == 0)
                                    tcolumn.addNull();
                                else
                                    tcolumn.Add(StatsList.calculateCont(anyset, percentage), false);
                            }
                        }
                        break;

                    case ExpData.INT:
                        {
                            // List<int> form of the values.
                            List<int> anyset = null;
                            for (int resultLoop = 0; resultLoop < records; resultLoop++)
                            {
                                arrayPosition = (resultLoop & 0x3FFF);
                                if (arrayPosition == 0)
                                    array = results[resultLoop >> 14];
                                anyset = (List<int>)(object)array[arrayPosition];
                                if (anyset == null || anyset.Count == 0)
                                    tcolumn.addNull();
                                else
                                    tcolumn.Add(StatsList.calculateCont(anyset, percentage), false);
                            }
                        }
                        break;

                    case ExpData.SHORT:
                        {
                            // List<short> form of the values.
                            List<short> anyset = null;
                            for (int resultLoop = 0; resultLoop < records; resultLoop++)
                            {
                                arrayPosition = (resultLoop & 0x3FFF);
                                if (arrayPosition == 0)
                                    array = results[resultLoop >> 14];
                                anyset = (List<short>)(object)array[arrayPosition];
                                if (anyset == null || anyset.Count == 0)
                                    tcolumn.addNull();
                                else
                                    tcolumn.Add(StatsList.calculateCont(anyset, percentage), false);
                            }
                        }
                        break;

                    case ExpData.BYTE:
                        {
                            // BYTE is the value type of the collected items.
                            List<byte> anyset = null;
                            for (int resultLoop = 0; resultLoop < records; resultLoop++)
                            {
                                arrayPosition = (resultLoop & 0x3FFF);
                                if (arrayPosition == 0)
                                    array = results[resultLoop >> 14];
                                anyset = (List<byte>)(object)array[arrayPosition];
                                if (anyset == null || anyset.Count == 0)
                                    tcolumn.addNull();
                                else
                                    tcolumn.Add(StatsList.calculateCont(anyset, percentage), false);
                            }
                        }
                        break;
                }
                column = tcolumn;
            }
            else if (statsList.expDataOrderBy == ExpData.STRING)
            {
                // String MODE and PERCENTILE_DISC, reached only after the two earlier tests fail.
                var tcolumn = new InMemoryColumn<string>();
                List<string> strings = null;
                for (int resultLoop = 0; resultLoop < records; resultLoop++)
                {
                    // Same chunk walk, starting at record 0.
                    arrayPosition = (resultLoop & 0x3FFF);
                    if (arrayPosition == 0)
                        array = results[resultLoop >> 14];
                    // Each entry is recast individually; this works only when T is string.
                    strings = (List<string>)(object)array[arrayPosition];
                    if (strings == null || strings.Count == 0)
                        tcolumn.addNull();
                    else
                    {
                        switch (operation)
                        {
                            case AggOp.MODE:
                                {
                                    // String equality follows sComparer.
                                    string o = StatsList.calculateMode(strings, InMemoryDatabase.sComparer);
                                    tcolumn.Add(o, false);
                                }
                                break;

                            case AggOp.PERCENTILE_DISC:
                                {
                                    // The fraction is paired with sComparer for strings.
                                    var value = StatsList.calculateDisc(strings, percentage, InMemoryDatabase.sComparer);
                                    tcolumn.Add(value, false);
                                }
                                break;
                        }
                    }
                }
                column = tcolumn;
            }
            else
            {
                // Non-string values keep the element type T.
                InMemoryColumn<T> tcolumn = new InMemoryColumn<T>();
                for (int resultLoop = 0; resultLoop < records; resultLoop++)
                {
                    arrayPosition = (resultLoop & 0x3FFF);
                    if (arrayPosition == 0)
                        array = results[resultLoop >> 14];
                    // The record's list of T values, read from the cached chunk.
                    bitsSet = array[arrayPosition];
                    if (bitsSet == null || bitsSet.Count == 0)
                        tcolumn.addNull();
                    else
                    {
                        switch (operation)
                        {
                            case AggOp.MODE:
                                {
                                    // The value comes back directly, so false is passed to Add.
                                    var value = StatsList.calculateMode(bitsSet);
                                    tcolumn.Add(value, false);
                                }
                                break;

                            case AggOp.PERCENTILE_DISC:
                                {
                                    // Uses the local copy of the fraction.
                                    var value = StatsList.calculateDisc(bitsSet, percentage);
                                    tcolumn.Add(value, false);
                                }
                                break;
                        }
                    }
                }
                column = tcolumn;
            }

            // Type, name and optional compile happen before insertion.
            column.setDataType(outputDatatype);
            column.setName(table.getTableName(), outputName);
            if (compileResult)
                column.compile();
            // The type argument is read from the column, then the column is inserted at colPos.
            table.addColumnFromQuery(outputName, column.getDataType(), column, colPos);
        }
    }
}
