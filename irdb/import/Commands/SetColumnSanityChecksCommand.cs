/*
 * Evaluates a boolean expression and stores it in the static ColumnSanityChecks.enabled flag,
 * turning those checks on or off for the whole process.
 */
namespace irdb.import
{
    public class SetColumnSanityChecksCommand : BaseCommand
    {
        public ImpExpression expression;

        public SetColumnSanityChecksCommand(ImpExpression expression)
        {
            this.expression = expression;
        }

        public override string getCommandDescription(ImpProgram context)
        {
            return "Set ColumnSanityChecks " + this.expression.ToString();
        }

        public override bool execute(ImpProgram context, out string output)
        {
            output = "";
            bool success = false;
            var evalResult = expression.execute(context, out success, out output);
            if (success)
            {
                // Only a BOOLEAN result is accepted, which also makes the cast to
                // ImpVariable<bool> below valid; other types fail with a message.
                if (evalResult.getDataType() == ImpDataTypes.BOOLEAN)
                {
                    ColumnSanityChecks.enabled = ((ImpVariable<bool>)evalResult).value;
                }
                else
                {
                    output= "SET ColumnSanityChecks requires a boolean type ";
                    return false;
                }
            }
            return success;
        }
    }
}
