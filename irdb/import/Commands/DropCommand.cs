/*
 * Drops a table from one of four places, chosen by whether IN names a datasource and by that
 * datasource's kind: the database being built, a local irdb datasource, a remote irdb reached
 * through irdbcom, or an ADO.NET connection. Only the table name gets $(n) substitution; the
 * datasource name is looked up as written. Each branch handles IF EXISTS in its own way: the
 * in-memory cases look the table up first, the remote case ignores the server's reply text, and
 * the ADO.NET case swallows the exception of the SQL command.
 */
using System;
using System.Data.Common;

namespace irdb.import
{
    // DROP [TABLE] [IF EXISTS] name [SHRED] [IN datasource]
    // Without IN the table is dropped from the database being built; with IN
    // it is dropped from the datasource, which needs ALLOW DROP on it.
    public class DropCommand : BaseCommand
    {
        public string tableName;
        public bool ifExists;
        public bool shred = false;
        public string datasourceName = null;

        public DropCommand(string tableName, bool ifExists)
        {
            this.tableName = tableName;
            this.ifExists = ifExists;
        }

        public override string getCommandDescription(ImpProgram context)
        {
            return "Drop " + tableName + (datasourceName != null ? " in " + datasourceName : "");
        }

        public override bool execute(ImpProgram context, out string output)
        {
            output = "";
            string name = context.substitute(tableName);
            if (datasourceName == null)
            {
                if (context.db.getTable(name) == null)
                {
                    if (ifExists)
                        return true;
                    output = "Cannot drop table " + name + ". It doesn't exist.";
                    return false;
                }
                // shred is passed through to dropTable, and a false return is reported as a
                // failure here, while the local irdb datasource branch below does not look at the
                // result.
                if (!context.db.dropTable(name, shred))
                {
                    output = "Failed to drop table " + name + ".";
                    return false;
                }
                return true;
            }

            if (!context.connections.ContainsKey(datasourceName))
            {
                output = "Could not find Datasource " + datasourceName;
                return false;
            }
            UniConnection uniConn = context.connections[datasourceName];
            // The ALLOW DROP check comes before any lookup, so even DROP IF EXISTS on a missing
            // table fails on a datasource that lacks it.
            if (!uniConn.allowDrop)
            {
                output = "Dropping tables is not allowed on Datasource " + datasourceName + ". Use ALLOW DROP first.";
                return false;
            }
            if (uniConn.isLocalIRDB())
            {
                if (uniConn.irdb.getTable(name) == null)
                {
                    if (ifExists)
                        return true;
                    output = "Cannot drop table " + name + " in " + datasourceName + ". It doesn't exist.";
                    return false;
                }
                uniConn.irdb.dropTable(name, shred);
                return true;
            }
            if (uniConn.isRemoteIRDB())
            {
                irdbcom com = uniConn.getIrdbCom();
                if (com == null)
                {
                    output = "Could not connect to " + uniConn.sourceName;
                    return false;
                }
                try
                {
                    // Brackets quote the name and a ] inside it is doubled, so a]b becomes [a]]b].
                    // The finally hands the irdbcom back even when the call throws.
                    com.remoteExecuteIT("drop table [" + name.Replace("]", "]]") + "]", out output);
                }
                finally
                {
                    uniConn.returnIrdbCom(com);
                }
                // Any reply text from the remote server counts as an error unless IF EXISTS was
                // given; in that case the text is cleared and the command succeeds.
                if (output != null && output.Length > 0 && !ifExists)
                    return false;
                output = "";
                return true;
            }
            if (!uniConn.isDBConn())
            {
                output = "Cannot drop tables in Datasource " + datasourceName + " of type " + uniConn.type.ToString();
                return false;
            }

            bool worked;
            DbConnection conn = uniConn.getConnInstance(out worked, out output, context.cancellationToken);
            if (!worked || conn == null)
                return false;
            try
            {
                DbCommand cmd = conn.CreateCommand();
                cmd.CommandText = "DROP TABLE " + name;
                cmd.CommandTimeout = InMemoryDatabase.ExportTimeout;
                cmd.ExecuteNonQuery();
                cmd.Dispose();
            }
            catch (Exception e)
            {
                // With IF EXISTS every exception of the drop is ignored, not only one for a
                // missing table. returnConn in the finally gives the connection back in all cases.
                if (!ifExists)
                {
                    output = "Could not drop table " + name + " in " + datasourceName + ". " + e.Message;
                    return false;
                }
            }
            finally
            {
                uniConn.returnConn(conn);
            }
            return true;
        }
    }
}
