

/*
 * Prints InMemoryDatabase's timings and the database's estimated memory size through ConLogger,
 * and always reports success with empty output.
 */
namespace irdb.import
{
	public class TimingsCommand : BaseCommand
	{

		public TimingsCommand() : base()
		{ }



		public override bool execute(ImpProgram context, out string output)
		{

			InMemoryDatabase.DisplayTimings();
			ConLogger.WriteLine("Estimated Memory Size of ME = " + context.db.getEstimatedSize());
			output = "";
			return true;
		}

		public override string getCommandDescription(ImpProgram context)
		{
			return "TIMINGS";
		}
	}
}
