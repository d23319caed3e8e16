/*
 * Evaluates the condition once and runs either the THEN or the ELSE block through the program,
 * returning whether that block finished. An IF without ELSE runs an empty list and succeeds when
 * the condition is false.
 */
using System.Collections.Generic;

namespace irdb.import
{
    // IF cond [THEN] ... [ELSE ...] END IF
    public class IfCommand : BaseCommand
    {
        public ImpWhereExpression wexp = null;
        public List<Command> thenCommands = new List<Command>();
        public List<Command> elseCommands = new List<Command>();

        public IfCommand(ImpWhereExpression wexp)
        {
            this.wexp = wexp;
        }

        public void addThenCommand(Command command)
        {
            thenCommands.Add(command);
        }

        public void addElseCommand(Command command)
        {
            elseCommands.Add(command);
        }

        public override string getCommandDescription(ImpProgram context)
        {
            return "";
        }

        public override bool execute(ImpProgram context, out string output)
        {
            bool success = true;
            output = "";
            ImpVariable<bool> result = wexp.execute(context, out success, out output);
            // A failed condition skips both blocks. A failing block returns false with empty
            // output, and the program keeps the error the inner command recorded.
            if (!success)
                return false;
            if (result.value)
                return context.executeCommands(thenCommands);
            return context.executeCommands(elseCommands);
        }
    }
}
