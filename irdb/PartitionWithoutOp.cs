/*
 * Partition-without modes; NONE is member zero and therefore any unset field's default.
 */
namespace irdb;

public enum PartitionWithoutOp
{
  NONE,
  EXPRESSION,
  FIRST,
  LAST
}
