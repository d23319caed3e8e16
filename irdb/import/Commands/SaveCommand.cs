/*
 * Writes the whole current database to a file: by default the program's outputfile, otherwise the
 * text of a file name expression. When verify is set, the saved file is loaded into a fresh
 * InMemoryDatabase and compared with the live one. Exceptions are logged and reported as a save
 * error.
 */
using System;

namespace irdb.import
{
    // The Save command just saves the current database.
    public class SaveCommand : BaseCommand
    {
        public ImpExpression fileName;        
        public Boolean verify = false;

        public SaveCommand()
        {
        }

        public void setFileName(ImpExpression fileName)
        {
            this.fileName = fileName;
        }

        public override bool execute(ImpProgram context, out string output)
        {
            output = "";
            // Program sets outputfile to the script's directory and name with the database
            // extension; where it is null and no name expression is given, the check below rejects
            // the command.
            string actualFileName = context.outputfile;
            if (fileName != null)
            {
                bool success = false;
                var impVar = fileName.execute(context, out success, out output);
                if (success)
                {
                    // A given file name expression replaces the default, and its value's ToString
                    // text is the path.
                    actualFileName = impVar.getValue().ToString();
                }
                else
                {
                    return false;
                }
            }

            if (actualFileName == null)
            {
                output = "No Save File Name Specifed. You cannot use the SAVE command in this context.";
                return false;
            }

            try
            {
                bool success = context.db.save(actualFileName, context.cancellationToken);
                if (!success)
                    output = "Error saving " + actualFileName;
                ConLogger.WriteLine("Saved output File." + actualFileName);

                if (verify)
                {
                    ConLogger.WriteLine("Verifying ");

                    // Open the database and compare.
                    InMemoryDatabase db = new InMemoryDatabase(actualFileName, context.cancellationToken);
                    // Verification re-reads the file from disk, so it checks what was written
                    // rather than the in-memory state alone.
                    if (!context.db.Compare(db))
                    {
                        output = "Error Comparing Saved Version";
                        return false;
                    }
                }

                return success;
            }
            catch (Exception e)
            {
                ConLogger.WriteLine (e);
                output = "Error saving " + actualFileName;
                return false;
            }
        }

        public override string getCommandDescription(ImpProgram context)
        {
            return "Save Command";
        }
    }
}
