using System.Data;
using System.Data.Common;
using System.Data.Odbc;
using System.Data.SqlClient;

namespace irdb.import
{
	/// <summary>
	/// Imports every user table of a named datasource into the program's database, with one
	/// ImportCommand per table. It handles database connections, local IRDB sources and remote IRDB
	/// sources.
	/// </summary>
	public class SlurpCommand : BaseCommand
	{

		public string datasourceName;

		public SlurpCommand(string datasourceName)
		{
			this.datasourceName = datasourceName;
		}

		public override string getCommandDescription(ImpProgram context)
		{
			return "Slurp Datasource " + datasourceName;
		}

		/// <summary>
		/// Classifies the connection as "SQLServer", "Access", "mysql", or the raw provider or
		/// driver name. With no connection it falls back to DBConfig.DatabaseType, prefixed with
		/// "Remote " for remote IRDB sources.
		/// </summary>
		public static string getDatabaseType(DbConnection conn, DatasourceType datasourceType)
		{
			if (conn != null)
			{
				if (conn is SqlConnection)
					return "SQLServer";
				if (conn.DataSource == "ACCESS")
					return "Access";
				string provider = "";
				String TypeOfConn = conn.GetType().ToString();
				ConLogger.WriteLine("Database=" + conn.Database);
				if (conn is OdbcConnection)
					provider = ((OdbcConnection)conn).Driver;
				OleDBHelper oleHelper = DBConfig.oledbHelper;
				if (oleHelper.supportsOleDB() && oleHelper.isOledbConnection(conn))
					provider = oleHelper.getProvider(conn);
				
				// A provider containing sqlncli counts as SQL Server. A provider starting with
				// "my" in any case, or a connection class name containing MySql, counts as mysql.
				// An empty provider stays empty.
				if (provider.ToLower().IndexOf("sqlncli") >= 0)
					provider = "SQLServer";
				else if (String.Compare(provider.Left(2), "my", StringComparison.OrdinalIgnoreCase) == 0 || TypeOfConn.IndexOf("MySql") >= 0)
					provider = "mysql";
				ConLogger.WriteLine("Provider=" + provider);
				return provider;
			}
			else if (ImportExtensions.IsRemoteIRDBConn(datasourceType))
				return "Remote " + DBConfig.DatabaseType;
			return DBConfig.DatabaseType;
		}

		public override bool execute(ImpProgram context, out string output)
		{
			output = "";
			if (!context.connections.ContainsKey(datasourceName))
			{
				output = "Could not find Datasource " + datasourceName;
				return false;
			}
			bool worked = true;
			UniConnection uniConn = context.connections[datasourceName];
			DbConnection conn = uniConn.getConnInstance(out worked, out output, context.cancellationToken);
			if (!worked)
				return false;
			InMemoryDatabase irdb = uniConn.irdb;
			if (conn != null)
			{
				ConLogger.WriteLine(conn.Database);
				ConLogger.WriteLine(conn.DataSource);
			}

			// conn may be null here, and getDatabaseType then falls back to the DBConfig settings.
			string dbType = SlurpCommand.getDatabaseType(conn, uniConn.type);
			ConLogger.WriteLine("Database Type =" + dbType);
			//      get list of tables
			if (uniConn.type.IsDBConn())
			{
				DataTable tables = null;
				try
				{
					// The schema listing may include views and system tables, which are filtered
					// out below.
					tables = conn.GetSchema("Tables");
				}
				catch (Exception ex)
				{
					output = "Could not list Tables in Datasource " + datasourceName;
					// The connection is handed back to uniConn on every exit path from this
					// branch, whether it fails, is cancelled or succeeds.
					uniConn.returnConn(conn);
					return false;
				}

				// .. create import command for each one
				// .. execute it
				foreach (DataRow dr in tables.Rows)
				{
					string tableName = dr.Field<string>("TABLE_NAME");
					string tableType = dr.Field<string>("TABLE_TYPE");
					if (context.isCancelled())
					{
						output = "Cancelled";
						uniConn.returnConn(conn);
						return false;
					}
					// SQL Server system tables (schema "sys") are skipped. The schema column name
					// differs between SqlClient and ODBC drivers, so it is looked up per
					// connection kind.
					if (dbType == "SQLServer")
					{
						string tableSchema = "";
						if (conn is SqlConnection)
						{

							// DataRow column lookup falls back to ignoring case, so this name
							// finds the TABLE_SCHEMA column.
							tableSchema = dr.Field<string>("TABLE_SCHEMa");
						}
						else
						// SQL Server (via ODBC) and others have different names for the columns..
						{
							String tableSchemaColName = "TABLE_SCHEM";
							if (!tables.Columns.Contains(tableSchemaColName))
								tableSchemaColName = "TABLE_SCHEMA";

							tableSchema = dr.Field<string>(tableSchemaColName);
						}
						if (tableSchema == "sys")
							continue;


					}
					// Access system tables carry MSys in the name. Views and other non-table types
					// are also skipped, whatever case the type name uses.
					if (dbType == "Access" && tableName.IndexOf("MSys") >= 0)
						continue;
					if (tableType.ToLower() != "table" && tableType.ToLower() != "base table")
						continue;
					ImportCommand impCommand = new ImportCommand(tableName);
					string tableNameEscaped = tableName;
					// Identifiers are quoted per dialect and the closing quote character is
					// doubled, so a table named a]b becomes [a]]b] and a`b becomes `a``b`.
					if (dbType == "Access" || dbType == "SQLServer")
						tableNameEscaped = "[" + tableName.Replace("]", "]]") + "]";
					else if (dbType == "mysql")
						tableNameEscaped = "`" + tableName.Replace("`", "``") + "`";
					else if (conn is OdbcConnection)
						tableNameEscaped = "\"" + tableName.Replace("\"", "\"\"") + "\"";

					ImportCommandStep impStep = new ImportCommandStep(ImportCommandType.SQL, datasourceName, "select * from " + tableNameEscaped);
					impCommand.addStep(impStep);
					ConLogger.WriteLine(impCommand.getCommandDescription(context));
					// The first failing table stops the slurp. Tables imported before it stay in
					// the database.
					if (!impCommand.execute(context, out output))
					{
						uniConn.returnConn(conn);
						return false;
					}


				}
				uniConn.returnConn(conn);
			}
			else if (uniConn.isLocalIRDB())
			{
				// The loop runs over a copy of the table names, so tables added during the loop do
				// not affect it.
				List<String> tableNames = new List<String>(irdb.getTableNames());
				foreach (String tableName in tableNames)
				{
					// if we already have one with this name, use that one 
					if (context.db.getTable(tableName) != null)
					{
						// A table with this name already exists in the target, so the rows go
						// through an SQL import into it instead of replacing it with a clone.
						ImportCommand impCommand = new ImportCommand(tableName);
						string tableNameEscaped = "[" + tableName.Replace("]", "]]") + "]";
						ImportCommandStep impStep = new ImportCommandStep(ImportCommandType.SQL, datasourceName, "select * from " + tableNameEscaped);
						impCommand.addStep(impStep);
						ConLogger.WriteLine(impCommand.getCommandDescription(context));
						if (!impCommand.execute(context, out output))
							return false;
					}
					// otherwise add a copy
					else
					{
						ConLogger.WriteLine("Importing Table " + tableName);
						InMemoryTable inMemoryTable = irdb.getTable(tableName);
						// The source table is fully loaded before cloning so that the copy carries
						// its data.
						inMemoryTable.makeSureTableIsLoaded(irdb);
						// do the clone and add it to DB
						InMemoryTable newTable = InMemoryTable.Clone(inMemoryTable);
						// The clone is registered under the same name it has in the source.
						newTable.setTableName(tableName);
						context.db.add(tableName, newTable);
					}
				}
			}
			else if (uniConn.isRemoteIRDB())
			{

				irdbcom com = uniConn.getIrdbCom();
				if (com == null)
				{
					output = "Could not connect to " + uniConn.sourceName;
					return false;
				}
				// The irdbcom is returned to uniConn before the imports start. Each ImportCommand
				// reaches the source again through datasourceName.
				Object[] tables = com.remoteListTables();
				if (tables == null)
				{
					output = "Error, trying to get table list from " + uniConn.sourceName;
					uniConn.returnIrdbCom(com);
					return false;
				}
				uniConn.returnIrdbCom(com);
				// Remote tables always go through an SQL import with bracket quoting, whether or
				// not a table of that name already exists here.
				foreach (string tableName in tables)
				{
					ImportCommand impCommand = new ImportCommand(tableName);
					string tableNameEscaped = "[" + tableName.Replace("]", "]]") + "]";
					ImportCommandStep impStep = new ImportCommandStep(ImportCommandType.SQL, datasourceName, "select * from " + tableNameEscaped);
					impCommand.addStep(impStep);
					ConLogger.WriteLine(impCommand.getCommandDescription(context));
					if (!impCommand.execute(context, out output))
						return false;
				}
			}
			return true;
		}

	}

}
