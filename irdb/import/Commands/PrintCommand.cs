/*
 * Evaluates an expression and writes its text to the console log. If evaluation fails, the command
 * returns false with the expression's output.
 */
namespace irdb.import
{
    public class PrintCommand : BaseCommand
    {
        public ImpExpression expression;

        public PrintCommand(ImpExpression expression)
        {
            this.expression = expression;
        }

        public override string getCommandDescription(ImpProgram context)
        {
            return "";
        }

        public override bool execute(ImpProgram context, out string output)
        {
            output= "";
            bool success = false;
            var evalResult = expression.execute(context, out success, out output);
            if (success)
            {
                // A null result prints an empty line instead of the value's text.
                if (evalResult.isNull())
                {
                    ConLogger.WriteLine("");
                }
                else
                    ConLogger.WriteLine (evalResult.getValue().ToString());
                // Cleared so that a successful print reports no message.
                output = "";
            }
            return success;
        }
    }
}
