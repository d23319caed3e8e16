/*
 * Moves a table to a new name in the current database. It checks that the old name exists and the
 * new one is free, drops the old entry, removes the table's indexes, renames the table object and
 * registers it again under the new name. The same table object is reused, so its data is not
 * copied.
 */
using System;

namespace irdb.import
{
    // This command renames a table in the database. It does not
    // save the renamed table to disk.
    public class RenameCommand : BaseCommand
    {
        public String oldName;
        public String newName;

        public RenameCommand(String oldName, String newName)
        {
            this.oldName = oldName;
            this.newName = newName;
        }

        public override string getCommandDescription(ImpProgram context)
        {
            return "Rename " + oldName + " " + newName;
        }

        public override bool execute(ImpProgram context, out string output)
        {
            InMemoryTable inMemoryTable = context.db.getTable(oldName);
            if (inMemoryTable == null)
            {
                output = "Failed to find table " + oldName + " in database and could not rename it.";
                return false;
            }
           
            var newNameTable = context.db.getTable(newName);
            if (newNameTable != null)
            {
                output = "Cannot rename table " + oldName + " . Table " + newName + " alreay exists in database.";
                return false;
            }


            // Dropped only after both checks pass, so a failed check leaves the database
            // unchanged.
            bool success = context.db.dropTable(oldName, false);            
            output = "";
            if (!success)
            {
                output = "Failed to remove table " + oldName + " in database.";
                return false;
            }

            // Remove In Memory Indexes
            inMemoryTable.removeIndexes(context.db);
            // The object is renamed before add so that its own name matches the key it is stored
            // under.
            inMemoryTable.setTableName(newName);
            context.db.add(newName, inMemoryTable);

            return true;
        }
    }
}
