/*
 * Evaluates one script expression and hands its value to the database as a constant column. It
 * accepts only 32-bit integers, 64-bit integers and strings.
 */
namespace irdb.import
{
    // ADD CONSTANT COLUMN name = value
    // Adds the column, holding the value, to every columnized table that lacks it.
    public class AddConstantColumnCommand : BaseCommand
    {
        public string columnName;
        public ImpExpression expression;

        public AddConstantColumnCommand(string columnName, ImpExpression expression)
        {
            this.columnName = columnName;
            this.expression = expression;
        }

        public override string getCommandDescription(ImpProgram context)
        {
            return "Add Constant Column " + columnName;
        }

        public override bool execute(ImpProgram context, out string output)
        {
            bool worked;
            // If evaluating the expression fails, the command ends with the expression's own
            // message in output.
            ImpVar impvar = expression.execute(context, out worked, out output);
            if (!worked)
                return false;
            // A NULL value is refused before the switch, so the casts below never see a null
            // value.
            if (impvar.isNull())
            {
                output = "The value of constant column " + columnName + " cannot be NULL.";
                return false;
            }
            // The cast follows the data type the variable reports, and each type goes to its own
            // addConstantColumn overload. Any other type, such as a boolean, ends in the message
            // under default.
            switch (impvar.getDataType())
            {
                case ImpDataTypes.INT32:
                    context.db.addConstantColumn((int)impvar.getValue(), columnName);
                    break;
                case ImpDataTypes.INT64:
                    context.db.addConstantColumn((long)impvar.getValue(), columnName);
                    break;
                case ImpDataTypes.STRING:
                    context.db.addConstantColumn((string)impvar.getValue(), columnName);
                    break;
                default:
                    output = "The value of constant column " + columnName + " must be an integer or a string.";
                    return false;
            }
            return true;
        }
    }
}
