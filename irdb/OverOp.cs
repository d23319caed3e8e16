/*
 * Window operations; NONE is member zero, so it is the default value.
 */
namespace irdb;

public enum OverOp
{
    NONE,
    SUM,
    RANK,
    DENSE_RANK,
    MIN,
    MAX
}
