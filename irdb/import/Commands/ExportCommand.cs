/*
 * Copies a table of the database being built into a datasource. A local irdb datasource gets a
 * renamed clone, which replaces an existing table only under ALLOW DROP. Any other datasource must
 * be an ADO.NET connection. For it, the visible columns are chosen and the target is optionally
 * dropped and created or emptied. Then one parameterized INSERT, built once, runs per row inside a
 * transaction that is committed at the end or rolled back on error or cancellation. The step
 * variable records the current phase so an error message can name it.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;

namespace irdb.import
{
    // EXPORT table TO datasource [AS target]
    // Writes a table of the database being built into a datasource.
    // ADO.NET datasources: with ALLOW DROP the target table is dropped and
    // created again from the columns of the table; with ALLOW TRUNCATE its rows
    // are deleted first; otherwise the rows are added to the existing table.
    // The rows go in with parameterized INSERTs in one transaction
    // (CommandTimeout = EXPORTTIMEOUT). A local irdb datasource gets a copy of
    // the table.
    public class ExportCommand : BaseCommand
    {
        public string tableName;
        public string datasourceName;
        public string targetName;

        public ExportCommand(string tableName, string datasourceName, string targetName)
        {
            this.tableName = tableName;
            this.datasourceName = datasourceName;
            this.targetName = targetName;
        }

        public override string getCommandDescription(ImpProgram context)
        {
            return "Export " + tableName + " to " + datasourceName + (targetName != null ? " as " + targetName : "");
        }

        // a column type that the common SQL dialects accept
        private static string sqlType(string dotnetType, int width)
        {
            // Maps the type name stored for a column to a SQL type. Byte shares SMALLINT with
            // Int16, and every other name, strings included, becomes VARCHAR of the column width:
            // width 50 gives VARCHAR(50), while 0 or 9000 fall back to VARCHAR(4000).
            switch (dotnetType)
            {
                case "System.Int16":
                case "System.Byte":
                    return "SMALLINT";
                case "System.Int32":
                    return "INTEGER";
                case "System.Int64":
                    return "BIGINT";
                case "System.Single":
                case "System.Float":
                    return "REAL";
                case "System.Double":
                    return "FLOAT";
                case "System.Decimal":
                    return "DECIMAL(28,8)";
                case "System.Boolean":
                    return "BIT";
                case "System.DateTime":
                    return "DATETIME";
                case "System.Guid":
                    return "CHAR(36)";
                default:
                    return "VARCHAR(" + (width > 0 && width <= 8000 ? width : 4000).ToString() + ")";
            }
        }

        /// <summary>
        /// Runs one statement on the connection with no transaction attached, using EXPORTTIMEOUT.
        /// The drop, create and truncate steps go through it, so they are not part of the insert
        /// transaction that a later rollback undoes.
        /// </summary>
        private static void nonQuery(DbConnection conn, string sql)
        {
            DbCommand cmd = conn.CreateCommand();
            cmd.CommandText = sql;
            cmd.CommandTimeout = InMemoryDatabase.ExportTimeout;
            cmd.ExecuteNonQuery();
            cmd.Dispose();
        }

        public override bool execute(ImpProgram context, out string output)
        {
            output = "";
            string name = context.substitute(tableName);
            // Without AS the target keeps the source name. Both table names get $(n) substitution;
            // the datasource name does not.
            string target = targetName == null ? name : context.substitute(targetName);

            InMemoryTable table = context.db.getTable(name);
            if (table == null)
            {
                output = "Could not find table " + name + " in EXPORT command.";
                return false;
            }
            if (!context.connections.ContainsKey(datasourceName))
            {
                output = "Could not find Datasource " + datasourceName;
                return false;
            }
            UniConnection uniConn = context.connections[datasourceName];

            if (uniConn.isLocalIRDB())
            {
                if (uniConn.irdb.getTable(target) != null)
                {
                    if (!uniConn.allowDrop)
                    {
                        output = "Table " + target + " exists in Datasource " + datasourceName + ". Use ALLOW DROP to replace it.";
                        return false;
                    }
                    uniConn.irdb.dropTable(target);
                }
                // The clone is renamed before it is added, so its own name matches the key it is
                // stored under in the datasource.
                InMemoryTable copy = InMemoryTable.Clone(table);
                copy.setTableName(target);
                uniConn.irdb.add(target, copy);
                return true;
            }
            if (!uniConn.isDBConn())
            {
                output = "Cannot export to Datasource " + datasourceName + " of type " + uniConn.type.ToString();
                return false;
            }

            // the columns that are exported
            List<int> columnIndexes = new List<int>();
            string[] names = table.getColumnNamesRaw();
            string[] datatypes = table.getDatatypes();
            // Hidden columns are left out of both CREATE TABLE and INSERT, so positions in
            // columnIndexes, not table column numbers, name the parameters: with column 1 hidden,
            // columns 0 and 2 become @p0 and @p1.
            for (int i = 0; i < table.getColumnCount(); i++)
            {
                if (!table.getColumn(i).isHidden())
                    columnIndexes.Add(i);
            }

            bool worked;
            DbConnection conn = uniConn.getConnInstance(out worked, out output, context.cancellationToken);
            if (!worked || conn == null)
                return false;
            // ODBC and OLE DB mark parameters with ?, the other providers by name
            bool positional = conn is System.Data.Odbc.OdbcConnection || conn.GetType().Name == "OleDbConnection";
            DbTransaction transaction = null;
            string step = "";
            try
            {
                if (uniConn.allowDrop)
                {
                    step = "drop";
                    try
                    {
                        // Errors of the DROP are swallowed so that a target which does not exist
                        // yet is still created. The CREATE that follows is not protected, and its
                        // failure fails the export.
                        nonQuery(conn, "DROP TABLE " + target);
                    }
                    catch (Exception)
                    {
                        // the table did not exist
                    }
                    step = "create";
                    string create = "CREATE TABLE " + target + " (";
                    for (int c = 0; c < columnIndexes.Count; c++)
                    {
                        int col = columnIndexes[c];
                        create += (c > 0 ? ", " : "") + names[col] + " " + sqlType(datatypes[col], table.getColumn(col).getColumnWidth());
                    }
                    nonQuery(conn, create + ")");
                }
                else if (uniConn.allowTruncate)
                {
                    step = "truncate";
                    // ALLOW TRUNCATE empties the target with DELETE FROM. It is skipped when ALLOW
                    // DROP is also set, since the table was just recreated.
                    nonQuery(conn, "DELETE FROM " + target);
                }

                step = "insert";
                transaction = conn.BeginTransaction();
                DbCommand insert = conn.CreateCommand();
                insert.Transaction = transaction;
                insert.CommandTimeout = InMemoryDatabase.ExportTimeout;
                string columnList = "";
                string valueList = "";
                for (int c = 0; c < columnIndexes.Count; c++)
                {
                    columnList += (c > 0 ? ", " : "") + names[columnIndexes[c]];
                    valueList += (c > 0 ? ", " : "") + (positional ? "?" : "@p" + c.ToString());
                    DbParameter parameter = insert.CreateParameter();
                    // Positional providers still get a name per parameter, but their SQL uses ?
                    // and the values bind in the order the parameters were added, which follows
                    // columnIndexes.
                    parameter.ParameterName = positional ? "p" + c.ToString() : "@p" + c.ToString();
                    insert.Parameters.Add(parameter);
                }
                insert.CommandText = "INSERT INTO " + target + " (" + columnList + ") VALUES (" + valueList + ")";

                for (int row = 0; row < table.rowCount; row++)
                {
                    // Cancellation is checked once per row. The rows already inserted are rolled
                    // back, and the finally still returns the connection.
                    if (context.isCancelled())
                    {
                        transaction.Rollback();
                        output = "Cancelled";
                        return false;
                    }
                    for (int c = 0; c < columnIndexes.Count; c++)
                    {
                        ImpVar value = table.getColumn(columnIndexes[c]).getImpVar(row);
                        object cell = (value == null || value.isNull()) ? null : value.getValue();
                        // Guids go in as text to match the CHAR(36) column that sqlType creates.
                        // Nulls become DBNull.Value because ADO.NET treats a parameter whose Value
                        // is null as not set.
                        if (cell is Guid)
                            cell = cell.ToString();
                        insert.Parameters[c].Value = cell ?? DBNull.Value;
                    }
                    insert.ExecuteNonQuery();
                }
                insert.Dispose();
                transaction.Commit();
                ConLogger.WriteLine("Exported " + table.rowCount.ToString() + " rows of " + name + " to " + target + ".");
            }
            catch (Exception e)
            {
                // The rollback is tried only when the transaction was begun, and its own error is
                // ignored. The message then reports the original failure with its step, for
                // example "(create)".
                try
                {
                    if (transaction != null)
                        transaction.Rollback();
                }
                catch (Exception)
                {
                }
                output = "Error exporting " + name + " to " + datasourceName + " (" + step + "). " + e.Message;
                return false;
            }
            finally
            {
                uniConn.returnConn(conn);
            }
            return true;
        }
    }
}
