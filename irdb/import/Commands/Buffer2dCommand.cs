namespace irdb.import
{
    // BUFFER2D <value>: the statement is part of the language, but nothing in
    // this version of irdb holds a 2D buffer setting for it to change, so it
    // reports that instead of silently ignoring the value.
    public class Buffer2dCommand : BaseCommand
    {
        public ImpExpression expression;

        public Buffer2dCommand(ImpExpression expression)
        {
            this.expression = expression;
        }

        public override string getCommandDescription(ImpProgram context)
        {
            return "BUFFER2D " + expression.ToString();
        }

        public override bool execute(ImpProgram context, out string output)
        {
            bool worked;
            // The value is still evaluated so that an error in the expression is reported first.
            ImpVar impvar = expression.execute(context, out worked, out output);
            if (!worked)
                return false;
            output = "BUFFER2D " + (impvar.isNull() ? "NULL" : impvar.getValue().ToString()) + " is not supported by this version of irdb.";
            // Always fails, so a script that relies on the setting stops here rather than running
            // without it.
            return false;
        }
    }
}
