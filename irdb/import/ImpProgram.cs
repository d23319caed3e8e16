using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace irdb.import
{
    // A parsed import script (irdbimport4Parser.parseProgram().prog) and the
    // state it runs in: the database it builds, its variables, its datasource
    // connections and its cancellation source. The commands run in order; the
    // first one that fails stops the program (TRY/CATCH can catch it).
    // EXIT and RETURN stop the program by cancelling its token, which a
    // SCRIPTEXEC child shares with its parent, so the stop travels up.
    public class ImpProgram
    {
        // MB loaded from database files (LOCAL_IRDB datasources) before a garbage collection
        public static long minSizeToLoadBeforeGC = 500;
        // bytes loaded since the last garbage collection
        public static long loadedFileSizeTally = 0;

        /// <summary>
        /// Run in order by execute(); a block command runs its own list through executeCommands
        /// instead.
        /// </summary>
        public List<Command> commands = new List<Command>();

        public InMemoryDatabase db;
        public ConcurrentDictionary<string, ImpVar> variables;
        public ConcurrentDictionary<string, UniConnection> connections;
        public CancellationTokenSource cts;
        public CancellationToken cancellationToken;

        public string outputfile = null;
        public string outputDir = "";
        public bool childProgram = false;
        public ImpBreakpointHandler breakpointHandler = null;

        // < 0 after a failing command
        public int ExitValue = 0;
        // the value given to EXIT
        public int explicitExitValue = 0;
        public string ErrorDescription = "";
        public string lastInMemoryError = "";
        public InMemoryTable tempTableToReturn = null;

        // DEBUG ON: each command is echoed before it runs
        public bool debug = false;

        // the script parameters: $(0) is the script, $(1).. the arguments
        public List<string> commandParameters = new List<string>();

        private bool stats = false;
        private int stepCount = 0;
        // EXIT or RETURN asked this program to stop
        private bool stopRequested = false;
        // the program a PARALLEL lane was cloned from (cloneContext): a stop reaches it too
        private ImpProgram parentProgram = null;

        public ImpProgram()
        {
            db = new InMemoryDatabase();
            variables = new ConcurrentDictionary<string, ImpVar>(StringComparer.OrdinalIgnoreCase);
            connections = new ConcurrentDictionary<string, UniConnection>(StringComparer.OrdinalIgnoreCase);
            cts = new CancellationTokenSource();
            cancellationToken = cts.Token;
        }

        /// <summary>
        /// Used only by cloneContext. The dictionaries are shared by reference, not copied, and cts
        /// and cancellationToken stay unset until cloneContext assigns them.
        /// </summary>
        private ImpProgram(InMemoryDatabase db, ConcurrentDictionary<string, ImpVar> variables, ConcurrentDictionary<string, UniConnection> connections)
        {
            this.db = db;
            this.variables = variables;
            this.connections = connections;
        }

        public void addCommand(Command command)
        {
            if (command != null)
                commands.Add(command);
        }

        public void setStats(bool stats)
        {
            this.stats = stats;
        }

        public bool isCancelled()
        {
            return cancellationToken.IsCancellationRequested;
        }

        // EXIT / RETURN: stop this program and every program sharing its token
        public void stop()
        {
            stopRequested = true;
            // Cancel on a disposed source throws ObjectDisposedException. It is ignored so the
            // stop still reaches parentProgram.
            try
            {
                if (cts != null && !cts.IsCancellationRequested)
                    cts.Cancel();
            }
            catch (ObjectDisposedException)
            {
            }
            // The stop walks up the chain of programs this one was cloned from. parentProgram is
            // set only by cloneContext, so the chain ends at the top program.
            if (parentProgram != null)
                parentProgram.stop();
        }

        // The arguments after irdbImport's script name; args[0] is the script itself.
        // Each one is $(n) in SQL text and table names, and the string variable @ARGn.
        public bool addCommandParameters(string[] args, out string error)
        {
            error = "";
            commandParameters.Clear();
            if (args == null)
                return true;
            for (int i = 0; i < args.Length; i++)
            {
                commandParameters.Add(args[i]);
                string variableName = "@ARG" + i.ToString();
                // Variables are never removed here, so a second call on the same variables fails
                // at @ARG0. By then commandParameters already holds args[0].
                if (!ImpVarUtil.declare(variables, variableName, ImpDataTypes.STRING))
                {
                    error = "Could not declare the parameter variable " + variableName + ". It is already declared.";
                    return false;
                }
                variables[variableName].setValue(args[i]);
            }
            return true;
        }

        // replaces the script parameters $(0), $(1) ... in a text
        public string substitute(string text)
        {
            if (text == null || commandParameters.Count == 0 || text.IndexOf("$(", StringComparison.Ordinal) < 0)
                return text;
            // Going from the highest index down, a value put in for $(n) that itself contains $(m)
            // with m < n is replaced as well. "$(1)" cannot match inside "$(10)" because of the
            // closing parenthesis.
            for (int i = commandParameters.Count - 1; i >= 0; i--)
            {
                text = text.Replace("$(" + i.ToString() + ")", commandParameters[i]);
            }
            return text;
        }

        // a program for the lanes of PARALLEL: it shares the database, the variables,
        // the connections and the settings; the caller gives it its own token
        public ImpProgram cloneContext()
        {
            ImpProgram clone = new ImpProgram(db, variables, connections);
            // Same source as the parent, so a stop in the lane cancels the parent's token.
            // parentProgram still carries the stop if the caller swaps in another token.
            clone.cts = cts;
            clone.cancellationToken = cancellationToken;
            clone.outputfile = outputfile;
            clone.outputDir = outputDir;
            clone.childProgram = true;
            clone.breakpointHandler = breakpointHandler;
            clone.debug = debug;
            // Same list object: addCommandParameters on the clone also clears and refills the
            // parent's list.
            clone.commandParameters = commandParameters;
            clone.stats = stats;
            clone.parentProgram = this;
            return clone;
        }

        // runs a block (IF, WHILE, TRY ...); false when a command failed or the program was stopped
        public bool executeCommands(List<Command> commandList)
        {
            foreach (Command command in commandList)
            {
                if (!executeCommand(command))
                    return false;
            }
            return true;
        }

        public bool executeCommand(Command command)
        {
            // A stopped program runs nothing more and records no error.
            if (isCancelled())
                return false;

            // stepping and breakpoints, as the SQL engine does it
            if (breakpointHandler != null)
            {
                // With autoCallback the handler is asked before every command. Otherwise it is
                // asked only when the step count given by the last breakpoint runs down to zero.
                if (breakpointHandler.autoCallback())
                {
                    breakpointHandler.handleBreakpoint(this);
                }
                else if (stepCount > 0)
                {
                    stepCount--;
                    if (stepCount == 0)
                    {
                        int nextSteps = breakpointHandler.handleBreakpoint(this);
                        if (nextSteps > 0)
                            stepCount = nextSteps;
                    }
                }
            }
            // A breakpoint never fails and is neither timed nor echoed.
            if (command is BreakpointCommand)
            {
                if (breakpointHandler != null && !breakpointHandler.autoCallback())
                {
                    int steps = breakpointHandler.handleBreakpoint(this);
                    if (steps > 0)
                        stepCount = steps;
                }
                return true;
            }

            string description = "";
            // The description is built only when it will be printed.
            if (debug || stats)
            {
                description = command.getCommandDescription(this);
                if (debug && description.Length > 0)
                    ConLogger.WriteLine(description);
            }

            Stopwatch watch = null;
            if (stats)
                watch = Stopwatch.StartNew();

            string output = "";
            bool success;
            try
            {
                success = command.execute(this, out output);
            }
            catch (OperationCanceledException)
            {
                success = false;
                output = "Operation Cancelled.";
            }
            if (output == null)
                output = "";

            if (stats)
            {
                watch.Stop();
                ConLogger.WriteLine((description.Length > 0 ? description : command.GetType().Name) + " took " + watch.ElapsedMilliseconds.ToString() + " ms.");
            }

            if (success && command is ReturnCommand)
                stop();

            // The stop check comes first so that EXIT or RETURN does not set ExitValue or the
            // process exit code.
            if (!success)
            {
                // a program that was stopped (EXIT/RETURN) unwinds without an error
                if (isCancelled() && (stopRequested || output.Length == 0 || output == "Operation Cancelled." || output == "Cancelled"))
                    return false;
                // a block (IF, WHILE, PARALLEL ...) whose command failed: the error is already recorded
                if (output.Length == 0 && ExitValue < 0)
                    return false;
                if (output.Length == 0)
                    output = "Command failed: " + command.getCommandDescription(this);
                // Set at once, even in a child program, so the process exit code is -1 even if the
                // failure is later caught.
                ErrorDescription = output;
                ExitValue = -1;
                Environment.ExitCode = -1;
                if (output.Length > 0)
                    ConLogger.WriteLine(output);
                return false;
            }

            if (output.Length > 0)
                ConLogger.WriteLine(output);
            return true;
        }

        // GC once the database files loaded since the last one pass minSizeToLoadBeforeGC MB
        public void collectGarbageIfNeeded()
        {
            // Decimal megabytes: with the default 500 the tally must pass 500,000,000 bytes. The
            // counters are static, so all programs in the process add to one tally.
            if (loadedFileSizeTally > minSizeToLoadBeforeGC * 1000000)
            {
                if (InMemoryDatabase.DEBUG_RELOADGC)
                    ConLogger.WriteLine(DateTime.Now.ToString() + " Garbage collection triggered after loading " + loadedFileSizeTally.ToString() + " bytes.");
                // Reset before collecting, so loading restarts the count from zero.
                loadedFileSizeTally = 0;
                Util.gcCollect();
            }
        }

        public bool execute()
        {
            Stopwatch watch = Stopwatch.StartNew();
            bool success = true;
            // The garbage check runs only after a command that succeeded.
            foreach (Command command in commands)
            {
                if (!executeCommand(command))
                {
                    success = false;
                    break;
                }
                collectGarbageIfNeeded();
            }
            // A negative ExitValue counts as failure even when every command in the loop returned
            // true.
            if (ExitValue < 0)
                success = false;

            // Child programs share the connections and the database with the top program, so only
            // the top program closes or disposes them.
            if (!childProgram)
            {
                foreach (KeyValuePair<string, UniConnection> connection in connections)
                {
                    try
                    {
                        // A failing Close is logged and the remaining datasources are still
                        // closed.
                        connection.Value.Close();
                    }
                    catch (Exception e)
                    {
                        ConLogger.WriteLine("Error closing datasource " + connection.Key + ". " + e.Message);
                    }
                }
                connections.Clear();

                // A failure overrides the EXIT value. An EXIT value of 0 leaves the exit code as
                // it was.
                if (ExitValue < 0)
                    Environment.ExitCode = ExitValue;
                else if (explicitExitValue != 0)
                    Environment.ExitCode = explicitExitValue;

                if (stats)
                {
                    watch.Stop();
                    InMemoryDatabase.DisplayTimings();
                    ConLogger.WriteLine("Script took " + watch.ElapsedMilliseconds.ToString() + " ms. Estimated Memory Size = " + db.getEstimatedSize().ToString());
                }
                // After this the program cannot be run again.
                db.Dispose();
            }
            return success;
        }
    }
}
