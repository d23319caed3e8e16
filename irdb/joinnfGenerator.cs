/*
 * Emits C# source text for generic join-key structs with n type parameters, and prints them to the
 * console for n from 9 to 50. generateCode writes each struct with the placeholder Join_N and, at
 * the end, replaces it with Join_n<P1,...,Pn>. The struct holds one field per parameter, compares
 * fields in order and weights field hashes by primes. Its static constructColumn zips n
 * equal-length columns into one hidden combined column. generateCompareTo recursively produces the
 * nested CompareTo body.
 */
using System;
using System.Collections.Generic;

namespace irdb
{
    public class joinnfGenerator
    {
        /// <summary>
        /// Builds nested comparisons in which each level compares its field and goes deeper only
        /// when the result is 0. For maxLevel 2 it yields int result=p1Comp.Compare(...); if (
        /// result==0 ){ return p2Comp.Compare(...); } return result;. With maxLevel 1 the early
        /// return drops the int prefix. Recursion stops only when currentLevel reaches maxLevel, so
        /// callers pass a currentLevel no greater than maxLevel.
        /// </summary>
        public static string generateCompareTo(int currentLevel, int maxLevel)
        {
            string code = "";
            if (currentLevel == 1)
            {
                // Only the outermost level declares result; deeper levels assign the same
                // variable.
                code += "int ";
            }
            if (currentLevel == maxLevel)
            {
                return "return p" + currentLevel + "Comp.Compare(this.p" + currentLevel + ", other.p" + currentLevel + ");\n";
            }
            if (currentLevel < maxLevel)
            {
                code += "result=p" + currentLevel + "Comp.Compare(this.p" + currentLevel + ", other.p" + currentLevel + ");\n";
            }
            code += "if ( result==0 ){\n";
            code += generateCompareTo(currentLevel + 1, maxLevel);
            code += "}\n";
            if (currentLevel == 1)
            {
                code += "return result;\n ";
            }
            return code;
        }

        public static string generateCode(int n)
        {
            // primes[p - 1] is read for each field, so the list must hold at least n primes or the
            // List indexer throws.
            List<int> primes = groupnfGenerator.getPrimes();
            // The interfaces come first and the where clauses are appended after them; Join_N is
            // replaced by the full generic name at the end.
            string code = "public struct Join_N :\r\n                   IComparable<Join_N>, IEquatable<Join_N> , JSMeasurer";

            for (int p = 1; p <= n; p++)
            {
                code += " where P" + p + " : IComparable<P" + p + ">, IEquatable<P" + p + "> \n";
            }
            code += "{\n";

            // fields
            for (int p = 1; p <= n; p++)
            {
                code += "P" + p + " p" + p + ";\n";
            }
            for (int p = 1; p <= n; p++)
            {
                code += "private static IEqualityComparer<P" + p + "> p" + p + "Equality = Util.getDefaultEqualityComparer<P" + p + ">();\n";
            }
            for (int p = 1; p <= n; p++)
            {
                code += "private static IComparer<P" + p + "> p" + p + "Comp = Util.getDefaultComparer<P" + p + ">();\n";
            }

            // constructor
            code += " Join_" + n + "(";
            // The constructor name above is written as Join_n without type arguments, which the
            // final Replace does not touch.
            for (int p = 1; p <= n; p++)
            {
                if (p > 1)
                {
                    code += ",";
                }
                code += "P" + p + " p" + p;
            }
            code += ") \n{";
            for (int p = 1; p <= n; p++)
            {
                code += "this.p" + p + "=p" + p + ";\n";
            }
            code += "}\n";

            // equality
            code += " public bool Equals(Join_N that)\r\n                    {\r\n                    return ";
            // Equals is the && of the per-field equality comparer checks.
            for (int p = 1; p <= n; p++)
            {
                if (p > 1)
                {
                    code += "&&";
                }
                code += "p" + p + "Equality.Equals(this.p" + p + ", that.p" + p + ") ";
            }
            code += ";}";
            // The operators delegate to Equals, and the body of CompareTo is the nested comparison
            // from generateCompareTo.
            code += " public static bool operator ==(Join_N lhs, Join_N rhs)\r\n                {\r\n                    return lhs.Equals(rhs);\r\n                }\r\n            public static bool operator !=(Join_N lhs, Join_N rhs)\r\n                {\r\n                    return !lhs.Equals(rhs);\r\n                }\r\n               public int CompareTo(Join_N other)\r\n                {"
                + generateCompareTo(1, n)
                + "\r\n                } ";

            // hash code
            code += "public override int GetHashCode()\r\n            {\r\n            int result;\r\n            unchecked\r\n            {\r\n                result = ";
            // The hash is the unchecked sum of each field's hash times primes[p-1]; e.g. for n 2
            // it is h1*primes[0]+h2*primes[1].
            for (int p = 1; p <= n; p++)
            {
                if (p > 1)
                {
                    code += "+";
                }
                code += "p" + p + "Equality.GetHashCode(p" + p + ")*" + primes[p - 1];
            }
            code += ";\r\n            }\r\n            return result;\r\n            }";

            // column construction
            code += "public static InMemoryColumn<Join_N> constructColumn(";
            for (int p = 1; p <= n; p++)
            {
                if (p > 1)
                {
                    code += ",";
                }
                code += "InMemoryColumnBase p_col" + p;
            }
            code += "){";
            for (int p = 1; p <= n; p++)
            {
                code += "InMemoryColumn<P" + p + "> col" + p + " = (InMemoryColumn<P" + p + ">)p_col" + p + ";\n";
            }
            // Every column's row count must match col1's; otherwise the generated method returns
            // null instead of a column.
            for (int p = 2; p <= n; p++)
            {
                code += "if (col1.getRowCount() != col" + p + ".getRowCount())\r\n                 {\r\n                     return null;\r\n                 }";
            }
            code += "InMemoryColumn<Join_N> newCol = new InMemoryColumn<Join_N>();\r\n             Join_N newValue = new Join_N();\r\n\r\n             newCol.setDataType(newValue.GetType().ToString());";
            for (int p = 1; p <= n; p++)
            {
                code += "P" + p + "[] xref" + p + " = col" + p + ".xref;\n";
            }
            for (int p = 1; p <= n; p++)
            {
                code += "int valCount" + p + " = col" + p + ".getValueCount();\n";
            }
            for (int p = 1; p <= n; p++)
            {
                code += "byte[] compiledBytes" + p + " = col" + p + ".getCompiledValuedArraybyte();\n";
            }
            for (int p = 1; p <= n; p++)
            {
                code += "ushort[] compiledShort" + p + " = col" + p + ".getCompiledValuedArrayushort();\n";
            }
            for (int p = 1; p <= n; p++)
            {
                code += "int[] compiledInt" + p + " = col" + p + ".getCompiledValuedArrayint();\n";
            }
            code += "int rowCount = col1.getRowCount();\r\n                int ";
            for (int p = 1; p <= n; p++)
            {
                if (p > 1)
                {
                    code += ",";
                }
                code += "lookup" + p + "=0";
            }
            code += ";\r\n                for (int kk = 0; kk < rowCount; kk++)\r\n                    {";
            for (int p = 1; p <= n; p++)
            {
                // For each row the compiled index is read from the byte, ushort or int array,
                // chosen by comparing the column's value count with the cutoffs, then mapped
                // through xref to the value stored in the field.
                code += "if (valCount" + p + " < InMemoryDatabase.BYTE_CUTOFF)\r\n                {\r\n                    lookup" + p
                    + " = compiledBytes" + p + "[kk];\r\n                }\r\n                else if (valCount" + p
                    + " < InMemoryDatabase.USHORT_CUTOFF)\r\n                {\r\n                    lookup" + p
                    + " = compiledShort" + p + "[kk];\r\n                }\r\n                else\r\n                {\r\n                    lookup" + p
                    + " = compiledInt" + p + "[kk];\r\n                }\r\n                newValue.p" + p
                    + " = xref" + p + "[lookup" + p + "];\n";
            }
            // The flag passed to Add is true when any column's index equals its value count; the
            // non-short-circuit | evaluates every term.
            code += "newCol.Add(newValue, ";
            for (int p = 1; p <= n; p++)
            {
                if (p > 1)
                {
                    code += "|";
                }
                code += "(lookup" + p + "== valCount" + p + ")";
            }
            code += ");\n";
            code += "}\n";
            code += "StringBuilder columnName = new StringBuilder();\n";
            // The name joins the source column names with ||, e.g. a||b.
            for (int p = 1; p <= n; p++)
            {
                if (p > 1)
                {
                    code += "columnName.Append(\"||\");\n";
                }
                code += "columnName.Append(col" + p + ".getColumnName());\n";
            }
            // The combined column is compiled, named under col1's table, hidden and marked as
            // combined.
            code += "newCol.compileParallel();\r\n                newCol.setName(col1.getTableName(),columnName.ToString());\r\n                newCol.setHidden(true);\r\n                newCol.combinedColumn = true;\r\n                return newCol;\r\n            }\r\n\r\n             public static String getDataTypeCS()\r\n            {";

            // data type name
            code += "StringBuilder sb = new StringBuilder();\n";
            // Join_n< is written literally, so the Replace leaves it alone; getDataTypeCS returns
            // e.g. Join_2<System.Int32,System.String>.
            code += "sb.Append(\"Join_" + n + "<\");";
            for (int p = 1; p <= n; p++)
            {
                if (p > 1)
                {
                    code += "sb.Append(\",\");\n";
                }
                code += "sb.Append(typeof(P" + p + ").ToString());\n";
            }
            code += "sb.Append(\">\");\n";
            code += "return sb.ToString();\n";

            // sizes
            code += " }\r\n\r\n            public int getStringLength()\r\n            {\r\n\r\n                return ";
            // getStringLength, getStructSize and containsStrings fold the per-parameter Util
            // results with +, + and || respectively.
            for (int p = 1; p <= n; p++)
            {
                if (p > 1)
                {
                    code += "+";
                }
                code += "Util.getStringLength<P" + p + ">(p" + p + ")";
            }
            code += ";}\r\n\r\n                public int getStructSize()\r\n                {\r\n                    return ";
            for (int p = 1; p <= n; p++)
            {
                if (p > 1)
                {
                    code += "+";
                }
                code += "Util.getSize<P" + p + ">()";
            }
            code += ";}\r\n            public bool containsStrings()\r\n            {\r\n                return ";
            for (int p = 1; p <= n; p++)
            {
                if (p > 1)
                {
                    code += "||";
                }
                code += "Util.isString<P" + p + ">()";
            }
            code += " ;\r\n                }\r\n               }";

            // For n 3 the name becomes Join_3<P1,P2,P3>.
            string typeName = "Join_" + n + "<";
            for (int p = 1; p <= n; p++)
            {
                if (p > 1)
                {
                    typeName += ",";
                }
                typeName += "P" + p;
            }
            typeName += ">";

            // Replaces every Join_N, including those in the interface list, parameter types and
            // operator signatures.
            code = code.Replace("Join_N", typeName);
            return code;
        }

        public static void generateJoinStructs()
        {
            // Prints the 42 struct definitions for 9 through 50 parameters.
            for (int n = 9; n <= 50; n++)
            {
                Console.WriteLine(generateCode(n));
            }
        }
    }
}
