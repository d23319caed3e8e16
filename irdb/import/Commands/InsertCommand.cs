/*
 * Builds an INSERT INTO row from parallel lists of column names and value expressions. On execute
 * it checks that the two counts match, looks up the target table, evaluates every value in list
 * order and passes the names and results to the table's add. Any failure is reported through the
 * output text and a false return.
 */
using System;
using System.Collections.Generic;

namespace irdb.import
{
    public class InsertCommand : BaseCommand
    {
        public String tableName;
        /// <summary>
        /// Paired by position with values: the Nth column receives the Nth evaluated value.
        /// </summary>
        public List<String> columns = new List<string>();
        public List<ImpExpression> values = new List<ImpExpression>();

        public InsertCommand(String tableName)
        {
            this.tableName = tableName;
        }

        public void addColumn(String columnName)
        {
            columns.Add(columnName);
        }
        public void addValue(ImpExpression value)
        {
            values.Add(value);
        }

        public override string getCommandDescription(ImpProgram context)
        {
            return "";
        }

        public override bool execute(ImpProgram context, out string output)
        {
            if (columns.Count != values.Count)
            {
                output = "INSERT INTO command has a mismatched number of columns and values.";
                return false;
            }

            InMemoryTable inMemoryTable = context.db.getTable(tableName);
            if (inMemoryTable == null)
            {
                output = "Could not find table " + tableName + " in INSERT INTO command.";
                return false;
            }

            output = "";
            List<ImpVar> vars = new List<ImpVar>();
            foreach (ImpExpression exp in values)
            {
                bool success;
                // The first expression that fails stops the loop, and its output is returned
                // unchanged.
                ImpVar impVar = exp.execute(context, out success, out output);
                if (!success) return false;
                vars.Add(impVar);
            }

            inMemoryTable.add(context.db, columns, vars, out output, context.cancellationToken);
            // add signals failure only through a non-empty output, so an empty string means the
            // row was accepted.
            if (output.Length > 0) return false;

            return true;
        }
    }
}
