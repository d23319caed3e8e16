
/*
 * Sets the static, process-wide InMemoryDatabase.disableThreeValueLogic flag from a boolean
 * expression. A non-boolean result is rejected, and a failed evaluation returns false with the
 * expression's output.
 */
namespace irdb.import
{
    public class SetDisableThreeValueLogicCommand : BaseCommand
    {
        public ImpExpression expression;


        public SetDisableThreeValueLogicCommand(ImpExpression expression)
        {
            this.expression = expression;
        }

        public override string getCommandDescription(ImpProgram context)
        {
            return "";
        }

        public override bool execute(ImpProgram context, out string output)
        {
            output = "";
            bool worked = false;
            ImpVar impvar = expression.execute(context, out worked, out output);
            if (worked)
            {
                // Only a BOOLEAN result is read through the ImpVariable<bool> cast. Anything else,
                // such as the number 1, is refused rather than treated as true.
                if (impvar.getDataType() == ImpDataTypes.BOOLEAN)
                    InMemoryDatabase.disableThreeValueLogic = ((ImpVariable<bool>)impvar).value;
                else
                {
                    output = "SET DISABLE_THREE_VALUE_LOGIC requires a boolean type ";
                    return false;
                }
            }
            return worked;
        }

    }
}
