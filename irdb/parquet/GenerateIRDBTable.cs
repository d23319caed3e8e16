/*
 * Loads one Parquet file fully into an InMemoryTable. Run reads the schema metadata and classifies
 * each flat schema element into a DataTypeMapping, skipping lists, nested groups and their
 * members. It then allocates one typed InMemoryColumn per kept leaf and reads every row group
 * column by column, converting values on the way: dates and times become doubles, intervals become
 * strings, and unsigned or small integers become wider types. Missing values are appended as
 * placeholders with a null flag. The state that ties these phases together is a set of parallel
 * arrays indexed by schema position. Columns are finally registered in schema order, or in the
 * caller's requested order, and the table can optionally be compiled; generateInMemoryTable is a
 * blocking wrapper around Run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.IO;
using Parquet;
using Parquet.Data;
using Parquet.Meta;
using Parquet.Schema;

namespace irdb.parquet
{
    /// <summary>
    /// Holds no fields; each call keeps its whole working state in locals of Run, so separate calls
    /// do not share state through this class.
    /// </summary>
    public class GenerateIRDBTable
    {
        /// <summary>
        /// Blocking entry point: forwards every argument unchanged to Run and waits for it. It
        /// returns null only when an ArgumentException was caught and logged. Any other exception
        /// propagates to the caller, including the plain System.Exception instances Run throws for
        /// duplicate or missing columns.
        /// </summary>
        public static InMemoryTable generateInMemoryTable( string fileName, bool treatByteArrayAsString, bool debug, bool compile, bool fastAppend,
            string[] specificColumnsToRead)
        {
            // Stays null if Run fails with an ArgumentException, so callers of this wrapper must
            // check for null.
            InMemoryTable irdbTable = null;
            try
            {
                // GetAwaiter().GetResult() rethrows the task's original exception instead of
                // wrapping it in an AggregateException, which is why the catch below can match
                // ArgumentException directly.
                irdbTable = Run(fileName,  treatByteArrayAsString, debug, compile, fastAppend, specificColumnsToRead).GetAwaiter().GetResult();
            } 
            catch(ArgumentException ae)
            {
                // Only the message is logged; the stack trace is dropped and the method falls
                // through to return null.
                ConLogger.WriteLine($"Caught ArgumentException: " + ae.Message);
            }
            return irdbTable;
        }
        /// <summary>
        /// Runs the whole load inside one file stream and one ParquetReader. treatByteArrayAsString
        /// affects both the library's decoding and the column type chosen here. fastAppend switches
        /// nullable columns of some types to a definition-level based append. A null
        /// specificColumnsToRead loads every flat column; otherwise only the named ones are loaded,
        /// matched case-insensitively, and added in the order given.
        /// </summary>
        public static async Task<InMemoryTable> Run(string        fileName,
                                                    bool          treatByteArrayAsString, 
                                                    bool          debug, 
                                                    bool          compile,
                                                    bool          fastAppend,
                                                    String[]      specificColumnsToRead )
        {
            // Assigned only after every row group has been read, so an exception part way through
            // never hands back a half-filled table.
            InMemoryTable irdbTable = null;

            if(debug)
            {
                ConLogger.WriteLine("Opening File " + fileName);
            }

           
            // FileMode.Open throws if the file does not exist, and read-only access is enough
            // because nothing is written back. The using block releases the handle even when
            // schema checks below throw.
            using (Stream stream =  System.IO.File.Open(fileName, System.IO.FileMode.Open, FileAccess.Read ))
            {
                Boolean selectAll;
                // Only null means "all columns". An empty array sets selectAll to false with no
                // entries, so every mapped leaf is filtered out later and the result is a table
                // with no columns.
                if(specificColumnsToRead==null) 
                {
                    selectAll = true;
                }
                else
                {
                    selectAll = false;
                }

                // The same options object is passed to the reader and consulted again during
                // classification. This keeps the library's decoding of byte arrays and the column
                // type allocated here in step, so the later cast of Data to string[] or byte[][]
                // matches what was decoded.
                var options = new ParquetOptions
                {
                    TreatByteArrayAsString = treatByteArrayAsString
                };



                // await using disposes the reader asynchronously before the stream is closed at
                // the end of the outer block.
                await using (ParquetReader reader = await ParquetReader.CreateAsync(stream, options))
                {
                    if(debug)
                    {
                        // Logs how many row groups the read loop below will iterate.
                        ConLogger.WriteLine(reader.RowGroupCount);
                    }
                    // The metadata schema is the flat depth-first list of SchemaElement with the
                    // root first. Each element's position in this list is the index used for the
                    // four parallel arrays below.
                    List<Parquet.Meta.SchemaElement>  sEntries = reader.Metadata.Schema;

                    // mapping holds the classification per schema position. An entry of UNHANDLED,
                    // LIST or COMPLEX_OBJECT means no column is allocated or read at that
                    // position.
                    DataTypeMapping[]        mapping     = new DataTypeMapping[sEntries.Count];
                    // True for REQUIRED elements; the read loop uses it to choose between
                    // non-nullable and nullable data arrays.
                    Boolean[]                required    = new Boolean[sEntries.Count];
                    // Null wherever no column is allocated; the final registration loop skips
                    // those positions.
                    InMemoryColumnBase[]     columns     = new InMemoryColumnBase[sEntries.Count];
                    // Set only for leaves that are mapped and selected, so a non-null entry is
                    // exactly the signal the read loop uses to read that column.
                    String[]                 columnNames = new String[sEntries.Count];


                    // Counts schema elements still belonging to an open LIST or group. While it is
                    // positive, elements are treated as members of that group and are not mapped.
                    int groupMembers = 0;


                    // Keyed case-insensitively, so "Price" in the request matches a schema column
                    // named "price". Each entry later records whether the column was found, its
                    // schema position and its output column.
                    Dictionary<String, SelectColumnEntry>   selectColumnEntries = new Dictionary<String, SelectColumnEntry>(StringComparer.OrdinalIgnoreCase) ;
                    // Remembers the request index of each name, so the final table can be built in
                    // request order rather than schema order.
                    Dictionary<int, string>                 selectColumnFindNameByPos = new Dictionary<int, string>(); 




                    if(!selectAll)
                    {
                        // Runs only for an explicit selection and fills both dictionaries before
                        // any schema element is examined.
                        for(int colSelPos = 0; colSelPos <specificColumnsToRead.Length; colSelPos++ )
                        {
                            string requestedColumnName = specificColumnsToRead[colSelPos];
                            SelectColumnEntry rce      = new SelectColumnEntry(requestedColumnName, colSelPos);
                            // The check is case-insensitive too, so a request of "Amount" and
                            // "amount" throws here rather than producing two entries for one
                            // column.
                            if(selectColumnEntries.ContainsKey(requestedColumnName))
                            {
                                throw new System.Exception($"Column {requestedColumnName} is contained more than 1 in Parquet SELECT statement");
                            }
                            selectColumnEntries.Add(requestedColumnName, rce);
                            // Keys end up as 0..Length-1 without gaps, which the ordered add at
                            // the end relies on.
                            selectColumnFindNameByPos.Add(colSelPos, requestedColumnName);
                        }
                    }


                    // Single pass that classifies each schema element, tracks group nesting and
                    // applies the selection filter.
                    for( int fieldPos = 0; fieldPos < sEntries.Count; fieldPos++ )
                    {
                        // Defaults are reset first so an element skipped by the filter, or one
                        // inside a group, leaves UNHANDLED and a null name behind.
                        mapping[fieldPos]     = DataTypeMapping.UNHANDLED;
                        required[fieldPos]    = false;
                        columnNames[fieldPos] = null;

                        SchemaElement     sElement    = sEntries[fieldPos];
                        LogicalType       lType       = sElement.LogicalType; 


                        // OPTIONAL and REPEATED elements both stay false here, which sends them
                        // down the nullable read paths.
                        if(  sElement.RepetitionType == FieldRepetitionType.REQUIRED)
                        {
                            required[fieldPos] = true;
                        }


                        if(debug)
                        {
                            ConLogger.WriteLine(sElement.Name + " " +
                                                sElement.ConvertedType + " " +
                                                sElement.Type  + " " +
                                                sElement.LogicalType
                                               );
                        }



                        // Inside an open LIST or group, the element adds its own children (if it
                        // has any) to the outstanding count and then consumes one slot for itself.
                        // Example: a LIST with one child sets the count to 1. Its repeated child
                        // group with one child gives 1 + 1 - 1 = 1, and the leaf under that gives
                        // 1 - 1 = 0. So only the LIST element itself carries a mapping, and
                        // nothing beneath it is read.
                        if(groupMembers > 0)
                        {
                            // Complex Object have children that need to be flattened out.

                            if( sElement.NumChildren != null )
                            { 
                               groupMembers = groupMembers + (int) sElement.NumChildren;
                            }
                            groupMembers = groupMembers - 1;
                        }
                        else
                        {


                           // A LIST is recognised by its converted type before any child check, so
                           // it is marked LIST rather than COMPLEX_OBJECT and its descendants are
                           // skipped by the counter above.
                           if(sElement.ConvertedType == Parquet.Meta.ConvertedType.LIST )
                           { 
                                mapping[fieldPos] = DataTypeMapping.LIST;
    
                                if( sElement.NumChildren != null )
                                {
                                    groupMembers = groupMembers + (int) sElement.NumChildren;
                                }
                           }
                           else
                           { 
                                // fieldPos > 0 keeps the schema root, whose children are the
                                // top-level columns, out of this branch. Otherwise every top-level
                                // column would be counted as a group member and nothing would be
                                // read. Any other element with children becomes a COMPLEX_OBJECT
                                // and its subtree is skipped.
                                if( sElement.NumChildren != null && (int) sElement.NumChildren > 0 && fieldPos>0 )
                                {
                                    groupMembers = groupMembers + (int) sElement.NumChildren;
                                    mapping[fieldPos]  = DataTypeMapping.COMPLEX_OBJECT;
                                }
                                else if( sElement.Type == Parquet.Meta.Type.DOUBLE )
                                {
                                    mapping[fieldPos] = DataTypeMapping.DOUBLE;
                                }
                                else if( sElement.Type == Parquet.Meta.Type.INT32   &&
                                         sElement.ConvertedType == Parquet.Meta.ConvertedType.DATE)
                                {
                                    // DATE values arrive from the reader as DateTime and are
                                    // stored later as OLE Automation doubles in a double column.
                                    mapping[fieldPos] = DataTypeMapping.INT_TO_DATE;
                                }
                                else if( sElement.Type == Parquet.Meta.Type.INT32   &&
                                         sElement.ConvertedType == Parquet.Meta.ConvertedType.INT_16)
                                {
                                    // INT_16 values are stored in a short column.
                                    mapping[fieldPos] = DataTypeMapping.INT_TO_SHORT;
                                }
                                else if( sElement.Type == Parquet.Meta.Type.INT32   &&
                                         sElement.ConvertedType == Parquet.Meta.ConvertedType.UINT_16)
                                {
                                    // UINT_16 values are read as ushort and widened into an int
                                    // column, since the largest value, 65535, does not fit in
                                    // short.
                                    mapping[fieldPos] = DataTypeMapping.INT_TO_UINT16;
                                }
                                else if( sElement.Type == Parquet.Meta.Type.INT32   &&
                                         sElement.ConvertedType == Parquet.Meta.ConvertedType.UINT_32)
                                {
                                    // UINT_32 goes to a long column because values up to
                                    // 4,294,967,295 exceed the int range.
                                    mapping[fieldPos] = DataTypeMapping.UINT_TO_LONG;
                                }
                                else if( sElement.Type == Parquet.Meta.Type.INT32   &&
                                         sElement.ConvertedType == Parquet.Meta.ConvertedType.INT_8)
                                {
                                    // INT_8 values are read as sbyte and stored in a short column.
                                    mapping[fieldPos] = DataTypeMapping.INT_TO_INT8;
                                }
                                else if( sElement.Type == Parquet.Meta.Type.INT32   &&
                                         sElement.ConvertedType == Parquet.Meta.ConvertedType.UINT_8)
                                {
                                    // UINT_8 values keep their byte type.
                                    mapping[fieldPos] = DataTypeMapping.INT_TO_BYTE;
                                }
                                else if( sElement.Type == Parquet.Meta.Type.INT32   &&
                                         sElement.ConvertedType == Parquet.Meta.ConvertedType.DECIMAL)
                                {
                                    // INT32 decimals share the mapping used for INT64 decimals;
                                    // both are read as decimal arrays.
                                    mapping[fieldPos] = DataTypeMapping.LONG_TO_DECIMAL;
                                }
                                else if( sElement.Type == Parquet.Meta.Type.INT32   &&
                                         sElement.ConvertedType == Parquet.Meta.ConvertedType.TIME_MILLIS)
                                {
                                    // TIME_MILLIS arrives as TimeSpan and is stored as a fraction
                                    // of a day.
                                    mapping[fieldPos] = DataTypeMapping.TIMESPAN_TO_DATE;
                                }
                                else if( sElement.Type == Parquet.Meta.Type.INT32   )
                                {
                                    // Catches every INT32 not matched above, for example one with
                                    // no converted type at all.
                                    mapping[fieldPos] = DataTypeMapping.INT;
                                }
                                else if( sElement.Type == Parquet.Meta.Type.INT64   &&
                                         ( sElement.ConvertedType == Parquet.Meta.ConvertedType.TIMESTAMP_MICROS ||
                                           sElement.ConvertedType == Parquet.Meta.ConvertedType.TIMESTAMP_MILLIS ||
                                           (lType != null && lType.TIMESTAMP!=null)
                                         )
                                        )

                                {
                                    // A timestamp is recognised by either converted type or by a
                                    // TIMESTAMP logical type, so files that set only the logical
                                    // type are still read as dates.
                                    mapping[fieldPos] = DataTypeMapping.TIMESTAMP_MICROS_TO_DATE;
                                }
                                else if( sElement.Type == Parquet.Meta.Type.INT64   &&
                                         ( sElement.ConvertedType == Parquet.Meta.ConvertedType.TIME_MICROS ||
                                           sElement.ConvertedType == Parquet.Meta.ConvertedType.TIME_MILLIS
                                         )
                                        )

                                {
                                        mapping[fieldPos] = DataTypeMapping.TIMESPAN_TO_DATE;
                                }
                                else if( sElement.Type == Parquet.Meta.Type.INT64   &&
                                         sElement.ConvertedType == Parquet.Meta.ConvertedType.UINT_64)
                                {
                                    // UINT_64 goes to decimal because values above long.MaxValue
                                    // would not fit in a long column.
                                    mapping[fieldPos] = DataTypeMapping.ULONG_TO_DECIMAL; 
                                }
                                else if( sElement.Type == Parquet.Meta.Type.INT64   &&
                                         sElement.ConvertedType == Parquet.Meta.ConvertedType.DECIMAL)
                                {
                                    mapping[fieldPos] = DataTypeMapping.LONG_TO_DECIMAL; 
                                }
                                else if( sElement.Type == Parquet.Meta.Type.INT64 )
                                { 
                                    // Catches every INT64 not matched above.
                                    mapping[fieldPos] = DataTypeMapping.LONG;
                                }

                                else if( sElement.Type == Parquet.Meta.Type.INT96)
                                {
                                    // INT96 values are read as DateTime and stored as OLE
                                    // Automation doubles like the other date mappings.
                                    mapping[fieldPos] = DataTypeMapping.INT96;
                                }
                                else if( sElement.Type == Parquet.Meta.Type.BYTE_ARRAY  &&
                                         sElement.ConvertedType == Parquet.Meta.ConvertedType.UTF8 )
                                {
                                    // UTF8 byte arrays always become strings, regardless of the
                                    // option.
                                    mapping[fieldPos] = DataTypeMapping.STRING;
                                }
                                else if( sElement.Type == Parquet.Meta.Type.BYTE_ARRAY  &&
                                         (sElement.ConvertedType == Parquet.Meta.ConvertedType.DECIMAL) )
                                {
                                    // Binary-encoded decimals are read by the library as decimal
                                    // values.
                                    mapping[fieldPos] = DataTypeMapping.BYTE_ARRAY_TO_DECIMAL;
                                }
                                else if( sElement.Type == Parquet.Meta.Type.BYTE_ARRAY )
                                {
                                    // Unannotated byte arrays follow the option, which the reader
                                    // also received, so the allocated column type matches the
                                    // decoded array type.
                                    if(options.TreatByteArrayAsString)
                                    {
                                       mapping[fieldPos] = DataTypeMapping.STRING;
                                    }
                                    else
                                    {
                                       mapping[fieldPos] = DataTypeMapping.BYTE_ARRAY;
                                    }
                                }
                                else if( sElement.Type == Parquet.Meta.Type.BOOLEAN )
                                {
                                    mapping[fieldPos] = DataTypeMapping.BOOLEAN;
                                }
                                else if( sElement.Type == Parquet.Meta.Type.FLOAT )
                                { 
                                    mapping[fieldPos] = DataTypeMapping.FLOAT;
                                }
                                else if( sElement.Type == Parquet.Meta.Type.FIXED_LEN_BYTE_ARRAY)
                                {
                                    // Fixed-length arrays are tested in this order: interval,
                                    // decimal, UTF8, UUID logical type, and finally the
                                    // string-or-bytes option as a fallback.
                                    if(sElement.ConvertedType == Parquet.Meta.ConvertedType.INTERVAL)
                                    {
                                        // Intervals are kept as text produced by their ToString.
                                        mapping[fieldPos] = DataTypeMapping.INTERVAL_TO_STRING;
                                    }
                                    else if(sElement.ConvertedType == Parquet.Meta.ConvertedType.DECIMAL)
                                    {
                                       mapping[fieldPos] = DataTypeMapping.BYTE_ARRAY_TO_DECIMAL;
                                    }
                                    else if(sElement.ConvertedType == Parquet.Meta.ConvertedType.UTF8) 
                                    {
                                       mapping[fieldPos] = DataTypeMapping.STRING;
                                    }
                                    else if(lType!= null && lType.UUID != null)
                                    {
                                       // A UUID logical type takes precedence over the byte-array
                                       // option, so such columns become Guid columns even when
                                       // byte arrays are read as strings.
                                       mapping[fieldPos] = DataTypeMapping.GUID;
                                    }
                                    else if(options.TreatByteArrayAsString) 
                                    {
                                        mapping[fieldPos] = DataTypeMapping.STRING;
                                    } 
                                    else
                                    {
                                        mapping[fieldPos] = DataTypeMapping.BYTE_ARRAY;
                                    }
                                }
                            }

                        }
                        // Only plain leaves can be selected and named; groups, lists and unhandled
                        // types never reach the filter.
                        if(mapping[fieldPos] != DataTypeMapping.UNHANDLED  && mapping[fieldPos] != DataTypeMapping.LIST && mapping[fieldPos] != DataTypeMapping.COMPLEX_OBJECT )
                        {
                            if(!selectAll)
                            {
                                // A mapped leaf that was not requested is downgraded to UNHANDLED,
                                // so no column is allocated for it and it is never read.
                                if(!selectColumnEntries.ContainsKey(sElement.Name))
                                {
                                    mapping[fieldPos] = DataTypeMapping.UNHANDLED;
                                    columnNames[fieldPos] = null;
                                    continue;
                                }
                                // Matching is case-insensitive, so the entry found may differ in
                                // case from the schema name; the schema spelling is what the
                                // column is named with.
                                SelectColumnEntry selectEntry = selectColumnEntries[sElement.Name];
                                selectEntry.foundColumn       = true;
                                // Records where the requested column sits in the schema.
                                selectEntry.schemaEntry       = fieldPos;

                            }

                            // From here on, a non-null name marks this position for reading in
                            // every row group.
                            columnNames[fieldPos] = sElement.Name;
                        }


                    }



                    // Allocates one typed column per kept position. The element type is the
                    // storage type after conversion, not the Parquet physical type.
                    for(int i=0; i < sEntries.Count; i++)
                    {
                        if(mapping[i]!= DataTypeMapping.UNHANDLED   && mapping[i] != DataTypeMapping.LIST  && mapping[i] != DataTypeMapping.COMPLEX_OBJECT)
                        {
                            // DATE values are stored as doubles holding OLE Automation dates, so
                            // they share the double column type.
                            if( mapping[i] == DataTypeMapping.DOUBLE || mapping[i]==DataTypeMapping.INT_TO_DATE     )
                            {
                                InMemoryColumn<double>  dataColumn = new InMemoryColumn<double>();
                                columns[i] = dataColumn;
                            }
                            // UINT_16 values need int storage, as widened during the read.
                            if( mapping[i] == DataTypeMapping.INT           || mapping[i]==DataTypeMapping.INT_TO_UINT16)
                            {
                                InMemoryColumn<int>     dataColumn = new InMemoryColumn<int>();
                                columns[i] = dataColumn;
                            }
                            // UINT_32 values need long storage.
                            if( mapping[i] == DataTypeMapping.LONG          || mapping[i]==DataTypeMapping.UINT_TO_LONG)
                            {
                                InMemoryColumn<long>    dataColumn = new InMemoryColumn<long>();
                                columns[i] = dataColumn;
                            }
                            // INT_8 values are widened into short storage alongside INT_16.
                            if( mapping[i] == DataTypeMapping.INT_TO_SHORT  || mapping[i]==DataTypeMapping.INT_TO_INT8 )
                            {
                                InMemoryColumn<short>   dataColumn = new InMemoryColumn<short>();
                                columns[i] = dataColumn;
                            }
                            // Intervals are stored as their string form.
                            if( mapping[i] == DataTypeMapping.STRING        ||mapping[i] == DataTypeMapping.INTERVAL_TO_STRING  )
                            {
                                InMemoryColumn<string>  dataColumn = new InMemoryColumn<string>();
                                columns[i] = dataColumn;
                            }
                            if( mapping[i] == DataTypeMapping.BOOLEAN )
                            {
                                InMemoryColumn<Boolean> dataColumn = new InMemoryColumn<Boolean>();
                                columns[i] = dataColumn;
                            }
                            if( mapping[i] == DataTypeMapping.INT_TO_BYTE)
                            {
                                InMemoryColumn<byte>    dataColumn = new InMemoryColumn<byte>();
                                columns[i] = dataColumn;
                            }
                            // INT96 timestamps become OLE Automation doubles like the other date
                            // mappings.
                            if( mapping[i] == DataTypeMapping.INT96)
                            {
                                InMemoryColumn<double>  dataColumn = new InMemoryColumn<double>();
                                columns[i] = dataColumn;
                            }
                            if( mapping[i] == DataTypeMapping.FLOAT)
                            {
                                InMemoryColumn<float>   dataColumn = new InMemoryColumn<float>();
                                columns[i] = dataColumn;
                            }
                            // Timestamps become OLE Automation doubles and times become fractions
                            // of a day; both need double storage.
                            if( mapping[i] == DataTypeMapping.TIMESTAMP_MICROS_TO_DATE ||
                                mapping[i] == DataTypeMapping.TIMESPAN_TO_DATE)
                            {
                                InMemoryColumn<double>  dataColumn = new InMemoryColumn<double>();
                                columns[i] = dataColumn;
                            }

                            // All three decimal mappings share one column type; the unsigned
                            // 64-bit values are converted during the read.
                            if( mapping[i] == DataTypeMapping.BYTE_ARRAY_TO_DECIMAL ||
                                mapping[i] == DataTypeMapping.ULONG_TO_DECIMAL      ||
                                mapping[i] == DataTypeMapping.LONG_TO_DECIMAL)
                            {
                                InMemoryColumn<decimal>  dataColumn = new InMemoryColumn<decimal>();
                                columns[i]                          = dataColumn;
                            }
                            if( mapping[i] == DataTypeMapping.GUID  )
                            {
                                InMemoryColumn<Guid>     dataColumn = new InMemoryColumn<Guid>();
                                columns[i] = dataColumn;
                            }
                            if( mapping[i] == DataTypeMapping.BYTE_ARRAY)
                            {
                                // Raw byte arrays are wrapped in ByteArray objects rather than
                                // stored as byte[].
                                InMemoryColumn<ByteArray>  dataColumn = new InMemoryColumn<ByteArray>();
                                columns[i]                          = dataColumn;
                            }
                            // The schema spelling of the name is what the column carries. It is
                            // later looked up in the case-insensitive selection dictionary, so a
                            // difference in case from the request does not matter.
                            columns[i].setName(sEntries[i].Name);
                            if(debug)
                            {
                                ConLogger.WriteLine("Mapped Column " + sEntries[i].Name);
                            }
                        }

                    }


                    // Validate we found all the Select Columns
                    if(!selectAll)
                    {
                       // Every requested name must have matched a mapped, plain leaf. A name that
                       // matches only a LIST, a group, an element inside one, or an unsupported
                       // type stays unfound and throws here, before any data is read.
                       foreach(KeyValuePair<string, SelectColumnEntry> kvp in selectColumnEntries)
                       {
                           if(!kvp.Value.foundColumn)
                           {
                               throw new System.Exception($"Could not find column {kvp.Key} in parquet table.");
                           }
                       }
                    }


                    if(debug)
                    {
                        ConLogger.WriteLine("Determined the following mapping");
                        // The listing starts at position 1, so the schema root is not shown.
                        for(int i = 1; i < sEntries.Count; i++ )
                        {

                            ConLogger.WriteLine( i + " " + columnNames[i] + "->" + mapping[i]);
                        }
                    }

                    // The three timers split the cost of the load into phases. Reading covers
                    // ReadColumnAsync, array creation covers casting the decoded Data, and
                    // appending covers copying values into the columns. They are started and
                    // stopped around those phases for every column in every row group.
                    Timer readTimer        = new Timer("Read");
                    Timer appendTimer      = new Timer("Append");
                    Timer arrayCreationTimer = new Timer("Array Creation");

                    // Built on the first row group only and reused for the rest. When the file has
                    // no row groups it stays null, but then the loop that uses it never runs.
                    Dictionary<String, DataField> dataFieldMap = null;


                    for(int rgPos = 0; rgPos < reader.RowGroupCount; rgPos++ )
                    {
                        if(rgPos == 0)
                        {
                            // Sometimes we get columns that are dictionaries.  
                            // GetDataFields can return these as fields too.
                            // We ignore ones that have max definition level or max repetition level more than 1
                            DataField[]                 dataFields = reader.Schema.GetDataFields();
                            // Case-insensitive like the selection dictionary, so names differing
                            // only in case count as duplicates.
                            dataFieldMap = new Dictionary<string, DataField>(dataFields.Length, StringComparer.OrdinalIgnoreCase);
 

                            foreach (DataField df in dataFields)
                            {
                                // Only flat fields are kept. A top-level optional column has
                                // definition level 1 and a required one has level 0, while fields
                                // nested in lists or groups have higher levels and are left out.
                                if(df.MaxDefinitionLevel <= 1 && df.MaxRepetitionLevel <= 1)
                                {
                                    if(dataFieldMap.ContainsKey(df.Name))
                                    {
                                        // Two flat fields whose names differ only in case would
                                        // make lookups ambiguous, so the load stops instead.
                                        throw new System.Exception("Duplicate column detected. " + df.Name + " is used more than once to name a column" );
                                    }
                                    else
                                    {
                                       dataFieldMap.Add(df.Name, df);
                                    }
                                }

                            }
                        }


                        // Each row group is opened and disposed in turn. Its values are appended
                        // after those of earlier groups, so rows keep file order.
                        using (ParquetRowGroupReader rowGroupReader = reader.OpenRowGroupReader(rgPos))
                        {
                            // Starts at 1 to skip the schema root. Positions with a null name are
                            // unmapped, unselected or inside a group and are skipped.
                            for(int fieldPos = 1; fieldPos < columnNames.Length; fieldPos++ )
                            {
                                if(columnNames[fieldPos] != null)
                                {
                                    string       colName = columnNames[fieldPos];
                                    // Get the DataField from the Field Dictionary
                                    //  Do not search "manually" use the dictionary.  The reason
                                    // is that Parquet loads a dictionary as a datafield with Max Definition more than 1
                                    // and we do not want to add this to the dictionary (even though it share a name).
                                    // There seems to be no identifier in metadata that explains this.
                                    DataField    df;
                                    // A column that passed classification but has no flat
                                    // DataField, for example because its definition level is above
                                    // 1, cannot be read and aborts the load.
                                    if (dataFieldMap.ContainsKey(colName))
                                    {
                                        df = dataFieldMap[colName];
                                    }
                                    else
                                    { 
                                        throw new System.Exception($"Internal Consistency Error. Could not find column {colName} in dataFieldMap.");
                                    }


                                    // The DOUBLE and INTERVAL branches sit inside this guard,
                                    // while the other types use independent checks below. Every
                                    // mapping value matches at most one branch, so each column is
                                    // read once per row group.
                                    if( mapping[fieldPos] != DataTypeMapping.UNHANDLED && mapping[fieldPos] != DataTypeMapping.LIST  )
                                    {
                                        // Like most branches, this one has three paths. A required
                                        // column is read through its non-nullable Data array. With
                                        // fastAppend, only the defined values plus the definition
                                        // levels are handed to the column. Otherwise the nullable
                                        // Data array is copied value by value with a null flag.
                                        if(mapping[fieldPos]== DataTypeMapping.DOUBLE )
                                        {
                                            readTimer.start();
                                            DataColumn pqDoubleColumn = await rowGroupReader.ReadColumnAsync(df);
                                            readTimer.stop();

                                            InMemoryColumn<double>    irdbDoubleColumn = (InMemoryColumn<double>) columns[fieldPos];

                                            // Logs only for the first two row groups (positions 0
                                            // and 1), so large files do not flood the log.
                                            if(rgPos <= 1 & debug)
                                            {
                                                ConLogger.WriteLine("Processing " + irdbDoubleColumn.getColumnName() + " " + pqDoubleColumn.Field.Name);
                                            }
                                            arrayCreationTimer.start();
                                            if(required[fieldPos])
                                            {
                                                 // For a REQUIRED field the decoded Data is a
                                                 // non-nullable array, so the cast matches and there
                                                 // are no null flags to set.
                                                 double[] vals = (double[]) pqDoubleColumn.Data;
                                                 arrayCreationTimer.stop();
                                                 appendTimer.start();
                                                 foreach(double val in vals)
                                                 {
                                                    irdbDoubleColumn.Add(val);
                                                 }
                                            } 
                                            else if(fastAppend)
                                            {
                                                appendTimer.start();
                                                var  definedValues      = (double[]) pqDoubleColumn.DefinedData;
                                                var  bitArray    = pqDoubleColumn.DefinitionLevels;
                                                // DefinedData holds only the present values, in
                                                // order. The definition levels, together with the
                                                // field's maximum level, tell the column which rows
                                                // are present and which are null.
                                                irdbDoubleColumn.addArrayParquet(definedValues, bitArray, df.MaxDefinitionLevel);
                                            }
                                            else
                                            {
                                                double?[] vals = (double?[]) pqDoubleColumn.Data;
                                                arrayCreationTimer.stop();
                                                appendTimer.start();
                                                foreach(double? val in vals)
                                                {
                                                   // Nulls are stored as 0.0 with the flag set.
                                                   // Example: the array [1.5, null] appends 1.5
                                                   // not-null and then 0.0 null.
                                                   irdbDoubleColumn.Add(val != null ? (double)val : 0.0, val == null);
                                                }
                                            }

                                            appendTimer.stop();


                                        } else if(mapping[fieldPos]== DataTypeMapping.INTERVAL_TO_STRING )
                                        {
                                            // Intervals have no fastAppend path, and nullable ones
                                            // always go through the nullable array.
                                            readTimer.start();
                                            DataColumn pqIntervalColumn   = await rowGroupReader.ReadColumnAsync(df);
                                            readTimer.stop();

                                            InMemoryColumn<string>    irdbStringColumn = (InMemoryColumn<string>) columns[fieldPos];


                                            if(rgPos <= 1 & debug)
                                            {
                                                ConLogger.WriteLine("Processing " + irdbStringColumn.getColumnName() + " " + pqIntervalColumn.Field.Name);
                                            }
                                            arrayCreationTimer.start();
                                            if(required[fieldPos])
                                            {
                                                Parquet.File.Values.Primitives.Interval[] vals  = (Parquet.File.Values.Primitives.Interval[]) pqIntervalColumn.Data;
                                                arrayCreationTimer.stop();
                                                appendTimer.start();
                                                foreach(Parquet.File.Values.Primitives.Interval val in vals )
                                                {
                                                    // Each interval is stored as the text of its
                                                    // ToString, so the interval values themselves are
                                                    // not kept.
                                                    irdbStringColumn.Add(val.ToString());
                                                } 
                                            }
                                            else
                                            {
                                                Parquet.File.Values.Primitives.Interval?[] vals = (Parquet.File.Values.Primitives.Interval?[]) pqIntervalColumn.Data;
                                                arrayCreationTimer.stop();
                                                appendTimer.start();
                                                foreach(Parquet.File.Values.Primitives.Interval? val in vals)
                                                {
                                                  // ToString on a nullable with a value delegates to
                                                  // the interval's own ToString; missing values are
                                                  // stored as a null string with the flag set.
                                                  irdbStringColumn.Add(val.HasValue ? val.ToString() : null, !val.HasValue);
                                                }
                                            }
                                            appendTimer.stop();
                                        }
                                    }
                                    // Strings use one path whatever the repetition type, because a
                                    // string[] can already hold null for a missing value. The null
                                    // flag is derived from the reference itself.
                                    if(mapping[fieldPos]== DataTypeMapping.STRING )
                                    {
                                        readTimer.start();
                                        DataColumn pqStringColumn   = await rowGroupReader.ReadColumnAsync(df);
                                        readTimer.stop();
                                        InMemoryColumn<string>    irdbStringColumn = (InMemoryColumn<string>) columns[fieldPos];
                                        if(rgPos <= 1 & debug)
                                        {
                                            ConLogger.WriteLine("Processing " + irdbStringColumn.getColumnName() + " " + pqStringColumn.Field.Name );
                                        }
                                        arrayCreationTimer.start();


                                         string [] vals = (string[]) pqStringColumn.Data;
                                         arrayCreationTimer.stop();
                                         appendTimer.start();
                                         foreach(string val in vals)
                                         {
                                            irdbStringColumn.Add(val, val==null);
                                         }
                                         appendTimer.stop();
                                    }
                                    // Same three paths as the DOUBLE branch, with 0 as the
                                    // placeholder for nulls.
                                    if(mapping[fieldPos]== DataTypeMapping.INT   )
                                    {
                                        readTimer.start();
                                        DataColumn pqIntColumn = await rowGroupReader.ReadColumnAsync(df);
                                        readTimer.stop();
                                        InMemoryColumn<int>    irdbIntColumn = (InMemoryColumn<int>) columns[fieldPos];
                                        if(rgPos <= 1 & debug)
                                        {
                                            ConLogger.WriteLine("Processing " + irdbIntColumn.getColumnName() + " " + pqIntColumn.Field.Name );
                                        }

                                        arrayCreationTimer.start();
                                        if(required[fieldPos])
                                        {
                                             int[] vals = (int[]) pqIntColumn.Data;
                                             arrayCreationTimer.stop();
                                             appendTimer.start();
                                             foreach(int val in vals)
                                             {
                                                irdbIntColumn.Add(val);
                                             }
                                        }
                                        else if(fastAppend)
                                        {
                                              appendTimer.start();
                                              var  definedValues   = (int[]) pqIntColumn.DefinedData;
                                              var  bitArray = pqIntColumn.DefinitionLevels;
                                              irdbIntColumn.addArrayParquet(definedValues, bitArray, df.MaxDefinitionLevel);
                                        }
                                        else
                                        {
                                             int?[] vals = (int?[]) pqIntColumn.Data;
                                             arrayCreationTimer.stop();
                                             appendTimer.start();
                                             foreach(int? val in vals)
                                             {
                                                irdbIntColumn.Add(val != null ? (int) val : 0, val == null);
                                             }
                                        }
                                        appendTimer.stop();
                                    }
                                    // UINT_32 has no fastAppend path. Each uint widens to long
                                    // without loss, so 4,294,967,295 is stored as that positive
                                    // value.
                                    if(mapping[fieldPos]== DataTypeMapping.UINT_TO_LONG )
                                    {
                                        readTimer.start();
                                        DataColumn  pqLongColumn   = await rowGroupReader.ReadColumnAsync(df);
                                        readTimer.stop();
                                        InMemoryColumn<long>     irdbLongColumn = (InMemoryColumn<long>) columns[fieldPos];
                                        if(rgPos <= 1 & debug)
                                        {
                                            ConLogger.WriteLine("Processing " + irdbLongColumn.getColumnName() + " " + pqLongColumn.Field.Name );
                                        }
                                        arrayCreationTimer.start();
                                        if(required[fieldPos])
                                        {
                                            uint[] vals = (uint[]) pqLongColumn.Data;
                                            arrayCreationTimer.stop();
                                            appendTimer.start();
                                            foreach(uint val in vals)
                                            {
                                               irdbLongColumn.Add(val);
                                            }
                                        }
                                        else
                                        {
                                            uint?[] vals = (uint?[]) pqLongColumn.Data;
                                            arrayCreationTimer.stop();
                                            appendTimer.start();
                                            foreach(uint? val in vals)
                                            {
                                               // The placeholder is built as uint and widened like
                                               // real values, so null rows hold 0 in the long
                                               // column.
                                               irdbLongColumn.Add(val != null ? (uint) val : (uint) 0, val == null);
                                            }
                                        }
                                        appendTimer.stop();
                                    }
                                    // Same three paths as the DOUBLE branch, with 0L as the
                                    // placeholder for nulls.
                                    if(mapping[fieldPos]== DataTypeMapping.LONG)
                                    {
                                        readTimer.start();
                                        DataColumn  pqLongColumn   = await rowGroupReader.ReadColumnAsync(df);
                                        readTimer.stop();
                                        InMemoryColumn<long>     irdbLongColumn = (InMemoryColumn<long>) columns[fieldPos];
                                        if(rgPos <= 1 & debug)
                                        {
                                           ConLogger.WriteLine("Processing " + irdbLongColumn.getColumnName() + " " + pqLongColumn.Field.Name );
                                        }
                                        arrayCreationTimer.start();
                                        if(required[fieldPos])
                                        {
                                            long[] vals = (long[]) pqLongColumn.Data;
                                            arrayCreationTimer.stop();
                                            appendTimer.start();
                                            foreach(long val in vals)
                                            {
                                               irdbLongColumn.Add(val);
                                            }
                                        }
                                        else if(fastAppend)
                                        {
                                             appendTimer.start();
                                             var definedValues      = (long[]) pqLongColumn.DefinedData;
                                             var bitArray    = pqLongColumn.DefinitionLevels;
                                             irdbLongColumn.addArrayParquet(definedValues, bitArray, df.MaxDefinitionLevel);
                                        }
                                        else
                                        {
                                            long?[] vals = (long?[]) pqLongColumn.Data;
                                            arrayCreationTimer.stop();
                                            appendTimer.start();
                                            foreach(long? val in vals)
                                            {
                                               irdbLongColumn.Add(val != null ? (long) val : 0L, val == null);
                                            }
                                        }
                                        appendTimer.stop();
                                    }
                                    // INT_16 values arrive as short and need no conversion; same
                                    // three paths as the DOUBLE branch.
                                    if(mapping[fieldPos] == DataTypeMapping.INT_TO_SHORT)
                                    {
                                        readTimer.start();
                                        DataColumn  pqShortColumn   = await rowGroupReader.ReadColumnAsync(df);
                                        readTimer.stop();
                                        InMemoryColumn<short>     irdbShortColumn = (InMemoryColumn<short>) columns[fieldPos];
                                        if(rgPos <= 1 & debug)
                                        {
                                           ConLogger.WriteLine("Processing " + irdbShortColumn.getColumnName() + " " + pqShortColumn.Field.Name );
                                        }
                                        arrayCreationTimer.start();
                                        if(required[fieldPos])
                                        {
                                            short[] vals = (short[]) pqShortColumn.Data;
                                            arrayCreationTimer.stop();
                                            appendTimer.start();
                                            foreach(short val in vals)
                                            {
                                               irdbShortColumn.Add(val);
                                            }
                                        }
                                        else if(fastAppend)
                                        {
                                             appendTimer.start();
                                             var definedValues      = (short[]) pqShortColumn.DefinedData;
                                             var bitArray    = pqShortColumn.DefinitionLevels;
                                             irdbShortColumn.addArrayParquet(definedValues, bitArray, df.MaxDefinitionLevel);

                                        }
                                        else
                                        {
                                            short?[] vals = (short?[]) pqShortColumn.Data;
                                            arrayCreationTimer.stop();
                                            appendTimer.start();
                                            foreach(short? val in vals)
                                            {
                                               irdbShortColumn.Add(val != null ? (short) val : (short)0, val == null);
                                            }
                                        }
                                        appendTimer.stop();
                                    }
                                    // UINT_16 has no fastAppend path. Each ushort widens to int,
                                    // so 65535 is stored as 65535.
                                    if(mapping[fieldPos] == DataTypeMapping.INT_TO_UINT16)
                                    {
                                        readTimer.start();
                                        DataColumn  pqIntColumn   = await rowGroupReader.ReadColumnAsync(df);
                                        readTimer.stop();
                                        InMemoryColumn<int>     irdbIntColumn = (InMemoryColumn<int>) columns[fieldPos];
                                        if(rgPos <= 1 & debug)
                                        {
                                           ConLogger.WriteLine("Processing " + irdbIntColumn.getColumnName() + " " + pqIntColumn.Field.Name );
                                        }
                                        arrayCreationTimer.start();
                                        if(required[fieldPos])
                                        {
                                            ushort[] vals = (ushort[]) pqIntColumn.Data;
                                            arrayCreationTimer.stop();
                                            appendTimer.start();
                                            foreach(ushort val in vals)
                                            {
                                               irdbIntColumn.Add(val);
                                            }
                                        }
                                        else
                                        {
                                            ushort?[] vals = (ushort?[]) pqIntColumn.Data;
                                            arrayCreationTimer.stop();
                                            appendTimer.start();
                                            foreach(ushort? val in vals)
                                            {
                                               irdbIntColumn.Add(val != null ? (int) val : (int)0, val == null);
                                            }
                                        }
                                        appendTimer.stop();
                                    }
                                    // INT_8 has no fastAppend path. Each sbyte widens to short
                                    // with its sign, so -5 stays -5.
                                    if(mapping[fieldPos] == DataTypeMapping.INT_TO_INT8)
                                    {
                                        readTimer.start();
                                        DataColumn  pqShortColumn = await rowGroupReader.ReadColumnAsync(df);
                                        readTimer.stop();
                                        InMemoryColumn<short>     irdbShortColumn = (InMemoryColumn<short>) columns[fieldPos];
                                        if(rgPos <= 1 & debug)
                                        {
                                           ConLogger.WriteLine("Processing " + irdbShortColumn.getColumnName() + " " + pqShortColumn.Field.Name );
                                        }
                                        arrayCreationTimer.start();
                                        if(required[fieldPos])
                                        {
                                            sbyte[] vals = (sbyte[]) pqShortColumn.Data;
                                            arrayCreationTimer.stop();
                                            appendTimer.start();
                                            foreach(sbyte val in vals)
                                            {
                                               irdbShortColumn.Add(val);
                                            }
                                        }
                                        else
                                        {
                                            sbyte?[] vals = (sbyte?[]) pqShortColumn.Data;
                                            arrayCreationTimer.stop();
                                            appendTimer.start();
                                            foreach(sbyte? val in vals)
                                            {
                                               irdbShortColumn.Add(val != null ? (short) val : (short)0, val == null);
                                            }
                                        }
                                        appendTimer.stop();
                                    }
                                    // UINT_8 values arrive as byte and keep that type; same three
                                    // paths as the DOUBLE branch.
                                    if(mapping[fieldPos] == DataTypeMapping.INT_TO_BYTE)
                                    {
                                        readTimer.start();
                                        DataColumn  pqByteColumn  = await rowGroupReader.ReadColumnAsync(df);
                                        readTimer.stop();
                                        InMemoryColumn<byte>     irdbByteColumn = (InMemoryColumn<byte>) columns[fieldPos];
                                        if(rgPos <= 1 & debug)
                                        {
                                           ConLogger.WriteLine("Processing " + irdbByteColumn.getColumnName() + " " + pqByteColumn.Field.Name );
                                        }
                                        arrayCreationTimer.start();
                                        if(required[fieldPos])
                                        {
                                            byte[] vals = (byte[]) pqByteColumn.Data;
                                            arrayCreationTimer.stop();
                                            appendTimer.start();
                                            foreach(byte val in vals)
                                            {
                                               irdbByteColumn.Add(val);
                                            }
                                        }
                                        else if(fastAppend)
                                        {
                                             appendTimer.start();
                                             var definedValues      = (byte[]) pqByteColumn.DefinedData;
                                             var bitArray    = pqByteColumn.DefinitionLevels;
                                             irdbByteColumn.addArrayParquet(definedValues, bitArray, df.MaxDefinitionLevel);

                                        }
                                        else
                                        {
                                            byte?[] vals = (byte?[]) pqByteColumn.Data;
                                            arrayCreationTimer.stop();
                                            appendTimer.start();
                                            foreach(byte? val in vals)
                                            {
                                               irdbByteColumn.Add(val != null ? (byte) val : (byte)0, val == null);
                                            }
                                        }
                                        appendTimer.stop();
                                    }
                                    // DATE, timestamp and INT96 columns are all decoded as
                                    // DateTime and stored as OLE Automation doubles.
                                    if(mapping[fieldPos]== DataTypeMapping.INT_TO_DATE ||
                                       mapping[fieldPos] == DataTypeMapping.TIMESTAMP_MICROS_TO_DATE ||
                                       mapping[fieldPos] == DataTypeMapping.INT96)
                                    {
                                        readTimer.start();
                                        DataColumn  pqDateTimeColumn   = await rowGroupReader.ReadColumnAsync(df);
                                        readTimer.stop();
                                        InMemoryColumn<double>     irdbDateTimeColumn = (InMemoryColumn<double>) columns[fieldPos];
                                        if(rgPos <= 1 & debug)
                                        {
                                            ConLogger.WriteLine("Processing " + irdbDateTimeColumn.getColumnName() + " " + pqDateTimeColumn.Field.Name );
                                        }
                                        arrayCreationTimer.start();
                                        if(required[fieldPos])
                                        {
                                             DateTime[] vals = (DateTime[]) pqDateTimeColumn.Data;
                                             arrayCreationTimer.stop();
                                             appendTimer.start();
                                             foreach(DateTime val in vals)
                                             {
                                                // ToOADate gives days as a double, with the time of
                                                // day in the fraction; a value at noon ends in .5.
                                                irdbDateTimeColumn.Add(val.ToOADate());
                                             }
                                        }
                                        else if(fastAppend)
                                        {
                                            // The fastAppend path for dates walks the definition
                                            // levels itself instead of calling addArrayParquet,
                                            // because each value must be converted to a double on
                                            // the way.
                                            appendTimer.start();
                                            var valuesArray = (DateTime[]) pqDateTimeColumn.DefinedData;
                                            var dl          = pqDateTimeColumn.DefinitionLevels;
                                            var maxDl       = df.MaxDefinitionLevel; 


                                            // Both arrays are needed to rebuild the rows, so
                                            // either one missing stops the load.
                                            if(valuesArray==null || dl == null)
                                            {
                                                throw new System.Exception("Inconsistency detected.");
                                            }
                                            // There cannot be more present values than rows,
                                            // otherwise the index into the values array would run
                                            // past its end.
                                            if(valuesArray.Length > dl.Length)  
                                            {
                                                throw new System.Exception("Values Length cannot be bigger than definitionLeveles");
                                            }


                                            // Index of the next present value; it advances only on
                                            // rows that are present.
                                            int lastFilled            = 0;
                                            for(int y=0; y<dl.Length; y++)
                                            {
                                                // A row is present only when its level equals the
                                                // field's maximum. Example with maximum 1, levels
                                                // [1,0,1] and values [d1,d2]: the rows become d1, a
                                                // 0.0 null, then d2.
                                                Boolean isNull = dl[y] == maxDl ? false : true; 
                                                irdbDateTimeColumn.Add( isNull ?  0.0 : valuesArray[lastFilled++].ToOADate(), isNull);
                                            }
                                        }
                                        else
                                        {
                                             var qrr      =  (DateTime?[]) pqDateTimeColumn.Data;
                                             arrayCreationTimer.stop();
                                             appendTimer.start();
                                             foreach(DateTime? val in qrr)
                                             {
                                                irdbDateTimeColumn.Add(val != null ? ((DateTime) val).ToOADate() : 0.0, 
                                                                       val == null);
                                             }
                                        }
                                        appendTimer.stop();

                                    }
                                    // TimeSpans are stored as fractions of a day. There is no
                                    // fastAppend path, so optional columns always use the nullable
                                    // array.
                                    if(mapping[fieldPos]== DataTypeMapping.TIMESPAN_TO_DATE)
                                    {
                                        readTimer.start();
                                        DataColumn  pqDateTimeColumn   = await rowGroupReader.ReadColumnAsync(df);
                                        readTimer.stop();
                                        InMemoryColumn<double>     irdbDateTimeColumn = (InMemoryColumn<double>) columns[fieldPos];
                                        if(rgPos <= 1 & debug)
                                        {
                                            ConLogger.WriteLine("Processing " + irdbDateTimeColumn.getColumnName() + " " + pqDateTimeColumn.Field.Name );
                                        }
                                        arrayCreationTimer.start();
                                        if(required[fieldPos])
                                        {
                                             TimeSpan[] vals = (TimeSpan[]) pqDateTimeColumn.Data;
                                             arrayCreationTimer.stop();
                                             appendTimer.start();
                                             foreach(TimeSpan val in vals)
                                             {
                                                // 3600*24*1000 is 86,400,000 milliseconds per day,
                                                // computed in int without overflow. The division is
                                                // in double because TotalMilliseconds is a double,
                                                // so 6 hours (21,600,000 ms) becomes 0.25.
                                                irdbDateTimeColumn.Add(val.TotalMilliseconds / (3600*24*1000 ));
                                             }
                                        }
                                        else
                                        {
                                             TimeSpan?[] vals = (TimeSpan?[]) pqDateTimeColumn.Data;
                                             arrayCreationTimer.stop();
                                             appendTimer.start();
                                             foreach(TimeSpan? val in vals)
                                             {
                                                irdbDateTimeColumn.Add(val != null ? ((TimeSpan) val).TotalMilliseconds / (3600 *24 * 1000 ) : 0.0,
                                                                       val == null);
                                             }
                                        }
                                        appendTimer.stop();

                                    }
                                    // Same three paths as the DOUBLE branch; nulls are stored as
                                    // false with the flag set.
                                    if(mapping[fieldPos]== DataTypeMapping.BOOLEAN)
                                    {
                                        readTimer.start();
                                        DataColumn  pqBoolColumn   = await rowGroupReader.ReadColumnAsync(df);
                                        readTimer.stop();
                                        InMemoryColumn<Boolean>     irdbBoolColumn = (InMemoryColumn<Boolean>) columns[fieldPos];
                                        if(rgPos <= 1 & debug)
                                        {
                                             ConLogger.WriteLine("Processing " + irdbBoolColumn.getColumnName() + " " + pqBoolColumn.Field.Name );
                                        }
                                        arrayCreationTimer.start();
                                        if(required[fieldPos])
                                        {


                                             Boolean[] vals = (Boolean[]) pqBoolColumn.Data;
                                             arrayCreationTimer.stop();
                                             appendTimer.start();
                                             foreach(Boolean val in vals)
                                             {
                                                irdbBoolColumn.Add(val);
                                             }
                                        }
                                        else if(fastAppend)
                                        {
                                            appendTimer.start();
                                            var definedValues      = (Boolean[]) pqBoolColumn.DefinedData;
                                            var bitArray    = pqBoolColumn.DefinitionLevels;
                                            irdbBoolColumn.addArrayParquet(definedValues, bitArray, df.MaxDefinitionLevel);
                                        }
                                        else
                                        {
                                            Boolean?[] vals = (Boolean?[]) pqBoolColumn.Data;
                                            arrayCreationTimer.stop();
                                            appendTimer.start();
                                            foreach(Boolean? val in vals)
                                            {
                                               irdbBoolColumn.Add(val != null ? ((Boolean) val) : false, val == null);
                                            }
                                        }
                                        appendTimer.stop();
                                    }
                                     // Same three paths as the DOUBLE branch, with 0.0 as the
                                     // placeholder for nulls.
                                     if(mapping[fieldPos]== DataTypeMapping.FLOAT)
                                    {
                                        readTimer.start();
                                        DataColumn  pqFloatColumn   = await rowGroupReader.ReadColumnAsync(df);
                                        readTimer.stop();
                                        InMemoryColumn<float>     irdbFloatColumn = (InMemoryColumn<float>) columns[fieldPos];
                                        if(rgPos <= 1 & debug)
                                        {
                                           ConLogger.WriteLine("Processing " + irdbFloatColumn.getColumnName() + " " + pqFloatColumn.Field.Name );
                                        }
                                        arrayCreationTimer.start();
                                        if(required[fieldPos])
                                        {
                                             float[] vals = (float[]) pqFloatColumn.Data;
                                             arrayCreationTimer.stop();
                                             appendTimer.start();
                                             foreach(float val in vals)
                                             {
                                                irdbFloatColumn.Add(val);
                                             }
                                        }
                                        else if(fastAppend)
                                        {
                                            appendTimer.start();
                                            var  definedValues      = (float[]) pqFloatColumn.DefinedData;
                                            var  bitArray    = pqFloatColumn.DefinitionLevels;
                                            irdbFloatColumn.addArrayParquet(definedValues, bitArray, df.MaxDefinitionLevel);
                                        }
                                        else
                                        {
                                             float?[] vals = (float?[]) pqFloatColumn.Data;
                                             arrayCreationTimer.stop();
                                             appendTimer.start();
                                             foreach(float? val in vals)
                                             {
                                                irdbFloatColumn.Add(val != null ? (float) val : (float) 0.0, val == null);
                                             }
                                        }
                                        appendTimer.stop();
                                    }
                                    // Same three paths as the DOUBLE branch; nulls are stored as
                                    // the default Guid with the flag set.
                                    if(mapping[fieldPos]== DataTypeMapping.GUID)
                                    {
                                        readTimer.start();
                                        DataColumn  pqGuidColumn   = await rowGroupReader.ReadColumnAsync(df);
                                        readTimer.stop();
                                        InMemoryColumn<Guid>     irdbGuidColumn = (InMemoryColumn<Guid>) columns[fieldPos];
                                        if(rgPos <= 1 & debug)
                                        {
                                             ConLogger.WriteLine("Processing " + irdbGuidColumn.getColumnName() + " " + pqGuidColumn.Field.Name );
                                        }
                                        arrayCreationTimer.start();
                                        if(required[fieldPos])
                                        {
                                             Guid[] vals = (Guid[]) pqGuidColumn.Data;
                                             arrayCreationTimer.stop();
                                             appendTimer.start();
                                             foreach(Guid val in vals)
                                             {
                                                irdbGuidColumn.Add(val);
                                             }
                                        } 
                                        else if(fastAppend)
                                        {
                                            appendTimer.start();
                                            var definedValues   = (Guid[]) pqGuidColumn.DefinedData;
                                            var bitArray = pqGuidColumn.DefinitionLevels;
                                            irdbGuidColumn.addArrayParquet(definedValues, bitArray, df.MaxDefinitionLevel);

                                        }
                                        else
                                        {
                                            Guid?[] vals = (Guid?[]) pqGuidColumn.Data;
                                            arrayCreationTimer.stop();
                                            appendTimer.start();
                                            foreach(Guid? val in vals)
                                            {
                                               irdbGuidColumn.Add(val != null ? (Guid) val : new Guid(), val == null);
                                            }
                                        }
                                        appendTimer.stop();
                                    }
                                    // Every decimal mapping apart from unsigned 64-bit arrives
                                    // from the reader as decimal, whatever the physical storage
                                    // was.
                                    if(mapping[fieldPos]== DataTypeMapping.BYTE_ARRAY_TO_DECIMAL ||
                                       mapping[fieldPos] == DataTypeMapping.LONG_TO_DECIMAL)

                                    {
                                        readTimer.start();
                                        DataColumn pqDecimalColumn     = await rowGroupReader.ReadColumnAsync(df);
                                        readTimer.stop();
                                        InMemoryColumn<decimal> irdbDecimalColumn   = (InMemoryColumn<decimal>) columns[fieldPos];                            
                                        if(rgPos <= 1 & debug)
                                        {
                                             ConLogger.WriteLine("Processing " + irdbDecimalColumn.getColumnName() + " " + pqDecimalColumn.Field.Name );
                                        }
                                        arrayCreationTimer.start();
                                        if(required[fieldPos])
                                        {
                                             decimal[] vals = (decimal[]) pqDecimalColumn.Data;
                                             arrayCreationTimer.stop();
                                             appendTimer.start();
                                             foreach(decimal val in vals)
                                             {
                                                irdbDecimalColumn.Add(val);
                                             }
                                        } 
                                        else if(fastAppend)
                                        {
                                             appendTimer.start();
                                             var definedValues      = (decimal[]) pqDecimalColumn.DefinedData;
                                             var bitArray    = pqDecimalColumn.DefinitionLevels;
                                             irdbDecimalColumn.addArrayParquet(definedValues, bitArray, df.MaxDefinitionLevel);
                                        }
                                        else
                                        {
                                            decimal?[] vals = (decimal?[]) pqDecimalColumn.Data;
                                            arrayCreationTimer.stop();
                                            appendTimer.start();
                                            foreach(decimal? val in vals)
                                            {
                                               irdbDecimalColumn.Add(val != null ? (decimal) val : 0.0M, val == null);
                                            }
                                        }
                                        appendTimer.stop();
                                    }
                                    // UINT_64 has no fastAppend path. Every ulong fits in decimal
                                    // exactly, so values above long.MaxValue keep their full
                                    // value.
                                    if(mapping[fieldPos] == DataTypeMapping.ULONG_TO_DECIMAL)
                                    {
                                        readTimer.start();
                                        DataColumn pqULongColumn   = await rowGroupReader.ReadColumnAsync(df);
                                        readTimer.stop();
                                        InMemoryColumn<decimal>   irdbDecimalColumn = (InMemoryColumn<decimal>) columns[fieldPos];
                                        if(rgPos <= 1 & debug)
                                        {
                                             ConLogger.WriteLine("Processing " + irdbDecimalColumn.getColumnName() + " " + pqULongColumn.Field.Name );
                                        }
                                        arrayCreationTimer.start();
                                        if(required[fieldPos])
                                        {
                                             ulong[] vals = (ulong[]) pqULongColumn.Data;
                                             arrayCreationTimer.stop();
                                             appendTimer.start();
                                             foreach(ulong val in vals)
                                             {
                                                irdbDecimalColumn.Add((decimal)val);
                                             }
                                        } 
                                        else
                                        {
                                            ulong?[] vals = (ulong?[]) pqULongColumn.Data;
                                            arrayCreationTimer.stop();
                                            appendTimer.start();
                                            foreach(ulong? val in vals)
                                            {
                                               irdbDecimalColumn.Add(val != null ? (decimal)((ulong) val) : 0.0M, val == null);
                                            }
                                        }
                                        appendTimer.stop();
                                    }
                                    // Byte arrays use one path, because a byte[][] can hold null
                                    // for a missing value. Each present value is wrapped in a new
                                    // ByteArray.
                                    if(mapping[fieldPos] == DataTypeMapping.BYTE_ARRAY) 
                                    {
                                        readTimer.start();
                                        DataColumn    pqByteArrayColumn = await rowGroupReader.ReadColumnAsync(df);
                                        readTimer.stop();
                                        InMemoryColumn<ByteArray>  irdbByteArrayColumn = (InMemoryColumn<ByteArray>) columns[fieldPos];
                                        if(rgPos <= 1 & debug)
                                        {
                                            ConLogger.WriteLine("Processing " + irdbByteArrayColumn.getColumnName() + 
                                                                " " + pqByteArrayColumn.Field.Name );
                                        }
                                        arrayCreationTimer.start();
                                        byte[][] vals = (byte[][]) pqByteArrayColumn.Data;
                                        arrayCreationTimer.stop();
                                        appendTimer.start();
                                        foreach(byte[] val in vals)
                                        {
                                            irdbByteArrayColumn.Add(val != null ? new ByteArray(val) : null, val == null);
                                        }
                                        appendTimer.stop();
                                    }
                                }
                            }
                        }
                    }

                    // Created only after every row group has been appended, so the table is never
                    // exposed half-filled.
                    irdbTable                = new InMemoryTable();

                    // Turns each mapping into the .NET type name recorded on the column and the
                    // table. UNHANDLED, LIST and COMPLEX_OBJECT fall to the default and stay null,
                    // which keeps them out of the table.
                    for(int i=0; i < columns.Length; i++)
                    {
                        String irdbDataType = null; 
                        switch(mapping[i])
                        {
                            case DataTypeMapping.DOUBLE:
                                irdbDataType="System.Double";
                                break;
                            case DataTypeMapping.STRING:
                            case DataTypeMapping.INTERVAL_TO_STRING:
                                irdbDataType = "System.String";
                                break;
                            case DataTypeMapping.INT:
                            case DataTypeMapping.INT_TO_UINT16:
                                irdbDataType = "System.Int32";
                                break;
                            case DataTypeMapping.INT_TO_BYTE:
                                irdbDataType = "System.Byte";
                                break;
                            case DataTypeMapping.INT_TO_DATE:
                            case DataTypeMapping.TIMESTAMP_MICROS_TO_DATE:
                            case DataTypeMapping.INT96:
                            case DataTypeMapping.TIMESPAN_TO_DATE:   
                                // These columns physically hold doubles (OLE Automation dates or
                                // day fractions) but are declared as DateTime to the table.
                                irdbDataType = "System.DateTime";
                                break;
                            case DataTypeMapping.INT_TO_SHORT:
                            case DataTypeMapping.INT_TO_INT8:
                                irdbDataType = "System.Int16";
                                break;
                            case DataTypeMapping.LONG:
                            case DataTypeMapping.UINT_TO_LONG:
                                irdbDataType="System.Int64";
                                break;
                            case DataTypeMapping.BOOLEAN:
                                irdbDataType = "System.Boolean";
                                break;
                            case DataTypeMapping.FLOAT:
                                irdbDataType = "System.Float";
                                break;
                            case DataTypeMapping.BYTE_ARRAY_TO_DECIMAL:
                            case DataTypeMapping.ULONG_TO_DECIMAL:
                            case DataTypeMapping.LONG_TO_DECIMAL:
                                irdbDataType = "System.Decimal";
                                break;
                            case DataTypeMapping.GUID:
                                irdbDataType = "System.Guid";
                                break;
                            case DataTypeMapping.BYTE_ARRAY:
                                irdbDataType = "System.Byte[]";
                                break;
                            default:
                                irdbDataType = null;
                                break;

                        }
                        if(irdbDataType != null && columns[i]!=null)
                        {
                            // Sneak our table name in -- a bit of a hack
                            columns[i].setTableName("Results001");
                            // The declared type name is stored on the column as well, because the
                            // ordered add below reads it back with getDataType.
                            columns[i].setDataType(irdbDataType);
                            // With no selection, columns are added directly in schema order.
                            if(selectAll)
                            {
                               irdbTable.addColumn(columns[i].getColumnName(), irdbDataType, columns[i], -1);
                            }
                            else 
                            {
                               // Looked up by the schema spelling in the case-insensitive
                               // dictionary, so it finds the entry created from the request even
                               // if the case differs.
                               string nameOfColumnCode = columns[i].getColumnName();
                               if(!selectColumnEntries.ContainsKey(nameOfColumnCode))
                               {
                                   throw new System.Exception("Internal Consistency Error in Parquet Reader.  Count not find column " +
                                                               nameOfColumnCode + 
                                                               " in selectColumnEntries");
                               }
                               // Held back rather than added, so the loop below can add columns in
                               // request order.
                               selectColumnEntries[nameOfColumnCode].outputColumn = columns[i];
                            }
                        }
                    }




                    // Uses the same name that was given to each column above.
                    irdbTable.setTableName("Results001");

                    if(!selectAll)
                    {
                        // Walks request positions 0..Count-1. Example: request ["b","a"] against a
                        // schema ordered a, b gives a table with b first and a second.
                        for(int j=0; j < selectColumnFindNameByPos.Count; j++)
                        {
                            // All positions were added when the selection was parsed, so a gap
                            // means the dictionaries have fallen out of step.
                            if(!selectColumnFindNameByPos.ContainsKey(j))
                            {
                                throw new System.Exception("Internal Consistency Error in Parquet Reader.  Count not find index " +
                                                           j.ToString() + " in selectColumnFindNameByPos.");
                            }
                            string columnName = selectColumnFindNameByPos[j];

                            if(!selectColumnEntries.ContainsKey(columnName))
                            {
                                throw new System.Exception("Internal Consistency Error in Parquet Reader.  Count not find column " +
                                                           columnName + " in selectColumnEntries");
                            }

                            // The validation before reading ensures every requested name was
                            // found, so each entry has an output column by now.
                            InMemoryColumnBase cb = selectColumnEntries[columnName].outputColumn; 
                            irdbTable.addColumn(cb.getColumnName(), cb.getDataType(), cb, -1);
                        }
                    }

                    Timer compileTimer = new Timer("Compile Timer");
                    // Compilation is optional and runs only after every column is in the table;
                    // its cost is timed separately.
                    if(compile)
                    {
                        compileTimer.start();
                        irdbTable.compileTable();
                        compileTimer.stop();
                    }



                    // Each phase timer prints once for the whole load; the compile timer prints
                    // only when compilation ran.
                    if(debug)
                    {
                        ConLogger.WriteLine("Total Times");
                        readTimer.displayTimings();
                        arrayCreationTimer.displayTimings();
                        appendTimer.displayTimings();

                        if(compile)
                        {
                           compileTimer.displayTimings();
                        }
                    }


                }


                // Runs after the await using block has already disposed the reader, so the reader
                // never outlives the stream it reads.
                stream.Close();
                stream.Dispose();

               

            }
            // Holds the filled table on success; failures leave Run through an exception instead
            // of reaching this return.
            return irdbTable;
        }

    }
}
