
/*
 * Reads a SQL script from a file whose name comes from an expression, then runs it like a single
 * SQL command. The text goes through context.substitute and is executed by context.db. Success
 * needs empty error output and a returned table. A name with no directory part is retried under
 * the current directory.
 */
namespace irdb.import;

public class SqlFileCommand : BaseCommand
{
	public ImpExpression fileName = null;
	private string actualFileName;

	public SqlFileCommand() : base()
	{ }

	public void setFileName(ImpExpression fileName)
	{
		this.fileName = fileName;
	}

	/// <summary>
	/// Evaluates the file-name expression on each call, so the description shows the current name,
	/// or an empty name if evaluation fails.
	/// </summary>
	public override string getCommandDescription(ImpProgram context)
	{
		string output;
		bool success=false;
		ImpVar impFIleName = fileName.execute(context, out success, out output);
		string content = "";
		if (success)
			content = impFIleName.getValue().ToString();
		return "Exec SQL File " + content;
	}

	public override bool execute(ImpProgram context, out string output)
	{
		string lastColumn;
		string file_name = null;
		if (fileName != null)
		{
			bool success = false;
			ImpVar impFileName = fileName.execute(context, out success, out output);
			if (success)
				file_name = impFileName.getValue().ToString();
			else
				return false;
		}
		if (!File.Exists(file_name))
		{
			// Only a bare name such as "load.sql" is retried as the current directory plus the
			// name. A missing path that has a directory part fails at once.
			if (Path.GetDirectoryName(file_name).Length == 0)
				file_name = Directory.GetCurrentDirectory() + Path.DirectorySeparatorChar + file_name;

			if (!File.Exists(file_name))
			{

				output = "File " + file_name + "  does not exist. ";
				return false;
			}
		}
		// read the file into a string...
		string sql ="";
		try
		{
			// The whole file is read into one string and handed to the database as a single text.
			sql = File.ReadAllText(file_name);
		}
		catch (Exception ex)
		{
			output = "Error Reading file " + this.fileName?.ToString();
			return false;
		}
		// Substitution runs on the file's text after reading, so placeholders inside the script
		// are replaced from the program's variables.
		sql = context.substitute(sql);

		InMemoryTable inMemoryTable = null;
		try
		{
			inMemoryTable = context.db.execute(sql, context.variables, out output, out lastColumn, context.cancellationToken);
			context.lastInMemoryError = output;
		}
		catch (Exception ex)
		{
			output = "Exception, while trying to execute sql file " + file_name;
		}
		// Either database error text or the catch's message makes the command fail.
		if (output.Length > 0)
			return false;
		if (inMemoryTable == null)
		{
			output = "General Error trying to execute sql file " + file_name;
			return false;
		}
        return true;
	}
}
