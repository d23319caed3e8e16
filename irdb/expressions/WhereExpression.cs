using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Text;
using System.Threading;

namespace irdb
{
    /// <summary>
    /// The boolean predicate tree of a WHERE / HAVING clause, of the remainder of a JOIN's ON clause,
    /// of a CASE WHEN / IIF condition and of the IF / WHILE statements.
    /// A node is
    ///   NONE       a predicate: the Expression in predicate (a comparison, IN, a boolean function ...),
    ///   CONDITION  a predicate that is a member of an OR_LIST,
    ///   AND / OR   l1 AND l2, l1 OR l2,
    ///   NOT        NOT l1,
    ///   OR_LIST    the members of predicates ORed together: f IN ( c1, c2, ... ) is held as
    ///              f = c1 OR f = c2 OR ..., which OrListSimplifier turns into f IN ( subquery over a
    ///              table of the constants ) when the list is long,
    ///   TRUE       no restriction left (all its conjuncts were applied elsewhere or removed).
    /// The node prints itself back as SQL the grammar parses again (ToString) and emits the C#
    /// condition the query code generator splices into the query class compiled at run time
    /// (getCodeFragment). The other members hand the work down to the predicate Expressions.
    /// The import language's twin is irdb.import.ImpWhereExpression.
    /// </summary>
    public partial class WhereExpression
    {
        public ExpLogic logic = ExpLogic.NONE;
        public WhereExpression l1;
        public WhereExpression l2;
        public Expression predicate;
        public List<WhereExpression> predicates;

        // Identifies a node across clones: the conjuncts applied by a partial where (or turned into
        // joins) are recorded by id and then removed from a clone of the full where.
        private int nodeId;
        private static int nodeCounter = 0;

        public WhereExpression()
        {
            // The counter is shared by all instances and may be advanced from several threads, so
            // the increment is atomic. Every new node gets a distinct id.
            nodeId = Interlocked.Increment(ref nodeCounter);
        }

        public static WhereExpression Clone(WhereExpression source)
        {
            if (source == null)
            {
                return null;
            }

            // The nested Clone calls copy the whole tree, so the copy shares no nodes or
            // predicates with the source.
            WhereExpression instance = new WhereExpression();
            instance.logic = source.logic;
            instance.l1 = WhereExpression.Clone(source.l1);
            instance.l2 = WhereExpression.Clone(source.l2);
            instance.predicate = Expression.Clone(source.predicate);
            if (source.predicates != null)
            {
                instance.predicates = new List<WhereExpression>(source.predicates.Count);
                foreach (WhereExpression member in source.predicates)
                {
                    instance.predicates.Add(WhereExpression.Clone(member));
                }
            }
            // This replaces the id the constructor just drew, so the clone and its source share
            // node ids. Conjuncts recorded by id on the full where can then be found in the clone.
            instance.nodeId = source.nodeId;
            return instance;
        }

        public void setLogic(ExpLogic operation, WhereExpression exp1, WhereExpression exp2)
        {
            this.logic = operation;
            this.l1 = exp1;
            this.l2 = exp2;
        }

        public void setPredicate(Expression exp)
        {
            // l1, l2 and predicates are left in place but ignored, because getLeafPredicate and
            // children() go by logic alone.
            this.logic = ExpLogic.NONE;
            this.predicate = exp;
        }

        public void setNot(WhereExpression exp1)
        {
            this.logic = ExpLogic.NOT;
            this.l1 = exp1;
        }

        /// <summary>
        /// Replaces the node (an OR_LIST for OrListSimplifier) in place by a single predicate.
        /// </summary>
        public void resetPredicate(Expression exp)
        {
            this.logic = ExpLogic.NONE;
            this.predicate = exp;
            this.l1 = null;
            this.l2 = null;
            // The member list and operands are dropped so children() yields nothing more. The node
            // id is kept.
            this.predicates = null;
        }

        // the node no longer restricts anything
        private void setTrue()
        {
            this.logic = ExpLogic.TRUE;
            this.predicate = null;
            this.l1 = null;
            this.l2 = null;
            this.predicates = null;
        }

        // the node never holds: the predicate 1 = 0
        private void setFalse()
        {
            // The node keeps its id, so a record made under that id now refers to the false
            // predicate.
            resetPredicate(generateFalsePredicate());
        }

        // takes over the content (and the identity) of another node
        private void copyFrom(WhereExpression source)
        {
            this.logic = source.logic;
            this.l1 = source.l1;
            this.l2 = source.l2;
            this.predicate = source.predicate;
            this.predicates = source.predicates;
            // Children and the member list are shared by reference, not copied, so a later change
            // to them also shows in the source. The node also takes the source's id, so it is
            // treated as that node.
            this.nodeId = source.nodeId;
        }

        private static Expression generateFalsePredicate()
        {
            Expression one = new Expression();
            one.setIntConst(1);
            Expression zero = new Expression();
            zero.setIntConst(0);
            Expression comp = new Expression();
            comp.setComp(ExpComp.EQ, one, zero);
            return comp;
        }

        /// <summary>
        /// WHERE 1 = 0: used for metadata queries (columns only, no rows) and for queries whose
        /// condition was found to be always false.
        /// </summary>
        public static WhereExpression generateFalseClause()
        {
            WhereExpression falseClause = new WhereExpression();
            falseClause.setPredicate(generateFalsePredicate());
            return falseClause;
        }

        /// <summary>
        /// True when the condition can never hold (1 = 0, FALSE, or such a clause ANDed in).
        /// </summary>
        public bool isFalseClause()
        {
            // NOT, TRUE and unknown logic values are never reported as false.
            switch (logic)
            {
                case ExpLogic.NONE:
                case ExpLogic.CONDITION:
                    return isFalsePredicate(predicate);
                case ExpLogic.AND:
                    // One false side makes the AND false. A missing side is skipped, not treated
                    // as false.
                    return (l1 != null && l1.isFalseClause()) || (l2 != null && l2.isFalseClause());
                case ExpLogic.OR:
                    // An OR is false only when both sides exist and both are false.
                    return l1 != null && l2 != null && l1.isFalseClause() && l2.isFalseClause();
                case ExpLogic.OR_LIST:
                    // An empty list is reported as not false here, even though it prints as 1 = 0
                    // and compiles to false.
                    if (predicates == null || predicates.Count == 0)
                        return false;
                    foreach (WhereExpression member in predicates)
                    {
                        // A single null or possibly true member is enough to make the list not
                        // false.
                        if (member == null || !member.isFalseClause())
                            return false;
                    }
                    return true;
            }
            return false;
        }

        private static bool isFalsePredicate(Expression exp)
        {
            if (exp == null)
                return false;

            if (exp.getExpOp() == ExpOp.BOOLCONST)
                return !exp.getBoolConst();

            if (exp.getExpOp() == ExpOp.COMP && exp.getExpComp() == ExpComp.EQ)
            {
                Expression p1 = exp.getP1();
                Expression p2 = exp.getP2();
                if (p1 != null && p2 != null &&
                    p1.getExpOp() == ExpOp.INTCONST && p2.getExpOp() == ExpOp.INTCONST)
                {
                    // Only an equality of two integer constants is recognised. 1 = 0 is false, 2 =
                    // 2 is not, and forms such as 1 <> 1 or 0 = 1.0 are not detected.
                    return p1.getIntConst() != p2.getIntConst();
                }
            }
            return false;
        }

        /// <summary>
        /// True when nothing is left of the condition after predicates were removed from it
        /// (removeSpecificDBField / removeSpecificAlias / removeAppliedAndNodes).
        /// </summary>
        public bool isUnknown()
        {
            // Only a node emptied to TRUE counts. A tree that still holds TRUE below an AND or OR
            // does not.
            return logic == ExpLogic.TRUE;
        }

        // a node holding a single predicate
        private bool isPredicateNode()
        {
            return logic == ExpLogic.NONE || logic == ExpLogic.CONDITION;
        }

        // the predicate of a predicate node, null for the connectives
        private Expression getLeafPredicate()
        {
            // A connective's predicate field is ignored, even if it was left set.
            return isPredicateNode() ? predicate : null;
        }

        // the sub conditions of a connective
        private IEnumerable<WhereExpression> children()
        {
            // Predicate nodes and TRUE have no children, and NOT only has l1. Operands that are
            // null are skipped.
            switch (logic)
            {
                case ExpLogic.AND:
                case ExpLogic.OR:
                    if (l1 != null) yield return l1;
                    if (l2 != null) yield return l2;
                    break;
                case ExpLogic.NOT:
                    if (l1 != null) yield return l1;
                    break;
                case ExpLogic.OR_LIST:
                    if (predicates != null)
                    {
                        foreach (WhereExpression member in predicates)
                        {
                            if (member != null) yield return member;
                        }
                    }
                    break;
            }
        }

        public override string ToString()
        {
            switch (logic)
            {
                case ExpLogic.NONE:
                case ExpLogic.CONDITION:
                    // A predicate node without a predicate restricts nothing and prints as 1 = 1.
                    return predicate == null ? "1 = 1" : predicate.ToString();

                case ExpLogic.AND:
                    // Both operands must be set. A missing one throws here, unlike isFalseClause,
                    // which tolerates it.
                    return "(" + l1.ToString() + " AND " + l2.ToString() + " ) ";
                case ExpLogic.OR:
                    return "(" + l1.ToString() + " OR " + l2.ToString() + " ) ";

                case ExpLogic.NOT:
                    return "NOT (" + l1.ToString() + " ) ";

                case ExpLogic.TRUE:
                    return "1 = 1";

                case ExpLogic.OR_LIST:
                    {
                        string inList = inListToString();
                        if (inList != null)
                            return inList;
                        if (predicates == null || predicates.Count == 0)
                            return "1 = 0";

                        StringBuilder sb = new StringBuilder();
                        sb.Append("(");
                        int counter = 0;
                        // children() skips null members, so the separator count follows only the
                        // members actually printed.
                        foreach (WhereExpression member in children())
                        {
                            if (counter > 0)
                                sb.Append(" OR ");
                            sb.Append(member.ToString());
                            counter++;
                        }
                        sb.Append(" ) ");
                        return sb.ToString();
                    }
            }
            // A logic value with no case here prints as text the grammar does not parse back.
            return "Not Impl";
        }

        // an OR list of equalities on one expression ( x = a OR x = b ... ) printed back as x IN ( a , b ... ),
        // null when the members are anything else
        private string inListToString()
        {
            if (predicates == null || predicates.Count == 0)
                return null;

            string left = null;
            StringBuilder values = new StringBuilder();
            foreach (WhereExpression member in predicates)
            {
                if (member == null || !member.isPredicateNode() || member.predicate == null)
                    return null;
                Expression comp = member.predicate;
                if (comp.getExpOp() != ExpOp.COMP || comp.getExpComp() != ExpComp.EQ ||
                    comp.getP1() == null || comp.getP2() == null || comp.getP2().getExpOp() == ExpOp.NULL)
                    return null;

                // Members are matched by the printed left side, compared ordinally. For example, a
                // = 1 OR a = 2 prints as a IN ( 1 , 2 ), while a = 1 OR b = 2 returns null and is
                // printed as ORs.
                string memberLeft = comp.getP1().ToString();
                if (left == null)
                    left = memberLeft;
                else if (string.Compare(left, memberLeft, StringComparison.Ordinal) != 0)
                    return null;

                if (values.Length > 0)
                    values.Append(" , ");
                values.Append(comp.getP2().ToString());
            }
            return left + " IN ( " + values.ToString() + " )";
        }

        /// <summary>
        /// The C# condition for the generated query class, in parentheses: used as
        /// " if " + getCodeFragment(db, q) + "{". A fragment is a bool; isInNot (below a NOT) makes it
        /// a bool? that keeps NULL as unknown, combined with the lifted &amp; | ! so that NOT (unknown)
        /// stays unknown as in SQL; the NOT itself gives a bool again (only true passes).
        /// </summary>
        public string getCodeFragment(InMemoryDatabase db, InMemoryQuery q, bool isInNot = false)
        {
            switch (logic)
            {
                case ExpLogic.NONE:
                case ExpLogic.CONDITION:
                    {
                        if (predicate == null)
                            return "(true)";
                        string code = predicate.getCodeFragment(db, q, isInNot);
                        // a nullable boolean (NULL = unknown) only passes when it is true
                        if (!isInNot && predicate.expData == ExpData.BOOLEAN_NULL)
                            return "((" + code + ")==true)";
                        return "(" + code + ")";
                    }

                case ExpLogic.AND:
                    // Under a NOT the operands are bool?, and && and || do not apply to bool?. The
                    // lifted & and | keep SQL's three-valued result, e.g. null & false is false
                    // and null | true is true. Outside a NOT the short-circuit forms are used on
                    // plain bool.
                    return "(" + l1.getCodeFragment(db, q, isInNot) + (isInNot ? " & " : " && ") + l2.getCodeFragment(db, q, isInNot) + ")";
                case ExpLogic.OR:
                    return "(" + l1.getCodeFragment(db, q, isInNot) + (isInNot ? " | " : " || ") + l2.getCodeFragment(db, q, isInNot) + ")";
                case ExpLogic.NOT:
                    if (isInNot)
                        return "(!" + l1.getCodeFragment(db, q, true) + ")";
                    // At the top of a NOT the nullable result is compared with true. So NOT (null)
                    // gives null, which does not pass, instead of passing as NOT false would. A
                    // NOT nested inside another NOT stays bool? and leaves that comparison to the
                    // outer one.
                    return "((!" + l1.getCodeFragment(db, q, true) + ")==true)";
                case ExpLogic.TRUE:
                    return "(true)";

                case ExpLogic.OR_LIST:
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.Append("(");
                        int counter = 0;
                        foreach (WhereExpression member in children())
                        {
                            if (counter > 0)
                                sb.Append(isInNot ? " | " : " || ");
                            sb.Append(member.getCodeFragment(db, q, isInNot));
                            counter++;
                        }
                        // An OR list without members compiles to false, consistent with its
                        // printed 1 = 0.
                        if (counter == 0)
                            sb.Append("false");
                        sb.Append(")");
                        return sb.ToString();
                    }
            }
            // A logic value with no case of its own imposes no restriction.
            return "(true)";
        }

        /// <summary>
        /// Works out the datatypes of the predicates; returns the errors ("" when none).
        /// </summary>
        public string compileExpData(InMemoryDatabase db, InMemoryQuery q, bool flag)
        {
            string errors = "";
            Expression exp = getLeafPredicate();
            if (exp != null)
            {
                // The walk stops at the first node that reports errors, so later predicates are
                // not compiled.
                errors += exp.compileExpData(db, q, flag);
                if (errors.Length > 0)
                    return errors;
            }
            foreach (WhereExpression child in children())
            {
                // under NOT a comparison with NULL is unknown, not false: its children compile three-valued
                errors += child.compileExpData(db, q, flag || logic == ExpLogic.NOT);
                if (errors.Length > 0)
                    return errors;
            }
            return errors;
        }

        public void compileExpFields(InMemoryDatabase db, InMemoryQuery q, Dictionary<string, QueryField> expfields,
            out string errors, bool validateQF, bool setQueryFieldIndexes)
        {
            errors = "";
            Expression exp = getLeafPredicate();
            if (exp != null)
            {
                // errors is reassigned by every call, and the walk returns on the first non-empty
                // result.
                exp.compileExpFields(db, q, expfields, out errors, validateQF, setQueryFieldIndexes);
                if (errors.Length > 0)
                    return;
            }
            foreach (WhereExpression child in children())
            {
                child.compileExpFields(db, q, expfields, out errors, validateQF, setQueryFieldIndexes);
                if (errors.Length > 0)
                    return;
            }
        }

        public void compileCorrelatedExpFields(InMemoryDatabase db, InMemoryQuery q,
            Dictionary<string, QueryField> correlatedExpfields)
        {
            Expression exp = getLeafPredicate();
            if (exp != null)
                exp.compileCorrelatedExpFields(db, q, correlatedExpfields);
            foreach (WhereExpression child in children())
                child.compileCorrelatedExpFields(db, q, correlatedExpfields);
        }

        public void compileCorrelatedExpFieldsL2(InMemoryDatabase db, InMemoryQuery q, InMemoryQuery parentQ,
            Dictionary<string, QueryField> correlatedExpfields)
        {
            Expression exp = getLeafPredicate();
            if (exp != null)
                exp.compileCorrelatedExpFieldsL2(db, q, parentQ, correlatedExpfields);
            foreach (WhereExpression child in children())
                child.compileCorrelatedExpFieldsL2(db, q, parentQ, correlatedExpfields);
        }

        public void compileConstFields(ConstantDictionaryList constants)
        {
            Expression exp = getLeafPredicate();
            if (exp != null)
                exp.compileConstFields(constants);
            foreach (WhereExpression child in children())
                child.compileConstFields(constants);
        }

        public void compileConstExp(DictionaryList constExp)
        {
            Expression exp = getLeafPredicate();
            if (exp != null)
                exp.compileConstExp(constExp);
            foreach (WhereExpression child in children())
                child.compileConstExp(constExp);
        }

        public void compileInSubQueries(InMemoryDatabase db, InSubqueryCodeGenerator inSubqueryCodeGenerator)
        {
            Expression exp = getLeafPredicate();
            if (exp != null)
                exp.compileInSubQueries(db, inSubqueryCodeGenerator);
            foreach (WhereExpression child in children())
                child.compileInSubQueries(db, inSubqueryCodeGenerator);
        }

        /// <summary>
        /// Compiles the subqueries of the predicates. An OR_LIST long enough is first offered to
        /// OrListSimplifier, which turns it in place into an IN ( subquery ) over a table of the constants.
        /// </summary>
        public string compileSubqueries(InMemoryDatabase db, InMemoryQuery q, out string debugText, CancellationToken token)
        {
            debugText = "";
            string err = "";

            // Lists shorter than the cutoff stay as ORs of equalities.
            if (logic == ExpLogic.OR_LIST && predicates != null && predicates.Count >= OrListSimplifier.cutoff)
            {
                // a single predicate in an OR list is a CONDITION
                foreach (WhereExpression member in predicates)
                {
                    // The simplifier works on members marked CONDITION, so plain predicates in the
                    // list are relabelled first. This changes the members themselves, not copies.
                    if (member != null && member.logic == ExpLogic.NONE)
                        member.logic = ExpLogic.CONDITION;
                }
                // replaces this node in place by the IN ( subquery ) when the list qualifies
                new OrListSimplifier(db, q, this);
            }

            Expression exp = getLeafPredicate();
            if (exp != null)
            {
                // Each call overwrites debugText, so only the text of the last call is kept.
                err += exp.compileSubqueries(db, q, out debugText, token);
                if (err.Length > 0)
                    return err;
            }
            foreach (WhereExpression child in children())
            {
                err += child.compileSubqueries(db, q, out debugText, token);
                if (err.Length > 0)
                    return err;
            }
            return err;
        }

        public bool containsNoCacheQuery()
        {
            Expression exp = getLeafPredicate();
            if (exp != null && exp.containsNoCacheQuery())
                return true;
            foreach (WhereExpression child in children())
            {
                if (child.containsNoCacheQuery())
                    return true;
            }
            return false;
        }

        public bool ContainsComplexAgg()
        {
            Expression exp = getLeafPredicate();
            if (exp != null && exp.ContainsComplexAgg())
                return true;
            foreach (WhereExpression child in children())
            {
                if (child.ContainsComplexAgg())
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Collects the aggregates of a HAVING clause (key = the aggregate as printed). The fields
        /// written without their table get it first, so that SUM ( b ) prints like the select list's
        /// SUM ( [t].[b] ).
        /// </summary>
        public void compileAggExpressions(InMemoryDatabase db, InMemoryQuery q,
            Dictionary<string, AggExpression> aggExps, out string errors)
        {
            compileAggExpressions(db, q, aggExps, out errors, true);
        }

        // groupFields: also the columns read outside of the aggregates (a HAVING clause; not a condition
        // inside an expression, e.g. of a CASE in the select list)
        internal void compileAggExpressions(InMemoryDatabase db, InMemoryQuery q,
            Dictionary<string, AggExpression> aggExps, out string errors, bool groupFields)
        {
            errors = "";
            Expression exp = getLeafPredicate();
            if (exp != null)
            {
                // names that are no table column (an output column of the select list) stay as they are
                string ignored;
                // A fresh case-insensitive field map is used and its errors are ignored. It does
                // not validate query fields or set indexes, so output-column names that resolve to
                // no table column pass through unchanged.
                exp.compileExpFields(db, q, new Dictionary<string, QueryField>(StringComparer.OrdinalIgnoreCase), out ignored, false, false);

                exp.compileAggExpressions(db, q, aggExps, out errors);
                if (errors.Length > 0)
                    return;
                // Only a HAVING clause also collects the plain columns it reads outside the
                // aggregates.
                if (groupFields)
                    exp.compileHavingGroupFields(aggExps);
            }
            foreach (WhereExpression child in children())
            {
                child.compileAggExpressions(db, q, aggExps, out errors, groupFields);
                if (errors.Length > 0)
                    return;
            }
        }

        /// <summary>
        /// Replaces the aggregates of a HAVING clause by the output columns of the aggregated result
        /// they are computed in (aggregate as printed -> output column name): the HAVING clause then
        /// filters that result table.
        /// </summary>
        public void substituteAggExpressions(Dictionary<string, string> aggToOutputColumn)
        {
            if (isPredicateNode() && predicate != null)
            {
                foreach (KeyValuePair<string, string> pair in aggToOutputColumn)
                {
                    QueryField outputField = new QueryField();
                    outputField.field = pair.Value;
                    // Every mapping is tried on every predicate. A predicate that contains none of
                    // the printed aggregates is left as it was.
                    predicate.SimplifyQueryHelper(pair.Key, outputField);
                }
            }
            foreach (WhereExpression child in children())
                child.substituteAggExpressions(aggToOutputColumn);
        }

        public int countQueryParams()
        {
            int count = 0;
            Expression exp = getLeafPredicate();
            if (exp != null)
                count += exp.countQueryParams();
            foreach (WhereExpression child in children())
                count += child.countQueryParams();
            return count;
        }

        /// <summary>
        /// The count advances in the order the predicate comes first, then the children left to
        /// right. This must match the order in which the parameters are listed, or values land on
        /// the wrong placeholders.
        /// </summary>
        public void substituteParams(List<QueryParam> paramList, ref int count)
        {
            Expression exp = getLeafPredicate();
            if (exp != null)
                exp.substituteParams(paramList, ref count);
            foreach (WhereExpression child in children())
                child.substituteParams(paramList, ref count);
        }

        public void substituteQF(QueryField qf, Expression newExp)
        {
            Expression exp = getLeafPredicate();
            if (exp != null)
                exp.substituteQF(qf, newExp);
            foreach (WhereExpression child in children())
                child.substituteQF(qf, newExp);
        }

        public void substituteQFTable(string aliasName, string oldTableName, string newTableName)
        {
            Expression exp = getLeafPredicate();
            if (exp != null)
                exp.substituteQFTable(aliasName, oldTableName, newTableName);
            foreach (WhereExpression child in children())
                child.substituteQFTable(aliasName, oldTableName, newTableName);
        }

        public void resetQFTable(string aliasToReset)
        {
            Expression exp = getLeafPredicate();
            if (exp != null)
                exp.resetQFTable(aliasToReset);
            foreach (WhereExpression child in children())
                child.resetQFTable(aliasToReset);
        }

        public void resetIndexes()
        {
            Expression exp = getLeafPredicate();
            if (exp != null)
                exp.resetIndexes();
            foreach (WhereExpression child in children())
                child.resetIndexes();
        }

        public bool substituteVars(InMemoryDatabase db, InMemoryProgramContext context,
            ConcurrentDictionary<string, ImpVar> vars, out string error)
        {
            error = "";
            Expression exp = getLeafPredicate();
            // Substitution stops at the first failing predicate, whose message is kept in error.
            // The nodes after it are left unsubstituted.
            if (exp != null && !exp.substituteVars(db, context, vars, out error))
                return false;
            foreach (WhereExpression child in children())
            {
                if (!child.substituteVars(db, context, vars, out error))
                    return false;
            }
            return true;
        }

        public void substituteWithTables(InMemoryProgramContext context)
        {
            Expression exp = getLeafPredicate();
            if (exp != null)
                exp.substituteWithTables(context);
            foreach (WhereExpression child in children())
                child.substituteWithTables(context);
        }

        public void substituteViews(Dictionary<string, StoredView> views)
        {
            Expression exp = getLeafPredicate();
            if (exp != null)
                exp.substituteViews(views);
            foreach (WhereExpression child in children())
                child.substituteViews(views);
        }

        public bool populateNullAlias(InMemoryDatabase db, InMemoryQuery q, out string error)
        {
            error = "";
            Expression exp = getLeafPredicate();
            // Stops at the first failure, with that failure's message in error.
            if (exp != null && !exp.populateNullAlias(db, q, out error))
                return false;
            foreach (WhereExpression child in children())
            {
                if (!child.populateNullAlias(db, q, out error))
                    return false;
            }
            return true;
        }
    }
}
