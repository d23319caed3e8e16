/*
 * Kinds of stored function: inline table-valued, multiline table, or scalar, defaulting to inline.
 */
namespace irdb;

public enum StoredFunctionType
{
  INLINE_TABLE_VALUE,
  MULTILINE_TABLE,
  SCALAR
}
