/*
 * Writes all tables, or the one named by TABLE, to a file through the database's flush, which
 * drops them from memory. The file name comes from the TO expression. Without TO it is built from
 * the program's output file and the database's next flush index, so out.irdb with index 2 gives
 * out.irdb.2.flush.
 */
using System;

namespace irdb.import
{
    // FLUSH [TABLE name] [TO file]
    // Writes the tables (or one table) to a file and drops them from memory.
    // Without TO the file is <output file>.<n>.flush, n counting the flushes.
    public class FlushCommand : BaseCommand
    {
        public string tableName = null;
        public ImpExpression fileName = null;

        public FlushCommand()
        {
        }

        public override string getCommandDescription(ImpProgram context)
        {
            return "Flush " + (tableName ?? "all tables");
        }

        public override bool execute(ImpProgram context, out string output)
        {
            output = "";
            string file = null;
            if (fileName != null)
            {
                bool success;
                ImpVar fileVar = fileName.execute(context, out success, out output);
                if (!success)
                    return false;
                file = fileVar.getValue().ToString();
            }
            else
            {
                // Only a program run with an output file can build a default flush file name;
                // otherwise FLUSH needs TO.
                if (context.outputfile == null)
                {
                    output = "No Flush File Name Specifed. You cannot use FLUSH without TO in this context.";
                    return false;
                }
                file = context.outputfile + "." + context.db.getNextFlushedIndex().ToString() + ".flush";
            }

            // table stays null when no TABLE was given, and that null is what flush receives for
            // the all-tables case.
            string table = null;
            if (tableName != null)
            {
                table = context.substitute(tableName);
                if (context.db.getTable(table) == null)
                {
                    output = "Could not find table " + table + " in FLUSH command.";
                    return false;
                }
            }
            try
            {
                if (!context.db.flush(file, table, context.cancellationToken))
                {
                    output = "Error flushing to " + file;
                    return false;
                }
            }
            catch (Exception e)
            {
                // An exception is logged in full and turned into the same error text as a false
                // return from flush.
                ConLogger.WriteLine(e);
                output = "Error flushing to " + file;
                return false;
            }
            return true;
        }
    }
}
