namespace irdb.import
{
    // DECOLUMNIZE t: turns a columnized table back into rows that SET t.field,
    // INSERT INTO and appends can change
    public class DecolumnizeCommand : BaseCommand
    {
        public string tableName;

        public DecolumnizeCommand(string tableName)
        {
            this.tableName = tableName;
        }

        public override string getCommandDescription(ImpProgram context)
        {
            return "Decolumnize " + tableName;
        }

        public override bool execute(ImpProgram context, out string output)
        {
            output = "";
            string name = context.substitute(tableName);
            InMemoryTable table = context.db.getTable(name);
            if (table == null)
            {
                output = "Table " + name + " doesn't exist. Cannot decolumnize a table that doesn't exist.";
                return false;
            }
            if (!table.isCompiled)
                return true;
            InMemoryTable decompiled = InMemoryTable.decompileTable(table, context.cancellationToken);
            // A null result leaves the original table untouched. The old table is dropped, without
            // shredding, only after the copy exists, and setTableName keeps the copy's own name
            // equal to the key it is added under.
            if (decompiled == null)
            {
                output = "Could not decolumnize table " + name + ".";
                return false;
            }
            context.db.dropTable(name, false);
            decompiled.setTableName(name);
            context.db.add(name, decompiled);
            return true;
        }
    }
}
