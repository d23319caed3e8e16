/*
 * Evaluates a boolean and uses it to switch both the program's command echo and the database's SQL
 * step tracing.
 */
namespace irdb.import
{
    // DEBUG ON|OFF: echoes each command of the script before it runs and
    // prints the steps of the SQL it runs (InMemoryDatabase.DEBUG_SQL_STEPS)
    public class DebugCommand : BaseCommand
    {
        public ImpExpression expression;

        public DebugCommand(ImpExpression expression)
        {
            this.expression = expression;
        }

        public override string getCommandDescription(ImpProgram context)
        {
            // A constant shows as ON or OFF; any other expression shows as its expression text.
            if (expression.type == ImpExpType.BOOL_CONST)
                return "DEBUG " + (expression.boolconst ? "ON" : "OFF");
            return "DEBUG " + expression.ToString();
        }

        public override bool execute(ImpProgram context, out string output)
        {
            bool worked;
            ImpVar impvar = expression.execute(context, out worked, out output);
            if (!worked)
                return false;
            // Only a value of type BOOLEAN is accepted; strings or numbers such as 1 are refused.
            if (impvar.getDataType() != ImpDataTypes.BOOLEAN)
            {
                output = "The parameter of DEBUG must be ON, OFF or a boolean";
                return false;
            }
            bool on = (bool)impvar.getValue();
            context.debug = on;
            // This flag is set on the InMemoryDatabase class, not on context.db.
            InMemoryDatabase.DEBUG_SQL_STEPS = on;
            return true;
        }
    }
}
