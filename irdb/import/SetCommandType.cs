/*
 * Lists three set targets: a variable, a table field, or a table field with a row.
 */
namespace irdb.import;
public enum SetCommandType {
  VARIABLE,
  TABLE_FIELD,
  TABLE_FIELD_WITH_ROW

}
