/*
 * Stores the definition of a table whose rows live in an external database and reads those rows
 * again each time a query uses it. The constructor only records the source. loadSchema must
 * succeed before queries compile against schemaTable. execute reads the used columns, then filters
 * them by running the query's where clause as a one-table query over an in-memory copy. generateIT
 * and populateDynamicTables save and restore the definitions through a five-column string table,
 * matched by column name, and restoring reconnects to each source.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Threading;
using irdb.import;

namespace irdb
{
    /// <summary>
    /// A table whose rows are not held in memory but read from an external database each time a query uses it
    /// (QueryTableType.DYNAMIC_TABLE, enabled by InMemoryDBHost.EnableDynamicTables; created by the import
    /// command CREATE DYNAMIC TABLE). It keeps the data source (type, connection string, provider class), the
    /// source SELECT and a row-less schemaTable that queries are compiled against. execute() reads the columns
    /// a query uses and applies the query's conditions on the table (rewritten over "result001").
    /// The definitions are saved with the database as the system table dynamicTableSaveName.
    /// </summary>
    public class DynamicTable
    {
        /// <summary>
        /// Name of the saved system table; addStringColumn also stamps it on each of that table's
        /// columns.
        /// </summary>
        public static string dynamicTableSaveName = "__irdb_dynamic_tables";

        public string tableName;
        public DatasourceType datasourceType;
        public string connectionString;
        public string className;
        public string sourceSql;
        /// <summary>
        /// Stays null until loadSchema succeeds; a failed reload leaves the previous schema in
        /// place.
        /// </summary>
        public InMemoryTable schemaTable;

        public DynamicTable(string tableName, DatasourceType datasourceType, string connectionString, string className, string sourceSql)
        {
            this.tableName = tableName;
            this.datasourceType = datasourceType;
            this.connectionString = connectionString;
            this.className = className;
            this.sourceSql = sourceSql;
        }

        // runs sql against the data source and returns the rows as a table named tableName
        private InMemoryTable readFromSource(string sql, out string errors, CancellationToken token)
        {
            errors = "";
            bool success;
            string output;
            // When this fails, output holds the reason and the method returns before the try
            // block, so Close is not reached.
            UniConnection connection = new UniConnection(datasourceType, connectionString, className, tableName, false, out success, out output, token);
            if (!success)
            {
                errors = "Could not connect to the source of dynamic table " + tableName + ": " + output;
                return null;
            }
            try
            {
                // Only a database source can take a SQL command, so other source kinds are
                // rejected before a DbConnection is requested.
                if (!connection.isDBConn())
                {
                    errors = "Dynamic table " + tableName + " needs a database connection as its source.";
                    return null;
                }
                DbConnection dbConnection = connection.getConnInstance(out success, out output, token);
                if (!success || dbConnection == null)
                {
                    errors = "Could not open a connection for dynamic table " + tableName + ": " + output;
                    return null;
                }
                // The inner finally hands the DbConnection back even when the command or the table
                // build throws; the outer finally then closes the UniConnection, so the two run in
                // that order.
                try
                {
                    using (DbCommand command = dbConnection.CreateCommand())
                    {
                        command.CommandText = sql;
                        using (DbDataReader reader = command.ExecuteReader())
                        {
                            // The table is built while the reader is still open; both using blocks
                            // dispose the reader and the command as the return leaves them.
                            return new InMemoryTable(tableName, reader, true, token);
                        }
                    }
                }
                finally
                {
                    connection.returnConn(dbConnection);
                }
            }
            catch (Exception e)
            {
                // Any exception from the command or the table build becomes an error message and a
                // null result instead of propagating to the caller.
                errors = "Error reading dynamic table " + tableName + ": " + e.Message;
                return null;
            }
            finally
            {
                connection.Close();
            }
        }

        /// <summary>Reads the columns of the source query (no rows) into schemaTable.</summary>
        public bool loadSchema(out string errors, CancellationToken token)
        {
            // Wrapping sourceSql as the derived table dyn_schema lets any SELECT be used, and
            // WHERE 1=0 makes the source return its column layout with no rows.
            InMemoryTable schema = readFromSource("SELECT * FROM (" + sourceSql + ") dyn_schema WHERE 1=0", out errors, token);
            if (schema == null || errors.Length > 0)
            {
                return false;
            }
            schema.setTableName(tableName);
            // schemaTable is replaced only after a successful read.
            schemaTable = schema;
            return true;
        }

        /// <summary>
        /// The rows of the dynamic table for query q: only the fields it uses are read, then its conditions on
        /// this table (where, written over the alias result001, see QueryTable.getDynamicTableWhere) are applied.
        /// </summary>
        public InMemoryTable execute(InMemoryDatabase db, object context, out string errors, WhereExpression where, InMemoryQuery q, List<QueryField> fields)
        {
            errors = "";
            // The cancellation token comes from a program context when one is passed; otherwise
            // reading cannot be cancelled.
            CancellationToken token = context is InMemoryProgramContext programContext ? programContext.token : CancellationToken.None;

            string columnList = "*";
            if (fields != null && fields.Count > 0)
            {
                // Field names are deduplicated case-insensitively and the first spelling is kept,
                // so fields a, A, b give "a,b". Null names are skipped, and if none remain the
                // list stays "*".
                HashSet<string> seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                List<string> names = new List<string>();
                foreach (QueryField field in fields)
                {
                    if (field.field != null && seen.Add(field.field))
                    {
                        names.Add(field.field);
                    }
                }
                if (names.Count > 0)
                {
                    columnList = string.Join(",", names);
                }
            }
            // For example, fields a and b produce SELECT a,b FROM (sourceSql) dyn_source.
            InMemoryTable rows = readFromSource("SELECT " + columnList + " FROM (" + sourceSql + ") dyn_source", out errors, token);
            if (rows == null || errors.Length > 0)
            {
                return null;
            }
            if (where == null)
            {
                // Without conditions the rows are returned as read, under the table's own name.
                rows.setTableName(tableName);
                return rows;
            }

            // The where clause is written over the alias result001, so the rows are renamed to
            // match and placed in a private database that holds only this table.
            rows.setTableName("result001");
            InMemoryDatabase filterDB = new InMemoryDatabase();
            filterDB.add("result001", rows);
            InMemoryQuery filter = new InMemoryQuery();
            QueryTable table = new QueryTable();
            table.setTableName("result001");
            table.setAliasName("result001");
            filter.addTable(table);
            SelectColumn selectAll = new SelectColumn();
            Expression all = new Expression();
            all.setSelectAll();
            selectAll.setSimpleExpression(all);
            filter.addColumn(selectAll);
            // The filter query gets its own copy of the caller's where clause.
            filter.setWhere(WhereExpression.Clone(where));
            string debugText;
            // Subqueries in the condition are compiled against filterDB before the filter runs,
            // and any error stops the read.
            errors = filter.compileSubqueries(filterDB, out debugText, token);
            if (errors.Length > 0)
            {
                return null;
            }
            InMemoryTable result = filterDB.execute(filter, out errors, out debugText, filter.ToString(), true, token);
            if (result == null || errors.Length > 0)
            {
                return null;
            }
            // The filtered result is renamed back so callers see the dynamic table's name.
            result.setTableName(tableName);
            return result;
        }

        /// <summary>
        /// Adds an empty string column at the end of table, under name, and returns it for filling.
        /// </summary>
        private static InMemoryColumn<string> addStringColumn(InMemoryTable table, string name)
        {
            InMemoryColumn<string> column = new InMemoryColumn<string>();
            column.setDataType("System.String");
            column.setTableName(dynamicTableSaveName);
            column.setName(name);
            table.addColumn(name, "System.String", column, table.getColumnCount());
            return column;
        }

        /// <summary>The system table holding the definitions of the dynamic tables of db (saved with the database).</summary>
        public static InMemoryTable generateIT(InMemoryDatabase db)
        {
            InMemoryTable savedTable = new InMemoryTable();
            InMemoryColumn<string> names = addStringColumn(savedTable, "table_name");
            InMemoryColumn<string> types = addStringColumn(savedTable, "datasource_type");
            InMemoryColumn<string> connections = addStringColumn(savedTable, "connection_string");
            InMemoryColumn<string> classes = addStringColumn(savedTable, "class_name");
            InMemoryColumn<string> sqls = addStringColumn(savedTable, "source_sql");

            // Each dynamic table adds one value to every column, so row i of all five columns
            // describes the same table.
            foreach (KeyValuePair<string, DynamicTable> entry in db.dynamicTables)
            {
                DynamicTable dynamicTable = entry.Value;
                // The second argument marks a null value. Names and enum text are never null here,
                // while the other three fields may be.
                names.Add(entry.Key, false);
                types.Add(dynamicTable.datasourceType.ToString(), false);
                connections.Add(dynamicTable.connectionString, dynamicTable.connectionString == null);
                classes.Add(dynamicTable.className, dynamicTable.className == null);
                sqls.Add(dynamicTable.sourceSql, dynamicTable.sourceSql == null);
            }

            savedTable.compileTable();
            // All columns have the same length, so the row count is taken from the names column.
            savedTable.rowCount = names.getRowCount();
            savedTable.setTableName(dynamicTableSaveName);
            return savedTable;
        }

        /// <summary>Re-creates the dynamic tables of db from the system table read with the database.</summary>
        public static void populateDynamicTables(InMemoryDatabase db, InMemoryTable savedTable)
        {
            InMemoryColumn<string> names = (InMemoryColumn<string>)savedTable.getColumn("table_name");
            InMemoryColumn<string> types = (InMemoryColumn<string>)savedTable.getColumn("datasource_type");
            InMemoryColumn<string> connections = (InMemoryColumn<string>)savedTable.getColumn("connection_string");
            InMemoryColumn<string> classes = (InMemoryColumn<string>)savedTable.getColumn("class_name");
            InMemoryColumn<string> sqls = (InMemoryColumn<string>)savedTable.getColumn("source_sql");
            // If any expected column is missing, nothing is restored and no message is logged.
            if (names == null || types == null || connections == null || classes == null || sqls == null)
            {
                return;
            }
            for (int row = 0; row < savedTable.rowCount; row++)
            {
                string name = names.getValue(row);
                DatasourceType type;
                // generateIT saves the type by its enum name, and it is parsed back here. An
                // unrecognised value skips only this row.
                if (!Enum.TryParse<DatasourceType>(types.getValue(row), out type))
                {
                    ConLogger.WriteLine("Skipping dynamic table " + name + ": unknown data source type " + types.getValue(row));
                    continue;
                }
                DynamicTable dynamicTable = new DynamicTable(name, type, connections.getValue(row), classes.getValue(row), sqls.getValue(row));
                string errors;
                // Restoring reads the schema from the live source, so an unreachable source is
                // logged and skipped while the remaining rows are still processed.
                if (!dynamicTable.loadSchema(out errors, CancellationToken.None))
                {
                    ConLogger.WriteLine("Skipping dynamic table " + name + " as the following error was generated loading");
                    ConLogger.WriteLine(errors);
                    continue;
                }
                db.addDynamicTable(name, dynamicTable);
            }
        }
    }
}
