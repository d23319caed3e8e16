namespace irdb
{
    /// <summary>
    /// One column requested by a parquet SELECT (GenerateIRDBTable): its name and position in the select list,
    /// whether and where it was found in the parquet schema, and the column built for it.
    /// </summary>
    public class SelectColumnEntry
    {
        public string columnName;
        public int selectPosition;
        public bool foundColumn = false;
        public int schemaEntry = -1;
        public InMemoryColumnBase outputColumn = null;

        public SelectColumnEntry(string columnName, int selectPosition)
        {
            this.columnName = columnName;
            this.selectPosition = selectPosition;
        }
    }
}
