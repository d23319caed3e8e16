using System;
using System.Collections.Generic;

namespace irdb
{
    /// <summary>
    /// The constants of a query that is compiled to C#. Each constant Expression gets an index; the list
    /// (getItems) is passed to the compiled query as its "constants" parameter, whose setup code reads them
    /// back (e.g. constants[0].getIntConst()).
    /// </summary>
    public class ConstantDictionaryList
    {
        private List<Expression> items = new List<Expression>();

        /// <summary>The constants, in index order; Expression.compileConstFields appends to it.</summary>
        public List<Expression> getItems()
        {
            // This is the live list, not a copy. A constant's index is its position, so entries
            // must only be appended, never reordered.
            return items;
        }
    }

    /// <summary>
    /// Constant sub-expressions of a query (made of constants only), so the compiled query computes each
    /// once before its main loop instead of once per row. add() keeps a copy of the expression as it is
    /// when registered and gives back the name of the variable that will hold its value; getCodeFragment()
    /// generates the declarations of those variables.
    /// </summary>
    public class DictionaryList
    {
        private List<string> names = new List<string>();
        private List<Expression> expressions = new List<Expression>();
        /// <summary>
        /// Keys compare ordinally, so keys that differ only in case get separate variables.
        /// </summary>
        private Dictionary<string, string> keyLookup = new Dictionary<string, string>(StringComparer.Ordinal);

        /// <summary>Registers a constant expression; returns the variable name holding its value. Equal keys share one variable.</summary>
        public string add(string key, Expression constantExpression)
        {
            string name;
            // A null key is never shared: each such call gets its own variable.
            if (key != null && keyLookup.TryGetValue(key, out name))
            {
                return name;
            }
            // Names follow registration order: const_exp_0, const_exp_1, and so on.
            name = "const_exp_" + names.Count.ToString();
            names.Add(name);
            // Stores a clone, so later changes to the caller's expression do not change the
            // generated code.
            expressions.Add(Expression.Clone(constantExpression));
            if (key != null)
            {
                keyLookup.Add(key, name);
            }
            return name;
        }

        /// <summary>C# declarations computing every registered constant expression once.</summary>
        public string getCodeFragment(InMemoryDatabase db, InMemoryQuery q)
        {
            System.Text.StringBuilder code = new System.Text.StringBuilder();
            for (int i = 0; i < names.Count; i++)
            {
                // One declaration per registered expression, in registration order.
                code.Append("var ");
                code.Append(names[i]);
                code.Append(" = ");
                code.Append(expressions[i].getCodeFragment(db, q));
                code.Append(";\r\n");
            }
            return code.ToString();
        }
    }
}
