/*
 * Load states as ints; ERROR is negative, the rest count up from zero.
 */
namespace irdb;

public enum LoadStatus : int
{
	ERROR = -1,
	NOT_LOADED = 0,
	LOADING = 1,
	LOADED = 2,
	RELOADING = 3
}
