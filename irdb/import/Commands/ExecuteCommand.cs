namespace irdb.import
{
    // EXECUTE <string expression>: runs SQL that the script builds at run time
    // on the database being built (static SQL is the SQL { } statement, which runs it)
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
            // A NULL value has no SQL to run and is refused, rather than being run as empty text.
            if (sqlVar.isNull())
            {
                output = "EXECUTE was given a NULL statement.";
                return false;
            }
            // The text is parsed only now, so names and values that the script built earlier can
            // be part of it.
            return new SQLCommand(sqlVar.getValue().ToString()).execute(context, out output);
        }
    }
}
