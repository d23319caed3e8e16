using System;
using System.Collections.Generic;

namespace irdb
{
    /// <summary>
    /// Query rewriting helpers of the BALANCE / LASTPRICE functions (InMemoryQuery). A balance or last price
    /// runs over a "balance field" (typically a date column); its stages need queries whose WHERE keeps or drops
    /// the conditions on that field, a query finding the last balance date up to a cutoff, and the wrapper
    /// queries that supply last prices from before the queried date range (and, for LASTPRICEWITHZEROES, the
    /// dates of the range with a zero price).
    /// </summary>
    public static class BalanceV2Helper
    {
        private static bool sameField(QueryField a, QueryField b)
        {
            // Table aliases and field names match case-insensitively.
            return string.Compare(a.getTableAlias(), b.getTableAlias(), StringComparison.OrdinalIgnoreCase) == 0
                && string.Compare(a.field, b.field, StringComparison.OrdinalIgnoreCase) == 0;
        }

        /// <summary>
        /// Keeps in target's WHERE only the conditions on the balance field balQf, or on tables joined to the
        /// balance table through balQf (the joins of source): the other conditions are dropped.
        /// </summary>
        public static void keepRelatedBalancedQFWhereParts(InMemoryQuery target, InMemoryQuery source, QueryField balQf)
        {
            WhereExpression where = target.getWhere();
            if (where == null)
            {
                return;
            }
            Dictionary<string, string> connectedAliases = source.getConnectedAliases(balQf);
            List<WhereExpression> conjuncts = new List<WhereExpression>();
            where.collectConjuncts(conjuncts);
            List<WhereExpression> kept = new List<WhereExpression>();
            foreach (WhereExpression conjunct in conjuncts)
            {
                List<QueryField> fields = conjunct.getQueryFields();
                if (fields.Count == 0)
                {
                    // A conjunct that references no field is dropped rather than kept.
                    continue;
                }
                // A conjunct stays only if every field in it is the balance field itself or
                // belongs to a table joined through it. A single unrelated field drops the whole
                // conjunct.
                bool related = true;
                foreach (QueryField field in fields)
                {
                    // The empty string stands in for a missing alias because
                    // Dictionary.ContainsKey throws on a null key.
                    if (!sameField(field, balQf) && !connectedAliases.ContainsKey(field.getTableAlias() ?? ""))
                    {
                        related = false;
                        break;
                    }
                }
                if (related)
                {
                    kept.Add(conjunct);
                }
            }
            // This starts as null so the first kept conjunct begins the AND chain. If nothing is
            // kept, target's WHERE is set to null.
            WhereExpression keptWhere = null;
            foreach (WhereExpression conjunct in kept)
            {
                keptWhere = WhereExpression.andWith(keptWhere, conjunct);
            }
            target.setWhere(keptWhere);
        }

        // copy of the tables of a query, for a query over the same FROM clause
        private static InMemoryQuery queryOverSameTables(InMemoryQuery q)
        {
            InMemoryQuery result = new InMemoryQuery();
            List<QueryTable> tables = new List<QueryTable>();
            foreach (QueryTable table in q.getTables())
            {
                tables.Add(QueryTable.Clone(table, result));
            }
            result.setTables(tables);
            return result;
        }

        private static SelectColumn aggregateColumn(Expression exp, AggOp op, string outputName)
        {
            SelectColumn column = new SelectColumn();
            column.setSimpleExpression(exp);
            column.changeAggExpression(op);
            column.setOutputName(outputName);
            return column;
        }

        private static WhereExpression andWhere(WhereExpression where, Expression predicate)
        {
            WhereExpression condition = new WhereExpression();
            condition.setPredicate(predicate);
            if (where == null)
            {
                return condition;
            }
            WhereExpression and = new WhereExpression();
            and.setLogic(ExpLogic.AND, where, condition);
            return and;
        }

        // where of q without its conditions on the balance field and on the tables joined through it
        private static WhereExpression whereWithoutBalanceField(WhereExpression where, QueryField balQf, Dictionary<string, string> connectedAliases)
        {
            if (where == null)
            {
                return null;
            }
            WhereExpression result = WhereExpression.Clone(where);
            result.removeSpecificDBField(balQf, false);
            // An unknown result is returned as null, so andWhere builds a WHERE holding only the
            // new predicate.
            if (result.isUnknown())
            {
                return null;
            }
            foreach (string alias in connectedAliases.Keys)
            {
                result.removeSpecificAlias(alias, false);
                if (result.isUnknown())
                {
                    return null;
                }
            }
            return result;
        }

        /// <summary>
        /// SELECT MAX(dbField) FROM (the tables of q) WHERE (q's conditions other than on dbField) AND dbField &lt;= cutoff:
        /// the last date holding data up to the cutoff.
        /// </summary>
        public static InMemoryQuery generateCutoffMaxQuery(InMemoryDatabase db, InMemoryQuery q, QueryField dbField, Expression cutoffExpression)
        {
            InMemoryQuery maxQuery = queryOverSameTables(q);
            Expression field = new Expression();
            field.setDBField(QueryField.Clone(dbField));
            maxQuery.addColumn(aggregateColumn(field, AggOp.MAX, "__balance_cutoff_max"));

            // An empty alias map means only the conditions on dbField itself are removed.
            // Conditions on joined tables stay.
            WhereExpression where = whereWithoutBalanceField(q.getWhere(), dbField, new Dictionary<string, string>());
            Expression fieldCopy = new Expression();
            fieldCopy.setDBField(QueryField.Clone(dbField));
            Expression upToCutoff = new Expression();
            // The bound is inclusive, so a balance dated exactly on the cutoff is found.
            upToCutoff.setComp(ExpComp.LTE, fieldCopy, Expression.Clone(cutoffExpression));
            maxQuery.setWhere(andWhere(where, upToCutoff));
            maxQuery.setNoCache();
            return maxQuery;
        }

        // the date field (second parameter) of the LASTPRICE function of a select column
        private static Expression getLastPriceDate(SelectColumn column)
        {
            Expression lastPrice = column.getExpression();
            Expression date = lastPrice == null ? null : lastPrice.getP2();
            // The second parameter must be a table field, because callers read its QueryField.
            if (date == null || date.getExpOp() != ExpOp.DBFIELD)
            {
                throw new Exception("LastPrice function requires a Table field as its second parameter.");
            }
            return date;
        }

        private static bool isKey(Dictionary<string, Expression> keys, SelectColumn column)
        {
            // Keys match by expression text, and only columns without an aggregate can be keys.
            return column.getAggOp() == AggOp.NONE && keys.ContainsKey(column.getExpression().ToString());
        }

        /// <summary>
        /// The last prices from before the queried date range: the query (finalQuery's select list, so the rows can
        /// be put under its results) over the rows dated before the first date of the range, grouped only by the
        /// keys that are not dates (beforeKeys). The date keys (afterKeys) become the last date before the range.
        /// </summary>
        public static InMemoryQuery constructLastPriceBeforeWrapperQuery(InMemoryDatabase db, InMemoryQuery finalQuery, InMemoryQuery originalQuery,
            SelectColumn column, int counterTS, Dictionary<string, Expression> beforeKeys, Dictionary<string, Expression> afterKeys, Dictionary<string, string> connectedAliases)
        {
            Expression date = getLastPriceDate(column);
            QueryField dateQf = date.getQueryField();

            // first date of the queried range
            InMemoryQuery rangeStart = queryOverSameTables(originalQuery);
            // The counterTS suffix gives each LASTPRICE column's range-start subquery its own
            // output name.
            rangeStart.addColumn(aggregateColumn(Expression.Clone(date), AggOp.MIN, "__last_price_start" + counterTS.ToString()));
            // This keeps the full original WHERE, including the date conditions, so MIN is the
            // first date inside the queried range.
            rangeStart.setWhere(WhereExpression.Clone(originalQuery.getWhere()));
            rangeStart.setNoCache();
            Expression rangeStartExp = new Expression();
            rangeStartExp.setSubquery(rangeStart);

            InMemoryQuery wrapper = InMemoryQuery.Clone(finalQuery);
            Expression beforeStart = new Expression();
            // The comparison is strict, so rows dated on the range start itself are left to the
            // main query.
            beforeStart.setComp(ExpComp.LT, Expression.Clone(date), rangeStartExp);
            // The date conditions and those on tables joined through the date are removed first.
            // Otherwise the range filter would exclude every row before the range.
            wrapper.setWhere(andWhere(whereWithoutBalanceField(finalQuery.getWhere(), dateQf, connectedAliases), beforeStart));

            List<Expression> groupBy = wrapper.getGroupBy();
            List<Expression> keptGroupBy = new List<Expression>();
            foreach (Expression groupExp in groupBy)
            {
                // Group-by expressions match keys by their text. Only the non-date keys stay, so
                // all rows before the range fall into one group per key value.
                if (beforeKeys.ContainsKey(groupExp.ToString()))
                {
                    keptGroupBy.Add(groupExp);
                }
            }
            groupBy.Clear();
            groupBy.AddRange(keptGroupBy);

            foreach (SelectColumn select in wrapper.getColumns())
            {
                // A plain column that is no longer grouped needs an aggregate. MAX turns a date
                // column into the last date before the range, for example dates 3, 7 and 9 before
                // the range become 7... more precisely, they become 9.
                if (select.getAggOp() == AggOp.NONE && !isKey(beforeKeys, select) && !select.getExpression().isConstant())
                {
                    select.changeAggExpression(AggOp.MAX);
                }
            }
            wrapper.setNoCache();
            return wrapper;
        }

        /// <summary>
        /// LASTPRICEWITHZEROES: every date (afterKeys) of the queried range, with a zero price, so dates without a
        /// price still get a row. Only the conditions on the date (and the tables joined through it) are kept.
        /// </summary>
        public static InMemoryQuery constructLastPriceWithZeroesDatesWrapperQuery(InMemoryDatabase db, InMemoryQuery finalQuery, InMemoryQuery originalQuery,
            SelectColumn column, int counterTS, Dictionary<string, Expression> beforeKeys, Dictionary<string, Expression> afterKeys, Dictionary<string, string> connectedAliases)
        {
            Expression date = getLastPriceDate(column);
            QueryField dateQf = date.getQueryField();
            // This is the text of the LASTPRICE column, used below to find that same column in the
            // cloned select list.
            string lastPriceString = column.ExpString();

            InMemoryQuery wrapper = InMemoryQuery.Clone(finalQuery);
            wrapper.setWhere(WhereExpression.Clone(finalQuery.getWhere()));
            // Only conditions on the date and the tables joined through it survive, so every date
            // of the range yields a row whatever the price filters.
            keepRelatedBalancedQFWhereParts(wrapper, originalQuery, dateQf);

            List<Expression> groupBy = wrapper.getGroupBy();
            List<Expression> keptGroupBy = new List<Expression>();
            foreach (Expression groupExp in groupBy)
            {
                // Here only the date keys stay grouped, giving one row per date of the range.
                if (afterKeys.ContainsKey(groupExp.ToString()))
                {
                    keptGroupBy.Add(groupExp);
                }
            }
            groupBy.Clear();
            groupBy.AddRange(keptGroupBy);

            foreach (SelectColumn select in wrapper.getColumns())
            {
                if (string.Compare(select.ExpString(), lastPriceString, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    Expression zero = new Expression();
                    zero.setIntConst(0);
                    // The price becomes the constant 0 summed per date. A date group of 3 rows
                    // gives SUM(0) = 0.
                    select.resetExpression(zero);
                    select.changeAggExpression(AggOp.SUM);
                }
                else if (select.getAggOp() == AggOp.NONE && !isKey(afterKeys, select) && !select.getExpression().isConstant())
                {
                    select.changeAggExpression(AggOp.MAX);
                }
            }
            wrapper.setNoCache();
            return wrapper;
        }
    }
}
