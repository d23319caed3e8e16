using irdb.csv;
using Parquet;
using Parquet.Data;
using Parquet.Schema;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Odbc;
using System.Data.SqlClient;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Threading.Tasks; // For Parallel.For


namespace irdb
{
    //table is the structure that holds information about each table in the database
    //at it's simplest, it is a list of column objects

    public partial class InMemoryTable {

        /// <summary>
        /// Builds the schema from the reader's schema table, writing parallel arrays indexed by
        /// columnCount starting from its current value. It then creates one typed column per entry,
        /// registers names in columnLookup, and passes the reader on to appendTable to load rows.
        /// </summary>
        private void constructInMemoryTable(String pTableName, DbDataReader reader, bool compileTable, DataTable dataTable, CancellationToken token) {

            // The check runs before any field is overwritten, so a compiled table is left exactly
            // as it was when this throws.
            if (isCompiled) {
                throw new Exception("InMemoryTable must be decompiled, before calling appendTable");
            }

            setTableName(pTableName);

            // These arrays start at DEFAULT_MAX_COLUMNS entries and are grown by resizeTableArrays
            // below when the schema has more columns.
            columnNames = new String[InMemoryTable.DEFAULT_MAX_COLUMNS];
            datatypes = new String[InMemoryTable.DEFAULT_MAX_COLUMNS];
            datatype_enum=new DataTypes[InMemoryTable.DEFAULT_MAX_COLUMNS];


            // Precisions and scales are locals, so they are grown by hand next to
            // resizeTableArrays; entries never set stay 0.
            short[] precisions = new short[InMemoryTable.DEFAULT_MAX_COLUMNS];
            short[] decimalplaces = new short[InMemoryTable.DEFAULT_MAX_COLUMNS];
            
            setupBitmasks();
            // Holds columns whose name was already in columnLookup; it stays null unless a
            // duplicate is met.
            List<InMemoryColumnBase> failedColumns = null;
            bool rowVersionDetected = false;

            var rows = reader.HasRows; //forces the read of the first row, needed for odbc.DataReader to populate schematable
          
            DataTable schemaTable = reader.GetSchemaTable();
            // The guard matters because indexing a DataRow with a column name its table lacks
            // throws, and not every provider's schema table has IsRowVersion.
            if (schemaTable.Columns.Contains("IsRowVersion")) {
                rowVersionDetected = true;
            }
            foreach (DataRow row in schemaTable.Rows)
                {

                // With trimming on, a reported name " Name " is stored as "Name", which also
                // changes which names collide in columnLookup below.
                if (InMemoryDatabase.TRIM_COLUMN_NAMES_WHEN_IMPORTING)
                {
                    columnNames[columnCount] = row["ColumnName"].ToString().Trim(); 
                }
                else
                {
                    columnNames[columnCount] = row["ColumnName"].ToString();
                }
                // DataType holds a Type, so ToString yields the full name such as "System.Int32"
                // that the switch below matches on.
                datatypes[columnCount] = row["DataType"].ToString();

                // A row-version column is relabelled with the pseudo-type "System.RowVersion" so
                // the switch gives it an Int64 column tagged ROW_VERSION; the value is trimmed and
                // compared ignoring case, so "True" matches.
                if (rowVersionDetected && String.Compare(row["IsRowVersion"].ToString().Trim(), "true", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    datatypes[columnCount] = "System.RowVersion"; //wasteful if not use, but used later down
                }

                // This is the plain enum for the source type; the switch below overwrites it for
                // every type that is stored in a different .NET type.
                datatype_enum[columnCount] = convertDataTypeToEnum(datatypes[columnCount]);

                //special log to handle npgsql, which returns int numeric precision and scale
                var readerType = reader.GetType().ToString();
                // Readers are recognised by their type name. For these two, NumericPrecision and
                // NumericScale are read with Field<Int32> and narrowed to short.
                if (readerType.IndexOf("Npgsql") >= 0 || readerType.IndexOf("MySql")>=0)
                {

                    // A null precision or scale, as for text columns, leaves the entry at 0, which
                    // later counts as "not reported".
                    if (!row.IsNull("NumericPrecision"))
                    {
                        precisions[columnCount] = (short)row.Field<Int32>("NumericPrecision");
                    }

                    if (!row.IsNull("NumericScale"))
                    {
                        decimalplaces[columnCount] = (short)row.Field<Int32>("NumericScale");
                    }
                }
                else
                {
                    if (!row.IsNull("NumericPrecision"))
                    {
                        // Going through dynamic converts whatever numeric type the provider boxed
                        // into a short at run time, whereas a direct (short) unbox of a boxed int
                        // would throw InvalidCastException.
                        precisions[columnCount] = (short)(dynamic)row["NumericPrecision"];
                    }

                    if (!row.IsNull("NumericScale"))
                    {
                        decimalplaces[columnCount] = (short)(dynamic)row["NumericScale"];
                    }
                }

                // columnCount doubles as the write index; once it reaches the array length, every
                // array is grown before the next schema row is written.
                columnCount++;
                if (columnCount >= columnNames.Length)
                {
                    resizeTableArrays();
                    // The new arrays take the grown columnNames length; Array.Copy keeps the
                    // values already read, and the added slots start at 0.
                    var tempPrecisions = new short[columnNames.Length];
                    var tempDecimalPlaces = new short[columnNames.Length];
                    Array.Copy(precisions, tempPrecisions, precisions.Length);
                    Array.Copy(decimalplaces, tempDecimalPlaces, decimalplaces.Length);
                    precisions = tempPrecisions;
                    decimalplaces = tempDecimalPlaces;
                }

            } //for each datacolumn

            // An optional DataTable overrides precision and scale by column position, so its
            // column count must equal the reader's.
            if (dataTable != null) {
                if (dataTable.Columns.Count != columnCount) {
                    throw new Exception("Datatable parameter has a different number of colunms from DataReader");
                }

                int c = 0;
                foreach (DataColumn dc in dataTable.Columns)
                {
                    // Precision is taken only for decimal columns, but scale, below, is taken for
                    // any column that carries it.
                    if (dc.DataType == typeof(decimal))
                    {
                        if (dc.ExtendedProperties.ContainsKey("NumericPrecision")) {
                            var val=(dc.ExtendedProperties["NumericPrecision"]);
                            // Only int and short property values are used; a value of any other
                            // type is ignored and the reader's figure stays.
                            if (val.GetType()==typeof(int)) {
                                precisions[c]=(short)((int)val);
                            }

                            if (val.GetType() == typeof(short)) {
                                precisions[c] = (short)val;
                            }

                        }
                    }

                    if (dc.ExtendedProperties.ContainsKey("NumericScale")) {
                        var val = (dc.ExtendedProperties["NumericScale"]);
                        if (val.GetType() == typeof(int)) {
                            decimalplaces[c] = (short)((int)val);
                        }

                        if (val.GetType() == typeof(short)) {
                            decimalplaces[c] = (short)val;
                        }
                    }

                    c++;
                }
            }

            // The column array is sized exactly to columnCount, while the name and type arrays may
            // be longer.
            columns = new InMemoryColumnBase[columnCount];

            for (int i = 0; i < columnCount; i++)
            {

                bool failedColumn = false;
                // Picks storage from the external type name. Example: decimal(5,0) gets an int
                // column, decimal(12,0) an Int64, decimal(20,0) a decimal, and decimal(10,2) a
                // double, unless decimals are preserved.
                switch (datatypes[i])
                {
                    case "System.Guid":
                        // Without the preserve flag a Guid column is stored as String, while
                        // datatype_enum keeps what convertDataTypeToEnum returned.
                        if (InMemoryDatabase.PRESERVE_GUID_DURING_IMPORT)
                        {
                            columns[i] = new InMemoryColumn<Guid>();
                            break;
                        }
                        else {
                            columns[i] = new InMemoryColumn<String>();
                            break;
                        }
                    case "System.String":
                        columns[i] = new InMemoryColumn<String>();
                        break;
                    case "System.Boolean":
                        columns[i] = new InMemoryColumn<bool>();
                        break;
                    case "System.Byte":
                        columns[i] = new InMemoryColumn<byte>();
                        break;
                    case "System.Byte[]":
                        columns[i] = new InMemoryColumn<ByteArray>();
                        break;
                    case "System.Float[]":
                        columns[i] = new InMemoryColumn<VectorFloat>();
                        break;
                    case "System.Int16":
                        columns[i] = new InMemoryColumn<Int16>();
                        break;
                    case "System.Int32":
                        columns[i] = new InMemoryColumn<int>();
                        break;
                    case "System.Int64":
                        columns[i] = new InMemoryColumn<Int64>();
                        break;
                    case "System.Float":
                        columns[i] = new InMemoryColumn<float>();
                        break;
                    case "System.Single":
                        columns[i] = new InMemoryColumn<float>();
                        break;
                    case "System.Double":
                        columns[i] = new InMemoryColumn<double>();
                        break;
                    //when using .NET dbdatareaders
                    
                    case "System.DateTime":
                        // Dates are held as doubles; appendSimpleConstantQuery adds date literals
                        // through ToOADate, so this storage holds OLE Automation date values.
                        columns[i] = new InMemoryColumn<double>();
                        break;

                    // Each of these widens to a signed type that holds every source value: SByte
                    // to Int16, UInt16 to Int32, UInt32 to Int64, and UInt64 to decimal, because
                    // its maximum is above Int64.MaxValue.
                    case "System.SByte":
                        columns[i] = new InMemoryColumn<Int16>();
                        datatype_enum[i] = DataTypes.SBYTE_TO_INT16;
                        break;

                    case "System.UInt16":
                        columns[i] = new InMemoryColumn<int>();
                        datatype_enum[i] = DataTypes.UINT16_TO_INT32;
                        break;

                    case "System.UInt32":
                        columns[i] = new InMemoryColumn<Int64>();
                        datatype_enum[i] = DataTypes.UINT32_TO_INT64;
                        break;

                    case "System.UInt64":
                        columns[i] = new InMemoryColumn<decimal>();
                        datatype_enum[i] = DataTypes.UINT64_TO_DECIMAL;
                        break;

                    case "System.RowVersion":
                        columns[i] = new InMemoryColumn<Int64>();
                        datatype_enum[i] = DataTypes.ROW_VERSION;
                        break;

                    case "System.Decimal":

                        // With the preserve flag every decimal keeps exact decimal storage,
                        // whatever its precision or scale.
                        if (InMemoryDatabase.PRESERVE_DECIMAL_DURING_IMPORT)
                        {
                            columns[i] = new InMemoryColumn<decimal>();
                            datatype_enum[i] = DataTypes.DECIMAL_TO_DECIMAL;
                        }
                        else if (decimalplaces[i] == 0)
                        {
                            //for decimals, the width is the numeric precision, and the precision
                            //is the scale
                            if (precisions[i] >= 1 && precisions[i] <= 9)
                            {
                                // Precision 1 to 9 fits an int, since 999,999,999 is below
                                // 2,147,483,647, and 10 to 18 fits an Int64. A precision of 0 (not
                                // reported) or above 18 falls through to decimal.
                                columns[i] = new InMemoryColumn<int>();
                                datatype_enum[i] = DataTypes.DECIMAL_TO_INT;
                            }
                            else if (precisions[i] >= 10 && precisions[i] <= 18)
                            {
                                columns[i] = new InMemoryColumn<Int64>();
                                datatype_enum[i] = DataTypes.DECIMAL_TO_LONG;
                            }
                            else
                            {
                                columns[i] = new InMemoryColumn<decimal>();
                                datatype_enum[i] = DataTypes.DECIMAL_TO_DECIMAL;
                            }
                        }
                        else
                        {
                            // Any non-zero scale goes to a double column, for example
                            // decimal(10,2).
                            columns[i] = new InMemoryColumn<double>();
                            datatype_enum[i] = DataTypes.DECIMAL_TO_DOUBLE;
                        }
                        break;
                    default:
                        // An unrecognised source type becomes a String column and is flagged, so
                        // its converted type is set to String below.
                        columns[i] = new InMemoryColumn<String>();
                        failedColumn = true;
                        break;
                }

                //the datatype must be the original datatype from the external table
                //mostly useful for csv files, but it's also useful if we are converting
                //datatypes
                columns[i].setDataTypeWithConversion(datatypes[i]); //original/external datatype
                // Following the convention in the comment above, the scale goes to setPrecision
                // and the precision to setColumnWidth.
                columns[i].setPrecision(decimalplaces[i]);
                columns[i].setColumnWidth(precisions[i]);
                columns[i].setName(columnNames[i]);
                // The cached index is the column's position in the columns array.
                columns[i].setCachedColumnIndex(i);
                if (failedColumn)
                {
                    // The external type set above stays recorded; only the converted type is
                    // overwritten so that it matches the String storage.
                    columns[i].setDataType("System.String");//converted datatype.
                }

                // TryAdd fails when the name is already present, either from a repeated name in
                // this schema or from an entry left in columnLookup. Such a column is still kept
                // in columns and is handed to processFailedColumns.
                if (!columnLookup.TryAdd(columnNames[i], columns[i]))
                {
                    if (failedColumns == null)
                    {
                        failedColumns = new List<InMemoryColumnBase>();
                    }
                    failedColumns.Add(columns[i]);
                }

            } //end for columncount

            // This is called even when no duplicates were found and the list is still null.
            processFailedColumns(failedColumns);

            // With the schema in place, the same reader is passed on with the caller's compile
            // flag and token.
            appendTable(reader, compileTable, token);
        }

        /// <summary>
        /// Uses new CancellationToken(), which can never be cancelled.
        /// </summary>
        public bool appendTable(InMemoryTable newTable, bool compileTable, out string error)
        {
            return appendTable(newTable, compileTable, out error, new CancellationToken());
        }

        /// <summary>
        /// Produces an uncompiled table with the input's rows by registering a clone under a
        /// temporary name in a fresh database, running select * on it, and then copying back
        /// defaults, name and volatility.
        /// </summary>
        public static InMemoryTable decompileTable(InMemoryTable inputTable, CancellationToken token)
        {
            //this function is a bit hacky, but straightforward
            //it is necessary when a virtual view is used in another query. in a
            //subquery. Or to materialize a temp view

            //we essentially run select* from table, but create temporary
            //table name, and set back the tablename afterwards.

            InMemoryDatabase databaseForDecompiling = new InMemoryDatabase();
            // The rename and registration are done on the object returned by Clone, not on the
            // argument passed in.
            inputTable = Clone(inputTable);
            var oldTableName = inputTable.getTableName();
            // The fixed name cannot clash with other calls, because each call builds its own
            // InMemoryDatabase.
            inputTable.setTableName("temp001");
            databaseForDecompiling.add("temp001", inputTable);

            var sql = "select * from temp001";

            var result = databaseForDecompiling.execute(sql, false, token);

            // A failed query gives null, which goes back to the caller as is.
            if (result == null)
            {
                return null;
            }
            // Default values are put back from the clone onto the result by matching column index,
            // which assumes select * keeps column order and count; if either column is null it is
            // skipped.
            for (int i = 0; i < inputTable.columnCount; i++)
            {
                
                InMemoryColumnBase inputTableColumn = inputTable.getColumn(i);
                InMemoryColumnBase resultTableColumn = result.getColumn(i);
                if(inputTableColumn != null && resultTableColumn != null)
                {
                    resultTableColumn.setDefaultValue(Expression.Clone(inputTableColumn.getDefaultValue())); //needed for auto-incrementing columns
                }
            }


            // The result takes the input's original name and volatility, so it can stand in for
            // the input table.
            result.setTableName(oldTableName);
            result.isVolatile = inputTable.isVolatile;

            return result;
        }


        /// <summary>
        /// Appends another table's rows column by column, UNION ALL style. The checks run in order:
        /// not compiled, equal column counts, combined rows within MAX_ROWS, and identical
        /// converted type names. Each failure returns false with a message before any column is
        /// changed.
        /// </summary>
        public bool appendTable(InMemoryTable newTable, bool compileTable, out String error, CancellationToken token)
        {
            if (isCompiled)
            {
                error = "You have called appendTable on a compiled table. Tables must be decompiled to call appendTable.";
                return false;
            }

            if (this.getColumnCount() != newTable.getColumnCount())
                {
                error = "Mismatched in number of columns in union of 2 subqueries ";
                return false;
            }

            // Both counts are widened to Int64 before adding, so the sum cannot wrap around before
            // it is compared with the limit.
            if ((((Int64)rowCount) + ((Int64)newTable.rowCount)) > InMemoryDatabase.MAX_ROWS)
            {
                error = "You are combining two tables, which will exceed the row limit of " + InMemoryDatabase.MAX_ROWS;
                return false;
            }


            for (int i = 0; i < columnCount; i++)
            {
                String datatype = columns[i].getDataType();
                String newDatatype = newTable.columns[i].getDataType();

                // Types are compared as names, so "System.Int32" against "System.Int64" is
                // rejected even though both are integers.
                if (datatype.CompareTo(newDatatype) != 0)
                {
                    error = "Cannot combine " + datatype + " with " + newDatatype + " In UNION ALL on column " + columns[i].getColumnName();
                    return false;
                }
            }

            
            if (InMemoryDatabase.parallelCompile)
            {
                // Each iteration touches only columns[mm] and newTable.columns[mm], so columns are
                // appended in parallel without touching one another; the serial branch does the
                // same work.
                Parallel.For(0, columnCount, ParallelHelper.getParallelOptions(), mm =>
                {
                    columns[mm].appendColumn(newTable.columns[mm]);

                    if (compileTable)
                    {
                        columns[mm].compile();
                        // After compiling, the column is named with the table name and its column
                        // name.
                        columns[mm].setName(getTableName(), columnNames[mm]);
                    }
                });
            }
            else
            {
                for (int i = 0; i < columnCount; i++)
                {
                    columns[i].appendColumn(newTable.columns[i]);

                    if (compileTable)
                    {
                        columns[i].compile();
                        columns[i].setName(getTableName(), columnNames[i]);
                    }
                }
            }

            // rowCount grows only after every column has been appended, and isCompiled is set only
            // when compiling was asked for.
            rowCount += newTable.rowCount;
            if (compileTable)
            {
                isCompiled = true;
            }
            error = "";
            return true;
        }

        /// <summary>
        /// Appends one row built from a select made only of literals. It runs the same checks as
        /// the table append, with a limit of one extra row, then converts each literal to its
        /// column's storage.
        /// </summary>
        public bool appendSimpleConstantQuery(InMemoryQuery query, out string errors)
        {
            errors = "";
            if (isCompiled)
            {
                errors = "You have called appendTable on a compiled table. Tables must be decompiled to call appendTable.";
                return false;
            }

            if (this.getColumnCount() != query.getSelectFields().Count)
            {
                errors = "Mismatched in number of columns in union of 2 subqueries ";
                return false;
            }

            // The limit check counts exactly one new row.
            if ((((Int64)rowCount) + ((Int64)1)) > InMemoryDatabase.MAX_ROWS)
            {
                errors = "You are combining two tables, which will exceed the row limit of " + InMemoryDatabase.MAX_ROWS;
                return false;
            }

            List<SelectColumn> selectFields = query.getSelectFields();

            for (int i = 0; i < columnCount; i++)
            {
                String datatype = columns[i].getDataType();
                // The column's converted type name must equal the verbose type name of the
                // matching select expression.
                String newDatatype = selectFields[i].getExpData().getDataTypeVerbose();

                if (datatype.CompareTo(newDatatype) != 0)
                {
                    errors = "Cannot combine " + datatype + " with " + newDatatype + " In UNION ALL on column " + columns[i].getColumnName();
                    return false;
                }

            }

            for (int i = 0; i < columnCount; i++)
            {
                Expression expression = selectFields[i].getExpression();
                ExpOp expressionOp = expression.getExpOp();
                // Only literal expression kinds are accepted; any other kind ends the call with an
                // error message.
                switch (expressionOp)
                {    //These are the literal types
                    case ExpOp.STRINGCONST:
                        string stringConst = expression.getStringConst();

                        // Only string and vector literals can be added as null; all other literals
                        // are added as non-null.
                        columns[i].addObject(stringConst, stringConst == null);
                        break;
                    case ExpOp.INTCONST:
                        Int32 intConst = expression.getIntConst();

                        columns[i].addObject(intConst, false);
                        break;
                    case ExpOp.LONGCONST:
                        Int64 longConst = expression.getLongConst();

                        columns[i].addObject(longConst, false);
                        break;
                    case ExpOp.REALCONST:
                        double realConst = expression.getRealConst();

                        columns[i].addObject(realConst, false);
                        break;
                    case ExpOp.DECIMALCONST:
                        decimal decimalConst = expression.getDecimalConst();

                        columns[i].addObject(decimalConst, false);
                        break;
                    case ExpOp.BOOLCONST:
                        bool boolConst = expression.getBoolConst();

                        columns[i].addObject(boolConst, false);
                        break;
                    case ExpOp.GUIDCONST:
                        Guid guidConst = expression.getGuidConst();

                        columns[i].addObject(guidConst, false);
                        break;
                    case ExpOp.DATECONST:
                        DateTime dateConst = expression.getDateConst();

                        // Dates are stored as OLE Automation doubles, to match the double column
                        // that constructInMemoryTable makes for System.DateTime.
                        columns[i].addObject(dateConst.ToOADate(), false);
                        break;
                    case ExpOp.VECTOR_FLOAT_CONST:
                        VectorFloat vectorFloatConst = expression.getVectorFloatConst();
                        int columnWidth = columns[i].getColumnWidth(); //in this case, it is really the vector width
                        // A null vector gets width -1. The size check is skipped when the column
                        // has no positive width or the vector is null; for example, a 4-float
                        // vector sent to a width-3 column is rejected.
                        int thisVectorWidth = (vectorFloatConst == null) ? -1 : vectorFloatConst.floats.Length;

                        if (columnWidth > 0 && vectorFloatConst != null && columnWidth != thisVectorWidth) {
                            errors = "Cannot add a vector of size " + thisVectorWidth + " to column " + columns[i].getColumnName() + " which has a vector size of " + columnWidth +".";
                            return false;
                        }

                        columns[i].addObject(vectorFloatConst, vectorFloatConst==null);
                        break;
                    default:
                        errors = "Unhandled type in appendSimpleConstantQuery " + expressionOp;
                        return false;
                }
                
            }
            // The row count rises once, after every column has received its value.
            rowCount++;

            return true;
        }

        /// <summary>
        /// Runs sql on the connection and appends the result to the existing schema. Each source
        /// column must map to this table's stored type, directly or through a conversion from
        /// appendConversion. Elapsed time goes into the shared load timer unless timers are
        /// disabled.
        /// </summary>
        public void appendTable(DbConnection conn, String sql, bool compileTable, CancellationToken token)
        {
            Timer timer = new Timer();
            if(!InMemoryDatabase.DisableTimers)
            {
                timer.start();
            }

            DbCommand dbCmd = conn.CreateCommand();
            dbCmd.CommandText = sql;
            dbCmd.CommandType = CommandType.Text;
            // The command timeout comes from the global ImportTimeout setting.
            dbCmd.CommandTimeout = InMemoryDatabase.ImportTimeout;

            DbDataReader reader = dbCmd.ExecuteReader();

            if (reader is CsvDataReader)
            {
                CsvDataReader csvreader = (CsvDataReader)reader;
                if (csvreader.displayDebug)
                {
                    ConLogger.WriteLine("Detected preexisting datatypes. Overwriting autogenerated datatypes in csv reader.");
                }
                // A CSV reader is given this table so that it uses the table's existing types
                // instead of its own inferred ones.
                csvreader.redoDatatypes(this);
            }

            DataTable tempSchemaTable = reader.GetSchemaTable();
            // Only the number of columns is checked here; the new column names appear only in
            // error messages.
            if (tempSchemaTable.Rows.Count != this.columnCount)
            {
                throw new Exception("The following sql " + sql + " does not have the correct number of columns to be appended");
            }

            int columnIndex = 0;
            // tableDatatypes keeps the table's own array. appendDatatypes is a copy that is edited
            // per column, so the table's array is not altered while columns are checked.
            DataTypes[] tableDatatypes = this.datatype_enum;
            DataTypes[] appendDatatypes = (DataTypes[])this.datatype_enum.Clone();
            foreach (DataRow row in tempSchemaTable.Rows)
            {
                String newColumnName = row["ColumnName"].ToString().Trim();
                String newDatatype = row["DataType"].ToString();
                // Row-version columns get the same pseudo-type that constructInMemoryTable
                // assigns, so the types can be compared.
                if (tempSchemaTable.Columns.Contains("IsRowVersion") && String.Compare(row["IsRowVersion"].ToString().Trim(), "true", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    newDatatype = "System.RowVersion";
                }

                //database type check
                if (convertDataTypeToEnum(newDatatype) != convertDataTypeToEnum(this.datatypes[columnIndex]) )
                {
                    //the first import stored a converted type (e.g. a decimal(5,0) as System.Int32): append the same conversion
                    appendDatatypes[columnIndex] = appendConversion(newDatatype, this.datatype_enum[columnIndex]);
                    // When the source enum differs from the stored one, appendConversion must give
                    // a known conversion; for example a System.String column sent to an INT64
                    // column gives UNKNOWN, and the append stops before any row is read.
                    if (appendDatatypes[columnIndex] == DataTypes.UNKNOWN)
                    {
                        throw new Exception("Column " + newColumnName + " from sql " + sql + " has an invalid type to append to " + this.columnNames[columnIndex] + ". It should be " + this.datatypes[columnIndex]);
                    }
                }

                columnIndex++;

            }
            // The per-column conversions are in force only while the reader is loaded. The finally
            // block restores the original array even if loading throws, so these conversions never
            // stay on the table.
            this.datatype_enum = appendDatatypes;
            try
            {
                appendTable(reader, compileTable, token);
            }
            finally
            {
                this.datatype_enum = tableDatatypes;
            }

            // Reader and command are disposed only after a successful append.
            reader.Dispose();
            dbCmd.Dispose();

            if (!InMemoryDatabase.DisableTimers)
            {
                timer.stop();
                // The elapsed time is added to the shared loadTimer, so it adds up across imports.
                InMemoryDatabase.loadTimer.addElapsed(timer);
            }
        } //end appendTable

        //the conversion kind that constructInMemoryTable gives a source type stored as tableDatatype
        private static DataTypes appendConversion(string sourceDatatype, DataTypes tableDatatype)
        {
            // Returns the conversion kind only for these source and stored-type pairs, for example
            // ("System.Decimal", INT64) gives DECIMAL_TO_LONG; any other pair, such as
            // ("System.UInt64", INT64), gives UNKNOWN.
            switch (sourceDatatype)
            {
                case "System.Decimal":
                    if (tableDatatype == DataTypes.INT32) return DataTypes.DECIMAL_TO_INT;
                    if (tableDatatype == DataTypes.INT64) return DataTypes.DECIMAL_TO_LONG;
                    if (tableDatatype == DataTypes.DOUBLE) return DataTypes.DECIMAL_TO_DOUBLE;
                    break;
                case "System.SByte":
                    if (tableDatatype == DataTypes.INT16) return DataTypes.SBYTE_TO_INT16;
                    break;
                case "System.UInt16":
                    if (tableDatatype == DataTypes.INT32) return DataTypes.UINT16_TO_INT32;
                    break;
                case "System.UInt32":
                    if (tableDatatype == DataTypes.INT64) return DataTypes.UINT32_TO_INT64;
                    break;
                case "System.UInt64":
                    if (tableDatatype == DataTypes.DECIMAL) return DataTypes.UINT64_TO_DECIMAL;
                    break;
                case "System.RowVersion":
                    if (tableDatatype == DataTypes.INT64) return DataTypes.ROW_VERSION;
                    break;
            }
            return DataTypes.UNKNOWN;
        }

        /// <summary>
        /// Uses new CancellationToken(), which can never be cancelled.
        /// </summary>
        public void appendTable(DbDataReader reader,bool compile)
        {
            appendTable(reader, compile, new CancellationToken());
        }


    }

}
