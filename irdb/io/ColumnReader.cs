/*
 * Loads one serialised column from a BinaryReaderArray into an InMemoryColumnBase. It reads a
 * fixed header (name, type name, row count, value count, width, precision) and validates the
 * sizes. It then picks a typed column by type name and reads the value array into its xref field
 * with one spare trailing slot. The remaining column data is read by a ParallelReader or
 * SerialReader from the same stream, after which the column is truncated and compiled. In
 * metadata-only mode just the header is consumed and applied; header problems are raised as
 * InMemoryColumnIOException.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq.Expressions;
using System.Runtime.Caching;
using System.Security.AccessControl;
using System.Security.Principal;

using System.Runtime.CompilerServices;

namespace irdb.io
{
    /// <summary>
    /// This class exists to improve the visibility of read errors that occur, when reading column files.
    /// So that the errors can be flagged, and perhaps we can avoid crashing when a column file is bad.
    /// </summary>
    public class InMemoryColumnIOException : IOException
    {
        public InMemoryColumnIOException(String message) : base(message)
        { }
    }

    // column read helper
    //
    public class ColumnReader
    {
        /// <summary>
        /// The stream must be positioned at a column header. parentRowCount is compared only when
        /// checkParentRowCount is true, and allowParallelBitUnpacking only affects the choice
        /// between parallel and serial reading.
        /// </summary>
        public static InMemoryColumnBase loadInMemoryColumn(BinaryReaderArray reader, bool metaDataOnly, 
            TableTimers loadTimers, String tableName, bool allowParallelBitUnpacking, int parentRowCount, bool checkParentRowCount)
        {
            // With column timing on, these hold stream positions, not times: before the value
            // array, after it, and after the remaining data. Their differences are byte counts.
            long timer1 = 0;
            long timer2 = 0;
            long timer3 = 0;
            Timer subTimer = null;
            Timer subTimer2 = null;

            if (InMemoryTable.TRACK_IO_COLUMN_TIMINGS)
            {
                timer1 = reader.getPos();
                subTimer = new Timer("Xref");
                subTimer2 = new Timer("Values");
                subTimer.start();
            }

            // The CPU budget is the processor count, capped by maxCpus when that is positive, and
            // forced to 1 when parallel unpacking is disallowed. E.g. 16 cores with maxCpus 2
            // gives 2, which later selects the serial reader.
            int maxCPU = Environment.ProcessorCount;
            if (InMemoryDatabase.maxCpus > 0 && maxCPU > InMemoryDatabase.maxCpus)
            {
                maxCPU = InMemoryDatabase.maxCpus;
            }

            if (!allowParallelBitUnpacking)
            {
                maxCPU = 1;
            }

            InMemoryColumnBase columnData;

            String columnName = reader.ReadString();

            // Each header field is checked right after it is read, so a corrupt or misaligned
            // stream fails before any array is sized from a bad count.
            if (columnName.Length > ColumnSanityChecks.ColumnNameLength)
            {
                throw new InMemoryColumnIOException("ColumnName longer than " + ColumnSanityChecks.ColumnNameLength);
            }

            if (InMemoryDatabase.DEBUG_LAZYLOAD)
            {
                ConLogger.WriteLine(DateTime.UtcNow.ToString() + "  Reading " + tableName + " " + columnName);
            }

            String dataType = reader.ReadString();

            if (dataType.Length > 1024)
            {
                throw new InMemoryColumnIOException("Datatype longer than " + 512);
            }

            Int32 rowCount = reader.ReadInt32();

            if (rowCount < 0)
            {
                throw new InMemoryColumnIOException("Negative Row Count detected.");
            }

            // With sanity checks disabled, a mismatch with the parent table is only logged, and
            // loading continues with this column's own count.
            if (checkParentRowCount == true && rowCount != parentRowCount)
            {
                if (ColumnSanityChecks.enabled)
                    throw new InMemoryColumnIOException("Failed Sanity check on Column Row Number. Was Expecting "
                        + parentRowCount + " rows and encountered "
                        + rowCount + " rows in table "+tableName+" column "+columnName+" .");
                else
                    ConLogger.WriteLine("Warning: Failed Sanity check on Column Row Number. Was Expecting "
                            + parentRowCount + " rows and encountered "
                            + rowCount + " rows in table " + tableName + " column " + columnName + " .");
            }

            Int32 arraySize = reader.ReadInt32();

            if (arraySize < 0)
            {
                throw new InMemoryColumnIOException("Negative Value Count detected.");
            }

            // Up to 10 more values than rows pass without complaint. The limit is computed in
            // Int64, so a rowCount near int.MaxValue cannot overflow. E.g. rowCount 100 allows
            // arraySize 110, while 111 throws, or only warns when sanity checks are off.
            if (arraySize > rowCount)
            {
                Int64 bigEnoughForOverFlows = 10L + rowCount;
                if (arraySize > bigEnoughForOverFlows)
                {
                    if (ColumnSanityChecks.enabled)
                        throw new InMemoryColumnIOException("No of Values "+arraySize+" greater than no of rows "+rowCount+" in column " + columnName 
                            +" in table "+tableName);
                    else
                        ConLogger.WriteLine("Warning. No of Values " + arraySize + " greater than no of rows " + rowCount + " in column " + columnName
                            + " in table " + tableName);
                }
            }

            // Width and precision are read in both modes, which keeps the stream aligned and
            // supplies the metadata set below.
            Int32 columnWidth = reader.ReadInt32();
            Int32 columnPrecision = reader.ReadInt32();

            // The xref timer covers only the per-type array read below. The values timer later
            // covers the remaining data.
            if (!InMemoryDatabase.DisableTimers && InMemoryTable.TRACK_IO_TIMINGS)
            {
                loadTimers.xref.start();
            }

            // The type name picks the element type and how values are decoded. Every branch
            // allocates arraySize + 1 slots and leaves the last at its default (0, false, null or
            // Guid.Empty); in metadata-only mode it creates the typed column but reads nothing.
            switch (dataType)
            {
                case "System.Int32":
                    columnData = new InMemoryColumn<Int32>();
                    if (!metaDataOnly)
                    {
                        // Bulk path: ReadInts reads arraySize ints in chunks, and its zeroElements
                        // argument of 1 supplies the spare trailing slot.
                        int[] buffer = reader.ReadInts(arraySize, 1);
                        ((InMemoryColumn<int>)columnData).xref = buffer;
                    }
                    break;
                case "System.Int64":
                    columnData = new InMemoryColumn<Int64>();
                    if (!metaDataOnly)
                    {
                        long[] buffer = reader.ReadLongs(arraySize, 1);
                        ((InMemoryColumn<Int64>)columnData).xref = buffer;
                    }
                    break;
                case "System.Int16":
                    columnData = new InMemoryColumn<Int16>();
                    if (!metaDataOnly)
                    {
                        short[] buffer = reader.ReadShorts(arraySize, 1);
                        ((InMemoryColumn<Int16>)columnData).xref = buffer;
                    }
                    break;
                case "System.String":
                    columnData = new InMemoryColumn<String>();
                    if (!metaDataOnly)
                    {
                        // Strings have no fixed width, so they are read one at a time with
                        // BinaryReader's length-prefixed ReadString.
                        String[] buffer = new String[arraySize + 1];
                        for (int i = 0; i < arraySize; i++)
                        {
                            buffer[i] = reader.ReadString();
                        }
                        ((InMemoryColumn<String>)columnData).xref = buffer;
                    }
                    break;
                case "System.DateTime":
                    // DateTime values are loaded as doubles, so the column is typed double while
                    // setDataType still records System.DateTime.
                    columnData = new InMemoryColumn<double>();
                    if (!metaDataOnly)
                    {
                        double[] buffer = reader.ReadDoubles(arraySize, 1);
                        ((InMemoryColumn<Double>)columnData).xref = buffer;
                    }
                    break;
                case "System.Double":
                    columnData = new InMemoryColumn<double>();
                    if (!metaDataOnly)
                    {
                        double[] buffer = reader.ReadDoubles(arraySize, 1);
                        ((InMemoryColumn<Double>)columnData).xref = buffer;
                    }
                    break;
                case "System.Decimal":
                    columnData = new InMemoryColumn<decimal>();
                    if (!metaDataOnly)
                    {
                        decimal[] buffer = new decimal[arraySize + 1];
                        for (int i = 0; i < arraySize; i++)
                        {
                            // Decimals are read one by one with BinaryReader.ReadDecimal, not
                            // through the bulk ReadDecimals helper.
                            buffer[i] = reader.ReadDecimal();
                        }
                        ((InMemoryColumn<decimal>)columnData).xref = buffer;
                    }
                    break;
                case "System.Boolean":
                    columnData = new InMemoryColumn<bool>();
                    if (!metaDataOnly)
                    {
                        bool[] buffer = new bool[arraySize + 1];
                        for (int i = 0; i < arraySize; i++)
                        {
                            buffer[i] = reader.ReadBoolean();
                        }
                        ((InMemoryColumn<Boolean>)columnData).xref = buffer;
                    }
                    break;
                case "System.Byte":
                    columnData = new InMemoryColumn<Byte>();
                    if (!metaDataOnly)
                    {
                        byte[] buffer = new byte[arraySize + 1];
                        for (int i = 0; i < arraySize; i++)
                        {
                            buffer[i] = reader.ReadByte();
                        }
                        ((InMemoryColumn<Byte>)columnData).xref = buffer;
                    }
                    break;
                case "System.Byte[]":
                    columnData = new InMemoryColumn<ByteArray>();
                    if (!metaDataOnly)
                    {
                        ByteArray[] buffer = new ByteArray[arraySize + 1];
                        for (int i = 0; i < arraySize; i++)
                        {
                            // Each byte-array value carries its own Int32 length prefix followed
                            // by that many bytes; a length of 0 gives an empty array.
                            Int32 fnLength = reader.ReadInt32();
                            buffer[i] = new ByteArray();
                            buffer[i].bytes = reader.ReadBytes(fnLength);
                        }
                        ((InMemoryColumn<ByteArray>)columnData).xref = buffer;
                    }
                    break;
                case "System.Guid":
                    columnData = new InMemoryColumn<Guid>();
                    if (!metaDataOnly)
                    {
                        Guid[] buffer = new Guid[arraySize + 1];
                        for (int i = 0; i < arraySize; i++)
                        {
                            // Each Guid is 16 raw bytes in the layout Guid.ToByteArray produces.
                            byte[] guidBuffer = reader.ReadBytes(16);
                            buffer[i] = new Guid(guidBuffer);
                        }
                        ((InMemoryColumn<Guid>)columnData).xref = buffer;
                    }
                    break;
                case "System.Single":
                    columnData = new InMemoryColumn<float>();
                    if (!metaDataOnly)
                    {
                        float[] buffer = reader.ReadFloats(arraySize, 1);
                        ((InMemoryColumn<Single>)columnData).xref = buffer;
                    }
                    break;
                // System.Float is accepted as a second name for single precision and loads exactly
                // like System.Single.
                case "System.Float":
                    columnData = new InMemoryColumn<float>();
                    if (!metaDataOnly)
                    {
                        float[] buffer = reader.ReadFloats(arraySize, 1);
                        ((InMemoryColumn<Single>)columnData).xref = buffer;
                    }
                    break;
                case "System.Float[]":
                    columnData = new InMemoryColumn<VectorFloat>();
                    if (!metaDataOnly)
                    {
                        VectorFloat[] buffer = new VectorFloat[arraySize + 1];
                        for (int i = 0; i < arraySize; i++)
                        {
                            Int32 fnLength = reader.ReadInt32();
                            buffer[i] = new VectorFloat();
                            // Vectors are read at their exact length, with no spare slot, by
                            // passing 0 as zeroElements.
                            buffer[i].floats = reader.ReadFloats(fnLength, 0);
                        }
                        ((InMemoryColumn<VectorFloat>)columnData).xref = buffer;
                    }
                    break;
                default:
                    // An unrecognised type name is treated as a string column and read with
                    // ReadString.
                    columnData = new InMemoryColumn<String>();
                    if (!metaDataOnly)
                    {
                        String[] buffer = new String[arraySize + 1];
                        for (int i = 0; i < arraySize; i++)
                        {
                            buffer[i] = reader.ReadString();
                        }
                        ((InMemoryColumn<String>)columnData).xref = buffer;
                    }
                    break;
            }

            if (!InMemoryDatabase.DisableTimers && InMemoryTable.TRACK_IO_TIMINGS)
            {
                loadTimers.xref.stop();
            }

            if (InMemoryTable.TRACK_IO_COLUMN_TIMINGS)
            {
                timer2 = reader.getPos();
                subTimer.stop();
                subTimer2.start();
            }

            // These setters are applied in both modes, so a metadata-only load still reports name,
            // type, counts, width and precision.
            columnData.setDataType(dataType);
            columnData.setName(tableName,columnName);
            columnData.setCountMetrics(rowCount, arraySize);
            columnData.setColumnWidth(columnWidth);
            columnData.setPrecision(columnPrecision);

            Timer t1 = new Timer();

            if (!InMemoryDatabase.DisableTimers && InMemoryTable.TRACK_IO_TIMINGS)
            {
                loadTimers.values.start();
            }

            // If we are in Metadata only mode, we can just skip everything below this point, 
            // and we can return the basic ColumnData object we created and populated above.
            //
            if (!metaDataOnly)
            {
                // Parallel reading is used only for more than 10000 rows and more than two CPUs.
                // E.g. 50000 rows with maxCPU 4 go parallel, while 50000 rows with maxCPU 2, or
                // 8000 rows on any machine, go serial.
                if ((rowCount > 10000) && (maxCPU > 2))
                {
                    new ParallelReader().read(columnData, reader);
                }
                else
                {
                    new SerialReader().read(columnData, reader);
                }

                if (!InMemoryDatabase.DisableTimers && InMemoryTable.TRACK_IO_TIMINGS)
                {
                    loadTimers.values.stop();
                }

                if (InMemoryTable.TRACK_IO_COLUMN_TIMINGS)
                {
                    timer3 = reader.getPos();
                    subTimer2.stop();
                    ConLogger.WriteLine("Column " + columnData.getColumnName());
                    subTimer.displayTimings();
                    subTimer2.displayTimings();
                    // The rate is the byte count times 10 divided by the sub-timer's elapsed
                    // value.
                    ConLogger.WriteLine("Xref   Size = " + (timer2 - timer1) + " " + (((timer2 - timer1) * 10.0) / subTimer.getElapsed()));
                    ConLogger.WriteLine("Values Size = " + (timer3 - timer2) + " " + (((timer3 - timer2) * 10.0) / subTimer2.getElapsed()));
                    ConLogger.WriteLine("");
                }

                // These steps run only on a full load, after both the value array and the
                // remaining data have been read.
                columnData.truncateExtraValuesForZeroRows();
                columnData.setCompiled();
                columnData.postCompile();
            }
            return columnData;
        }


    }

    public class LazyLoadException : Exception
    {
        public LazyLoadException(String message) : base(message)
        { }
    }
}
