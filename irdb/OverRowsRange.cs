/*
 * Frame choices: the whole partition, or rows unbounded preceding; ENTIRE_PARTITION is the
 * default.
 */
namespace irdb;

public enum OverRowsRange
{
  ENTIRE_PARTITION,
  ROWS_UNBOUNDED_PRECEDING
}
