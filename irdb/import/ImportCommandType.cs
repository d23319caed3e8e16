/*
 * Lists three import command kinds: table, SQL or file.
 */
namespace irdb.import;
public enum ImportCommandType {
  TABLE,
  SQL,
  FILE
}
