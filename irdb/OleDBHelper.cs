/*
 * Abstracts building a DbConnection from a string and querying its provider and OLE DB support.
 */
using System.Data.Common;

namespace irdb;

public interface OleDBHelper
{
  DbConnection contructConn(String connString);

  String getProvider(DbConnection conn);

  bool supportsOleDB();

  bool isOledbConnection(DbConnection conn);
}
