/*
 * Collects column definitions while the script is parsed, then builds an empty table from them
 * when the command runs. The table is added to the database only if every column is created.
 */
using System;
using System.Collections.Generic;

namespace irdb.import
{
    // CREATE TABLE t (c1 type, c2 type ...): an empty table (not columnized,
    // so INSERT INTO and SET t.field can fill it)
    public class CreateTableCommand : BaseCommand
    {
        public string tableName;
        /// <summary>
        /// columnNames, datatypes and widths are parallel lists that addColumn fills together, one
        /// entry per column.
        /// </summary>
        public List<string> columnNames = new List<string>();
        public List<string> datatypes = new List<string>();
        public List<int> widths = new List<int>();

        public CreateTableCommand(string tableName)
        {
            this.tableName = tableName;
        }

        public void addColumn(string columnName, string datatype, int width)
        {
            columnNames.Add(columnName);
            datatypes.Add(datatype);
            widths.Add(width);
        }

        public override string getCommandDescription(ImpProgram context)
        {
            return "Create Table " + tableName;
        }

        public override bool execute(ImpProgram context, out string output)
        {
            output = "";
            string name = context.substitute(tableName);
            // The name is checked after substitution, so two scripts that substitute to the same
            // name collide here.
            if (context.db.getTable(name) != null)
            {
                output = "Table " + name + " already exists. Cannot create a table that already exists";
                return false;
            }
            InMemoryTable table = new InMemoryTable();
            table.setTableName(name);
            // An exception from any column stops the command with its message. The partly built
            // table is dropped, because it was never added to the database.
            try
            {
                for (int i = 0; i < columnNames.Count; i++)
                {
                    table.addColumnDotNet(columnNames[i], datatypes[i], null, widths[i]);
                }
            }
            catch (Exception e)
            {
                output = "Could not create table " + name + ". " + e.Message;
                return false;
            }
            // Registration comes last, after all the columns exist.
            context.db.add(name, table);
            return true;
        }
    }
}
