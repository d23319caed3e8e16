using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime;
using System.Runtime.CompilerServices;

namespace irdb
{
    /// <summary>
    /// Helpers shared by the whole library: comparers and size estimates for the Join_N structs,
    /// byte/array helpers for the protocol, type lookup for plug-ins, temp file names and GC.
    /// </summary>
    public static class Util
    {
        #region Join_N struct helpers

        /// <summary>
        /// Equality comparer used by the Join_N structs. Strings follow the database collation.
        /// </summary>
        public static IEqualityComparer<T> getDefaultEqualityComparer<T>()
        {
            // The cast through object is required because C# has no direct conversion from a
            // concrete comparer to IEqualityComparer<T>. sComparer must implement
            // IEqualityComparer<string>, or the cast throws InvalidCastException.
            if (typeof(T) == typeof(string))
                return (IEqualityComparer<T>)(object)InMemoryDatabase.sComparer;
            return EqualityComparer<T>.Default;
        }

        /// <summary>
        /// Order comparer used by the Join_N structs. Strings follow the database collation.
        /// </summary>
        public static IComparer<T> getDefaultComparer<T>()
        {
            // Same cast pattern. Because the same sComparer object serves both, string ordering
            // and string equality follow one collation.
            if (typeof(T) == typeof(string))
                return (IComparer<T>)(object)InMemoryDatabase.sComparer;
            return Comparer<T>.Default;
        }

        /// <summary>
        /// Bytes a field of type T takes inside a struct. A string field is a reference plus the string object overhead
        /// (its characters are counted by getStringLength).
        /// </summary>
        public static int getSize<T>()
        {
            // Unsafe.SizeOf of a reference type is only the reference, so strings add the object
            // overhead here. On 64-bit that is 8 + 22 = 30 bytes before any characters.
            if (isString<T>())
                return getPointerSize() + getStringSize();
            return Unsafe.SizeOf<T>();
        }

        public static bool isString<T>()
        {
            return typeof(T) == typeof(string);
        }

        /// <summary>
        /// Number of characters held by a string field (0 for other types and for null).
        /// </summary>
        public static int getStringLength<T>(T value)
        {
            if (value is string s)
                return s.Length;
            return 0;
        }

        /// <summary>
        /// Overhead of one string object apart from its characters: object header, method table pointer,
        /// length field and the terminating char.
        /// </summary>
        public static int getStringSize()
        {
            // On 64-bit this is 2*8 + 4 + 2 = 22 bytes, and on 32-bit 2*4 + 4 + 2 = 14. Each
            // character adds 2 bytes on top.
            return 2 * IntPtr.Size + sizeof(int) + sizeof(char);
        }

        public static int getPointerSize()
        {
            return IntPtr.Size;
        }

        #endregion

        #region arrays and bytes

        /// <summary>
        /// Doubles the length of an array, keeping its content (used by the generated group-by code).
        /// </summary>
        public static T[] expandArray<T>(T[] array)
        {
            // Null and empty both become length 1, so the caller can always store at index 0.
            // Otherwise length 4 becomes 8, with items 0..3 kept.
            if (array == null)
                return new T[1];
            int newLength = array.Length == 0 ? 1 : array.Length * 2;
            T[] result = new T[newLength];
            Array.Copy(array, result, array.Length);
            return result;
        }

        /// <summary>
        /// Concatenates two byte arrays.
        /// </summary>
        public static byte[] Combine(byte[] first, byte[] second)
        {
            return combine(first, second);
        }

        /// <summary>
        /// Concatenates two arrays (e.g. table names and view names).
        /// </summary>
        public static T[] combine<T>(T[] first, T[] second)
        {
            // Null counts as empty, so a new array is always returned and neither input is shared
            // with the result.
            if (first == null)
                first = new T[0];
            if (second == null)
                second = new T[0];
            T[] result = new T[first.Length + second.Length];
            Array.Copy(first, 0, result, 0, first.Length);
            Array.Copy(second, 0, result, first.Length, second.Length);
            return result;
        }

        /// <summary>
        /// True when both arrays hold the same bytes.
        /// </summary>
        public static bool CompareBytes(byte[] first, byte[] second)
        {
            // Two nulls are equal. One null never equals an array, not even an empty one.
            if (first == null || second == null)
                return first == second;
            return first.AsSpan().SequenceEqual(second);
        }

        /// <summary>
        /// Turns a string of hex digit pairs (e.g. an "enc:" password hash) into bytes.
        /// </summary>
        public static byte[] HexStringToByteArray(string hex)
        {
            if (hex == null)
                return null;
            // Throws FormatException for an odd number of characters or a non-hex character. Upper
            // and lower case digits are both accepted.
            return Convert.FromHexString(hex);
        }

        /// <summary>
        /// Number of bits needed to store count different codes (0 .. count-1).
        /// </summary>
        public static int noBits(long count)
        {
            // Finds the smallest bits with 2^bits >= count: 5 gives 3, 8 gives 3, 9 gives 4.
            // Counts of 0 and 1 give 0 bits, and the cap at 63 keeps the shift inside a long.
            int bits = 0;
            while (bits < 63 && (1L << bits) < count)
                bits++;
            return bits;
        }

        #endregion

        #region types, strings and dates

        /// <summary>
        /// Finds a type by its full name in the loaded assemblies, loading the assembly named after its namespace if needed.
        /// </summary>
        public static Type GetTypeFromName(string name)
        {
            if (name == null || name.Length == 0)
                return null;

            // A name without an assembly part is searched only in the calling assembly and the
            // core library, hence the wider searches below.
            Type type = Type.GetType(name, false);
            if (type != null)
                return type;

            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                type = assembly.GetType(name, false);
                if (type != null)
                    return type;
            }

            // Tries each namespace prefix from the longest: for a.b.C it loads a.b, then a. Load
            // failures are ignored so the next shorter prefix is tried. A name without a dot, or
            // starting with one, skips this step.
            string assemblyName = name;
            int dot = assemblyName.LastIndexOf('.');
            while (dot > 0)
            {
                assemblyName = assemblyName.Substring(0, dot);
                try
                {
                    Assembly assembly = Assembly.Load(new AssemblyName(assemblyName));
                    type = assembly.GetType(name, false);
                    if (type != null)
                        return type;
                }
                catch (Exception)
                {
                }
                dot = assemblyName.LastIndexOf('.');
            }
            return null;
        }

        /// <summary>
        /// Type of a numeric constant written as text: INT, LONG, DOUBLE or DECIMAL (UNDEF when it is not a number).
        /// </summary>
        public static ExpData guessNumericType(string constValue)
        {
            if (constValue == null)
                return ExpData.UNDEF;
            string text = constValue.Trim();
            if (text.Length == 0)
                return ExpData.UNDEF;

            // Order matters: the narrowest type that parses wins, so 123 is INT and 12345678901 is
            // LONG. Only a sign is allowed here, so 1.0 or 1,000 fall through.
            if (int.TryParse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out _))
                return ExpData.INT;
            if (long.TryParse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out _))
                return ExpData.LONG;

            // Digits on both sides of the point count: 1234567890.1234567 has 17 and becomes
            // DECIMAL, while 1.5 becomes DOUBLE.
            int digits = 0;
            foreach (char c in text)
            {
                if (char.IsDigit(c))
                    digits++;
            }
            bool hasExponent = text.IndexOf('e') >= 0 || text.IndexOf('E') >= 0;
            // more digits than a double keeps: keep them in a decimal
            if (!hasExponent && digits > 15 && decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out _))
                return ExpData.DECIMAL;
            if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out _))
                return ExpData.DOUBLE;
            // Reached only for text that NumberStyles.Number accepts but Float does not, such as
            // thousands separators: 1,000 is DECIMAL.
            if (decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out _))
                return ExpData.DECIMAL;
            return ExpData.UNDEF;
        }

        /// <summary>
        /// C# code that turns the value of fragment (of type type in the generated code) into a string; null stays null.
        /// </summary>
        public static string genCSTRCodeFragment(ExpData type, string fragment)
        {
            // fragment is pasted in as text, sometimes twice (DATE_NULL, BYTE_ARRAY), so it must
            // be an expression without side effects. The added parentheses keep operators inside
            // it from binding to the wrapper.
            switch (type)
            {
                case ExpData.STRING:
                    return fragment;
                case ExpData.NULL:
                    // The cast keeps the generated expression typed as string.
                    return "((string)null)";
                case ExpData.DATE:
                    // DATE values are OLE automation dates held as double. ToString formats them
                    // in the current culture.
                    return "DateTime.FromOADate(" + fragment + ").ToString()";
                case ExpData.DATE_NULL:
                    return "((" + fragment + ").HasValue ? DateTime.FromOADate((" + fragment + ").Value).ToString() : null)";
                case ExpData.BYTE_NULL:
                case ExpData.SHORT_NULL:
                case ExpData.INT_NULL:
                case ExpData.LONG_NULL:
                case ExpData.DECIMAL_NULL:
                case ExpData.SINGLE_NULL:
                case ExpData.DOUBLE_NULL:
                case ExpData.BOOLEAN_NULL:
                case ExpData.GUID_NULL:
                    return fragment + ".ToStringN()";
                case ExpData.BYTE:
                case ExpData.SHORT:
                case ExpData.INT:
                case ExpData.LONG:
                case ExpData.DECIMAL:
                case ExpData.SINGLE:
                case ExpData.DOUBLE:
                case ExpData.BOOLEAN:
                case ExpData.GUID:
                    return fragment + ".ToString()";
                case ExpData.BYTE_ARRAY:
                    return "((" + fragment + ") == null ? null : System.Convert.ToHexString(" + fragment + "))";
                case ExpData.VECTOR_FLOAT:
                    return "(" + fragment + ")?.ToString()";
                default:
                    return "System.Convert.ToString(" + fragment + ")";
            }
        }

        /// <summary>
        /// SQL name of a column data type (information_schema, stats text).
        /// </summary>
        public static string ToString2(DataTypes dataType)
        {
            return dataType.ToString2();
        }

        /// <summary>
        /// String comparer of a collation name (the names InMemoryDatabase.setCollation accepts); null if unknown.
        /// </summary>
        public static StringComparer getStringComparer(string collation)
        {
            if (collation == null)
                return null;
            // Names match case-insensitively. An unknown name gives null, which callers must
            // check.
            if (string.Compare(collation, "Ordinal", StringComparison.OrdinalIgnoreCase) == 0)
                return StringComparer.Ordinal;
            if (string.Compare(collation, "OrdinalIgnoreCase", StringComparison.OrdinalIgnoreCase) == 0)
                return StringComparer.OrdinalIgnoreCase;
            if (string.Compare(collation, "InvariantCulture", StringComparison.OrdinalIgnoreCase) == 0)
                return StringComparer.InvariantCulture;
            if (string.Compare(collation, "InvariantCultureIgnoreCase", StringComparison.OrdinalIgnoreCase) == 0)
                return StringComparer.InvariantCultureIgnoreCase;
            // Current-culture comparers capture the culture that is current when this runs.
            if (string.Compare(collation, "CurrentCulture", StringComparison.OrdinalIgnoreCase) == 0)
                return StringComparer.CurrentCulture;
            if (string.Compare(collation, "CurrentCultureIgnoreCase", StringComparison.OrdinalIgnoreCase) == 0)
                return StringComparer.CurrentCultureIgnoreCase;
            return null;
        }

        /// <summary>
        /// ISO 8601 week number (weeks start on Monday, week 1 holds the first Thursday of the year).
        /// </summary>
        public static int GetIso8601WeekOfYear(DateTime time)
        {
            // Early January days can fall in week 52 or 53 of the previous year, and late December
            // days in week 1. The result is always 1..53.
            return ISOWeek.GetWeekOfYear(time);
        }

        #endregion

        #region environment

        /// <summary>
        /// Random chunk for temporary file names (letters and digits only, no dot).
        /// </summary>
        public static string RandomFileChunk()
        {
            // GetRandomFileName gives 8 + 3 random characters with a dot between them; dropping
            // the dot leaves 11.
            return Path.GetRandomFileName().Replace(".", "");
        }

        public static string GetGuid()
        {
            // Default format: 36 characters, lowercase hex with hyphens.
            return Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Full garbage collection, compacting the large object heap (column arrays live there).
        /// </summary>
        public static void gcCollect()
        {
            // CompactOnce applies to the next blocking full collection and then resets to Default,
            // so it is set right before the collect.
            GCSettings.LargeObjectHeapCompactionMode = GCLargeObjectHeapCompactionMode.CompactOnce;
            GC.Collect();
            // Finalizers run after the first collection. The second collection reclaims the
            // objects those finalizers released.
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }

        public static bool IsRunningOnMono()
        {
            // The Mono.Runtime type exists only on Mono.
            return Type.GetType("Mono.Runtime") != null;
        }

        /// <summary>
        /// The runtime is .NET 4.5 (CLR 4.0.30319.17000) or later.
        /// </summary>
        public static bool isDotNet45OrHigher()
        {
            // 4.5 replaced 4.0 in place under the same 4.0.30319 version, so only the revision
            // tells them apart: 4.0.30319.17000 and up is 4.5 or later. A major version above 4
            // counts as newer, and one below 4 as older.
            Version v = Environment.Version;
            if (v.Major != 4)
                return v.Major > 4;
            if (v.Minor > 0 || v.Build > 30319)
                return true;
            return v.Build == 30319 && v.Revision >= 17000;
        }

        /// <summary>
        /// Drops the program's own path when the host passes it as the first argument
        /// (starting the program as "dotnet program.dll args" through a launcher).
        /// </summary>
        public static string[] fixArgsForCore(string[] args)
        {
            // Null and empty arrays come back unchanged.
            if (args == null || args.Length == 0)
                return args;

            Assembly entry = Assembly.GetEntryAssembly();
            string first = args[0];
            // Only the first argument is considered, and only when it names a .dll, so at most one
            // argument is removed.
            if (entry != null && first.EndsWith(".dll", StringComparison.OrdinalIgnoreCase))
            {
                string location = entry.Location;
                bool same;
                try
                {
                    // GetFullPath throws on malformed paths; that case falls back to the file-name
                    // comparison below. Both comparisons ignore case on every platform.
                    same = string.Compare(Path.GetFullPath(first), Path.GetFullPath(location), StringComparison.OrdinalIgnoreCase) == 0;
                }
                catch (Exception)
                {
                    same = false;
                }
                if (same || string.Compare(Path.GetFileName(first), Path.GetFileName(location), StringComparison.OrdinalIgnoreCase) == 0)
                {
                    string[] result = new string[args.Length - 1];
                    Array.Copy(args, 1, result, 0, result.Length);
                    return result;
                }
            }
            return args;
        }

        /// <summary>
        /// Loads the CustomIO class (at-rest encryption of database files) from an assembly in the library's directory
        /// and installs it for saving and loading.
        /// </summary>
        public static bool initCustomIO(string assemblyName, string className)
        {
            if (assemblyName == null || className == null)
                return false;

            // Only the directory holding this library's assembly is searched. assemblyName must be
            // the file name including its extension.
            string file = Path.GetDirectoryName(typeof(InMemoryDatabase).Assembly.Location) + Path.DirectorySeparatorChar + assemblyName;
            if (!File.Exists(file))
            {
                ConLogger.WriteLine(assemblyName + " not Found");
                return false;
            }

            // Loading first puts the assembly among the loaded ones, where GetTypeFromName finds
            // className. A file that is not a loadable assembly throws here instead of returning
            // false.
            Assembly.LoadFrom(file);
            Type type = GetTypeFromName(className);
            if (type == null)
            {
                ConLogger.WriteLine("Could not find class " + className);
                return false;
            }

            // Only a public parameterless constructor is accepted. Exceptions thrown by it
            // propagate, wrapped in TargetInvocationException.
            ConstructorInfo constructor = type.GetConstructor(Type.EmptyTypes);
            if (constructor == null)
            {
                ConLogger.WriteLine("Class " + className + " has no public constructor without parameters");
                return false;
            }

            CustomIO customIO = constructor.Invoke(null) as CustomIO;
            if (customIO == null)
            {
                ConLogger.WriteLine("Class " + className + " does not implement CustomIO");
                return false;
            }

            // Every failure path returns before this line, so the installed CustomIO is replaced
            // only on success.
            InMemoryDatabase.encryptDecypt = customIO;
            return true;
        }

        #endregion
    }
}
