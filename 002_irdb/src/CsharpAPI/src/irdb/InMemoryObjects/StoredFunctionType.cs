namespace irdb;

public enum StoredFunctionType
{
  INLINE_TABLE_VALUE,
  MULTILINE_TABLE,
  SCALAR,
  SQL_QUERY = INLINE_TABLE_VALUE // a function returning the result of one query
}
