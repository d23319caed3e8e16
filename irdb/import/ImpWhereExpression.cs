/*
 * Holds a WHERE condition as a tree: a leaf wraps one predicate expression, and an inner node
 * combines one or two subtrees with AND, OR or NOT. The setters choose the node kind, ToString
 * renders the tree in brackets, and execute evaluates it recursively to a boolean variable,
 * passing on the first evaluation failure.
 */
using System.Collections.Generic;

namespace irdb.import
{
    public class ImpWhereExpression
    {
        public ExpLogic logic;
        public ImpWhereExpression l1;
        public ImpWhereExpression l2;
        public ImpExpression predicate;
        public List<ImpExpression> predicates;

        /// <summary>
        /// l2 is used only by AND and OR; NOT takes its single operand from setNot.
        /// </summary>
        public void setLogic(ExpLogic operation,
            ImpWhereExpression exp1, ImpWhereExpression exp2)
        {
            this.logic = operation;
            this.l1 = exp1;
            this.l2 = exp2;
        }

        public void setPredicate(ImpExpression exp)
        {
            logic = ExpLogic.NONE;
            this.predicate = exp;
        }

        public void setNot(ImpWhereExpression exp1)
        {
            logic = ExpLogic.NOT;
            this.l1 = exp1;
        }

        public override string ToString()
        {
            switch (logic)
            {
                case ExpLogic.NONE:
                    return predicate.ToString();

                case ExpLogic.AND:
                    // For example, an AND of a and b renders as "(a AND b ) ".
                    return "(" + l1.ToString() + " AND " + l2.ToString() + " ) ";
                case ExpLogic.OR:
                    return "(" + l1.ToString() + " OR " + l2.ToString() + " ) ";

                case ExpLogic.NOT:
                    return "NOT " + l1.ToString();
            }
            return "Not Impl";
        }

        public ImpVariable<bool> execute(ImpProgram context, out bool success, out string output)
        {
            success = true;
            output = "";
            if (logic == ExpLogic.NONE)
            {
                var val1 = predicate.execute(context, out success, out output);
                if (success)
                    return new ImpVariable<bool> { value = (bool)val1.getValue() };
                return null;
            }
            var exp = new ImpVariable<bool>();

            var v1 = l1.execute(context, out success, out output);
            if (!success) return null;
            var v1Val = (bool)v1.getValue();

            ImpVariable<bool> v2 = null;
            bool v2Val = false;

            // Both sides of AND and OR are evaluated, and the operators used are the
            // non-short-circuit & and |. An error in l2 therefore fails the whole condition even
            // when l1 alone decides it.
            if (logic == ExpLogic.AND || logic == ExpLogic.OR)
            {
                v2 = l2.execute(context, out success, out output);
                if (!success) return null;

                v2Val = (bool)v2.getValue();
            }

            switch (logic)
            {
                case ExpLogic.NONE:
                    exp.value = v1Val; break;
                case ExpLogic.AND:
                    exp.value = v1Val & v2Val; break;
                case ExpLogic.OR:
                    exp.value = v1Val | v2Val; break;
                case ExpLogic.NOT:
                    exp.value = !v1Val; break;
                // Reached only for a logic value that none of the four cases handles.
                default:
                    output = "Not Impl";
                    success = false;
                    return null;
            }
            return exp;
        }
    }
}
