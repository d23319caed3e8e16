/*
 * Bulk-loads rows from a DbDataReader into the table's typed columns and can then compile them.
 * appendTable runs two tasks under Parallel.Invoke. A reader task fills a ConcurrentQueue with one
 * object[] per row and finally sets readingFinished. A transform task drains that queue, converts
 * each value to the storage kind in datatype_enum, and switches to column-parallel batches when
 * enough rows are waiting. The tasks share only the queue and three flags; after both end, the
 * conversion kinds are rewritten to stored types, and compileTable, guarded by isCompiling,
 * compilingFlag, updateLock and compileLock, compiles the columns.
 */
using Antlr4.Runtime.Tree;
using System;
using System.Collections.Concurrent;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Data.SqlTypes;
using System.Diagnostics.Tracing;
using System.Linq;
using System.Numerics;
using System.Reflection;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;


namespace irdb
{
    public partial class InMemoryTable
    {
        /// <summary>
        /// Needs columnCount, datatype_enum, datatypes and columns already set up to match the
        /// reader's columns, because each row array has columnCount slots and columns[i] is cast to
        /// the type its kind implies. Throws after both tasks end if the import was cancelled or a
        /// task failed. With compile true it calls compileTable. The reader is closed and disposed
        /// on failure, or when rowImportLimit is -1; otherwise it is left open.
        /// </summary>
        public void appendTable(DbDataReader reader, bool compile, CancellationToken token)
        {
            // Set by the transform task when storing a row throws; the reader loop tests it before
            // each Read so it stops fetching once appending has failed.
            bool errorAppendingRecord = false;
            // Set by the reader task when an exception escapes its read loop; it is tested only
            // after Parallel.Invoke returns.
            bool errorReadingRecord = false;

            // Oracle Decimal Fix
            // Oracle Reader Throws an Exception when a Decimal is too large to fit into .NET Decimal
            // but fits in Oracle's NUMBER. We work around this problem.

            // We may need the following Reflection objects that may or may not be available, depending upon
            // which driver we use. If they are null at the end this section, then we can skip this.
            // applyOracleDecimalFix is used later in the code.
            bool applyOracleDecimalFix = false;
            // Stays null unless the reader's type name matches and the reader type exposes the
            // property; both toggles in the per-row fallback check for null before using it.
            System.Reflection.PropertyInfo oraclePropertyInfo = null;
            if (reader != null) {
                // The runtime type name is compared as a string, so the check works without a
                // compile-time reference to the driver assembly.
                Type myType = reader.GetType();
                // are we using Oracle?
                if (string.Compare(myType.ToString(), "Oracle.ManagedDataAccess.Client.OracleDataReader", StringComparison.OrdinalIgnoreCase) == 0) {
                    if (InMemoryDatabase.DEBUG_IMPORT) 
                    {
                        irdb.ConLogger.WriteLine("Found Oracle.ManagedDataAccess.Client.OracleDataReader");
                    }
                    applyOracleDecimalFix = true;
                    try {

                        // This will throw an exception if SuppressGetDecimalInvalidCastException doesn't exist.
                        // This happens when Oracle.ManagedDataAccess.Client is not available at compile time,
                        // but Oracle.ManagedDataAccess.dll is available at runtime.
                        //
                        // Older code would attempt to use reflection to set up the decimal fix at the end
                        // of the method, but if the exception hanlder fires, the object and compile method
                        // names go out of scope. We grab the property info now so it's in scope for the rest
                        // of the method.

                        if (InMemoryDatabase.DEBUG_IMPORT)
                        {
                            irdb.ConLogger.WriteLine("Trying to set Property SuppressGetDecimalInvalidCastException");
                        }
                        // GetProperty returns null when no public property of that name exists, so
                        // applyOracleDecimalFix can be true while the toggle is still skipped.
                        oraclePropertyInfo = myType.GetProperty("SuppressGetDecimalInvalidCastException");
                    } catch (Exception except) {
                        if (InMemoryDatabase.DEBUG_IMPORT)
                        {
                            irdb.ConLogger.WriteLine("Exception Returned trying to set SuppressGetDecimalInvalidCastException=true");
                            irdb.ConLogger.WriteLine(except.Message);
                        }
                    }
                }
            }

            // in case the table is massive, allow the import to be cancelled.
            if (token.IsCancellationRequested)
            {
                
                 // Checked once before any row is read; after this, each task checks the token
                 // only every 100,000 rows.
                 throw new Exception("Import Cancelled");
            }

            bool hasRows = reader.HasRows;

            // Times the transfer phase only. It is stopped after the type rewrite below and before
            // compilation, which has its own timer.
            Timer? h = null;
            if (!InMemoryDatabase.DisableTimers)
            {
                h = new Timer();
                h.start();
            }
            
            // Hands rows from the reader task to the transform task. Each entry is one row of
            // columnCount values in reader column order, and FIFO order keeps rows in read order
            // within every column.
            var queue = new ConcurrentQueue<object[]>();
            // Set by the reader task on both success and error. The transform loop ends only when
            // this is true and the queue is empty.
            bool readingFinished = false;
            
            //read the data
            Parallel.Invoke(
            // Fetch from Database
            () =>
            {
               try
                {
                    int numRecs = 0;
                    // Stops at end of data or as soon as the transform task has reported a storage
                    // failure.
                    while (reader.Read() && !errorAppendingRecord)
                    {
                        numRecs++;
                        // Map the data
                        object[] values = new object[columnCount];
                        try
                        {
                            reader.GetValues(values);
                            queue.Enqueue(values);
                            // Soft back-pressure: while more than 10,000 rows wait, the reader
                            // pauses 1 ms after each row. This slows it down without ever
                            // blocking.
                            if (queue.Count() > 10000)
                            {
                                Thread.Sleep(1);
                            }
                            // Cancellation and the row limit are checked only at multiples of
                            // 100,000 rows. For example, a cancel requested at row 150,001 stops
                            // reading after row 200,000.
                            if ((numRecs % 100000 == 0))
                            {
                                if (token.IsCancellationRequested)
                                {
                                    //if the import has been cancelled

                                    break;
                                }
                                // -1 means no limit. Otherwise the field itself is reduced by
                                // 100,000 at each checkpoint and reading stops when it reaches 0,
                                // so a limit of 300,000 stops after row 300,000 and leaves the
                                // field at 0.
                                if (rowImportLimit != -1)
                                {
                                    rowImportLimit -= 100000;
                                    if (rowImportLimit == 0)
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                        catch (Exception exx)
                        {
                            // Per-row fallback: when GetValues throws, the row is rebuilt one
                            // column at a time and is queued only if every column could be
                            // recovered.
                            if (InMemoryDatabase.DEBUG_IMPORT)
                            {
                                irdb.ConLogger.WriteLine("Exception encountered reading row " + (numRecs).ToString());
                                irdb.ConLogger.WriteLine(exx.Message);
                                irdb.ConLogger.WriteLine("Trying Row, Column by Column");
                            }

                            // suppress Oracle.ManagedDataAccess.Client.OracleException.GetTypeSpecificValue
                            if (applyOracleDecimalFix && oraclePropertyInfo != null)
                            {
                                // Sets the reader's SuppressGetDecimalInvalidCastException
                                // property to true before the column-by-column retry.
                                oraclePropertyInfo.SetValue(reader, true);
                                if (InMemoryDatabase.DEBUG_IMPORT)
                                {
                                    irdb.ConLogger.WriteLine("Turned on Oracle Decimal Fix");
                                }
                            }

                            // Stays true only if every column is read by GetValue or recovered
                            // from a SqlDecimal. Any other failure drops the whole row.
                            bool resolved = true;
                            for (int i = 0; i < columnCount; i++)
                            {
                                try
                                {
                                    if (InMemoryDatabase.DEBUG_IMPORT)
                                    {
                                        irdb.ConLogger.Write("Column " + (i).ToString() + " : ");
                                    }
                                    // Re-reads every column, so slots GetValues may have partly
                                    // filled are overwritten and the array ends up fully
                                    // populated.
                                    values[i] = reader.GetValue(i);
                                    if (InMemoryDatabase.DEBUG_IMPORT)
                                    {
                                        if (values[i] == null)
                                        {
                                            irdb.ConLogger.WriteLine(" NULL");
                                        }
                                        else
                                        {
                                            irdb.ConLogger.WriteLine(values[i].ToString());
                                        }
                                    }
                                }
                                catch (Exception exx2)
                                {

                                    try
                                    {
                                        if (InMemoryDatabase.DEBUG_IMPORT)
                                        {
                                            irdb.ConLogger.Write("Exception: ");
                                            irdb.ConLogger.WriteLine(exx.Message);
                                        }

                                        // Fetches the driver-native value for the failing column;
                                        // only a SqlDecimal result is converted below.
                                        object providerSpecificObject = reader.GetProviderSpecificValue(i);

                                        if (InMemoryDatabase.DEBUG_IMPORT)
                                        {
                                            irdb.ConLogger.Write("Provider Specific Info: ");
                                            if (providerSpecificObject == null)
                                            {
                                                irdb.ConLogger.WriteLine(" NULL");
                                            }
                                            else
                                            {
                                                irdb.ConLogger.WriteLine(providerSpecificObject.ToString());
                                            }
                                            irdb.ConLogger.WriteLine("Type: " + providerSpecificObject.GetType()?.ToString());
                                        }

                                        // SQL Decimal 
                                        if (providerSpecificObject is System.Data.SqlTypes.SqlDecimal)
                                        {
                                            if (InMemoryDatabase.DEBUG_IMPORT)
                                            {
                                                irdb.ConLogger.WriteLine("SqlDecimal: Converting");
                                            }

                                            //from https://stackoverflow.com/questions/4325506/how-to-deal-with-a-sql-server-2008-decimal38-data-and-c-sharp-4-0-decimal-deci
                                            SqlDecimal s3 = (SqlDecimal) providerSpecificObject;
                                            // A SqlDecimal can carry more significant digits than
                                            // decimal, so precision and scale are both cut by the
                                            // excess over 28. This gives up fractional digits and
                                            // keeps the integer part. Example: precision 30, scale
                                            // 6 gives an adjustment of 2 and a target of precision
                                            // 28, scale 4.
                                            int nAdjustPrecBy = Math.Max(s3.Precision - 28, 0);
                                            s3 = SqlDecimal.ConvertToPrecScale(s3, s3.Precision - nAdjustPrecBy, s3.Scale - nAdjustPrecBy);
                                            decimal dec64 = s3.Value;
                                            values[i] = dec64;
                                        }
                                        else
                                        {
                                            if (InMemoryDatabase.DEBUG_IMPORT)
                                            {
                                                irdb.ConLogger.WriteLine("Cannot Handle Type. Failing Row");
                                            }
                                            // Any provider-specific type other than SqlDecimal
                                            // makes the row unrecoverable.
                                            resolved = false;
                                        }
                                    }
                                    catch (Exception exx3)
                                    {
                                        // Logged whether or not DEBUG_IMPORT is on, because the
                                        // row is about to be lost.
                                        irdb.ConLogger.WriteLine("Provider Specific Type Exception: " + exx3.Message);
                                        if (exx3.InnerException != null)
                                        {
                                            irdb.ConLogger.WriteLine("Additional Info: " + exx3.InnerException.Message);
                                        }
                                        resolved = false;
                                    }
                                }
                            }

                            if (applyOracleDecimalFix && oraclePropertyInfo != null)
                            {
                                oraclePropertyInfo.SetValue(reader, true);
                                if (InMemoryDatabase.DEBUG_IMPORT)
                                {
                                    irdb.ConLogger.WriteLine("Turned off Oracle Decimal Fix");
                                }
                            }

                            // A skipped row is counted in numRecs but not in rowCount, so numRecs
                            // in these messages is the reader's 1-based row position.
                            if (!resolved)
                            {
                                irdb.ConLogger.WriteLine("Error reading row " + (numRecs).ToString() + ". Skipping Row.");
                            }
                            else
                            {
                                if (InMemoryDatabase.DEBUG_IMPORT)
                                {
                                    irdb.ConLogger.WriteLine("Row Resolved");
                                }
                                // A recovered row joins the queue in the same place a normal row
                                // would have, so row order is kept.
                                queue.Enqueue(values);
                                // fall through
                                if (queue.Count() > 10000)
                                {
                                    Thread.Sleep(1);
                                }
                            }
                        }
                    }
                }
                catch (Exception exe1)
                {
                    // Reached when something outside the per-row handler throws, for example Read
                    // itself. Rows already queued are still stored by the transform task before
                    // the method throws.
                    irdb.ConLogger.WriteLine("Major Error in reading from table.");
                    irdb.ConLogger.WriteLine(exe1.Message);
                    if (exe1.InnerException != null)
                    {
                        irdb.ConLogger.WriteLine(exe1.InnerException.Message);
                    }
                    errorReadingRecord = true;
                }

                // Must be set on both paths; otherwise the transform loop would keep polling
                // forever.
                readingFinished = true;
                return;
            },

            // Transform Data
            () =>
            {
                // i and values live outside the try so the catch block can report the column and
                // value that were being converted.
                int i = 0;
                object[]? values = null;
                object[][]? valuesL = null;
                // In batch mode up to 1,500 rows are taken per batch, and valuesL is allocated
                // once and reused for every batch.
                int batchSize = 1500;

                try
                {
                    // Example: 16 processors and maxCpus 0 give 16, which is halved to 8 with
                    // batching on. With maxCpus 6 the value becomes 6, then 3, again with
                    // batching. With 3 processors it stays at 3 and batching stays off.
                    int maxdop = Environment.ProcessorCount;
                    if (InMemoryDatabase.maxCpus > 0 && maxdop > InMemoryDatabase.maxCpus)
                    {
                        maxdop = InMemoryDatabase.maxCpus;
                    }
                    bool useBatch = false;
                    // At 4 or more the worker count is halved, so halving always leaves at least 2
                    // and batching is enabled; the result is then capped at 8 column workers.
                    if (maxdop >= 4)
                    {
                        maxdop /= 2;
                        if (maxdop >= 2)
                        {
                            useBatch=true;
                        }
                        if(maxdop > 8)
                        {
                            maxdop=8;
                        }
                    }
                    ParallelOptions parallelOptions = new()
                    {
                        MaxDegreeOfParallelism = maxdop
                    };
                    bool error;

                    // Polls until the reader has finished and every queued row has been stored.
                    // The 1 ms sleep at the bottom spaces out passes that find the queue empty.
                    while (!readingFinished || !queue.IsEmpty)
                    {
                        // Each dequeued row is stored row-wise first; only then is the batch path
                        // considered.
                        while (queue.TryDequeue(out values))
                        {
                            if (values != null)
                            {
                                // Each column gets one Add per stored row, which keeps all columns
                                // the same length so a row index means the same row in every
                                // column.
                                for (i = 0; i < columnCount; i++)
                                {
                                    // note all the long and int type conversions happen because the database type
                                    // is not the .NET type, such as with Postgres and SQlite.
                                    // This systematically denormalizes the table into special columns for 
                                    // each data type.
                                    switch (datatype_enum[i])
                                    {
                                        // Each Convert helper returns a value plus an error flag,
                                        // and both go to Add; the Add is not skipped when
                                        // conversion reports an error.
                                        case DataTypes.STRING:
                                            ((InMemoryColumn<string>)columns[i]).Add(ConvertStr(values[i], out error), error);
                                            break;
                                        case DataTypes.GUID:
                                            // The setting picks the column's element type, so it
                                            // must match how the GUID column was created, or the
                                            // cast throws InvalidCastException.
                                            if (InMemoryDatabase.PRESERVE_GUID_DURING_IMPORT)
                                            {
                                                ((InMemoryColumn<Guid>)columns[i]).Add(ConvertGuidToGuid(values[i], out error), error);
                                            }
                                            else
                                            {
                                                ((InMemoryColumn<string>)columns[i]).Add(ConvertGuidToString(values[i], out error), error);
                                            }
                                            break;
                                        case DataTypes.INT32:
                                            ((InMemoryColumn<int>)columns[i]).Add(ConvertInt(values[i], out error), error);
                                            break;
                                        case DataTypes.INT16:
                                            ((InMemoryColumn<short>)columns[i]).Add(ConvertShort(values[i], out error), error);
                                            break;
                                        case DataTypes.BYTE:
                                            ((InMemoryColumn<byte>)columns[i]).Add(ConvertByte(values[i], out error), error);
                                            break;
                                        case DataTypes.BOOLEAN:
                                            ((InMemoryColumn<bool>)columns[i]).Add(ConvertBool(values[i], out error), error);
                                            break;
                                        case DataTypes.BYTE_ARRAY:
                                            ((InMemoryColumn<ByteArray>)columns[i]).Add(ConvertByteArray(values[i], out error), error);
                                            break;
                                        case DataTypes.INT64:
                                            ((InMemoryColumn<long>)columns[i]).Add(ConvertLong(values[i], out error), error);
                                            break;
                                        // FLOAT and SINGLE share float storage.
                                        case DataTypes.FLOAT:
                                        case DataTypes.SINGLE:
                                            ((InMemoryColumn<float>)columns[i]).Add(ConvertFloat(values[i], out error), error);
                                            break;
                                        case DataTypes.DOUBLE:
                                            ((InMemoryColumn<double>)columns[i]).Add(ConvertDouble(values[i], out error), error);
                                            break;
                                        // Date-times are stored as double values produced by
                                        // ConvertDateTimeDouble.
                                        case DataTypes.DATETIME:
                                            ((InMemoryColumn<double>)columns[i]).Add(ConvertDateTimeDouble(values[i], out error), error);
                                            break;
                                        // DECIMAL_TO_* kinds read the source as decimal and then
                                        // narrow it. The explicit decimal-to-int and
                                        // decimal-to-long casts throw OverflowException for
                                        // out-of-range values, which ends the transform task
                                        // through its catch.
                                        case DataTypes.DECIMAL_TO_DOUBLE:
                                            ((InMemoryColumn<double>)columns[i]).Add((double)ConvertDecimal(values[i], out error), error);
                                            break;
                                        case DataTypes.DECIMAL_TO_INT:
                                            ((InMemoryColumn<int>)columns[i]).Add((int)ConvertDecimal(values[i], out error), error);
                                            break;
                                        case DataTypes.DECIMAL_TO_LONG:
                                            ((InMemoryColumn<long>)columns[i]).Add((long)ConvertDecimal(values[i], out error), error);
                                            break;
                                        case DataTypes.DECIMAL:
                                        case DataTypes.DECIMAL_TO_DECIMAL:
                                            ((InMemoryColumn<decimal>)columns[i]).Add(ConvertDecimal(values[i], out error), error);
                                            break;
                                        // These four kinds widen each value into a signed type
                                        // large enough to hold its whole range. After import,
                                        // their datatypes names are rewritten to match this
                                        // storage.
                                        case DataTypes.SBYTE_TO_INT16:
                                            ((InMemoryColumn<short>)columns[i]).Add(ConvertSByteAsShort(values[i], out error), error);
                                            break;
                                        case DataTypes.UINT16_TO_INT32:
                                            ((InMemoryColumn<int>)columns[i]).Add(ConvertSShortAsInt(values[i], out error), error);
                                            break;
                                        case DataTypes.UINT32_TO_INT64:
                                            ((InMemoryColumn<long>)columns[i]).Add(ConvertSIntAsLong(values[i], out error), error);
                                            break;
                                        case DataTypes.UINT64_TO_DECIMAL:
                                            ((InMemoryColumn<decimal>)columns[i]).Add(ConvertSLongAsDecimal(values[i], out error), error);
                                            break;
                                        // Row versions are stored as long values.
                                        case DataTypes.ROW_VERSION:
                                            ((InMemoryColumn<long>)columns[i]).Add(ConvertRowVersion(values[i], out error), error);
                                            break;
                                        // An invalid vector aborts the import. The width check
                                        // applies only when the column has a fixed width (greater
                                        // than 0) and conversion reported no error. Example: width
                                        // 3 and a 4-element vector throws.
                                        case DataTypes.VECTOR_FLOAT:
                                            VectorFloat vector = ConvertVectorFloat(values[i], out error, out bool invalidVector);
                                            if (invalidVector)
                                            {
                                                throw new Exception("Could not process value as a Vector");
                                            }
                                            int columnWidth = columns[i].getColumnWidth();
                                            int vectorSize = vector.floats.Length;
                                            if (columnWidth > 0 && !error && columnWidth != vectorSize)
                                            {
                                                throw new Exception("Cannot add a vector of size " + vectorSize.ToString() + " to column " + columns[i].getColumnName() + " which has a vector size of " + columnWidth.ToString() + ".");
                                            }
                                            ((InMemoryColumn<VectorFloat>)columns[i]).Add(vector, error);
                                            break;
                                        // Any other kind is stored as text.
                                        default:
                                            ((InMemoryColumn<string>)columns[i]).Add(ConvertStr(values[i], out error), error);
                                            break;
                                    }
                                }
                                // rowCount is a table field that is not reset here, so MAX_ROWS
                                // limits the table's total across appends, not just this import.
                                rowCount++;
                                if (rowCount > InMemoryDatabase.MAX_ROWS)
                                {
                                    throw new Exception("Maximum row count of " + InMemoryDatabase.MAX_ROWS + " exceeded while importing data");
                                }
                                // Prints one progress dot per 100,000 rows and ends the line every
                                // 7,900,000 rows, which is 79 dots per line.
                                if ((rowCount % 100000) == 0)
                                {
                                    if ((rowCount % 7900000) == 0)
                                    {
                                        irdb.ConLogger.WriteLine(".");
                                    }
                                    else
                                    {
                                        irdb.ConLogger.Write(".");
                                    }
                                    // This break leaves only the dequeue loop. The outer loop
                                    // keeps running until the reader task, which checks the same
                                    // token, finishes and the queue is empty; the method then
                                    // throws.
                                    if(token.IsCancellationRequested)
                                    {
                                        break;
                                    }
                                }
                                // A positive value is the row interval between forced collections;
                                // 0 or less disables them.
                                if (ForceGCWhenImporting > 0)
                                {
                                    if (rowCount % ForceGCWhenImporting == 0)
                                    {
                                        irdb.Util.gcCollect();
                                    }
                                }

                                // Once more than batchSize rows are waiting, up to 1,500 are taken
                                // at once and stored column-parallel. Each worker owns a single
                                // column, so no two threads ever call Add on the same column.
                                if (useBatch)
                                {
                                    if(queue.Count>batchSize)
                                    {
                                        if(valuesL==null)
                                        {
                                            valuesL = new object[batchSize][];
                                        }
                                        // size counts the rows actually taken, and the workers
                                        // below read only valuesL[0..size).
                                        int size = 0;
                                        for (int k = 0; k < batchSize; k++)
                                        {
                                            queue.TryDequeue(out values);
                                            if (values != null)
                                            {
                                                valuesL[k] = values;
                                                size++;
                                            }
                                        }

                                        // Each worker handles one column index pi and walks the
                                        // batch rows in queue order, so row order inside every
                                        // column matches the per-row path.
                                        Parallel.For(0, columnCount, parallelOptions, (pi) =>
                                        {
                                            switch (datatype_enum[pi])
                                            {
                                                case DataTypes.STRING:
                                                    // Error flags are declared inside the lambda, so
                                                    // each worker has its own and never shares one with
                                                    // another column's worker.
                                                    bool errorS;
                                                    var cs = ((InMemoryColumn<string>)columns[pi]);
                                                    for (int p = 0; p < size; p++)
                                                    {
                                                        cs.Add(ConvertStr(valuesL[p][pi], out errorS), errorS);
                                                    }
                                                    return;
                                                case DataTypes.GUID:
                                                    bool errorG;
                                                    if (InMemoryDatabase.PRESERVE_GUID_DURING_IMPORT)
                                                    {
                                                        var cg = ((InMemoryColumn<Guid>)columns[pi]);
                                                        for (int p = 0; p < size; p++)
                                                        {
                                                            cg.Add(ConvertGuidToGuid(valuesL[p][pi], out errorG), errorG);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        var cs2 = ((InMemoryColumn<string>)columns[pi]);
                                                        for (int p = 0; p < size; p++)
                                                        {
                                                            cs2.Add(ConvertGuidToString(valuesL[p][pi], out errorG), errorG);
                                                        }
                                                    }
                                                    return;
                                                case DataTypes.INT32:
                                                    bool error3;
                                                    var c3 = ((InMemoryColumn<int>)columns[pi]);
                                                    for (int p = 0; p < size; p++)
                                                    {
                                                        c3.Add(ConvertInt(valuesL[p][pi], out error3), error3);
                                                    }
                                                    return;
                                                case DataTypes.INT16:
                                                    bool error16;
                                                    var c16 = ((InMemoryColumn<short>)columns[pi]);
                                                    for (int p = 0; p < size; p++)
                                                    {
                                                        c16.Add(ConvertShort(valuesL[p][pi], out error16), error16);
                                                    }
                                                    return;
                                                case DataTypes.BYTE:
                                                    bool error8;
                                                    var c8 = ((InMemoryColumn<byte>)columns[pi]);
                                                    for (int p = 0; p < size; p++)
                                                    {
                                                        c8.Add(ConvertByte(valuesL[p][pi], out error8), error8);
                                                    }
                                                    return;
                                                case DataTypes.BOOLEAN:
                                                    bool error9;
                                                    var c9 = ((InMemoryColumn<bool>)columns[pi]);
                                                    for (int p = 0; p < size; p++)
                                                    {
                                                        c9.Add(ConvertBool(valuesL[p][pi], out error9), error9);
                                                    }
                                                    return;
                                                case DataTypes.BYTE_ARRAY:
                                                    bool error10;
                                                    var c10 = ((InMemoryColumn<ByteArray>)columns[pi]);
                                                    for (int p = 0; p < size; p++)
                                                    {
                                                        c10.Add(ConvertByteArray(valuesL[p][pi], out error10), error10);
                                                    }
                                                    return;
                                                case DataTypes.ROW_VERSION:
                                                    bool error13;
                                                    var c13 = ((InMemoryColumn<long>)columns[pi]);
                                                    for (int p = 0; p < size; p++)
                                                    {
                                                        c13.Add(ConvertRowVersion(valuesL[p][pi], out error13), error13);
                                                    }
                                                    return;
                                                case DataTypes.INT64:
                                                    bool error11;
                                                    var c11 = ((InMemoryColumn<long>)columns[pi]);
                                                    for (int p = 0; p < size; p++)
                                                    {
                                                        c11.Add(ConvertLong(valuesL[p][pi], out error11), error11);
                                                    }
                                                    return;
                                                case DataTypes.FLOAT:
                                                case DataTypes.SINGLE:
                                                    bool error1;
                                                    var c1 = ((InMemoryColumn<float>)columns[pi]);
                                                    for (int p = 0; p < size; p++)
                                                    {
                                                        c1.Add(ConvertFloat(valuesL[p][pi], out error1), error1);
                                                    }
                                                    return;
                                                case DataTypes.DOUBLE:
                                                    bool error2;
                                                    var c2 = ((InMemoryColumn<double>)columns[pi]);
                                                    for (int p = 0; p < size; p++)
                                                    {
                                                        c2.Add(ConvertDouble(valuesL[p][pi], out error2), error2);
                                                    }
                                                    return;
                                                case DataTypes.DATETIME:
                                                    bool error14;
                                                    var c14 = ((InMemoryColumn<double>)columns[pi]);
                                                    for (int p = 0; p < size; p++)
                                                    {
                                                        c14.Add(ConvertDateTimeDouble(valuesL[p][pi], out error14), error14);
                                                    }
                                                    return;
                                                case DataTypes.DECIMAL_TO_DOUBLE:
                                                    bool error5;
                                                    var c5 = ((InMemoryColumn<double>)columns[pi]);
                                                    for (int p = 0; p < size; p++)
                                                    {
                                                        c5.Add((double)ConvertDecimal(valuesL[p][pi], out error5), error5);
                                                    }
                                                    return;
                                                case DataTypes.DECIMAL_TO_INT:
                                                    bool error6;
                                                    var c6 = ((InMemoryColumn<int>)columns[pi]);
                                                    for (int p = 0; p < size; p++)
                                                    {
                                                        c6.Add((int)ConvertDecimal(valuesL[p][pi], out error6), error6);
                                                    }
                                                    return;
                                                case DataTypes.DECIMAL_TO_LONG:
                                                    bool error4;
                                                    var c4 = ((InMemoryColumn<long>)columns[pi]);
                                                    for (int p = 0; p < size; p++)
                                                    {
                                                        c4.Add((long)ConvertDecimal(valuesL[p][pi], out error4), error4);
                                                    }
                                                    return;
                                                case DataTypes.DECIMAL:
                                                case DataTypes.DECIMAL_TO_DECIMAL:
                                                    bool error12;
                                                    var c12 = ((InMemoryColumn<decimal>)columns[pi]);
                                                    for (int p = 0; p < size; p++)
                                                    {
                                                        c12.Add(ConvertDecimal(valuesL[p][pi], out error12), error12);
                                                    }
                                                    return;
                                                case DataTypes.SBYTE_TO_INT16:
                                                    bool errorxs16;
                                                    var c17 = ((InMemoryColumn<short>)columns[pi]);
                                                    for (int p = 0; p < size; p++)
                                                    {
                                                        c17.Add(ConvertSByteAsShort(valuesL[p][pi], out errorxs16), errorxs16);
                                                    }
                                                    return;
                                                case DataTypes.UINT16_TO_INT32:
                                                    bool erroru16A32;
                                                    var c18 = ((InMemoryColumn<int>)columns[pi]);
                                                    for (int p = 0; p < size; p++)
                                                    {
                                                        c18.Add(ConvertSShortAsInt(valuesL[p][pi], out erroru16A32), erroru16A32);
                                                    }
                                                    return;
                                                case DataTypes.UINT32_TO_INT64:
                                                    bool erroru32A64;
                                                    var c19 = ((InMemoryColumn<long>)columns[pi]);
                                                    for (int p = 0; p < size; p++)
                                                    {
                                                        c19.Add(ConvertSIntAsLong(valuesL[p][pi], out erroru32A64), erroru32A64);
                                                    }
                                                    return;
                                                case DataTypes.UINT64_TO_DECIMAL:
                                                    bool erroru64A128;
                                                    var c20 = ((InMemoryColumn<decimal>)columns[pi]);
                                                    for (int p = 0; p < size; p++)
                                                    {
                                                        c20.Add(ConvertSLongAsDecimal(valuesL[p][pi], out erroru64A128), erroru64A128);
                                                    }
                                                    return;
                                                case DataTypes.VECTOR_FLOAT:
                                                    bool errorV;
                                                    bool invalidV;
                                                    var cv = ((InMemoryColumn<VectorFloat>)columns[pi]);
                                                    // The fixed width is read once per batch and then
                                                    // used for every vector in it.
                                                    int vectorWidth = cv.getColumnWidth();
                                                    for (int p = 0; p < size; p++)
                                                    {
                                                        VectorFloat vf = ConvertVectorFloat(valuesL[p][pi], out errorV, out invalidV);
                                                        if (invalidV)
                                                        {
                                                            // An exception thrown inside Parallel.For comes out
                                                            // as an AggregateException, which the outer catch
                                                            // records as an append error.
                                                            throw new Exception("Could not process value as a Vector");
                                                        }
                                                        int vfSize = vf.floats.Length;
                                                        if (vectorWidth > 0 && !errorV && vectorWidth != vfSize)
                                                        {
                                                            throw new Exception("Cannot add a vector of size " + vfSize.ToString() + " to column " + cv.getColumnName() + " which has a vector size of " + vectorWidth.ToString() + ".");
                                                        }
                                                        cv.Add(vf, errorV);
                                                    }
                                                    return;
                                                default:
                                                    bool erroru;
                                                    var c = ((InMemoryColumn<string>)columns[pi]);
                                                    for (int p = 0; p < size; p++)
                                                    {
                                                        c.Add(ConvertStr(valuesL[p][pi], out erroru), erroru);
                                                    }
                                                    return;
                                            }
                                        });
                                        // rowCount is advanced here, after the workers finish, so
                                        // no worker touches it. The per-row checks are repeated
                                        // for each batch row, so progress dots and forced
                                        // collections fire at the same counts as in the per-row
                                        // path.
                                        bool innerLoopCancelled = false;
                                        for (int p = 0; p < size; p++)
                                        {
                                            rowCount++;
                                            if (rowCount > InMemoryDatabase.MAX_ROWS)
                                            {
                                                // Checked only after the batch rows are already in
                                                // the columns.
                                                throw new Exception("Maximum row count of " + InMemoryDatabase.MAX_ROWS + " exceeded while importing data");
                                            }
                                            if ((rowCount % 100000) == 0)
                                            {
                                                if ((rowCount % 7900000) == 0)
                                                {
                                                    irdb.ConLogger.WriteLine(".");
                                                }
                                                else
                                                {
                                                    irdb.ConLogger.Write(".");
                                                }
                                                if (token.IsCancellationRequested)
                                                {
                                                    // Uses a flag instead of break so the rest of the
                                                    // batch is still counted; the break below then
                                                    // leaves the dequeue loop.
                                                    innerLoopCancelled=true;
                                                }
                                            }
                                            if (ForceGCWhenImporting > 0)
                                            {
                                                if (rowCount % ForceGCWhenImporting == 0)
                                                {
                                                    irdb.Util.gcCollect();
                                                }
                                            }
                                        }
                                        if(innerLoopCancelled)
                                        {
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        // Gives the reader task time to queue more rows before the next drain
                        // pass.
                        Thread.Sleep(1);
                    }
                }
                catch (Exception exx)
                {
                    irdb.ConLogger.WriteLine("");
                    // Any failure here lands in this block, including conversion overflow, vector
                    // errors and the MAX_ROWS limit, even though the message mentions memory.
                    irdb.ConLogger.WriteLine("Major Error in storing records. Out of Memory Probably.");
                    // Row and column are shown 1-based, so rowCount 41 and i 2 print as row 42,
                    // column 3.
                    irdb.ConLogger.WriteLine("Row " + (rowCount+1).ToString() + " column " + (i+1).ToString());
                    try
                    {
                        // values may be null or i may be past the end; any failure while printing
                        // is ignored, so the original error is still logged below.
                        irdb.ConLogger.WriteLine(values[i]);
                    }
                    catch (Exception)
                    {

                    }
                    irdb.ConLogger.WriteLine(exx.ToString());
                    // The reader loop sees this flag on its next iteration and stops reading.
                    errorAppendingRecord = true;
                }
            });

            // close reader
            if(errorReadingRecord || errorAppendingRecord || token.IsCancellationRequested)
            {
                // Close and Dispose are tried separately, and failures are ignored so the real
                // cause can be thrown below.
                if(!reader.IsClosed)
                {
                    try
                    {
                        reader.Close();
                    }
                    catch(Exception)
                    {

                    }
                    try
                    {
                        reader.Dispose();
                    }
                    catch (Exception)
                    {

                    }
                }
                // Precedence: cancellation is reported first, then a read failure. Any remaining
                // case is an append failure, reported as OutOfMemoryException whatever its actual
                // cause.
                if(token.IsCancellationRequested)
                {
                    throw new Exception("Import Cancelled");
                }
                if (errorReadingRecord)
                {
                    throw new Exception("Major Error Reading Records from Table.");
                }
                else
                {
                    throw new OutOfMemoryException("Error Appending Record. Most likely out of memory.");
                }
            }

            // Ends the line of progress dots when any were printed and no row limit was in use.
            if (rowCount > 100000 && rowImportLimit < 0)
            {
                irdb.ConLogger.WriteLine("");
            }

            // Replaces the import-time conversion kinds with the types the columns actually store.
            // Example: "System.Decimal" with DECIMAL_TO_INT becomes "System.Int32" with INT32, so
            // later code sees int storage.
            for (int i=0;i< columnCount; i++)
            {
                if (datatypes[i] == "System.Decimal")
                {
                    if (datatype_enum[i] == DataTypes.DECIMAL_TO_INT)
                    {
                        datatypes[i] = "System.Int32";
                        datatype_enum[i] = DataTypes.INT32;
                    }
                    else if (datatype_enum[i] == DataTypes.DECIMAL_TO_LONG)
                    {
                        datatypes[i] = "System.Int64";
                        datatype_enum[i] = DataTypes.INT64;
                    }
                    else if (datatype_enum[i] == DataTypes.DECIMAL_TO_DOUBLE)
                    {
                        datatypes[i] = "System.Double";
                        datatype_enum[i] = DataTypes.DOUBLE;
                    }
                    else if (datatype_enum[i]==DataTypes.DECIMAL_TO_DECIMAL)
                    {
                        datatypes[i] = "System.Decimal";
                        datatype_enum[i] = DataTypes.DECIMAL;
                    }
                    // Called for every System.Decimal column, including ones whose kind was
                    // already DECIMAL and whose name does not change.
                    columns[i].setDataType(datatypes[i]);
                }
                else if (datatypes[i] == "System.SByte")
                {
                    // Matches the SBYTE_TO_INT16 path, which stored short values.
                    datatypes[i] = "System.Int16";
                    datatype_enum[i] = DataTypes.INT16;
                    columns[i].setDataType(datatypes[i]);
                }
                else if(datatypes[i]== "System.RowVersion")
                {
                    // Matches the ROW_VERSION path, which stored long values.
                    datatypes[i] = "System.Int64";
                    datatype_enum[i] = DataTypes.INT64;
                    columns[i].setDataType(datatypes[i]);
                }
                else if (datatypes[i]=="System.UInt16")
                {
                    // Matches the UINT16_TO_INT32 path, which stored int values.
                    datatypes[i] = "System.Int32";
                    datatype_enum[i] = DataTypes.INT32;
                    columns[i].setDataType(datatypes[i]);
                }
                else if (datatypes[i] == "System.UInt32")
                {
                    // Matches the UINT32_TO_INT64 path, which stored long values.
                    datatypes[i] = "System.Int64";
                    datatype_enum[i] = DataTypes.INT64;
                    columns[i].setDataType(datatypes[i]);
                }
                else if (datatypes[i] == "System.UInt64")
                {
                    // Matches the UINT64_TO_DECIMAL path, which stored decimal values.
                    datatypes[i] = "System.Decimal";
                    datatype_enum[i] = DataTypes.DECIMAL;
                    columns[i].setDataType(datatypes[i]);
                }
            }
            if (!InMemoryDatabase.DisableTimers)
            {
                // Stopped after the type rewrite, so the transfer time excludes compilation.
                h!.stop();
                InMemoryDatabase.importTransferTimer.addElapsed(h);
            }
            if (compile)
            {
                Timer? t2 = null;
                if (!InMemoryDatabase.DisableTimers)
                {
                    // Compile time is recorded on its own timer, separate from the transfer time.
                    t2 = new Timer("Compile");
                    t2.start();
                }
                compileTable();
                if (!InMemoryDatabase.DisableTimers)
                {
                    t2!.stop();
                    InMemoryDatabase.importTableCompileTimer.addElapsed(t2);
                }
            }
            // close reader
            if (rowImportLimit == -1)
            {
                // Runs only when no row limit is set. With a limit the reader is left open, and an
                // import that reached its limit has set the field to 0, not -1.
                if (!reader.IsClosed)
                {
                    try
                    {
                        reader.Close();
                    }
                    catch (Exception)
                    {

                    }
                }
                try
                {
                    // Dispose is called even when the reader was already closed; any exception is
                    // ignored.
                    reader.Dispose();
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// Compiles each column once. A call made while another compile is running waits, then
        /// returns if that compile succeeded. A call after a failed compile throws, because
        /// isCompiling is cleared only on success.
        /// </summary>
        public void compileTable()
        {
            if (isCompiled)
            {
                return;
            }
            // Counts wait iterations. The first 100 sleep 1 ms and later ones 10 ms, so the
            // 60,000-iteration limit is reached after about 100 ms plus 59,900 × 10 ms, roughly
            // ten minutes.
            int sleepTime = 0;
            while (isCompiling)
            // lock doesn't exactly work because compiled might not be false even though
            // compileTable is busy.
            { 
                System.Threading.Thread.Sleep(sleepTime< 100 ? 1 : 10);
                System.Threading.Thread.Yield();
                // Once the flag is released while isCompiling is still true, the wait ends and the
                // locked block below throws the "Previous call" error.
                if(!compilingFlag.isTaken())
                { 
                    // somehow compiling was set but the lock wasn't taken out, such as
                    // if the previous call to compileTable() encountered an exception,
                    // or guess what - if the compiler turns off loop unrolling, the loop will never terminate
                    break; 
                }
                sleepTime++;
                if (sleepTime > 60000)
                {
                    string tableNamePr = (tableName != null ? " table " + tableName : "");
                    throw new Exception("Timed out waiting to compile" + tableNamePr);
                }
            }
            // Re-checked after waiting, because the compile being waited on may have finished
            // successfully.
            if (isCompiled)
            {
                return;
            }
            // Locks are taken in the order updateLock, then compileLock.
            lock (updateLock) // ensure any updates have committed before doing compilation, which is the whole point of this lock. compilingLock isn't sufficient.
            {
                // do this early so that accesses will wait. Literally just above this comment,
                // we should be able to coast right through to clear this flag.
                // lost exciting race condition: we are about to acquire it, and clearing the flag....
                // fix with another lock (not 2 locks)
                lock (compileLock)
                {
                    // Double-check under the lock, since another caller may have compiled between
                    // the wait and here.
                    if (isCompiled)
                    {
                        return;
                    }

                    // isCompiling is still true here only if an earlier compile threw after
                    // setting it, because success clears it at the end of this block.
                    if (isCompiling)
                    {
                        string tableNamePr = (tableName != null ? " table " + tableName : "");
                        throw new Exception("Previous call to compileTable failed on table" + tableNamePr);                        
                    }
                    isCompiling = true;
                    // Makes the isCompiling write visible to threads polling it in the wait loop
                    // above.
                    Thread.MemoryBarrier();
                    // The new flag starts out taken and is disposed at the end of the using block,
                    // even if a column's compile throws; that release is what waiters check with
                    // isTaken.
                    using (UsableBooleanFlag myFlag = compilingFlag = new UsableBooleanFlag(true))
                    {

                        if (InMemoryDatabase.parallelCompile)
                        {
                            // Columns are compiled independently, one column per iteration, and
                            // each column receives the table name and its own column name.
                            Parallel.For(0, columnCount, ParallelHelper.getParallelOptions(), (mm) =>
                            {
                                int ii = mm;
                                columns[ii].compile();
                                columns[ii].setName(getTableName(), columnNames[ii]);
                            });
                        }
                        else
                        {
                            for (int i = 0; i < columnCount; i++)
                            {
                                columns[i].compile();
                                columns[i].setName(getTableName(), columnNames[i]);
                            }
                        }
                    } // compilingFlag.Dispose() which lets getSorted and other methods know we are finished.
                    // isCompiled is set before isCompiling is cleared, so a waiter leaving the
                    // loop on isCompiling finds isCompiled already true at its re-check.
                    isCompiled = true;
                    isCompiling = false;
                }
            }
        }

        /// <summary>
        /// Runs compileAdditionalInts on every column, then takes the row count from the first
        /// column and marks the table compiled. It takes none of the compile locks and does not
        /// touch isCompiling, and it reads columns[0], so the table needs at least one column.
        /// </summary>
        public void compileAdditionalInts()
        {
            if (InMemoryDatabase.parallelCompile)
            {
                Parallel.For(0, columnCount, ParallelHelper.getParallelOptions(), (mm) =>
                {
                    int ii = mm;
                    columns[ii].compileAdditionalInts();
                });
            }
            else
            {
                for (int i = 0; i < columnCount; i++)
                {
                    columns[i].compileAdditionalInts();
                }
            }
            // Uses the first column's count, relying on all columns having the same length.
            rowCount = columns[0].getRowCount();
            isCompiled = true;
        }

        // allow the table to have more columns than originally declared
        public void resizeTableArrays2(int colPos)
        {
            // some logic to allow more than the starting number of columns on the fly
            int cc = columnCount;
            // New length: with fewer than DEFAULT_MAX_COLUMNS columns it is DEFAULT_MAX_COLUMNS,
            // otherwise double the column count. If colPos is at or beyond that length and also at
            // least DEFAULT_MAX_COLUMNS, it becomes colPos × 2. Example: with D =
            // DEFAULT_MAX_COLUMNS columns and colPos 3D, the length is 6D.
            int arrLength;
            if (cc >= DEFAULT_MAX_COLUMNS)
            {
                arrLength = cc * 2;
            }
            else
            {
                arrLength = DEFAULT_MAX_COLUMNS;
            }
            if (colPos >= arrLength)
            {
                if (colPos >= DEFAULT_MAX_COLUMNS)
                {
                    arrLength = colPos * 2;
                }
            }

            string[] resizedColumnNames = new string[arrLength];
            string[] resizedDatatypes = new string[arrLength];
            DataTypes[] resizedDatatype_enum = new DataTypes[arrLength];
            InMemoryColumnBase[] resizedColumns = new InMemoryColumnBase[arrLength];

            // Copies each old array in full, so Array.Copy throws if the new length is shorter
            // than the current arrays. columnNames, datatypes and datatype_enum must be non-null.
            Array.Copy(columnNames, resizedColumnNames, columnNames.Length);
            Array.Copy(datatypes, resizedDatatypes, datatypes.Length);
            Array.Copy(datatype_enum, resizedDatatype_enum, datatype_enum.Length);
            // columns may still be null before any column exists; its new slots then stay null.
            if(columns!=null)
            {
                Array.Copy(columns, resizedColumns, columns.Length);
            }

            // The larger arrays replace the old ones. New slots hold null, or the default
            // DataTypes value, until columns are added there.
            columnNames = resizedColumnNames;
            datatypes = resizedDatatypes;
            datatype_enum = resizedDatatype_enum;
            columns =resizedColumns;
        }

        public void resizeTableArrays()
        {
            // -1 is never at or beyond the new length, so only the column-count rule decides the
            // size.
            resizeTableArrays2(-1);
        }
    }
}
