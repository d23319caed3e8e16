
/*
 * Turns the static InMemoryDatabase.DEBUG_IMPORT flag on or off from a boolean expression. Any
 * other type is rejected, and a failed evaluation returns false with the expression's message.
 */
namespace irdb.import
{
	public class SetDebugImportCommand : BaseCommand
	{
		public ImpExpression expression;


		public SetDebugImportCommand(ImpExpression expression)
		{
			this.expression = expression;
		}

		public override string getCommandDescription(ImpProgram context)
		{
			return "Set DebugImport " + expression.ToString();
		}

		public override bool execute(ImpProgram context, out string output)
		{
			output = "";
			bool worked = false;
			ImpVar impvar = expression.execute(context, out worked, out output);
			if (worked)
			{
				// Only a BOOLEAN result reaches the ImpVariable<bool> cast.
				if (impvar.getDataType() == ImpDataTypes.BOOLEAN)
					InMemoryDatabase.DEBUG_IMPORT = ((ImpVariable<bool>)impvar).value;
				else
				{
					output = "SET DebugImport requires a boolean type ";
					return false;
				}
			}
			return worked;
		}

	}
}
