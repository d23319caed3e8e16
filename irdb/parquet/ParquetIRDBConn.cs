/*
 * Holds settings for reading Parquet files into in-memory tables, and checks that an import query
 * is simple enough to serve from one file. The constructor fills basePath and three flags from a
 * semicolon-separated key=value string. generateInMemoryTable resolves a table name against
 * basePath and passes the flags on to GenerateIRDBTable. parseSql parses SQL with the
 * ANTLR-generated irdbParser and rejects anything beyond a plain column list or * from a single
 * table, returning the table name and the columns to read.
 */
namespace irdb.parquet;

using System;
using System.IO;
using Antlr4.Runtime;

public class ParquetIRDBConn
{

    /// <summary>
    /// Directory put in front of table names by getFullPath; it stays null unless the connection
    /// string has a path key.
    /// </summary>
    public String basePath;
    public bool debug;
    public bool treatByteArrayAsString = true;
    public bool fastAppend = true;

    /// <summary>
    /// Keys and values are trimmed, keys match case-insensitively, and each part is split at its
    /// first '=', so a value may itself contain '='. Parts without '=' are skipped, flag values
    /// other than true or false (any case) leave the flag unchanged, and a repeated key lets the
    /// last one win. Example: "path=/data; debug=TRUE" sets basePath to /data and debug to true,
    /// keeping the other defaults.
    /// </summary>
    public ParquetIRDBConn(string connString)
    {
        string[] bits = connString.Trim().Split(';');
        foreach (string bit in bits)
        {
            if (bit.Contains("="))
            {
                string key = bit.Substring(0, bit.IndexOf('=')).Trim();
                string val = bit.Substring(bit.IndexOf('=') + 1).Trim();
                if (String.Compare(key, "path", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    this.basePath = val;

                }
                if (string.Compare(key, "treatByteArrayAsString", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    if (string.Compare(val, "false", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        treatByteArrayAsString = false;
                    }
                    if (string.Compare(val, "true", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        treatByteArrayAsString = true;
                    }
                }
                if (string.Compare(key, "debug", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    if (string.Compare(val, "false", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        debug = false;
                    }
                    if (string.Compare(val, "true", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        debug = true;
                    }
                }
                 if (string.Compare(key, "fastAppend", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    if (string.Compare(val, "false", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        fastAppend = false;
                    }
                    if (string.Compare(val, "true", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        fastAppend = true;
                    }
                }

            }
        }
    }

    /// <summary>
    /// With path=/data, getFullPath("sales.parquet") gives /data/sales.parquet; with no path the
    /// name is used as given.
    /// </summary>
    public string getFullPath(string fileName)
    {
        if (this.basePath == null)
        {
            return fileName;
        }
        return Path.Join(basePath, fileName);
    }

    /// <summary>
    /// Returns null with a message when the resolved file does not exist. Otherwise errors is empty
    /// and the result comes from GenerateIRDBTable. A null specificColumnsToRead, as parseSql
    /// produces for select *, is passed through as is.
    /// </summary>
    public InMemoryTable? generateInMemoryTable(string tableName, bool compile, out string errors, string[]? specificColumnsToRead)
    {
        string fullPath = getFullPath(tableName);
        if (!File.Exists(fullPath))
        {
            errors = "File " + fullPath + " does not exist.";
            return null;
        }
        errors = "";
        return GenerateIRDBTable.generateInMemoryTable(fullPath, this.treatByteArrayAsString, this.debug, compile, fastAppend, specificColumnsToRead);
    }





    /// <summary>
    /// Returns true only for a single-table select of plain fields or *, and on false error says
    /// why. columnNames is null for select *, and otherwise holds one entry per selected field in
    /// select order.
    /// </summary>
    public bool parseSql(string sql, out string? tableName, out string[]? columnNames, out string error)
    {
        error = "";
        tableName = null;
        columnNames = null;
        var parser = new irdbParserParser(new CommonTokenStream(new irdbParserLexer(new Antlr4.Runtime.AntlrInputStream(sql))));

        // BailErrorStrategy stops at the first syntax error by throwing ParseCanceledException
        // instead of recovering, so a malformed statement never yields a partial query.
        parser.ErrorHandler = new BailErrorStrategy();
        InMemoryQuery? q = null;


        try
        {
            q = parser.mainquery().query;
        }
        catch (Exception e)
        {
            // Exceptions of any other type also return false, but leave error empty.
            if (e is Antlr4.Runtime.Misc.ParseCanceledException || e is CustomParseException)
            {
                error = e.Message;
            }
            if (e is Antlr4.Runtime.Misc.ParseCanceledException)
            {
                Antlr4.Runtime.Misc.ParseCanceledException pce = (e as Antlr4.Runtime.Misc.ParseCanceledException)!;
                error = e.Message;
                Exception? ie = pce.InnerException;
                // The wrapped ANTLR exception carries the token where parsing failed, and its line
                // and column are appended so the user can find the error in the SQL.
                if (ie is Antlr4.Runtime.InputMismatchException)
                {
                    Antlr4.Runtime.InputMismatchException ime = (ie as Antlr4.Runtime.InputMismatchException)!;
                    var offendingToken = ime.OffendingToken;
                    error = error + " Offending Token = " + offendingToken.Text + " at Line " + offendingToken.Line + " Char " + offendingToken.Column + ". ";
                }
                if (ie is NoViableAltException)
                {
                    NoViableAltException nve = (ie as NoViableAltException)!;
                    var offendingToken = nve.OffendingToken;
                    error = error + " Offending Token = " + offendingToken.Text + " at Line " + offendingToken.Line + " Char " + offendingToken.Column + ". ";
                }
            }
            if (e is CustomParseException)
            {
                error = e.Message;
            }
            return false;
        }

        // Unsupported clauses are rejected one at a time, each with its own message, so the first
        // one found decides the error.
        if (q.getWhere() != null)
        {
            error = "Import statement for Parquet source contains a where statement which is not supported.";
            return false;
        }
        if (q.getHaving() != null)
        {
            error = "Import statement for Parquet source contains a having statement which is not supported.";
            return false;
        }
        if (q!.getGroupBy().Count > 0)
        {
            error = "Import statement for Parquet source contains a group by clause which is not supported.";
            return false;
        }

        if (q.getTables().Count > 1)
        {
            error = "Import statement for Parquet source contains more than 1 table which is not supported.";
            return false;
        }

        if (q.getTables().Count == 0)
        {
            error = "Import statement for Parquet source contains no table which is not supported.";
            return false;
        }

        QueryTable t = q!.getTable(0);

        if (t.getQueryTableType() != QueryTableType.TABLE)
        {
            error = "Can only import parquet from full Tables. SubSelects are not supported.";
            return false;
        }
        // tableName is set before the limit and into checks, so a false return from those checks
        // still carries the table name.
        tableName = t.getTableName();

        if (q.containLimit())
        {
            error = "Can only import parquet from full Tables. Limit is not supported.";
            return false;
        }
        if (q.intoTable != null)
        {
            error = "Can only import from parquet without an into clause.";
            return false;
        }

        // A lone * means every column, which callers receive as a null columnNames.
        if (q.getColumnCount() == 1 && q.getColumn(0).isSelectAll())
        {
            columnNames = null;
            return true;
        }

        columnNames = new string[q.getColumnCount()];

        int k = 0;
        foreach (SelectColumn s in q.getSelectFields())
        {
            // Only bare field references are allowed; an expression or function anywhere in the
            // select list rejects the whole query.
            if (!s.isDBField())
            {
                error = "Column " + s.ToString() + " is not a field name. More Complex expressions are not Supported";
                return false;
            }
            QueryField qf = s.getExpression().getQueryField()!;
            columnNames[k] = qf.field;
            k += 1;
        }

        return true;
    }

}
