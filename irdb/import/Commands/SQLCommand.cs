

/*
 * Runs one SQL text against context.db after variable substitution. It reports success only when
 * the database leaves no error text and returns a table, and it does not keep the returned table.
 */
namespace irdb.import
{
	public class SQLCommand : BaseCommand
	{
		public string sql;

		public SQLCommand(string sql)
		{
			this.sql = sql;
		}

		public override string getCommandDescription(ImpProgram context)
		{
			return "Exec " + sql.Trim();
		}

		public override bool execute(ImpProgram context, out string output)
		{
			String lastColumn;
			// Substitution works on a local copy of the text each run, so the sql field keeps its
			// placeholders for later runs.
			String sql = context.substitute(this.sql);
			InMemoryTable inMemoryTable = null;
			try
			{
				inMemoryTable = context.db.execute(sql, context.variables, out output, out lastColumn, context.cancellationToken);
				context.lastInMemoryError = output;
			}
			catch (Exception ex)
			{
				output = "Exception, while trying to execute sql " + sql;
			}
			// Any non-empty output fails the command before the null-table check is reached,
			// whether the database wrote it or the catch did.
			if (output.Length > 0)
				return false;
			if (inMemoryTable == null)
			{
				output = "General Error trying to execute sql " + sql;
				return false;
			}
			return true;
		}

	}
}
