// Stand-in for LumenWorks.Framework.IO.Csv (LumenWorks CSV reader), which NuGet does not serve
// here. Only the members that irdb's CsvDataReader (irdb/csv/CsvDataReader.cs) calls are
// written, from those calls: a forward-only CSV reader with a header record, a field delimiter,
// quoted fields (the quote doubled, or the escape character before it, is a literal quote;
// quoted fields may span lines), comment lines, empty-line skipping and value trimming.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace LumenWorks.Framework.IO.Csv
{
    // which values are trimmed of white space
    [Flags]
    public enum ValueTrimmingOptions
    {
        None = 0,
        UnquotedOnly = 1,
        QuotedOnly = 2,
        All = UnquotedOnly | QuotedOnly
    }

    public class CsvReader
    {
        // the name of a column of a file without a header record: Column0, Column1 ...
        private const string DefaultHeaderName = "Column";

        private readonly TextReader reader;
        private readonly bool hasHeaders;
        private readonly char delimiter;
        private readonly char quote;
        private readonly char escape;
        private readonly char comment;
        private readonly ValueTrimmingOptions trimmingOptions;

        private string[] headers = null;
        private Dictionary<string, int> headerIndexes = null;
        private List<string> currentRecord = null;
        private int fieldCount = -1;
        private long recordNumber = 0;
        private bool initialized = false;

        public bool SkipEmptyLines { get; set; } = true;

        public CsvReader(TextReader reader, bool hasHeaders, char delimiter, char quote, char escape, char comment, ValueTrimmingOptions trimmingOptions)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");
            this.reader = reader;
            this.hasHeaders = hasHeaders;
            this.delimiter = delimiter;
            this.quote = quote;
            this.escape = escape;
            this.comment = comment;
            this.trimmingOptions = trimmingOptions;
        }

        // true once every character of the input has been read
        public bool EndOfStream
        {
            get { return reader.Peek() < 0; }
        }

        // the number of fields of a record (of the header record when there is one)
        public int FieldCount
        {
            get
            {
                ensureInitialized();
                return fieldCount < 0 ? 0 : fieldCount;
            }
        }

        public string[] GetFieldHeaders()
        {
            ensureInitialized();
            if (headers == null)
                return new string[0];
            return (string[])headers.Clone();
        }

        // the index of a header name (case-insensitive), or -1
        public int GetFieldIndex(string header)
        {
            ensureInitialized();
            int index;
            if (header != null && headerIndexes != null && headerIndexes.TryGetValue(header, out index))
                return index;
            return -1;
        }

        public bool ReadNextRecord()
        {
            ensureInitialized();
            List<string> record = readRecord();
            if (record == null)
            {
                currentRecord = null;
                return false;
            }
            if (fieldCount < 0)
            {
                fieldCount = record.Count;
                buildHeaders(null);
            }
            // Too many fields throw FormatException in this stub, where LumenWorks throws
            // MalformedCsvException. A short record is padded with empty fields here, where
            // LumenWorks with its default MissingFieldAction.ParseError throws
            // MissingFieldCsvException.
            if (record.Count > fieldCount)
                throw new FormatException("The CSV record " + recordNumber.ToString() + " has " + record.Count.ToString() + " fields; " + fieldCount.ToString() + " are expected.");
            // a short record gets empty fields
            while (record.Count < fieldCount)
                record.Add("");
            currentRecord = record;
            return true;
        }

        public void CopyCurrentRecordTo(string[] array)
        {
            if (array == null)
                throw new ArgumentNullException("array");
            if (currentRecord == null)
                throw new InvalidOperationException("There is no current record.");
            if (array.Length < currentRecord.Count)
                throw new ArgumentException("The array is smaller than the number of fields.", "array");
            currentRecord.CopyTo(array, 0);
        }

        private void ensureInitialized()
        {
            if (initialized)
                return;
            initialized = true;
            if (hasHeaders)
            {
                List<string> headerRecord = readRecord();
                if (headerRecord != null)
                {
                    fieldCount = headerRecord.Count;
                    buildHeaders(headerRecord);
                }
            }
        }

        private void buildHeaders(List<string> headerRecord)
        {
            if (headers != null)
                return;
            headers = new string[fieldCount];
            headerIndexes = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < fieldCount; i++)
            {
                string name = headerRecord != null ? headerRecord[i] : DefaultHeaderName + i.ToString();
                headers[i] = name;
                if (name != null && !headerIndexes.ContainsKey(name))
                    headerIndexes.Add(name, i);
            }
        }

        // reads the next record that is not a comment (or an empty line when they are skipped); null at the end
        private List<string> readRecord()
        {
            while (true)
            {
                int c = reader.Peek();
                if (c < 0)
                    return null;
                if (c == comment)
                {
                    reader.ReadLine();
                    continue;
                }
                if (c == '\r' || c == '\n')
                {
                    readLineEnd();
                    if (SkipEmptyLines)
                        continue;
                    recordNumber++;
                    return new List<string> { "" };
                }
                recordNumber++;
                return readFields();
            }
        }

        private void readLineEnd()
        {
            int c = reader.Read();
            if (c == '\r' && reader.Peek() == '\n')
                reader.Read();
        }

        private List<string> readFields()
        {
            List<string> fields = new List<string>();
            StringBuilder field = new StringBuilder();
            while (true)
            {
                field.Clear();
                bool quoted = false;

                // white space before an opening quote
                while (reader.Peek() == ' ' || reader.Peek() == '\t')
                {
                    if (delimiter == (char)reader.Peek())
                        break;
                    field.Append((char)reader.Read());
                }
                if (reader.Peek() == quote)
                {
                    quoted = true;
                    field.Clear();
                    reader.Read();
                    readQuoted(field);
                    // anything between the closing quote and the delimiter is kept
                    while (true)
                    {
                        int n = reader.Peek();
                        if (n < 0 || n == delimiter || n == '\r' || n == '\n')
                            break;
                        char ch = (char)reader.Read();
                        if (ch != ' ' && ch != '\t')
                            field.Append(ch);
                    }
                }
                else
                {
                    while (true)
                    {
                        int n = reader.Peek();
                        if (n < 0 || n == delimiter || n == '\r' || n == '\n')
                            break;
                        field.Append((char)reader.Read());
                    }
                }

                string value = field.ToString();
                if ((quoted && (trimmingOptions & ValueTrimmingOptions.QuotedOnly) != 0) ||
                    (!quoted && (trimmingOptions & ValueTrimmingOptions.UnquotedOnly) != 0))
                    value = value.Trim(' ', '\t');
                fields.Add(value);

                int next = reader.Peek();
                if (next == delimiter)
                {
                    reader.Read();
                    continue;
                }
                if (next == '\r' || next == '\n')
                    readLineEnd();
                return fields;
            }
        }

        // the text of a quoted field, after its opening quote, up to and without its closing quote
        private void readQuoted(StringBuilder field)
        {
            while (true)
            {
                int c = reader.Read();
                // An unclosed quote gives FormatException in this stub, where LumenWorks throws
                // MalformedCsvException.
                if (c < 0)
                    throw new FormatException("The CSV record " + recordNumber.ToString() + " ends inside a quoted field.");
                if (c == escape && escape != quote && reader.Peek() == quote)
                {
                    field.Append((char)reader.Read());
                    continue;
                }
                if (c == quote)
                {
                    if (escape == quote && reader.Peek() == quote)
                    {
                        field.Append((char)reader.Read());
                        continue;
                    }
                    return;
                }
                field.Append((char)c);
            }
        }
    }
}
