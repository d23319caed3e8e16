/*
 * Exposes an InMemoryTable as a forward-only ADO.NET DbDataReader. A single cursor, currentRow,
 * starts before the first row; Read advances it, and each typed getter reads that row from the
 * table. Dates are stored as OLE Automation doubles and converted to DateTime on the way out, and
 * nulls are reported through each column's isRowNull. Close drops the table reference, which
 * IsClosed, HasRows and Read all test.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace irdb.import
{
    public class IRDBDataReader : DbDataReader
    {
        /// <summary>
        /// Set to null by Close; that null is the reader's closed state.
        /// </summary>
        InMemoryTable resultTable;
        /// <summary>
        /// -1 means before the first row, so the first Read moves the cursor to row 0.
        /// </summary>
        int currentRow = -1;

        public IRDBDataReader(InMemoryTable p_resultTable)
        {
            resultTable = p_resultTable;
        }

        public override void Close()
        {
            resultTable = null;
        }

        public override int Depth
        {
            get { return 0; }
        }

        public override int FieldCount
        {
            get { return resultTable.getColumnCount(); }
        }

        public override bool GetBoolean(int ordinal)
        {
            // The typed getters unbox the stored object with a direct cast, so the stored type
            // must match exactly; for example, an Int32 value read through GetInt64 throws
            // InvalidCastException.
            return (bool)resultTable.getData(currentRow, ordinal);
        }

        public override byte GetByte(int ordinal)
        {
            return (byte)resultTable.getData(currentRow, ordinal);
        }

        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length)
        {
            throw new NotImplementedException();
        }

        public override char GetChar(int ordinal)
        {
            return (char)resultTable.getData(currentRow, ordinal);
        }

        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length)
        {
            throw new NotImplementedException();
        }

        public override string GetDataTypeName(int ordinal)
        {
            return resultTable.getColumn(ordinal).getDataType();
        }

        public override DateTime GetDateTime(int ordinal)
        {
            // The value is held as an OLE Automation date double: the whole part counts days and
            // the fraction is the time of day, so x.5 is noon.
            return DateTime.FromOADate ((double) resultTable.getData(currentRow, ordinal));
        }

        public override decimal GetDecimal(int ordinal)
        {
            return (decimal)resultTable.getData(currentRow, ordinal);
        }

        public override double GetDouble(int ordinal)
        {
            return (double)resultTable.getData(currentRow, ordinal);
        }

        public override Type GetFieldType(int ordinal)
        {
            // The column stores a type name such as System.String, which Type.GetType resolves to
            // typeof(string).
            return Type.GetType(resultTable.getColumn(ordinal).getDataType());
        }

        public override float GetFloat(int ordinal)
        {
            return (float)resultTable.getData(currentRow, ordinal);
        }

        public override Guid GetGuid(int ordinal)
        {
            object obj = resultTable.getData(currentRow, ordinal);
            // A Guid may be stored in its string form, which is parsed here; otherwise the stored
            // object is unboxed as a Guid.
            if (obj is string) return new Guid((string) obj);
            return (Guid)obj;
        }

        public override short GetInt16(int ordinal)
        {
            return (short)resultTable.getData(currentRow, ordinal);
        }

        public override int GetInt32(int ordinal)
        {
            return (int)resultTable.getData(currentRow, ordinal);
        }

        public override long GetInt64(int ordinal)
        {
            return (long)resultTable.getData(currentRow, ordinal);
        }

        public override string GetName(int ordinal)
        {
            return resultTable.getColumn(ordinal).getColumnName();
        }

        public override int GetOrdinal(string name)
        {
            int index = resultTable.getColumnIndex(name);
            // An unknown name gives -1 rather than an exception.
            if (index < 0) return -1;
            return index;
        }

        /// <summary>
        /// Builds one schema row per column under the standard schema-table column names. Most
        /// flags are fixed values; only the name, ordinal, size and type fields come from the
        /// column.
        /// </summary>
        public override DataTable GetSchemaTable()
        {
            // Create the DataTable structure as appropriate.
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


            DataRow schemaRow;
            for (int x = 0; x < resultTable.getColumnCount(); x++)
            {
                InMemoryColumnBase col = resultTable.getColumn(x);

                schemaRow = dataTable.NewRow();

                schemaRow["ColumnName"] = col.getColumnName();
                schemaRow["ColumnOrdinal"] = x;
                if (string.Compare(col.getDataType(), "System.String", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    int width = col.getColumnWidth();
                    // String columns report at least 128: a width of 40 gives 128 and a width of
                    // 300 gives 300. Every other type reports 128.
                    schemaRow["ColumnSize"] = width < 128 ? 128 : width;
                }
                else schemaRow["ColumnSize"] = 128;
                schemaRow["NumericPrecision"] = (short)128;
                schemaRow["NumericScale"] = (short)128;
                schemaRow["IsUnique"] = false;
                schemaRow["IsKey"] = false;
                schemaRow["DataType"] = Type.GetType(col.getDataType());
                schemaRow["AllowDBNull"] = true;
                schemaRow["ProviderType"] = col.getDataType();
                schemaRow["IsIdentity"] = false;
                schemaRow["IsAutoIncrement"] = false;
                schemaRow["IsRowVersion"] = false;
                schemaRow["IsLong"] = false;
                // Every column is reported as nullable and read-only, whatever the column holds.
                schemaRow["IsReadOnly"] = true;
                schemaRow["ProviderSpecificDataType"] = col.getDataType();
                schemaRow["DataTypeName"] = col.getDataType();
                schemaRow["IsColumnSet"] = false;

                // Add the new row to the schema table.
                dataTable.Rows.Add(schemaRow);

            }

            return dataTable;
        }

        public override string GetString(int ordinal)
        {
            return (string)resultTable.getData(currentRow, ordinal);
        }

        public override object GetValue(int ordinal)
        {
            var column = resultTable.getColumn(ordinal);
            // Null is checked first, so a null cell returns DBNull.Value before any type
            // conversion.
            if (column.isRowNull(currentRow))
                return DBNull.Value;
            // DateTime columns hold doubles, so only they are converted; every other type is
            // returned as stored.
            if (column.getDataType() == "System.DateTime")
            {
                return DateTime.FromOADate((double)resultTable.getData(currentRow, ordinal));
            }
            return resultTable.getData(currentRow, ordinal);
        }

        public override int GetValues(object[] values)
        {
            // Fills one slot per column from GetValue, so values must have at least FieldCount
            // slots; the count returned is the column count, not the array length.
            for (int x = 0; x < resultTable.getColumnCount(); x++)
            {
                values[x] = GetValue(x);
            }
            return resultTable.getColumnCount();
        }

        public override bool HasRows
        {
            get
            {
                if (resultTable == null)
                    return false;
                // True while a row remains after the cursor: with 3 rows it is true at -1, 0 and 1
                // and false at 2. An empty table gives -1 < -1, which is false.
                return (currentRow < resultTable.rowCount - 1);
            }
        }

        public override bool IsClosed
        {
            get
            {
                return (resultTable == null);
            }
        }

        public override bool IsDBNull(int ordinal)
        {
            return resultTable.getColumn(ordinal).isRowNull(currentRow);
        }

        public override bool NextResult()
        {
            // A reader covers one table, so there is never a further result set.
            return false;
        }

        public override bool Read()
        {
            if (resultTable == null) return false;

            // Stops at the last row: with rowCount 3 the cursor goes from -1 to 0, 1 and 2, and
            // the fourth call returns false without moving.
            if (currentRow >= (resultTable.rowCount - 1))
                return false;

            currentRow++;
            return true;
        }

        public override int RecordsAffected
        {
            // -1 is the ADO.NET value for a statement that changes no rows, such as a query.
            get { return -1; }
        }

        public override object this[string name]
        {
            get
            {
                var col = resultTable.getColumnBasic(name);
                // Unlike GetOrdinal, an unknown name here throws instead of returning -1.
                if (col == null) throw new Exception("Column " + name + " not found in resultset.");
                if (col.isRowNull(currentRow)) return DBNull.Value;
                // Reads the column object directly but applies the same null and date rules as
                // GetValue.
                if (col.getDataType() == "System.DateTime")
                    return DateTime.FromOADate((double)col.getValueObj(currentRow));
                return col.getValueObj(currentRow);
            }
        }

        public override object this[int ordinal]
        {
            get
            {
                return GetValue(ordinal);
            }
        }

        public override System.Collections.IEnumerator GetEnumerator()
        {
            // DbEnumerator walks the reader through Read, so enumerating consumes the same cursor.
            return new DbEnumerator(this);
        }
    }
}
