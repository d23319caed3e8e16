/*
 * Mutable pair of ints marking the start and end of a range.
 */
namespace irdb;

public struct IndexRange
{
  public int startRange;
  public int endRange;
}
