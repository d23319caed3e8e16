/*
 * Resolves a table by name in the current database and calls its moveNext. It is the counterpart
 * of MoveFirstCommand, with the same blank-name and not-found checks.
 */
using System;

namespace irdb.import
{
    public class MoveNextCommand : BaseCommand
    {
        public String tableName;

        public MoveNextCommand(String tableName)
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
            bool success = true;

            if (tableName.Length == 0)
            {
                output = "Table Name cannot be Blank in MOVENXT Command";
                return false;
            }

            InMemoryTable inMemoryTable = context.db.getTable(tableName);
            if (inMemoryTable == null)
            {
                output = "Could not find table " + tableName + " in MOVENEXT Command";
                return false;
            }

            // The command reports success whenever the table exists; moveNext itself gives nothing
            // back to check.
            inMemoryTable.moveNext();

            output = "";

            return success;
        }
    }
}
