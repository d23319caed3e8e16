/*
 * Evaluates the program and its arguments, starts the process, copies each line it writes to the
 * console log, and waits for it to end. Both values go through substitution after they are
 * evaluated. While waiting, the command checks every half second whether the script was cancelled,
 * and if so it kills the process. The command fails on cancellation, on a non-zero exit code, or
 * on any exception.
 */
using System;
using System.Diagnostics;

namespace irdb.import
{
    // CMDEXEC 'program' [, 'parameters']: runs a program, waits for it and fails
    // when it ends with a non-zero exit code. Its output goes to the console.
    public class CmdExecCommand : BaseCommand
    {
        public ImpExpression program;
        public ImpExpression parameters;

        public CmdExecCommand(ImpExpression program, ImpExpression parameters)
        {
            this.program = program;
            this.parameters = parameters;
        }

        public override string getCommandDescription(ImpProgram context)
        {
            return "CmdExec " + program?.ToString();
        }

        public override bool execute(ImpProgram context, out string output)
        {
            bool worked;
            ImpVar programVar = program.execute(context, out worked, out output);
            if (!worked)
                return false;
            string arguments = "";
            // The parameters are optional; when they are missing or NULL, the program runs with no
            // arguments.
            if (parameters != null)
            {
                ImpVar parametersVar = parameters.execute(context, out worked, out output);
                if (!worked)
                    return false;
                arguments = parametersVar.isNull() ? "" : context.substitute(parametersVar.getValue().ToString());
            }
            string programName = context.substitute(programVar.getValue().ToString());

            try
            {
                ProcessStartInfo startInfo = new ProcessStartInfo(programName, arguments);
                // .NET only allows redirecting standard output and standard error when shell
                // execute is off.
                startInfo.UseShellExecute = false;
                startInfo.RedirectStandardOutput = true;
                startInfo.RedirectStandardError = true;
                using (Process process = new Process())
                {
                    process.StartInfo = startInfo;
                    // Lines are forwarded as they arrive. A null Data value marks the end of the
                    // stream, so it is skipped.
                    process.OutputDataReceived += (sender, e) => { if (e.Data != null) ConLogger.WriteLine(e.Data); };
                    process.ErrorDataReceived += (sender, e) => { if (e.Data != null) ConLogger.WriteLine(e.Data); };
                    process.Start();
                    // The asynchronous reads must start after Start, or the data events never
                    // fire.
                    process.BeginOutputReadLine();
                    process.BeginErrorReadLine();
                    // Waiting in 500 ms steps is what lets cancellation be seen while the process
                    // runs. Kill(true) also ends the process's child processes.
                    while (!process.WaitForExit(500))
                    {
                        if (context.isCancelled())
                        {
                            process.Kill(true);
                            output = "Cancelled";
                            return false;
                        }
                    }
                    // The WaitForExit call without a timeout also waits for the redirected output
                    // events to finish, so the last lines are logged before the exit code is
                    // checked.
                    process.WaitForExit();
                    if (process.ExitCode != 0)
                    {
                        output = "CMDEXEC " + programName + " ended with exit code " + process.ExitCode.ToString();
                        return false;
                    }
                }
            }
            catch (Exception e)
            {
                output = "Could not run " + programName + ". " + e.Message;
                return false;
            }
            output = "";
            return true;
        }
    }
}
