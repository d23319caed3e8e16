/*
 * Adds rows and columns to an in-memory table and manages its lifecycle, on a table that is
 * assembled column by column before being compiled. A row insert stages one converted value per
 * column, fills missing columns from their defaults, and only then commits every column and counts
 * the row. Columns are created from .NET type-name strings, either empty for later inserts or
 * filled in bulk from an object array and compiled at once. Other methods compare tables, split a
 * table on a delimited string column, shred the raw columns and track dependent temp tables.
 * updateLock, compileLock and dependentTableLock guard the shared column and bag state.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;

namespace irdb
{
    /// <summary>
    /// In Memory Copy of a single table in memory.
    /// 
    /// A table is constructed by adding columns by name and typ
    /// including any indexes.  Then the data is added to the table.
    /// 
    /// Once constructed the table is probably in a  raw form because
    /// the columns may not be optimal in structure. 
    /// 
    /// So call compileTable();
    /// 
    /// Which sorts and build new compressed columns where possible
    /// 
    /// Finaluy once working with a table call shredTable() to free up the non-active columns.
    /// 
    /// </summary>
    public partial class InMemoryTable
    {
        public static int[] bitMasks = null;
        public static ulong[] bitMasksL = null;

        private static bool bitMasksSetup = false;

        public static int ForceGCWhenImporting = 0;
        public static bool DISPLAY_IO_TIMINGS = false;
        public static bool TRACK_IO_TIMINGS = false;
        public static bool TRACK_IO_COLUMN_TIMINGS = false;
        public static bool DEBUG_IO = false;

        /// <summary>
        /// The cutoff is held both as a DateTime and as its OLE Automation double, so date columns
        /// that store dates as doubles can be checked against it without converting each value.
        /// </summary>
        public static DateTime OLE_DATE_CUTOFF = new DateTime(100, 1, 1);
        public static double OLE_DATE_CUTOFF_DOUBLE = new DateTime(100, 1, 1).ToOADate();

        /// <summary>
        /// Add a single value to a column in a Insert Statement.
        /// </summary>
        /// <param name="column">The column being added to.</param>
        /// <param name="value">The value being added.</param>
        /// <param name="error">output if there an error.</param>
        private void add(InMemoryColumnBase column, ImpVar value, out String error)
        {
            // Callers test error.Length > 0 to detect failure, so the empty start means success
            // and every failure path below sets a non-empty message before returning.
            error = "";

            // A null value skips the type dispatch entirely, so a null can be staged in a column
            // of any type.
            if (value.isNull())
            {
                column.setValueToInsertNull();
                return;
            }

            // The switch runs on the column's base type, not the value's. The value is converted
            // to the column's type, and the value's own type only decides how GUID and DATE values
            // are parsed.
            var baseDataType = column.getBaseExpData();
            var dataType = value.getDataType();
            switch (baseDataType)
            {
                case ExpData.STRING:
                    // Each cast assumes the column's generic type matches its base type. A
                    // mismatch throws InvalidCastException, which the public add catches and
                    // reports as an invalid conversion.
                    InMemoryColumn<string> tv = (InMemoryColumn<string>)column;
                    string cv = (string)(value.getValue().ToString());
                    tv.setValueToInsert(cv, cv == null);
                    break;
                case ExpData.INT:
                    InMemoryColumn<Int32> tvInt = (InMemoryColumn<Int32>)column;
                    // Convert.ToInt32 accepts strings and other numbers and rounds fractional
                    // values to the nearest even integer, so 2.5 becomes 2. Text such as "abc" or
                    // values beyond Int32 range throw, and the caller turns that into an error
                    // message.
                    int newIntValue = Convert.ToInt32(value.getValue());
                    tvInt.setValueToInsert(newIntValue, false);
                    break;

                case ExpData.LONG:
                    InMemoryColumn<Int64> tvLong = (InMemoryColumn<Int64>)column;
                    Int64 newLongValue = Convert.ToInt64(value.getValue());
                    tvLong.setValueToInsert(newLongValue, false);
                    break;

                case ExpData.GUID:
                    InMemoryColumn<Guid> tvGuid = (InMemoryColumn<Guid>)column;
                    // A GUID column takes either a string, parsed with TryParse so bad text gives
                    // an error instead of an exception, or a value that is already a Guid. Any
                    // other value type is rejected.
                    if (dataType == ImpDataTypes.STRING)
                    {
                        string cvGuidStr = value.getValue().ToString();
                        Guid cvGuid = Guid.Empty;
                        if (Guid.TryParse(cvGuidStr, out cvGuid))
                        {
                            tvGuid.setValueToInsert(cvGuid, false);
                        }
                        else
                        {
                            error = "Cannot parse " + value.getValue() + " as a UniqueIdentifier";
                            return;
                        }
                    }
                    else if (dataType == ImpDataTypes.GUID)
                    {
                        Guid cvGuid = (Guid)(value.getValue());
                        tvGuid.setValueToInsert(cvGuid, false);
                    }
                    else
                    {
                        error = "Cannot parse " + value.getValue() + " as a UniqueIdentifier";
                        return;
                    }
                    break;

                case ExpData.DOUBLE:
                    InMemoryColumn<double> tvDouble = (InMemoryColumn<double>)column;
                    double newDoubleValue = Convert.ToDouble(value.getValue());
                    tvDouble.setValueToInsert(newDoubleValue, false);
                    break;

                case ExpData.DATE:
                    // DATE columns hold OLE Automation doubles, so each of the three branches
                    // below ends by staging a double.
                    InMemoryColumn<double> tvdate = (InMemoryColumn<double>)column;
                    if (value.getDataType() == ImpDataTypes.STRING)
                    {
                        // SafeParseDateTime yields a nullable number and an unparsable string
                        // becomes 0. Because 0 is the failure signal, any string whose value comes
                        // out as 0 is also rejected with the parse error.
                        var newDateValue = ((string)value.getValue()).SafeParseDateTime() ?? 0;
                        if (newDateValue == 0)
                        {
                            error = "Could not parse " + value.getValue().ToString() + " as a date in column " + column.getColumnName() + " in INSERT statement.";
                            return;
                        }
                        tvdate.setValueToInsert(newDateValue, newDateValue == 0);
                    }
                    else if (value.getDataType() == ImpDataTypes.DATETIME)
                    {
                        DateTime newDateValue = (DateTime)value.getValue();
                        // A DateTime value is converted with ToOADate to match the double storage
                        // used by the string branch.
                        tvdate.setValueToInsert(newDateValue.ToOADate(), false);
                    }
                    else
                    {
                        // Any other value type is taken as a ready OLE date number, so an integer
                        // 45000 is stored as 45000.0 with no calendar check.
                        var newDateOLE = value.getValue();
                        tvdate.setValueToInsert(Convert.ToDouble(newDateOLE), false);
                    }
                    break;

                case ExpData.SINGLE:
                    InMemoryColumn<Single> tvSingle = (InMemoryColumn<Single>)column;
                    float newFloatValue = Convert.ToSingle(value.getValue());
                    tvSingle.setValueToInsert(newFloatValue, false);
                    break;

                case ExpData.BOOLEAN:
                    InMemoryColumn<bool> tvBool = (InMemoryColumn<bool>)column;
                    // This is a direct unbox, not a conversion: only a boxed bool works. A string
                    // "true" or an integer 1 throws InvalidCastException and surfaces through the
                    // outer catch.
                    bool newBoolValue = (bool)(value.getValue());
                    tvBool.setValueToInsert(newBoolValue, false);
                    break;

                case ExpData.BYTE:
                    InMemoryColumn<Byte> tvByte = (InMemoryColumn<Byte>)column;
                    byte newByteValue = Convert.ToByte(value.getValue());
                    tvByte.setValueToInsert(newByteValue, false);
                    break;

                case ExpData.SHORT:
                    InMemoryColumn<Int16> tvShort = (InMemoryColumn<Int16>)column;
                    Int16 newShortValue = Convert.ToInt16(value.getValue());
                    tvShort.setValueToInsert(newShortValue, false);
                    break;


                // A column whose base type is NULL stores null whatever value was supplied.
                case ExpData.NULL:
                    column.setValueToInsertNull();
                    break;

                case ExpData.DECIMAL:
                    InMemoryColumn<Decimal> tvDecimal = (InMemoryColumn<Decimal>)column;
                    Decimal newDecimalValue = Convert.ToDecimal(value.getValue());
                    tvDecimal.setValueToInsert(newDecimalValue, false);
                    break;

                case ExpData.VECTOR_FLOAT:
                    InMemoryColumn<VectorFloat> tvFloatArray = (InMemoryColumn<VectorFloat>)column;
                    string candidate = value.getValue().ToString();
                    bool isNull;
                    bool parseError;
                    // ConvertVectorFloat reports an explicit null and a parse failure separately,
                    // so a null vector is staged as null rather than treated as an error.
                    VectorFloat newVecFloatValue = ConvertVectorFloat(candidate, out isNull, out parseError);
                    if (parseError)
                    {
                        error = "Could not parse " + candidate + " as a Vector";
                        return;
                    }
                    // A positive column width fixes the vector length, so a width-3 column rejects
                    // a two-element vector. A width of zero or less accepts any length, and null
                    // vectors skip the check.
                    int columWidth = tvFloatArray.getColumnWidth();
                    int vectorSize = newVecFloatValue.floats.Length;
                    if ((columWidth > 0) && !isNull && (columWidth != vectorSize))
                    {
                        error = "Cannot add a vector of size " + vectorSize + " to column " + column.getColumnName() + " which has a vector size of " + columWidth + ".";
                        return;
                    }

                    tvFloatArray.setValueToInsert(newVecFloatValue, isNull);

                    break;
                default:
                    // Any base type not handled above, such as a byte-array column, is rejected
                    // here without staging anything.
                    error = "Unsupported Datatype in Insert";
                    return;
            }

        }

        /// <summary>
        /// Add a set of values to a tabel this is the main method for INSERT statements.
        /// 
        /// Iterate through the columns insert provided values, figure out missing values and insert defaults.
        /// 
        /// If all values are OK then commitValueToInsert() on each column so that data is added to the matrix.
        /// </summary>
        /// <param name="db"></param>
        /// <param name="columnNames"></param>
        /// <param name="values"></param>
        /// <param name="error"></param>
        /// <param name="token"></param>
        public void add(InMemoryDatabase db, List<string> columnNames, List<ImpVar> values, out String error, CancellationToken token)
        {
            // throw protection around the entire add function. As Add can throw exceptions if funny values are passed in.
            try
            {
                // Compiled tables refuse inserts outright. This check runs before the lock, so it
                // costs nothing on the common rejected path.
                if (isCompiled)
                {
                    error = "Table " + tableName + " is columnized and cannot be INSERTED into.";
                    return;
                }

                // Each column holds a single staged value between setValueToInsert and
                // commitValueToInsert. Serialising inserts keeps two concurrent rows from
                // overwriting each other's staged values before the commit.
                lock (updateLock)
                {
                    // One flag per table column is set to 1 when the statement supplies a value.
                    // The zero entries left after the first loop are the columns that still need
                    // defaults.
                    int[] columnsProvided = new int[columnCount];

                    ImpVar value = null;
                    string columnName = null;

                    // values is read at the same index as columnNames, so it must have at least as
                    // many entries. A shorter list throws inside the try and is reported as an
                    // invalid conversion.
                    for (int pos = 0; pos < columnNames.Count; pos++)
                    {
                        columnName = columnNames[pos];
                        value = values[pos];
                        // An unknown column name stops the insert before any commit, so rowCount
                        // and the committed data stay unchanged.
                        int columnNo = getColumnIndex(columnName);
                        if (columnNo == -1)
                        {
                            error = "Column " + columnName + " not found in INSERT statement.";
                            return;
                        }

                        InMemoryColumnBase column = getColumn(columnNo);
                        // A conversion error returns before the commit loop, so no column of this
                        // row is committed.
                        add(column, value, out error);
                        if (error.Length > 0)
                            return;
                        columnsProvided[columnNo] = 1;
                    }


                    // The second pass gives every column that was not named in the statement a
                    // value, so all columns have a staged value before the commit.
                    for (int pos = 0; pos < columnCount; pos++)
                    {
                        if (columnsProvided[pos] == 0)
                        {
                            // Value not provided so we need to insert a default value.
                            Expression defaultExpression = columns[pos].getDefaultValue();

                            // A column with no default and one whose default is an explicit NULL
                            // both get a null.
                            if (defaultExpression == null || defaultExpression.getExpOp() == ExpOp.NULL)
                            {
                                // Special case the NULL. It's a defaults to null value option.
                                columns[pos].setValueToInsertNull();
                            }
                            else
                            {
                                var op = defaultExpression.getExpOp();
                                // Only simple constant defaults are evaluated. Anything else, such
                                // as a computed expression, fails the whole insert with an error
                                // naming the column.
                                if (!defaultExpression.isSimpleConstant())
                                {
                                    error = "Default value for column " + columns[pos].getColumnName() + " of " + defaultExpression.ToString() + " is not supported.";
                                    return;
                                }

                                // The default is evaluated into an ImpVar of the column's own base
                                // type through a SetStatement. It then goes through the same
                                // private add as explicit values, so both follow the same
                                // conversion rules.
                                ImpVar pv = Extensions.constructImpVar(columns[pos].getBaseExpData());
                                var setStatement = new SetStatement(null, defaultExpression);
                                String s = null;
                                if (!setStatement.execute(db, null, out error, out s, pv, token) || error.Length > 0)
                                {
                                    return;
                                }

                                add(columns[pos], pv, out error);
                                if (error.Length > 0)
                                {
                                    return;
                                }
                            }

                        }

                    }

                    // The commit runs only once every column has a staged value, so a row is
                    // either committed across all columns or not at all when an earlier step
                    // fails.
                    for (int pos = 0; pos < (int)columnCount; pos++)
                        columns[pos].commitValueToInsert();
                    // rowCount rises by exactly one per committed row. Compare and splitTable rely
                    // on it to match the column lengths.
                    rowCount++;
                    error = "";
                }
            }
            catch (System.Exception exp)
            {
                // Any exception from a cast, a Convert call, list indexing or the default
                // evaluation is turned into this message instead of escaping to the caller.
                error = "Invalid conversion in INSERT Statement. " + exp.Message;

            }

        }

        /// <summary>
        /// The estimate adds each column's own estimate to the cost of its name and datatype
        /// strings, taken as two bytes per char plus Util.getStringSize(). For example, a column
        /// named "Id" adds 4 bytes plus that overhead. Each lookup entry then adds 8 or 16 bytes
        /// depending on pointer size.
        /// </summary>
        public long getEstimatedSize()
        {
            long size = 0;
            for (int i = 0; i < columnCount; i++)
            {
                long subSize = 0;

                if (columns[i] != null)
                    subSize = subSize + columns[i].getEstimatedSize();

                if (columnNames[i] != null)
                    subSize = subSize + columnNames[i].Length * sizeof(char) + Util.getStringSize();

                if (datatypes[i] != null)
                    subSize = subSize + datatypes[i].Length * sizeof(char) + Util.getStringSize();

                size += subSize;
            }

            size = size + (columnLookup.Count * (IntPtr.Size == 4 ? 8 : 16));

            return size;
        }

        /// <summary>
        /// Add a new column. This is called during the table construction, before the table has values.
        /// 
        /// The supported column datatypes are:
        /// 
        /// System.String, System.Int, System.Double, System.DateTime, System.Boolean, System.Short, System.Single, System.Byte,
        /// 
        /// other column types exist but are derived at runtime.
        /// </summary>
        /// <param name="columnName"></param>
        /// <param name="datatype"></param>
        public void addColumnDotNet(string columnName, string datatype)
        {
            // The short form passes no default and width -1, so its vector columns get no fixed
            // width and missing values insert as null.
            addColumnDotNet(columnName, datatype, null, -1);
        }

        /// <summary>
        /// 
        /// This is an advanced version of the addColumn() method that allows constraints, widths, and defaults to be set.
        /// 
        /// </summary>
        /// <param name="columnName"></param>
        /// <param name="datatype"></param>
        /// <param name="defaultValue"></param>
        /// <param name="width"></param>
        /// <exception cref="CustomParseException"></exception>
        public void addColumnDotNet(string columnName, string datatype, Expression defaultValue, int width)
        {
            // DateTime maps to a double column because dates are kept as OLE Automation numbers,
            // matching the conversions in the private add.
            InMemoryColumnBase newColumn = null;

            switch (datatype)
            {
                case "System.String":
                    newColumn = new InMemoryColumn<string>();
                    break;
                case "System.DateTime":
                    newColumn = new InMemoryColumn<double>();
                    break;
                case "System.Boolean":
                    newColumn = new InMemoryColumn<bool>();
                    break;
                case "System.Int16":
                    newColumn = new InMemoryColumn<Int16>();
                    break;
                case "System.Int32":
                    newColumn = new InMemoryColumn<int>();
                    break;
                case "System.Int64":
                    newColumn = new InMemoryColumn<Int64>();
                    break;
                case "System.Single":
                case "System.Float":
                    newColumn = new InMemoryColumn<float>();
                    break;
                case "System.Byte":
                    newColumn = new InMemoryColumn<byte>();
                    break;
                case "System.Guid":
                    newColumn = new InMemoryColumn<Guid>();
                    break;
                case "System.Double":
                    newColumn = new InMemoryColumn<double>();
                    break;

                case "System.Decimal":
                    newColumn = new InMemoryColumn<Decimal>();
                    break;
                case "System.Float[]":
                    newColumn = new InMemoryColumn<VectorFloat>();
                    // Width applies only to vector columns and only when it is positive. It is
                    // what the private add later checks vector lengths against.
                    if (width > 0)
                        newColumn.setColumnWidth(width);
                    break;

                default:
                    // Unknown type names throw here. constructColumn instead falls back to a
                    // string column for any name it does not know.
                    throw new CustomParseException("Invalid Datatype for Create Table");
            }

            // The datatype string is stored exactly as passed, and CompareStructure later compares
            // these strings case-insensitively.
            newColumn.setDataType(datatype);
            newColumn.setTableName(tableName);
            newColumn.setDefaultValue(defaultValue);

            newColumn.setName(columnName);
            addColumn(columnName, datatype, newColumn, -1);
        }

        public DataTypes[] getDatatype_enum()
        {
            return datatype_enum;
        }

        public String[] getDatatypes()
        {
            return datatypes;
        }


        /// <summary>
        /// Compare two in memory tables. Returns true if there are differences.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool Compare(InMemoryTable other)
        {
            return Compare(other, true);
        }

        /// <summary>
        /// Compare the structure of two database tables.
        /// </summary>
        /// <param name="other"></param>
        /// <param name="echoToConsole"></param>
        /// <returns></returns>
        public bool Compare(InMemoryTable other, bool echoToConsole)
        {
            // The checks stop at the first difference and return false. True comes back only when
            // column counts, row counts and every same-named column comparison all match.
            if (echoToConsole)
                ConLogger.WriteLine("\nChecking Table " + tableName);
            if (other == null)
            {
                if (echoToConsole)
                    ConLogger.WriteLine("Other Table is null  ");

                return false;
            }

            if (columnCount != other.columnCount)
            {
                if (echoToConsole)
                    ConLogger.WriteLine("Column Count is Different " + columnCount + " v " + other.columnCount);

                return false;
            }

            if (rowCount != other.rowCount)
            {
                if (echoToConsole)
                    ConLogger.WriteLine("Row Count is Different " + rowCount + " v " + other.rowCount);
                return false;
            }

            // Columns are matched by name through the lookup, not by position, so the same columns
            // in a different order still compare equal.
            foreach (KeyValuePair<string, InMemoryColumnBase> kvp in columnLookup)
            {
                string columnName = kvp.Key;
                InMemoryColumnBase thisColumn = kvp.Value;
                InMemoryColumnBase otherColumn = other.getColumn(columnName);
                if (otherColumn == null)
                {
                    if (echoToConsole)
                        ConLogger.WriteLine("Could not find column " + columnName + " in other database's table.");
                    return false;

                }

                var x = thisColumn.Compare(otherColumn, echoToConsole);

                if (x == false)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Compare two table structures - this just checks the columns (by order) are the same name and datatype
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool CompareStructure(InMemoryTable other, out string error)
        {
            // Columns are paired by position. Names and datatype strings are compared
            // case-insensitively, so "ID" and "id" match but two tables with the same columns in a
            // different order do not.
            error = "";
            if (getColumnCount() != other.columnCount)
            {
                error = "Number of columns defer in tables.";
                return false;
            }

            for (int pos = 0; pos < (int)getColumnCount(); pos++)
            {
                var table1Column = getColumn(pos);
                var table2Column = other.getColumn(pos);

                if (string.Compare(table1Column.getColumnName(), table2Column.getColumnName(), StringComparison.OrdinalIgnoreCase) != 0)
                {
                    error = "The names in column " + pos + " are different.";
                    return false;
                }

                if (string.Compare(table1Column.getDataType(), table2Column.getDataType(), StringComparison.OrdinalIgnoreCase) != 0)
                {
                    error = "The datatypes in column " + pos + " are different.";
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Turns off the ability not to shred the table, this is used in indexing, which requires an unshredded table to work properly.
        /// </summary>
        public void suppressShredding()
        {
            // Once set, shredTable returns immediately. Nothing in this code clears the flag
            // again.
            disableShredding = true;
        }

        /// <summary>
        /// Cleans up a table after it has been compilied and is no longer needed in it's raw form.
        /// 
        /// Only columns that have not been shared (combined) with other compiled tables are shredded.
        /// 
        /// </summary>
        public void shredTable()
        {
            if (disableShredding)
                return;

            // The full fence stops the isShreaded store from being reordered after the column
            // references are cleared below.
            isShreaded = true;
            System.Threading.Thread.MemoryBarrier();
            if (columns != null)
            {
                // The array slots and the array itself are dropped first. shredColumn is then
                // reached through columnLookup, which still holds the column objects.
                for (int pos = 0; pos < columnCount; pos++)
                    columns[pos] = null;
            }
            columns = null;



            if (columnLookup != null)
            {
                foreach (var column in columnLookup.Values)
                {
                    if (column != null)
                    {
                        column.shredColumn();
                    }
                }
                columnLookup.Clear();
                columnLookup = null;
            }

            // The clustered index is dropped too, leaving the table with no column structures at
            // all.
            clusteredIndex = null;
        }


        public CompileStatus getCompileStatus()
        {
            // If both flags are set, COMPILED wins over COMPILING.
            if (isCompiled)
                return CompileStatus.COMPILED;
            if (isCompiling)
                return CompileStatus.COMPILING;
            return CompileStatus.UNCOMPILED;
        }


        public void resortStringColumns()
        {
            // A cheap unlocked check skips uncompiled tables, and the check is repeated inside
            // both locks in case the state changed meanwhile. updateLock is always taken before
            // compileLock here.
            if (!isCompiled)
            {
                return;
            }
            lock (updateLock)
            {
                lock (compileLock)
                {
                    if (!isCompiled)
                    {
                        return;
                    }
                    if (InMemoryDatabase.parallelCompile)
                    {
                        // Each parallel iteration touches only its own column, so the columns
                        // resort independently under the locks held above.
                        Parallel.For(0, columnCount, ParallelHelper.getParallelOptions(), mm =>
                        {
                            int pos = mm;
                            columns[pos].resortStringColumns();
                        });
                    }
                    else
                    {
                        for (int mm = 0; mm < columnCount; mm++)
                            columns[mm].resortStringColumns();
                    }
                }
            }
        }

        /// <summary>
        /// static method used to create a new table by splitting an existing table by injection table rows
        /// when a duplicate is encountered.
        /// 
        /// The splitting column must be a string separated by a single character.
        /// 
        /// </summary>
        /// <param name="source">The source table we're going to be splitting, not altered here.</param>
        /// <param name="columnToSplit">The name of the source table column we are going to split</param>
        /// <param name="separator">The separator on which to split the column value.</param>
        /// <returns></returns>
        public static InMemoryTable splitTable(InMemoryTable source, string columnToSplit, char separator)
        {
            // Each source row is copied once for every piece of its split value. For example,
            // "a,b,c" split on ',' gives three result rows, and all other columns are repeated in
            // each one.
            InMemoryTable result = new InMemoryTable();

            InMemoryColumnBase columnToSplitSource = source.getColumn(columnToSplit);

            // A missing split column returns null rather than an empty table.
            if (columnToSplitSource == null)
                return null;

            int columnToSlitNo = source.getColumnIndex(columnToSplit);

            foreach (var column in source.getColumns())
            {
                // The result gets the same columns in the same order, so column positions line up
                // between source and result. addColumnDotNet throws for types outside its list,
                // such as System.Byte[].
                result.addColumnDotNet(column.getColumnName(), column.getDataType());
            }


            //  We use the array version for performance reasons - use direct addressing instead of
            //  additional method calls.

            var sourceTable = source.getColumns().ToArray();
            var resultTable = result.getColumns().ToArray();

            // Because the order matches, the source index of the split column also finds it in the
            // result.
            var resultColumnToSplit = result.getColumn(columnToSlitNo);

            // we have to go row by row and make copies of the non split  values.
            int count = source.rowCount;
            for (int pos = 0; pos < count; pos++)
            {

                // A null split value yields exactly one result row with a null in the split
                // column.
                if (columnToSplitSource.isRowNull(pos))
                {
                    resultColumnToSplit.addNull();
                    for (int columnNo = 0; columnNo < resultTable.Length; columnNo++)
                    {
                        if (columnNo == columnToSlitNo)
                            continue;
                        if (sourceTable[columnNo].isRowNull(pos))
                            resultTable[columnNo].addNull();
                        else
                            resultTable[columnNo].addObject(sourceTable[columnNo].getValueObj(pos), false);
                    }
                    continue;
                }


                // The cast assumes the split column holds strings. An empty string splits into one
                // empty piece and so still produces one row.
                var splitList = ((string)columnToSplitSource.getValueObj(pos)).Split(separator);

                foreach (var split in splitList)
                {
                    resultColumnToSplit.addObject(split, false);

                    for (int columnNo = 0; columnNo < resultTable.Length; columnNo++)
                    {
                        if (columnNo == columnToSlitNo)
                            continue;
                        if (sourceTable[columnNo].isRowNull(pos))
                            resultTable[columnNo].addNull();
                        else
                            resultTable[columnNo].addObject(sourceTable[columnNo].getValueObj(pos), false);
                    }
                }

            }


            // The result is compiled before return, so it can no longer take INSERTs afterwards.
            result.compileTable();
            return result;
        }

        /// <summary>
        ///  Creates a new column directly from an array of objects from another datasource.
        ///  for example - OleDbDataReader has a function for loading the next N objects into an object array.
        ///  
        ///  Currently creating tables this way is much faster than using adding via the addObject method.
        ///  I dont know if the .NET compiler can inline the calls or not. It might not for custom datatypes.
        ///  
        ///  The switch of datatype each loop isn't a good idea - this should be switched outside the loop.
        ///  but then you have to repeat the code in 8 different places. So it's a compromise.
        ///  
        /// </summary>
        /// <param name="columnName"></param>
        /// <param name="results"></param>
        /// <param name="datatype"></param>
        public void addColumnFromObjectArray(String columnName, object[] results, string datatype)
        {
            // constructColumn maps the name to a typed column, falling back to a string column,
            // and the branches below choose how each raw object is converted.
            InMemoryColumnBase column = constructColumn(datatype);
            column.setDataType(datatype);
            if (String.Compare(datatype, "System.String", StringComparison.OrdinalIgnoreCase) == 0)
            {
                for (int pos = 0; pos < results.Length; pos++)
                {
                    object value = results[pos];
                    if (value == null)
                        column.addNull();
                    else
                        column.addObject(value.ToString(), false);
                }
            }
            else if (String.Compare(datatype, "System.Double", StringComparison.OrdinalIgnoreCase) == 0)
            {
                for (int pos = 0; pos < results.Length; pos++)
                {
                    object value = results[pos];
                    if (value == null)
                        column.addNull();
                    else if (value is string)
                    {
                        // double.Parse and the other Parse calls below use the current culture and
                        // throw on bad text. Nothing here catches that, so the exception reaches
                        // the caller.
                        double newvalue = double.Parse((string)value);
                        column.addObject(newvalue, false);
                    }
                    else
                        column.addObjectDynamic(value, value == null);
                }

            }
            else if (String.Compare(datatype, "System.Int32", StringComparison.OrdinalIgnoreCase) == 0)
            {
                for (int pos = 0; pos < results.Length; pos++)
                {
                    object value = results[pos];
                    if (value == null)
                        column.addNull();
                    else if (value is string)
                    {
                        int newvalue = int.Parse((string)value);
                        column.addObject(newvalue, false);
                    }
                    else
                        column.addObjectDynamic(value, value == null);
                }

            }

            else if (String.Compare(datatype, "System.Int64", StringComparison.OrdinalIgnoreCase) == 0)
            {
                for (int pos = 0; pos < results.Length; pos++)
                {
                    object value = results[pos];
                    if (value == null)
                        column.addNull();
                    else if (value is string)
                    {
                        Int64 newvalue = Int64.Parse((string)value);
                        column.addObject(newvalue, false);
                    }
                    else
                        column.addObjectDynamic(value, value == null);
                }

            }
            else if (String.Compare(datatype, "System.Decimal", StringComparison.OrdinalIgnoreCase) == 0)
            {
                for (int pos = 0; pos < results.Length; pos++)
                {
                    object value = results[pos];
                    if (value == null)
                        column.addNull();
                    else if (value is string)
                    {
                        decimal newvalue = decimal.Parse((string)value);
                        column.addObject(newvalue, false);
                    }
                    else
                        column.addObjectDynamic(value, value == null);
                }
            }
            else if (String.Compare(datatype, "System.DateTime", StringComparison.OrdinalIgnoreCase) == 0)
            {
                for (int pos = 0; pos < results.Length; pos++)
                {
                    object value = results[pos];
                    if (value == null)
                        column.addNull();
                    else if (value is string)
                    {
                        // Date strings and DateTime values are both stored as OLE Automation
                        // doubles, matching the double column built for System.DateTime.
                        DateTime newvalue = DateTime.Parse((string)value);
                        column.addObject(newvalue.ToOADate(), false);
                    }
                    else if (value is DateTime)
                    {
                        DateTime newvalue = (DateTime)value;
                        column.addObject(newvalue.ToOADate(), false);
                    }
                    else
                        column.addObjectDynamic(value, value == null);

                }
            }
            else
            {
                // create a dynamic column, that will work out the datatypes during a compile() call.

                for (int pos = 0; pos < results.Length; pos++)
                    column.addObjectDynamic(results[pos], results[pos] == null);
            }
            // The column is named and compiled straight away and only then registered. Columns
            // built by addColumnDotNet are instead registered empty.
            column.setName(getTableName(), columnName);
            column.compile();
            addColumn(columnName, datatype, column, -1);
        }

        public static InMemoryColumnBase constructColumn(string datatype)
        {
            InMemoryColumnBase column = null;

            // The match is exact and case-sensitive. DateTime shares the double column type, and
            // System.Byte[] is accepted here although addColumnDotNet does not accept it.
            switch (datatype)
            {
                case "System.Boolean":
                    column = new InMemoryColumn<bool>();
                    break;
                case "System.Byte":
                    column = new InMemoryColumn<byte>();
                    break;
                case "System.Byte[]":
                    column = new InMemoryColumn<ByteArray>();
                    break;
                case "System.Int16":
                    column = new InMemoryColumn<Int16>();
                    break;
                case "System.Int32":
                    column = new InMemoryColumn<int>();
                    break;
                case "System.Int64":
                    column = new InMemoryColumn<Int64>();
                    break;
                case "System.Single":
                case "System.Float":
                    column = new InMemoryColumn<float>();
                    break;
                case "System.Double":
                case "System.DateTime":
                    column = new InMemoryColumn<double>();
                    break;
                case "System.Decimal":
                    column = new InMemoryColumn<decimal>();
                    break;
                case "System.Guid":
                    column = new InMemoryColumn<Guid>();
                    break;
                case "System.Float[]":
                    column = new InMemoryColumn<VectorFloat>();
                    break;
                default:
                    column = new InMemoryColumn<string>();
                    break;
            }

            return column;
        }

        public void makeSureTableIsLoaded(InMemoryDatabase db)
        {
            // Nothing happens unless the database has lazy readers. Every unloaded column is then
            // gathered and passed to loadColumns in a single batch.
            if (db.lazyReaders != null)
            {
                List<InMemoryColumnBase> missingColumns = new List<InMemoryColumnBase>();

                for (int pos = 0; pos < columnCount; pos++)
                {
                    if (columns[pos] != null && columns[pos].isLoaded() == false)
                    {
                        missingColumns.Add(columns[pos]);
                    }
                }
                if (missingColumns.Count > 0)
                {
                    db.loadColumns(missingColumns);
                }
            }
        }

        public void addDependentTempTable(string tableName)
        {
            // The bag is created lazily under the lock, so two first callers cannot each create a
            // bag and lose one of the adds. The same name can be added more than once.
            lock (dependentTableLock)
            {
                if (dependentTempTables == null)
                {
                    dependentTempTables = new ConcurrentBag<string>();
                }
                dependentTempTables.Add(tableName);
            }
        }

        public void addFreeVolatileColumn(string columnName)
        {
            // This uses the same lazy, locked creation as the dependent-table bag and shares
            // dependentTableLock with it.
            lock (dependentTableLock)
            {
                if (freeVolatileColumns == null)
                {
                    freeVolatileColumns = new ConcurrentBag<string>();
                }
                freeVolatileColumns.Add(columnName);
            }
        }

        public void dropDependantTempTables(InMemoryDatabase db)
        {
            // The bag is copied and cleared before any table is dropped, all under the lock. After
            // that, new registrations start a fresh bag instead of joining the one being dropped.
            if (dependentTempTables != null)
            {
                lock (dependentTableLock)
                {
                    var tablesToDrop = dependentTempTables.ToArray();
                    dependentTempTables = null;

                    foreach (var tableToDrop in tablesToDrop)
                    {
                        db.dropTable(tableToDrop, false);
                    }
                }
            }
        }



        public void unloadInactiveColumns(DateTime currentTime, int timeoutInMinutes)
        {
            // Each loaded column applies the time and timeout itself. Null slots are skipped.
            for (int pos = 0; pos < columnCount; pos++)
            {
                if (columns[pos] != null)
                {
                    columns[pos].unloadInactiveColumns(currentTime, timeoutInMinutes);
                }
            }
        }

        /// <summary>
        /// This marks a temp table as volatile or not. 
        /// 
        /// There's some complications in this method once a database is saved the volatility of 
        /// a table could change which would screw up references in procedures.
        /// </summary>
        /// <param name="volatileStatus"></param>
        public void setVolatile(bool volatileStatus)
        {
            // Only the flag is stored; nothing else in this code changes when volatility does.
            isVolatile = volatileStatus;
        }

        public List<ForeignKey> getOldForeignKeys(HashSet<String> updatedColumnNames)
        {
            // Columns whose names are in updatedColumnNames are skipped, as are combined, hidden
            // and unresolvable columns. Every remaining column appends its foreign keys to one
            // shared list.
            List<ForeignKey> oldForeignKeys = new List<ForeignKey>();
            foreach (string columnName in columnNames)
            {
                if (updatedColumnNames.Contains(columnName) == false)
                {
                    InMemoryColumnBase column = getColumnBasic(columnName);
                    if (column != null)
                    {
                        if (!column.isCombinedColumn() && !column.isHidden())
                        {
                            column.addOldForeignKeys(oldForeignKeys);
                        }
                    }
                }
            }

            return oldForeignKeys;
        }
    }
}
