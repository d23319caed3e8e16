/*
 * Two values, THREAD_SETUP and INNER_ASSIGN, selecting a join code-generation step.
 */
namespace irdb;

public enum JoinCodeGen
{
	THREAD_SETUP, INNER_ASSIGN
}
