/*
 * Ends the running script. An optional integer value becomes the process exit code, and then the
 * program is stopped through its shared cancellation source, so no further command runs.
 */
using System;

namespace irdb.import
{
    // EXIT [code]: stops the script (and the scripts that started it with
    // SCRIPTEXEC); the code becomes the exit code of irdbImport
    public class ExitCommand : BaseCommand
    {
        public ImpExpression exitValue;

        public ExitCommand(ImpExpression exitValue)
        {
            this.exitValue = exitValue;
        }

        public override string getCommandDescription(ImpProgram context)
        {
            return "EXIT";
        }

        public override bool execute(ImpProgram context, out string output)
        {
            output = "";
            if (exitValue != null)
            {
                bool worked;
                ImpVar impvar = exitValue.execute(context, out worked, out output);
                if (!worked)
                    return false;
                if (impvar.isNull() || (impvar.getDataType() != ImpDataTypes.INT32 && impvar.getDataType() != ImpDataTypes.INT64))
                {
                    output = "The exit value of EXIT must be an integer.";
                    return false;
                }
                // The value goes through dynamic to long so that both INT32 and INT64 convert. It
                // is also kept in explicitExitValue, which the top program applies again when it
                // finishes without an error.
                context.explicitExitValue = (int)(long)(dynamic)impvar.getValue();
                Environment.ExitCode = context.explicitExitValue;
            }
            context.stop();
            return true;
        }
    }
}
