using System.Data.Common;
using System.Data.OleDb;
using irdb;

namespace irdbImport
  {
  public class ImportOleDBHelper : irdb.OleDBHelper
    {
  #region OleDB
    public DbConnection contructConn(string connString)
      {
      return new OleDbConnection(connString);
      }
    /// <summary>
    /// gets the provider of the conn by casting it as a OleDbConnection and getting the Provider value
    /// </summary>
    public string getProvider(DbConnection conn)
      {
      // Throws InvalidCastException when conn is not an OleDbConnection; check with
      // isOledbConnection first.
      return ((OleDbConnection)conn).Provider;
      }
    public bool supportsOleDB()
      {
      return true;
      }
    /// <summary>
    /// checks to see if the conn is type oledb
    /// </summary>
    public bool isOledbConnection(DbConnection conn)
      {
      bool returnMe = false;

      // A null conn gives false here rather than throwing.
      if(((object)conn) is OleDbConnection)
        {
        returnMe = true;
        }

      return returnMe;
      }
  #endregion 
    }
  }
