/*
 * Runs a script given as text at run time: the expression's value is parsed with the same import
 * grammar as a script file, and the resulting program runs inside the current one. The child
 * shares the parent's database, variables, connections, output file and cancellation, so tables
 * and variables it creates remain visible afterwards. A parse error, a negative exit value, a
 * non-empty error description or any other exception gives a false result.
 */
using System;
using Antlr4.Runtime;

namespace irdb.import
{
    public class ScriptExecCommand : BaseCommand
    {
        public ImpExpression expression;

        public ScriptExecCommand(ImpExpression expression)
        {
            this.expression = expression;
        }

        public override string getCommandDescription(ImpProgram context)
        {
            return "Executing Script";
        }

        public override bool execute(ImpProgram context, out string output)
        {
            output = "";
            bool success = false;
            var expVar = expression.execute(context, out success, out output);
            if (!success)
            {                
                return false;
            }

            string scriptString = expVar.getValue().ToString();
            try
            {
                AntlrInputStream inputStream = new AntlrInputStream(scriptString);

                irdbimport4Lexer lexer = new irdbimport4Lexer(inputStream);
                CommonTokenStream commonTokenStream = new CommonTokenStream(lexer);
                irdbimport4Parser parser = new irdbimport4Parser(commonTokenStream);
                // The catch for ParseCanceledException below reports parse failures together with
                // the full script text.
                parser.ErrorHandler = new MyBailErrorStrategy();
                irdbimport4Parser.ParseProgramContext tree = parser.parseProgram();

                ImpProgram childProgram = tree.prog;
                if (childProgram != null)
                {
                    childProgram.outputfile = context.outputfile;
                    childProgram.connections = context.connections;
                    childProgram.db = context.db;
                    childProgram.variables = context.variables;
                    childProgram.childProgram = true;
                    // SCRIPTEXEC shares the parent's control state so RETURN/EXIT inside
                    // the executed script propagates back. ErrorDescription stays its own
                    // so the formatted "encountered the following error" message can be
                    // distinguished from a naturally empty parent description.
                    childProgram.cts = context.cts;
                    childProgram.cancellationToken = context.cancellationToken;
                    childProgram.execute();
                }

                // A negative exit value or any error text counts as failure; a positive exit value
                // with no error text still returns true.
                if ((childProgram.ExitValue < 0) || (childProgram.ErrorDescription.Length > 0))
                {
                    output = "SCRIPTEXEC encountered the following error.\n "
                        + childProgram.ErrorDescription;
            
                    return false;
                }
            }
            catch (Antlr4.Runtime.Misc.ParseCanceledException e)
            {
                // The whole script text is included so the failing statement can be found in it.
                output = "Error Found in SCRIPTEXEC parsing statement.\n" + scriptString;
                return false;
            }
            catch (Exception e)
            {
                ConLogger.WriteLine (e.ToString());
                output = "Exception caught trying to run SCRIPTEXEC";
                return false;
            }
            return true;
        }
    }
}
