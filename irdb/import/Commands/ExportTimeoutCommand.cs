/*
 * Evaluates an expression to a whole number of seconds and stores it in the static
 * InMemoryDatabase.ExportTimeout. The export and datasource drop commands of every program in the
 * process then use that value.
 */
namespace irdb.import
{
    // EXPORTTIMEOUT seconds: the CommandTimeout of the SQL that exports to a datasource
    public class ExportTimeoutCommand : BaseCommand
    {
        public ImpExpression timeoutExp;

        public ExportTimeoutCommand(ImpExpression exportTimeOut)
        {
            timeoutExp = exportTimeOut;
        }

        public override string getCommandDescription(ImpProgram context)
        {
            return "ExportTimeout " + timeoutExp.ToString();
        }

        public override bool execute(ImpProgram context, out string output)
        {
            output = "";
            bool worked = true;
            ImpVar impvar = timeoutExp.execute(context, out worked, out output);
            if (!worked)
                return false;
            if (impvar.getDataType().IsNumeric())
            {
                // The cast truncates a fractional value, so 30.9 gives 30. Values below 0 or above
                // int.MaxValue are rejected before the narrowing to int.
                long seconds = (long)(dynamic)impvar.getValue();
                if (seconds < 0 || seconds > int.MaxValue)
                {
                    output = "The ExportTimeout must be between 0 and " + int.MaxValue.ToString() + " seconds";
                    return false;
                }
                InMemoryDatabase.ExportTimeout = (int)seconds;
                return true;
            }
            output = "The first parameter for ExportTimeout Command must be numeric";
            return false;
        }
    }
}
