namespace irdb
{
    /// <summary>
    /// Type of a table column (InMemoryTable.datatype_enum). The *_TO_* values are columns imported from a
    /// source type that is stored as another type. The value goes over the network as a byte (LIST_FIELDS):
    /// keep the order, add new values at the end.
    /// </summary>
    public enum DataTypes
    {
        /// <summary>
        /// UNKNOWN is value 0, so it is what default(DataTypes) and a zeroed byte mean.
        /// </summary>
        UNKNOWN,
        STRING,
        INT16,
        INT32,
        INT64,
        DOUBLE,
        DECIMAL,
        DATETIME,
        BOOLEAN,
        BYTE,
        BYTE_ARRAY,
        GUID,
        FLOAT,
        SINGLE,
        VECTOR_FLOAT,
        ROW_VERSION,
        COMPOUND,
        /// <summary>
        /// The imported-source types come after COMPOUND. Inserting one above a value would change
        /// the byte of every value after it.
        /// </summary>
        SBYTE_TO_INT16,
        UINT16_TO_INT32,
        UINT32_TO_INT64,
        UINT64_TO_DECIMAL,
        DECIMAL_TO_INT,
        DECIMAL_TO_LONG,
        DECIMAL_TO_DOUBLE,
        /// <summary>
        /// New values go after this one so earlier bytes keep their meaning. The byte limits the
        /// enum to 256 values.
        /// </summary>
        DECIMAL_TO_DECIMAL
    }

    public static class DataTypesExtensions
    {
        /// <summary>
        /// SQL name of the type as it is stored (information_schema Data_Type, database stats text).
        /// </summary>
        public static string ToString2(this DataTypes dataType)
        {
            // Several types map to one name, so the name cannot be mapped back to the enum. INT16
            // and SBYTE_TO_INT16 both give "smallint".
            switch (dataType)
            {
                case DataTypes.STRING:
                    return "String";    // InMemoryDatabase.getMaxChar selects the string columns with Data_type='String'
                case DataTypes.INT16:
                case DataTypes.SBYTE_TO_INT16:
                    return "smallint";
                case DataTypes.INT32:
                case DataTypes.UINT16_TO_INT32:
                case DataTypes.DECIMAL_TO_INT:
                    return "int";
                case DataTypes.INT64:
                case DataTypes.UINT32_TO_INT64:
                case DataTypes.DECIMAL_TO_LONG:
                    return "bigint";
                case DataTypes.ROW_VERSION:
                    return "rowversion";
                case DataTypes.DOUBLE:
                case DataTypes.DECIMAL_TO_DOUBLE:
                    return "double";
                case DataTypes.DECIMAL:
                case DataTypes.UINT64_TO_DECIMAL:
                case DataTypes.DECIMAL_TO_DECIMAL:
                    return "decimal";
                case DataTypes.DATETIME:
                    return "datetime";
                case DataTypes.BOOLEAN:
                    return "bit";
                case DataTypes.BYTE:
                    return "tinyint";
                case DataTypes.BYTE_ARRAY:
                    return "varbinary";
                case DataTypes.GUID:
                    return "uniqueidentifier";
                case DataTypes.FLOAT:
                    return "float";
                case DataTypes.SINGLE:
                    return "real";
                case DataTypes.VECTOR_FLOAT:
                    return "vector";
                case DataTypes.COMPOUND:
                    return "compound";
                // UNKNOWN and any value not listed here, such as a byte beyond the last value,
                // give "unknown".
                default:
                    return "unknown";
            }
        }
    }
}
