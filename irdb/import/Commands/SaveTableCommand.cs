/*
 * Saves one table from the current database to a file in one of three formats. The table name and
 * the file name are both expressions evaluated at run time, table name first. The mode chosen at
 * construction picks saveTableCSV, saveTable or saveTableParquet. A false return from the save, or
 * any exception, becomes a false command result with an error message.
 */
using System;

namespace irdb.import
{
    public class SaveTableCommand : BaseCommand
    {
        public ImpExpression tableName;
        public ImpExpression fileName;
        public SaveTableMode saveTableMove;

        /// <summary>
        /// The program and parameters arguments become the table name and file name expressions
        /// respectively.
        /// </summary>
        public SaveTableCommand(ImpExpression program, ImpExpression parameters, 
            SaveTableMode p_saveTableMode)
        {
            this.tableName = program;
            this.fileName = parameters;
            this.saveTableMove = p_saveTableMode;
        }

        public override string getCommandDescription(ImpProgram context)
        {
            // The null-conditional keeps the description from throwing when no table name
            // expression is set.
            return "Save Table " + this.tableName?.ToString();
        }

        public override bool execute(ImpProgram context, out string output)
        {
            output = "";
            bool success = false;
            var tableNameObj = tableName.execute(context, out success, out output);
            if (success)
            {
                // Evaluated only after the table name succeeds; a failure here returns false with
                // this expression's output.
                var fileNameObj = fileName.execute(context, out success, out output);
                if (success)
                {
                    output = "";
                    try
                    {
                        String outFileName = fileNameObj.getValue().ToString();

                        bool ret = false;
                        if (this.saveTableMove == SaveTableMode.CSV)
                        {
                            ret = context.db.saveTableCSV(tableNameObj.getValue().ToString(), 
                                outFileName, context.cancellationToken);                                
                        }
                        else if (this.saveTableMove == SaveTableMode.INMEMORY)
                        {
                            ret = context.db.saveTable(tableNameObj.getValue().ToString(), 
                                outFileName, context.cancellationToken);                                
                        }
                        else if (this.saveTableMove == SaveTableMode.PARQUET)
                        {
                            ret = context.db.saveTableParquet(tableNameObj.getValue().ToString(), 
                                outFileName, context.cancellationToken);
                        }
                        else
                        {
                            // Any mode value other than the three handled ones is refused without
                            // writing.
                            output = "Unknown Save Table Mode";
                            return false;
                        }
                        if (!ret)
                        {
                            output = "Error saving " + outFileName;
                            return false;
                        }
                        ConLogger.WriteLine("Saved table to output File." + outFileName);
                        return ret;
                    }
                    catch (Exception e)
                    {
                        ConLogger.WriteLine (e);
                        // The file name is read again from the evaluated value for the message;
                        // the exception itself goes to the console log.
                        output = "Error saving table to " + fileNameObj.getValue().ToString();
                        return false;
                    }
                }
            }
            return success;            
        }
    }
}
