/*
 * Resolves a table by name in the current database and calls its moveFirst. A blank name or an
 * unknown table gives a false return with a message; otherwise the command succeeds.
 */
using System;
using irdb.import;

namespace irdb.import
{
    public class MoveFirstCommand : BaseCommand
    {
        public String tableName;

        public MoveFirstCommand(String tableName)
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

            // Checked before the lookup so that an empty name gets its own message instead of the
            // generic not-found one.
            if (tableName.Length == 0)
            {
                output = "Table Name cannot be Blank in MOVEFIRST Command";
                return false;
            }

            InMemoryTable inMemoryTable = context.db.getTable(tableName);
            if (inMemoryTable == null)
            {
                output = "Could not find table " + tableName + " in MOVEFIRST Command";
                return false;
            }

            inMemoryTable.moveFirst();

            output = "";

            return success;
        }
    }
}
