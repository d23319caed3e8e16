using System;
using System.Collections.Generic;
using System.IO;

namespace irdb.server.inilib
{
    /// <summary>
    /// Reads the server's ini file:
    ///   [section]
    ///   key=value
    /// Lines starting with ; or # are comments, blank lines are skipped. Section and key names are
    /// trimmed and matched case-insensitively; values are trimmed. A key given twice keeps the last value. Keys before the first section
    /// header belong to the section "".
    /// </summary>
    public class Parser
    {
        private Dictionary<string, Dictionary<string, string>> sections = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);

        public void Load(string path)
        {
            // A new dictionary on every Load, so loading a second file replaces the first instead
            // of merging with it.
            sections = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
            // Keys before the first header go to the section "", the same one an empty header "[]"
            // selects.
            Dictionary<string, string> current = getOrAddSection("");
            int lineNumber = 0;
            foreach (string rawLine in File.ReadAllLines(path))
            {
                lineNumber++;
                string line = rawLine.Trim();
                if (line.Length == 0 || line[0] == ';' || line[0] == '#')
                {
                    continue;
                }
                if (line[0] == '[')
                {
                    // Text after the first ']' is ignored: "[a] x" opens section "a".
                    int end = line.IndexOf(']');
                    if (end < 0)
                    {
                        throw new FormatException("Ini file " + path + " line " + lineNumber + ": section header without ]");
                    }
                    // A header repeated later reopens the same dictionary, so its keys merge with
                    // the earlier ones.
                    current = getOrAddSection(line.Substring(1, end - 1).Trim());
                    continue;
                }
                int eq = line.IndexOf('=');
                // A line without '=' or with an empty key ("=x") is only logged, while a header
                // without ']' stops the load.
                if (eq <= 0)
                {
                    ConLogger.WriteLine("Ini file " + path + " line " + lineNumber + " ignored, it is not key=value: " + line);
                    continue;
                }
                string key = line.Substring(0, eq).Trim();
                // Only the first '=' splits, so "a==b" gives key "a" and value "=b"; "a=" gives an
                // empty value.
                string value = line.Substring(eq + 1).Trim();
                current[key] = value;
            }
        }

        /// <summary>
        /// The key/value pairs of a section. A section the file does not have gives an empty dictionary,
        /// so the caller reports the missing keys. The caller may change the returned dictionary.
        /// </summary>
        public Dictionary<string, string> getSection(string name)
        {
            Dictionary<string, string> section;
            if (sections.TryGetValue(name, out section))
            {
                return section;
            }
            // An existing section returns the stored dictionary itself, so caller changes show in
            // later calls; this fresh one is not kept.
            return new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        }

        private Dictionary<string, string> getOrAddSection(string name)
        {
            Dictionary<string, string> section;
            if (!sections.TryGetValue(name, out section))
            {
                section = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                sections.Add(name, section);
            }
            return section;
        }
    }
}
