/*
 * Index kinds with fixed int values zero to three, including ERROR.
 */
namespace irdb;

public enum InMemoryIndexType : int
{
	ONE_TO_ONE = 0,
	ONE_TO_MANY = 1,
	CLUSTERED = 2,
	ERROR = 3
}
