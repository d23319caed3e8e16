/*
 * Lists three save modes: in memory, CSV or Parquet.
 */
namespace irdb.import;
public enum SaveTableMode {
  INMEMORY, 
  CSV,
  PARQUET
}
