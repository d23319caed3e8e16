/*
 * Evaluates an expression to a table name, hands that table to the program as tempTableToReturn
 * and removes it from the database. The table object itself stays reachable through the context
 * after the drop.
 */
using System;

namespace irdb.import
{
    public class ReturnCommand : BaseCommand
    {
        public ImpExpression tableName;

        public ReturnCommand(ImpExpression tableName)
        {
            this.tableName = tableName;
        }
        public override string getCommandDescription(ImpProgram context)
        {
            return "";
        }

        public override bool execute(ImpProgram context, out string output)
        {
            output= "";
            bool success = false;
            var impVar = tableName.execute(context, out success, out output);
            if (success)
            {
                String tableNameStr = impVar.getValue().ToString();

                var table = context.db.getTable(tableNameStr);
                if (table == null)
                {
                    output = "Table " + tableNameStr + " not found.";
                    return false;
                }
                context.tempTableToReturn = table;
                // Dropped after being stored, so the returned table is no longer listed in the
                // database but is still held by the context.
                context.db.dropTable(tableNameStr, false);
            }
            return success;
        }

    }
}
