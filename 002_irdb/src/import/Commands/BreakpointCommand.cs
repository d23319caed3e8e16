namespace irdb.import
{
    // BREAKPOINT: ImpProgram.executeCommand hands control to the program's
    // breakpoint handler here (irdbTest ImpDebug); without a handler it does nothing.
    public class BreakpointCommand : BaseCommand
    {
        public BreakpointCommand()
        {
        }

        public override string getCommandDescription(ImpProgram context)
        {
            return "BREAKPOINT";
        }

        public override bool execute(ImpProgram context, out string output)
        {
            output = "";
            if (context.breakpointHandler != null && !context.breakpointHandler.autoCallback())
                context.breakpointHandler.handleBreakpoint(context);
            return true;
        }
    }
}
