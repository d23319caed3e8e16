
/*
 * Sets the static InMemoryDatabase.PRESERVE_GUID_DURING_IMPORT flag from a boolean expression.
 * Other types are rejected, and a failed evaluation returns false with the expression's message.
 */
namespace irdb.import
{
	public class SetPreserveUniqueIdentifierCommand : BaseCommand
	{
		public ImpExpression expression;


		public SetPreserveUniqueIdentifierCommand(ImpExpression expression)
		{
			this.expression = expression;
		}

		public override string getCommandDescription(ImpProgram context)
		{
			return "";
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
					InMemoryDatabase.PRESERVE_GUID_DURING_IMPORT = ((ImpVariable<bool>)impvar).value;
				else
				{
					output = "SET PRESERVE_UNIQUEIDENTIFIER requires a boolean type ";
					return false;
				}
			}
			return worked;
		}

	}
}
