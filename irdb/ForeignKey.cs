/*
 * Records a versioned table column that refers to a base column at a given version.
 */
namespace irdb
{
    public class ForeignKey
    {
        public string tableName;
        public string columnName;
        public string baseColumnName;
        public long versionID = -1;
        public long baseVersionID = -1;
        public ForeignKey(string tableName, string columnName, long versionID, string baseColumnName, long baseVersionID)
        {
            this.tableName = tableName;
            this.columnName = columnName;
            this.versionID = versionID;
            this.baseColumnName = baseColumnName;
            this.baseVersionID = baseVersionID;
        }

        public override string ToString()
        {
            // Joins the parts with double underscores, so table "a", column "b" and version 3 give
            // "a__b__3"; the base column and version are left out.
            return tableName + "__" + columnName + "__" + versionID.ToString();
        }
    }
}
