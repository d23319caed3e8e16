namespace irdb.import
{
    // BREAKPOINT: ImpProgram.executeCommand hands control to the program's
    // breakpoint handler here (irdbTest ImpDebug), and does not run the command
    // itself; without a handler it does nothing.
    public class BreakpointCommand : BaseCommand
    {
        public BreakpointCommand()
        {
        }

        public override string getCommandDescription(ImpProgram context)
        {
            return "BREAKPOINT";
        }

        /// <summary>
        /// Succeeds with empty output so that a breakpoint reached without a handler never stops
        /// the script.
        /// </summary>
        public override bool execute(ImpProgram context, out string output)
        {
            output = "";
            return true;
        }
    }
}
