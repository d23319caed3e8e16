using System;

namespace irdb.import
{
    // EXECUTE <string expression>: runs SQL that the script builds at run time
    // on the database being built (static SQL is the SQL { } statement)
    public class ExecuteCommand : BaseCommand
    {
        public ImpExpression expression;

        public ExecuteCommand(ImpExpression expression)
        {
            this.expression = expression;
        }

        public override string getCommandDescription(ImpProgram context)
        {
            return "Execute " + expression.ToString();
        }

        public override bool execute(ImpProgram context, out string output)
        {
            bool worked;
            ImpVar sqlVar = expression.execute(context, out worked, out output);
            if (!worked)
                return false;
            if (sqlVar.isNull())
            {
                output = "EXECUTE was given a NULL statement.";
                return false;
            }
            string sql = context.substitute(sqlVar.getValue().ToString());
            string lastColumn;
            InMemoryTable inMemoryTable = null;
            try
            {
                inMemoryTable = context.db.execute(sql, context.variables, out output, out lastColumn, context.cancellationToken);
                context.lastInMemoryError = output;
            }
            catch (Exception)
            {
                output = "Exception, while trying to execute sql " + sql;
            }
            if (output.Length > 0)
                return false;
            if (inMemoryTable == null)
            {
                output = "General Error trying to execute sql " + sql;
                return false;
            }
            return true;
        }
    }
}
