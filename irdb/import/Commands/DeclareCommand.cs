/*
 * Declares a variable and, if an initial value was given, assigns it through a SetCommand.
 */
namespace irdb.import
{
    // DECLARE @v [AS] type [= value]
    public class DeclareCommand : BaseCommand
    {
        public string variableName;
        public ImpDataTypes datatype;
        /// <summary>
        /// The initial value is wrapped in a SET on the same variable, so it follows the same
        /// assignment rules as a later SET.
        /// </summary>
        public SetCommand initialValue = null;

        public DeclareCommand(string variableName, ImpDataTypes datatype)
        {
            this.variableName = variableName;
            this.datatype = datatype;
        }

        public void setInitialValue(ImpExpression expression)
        {
            initialValue = new SetCommand(variableName, expression);
        }

        public override string getCommandDescription(ImpProgram context)
        {
            return "Declare " + variableName + " " + datatype.ToString();
        }

        public override bool execute(ImpProgram context, out string output)
        {
            output = "";
            // declare returns false when the name already exists, and a second DECLARE of the same
            // name fails.
            if (!ImpVarUtil.declare(context.variables, variableName, datatype))
            {
                output = "Variable " + variableName + " is already declared.";
                return false;
            }
            // If the initial assignment fails, the variable stays declared and the SET's message
            // is returned.
            if (initialValue != null)
                return initialValue.execute(context, out output);
            return true;
        }
    }
}
