/*
 * Evaluates a boolean expression and stores it in the static BitPack.enableBitPacking flag, which
 * applies across the process rather than to this program alone.
 */
namespace irdb.import
{
    public class SetBitpackCommand : BaseCommand
    {
        public ImpExpression expression;

        public SetBitpackCommand(ImpExpression expression)
        {
            this.expression = expression;
        }

        public override string getCommandDescription(ImpProgram context)
        {
            return "Set BitPack " + this.expression.ToString();
        }

        public override bool execute(ImpProgram context, out string output)
        {
            output = "";
            bool success = false;
            var evalResult = expression.execute(context, out success, out output);
            if (success)
            {
                if (evalResult.getDataType() == ImpDataTypes.BOOLEAN)
                {
                    // The type check above makes this cast to ImpVariable<bool> valid; a
                    // non-boolean result such as the integer 1 is refused instead.
                    BitPack.enableBitPacking = ((ImpVariable<bool>)evalResult).value;
                }
                else
                {

                    output= "SET BITPACK requires a boolean type ";
                    return false;
                }
            }

            return success;
        }
    }
}
