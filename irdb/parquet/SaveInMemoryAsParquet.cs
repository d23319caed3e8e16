/*
 * Writes an in-memory table to a Gzip-compressed Parquet file, using the Parquet.Net library. A
 * first pass over the table's columns maps each column's type-name string to a typed Parquet
 * field, and keeps the matching source columns in a parallel list, so that field index k and
 * source index k name the same column. A second pass walks the rows in blocks of 25,000. Each
 * block becomes one row group, in which every column is read as an array, converted where needed
 * and written in schema order. Optional timers split the time spent preparing arrays from the time
 * spent writing them.
 */
namespace irdb.parquet;

using Parquet;
using Parquet.Data;
using Parquet.Schema;
using Parquet.Serialization;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.IO.Compression;

public class SaveInMemoryAsParquet
{

    /// <summary>
    /// Synchronous entry point that blocks on the async writer until the file is done. Only an
    /// ArgumentException is logged, and it is then rethrown unchanged, so callers still see it. Any
    /// other exception passes through without being logged.
    /// </summary>
    public static void saveInMemoryTableAsParquetFile(string fileName, InMemoryTable table, bool debug)
    {
        try
        {
            Run(fileName, table, debug).GetAwaiter().GetResult();
        }
        catch (ArgumentException e)
        {
            ConLogger.WriteLine("Caught ArgumentException: " + e.Message);
            throw;
        }
    }

    /// <summary>
    /// Builds the schema first, then streams row groups into the file. The schema must exist before
    /// the writer is created, because the writer is built from it and each column written later is
    /// matched against its fields by index.
    /// </summary>
    static async Task Run(string fileName, InMemoryTable table, bool debug)
    {
        // The prep timer wraps the conversion of column values into Parquet-ready arrays, and the
        // write timer wraps each column write, so the two costs can be told apart.
        Timer writeTimer = new Timer("Write");
        Timer prepTimer = new Timer("Prep");

        var columns = table.getColumns();
        var fields = new List<DataField>();
        var sourceColumns = new List<InMemoryColumnBase>();
        // This counter is reused later as the column index inside each row group. Here it only
        // counts the columns visited.
        int k = 0;
        foreach (InMemoryColumnBase col in columns)
        {
            string datatype = col.getDataType();
            // The null-support flag is a number, and any positive value counts as nullable. It
            // picks a nullable or non-nullable CLR element type for the field, and the second pass
            // must read the values in the matching shape.
            bool isNullable = col.doesSupportsNulls() > 0;
            // A column whose type string matches no case is added to neither list, so it is left
            // out of the file. Because both lists skip it together, the indexes in fields and
            // sourceColumns stay aligned.
            switch (datatype)
            {


                // Strings are reference types, so a single field type serves both nullable and
                // non-nullable columns.
                case "System.String":
                    {
                        fields.Add(new DataField<string>(col.getColumnName()));
                        sourceColumns.Add(col);
                        break;

                    }
                case "System.Int16":
                    {
                        if (isNullable)
                        {
                            fields.Add(new DataField<short?>(col.getColumnName()));
                        }
                        else
                        {
                            fields.Add(new DataField<short>(col.getColumnName()));
                        }
                        sourceColumns.Add(col);
                        break;

                    }
                case "System.Int32":
                    {
                        if (isNullable)
                        {
                            fields.Add(new DataField<int?>(col.getColumnName()));
                        }
                        else
                        {
                            fields.Add(new DataField<int>(col.getColumnName()));
                        }

                        sourceColumns.Add(col);
                        break;
                    }
                case "System.Byte":
                    {
                        if (isNullable)
                        {
                            fields.Add(new DataField<byte?>(col.getColumnName()));
                        }
                        else
                        {
                            fields.Add(new DataField<byte>(col.getColumnName()));
                        }
                        sourceColumns.Add(col);
                        break;
                    }


                case "System.Decimal":
                    {
                        if (isNullable)
                        {
                            fields.Add(new DataField<decimal?>(col.getColumnName()));
                        }
                        else
                        {
                            fields.Add(new DataField<decimal>(col.getColumnName()));
                        }
                        sourceColumns.Add(col);
                        break;
                    }
                case "System.Guid":
                    {
                        if (isNullable)
                        {
                            fields.Add(new DataField<Guid?>(col.getColumnName()));
                        }
                        else
                        {
                            // Both branches declare a nullable Guid field, so this column's field
                            // is always Guid? whatever the flag says.
                            fields.Add(new DataField<Guid?>(col.getColumnName()));
                        }
                        sourceColumns.Add(col);
                        break;
                    }
                case "System.Boolean":
                    {
                        if (isNullable)
                        {
                            fields.Add(new DataField<bool?>(col.getColumnName()));
                        }
                        else
                        {
                            fields.Add(new DataField<bool>(col.getColumnName()));
                        }
                        sourceColumns.Add(col);
                        break;
                    }
                // Binary columns are declared as byte[] fields. The source column holds ByteArray
                // wrappers, which the second pass unwraps.
                case "System.Byte[]":
                    {

                        fields.Add(new DataField<byte[]>(col.getColumnName()));
                        sourceColumns.Add(col);


                        break;
                    }
                // Vector columns are declared as float[] fields, one array per row. The source
                // column holds VectorFloat wrappers, which are unwrapped at write time.
                case "System.Float[]":
                    {

                        fields.Add(new DataField<float[]>(col.getColumnName()));
                        sourceColumns.Add(col);


                        break;
                    }




                case "System.Int64":
                    {
                        if (isNullable)
                        {
                            fields.Add(new DataField<long?>(col.getColumnName()));
                        }
                        else
                        {
                            fields.Add(new DataField<long>(col.getColumnName()));
                        }
                        sourceColumns.Add(col);
                        break;
                    }



                // The type strings System.Single and System.Float both map to a single-precision
                // field.
                case "System.Single":
                case "System.Float":
                    {
                        if (isNullable)
                        {
                            fields.Add(new DataField<float?>(col.getColumnName()));
                        }
                        else
                        {
                            fields.Add(new DataField<float>(col.getColumnName()));
                        }
                        sourceColumns.Add(col);
                        break;
                    }

                case "System.Double":
                    {
                        if (isNullable)
                        {
                            fields.Add(new DataField<double?>(col.getColumnName()));
                        }
                        else
                        {
                            fields.Add(new DataField<double>(col.getColumnName()));
                        }
                        sourceColumns.Add(col);
                        break;
                    }


            

                // The field is declared as DateTime, but the source column stores each value as an
                // OLE Automation date double, which is converted per row in the second pass.
                case "System.DateTime":
                    {
                        if (isNullable)
                        {
                            fields.Add(new DataField<DateTime?>(col.getColumnName()));
                        }
                        else
                        {
                            fields.Add(new DataField<DateTime>(col.getColumnName()));
                        }
                        sourceColumns.Add(col);
                        break;
                    }

            }




            k += 1;
        }



        // The field order here fixes the column order that every row group must follow when it is
        // written below.
        var schema = new ParquetSchema(fields.ToArray());
        using Stream fileStream = File.Create(fileName);
        await using ParquetWriter parquetWriter = await ParquetWriter.CreateAsync(schema, fileStream,
            new ParquetOptions { CompressionMethod = CompressionMethod.Gzip, CompressionLevel = System.IO.Compression.CompressionLevel.Optimal });
       
      

        int totalRows = table.rowCount;
        int rowChunker = 0;
        // Rows are split into row groups of this size. For example, 60,000 rows give three groups:
        // rows 0 to 25,000, rows 25,000 to 50,000, and then rows 50,000 to 60,000. A table with
        // zero rows skips the loop and yields a file that has the schema but no row groups.
        int rowChunkSize = 25000;

        while (rowChunker < totalRows)
        {
            int startRow = rowChunker;
            // The end of the last block is capped at totalRows, so the final row group can be
            // shorter than the block size.
            int endRow = rowChunker + rowChunkSize > totalRows ? totalRows : rowChunker + rowChunkSize;
            using ParquetRowGroupWriter groupWriter = parquetWriter.CreateRowGroup();

            k = 0;
            // Columns are written in schema order, and index k picks both the source column and
            // its DataField. Writing them out of order, or skipping one, would not match the row
            // group's schema.
            while (k < fields.Count)
            {
                InMemoryColumnBase col = sourceColumns[k];
                prepTimer.start();
                DataColumn newCol = null;



                string datatype = col.getDataType();


                // Each case must produce an array whose element type matches the field built for
                // it in the first pass. The nullable branches cast to the typed column to get a
                // nullable array, and the others use the untyped array accessor.
                switch (datatype)
                {
                    case "System.Int16":
                        {
                            
                            // The null check is evaluated again here, so it has to give the same
                            // answer as in the first pass. Otherwise the array's element type
                            // would differ from the declared field type.
                            if (col.doesSupportsNulls() > 0)
                            {
                                newCol = new DataColumn(schema.DataFields[k], ((InMemoryColumn<Int16>)col).getValuesAsNullableArray(startRow, endRow));
                            } else
                            {
                                newCol = new DataColumn(schema.DataFields[k], col.getValuesAsArray(startRow, endRow));
                            }
                            break;

                        }
                    case "System.Int32":
                        {
                            if (col.doesSupportsNulls() > 0)
                            {
                                newCol = new DataColumn(schema.DataFields[k], ((InMemoryColumn<Int32>)col).getValuesAsNullableArray(startRow, endRow));
                            }
                            else
                            {
                                newCol = new DataColumn(schema.DataFields[k], col.getValuesAsArray(startRow, endRow));
                            }
                            break;
                        }
                    case "System.Byte":
                        {
                            if (col.doesSupportsNulls() > 0)
                            {
                                newCol = new DataColumn(schema.DataFields[k], ((InMemoryColumn<Byte>)col).getValuesAsNullableArray(startRow, endRow));
                            }
                            else
                            {
                                newCol = new DataColumn(schema.DataFields[k], col.getValuesAsArray(startRow, endRow));
                            }
                            break;
                        }


                    case "System.Decimal":
                        {
                            if (col.doesSupportsNulls() > 0)
                            {
                                newCol = new DataColumn(schema.DataFields[k], ((InMemoryColumn<decimal>)col).getValuesAsNullableArray(startRow, endRow));
                            }
                            else
                            {
                                newCol = new DataColumn(schema.DataFields[k], col.getValuesAsArray(startRow, endRow));
                            }
                            break;
                        }
                    case "System.Guid":
                        {
                            // For a Guid column without null support, this branch passes a plain
                            // Guid array, while the field was declared as Guid? in the first pass.
                            if (col.doesSupportsNulls() > 0)
                            {
                                newCol = new DataColumn(schema.DataFields[k], ((InMemoryColumn<Guid>)col).getValuesAsNullableArray(startRow, endRow));
                            }
                            else
                            {
                                newCol = new DataColumn(schema.DataFields[k], col.getValuesAsArray(startRow, endRow));
                            }
                            break;
                        }
                    case "System.Boolean":
                        {
                            if (col.doesSupportsNulls() > 0)
                            {
                                newCol = new DataColumn(schema.DataFields[k], ((InMemoryColumn<bool>)col).getValuesAsNullableArray(startRow, endRow));
                            }
                            else
                            {
                                newCol = new DataColumn(schema.DataFields[k], col.getValuesAsArray(startRow, endRow));
                            }
                            break;
                        }
                    case "System.Byte[]":
                        {

                         
                            // Each ByteArray wrapper is unwrapped to its raw bytes. A null wrapper
                            // stays null in the output array, so a missing value is kept as null.
                            ByteArray[] values = (ByteArray[])col.getValuesAsArray(startRow, endRow);
                            byte[][] parquetValues = new byte[values.Length][];
                            for (int i=0; i < values.Length; i++)
                            {
                                parquetValues[i] = values[i] != null ? values[i].bytes : null;
                            }
                            newCol = new DataColumn(schema.DataFields[k], parquetValues);
                           
                            break;
                        }
                    case "System.Float[]":
                        {
                            // Each VectorFloat wrapper is unwrapped to its float array, and a null
                            // wrapper becomes a null row.
                            VectorFloat[] values = (VectorFloat[])col.getValuesAsArray(startRow, endRow);
                            float[][] parquetValues = new float[values.Length][];
                            for (int i = 0; i < values.Length; i++)
                            {
                                parquetValues[i] = values[i] != null ? values[i].floats : null;
                            }
                            newCol = new DataColumn(schema.DataFields[k], parquetValues);
                            break;
                        }




                    case "System.Int64":
                        {
                            if (col.doesSupportsNulls() > 0)
                            {
                                newCol = new DataColumn(schema.DataFields[k], ((InMemoryColumn<Int64>)col).getValuesAsNullableArray(startRow, endRow));
                            }
                            else
                            {
                                newCol = new DataColumn(schema.DataFields[k], col.getValuesAsArray(startRow, endRow));
                            }
                            break;
                        }




                    case "System.Single":
                    case "System.Float":
                        {
                            if (col.doesSupportsNulls() > 0)
                            {
                                newCol = new DataColumn(schema.DataFields[k], ((InMemoryColumn<float>)col).getValuesAsNullableArray(startRow, endRow));
                            }
                            else
                            {
                                newCol = new DataColumn(schema.DataFields[k], col.getValuesAsArray(startRow, endRow));
                            }
                            break;
                        }

                    case "System.Double":
                        {
                            if (col.doesSupportsNulls() > 0)
                            {
                                newCol = new DataColumn(schema.DataFields[k], ((InMemoryColumn<double>)col).getValuesAsNullableArray(startRow, endRow));
                            }
                            else
                            {
                                newCol = new DataColumn(schema.DataFields[k], col.getValuesAsArray(startRow, endRow));
                            }
                            break;
                        }

                    case "System.String":
                        {
                            // Strings go through with no conversion, since the array already fits
                            // the string field.
                            newCol = new DataColumn(schema.DataFields[k], col.getValuesAsArray(startRow, endRow));
                            break;
                        }

                    case "System.DateTime":
                        {
                            if (col.doesSupportsNulls() > 0)
                            {
                                // Dates are stored as OLE Automation doubles in a double-typed
                                // column, so the cast is to InMemoryColumn<double>, not to
                                // DateTime. The whole number counts days, and the fraction gives
                                // the time of day: 1.5 is noon on day 1.
                                double?[] oaDates =  ((InMemoryColumn<double>)col).getValuesAsNullableArray(startRow, endRow);
                                
                                
                                DateTime?[] parquetValues = new DateTime?[oaDates.Length];
                                for (int i = 0; i < oaDates.Length; i++)
                                {
                                    // A null OA value stays null. Any other value is turned into a
                                    // DateTime, so the output array has the same length as the
                                    // source slice.
                                    parquetValues[i] = oaDates[i] == null? null: DateTime.FromOADate((double)oaDates[i]);
                                }

                                newCol = new DataColumn(schema.DataFields[k], parquetValues);
                            
                            }
                            else
                            {
                                 // The non-nullable path casts straight to double[].
                                 // DateTime.FromOADate throws an ArgumentException for values
                                 // outside its accepted range, and that exception reaches the
                                 // catch in the synchronous entry point.
                                 double[] oaDates =  (double[])col.getValuesAsArray(startRow, endRow);
                              
                                
                                DateTime[] parquetValues = new DateTime[oaDates.Length];
                                for (int i = 0; i < oaDates.Length; i++)
                                {
                                    parquetValues[i] = DateTime.FromOADate(oaDates[i]);
                                }

                                newCol = new DataColumn(schema.DataFields[k], parquetValues);
                               
                            }
                            break;
                        }


                }

                // The prep timer is stopped before the write timer starts, so each stretch of time
                // goes into exactly one of the two timers.
                prepTimer.stop();
                writeTimer.start();
                // Writes one column's slice into the current row group.
                await groupWriter.WriteColumnAsync(
               newCol


            ) ;
                writeTimer.stop();
                k += 1;

            }
            // The counter moves ahead by the full block size even after a short final block. This
            // still ends the loop, because it is then at or past totalRows.
            rowChunker += rowChunkSize;
        }



        // Timings are shown only when debug is set, after every row group has been written.
        if (debug)
        {
            prepTimer.displayTimings();
            writeTimer.displayTimings();
        }
    }
}
