using System.Collections.Generic;

namespace irdb.server
{
    /// <summary>
    /// A utility class that defines functions to work with simple Dictionaries.
    /// </summary>
    public static class BlankDictionaryUtil
    {
        /// <summary>
        /// Grabs a value associated with a String from a C# Dictionary of <string, string>
        /// compartments. If the given key does not exist, this returns a "", or blank string.
        /// </summary>
        /// <param name="dict">A C# dictionary of <string, string> compartments</param>
        /// <param name="keyToGet">The key to get from the Dictionary</param>
        /// <returns>The value associated with the given key, or "" if the key does not exist.</returns>
        public static string getValue(this Dictionary<string, string> dict, string keyToGet)
        {
            // A missing key gives "" rather than null or an exception, so callers can test the
            // result with string.IsNullOrEmpty or Length alone. A null dictionary or a null key
            // still throws.
            if (dict.ContainsKey(keyToGet))
            {
                return dict[keyToGet];
            }
            return "";
        }
    }
}
