
/*
 * Stores the value of a numeric expression as the static ImpProgram.minSizeToLoadBeforeGC, which
 * every ImpProgram in the process shares. Non-numeric results and failed evaluations return false.
 */
namespace irdb.import
{
	public class SetMinSizeToLoadBeforeGCCommand : BaseCommand
	{
		public ImpExpression expression;

		public SetMinSizeToLoadBeforeGCCommand(ImpExpression expression)
		{
			this.expression = expression;
		}

		public override string getCommandDescription(ImpProgram context)
		{
			return "Set MinSizeToLoadBeforeGC " + expression.ToString();
		}

		public override bool execute(ImpProgram context, out string output)
		{
			output = "";
			bool worked = true;
			ImpVar impvar = expression.execute(context, out worked, out output);
			if (!worked)
				return false;
            if (impvar.getDataType().IsNumeric())
            {
                // The dynamic cast converts any boxed numeric type at run time. For example, an
                // int 500 or a double 500.9 both become the long 500, where a direct unbox of an
                // int to long would throw.
                long longVal = (long)(dynamic)impvar.getValue();
                if (longVal < 0)
                {
                    output = "The first parameter for Set MinSizeToLoadBeforeGC should not be negative.";

				}
                ImpProgram.minSizeToLoadBeforeGC = longVal;
            }
            else
            {
                output = "The first parameter for Set MinSizeToLoadBeforeGC Command must be numeric";
                return false;
            }
            return worked;
		}

	}
}
