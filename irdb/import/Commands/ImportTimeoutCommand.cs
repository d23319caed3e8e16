/*
 * Sets the static InMemoryDatabase.ImportTimeout, in seconds, from an expression. It applies to
 * the SQL that imports from datasources for the rest of the process.
 */
namespace irdb.import
{
    // IMPORTTIMEOUT seconds: the CommandTimeout of the SQL that imports from a datasource
    public class ImportTimeoutCommand : BaseCommand
    {
        public ImpExpression timeoutExp;

        public ImportTimeoutCommand(ImpExpression importTimeOut)
        {
            timeoutExp = importTimeOut;
        }

        public override string getCommandDescription(ImpProgram context)
        {
            return "ImportTimeout " + timeoutExp.ToString();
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
                // Any numeric type is accepted and cast through dynamic to long, which truncates
                // fractions (12.7 gives 12). Only 0 up to int.MaxValue is stored.
                long seconds = (long)(dynamic)impvar.getValue();
                if (seconds < 0 || seconds > int.MaxValue)
                {
                    output = "The ImportTimeout must be between 0 and " + int.MaxValue.ToString() + " seconds";
                    return false;
                }
                InMemoryDatabase.ImportTimeout = (int)seconds;
                return true;
            }
            output = "The first parameter for ImportTimeout Command must be numeric";
            return false;
        }
    }
}
