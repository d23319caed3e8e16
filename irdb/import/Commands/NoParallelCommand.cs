/*
 * Turns off parallel compilation by clearing the static InMemoryDatabase.parallelCompile flag, a
 * process-wide setting; it takes no arguments and always succeeds.
 */
namespace irdb.import
{
    public class NoParallelCommand : BaseCommand
    {
        public NoParallelCommand()
        {
        }

        public override bool execute(ImpProgram context, out string output)
        {
            InMemoryDatabase.parallelCompile = false;

            output = "";
            return true;
        }

        public override string getCommandDescription(ImpProgram context)
        {
            return "NO PARALLEL";
        }
    }
}
