/*
 * Builds read-only system views that describe the in-memory database. The views cover tables,
 * columns, per-column and per-table usage, load and file state, the query log, routines, max char,
 * connections, indexes and foreign keys. ContainsField and GetFields answer schema questions about
 * these views by name alone, without building any data. Each Get method builds a fresh DataTable
 * from live database or server state and wraps it in an InMemoryTable. The field names in
 * ContainsField, the ordered lists in GetFields and the columns each Get method adds must be kept
 * in step by hand, since nothing here ties them together.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq.Expressions;
using System.Net.Sockets;
using System.Threading;

namespace irdb
{
    /// <summary>
    /// Stateless set of static helpers; every call reads current state, and nothing is cached
    /// between calls.
    /// </summary>
    public class InformationSchema
    {
        /// <summary>
        /// Reports whether a view has a given column, matching both names case-insensitively. For
        /// example, ("COLUMNS", "data_type") is true, and ("tables", "Column_Name") is false. Any
        /// table name without a branch here, including connections, falls through to false.
        /// </summary>
        public static bool ContainsField(string tableName, string fieldName)
        {
            // Kept in step with the columns GetTables creates.
            if (string.Compare(tableName, "tables", StringComparison.OrdinalIgnoreCase) == 0)
            {
                if (string.Compare(fieldName, "Table_Catalog", StringComparison.OrdinalIgnoreCase) == 0 ||
                    string.Compare(fieldName, "Table_Schema", StringComparison.OrdinalIgnoreCase) == 0 ||
                    string.Compare(fieldName, "Table_Name", StringComparison.OrdinalIgnoreCase) == 0 ||
                    string.Compare(fieldName, "Table_Type", StringComparison.OrdinalIgnoreCase) == 0 ||
                    string.Compare(fieldName, "Storage_Type", StringComparison.OrdinalIgnoreCase) == 0 ||
                    string.Compare(fieldName, "Table_Rows", StringComparison.OrdinalIgnoreCase) == 0
                    )
                    return true;
            }
            else if (string.Compare(tableName, "columns", StringComparison.OrdinalIgnoreCase) == 0)
            {
                if (string.Compare(fieldName, "Table_Catalog", StringComparison.OrdinalIgnoreCase) == 0 ||
                    string.Compare(fieldName, "Table_Schema", StringComparison.OrdinalIgnoreCase) == 0 ||
                    string.Compare(fieldName, "Table_Name", StringComparison.OrdinalIgnoreCase) == 0 ||
                    string.Compare(fieldName, "Column_Name", StringComparison.OrdinalIgnoreCase) == 0 ||
                    string.Compare(fieldName, "Ordinal_Position", StringComparison.OrdinalIgnoreCase) == 0 ||
                    string.Compare(fieldName, "Data_Type", StringComparison.OrdinalIgnoreCase) == 0
                )
                    return true;
            }
            else if (string.Compare(tableName, "updated", StringComparison.OrdinalIgnoreCase) == 0)
            {
                // Unlike the other views, these names are checked in lower case. This makes no
                // difference because every comparison ignores case.
                if (
                    string.Compare(fieldName, "last_loaded", StringComparison.OrdinalIgnoreCase) == 0 ||
                    string.Compare(fieldName, "loaded_file_created", StringComparison.OrdinalIgnoreCase) == 0 ||
                    string.Compare(fieldName, "loaded_file_size", StringComparison.OrdinalIgnoreCase) == 0 ||
                    string.Compare(fieldName, "estimated_memory_usage", StringComparison.OrdinalIgnoreCase) == 0 ||
                    string.Compare(fieldName, "current_file_size", StringComparison.OrdinalIgnoreCase) == 0 ||
                    string.Compare(fieldName, "current_file_created", StringComparison.OrdinalIgnoreCase) == 0
                )
                    return true;
            }
            else if (string.Compare(tableName, "column_usage", StringComparison.OrdinalIgnoreCase) == 0)
            {
                // Mirrors the twelve columns GetColumnUsage creates, in the same set though not
                // the same casing.
                if (string.Compare(fieldName, "Table_Catalog", StringComparison.OrdinalIgnoreCase) == 0 ||
                    string.Compare(fieldName, "Table_Schema", StringComparison.OrdinalIgnoreCase) == 0 ||
                    string.Compare(fieldName, "Table_Name", StringComparison.OrdinalIgnoreCase) == 0 ||
                    string.Compare(fieldName, "Column_Name", StringComparison.OrdinalIgnoreCase) == 0 ||
                    string.Compare(fieldName, "Ordinal_Position", StringComparison.OrdinalIgnoreCase) == 0 ||
                    string.Compare(fieldName, "Data_Type", StringComparison.OrdinalIgnoreCase) == 0 ||
                    string.Compare(fieldName, "Temp_Table", StringComparison.OrdinalIgnoreCase) == 0 ||
                    string.Compare(fieldName, "Hidden_Column", StringComparison.OrdinalIgnoreCase) == 0 ||
                    string.Compare(fieldName, "estimated_memory_usage", StringComparison.OrdinalIgnoreCase) == 0 ||
                    string.Compare(fieldName, "load_status", StringComparison.OrdinalIgnoreCase) == 0 ||
                    string.Compare(fieldName, "last_accessed", StringComparison.OrdinalIgnoreCase) == 0 ||
                    string.Compare(fieldName, "volatility", StringComparison.OrdinalIgnoreCase) == 0
                )
                    return true;
            }
            else if (string.Compare(tableName, "table_usage", StringComparison.OrdinalIgnoreCase) == 0)
            {
                if (string.Compare(fieldName, "Table_Catalog", StringComparison.OrdinalIgnoreCase) == 0 ||
                    string.Compare(fieldName, "Table_Schema", StringComparison.OrdinalIgnoreCase) == 0 ||
                    string.Compare(fieldName, "Table_Name", StringComparison.OrdinalIgnoreCase) == 0 ||
                    string.Compare(fieldName, "Temp_Table", StringComparison.OrdinalIgnoreCase) == 0 ||
                    string.Compare(fieldName, "estimated_memory_usage", StringComparison.OrdinalIgnoreCase) == 0 ||
                    string.Compare(fieldName, "created", StringComparison.OrdinalIgnoreCase) == 0 ||
                    string.Compare(fieldName, "last_active", StringComparison.OrdinalIgnoreCase) == 0 ||
                    string.Compare(fieldName, "VersionID", StringComparison.OrdinalIgnoreCase) == 0
                )
                    return true;
            }
            else if (string.Compare(tableName, "Query_Log", StringComparison.OrdinalIgnoreCase) == 0 ||
                     string.Compare(tableName, "Query_Log_Delta", StringComparison.OrdinalIgnoreCase) == 0)
            {
                // Both log views share one column set, since GetQueryLog builds the same columns
                // whether or not it drains the log.
                if (string.Compare(fieldName, "Sql", StringComparison.OrdinalIgnoreCase) == 0 ||
                    string.Compare(fieldName, "Start_Time", StringComparison.OrdinalIgnoreCase) == 0 ||
                    string.Compare(fieldName, "Exec_Time", StringComparison.OrdinalIgnoreCase) == 0 ||
                    string.Compare(fieldName, "Success", StringComparison.OrdinalIgnoreCase) == 0 ||
                    string.Compare(fieldName, "Error_Message", StringComparison.OrdinalIgnoreCase) == 0 ||
                    string.Compare(fieldName, "Used_Cache", StringComparison.OrdinalIgnoreCase) == 0
                )
                    return true;

            }
            else if (string.Compare(tableName, "routines", StringComparison.OrdinalIgnoreCase) == 0)
            {
                if (string.Compare(fieldName, "Specific_Catalog", StringComparison.OrdinalIgnoreCase) == 0 ||
                    string.Compare(fieldName, "Specific_Schema", StringComparison.OrdinalIgnoreCase) == 0 ||
                    string.Compare(fieldName, "Specific_Name", StringComparison.OrdinalIgnoreCase) == 0 ||
                    string.Compare(fieldName, "Routine_Catalog", StringComparison.OrdinalIgnoreCase) == 0 ||
                    string.Compare(fieldName, "Routine_Schema", StringComparison.OrdinalIgnoreCase) == 0 ||
                    string.Compare(fieldName, "Routine_Name", StringComparison.OrdinalIgnoreCase) == 0 ||
                    string.Compare(fieldName, "Routine_Type", StringComparison.OrdinalIgnoreCase) == 0 ||
                    string.Compare(fieldName, "Routine_Body", StringComparison.OrdinalIgnoreCase) == 0 ||
                    string.Compare(fieldName, "Routine_Definition", StringComparison.OrdinalIgnoreCase) == 0 ||
                    string.Compare(fieldName, "Data_Type", StringComparison.OrdinalIgnoreCase) == 0)
                    return true;
            }
            else if (string.Compare(tableName, "maxchar", StringComparison.OrdinalIgnoreCase) == 0)
            {
                // A single-column view whose only field has the same name as the view.
                if (string.Compare(fieldName, "maxchar", StringComparison.OrdinalIgnoreCase) == 0)
                    return true;
            }
            else if (string.Compare(tableName, "indexes", StringComparison.OrdinalIgnoreCase) == 0)
            {
                if (string.Compare(fieldName, "Parent_Table", StringComparison.OrdinalIgnoreCase) == 0 ||
                    string.Compare(fieldName, "Parent_Column", StringComparison.OrdinalIgnoreCase) == 0 ||
                    string.Compare(fieldName, "Parent_Table_Version", StringComparison.OrdinalIgnoreCase) == 0 ||
                    string.Compare(fieldName, "Child_Table", StringComparison.OrdinalIgnoreCase) == 0 ||
                    string.Compare(fieldName, "Child_Column", StringComparison.OrdinalIgnoreCase) == 0 ||
                    string.Compare(fieldName, "Child_Table_Version", StringComparison.OrdinalIgnoreCase) == 0 ||
                    string.Compare(fieldName, "Index_Type", StringComparison.OrdinalIgnoreCase) == 0 ||
                    string.Compare(fieldName, "Unmatched_Children", StringComparison.OrdinalIgnoreCase) == 0)
                    return true;
            }
            else if (string.Compare(tableName, "foreign_keys", StringComparison.OrdinalIgnoreCase) == 0)
            {
                if (string.Compare(fieldName, "Child_Table", StringComparison.OrdinalIgnoreCase) == 0 ||
                    string.Compare(fieldName, "Child_Column", StringComparison.OrdinalIgnoreCase) == 0 ||
                    string.Compare(fieldName, "Child_Table_Version", StringComparison.OrdinalIgnoreCase) == 0 ||
                    string.Compare(fieldName, "Parent_Table", StringComparison.OrdinalIgnoreCase) == 0 ||
                    string.Compare(fieldName, "Parent_Column", StringComparison.OrdinalIgnoreCase) == 0 ||
                    string.Compare(fieldName, "Parent_Table_Version", StringComparison.OrdinalIgnoreCase) == 0)
                    return true;
            }

            // Reached for unknown views and for unknown fields of known views alike, so callers
            // cannot tell the two cases apart.
            return false;
        }

        /// <summary>
        /// Returns the column names of a view, in the order the matching Get method adds them to
        /// its DataTable. For example, "tables" yields Table_Catalog through Table_Rows, six
        /// entries. The match on the view name ignores case.
        /// </summary>
        public static List<string> GetFields(string tableName)
        {
            // A new list is built on each call, so callers may change it freely.
            var ret = new List<String>();
            if (string.Compare(tableName, "tables", StringComparison.OrdinalIgnoreCase) == 0)
            {
                ret.Add("Table_Catalog");
                ret.Add("Table_Schema");
                ret.Add("Table_Name");
                ret.Add("Table_Type");
                ret.Add("Storage_Type");
                ret.Add("Table_Rows");
            }
            else if (string.Compare(tableName, "columns", StringComparison.OrdinalIgnoreCase) == 0)
            {
                ret.Add("Table_Catalog");
                ret.Add("Table_Schema");
                ret.Add("Table_Name");
                ret.Add("Column_Name");
                ret.Add("Ordinal_Position");
                ret.Add("Data_Type");
            }
            else if (string.Compare(tableName, "updated", StringComparison.OrdinalIgnoreCase) == 0)
            {
                ret.Add("last_loaded");
                ret.Add("loaded_file_created");
                ret.Add("loaded_file_size");
                ret.Add("estimated_memory_usage");
                ret.Add("current_file_size");
                ret.Add("current_file_created");
            }
            else if (string.Compare(tableName, "column_usage", StringComparison.OrdinalIgnoreCase) == 0)
            {
                ret.Add("Table_Catalog");
                ret.Add("Table_Schema");
                ret.Add("Table_Name");
                ret.Add("Column_Name");
                ret.Add("Ordinal_Position");
                ret.Add("Data_Type");
                ret.Add("Temp_Table");
                ret.Add("Hidden_Column");
                // Casing differs from the estimated_memory_usage column GetColumnUsage creates.
                // DataTable column lookup by name ignores case when there is no exact match, so
                // both still resolve.
                ret.Add("Estimated_Memory_Usage");
                ret.Add("Load_Status");
                ret.Add("Last_Accessed");
                ret.Add("Volatility");
            }
            else if (string.Compare(tableName, "table_usage", StringComparison.OrdinalIgnoreCase) == 0)
            {
                ret.Add("Table_Catalog");
                ret.Add("Table_Schema");
                ret.Add("Table_Name");
                ret.Add("Temp_Table");
                ret.Add("Estimated_Memory_Usage");
                ret.Add("Created");
                ret.Add("Last_Active");
                ret.Add("VersionID");
            }
            else if (string.Compare(tableName, "Query_Log", StringComparison.OrdinalIgnoreCase) == 0 ||
                     string.Compare(tableName, "Query_Log_Delta", StringComparison.OrdinalIgnoreCase) == 0)
            {
                // Returned for both Query_Log and Query_Log_Delta.
                ret.Add("Sql");
                ret.Add("Start_Time");
                ret.Add("Exec_Time");
                ret.Add("Success");
                ret.Add("Error_Message");
                ret.Add("Used_Cache");

            }
            else if (string.Compare(tableName, "routines", StringComparison.OrdinalIgnoreCase) == 0)
            {
                ret.Add("Specific_Catalog");
                ret.Add("Specific_Schema");
                ret.Add("Specific_Name");
                ret.Add("Routine_Catalog");
                ret.Add("Routine_Schema");
                ret.Add("Routine_Name");
                ret.Add("Routine_Type");
                ret.Add("Routine_Body");
                ret.Add("Routine_Definition");
                ret.Add("Data_Type");
            }
            else if (string.Compare(tableName, "maxchar", StringComparison.OrdinalIgnoreCase) == 0)
            {
                ret.Add("maxchar");
            }
            else if (string.Compare(tableName, "indexes", StringComparison.OrdinalIgnoreCase) == 0)
            {
                ret.Add("Parent_Table");
                ret.Add("Parent_Column");
                ret.Add("Parent_Table_Version");
                ret.Add("Child_Table");
                ret.Add("Child_Column");
                ret.Add("Child_Table_Version");
                ret.Add("Index_Type");
                ret.Add("Unmatched_Children");
            }
            else if (string.Compare(tableName, "foreign_keys", StringComparison.OrdinalIgnoreCase) == 0)
            {
                ret.Add("Child_Table");
                ret.Add("Child_Column");
                ret.Add("Child_Table_Version");
                ret.Add("Parent_Table");
                ret.Add("Parent_Column");
                ret.Add("Parent_Table_Version");
            }

            // An unknown view name yields an empty list rather than null, so callers iterate over
            // nothing.
            return ret;
        }

        /// <summary>
        /// Lists stored procedures and then functions as rows of a routines view. Catalog and
        /// schema are the fixed values irdb and dbo, and each row's specific name equals its
        /// routine name.
        /// </summary>
        public static InMemoryTable GetRoutines(InMemoryDatabase db)
        {
            DataTable t = new DataTable();
            t.Columns.Add("Specific_Catalog", typeof(string));
            t.Columns.Add("Specific_Schema", typeof(string));
            t.Columns.Add("Specific_Name", typeof(string));
            t.Columns.Add("Routine_Catalog", typeof(string));
            t.Columns.Add("Routine_Schema", typeof(string));
            t.Columns.Add("Routine_Name", typeof(string));
            t.Columns.Add("Routine_Type", typeof(string));
            t.Columns.Add("Routine_Body", typeof(string));
            t.Columns.Add("Routine_Definition", typeof(string));
            t.Columns.Add("Data_Type", typeof(string));

            // Procedures are added first, so they always come before functions in the result.
            foreach (var sp in db.getProcedures())
            {
                var row = t.NewRow();
                row["Specific_Catalog"] = "irdb";
                row["Specific_Schema"] = "dbo";
                row["Specific_Name"] = sp.procedureName;
                row["Routine_Catalog"] = "irdb";
                row["Routine_Schema"] = "dbo";
                row["Routine_Name"] = sp.procedureName;
                row["Routine_Type"] = "PROCEDURE";
                row["Routine_Body"] = "SQL";
                row["Routine_Definition"] = sp.procedureText;
                // Spelled Data_type, but DataRow lookup by name falls back to a case-insensitive
                // match and sets the Data_Type column. Procedures get no data type here, while
                // functions below are marked TABLE.
                row["Data_type"] = null;

                t.Rows.Add(row);
            }
            // Functions are listed with Routine_Type FUNCTION and their text as the definition.
            foreach (var sp in db.getFunctions())
            {
                var row = t.NewRow();
                row["Specific_Catalog"] = "irdb";
                row["Specific_Schema"] = "dbo";
                row["Specific_Name"] = sp.functionName;
                row["Routine_Catalog"] = "irdb";
                row["Routine_Schema"] = "dbo";
                row["Routine_Name"] = sp.functionName;
                row["Routine_Type"] = "FUNCTION";
                row["Routine_Body"] = "SQL";
                row["Routine_Definition"] = sp.functionText;
                row["Data_type"] = "TABLE";

                t.Rows.Add(row);
            }

            return new InMemoryTable("routines", t, true);
        }

        /// <summary>
        /// Emits one row per base table, followed by one row per view. Base tables report a storage
        /// state and a row count, and views report the fixed storage VIEW with a row count of -1.
        /// </summary>
        public static InMemoryTable GetTables(InMemoryDatabase db)
        {
            DataTable t = new DataTable();
            t.Columns.Add("Table_Catalog", typeof(string));
            t.Columns.Add("Table_Schema", typeof(string));
            t.Columns.Add("Table_Name", typeof(string));
            t.Columns.Add("Table_Type", typeof(string));
            t.Columns.Add("Storage_Type", typeof(string));
            t.Columns.Add("Table_Rows", typeof(Int64));
            // Names are converted with ToString before use, both as row values and as lookup keys.
            foreach (var tableName in db.getTableNames())
            {
                var row = t.NewRow();
                row["Table_Catalog"] = "irdb";
                row["Table_Schema"] = "dbo";
                row["Table_Name"] = tableName.ToString();
                row["Table_Type"] = "BASE TABLE";

                // The table may be missing when looked up, for example if it is dropped between
                // listing and lookup. The defaults below then stand.
                InMemoryTable table = db.getTable(tableName.ToString());
                String storageStatus = "UNKNOWN";
                // Default row count; a missing table is reported as UNKNOWN with 0 rows.
                Int64 rcount = 0;
                if (table != null)
                {
                    // Maps the compile status to a storage label: COMPILED gives COLUMNIZED,
                    // UNCOMPILED gives UNCOLUMNIZED, and COMPILING gives COMPILING. Any other
                    // value gives UNKNOWN.
                    var cstatus = table.getCompileStatus();
                    if (cstatus == CompileStatus.COMPILED)
                        storageStatus = "COLUMNIZED";
                    else if (cstatus == CompileStatus.UNCOMPILED)
                        storageStatus = "UNCOLUMNIZED";
                    else if (cstatus == CompileStatus.COMPILING)
                        storageStatus = "COMPILING";
                    else
                        storageStatus = "UNKNOWN";

                    // Read directly from the table at this moment, so it can differ from a later
                    // count.
                    rcount = table.rowCount;
                }
                row["Storage_Type"] = storageStatus;
                row["Table_Rows"] = rcount;

                t.Rows.Add(row);
            }

            // Views are not looked up as tables. The -1 row count distinguishes them from an empty
            // base table, which reports 0.
            foreach (var viewName in db.getViewNames())
            {
                var row = t.NewRow();
                row["Table_Catalog"] = "irdb";
                row["Table_Schema"] = "dbo";
                row["Table_Name"] = viewName.ToString();
                row["Table_Type"] = "VIEW";

                String storageStatus = "VIEW";
                row["Storage_Type"] = storageStatus;
                row["Table_Rows"] = -1;

                t.Rows.Add(row);
            }

            return new InMemoryTable("tables", t, true);

        }


        /// <summary>
        /// Lists every column of every base table and view, together with its data type. The column
        /// names and types come from db.getColumnNames, and the cancellation token is passed
        /// through to it.
        /// </summary>
        public static InMemoryTable GetColumns(InMemoryDatabase db, CancellationToken token)
        {
            DataTable t = new DataTable();
            t.Columns.Add("Table_Catalog", typeof(string));
            t.Columns.Add("Table_Schema", typeof(string));
            t.Columns.Add("Table_Name", typeof(string));
            t.Columns.Add("Column_Name", typeof(string));
            t.Columns.Add("Ordinal_Position", typeof(int));
            t.Columns.Add("Data_Type", typeof(string));

            // Tables and views are walked as one sequence, tables first as passed to Util.combine.
            foreach (var tableName in Util.combine(db.getTableNames(), db.getViewNames()))
            {
                List<DataTypes> dataType = new List<DataTypes>();
                List<int> charMaxLength = new List<int>();
                List<int> datetimePrecision = new List<int>();
                // getColumnNames returns the names and fills dataType as a parallel list. Index n
                // of dataType describes name n, which the loop below relies on.
                var colNames = db.getColumnNames(tableName, dataType, charMaxLength, datetimePrecision, token);
                // A null result skips the table or view entirely, adding no rows for it.
                if (colNames != null)
                {
                    int colCount = 0;
                    foreach (var colName in colNames)
                    {
                        var row = t.NewRow();
                        row["Table_Catalog"] = "irdb";
                        row["Table_Schema"] = "dbo";
                        row["Table_Name"] = tableName.ToString();
                        row["Column_Name"] = colName;
                        // Ordinal positions are 1-based. For columns a, b and c, the positions are
                        // 1, 2 and 3.
                        row["Ordinal_Position"] = (1 + colCount);
                        // colCount also indexes the parallel dataType list, so it must be
                        // incremented only after both uses.
                        row["Data_Type"] = Util.ToString2(dataType[colCount]);

                        t.Rows.Add(row);
                        colCount++;
                    }
                }
            }

            return new InMemoryTable("columns", t, true);
        }


        /// <summary>
        /// Reports memory, load, access and volatility details for each column of every table,
        /// temporary tables included. Column slots that return null are skipped.
        /// </summary>
        public static InMemoryTable GetColumnUsage(InMemoryDatabase db)
        {
            DataTable t = new DataTable();
            t.Columns.Add("Table_Catalog", typeof(string));
            t.Columns.Add("Table_Schema", typeof(string));
            t.Columns.Add("Table_Name", typeof(string));
            t.Columns.Add("Column_Name", typeof(string));
            t.Columns.Add("Ordinal_Position", typeof(int));
            t.Columns.Add("Data_Type", typeof(string));
            t.Columns.Add("Temp_Table", typeof(string));
            t.Columns.Add("Hidden_Column", typeof(string));
            t.Columns.Add("estimated_memory_usage", typeof(Int64));
            t.Columns.Add("Load_Status", typeof(bool));
            t.Columns.Add("Last_Accessed", typeof(DateTime));
            t.Columns.Add("Volatility", typeof(string));

            // Includes temporary tables, unlike GetTables and GetColumns.
            foreach (var tableName in db.getTableNamesIncTemp())
            {
                var table = db.getTable((string)tableName);
                // Names whose table cannot be found contribute no rows.
                if (table == null)
                    continue;
                // i walks physical column slots, while newColIndex counts only the columns
                // actually emitted.
                int colCount = table.getColumnCount();
                // Keeps Ordinal_Position contiguous when slots are skipped. If slot 0 is null and
                // slots 1 and 2 exist, they get positions 1 and 2.
                int newColIndex = 0;
                for (int i = 0; i < colCount; i++)
                {
                    var colIter = table.getColumn(i);
                    // Empty slots are skipped without advancing newColIndex.
                    if (colIter == null)
                        continue;
                    // The type is read by physical slot i, not by the emitted position, so it
                    // stays aligned with getColumn(i).
                    var colType = table.getDatatype_enum()[i];

                    var row = t.NewRow();
                    row["Table_Catalog"] = "irdb";
                    row["Table_Schema"] = "dbo";
                    row["Table_Name"] = table.getTableName();
                    row["Column_Name"] = colIter.getColumnName();
                    // Uses the 1-based count of emitted columns, which can be lower than i + 1.
                    row["Ordinal_Position"] = (1 + newColIndex);
                    row["Data_Type"] = Util.ToString2(colType);
                    row["Temp_Table"] = table.isTempTable ? "Yes" : "No";
                    row["Hidden_Column"] = colIter.isHidden() ? "Yes" : "No";
                    row["estimated_memory_usage"] = colIter.getEstimatedSize();
                    row["Load_Status"] = colIter.isLoaded();
                    row["Last_Accessed"] = colIter.getLastAccessedTime();
                    row["Volatility"] = colIter.getColumnVolatility();

                    t.Rows.Add(row);
                    newColIndex++;
                }
            }

            return new InMemoryTable("column_usage", t, true);
        }

        /// <summary>
        /// Emits one row per table, temporary tables included, with its size estimate, creation
        /// time, last activity time and version id.
        /// </summary>
        public static InMemoryTable GetTableUsage(InMemoryDatabase db)
        {
            DataTable t = new DataTable();
            t.Columns.Add("Table_Catalog", typeof(string));
            t.Columns.Add("Table_Schema", typeof(string));
            t.Columns.Add("Table_Name", typeof(string));
            t.Columns.Add("Temp_Table", typeof(string));
            t.Columns.Add("estimated_memory_usage", typeof(Int64));
            t.Columns.Add("Created", typeof(DateTime));
            t.Columns.Add("Last_Active", typeof(DateTime));
            t.Columns.Add("VersionID", typeof(Int64));


            // Names whose table lookup returns null are skipped, as in the other usage views.
            foreach (var tableName in db.getTableNamesIncTemp())
            {
                var table = db.getTable((string)tableName);
                if (table == null)
                    continue;
                var row = t.NewRow();
                row["Table_Catalog"] = "irdb";
                row["Table_Schema"] = "dbo";
                // The name comes from the table object itself, not from the enumerated name.
                row["Table_Name"] = table.getTableName();
                row["Temp_Table"] = table.isTempTable ? "Yes" : "No";
                row["estimated_memory_usage"] = table.getEstimatedSize();
                row["Created"] = table.created;
                row["Last_Active"] = table.lastActive;
                row["VersionID"] = table.versionID;

                t.Rows.Add(row);
            }

            return new InMemoryTable("table_usage", t, true);
        }

        /// <summary>
        /// Builds exactly one row about the loaded database file and the file currently named on
        /// disk.
        /// </summary>
        public static InMemoryTable GetUpdated(InMemoryDatabase db)
        {
            DataTable t = new DataTable();
            t.Columns.Add("last_loaded", typeof(DateTime));
            t.Columns.Add("loaded_file_created", typeof(DateTime));
            t.Columns.Add("loaded_file_size", typeof(Int64));
            t.Columns.Add("estimated_memory_usage", typeof(Int64));
            t.Columns.Add("current_file_size", typeof(Int64));
            t.Columns.Add("current_file_created", typeof(DateTime));

            var row = t.NewRow();
            row["last_loaded"] = db.last_loaded;
            row["loaded_file_created"] = db.file_created;
            row["loaded_file_size"] = db.openedFileSize;
            row["estimated_memory_usage"] = db.getEstimatedSize();
            // A missing or unreadable file makes FileInfo.Length or the constructor throw. The
            // exception is swallowed, so the current_file columns stay null and the row is still
            // added.
            try
            {
                if (db.currentName != null)
                {
                    // Runs only when a current file name exists. Otherwise both current_file
                    // columns are left null.
                    var file = new System.IO.FileInfo(db.currentName);

                    // Length and the last write time in UTC are read from the file as it is now.
                    // They may differ from the loaded_file values, which describe the file at load
                    // time.
                    row["current_file_size"] = file.Length;
                    row["current_file_created"] = file.LastWriteTimeUtc;
                }
            }
            catch (Exception)
            {
                // ignore
            }
            // Added after the try, so the row is returned even when the file could not be read.
            t.Rows.Add(row);

            return new InMemoryTable("tables", t, true);
        }

        /// <summary>
        /// Returns the query log as rows. With deleteLogEntries set, it drains the shared log, so
        /// each entry is returned by only one delta call. Without it, it copies the log and leaves
        /// it unchanged.
        /// </summary>
        public static InMemoryTable GetQueryLog(InMemoryDatabase db, bool deleteLogEntries)
        {
            DataTable t = new DataTable();
            t.Columns.Add("Sql", typeof(string));
            t.Columns.Add("Start_Time", typeof(DateTime));
            t.Columns.Add("Exec_Time", typeof(double));
            t.Columns.Add("Success", typeof(bool));
            t.Columns.Add("Error_Message", typeof(string));
            t.Columns.Add("Used_Cache", typeof(bool));

            // With no log present, the result has the log columns but no rows.
            if (db.queryLog != null)
            {
                var stack = db.queryLog;

                // Draining removes entries as they are read. Entries added by other threads during
                // the loop can be picked up in the same call.
                if (deleteLogEntries)
                {
                    // Loops until TryDequeue reports the queue empty.
                    while (stack.TryDequeue(out QueryStatsEntry entry))
                    {
                        var row = t.NewRow();
                        row["Sql"] = entry.sql;
                        // Start times are held as OLE Automation date doubles and converted to
                        // DateTime here.
                        row["Start_Time"] = DateTime.FromOADate(entry.queryStartTime);
                        row["Exec_Time"] = entry.queryExecTime;
                        row["Success"] = entry.success;
                        row["Error_Message"] = entry.error;
                        row["Used_Cache"] = entry.usedCache;
                        t.Rows.Add(row);
                    }
                }
                else
                {
                    // ToArray takes a point-in-time copy, so concurrent additions do not affect
                    // this loop and nothing is removed.
                    var snapshot = stack.ToArray();

                    foreach (var entry in snapshot)
                    {
                        var row = t.NewRow();
                        row["Sql"] = entry.sql;
                        row["Start_Time"] = DateTime.FromOADate(entry.queryStartTime);
                        row["Exec_Time"] = entry.queryExecTime;
                        row["Success"] = entry.success;
                        row["Error_Message"] = entry.error;
                        row["Used_Cache"] = entry.usedCache;
                        t.Rows.Add(row);
                    }
                }
            }

            // The name tells the two modes apart. The result is marked non-cachable because the
            // log changes between calls, and a delta read also empties it.
            return new InMemoryTable(deleteLogEntries ? "query_log_delta" : "query_log", t, true)
            { cachable = false };
        }

        /// <summary>
        /// Wraps the single integer from db.getMaxChar in a one-row, one-column view. The
        /// cancellation token is passed through to db.getMaxChar.
        /// </summary>
        public static InMemoryTable GetMaxChar(InMemoryDatabase db, CancellationToken token)
        {
            DataTable t = new DataTable();
            t.Columns.Add("maxchar", typeof(int));

            int val = db.getMaxChar(token);
            var row = t.NewRow();
            row["maxchar"] = val;

            t.Rows.Add(row);
            return new InMemoryTable("maxchar", t, true);
        }


        /// <summary>
        /// Emits one row per server connection with its identity, timing, last command details and
        /// socket state. It reads from the shared connection dictionary rather than from a
        /// database.
        /// </summary>
        public static InMemoryTable GetConnections(ConcurrentDictionary<long, irdb.server.ServerConnection> connections)
        {
            DataTable t = new DataTable();
            t.Columns.Add("Connection_ID", typeof(Int64));
            t.Columns.Add("Initial_Connection_Time", typeof(DateTime));
            t.Columns.Add("Last_Operation", typeof(string));
            t.Columns.Add("Username", typeof(string));
            t.Columns.Add("Database", typeof(string));
            t.Columns.Add("Last_SQL", typeof(string));
            t.Columns.Add("Last_Command_Start", typeof(DateTime));
            t.Columns.Add("Last_Command_End", typeof(DateTime));
            t.Columns.Add("Last_Statement", typeof(string));
            t.Columns.Add("Last_Cursor", typeof(string));
            t.Columns.Add("Last_Params", typeof(string));
            t.Columns.Add("Last_Tag", typeof(string));
            t.Columns.Add("Socket_Status", typeof(string));
            t.Columns.Add("Waiting_For_Cmd", typeof(bool));
            t.Columns.Add("Last_Database_Identifier", typeof(Int64));

            // Reads the Values of the concurrent dictionary. Connections opened or closed during
            // the call may or may not appear.
            foreach (var con in connections.Values)
            {
                var row = t.NewRow();
                row["Connection_ID"] = con.connectionID;
                row["Initial_Connection_Time"] = con.initialConnectionTime;
                row["Last_Command_Start"] = con.commandStart;
                row["Last_Command_End"] = con.commandEnd;
                row["Last_Operation"] = con.lastProtocol.ToString();
                row["Waiting_For_Cmd"] = con.isBlocked;
                row["Username"] = con.username;
                row["Database"] = con.lastDatabase;
                row["Last_SQL"] = con.lastSQL;
                row["Last_Statement"] = con.lastStatement;
                row["Last_Cursor"] = con.lastCursor;
                // A null parameter set is shown as an empty string rather than left null.
                row["Last_Params"] = (con.lastParams == null) ? "" : con.lastParams.ToString();
                row["Last_Tag"] = con.lastTag;
                // For example, an open socket gives "Connected=True". A null socket gives an empty
                // string.
                row["Socket_Status"] = (con.socket == null) ? "" : "Connected=" + con.socket.Connected;
                row["Last_Database_Identifier"] = con.lastDatabaseIdentifier;
                t.Rows.Add(row);
            }

            return new InMemoryTable("connections", t, true);
        }

        /// <summary>
        /// Emits one row for each index held by each column of every table, temporary tables
        /// included. The table owning the column is the parent, and the index names the child.
        /// </summary>
        public static InMemoryTable GetIndexes(InMemoryDatabase db)
        {
            DataTable t = new DataTable();

            t.Columns.Add("Parent_Table", typeof(string));
            t.Columns.Add("Parent_Column", typeof(string));
            t.Columns.Add("Parent_Table_Version", typeof(Int64));
            t.Columns.Add("Child_Table", typeof(string));
            t.Columns.Add("Child_Column", typeof(string));
            t.Columns.Add("Child_Table_Version", typeof(Int64));
            t.Columns.Add("Index_Type", typeof(string));
            t.Columns.Add("Unmatched_Children", typeof(bool));

            // Tables that cannot be found, and null column slots, add no rows.
            foreach (var tableName in db.getTableNamesIncTemp())
            {
                var table = db.getTable((string)tableName);
                if (table == null)
                    continue;
                int colCount = table.getColumnCount();
                for (int i = 0; i < colCount; i++)
                {
                    var colIter = table.getColumn(i);
                    if (colIter == null)
                        continue;
                    var indexes = colIter.getIndexes();
                    // A column with several indexes yields several rows, and a column with none
                    // yields no rows.
                    foreach (var index in indexes)
                    {
                        var row = t.NewRow();
                        // Parent table, column and version come from the table being walked. Child
                        // details come from the index entry.
                        row["Parent_Table"] = table.getTableName();
                        row["Parent_Column"] = colIter.getColumnName();
                        row["Parent_Table_Version"] = table.versionID;
                        row["Child_Table"] = index.childTableName;
                        row["Child_Column"] = index.childColumnName;
                        row["Child_Table_Version"] = index.childTableVersionID;
                        row["Index_Type"] = index.indexType.ToString();
                        row["Unmatched_Children"] = index.containsUnmatchedChildren;
                        t.Rows.Add(row);
                    }
                }
            }

            return new InMemoryTable("indexes", t, true);
        }


        /// <summary>
        /// Emits one row for each foreign key held by each column of every table, temporary tables
        /// included. The column owning the key is the child, and the key names the parent it refers
        /// to.
        /// </summary>
        public static InMemoryTable GetForeignKeys(InMemoryDatabase db)
        {
            DataTable t = new DataTable();

            t.Columns.Add("Child_Table", typeof(string));
            t.Columns.Add("Child_Column", typeof(string));
            t.Columns.Add("Child_Table_Version", typeof(Int64));
            t.Columns.Add("Parent_Table", typeof(string));
            t.Columns.Add("Parent_Column", typeof(string));
            t.Columns.Add("Parent_Table_Version", typeof(Int64));

            foreach (var tableName in db.getTableNamesIncTemp())
            {
                var table = db.getTable((string)tableName);
                if (table == null)
                    continue;
                int colCount = table.getColumnCount();
                for (int i = 0; i < colCount; i++)
                {
                    var colIter = table.getColumn(i);
                    if (colIter == null)
                        continue;
                    var foreignKeys = colIter.getForeignKeys();
                    // A column may hold several foreign keys, and each one yields its own row.
                    foreach (var fkey in foreignKeys)
                    {
                        var row = t.NewRow();
                        // Parent details come from the key entry. Child details come from the
                        // table and column being walked, which is the reverse of GetIndexes.
                        row["Parent_Table"] = fkey.tableName;
                        row["Parent_Column"] = fkey.columnName;
                        row["Parent_Table_Version"] = fkey.versionID;
                        row["Child_Table"] = table.getTableName();
                        row["Child_Column"] = colIter.getColumnName();
                        row["Child_Table_Version"] = table.versionID;
                        t.Rows.Add(row);
                    }
                }
            }

            // Columns appear in the order added above, child columns first, matching GetFields.
            return new InMemoryTable("foreign_keys", t, true);
        }
    }
}
