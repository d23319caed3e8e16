/*
 * Runs an IMPORT command: execute takes the steps in order, looks up each step's datasource in the
 * context's connections, asks the step for its SQL, and reads rows through the kind of connection
 * the datasource is (ADO.NET, local irdb, remote irdb or parquet). The first step creates the
 * result table and each later step appends to it. Any failure sets output and returns false,
 * leaving context.db unchanged. On success the built table takes the substituted name in
 * context.db.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;

namespace irdb.import
{
    // IMPORT table FROM datasource TABLE|SQL|FILE ... [, FROM ...]
    // Builds one table of the database from one or more steps; the first step
    // creates the table, the later ones append to it. A table of the same name
    // that is already in the database is replaced.
    public class ImportCommand : BaseCommand
    {
        /// <summary>
        /// May contain variables; execute resolves them through context.substitute, and the
        /// resolved name appears in messages and becomes the final table name.
        /// </summary>
        public string tableName;
        public List<ImportCommandStep> steps = new List<ImportCommandStep>();

        public ImportCommand(string tableName)
        {
            this.tableName = tableName;
        }

        public void addStep(ImportCommandStep step)
        {
            steps.Add(step);
        }

        public override string getCommandDescription(ImpProgram context)
        {
            string description = "Import " + tableName;
            foreach (ImportCommandStep step in steps)
            {
                description += " From " + step.datasourceName + " " + step.type.ToString() + " " + step.sourceParam;
            }
            // The whole text, including each step's sourceParam, passes through
            // sanitizeSourceDescription before it is returned.
            return ImportCommandStep.sanitizeSourceDescription(description);
        }

        public override bool execute(ImpProgram context, out string output)
        {
            output = "";
            string name = context.substitute(tableName);
            InMemoryTable table = null;

            // Cancellation is checked before each step, so a cancelled import stops between steps
            // and the partly built table is never added to context.db.
            for (int stepIndex = 0; stepIndex < steps.Count; stepIndex++)
            {
                if (context.isCancelled())
                {
                    output = "Cancelled";
                    return false;
                }
                ImportCommandStep step = steps[stepIndex];
                // only the last step compiles (columnizes) the table: appending needs a table that is not compiled
                bool compile = stepIndex == steps.Count - 1;

                if (!context.connections.ContainsKey(step.datasourceName))
                {
                    output = "Could not find Datasource " + step.datasourceName + " in IMPORT of " + name;
                    return false;
                }
                UniConnection uniConn = context.connections[step.datasourceName];

                string sourceDescription;
                string sql = step.getSQL(context, uniConn, out sourceDescription, out output);
                // getSQL reports failure either by returning null or by writing a message into
                // output, so both are checked.
                if (sql == null || output.Length > 0)
                    return false;
                if (InMemoryDatabase.DEBUG_IMPORT)
                    ConLogger.WriteLine("Importing " + name + " from " + step.datasourceName + " " + ImportCommandStep.sanitizeSourceDescription(sourceDescription));

                InMemoryTable stepTable = null;
                try
                {
                    if (uniConn.isDBConn())
                    {
                        bool worked;
                        // On the ADO.NET path, rows are read straight into table: the first step
                        // builds it with genInmemoryTable and later steps append. The continue
                        // below skips the stepTable handling, which only the other datasource
                        // kinds use.
                        DbConnection conn = uniConn.getConnInstance(out worked, out output, context.cancellationToken);
                        if (!worked || conn == null)
                        {
                            if (output.Length == 0)
                                output = "Could not connect to Datasource " + step.datasourceName;
                            return false;
                        }
                        try
                        {
                            if (table == null)
                                table = InMemoryTable.genInmemoryTable(name, conn, sql, compile, context.cancellationToken);
                            else
                                table.appendTable(conn, sql, compile, context.cancellationToken);
                        }
                        finally
                        {
                            // Runs in finally so the connection goes back to uniConn even when
                            // reading throws.
                            uniConn.returnConn(conn);
                        }
                        continue;
                    }
                    else if (uniConn.isLocalIRDB())
                    {
                        string debugText;
                        // Runs the SQL against the in-process irdb with the command's variables.
                        stepTable = uniConn.irdb.execute(sql, context.variables, out output, out debugText, compile, context.cancellationToken);
                        if (output.Length > 0)
                            return false;
                        // a query may hand back a table of the source itself: import a copy of it
                        foreach (string sourceTableName in uniConn.irdb.getTableNames())
                        {
                            if (stepTable != null && Object.ReferenceEquals(uniConn.irdb.getTable(sourceTableName), stepTable))
                            {
                                stepTable.makeSureTableIsLoaded(uniConn.irdb);
                                stepTable = InMemoryTable.Clone(stepTable);
                                break;
                            }
                        }
                    }
                    else if (uniConn.isRemoteIRDB())
                    {
                        irdbcom com = uniConn.getIrdbCom();
                        if (com == null)
                        {
                            output = "Could not connect to " + uniConn.sourceName;
                            return false;
                        }
                        try
                        {
                            stepTable = com.remoteExecuteIT(sql, out output);
                        }
                        finally
                        {
                            // Runs in finally so the irdbcom is handed back even if the remote
                            // call throws.
                            uniConn.returnIrdbCom(com);
                        }
                        if (output != null && output.Length > 0)
                            return false;
                        // output may be null after the remote call; it is reset to empty to mean
                        // success.
                        output = "";
                    }
                    else if (uniConn.isParquet())
                    {
                        // parseSql splits the SQL into a file name and a column list, and
                        // generateInMemoryTable reads just those columns.
                        irdb.parquet.ParquetIRDBConn parquetConn = new irdb.parquet.ParquetIRDBConn(uniConn.connectionString);
                        string fileName;
                        string[] columns;
                        if (!parquetConn.parseSql(sql, out fileName, out columns, out output))
                            return false;
                        stepTable = parquetConn.generateInMemoryTable(fileName, compile, out output, columns);
                        if (output != null && output.Length > 0)
                            return false;
                        output = "";
                    }
                    else
                    {
                        output = "Datasource " + step.datasourceName + " of type " + uniConn.type.ToString() + " cannot be imported from.";
                        return false;
                    }
                }
                catch (Exception e)
                {
                    // Any exception from any datasource kind ends the import with its message.
                    output = "Error importing " + name + " from " + step.datasourceName + ". " + e.Message;
                    return false;
                }

                // Only the non-ADO.NET branches reach here; each of them must have produced a
                // table.
                if (stepTable == null)
                {
                    output = "No table returned importing " + name + " from " + step.datasourceName;
                    return false;
                }
                if (table == null)
                {
                    table = stepTable;
                    if (!compile && table.isCompiled)
                        table = InMemoryTable.decompileTable(table, context.cancellationToken);
                }
                else
                {
                    string error;
                    // appendTable can fail either by returning false or by setting error; a
                    // generic message is used when error is empty.
                    if (!table.appendTable(stepTable, compile, out error, context.cancellationToken) || (error != null && error.Length > 0))
                    {
                        output = error;
                        if (output == null || output.Length == 0)
                            output = "Could not append step from " + step.datasourceName + " to table " + name;
                        return false;
                    }
                }
            }

            // Every step either sets table or returns, so table is still null here only when there
            // are no steps.
            if (table == null)
            {
                output = "Nothing to import into " + name;
                return false;
            }

            // replace a table of the same name
            if (context.db.getTable(name) != null)
                context.db.dropTable(name);
            // Sets the substituted name on the table before it is stored under that name.
            table.setTableName(name);
            context.db.add(name, table);
            ConLogger.WriteLine("Imported " + name + " with " + table.rowCount.ToString() + " rows.");

            // Called only after a successful import, once the new table is in place.
            context.collectGarbageIfNeeded();
            return true;
        }
    }
}
