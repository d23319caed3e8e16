/*
 * Runs a loop command for the import language: before each pass it evaluates the stored
 * where-expression against the program context, and while that yields true it hands the child
 * commands to the context to run. Child commands are appended with addCommand before execute is
 * called.
 */
using System.Collections.Generic;
using System.Data.Common;

namespace irdb
{
    namespace import
    {
        public class WhileCommand : BaseCommand
        {
            public ImpWhereExpression wexp = null;
            public List<Command> commands = new List<Command>();

            public WhileCommand(ImpWhereExpression wexp)
            {
                this.wexp = wexp;
            }

            public void addCommand(Command command)
            {
                this.commands.Add(command);
            }

            public override string getCommandDescription(ImpProgram context)
            {

                return "";
            }

            /// <summary>
            /// Loops until the condition is false, then returns true. A failed condition evaluation
            /// or a failed body run returns false at once, and output keeps whatever the condition
            /// evaluation last wrote.
            /// </summary>
            public override bool execute(ImpProgram context, out string output)
            {


                bool success = true;
                output = "";
                do
                {
                    ImpVariable<bool> result = this.wexp.execute(context, out success, out output);
                    if (!success)
                    {
                        return false;
                    }
                    if (result.value)
                    {
                        success = context.executeCommands(commands);
                        if (!success)
                        {
                            return false;
                        }

                    }
                    else
                    {
                        break;
                    }
                } while (1 == 1);


                return true;
            }
        }
    }
}
