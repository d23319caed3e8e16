/*
 * Internal loading states with fixed codes; NOT_INITIALIZED is zero and so the default.
 */
namespace irdb;

internal enum RosLoadingStatus : int
{
    NOT_INITIALIZED = 0,
    LOADING = 1,
    LOADED = 2,
    FAILED = 3
}
