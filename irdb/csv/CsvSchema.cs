/*
 * Defines a schema-metadata accessor for the CSV provider that always returns null.
 */
using System.Data;
using System.Data.Common;



namespace irdb.csv
{
    class CsvSchema
    {
        public static DataTable GetMetadata()
        {
            return null;

        }
    }
}
