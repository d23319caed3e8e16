/*
 * Builds a clustered-index statement for a table and field and runs it against the program's
 * database.
 */
namespace irdb.import
{
    // CREATE CLUSTERED INDEX ON t(f)
    public class CreateClusteredIndexCommand : BaseCommand
    {
        public string tableName;
        public string fieldName;

        public CreateClusteredIndexCommand(string tableName, string fieldName)
        {
            this.tableName = tableName;
            this.fieldName = fieldName;
        }

        public override string getCommandDescription(ImpProgram context)
        {
            return "CREATE CLUSTERED INDEX ON " + tableName + "(" + fieldName + ")";
        }

        public override bool execute(ImpProgram context, out string output)
        {
            // The table name is substituted, but the field name is used as written.
            CreateClusteredIndexStatement statement = new CreateClusteredIndexStatement(context.substitute(tableName), fieldName);
            InMemoryTable result = statement.create(context.db, out output);
            // A message from create means failure even when a table came back. A null result with
            // no message gets its own text.
            if (output == null)
                output = "";
            if (output.Length > 0)
                return false;
            if (result == null)
            {
                // This message shows the table name as written in the script, not the substituted
                // name.
                output = "Could not create the clustered index on " + tableName + "(" + fieldName + ").";
                return false;
            }
            return true;
        }
    }
}
