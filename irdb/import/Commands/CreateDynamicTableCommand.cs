/*
 * Checks its preconditions in order: dynamic tables must be enabled, the name must be free, the
 * datasource must exist, and it must be an ADO.NET connection. It then builds the SQL from the
 * import step, reads the columns, and registers the table. Every check that fails returns with a
 * message before anything is added to the database.
 */
namespace irdb.import
{
    // CREATE DYNAMIC TABLE t FROM datasource TABLE|SQL|FILE ...
    // A table that is not imported: each query that uses it reads it from its
    // datasource again (DynamicTable.execute, with the query's WHERE pushed down).
    // Here only its columns are read (DynamicTable.loadSchema).
    public class CreateDynamicTableCommand : BaseCommand
    {
        public string tableName;
        public ImportCommandStep step;

        public CreateDynamicTableCommand(string tableName, ImportCommandStep step)
        {
            this.tableName = tableName;
            this.step = step;
        }

        public override string getCommandDescription(ImpProgram context)
        {
            return "Create Dynamic Table " + tableName + " From " + step.datasourceName;
        }

        public override bool execute(ImpProgram context, out string output)
        {
            output = "";
            // The table name is substituted, but the datasource name is looked up as written.
            string name = context.substitute(tableName);
            if (!InMemoryDBHost.EnableDynamicTables)
            {
                output = "Dynamic tables are not enabled. Cannot create dynamic table " + name + ".";
                return false;
            }
            if (context.db.getTable(name) != null)
            {
                output = "Table " + name + " already exists. Cannot create a dynamic table that already exists";
                return false;
            }
            if (!context.connections.ContainsKey(step.datasourceName))
            {
                output = "Could not find Datasource " + step.datasourceName;
                return false;
            }
            UniConnection uniConn = context.connections[step.datasourceName];
            if (!uniConn.isDBConn())
            {
                output = "A dynamic table needs an ADO.NET datasource; " + step.datasourceName + " is " + uniConn.type.ToString() + ".";
                return false;
            }
            string sourceDescription;
            // The step turns its TABLE, SQL or FILE form into SQL for this connection. A null
            // result or any message stops the command.
            string sql = step.getSQL(context, uniConn, out sourceDescription, out output);
            if (sql == null || output.Length > 0)
                return false;

            // The dynamic table gets the connection's type, connection string and class name, not
            // the open connection object.
            DynamicTable dynamicTable = new DynamicTable(name, uniConn.type, uniConn.connectionString, uniConn.className, sql);
            if (!dynamicTable.loadSchema(out output, context.cancellationToken))
            {
                if (output == null || output.Length == 0)
                    output = "Could not read the columns of dynamic table " + name + ".";
                return false;
            }
            // The table is registered only after its schema has loaded, so a failed load leaves no
            // table behind.
            context.db.addDynamicTable(name, dynamicTable);
            return true;
        }
    }
}
