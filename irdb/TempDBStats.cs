/*
 * Public-field record of one table's compile status and the number of rows read.
 */
namespace irdb
{
	public class TempDBStats
	{
		public string tableName;

		public CompileStatus compileStatus;

		public long rowsRead;
	}
}
