/*
 * Import command contract: execute returns success plus output text; descriptions take the
 * program.
 */
namespace irdb.import;

public interface Command
{
	bool execute(ImpProgram context, out String output);
	String getCommandDescription(ImpProgram context);
}
