

namespace irdb.import
{
	/// <summary>
	/// Runs tryCommands. If they fail or throw, the error state is cleared and catchCommands run,
	/// and their result becomes this command's result.
	/// </summary>
	public class TryCommand : BaseCommand
	{

		public List<Command> tryCommands = new List<Command>();
		public List<Command> catchCommands = new List<Command>();

		public TryCommand() : base()
		{ }

		public void addTryCommand(Command command)
		{
			tryCommands.Add(command);
		}

		public void addCatchCommand(Command command)
		{
			catchCommands.Add(command);
		}

		public override string getCommandDescription(ImpProgram context)
		{
			return "";
		}

		public override bool execute(ImpProgram context, out string output)
		{
			output = "";
			// try - run commands
			bool worked = true;
			Exception catched = null;
			try
			{
				worked = context.executeCommands(tryCommands);
			}
			catch (Exception ex)
			{
				catched = ex;
				ConLogger.WriteLine(ex.Message);
			}

			// before running catch commands, if we have a true error we need to reset the exit code!
			if (!worked || catched != null)
			{
				// Without these resets, a failure handled by the catch block would still leave
				// ExitValue, ErrorDescription and the process exit code set. The exception message
				// is only logged.
				worked = true;
				context.ExitValue = 0;
				context.ErrorDescription = "";
				Environment.ExitCode = 0; // also reset exit code

				// catch - run these commands
				worked = context.executeCommands(catchCommands);
			}

			return worked;
		}

	}
}
