/*
 * Evaluates an expression and stores it in the static InMemoryDatabase.maxCpus, so the setting is
 * shared across the process rather than held by the current context alone.
 */
using System;

namespace irdb.import
{
    public class MaxCpusCommand : BaseCommand
    {
        public ImpExpression expression;

        public MaxCpusCommand(ImpExpression expression)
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
            bool success = false;
            var evalResult = expression.execute(context, out success, out output);
            if (success)
            {
                // Only an INT32 result is accepted; any other type, for example a string "4",
                // fails with a message.
                if (evalResult.getDataType() == ImpDataTypes.INT32)
                {
                    InMemoryDatabase.maxCpus = (Int32)evalResult.getValue();
                }
                else
                {
                    success = false;
                    output = "Invalid data type for MAXCPUS. Must be Integer.";
                }
            }
            return success;
        }
    }
}
