namespace irdb.import
{
    // The base of every statement of an import script (see irdbimport4.g4):
    // a command runs against the ImpProgram it belongs to and returns false,
    // with a message in output, when it fails.
    public abstract class BaseCommand : Command
    {
        public BaseCommand()
        {
        }

        /// <summary>
        /// Returns true on success; on false, output holds the message for the failure.
        /// </summary>
        public abstract bool execute(ImpProgram context, out string output);

        public abstract string getCommandDescription(ImpProgram context);
    }
}
