/*
 * Evaluates an assembly name and a class name, logs both, and passes them to Util.initCustomIO.
 */
using System;

namespace irdb.import
{
    // CUSTOMIO 'assembly', 'class': installs the custom IO (encryption) class
    // the database files are read and written with, as the server's customio setting does
    public class CustomIOCommand : BaseCommand
    {
        public ImpExpression assemblyName;
        public ImpExpression className;

        public CustomIOCommand(ImpExpression assemblyName, ImpExpression className)
        {
            this.assemblyName = assemblyName;
            this.className = className;
        }

        public override string getCommandDescription(ImpProgram context)
        {
            return "CustomIO";
        }

        public override bool execute(ImpProgram context, out string output)
        {
            bool worked;
            // Both expressions are evaluated before anything is logged or loaded, so a failure in
            // either one leaves the custom IO setting untouched.
            ImpVar assemblyVar = assemblyName.execute(context, out worked, out output);
            if (!worked)
                return false;
            ImpVar classVar = className.execute(context, out worked, out output);
            if (!worked)
                return false;
            // The values are used as evaluated, without context.substitute, unlike in CMDEXEC and
            // DATASOURCE.
            string assembly = assemblyVar.getValue().ToString();
            string classname = classVar.getValue().ToString();
            ConLogger.WriteLine("CustomIO Assembly=" + assembly);
            ConLogger.WriteLine("CustomIO Classname=" + classname);
            try
            {
                // A false return and a thrown exception are reported with different messages, and
                // only the exception's message includes details from the loader.
                if (!Util.initCustomIO(assembly, classname))
                {
                    output = "Error occurred trying to launch customio assembly process.";
                    return false;
                }
            }
            catch (Exception e)
            {
                output = "The following Exception was generated when calling the CustomIO Process. " + e.Message;
                return false;
            }
            // The success line is logged only after initCustomIO returned true without throwing.
            ConLogger.WriteLine("CustomIO Successfully Initialized.");
            return true;
        }
    }
}
