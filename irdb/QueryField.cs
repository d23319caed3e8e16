/*
 * Represents one column reference in a query: either a table, alias and field name, or, when exp
 * is set, a computed expression that then takes precedence. The bracketed ToString text acts as
 * the field's identity: it keys the dictionaries filled by compileExpFields and
 * compileCorrelatedExpFieldsL2, and drives the matching in sameField and substituteQF.
 * compileExpFields resolves unqualified names to an alias by searching the query's tables.
 * convertExpToField turns a single-table expression into a hash-named column added to the query
 * database and repoints this field at it. The remaining helpers rewrite table names, variables or
 * sub-fields in place, recursing into exp when it is set.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace irdb
{
    public class QueryField {

        public string table;
        public string table_alias;
        public string field;
        /// <summary>
        /// When non-null, ToString, getAsExpression and compileExpFields treat this field as the
        /// expression, not as a column.
        /// </summary>
        public Expression exp;


        /// <summary>
        /// Set by compileExpFields to the dictionary count right after this field is added, so it
        /// is 1-based: the first field collected gets 1.
        /// </summary>
        private int index;

        public void setIndex(int index) {
            this.index = index;
        }

        public int getIndex() {
            return this.index;
        }


        public QueryField() {
        }

        /// <summary>
        /// Returns null for null input; strings are shared, and the expression is copied through
        /// Expression.Clone, so the copy's exp can be changed independently.
        /// </summary>
        public static QueryField Clone(QueryField source) {
            if (source == null) {
                return null;
            }

            QueryField qf = new QueryField {
                table = source.table,
                table_alias = source.table_alias,
                field = source.field,
                index = source.index,
                exp = Expression.Clone(source.exp)
            };

            return qf;
        }


        /// <summary>
        /// A bare database-field expression is unpacked into table, alias and field rather than
        /// stored; it must carry a table or an alias. Any other expression is stored by reference,
        /// not cloned.
        /// </summary>
        public void setExpression(Expression exp) {
            if (exp.getExpOp() == ExpOp.DBFIELD) {
                QueryField qf = exp.getQueryField();
                this.table = qf.table;
                this.table_alias = qf.table_alias;
                this.field = qf.field;
                if (table == null && table_alias == null) {
                    throw new CustomParseException("Need to specify an alias when doing a join");
                }

            } else {
                this.exp = exp;
            }

        }

        /// <summary>
        /// Always returns a new object, either a clone of exp or a new DBFIELD expression around a
        /// clone of this, so callers may modify it freely.
        /// </summary>
        public Expression getAsExpression() {
            if (this.exp != null) {
                return Expression.Clone(this.exp);
            }

            Expression exp = new Expression();
            exp.setDBField(QueryField.Clone(this));

            return exp;
        }


        /// <summary>
        /// Expression fields always belong in the remainder; otherwise the alias is compared
        /// case-insensitively, so alias "A" with aliases "a" and "c" gives false, while "b" gives
        /// true.
        /// </summary>
        public bool needsToGoIntoRemainderWhere(String alias1, String alias2) {
            if (exp != null) {
                return true;
            }
            if (String.Compare(alias1, table_alias, StringComparison.OrdinalIgnoreCase) != 0 &&
                String.Compare(alias2, table_alias, StringComparison.OrdinalIgnoreCase) != 0) {
                return true;

            } else {
                return false;
            }
        }


        /// <summary>
        /// A plain column is never constant; only a set expression that reports itself constant is.
        /// </summary>
        public bool isConstant() {
            return (exp != null && exp.isConstant());
        }


        /// <summary>
        /// Builds a dotted reference one part per call: addRef("t") sets field to "t", then
        /// addRef("col") moves "t" into table_alias (passed through context.transformTableName when
        /// a context is given) and sets field to "col".
        /// </summary>
        public void addRef(string reference, InMemoryProgramContext context) {
            if (this.field == null) {
                this.field = reference;
                return;
            }

            if (context != null) {
                table_alias = context.transformTableName(field);

            } else {
                table_alias = field;
            }
            
            this.field = reference;            
        }



        /// <summary>
        /// Examples: alias "a" and field "x" give "[a].[x]"; no alias gives "[x]". Changing this
        /// format changes every dictionary key and comparison built on it.
        /// </summary>
        public override string ToString() {

            if (exp != null) {
                return exp.ToString();

            } else if (table_alias == null) {
                return "[" + field + "]";

            } else {
                return "[" + table_alias + "].[" + field + "]";
            }
        }

        /// <summary>
        /// Uses the table name, not the alias; a null table concatenates as empty, giving ".x".
        /// </summary>
        public string genTableFieldName() {
            return table + "." + field;
        }



        /// <summary>
        /// Reports success with an empty error and changes no state.
        /// </summary>
        public bool populateNullAlias(InMemoryDatabase db, InMemoryQuery q, out string error) {
            error = "";
            return true;
        }


        /// <summary>
        /// Returns 1 when this field now points at a plain column and 0 otherwise; a 0 with empty
        /// errors means nothing was converted rather than a failure.
        /// </summary>
        public int convertExpToField(InMemoryDatabase db,
                                      InMemoryQuery q,
                                      out string errors,
                                      bool isFirstInList,
                                      bool mapNullRowToValue,
                                      CancellationToken token,
                                      bool isVolatile) {

            errors = "";
            // A plain column needs no conversion.
            if (exp == null) {
                return 0;
            }

            Dictionary<string, QueryField> expFields = new Dictionary<string, QueryField>(StringComparer.OrdinalIgnoreCase);
            // get all the referenced fields in the expression
            exp.compileExpFields(db, q, expFields, out errors, false, false);
            if (errors.Length > 0) {
                return 0;
            }

            // A constant expression cannot become a column; it is an error only for the first
            // entry of the list.
            if (expFields.Count == 0) {
                if (isFirstInList) {
                    errors = "Constant Expressions are not supported in the first Join Expression of a Join Clause.  Only database fields or expressions of database fields are supported. Consider moving it, after the first.";
                }
                return 0;
            }

            int index = 0;
            string tableAlias = null;
            string tableName = null;

            Dictionary<string, Expression> expToSub = new Dictionary<string, Expression>(StringComparer.OrdinalIgnoreCase);

            // The first collected field fixes the alias and its underlying table name; every later
            // field must share that alias.
            foreach (QueryField qf in expFields.Values) {
                // get the table alias
                if (index == 0) {
                    tableAlias = qf.table_alias;
                    // get the table name from that alias
                    QueryTable QT = q.getQueryTableFromAlias(tableAlias);
                    if (QT == null) {
                        errors = "Could not find table " + tableAlias;
                        return 0;
                    }
                    tableName = QT.getTableName();

                } else {

                    // all fields in exp need to be from the same table
                    if (String.Compare(tableAlias, qf.table_alias, StringComparison.OrdinalIgnoreCase) != 0) {
                        // Mixed aliases stop the conversion, reported as an error only for the
                        // first entry.
                        if (isFirstInList) {
                            errors = "Expressions in the first part of the ON clause in the JOIN Statement, need to refer to one of the joined Tables..";
                        }
                        return 0;
                    }
                }

                // The original bracketed text is the key that substituteExpressions replaces.
                string qfStr = qf.ToString();
                // remove table alias from query field
                QueryField newQF = new QueryField();
                newQF.field = qf.field;
                // Writing the table name where the alias was makes the expression text independent
                // of the alias, so the same expression under different aliases of one table yields
                // the same text and the same column name.
                newQF.table_alias = tableName;

                // make query field into an expression
                Expression newExp = new Expression();
                newExp.setDBField(newQF);


                expToSub.Add(qfStr, newExp);
                index++;
            }

            // substitute the expression
            exp.substituteExpressions(expToSub);

            // get the string now from the expression
            string expresstionStr = exp.ToString();

            // get the hash for the equation which becomes our new column name
            string columnName = InMemoryDatabase.GenHashcodeFromString(expresstionStr);


            // next: look to see if it is already a column, if it is, we don't need to do anything
            // just set the query field to it.
            InMemoryTable tableToAddFieldTo = q.getTableFromQueryDB(tableName);
            if (tableToAddFieldTo == null) {
                errors = "Could not find table " + tableName + " in query database.";
                return 0;
            }

            // Identical expression text hashes to the same name, so an existing column is reused
            // and exp is dropped.
            InMemoryColumnBase IMCB = tableToAddFieldTo.getColumn(columnName);
            if (IMCB != null) {
                this.table_alias = tableAlias;
                this.field = columnName;
                this.exp = null;
                return 1;
            }

            // this.exp has already been rewritten to table names, so the column is defined by the
            // alias-free expression.
            db.addColumnToTable(tableName, columnName, expresstionStr, out errors, true, mapNullRowToValue, this.exp, q, token, isVolatile);
            if (errors.Length > 0) {
                // Clearing errors here turns a failed add into success when the column exists
                // anyway.
                if (tableToAddFieldTo.getColumn(columnName) != null) {
                    errors = "";
                    // may have colisions, so we use the column if it is there though.
                    this.table_alias = tableAlias;
                    this.field = columnName;
                    this.exp = null;
                    return 1;

                } else {
                    return 0;
                }
            }

            // now we need to reset this query field so that it points to it.
            this.table_alias = tableAlias;
            this.field = columnName;
            this.table = tableName;
            this.exp = null;

            return 1;
        }

        /// <summary>
        /// Adds each referenced plain column once, keyed by its ToString text; an expression only
        /// contributes the fields inside it. Errors are reported through errors, and the method
        /// returns at the first one.
        /// </summary>
        public void compileExpFields(InMemoryDatabase db,
                                    InMemoryQuery q,
                                    Dictionary<string, QueryField> expfields,
                                    out string errors,
                                    bool validateQF,
                                    bool setQueryFieldIndexes) {

            errors = "";
            if (exp != null) {
                exp.compileExpFields(db, q, expfields, out errors, validateQF, setQueryFieldIndexes);
                if (errors.Length > 0) {
                    return;
                }
            }

            if (exp != null) {
                // we don't add the expression
                return;
            }


            // An unqualified column is resolved by scanning q.tables, so q must be non-null on
            // this path; exactly one table may contain the field.
            if (table_alias == null) {
                int found = 0;
                foreach (QueryTable QT in q.tables) {
                    if (QT == null) {
                        errors = "NULL TABLE";
                        return;
                    }
                    if (QT.containsField(db, q, this)) {
                        // table_alias is already set from the first match when the ambiguity error
                        // is returned.
                        if (found > 0) {
                            errors = "Ambiguous Column " + field + " in Query";
                            return;

                        } else {
                            found++;
                            table_alias = QT.getAliasName();
                        }
                    }
                }

                // Appends missing tables to the message: one missing table X gives " The table X
                // does not exist in the database.", two (A and B) give " The tables A,B do not
                // exist in the database."
                if (found == 0) {
                    string tableNonExistErrors = "";
                    List<string> nonExistTables = new List<string>();

                    foreach (QueryTable QT in q.tables) {
                        if (QT != null) {
                            if (!QT.doesTableExist(db, q)) {
                                if (QT.getTableName() != null) {
                                    nonExistTables.Add(QT.getTableName());
                                }
                            }
                        }
                    }
                    if (nonExistTables.Count > 0) {
                        tableNonExistErrors = " The table";
                        if (nonExistTables.Count > 1) {
                            tableNonExistErrors += "s";
                        }
                        tableNonExistErrors += " ";
                        int ctr = 0;
                        foreach(string tableName in nonExistTables) {
                            if (ctr > 0) {
                                tableNonExistErrors += ",";
                            }
                            tableNonExistErrors += tableName;
                            ctr++;
                        }
                        tableNonExistErrors += " do"+(nonExistTables.Count==1 ? "es" : "")+" not exist in the database.";
                    }


                    errors = "Could not find column " + field + " in list of tables." + tableNonExistErrors;
                    return;
                }

            }

            // A field whose text is already present is skipped, so its index is left unchanged.
            if (!expfields.ContainsKey(ToString())) {

                // Validation needs both the flag and a query; the alias must name a query table
                // that contains the field.
                if (validateQF && q != null) {
                    QueryTable qt = q.getQueryTableFromAlias(table_alias);
                    if (qt == null) {
                        errors = "Could not find alias " + this.table_alias + " in list of tables";
                        return;
                    }

                    if (!qt.containsField(db, q, this)) {
                        errors = "Count not find column " + this.field + " in table " + this.table_alias;
                        return;
                    }
                }

                expfields.Add(ToString(), this);
                if (setQueryFieldIndexes) {
                    this.setIndex(expfields.Count);
                }
            }
        }

        /// <summary>
        /// Collects, once each and keyed by ToString, the aliased columns that belong to neither
        /// this query's expression fields nor its own tables, that is, references to an enclosing
        /// query.
        /// </summary>
        public void compileCorrelatedExpFieldsL2(InMemoryDatabase db,
                                    InMemoryQuery q,
                                    InMemoryQuery parentQ,
                                    Dictionary<string, QueryField> correlatedExpfields) {

            if (exp != null) {
                exp.compileCorrelatedExpFieldsL2(db, q, parentQ, correlatedExpfields);
            }

            if (exp != null) {
                // we don't add the expression
                return;
            }

            // An unqualified column cannot be matched to another query's table.
            if (table_alias == null) {
                return;
            }

            string tablefieldStr = ToString();
            // Fields already among q's expression fields belong to q itself.
            if (q.getExpFields().ContainsKey(ToString())) {
                // we got it, with the parent, don't need to add it.
                return;
            }

            if (q.getQueryTableFromAlias(this.table_alias) != null) {
                return;
            }
                

            if (!correlatedExpfields.ContainsKey(tablefieldStr)) {
                correlatedExpfields.Add(tablefieldStr, this);
            }
        }

        /// <summary>
        /// For an expression, returns the alias of the first field in the collected dictionary's
        /// enumeration, and null when collection fails or the expression has no fields.
        /// </summary>
        public String getTableAlias() {
            if (exp != null) {
                Dictionary<string, QueryField> expFields = new Dictionary<string, QueryField>(StringComparer.OrdinalIgnoreCase);
                // get all the referenced fields in the expression
                string errors;
                exp.compileExpFields(null, null, expFields, out errors, false, false);
                if (errors.Length > 0) {
                    return null;
                }

                if (expFields.Count == 0) {
                    errors = "Constant Expressions are not supported in the first Join expression. Only database fields or expressions of database fields are supported in the first part of the join.";
                    return null;
                }
                return expFields.Values.ElementAt(0).table_alias;
            }
            return table_alias;
        }


        /// <summary>
        /// Looks up the column by table name, not alias, in the query database and does nothing
        /// when the table or column is absent.
        /// </summary>
        public void setupDMY(InMemoryDatabase db, InMemoryQuery q) {
            InMemoryTable IMT = q.getTableFromQueryDB(table);
            if (IMT != null) {
                InMemoryColumnBase IMCB = IMT.getColumn(field);
                if (IMCB != null) {
                    IMCB.setupDMY();
                }
            }
        }

        /// <summary>
        /// A plain column whose text matches case-insensitively receives a clone of newExp, which
        /// then overrides its table, alias and field everywhere exp takes precedence.
        /// </summary>
        public void substituteQF(QueryField qf, Expression newExp) {
            if (exp != null) {
                exp.substituteQF(qf, newExp);

            } else {
                if (String.Compare(this.ToString(),qf.ToString(),StringComparison.OrdinalIgnoreCase)==0) {
                    this.exp = Expression.Clone(newExp);
                }
            }
        }

        /// <summary>
        /// Only expressions can hold variables, so a plain column always succeeds.
        /// </summary>
        public bool substituteVars(InMemoryDatabase db, InMemoryProgramContext context, ConcurrentDictionary<string, ImpVar> vars, out string error) {
            error = "";
            if (exp != null) {
                if (!exp.substituteVars(db, context, vars, out error)) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Compares the bracketed text case-insensitively, so "[A].[X]" matches "[a].[x]";
        /// expressions compare by their text.
        /// </summary>
        public bool sameField(QueryField other) {
            if (String.Compare(ToString(), other.ToString(), StringComparison.OrdinalIgnoreCase) == 0) {
                return true;
            } else {
                return false;
            }
        }

        /// <summary>
        /// Renames the table only when both alias and old table name match, case-insensitively,
        /// after rewriting inside exp.
        /// </summary>
        public void substituteQFTable(string aliasName, string oldTableName, string newTableName) {
            if (exp != null) {
                exp.substituteQFTable(aliasName, oldTableName, newTableName);
            }

            if (table_alias != null && table != null && String.Compare(table_alias,aliasName,StringComparison.OrdinalIgnoreCase)==0 &&
                    String.Compare(table, oldTableName, StringComparison.OrdinalIgnoreCase) == 0) {
                table = newTableName;
            }
        }

        /// <summary>
        /// Clears the table name for fields under the given alias, again case-insensitively,
        /// including those nested in exp.
        /// </summary>
        public void resetQFTable(string aliasToReset) {
            if (exp != null) {
                exp.resetQFTable(aliasToReset);
            }

            if (table != null && table_alias != null && String.Compare(table_alias, aliasToReset, StringComparison.OrdinalIgnoreCase) == 0) {
                table = null;
            }

        }


        /// <summary>
        /// Builds a CASE whose two branches both yield 1, with a predicate that still references a
        /// copy of this field or its expression, so the new field always evaluates to 1 yet depends
        /// on the same columns.
        /// </summary>
        public QueryField constructIdentity() {
            Expression oneExp = new Expression();
            oneExp.setIntConst(1);

            Expression oneExp2 = new Expression();
            oneExp2.setIntConst(1);

            Expression exp1 = new Expression();
            exp1.setComp(ExpComp.EQ, oneExp, oneExp2);

            WhereExpression expWhere1 = new WhereExpression();
            expWhere1.setPredicate(exp1);

            Expression fieldExp;
            if (exp == null) {
                fieldExp = new Expression();
                fieldExp.setDBField(QueryField.Clone(this));
            } else {
                fieldExp = Expression.Clone(exp);
            }

            Expression nullExp1 = new Expression();
            nullExp1.setNull();

            Expression exp2 = new Expression();
            exp2.setComp(ExpComp.EQ, fieldExp, nullExp1);

            WhereExpression expWhere2 = new WhereExpression();
            expWhere2.setPredicate(exp2);


            // where 1 = 1 or [] is null
            WhereExpression expWhere3 = new WhereExpression();
            expWhere3.setLogic(ExpLogic.OR, expWhere1, expWhere2);


            // when 1 = 1 or [] is null then 1 else 1 end
            Expression caseExp = new Expression();
            // Each branch gets its own clone, so no expression instance is shared with the
            // predicate.
            caseExp.setCaseStatement(expWhere3, Expression.Clone(oneExp), Expression.Clone(oneExp));

            QueryField caseQueryField = new QueryField();
            // The CASE is not a DBFIELD expression, so setExpression stores it as exp.
            caseQueryField.setExpression(caseExp);
            return caseQueryField;
        }

    }
}
