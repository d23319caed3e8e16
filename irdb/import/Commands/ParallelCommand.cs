using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace irdb.import
{
    /// <summary>
    /// PARALLEL runs its commands side by side, one lane per command, and waits until every lane
    /// has finished.
    /// </summary>
    public class ParallelCommand : BaseCommand
    {
        public List<Command> commands = new List<Command>();

        public ParallelCommand()
        {
        }

        public void addCommand(Command command)
        {
            commands.Add(command);
        }

        public override string getCommandDescription(ImpProgram context)
        {
            return "";
        }

        public override bool execute(ImpProgram context, out string output)
        {
            bool success = true;
            output = "";

            // Each parallel lane runs against its own clone of the parent context.
            var childContext = context.cloneContext();

            // Create a linked cancellation token source that cancels all parallel lanes
            // when the parent context is cancelled OR when any lane fails.
            var parallelTokenSource = new CancellationTokenSource();
            var parallelToken = parallelTokenSource.Token;
            var linkedSource = CancellationTokenSource.CreateLinkedTokenSource(
                context.cancellationToken, parallelToken);
            childContext.cancellationToken = linkedSource.Token;
            childContext.cts = linkedSource;

            // Every lane is cloned from the parent, not from childContext, which only gathers the
            // lanes' exit values. All lanes share linkedSource, so cancelling the parent reaches
            // them, but cancelling the lanes never touches the parent.
            var laneContexts = new ImpProgram[commands.Count];
            for (int ii = 0; ii < commands.Count; ii++)
            {
                laneContexts[ii] = context.cloneContext();
                laneContexts[ii].cancellationToken = linkedSource.Token;
                laneContexts[ii].cts = linkedSource;
            }

            Parallel.For(0, commands.Count, delegate(int kk)
            {
                // A lane that starts after a failure skips its command. Lanes that are already
                // running only see the cancelled token.
                if (success && !laneContexts[kk].executeCommand(commands[kk]))
                {
                    success = false;
                    // Cancel sibling lanes immediately on failure
                    parallelTokenSource.Cancel();
                }
            });

            // Lanes are scanned in index order, so when several set an exit value, the
            // highest-indexed one wins.
            foreach (var laneContext in laneContexts)
            {
                if (laneContext.ExitValue != 0)
                    childContext.ExitValue = laneContext.ExitValue;
                if (laneContext.explicitExitValue != 0)
                    childContext.explicitExitValue = laneContext.explicitExitValue;
            }

            // Copy a non-zero exit value of the lanes up to the parent; a zero
            // leaves any exit value already on the parent in place.
            if (childContext.ExitValue != 0)
                context.ExitValue = childContext.ExitValue;
            if (childContext.explicitExitValue != 0)
                context.explicitExitValue = childContext.explicitExitValue;

            // Disposed only after Parallel.For has returned, when no lane can still be using the
            // tokens.
            parallelTokenSource.Dispose();
            linkedSource.Dispose();

            return success;
        }
    }
}
