/*
 * Removes a single column from a table and turns every kind of failure into a false return with a
 * message.
 */
namespace irdb.import
{
    // ALTER TABLE t REMOVE COLUMN [IF EXISTS] c
    public class AlterTableRemoveColumnCommand : BaseCommand
    {
        public string tableName;
        public string columnName;
        public bool ifExists;

        public AlterTableRemoveColumnCommand(string tableName, string columnName, bool ifExists)
        {
            this.tableName = tableName;
            this.columnName = columnName;
            this.ifExists = ifExists;
        }

        public override string getCommandDescription(ImpProgram context)
        {
            return "Alter Table " + tableName + " Remove Column " + columnName;
        }

        public override bool execute(ImpProgram context, out string output)
        {
            // Only the table name is substituted; the column name is passed as written.
            string name = context.substitute(tableName);
            // ifExists goes straight to the database call, which decides what a missing column
            // means.
            if (!context.db.removeColumnFromTable(name, columnName, ifExists, context.cancellationToken, out output))
            {
                if (output == null || output.Length == 0)
                    output = "Could not remove column " + columnName + " from table " + name + ".";
                return false;
            }
            // A message left in output counts as a failure even when the call returned true.
            if (output != null && output.Length > 0)
                return false;
            output = "";
            return true;
        }
    }
}
