
/*
 * Evaluates a numeric expression and stores it in the static
 * InMemoryDatabase.lazyLoadConcurrentStreams, clamped to between 1 and the processor count. The
 * setting is therefore process-wide rather than per program.
 */
namespace irdb.import
{
	public class SetConcurrentStreamsCommand : BaseCommand
	{
		public ImpExpression expression;


		public SetConcurrentStreamsCommand(ImpExpression expression)
		{
			this.expression = expression;
		}

		public override string getCommandDescription(ImpProgram context)
		{
			return "Set ConcurrentStreams " + expression.ToString();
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
				InMemoryDatabase.lazyLoadConcurrentStreams = (int)impvar.getValue();
                // The value is clamped: for example, 0 becomes 1, and 64 becomes 8 on an
                // 8-processor machine.
                if (InMemoryDatabase.lazyLoadConcurrentStreams < 1)
					InMemoryDatabase.lazyLoadConcurrentStreams = 1;
                if (InMemoryDatabase.lazyLoadConcurrentStreams > Environment.ProcessorCount)
					InMemoryDatabase.lazyLoadConcurrentStreams = Environment.ProcessorCount;
			}
			else
			{
				output = "The first parameter for Set ConcurrentStreams Command must be numeric";
				return false;
			}
			return worked;
		}

	}
}
