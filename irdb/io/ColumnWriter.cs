/*
 * Serializes one in-memory column to a BinaryWriterArray in three parts: a header, then the
 * column's xref values in a type-specific encoding, then the per-row value indexes bit-packed by
 * ParallelWriter. The header holds the name, type, row and value counts, width and precision. The
 * header is always written, and with metaDataOnly the method stops there, so only a full save
 * needs the column to be loaded. Optional timers measure the xref block and the packed row block
 * separately. They run only when timers are enabled both database-wide and for table IO.
 */
using System;
using LumenWorks.Framework.IO.Csv;

namespace irdb.io;

public class ColumnWriter
{
    public static void writeColumn(string tableName, InMemoryColumnBase column, BinaryWriterArray writer,
        bool metaDataOnly, TableTimers saveTimers)
    {
        // Marks where this column starts, keyed by table and column name, before any of its bytes
        // are written.
        writer.markColumn(tableName, column.getColumnName());

        writer.Write(column.getColumnName());
        writer.Write(column.getDataType());
        writer.Write(column.getRowCount());
        writer.Write(column.getValueCount());

        // Width and precision are computed from the column's current contents and are written even
        // for metadata-only saves.
        var columnStats = column.determineColumnProperties();

        writer.Write(columnStats.columnWidth);
        writer.Write(columnStats.precision);

        if (metaDataOnly) return;

        // This check comes after the header, so a metadata-only save still succeeds for an
        // unloaded column.
        if (!column.isLoaded() || column.getXref() == null)
            throw new LazyLoadException("Column has been unloaded already.");
            
        // Each per-element loop below writes the first valueCount entries of the xref array.
        var valueCount = column.getValueCount();

        if (!InMemoryDatabase.DisableTimers && InMemoryTable.TRACK_IO_TIMINGS)
            saveTimers.xref.start();

        // The type name string selects the cast, so a string that disagrees with the column's
        // actual generic type raises InvalidCastException here.
        switch (column.getDataType())
        {
            case "System.String":
                var xref = ((InMemoryColumn<string>)column).xref;
                for (var i = 0; i < valueCount; i++)
                    writer.Write(xref[i]);
                break;
            case "System.Int16":
                var xref2 = ((InMemoryColumn<short>)column).xref;
                writer.Write(xref2, 1);
                break;
            case "System.Int32":
                var xref3 = ((InMemoryColumn<int>)column).xref;
                writer.Write(xref3, 1);
                break;
            case "System.Byte":
                var xref4 = ((InMemoryColumn<byte>)column).xref;
                for (var i = 0; i < valueCount; i++)
                    writer.Write(xref4[i]);
                break;
            case "System.Decimal":
                var xref5 = ((InMemoryColumn<decimal>)column).xref;
                for (var i = 0; i < valueCount; i++)
                    writer.Write(xref5[i]);
                break;
            case "System.Guid":
                var xref6 = ((InMemoryColumn<Guid>)column).xref;
                // Each Guid is written as its 16-byte array form.
                for (var i = 0; i < valueCount; i++)
                    writer.Write(xref6[i].ToByteArray());
                break;
            case "System.Boolean":
                var xref7 = ((InMemoryColumn<bool>)column).xref;
                for (var i = 0; i < valueCount; i++)
                    writer.Write(xref7[i]);
                break;
            case "System.Byte[]":
                var xref8 = ((InMemoryColumn<ByteArray>)column).xref;
                for (var i = 0; i < valueCount; i++)
                {
                    // Each byte array is prefixed with its int length so entries of different
                    // sizes can be told apart.
                    writer.Write(xref8[i].bytes.Length);
                    writer.Write(xref8[i].bytes, 0, xref8[i].bytes.Length);
                }

                break;
            case "System.Float[]":
                var xref9 = ((InMemoryColumn<VectorFloat>)column).xref;
                for (var i = 0; i < valueCount; i++)
                {
                    // Each vector likewise carries its float count before its float data.
                    writer.Write(xref9[i].floats.Length);
                    writer.Write(xref9[i].floats, 0);
                }

                break;
            case "System.Int64":
                var xref10 = ((InMemoryColumn<long>)column).xref;
                writer.Write(xref10, 1);
                break;
            case "System.Single":
            case "System.Float":
                var xref11 = ((InMemoryColumn<float>)column).xref;
                writer.Write(xref11, 1);
                break;
            // Any type name not listed above is treated as a double column.
            default:
                var xref12 = ((InMemoryColumn<double>)column).xref;
                writer.Write(xref12, 1);
                break;
        }

        if (!InMemoryDatabase.DisableTimers && InMemoryTable.TRACK_IO_TIMINGS)
        {
            saveTimers.xref.stop();
            saveTimers.values.start();
        }

        // The packed row indexes follow the xref block, and ParallelWriter repeats the loaded
        // check itself.
        var pw = new ParallelWriter();
        pw.write(column, writer);

        if (!InMemoryDatabase.DisableTimers && InMemoryTable.TRACK_IO_TIMINGS)
            saveTimers.values.stop();
    }
}
