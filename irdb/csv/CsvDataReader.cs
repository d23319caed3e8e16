/*
 * Exposes a delimited text file or stream as a forward-only ADO.NET data reader whose column types
 * are guessed from the data. Initialization skips any requested raw lines and parses the rest with
 * the LumenWorks CsvReader. It loads up to 25000 records into an in-memory cache and takes column
 * names from the first record; a detection pass then types each column from the cached text. Read
 * walks the cache first, then streams later records from the same CsvReader. Every getter goes
 * through GetData, which picks the cached or the streamed row by the shared row pointer, and
 * values stay text until a getter parses them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Globalization;
using LumenWorks.Framework.IO.Csv;


namespace irdb.csv
{
    public class CsvDataReader : DbDataReader
    {
        /// <summary>
        /// Assigned only when the reader opens the file itself from a file name; Close closes this
        /// stream.
        /// </summary>
        System.IO.StreamReader reader;
        /// <summary>
        /// Parser shared by the cache load and by Read, so Read continues from the record after the
        /// last cached one.
        /// </summary>
        LumenWorks.Framework.IO.Csv.CsvReader csvReader;

        bool bypassDatatypeDetection;
        /// <summary>
        /// Used only for DateTime parsing, in detection, GetDateTime and GetValue; all numeric
        /// parsing uses the current thread culture.
        /// </summary>
        private CultureInfo culture = InMemoryDatabase.defaultCultureDate;
        /// <summary>
        /// Upper bound on records held in memory, and therefore on the records that type detection
        /// sees.
        /// </summary>
        private const int DefaultRowCacheSize = 25000;
        /// <summary>
        /// Allocated together with datatypes, columnwidths and precisions when the first record is
        /// cached; they stay null if the input has no records.
        /// </summary>
        private string[] columnNames = null;
        /// <summary>
        /// Type per column by ordinal; it decides how GetValue converts the text and what
        /// GetFieldType reports.
        /// </summary>
        private ExpData[] datatypes = null;
        /// <summary>
        /// Holds the record for any row read after the cache is used up; Read replaces it with a
        /// fresh array each time.
        /// </summary>
        private string[] currentRow = null;
        /// <summary>
        /// Fixed number of slots; only indexes 0 to rowCacheSize - 1 are filled.
        /// </summary>
        private string[][] rowCache = new string[DefaultRowCacheSize][];
        /// <summary>
        /// Reported as NumericScale in the schema table; 128 by default, 0 for DECIMAL columns.
        /// </summary>
        private int[] precisions;
        /// <summary>
        /// Reported as NumericPrecision in the schema table; 128 by default, the longest value's
        /// length for DECIMAL columns.
        /// </summary>
        private int[] columnwidths;
        /// <summary>
        /// -1 before the first Read; a value at or past rowCacheSize means the current row comes
        /// from currentRow.
        /// </summary>
        private int cacheRowPointer = -1;
        /// <summary>
        /// Number of records actually cached, from 0 to DefaultRowCacheSize.
        /// </summary>
        private int rowCacheSize;
        /// <summary>
        /// Stays -1 until a record is read, so FieldCount reports -1 for input with no records.
        /// </summary>
        private int columnCount = -1;
        /// <summary>
        /// When true, each column's detected type is logged after detection.
        /// </summary>
        public bool displayDebug;
        /// <summary>
        /// Takes delimiter, comment prefix, trimming, encoding, lines to skip and debug from a new
        /// CsvConnection's defaults. It always skips empty lines and always runs type detection.
        /// </summary>
        public CsvDataReader(string csvFIleName, bool hasHeaders)
        {
            CsvConnection cc = new CsvConnection();

            InitCsvDataReader(csvFIleName, hasHeaders, cc.delimiter, cc.commentPrexfix, cc.trimSpace, true, cc.encoding, cc.skipRows, cc.debug, false);
        }
        /// <summary>
        /// Same defaults as the file-name constructor, but reads from a caller-supplied stream,
        /// which is not stored in the reader field.
        /// </summary>
        public CsvDataReader(System.IO.StreamReader reader, bool hasHeaders)
        {
            CsvConnection cc = new CsvConnection();
            this.InitCsvDataReaderL2( reader, hasHeaders, cc.delimiter, cc.commentPrexfix, cc.trimSpace, true, cc.encoding, cc.skipRows, cc.debug, false);
        }
        /// <summary>
        /// Full-option form for a file path; with bypassDatatypeDetection set, every column stays
        /// STRING unless redoDatatypes changes it.
        /// </summary>
        public CsvDataReader(string csvFIleName, bool hasHeaders, char delimiter, char commentChar, bool trimValues, bool skipEmptyLines, System.Text.Encoding encoding, int noOfLinesToSkip, bool displayDebug, bool bypassDatatypeDetection)
        {
            this.InitCsvDataReader( csvFIleName, hasHeaders, delimiter, commentChar, trimValues, skipEmptyLines, encoding, noOfLinesToSkip, displayDebug, bypassDatatypeDetection);
        }
        /// <summary>
        /// Full-option form over an existing StreamReader, passed straight to the shared
        /// initializer.
        /// </summary>
        public CsvDataReader(System.IO.StreamReader reader, bool hasHeaders, char delimiter, char commentChar, bool trimValues, bool skipEmptyLines, System.Text.Encoding encoding, int noOfLinesToSkip, bool displayDebug, bool bypassDatatypeDetection)
        {
            this.InitCsvDataReaderL2( reader, hasHeaders, delimiter, commentChar, trimValues, skipEmptyLines, encoding, noOfLinesToSkip, displayDebug, bypassDatatypeDetection);
        }

        /// <summary>
        /// Opens the file, then hands the stream to InitCsvDataReaderL2, which does all the parsing
        /// and caching.
        /// </summary>
        void InitCsvDataReader(string csvFIleName, bool hasHeaders, char delimiter, char commentChar, bool trimValues, bool skipEmptyLines, System.Text.Encoding encoding, int noOfLinesToSkip, bool displayDebug, bool bypassDatatypeDetection)
        {
            this.displayDebug = displayDebug;
            // Byte-order-mark detection is on, so a BOM in the file takes precedence over the
            // given encoding; the buffer size is 100000.
            this.reader = new System.IO.StreamReader(csvFIleName, encoding, true, 100000);
            this.InitCsvDataReaderL2( reader, hasHeaders, delimiter, commentChar, trimValues, skipEmptyLines, encoding, noOfLinesToSkip, displayDebug, bypassDatatypeDetection);


        }
        /// <summary>
        /// Loads the cache and metadata; the constructors depend on it leaving columnCount,
        /// columnNames and datatypes set before any getter runs.
        /// </summary>
        void InitCsvDataReaderL2(System.IO.StreamReader reader, bool hasHeaders, char delimiter, char commentChar, bool trimValues, bool skipEmptyLines, System.Text.Encoding encoding, int noOfLinesToSkip, bool displayDebug, bool bypassDatatypeDetection)
        {
            this.displayDebug = displayDebug;
            // skip the requested number of leading lines
            for (int x = 0; x < noOfLinesToSkip; x++)
            {
                // These are raw lines consumed before the CSV parser exists, so they come before
                // the header row and ignore quoting and comment rules.
                reader.ReadLine();
            }

            
            ValueTrimmingOptions trimOptions = ValueTrimmingOptions.None;
            if (trimValues)
            {
                trimOptions = ValueTrimmingOptions.All;
            }

            // The double quote serves as both quote and escape character, so a doubled quote
            // inside a quoted field yields one literal quote.
            csvReader = new CsvReader(reader, hasHeaders, delimiter, '"', '"', commentChar, trimOptions);
            // SkipEmptyLines is applied to the parser itself, so blank lines never become cached
            // rows.
            csvReader.SkipEmptyLines = skipEmptyLines;

            // load it into cache
            while (csvReader.ReadNextRecord())
            {
                // assign the column count for the first row
                // warning there is no error checking here to make sure any additional row do not exceeed the column count
                if (this.columnCount == -1)
                {
                    // The first record's field count fixes the width of every cached and streamed
                    // row array.
                    this.columnCount = csvReader.FieldCount;
                }

                // Each record gets its own array; reusing one buffer would make every cache slot
                // show the last record.
                string[] temp = new string[this.columnCount];
                csvReader.CopyCurrentRecordTo(temp);
                this.rowCache[this.rowCacheSize] = temp;
        

                
                this.rowCacheSize++;


                // cond: getting the column header info
                if (this.rowCacheSize == 1)
                {
                    // Built once after the first record, because the parser's header list becomes
                    // available only after a record has been read.
                    this.columnNames = new string[this.columnCount];
                    this.datatypes = new ExpData[this.columnCount];
                    this.columnwidths = new int[this.columnCount];
                    this.precisions = new int[this.columnCount];

                    int column = 0;
                    foreach (string item in csvReader.GetFieldHeaders())
                    {
                        // Header names are trimmed whatever the trimming option; a null header
                        // stays null.
                        this.columnNames[column] = item == null ? null : item.Trim();

                        // just initialize the datatype to string

                        this.datatypes[column] = ExpData.STRING;
                        // Placeholder sizes of 128 remain for every column that detection does not
                        // type as DECIMAL.
                        this.columnwidths[column] = 128;
                        this.precisions[column] = 128;
                        column++;
                    }

                }

                // exit when we reach the max cache
                if (this.rowCacheSize == DefaultRowCacheSize)
                {
                    // Stops after 25000 records, leaving the parser at the next record; later
                    // records are streamed by Read.
                    break;
                }

            }

            // determine the datatypes based on the rowCache
            if (!bypassDatatypeDetection)
            {
                // Detection runs over the cached rows only, so rows past the first 25000 may hold
                // values that GetValue later cannot parse as the chosen type.
                determineDatatypes();
            }
        }
        /// <summary>
        /// Types each column on its own by ordinal, using only the cached text.
        /// </summary>
        private void determineDatatypes()
        {
            for (int i = 0; i < this.columnCount; i++)
            {
                determineDatatype(i);
            }
        }

        /// <summary>
        /// Tries the types in the order double, int, long, then decimal for wide integers, and
        /// finally DateTime; empty fields are ignored. It writes datatypes[column] only when a test
        /// passes, so a column that fails every test keeps the type it already had, which is STRING
        /// after loading.
        /// </summary>
        private void determineDatatype(int column)
        {

            // steps: first try double, then int, then long, then decimal; if no number fits try datetime, otherwise keep it as a string

            bool resultIsnumeric = true;
            string currentData = null;
            int maxWidth = 0;
            double dblValue;
            // check for double
            for (int r = 0; r < rowCacheSize; r++)
            {
                currentData = rowCache[r][column];
                // Empty fields are skipped in every pass, so a column of "5", "" and "7" can still
                // be INT.
                if (currentData.Length > 0)
                {
                    // Uses the current culture with float and thousands styles; for example,
                    // "1,000" under an en-US culture passes here but fails the int and long tests,
                    // so the column ends up DOUBLE.
                    resultIsnumeric = double.TryParse(currentData, out dblValue);

                    if (!resultIsnumeric)
                    {
                        // On the first failure maxWidth holds only the widths seen so far, and the
                        // later date pass continues from that value.
                        break;
                    }

                    // determine the max width of the column for floats
                    if (currentData.Length > maxWidth)
                    {
                        maxWidth = currentData.Length;
                    }

                }

            }

            // A column whose fields are all empty leaves maxWidth at 0 and falls to the date pass,
            // which finds nothing to test, so it stays STRING.
            if (resultIsnumeric && maxWidth > 0)
            {
                // DOUBLE is set first and then narrowed by the integer tests; it remains if they
                // fail.
                datatypes[column] = ExpData.DOUBLE;
                
                bool intTest = true;
                int intValue;
                // convert to int
                for (int r = 0; r < rowCacheSize; r++)
                {
                    currentData = rowCache[r][column];
                    if (currentData.Length > 0)
                    {
                        intTest = int.TryParse(currentData, out intValue);

                        if (!intTest)
                        {
                            break;
                        }
                    }
                }
                if (intTest)
                {
                    // Every non-empty value fits in 32 bits.
                    datatypes[column] = ExpData.INT;
                }
                else
                {
                    bool int64Test = true;
                    long int64Value = 0;

                    for (int r = 0; r < rowCacheSize; r++)
                    {
                        currentData = rowCache[r][column];
                        if (currentData.Length > 0)
                        {
                            int64Test = long.TryParse(currentData, out int64Value);

                            if (!int64Test)
                            {
                                break;
                            }
                        }
                    }
                    if (int64Test)
                    {
                        // Every non-empty value fits in 64 bits but at least one does not fit in
                        // 32.
                        datatypes[column] = ExpData.LONG;
                    }
                    else
                    {
                        // Values here parsed as double but not as long. Only lengths from 18 to 31
                        // characters get the decimal check. For example, "12345678901234567890"
                        // (20 characters) exceeds long's range, has no period and parses as
                        // decimal, so the column becomes DECIMAL with width 20 and scale 0.
                        if (maxWidth > 17 && maxWidth <= 31)
                        {
                            bool noPeriod = true;
                            // test if there is no decimal

                            for (int r = 0; r < rowCacheSize; r++)
                            {
                                currentData = rowCache[r][column];
                                if (currentData.Length > 0)
                                {
                                    // Only a period after the first character counts, so a value
                                    // such as ".5" does not block the decimal path.
                                    if (currentData.IndexOf('.') > 0)
                                    {
                                        noPeriod = false;
                                        break;
                                    }
                                }
                            }
                            if (noPeriod)
                            {
                                bool decimalTest = true;

                                decimal decimalvalue = 0;

                                for (int r = 0; r < rowCacheSize; r++)
                                {
                                    currentData = rowCache[r][column];
                                    if (currentData.Length > 0)
                                    {
                                        decimalTest = decimal.TryParse(currentData, out decimalvalue);

                                        if (!decimalTest)
                                        {
                                            break;
                                        }
                                    }
                                }
                                if (decimalTest)
                                {
                                    // Scale 0 is recorded because the period check above
                                    // guarantees that no cached value has a fractional part.
                                    datatypes[column] = ExpData.DECIMAL;
                                    this.precisions[column] = 0;
                                    this.columnwidths[column] = maxWidth;
                                }

                            }

                        }
                    }
                }

            }
            else
            {

                // check for datetime

                bool resultIsdateTime = true;
                var dateTimeValue = DateTime.Now;

                for (int r = 0; r < rowCacheSize; r++)
                {
                    currentData = rowCache[r][column];
                    if (currentData.Length > 0)
                    {
                        // Uses the configured culture, the same one GetDateTime and GetValue use
                        // later, so detected dates parse the same way when read.
                        resultIsdateTime = DateTime.TryParse(currentData, this.culture, DateTimeStyles.None, out dateTimeValue);

                        if (!resultIsdateTime)
                        {
                            break;
                        }

                        if (currentData.Length > maxWidth)
                        {
                            maxWidth = currentData.Length;
                        }

                    }

                }

                if (resultIsdateTime && maxWidth > 0)
                {
                    // Set only if every non-empty value parses as a date and at least one was
                    // non-empty.
                    datatypes[column] = ExpData.DATE;

                }


            }

            if (this.displayDebug)
            {
                // Logs the column name and its final type.
                ConLogger.WriteLine(columnNames[column] + " " + datatypes[column].ToString());
            }
        }

        /// <summary>
        /// Closes the DataReader object.
        /// </summary>
        public override void Close()
        {
            try
            {
                // Any exception from closing is swallowed, so Close never throws.
                reader.Close();
            }
            catch (Exception)
            { }

        }

        /// <summary>
        /// Gets the depth of nesting for the current row.
        /// </summary>
        public override int Depth
        {
            // Always 0, since CSV rows cannot nest.
            get { return 0; }
        }

        /// <summary>
        /// Gets the number of columns in the current row.
        /// </summary>
        public override int FieldCount
        {
            // The width fixed by the first record, not the width of the current row.
            get { return this.columnCount; }
        }

        /// <summary>
        /// In .NET 2.0 Gets the value of the specified column as a Boolean.
        /// </summary>
        /// <param name="ordinal"></param>
        /// <returns></returns>
        public override bool GetBoolean(int ordinal)
        {
            string value = GetData(ordinal);
            if (value == null || value.Length == 0)
            {
                // Empty fields throw instead of returning a default, so callers should check
                // IsDBNull first; the same guard appears in every typed getter.
                throw new Exception("Trying to get Null Value");
            }
            // Accepts only "True" or "False", ignoring case and surrounding whitespace; anything
            // else throws FormatException.
            return bool.Parse(value);
        }

        /// <summary>
        /// Gets the 8-bit unsigned integer value of the specified column.
        /// </summary>
        /// <param name="ordinal"></param>
        /// <returns></returns>
        public override byte GetByte(int ordinal)
        {
            string value = GetData(ordinal);

            if (value == null || value.Length == 0)
            {
                throw new Exception("Trying to get Null Value");
            }
            // Parses with the current culture; a value outside 0 to 255 throws OverflowException.
            return byte.Parse(value);
        }

        /// <summary>
        /// Reads a stream of bytes from the specified column, starting at location indicated by dataIndex, into the buffer, starting at the location indicated by bufferIndex.
        /// </summary>
        /// <param name="ordinal"></param>
        /// <param name="dataOffset"></param>
        /// <param name="buffer"></param>
        /// <param name="bufferOffset"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// In .NET Framework 2.0, gets the character value of the specified column.
        /// </summary>
        /// <param name="ordinal"></param>
        /// <returns></returns>
        public override char GetChar(int ordinal)
        {
            string value = GetData(ordinal);
            if (value == null || value.Length == 0)
            {
                throw new Exception("Trying to get Null Value");
            }
            // Returns only the first character; the rest of the field is ignored.
            return value[0];
        }

        /// <summary>
        /// Reads a stream of characters from the specified column, starting at location indicated by dataIndex, into the buffer, starting at the location indicated by bufferIndex.
        /// </summary>
        /// <param name="ordinal"></param>
        /// <param name="dataOffset"></param>
        /// <param name="buffer"></param>
        /// <param name="bufferOffset"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Gets the name of the back-end data type.
        /// </summary>
        /// <param name="ordinal"></param>
        /// <returns></returns>
        public override string GetDataTypeName(int ordinal)
        {
            // Text comes from the ExpData enum's verbose name; GetFieldType and the schema table
            // both build on it.
            return this.datatypes[ordinal].getDataTypeVerbose();
        }

        /// <summary>
        /// In .NET Framework 2.0 gets the date and time data value of the specified column.
        /// </summary>
        /// <param name="ordinal"></param>
        /// <returns></returns>
        public override DateTime GetDateTime(int ordinal)
        {

            string value = GetData(ordinal);
            if (value == null || value.Length == 0)
            {
                throw new Exception("Trying to get Null Value");
            }
            // Parses with the same culture that detection used, so any cached value detected as
            // DATE parses here.
            return DateTime.Parse(value, this.culture, DateTimeStyles.None);
        }

        /// <summary>
        /// In .NET Framework 2.0 gets the value of the specified column as a decimal.
        /// </summary>
        /// <param name="ordinal"></param>
        /// <returns></returns>
        public override decimal GetDecimal(int ordinal)
        {

            string value = GetData(ordinal);
            if (value == null || value.Length == 0)
            {
                throw new Exception("Trying to get Null Value");
            }
            // Uses the current culture; the type is not checked, so this works on any column whose
            // text parses as decimal.
            return decimal.Parse(value);
        }

        /// <summary>
        /// Gets the double-precision floating point number of the specified column.
        /// </summary>
        /// <param name="ordinal"></param>
        /// <returns></returns>
        public override double GetDouble(int ordinal)
        {
            string value = GetData(ordinal);
            if (value == null || value.Length == 0)
            {
                throw new Exception("Trying to get Null Value");
            }
            // Parses the raw text directly, whatever type was detected for the column.
            return double.Parse(value);
        }

        /// <summary>
        /// Returns an System.Collections.IEnumerator that can be used to iterate through the rows in the data reader.
        /// </summary>
        /// <returns></returns>
        public override System.Collections.IEnumerator GetEnumerator()
        {
            // Callers must iterate with Read instead.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Gets the data type of the specified column.
        /// </summary>
        /// <param name="ordinal"></param>
        /// <returns></returns>
        public override Type GetFieldType(int ordinal)
        {
            // Resolves the verbose type name with Type.GetType, which returns null when the name
            // does not resolve to a loaded type.
            return Type.GetType(this.GetDataTypeName(ordinal));
        }

        /// <summary>
        /// In .NET Framework 2.0 gets the single-precision floating point number of the specified column.
        /// </summary>
        /// <param name="ordinal"></param>
        /// <returns></returns>
        public override float GetFloat(int ordinal)
        {
            string value = GetData(ordinal);
            if (value == null || value.Length == 0)
            {
                throw new Exception("Trying to get Null Value");
            }
            // Parses the raw text with the current culture.
            return float.Parse(value);
        }

        /// <summary>
        /// In .NET Framework 2.0, gets the GUID value of the specified field.
        /// </summary>
        /// <param name="ordinal"></param>
        /// <returns></returns>
        public override Guid GetGuid(int ordinal)
        {
            string value = GetData(ordinal);
            if (value == null || value.Length == 0)
            {
                throw new Exception("Trying to get Null Value");
            }
            // Throws FormatException unless the text is in one of the formats Guid.Parse accepts.
            return Guid.Parse(value);
        }

        /// <summary>
        /// Gets the 16-bit signed integer value of the specified field.
        /// </summary>
        /// <param name="ordinal"></param>
        /// <returns></returns>
        public override short GetInt16(int ordinal)
        {
            string value = GetData(ordinal);
            if (value == null || value.Length == 0)
            {
                throw new Exception("Trying to get Null Value");
            }
            // A value outside the 16-bit range throws OverflowException even if the column was
            // detected as INT.
            return short.Parse(value);
        }

        /// <summary>
        /// In .NET Framework 2.0 gets the 32-bit signed integer value of the specified field.
        /// </summary>
        /// <param name="ordinal"></param>
        /// <returns></returns>
        public override int GetInt32(int ordinal)
        {

            string value = GetData(ordinal);
            if (value == null || value.Length == 0)
            {
                throw new Exception("Trying to get Null Value");
            }
            // Parses with the current culture and throws on text that is not a 32-bit integer.
            return Int32.Parse(value);

        }

        /// <summary>
        /// In .NET Framework 2.0 gets the 64-bit signed integer value of the specified field.
        /// </summary>
        /// <param name="ordinal"></param>
        /// <returns></returns>
        public override Int64 GetInt64(int ordinal)
        {
            string value = GetData(ordinal);
            if (value == null || value.Length == 0)
            {
                throw new Exception("Trying to get Null Value");
            }
            // Parses the raw text as a 64-bit integer with the current culture.
            return Int64.Parse(value);
        }

        /// <summary>
        /// Gets the name of the specified column.
        /// </summary>
        /// <param name="ordinal"></param>
        /// <returns></returns>
        public override string GetName(int ordinal)
        {

            // Returns the trimmed header captured from the first cached record.
            return this.columnNames[ordinal];

        }

        /// <summary>
        /// Return the column ordinal given the name of the column.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public override int GetOrdinal(string name)
        {

            // Looks the name up in the parser's own header index rather than in the trimmed
            // columnNames, so matching follows the library's rules.
            int colindex = csvReader.GetFieldIndex(name);
            if (colindex < 0)
                return -1;

            return colindex;
        }

        #region GetSchemaTable
        /// <summary>
        /// Builds one schema row per column from the detected metadata; every column is reported as
        /// nullable, read-only, non-key and non-unique.
        /// </summary>
        public override DataTable GetSchemaTable()
        {
            DataTable dataTable = new DataTable();
            dataTable.Columns.Add("ColumnName", typeof(string));
            dataTable.Columns.Add("ColumnOrdinal", typeof(int));
            dataTable.Columns.Add("ColumnSize", typeof(int));
            dataTable.Columns.Add("NumericPrecision", typeof(short));
            dataTable.Columns.Add("NumericScale", typeof(short));
            dataTable.Columns.Add("IsUnique", typeof(bool));
            dataTable.Columns.Add("IsKey", typeof(bool));
            dataTable.Columns.Add("DataType", typeof(Type));
            dataTable.Columns.Add("AllowDBNull", typeof(bool));
            dataTable.Columns.Add("ProviderType", typeof(string));
            dataTable.Columns.Add("IsIdentity", typeof(bool));
            dataTable.Columns.Add("IsAutoIncrement", typeof(bool));
            dataTable.Columns.Add("IsRowVersion", typeof(bool));
            dataTable.Columns.Add("IsLong", typeof(bool));
            dataTable.Columns.Add("IsReadOnly", typeof(bool));
            dataTable.Columns.Add("ProviderSpecificDataType", typeof(string));
            dataTable.Columns.Add("DataTypeName", typeof(string));
            dataTable.Columns.Add("IsColumnSet", typeof(bool));
            for (int i = 0; i < this.columnCount; i++)
            {
                DataRow schemaRow = dataTable.NewRow();
                schemaRow["ColumnName"] = columnNames[i];
                schemaRow["ColumnOrdinal"] = i;
                // Fixed at 128 for every column, whatever the actual field lengths.
                schemaRow["ColumnSize"] = 128;
                // Holds the 128 default, or the longest value's length for DECIMAL columns.
                schemaRow["NumericPrecision"] = columnwidths[i];
                // Holds the 128 default, or 0 for DECIMAL columns.
                schemaRow["NumericScale"] = precisions[i];
                schemaRow["IsUnique"] = false;
                schemaRow["IsKey"] = false;
                // May be null when the verbose type name does not resolve through Type.GetType.
                schemaRow["DataType"] = this.GetFieldType(i);
                schemaRow["AllowDBNull"] = true;
                schemaRow["ProviderType"] = this.GetFieldType(i);
                schemaRow["IsIdentity"] = false;
                schemaRow["IsAutoIncrement"] = false;
                schemaRow["IsRowVersion"] = false;
                schemaRow["IsLong"] = false;
                schemaRow["IsReadOnly"] = true;
                schemaRow["ProviderSpecificDataType"] = GetDataTypeName(i);
                schemaRow["DataTypeName"] = GetDataTypeName(i);
                schemaRow["IsColumnSet"] = false;

                dataTable.Rows.Add(schemaRow);

            }

            return dataTable;
        }

        #endregion


        /// <summary>
        /// Returns the raw text, including an empty string for an empty field; it never returns
        /// DBNull.
        /// </summary>
        public override string GetString(int ordinal)
        {

            // assume always a string
            return GetData(ordinal);

        }

        /// <summary>
        /// Converts the current field's text according to the column's type. Empty text becomes
        /// DBNull for every non-string type, and text that cannot be parsed throws, naming the
        /// value and the column. SINGLE, BOOLEAN, BYTE, SHORT and NULL are never produced by
        /// detection and appear only after redoDatatypes.
        /// </summary>
        public override object GetValue(int ordinal)
        {
            ExpData dataype = this.datatypes[ordinal];
            string value = GetData(ordinal);
            switch (dataype)
            {
                // String columns return the text unchanged, so an empty field stays "" rather than
                // DBNull.
                case ExpData.STRING: return value;

                case ExpData.DOUBLE:
                    {
                        if (value == null || value.Length == 0)
                        {
                            return DBNull.Value;
                        }
                    
                        else
                        {
                            double results = 0;



                            // Fails only for rows beyond the cache, or after redoDatatypes, since
                            // detection checked every cached value with the same parse.
                            if (!double.TryParse(value, out results))
                            {
                                throw new Exception("Could not Parse " + value + " as a double in " + GetName(ordinal) + ".");

                            }

                            return results;

                        }

                    }

                case ExpData.INT:
                    {
                        if (value == null || value.Length == 0)
                        {
                            return DBNull.Value;
                        }
                        
                        else
                        {
                            int results = 0;



                            if (!int.TryParse(value, out results))
                            {
                                // Example: a column detected as INT from its first 25000 rows
                                // throws here if a later streamed row holds "3.5".
                                throw new Exception("Could not Parse " + value + " as an int in " + GetName(ordinal) + ".");
                            }

                            return results;

                        }
                    }
                case ExpData.LONG: 
                    
                    {
                        if (value == null || value.Length == 0)
                        {
                            return DBNull.Value;
                        }
                        
                        else
                        {
                            Int64 results = 0;



                            if (!Int64.TryParse(value, out results))
                            {
                                throw new Exception("Could not Parse " + value + " as a long in " + GetName(ordinal) + ".");
                            }

                            return results;

                        }
                    }

                case ExpData.DATE:
                    {
                        if (value == null || value.Length == 0)
                        {
                            return DBNull.Value;
                        }
                        
                        else
                        {
                            var results = DateTime.Now;



                            // Uses the configured culture so that the result matches detection;
                            // the initial DateTime.Now is always overwritten or discarded.
                            if (!DateTime.TryParse(value, this.culture, DateTimeStyles.None, out results))
                            {
                                throw new Exception("Could not Parse " + value + " as a DateTime in " + GetName(ordinal) + ".");
                            }

                            return results;

                        }
                    }

                case ExpData.SINGLE:
                    {
                        if (value == null || value.Length == 0)
                        {
                            return DBNull.Value;
                        }
                        
                        else
                        {
                            float results = 0;



                            if (!float.TryParse(value, out results))
                            {
                                throw new Exception("Could not Parse " + value + " as a float in " + GetName(ordinal) + ".");
                            }

                            return results;

                        }
                    }

                case ExpData.BOOLEAN:
                    {
                        if (value == null || value.Length == 0)
                        {
                            return DBNull.Value;
                        }
                        
                        else
                        {
                            bool results = true;



                            // Accepts only "True" or "False", ignoring case.
                            if (!bool.TryParse(value, out results))
                            {
                                throw new Exception("Could not Parse " + value + " as a boolean in " + GetName(ordinal) + ".");
                            }

                            return results;

                        }
                    }

                case ExpData.BYTE:
                    {
                        if (value == null || value.Length == 0)
                        {
                            return DBNull.Value;
                        }
                        
                        else
                        {
                            byte results =0;



                            if (!byte.TryParse(value, out results))
                            {
                                throw new Exception("Could not Parse " + value + " as a byte in " + GetName(ordinal) + ".");
                            }

                            return results;

                        }
                    }

                case ExpData.SHORT:
                    {
                        if (value == null || value.Length == 0)
                        {
                            return DBNull.Value;
                        }

                        else
                        {
                            short results = 0;



                            if (!short.TryParse(value, out results))
                            {
                                throw new Exception("Could not Parse " + value + " as a short in " + GetName(ordinal) + ".");
                            }

                            return results;

                        }
                    }

                // NULL columns yield DBNull whatever the text.
                case ExpData.NULL: return DBNull.Value;

                case ExpData.DECIMAL:
                    {
                        if (value == null || value.Length == 0)
                        {
                            return DBNull.Value;
                        }
                        
                        else
                        {
                            decimal results;

                            results = 0;

                            // Uses the current culture with the default decimal number style.
                            if (!decimal.TryParse(value, out results))
                            {
                                throw new Exception("Could not Parse " + value + " as a decimal in " + GetName(ordinal) + ".");
                            }

                            return results;

                        }
                    }

                default:

                    // Reached for any ExpData value without a case above.
                    throw new Exception("Unsupported Datatype in GetValue");

            }

        }

        /// <summary>
        /// Gets all the attribute fields in the collection for the current record.
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        public override int GetValues(object[] values)
        {
            // The values array needs at least columnCount slots; each slot receives the same
            // result GetValue would return.
            for (int column = 0; column < columnCount; column++)
            {
                values[column] = GetValue(column);
            }

            return columnCount;
        }

        public override bool HasRows
        {
            get
            {

                // Before the first Read the pointer is -1, so this returns true even when the
                // cache is empty.
                if (this.cacheRowPointer < this.rowCacheSize || csvReader.EndOfStream == false)
                {
                    return true;
                }
                return false;
            }
        }

        public override bool IsClosed
        {
            get
            {
                // Derived from the read position rather than from Close: false while rows remain
                // in the cache, then the parser's end-of-stream flag.
                if (this.cacheRowPointer < this.rowCacheSize)
                {
                    return false;
                }
                else
                {
                    return csvReader.EndOfStream;
                }
            }
        }



        public override bool IsDBNull(int ordinal)
        {
            string value = GetData(ordinal);
            // Checks the raw text, so an empty field reports DBNull even for STRING columns, where
            // GetValue returns "".
            return (value == null || value.Length == 0);
        }

        /// <summary>
        /// The reader exposes a single result set.
        /// </summary>
        public override bool NextResult()
        {
            return false;

        }

        /// <summary>
        /// Chooses the cached row while the pointer is inside the cache and the streamed row after
        /// that. Read must be called first; at pointer -1 the cache index is out of range.
        /// </summary>
        private string GetData(int ordinal)
        {
            if (cacheRowPointer < this.rowCacheSize)
            {
                return this.rowCache[this.cacheRowPointer][ordinal];
            }
            else
            {
                return this.currentRow[ordinal];
            }
        }

        public override bool Read()
        {


            // The pointer keeps growing past rowCacheSize, so GetData keeps using currentRow for
            // all streamed rows.
            this.cacheRowPointer++;
            if (this.cacheRowPointer >= this.rowCacheSize)
            {
                // With input of up to 25000 records, the load has already consumed everything, so
                // the first Read past the cache normally returns false here.
                if (csvReader.EndOfStream)
                {
                    return false;
                }


                // Example: with 30000 records, the 25001st Read sets the pointer to 25000 and
                // pulls record 25001, because the load loop stopped right after caching record
                // 25000.
                bool results = csvReader.ReadNextRecord();
                // A fresh array is allocated even when no record is returned, so currentRow then
                // holds only nulls.
                this.currentRow = new string[this.columnCount];

                if (results)
                {
                    csvReader.CopyCurrentRecordTo(this.currentRow);
                }

                return results;
            }

            return true;
        }

        public override int RecordsAffected
        {
            // -1, because reading a file changes no rows.
            get { return -1; }
        }


        public override object this[string name]
        {
            // Name-based indexing is unavailable; use GetOrdinal with GetValue instead.
            get { throw new NotSupportedException(); }
        }

        public override object this[int ordinal]
        {
            // Ordinal indexing is unavailable; use GetValue instead.
            get { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Replaces detected types by position with those of an existing table, converted through
        /// getExpData. Columns beyond the table's type list keep their detected types, and extra
        /// table types beyond columnCount are ignored.
        /// </summary>
        public void redoDatatypes(InMemoryTable table)
        {

            DataTypes[] temp = table.getDatatype_enum();

            for (int x = 0; x < columnCount; x++)
            {
                if (x < temp.Length)
                {
                    datatypes[x] = temp[x].getExpData();
                }
            }


        }

        /// <summary>
        /// Re-runs detection for one column over the cached rows; because detection overwrites only
        /// on success, a column that fails every test keeps its current type.
        /// </summary>
        private void jp(int column)
        {
            determineDatatype(column);
        }


    }
}
