/*
 * Represents one aggregate call in a query expression tree and rewrites several aggregates into
 * simpler ones as it is built. Non-distinct COUNT becomes a CASE over SUM, AVG becomes SUM divided
 * by a count, and the variance and standard deviation forms become arithmetic over SUM and COUNT;
 * each of these leaves op as NONE with the rewritten tree in expression. Most compile and
 * substitution passes are handed down to the wrapped expression. compileExpData must run before
 * determineColumnProperties, since expdata holds the result type. ToString renders the aggregate
 * and also serves as the dictionary key when compileOverAggExpressions collects window aggregates.
 */
using System;
using System.Collections.Generic;

namespace irdb
{
	public class AggExpression
	{
		public AggOp op;
		public Expression expression;
		/// <summary>
		/// Second operand, printed by ToString as the percentile fraction for PERCENTILE_DISC and
		/// PERCENTILE_CONT and as the separator for GROUP_CONCAT. Only the final branch of
		/// setAggExpression stores it.
		/// </summary>
		public Expression expression2;
		/// <summary>
		/// Result type of the aggregate. It stays UNDEF until compileExpData sets it, or until
		/// Clone or setAggExpression(AggExpression) copies one in.
		/// </summary>
		public ExpData expdata = ExpData.UNDEF;
		/// <summary>
		/// When set, ToString wraps or replaces the aggregate text with the window function, and
		/// compileOverAggExpressions registers this aggregate.
		/// </summary>
		public OverClause overClause = null;

		/// <summary>
		/// Copies op and expdata and clones expression and overClause, while expression2 is
		/// assigned as the same reference. A null source yields null.
		/// </summary>
		public static AggExpression Clone(AggExpression source)
		{
			if (source == null)
				return null;

			AggExpression ae = new AggExpression();
			ae.op = source.op;
			ae.expression = Expression.Clone(source.expression);
			ae.expdata = source.expdata;
			ae.overClause = OverClause.Clone(source.overClause);
			ae.expression2 = source.expression2;
			return ae;
		}

		public AggExpression()
		{
		}

		/// <summary>
		/// Each of these constructors goes through setAggExpression, so the COUNT, AVG and variance
		/// rewrites apply to objects built this way.
		/// </summary>
		public AggExpression(AggOp op, Expression exp)
		{
			setAggExpression(op, exp, null, null);
		}

		public AggExpression(AggOp op, Expression exp, OverClause overClause)
		{
			setAggExpression(op, exp, null, overClause);
		}

		public AggExpression(AggOp op, Expression exp, Expression exp2, OverClause overClause)
		{
			setAggExpression(op, exp, exp2, overClause);
		}

		public void setAggExpression(AggOp op, Expression exp)
		{
			setAggExpression(op, exp, null, null);
		}

		public void setAggExpression(AggOp op, Expression exp, Expression exp2)
		{
			setAggExpression(op, exp, exp2, null);
		}

		/// <summary>
		/// Dispatches on op. For COUNT and SUM, exp must be non-null because isDistinct is called
		/// on it. The non-distinct COUNT branch comes first, so the later COUNT branch only ever
		/// sees a distinct expression. After this method op is never COUNT, AVG, VAR, VARP, STDEV
		/// or STDEVP.
		/// </summary>
		public void setAggExpression(AggOp op, Expression exp, Expression exp2, OverClause oc)
		{
			// The over clause is set before any rewrite, so it applies to the whole rewritten
			// tree. The inner aggregates built below carry no over clause.
			this.overClause = oc;

			// rewrite COUNT(exp) -> CASE WHEN SUM(CASE exp != null THEN 0 ELSE 1 END) = null then 0 else SUM(...) END
			// This unusual rewriting is to give us a shot at index lookups of exp.
			if (op == AggOp.COUNT && !exp.isDistinct())
			{
				// A non-null constant is never NULL, so every row counts. COUNT(5) becomes CASE
				// WHEN SUM(1) = NULL THEN 0 ELSE SUM(1) END, which maps a NULL sum to 0.
				if (exp.isSimpleNonNullConstant())
				{
					Expression nullexp = new Expression();
					nullexp.setNull();
					Expression one = new Expression();
					one.setIntConst(1);
					AggExpression sumAgg = new AggExpression(AggOp.SUM, one);
					Expression sumaggexp = new Expression();
					sumaggexp.setAggExpression(sumAgg);
					// The new SUM takes the group-by-having settings of the original argument so
					// that the rewritten aggregate keeps them.
					sumaggexp.copyGroupByHaving(exp);

					Expression caseexp = new Expression();
					WhereExpression whereexp = new WhereExpression();
					Expression andexp = new Expression();
					andexp.setComp(ExpComp.EQ, sumaggexp, nullexp);
					whereexp.setPredicate(andexp);

					Expression zero = new Expression();
					zero.setIntConst(0);
					// The ELSE branch gets a clone so that the condition and the result do not
					// share one node.
					caseexp.setCaseStatement(whereexp, zero, Expression.Clone(sumaggexp));

					expression = caseexp;
					// With op NONE, ToString and later passes treat expression as the complete
					// result.
					this.op = AggOp.NONE;
				}
				else
				{
					// General case: each row contributes 0 when exp is NULL and 1 otherwise, so
					// the SUM counts the non-null values. For example, the values 4, NULL and 7
					// give 1 + 0 + 1 = 2.
					Expression byteInt = new Expression();
					byteInt.setNull();

					Expression isNull = new Expression();
					isNull.setComp(ExpComp.EQ, exp, byteInt);

					WhereExpression isNullCondition = new WhereExpression();
					isNullCondition.setPredicate(isNull);

					Expression thenParam = new Expression();
					thenParam.setIntConst(0);

					Expression elseParam = new Expression();
					elseParam.setIntConst(1);

					Expression caseExp = new Expression();
					caseExp.setCaseStatement(isNullCondition, thenParam, elseParam);

					// This constructor recurses into setAggExpression and lands in the final
					// branch unless caseExp reports distinct.
					AggExpression subExp = new AggExpression(AggOp.SUM, caseExp);
					Expression aggSubExp = new Expression();
					aggSubExp.setAggExpression(subExp);
					caseExp.copyGroupByHaving(exp); // Give the new Agg expression the copy of the GroupByHaving

					Expression bigCaseExp = new Expression();
					WhereExpression wExp = new WhereExpression();
					Expression cond = new Expression();
					Expression sum = new Expression();
					sum.setNull();
					cond.setComp(ExpComp.EQ, aggSubExp, sum);
					wExp.setPredicate(cond);

					Expression thenParam2 = new Expression();
					thenParam2.setIntConst(0);

					// Cloned so that the THEN/ELSE result and the NULL test do not share the same
					// aggregate node.
					Expression elseParam2 = Expression.Clone(aggSubExp);

					bigCaseExp.setCaseStatement(wExp, thenParam2, elseParam2);

					this.op = AggOp.NONE;
					this.expression = bigCaseExp;
				}
			}

			// rewrite AVG(X) -> SUM(X)/COUNT(X)
			else if (op == AggOp.AVG)
			{
				// AVG is computed as AVGDIV(SUM(exp), count). For example, 2, 4 and 9 give 15 / 3
				// = 5.
				AggExpression sumAg = new AggExpression();
				sumAg.setAggExpression(AggOp.SUM, exp);

				Expression sumexp = new Expression();
				sumexp.setAggExpression(sumAg);

				AggExpression countAg = new AggExpression();
				// For LASTCHILD, LASTPRICE and LASTPRICEWITHZEROES arguments, the denominator is
				// the SUM of the same function applied to the constant 1 and exp's second
				// parameter. Otherwise it is COUNT(exp), which passes through the COUNT rewrite
				// above.
				if (exp.isLastChildExpression())
				{
					Expression oneParam = new Expression();
					oneParam.setIntConst((Int32)1);

					Expression lastChild = new Expression();
					lastChild.setFuncOp_2P(FuncOp_2P.LASTCHILD, oneParam, Expression.Clone(exp.getP2()));
					countAg.setAggExpression(AggOp.SUM, lastChild);
				}
				else if (exp.isLastPriceExpression())
				{
					Expression oneParam = new Expression();
					oneParam.setIntConst((Int32)1);

					Expression lastPrice = new Expression();
					lastPrice.setFuncOp_2P(FuncOp_2P.LASTPRICE, oneParam, Expression.Clone(exp.getP2()));
					countAg.setAggExpression(AggOp.SUM, lastPrice);

				}
				else if (exp.isLastPriceExpressionWithZeroes())
				{
					Expression oneParam = new Expression();
					oneParam.setIntConst((Int32)1);

					Expression lastPriceZeroes = new Expression();
					lastPriceZeroes.setFuncOp_2P(FuncOp_2P.LASTPRICEWITHZEROES, oneParam, Expression.Clone(exp.getP2()));
					countAg.setAggExpression(AggOp.SUM, lastPriceZeroes);

				}
				else
					countAg.setAggExpression(AggOp.COUNT, exp);

				Expression countexp = new Expression();
				countexp.setAggExpression(countAg);

				Expression avgexp = new Expression();
				avgexp.setFuncOp_2P(FuncOp_2P.AVGDIV, sumexp, countexp);

				this.op = AggOp.NONE;
				this.expression = avgexp;
			}
			else if (op == AggOp.VARP)
			{
				// VARP and STDEVP use offset 0, dividing by N. VAR and STDEV below use offset 1,
				// dividing by N - 1.
				this.op = AggOp.NONE;
				this.expression = this.generateVariance(exp, 0);
			}
			else if (op == AggOp.STDEVP)
			{
				this.op = AggOp.NONE;
				Expression stdevExp = new Expression();
				// The standard deviation is the SQRT of the same variance tree.
				stdevExp.setFuncOp_1P(FuncOp_1P.SQRT, generateVariance(exp, 0));
				this.expression = stdevExp;
			}
			else if (op == AggOp.VAR)
			{
				this.op = AggOp.NONE;
				this.expression = this.generateVariance(exp, 1);
			}
			else if (op == AggOp.STDEV)
			{
				this.op = AggOp.NONE;
				Expression stdevExp = new Expression();
				stdevExp.setFuncOp_1P(FuncOp_1P.SQRT, generateVariance(exp, 1));
				this.expression = stdevExp;
			}

			else if (op == AggOp.COUNT && exp.isDistinct())
			{
				this.op = AggOp.COUNT_DISTINCT;
				this.expression = exp;
			}
			else if (op == AggOp.SUM && exp.isDistinct())
			{
				this.op = AggOp.SUM_DISTINCT;
				this.expression = exp;
			}
			else
			{
				// The only branch that keeps exp2 and the caller's op unchanged.
				this.op = op;
				this.expression = exp;
				this.expression2 = exp2;
			}
		}

		/// <summary>
		/// Builds SUM(x*x)/(N-offset) - SUM(x)^2/((N-offset)*N), with both numerators cast to
		/// double. For the values 1, 2 and 3: offset 0 gives 14/3 - 36/9 ≈ 0.667, and offset 1
		/// gives 14/2 - 36/6 = 1.
		/// </summary>
		public Expression generateVariance(Expression baseExp, Int32 offset)
		{
			Expression offsetVal = new Expression();
			offsetVal.setIntConst(offset);

			Expression baseExpSqr = new Expression();
			// Every use of baseExp gets its own clone, so no node appears twice in the tree.
			baseExpSqr.setArithmetic(ExpOp.MULT, Expression.Clone(baseExp), Expression.Clone(baseExp));

			AggExpression aggSqrSum = new AggExpression();
			aggSqrSum.setAggExpression(AggOp.SUM, baseExpSqr);

			Expression aggSqrSumExp = new Expression();
			aggSqrSumExp.setAggExpression(aggSqrSum);

			Expression xsquaredval = new Expression();
			xsquaredval.setFuncOp_1P(FuncOp_1P.CAST_NUM_AS_DOUBLE, aggSqrSumExp);

			AggExpression aggSum = new AggExpression();
			aggSum.setAggExpression(AggOp.SUM, Expression.Clone(baseExp));

			Expression aggSumExp = new Expression();
			aggSumExp.setAggExpression(aggSum);

			Expression xsqrval = new Expression();
			xsqrval.setArithmetic(ExpOp.MULT, aggSumExp, Expression.Clone(aggSumExp));

			Expression xvalsqr = new Expression();
			xvalsqr.setFuncOp_1P(FuncOp_1P.CAST_NUM_AS_DOUBLE, xsqrval);

			AggExpression aggCount = new AggExpression();
			// This COUNT is itself rewritten by setAggExpression into the SUM-of-CASE form, so N
			// counts only the non-null values.
			aggCount.setAggExpression(AggOp.COUNT, Expression.Clone(baseExp));

			Expression aggCountExp = new Expression();
			aggCountExp.setAggExpression(aggCount);


			Expression countExpMinusOffset = null;
			// With offset 0 the count node is used directly and offsetVal goes unused.
			if (offset == 0)
				countExpMinusOffset = aggCountExp; // N - 0
			else
			{
				countExpMinusOffset = new Expression(); // N - 1
				countExpMinusOffset.setArithmetic(ExpOp.MINUS, aggCountExp, offsetVal);
			}

			Expression xsquaredDivN = new Expression();
			xsquaredDivN.setArithmetic(ExpOp.DIV, xsquaredval, countExpMinusOffset);

			Expression NtimesNValMinusOne = new Expression();
			// Both factors are cloned because countExpMinusOffset and aggCountExp are already
			// placed under xsquaredDivN.
			NtimesNValMinusOne.setArithmetic(ExpOp.MULT, Expression.Clone(countExpMinusOffset), Expression.Clone(aggCountExp));

			Expression xValSqrDiv = new Expression();
			xValSqrDiv.setArithmetic(ExpOp.DIV, xvalsqr, NtimesNValMinusOne);

			Expression variance = new Expression();
			variance.setArithmetic(ExpOp.MINUS, xsquaredDivN, xValSqrDiv);

			return variance;
		}

		/// <summary>
		/// NONE prints the rewritten tree as is. SUM, MIN, MAX and COUNT append the group-by-having
		/// text inside the parentheses, and the DISTINCT forms also add the expression's WHERE. Ops
		/// not listed print "Not Impl".
		/// </summary>
		public override String ToString()
		{
			String str = "";

			switch (op)
			{
				case AggOp.NONE:
					str = expression.ToString();
					break;
				case AggOp.SUM:
					str = "SUM ( " + expression.ToString();
					String havingStr = expression.getGroupByHavingString();
					if (havingStr != null)
						str = str + " " + havingStr;

					str = str + " ) ";
					break;
				case AggOp.MIN:
					str = "MIN ( " + expression.ToString();
					havingStr = expression.getGroupByHavingString();
					if (havingStr != null)
						str = str + " " + havingStr;

					str = str + " ) ";
					break;
				case AggOp.MAX:
					str = "MAX ( " + expression.ToString();
					havingStr = expression.getGroupByHavingString();
					if (havingStr != null)
						str = str + " " + havingStr;

					 str = str + " ) ";
					break;
				case AggOp.COUNT:
					str = "COUNT ( " + expression.ToString();
					havingStr = expression.getGroupByHavingString();
					if (havingStr != null)
						str = str + " " + havingStr;

					str = str + " ) ";
					break;
				case AggOp.COUNT_DISTINCT:
					str = "COUNT ( DISTINCT " + expression.ToString();
					if (expression.getWhere() != null)
						str = str + " WHERE " + expression.getWhere().ToString();

					havingStr = expression.getGroupByHavingString();
					if (havingStr != null)
						str = str + " " + havingStr;

					str = str + " ) ";
					break;
				case AggOp.SUM_DISTINCT:
					str = "SUM ( DISTINCT " + expression.ToString();
					if (expression.getWhere() != null)
						str = str + " WHERE " + expression.getWhere().ToString();

					str = str + " ) ";
					break;
				case AggOp.AVG:
					str = "AVG ( " + expression.ToString() + " ) ";
					break;
				case AggOp.MODE:
					str = "MODE ( " + expression.ToString() + " ) ";
					break;

				case AggOp.PERCENTILE_DISC:
					str = "PERCENTILE_DISC ( " + expression2.ToString() + " ) WITHIN GROUP ( ORDER BY " + expression.ToString() + ") ";
					break;
				case AggOp.PERCENTILE_CONT:
					str = "PERCENTILE_CONT ( " + expression2.ToString() + " ) WITHIN GROUP ( ORDER BY " + expression.ToString() + ") ";
					break;

				case AggOp.GROUP_CONCAT:
					String distinct = "";
					if (expression.isDistinct())
						distinct = "DISTINCT ";

					if (expression2 == null)
						str = "GROUP_CONCAT ( " + distinct + expression.ToString() + " ) ";
					else
						str = "GROUP_CONCAT ( " + distinct + expression.ToString() + " SEPARATOR  " + expression2.ToString() + ") ";
					break;

				default:
					str = "Not Impl";
					break;
			}

			// For MAX, MIN and SUM the over op wraps the aggregate text, RANK and DENSE_RANK
			// replace it entirely, and NONE leaves it unchanged.
			if (overClause != null)
			{
				switch (overClause.op)
				{
					case OverOp.NONE:
						// Do nothing
						break;
					case OverOp.MAX:
						str = "MAX ( " + str + ") " + overClause.ToString();
						break;
					case OverOp.MIN:
						str = "MIN ( " + str + ") " + overClause.ToString();
						break;
					case OverOp.SUM:

						str = "SUM ( " + str + ") " + overClause.ToString();
						break;
					case OverOp.RANK:
						str = "RANK () " + overClause.ToString();
						break;
					case OverOp.DENSE_RANK:
						str = "DENSE_RANK () " + overClause.ToString();
						break;
				}
				
			}

			return str;
		}

		/// <summary>
		/// Overwrites the expression's datatype with expdata, so compileExpData must run first or
		/// the type stays UNDEF.
		/// </summary>
		public ColumnProperties determineColumnProperties(InMemoryDatabase db, InMemoryQuery query)
		{
			ColumnProperties colProps = expression.determineColumnProperties(db, query);
			colProps.datatype = expdata;
			return colProps;
		}

		// Method for checking undefined datatypes in the aggregate.
		// Returns error string if unable to determine the expression datatype.
		public String compileExpData(InMemoryDatabase db, InMemoryQuery q)
		{	
			// A non-empty string is an error from the inner expression and is returned before any
			// type is set.
			String ret = expression.compileExpData(db, q, false);
			if (ret.Length > 0)
				return ret;

			// Counts are INT no matter what type the counted expression has.
			if (op == AggOp.COUNT_DISTINCT)
			{
				expdata = ExpData.INT;
			}
			else if (op == AggOp.COUNT)
			{
				expdata = ExpData.INT;
			}
			else
			{
				expdata = expression.expData;
				// A bare parameter constant has no usable type here, so expdata is reset to UNDEF
				// and an error message is returned.
				if (expdata == ExpData.PARAM_CONST)
				{
					expdata = ExpData.UNDEF;
					return "A Parameter is in an unsupported location";
				}
			}

			return "";
		}

		public void compileCorrelatedExpFields(InMemoryDatabase db, InMemoryQuery q,
				Dictionary<String, QueryField> correlatedExpfields)
		{
			// Perform on original expression
			if (expression != null)
				expression.compileCorrelatedExpFields(db, q, correlatedExpfields);
		}


        public void compileCorrelatedExpFieldsL2(InMemoryDatabase db, InMemoryQuery q, InMemoryQuery parentQ,
                Dictionary<String, QueryField> correlatedExpfields)
        {
            // Perform on original expression
            if (expression != null)
                expression.compileCorrelatedExpFieldsL2(db, q, parentQ, correlatedExpfields);
        }

        /// <summary>
        /// Returns false when there is no expression.
        /// </summary>
        public Boolean containsNoCacheQuery()
		{
			return expression != null && expression.containsNoCacheQuery();
		}

		/// <summary>
		/// debugText is cleared first because an out parameter must be assigned even when there is
		/// no expression.
		/// </summary>
		public String compileSubqueries(InMemoryDatabase db, InMemoryQuery query, out String debugText, System.Threading.CancellationToken token)
		{
			debugText = "";

			if (expression != null)
				return expression.compileSubqueries(db, query, out debugText, token);

			// A missing expression is reported as an error string, not as success.
			return "No Expression Found during Compile SubQueries";
		}

		public void substituteWithTables(InMemoryProgramContext context)
		{
			// Offload to the expressions
			if (expression != null)
				expression.substituteWithTables(context);
		}


		public void substituteViews(Dictionary<String, StoredView> views)
		{
			// Offload to the expressions
			if (expression != null)
				expression.substituteViews(views);
		}


		/// <summary>
		/// errors is set to the expression's result, or left empty when there is no expression.
		/// </summary>
		public void compileExpFields(InMemoryDatabase db, InMemoryQuery q,
				Dictionary<String, QueryField> expfields,
				out String errors,
				Boolean validateQF,
				Boolean setQueryFieldIndexes)
		{
			errors = "";

			// Perform on original expression
			if (expression != null)
			{
				expression.compileExpFields(db, q, expfields, out errors, validateQF, setQueryFieldIndexes);

				if (errors.Length > 0)
				{
					return;
				}
			}
		}

		public void compileConstFields(ConstantDictionaryList constants)
		{
			// Perform on original expression
			if (expression != null)
				expression.compileConstFields(constants);
		}

		/// <summary>
		/// Unlike the other passes, this one also visits the over clause.
		/// </summary>
		public void resetQFTable(String aliasToReset)
		{
			if (expression != null)
				expression.resetQFTable(aliasToReset);

			if (overClause != null)
				overClause.resetQFTable(aliasToReset);
		}

		public void resetIndexes()
		{
			if (expression != null)
				expression.resetIndexes();
		}

		/// <summary>
		/// Returns 0 when there is no expression.
		/// </summary>
		public Int32 countQueryParams()
		{
			Int32 count = 0;

			if (expression != null)
				count += expression.countQueryParams();

			return count;
		}

		/// <summary>
		/// count is passed by reference, so it keeps advancing through the expression's parameters.
		/// </summary>
		public void substituteParams(List<QueryParam> paramList, ref Int32 count)
		{
			if (expression != null)
				expression.substituteParams(paramList, ref count);
		}

		public void substituteQF(QueryField qf, Expression newExp)
		{
			if (expression != null)
				expression.substituteQF(qf,newExp);
		}

		public void substituteQFTable(String aliasName, String oldTableName, String newTableName)
		{
			if (expression != null)
				expression.substituteQFTable(aliasName, oldTableName, newTableName);

		}

		public void compileInSubQueries(InMemoryDatabase db, InSubqueryCodeGenerator inSubqueryCodeGenerator)
		{
			if (expression != null)
				expression.compileInSubQueries(db, inSubqueryCodeGenerator);
		}

		/// <summary>
		/// expression must be non-null, since no check is made here.
		/// </summary>
		public Boolean SimplifyQueryHelper(String expToSimplify, QueryField newQF )
		{
			return expression.SimplifyQueryHelper(expToSimplify, newQF);
		}

		/// <summary>
		/// Performs no work; it always returns true with an empty error.
		/// </summary>
		public Boolean populateNullAlias(InMemoryDatabase db, InMemoryQuery q, out String error)
		{
			error = "";
			return true;
		}

		public void setOverClause(OverClause overClause)
		{
			this.overClause = overClause;
		}

		/// <summary>
		/// Copies references without cloning, so both objects share expression, expression2 and
		/// overClause. None of the rewrites in the other overload run here.
		/// </summary>
		public void setAggExpression(AggExpression aggExp)
		{
			this.op = aggExp.op;
			this.expression = aggExp.expression;
			this.expression2 = aggExp.expression2;
			this.expdata = aggExp.expdata;
			this.overClause = aggExp.overClause;
		}

		public bool substituteVars(InMemoryDatabase db, InMemoryProgramContext context, System.Collections.Concurrent.ConcurrentDictionary<string, ImpVar> vars, out string error)
		{
			error = "";
			// Stops at the first failure, leaving that failure's message in error.
			if (expression != null && !expression.substituteVars(db, context, vars, out error))
				return false;

			if (overClause != null && !overClause.substituteVars(db, context, vars, out error))
				return false;

			return true;
		}


		// Option A: Handle the over agg expressions here instead in each overclause.
		// This handles agg expressions that appear after the over clause. This is required for CORE-3079
		public void compileOverAggExpressions(Dictionary<String, AggExpression> aggExps)
		{
			// The key is built without the over clause, so SUM(x) under two different windows maps
			// to one entry. Only the first one is stored.
			if (overClause != null)
			{
				// Recurse down with compileOverAggExpressions in the overClause
				overClause.compileOverAggExpressions(aggExps);

				// Now add this set of agg exps
				String aggExpKey = new AggExpression(op, expression, expression2, null).ToString();
				if (!aggExps.ContainsKey(aggExpKey))
				{
					// The stored entry holds a clone of expression.
					aggExps.Add(aggExpKey, new AggExpression(op, Expression.Clone(expression), expression2, null));
				}
			}
			else
			{
				// Without an over clause, the search continues inside expression, which must be
				// non-null here.
				expression.compileOverAggExpressions(aggExps);
			}
		}


		/// <summary>
		/// True only for SUM, MAX, MIN, COUNT, COUNT_DISTINCT and SUM_DISTINCT, and only when the
		/// expression reports group-by-having.
		/// </summary>
		public Boolean isGroupByHavingColumn()
		{
			if (op == AggOp.SUM || op == AggOp.MAX || op == AggOp.MIN || op == AggOp.COUNT_DISTINCT || op == AggOp.COUNT || op == AggOp.SUM_DISTINCT)
			{
				if (expression.isGroupByHavingExp())
					return true;
			}
			return false;
		}

		public Boolean isBalanceColumn()
		{
			// Each of these column checks requires op SUM plus the matching expression test.
			if (op == AggOp.SUM && expression.isBalanceExpression())
			{
				return true;
			}
			return false;
		}

		public Boolean isBalanceWithZeroesColumn()
		{
			if (op == AggOp.SUM && expression.isBalanceWithZeroesExpression())
			{
				return true;
			}
			return false;
		}

		public Boolean isOpenBalColumn()
		{
			if (op == AggOp.SUM && expression.isOpenBalExpression())
			{
				return true;
			}
			return false;
		}

		public Boolean isTimeShiftColumn()
		{
			if (op == AggOp.SUM && expression.isTimeShiftExpression())
			{
				return true;
			}
			return false;
		}

		public Boolean isLastChildColumn()
		{
			if (op == AggOp.SUM && expression.isLastChildExpression())
			{
				return true;
			}
			return false;
		}

		public Boolean isLastPriceColumn()
		{
			if (op == AggOp.SUM && expression.isLastPriceExpression())
			{
				return true;
			}
			return false;
		}

		public Boolean isLastPriceColumnWithZeroes()
		{
			if (op == AggOp.SUM && expression.isLastPriceExpressionWithZeroes())
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns false for balance, last-child, last-price and last-price-with-zeroes columns.
		/// Balance-with-zeroes, open-balance and time-shift columns still return true.
		/// </summary>
		public Boolean aggSupportsPartialWhere()
		{
			if (isBalanceColumn() || isLastChildColumn() || isLastPriceColumn() || isLastPriceColumnWithZeroes())
			{
				return false;
			}
			return true;
		}


	}
}
