/*
 * Turns one import step into the SQL text it runs, reading it from a table name, a file or inline
 * text, and fills in a source description and any error message as out values. Placeholders are
 * expanded through the program context before use. A separate static routine masks Basic or Bearer
 * credentials that follow an "Authorization" keyword in a description.
 */
using irdb.import;
using System;

namespace irdb.import
{
    public class ImportCommandStep
    {
        public ImportCommandType type;
        public String datasourceName;
        /// <summary>
        /// Table name, file path or SQL text, depending on the step type; getSQL overwrites it for
        /// TABLE and FILE steps.
        /// </summary>
        public String sourceParam;


        public ImportCommandStep(ImportCommandType type, string datasourceName, string sourceParam)
        {
            this.type = type;
            this.datasourceName = datasourceName;
            this.sourceParam = sourceParam;
        }

        public static String sanitizeSourceDescription(String description)
        {
            int x = description.IndexOf("Authorization", StringComparison.OrdinalIgnoreCase);
            // The credential search only starts when the keyword is found after the first
            // character.
            if (x > 0)
            {
                int y = description.IndexOf("Basic", x + 1, StringComparison.OrdinalIgnoreCase);
                if (y > 0)
                {
                    // z is the first ")" after the keyword, or the end of the text; the suffix
                    // length passed on is the number of characters from z onward.
                    int z = description.IndexOf(")", y + 1, StringComparison.OrdinalIgnoreCase);
                    if (z < 0) { z = description.Length; }
                    description = FuncOp_2p_Extensions.Left(description, y) + "********************" + FuncOp_2p_Extensions.Right(description, description.Length - z < 0 ? 0 :  description.Length - z);
                }
                // Bearer is searched in the text as it stands after any Basic masking; x is still
                // valid because that masking only changes text after y, which lies past x.
                y = description.IndexOf("Bearer", x + 1, StringComparison.OrdinalIgnoreCase);
                if (y > 0)
                {
                    int z = description.IndexOf(")", y + 1, StringComparison.OrdinalIgnoreCase);
                    if (z < 0) { z = description.Length; }
                    description = FuncOp_2p_Extensions.Left(description, y) + "********************" + FuncOp_2p_Extensions.Right(description, description.Length - z < 0 ? 0 : description.Length - z);
                }
            }
            return description;
        }

        public String getSQL(ImpProgram context, UniConnection uniConn, out String sourceDescription, out String output)
        {
            String sql = "";
            sourceDescription = "";
            output = ""; 

            switch (type)
            {
                case ImportCommandType.TABLE:
                    // The substituted value replaces the stored parameter, so calling getSQL again
                    // substitutes the already expanded text.
                    sourceParam = context.substitute(sourceParam);
                    // Database connections that are not CSV get the bare name; every other
                    // connection gets the name in square brackets.
                    if (uniConn.isDBConn() && !uniConn.isCSVConn())
                    {
                        sql = "SELECT * FROM " + sourceParam;
                    }
                    else
                    {
                        sql = "SELECT * FROM [" + sourceParam + "]";
                    }
                    sourceDescription = "Table " + sourceParam;
                    break;
                case ImportCommandType.FILE:
                    if (!System.IO.File.Exists(sourceParam))
                    {
                        String dir = System.IO.Path.GetDirectoryName(sourceParam);
                        // A bare file name with no directory part is tried again relative to the
                        // current working directory.
                        if (dir.Length == 0)
                        {
                            dir = System.IO.Directory.GetCurrentDirectory();
                            sourceParam = dir + System.IO.Path.DirectorySeparatorChar + sourceParam;
                        }
                        if (!System.IO.File.Exists(sourceParam))
                        {
                            output = "File " + sourceParam + "  does not exist. ";
                            // A null return together with a message in output tells the caller the
                            // step failed; in contrast, unlisted step types return an empty
                            // string.
                            return null;
                        }
                    }
                    try
                    {
                        sql = System.IO.File.ReadAllText(sourceParam);
                    }
                    catch (Exception ex)
                    {
                        output = "Error Reading file " + sourceParam + ". " + ex.Message;
                        return null;

                    }
                    // Only the file contents are substituted, not the path.
                    sql = context.substitute(sql);
                    sourceDescription = "SQL " + sql;
                    break;
                case ImportCommandType.SQL:
                    sql = context.substitute(sourceParam);
                    sourceDescription = "SQL " + sql;
                    break;
            }
            return sql;
        }
    }
}
