/*
 * Sorts a stored table in place by a list of columns, each with its own direction. Execute
 * compiles the table if needed, then turns each column name into an OrderField that carries a
 * query-field expression, the column's position and the direction. It hands that list to the
 * table's sortTable, and the order of the list is the sort priority.
 */
using System;
using System.Collections.Generic;
using irdb.import;

namespace irdb.import
{
    // This class reorders a table.
    public class ReorderTableCommand : BaseCommand
    {
        public String tableName;
        public InMemoryTable table = new InMemoryTable();
        public List<String> columnNames = new List<string>();
        /// <summary>
        /// Parallel to columnNames: addColumn appends to both, so index N of each describes the
        /// same sort key.
        /// </summary>
        public List<OrderDir> sortOrders = new List<OrderDir>();


        public ReorderTableCommand(String tableName)
        {
            this.tableName = tableName;
        }

        public void addColumn(String columnName, OrderDir sortOrder)
        {
            columnNames.Add(columnName);
            sortOrders.Add(sortOrder);
        }

        public override string getCommandDescription(ImpProgram context)
        {
            return "Reordering table " + tableName;
        }

        public override bool execute(ImpProgram context, out string output)
        {
            output = "";

            InMemoryTable inMemoryTable= context.db.getTable(tableName);
            if (inMemoryTable == null)
            {
                output = "Table " + tableName + " does not exist. Cannot reorder a table when it doesn't exist.";
                return false;
            }

            // Compiled first so that the column lookups and the sort below see a compiled table.
            if (!inMemoryTable.isCompiled)
                inMemoryTable.compileTable();

            // Ok. Construct an orderField instead of a column name.
            List<OrderField> orderFieldList = new List<OrderField>();
            int x = 0;
            foreach (String columnName in this.columnNames)
            {
                int colIndex = inMemoryTable.getColumnIndex(columnName);
                // An unknown column stops the command before sortTable runs, so the table keeps
                // its old order.
                if (colIndex < 0)
                {
                    output = "Cannot reorder table " + tableName + " . Cannot find column " + columnName + " in table.";
                    return false;
                }
                QueryField qf = new QueryField();
                qf.field = columnName;
                qf.table_alias = tableName;
                qf.table = tableName;

                Expression expression1 = new Expression();
                expression1.setDBField(qf);
                SelectColumn sc = new SelectColumn();
                sc.setSimpleExpression(expression1);

                OrderField of = new OrderField();
                of.field = sc;
                of.colPosition = colIndex;
                // x tracks the position in columnNames; for example, after addColumn("b", d1) and
                // addColumn("a", d2), x = 1 pairs column a with d2.
                of.dir = this.sortOrders[x];
                orderFieldList.Add(of);

                x++;
            }

            // Invoke the correct Sort routine.
            inMemoryTable.sortTable(orderFieldList);

            return true;
        }
    }
}
