/*
 * Evaluates a condition, succeeds when it holds, and otherwise fails with either the script's
 * message or a default one.
 */
namespace irdb.import
{
    // ASSERT cond [, message]: fails the script when the condition is false
    public class AssertCommand : BaseCommand
    {
        public ImpWhereExpression wexp;
        public ImpExpression message;
        // the condition as written in the script (set by the parser), for the messages
        public string conditionText = null;

        public AssertCommand(ImpWhereExpression wexp, ImpExpression message)
        {
            this.wexp = wexp;
            this.message = message;
        }

        public override string getCommandDescription(ImpProgram context)
        {
            return "Assert " + (conditionText ?? wexp.ToString());
        }

        public override bool execute(ImpProgram context, out string output)
        {
            bool success = true;
            output = "";
            // If evaluating the condition fails, the command fails with that evaluation's own
            // message.
            ImpVariable<bool> result = wexp.execute(context, out success, out output);
            if (!success)
                return false;
            if (result.value)
                return true;

            // The message expression is evaluated only when the assertion fails.
            if (message != null)
            {
                ImpVar messageVar = message.execute(context, out success, out output);
                if (!success)
                    return false;
                // A NULL message becomes empty, so the check below replaces it with the default
                // text.
                output = messageVar.isNull() ? "" : messageVar.getValue().ToString();
            }
            // For example, ASSERT @n > 0 with no message fails with "Assertion failed: @n > 0"
            // when conditionText holds "@n > 0".
            if (output.Length == 0)
                output = "Assertion failed: " + (conditionText ?? wexp.ToString());
            return false;
        }
    }
}
