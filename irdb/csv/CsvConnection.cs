/*
 * Lets import scripts read CSV files through ADO.NET. Setting ConnectionString parses its settings
 * into the connection's public fields. Open only checks that the folder exists. CreateDbCommand
 * gives a CsvCommand, which accepts nothing but a SELECT * statement, resolves the file through
 * getFileName and hands the connection's current settings to a CsvDataReader. GetSchema lists the
 * folder's .csv files as tables whose names getFileName maps back to the files.
 */
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace irdb.csv
{
    // An ADO.NET connection to a folder of CSV files, for the import scripts:
    //   DATASOURCE src CSV 'path=/data/in;delimiter=,;comment=#;trimspace=true;encoding=utf-8;skiprows=0;debug=false'
    // (CSV is DOTNET_CONNECTION with the class irdb.csv.CsvConnection). A file is a
    // table: "SELECT * FROM [name]" reads <path>/name, or <path>/name.csv, through
    // CsvDataReader, which takes the column names from the first record and works
    // out the column types from the values. It is read only.
    public class CsvConnection : DbConnection
    {
        /// <summary>
        /// Defaults used when the connection string leaves a setting out; CsvCommand reads these
        /// fields only when it executes, so a change made after the command is created still
        /// applies.
        /// </summary>
        public char delimiter = ',';
        public char commentPrexfix = '#';
        public bool trimSpace = true;
        public Encoding encoding = Encoding.UTF8;
        public int skipRows = 0;
        public bool debug = false;

        /// <summary>
        /// A second assignment of ConnectionString does not reset these: a key missing from the new
        /// string keeps its earlier value.
        /// </summary>
        private string connectionString = "";
        private string path = "";
        private ConnectionState state = ConnectionState.Closed;

        public CsvConnection()
        {
        }

        public override string ConnectionString
        {
            get { return connectionString; }
            set
            {
                // null is stored as "", so the getter never returns null.
                connectionString = value ?? "";
                parseConnectionString(connectionString);
            }
        }

        private void parseConnectionString(string text)
        {
            // The builder splits key=value pairs on ';' and handles quoting; the switch lowercases
            // each key, so PATH and path are the same setting.
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
            builder.ConnectionString = text;
            foreach (string key in builder.Keys)
            {
                string value = builder[key].ToString();
                switch (key.ToLowerInvariant())
                {
                    case "path":
                        path = value;
                        break;
                    case "delimiter":
                        delimiter = parseChar(value, key);
                        break;
                    case "comment":
                        commentPrexfix = parseChar(value, key);
                        break;
                    case "trimspace":
                        // bool.Parse and int.Parse throw FormatException on anything they cannot
                        // read, such as trimspace=yes.
                        trimSpace = bool.Parse(value);
                        break;
                    case "encoding":
                        // code pages such as windows-1252, which .NET Core only knows through this provider
                        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
                        encoding = Encoding.GetEncoding(value);
                        break;
                    case "skiprows":
                        skipRows = int.Parse(value);
                        break;
                    case "debug":
                        debug = bool.Parse(value);
                        break;
                    // A misspelled setting fails the whole assignment here instead of being
                    // ignored.
                    default:
                        throw new ArgumentException("Unknown CSV connection setting " + key + ".");
                }
            }
        }

        private static char parseChar(string value, string key)
        {
            // Names are matched case-insensitively, so delimiter=TAB gives '\t'; "semicolon"
            // avoids having to quote a literal ';' inside the connection string.
            switch (value.ToLowerInvariant())
            {
                case "tab":
                case "\\t":
                    return '\t';
                case "space":
                    return ' ';
                case "semicolon":
                    return ';';
                case "comma":
                    return ',';
                case "pipe":
                    return '|';
                case "none":
                    return '\0';
            }
            // Any value that is not a known name must be exactly one character; "||", for example,
            // throws.
            if (value.Length != 1)
                throw new ArgumentException("The CSV setting " + key + " must be one character.");
            return value[0];
        }

        /// <summary>
        /// Database and DataSource both report the folder path.
        /// </summary>
        public override string Database
        {
            get { return path; }
        }

        public override string DataSource
        {
            get { return path; }
        }

        public override string ServerVersion
        {
            get { return "1.0"; }
        }

        public override ConnectionState State
        {
            get { return state; }
        }

        public override void ChangeDatabase(string databaseName)
        {
            // Repoints the folder without the existence check that Open makes.
            path = databaseName;
        }

        public override void Open()
        {
            // An empty path is accepted; table files then resolve relative to the current
            // directory.
            if (path.Length > 0 && !Directory.Exists(path))
                throw new DirectoryNotFoundException("CSV folder " + path + " does not exist.");
            state = ConnectionState.Open;
        }

        public override void Close()
        {
            state = ConnectionState.Closed;
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            throw new NotSupportedException("CSV datasources are read only.");
        }

        protected override DbCommand CreateDbCommand()
        {
            return new CsvCommand(this);
        }

        // the full name of the file of a table
        public string getFileName(string tableName)
        {
            // Example: path /data/in and table "sales" give /data/in/sales; if that file is
            // missing and sales.csv exists, /data/in/sales.csv is returned. A name such as
            // sales.txt, or a name with no existing file, is returned unchanged, so callers must
            // check that the file exists.
            string file = path.Length > 0 ? Path.Combine(path, tableName) : tableName;
            if (!File.Exists(file) && Path.GetExtension(file).Length == 0 && File.Exists(file + ".csv"))
                file = file + ".csv";
            return file;
        }

        // "Tables": one row (TABLE_NAME, TABLE_TYPE) for each .csv file of the folder, for SLURP
        public override DataTable GetSchema(string collectionName)
        {
            // Only the "Tables" collection is served, with the name compared case-insensitively.
            if (string.Compare(collectionName, "Tables", StringComparison.OrdinalIgnoreCase) != 0)
                throw new NotSupportedException("CSV datasources only list Tables.");
            DataTable tables = new DataTable("Tables");
            tables.Columns.Add("TABLE_NAME", typeof(string));
            tables.Columns.Add("TABLE_TYPE", typeof(string));
            string folder = path.Length > 0 ? path : Directory.GetCurrentDirectory();
            // Only *.csv files are listed; the extension is dropped from the name, and getFileName
            // adds it back when the table is read.
            foreach (string file in Directory.GetFiles(folder, "*.csv"))
            {
                tables.Rows.Add(Path.GetFileNameWithoutExtension(file), "TABLE");
            }
            return tables;
        }
    }

    // The command of a CsvConnection: SELECT * FROM <file> (the name plain, in [] or in "")
    public class CsvCommand : DbCommand
    {
        /// <summary>
        /// The three alternatives match [name] with ]] as an escaped ], "name" with "" as an
        /// escaped ", or a bare name. The lazy .*? leaves trailing spaces and one optional ';' out
        /// of a bare name, so "select * from my file ;" gives the name "my file".
        /// </summary>
        private static readonly Regex selectAll = new Regex(@"^\s*select\s+\*\s+from\s+(\[(?<name>(?:[^\]]|\]\])+)\]|""(?<name>(?:[^""]|"""")+)""|(?<name>[^\s\[""].*?))\s*;?\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);

        private CsvConnection connection;

        public CsvCommand(CsvConnection connection)
        {
            this.connection = connection;
        }

        public override string CommandText { get; set; }
        public override int CommandTimeout { get; set; }
        public override CommandType CommandType { get; set; } = CommandType.Text;
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }

        protected override DbConnection DbConnection
        {
            get { return connection; }
            // Assigning any connection that is not a CsvConnection throws InvalidCastException.
            set { connection = (CsvConnection)value; }
        }

        protected override DbParameterCollection DbParameterCollection
        {
            get { throw new NotSupportedException("CSV commands take no parameters."); }
        }

        protected override DbTransaction DbTransaction { get; set; }

        public override void Cancel()
        {
        }

        public override void Prepare()
        {
        }

        protected override DbParameter CreateDbParameter()
        {
            throw new NotSupportedException("CSV commands take no parameters.");
        }

        public override int ExecuteNonQuery()
        {
            throw new NotSupportedException("CSV datasources are read only.");
        }

        public override object ExecuteScalar()
        {
            // Returns the first column of the first record read, or null when the file yields no
            // records.
            using (DbDataReader reader = ExecuteDbDataReader(CommandBehavior.Default))
            {
                if (reader.Read() && reader.FieldCount > 0)
                    return reader.GetValue(0);
                return null;
            }
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            Match match = selectAll.Match(CommandText ?? "");
            if (!match.Success)
                throw new NotSupportedException("A CSV datasource only runs SELECT * FROM <file>, not: " + CommandText);
            string name = match.Groups["name"].Value;
            // Group 1 is the whole table token, so its first character shows which quoting
            // matched: "[a]]b]" becomes a]b and "\"x\"\"y\"" becomes x"y, while bare names are
            // left as they are.
            if (match.Groups[1].Value.StartsWith("["))
                name = name.Replace("]]", "]");
            else if (match.Groups[1].Value.StartsWith("\""))
                name = name.Replace("\"\"", "\"");
            string file = connection.getFileName(name);
            // getFileName returns a path even when no file exists, so the check is made here.
            if (!File.Exists(file))
                throw new FileNotFoundException("CSV file " + file + " does not exist.", file);
            // Delimiter, comment character, trimming, encoding, skipped rows and debug are taken
            // from the connection at this moment.
            return new CsvDataReader(file, true, connection.delimiter, connection.commentPrexfix, connection.trimSpace, true, connection.encoding, connection.skipRows, connection.debug, false);
        }
    }
}
