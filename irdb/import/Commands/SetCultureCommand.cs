
/*
 * Sets both the default culture and the default date culture of InMemoryDatabase to one specific
 * culture named by an expression's text. An error is reported if .NET cannot create that culture.
 */
namespace irdb.import
{
	public class SetCultureCommand : BaseCommand
	{
		public ImpExpression expression;


		public SetCultureCommand(ImpExpression expression)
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
				string tmp = impvar.getValue().ToString();
				try
				{
					// CreateSpecificCulture maps a neutral name to a specific culture; for
					// example, "de" gives de-DE. Both static fields get the same object.
					InMemoryDatabase.defaultCultureDate = InMemoryDatabase.defaultCulture = System.Globalization.CultureInfo.CreateSpecificCulture(tmp);
				}
				catch (System.Exception ex)
				{
					output = "Error creating culture " + tmp;
                    return false;
                }
			}
			return worked;
		}

	}
}
