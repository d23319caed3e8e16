/*
 * Finds a table by its substituted name and compiles it if it is not already compiled.
 */
namespace irdb.import
{
    // COLUMNIZE t: compiles the table into its column form
    public class ColumnizeCommand : BaseCommand
    {
        public string tableName;

        public ColumnizeCommand(string tableName)
        {
            this.tableName = tableName;
        }

        public override string getCommandDescription(ImpProgram context)
        {
            return "Columnize " + tableName;
        }

        public override bool execute(ImpProgram context, out string output)
        {
            output = "";
            string name = context.substitute(tableName);
            InMemoryTable table = context.db.getTable(name);
            if (table == null)
            {
                output = "Table " + name + " doesn't exist. Cannot columnize a table that doesn't exist.";
                return false;
            }
            // A table that is already compiled is left alone, so running COLUMNIZE twice is
            // harmless.
            if (!table.isCompiled)
                table.compileTable();
            return true;
        }
    }
}
