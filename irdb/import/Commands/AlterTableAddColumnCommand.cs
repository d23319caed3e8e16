/*
 * Adds one or more computed columns to an existing table, one after another. The command fails at
 * the first column the database refuses.
 */
using System.Collections.Generic;

namespace irdb.import
{
    // ALTER TABLE t ADD COLUMN c AS {sql expression}
    // ALTER TABLE t ADD COLUMNS c1 AS {..}, c2 AS {..}
    // Each column is computed with SQL over the table (InMemoryDatabase.addColumnToTable);
    // the script variables are visible to the expression.
    public class AlterTableAddColumnCommand : BaseCommand
    {
        public string tableName;
        /// <summary>
        /// columnNames and expressions are parallel lists that addColumn keeps the same length.
        /// Index i of one belongs with index i of the other.
        /// </summary>
        public List<string> columnNames = new List<string>();
        public List<string> expressions = new List<string>();

        public AlterTableAddColumnCommand(string tableName)
        {
            this.tableName = tableName;
        }

        public void addColumn(string columnName, string expression)
        {
            columnNames.Add(columnName);
            expressions.Add(expression);
        }

        public override string getCommandDescription(ImpProgram context)
        {
            return "Alter Table " + tableName + " Add Column " + string.Join(", ", columnNames);
        }

        public override bool execute(ImpProgram context, out string output)
        {
            output = "";
            // The table name and each expression go through substitution, but the column names are
            // used exactly as written.
            string name = context.substitute(tableName);
            if (context.db.getTable(name) == null)
            {
                output = "Could not find table " + name + " in ALTER TABLE command.";
                return false;
            }
            // Columns are added in list order. When one fails, the columns already added stay in
            // the table, because nothing here removes them.
            for (int i = 0; i < columnNames.Count; i++)
            {
                string expression = context.substitute(expressions[i]);
                if (!context.db.addColumnToTable(name, columnNames[i], expression, out output, false, context.variables, false, null, null, context.cancellationToken, false))
                {
                    if (output == null || output.Length == 0)
                        output = "Could not add column " + columnNames[i] + " to table " + name + ".";
                    return false;
                }
                // A non-empty message is treated as a failure even when addColumnToTable returned
                // true.
                if (output != null && output.Length > 0)
                    return false;
                // Clears the message so the next column, or the final return, starts from an empty
                // output.
                output = "";
            }
            return true;
        }
    }
}
