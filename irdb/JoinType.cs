/*
 * Join kinds: inner, left, right and full outer, with INNER as default.
 */
namespace irdb;

public enum JoinType
{
	INNER, LEFT, RIGHT, FULL_OUTER
}
