/*
 * Evaluates an expression to a file path and loads the assembly at that path into the running
 * process with Assembly.LoadFrom. A missing file or a load exception gives a false return with a
 * message. An expression that fails to evaluate returns its own output.
 */
using System;
using System.Reflection;

namespace irdb.import
{
    public class LoadAssemblyCommand : BaseCommand
    {
        public ImpExpression expression;

        public LoadAssemblyCommand(ImpExpression expression)
        {
            this.expression = expression;
        }

        public override string getCommandDescription(ImpProgram context)
        {
            return "";
        }

        public override bool execute(ImpProgram context, out string output)
        {
            output= "";
            bool success = false;
            var evalResult = expression.execute(context, out success, out output);
            if (success)
            {
                // Any value type is accepted, and its ToString text is used as the path.
                String assemblyPath = evalResult.getValue().ToString();
                if (System.IO.File.Exists (assemblyPath))
                {
                    try
                    {
                        Assembly a = Assembly.LoadFrom(assemblyPath);
                        output = "";
                        success = true;
                    }
                    catch (Exception e)
                    {
                        // The exception detail goes only to the console log; the caller sees a
                        // short message.
                        ConLogger.WriteLine (e);
                        output = "Could not load Assembly " + assemblyPath;
                        success = false;
                    }
                }
                else
                {
                    output = "Assembly " + assemblyPath + " does not exist";
                    success = false;
                }
            }

            return success;
        }
    }
}
