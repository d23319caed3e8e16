// Stand-in for the ADODB COM interop assembly (Microsoft ActiveX Data Objects), which is Windows-only and
// not on NuGet. It holds only what InMemoryTable.ConvertToRecordset/TranslateType and irdbcom use: a
// disconnected, client-side Recordset whose Fields are defined with Fields.Append before Open, and whose
// rows are added with AddNew and filled through Fields[i].Value (the current row); and the reading side a
// caller of irdbcom uses: Fields.Count, Fields[i].Name/Value, RecordCount, MoveFirst, MoveNext, EOF.
// Enum values are ADO's.
using System;
using System.Collections.Generic;

namespace ADODB
{
    public enum DataTypeEnum
    {
        adSmallInt = 2,
        adInteger = 3,
        adSingle = 4,
        adDouble = 5,
        adCurrency = 6,
        adDate = 7,
        adBoolean = 11,
        adDecimal = 14,
        adTinyInt = 16,
        adUnsignedTinyInt = 17,
        adUnsignedSmallInt = 18,
        adUnsignedInt = 19,
        adBigInt = 20,
        adUnsignedBigInt = 21,
        adGUID = 72,
        adBinary = 128,
        adChar = 129,
        adVarChar = 200,
        adVarWChar = 202
    }

    [Flags]
    public enum FieldAttributeEnum
    {
        adFldUnspecified = -1,
        adFldIsNullable = 0x20,
        adFldMayBeNull = 0x40
    }

    public enum CursorLocationEnum
    {
        adUseClient = 3
    }

    public enum CursorTypeEnum
    {
        adOpenStatic = 3
    }

    public enum LockTypeEnum
    {
        adLockOptimistic = 3
    }

    /// <summary>ADO connection; only named as a parameter type (irdbcom.test5).</summary>
    public class Connection
    {
    }

    public class Field
    {
        private readonly Recordset recordset;
        private readonly int index;
        private readonly string name;
        private readonly DataTypeEnum type;

        internal Field(Recordset recordset, int index, string name, DataTypeEnum type)
        {
            this.recordset = recordset;
            this.index = index;
            this.name = name;
            this.type = type;
        }

        public string Name
        {
            get { return name; }
        }

        public DataTypeEnum Type
        {
            get { return type; }
        }

        public byte Precision { get; set; }

        public byte NumericScale { get; set; }

        /// <summary>The value of this field in the current row (the one AddNew added last, or the one moved to).</summary>
        public object Value
        {
            get { return recordset.currentRow()[index]; }
            set { recordset.currentRow()[index] = value ?? DBNull.Value; }
        }
    }

    public class Fields
    {
        private readonly Recordset recordset;
        private readonly List<Field> fields = new List<Field>();

        internal Fields(Recordset recordset)
        {
            this.recordset = recordset;
        }

        public int Count
        {
            get { return fields.Count; }
        }

        public Field this[int index]
        {
            get { return fields[index]; }
        }

        public void Append(string Name, DataTypeEnum Type, int DefinedSize, FieldAttributeEnum Attrib, object FieldValue)
        {
            if (recordset.isOpen)
            {
                throw new InvalidOperationException("Fields cannot be appended to an open Recordset.");
            }
            if (fields.Exists(f => f.Name == Name))
            {
                throw new ArgumentException("The Recordset already has a field named " + Name + ".");
            }
            fields.Add(new Field(recordset, fields.Count, Name, Type));
        }
    }

    public class Recordset
    {
        private readonly Fields fields;
        private readonly List<object[]> rows = new List<object[]>();
        private int current = -1;
        internal bool isOpen;

        public Recordset()
        {
            fields = new Fields(this);
        }

        public CursorLocationEnum CursorLocation { get; set; }

        public Fields Fields
        {
            get { return fields; }
        }

        /// <summary>Opens the recordset on its appended fields (no source: a fabricated recordset).</summary>
        public void Open(object Source, object ActiveConnection, CursorTypeEnum CursorType, LockTypeEnum LockType, int Options)
        {
            if (isOpen)
            {
                throw new InvalidOperationException("The Recordset is already open.");
            }
            if (fields.Count == 0)
            {
                throw new InvalidOperationException("A Recordset without a source needs its fields appended before Open.");
            }
            isOpen = true;
        }

        /// <summary>Adds an empty row (all fields DBNull) and makes it the current row.</summary>
        public void AddNew(object FieldList, object Values)
        {
            if (!isOpen)
            {
                throw new InvalidOperationException("The Recordset is not open.");
            }
            object[] row = new object[fields.Count];
            for (int i = 0; i < row.Length; i++)
            {
                row[i] = DBNull.Value;
            }
            rows.Add(row);
            current = rows.Count - 1;
        }

        public int RecordCount
        {
            get { return rows.Count; }
        }

        /// <summary>True when the current position is past the last row (or the Recordset has no rows).</summary>
        public bool EOF
        {
            get { return current < 0 || current >= rows.Count; }
        }

        public void MoveFirst()
        {
            current = 0;
        }

        public void MoveNext()
        {
            if (EOF)
            {
                throw new InvalidOperationException("The Recordset has no current row.");
            }
            current++;
        }

        internal object[] currentRow()
        {
            if (EOF)
            {
                throw new InvalidOperationException("The Recordset has no current row.");
            }
            return rows[current];
        }
    }
}
